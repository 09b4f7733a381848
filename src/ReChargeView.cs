/*
 * Drives a recharge screen with two tabbed product lists (diamond goods and gift packages) and a
 * separate VIP page that pages through VIP levels and sells one gift per level. Awake looks up
 * child widgets and hides the panel. Start chooses the first page from ShowArgs, wires the buttons
 * and subscribes to global events, and OnDestroy removes the GlobalEvent.add subscriptions. The
 * ReChargeModel singleton holds the selected tab (m_ViewType), the goods lists and the purchase
 * flags, so reopening the view restores the last tab. The product container and the VIP content
 * are shown as opposites: recharge paths reactivate the container and hide the VIP content, and
 * VIP paths do the reverse.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ReChargeView : BaseView
{
    /// <summary>
    /// Template for the package detail popup, read from ViewInfo.TransfDic in Awake and
    /// instantiated under this view by OnOpenPakageInfoView.
    /// </summary>
    Transform UI_PakageInfoView;

    /// <summary>
    /// Template for one gift package row; RefreshPakage creates one copy per visible package inside
    /// mProductContainer.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/GiftPakageItem")]
    public Transform UI_PakageItem;

    [ViewComponentBind(AbsolutePath = "Content/Tabs")]
    public Transform UI_Tabs;

    /// <summary>
    /// The diamond and package tabs each have an Enable/Disable child pair; SwitchDiamond and
    /// SwitchPakage turn on exactly one child of each pair, so only the selected tab looks enabled.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Tabs/Diamond")]
    public FUIButton UI_DiamondBtn;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/Diamond/Disable")]
    public GameObject UI_DiamondDis;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/Diamond/Enable")]
    public GameObject UI_DiamondEna;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/Pakage")]
    public FUIButton UI_PakageBtn;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/Pakage/Disable")]
    public GameObject UI_PakageDis;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/Pakage/Enable")]
    public GameObject UI_PakageEna;

    /// <summary>
    /// The explain icon and the panel's Mask both call OnClickExplain, which toggles
    /// UI_ExplainPanel; InitExplainView shows UI_ExplainObj only on the package tab.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/PakageExplainBtn/Icon")]
    public FUIButton UI_ExplainBtn;

    [ViewComponentBind(AbsolutePath = "Content/PakageExplainBtn")]
    public GameObject UI_ExplainObj;

    [ViewComponentBind(AbsolutePath = "Content/PakageExplain")]
    public GameObject UI_ExplainPanel;

    [ViewComponentBind(AbsolutePath = "Content/PakageExplain/ExplainInfo")]
    public FUILabel UI_ExplainInfo;

    [ViewComponentBind(AbsolutePath = "Content/PakageExplain/Mask")]
    public FUIButton UI_ExplainCloseBtn;

    /// <summary>
    /// Scroll view of the product list; its position is reset after every rebuild of
    /// mProductContainer.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/ProductPanel")]
    public UIScrollView UI_ScrollView;

    /// <summary>
    /// Start fills this with the desc of RechargeItemTipsCfg entry "1"; the Mask toggles the panel
    /// through OnClickReChargeItemExplain.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/ReChargeItemExplain/ReChargeItemExplainInfo")]
    public FUILabel UI_ReChargeItemExplainInfo;

    [ViewComponentBind(AbsolutePath = "Content/ReChargeItemExplain")]
    public GameObject UI_ReChargeItemExplain;

    [ViewComponentBind(AbsolutePath = "Content/ReChargeItemExplain/Mask")]
    public FUIButton UI_ReChargeItemExplainMask;

    /// <summary>
    /// Shared singleton assigned in Start, not in Awake, so anything in this class that reads Model
    /// before Start runs sees null.
    /// </summary>
    private ReChargeModel Model;

    #region 主界面
    private Transform mTransform;
    private FUIButton mCloseBtn;
    private FUIButton mVipBtn;
    private FUILabel mVipBtnLabel;
    private FUIButton mFirstChargeBtn;

    private FUILabel mNextVipDesLabel;
    private UILabel m_NextVipNeedCount;

    private GameObject m_VipContent;
    private FUIButton m_LastBtn;
    private FUIButton m_NextBtn;
    private FUILabel m_VipSpecial;
    private FUIButton m_RechargeBtn;
    private FUILabel m_RechargeBtnLabel;
    private UIScrollView m_ScrollView;
    private FUILabel m_InfoLabel;
    private Transform UI_Panel;
    /// <summary>
    /// VIP level shown on the VIP page. 0 means no level has been chosen yet, and onUserRmbChange
    /// skips the gift refresh in that case; the page buttons move it by one per click.
    /// </summary>
    private int m_VipLv = 0;

    private FUILabel mLRmbCount;

    private readonly string m_NOTVIP = "0";

    /// <summary>
    /// Start compares the parsed ShowArgs[0] with these: 0 restores the tab stored in the model, 1
    /// opens the VIP page, and any other value skips page selection entirely.
    /// </summary>
    private readonly int m_ShowRecharge = 0;    // 显示充值界面
    private readonly int m_ShowVip = 1;    // 显示VIP界面

    private Transform mProductItemPrefabs;
    private UIGrid mProductContainer;

    private FUIProgress mVipExpProgress;
    private FUILabel mVipExpProgressLabel;

    private GameObject m_userTittleParent;

    private UILabel m_tittleLabel1;
    private UILabel m_tittleLabel2;

    private FUIButton m_Haple;
    private Transform mVipGift;
    private FUILabel mVipLabel;
    private UIScrollView mScrollView;
    /// <summary>
    /// Local position of the gift scroll view, captured in Awake; LoadProps restores it together
    /// with a zero clip offset, so each level's gift list starts unscrolled.
    /// </summary>
    private Vector3 mScrollViewPos;
    private UIGrid mGrid;
    private FUILabel mOldeCost;
    private FUILabel mNowCost;
    private FUIButton mBuyGift;
    private FUILabel mBuyLable;
    private Transform mAwardItem;
    private Transform mGetAwardView;

    /// <summary>
    /// Every lookup uses a fixed child path; if a path is missing, Find returns null and the
    /// chained GetComponent call throws, so layout renames must be mirrored here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mCloseBtn = mTransform.Find("Content/CloseBtn").GetComponent<FUIButton>();
        mVipBtn = mTransform.Find("Content/VIPBtn").GetComponent<FUIButton>();
        mVipBtnLabel = mTransform.Find("Content/VIPBtn").GetComponentInChildren<FUILabel>();
        mFirstChargeBtn = mTransform.Find("Content/FirstBtn").GetComponent<FUIButton>();
        mNextVipDesLabel = mTransform.Find("Content/NextVIPDesLabel").GetComponent<FUILabel>();
        m_NextVipNeedCount = mTransform.Find("Content/NextVIPDesLabel/count").GetComponent<UILabel>();

        // Temp holds the product row template; deactivating the holder keeps the template out of
        // sight while it is still used as the source for ReChargeProductItem rows.
        mProductItemPrefabs = mTransform.Find("Content/Temp/ProductItem");
        mTransform.Find("Content/Temp").gameObject.SetActive(false);
        mProductContainer = mTransform.Find("Content/ProductPanel/Container").GetComponent<UIGrid>();
        mVipExpProgress = mTransform.Find("Content/VIPExpProgress").GetComponent<FUIProgress>();
        mVipExpProgressLabel = mTransform.Find("Content/VIPExpProgress/Label").GetComponent<FUILabel>();
        m_VipContent = mTransform.Find("Content/VipContent").gameObject;
        m_LastBtn = mTransform.Find("Content/VipContent/VipPageBtn/LastBtn").GetComponent<FUIButton>();
        m_NextBtn = mTransform.Find("Content/VipContent/VipPageBtn/NextBtn").GetComponent<FUIButton>();
        m_VipSpecial = mTransform.Find("Content/VipContent/VipSpecial").GetComponent<FUILabel>();
        m_RechargeBtn = mTransform.Find("Content/RechargeBtn").GetComponent<FUIButton>();
        m_RechargeBtnLabel = mTransform.Find("Content/RechargeBtn").GetComponentInChildren<FUILabel>();
        m_ScrollView = mTransform.Find("Content/VipContent/Content").GetComponent<UIScrollView>();
        m_InfoLabel = mTransform.Find("Content/VipContent/Content/Label").GetComponent<FUILabel>();
        UI_Panel = mTransform.Find("Content/VipContent/Content");

        m_userTittleParent = mTransform.Find("Content/UserTittle").gameObject;

        m_tittleLabel1 = mTransform.Find("Content/Tittle/Recharge/FirstLab").GetComponent<UILabel>();
        m_tittleLabel2 = mTransform.Find("Content/Tittle/Recharge/SecondLab").GetComponent<UILabel>();
        //替身测试的角标
        mLRmbCount = mTransform.Find("Content/LRmb").GetComponent<FUILabel>();

        m_Haple = mTransform.Find("Content/HealpBtn").GetComponent<FUIButton>();

        mVipGift = m_VipContent.transform.Find("vipGift");
        mVipLabel = find<FUILabel>(mVipGift, "VIPLabel/Label");
        mScrollView = find<UIScrollView>(mVipGift, "Scroll");
        // Captured once, before any scrolling, so later resets return to the layout's own
        // position.
        mScrollViewPos = mScrollView.transform.localPosition;
        mGrid = find<UIGrid>(mVipGift, "Scroll/Grid");
        mOldeCost = find<FUILabel>(mVipGift, "old/val");
        mNowCost = find<FUILabel>(mVipGift, "now/val");
        mBuyGift = find<FUIButton>(mVipGift, "buy");
        mBuyLable = find<FUILabel>(mVipGift, "buy/Label");
        mAwardItem = ViewInfo.TransfDic["Item"];
        mGetAwardView = ViewInfo.TransfDic["GetAwardView"];

        UI_PakageInfoView = ViewInfo.TransfDic["PakageInfoView"];

        // The VIP content starts hidden so the product list is the default page.
        m_VipContent.SetActive(false);
        // Goes together with the delayed Finish() call in Start: this view reports it has finished
        // only after that delayed run.
        SetManuallyFinish();
        var panel = gameObject.GetComponent<UIPanel>();
        // Keeps the panel invisible until Start sets AlphaVisible back to true.
        panel.AlphaVisible = false;
        // Gives the base view's close callback the same logic as the close button.
        this.CloseCallBack = this.OnCloseView;
        //隐藏小红点
        GlobalEvent.dispatch(eEventName.EliminateHidePointEffect);
    }

    protected override void Start()
    {
        base.Start();
        // Assigned before anything else in Start because SwitchTabs, InitExplainView and the event
        // handlers all read Model.
        Model = ReChargeModel.Inst;

        // With an AsyncCombiner, the panel is revealed only in its completion call; without one it
        // is revealed at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                var panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            var panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        DelayRun(() =>
        {
            Finish();
        });

        // An empty ShowArgs, a null first argument or a CallBack first argument all leave viewType
        // at 0. Example: ShowArgs {1} opens the VIP page at the first unbought level; ShowArgs {1,
        // 5} opens it at level 5.
        int viewType = 0;
        if (ShowArgs.Length > 0 && ShowArgs[0] != null)
        {
            if (ShowArgs[0] is CallBack)
            {
            }
            else
            {
                viewType = Utils.ObjToInt(ShowArgs[0]);
            }
        }
        else
            viewType = 0;
        SetVipCount();
        mCloseBtn.OnClickCallback = OnCloseView;
        mVipBtn.OnClickCallback = OnOpenVipView;
        m_RechargeBtn.OnClickCallback = OnOpenRechargeView;
        mFirstChargeBtn.OnClickCallback = OnOpenFirstChargeView;
        m_LastBtn.OnClickCallback = OnClickLastBtn;
        m_NextBtn.OnClickCallback = OnClickNextBtn;
        m_Haple.OnClickCallback = OnClickFailHelp;
        // The help button is hidden for the Russia and Brazil language types.
        m_Haple.gameObject.SetActive(Main.inst.LangType != Lang.EType.Russia && Main.inst.LangType != Lang.EType.Brazil);
        UI_DiamondBtn.OnClickCallback = OnClickDiamond;
        UI_PakageBtn.OnClickCallback = OnClickPakage;
        UI_ReChargeItemExplainMask.OnClickCallback = OnClickReChargeItemExplain;
        UI_ReChargeItemExplainInfo.setText(GameConfig.get<RechargeItemTipsCfg>("1").desc);
        // The user title bar is copied from the "UserTittle" template, its click and add buttons
        // are turned off, and DueToPlat then adds the platform-specific parts.
        var userTittle = NGUITools.AddChild(m_userTittleParent, ViewInfo.DicGet("UserTittle").gameObject);

        CommonUserTittle tittle = userTittle.AddComponent<CommonUserTittle>();
        tittle.SetBtnClick(false);
        tittle.SetAllAddBtnHide();
        DueToPlat(Main.inst.Plantform, tittle);

        if (viewType == m_ShowRecharge)
        {
            SwitchTabs(Model.m_ViewType);
        }
        else if (viewType == m_ShowVip && ShowArgs.Length == 1)
        {
            // The single-argument VIP case goes through OnOpenVipView, which picks the level with
            // InitVipData.
            InitVipContent();
        }
		else if (viewType == m_ShowVip && ShowArgs.Length == 2)
		{
			// With two arguments, ShowArgs[1] is cast straight to int, so it must be a boxed int.
			// A level of 0 becomes 1. Unlike OnOpenVipView, this path does not hide UI_ExplainObj
			// or set the first-charge button.
			m_tittleLabel1.text = Lang.get("recharge3");
			m_tittleLabel2.text = Lang.get("recharge4");
			m_tittleLabel1.ResetAnchors();
			if(mProductContainer.gameObject.activeSelf == true)
			{
            	mProductContainer.gameObject.SetActive(false);
            	mVipBtn.gameObject.SetActive(false);
            }
            if (m_VipContent.activeSelf == false)
            {
                m_VipContent.SetActive(true);
                m_RechargeBtn.gameObject.SetActive(true);
                m_VipLv = (int)ShowArgs[1];
                if (m_VipLv == 0)
                {
                    m_VipLv = 1;
                }
                SetVipContent(m_VipLv.ToString());
            }
        }
        // Runs on every start path, so the progress bar is filled whichever page opens first.
        RefreshExpProgress();
        // Each listener added with GlobalEvent.add here has a matching GlobalEvent.remove in
        // OnDestroy; adding one without removing it leaves this destroyed view subscribed.
        GlobalEvent.add(eEventName.ShowFistReChargeBtn, OnShowFirstReChargeBtn);
        GlobalEvent.add(eEventName.CloseFirstReChargeBtn, OnCloseFirstChargetBtn);
        GlobalEvent.add(eEventName.UserInfoVipExpChange, OnVipExpChange);
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, OnVipLevelChange);
        GlobalEvent.add(eEventName.ReChargeRefresh, ReChargeRefresh);
        GlobalEvent.add(eEventName.BuyPakageSuccess, OnBuyPakageSuccess);
        GlobalEvent.add(eYKNetEvent.Reconnect, OnReconnect);
        GlobalEvent.add(eEventName.OpenPakageInfoView, OnOpenPakageInfoView);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, onUserRmbChange);
        // Set true here and back to false in OnDestroy.
        CrystalBattleModel.Inst.OpenChildView = true;

        // On Q_YingYongBao the SDK is asked for the platform balance, and OnGetTencentQSuccess
        // writes the reply into the tencent count label set up by TencentPlat.
        if (Main.inst.Plantform == ePlantform.Q_YingYongBao)
        {
            AddEventListenerTarget(GlobalEvent.inst, eSDKEvent.GetTencentQSuccess, OnGetTencentQSuccess);
            SDKHandler.inst.SendMsg("selectMoney");
        }

        AddEventListenerTarget(GlobalEvent.inst, eSDKEvent.GetLSuccess, OnGetLSuccess);
        // When the package store is not open, PakageFlag makes OnClickPakage show a tip instead of
        // switching, and the tab button is drawn disabled.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PakageStore))
        {
            PakageFlag = true;
            UI_PakageBtn.SetButtonState(UIButtonColor.State.Disabled);
        }
        // OnGetLSuccess, registered above, is what fills mLRmbCount from a GetLSuccess event.
        SDKHandler.inst.SendMsg("checkWalletBalance");
    }

    /// <summary>
    /// Only the Diamond and Pakage values act; any other view type leaves the page as it is.
    /// </summary>
    private void SwitchTabs(RechargeViewType viewType)
    {
        switch (viewType)
        {
            case RechargeViewType.Diamond:
            {
                SwitchDiamond();
                break;
            }
            case RechargeViewType.Pakage:
            {
                SwitchPakage();
                break;
            }
        }
    }

    /// <summary>
    /// The tab is stored in the model first, because InitExplainView reads Model.m_ViewType to
    /// decide which buttons to show.
    /// </summary>
    private void SwitchDiamond()
    {
        Model.m_ViewType = RechargeViewType.Diamond;
        UI_DiamondEna.SetActive(true);
        UI_DiamondDis.SetActive(false);
        UI_PakageEna.SetActive(false);
        UI_PakageDis.SetActive(true);
        InitRechargeContent();
        InitExplainView();
    }

    /// <summary>
    /// Switching to packages waits for GetPakageInfo. The tab state, the refresh timeout and the
    /// list change only inside the callback, so until the reply arrives the previous page stays on
    /// screen. m_ViewType is set before InitExplainView reads it.
    /// </summary>
    private void SwitchPakage()
    {
		GameNetBase.getNet<ReChargeNet>().GetPakageInfo(()=>{
		        Model.m_ViewType = RechargeViewType.Pakage;
		        UI_DiamondEna.SetActive(false);
		        UI_DiamondDis.SetActive(true);
		        UI_PakageEna.SetActive(true);
		        UI_PakageDis.SetActive(false);
	
		        RegisterPakageTimeOut();
		        RefreshPakage();
		        InitExplainView();
		});
    }

    /// <summary>
    /// Runs after every tab switch. It closes the explain panel, shows the explain button only on
    /// the package tab, and shows the first-charge button only on the diamond tab when
    /// CanOpenFristReCharge allows it. Tabs are made visible again here after SetVipContent hid
    /// them. Callbacks are assigned, not added, so repeated calls do not stack handlers.
    /// </summary>
    private void InitExplainView()
    {
        UI_ExplainPanel.SetActive(false);
        UI_ExplainBtn.OnClickCallback = OnClickExplain;
        UI_ExplainObj.SetActive(Model.m_ViewType == RechargeViewType.Pakage);
        UI_Tabs.gameObject.SetActive(true);
        if(Model.m_ViewType == RechargeViewType.Diamond)
            mFirstChargeBtn.gameObject.SetActive(CanOpenFristReCharge());
        else
            mFirstChargeBtn.gameObject.SetActive(false);
        UI_ExplainInfo.setText(Lang.get("GiftPakageView_PakageExplain"));
        UI_ExplainCloseBtn.OnClickCallback = OnClickExplain;
    }

    private void OnClickExplain(GameObject gameObj)
    {
        UI_ExplainPanel.SetActive(!UI_ExplainPanel.activeSelf);
    }

    public void OnClickReChargeItemExplain(GameObject gameObj)
    {
        UI_ReChargeItemExplain.SetActive(!UI_ReChargeItemExplain.activeSelf);
    }

    private void OnClickDiamond(GameObject gameObj)
    {
        SwitchTabs(RechargeViewType.Diamond);
    }

    /// <summary>
    /// Set only in Start, when the package store is not open, and never cleared afterwards.
    /// </summary>
    private bool PakageFlag;
    private void OnClickPakage(GameObject gameObj)
    {
        if (PakageFlag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
        }
        else
            SwitchTabs(RechargeViewType.Pakage);
    }

    private void ReChargeRefresh(params object[] args)
    {
        InitRechargeContent();
    }

    /// <summary>
    /// args[0] is the bought goods id. Its awards are shown with AutoAddAwards off, the model's buy
    /// flag is reset, and the package list is rebuilt only if packages are the visible tab.
    /// </summary>
    private void OnBuyPakageSuccess(params object[] args)
    {
        string goodsID = args[0].ToString(); 
        GiftPakageGoods goods = Model.GetGoodsWithID(goodsID);  
		CommonGetAwardView ua = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["ShowAwardView"], transform);
		ua.AutoAddAwards = false;
        ua.ShowAwards(goods.awardDatas);
        Model.ResetBuyFlag();
        OnRefreshPakageData();
    }

    /// <summary>
    /// Rebuilds the package list if it is showing, then refreshes user info; the bag is
    /// re-initialised only after the user info reply arrives.
    /// </summary>
    private void OnReconnect(params object[] args)
    {
        OnRefreshPakageData();

		GameNetBase.getNet<UserInfoNet>().GetUserInfo(()=>{
        	GameNetBase.getNet<BagNet>().BagNetInit(null);
		});
    }

    /// <summary>
    /// The RMB balance decides which branch LoadBuyBtn takes, so the gift is reloaded on a balance
    /// change, but only while the VIP page shows a chosen level.
    /// </summary>
    private void onUserRmbChange(params object[] args)
    {
        if (!m_VipContent.activeSelf || m_VipLv == 0) return;
        VipConfig tempCfg = GameConfig.get<VipConfig>(m_VipLv.ToString());
        LoadVipGift(tempCfg);
    }

    private void OnOpenPakageInfoView(params object[] args)
    {
        GiftPakageGoods goods = args[0] as GiftPakageGoods;  
        GiftPakageInfoView UI_GetView = GetWidgets<GiftPakageInfoView>(UI_PakageInfoView, transform);
        UI_GetView.InitView(goods);
    }

    /// <summary>
    /// Timeouts and events can fire while the diamond tab or the VIP page is showing; this guard
    /// makes them do nothing then. Otherwise SwitchTabs re-fetches the package info, which also
    /// registers the next timeout.
    /// </summary>
    private void OnRefreshPakageData()
    {
        if (!mProductContainer.gameObject.activeSelf || Model.m_ViewType != RechargeViewType.Pakage)
            return;
        SwitchTabs(RechargeViewType.Pakage);
    }

    /// <summary>
    /// Removes any pending refresh first, so at most one timeout from this method is pending. It
    /// then finds the smallest positive remaining time among every package's refresh, begin and end
    /// times, where -1 means unset. Example: refresh 300, begin already passed (not positive,
    /// ignored), end 120 gives leftTime 120 and a timeout at 130. With nothing pending, leftTime
    /// stays Int32.MaxValue, and since leftTime never drops below 1 a timeout is still added at
    /// that value plus 10.
    /// </summary>
    private void RegisterPakageTimeOut()
    {
        SetTimeout.remove(OnRefreshPakageData);
        long leftTime = Int32.MaxValue;
        for (int i = 0; i < Model.m_PakageGoods.Count; i++)
        {
            GiftPakageGoods goods = Model.m_PakageGoods[i];
            if (goods.serverData.refreshTime != -1)
            {
                long refreshTime = STime.getRemainingTime(goods.serverData.refreshTime);
                if (refreshTime > 0)
                    leftTime = refreshTime > leftTime ? leftTime : refreshTime;
            }
            if (goods.serverData.beginTime != -1)
            {
                long refreshTime = STime.getRemainingTime(goods.serverData.beginTime);
                if (refreshTime > 0)
                    leftTime = refreshTime > leftTime ? leftTime : refreshTime;
            }
            if (goods.serverData.endTime != -1)
            {
                long refreshTime = STime.getRemainingTime(goods.serverData.endTime);
                if (refreshTime > 0)
                    leftTime = refreshTime > leftTime ? leftTime : refreshTime;
            }
        }

        if (leftTime > 0)
            SetTimeout.add(leftTime + 10, OnRefreshPakageData);
    }

    /// <summary>
    /// Puts back the recharge titles and shows the container and VIP button while hiding the VIP
    /// content and the back-to-recharge button. Each toggle checks the current state first, so
    /// repeated calls change nothing.
    /// </summary>
    private void CloseVipContent()
    {
        m_tittleLabel1.text = Lang.get("recharge1");
        m_tittleLabel2.text = Lang.get("recharge2");
        m_tittleLabel1.ResetAnchors();
        if (mProductContainer.gameObject.activeSelf == false)
        {
            mProductContainer.gameObject.SetActive(true);
            mVipBtn.gameObject.SetActive(true);
        }
        if (m_VipContent.activeSelf == true)
        {
            m_VipContent.SetActive(false);
            m_RechargeBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新类型图片
    /// </summary>
    private void RefreshPakage()
    {
        this.CloseVipContent();
        if (!mProductContainer.gameObject.activeSelf)
            return;
        Utils.clearChild(mProductContainer.transform);
        // A package is hidden when it has a positive endTime already past or a positive beginTime
        // still ahead; 0 or less means no bound. Example: with curTime 2000, end 1000 is skipped,
        // while begin 0 and end 3000 is shown.
        int curTime = (int)STime.getNowUnixTime();

        List<GiftPakageGoods> lists = Model.FilterPakageList();

        for (int index = 0; index < lists.Count; index++)
        {
            GiftPakageGoods goods = lists[index];

            if (goods.serverData.endTime > 0 && goods.serverData.endTime < curTime ||
                (goods.serverData.beginTime > 0 && goods.serverData.beginTime > curTime))
                continue;

            //Show Out Time
            if (goods.serverData.maxCount > 0 && goods.serverData.curCount >= goods.serverData.maxCount)
                continue;

            GiftPakageItem item = GetWidgets<GiftPakageItem>(UI_PakageItem, mProductContainer.transform);
            item.name = goods.goodsID;
            item.InitView(lists[index]);
		}

        // The grid is laid out immediately below and flagged for another layout pass on the
        // delayed run.
        DelayRun(() =>
        {
            mProductContainer.repositionNow = true;
        });
        UI_ScrollView.ResetPosition();
        mProductContainer.Reposition();
    }


    /// <summary>
    /// 刷新充值界面
    /// </summary>
    private void InitRechargeContent()
    {
        // Same sequence as RefreshPakage, with the goods list from FilterGoodsList and extra skips
        // for first-charge goods and bought type 1 goods.
        this.CloseVipContent();

        if (!mProductContainer.gameObject.activeSelf)
            return;

        Utils.clearChild(mProductContainer.transform);

        var tempGoods = FilterGoodsList();
	    int curTime = (int)STime.getNowUnixTime();
        for (int i = 0; i < tempGoods.Count; i++)
        {
            Json_Goods goods = tempGoods[i];
            //非首充屏蔽首充双倍
            if (ReChargeModel.Inst.isFirstReCharged == false && (goods.id.Equals("11") || goods.id.Equals("12")))
            {
                continue;
            }

            // Time window rule: a positive endTime in the past or a positive begTime in the future
            // hides the goods; 0 or less means no bound.
            if ((goods.endTime > 0 && goods.endTime < curTime) || 
                (goods.begTime > 0 && goods.begTime > curTime))
                continue;

            //Show Out Time
            if (goods.maxBuy > 0 && goods.buyCount >= goods.maxBuy)
                continue;
            
            // Type 1 goods (the type gated by the month_card switch in FilterGoodsList) are also
            // hidden once CheckMonthBuy reports them bought.
            if (goods.type == 1 && ActivityModel.inst.CheckMonthBuy(goods.id))
                continue;
            
            ReChargeProductItem item = GetWidgets<ReChargeProductItem>(mProductItemPrefabs, mProductContainer.transform);
            item.name = goods.id;
            item.LoadGoodsData(tempGoods[i]);
        }

        DelayRun(() =>
        {
            mProductContainer.repositionNow = true;
        });
        UI_ScrollView.ResetPosition();
        mProductContainer.Reposition();
    }

    //打开RMB消费确认提示框
    public void ShowConfirmWidget(string content, CallBack call)
    {
        // The widget is loaded by path, and the delegate passes the text and confirm callback to
        // it once it exists.
        GetWidgets<RechargeConfirmWidget>("ReChargeView/RechargeConfirmWidget", delegate(RechargeConfirmWidget view)
        {
            view.InitView(content, call);
        }, this.transform, false);
    }
    //过滤未解锁月卡的商品
    List<Json_Goods> FilterGoodsList()
    {
        // Builds a new list, so the skips in InitRechargeContent never change
        // ReChargeModel.Inst.goods_list. With the month_card switch on, every goods entry is kept;
        // with it off, type 1 goods are dropped.
        List<Json_Goods> filterGoodsList = new List<Json_Goods>();
        for (int i = 0; i < ReChargeModel.Inst.goods_list.Count; i++)
        {
            Json_Goods goods = ReChargeModel.Inst.goods_list[i];
            if (FunOpenModel.inst.CheckGMFun(GMFunEnum.month_card))
            {
                filterGoodsList.Add(goods);
            }
            else
            {
                if (goods.type != 1)
                {
                    filterGoodsList.Add(goods);
                }
            }
        }
        return filterGoodsList;
    }


    private void InitVipContent()
    {
        // Routes start-up through the VIP button handler so both paths share one setup.
        this.OnOpenVipView(null);
    }

    /// <summary>
    /// init start show
    /// </summary>
    private void InitVipData()
    {
        //取VIP数据的最大等级
        m_VipLv = 0;
        // Picks the lowest level from 1 to maxVipLevel whose gift is not yet bought. Example:
        // maxVipLevel 3 with levels 1 and 2 bought gives level 3. With all bought, or maxVipLevel
        // 0 or less, the level falls back to 1.
        int HighestLv = UserInfoModel.inst.maxVipLevel;
        if (HighestLv > 0)
        {
            for (int i = 1; i <= HighestLv; i++)
            {
                if (VipModel.Inst.CheckVipGiftIsBuy(i.ToString()) == false)
                {
                    m_VipLv = i;
                    break;
                }
            }
        }
        
        

        if (m_VipLv == 0)
        {
            m_VipLv = 1;
        }
        SetVipContent(m_VipLv.ToString());
    }

    private void SetVipCount()
    {
        // The label is looked up by path on every call.
        mTransform.Find("Content/VIPLabel/Label").GetComponent<FUILabel>().text = UserInfoModel.inst.vip.ToString(); ;
    }

    private void SetVipContent(string vipLv)
    {
        int tempvipLv = Utils.StrToInt(vipLv);
        // Tabs are hidden on the VIP page; InitExplainView shows them again when a tab is switched
        // to.
        UI_Tabs.gameObject.SetActive(false);

        // The previous button is hidden at level 1 and the next button at level 18. OnClickLastBtn
        // and OnClickNextBtn have no bounds checks of their own, so this is what keeps paging
        // within 1..18.
        if (tempvipLv == 1)
            m_LastBtn.gameObject.SetActive(false);
        else
            m_LastBtn.gameObject.SetActive(true);

        if (tempvipLv == 18)
            m_NextBtn.gameObject.SetActive(false);
        else
            m_NextBtn.gameObject.SetActive(true);

        // Config is keyed by the level string, and it is passed on to LoadVipGift.
        VipConfig tempCfg = GameConfig.get<VipConfig>(vipLv);

        m_VipSpecial.text = "VIP" + vipLv + Lang.get("specialPower");//特权描述
        m_InfoLabel.text = tempCfg.desc;
        if (m_InfoLabel.gameObject.activeSelf == false)
            m_InfoLabel.gameObject.SetActive(true);

        LoadVipGift(tempCfg);
    }

    #endregion

    #region Vip超值礼包 
    /// <summary>
    /// 超值礼包
    /// </summary>
    private void LoadVipGift(VipConfig vipConfig)
    {
        // Sets the label, then the props and prices, then the buy button state, which reads the
        // same purchase flag as LoadProps.
        mVipLabel.setText(vipConfig.userVipLevel);
        LoadProps(vipConfig);
        LoadBuyBtn(vipConfig);
    }

    private void LoadBuyBtn(VipConfig vipConfig)
    {
        // giftCost[1] is the price charged and shown as the current price; giftCost[0] only fills
        // the old price label in LoadProps.
        int vip = Utils.StrToInt(vipConfig.userVipLevel);
        int rmb = vipConfig.giftCost[1];

        // The branches are checked in order: already bought, then VIP level too low, then not
        // enough RMB, then buyable. Example: a VIP 3 player viewing an unbought level 5 gift gets
        // a grey button that opens the NotEnoughVIP box. Greyed buttons still react to clicks with
        // a tip or box, and each branch replaces the click callback so only the current state
        // applies.
        if (VipModel.Inst.CheckVipGiftIsBuy(vipConfig.userVipLevel))//已购买
        {
            mBuyLable.setText(Lang.get("discountsevenday_alreadyBuy"));
            SetGrey(true);
            mBuyGift.OnClickCallback = (arg0) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_429"));
            };
        }
        else if (UserInfoModel.inst.vip < vip)//vip不足
        {
            mBuyLable.setText(Lang.get("buy"));
            SetGrey(true);
            mBuyGift.OnClickCallback = (arg0) =>
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrRecharge"),
                    content = Lang.get("NotEnoughVIP"),
                    GodDepth = true,
                    callback = (int type, object[] args) =>
                    {
                        // Button type 1 of the box opens the recharge page.
                        if (type == 1)
                        {
                            OnOpenRechargeView(null);
                        }
                    },
                });
            };
        }
        else if (UserInfoModel.inst.RMB < rmb)
        {
            mBuyLable.setText(Lang.get("buy"));
            SetGrey(true);
            mBuyGift.OnClickCallback = (arg0) =>
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrRecharge"),
                    content = Lang.get("RMBNotEnough"),
                    GodDepth = true,
                    callback = (int type, object[] args) =>
                    {
                        if (type == 1)
                        {
                            OnOpenRechargeView(null);
                        }
                    },
                });
            };
        }
        else //付费
        {
            mBuyLable.setText(Lang.get("buy"));
            SetGrey(false);
            mBuyGift.OnClickCallback = (arg0) =>
            {
                // The purchase request is sent only after RmbConsumeDoubleTips calls back.
                GameUtils.RmbConsumeDoubleTips(rmb, () =>
                    {
                        BuyVipGift(vipConfig);
                    });
            };
        }
    }

    private void SetGrey(bool isGrey)
    {
        // The sprite colour doubles as the stored state: black means grey and white means normal.
        // The button state is changed only when the colour differs, so repeated calls with the
        // same value do nothing. A starting colour that is neither black nor white is replaced on
        // the first call.
        UISprite sprite = mBuyGift.GetComponent<UISprite>();
        if (isGrey && sprite.color != Color.black)
        {
            mBuyGift.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            sprite.color = Color.black;
        }
        else if (!isGrey && sprite.color != Color.white)
        {
            mBuyGift.SetBttonDisableState(UIButtonColor.State.Normal, false);
            sprite.color = Color.white;
        }
    }

    private void BuyVipGift(VipConfig vip)
    {
        int vipLevel = Utils.StrToInt(vip.userVipLevel);
        Log.warning("购买VIP" + vipLevel + "礼包");
        // Only an "r_ok" reply whose "msg" is an ErlArray changes anything; other replies are
        // dropped without a message. On success the gift is marked bought, giftCost[1] RMB is
        // deducted locally, and the button is reloaded so it shows the already-bought state. Each
        // inner ErlArray becomes one AwardData for the award view. The prop effects stay as they
        // were until the level is loaded again.
        GameNetBase.getNet<VipNet>().VipGiftBuy(vipLevel, delegate(ErlKVMessage msg)
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                if (msg.getValue("msg") is ErlArray)
                {
                    VipModel.Inst.AddBuyVipGift(vip.userVipLevel);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, vip.giftCost[1]);
                    LoadBuyBtn(vip);
                    ErlArray gift = (ErlArray)msg.getValue("msg");
                    List<AwardData> awardDatas = new List<AwardData>();
                    for (int i = 0; i < gift.Value.Length; i++)
                    {
                        ErlArray item = (ErlArray)gift.Value[i];
                        awardDatas.Add(new AwardData(item));
                    }
                    CommonGetAwardView getView = GetWidgets<CommonGetAwardView>(
                        mGetAwardView, transform);
                    getView.ShowAwards(awardDatas);
                }
            }
        });
    }

    private void LoadProps(VipConfig vip)
    {
        // The grid is cleared and the scroll view, its clip offset and its position are reset, so
        // the new level's props start at the first item.
        Utils.clearChild(mGrid.transform);
        mScrollView.ResetPosition();
        mScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        mScrollView.transform.localPosition = mScrollViewPos;

        bool alreadyBuy = VipModel.Inst.CheckVipGiftIsBuy(vip.userVipLevel);
        // Item effects are shown only while the gift is still for sale.
        bool showEffect = !alreadyBuy; 
        InitAward(mGrid, vip.giftProp, showEffect);
        mOldeCost.setText(vip.giftCost[0] + "");
        mNowCost.setText(vip.giftCost[1] + "");
    }

    private void InitAward(UIGrid grid, string[][] props, bool showEffect)
    {
        // Each prop row is [type, id, count]. Type 1 is an item, 2 a role (count unused, star from
        // originalStar), 3 a money resource and 4 an rmb resource. Any other type still gets a
        // CommonItem created but not initialised. VipGiftGuideRewardConfig is read by id for every
        // row, and int.Parse throws on a non-numeric type.
        for (int j = 0; j < props.Length; j++)
        {
            string type = props[j][0];
            string id = props[j][1];
            int count = Utils.StrToInt(props[j][2]);
            CommonItem tempObj = GetWidgets<CommonItem>(mAwardItem, grid.transform);
            VipGiftGuideRewardConfig config = GameConfig.get<VipGiftGuideRewardConfig>(id);
            string effectPath = config.effectPath;

            if (int.Parse(type) == 1) //   道具
            {
                ItemConfig itemConfig = GameConfig.get<ItemConfig>(id);
                tempObj.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig, count) { C_IsClick = true, C_ShowEffect = showEffect, C_EffectPath = effectPath });
            }
            else if (int.Parse(type) == 3) //  liang
            {
                tempObj.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, count) { C_IsClick = true, C_ShowEffect = showEffect, C_EffectPath = effectPath });
            }
            else if (int.Parse(type) == 2) //   英雄
            {
                RoleConfig roleconfig = GameConfig.get<RoleConfig>(id);
                tempObj.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(roleconfig)
                { C_IsClick = true, R_showStar = true, R_StarNum = roleconfig.originalStar, C_ShowEffect = showEffect, C_EffectPath = effectPath });
            }
            else if (int.Parse(type) == 4) //  金币
            {
                tempObj.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, count) { C_IsClick = true, C_ShowEffect = showEffect, C_EffectPath = effectPath });
            }
        }
        // Flags the grid to lay out the new children.
        grid.repositionNow = true;
    }
    #endregion

    private void OnClickLastBtn(GameObject arg0)
    {
        // Stops the spring and zeroes the panel position and clip offset so the new level's
        // description starts at the top, then steps the level down by one.
        m_ScrollView.DisableSpring();
        UI_Panel.localPosition = new Vector3(0, 0, 0);
        UI_Panel.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        m_VipLv--;
        SetVipContent(m_VipLv.ToString());
    }

    private void OnClickNextBtn(GameObject arg0)
    {
        // Same reset as OnClickLastBtn, stepping the level up by one.
        m_ScrollView.DisableSpring();
        UI_Panel.localPosition = new Vector3(0, 0, 0);
        UI_Panel.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        m_VipLv++;
        SetVipContent(m_VipLv.ToString());
    }

    private void OnVipLevelChange(object[] args)
    {
        SetVipCount();
        RefreshExpProgress();
    }

    //刷新Vip进度条
    private void RefreshExpProgress()
    {
        // Does nothing above level 18. The current level's vipExp is used as the target for
        // reaching the next level. Example: vip 3 with config "3" vipExp 500 and VipExp 320 fills
        // the bar to 320/500 and asks for 180 to reach VIP4.
        if (UserInfoModel.inst.vip <= 18)
        {
            int nextVipLv = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString()).vipExp;
            int vipValue = UserInfoModel.inst.VipExp;

            int vipNextLv = 0;
            if (UserInfoModel.inst.vip == 18)
            {
                vipNextLv = UserInfoModel.inst.vip;
            }
            else
            {
                vipNextLv = UserInfoModel.inst.vip + 1;
            }
            int vipNeedCount = nextVipLv - vipValue;
            // A negative need means experience already exceeds the target. The max-level text is
            // shown and the bar is drawn full using the previous level's vipExp.
            if (vipNeedCount < 0)
            {
                mNextVipDesLabel.text = Lang.get("vipMaxLv");
                vipValue = GameConfig.get<VipConfig>((UserInfoModel.inst.vip - 1).ToString()).vipExp;
                mVipExpProgress.SetMaxValue(vipValue);
                mVipExpProgress.SetValue(vipValue);
                m_NextVipNeedCount.text = "";
                mNextVipDesLabel.transform.Find("Sprite").gameObject.SetActive(false);
            }
            else
            {
                mVipExpProgress.SetMaxValue(nextVipLv);
                mVipExpProgress.SetValue(vipValue);
                // At level 18 with a non-negative need, the max-level text is shown as well.
                if (UserInfoModel.inst.vip < 18)
                {
                    mNextVipDesLabel.text = Lang.get("becomeVipLvNeed", vipNextLv.ToString(), "");
                    m_NextVipNeedCount.text = vipNeedCount.ToString();
                }
                else
                {
                    mNextVipDesLabel.text = Lang.get("vipMaxLv");
                    m_NextVipNeedCount.text = "";
                    mNextVipDesLabel.transform.Find("Sprite").gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnVipExpChange(object[] args)
    {
        RefreshExpProgress();
    }

    /// <summary>
    /// 首充图标消失
    /// </summary>
    private void OnShowFirstReChargeBtn(object[] args)
    {
        // Shows the first-charge button only while the diamond tab is the stored tab and hides it
        // otherwise; the VIP page is not checked.
        mFirstChargeBtn.gameObject.SetActive(Model.m_ViewType == RechargeViewType.Diamond);
    }

    private void OnCloseFirstChargetBtn(object[] args)
    {
        mFirstChargeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 键点击
    /// </summary>
    private void OnOpenFirstChargeView(GameObject go)
    {
        // A locked feature (data present with Flag false) shows its tip and stops. Null data falls
        // through to opening first charge.
        FunOpenData fd = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.FirstRecharge);
        if (fd != null && fd.Flag == false)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, fd.TipStr);
            return;
        }
        GlobalEvent.dispatch(eEventName.FirstChargeShow);
    }

    private void OnOpenVipView(GameObject go)
    {
        // Titles switch to the VIP texts and the explain button is hidden. The first-charge button
        // follows CanOpenFristReCharge regardless of tab.
        m_tittleLabel1.text = Lang.get("recharge3");
        m_tittleLabel2.text = Lang.get("recharge4");
        m_tittleLabel1.ResetAnchors();
        UI_ExplainObj.gameObject.SetActive(false);
        mFirstChargeBtn.gameObject.SetActive(CanOpenFristReCharge());
        if (mProductContainer.gameObject.activeSelf == true)
        {
            mProductContainer.gameObject.SetActive(false);
            mVipBtn.gameObject.SetActive(false);
        }
        // The level is chosen only when the VIP content was hidden, so clicking while already on
        // the VIP page keeps the current level.
        if(m_VipContent.activeSelf == false)
        {
            m_VipContent.gameObject.SetActive(true);
            m_RechargeBtn.gameObject.SetActive(true);
            InitVipData();
        }
        
        
    }

    private void OnOpenRechargeView(GameObject go)
    {
        m_tittleLabel1.text = Lang.get("recharge1");
        m_tittleLabel2.text = Lang.get("recharge2");
        m_tittleLabel1.ResetAnchors();
        
        // The tab is switched only when returning from the VIP page, and it restores the tab
        // stored in the model. For packages, that waits on the network reply.
        if (mProductContainer.gameObject.activeSelf == false)
        {
            mProductContainer.gameObject.SetActive(true);
            mVipBtn.gameObject.SetActive(true);
            SwitchTabs(Model.m_ViewType);
        }
        
        if (m_VipContent.activeSelf == true)
        {
            m_VipContent.gameObject.SetActive(false);
            m_RechargeBtn.gameObject.SetActive(false);
        }
        
        

    }

    private void OnCloseView(GameObject go)
    {

        // A GoldPointingView that exists but is inactive is reactivated on close.
        if (Facade.getModuleView<GoldPointingController, GoldPointingView>() != null && !Facade.getModuleView<GoldPointingController, GoldPointingView>().gameObject.activeSelf)
        {
            Facade.getModuleView<GoldPointingController, GoldPointingView>().gameObject.SetActive(true);
        }
        // When MainUIView is showing, its VIP gift bag is refreshed and SecendOpenOrClose(true) is
        // called.
        if (isShow<MainUIView>())
        {
            var mainUIView = BaseView.getView<MainUIView>();
            mainUIView.ChangeVipGiftBag();
            mainUIView.SecendOpenOrClose(true);
        }
        GlobalEvent.dispatch(eEventName.GuardAthenaGoddessEffectShow);
        //如果是女神库关闭都转到女神库的界面,并刷新下宝箱信息
        if (ShowArgs != null && ShowArgs.Length > 1)
        {
            switch ((eEventName)Enum.Parse(typeof(eEventName), ShowArgs[1].ToString()))
            {
                case eEventName.GuardAthenaIn:
                    if (Facade.getModuleView<GuardAthenaController, GuardAthenaView>() != null)
                    {
                        GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo(Facade.getModuleView<GuardAthenaController, GuardAthenaView>().OnRefreshGoddessBoxView);
                    }
                    break;
            }
            Close();
        }
        else
            Close();
    }
    protected override void OnDestroy()
    {
        // Clears the recharging flag and any pending package refresh timeout before removing the
        // Start subscriptions.
        ReChargeModel.Inst.IsRechargeIng = false;
        SetTimeout.remove(OnRefreshPakageData);
        GlobalEvent.remove(eEventName.ShowFistReChargeBtn, OnShowFirstReChargeBtn);
        GlobalEvent.remove(eEventName.CloseFirstReChargeBtn, OnCloseFirstChargetBtn);
        GlobalEvent.remove(eEventName.UserInfoVipExpChange, OnVipExpChange);
        GlobalEvent.remove(eEventName.UserInfoVipLevelChange, OnVipLevelChange);
        GlobalEvent.remove(eEventName.ReChargeRefresh, ReChargeRefresh);
        GlobalEvent.remove(eEventName.OpenPakageInfoView, OnOpenPakageInfoView);
        GlobalEvent.remove(eEventName.BuyPakageSuccess, OnBuyPakageSuccess);
        GlobalEvent.remove(eYKNetEvent.Reconnect, OnReconnect);

        // Counterpart of the EliminateHidePointEffect dispatch in Awake.
        GlobalEvent.dispatch(eEventName.EliminateRevertPointEffect);

        CrystalBattleModel.Inst.OpenChildView = false;
        // Callbacks on these three buttons are cleared before base teardown.
        mCloseBtn.OnClickCallback = null;
        mVipBtn.OnClickCallback = null;
        mFirstChargeBtn.OnClickCallback = null;
        base.OnDestroy();
    }

    private void DueToPlat(ePlantform _plat, CommonUserTittle _tittle)
    {
        // Only Q_YingYongBao has extra title setup; every other platform keeps the default title
        // bar.
        switch (_plat)
        {
            //腾讯平台
            case ePlantform.Q_YingYongBao:
                TencentPlat(_tittle);
                break;
        }
    }

    private void TencentPlat(CommonUserTittle _tittle)
    {
        // Hides the power coin and shows the tencent block. Its count starts from GetPlatResource
        // and is later overwritten by OnGetTencentQSuccess. Its recharge button sends "buyTencent"
        // to the SDK.
        _tittle.SetOneHide(CommonUserTittle.CoinShowType.power);
        m_userTittleParent.transform.Find("other/tencent").gameObject.SetActive(true);
        m_userTittleParent.transform.Find("other/tencent/name").GetComponent<FUILabel>().text = Lang.get("ScriptLang_430");//黄钻
        m_userTittleParent.transform.Find("other/tencent/count").GetComponent<FUILabel>().text = UserInfoModel.inst.GetPlatResource(ePlantform.Q_YingYongBao).ToString();
        m_userTittleParent.transform.Find("other/tencent/rechargeBtn/Label").GetComponent<FUILabel>().text = Lang.get("ReChargeView_tips4");//充值
        m_userTittleParent.transform.Find("other/tencent/rechargeBtn").GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
        {
            SDKHandler.inst.SendMsg("buyTencent");
        };
    }

    private void OnGetLSuccess(params object[] args)
    {
        // Null or empty args are ignored, and args[0] must be a string or the cast throws. A count
        // of 0 or less clears the label; "25" shows the LRmb_leftMoney text followed by 25.
        if (args == null || (args != null && args.Length == 0)) return;
        //目前游戏充值页面只需知道数量即可
        long coinCount = ClassStaticEx.ToLong((string)args[0]);
        if (coinCount <= 0)
            mLRmbCount.setText("");
        else
            mLRmbCount.setText(Lang.get("LRmb_leftMoney") + coinCount);
    }

    private void OnGetTencentQSuccess(params object[] args)
    {
        if (args == null || (args != null && args.Length == 0)) return;
        // The SDK reply string is shown as is, without parsing.
        string s_result = (string)args[0];
        m_userTittleParent.transform.Find("other/tencent/count").GetComponent<FUILabel>().text = s_result;
    }


    private bool CanOpenFristReCharge()
    {
        // True only when the player's level reaches the FirstRecharge unlock level and no first
        // recharge has been made. Example: unlock level 10, player level 12, not recharged gives
        // true.
        FunOpenConfig config = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.FirstRecharge).FunOpenConfig;
        return UserInfoModel.inst.Lv >= config.userLv && !ReChargeModel.Inst.isFirstReCharged;
    }

    void OnClickFailHelp(GameObject go)
    {
        // The rule widget is created first. Its data is set only if ReChargeHaple has an entry
        // keyed by the platform's GetHashCode string, and SetData is then called once per
        // description line with the same title.
        CommonRuleWidget rule = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), transform);
        ConfigData configData = null;
        if (Config.getConfig<ReChargeHaple>().TryGetValue(Main.inst.Plantform.GetHashCode().ToString(), out configData))
        {
            ReChargeHaple help = (ReChargeHaple)configData;
            for (int i = 0; i < help.mDesc.Length; i++)
            {
                rule.SetData(Lang.get("Army_boss_ruleTitle"), help.mDesc[i]);
            }
        }
    }
    public bool clickEnable = true;
}
