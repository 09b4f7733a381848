/*
 * Shows a two-tab award panel for the team server war group fight. One tab lists the daily point
 * reward tiers for the player's level, and the other lists the rewards of every level. Awake
 * caches the child nodes, Start wires the scroll-view and button events, and InitData then fills
 * the static labels and selects the points tab. Each tab fills its data on first selection and
 * reloads its FUIScrollView, which calls back with Init to build a row or UpdateItem to refill a
 * reused one. Claiming a tier goes through TeamServerWarNet, then records the claim in
 * TeamServerWarModel and rebuilds the sorted list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TeamServerWarGroupAwardView : BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private FUIButton mPointAwardBtn;
	private FUIButton mLevelAwardBtn;
	private FUIButton mLevelTipsBtn;
	private FUILabel mLevelTipsBtnLabel;
	private TeamServerWarModel mModle;
	/// <summary>
	/// Filled on the first points-tab selection; an empty list is what tells OnPointBtnClick to
	/// load it.
	/// </summary>
	private List<TeamServerWarPointAwardCfg> mPointAwardData = new List<TeamServerWarPointAwardCfg>();
	/// <summary>
	/// Stays null until the level tab is first selected; OnLevelBtnClick uses null as its load-once
	/// flag.
	/// </summary>
	private TeamServerWarLevelCfg[] mLevelAwardData;
	private GameObject mPointAwardItem;
	private GameObject mLevelAwardItem;
	private GameObject mPointRoot;
	private GameObject mLevelRoot;
	private FUIScrollView mPointScroll;
	private FUIScrollView mLevelScroll;
	private GameObject mPointTipRoot;
	private GameObject mLevelTipRoot;
	private FUILabel mMyLevelTip;
	private UISprite mMyLevel;
	private FUILabel mPointTips1;
	private FUILabel mPointTips2;
	private FUILabel mPointTittle;
	private FUILabel mLevelTips;
	private FUIButton mCloseBtn;
	private Transform mCommonItem;
	/// <summary>
	/// Holds the currently selected tab button and its panel, so ChangeBtnState can ignore
	/// re-clicks and restore the previous tab's look.
	/// </summary>
	private Transform mLastSelectTab;
	private GameObject mLaseShowPanel;
	private CallBack mCloseCall;
	private Transform mCommonAwardView;

	protected override void Awake()
	{
		base.Awake();
		this.mContent = base.transform.Find("Content");
		this.mTittle = this.mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
		this.mPointAwardBtn = this.mContent.Find("tab/pointAward").GetComponent<FUIButton>();
		this.mLevelAwardBtn = this.mContent.Find("tab/levelAward").GetComponent<FUIButton>();
		this.mLevelTipsBtn = this.mContent.Find("scrollRoot/pointRoot/awardBtn").GetComponent<FUIButton>();
		this.mLevelTipsBtnLabel = this.mLevelTipsBtn.GetComponent<FUILabel>();
		this.mPointAwardItem = this.mContent.Find("itemRoot/pointAwardItem").gameObject;
		this.mLevelAwardItem = this.mContent.Find("itemRoot/levelAwardItem").gameObject;
		this.mPointRoot = this.mContent.Find("scrollRoot/pointRoot").gameObject;
		this.mLevelRoot = this.mContent.Find("scrollRoot/levelRoot").gameObject;
		this.mPointScroll = this.mContent.Find("scrollRoot/pointRoot/scroll").GetComponent<FUIScrollView>();
		this.mLevelScroll = this.mContent.Find("scrollRoot/levelRoot/scroll").GetComponent<FUIScrollView>();
		this.mPointTipRoot = this.mContent.Find("tips/pointTip").gameObject;
		this.mLevelTipRoot = this.mContent.Find("tips/levelTip").gameObject;
		this.mMyLevelTip = this.mContent.Find("tips/pointTip/myLevel").GetComponent<FUILabel>();
		this.mMyLevel = this.mContent.Find("tips/pointTip/myLevel/level").GetComponent<UISprite>();
		this.mPointTips1 = this.mContent.Find("tips/pointTip/tips1/tip").GetComponent<FUILabel>();
		this.mPointTips2 = this.mContent.Find("tips/pointTip/tips2/tip").GetComponent<FUILabel>();
		this.mPointTittle = this.mContent.Find("tips/pointTip/tittle").GetComponent<FUILabel>();
		this.mLevelTips = this.mContent.Find("tips/levelTip/tips").GetComponent<FUILabel>();
		this.mCloseBtn = this.mContent.Find("closeBtn").GetComponent<FUIButton>();
		this.mModle = TeamServerWarModel.Inst;
	}
	
	protected override void Start()
	{
		base.Start();
		BaseView.LockUI(this + " -> Start", false); // the opener's lock, held until this panel is laid out
		this.mPointScroll.AddEvent(eFUIScrollViewEvent.Init , new GameEventHandler(this.OnInitPointAward));
		this.mPointScroll.AddEvent(eFUIScrollViewEvent.UpdateItem , new GameEventHandler(this.OnUpdatePointAward));
		this.mLevelScroll.AddEvent(eFUIScrollViewEvent.Init , new GameEventHandler(this.OnInitLevelAward));
		this.mLevelScroll.AddEvent(eFUIScrollViewEvent.UpdateItem , new GameEventHandler(this.OnUpdateLevelAward));
		// The level panel starts hidden, so only the points panel is visible once InitData selects
		// the points tab.
		this.mLevelRoot.gameObject.SetActive(false);
		this.mPointAwardBtn.OnClickCallback = new CallBack<GameObject>(this.OnPointBtnClick);
		this.mLevelAwardBtn.OnClickCallback = new CallBack<GameObject>(this.OnLevelBtnClick);
		this.mCloseBtn.OnClickCallback = new CallBack<GameObject>(this.OnCloseBtnClick);
		this.mLevelTipsBtn.OnClickCallback = new CallBack<GameObject>(this.OnLevelTipsBtnClick);
		// The award cell and claim-result popup prefabs are looked up from the root view's
		// ViewInfo and reused for every row.
		this.mCommonItem = this.RootView.ViewInfo.DicGet("CommonItem");
		this.mCommonAwardView = this.RootView.ViewInfo.DicGet("CommonGetAwardView");	
		InitData();
	}

	private void InitData()
	{
		// The level config is keyed by the player's level as a string. The same record supplies
		// the level icon and name here and the point tier ID range in OnPointBtnClick.
		TeamServerWarLevelCfg con = GameConfig.get<TeamServerWarLevelCfg>(this.mModle.MyLevel.ToString());
		InitStaticLabel(con);
		// Selection goes through the click handler, not a direct load, so that ChangeBtnState
		// marks the tab selected and the lazy load runs.
		OnPointBtnClick(this.mPointAwardBtn.gameObject);
	}

	private void InitStaticLabel(TeamServerWarLevelCfg con)
	{
		this.mMyLevelTip.setText(Lang.get("TeamServerWar_MyLevel"));
		this.mLevelTipsBtnLabel.setText(Lang.get("GuildFight_levelTip1"));
		this.mMyLevel.spriteName = con.icon;
		this.mPointTittle.setText(Lang.get("GuildFight_awardRankTips3", new object[]
		{
			con.name
		}));
		this.mPointTips1.setText(Lang.get("TeamServerWar_PointAwardTips1"));
		this.mPointTips2.setText(Lang.get("TeamServerWar_PointAwardTips2"));
		this.mLevelTips.setText(Lang.get("TeamServerWar_PointAwardTips3"));
	}

	/// <summary>
	/// Scroll Init event: args[0] is the row index. A new row is built and stored in nodeList so
	/// that the scroll view can recycle it later.
	/// </summary>
	private void OnInitPointAward(params object[] args)
	{
		int index = (int)args[0];
		if(index >= this.mPointAwardData.Count)
		{
			Log.error("item错误");
			return;
		}

		// Passing null makes InitOneArmyItem instantiate a fresh row from the pointAwardItem
		// template.
		GameObject gameObject = this.InitOneArmyItem(this.mPointAwardData[index], null);
		this.mPointScroll.nodeList[index] = gameObject;
	}


	/// <summary>
	/// Scroll UpdateItem event: args[1] is an existing row being reused for the data at index
	/// args[0].
	/// </summary>
	private void OnUpdatePointAward(params object[] args)
	{
		int index = (int)args[0];
		if(index >= this.mPointAwardData.Count)
		{
			Log.error("item错误");
			return;
		}

		GameObject obj = args[1] as GameObject;
		TeamServerWarPointAwardCfg con = this.mPointAwardData[index];
		this.InitOneArmyItem(con, obj);
	}

	private GameObject InitOneArmyItem(TeamServerWarPointAwardCfg data, GameObject obj)
	{
		if(obj == null)
			obj = NGUITools.AddChild(this.mPointScroll.gameObject, this.mPointAwardItem);
		obj.gameObject.SetActive(true);
		Transform transform = obj.transform;
		FUILabel pointTips = transform.Find("point").GetComponent<FUILabel>();
		pointTips.setText(data.point.ToString());
		GameObject noBegin = transform.Find("notComp").gameObject;
		GameObject hadGet = transform.Find("hadGet").gameObject;
		FUIButton getBtn = transform.Find("getBtn").GetComponent<FUIButton>();
		// Claim flow: request the award for this tier ID and the model's current stage. When the
		// server replies, show the result popup. Only after the popup's callback is the tier
		// recorded as claimed and the list re-sorted and rebuilt, so the claimed row moves to the
		// bottom.
		getBtn.OnClickCallback = go =>
		{
			GameNetBase.getNet<TeamServerWarNet>().GetDailyAward(data.id.ToInt() , this.mModle.GroupFightAwardStage ,
				arr => 
				{
					CommonGetAwardView CommonAwardWidget = this.GetWidgets<CommonGetAwardView>(this.mCommonAwardView, this.mContent);
					CommonAwardWidget.ShowAwards(arr , () =>
						{
							this.mModle.GroupHadGetAwardId.Add(data.id , 0);
							this.mPointAwardData.Sort(this.PointCmp);
							this.mPointScroll.cleanAll();
							this.mPointScroll.reLoad(this.mPointAwardData.Count);
						});
				});

		};
		// All three status nodes are hidden first and exactly one is then shown. A recycled row
		// therefore never keeps the previous tier's status.
		noBegin.SetActive(false);
		hadGet.SetActive(false);
		getBtn.gameObject.SetActive(false);
		// Priority order: already claimed wins, then too few points today, otherwise claimable.
		if(this.mModle.GroupHadGetAwardId.ContainsKey(data.id))
			hadGet.SetActive(true);
		else if(this.mModle.MyTodayPoint < data.point)
			noBegin.SetActive(true);
		else
			getBtn.gameObject.SetActive(true);

		//奖励
		UIGrid awardGrid = transform.Find("grid").GetComponent<UIGrid>();
		// The grid children are rebuilt from this tier's reward array on every refresh.
		InitCommonItem(awardGrid , data.rwardArr);
		return obj;
	}

	private void OnInitLevelAward(params object[] args)
	{
		int index = (int)args[0];
		if(index >= this.mLevelAwardData.Length)
		{
			Log.error("item错误");
			return;
		}
		GameObject gameObject = this.InitOneLevelItem(this.mLevelAwardData[index], null);
		this.mLevelScroll.nodeList[index] = gameObject;
	}

	private void OnUpdateLevelAward(params object[] args)
	{
		int index = (int)args[0];
		if(index >= this.mLevelAwardData.Length)
		{
			Log.error("item错误");
			return;
		}

		GameObject obj = args[1] as GameObject;
		TeamServerWarLevelCfg data = this.mLevelAwardData[index];
		this.InitOneLevelItem(data, obj);
	}

	private GameObject InitOneLevelItem(TeamServerWarLevelCfg data, GameObject obj)
	{
		if(obj == null)
			obj = NGUITools.AddChild(this.mLevelScroll.gameObject, this.mLevelAwardItem);
		obj.SetActive(true);
		Transform transform = obj.transform;
		transform.Find("level").GetComponent<UISprite>().spriteName = data.icon;
		UIGrid awardGrid = transform.Find("grid").GetComponent<UIGrid>();
		InitCommonItem(awardGrid , data.award);
		return obj;
	}

	/// <summary>
	/// Clears the grid and adds one CommonItem per award entry. An empty array leaves the grid
	/// empty.
	/// </summary>
	private void InitCommonItem(UIGrid grid , int[][] _award)
	{
		Utils.clearChild(grid.transform);
		int num = _award.Length;
		for(int i = 0; i < num; i++)
		{
			var widget = this.GetWidgets<CommonItem>(this.mCommonItem, grid.transform);
			ItemUtils.LoadAwardItem(widget, _award[i] , new GeneralCommonInfo{C_IsClick = true , C_Scroll = true , C_ShowTips =true},
				(GameObject go, CommonInfo info) => 
					{
						// Runs in the callback LoadAwardItem receives for each cell, so the grid
						// is re-laid out as each item is filled in, not just once.
						grid.Reposition();
					});
		}
	}

	private void OnPointBtnClick(GameObject go)
	{
		// A click on the tab that is already selected does nothing.
		if(!this.ChangeBtnState(go.transform , this.mPointRoot))
			return;
		if(this.mPointAwardData.Count == 0)
		{
			TeamServerWarLevelCfg con = GameConfig.get<TeamServerWarLevelCfg>(this.mModle.MyLevel.ToString());
			// The range is inclusive of both ends: awardMinID 5 and awardMaxID 8 load tiers 5, 6,
			// 7 and 8.
			for(int i = con.awardMinID.ToInt(); i <= con.awardMaxID.ToInt(); i++)
			{
				TeamServerWarPointAwardCfg data = GameConfig.get<TeamServerWarPointAwardCfg>(i.ToString());
				this.mPointAwardData.Add(data);
			}

			// Sorted so that claimable tiers come first, then unreached ones, then claimed ones;
			// see PointCmp.
			this.mPointAwardData.Sort(this.PointCmp);
			this.mPointScroll.reLoad(this.mPointAwardData.Count);
		}

		this.mTittle.setText(Lang.get("Arena_Points"));
		this.mPointTipRoot.SetActive(true);
		this.mLevelTipRoot.SetActive(false);
	}

	private void OnLevelBtnClick(GameObject go)
	{
		if(!this.ChangeBtnState(go.transform , this.mLevelRoot))
			return;
		if(this.mLevelAwardData == null)
		{
			// All level config entries are copied into the array, then sorted by numeric ID
			// through a list and copied back. IDs "10" and "2" therefore end up in the order 2,
			// 10, not in string order.
			Dictionary<string , ConfigData> config = Config.getConfig<TeamServerWarLevelCfg>();
			this.mLevelAwardData = new TeamServerWarLevelCfg[config.Count];
			config.Values.CopyTo(this.mLevelAwardData , 0);
			List<TeamServerWarLevelCfg> list = new List<TeamServerWarLevelCfg>(this.mLevelAwardData);
			list.Sort(delegate(TeamServerWarLevelCfg a , TeamServerWarLevelCfg b)
				{
					return a.id.ToInt().CompareTo(b.id.ToInt());
				});
			list.CopyTo(this.mLevelAwardData , 0);
			this.mLevelScroll.reLoad(this.mLevelAwardData.Length);
		}
		
		this.mTittle.setText(Lang.get("TeamServerWar_LevelAward"));
		this.mPointTipRoot.SetActive(false);
		this.mLevelTipRoot.SetActive(true);
	}

	private void OnLevelTipsBtnClick(GameObject go)
	{
		// Locks the UI with a 0.5 value before opening the level-award detail widget under
		// mContent.
		BaseView.LockUI(this + " -> OnLevelTipsBtnClick", true, "", 0.5f);
		this.GetWidgets<TeamServerWarGroupLevelAwardView>("TeamServerWarView/GroupFight/TeamServerWarGroupLevelAwardView" , null , this.mContent , false);
	}

	private void OnCloseBtnClick(GameObject go)
	{
		// The optional close callback runs before the view closes.
		if(this.mCloseCall != null)
			this.mCloseCall();
		this.Close();
	}

	/// <summary>
	/// Switches the visible tab. It shows the new panel and swaps the normal and selected
	/// backgrounds between the new and previous tab buttons, then hides the previous panel. It
	/// returns false only when the same tab is clicked again, which callers use to skip their
	/// reload.
	/// </summary>
	private bool ChangeBtnState(Transform go , GameObject panel)
	{
		if(this.mLastSelectTab != null && this.mLastSelectTab == go)
			return false;
		panel.SetActive(true);
		go.Find("normalBg").gameObject.SetActive(false);
		go.Find("selectBg").gameObject.SetActive(true);
		if(this.mLastSelectTab != null)
		{
			this.mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
			this.mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
		}
		if(this.mLaseShowPanel != null)
			this.mLaseShowPanel.SetActive(false);
		this.mLastSelectTab = go;
		this.mLaseShowPanel = panel;
		return true;
	}

	public void SetCloseCall(CallBack call)
	{
		this.mCloseCall = call;
	}

	/// <summary>
	/// Orders point tiers by status, then by point value. Status is 2 when claimable, 1 when not
	/// yet reached, and 0 when already claimed (the model holds its ID). Higher status sorts first.
	/// </summary>
	private int PointCmp(TeamServerWarPointAwardCfg data1 , TeamServerWarPointAwardCfg data2)
	{
		// Tiers with equal point values compare as equal whatever their status.
		if(data1.point == data2.point)
		{
			return 0;
		}
		else
		{
			//1未开始 2已完成
			int state1 = 0 , state2 = 0;
			if(!this.mModle.GroupHadGetAwardId.ContainsKey(data1.id))
			{
				if(this.mModle.MyTodayPoint < data1.point)
					state1 = 1;
				else
					state1 = 2;
			}

			if(!this.mModle.GroupHadGetAwardId.ContainsKey(data2.id))
			{
				if(this.mModle.MyTodayPoint < data2.point)
					state2 = 1;
				else
					state2 = 2;
			}

			// Example with 50 points today: unclaimed 30 has status 2, unclaimed 100 has status 1,
			// claimed 20 has status 0, so the order is 30, 100, 20. Within the same status, the
			// lower point value comes first.
			if(state1 > state2)
				return -1;
			else if(state1 < state2)
				return 1;
			else
				return data1.point < data2.point ? -1 : 1;
		}
	}
}
