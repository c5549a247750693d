using UnityEngine;

/// <summary>
/// An arrow pointing at a target until it is hidden.
/// </summary>
public class HintArrow : MonoBehaviour {
	
	public HintArrow ShowModal(Transform target, Vector3 localOffset) {
		HintArrow arrow = (HintArrow)Instantiate(this);
		arrow.transform.parent = target;
		arrow.transform.localPosition = localOffset;
		arrow.gameObject.SetActive(true);
		Log.Debug(arrow, "Pointing at {0}", target.name);
		return arrow;
	}
	
	public void HideAndDestroy() {
		Destroy(gameObject);
	}
}
