using UnityEngine;

/// <summary>
/// Flashes the alpha of the widgets on this object and its children between two values.
/// </summary>
public class AlphaFlasher : MonoBehaviour {
	
	public float _minAlpha = 0.2f;
	public float _maxAlpha = 1f;
	/// <summary>
	/// Seconds for one fade out and back in.
	/// </summary>
	public float _period = 1.5f;
	
	private float _alpha = 1f;
	private float _initialAlpha = 1f;
	private float _flashStartTime;
	private bool _isFlashing;
	
	public bool IsFlashing {
		get { return _isFlashing; }
	}
	
	public float Alpha {
		get { return _alpha; }
		set {
			_alpha = value;
			foreach(UIWidget widget in GetComponentsInChildren<UIWidget>(true)) {
				widget.alpha = value;
			}
		}
	}
	
	private void Awake() {
		UIWidget widget = GetComponentInChildren<UIWidget>();
		_initialAlpha = _alpha = widget != null ? widget.alpha : 1f;
	}
	
	public void StartFlashing() {
		_isFlashing = true;
		_flashStartTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Stops at the current alpha, or at the alpha the widgets had at first.
	/// </summary>
	public void StopFlashing(bool revertToInitialColor = true) {
		_isFlashing = false;
		if(revertToInitialColor) {
			Alpha = _initialAlpha;
		}
	}
	
	private void Update() {
		if(_isFlashing) {
			float phase = ((Time.realtimeSinceStartup - _flashStartTime) / _period) % 1f;
			float wave = (Mathf.Cos(phase * 2f * Mathf.PI) + 1f) / 2f;
			Alpha = Mathf.Lerp(_minAlpha, _maxAlpha, wave);
		}
	}
}
