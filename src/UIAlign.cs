using UnityEngine;

/// <summary>
/// Places its object at an offset relative to the screen: (1, 1) is one screen width and height
/// from the root's center.
/// </summary>
public class UIAlign : MonoBehaviour {
	
	public Vector2 RelativeOffset;
	
	private void Start() {
		Align();
	}
	
	public void Align() {
		UIRoot root = GetComponentInParent<UIRoot>();
		if(root == null) {
			return;
		}
		Vector2 screen = root.GetScaledScreenDimensions();
		transform.SetLocalPosition(RelativeOffset.x * screen.x, RelativeOffset.y * screen.y);
	}
}
