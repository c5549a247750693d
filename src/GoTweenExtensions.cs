/*
 * Chainable helpers that set a tween's start handler and return the same tween. PlaySoundOnStart
 * makes that handler play a sound by its audio id.
 */
using System;

public static class GoTweenExtensions {
	
	public static AbstractGoTween PlaySoundOnStart(this AbstractGoTween tween, string audioId) {
		tween.setOnStartHandler(t => AudioController.Play(audioId));
		return tween;
	}
	
	public static T SetOnStartHandler<T>(this T tween, Action<AbstractGoTween> onStart) where T : AbstractGoTween {
		tween.setOnStartHandler(onStart);
		return tween;
	}
}
