using System;
using UnityEngine;

/// <summary>
/// Measures the frame rate and reports it at a fixed interval of real time.
/// </summary>
public class PerformanceManager : MonoBehaviour {
	
	public static int TargetFrameRate = 30;
	
	/// <summary>
	/// Called with the rate over the last interval and the average since start-up.
	/// </summary>
	public static Action<float, float> OnFrameRateUpdated;
	
	public float _updateInterval = 0.5f;
	
	private int _frames;
	private int _totalFrames;
	private float _intervalStartTime;
	private float _startTime;
	
	private void Start() {
		_intervalStartTime = _startTime = Time.realtimeSinceStartup;
	}
	
	private void Update() {
		_frames++;
		_totalFrames++;
		float now = Time.realtimeSinceStartup;
		if(now - _intervalStartTime >= _updateInterval) {
			float current = _frames / (now - _intervalStartTime);
			float average = _totalFrames / (now - _startTime);
			_frames = 0;
			_intervalStartTime = now;
			ZensaLor.ActionUtils.TryCall(OnFrameRateUpdated, current, average);
		}
	}
}
