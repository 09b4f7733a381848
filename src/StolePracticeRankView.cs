/*
 * Shows the leaderboard in a recycling FUIScrollView. InitView takes the model's rankList or a
 * given list, reloads the scroll with its count and writes the player's rank. The scroll's Init
 * handler creates an SPRankItem from the prefab and stores it in nodeList at that index. Its
 * UpdateItem handler rebinds an existing row object to a new index. Awake dispatches
 * EliminateHidePointEffect and OnDestroy dispatches EliminateRevertPointEffect, so the two events
 * come in pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 排行榜单项
/// </summary>
public class SPRankItem : BaseViewWidgets {
    private Transform mTrans;
    private UISprite mRank;
    private FUILabel mRankLab1;
    private FUILabel mRankLab2;
    private FUILabel mLevelLab;
    private FUILabel mNameLab;
    private FUILabel mVipLab;
    private FUILabel mCountLab;
    private FUITexture mIconTex;

    private SPRankData mData;

    protected override void Awake() {
        base.Awake();
        mTrans = transform;
        mRank = find<UISprite>(mTrans, "medal");
        mRankLab1 = find<FUILabel>(mTrans, "rank");
        mRankLab2 = find<FUILabel>(mTrans, "medal/rank");
        mLevelLab = find<FUILabel>(mTrans, "iconBg/lv");
        mNameLab = find<FUILabel>(mTrans, "name");
        mVipLab = find<FUILabel>(mTrans, "vipBg/vip");
        mCountLab = find<FUILabel>(mTrans, "count");
        mIconTex = find<FUITexture>(mTrans, "iconBg/icon");
    }

    protected override void Start() {
        base.Start();
    }

    public void UpdateRank(SPRankData data) {
        mData = data;

        // Ranks 3 and below use the medal sprite with its own label. GetStr gives gold for 1,
        // silver for 2 and bronze for any other value, so rank 3 shows bronze.
        if(mData.rank <= 3) {
            mRank.spriteName = GetStr(mData.rank);
            mRankLab2.text = mData.rank.ToString();
            mRank.gameObject.SetActive(true);
            mRankLab1.gameObject.SetActive(false);
        } else {
            mRankLab1.text = mData.rank.ToString();
            mRank.gameObject.SetActive(false);
            mRankLab1.gameObject.SetActive(true);
        }

        mLevelLab.text = mData.lv.ToString();
        mNameLab.text = mData.name.ToString();
        mCountLab.text = Lang.get("StolePar_Hint_17", mData.count.ToString());
        mVipLab.text = mData.vip.ToString();
        mIconTex.load(GameUtils.GetUserIcon(mData.icon));
    }

    private string GetStr(int rank) {
        if(rank == 1) return "medal_gold";
        else if(rank == 2) return "medal_silver";
        else return "medal_bronze";
    }
}



/// <summary>
/// 排行榜
/// </summary>
public class StolePracticeRankView : BaseViewWidgets {
    private Transform mTrans;
    private Transform mPrefab;
    private FUIButton mExitBtn;
    private FUILabel mRankLab;
    private FUIScrollView mFScrollView;

    private List<SPRankData> mRankList;


    protected override void Awake() {
        base.Awake();
        mTrans = transform;
        Transform trans = mTrans.Find("Content");
        mExitBtn = find<FUIButton>(trans, "closeBtn");
        mFScrollView = find<FUIScrollView>(trans, "ScrollRect/scroll");
        mRankLab = find<FUILabel>(trans, "myRank");
        mPrefab = trans.Find("prefab");

        find<FUILabel>(trans, "title/Label").text = Lang.get("Question_rankAward");

        GlobalEvent.dispatch (eEventName.EliminateHidePointEffect);
    }

    protected override void Start() {
        base.Start();
        mExitBtn.OnClickCallback = (GameObject go) => { Close(); };
        // Both handlers index mRankList, so an InitView overload has to set it before the scroll
        // asks for rows.
        mFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    public void InitView() {
        mRankList = StolelPracticeModel.inst.rankList;
        mFScrollView.reLoad(mRankList.Count);
        mRankLab.text = Lang.get("Question_myRank") + GetRank();
    }

    /// <summary>
    /// Uses the caller's list instead of the model's rankList; otherwise it does the same as the
    /// other overload.
    /// </summary>
    public void InitView(List<SPRankData> datas) {
        mRankList = datas;
        mFScrollView.reLoad(mRankList.Count);
        mRankLab.text = Lang.get("Question_myRank") + GetRank();
    }

    /// <summary>
    /// 初始化排行榜item
    /// </summary>
    private void InitItem(params object[] args) {
        int index = (int)args[0];
        // An index past the end of the list is logged and skipped, which leaves that nodeList slot
        // unset.
        if(index >= mRankList.Count) {
            Log.error("item错误");
            return;
        }
        SPRankItem widget = GetWidgets<SPRankItem>(mPrefab, mFScrollView.transform);
        widget.gameObject.SetActive(true);
        widget.UpdateRank(mRankList[index]);
        mFScrollView.nodeList[index] = widget.gameObject;
    }

    /// <summary>
    /// 更新消息
    /// </summary>
    private void UpdateItem(params object[] args) {
        int index = (int)args[0];
        if(index >= mRankList.Count) {
            Log.error("item错误");
            return;
        }

        // args[1] is an existing row object, so its SPRankItem is rebound instead of a new widget
        // being created.
        GameObject go = (GameObject)args[1];
        SPRankItem widget = go.GetComponent<SPRankItem>();
        widget.UpdateRank(mRankList[index]);
    }

    private string GetRank() {
        // The player is matched by Uid against UserInfoModel. With no match, the not-on-rank text
        // is shown instead of a number.
        SPRankData mine = mRankList.Find(k => k.Uid.Equals(UserInfoModel.inst.Uid));
        if(mine!=null)
		  return mine.rank.ToString ();
		return Lang.get ("Question_notOnRank");
    }

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		GlobalEvent.dispatch (eEventName.EliminateRevertPointEffect);
	}
}
