using UnityEngine;

/// <summary>
/// Editor helper that lays children out in a line spaced by gap, starting from the first child.
/// </summary>
[ExecuteInEditMode]
public class AusoSortChildren : MonoBehaviour
{
	public bool sortNow = false;	//only need to click once, no need to uncheck.
	public Vector3 gap;				//distance between each children.

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(sortNow)
		{
			sortNow = false;
			AutoSort();
		}
	}

	public void AutoSort()
	{
		//Do nothing if this GameObject has no child or only one.
		int childCount = transform.childCount;
		if(childCount <= 1) return;

		// The first child stays where it is and anchors the row; child i ends at its position plus
		// i times gap.
		Vector3 startPos = transform.GetChild(0).localPosition;
		Vector3 position = startPos + gap;
		for(int i = 1; i < childCount; i++)
		{
			transform.GetChild(i).localPosition = position;
			position += gap;
		}
	}
}
