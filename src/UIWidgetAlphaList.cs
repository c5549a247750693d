using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of widgets whose alpha is set or tweened together.
/// </summary>
public class UIWidgetAlphaList {
	
	private readonly List<UIWidget> _widgets = new List<UIWidget>();
	private float _alpha = 1f;
	
	public float Alpha {
		get { return _alpha; }
		set {
			_alpha = value;
			foreach(UIWidget widget in _widgets) {
				if(widget != null) {
					widget.alpha = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Adds every widget on the object and below it, inactive ones included.
	/// </summary>
	public void AddChildren(GameObject gameObject) {
		foreach(UIWidget widget in gameObject.GetComponentsInChildren<UIWidget>(true)) {
			if(!_widgets.Contains(widget)) {
				_widgets.Add(widget);
			}
		}
	}
	
	public void Remove(UIWidget widget) {
		_widgets.Remove(widget);
	}
	
	/// <summary>
	/// A tween of the list's alpha, played at once when play is set.
	/// </summary>
	public AbstractGoTween AlphaTo(float duration, float alpha, bool isRelative, bool play, GoEaseType easeType) {
		GoTweenConfig config = new GoTweenConfig().floatProp("Alpha", alpha, isRelative).setEaseType(easeType);
		if(play) {
			return Go.to(this, duration, config);
		}
		return new GoTween(this, duration, config);
	}
}
