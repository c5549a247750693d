using UnityEngine;

/// <summary>
/// A hint bubble shown over a target until it is hidden.
/// </summary>
public class HintDisplay : MonoBehaviour {
	
	public UILabel _label;
	
	/// <summary>
	/// A new hint from this prefab, placed at the offset from the target with the localized text.
	/// </summary>
	public HintDisplay ShowModal(Transform target, Vector3 localOffset, string textKey) {
		HintDisplay hint = (HintDisplay)Instantiate(this);
		hint.transform.parent = target;
		hint.transform.localPosition = localOffset;
		hint._label.LocalizeText(textKey);
		hint.gameObject.SetActive(true);
		Log.Debug(hint, "Showing hint {0} at {1}", hint._label.text, target.name);
		return hint;
	}
	
	public void HideAndDestroy() {
		Log.Debug(this, "Hiding hint {0}", _label.text);
		Destroy(gameObject);
	}
}
