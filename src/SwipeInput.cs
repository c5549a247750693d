/*
 * Turns single-finger touches into swipe directions and broadcasts them through the static
 * SwipeInput.OnSwipe. Start converts a threshold in centimetres into pixels from the screen DPI.
 * Each frame Update passes the first touch on: its start position is recorded, and at touch end
 * the displacement is measured. That displacement is mapped to one of eight directions by angle or
 * to one of four by the larger axis delta. SwipeDirection uses bit values so diagonals combine two
 * axes, and the extension methods test single bits.
 */
using UnityEngine;

public enum SwipeDirection 
{
	None	    = 0, // 0000
	Up		    = 1, // 0001
	Down	    = 2, // 0010
	Left	    = 4, // 0100
	Right	    = 8, // 1000
	Diagonal    = 15, // 1111
    /// <summary>
    /// Combined values: Up|Left is 5, Up|Right 9, Down|Left 6, Down|Right 10.
    /// </summary>
    DiagonalUpLeft = Up | Left,
    DiagonalUpRight = Up | Right,
    DiagonalDownLeft = Down | Left,
    DiagonalDownRight = Down | Right
}

public static class SwipeDirectionExtensions
{
    /// <summary>
    /// IsUp is true for Up and both up diagonals; for example DiagonalUpRight 9 &amp; 1 gives 1.
    /// </summary>
    public static bool IsUp(this SwipeDirection val) { return (val & SwipeDirection.Up) == SwipeDirection.Up; }
    public static bool IsDown(this SwipeDirection val) { return (val & SwipeDirection.Down) == SwipeDirection.Down; }
    public static bool IsLeft(this SwipeDirection val) { return (val & SwipeDirection.Left) == SwipeDirection.Left; }
    public static bool IsRight(this SwipeDirection val) { return (val & SwipeDirection.Right) == SwipeDirection.Right; }
    public static bool IsDiagonal(this SwipeDirection val) { return (val & SwipeDirection.Diagonal) == SwipeDirection.Diagonal; }
}

public class SwipeInput : MonoBehaviour 
{
    #region delegates
    public delegate void OnSwipeDelegate( SwipeDirection swipeDirection );
    #endregion
    
    /// <summary>
    /// Static, so subscribers such as GodModeGestureInput hear swipes from any SwipeInput instance.
    /// </summary>
    public static OnSwipeDelegate OnSwipe;
    public float _minSwipeCentimeters = 1.0f;
    public bool _diagonalSwipesEnabled = true;
    
    private Vector2 _lastSwipePosition = Vector2.zero;
    private SwipeDirection _lastSwipeDirection = SwipeDirection.None;
    /// <summary>
    /// Computed once in Start from _minSwipeCentimeters.
    /// </summary>
    private int _minSwipePixels;
    
    #region MonoBehaviour methods
    public void Start()
    {
        float dpi = DisplayMetrics.GetScreenDPI(DisplayMetrics.DisplayMetricsType.Hard);
        float dpcm = dpi / 2.54f;
        // For example 254 dpi gives 100 dots per cm, so 1.0 cm becomes 100 pixels; the cast
        // truncates any fraction.
        _minSwipePixels = (int)(_minSwipeCentimeters * dpcm);
        Log.Debug(this, "dpi: {0}, dpcm: {1}, pixel swipe distance: {2}", dpi, dpcm, _minSwipePixels);
    }
    #endregion
    
    #region private methods
    private void TryOnSwipe(SwipeDirection swipeDireciton)
    {
        // None is never broadcast.
        if ( OnSwipe != null && swipeDireciton != SwipeDirection.None ) 
        {
            OnSwipe( swipeDireciton );
        }
    }
    
    private void ProcessTouch(Touch touch)
    {
        switch (touch.phase)
        {
            // record swipe begin point
            case TouchPhase.Began:
                _lastSwipePosition = touch.position;
                // Cleared at each touch start, so the repeat check at touch end compares only
                // against this touch.
                _lastSwipeDirection = SwipeDirection.None;
                break;
            case TouchPhase.Ended:
                var swipeDirection = SwipeDirection.None;
                if ( _diagonalSwipesEnabled )
                {
                    // Straight-line distance from start to end, compared against the pixel
                    // threshold.
                    float swipeDistance = Vector2.Distance( _lastSwipePosition, touch.position );
                    
                    if ( swipeDistance >= _minSwipePixels )
                    {
                        // Converted from radians to degrees to match the angle table in
                        // AngleToSwipeDirection.
                        float swipeAngle = Mathf.Rad2Deg * EvlanixMath.GetAngle(_lastSwipePosition, touch.position);
                        swipeDirection = AngleToSwipeDirection( swipeAngle, _diagonalSwipesEnabled );
                        Log.Debug(this, "Swipe Angle: {0}, Distance: {1}, Direction: {2}", swipeAngle, swipeDistance, swipeDirection);
                    }
                }
                else
                {
                    // Deltas are start minus end, so a drag from x 100 to x 300 gives deltaX -200,
                    // which maps to Right.
                    float deltaX = _lastSwipePosition.x - touch.position.x;
                    float deltaY = _lastSwipePosition.y - touch.position.y;
                    
                    // The horizontal axis is tested first, so when both deltas pass the threshold
                    // the swipe counts as horizontal.
                    if ( Mathf.Abs(deltaX) >= _minSwipePixels )
                    {
                        swipeDirection = DistanceToSwipeDirection( deltaX, true );
                    }
                    else if ( Mathf.Abs(deltaY) >= _minSwipePixels )
                    {
                        swipeDirection = DistanceToSwipeDirection ( deltaY, false );
                    }
                }
                
                if ( swipeDirection != SwipeDirection.None && swipeDirection != _lastSwipeDirection )
                {
                    this.TryOnSwipe( swipeDirection );
                    _lastSwipeDirection = swipeDirection;
                }

                _lastSwipePosition = touch.position;
                break;
        }
    }
    
    private SwipeDirection DistanceToSwipeDirection(float distance, bool isHorizontal)
    {
        var direction = SwipeDirection.None;
        
        if ( distance >= 0 ) 
        {
            // A positive delta is a move toward smaller coordinates: left, or down.
            direction = isHorizontal ? SwipeDirection.Left : SwipeDirection.Down;
        }
        else
        {
            direction = isHorizontal ? SwipeDirection.Right : SwipeDirection.Up;
        }
        
        Log.Debug(this, "Swipe Direction: {0}, Dist: {1}, isHorizontal: {2}", direction, distance, isHorizontal);
        
        return direction;
    }
    
    private SwipeDirection AngleToSwipeDirection(float angle, bool diagonalSwipesEnabled)
    {
        // right: -22.5 to 22.5
        // up-right: +22.5 to +67.5
        // up: +67.5 to +112.5
        // up-left: +112.5 to +157.5
        // left: below -157.5 or above +157.5
        // down-left: -157.5 to -112.5
        // down: -112.5 to -67.5
        // down-right: -67.5 to -22.5
        
        if ( diagonalSwipesEnabled )
        {
            // The tests run in order: exactly 157.5 or -157.5 gives Left, 100 gives Up, and -30
            // gives DiagonalDownRight.
            if ( angle <= -157.5f || angle >= 157.5f ) return SwipeDirection.Left;
            else if ( angle >= 112.5f && angle < 157.5f ) return SwipeDirection.DiagonalUpLeft;
            else if ( angle >= 67.5f && angle < 112.5f ) return SwipeDirection.Up;
            else if ( angle >= 22.5f && angle < 67.5f ) return SwipeDirection.DiagonalUpRight;
            else if ( angle >= -22.5f && angle < 22.5f ) return SwipeDirection.Right;
            else if ( angle >= -67.5f && angle < -22.5f ) return SwipeDirection.DiagonalDownRight;
            else if ( angle >= -112.5f && angle < -67.5f ) return SwipeDirection.Down;
            else if ( angle >= -157.5f && angle < -112.5f ) return SwipeDirection.DiagonalDownLeft;
        }
        else
        {
            if ( angle <= -135f || angle >= 135f ) return SwipeDirection.Left;
            else if ( angle >= 45f && angle < 135f ) return SwipeDirection.Up;
            else if ( angle >= -45f && angle < 45f ) return SwipeDirection.Right;
            else if ( angle >= -135f && angle < -45f ) return SwipeDirection.Down;
        }

        // An angle that fails every test, such as NaN, yields None.
        return SwipeDirection.None;
    }
    #endregion
    
    #region MonoBehaviour methods
    public void Update()
    {
	    if (Input.touchCount > 0)
	    {
	        // Only the first touch is read; other fingers are ignored.
	        Touch touch = Input.GetTouch(0);
	        this.ProcessTouch( touch );
        }
    }
    #endregion
}
