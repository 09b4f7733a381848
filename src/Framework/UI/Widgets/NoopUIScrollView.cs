using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Endless scrolling for a UIGrid under a clipped panel: a child that leaves the clip area on one
/// side is moved to the other end of the row, so the same children repeat without end.
/// </summary>
public class NoopUIScrollView : MonoBehaviour
{
	private bool mHorizontal = true;
	private UIPanel mPanel;
	private float mCell = 100f;
	private int mItemCount;
	private readonly List<Transform> mChildren = new List<Transform>();

	public void Init(bool isHorizontal) {
		mHorizontal = isHorizontal;
		var grid = GetComponent<UIGrid>();
		if (grid != null) mCell = isHorizontal ? grid.cellWidth : grid.cellHeight;
		mChildren.Clear();
		foreach (Transform t in transform) mChildren.Add(t);
		if (mPanel != null) mPanel.onClipMove -= OnMove;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (mPanel != null) mPanel.onClipMove += OnMove;
	}

	/// <summary>Sets how many items the list stands for (enough for endless scrolling).</summary>
	public void UpdateListItem(int count) {
		mItemCount = count;
		if (mPanel != null) OnMove(mPanel);
	}

	void OnDestroy() {
		if (mPanel != null) mPanel.onClipMove -= OnMove;
	}

	private void OnMove(UIPanel panel) {
		int n = mChildren.Count;
		if (n == 0 || mCell <= 0) return;
		float extents = mCell * n * 0.5f;
		// The clip centre in this grid's space.
		Vector4 clip = panel.finalClipRegion;
		Vector3 center = transform.InverseTransformPoint(panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0)));
		for (int i = 0; i < n; i++) {
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 p = t.localPosition;
			float d = mHorizontal ? p.x - center.x : p.y - center.y;
			if (d < -extents) d += extents * 2f;
			else if (d > extents) d -= extents * 2f;
			else continue;
			if (mHorizontal) p.x = center.x + d; else p.y = center.y + d;
			t.localPosition = p;
		}
	}
}
