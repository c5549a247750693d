/*
 * Watches the swipes broadcast by SwipeInput and turns on a static god-mode flag when they match a
 * sequence configured as letters in SettingsManager.GodModeGestureSequence. On enable the letters
 * are parsed into directions. An empty result deactivates the object; otherwise it subscribes to
 * SwipeInput.OnSwipe and clears the recording. Each swipe is appended to the recording, which
 * restarts if too long has passed since the previous swipe. When the recording equals the
 * configured list exactly, god mode is set, the object deactivates itself, and an analytics event
 * and a message box follow.
 */
using System.Collections.Generic;
using System.Linq;
using ZensaLor;
using UnityEngine;

[RequireComponent(typeof(SwipeInput))]
public class GodModeGestureInput : MonoBehaviour
{
    /// <summary>
    /// Maximum gap between consecutive swipes, compared against Time.realtimeSinceStartup.
    /// </summary>
    public float _maxSwipeInterval = 3.0f; // seconds
    
    private List<SwipeDirection> _configuredGestureSequence = new List<SwipeDirection>();
    private List<SwipeDirection> _recordedGestureSequence = new List<SwipeDirection>();
    /// <summary>
    /// Starting at float.MinValue makes the very first swipe count as past the interval.
    /// </summary>
    private float _lastSwipeGestureDetected = float.MinValue;
    
    /// <summary>
    /// Static, so the flag outlives this component and stays set after the object is deactivated.
    /// </summary>
    private static bool _godModeEnabled = false;
    
    public static bool GodModeEnabled { get {return _godModeEnabled;} }
    
    #region private methods
    private void OnEnable()
    {
        _configuredGestureSequence = ProcessConfiguredGestureSequence(SettingsManager.GodModeGestureSequence);        
        
        if ( _configuredGestureSequence.Count == 0 ) 
        {
            // Deactivating runs OnDisable; removing a handler that was never added leaves the
            // event unchanged.
            gameObject.SetActive(false);
            return;
        }
        
        SwipeInput.OnSwipe += SwipeInput_OnSwipe;
        
        _recordedGestureSequence.Clear();
    }
    
    private void OnDisable()
    {
        SwipeInput.OnSwipe -= SwipeInput_OnSwipe;
    }
    
    /// <summary>
    /// Clears and refills the field list itself and returns it, upper-casing first and skipping any
    /// other character; for example "uD xr" gives Up, Down, Right.
    /// </summary>
    private List<SwipeDirection> ProcessConfiguredGestureSequence(string sequence)
    {
        _configuredGestureSequence.Clear();
        
        if ( string.IsNullOrEmpty( sequence ) )
        {
            return _configuredGestureSequence;
        }

        sequence = sequence.ToUpper();

        const char UP = 'U';
        const char DOWN = 'D';
        const char LEFT = 'L';
        const char RIGHT = 'R';
        
        foreach ( var s in sequence.ToCharArray() )
        {
            if ( s == UP )
            {
                _configuredGestureSequence.Add(SwipeDirection.Up);
            }
            else if ( s == DOWN )
            {
                _configuredGestureSequence.Add(SwipeDirection.Down);
            }
            else if ( s == LEFT )
            {
                _configuredGestureSequence.Add(SwipeDirection.Left);
            }
            else if ( s == RIGHT )
            {
                _configuredGestureSequence.Add(SwipeDirection.Right);
            }
        }
            
        return _configuredGestureSequence;
    }
    #endregion
    
    #region SwipeInput events
    private void SwipeInput_OnSwipe(SwipeDirection swipeDirection)
    {
        Log.Debug(this, "Swiped {0}", swipeDirection);
        // With a 3-second interval, a swipe at 13.5 s after one at 10.0 s has a gap of 3.5 > 3, so
        // the recording is cleared and this swipe becomes its first entry.
        if ( Time.realtimeSinceStartup - _lastSwipeGestureDetected > _maxSwipeInterval )
		{
            Log.Debug(this, "Swiped detected after max swipe interval, starting over");
            _recordedGestureSequence.Clear();
		}
		
        _lastSwipeGestureDetected = Time.realtimeSinceStartup;
        _recordedGestureSequence.Add(swipeDirection);
        
        // The whole recording must equal the configuration, so with U,D configured, a recording of
        // L,U,D never matches until a timeout clears it.
        if ( _configuredGestureSequence.SequenceEqual( _recordedGestureSequence ) )
        {
            EnableGodMode();
        }
    }    
    #endregion

    private void EnableGodMode()
    {
        Log.Debug(this, "God mode gesture sequence detected, may the IDDQD be with you!");
        _godModeEnabled = true;
        // Deactivation also runs OnDisable, which unsubscribes from OnSwipe.
        gameObject.SetActive(false); // turn off gesture detection during god mode
        AnalyticsManager.LogEvent("God Mode Enabled");
        MessageBox.Show("May the IDDQD be with you!", "PWNED!", MessageBoxButtonStyle.Ok, null, null, null, null);
    }
}
