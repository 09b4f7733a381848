/*
 * Scrollable list of donation stages. Start takes the model's stage list once. The scroll view
 * asks InitItem to build rows and UpdateItem to refill reused ones. Any
 * AnniversarySnowmanChildUpdateParent event clears and reloads every row so claim states redraw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnniversarySmanProgressWidget : BaseViewWidgets
{
	private Transform progressPre;
	private FUIScrollView mF;
	private List<AnniversarySnowmanProData> mList;
	private FUILabel mBgHint;

	protected override void Awake()
	{
		base.Awake();
		// Row template; the rows built from it are read back as AnniversarySmanProgressItem.
		this.progressPre = base.transform.Find("Prefab/rank");
		this.mF = this.find<FUIScrollView>(base.transform, "ScrollRect/View");
		this.mBgHint = this.find<FUILabel>(base.transform, "bg/hint");
	}

	protected override void Start()
	{
		base.Start();
		this.mF.AddEvent(eFUIScrollViewEvent.Init, this.InitItem);
		this.mF.AddEvent(eFUIScrollViewEvent.UpdateItem, this.UpdateItem);
		GlobalEvent.add(eEventName.AnniversarySnowmanChildUpdateParent, this.onUpdateMessage);
		this.find<FUIButton>(base.transform, "exitBtn").OnClickCallback = this.OnClickClose;
		this.mList = AnniversarySnowmanModel.inst.GetProgress();
		this.mBgHint.text = Lang.get("anniversary_snowman_pro_hint");
		this.InitView();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GlobalEvent.remove(eEventName.AnniversarySnowmanChildUpdateParent, this.onUpdateMessage);
	}

	private void InitView()
	{
		this.mF.cleanAll();
		this.mF.reLoad(this.mList.Count);
	}

	private int Stor(AnniversarySnowmanProData data)
	{
		if (data.isGet) return -1;
		else if (data.CanGet(AnniversarySnowmanModel.inst.allCount)) return 1;
		else return 0;
	}

	/// <summary>
	/// args[0] is the row index, and indexes past the list are skipped. The row is saved in
	/// nodeList for later reuse.
	/// </summary>
	private void InitItem(params object[] args)
	{
		int idx = (int)args[0];
		if (idx >= this.mList.Count)
			return;
		AnniversarySmanProgressItem item = this.GetWidgets<AnniversarySmanProgressItem>(this.progressPre, this.mF.transform);
		item.UpdateItem(this.mList[idx]);
		this.mF.nodeList[idx] = item.gameObject;
	}

	/// <summary>
	/// args[1] is a row made earlier by InitItem; only its data changes.
	/// </summary>
	private void UpdateItem(params object[] args)
	{
		int idx = (int)args[0];
		if (idx >= this.mList.Count)
			return;
		GameObject item = (GameObject)args[1];
		AnniversarySmanProgressItem cp = item.GetComponent<AnniversarySmanProgressItem>();
		cp.UpdateItem(this.mList[idx]);
	}

	private void OnClickClose(GameObject go)
	{
		this.Close();
	}

	/// <summary>
	/// The list is not fetched again; the rows re-read the same records and the model's current
	/// allCount.
	/// </summary>
	private void onUpdateMessage(params object[] args)
	{
		this.InitView();
	}
}
