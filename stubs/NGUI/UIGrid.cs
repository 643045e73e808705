// Stand-in for the NGUI widget kit: UIGrid, lays its children out in cells of a fixed size.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	// Horizontal fills a row left to right before the next row down; Vertical fills a column top
	// to bottom before the next column to the right.
	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	// Cells per row (or column); 0 puts every child on one line.
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Inactive children take no cell.
	public bool hideInactive = true;
	// Set to lay the children out on the next frame.
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			children.Add(child);
		}
		switch (sorting)
		{
		case Sorting.Alphabetic:
			StableSort(children, delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
			break;
		case Sorting.Horizontal:
			StableSort(children, delegate(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); });
			break;
		case Sorting.Vertical:
			StableSort(children, delegate(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); });
			break;
		}
		return children;
	}

	static void StableSort(List<Transform> list, System.Comparison<Transform> cmp)
	{
		List<Transform> sorted = new List<Transform>(list);
		int[] order = new int[sorted.Count];
		for (int i = 0; i < order.Length; ++i) order[i] = i;
		System.Array.Sort(order, delegate(int a, int b) {
			int c = cmp(sorted[a], sorted[b]);
			return c != 0 ? c : a.CompareTo(b);
		});
		for (int i = 0; i < order.Length; ++i) list[i] = sorted[order[i]];
	}

	// The first cell is at the grid's origin; rows go down and columns go right.
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = GetChildList();
		int x = 0;
		int y = 0;
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Vector3 pos = t.localPosition;
			pos = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, pos.z)
				: new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			t.localPosition = pos;

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
