/*
 * Checks the layout helpers and small utilities on their own, without the full menu scene: child
 * sorting by a gap, fixed-position containers, the frame call counter and the Hashtable JSON
 * accessors. Each layout test builds a row of children at known positions and uses Host.Frame to
 * let the component act on the flags that are set.
 */
using System.Collections;
using System.Collections.Generic;
using Stubs;
using UnityEngine;
using Xunit;

public class LayoutTests : HostTest
{
	/// <summary>
	/// Child i is placed at (3i, i, 0), so a row of three children sits at (0,0,0), (3,1,0) and
	/// (6,2,0).
	/// </summary>
	private static GameObject Row(int children)
	{
		var row = new GameObject("Row");
		for(int i = 0; i < children; i++)
		{
			var child = new GameObject("Child" + i);
			child.transform.parent = row.transform;
			child.transform.localPosition = new Vector3(i * 3, i, 0);
		}
		return row;
	}

	[Fact]
	public void AusoSortChildrenLaysChildrenOutByGapWhenSortNowIsSet()
	{
		var sorter = Row(3).AddComponent<AusoSortChildren>();
		sorter.gap = new Vector3(5, 1, 0);
		sorter.transform.GetChild(0).localPosition = new Vector3(2, 2, 0);
		Host.Frame();
		// With sortNow unset, a frame leaves child 1 where Row put it.
		Assert.Equal(new Vector3(3, 1, 0), sorter.transform.GetChild(1).localPosition);

		// Setting sortNow sorts once and clears the flag; child 0 keeps (2,2,0) and each later
		// child is the previous one plus the gap: (2,2,0)+(5,1,0)=(7,3,0), then (12,4,0).
		sorter.sortNow = true;
		Host.Frame();
		Assert.False(sorter.sortNow);
		Assert.Equal(new Vector3(2, 2, 0), sorter.transform.GetChild(0).localPosition);
		Assert.Equal(new Vector3(7, 3, 0), sorter.transform.GetChild(1).localPosition);
		Assert.Equal(new Vector3(12, 4, 0), sorter.transform.GetChild(2).localPosition);
	}

	[Fact]
	public void CommonFixedPositionContainerCapturesPositionsAndPlacesItems()
	{
		var container = Row(2).AddComponent<CommonFixedPositionContainer>();
		Host.Frame();
		// With no itemsParent assigned, the container uses its own GameObject.
		Assert.Same(container.gameObject, container.itemsParent);
		container.addChildPostionNow = true;
		Host.Frame();
		// addChildPostionNow records each child's current local position in order, here (0,0,0)
		// and (3,1,0).
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(3, 1, 0) }, container.positions);

		var items = new List<GameObject> { new GameObject("A"), new GameObject("B"), new GameObject("C") };
		// Three items against two recorded positions: the first two are parented and placed, and
		// the third is left without a parent.
		container.SetItems(items);
		Assert.Same(container.transform, items[1].transform.parent);
		Assert.Equal(new Vector3(3, 1, 0), items[1].transform.localPosition);
		Assert.Null(items[2].transform.parent);

		container.SetItems(null);
		container.transform.GetChild(0).localPosition = Vector3.one;
		// setChildPostionNow moves the existing children back to their recorded positions, so
		// child 0 returns from (1,1,1) to zero.
		container.setChildPostionNow = true;
		Host.Frame();
		Assert.Equal(Vector3.zero, container.transform.GetChild(0).localPosition);
	}

	[Fact]
	public void FrameCallCounterIsTrueOnceEveryCallEveryPlusOneReads()
	{
		var counter = new FrameCallCounter(3);
		var answers = new List<bool>();
		for(int i = 0; i < 8; i++) answers.Add(counter.CanCallThisFrame);
		// With 3 the counter answers true on the 3rd read and then on every 4th read after it:
		// reads 3 and 7 of the eight.
		Assert.Equal(new[] { false, false, true, false, false, false, true, false }, answers);
	}

	[Fact]
	public void JsonDataExtensionsReadNestedValues()
	{
		var inner = new Hashtable { { "Name", "Sword" } };
		var data = new Hashtable { { "Items", new ArrayList { inner } }, { "Text", "x" } };
		Assert.Equal("Sword", data.GetValueAsArrayList("Items").GetValueAsHashtable(0)["Name"]);
		Assert.Null(data.GetValueAsHashtable("Missing"));
		// A missing key gives null, but a key holding a value of another type throws
		// InvalidCastException.
		Assert.Throws<System.InvalidCastException>(() => data.GetValueAsHashtable("Text"));
	}
}
