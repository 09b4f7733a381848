/*
 * Shows the player's galaxy rank, the per-ranking reward for that rank, and the accumulated total
 * rewards held in a claimable box, with a countdown to the next award. Awake subscribes
 * RankMessageShow to rank changes and OnDestroy removes it. Start calls RankMessageShow once
 * through InitView, and it redraws the rank text, then the minute and total award tables. Ranks
 * above 10000 are treated as unranked. An iTween value tween calls TweenRestTime on each update to
 * drive the countdown, and at zero recalculates the totals and redraws them. Clicking the box
 * claims the totals from the server, shows them after a one-second delay and clears them, or opens
 * the help view when there is nothing to claim.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class RankTimeAwardWidget : BaseViewWidgets
{
	private FUILabel mRankLabel;
	private FUILabel mRankVal;
	private FUILabel mNextVal;
    private FUILabel mTipsLab;
	private FUIButton mBoxBtn;
    private GameObject mBoxEffect;
	private FUIButton mHelpBtn;
	private UITable mMinTable;
	private UITable mTotalTable;
	private Transform mTrans;
    private Transform mTips;
    private Transform mTalkRoot;
	private Transform mGiveEffect;
	private Transform mItemPrefab;
	/// <summary>
	/// Set by RankAwardTimeShow; the countdown text is written only while no total awards are
	/// listed.
	/// </summary>
	private bool mShowTimeTips;
    /// <summary>
    /// Blocks repeat claims. It is set in the server callback and cleared after the one-second
    /// delayed display.
    /// </summary>
    private bool mIsOpenBox = false;
	/// <summary>
	/// The label's original position and text are captured in Awake so RankMessageShow can restore
	/// them after showing the unranked state.
	/// </summary>
	private Vector3 mRankLabelPos;
	private string mRankLabelText;

	protected override void Awake ()
	{
		base.Awake ();
		mTrans = transform;
        mItemPrefab = mTrans.Find("AwardPrefab");

        mTips = mTrans.Find("tips");
        mTipsLab = mTips.GetChild(0).GetComponent<FUILabel>();

        mRankLabel = Utils.FindObj<FUILabel>(mTrans, "Rank");
		mRankVal = Utils.FindObj<FUILabel>(mTrans, "Rank/val");
		mRankLabelPos = mRankLabel.transform.localPosition;
		mRankLabelText = mRankLabel.text;
		mNextVal = Utils.FindObj<FUILabel>(mTrans, "NextTime");
		mBoxBtn = Utils.FindObj<FUIButton>(mTrans, "Box");
        mBoxEffect = mTrans.Find("Box/Effect").gameObject;
		mHelpBtn = Utils.FindObj<FUIButton>(mTrans, "help");
        mTalkRoot = mBoxBtn.transform.GetChild(0);

		mMinTable = Utils.FindObj<UITable>(mTrans, "MinuteAward");
		mTotalTable = Utils.FindObj<UITable>(mTrans, "TotalAward");

		mGiveEffect = mBoxBtn.transform.Find("GiveEffect");

		GlobalEvent.add (eEventName.GalaxyRankChange, RankMessageShow, false);
	}

	protected override void Start ()
	{
		base.Start ();
		mBoxBtn.OnClickCallback = GetBoxAwardEvent;
		mHelpBtn.OnClickCallback = HelpOnClickEvent;
		InitView ();

	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		GlobalEvent.remove (eEventName.GalaxyRankChange, RankMessageShow);
	}

	void InitView ()
	{
        // Totals are calculated before the first draw so ShowTotalAwards has current data.
        GalaxyBattleModel.inst.CalculateTotalAward();
		RankMessageShow ();
	}

	void ShowTotalAwards ()
	{
        Utils.clearChild(mTotalTable.transform);
		List<AwardData> totalAwards = GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards;
		// When totals exist, the countdown line is cleared, the give effect and talk bubble are
		// shown, and countdown text is switched off. Otherwise countdown text is switched on and
		// both effects are hidden.
		if (totalAwards != null && totalAwards.Count > 0) {
            GameObject child;
			for (int i = 0; i < totalAwards.Count; i++) { 
                child = NGUITools.AddChild(mTotalTable.gameObject, mItemPrefab.gameObject);
				child.SetActive(true);
				InitTotalAward(totalAwards[i],child.transform);
			}
			mNextVal.text = "";
			mTotalTable.Reposition();
			mGiveEffect.gameObject.SetActive (true);
            mTalkRoot.gameObject.SetActive(true);
			RankAwardTimeShow(false);
		} else {
			RankAwardTimeShow(true);
            mTalkRoot.gameObject.SetActive(false);
			mGiveEffect.gameObject.SetActive (false);
		}
    }

	void RankAwardTimeShow (bool tips)
	{
        int rank = GetRank();
        mShowTimeTips = tips;
		// Ranks 1 to 10000 start the countdown. Any other rank shows the unranked text, but only
		// when no totals are waiting.
		if (rank > 0 && rank <= 10000) {
			NextRefreshAwardTime ();
		} else {
			if(GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards.Count == 0) mNextVal.text = Lang.get("noRank");
		}
	}

	void InitTotalAward (AwardData data, Transform t)
	{
		String icon = "";
		// add_pve, guard_role_money and active_securities, and any type not listed, pass through
		// without choosing an icon.
		switch (data.mAwardType) {
			case  AwardType.rmb:
				icon = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.rmb);
				break;
			case AwardType.honor_medal:
				icon = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.GalaxyCoin);
				break;
			case AwardType.arena_some_money:
				icon = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.CoinArenaMore);
				break;
			case AwardType.role_money:
				icon = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.money);
				break;
			case AwardType.army_money:
				icon = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.coinSociaty);
				break;
			case AwardType.guard_money:
				icon = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.coinAthena);
				break;
			case AwardType.nebula:
				icon = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.starSoul);
				break;
			case AwardType.add_pve:
				break;
			case AwardType.guard_role_money:
				break;
			case AwardType.active_securities:
				break;
		}
        UISprite us = t.GetComponent<UISprite>();
        us.spriteName = icon;
        us.MakePixelPerfect();
		t.GetChild (0).GetComponent<FUILabel> ().text = string.Format ("x{0}", data.mCount);
	}

	void NextRefreshAwardTime ()
	{
		// Remaining seconds are truncated to whole seconds. Any running iTween is destroyed so
		// only one countdown exists. The tween runs from restTime to 0 over restTime seconds, so
		// its value equals the seconds left.
		float restTime = (int)(GalaxyBattleModel.inst.GetGalaxyInfo ().NextAwardDateTime - STime.getNowDateTime (0)).TotalSeconds;
		if (restTime > 0) {
			iTween valTween = gameObject.GetComponent<iTween> ();
			if (valTween != null) {
				Destroy (valTween);
			}
			iTween.ValueTo(gameObject,iTween.Hash( "from", restTime,"to", 0, "onupdate", "TweenRestTime", "onupdateTarget", gameObject, "time", restTime ));
		}
		else
        {
            //最后数据返回后会重新计算这个时间
			mNextVal.text = "";
		}
	}

	void TweenRestTime (float time)
	{
		if(mShowTimeTips){
			int tmpTime = (int)time;
			// For example, 3725 seconds gives h=1, m=2, s=5, shown as 01:02:05 inside NGUI colour
			// tags.
			int h = tmpTime / 3600;
			int m = (tmpTime / 60) % 60;
			int s = tmpTime % 60;
			string tweenTarget = Lang.get("galaxtRankReward", string.Format("[b2611b]{0:D2}:{1:D2}:{2:D2}[-] ", h, m, s));
			tweenTarget = string.Format("[ffffff]{0}[-]", tweenTarget);
			mNextVal.text = tweenTarget;
		}

		// When the value reaches zero, a new award period has arrived, so the totals are
		// recomputed and the table and countdown state are redrawn.
		if (time <= 0) {
            Log.l("===========================" + time);
            //时间到了 重新计算一下总的奖励
            GalaxyBattleModel.inst.CalculateTotalAward();
			ShowTotalAwards ();
		}
	}

	int GetRank ()
	{
		int rank = 0;
		TeamFightData info = GalaxyBattleModel.inst.GetGalaxyInfo ();
        // A null info gives 0, which every caller treats as unranked.
        if (info != null) rank = info.RankNum.ToInt();
        return rank;
	}


    /// <summary>
    /// 每次排名和活动结束都会引起这个方法
    /// </summary>
	void RankMessageShow (params object[] msg)
	{
        //显示rank数字
        if (Utils.StrToInt(GalaxyBattleModel.inst.GetGalaxyInfo ().RankNum) > 10000) {
			mRankLabel.setText (Lang.get ("noRank"));
			mRankLabel.transform.localPosition = new Vector3 (-70, 167);
			mRankVal.gameObject.SetActive (false);
		} else {
			mRankLabel.text = mRankLabelText;
			mRankLabel.transform.localPosition = mRankLabelPos;
			mRankVal.gameObject.SetActive (true);
			mRankVal.text = GalaxyBattleModel.inst.GetGalaxyInfo ().RankNum;
		}
        //显示每次排名
        ShowMinuteAwards ();
        //显示总计排名
        ShowTotalAwards ();
}

    void ShowMinuteAwards ()
	{
		Utils.clearChild (mMinTable.transform);
		Dictionary<Def.GoodsResType, int> data;
		int rank = GetRank ();
		// Unranked players see GalaxyCoin and money placeholders with a count of 0.
		if (rank <= 0 || rank > 10000) {
			data = new Dictionary<Def.GoodsResType, int> ();
			data.Add (Def.GoodsResType.GalaxyCoin, 0);
			data.Add (Def.GoodsResType.money, 0);
		} else {
			data = GalaxyBattleModel.inst.GetRankAwardBy (GalaxyBattleModel.inst.GetGalaxyInfo ().RankNum.ToInt ());
        }
        GameObject child;
		// The keys are copied to an array so each entry can be read by index while building the
		// rows.
		Def.GoodsResType[] keys = new Def.GoodsResType[data.Keys.Count];
		data.Keys.CopyTo (keys, 0);
		for (int i = 0; i < keys.Length; i++) {
            child = NGUITools.AddChild(mMinTable.gameObject, mItemPrefab.gameObject);
			child.SetActive(true);
			InitMinuteAward (keys [i], data [keys [i]], child.transform);
		}
		mMinTable.Reposition();
	}


	void InitMinuteAward (Def.GoodsResType ty, int num, Transform t)
	{
        UISprite us = t.GetComponent<UISprite>();
        us.spriteName = GameUtils.GetIconNameByGoodsResType(ty);
        us.MakePixelPerfect();
		t.GetChild (0).GetComponent<FUILabel> ().text = string.Format ("x{0}", num);
	}
	
	void HelpOnClickEvent (GameObject go)
	{
        GalaxyRankAwardView ins = RootView.GetWidgets<GalaxyRankAwardView>(RootView.ViewInfo.DicGet("GalaxyRankAwardView"), ParentView.transform, null);
        ins.SetData(GalaxyRankAwardType.realRank);
    }

	void ShowGetReward (List<AwardData> l)
	{
		GalaxyBattleView view = BaseView.getView<GalaxyBattleView>();
		CommonGetAwardView ins = view.GetWidgets<CommonGetAwardView>(view.ViewInfo.TransfDic ["GetAwardView"], view.transform, null);
		ins.ShowAwards(l , null );
	}

	void GetBoxAwardEvent (GameObject go)
    {
        if (mIsOpenBox) return;

        int rank = GetRank();
        // A rank of 0 or below always opens help. Any rank with no totals to claim also opens
        // help; only pending totals lead to a server claim.
        if (rank <= 0 || (rank > 10000 && GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards.Count == 0)) {
			HelpOnClickEvent (null);
		} else if (GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards.Count == 0) {
            HelpOnClickEvent(null);
        } else
        {
            GameNetBase.getNet<GalaxyBattleNet>().GetRankAward(delegate
            {
                mIsOpenBox = true;
                mBoxEffect.SetActive(true);
                DelayRun(1f, delegate
                {
                    //领取奖励
                    AwardData[] list = GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards.ToArray();
                    List<AwardData> l = new List<AwardData>();
                    l.AddRange(list);

                    ShowGetReward(l);
                    GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards.Clear();
                    //四个阶段和晚上10点的区别
                    if (GalaxyBattleModel.inst.IsMaxTotalTime())
                    {
                        GameNetBase.getNet<GalaxyBattleNet>().ChangeRankInfo(ShowTotalAwards);
                    }
                    else
                    {
                        ShowTotalAwards();
                    }
                    mIsOpenBox = false;
                    mBoxEffect.SetActive(false);
                });
            });
        }
	}
}
