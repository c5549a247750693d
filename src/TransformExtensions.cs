using UnityEngine;

/// <summary>
/// Positioning and tweening of transforms.
/// </summary>
public static class TransformExtensions {
	
	/// <summary>
	/// Sets the given axes; PositiveInfinity keeps that axis as it is.
	/// </summary>
	public static void SetLocalPosition(this Transform transform, float x = float.PositiveInfinity, float y = float.PositiveInfinity, float z = float.PositiveInfinity) {
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(float.IsPositiveInfinity(x) ? position.x : x, float.IsPositiveInfinity(y) ? position.y : y, float.IsPositiveInfinity(z) ? position.z : z);
	}
	
	/// <summary>
	/// A tween of the local position, played at once when play is set, else left for a chain or flow.
	/// </summary>
	public static AbstractGoTween LocalPositionTo(this Transform transform, float duration, Vector3 endValue, bool isRelative, bool play, GoEaseType easeType) {
		return Tween(transform, duration, new GoTweenConfig().vector3Prop("localPosition", endValue, isRelative).setEaseType(easeType), play);
	}
	
	public static AbstractGoTween LocalScaleTo(this Transform transform, float duration, Vector3 endValue, bool isRelative, bool play, GoEaseType easeType) {
		return Tween(transform, duration, new GoTweenConfig().vector3Prop("localScale", endValue, isRelative).setEaseType(easeType), play);
	}
	
	/// <summary>
	/// Grows the scale by the factor and back over the duration.
	/// </summary>
	public static AbstractGoTween PunchLocalScale(this Transform transform, float duration, float punchScale) {
		Vector3 scale = transform.localScale;
		GoTweenChain chain = new GoTweenChain();
		chain.append(transform.LocalScaleTo(duration / 2f, scale * punchScale, false, false, GoEaseType.QuadOut));
		chain.append(transform.LocalScaleTo(duration / 2f, scale, false, false, GoEaseType.QuadIn));
		chain.play();
		return chain;
	}
	
	private static AbstractGoTween Tween(Transform transform, float duration, GoTweenConfig config, bool play) {
		if(play) {
			return Go.to(transform, duration, config);
		}
		return new GoTween(transform, duration, config);
	}
}
