// Stand-in for the GoKit tween library: Go, GoTween, GoTweenConfig, GoTweenChain, GoTweenFlow and
// their collection config. Real interpolation with easing, driven by the host's frames through a
// hidden driver object; a tween put into a chain or flow is driven by it, not by Go.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;

/// <summary>
/// Only eight ease types here; GoKit also has others, such as the Sine, Cubic, Elastic and Bounce
/// families.
/// </summary>
public enum GoEaseType { Linear, QuadIn, QuadOut, ExpoOut, CircIn, CircOut, BackIn, BackOut }

/// <summary>
/// Only Update exists in this stub; GoKit also drives tweens in LateUpdate, in FixedUpdate and
/// independently of the time scale.
/// </summary>
public enum GoUpdateType { Update }

public enum GoTweenState { Paused, Running, Complete, Destroyed }

public static class Go
{
	public static GoEaseType defaultEaseType = GoEaseType.Linear;
	public static GoUpdateType defaultUpdateType = GoUpdateType.Update;
	private static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();
	private static GoDriver _driver;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		if(!_driver)
		{
			// A new driver (after the host's reset) starts with no tweens of the old objects.
			_tweens.Clear();
			_driver = new GameObject("GoKit").AddComponent<GoDriver>();
		}
		tween._isInGo = true;
		if(!_tweens.Contains(tween)) _tweens.Add(tween);
		tween.play();
	}

	public static bool removeTween(AbstractGoTween tween)
	{
		tween._isInGo = false;
		return _tweens.Remove(tween);
	}

	internal static void Update(GoUpdateType updateType, float deltaTime)
	{
		foreach(AbstractGoTween tween in _tweens.Where(t => t.updateType == updateType).ToList())
		{
			if(!_tweens.Contains(tween) || tween.state != GoTweenState.Running) continue;
			tween.advanceTo(tween.totalElapsedTime + deltaTime);
			if(tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete) removeTween(tween);
		}
	}

	private class GoDriver : MonoBehaviour
	{
		private void Awake() { DontDestroyOnLoad(gameObject); }
		private void Update() { Go.Update(GoUpdateType.Update, Time.deltaTime); }
	}
}

public abstract class AbstractGoTween
{
	public int id;
	public bool autoRemoveOnComplete = true;
	public GoUpdateType updateType = Go.defaultUpdateType;
	public GoEaseType easeType = Go.defaultEaseType;
	public GoTweenState state { get; protected set; } = GoTweenState.Paused;
	public float duration { get; protected set; }
	public float totalElapsedTime { get; private set; }
	internal bool _isInGo, _isInCollection;
	private bool _didStart;
	private Action<AbstractGoTween> _onStart, _onComplete;

	public void setOnStartHandler(Action<AbstractGoTween> onStart) { _onStart = onStart; }

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; }

	/// <summary>A tween that no chain or flow holds is driven by Go once it plays.</summary>
	public void play()
	{
		if(state == GoTweenState.Destroyed) return;
		if(state == GoTweenState.Complete) restart();
		state = GoTweenState.Running;
		if(!_isInCollection && !_isInGo) Go.addTween(this);
	}

	public void restart()
	{
		totalElapsedTime = 0;
		_didStart = false;
		state = GoTweenState.Paused;
		onRestart();
	}

	public virtual void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	/// <summary>Moves the tween to a time from its start: starts it, sets its values, completes it at its end.</summary>
	internal void advanceTo(float time)
	{
		// This stub has no iterations or loop types, so a tween always runs once and then
		// completes; GoKit tweens can repeat.
		if(state == GoTweenState.Destroyed || state == GoTweenState.Complete) return;
		if(!_didStart)
		{
			_didStart = true;
			onInit();
			_onStart?.Invoke(this);
			if(state == GoTweenState.Destroyed) return;
		}
		totalElapsedTime = Mathf.Min(time, duration);
		setTime(totalElapsedTime);
		if(time >= duration && state != GoTweenState.Destroyed)
		{
			state = GoTweenState.Complete;
			_onComplete?.Invoke(this);
		}
	}

	protected virtual void onInit() { }
	protected virtual void onRestart() { }
	protected abstract void setTime(float time);

	internal static float Ease(GoEaseType easeType, float t)
	{
		const float back = 1.70158f;
		switch(easeType)
		{
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadOut: return 1 - (1 - t) * (1 - t);
			case GoEaseType.ExpoOut: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
			case GoEaseType.CircIn: return 1 - Mathf.Sqrt(1 - t * t);
			case GoEaseType.CircOut: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
			case GoEaseType.BackIn: return (back + 1) * t * t * t - back * t * t;
			case GoEaseType.BackOut: return 1 + (back + 1) * Mathf.Pow(t - 1, 3) + back * Mathf.Pow(t - 1, 2);
			default: return t;
		}
	}
}

public class GoTweenConfig
{
	internal readonly List<(string name, object end, bool isRelative)> _properties = new List<(string, object, bool)>();
	internal GoEaseType _easeType = Go.defaultEaseType;
	internal GoUpdateType _updateType = Go.defaultUpdateType;
	internal int _id;
	internal Action<AbstractGoTween> _onComplete;

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { _properties.Add((propertyName, endValue, isRelative)); return this; }
	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false) { _properties.Add((propertyName, endValue, isRelative)); return this; }
	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false) { _properties.Add((propertyName, endValue, isRelative)); return this; }
	public GoTweenConfig setEaseType(GoEaseType easeType) { _easeType = easeType; return this; }
	public GoTweenConfig setUpdateType(GoUpdateType updateType) { _updateType = updateType; return this; }
	public GoTweenConfig setId(int id) { _id = id; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; return this; }
}

/// <summary>Tweens properties of a target by name, reading their start values when it starts.</summary>
public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	private readonly GoTweenConfig _config;
	private readonly List<(PropertyInfo property, object start, object end)> _values = new List<(PropertyInfo, object, object)>();

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		_config = config;
		id = config._id;
		easeType = config._easeType;
		updateType = config._updateType;
		setOnCompleteHandler(config._onComplete);
	}

	protected override void onInit()
	{
		_values.Clear();
		foreach(var (name, end, isRelative) in _config._properties)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(property == null) throw new ArgumentException(string.Format("GoKit: {0} has no property {1}", target.GetType().Name, name));
			object start = property.GetValue(target);
			_values.Add((property, start, isRelative ? Add(start, end) : end));
		}
	}

	protected override void setTime(float time)
	{
		float t = duration <= 0 ? 1f : Ease(easeType, time / duration);
		if(time >= duration) t = 1f;
		foreach(var (property, start, end) in _values) property.SetValue(target, Lerp(start, end, t));
	}

	private static object Add(object a, object b)
	{
		switch(a)
		{
			case float f: return f + (float)b;
			case int i: return i + (int)b;
			case Vector3 v: return v + (Vector3)b;
			default: throw new ArgumentException("GoKit: unsupported property type " + a.GetType());
		}
	}

	private static object Lerp(object a, object b, float t)
	{
		switch(a)
		{
			case float f: return f + ((float)b - f) * t;
			case int i: return (int)Math.Round(i + ((int)b - i) * t);
			case Vector3 v: return Vector3.LerpUnclamped(v, (Vector3)b, t);
			default: throw new ArgumentException("GoKit: unsupported property type " + a.GetType());
		}
	}
}

public class GoTweenCollectionConfig
{
	internal Action<AbstractGoTween> _onComplete;
	internal int _id;
	public GoTweenCollectionConfig onComplete(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; return this; }
}

/// <summary>Tweens and delays placed at start times; the collection drives each one.</summary>
public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	protected readonly List<(float start, AbstractGoTween tween)> _items = new List<(float, AbstractGoTween)>();

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		if(config == null) return;
		id = config._id;
		setOnCompleteHandler(config._onComplete);
	}

	protected void Add(float start, AbstractGoTween tween)
	{
		if(tween != null)
		{
			Go.removeTween(tween);
			tween._isInCollection = true;
			tween.play();
			_items.Add((start, tween));
			duration = Mathf.Max(duration, start + tween.duration);
		}
	}

	protected override void setTime(float time)
	{
		foreach(var (start, tween) in _items.ToList())
		{
			if(state == GoTweenState.Destroyed) return;
			if(time >= start) tween.advanceTo(time - start);
		}
	}

	protected override void onRestart()
	{
		foreach(var (_, tween) in _items)
		{
			tween.restart();
			tween.play();
		}
	}

	public override void destroy()
	{
		base.destroy();
		foreach(var (_, tween) in _items) tween.destroy();
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() : base(null) { }
	public GoTweenChain(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenChain append(AbstractGoTween tween)
	{
		Add(duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		duration += delay;
		return this;
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow() : base(null) { }
	public GoTweenFlow(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		Add(startTime, tween);
		return this;
	}
}
