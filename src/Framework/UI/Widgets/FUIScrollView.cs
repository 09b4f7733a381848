using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum eFUIScrollViewEvent
{
	/// <summary>Make row node args[0] (node index) and store it in nodeList[args[0]].</summary>
	Init,
	/// <summary>Show data index args[0] on the existing row args[1] (GameObject).</summary>
	UpdateItem,
	/// <summary>Every row of a reLoad has been made and filled.</summary>
	InitComplete,
}

/// <summary>
/// Recycling list on an NGUI scroll view (UIPanel + UIScrollView on this object). reLoad(count)
/// keeps at most perlineCount * lineCount row nodes, made by the Init listener; while scrolling,
/// rows leaving the view are moved ahead and refilled by the UpdateItem listener. Rows sit on a
/// grid of nodeWidth x nodeHeight cells, perlineCount to a line; lines run along the scroll
/// direction.
/// </summary>
public class FUIScrollView : GameEventUnity
{
	public bool IsAsyncLoad = true;
	/// <summary>Lines of rows kept; 0 means as many as the panel shows, plus one.</summary>
	public int lineCount = 0;
	public int perlineCount = 1;
	public int nodeWidth = 100;
	public int nodeHeight = 100;

	[System.NonSerialized]
	public List<GameObject> nodeList = new List<GameObject>();
	/// <summary>Extra shift of each data index, sized to the count on every reLoad.</summary>
	public Vector3[] offestArr = new Vector3[0];

	private UIPanel mPanel;
	private bool mHorizontal;
	private Vector3 mInitPoint;
	private int mItemCount;
	private int mStartIndex;
	private bool mIsInitOver;

	protected override void Awake() {
		base.Awake();
		mPanel = GetComponent<UIPanel>();
		var sv = GetComponent<UIScrollView>();
		mHorizontal = sv != null && sv.movement == UIScrollView.Movement.Horizontal;
		mInitPoint = transform.localPosition;
		if (mPanel != null) mPanel.onClipMove += OnMove;
	}

	void OnDestroy() {
		if (mPanel != null) mPanel.onClipMove -= OnMove;
	}

	public void reLoad(int length) {
		reLoad(length, 0);
	}

	/// <summary>Shows length items from data index jumpIndex on; rows are made from the next frame.</summary>
	public void reLoad(int length, int jumpIndex) {
		mIsInitOver = false;
		mItemCount = length;
		offestArr = new Vector3[length];
		StopAllCoroutines();
		StartCoroutine(initialize(length, jumpIndex));
	}

	/// <summary>Changes the item count and refills the rows, keeping the scroll position.</summary>
	public void ResetLength(int length) {
		mItemCount = length;
		System.Array.Resize(ref offestArr, length);
		mStartIndex = clampStart(mStartIndex);
		Refresh();
	}

	/// <summary>Raises UpdateItem again for every row.</summary>
	public void Refresh() {
		for (int i = 0; i < nodeList.Count; i++) bindNode(i);
	}

	/// <summary>Destroys every row and puts the list back at its start.</summary>
	public void cleanAll() {
		StopAllCoroutines();
		for (int i = 0; i < nodeList.Count; i++)
			if (nodeList[i] != null) Destroy(nodeList[i]);
		nodeList.Clear();
		mStartIndex = 0;
		mItemCount = 0;
		mIsInitOver = false;
		var sv = GetComponent<UIScrollView>();
		if (sv != null) sv.ResetPosition();
		if (mPanel != null) mPanel.clipOffset = Vector2.zero;
		transform.localPosition = mInitPoint;
	}

	private int nodeCapacity() {
		int lines = lineCount;
		if (lines <= 0) {
			float size = 0;
			if (mPanel != null) size = mHorizontal ? mPanel.finalClipRegion.z : mPanel.finalClipRegion.w;
			float cell = mHorizontal ? nodeWidth : nodeHeight;
			if (size <= 0 || cell <= 0) return int.MaxValue;
			lines = Mathf.CeilToInt(size / cell) + 1;
		}
		return lines * Mathf.Max(1, perlineCount);
	}

	private IEnumerator initialize(int length, int jumpIndex) {
		yield return null;
		int showCount = Mathf.Min(length, nodeCapacity());
		// Rows beyond the new need go; the others are refilled, new ones made by the Init listener.
		for (int i = nodeList.Count - 1; i >= showCount; i--) {
			if (nodeList[i] != null) Destroy(nodeList[i]);
			nodeList.RemoveAt(i);
		}
		int line = jumpIndex / Mathf.Max(1, perlineCount);
		mStartIndex = clampStart(line * Mathf.Max(1, perlineCount));
		for (int i = 0; i < showCount; i++) {
			if (i < nodeList.Count && nodeList[i] != null) {
				bindNode(i);
				continue;
			}
			if (i >= nodeList.Count) nodeList.Add(null);
			DispatchEvent(eFUIScrollViewEvent.Init, i, mStartIndex + i);
			placeNode(i);
			if (IsAsyncLoad && i < showCount - 1) yield return null;
		}
		mIsInitOver = true;
		if (line > 0) {
			var sv = GetComponent<UIScrollView>();
			if (sv != null) sv.MoveRelative(mHorizontal ? new Vector3(-line * nodeWidth, 0, 0) : new Vector3(0, line * nodeHeight, 0));
		}
		DispatchEvent(eFUIScrollViewEvent.InitComplete, this);
	}

	/// <summary>First shown data index, on a line start, so the last line still fills the rows.</summary>
	private int clampStart(int start) {
		int per = Mathf.Max(1, perlineCount);
		int totalLines = (mItemCount + per - 1) / per;
		int nodeLines = (nodeList.Count + per - 1) / per;
		int maxLine = Mathf.Max(0, totalLines - nodeLines);
		return Mathf.Clamp(start / per, 0, maxLine) * per;
	}

	private void placeNode(int node) {
		var go = nodeList[node];
		if (go == null) return;
		int index = mStartIndex + node;
		int per = Mathf.Max(1, perlineCount);
		int line = index / per, col = index % per;
		Vector3 pos = mHorizontal ? new Vector3(line * nodeWidth, -col * nodeHeight, go.transform.localPosition.z)
			: new Vector3(col * nodeWidth, -line * nodeHeight, go.transform.localPosition.z);
		if (index < offestArr.Length) pos += offestArr[index];
		go.transform.localPosition = pos;
		go.name = (index + 1).ToString();
	}

	private void bindNode(int node) {
		var go = nodeList[node];
		if (go == null) return;
		int index = mStartIndex + node;
		if (index >= mItemCount) {
			go.SetActive(false);
			return;
		}
		placeNode(node);
		go.SetActive(true);
		DispatchEvent(eFUIScrollViewEvent.UpdateItem, index, go);
	}

	/// <summary>Scrolling: when the first visible line changes, the rows follow it.</summary>
	private void OnMove(UIPanel panel) {
		if (!mIsInitOver || nodeList.Count == 0) return;
		Vector3 p = transform.localPosition;
		float dist = mHorizontal ? mInitPoint.x - p.x : p.y - mInitPoint.y;
		int cell = mHorizontal ? nodeWidth : nodeHeight;
		if (cell <= 0) return;
		int start = clampStart(Mathf.FloorToInt(dist / cell) * Mathf.Max(1, perlineCount));
		if (start == mStartIndex) return;
		mStartIndex = start;
		Refresh();
	}
}
