/*
 * Moves a Vector3 with a Go tween that writes the Value property. Each write adds its change to
 * ValueDelta and fires an optional update callback. StartNewTween stops any running tween first,
 * so a wrapper runs at most one. On completion the wrapper stops itself, zeroing Value and
 * ValueDelta, then calls the completion callback.
 */
using UnityEngine;
using System;
using ZensaLor;

public class Vector3TweenWrapper
{
    private AbstractGoTween _tween;
    private Vector3 _value;
	private Action _onUpdateHandler;
    
    public void StartNewTween(float duration, Vector3 endValue, GoEaseType?	 easeType = null, GoUpdateType? updateType = null, int tweenId = int.MinValue, Action onUpdateHandler = null, Action onCompleteHandler = null)
    {
        StopTween();
        _onUpdateHandler = onUpdateHandler;
		_tween = Go.to(this, duration, new GoTweenConfig().vector3Prop("Value", endValue).setEaseType(easeType ?? Go.defaultEaseType).setUpdateType
               (updateType ?? Go.defaultUpdateType).setId(tweenId).onComplete(tween =>
               {
                    StopTween();
                    onCompleteHandler.TryCall();
               }));
    }
    
    public void StopTween()
    {
        if (_tween != null) Go.removeTween(_tween);
        _tween = null;
        _value = Vector3.zero;
        ValueDelta = Vector3.zero;
    }

    #region Accessors
    
    public Vector3 Value
    {
        get { return _value; }
        set 
        { 
            // ValueDelta keeps growing until something resets it: from zero, writes of (1,0,0) and
            // then (3,0,0) leave it at (3,0,0).
            ValueDelta += (value - _value);
            _value = value;
			_onUpdateHandler.TryCall();
        }
    }
    
    public Vector3 ValueDelta
    {
        get;
        set;
    }
    
    public bool IsTweenRunning
    {
        get
        {
            return _tween != null;
        }
    }
    
    public int TweenId
    {
        get
        {
            return IsTweenRunning ? _tween.id : int.MinValue;
        }
    }
    
    #endregion
}
