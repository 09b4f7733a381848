/*
 * Shows one reward tier in the reward list: its threshold from mData.sid, a grid of award icons,
 * and a claim button in one of three states. The states are claimed, locked because
 * maxPassLevelCount is below the threshold, or claimable. A claim goes through PuzzleNet.GetAward,
 * records the sid in getGiftList, and asks the parent PuzzleGetWidget to re-sort and show the
 * awards. UpdateItem relies on the nodes found in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleGetItem :BaseViewWidgets {

	private UIGrid mGrid;
	private FUILabel mName;
	private FUIButton mGetBtn;
	private GameObject getBtnNo, mGeted;
	private Transform mItemPre;
	private PuzzleAwardData mData;

	protected override void Awake ()
	{
		base.Awake ();
		Transform mTrans = transform;

		mName = find<FUILabel>(mTrans,"Label");
		mGrid = find<UIGrid>(mTrans,"ScrollRect/Offset");
        mGetBtn = find<FUIButton>(mTrans, "getBtn");
        getBtnNo = mTrans.Find("getBtn/getBtnNo").gameObject;
		mGeted  = mTrans.Find("geted").gameObject;
		// The icon prefab comes from the open PuzzleView's "item" entry.
		mItemPre   = BaseView.getView<PuzzleView>().ViewInfo.TransfDic["item"];
	}
	
	protected override void Start ()
	{
		base.Start ();
	}

	public void UpdateItem(PuzzleAwardData data)
	{
		mData = data;
		//获得奖品
		mName.text = "[5F330D]"+Lang.get("Puzzle_GetGiftCon",new object[]{"[A90101]"+mData.sid+"[-]"})+"[-]";
		SetGrey();
		SetAwards();
	}

	void SetGrey()
	{
		
		if (mData.isGet)
		{
			mGeted.SetActive(true);
            mGetBtn.gameObject.SetActive(false);
            // The handler is replaced with a no-op so a row reused by the scroll view cannot keep
            // an earlier claim handler.
            mGetBtn.OnClickCallback = (go) => { };
		}
		else
		{
            mGeted.SetActive(false);
            // With maxPassLevelCount 3 and sid "5", the row is locked: the button stays visible
            // but disabled, and getBtnNo is shown.
            if (PuzzleModel.inst.maxPassLevelCount < mData.sid.ToInt())
            {
                mGetBtn.OnClickCallback = (go) => { };
                mGetBtn.gameObject.SetActive(true);
                mGetBtn.enabled = false;
                getBtnNo.SetActive(true);
            }
            else
            {
			    mGetBtn.OnClickCallback = (go) => OnClickGet(go);
			    mGetBtn.gameObject.SetActive(true);
                mGetBtn.enabled = true;
			    getBtnNo.SetActive(false);
            }
		}
	}
	// 领取奖励
	void OnClickGet(GameObject go)
	{
		var sid = mData.sid;
		GameNetBase.getNet<PuzzleNet>().GetAward(sid, (List<AwardData> list) =>
			{
                // The sid is recorded before InitView re-sorts, so isGet is already true for this
                // tier and it sorts to the bottom.
                PuzzleModel.inst.getGiftList.Add(sid.ToInt());
				var rootView = ParentView as PuzzleGetWidget;
                rootView.InitView();
				rootView.GetAward(list);
                (RootView as PuzzleView).SetAwardRedPoint();
			});
	}

	void SetAwards()
	{
        // Old icons are cleared first so a reused row does not pile up awards.
        Utils.clearChild(mGrid.transform);
		CommonItem icon;
		var configInfo = new GeneralCommonInfo();
		configInfo.C_IsClick = true;
        configInfo.C_Scroll = true;
		for(int i = 0;i < mData.awards.Count;i++)
		{
            icon = GetWidgets<CommonItem>(mItemPre, mGrid.transform); 
			ItemUtils.LoadAwardItem(icon,mData.awards[i],configInfo);
		}
		mGrid.Reposition();
	}

}
