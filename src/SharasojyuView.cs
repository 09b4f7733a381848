/*
 * Drives the main screen of this mode: it builds the screen, keeps its counters and production
 * points in step with SharasojyuModel, and opens the sub-panels that replace the main content.
 * Awake finds every child node by a fixed path and hides the templates and sub-panels. Start,
 * which needs those references, attaches the sub-panel scripts, wires the buttons, fills the
 * screen and subscribes to global events. OnShow rebinds the main buttons each time the view is
 * shown. Update runs every frame and shows the loot entrance effect only while few panels are
 * open, judged from Content's active children plus panelCount.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Lorbebex;
using System;
using System.Text;


public class SharasojyuView : BaseView
{
	//整体Main
	public GameObject m_Main;
	public Transform Content;

	#region 控件引用相关
	//按钮	
	public FUIButton m_mainReturnButton;

	public FUIButton m_questionButton;	
	public FUIButton m_offerARewardButton;
	public FUIButton m_rankListButton;
	public FUIButton m_battlefieldReportButton;
	public FUIButton m_LootEntranceButton;
	public FUILabel m_remainLootCount;

	public GameObject m_mainContent;

	//报名被通知的图片
	public GameObject m_offerARewardNotice;
	public GameObject m_battlefieldReportNotice;
	public GameObject m_productionItemPrefab;
	public GameObject m_getTipPrefab;
	public Transform m_productionPosition;
	/// <summary>
	/// One slot per production point; RefreshMainPanel loops over this length, so its 10 sets how
	/// many points are built, and it overwrites every slot on each refresh.
	/// </summary>
	public GameObject[] m_productionItemArray = new GameObject[10];

	
	/// <summary>
	/// Garrison counter plus a detail list that is shown only while the glass button is held.
	/// </summary>
	private GameObject mGarrisonContent;

	private FUILabel mGarrisonLabel;
	private FUIButton mGarrisonGlassBtn;
	private GameObject mGarrisonDetail;
	private UIGrid mGarrisonDetailGrid;

	private FUIButton m_nebula;
	private FUIButton m_3539;
	private FUIButton m_3541;
	/// <summary>
	/// Bound to the scene node named "3540", not "3541" or "3542"; m_3542Count reads the same
	/// node's label.
	/// </summary>
	private FUIButton m_3542;

	private FUILabel m_nebulaCount;
	private FUILabel m_3539Count;
	private FUILabel m_3541Count;
	private FUILabel m_3542Count;

	private GameObject mTip;
	private Transform mTipIcon;
	private FUILabel mTipName;
	private FUILabel mTipHave;
	private FUILabel mTipInfo;
	/// <summary>
	/// Reused for every tip placement; its z is never assigned, so it stays 0.
	/// </summary>
	private Vector3 mTipPos;

	public GameObject m_tittleView;

	private GameObject m_mainPanelContent;

	public GameObject m_SelectRolePanel;
	public GameObject m_LootPointPanel;
	public GameObject m_LootCountTipPanel;
	public GameObject m_BattlefieldReportPanel;
	public GameObject m_OfferARewardPanel;
	public GameObject m_RankListPanel;
	public GameObject m_CheckTeamPanel;
	public GameObject m_revengePanel;
	public GameObject m_checkBattleArrayPanel;
	public GameObject m_MoveBackWorning;
    
	public GameObject m_LootEntryEffect;
    /// <summary>
    /// Counts open panels that are not children of Content. onQuestionClick raises it, and the
    /// GoldPointingClose and ReChargeClose events lower it, never below zero. CloseLootEntryEffect
    /// adds it to the count of active children.
    /// </summary>
    public int panelCount = 0;

	private GameObject m_sharasojyuRevengeViewObj;

	public GameObject m_heroItem1Prefab;
	public GameObject m_heroItem2Prefab;
	public GameObject m_heroItem3Prefab;

	// 无竞技场入侵防御时布防所调用界面引用
	private FUITexture m_garrisonBeforeIcon;
	/// <summary>
	/// These fields fill the GarrisonBefore popup that ShowGarrisonBefore opens. Which of them get
	/// text depends on whether the config's item is "nebula".
	/// </summary>
	private FUILabel m_garrisonBeforeName;
	private FUILabel m_garrisonBeforeDesc;
	private FUILabel m_garrisonBeforeDesc1;
	private FUILabel m_garrisonBeforeDesc2;
	private FUILabel m_garrisonBeforeDesc3;
	private FUILabel m_garrisonBeforeCoefficient;
	private FUIButton m_garrisonBeforeBtn;
	private GameObject m_garrisonBeforeContent;
	private FUIButton m_garrisonBeforeCloseBtn;
	private FUILabel m_garrisonBeforeQuality;
	private UISprite m_garrisonBeforeStage;

    /// <summary>
    /// VIP bonus row of the GarrisonBefore popup; only the nebula branch of ShowGarrisonBefore
    /// fills it and shows the button.
    /// </summary>
    private FUILabel _VipAdd;
    private FUILabel _VIPAddValue;
    private FUIButton UpVIPLvBtn;
    private FUILabel _garrisonExp;
    private FUILabel _garrisonExpQuality;


	public SelectRolePanelView m_SelectRolePanelView;
	public LootPointPanelView m_LootPointPanelView;
	public LootCountTipPanelView m_LootCountTipPanelView;
	public OfferARewardPanelView m_OfferARewardPanelView;
	public RankListPanelView m_RankListPanelView;
    public BattlefieldReportPanelView m_BattlefieldReportPanelView;
	public RevengePanelView m_RevengePanelView;
	public CheckBattleArrayPanelView m_CheckBattleArrayPanelView;
	public MoveBackWorningView m_MoveBackWorningView;
    public SharasojyuRevengeView m_SharasojyuRevengeView;
    #endregion

    private Transform m_Transform;
    private GameObject m_labelCountPrefab;
    /// <summary>
    /// Set true by RefreshMainPanel once a point is Locked although the player's level meets its
    /// unlock level; after that the check is skipped. UserLvChange clears it so the next refresh
    /// checks again.
    /// </summary>
    private bool m_isTip = false;

	/// <summary>
	/// Every path below must exist in the prefab: Transform.Find returns null for a missing node,
	/// and the chained .gameObject or GetComponent call then throws.
	/// </summary>
	protected override void Awake ()
	{
        base.Awake();

		//整体Main
        m_Transform = transform;
        m_Main = m_Transform.Find("Content/Main").gameObject;
        m_mainContent = m_Transform.Find("Content/Main/Content").gameObject;
		Content = m_Transform.Find("Content");

		//按钮
        m_mainPanelContent = m_Transform.Find("Content/Main/Content").gameObject;
        m_mainReturnButton = m_Transform.Find("Content/Main/Content/mainReturnButton").GetComponent<FUIButton>();
        m_questionButton = m_Transform.Find("Content/Main/Content/questionButton").GetComponent<FUIButton>();
        m_offerARewardButton = m_Transform.Find("Content/Main/Content/offerARewardButton").GetComponent<FUIButton>();
        m_rankListButton = m_Transform.Find("Content/Main/Content/rankListButton").GetComponent<FUIButton>();
        m_battlefieldReportButton = m_Transform.Find("Content/Main/Content/battlefieldReportButton").GetComponent<FUIButton>();
        m_LootEntranceButton = m_Transform.Find("Content/Main/Content/lootEntranceButton/icon").GetComponent<FUIButton>();
        m_labelCountPrefab = ViewInfo.TransfDic["LabelCount"].gameObject;

		//布防
        m_garrisonBeforeIcon = m_Transform.Find("Content/Main/Content/GarrisonBefore/icon").GetComponent<FUITexture>();
        m_garrisonBeforeName = m_Transform.Find("Content/Main/Content/GarrisonBefore/name").GetComponent<FUILabel>();
        _garrisonExp = m_Transform.Find("Content/Main/Content/GarrisonBefore/exp").GetComponent<FUILabel>();
        m_garrisonBeforeDesc = m_Transform.Find("Content/Main/Content/GarrisonBefore/descBg/desc").GetComponent<FUILabel>();
        m_garrisonBeforeDesc1 = m_Transform.Find("Content/Main/Content/GarrisonBefore/descBg/desc1").GetComponent<FUILabel>();
        m_garrisonBeforeDesc2 = m_Transform.Find("Content/Main/Content/GarrisonBefore/descBg/desc2").GetComponent<FUILabel>();
        m_garrisonBeforeDesc3 = m_Transform.Find("Content/Main/Content/GarrisonBefore/descBg/desc3").GetComponent<FUILabel>();
        m_garrisonBeforeCoefficient = m_Transform.Find("Content/Main/Content/GarrisonBefore/descBg/coefficientCount").GetComponent<FUILabel>();
        m_garrisonBeforeBtn = m_Transform.Find("Content/Main/Content/GarrisonBefore/garrisonBtn").GetComponent<FUIButton>();
        m_garrisonBeforeContent = m_Transform.Find("Content/Main/Content/GarrisonBefore").gameObject;
        m_garrisonBeforeCloseBtn = m_Transform.Find("Content/Main/Content/GarrisonBefore/close").GetComponent<FUIButton>();
        m_garrisonBeforeQuality = m_Transform.Find("Content/Main/Content/GarrisonBefore/quality").GetComponent<FUILabel>();

        _garrisonExpQuality = m_Transform.Find("Content/Main/Content/GarrisonBefore/expQuality").GetComponent<FUILabel>();
        m_garrisonBeforeStage = m_Transform.Find("Content/Main/Content/GarrisonBefore/icon/bg").GetComponent<UISprite>();
        _VipAdd = Utils.FindObj<FUILabel>(m_Transform, "Content/Main/Content/GarrisonBefore/vip");
        _VIPAddValue = Utils.FindObj<FUILabel>(m_Transform, "Content/Main/Content/GarrisonBefore/vipAdd");
        UpVIPLvBtn = Utils.FindObj<FUIButton>(m_Transform, "Content/Main/Content/GarrisonBefore/upVip");

		//洞口
        m_remainLootCount = m_Transform.Find("Content/Main/Content/lootEntranceButton/remainLootCount").GetComponent<FUILabel>();
        m_productionItemPrefab = m_Transform.Find("Content/Main/Content/resourcePrefabs/productionItemPrefab").gameObject;
        // The template stays inactive so that only the clones made in RefreshMainPanel appear;
        // each clone is activated there.
        m_productionItemPrefab.SetActive(false);
        m_getTipPrefab = m_Transform.Find("Content/Main/Content/resourcePrefabs/getTipPrefab").gameObject;
		m_getTipPrefab.SetActive(false);
        m_productionPosition = m_Transform.Find("Content/Main/Content/productionPosition");
        // Shown or hidden every frame by CloseLootEntryEffect.
        m_LootEntryEffect = m_Transform.Find("Content/Main/Content/lootEntranceButton/sharasojyuLootEntry").gameObject;

		//布防
        mGarrisonContent = m_Transform.Find("Content/Main/Content/GarrisonContent").gameObject;
        mGarrisonLabel = Utils.FindObj<FUILabel>(mGarrisonContent.transform, "Top/Label");
        mGarrisonGlassBtn = Utils.FindObj<FUIButton>(mGarrisonContent.transform, "Top/Glass");
        mGarrisonDetail = mGarrisonContent.transform.Find("Detail").gameObject;
        mGarrisonDetailGrid = Utils.FindObj<UIGrid>(mGarrisonDetail.transform, "Grid");

		//标题
        m_nebula = m_Transform.Find("Content/Main/tittleView/nebula").GetComponent<FUIButton>();
        m_3539 = m_Transform.Find("Content/Main/tittleView/3539").GetComponent<FUIButton>();
        m_3541 = m_Transform.Find("Content/Main/tittleView/3541").GetComponent<FUIButton>();
        // The field named 3542 binds to node "3540"; OnTitleClick therefore sees the name "3540"
        // for this button.
        m_3542 = m_Transform.Find("Content/Main/tittleView/3540").GetComponent<FUIButton>();
        m_nebulaCount = m_Transform.Find("Content/Main/tittleView/nebula/count").GetComponent<FUILabel>();
        m_3539Count = m_Transform.Find("Content/Main/tittleView/3539/count").GetComponent<FUILabel>();
        m_3541Count = m_Transform.Find("Content/Main/tittleView/3541/count").GetComponent<FUILabel>();
        m_3542Count = m_Transform.Find("Content/Main/tittleView/3540/count").GetComponent<FUILabel>();
		mTip = m_Transform.Find("Content/Main/tittleView/Tip").gameObject;
		mTipIcon = mTip.transform.Find("Icon");
		mTipName = mTip.transform.Find("Name").GetComponent<FUILabel>();
		mTipHave = mTip.transform.Find("Have").GetComponent<FUILabel>();
		mTipInfo = mTip.transform.Find("Info").GetComponent<FUILabel>();
		mTipPos = new Vector3();
		// The tip stays hidden until OnTitleClick shows it while a title button is held.
		mTip.SetActive(false);

		m_tittleView = m_Transform.Find("Content/Main/tittleView").gameObject;

		//报名被通知的图片
        m_offerARewardNotice = m_Transform.Find("Content/Main/Content/offerARewardButton/offerARewardNotice").gameObject;
        // Red dot; OnRefreshNotice shows it only when the model state equals 1.
        m_offerARewardNotice.SetActive(false);

        m_battlefieldReportNotice = m_Transform.Find("Content/Main/Content/battlefieldReportButton/battlefieldReportNotice").gameObject;
		m_battlefieldReportNotice.SetActive(false);

		//子面板
        m_SelectRolePanel = m_Transform.Find("Content/SelectRolePanel").gameObject;
        m_SelectRolePanel.SetActive(false);
        m_LootPointPanel = m_Transform.Find("Content/LootPointPanel").gameObject;
        m_LootPointPanel.SetActive(false);
        m_LootCountTipPanel = m_Transform.Find("Content/LootCountTipPanel").gameObject;
        m_LootCountTipPanel.SetActive(false);
        m_BattlefieldReportPanel = m_Transform.Find("Content/BattlefieldReportPanel").gameObject;
        m_BattlefieldReportPanel.SetActive(false);
        m_OfferARewardPanel = m_Transform.Find("Content/OfferARewardPanel").gameObject;
        m_OfferARewardPanel.SetActive(false);
        m_RankListPanel = m_Transform.Find("Content/RankListPanel").gameObject;
        m_RankListPanel.SetActive(false);
        m_revengePanel = m_Transform.Find("Content/RevengePanel").gameObject;
        m_revengePanel.SetActive(false);

		//阵容
        GameObject checkBattleArrayPrefab = ViewInfo.DicGet("CheckBattleArrayPanel").gameObject;

		// Instantiated as a child of Content, so when active it counts toward the active children
		// in CloseLootEntryEffect.
		m_checkBattleArrayPanel = NGUITools.AddChild(Content.gameObject, checkBattleArrayPrefab);
		m_checkBattleArrayPanel.SetActive(false);

		m_MoveBackWorning = m_Transform.Find("Content/MoveBackWorning").gameObject;
		m_MoveBackWorning.SetActive(false);

		//secondView
        m_sharasojyuRevengeViewObj = ViewInfo.DicGet("SharasojyuRevengeView").gameObject;

        m_heroItem1Prefab = m_Transform.Find("Content/CommonPrefab/heroItem1Prefab").gameObject;
        m_heroItem2Prefab = m_Transform.Find("Content/CommonPrefab/heroItem2Prefab").gameObject;
        m_heroItem3Prefab = m_Transform.Find("Content/CommonPrefab/heroItem3Prefab").gameObject;
        m_heroItem1Prefab.SetActive(false);
        m_heroItem2Prefab.SetActive(false);
        m_heroItem3Prefab.SetActive(false);
        // Pairs with the Finish call that Start schedules through DelayRun.
        SetManuallyFinish();
        UIPanel p = gameObject.GetComponent<UIPanel>();
        // The panel stays invisible until Start turns AlphaVisible back on: right away, or when
        // AsyncCombiner completes if there is one.
        p.AlphaVisible = false;

        // Routes an outside close request through the return button's handler only while that
        // button is active in the hierarchy. When a sub-panel has hidden the main content, the
        // request does nothing.
        CloseCallBack = (go) =>
        {
            if (m_mainReturnButton.gameObject.activeInHierarchy)
                OnCloseClick(m_mainReturnButton.gameObject);
        };

	}

	protected override void Start()
	{
        base.Start();

        // If an async combiner exists, visibility waits for its completion call; otherwise it is
        // restored at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(()=>
            {
                UIPanel p = gameObject.GetComponent<UIPanel>();
                p.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel p = gameObject.GetComponent<UIPanel>();
            p.AlphaVisible = true;
        }
		DelayRun( () => {
			Finish();
		});

		//挂在子面板脚本
		m_SelectRolePanelView = m_SelectRolePanel.AddComponent<SelectRolePanelView>();
		m_LootPointPanelView = m_LootPointPanel.AddComponent<LootPointPanelView>();
		m_LootCountTipPanelView = m_LootCountTipPanel.AddComponent<LootCountTipPanelView>();
		m_OfferARewardPanelView = m_OfferARewardPanel.AddComponent<OfferARewardPanelView>();
		m_RankListPanelView = m_RankListPanel.AddComponent<RankListPanelView>();
		m_BattlefieldReportPanelView = m_BattlefieldReportPanel.AddComponent<BattlefieldReportPanelView>();
		m_RevengePanelView = m_revengePanel.AddComponent<RevengePanelView>();
		m_CheckBattleArrayPanelView = m_checkBattleArrayPanel.AddComponent<CheckBattleArrayPanelView>();
		m_MoveBackWorningView = m_MoveBackWorning.AddComponent<MoveBackWorningView>();
		//按钮功能添加
        mGarrisonGlassBtn.onPressCallBack = OnPressGarrisonGlassBtn;
        m_questionButton.OnClickCallback = onQuestionClick;
        // Fills title counts and production points before the model loads hero and count data.
        this.RefreshMainPanel();
        SharasojyuModel.s_instance.OnInitHeroData();
        SharasojyuModel.s_instance.OnInitCountData();
        //刷新报名次数、红点
        OnRefreshNotice();
        // Both close events only lower panelCount, which re-enables the loot entrance effect once
        // the panel total drops back.
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.GoldPointingClose, effectControl, false, false);
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.ReChargeClose, effectControl, false, false);
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, OnTimeToFiveClock, false, false);
		// Added here and removed in OnDestroy. The level-up handler clears m_isTip and rebuilds
		// the points.
		GlobalEvent.add(eEventName.UserInfoLvChange, UserLvChange);
		m_garrisonBeforeCloseBtn.OnClickCallback = (GameObject _go) =>
		{
			m_garrisonBeforeContent.SetActive(false);
		};
		//按钮按住功能
        m_nebula.onPressCallBack = OnTitleClick;
        m_3539.onPressCallBack = OnTitleClick;
        m_3541.onPressCallBack = OnTitleClick;
        m_3542.onPressCallBack = OnTitleClick;

		//副本入口
		if(ShowArgs != null && ShowArgs.Length > 0)
		{
			if(ShowArgs[0] is SharasojyuFightEntrance)
			{
				var sharasojyuFightEntrance = (SharasojyuFightEntrance)ShowArgs[0];

				switch(sharasojyuFightEntrance)
				{
					case SharasojyuFightEntrance.REWARD:
						SharasojyuModel.s_instance.m_fightType = Def.eFightType.SharasojyuRewardLootFight;
                        GlobalEvent.dispatch(eEventName.Sharasojyu_OfferARewardPanelShow);
						SetMainPanelUIShow(false);
						break;
				}
			}
		}

	}
	//对手刷新时间到！5点时刷新界面
	private void OnTimeToFiveClock(params object[] args)
	{
		CallBack _cb = () => {
			if(null != m_remainLootCount)
			{
                m_remainLootCount.setText(Lang.get("ScriptLang_434") + SharasojyuModel.s_instance.m_remainLootCount);
			}
		};
		DelayRun(3f, _cb);
	}

	/// <summary>
	/// Chains three requests so each starts after the one before it completes: user resources, then
	/// the bag, then production info, and finally RefreshMainPanel.
	/// </summary>
	private void onReconnect(params object[] args)
	{
		GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(() =>
		{
			GameNetBase.getNet<BagNet>().BagNetInit(() =>
			{
				GameNetBase.getNet<SharasojyuNet>().OnGetProductionInfo(RefreshMainPanel);
			});
		});
	}

	//处理按住按钮事件
	private void OnTitleClick(GameObject obj, bool press)
	{
		mTip.SetActive(press);
		if (press) 
		{
			mTipPos.x = obj.transform.localPosition.x + 23f;
			mTipPos.y = obj.transform.localPosition.y - 60f;
			mTip.transform.localPosition = mTipPos;
			// The label starts from the localized prefix; each case appends the owned amount.
			mTipHave.text = Lang.get("BagItemView_tips1");
			switch (obj.name) 
			{
			// Star soul case: shows the built-in nebula icon and hides any CommonItem left from an
			// item tip, because both share mTipIcon.
			case "nebula" :
				mTipIcon.Find("nebula").gameObject.SetActive(true);
				var tipItem = mTipIcon.GetComponentInChildren<CommonItem>(true);
				if (tipItem != null)
					tipItem.gameObject.SetActive(false);
				mTipName.text = Lang.get("goodsResTypeName10");
				mTipHave.text += UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.starSoul).ToString();
				mTipInfo.text = Lang.get("Sharasojyu_Tip");
				break;
			// Item case: the button name is the ItemConfig key, and an item missing from the bag
			// shows 0. If the config lookup fails, the name and info texts keep their previous
			// values.
			case "3539": case "3540" : case "3541":
				mTipIcon.Find("nebula").gameObject.SetActive(false);
				var itemConfig = Config.getConfig("ItemConfig")[obj.name] as ItemConfig;
				if(itemConfig != null)
				{
					mTipName.text = itemConfig.name;
					var itemData = BagModel.inst.GetItemBySid(itemConfig.id);
					if (itemData != null)
						mTipHave.text += itemData.count;
					else
						mTipHave.text += "0";
					mTipInfo.text = itemConfig.desc;
				}
				// The CommonItem is created on the first item tip and reused afterwards; passing
				// true lets GetComponentInChildren find it while it is inactive.
				var commonItem = mTipIcon.GetComponentInChildren<CommonItem>(true);
				if (commonItem == null)
					commonItem = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"],  mTipIcon);
				commonItem.gameObject.SetActive(true);
				commonItem.InitCommonItem(CommonItemType.ITEM,new CommonItemInfo(itemConfig,0,"",false));
				break;
			}
		}
	}

	//升级激活，发送激活冒泡
	private void UserLvChange(params object[] args)
	{
		m_isTip = false;
		RefreshMainPanel();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
        // Unregisters the event that OnShow registers for LootEntrance; UserLvChange is removed by
        // handler, matching the add in Start.
        GlobalEvent.remove(eEventName.Sharasojyu_AutoGetSnatchTarget);
		GlobalEvent.remove(eEventName.UserInfoLvChange, UserLvChange);
        if (BaseView.isShow<RankArenaInfoView>())
            GlobalEvent.dispatch(eEventName.RankArenaInfoClose);
	}

	/// <summary>
	/// Runs on every show, so the button callbacks are reassigned each time rather than stacked.
	/// </summary>
	protected override void OnShow()
    {
        base.OnShow();
        GlobalEvent.add(eEventName.Sharasojyu_AutoGetSnatchTarget, LootEntrance);

		m_mainReturnButton.OnClickCallback = OnCloseClick;
        // Dispatches an event instead of calling LootEntrance directly; the listener added just
        // above handles it, and so does showLootPanel's dispatch.
        m_LootEntranceButton.OnClickCallback = _go =>
        {
            GlobalEvent.dispatch (eEventName.Sharasojyu_AutoGetSnatchTarget);
        };
        m_offerARewardButton.OnClickCallback = _go =>
        {
            // Fight type is stored in the model before the panel opens, so the panel and any fight
            // it starts see the reward type.
            SharasojyuModel.s_instance.m_fightType = Def.eFightType.SharasojyuRewardLootFight;
            GlobalEvent.dispatch(eEventName.Sharasojyu_OfferARewardPanelShow);
            SetMainPanelUIShow(false);
        };

        m_rankListButton.OnClickCallback = _go =>
        {
            SetMainPanelUIShow(false);
            m_RankListPanel.SetActive(true);
        };

        m_battlefieldReportButton.OnClickCallback = _go =>
        {
            // Revenge fight type is set before the report panel is shown.
            SharasojyuModel.s_instance.m_fightType = Def.eFightType.SharasojyuRevengeLootFight;
            m_BattlefieldReportPanel.SetActive(true);
            SetMainPanelUIShow(false);
        };
		ShowGarrison();
		GuideDoSomething();
    }
	
	/// <summary>
	/// Closes through a sync event; TryFinish runs after CloseAndDispatchFullView has been handed
	/// the event.
	/// </summary>
	private void OnCloseClick(GameObject go)
	{
		var syncEvent = new SyncUiEvent();
		CloseAndDispatchFullView(syncEvent);
		syncEvent.TryFinish();
	}

	private void GuideDoSomething()
	{
		GuideModel.inst.OnModulesLoadComplete(GuideEnum.SharasojyuView);
	}

	//第一次判断是否有掠夺目标
	private void showLootPanel()
	{
		if(SharasojyuModel.s_instance.isOpenLootPanel)
		{
			GlobalEvent.dispatch(eEventName.Sharasojyu_AutoGetSnatchTarget);
			SharasojyuModel.s_instance.isOpenLootPanel = false;
		}
	}

	public void OnMainClose()
	{
		m_Main.SetActive(false);
	}
	//刷新红点
	public void OnRefreshNotice()
	{
        m_offerARewardNotice.SetActive(SharasojyuModel.s_instance.m_newOfferARewardNoticeState == 1);
        m_battlefieldReportNotice.SetActive(SharasojyuModel.s_instance.m_newBattleFieldReportNoticeState == 1);
	}

	/// <summary>
	/// Sets the fight type first, then branches. A remaining count of 0 with the flag false opens
	/// the count tip panel with argument 0. Any other case, such as a count of 0 with the flag
	/// true, or a count of 3, opens the loot point panel and hides the main content.
	/// </summary>
	private void LootEntrance(params object[] args)
	{
        SharasojyuModel.s_instance.m_fightType = Def.eFightType.SharasojyuLootFight;
		//没有对手并且没有新获取的
		if(SharasojyuModel.s_instance.m_remainLootCount == 0 && !SharasojyuModel.s_instance.isOpenLootPanel)
		{
			var _isGoldTimes = 0;
			GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelShow,_isGoldTimes);
		}
		else
		{
			m_LootPointPanel.SetActive(true);
			ShowMainUI(false);
		}
	}
	//没有竞技场时管理布防
    private void RefreshMainPanel()
    {
        // Rebuilds the title counts and every production point from the model and config, then
        // possibly opens the loot panel and updates the garrison counter.
        GlobalEvent.dispatch(eEventName.Sharasojyu_MainShow);
        OnRefreshTittle();
        // CopyTo needs the config to hold at most 10 entries. The loop reads all 10 slots, so the
        // config and ProductionPointInfoList are both expected to have at least 10.
        var _sharasojyuConfigArr = new SharasojyuConfig[10];
        GameConfig.getConfig<SharasojyuConfig>().Values.CopyTo(_sharasojyuConfigArr, 0);

        //生成产出点的父节点数量
        for (int i = 0, max = m_productionItemArray.Length; i < max; i++)
        {
            //第一次，发送激活等级的提示
			if(!m_isTip)
            {
                var productionPointInfo = SharasojyuModel.s_instance.m_ProductionPointInfoList[i];
                // Slot i reads the unlock level of config key i+1; slot 0 uses "1". The first slot
                // whose level is met but whose state is still Locked sets m_isTip, and later slots
                // skip this check.
                if (UserInfoModel.inst.Lv >= GameConfig.get<SharasojyuConfig>((i + 1).ToString()).Level)
                {
                    if (productionPointInfo.m_ProductionState == SharasojyuModel.ProductionState.Locked)
                    {
                        m_isTip = true;
                    }
                }
            }
            // Each slot has a child named by its index under m_productionPosition; it is emptied
            // so that a refresh never stacks clones.
            var trans = m_productionPosition.Find(i.ToString());
            Utils.clearChild(trans);
            var _productionItemObj = NGUITools.AddChild(trans.gameObject, m_productionItemPrefab);
            _productionItemObj.SetActive(true);
            m_productionItemArray[i] = _productionItemObj;
            // A fresh clone receives its ProductionItem here and is filled from the model entry,
            // the slot index and the config ID at the same index.
            var _productionItem = _productionItemObj.AddComponent<ProductionItem>();
            if (null != _productionItem)
            {
                _productionItem.OnRefresh(SharasojyuModel.s_instance.m_ProductionPointInfoList[i], i, _sharasojyuConfigArr[i].ID);
                // Items with isShow equal to 1 are hidden after being built, yet they stay in
                // m_productionItemArray.
                if (_sharasojyuConfigArr[i].isShow == 1)
                    _productionItem.gameObject.SetActive(false);
            }
        }
		showLootPanel();
		ShowGarrison();
    }
    public void OnRefreshTittle()
    {
        // The star soul count comes from UserInfoModel; the other three counts come from the bag.
        if (null != m_nebulaCount)
            m_nebulaCount.setText(UserInfoModel.inst.StarSoul.ToString());
        SetItemCount("3539", m_3539Count);
        SetItemCount("3541", m_3541Count);
        // Item "3540" feeds the label named 3542Count, matching the node bound in Awake.
        SetItemCount("3540", m_3542Count);

		if(null != m_remainLootCount)
		{
            m_remainLootCount.setText(Lang.get("ScriptLang_434") + SharasojyuModel.s_instance.m_remainLootCount);
		}
    }
    /// <summary>
    /// A null label is skipped, and an item absent from the bag shows "0".
    /// </summary>
    private void SetItemCount(string id, FUILabel label)
    {
        if(label != null)
        {
            var data = BagModel.inst.GetItemBySid(id);
            if (data != null)
                label.setText(data.count.ToString());
            else
                label.setText("0");
        }
    }

	//选择角色信息
    public void OnSelectRolePanelShow(string _sid)
    {
        var chooseRoleParent = ViewInfo.TransfDic["ChooseRoleWigets"];
        var chooseRole = GetWidgets<ChooseRoleWigets>(chooseRoleParent, m_Transform);
        chooseRole.LoadBg("ModelResBg/1012");
		
        Def.SrcType _FightSrc;
        if (SharasojyuModel.s_instance.selectedRoleType == 1)
            _FightSrc = Def.SrcType.SHARASOJYU_GARRISON;
        else
            _FightSrc = Def.SrcType.SHARASOJYU_FIGHT;
        // The trans callback wires the picker's back button, which closes it, and its attack
        // button.
        chooseRole.InitNecessaryData(_FightSrc, new string[1], 5, trans =>
        {
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go) =>
            {
                chooseRole.CloseWiget();
            };
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (arg0) =>
            {
                // Attack needs at least one chosen role. If CheckChooseOver fails, a confirm box
                // appears, and pressing button type 1 starts the same fight.
                if (chooseRole.GetChooseRole().Count > 0)
                {
                    if (chooseRole.CheckChooseOver())
                    {
                        var builder = new StringBuilder();
                        var roleList = new List<RoleData>();
                        foreach (var kvp in chooseRole.GetChooseRole())
                        {
                            roleList.Add(kvp.Value);
                            builder.Append(kvp.Value.Sid).Append(",");
                        }
                        // Drops the trailing comma: sids "11" and "12" build "11,12," and become
                        // "11,12". The Count check above guarantees the builder is not empty.
                        var attackTeamStr = builder.ToString().Substring(0, builder.Length - 1);
                        // Runs when the fight event answers. It queues the UI closes for the
                        // loading screen, loads the level whose config key is _sid with the
                        // returned data, and records _sid as the last hero.
                        CallBack<object> notifyListener = erlList =>
                        {
                            SceneLoadingModel.inst.OnSetLoadingCallBack(() =>
                            {
                                GlobalEvent.dispatch(eEventName.UserTitleClose);
                                GlobalEvent.dispatch(eEventName.LevelClose);
                                GlobalEvent.dispatch(eEventName.MainUIClose);
                            });
                            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(_sid), erlList);
                            ClothTrialModel.s_instance.m_lastHeroSID = _sid;
                        };
                        // Arguments: the sid as an int, the current difficulty plus 1, the attack
                        // team string, the guard string and the listener.
                        GlobalEvent.dispatch(eEventName.ClothTrialFight,
                            Utils.StrToInt(_sid),
                            ClothTrialModel.s_instance.m_currentDifficultLevel + 1,
                            attackTeamStr, chooseRole.GetGuardFighterRolesStr(), notifyListener);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                        {
                            btns = Lang.get("cancelOrSureSpace"),
                            content = Lang.get("buddySystem_noArrayLeft"),
                            title = "",
                            callback = (int type, object[] args) =>
                            {
                                // Type 1 is the confirm button; this block repeats the attack path
                                // above.
                                if (type == 1)
                                {
                                    var builder = new StringBuilder();
                                    var roleList = new List<RoleData>();
                                    foreach (var kvp in chooseRole.GetChooseRole())
                                    {
                                        roleList.Add(kvp.Value);
                                        builder.Append(kvp.Value.Sid).Append(",");
                                    }

                                    var attackTeamStr = builder.ToString().Substring(0, builder.Length - 1);
                                    CallBack<object> notifyListener = erlList =>
                                    {
                                        SceneLoadingModel.inst.OnSetLoadingCallBack(() =>
                                        {
                                            GlobalEvent.dispatch(eEventName.UserTitleClose);
                                            GlobalEvent.dispatch(eEventName.LevelClose);
                                            GlobalEvent.dispatch(eEventName.MainUIClose);
                                        });
                                        SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(_sid), erlList);
                                        ClothTrialModel.s_instance.m_lastHeroSID = _sid;
                                    };
                                    GlobalEvent.dispatch(eEventName.ClothTrialFight,
                                        Utils.StrToInt(_sid),
                                        ClothTrialModel.s_instance.m_currentDifficultLevel + 1,
                                        attackTeamStr, chooseRole.GetGuardFighterRolesStr(), notifyListener);
                                }
                            }
                        });
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
                }
            };
        });
    }

    //判断面板数量
    private void effectControl(params object[] args)
    {
        if (panelCount > 0)
            panelCount--;
    }
    protected override void Update()
    {
        base.Update();
        // Re-evaluated every frame, so the effect follows panels opening and closing without
        // explicit calls.
        CloseLootEntryEffect();
    }
	//打开竞技规则界面
    private void onQuestionClick(GameObject go)
    {
        GetWidgets<SharasojyuRulesView>(ViewInfo.TransfDic["SharasojyuRulesView"], transform);
        panelCount++;
    }
    //判断是否有界面关闭掠夺入口特效电击后不播放特效
    private void CloseLootEntryEffect()
    {
        var _count = 0;
        foreach (Transform _child in Content)
        {
            if (_child.gameObject.activeSelf== true)
            {
                _count++;
            }
        }
        if ((_count + panelCount) < 2)
        {
            m_LootEntryEffect.SetActive(true);
        }
        else
        {
            m_LootEntryEffect.SetActive(false);
        }
    }

    //关闭的时候UI的可见性
    public void ShowMainUI(bool isshow)
    {
        m_mainContent.SetActive(isshow);
    }

    public void SetMainPanelUIShow(bool isopen)
    {
        m_mainPanelContent.SetActive(isopen);
    }
    //布防
    #region 布防

	//关闭第二个界面时需要继续展示
    private void OnPressGarrisonGlassBtn(GameObject obj, bool flag)
    {
		ShowDetail(flag);
    }

    /// <summary>
    /// Shows remaining over max defend count, for example 2/5.
    /// </summary>
    public void ShowGarrison()
    {
        mGarrisonLabel.text = Lang.get("Sharasojyu_Garrison") + SharasojyuModel.s_instance.m_remainDefendCount + "/" + SharasojyuModel.s_instance.MaxDefendCount;
    }

    /// <summary>
    /// The grid's children are named "1", "2" and so on. Child index 0 reads label "1" and config
    /// key "1", so the number of children must not exceed the configured garrison entries.
    /// </summary>
    private void ShowDetail(bool flag)
    {
        mGarrisonDetail.SetActive(flag);
        if (flag)
        {
            for (int i = 0; i < mGarrisonDetailGrid.transform.childCount; i++)
            {
                var label = Utils.FindObj<FUILabel>(mGarrisonDetailGrid.transform, (i + 1).ToString());
                var config = GameConfig.get<SharasojyuGarrisonConfig>((i + 1).ToString());
                label.text = Lang.get("Sharasojyu_GarrisonLimit", config.LevelLimit.ToString(), config.GarrisonLimit.ToString());
            }
        }
    }
	//点击需要布防的道具时显示界面，布防回来时关闭界面
    public void ShowGarrisonBefore(string sid, CallBack _callback)
    {
        m_garrisonBeforeContent.SetActive(true);
        var info = GameConfig.get<SharasojyuConfig>(sid);
        if (info == null)
            return;
        m_garrisonBeforeIcon.load(info.icon);
		m_garrisonBeforeStage.spriteName = GameUtils.GetSharaFrameBg(info.itemId);
        if (info.itemId == "nebula")
        {
            m_garrisonBeforeName.text = Lang.get("Sharasojyu_production");
            _garrisonExp.text = Lang.get("Sharasojyu_production1");
            m_garrisonBeforeDesc.text = Lang.get("Sharasojyu_Tip");
            m_garrisonBeforeDesc1.text = Lang.get("Sharasojyu_Tip1");
            m_garrisonBeforeDesc2.text = Lang.get("Sharasojyu_Tip2");
            // Shows the player's level minus the config's level limit; level 45 with a limit of 30
            // shows 15.
            m_garrisonBeforeDesc3.text = Lang.get("Sharasojyu_Tip3", (UserInfoModel.inst.Lv - info.LvLimit).ToString());
            m_garrisonBeforeQuality.text = Lang.get("Sharasojyu_productionType", "[A2642E]" + info.parameter + "[-]");
            // The per-level rate is multiplied by 3600; a rate of 0.5 gives 1800, and the int cast
            // truncates the fraction.
            var exp = info.getExpByLv(UserInfoModel.inst.Lv) * 60f * 60f;
            _garrisonExpQuality.text = "[5F330D]" + (int)exp + Lang.get("Sharasojyu_productionType1") + "[-]";

            //vip added
            UpVIPLvBtn.gameObject.SetActive(true);
            _VipAdd.text = Lang.get("Sharasojyu_VIPAdd", UserInfoModel.inst.vip.ToString());
            var vipConfig = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
            // The VIP bonus is the hourly amount times the VIP config's SharaProductAddPer: 1800
            // with 0.1 shows 180.
            _VIPAddValue.text = "[A2642E]" + (int)(exp * vipConfig.SharaProductAddPer) + Lang.get("Sharasojyu_productionType1") + "[-]";

            UpVIPLvBtn.OnClickCallback = (_go) =>
            {
                // At max VIP only a tip appears; otherwise the recharge view opens with argument 1
                // and the check-battle-array panel closes.
                if (UserInfoModel.inst.vip >= UserInfoModel.inst.maxVipLevel)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("vipMaxLv"));
                }
                else
                {
                    //充值界面
                    GlobalEvent.dispatch(eEventName.ReChargeShow, 1);
                    GlobalEvent.dispatch(eEventName.Sharasojyu_CheckBattleArrayPanelClose);
                }
            };
        }
        else
        {
            // Non-nebula items show their ItemConfig name and description and blank every
            // nebula-only field, including hiding the VIP button.
            ItemConfig itd = GameConfig.get<ItemConfig>(info.itemId);
            if (itd == null)
                return;
            m_garrisonBeforeName.text = Lang.get("ScriptLang_450") + itd.name + "[-]";
            m_garrisonBeforeDesc.text = itd.desc;
            _garrisonExp.text = "";
            _garrisonExpQuality.text = "";
            m_garrisonBeforeDesc1.text = "";
            m_garrisonBeforeDesc2.text = "";
            m_garrisonBeforeDesc3.text = "";
            _VipAdd.text = "";
            _VIPAddValue.text = "";
            UpVIPLvBtn.gameObject.SetActive(false);
            m_garrisonBeforeQuality.text = Lang.get("ScriptLang_451") + info.parameter + "[-]";
        }
        // Confirm runs the caller's callback first, then hides the popup; a null callback only
        // hides it.
        m_garrisonBeforeBtn.OnClickCallback = (GameObject go) =>
        {
            if (_callback != null)
                _callback();
            m_garrisonBeforeContent.SetActive(false);
        };
    }
    /// <summary>
    /// Hides the main content and title, then builds a new revenge view under Content, where
    /// CloseLootEntryEffect counts it, and passes it the name and level. Each call adds another
    /// instance.
    /// </summary>
    public void OpenSharasojyuRevengeView(string name, int lv)
    {
        m_mainContent.SetActive(false);
        m_tittleView.SetActive(false);
        var revengeViewObj = NGUITools.AddChild(Content.gameObject, this.m_sharasojyuRevengeViewObj);
        this.m_SharasojyuRevengeView = revengeViewObj.AddComponent<SharasojyuRevengeView>();
        this.m_SharasojyuRevengeView.SetData(name, lv);
    }
    #endregion
}
