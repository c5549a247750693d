// Stand-in for the GoKit tween library: Go, GoTween, GoTweenConfig, GoTweenChain, GoTweenFlow and
// their collection config. Real interpolation with easing, driven by the host's frames through a
// hidden driver object; a tween put into a chain or flow is driven by it, not by Go.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	BackIn, BackOut, BackInOut,
}

public enum GoUpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }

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

	public static List<AbstractGoTween> tweensWithId(int id) { return _tweens.Where(t => t.id == id).ToList(); }

	internal static void Update(GoUpdateType updateType, float deltaTime)
	{
		foreach(AbstractGoTween tween in _tweens.Where(t => t.updateType == updateType).ToList())
		{
			if(!_tweens.Contains(tween) || tween.state != GoTweenState.Running) continue;
			tween.advanceTo(tween.totalElapsedTime + deltaTime * tween.timeScale);
			if(tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete) removeTween(tween);
		}
	}

	private class GoDriver : MonoBehaviour
	{
		private void Awake() { DontDestroyOnLoad(gameObject); }
		private void Update() { Go.Update(GoUpdateType.Update, Time.deltaTime); Go.Update(GoUpdateType.TimeScaleIndependentUpdate, Host.FrameStep); }
		private void LateUpdate() { Go.Update(GoUpdateType.LateUpdate, Time.deltaTime); }
		private void FixedUpdate() { Go.Update(GoUpdateType.FixedUpdate, Time.deltaTime); }
	}
}

public abstract class AbstractGoTween
{
	public int id;
	public bool autoRemoveOnComplete = true;
	public float timeScale = 1f;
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

	public void pause() { if(state == GoTweenState.Running) state = GoTweenState.Paused; }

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
			case GoEaseType.SineIn: return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case GoEaseType.SineOut: return Mathf.Sin(t * Mathf.PI / 2);
			case GoEaseType.SineInOut: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadOut: return 1 - (1 - t) * (1 - t);
			case GoEaseType.QuadInOut: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
			case GoEaseType.CubicIn: return t * t * t;
			case GoEaseType.CubicOut: return 1 - Mathf.Pow(1 - t, 3);
			case GoEaseType.CubicInOut: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
			case GoEaseType.ExpoIn: return t == 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
			case GoEaseType.ExpoOut: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
			case GoEaseType.ExpoInOut: return t == 0 || t == 1 ? t : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
			case GoEaseType.CircIn: return 1 - Mathf.Sqrt(1 - t * t);
			case GoEaseType.CircOut: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
			case GoEaseType.CircInOut: return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - Mathf.Pow(-2 * t + 2, 2)) + 1) / 2;
			case GoEaseType.BackIn: return (back + 1) * t * t * t - back * t * t;
			case GoEaseType.BackOut: return 1 + (back + 1) * Mathf.Pow(t - 1, 3) + back * Mathf.Pow(t - 1, 2);
			case GoEaseType.BackInOut: return t < 0.5f ? Mathf.Pow(2 * t, 2) * ((back * 1.525f + 1) * 2 * t - back * 1.525f) / 2 : (Mathf.Pow(2 * t - 2, 2) * ((back * 1.525f + 1) * (t * 2 - 2) + back * 1.525f) + 2) / 2;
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
	internal Action<AbstractGoTween> _onComplete, _onStart;

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { _properties.Add((propertyName, endValue, isRelative)); return this; }
	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false) { _properties.Add((propertyName, endValue, isRelative)); return this; }
	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false) { _properties.Add((propertyName, endValue, isRelative)); return this; }
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { _properties.Add((propertyName, endValue, isRelative)); return this; }
	public GoTweenConfig setEaseType(GoEaseType easeType) { _easeType = easeType; return this; }
	public GoTweenConfig setUpdateType(GoUpdateType updateType) { _updateType = updateType; return this; }
	public GoTweenConfig setId(int id) { _id = id; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; return this; }
	public GoTweenConfig onStart(Action<AbstractGoTween> onStart) { _onStart = onStart; return this; }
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
		setOnStartHandler(config._onStart);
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
			case Color c: var d = (Color)b; return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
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
			case Color c: var d = (Color)b; return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
			default: throw new ArgumentException("GoKit: unsupported property type " + a.GetType());
		}
	}
}

public class GoTweenCollectionConfig
{
	internal Action<AbstractGoTween> _onComplete;
	internal int _id;
	public GoTweenCollectionConfig onComplete(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; return this; }
	public GoTweenCollectionConfig setId(int id) { _id = id; return this; }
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
