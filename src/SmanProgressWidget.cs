/*
 * Window listing all progress milestones in a virtualized scroll view. The list is fetched once
 * from SnowmanModel.GetProgress in Start. InitItem creates SmanProgressItem rows and UpdateItem
 * refills reused ones. Any SnowmanChildUpdateParent event rebuilds every row from that same list,
 * so changes to the entries' isGet state appear without refetching.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SmanProgressWidget : BaseViewWidgets 
{
	Transform progressPre;
	FUIScrollView mF;
	List<SnowmanProData> mList;

	protected override void Awake ()
	{
		base.Awake ();
		progressPre = transform.Find ("Prefab/rank");
		mF = find<FUIScrollView> (transform, "ScrollRect/View");
	}

	protected override void Start ()
	{
		base.Start ();
		mF.AddEvent (eFUIScrollViewEvent.Init, this.InitItem);
		mF.AddEvent (eFUIScrollViewEvent.UpdateItem, this.UpdateItem);

		GlobalEvent.add (eEventName.SnowmanChildUpdateParent, this.onUpdateMessage);

		find<FUIButton> (transform, "exitBtn").OnClickCallback = OnClickClose;
		 mList = SnowmanModel.inst.GetProgress ();

		InitView ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		GlobalEvent.remove (eEventName.SnowmanChildUpdateParent, this.onUpdateMessage);
	}

	void InitView()
	{
		mF.cleanAll ();
		mF.reLoad (mList.Count);
	}

	int Stor(SnowmanProData data)
	{
		if (data.isGet)
			return -1;
		else if(data.CanGet( SnowmanModel.inst.allCount))
			return 1;
		else
			return 0;
	}

	void InitItem(params object[] args)
	{
		int idx = (int)args [0];

		// An index at or past the list count creates no row.
		if (idx >= mList.Count)
			return;

		SmanProgressItem item =  GetWidgets<SmanProgressItem> (progressPre, mF.transform);
		item.UpdateItem (mList [idx]);
		mF.nodeList [idx] = item.gameObject;
	}

	void UpdateItem(params object[] args)
	{
		int idx = (int)args [0];

		if (idx >= mList.Count)
			return;

		// args[1] is the existing row GameObject to refill, and it is read only after the bounds
		// check.
		GameObject go = (GameObject)args [1];

		SmanProgressItem item = go.GetComponent<SmanProgressItem> ();
		item.UpdateItem (mList [idx]);

	}

	void OnClickClose(GameObject go)
	{
		Close ();
	}

	void onUpdateMessage(params object[] args)
	{
		InitView ();
	}
}
