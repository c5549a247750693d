using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stores a list of local positions and places items at them, captured from the current children in
/// the editor.
/// </summary>
[ExecuteInEditMode]
public class CommonFixedPositionContainer : MonoBehaviour
{
	public GameObject itemsParent;	//parent transform of the items to manage.
	public Vector3[]  positions;	//array of positions
	public bool addChildPostionNow;		//need to click to take effect.
	public bool setChildPostionNow;		//need to click to take effect.

	private List<GameObject> items;
	// Use this for initialization
	void Start ()
	{
		if(itemsParent == null)
		{
			itemsParent = gameObject;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(addChildPostionNow)
		{
			addChildPostionNow = false;
			addChildPostion();
		}
		if(setChildPostionNow)
		{
			setChildPostionNow = false;
			SetChildPosition();
		}
	}

	/// <summary>
	/// Replaces positions with one entry per current child, in child order.
	/// </summary>
	private void addChildPostion()
	{
		int childCount = itemsParent.transform.childCount;
		positions = new Vector3[childCount];
		for(int i = 0; i < childCount; i++)
		{
			positions[i] = itemsParent.transform.GetChild(i).localPosition;
		}
	}

	private void SetChildPosition()
	{
		int childCount = itemsParent.transform.childCount;
		// Children beyond the captured positions, as when one was added after the capture, are left
		// alone.
		for(int i = 0; i < childCount && i < positions.Length; i++)
		{
			itemsParent.transform.GetChild(i).localPosition = positions[i];
		}
	}
	/// <summary>
	/// A null list is treated as empty, so nothing is placed.
	/// </summary>
	public void SetItems(List<GameObject> items)
	{
		this.items = items;
		if(items == null)
		{
			this.items = new List<GameObject>();
		}

		PlaceItems();
	}

	private void PlaceItems()
	{
		// Extra items beyond positions.Length, or extra positions beyond the item count, are left
		// alone.
		for(int i = 0; i < positions.Length && i < items.Count; i++)
		{
			items[i].transform.parent = itemsParent.transform;
			items[i].transform.localPosition = positions[i];
		}
	}
}
