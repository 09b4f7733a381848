/*
 * Shows a two-tab reward window. One tab lists rank reward tiers; the other lists damage-ranking
 * reward tiers along with the player's own damage rank and damage from GuildDefinitelyModel. Awake
 * caches the widgets, and Start wires the scroll and button callbacks before InitData opens the
 * rank tab. Each tab copies its config rows into a list only when it is first opened, then calls
 * reLoad on its scroll view, whose Init and UpdateItem events build or refill one row per index.
 * ChangeBtnState moves the highlight and the visible panel between the two tabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GDAwardView : BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private FUIButton mRankAwardBtn;
	private FUIButton mHurtAwardBtn;
	private FUIButton mCloseBtn;

	private GameObject mRankAwardItem;
	private GameObject mHurtAwardItem;
	private GameObject mRankRoot;
	private GameObject mHurtRoot;
	private FUIScrollView mRankScroll;
	private FUIScrollView mHurtScroll;
	private GameObject mRankTipRoot;
	private GameObject mHurtTipRoot;

	private FUILabel mHurtMyHurtTip;
	private FUILabel mHurtMyRankTip;
	private FUILabel mHurtMyRank;
	private FUILabel mHurtMyHurt;

	private FUILabel mRankAwardNormalLabel;
	private FUILabel mRankAwardSelectLabel;
	private FUILabel mHurtRankNormalLabel;
	private FUILabel mHurtRankSelectLabel;

	/// <summary>
	/// Rows for the rank tab, indexed by the scroll callbacks. They are GDKnockoutAwardConfig or
	/// GDFinalAwardConfig entries, depending on mIsFirst.
	/// </summary>
	private List<ConfigData> mArmyData = new List<ConfigData>();
	private List<GDHurtAwardConfig> mHurtData = new List<GDHurtAwardConfig>();

	private GuildDefinitelyModel mModel;

	/// <summary>
	/// The tab and panel currently shown, as recorded by ChangeBtnState. Both stay null until the
	/// first tab opens.
	/// </summary>
	private Transform mLastSelectTab;
	private GameObject mLaseShowPanel;

	/// <summary>
	/// Per-tab load flags: index 0 is the rank tab and index 1 the damage tab. Once a flag is set,
	/// that tab's rows are not rebuilt from config again while this view lives.
	/// </summary>
	private bool[] mHasGetData = new bool[2];
	/// <summary>
	/// Set when the rank tab loads. True means mArmyData holds GDKnockoutAwardConfig rows and false
	/// means GDFinalAwardConfig rows; InitOneArmyItem casts to match.
	/// </summary>
	private bool mIsFirst = false;

	private Transform mCommonItem;

	protected override void Awake()
	{
		base.Awake();
		mContent = transform.Find("Content");
		mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
		mRankAwardBtn = mContent.Find("tab/rankAward").GetComponent<FUIButton>();
		mHurtAwardBtn = mContent.Find("tab/hurtAward").GetComponent<FUIButton>();
		mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
		mRankAwardItem = mContent.Find("itemRoot/rankAwardItem").gameObject;
		mHurtAwardItem = mContent.Find("itemRoot/hurtAwardItem").gameObject;
		mRankRoot = mContent.Find("scrollRoot/rankRoot").gameObject;
		mHurtRoot = mContent.Find("scrollRoot/hurtRoot").gameObject;
		mRankScroll = mContent.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
		mHurtScroll = mContent.Find("scrollRoot/hurtRoot/scroll").GetComponent<FUIScrollView>();
		mRankTipRoot = mContent.Find("tips/rankTip").gameObject;
		mHurtTipRoot = mContent.Find("tips/hurtTip").gameObject;
		mHurtMyRankTip = mContent.Find("tips/hurtTip/myRank").GetComponent<FUILabel>();
		mHurtMyRank = mContent.Find("tips/hurtTip/myRank/rank").GetComponent<FUILabel>();
		mHurtMyHurtTip = mContent.Find("tips/hurtTip/myHurt").GetComponent<FUILabel>();
		mHurtMyHurt = mContent.Find("tips/hurtTip/myHurt/hurt").GetComponent<FUILabel>();
		mRankAwardNormalLabel = mContent.Find("tab/rankAward/normalBg/label").GetComponent<FUILabel>();
		mRankAwardSelectLabel = mContent.Find("tab/rankAward/selectBg/label").GetComponent<FUILabel>();
		mHurtRankNormalLabel = mContent.Find("tab/hurtAward/normalBg/label").GetComponent<FUILabel>();
		mHurtRankSelectLabel = mContent.Find("tab/hurtAward/selectBg/label").GetComponent<FUILabel>();
		mModel = GuildDefinitelyModel.inst;
	}

	protected override void Start()
	{
		base.Start();
		// Handlers are registered before InitData, which makes the first reLoad call through
		// OnArmyRankBtnClick.
		mRankScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitArmyRank);
		mRankScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateArmyRank);
		mHurtScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitHurtRank);
		mHurtScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateHurtRank);
		// Only the damage panel is hidden here, because InitData opens the rank tab.
		mHurtRoot.gameObject.SetActive(false);
		mRankAwardBtn.OnClickCallback = OnArmyRankBtnClick;
		mHurtAwardBtn.OnClickCallback = OnHurtRankBtnClick;
		mCloseBtn.OnClickCallback = OnCloseBtnClick;

		// InitCommonItem reads this template for every reward entry, so it is fetched before
		// InitData builds the first rows.
		mCommonItem = ViewInfo.DicGet("CommonItem");

		InitData();
	}

	private void InitData()
	{
		mHurtMyRankTip.setText(Lang.get("GuildFight_rankMyRank"));
		// A rank of zero or below means the player is unranked, so the not-in-rank text replaces
		// the number.
		if (mModel.MyHurtRank > 0)
			mHurtMyRank.setText(mModel.MyHurtRank.ToString());
		else
			mHurtMyRank.setText(Lang.get("GuildFight_notInRank"));
		mHurtMyHurt.setText(mModel.MyHurt.ToString());
		mHurtMyHurtTip.setText(Lang.get("GuildFight_rankMyHurt"));

		mRankAwardNormalLabel.setText(Lang.get("GuildFight_awardRankTittle"));
		mRankAwardSelectLabel.setText(Lang.get("GuildFight_awardRankTittle"));
		mHurtRankNormalLabel.setText(Lang.get("GuildFight_awardHurtTittle"));
		mHurtRankSelectLabel.setText(Lang.get("GuildFight_awardHurtTittle"));
		// mLastSelectTab is still null here, so ChangeBtnState accepts this tab and the rank rows
		// get loaded.
		OnArmyRankBtnClick(mRankAwardBtn.gameObject);
	}

	//--------------------初始化军团奖励--------------------------------//
	private void OnInitArmyRank(params object[] args)
	{
		// args[0] is the row index. An index past the data logs an error and leaves that nodeList
		// slot unset.
		int index = (int)args[0];
		if (index >= mArmyData.Count)
		{
			Log.error("item错误");
			return;
		}
		GameObject item = InitOneArmyItem(mArmyData[index], null);
		mRankScroll.nodeList[index] = item;
	}

	private void OnUpdateArmyRank(params object[] args)
	{
		int index = (int)args[0];
		if (index >= mArmyData.Count)
		{
			Log.error("item错误");
			return;
		}
		// args[1] is the row object being reused. If it is not a GameObject, as yields null and
		// InitOneArmyItem creates a fresh child instead.
		GameObject item = args[1] as GameObject;
		ConfigData data = mArmyData[index];
		InitOneArmyItem(data, item);
	}

	private GameObject InitOneArmyItem(ConfigData data, GameObject obj)
	{
		if (obj == null)
			obj = NGUITools.AddChild(mRankScroll.gameObject, mRankAwardItem);
		obj.gameObject.SetActive(true);
		Transform trans = obj.transform;
		// The cast must match the type loaded in OnArmyRankBtnClick, which is why mIsFirst is set
		// together with mArmyData.
		if (mIsFirst)
		{
			var config = (GDKnockoutAwardConfig)data;
			InitArmyItem(trans, config.rankMin, config.rankMax, config.rwardArr);
		}
		else
		{
			var config = (GDFinalAwardConfig)data;
			InitArmyItem(trans, config.rankMin, config.rankMax, config.rwardArr);
		}
		return obj;
	}

	//初始化奖励
	private void InitArmyItem(Transform trans, int rankMin, int rankMax, int[][] award)
	{
		UISprite medal = trans.Find("medal").GetComponent<UISprite>();
		SetMedal(medal, rankMin);

		FUILabel rank = trans.Find("rank").GetComponent<FUILabel>();
		// A tier covering one rank shows that single number. A range such as rankMin 4 and rankMax
		// 10 shows 4~10.
		if (rankMin == rankMax)
			rank.setText(rankMax.ToString());
		else
			rank.setText(rankMin + "~" + rankMax);

		UIGrid grid = trans.Find("grid").GetComponent<UIGrid>();
		InitCommonItem(grid, award);
	}

	//--------------------初始化守方军团伤害--------------------------------//
	private void OnInitHurtRank(params object[] args)
	{
		int index = (int)args[0];
		if (index >= mHurtData.Count)
		{
			Log.error("item错误");
			return;
		}
		GameObject item = InitOneHurtItem(mHurtData[index], null);
		mHurtScroll.nodeList[index] = item;
	}

	private void OnUpdateHurtRank(params object[] args)
	{
		int index = (int)args[0];
		if (index >= mHurtData.Count)
		{
			Log.error("item错误");
			return;
		}
		GameObject item = args[1] as GameObject;
		GDHurtAwardConfig data = mHurtData[index];
		InitOneHurtItem(data, item);
	}

	private GameObject InitOneHurtItem(GDHurtAwardConfig data, GameObject obj)
	{
		if (obj == null)
			obj = NGUITools.AddChild(mHurtScroll.gameObject, mHurtAwardItem);
		obj.SetActive(true);
		Transform trans = obj.transform;
		UISprite medal = trans.Find("medal").GetComponent<UISprite>();
		SetMedal(medal, data.rankMin);

		FUILabel rank = trans.Find("rank").GetComponent<FUILabel>();
		if (data.rankMin == data.rankMax)
			rank.setText(data.rankMax.ToString());
		else
			rank.setText(data.rankMin + "~" + data.rankMax);

		FUILabel name = trans.Find("name").GetComponent<FUILabel>();
		FUITexture title = trans.Find("title").GetComponent<FUITexture>();
		// The title label and icon appear only for tiers with a non-empty titleIcon; a null or
		// empty value hides both.
		if (!string.IsNullOrEmpty(data.titleIcon))
		{
			name.gameObject.SetActive(true);
			title.gameObject.SetActive(true);
			name.setText(Lang.get("GuildFight_hurtName"));
			title.load(data.titleIcon);
		}
		else
		{
			name.gameObject.SetActive(false);
			title.gameObject.SetActive(false);
		}

		UIGrid grid = trans.Find("grid").GetComponent<UIGrid>();
		InitCommonItem(grid, data.rwardArr);
		return obj;
	}

	private void SetMedal(UISprite medal, int rank)
	{
		medal.gameObject.SetActive(true);
		// Only tiers whose rankMin is 1, 2 or 3 get a medal, so a 1~3 tier shows gold. All other
		// tiers hide the medal.
		if (rank == 1)
		{
			medal.spriteName = "medal_gold";
			SetMedalSprite(medal);
		}
		else if (rank == 2)
		{
			medal.spriteName = "medal_silver";
			SetMedalSprite(medal);
		}
		else if (rank == 3)
		{
			medal.spriteName = "medal_bronze";
			SetMedalSprite(medal);
		}
		else
			medal.gameObject.SetActive(false);
	}

	private void SetMedalSprite(UISprite medal)
	{
		// MakePixelPerfect sets the native size, which is then scaled to height 75 keeping the
		// aspect ratio. For example, a 90 by 60 sprite gives 90 / 60 * 75 = 112.5, truncated to
		// width 112.
		medal.MakePixelPerfect();
		int finalHeight = 75;
		float finalWidth = ((float)medal.width / 1) / medal.height * finalHeight;
		medal.height = finalHeight;
		medal.width = (int)finalWidth;
	}

	private void OnArmyRankBtnClick(GameObject go)
	{
		// ChangeBtnState returns false when this tab is already selected, so clicking it again
		// does nothing.
		if (!ChangeBtnState(go.transform, mRankRoot.gameObject))
			return;
		if (!mHasGetData[0])
		{
			Dictionary<string, ConfigData> config;
			// The config type follows the model state at first opening. Because mHasGetData[0]
			// then stays true, a later state change does not reload these rows.
			if (mModel.StateData.state == GDState.oneFight)
			{
				config = Config.getConfig<GDKnockoutAwardConfig>();
				mIsFirst = true;
			}
			else
			{
				config = Config.getConfig<GDFinalAwardConfig>();
				mIsFirst = false;
			}
			// Rows follow the enumeration order of the dictionary's values; no sorting happens
			// here.
			mArmyData = new List<ConfigData>(config.Values);
			mRankScroll.reLoad(mArmyData.Count);
			mHasGetData[0] = true;
		}
		mTittle.setText(Lang.get("GuildFight_awardRankTittle"));
		mRankTipRoot.SetActive(true);
		mHurtTipRoot.SetActive(false);
	}

	private void OnHurtRankBtnClick(GameObject go)
	{
		if (!ChangeBtnState(go.transform, mHurtRoot.gameObject))
			return;
		if (!mHasGetData[1])
		{
			var config = Config.getConfig<GDHurtAwardConfig>();
			// The dictionary values are copied into a typed array so the list holds
			// GDHurtAwardConfig instead of ConfigData.
			var tmp = new GDHurtAwardConfig[config.Count];
			config.Values.CopyTo(tmp, 0);
			mHurtData = new List<GDHurtAwardConfig>(tmp);
			mHurtScroll.reLoad(mHurtData.Count);
			mHasGetData[1] = true;

		}
		mTittle.setText(Lang.get("GuildFight_awardHurtTittle"));
		mRankTipRoot.SetActive(false);
		mHurtTipRoot.SetActive(true);
	}

	private bool ChangeBtnState(Transform go, GameObject panel)
	{
		// Reselecting the current tab is rejected. On the first call mLastSelectTab is null, so
		// any tab is accepted.
		if (mLastSelectTab != null && mLastSelectTab == go)
			return false;
		panel.SetActive(true);
		go.Find("normalBg").gameObject.SetActive(false);
		go.Find("selectBg").gameObject.SetActive(true);
		if (mLastSelectTab != null)
		{
			mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
			mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
		}

		// Hiding the previous panel after showing the new one leaves only the new tab's panel
		// visible.
		if (mLaseShowPanel != null)
			mLaseShowPanel.SetActive(false);

		mLastSelectTab = go;
		mLaseShowPanel = panel;
		return true;
	}

	private void OnCloseBtnClick(GameObject go)
	{
		Close();
	}

	private void OnHelpBtnClick(GameObject go)
	{
		GetWidgets<GDRankAwardView>("GuildFightView/GuildFightRankAwardView", null, transform.parent, false);
	}

	private void InitCommonItem(UIGrid grid, int[][] _award)
	{
		// Old reward items are cleared first because UpdateItem reuses rows. An empty award array
		// leaves the grid empty.
		Utils.clearChild(grid.transform);
		int len = _award.Length;
		for (int i = 0; i < len; i++)
		{
			CommonItem item = GetWidgets<CommonItem>(mCommonItem, grid.transform);
			ItemUtils.LoadAwardItem(item, _award[i], new GeneralCommonInfo()
			{
				C_IsClick = true,
				C_Scroll = true,
				C_ShowTips = true,
			}, (go, info) =>
			{
				// Each item's load callback flags the grid to lay out again after that item loads,
				// on top of the immediate Reposition below.
				grid.repositionNow = true;
			});
		}
		grid.Reposition();
	}
}
