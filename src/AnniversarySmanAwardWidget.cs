/*
 * Two-tab popup over one FUIScrollView: type 2 lists the count-threshold rewards from the model's
 * awardList, and type 1 lists the ranking rewards from rankList. Each tab click swaps the title,
 * hint and tab highlight, then clears the scroll view and reloads it with that tab's row count.
 * The scroll view calls onInitItem to build rows and onUpdateItem to refill reused ones, and both
 * pick the prefab and list by type. A claim in a row raises AnniversarySnowmanChildUpdateParent,
 * which re-sorts and reloads only while the reward tab is showing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnniversarySmanAwardWidget : BaseViewWidgets
{
	private FUILabel mTitleLab;
	private FUILabel mHintLab;
	private FUIButton mBuBtn;
	private FUIButton mRankBtn;
	private FUIButton mExitBtn;
	private Transform mRankPre;
	private Transform mAwardPre;

	private FUIScrollView mF;
	private List<MagicMirAwardData> mRankList;

	private List<MagicMirAwardData> mAwardList;

	protected override void Awake()
	{
		base.Awake();
		Transform trans_0 = base.transform;
		this.mTitleLab = this.find<FUILabel>(trans_0, "title/Label");
		this.mHintLab = this.find<FUILabel>(trans_0, "hint");
		this.mBuBtn = this.find<FUIButton>(trans_0, "tab/buBtn");
		this.mRankBtn = this.find<FUIButton>(trans_0, "tab/rankBtn");
		this.mExitBtn = this.find<FUIButton>(trans_0, "exitBtn");
		this.mF = this.find<FUIScrollView>(trans_0, "ScrollRect/View");
		this.mRankPre = trans_0.Find("Prefab/rank");
		this.mAwardPre = trans_0.Find("Prefab/award");
	}

	protected override void Start()
	{
		base.Start();
		this.mF.AddEvent(eFUIScrollViewEvent.Init, this.onInitItem);
		this.mF.AddEvent(eFUIScrollViewEvent.UpdateItem, this.onUpdateItem);
		GlobalEvent.add(eEventName.AnniversarySnowmanChildUpdateParent, this.onChangeAwardMessage);
		this.mBuBtn.OnClickCallback = this.OnClickAward;
		this.mExitBtn.OnClickCallback = this.OnClickClose;
		this.mRankBtn.OnClickCallback = this.OnClickRank;
		this.mRankList = AnniversarySnowmanModel.inst.rankList;
		this.mAwardList = AnniversarySnowmanModel.inst.awardList;
		this.InitView();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.mF.RemoveEvent(eFUIScrollViewEvent.Init, this.onInitItem);
		this.mF.RemoveEvent(eFUIScrollViewEvent.UpdateItem, this.onUpdateItem);
		GlobalEvent.remove(eEventName.AnniversarySnowmanChildUpdateParent, this.onChangeAwardMessage);
	}

	/// <summary>
	/// Shows the "selectBg" child when click is true and "normalBg" otherwise.
	/// </summary>
	private void BtnChnageBtn(FUIButton btn, bool click)
	{
		GameObject normal = btn.transform.Find("normalBg").gameObject;
		GameObject select = btn.transform.Find("selectBg").gameObject;
		normal.SetActive(!click);
		select.SetActive(click);
	}

	/// <summary>
	/// type starts at 0, so this first call passes the same-tab check and opens the reward tab.
	/// </summary>
	private void InitView()
	{
		this.OnClickAward(null);
	}

	private void OnClickAward(GameObject go)
	{
		if (this.type == 2) return;
		this.type = 2;
		this.SortAward();
		this.mHintLab.text = Lang.get("anniversary_snowman_award_hint");
		this.mTitleLab.text = Lang.get("snowman_btn_name1");
		this.BtnChnageBtn(this.mRankBtn, false);
		this.BtnChnageBtn(this.mBuBtn, true);
		this.mF.cleanAll();
		this.mF.reLoad(this.mAwardList.Count);
	}

	/// <summary>
	/// ToList builds a new list, so the model's list keeps its order. Groups follow Sort in
	/// descending key order, and each group is ordered by numeric sid. With playerCount 15,
	/// unclaimed sids "20" and "10" and a claimed "5", the order is 10, 20, 5.
	/// </summary>
	private void SortAward()
	{
		this.mAwardList = this.mAwardList.OrderByDescending(child => this.Sort(child))
										 .ThenBy(child => child.sid.ToInt())
										 .ToList();
	}

	/// <summary>
	/// Keys are 1 for reached and unclaimed, 0 for not yet reached, and -1 for claimed.
	/// </summary>
	private int Sort(MagicMirAwardData data)
	{
		if (data.isGet) return -1;
		else if (AnniversarySnowmanModel.inst.playerCount >= data.sid.ToInt()) return 1;
		else return 0;
	}

	private void OnClickRank(GameObject go)
	{
		if (this.type == 1) return;
		this.type = 1;
		this.SetRank();
		this.mTitleLab.text = Lang.get("Question_rankAwardTittle");
		this.BtnChnageBtn(this.mRankBtn, true);
		this.BtnChnageBtn(this.mBuBtn, false);
		this.mF.cleanAll();
		this.mF.reLoad(this.mRankList.Count);
	}

	/// <summary>
	/// A rankCount above zero is shown as the player's rank; zero or less shows the not-ranked
	/// text.
	/// </summary>
	private void SetRank()
	{
		int c = AnniversarySnowmanModel.inst.rankCount;
		if (c > 0)
		{
			this.mHintLab.text = Lang.get("rank_MyRank2", c.ToString());
		}
		else
		{
			this.mHintLab.text = Lang.get("TimeLimit_curNotInRank");
		}
	}

	private void OnClickClose(GameObject go)
	{
		// After closing, the root view recomputes its reward red point so it reflects any claims
		// made here.
		this.Close();
		(this.RootView as AnniversarySnowmanView).SetAwardRedPoint();
	}

	/// <summary>
	/// args[0] is the row index, and indexes past the current list are ignored. The built row is
	/// stored in nodeList so later updates can reuse it.
	/// </summary>
	private void onInitItem(params object[] args)
	{
		int idx = (int)args[0];
		if (this.type == 1)
		{
			if (idx >= this.mRankList.Count) return;
			AnniversarySmanRankItem item = this.GetWidgets<AnniversarySmanRankItem>(this.mRankPre, this.mF.transform);
			item.UpdateItem(this.mRankList[idx]);
			this.mF.nodeList[idx] = item.gameObject;
		}
		else
		{
			if (idx >= this.mAwardList.Count) return;
			AnniversarySmanAwardItem item = this.GetWidgets<AnniversarySmanAwardItem>(this.mAwardPre, this.mF.transform);
			item.UpdateItem(this.mAwardList[idx]);
			this.mF.nodeList[idx] = item.gameObject;
		}
	}

	/// <summary>
	/// args[1] is a row GameObject built earlier by onInitItem; only its data is replaced.
	/// </summary>
	private void onUpdateItem(params object[] args)
	{
		int idx = (int)args[0];
		GameObject item = (GameObject)args[1];
		if (this.type == 1)
		{
			if (idx >= this.mRankList.Count) return;
			AnniversarySmanRankItem cp = item.GetComponent<AnniversarySmanRankItem>();
			cp.UpdateItem(this.mRankList[idx]);
		}
		else
		{
			if (idx >= this.mAwardList.Count) return;
			AnniversarySmanAwardItem cp = item.GetComponent<AnniversarySmanAwardItem>();
			cp.UpdateItem(this.mAwardList[idx]);
		}
	}

	/// <summary>
	/// 0 before the first tab opens, 1 for the ranking tab, 2 for the reward tab. It is also what
	/// stops a re-click on the active tab.
	/// </summary>
	private int type = 0;

	private void onChangeAwardMessage(params object[] args)
	{
		if (this.type == 2)
		{
			this.SortAward();
			this.mF.cleanAll();
			this.mF.reLoad(this.mAwardList.Count);
		}
	}
}
