/*
 * Builds the main screen view. Awake resolves most of the buttons, labels, sprites and grids from
 * fixed child paths, wires a few click callbacks, and subscribes to global and SDK events that
 * refresh entry visibility. Most click handlers follow one pattern: create a SyncUiEvent, dispatch
 * the target view's show event and MainUIClose with it, then call TryFinish. Some handlers wait
 * for a network reply first, and some close the main UI from a completion call registered on the
 * event's Combiner. Visibility setters read model singletons such as ActivityModel, KlotskiModel
 * and SoulBoxLotteryMainModel, and the view's own Finish is gated by CanShowMainUI.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MainUIView : BaseView
{
    #region Components

    private FUIButton mChat;

    private FUIButton mHelper;

    private FUIButton mRegression;

    private Transform mAwardPreViewContainer;

    #region 月卡组件

    /// <summary>
    /// Hidden in Awake right after it is looked up.
    /// </summary>
    private FUIButton m_VIPGiftBtn;
    private FUIButton SaintStewardBtn;

    #endregion

    #region 主界面奥义组件

    private GameObject mOldDohkoUIPos;
    private GameObject mOldDohkoPosition;

    #endregion

    #region 主界面渲染组件

    private GameObject mRoleSayItem;
    private Camera mRenderCamera;
    private FUITexture mRolesTexture;
    private RenderTexture mRenderTexture;

    #endregion

    private AwardPreView mAwardPreView;

    private FUIButton KikiPrankBtn;

    private GameObject mRoleRoot;

    private UIWidget mClients;
    /// <summary>
    /// Clock label and battery sprite under the Clients node; electricity updates from the SDK
    /// reach this view through UpdateClientsMassagesShow, registered in Awake.
    /// </summary>
    private FUILabel mTime;
    private UISprite mElectricity;

    //上
    private UIGrid mFirst;

    private FUIButton mFirstCharge;
    private FUIButton mReCharge;
    private FUIButton mActivity;
    private FUIButton mQuestion;
    private FUIButton mAllSerQuestion;
    private FUIButton mTaskSystem;

    private FUIButton mSevenDayLogin;
    private FUIButton mSevenDay;

    private FUIButton mTimeLimitLottery;
    private FUILabel mTimeLimietLotteryTime;

    private FUIButton mWishingWell;
    private FUILabel mW2TimeLab;

    private FUIButton mVipGiftBag;
    //折扣七日
    private FUIButton mDiscountSevenday;

    private FUIButton mLoginActivity;
    private UISprite mLoginActivityIcon;

    private FUIButton mPandoraBox;

    //灵匣抽奖
    private FUIButton mSoulBoxLottery;

    #region 底部排名、评论按钮
    private FUIButton mFansBtn;
    private FUIButton mActFbBtn;
    #endregion

    private FUIButton mGuidepost;

    private FUIButton mOceanColumnsBtn;

    private FUIButton mKlotskiBtn;

    private FUIButton mEliminateBtn;

    private FUIButton mLapaBtn;

    private FUIButton mClimbTower;

    private FUIButton mHappyGashapon;

    private FUIButton mTopicLottery;

    private FUIButton mWishingTree;

    private FUIButton mSpinParty;

    private FUIButton mHappyBuy;

    //限时特惠
    private FUIButton mTimeSpeciaLottery;
    private FUILabel mTimeSpeciaLotteryTime;

    //盗贼练习
    private FUIButton mStolelPractice;

    //超市嗨翻天
    private UISprite mSuperCarnivalSptr;
    private FUIButton mSuperCarnival;

    //毛线球
    private FUIButton mMissYarn;

    //魔镜之语
    private FUIButton mMagicMirror;

    private FUIButton mSnowman;

    private FUIButton mYearGift;
    private GameObject mYearGiftEffect;
    private UISprite mYearGiftIcon;

    private FUIButton mGroupBuyBtn;

    private FUIButton PuzzleButton;

    private FUIButton PlayerCall;

    private FUIButton mFindResource;

    private FUIButton mChiefsCome;

    #region 限时来袭

    private FUIButton mLimitorceSummon;

    #endregion

    #region 射箭

    private FUIButton mArcheryBtn;

    #endregion

    #region 钓鱼

    private FUIButton mFishingBtn;

    #endregion

    private FUIButton mLuckSummonBtn;

    #region 捕龙邪恶金币

    private FUIButton mGoldFlip;

    #endregion

    #region 新年活动

    private FUIButton mNewYearActs;

    #endregion

    #region 圣域模式

    private FUIButton mSaintiaActivityBtn;
    private FUIButton mSaintiaLotteryBtn;
    private FUIButton mSaintiaCopyBtn;

    #endregion


    //捕龙周年
    private FUIButton mAnniversary;
    //捕龙周年之喜怒哀乐
    private FUIButton mAnniversaryMoodsKingBtn;

    //捕龙周年蛋糕
    private FUIButton mAnniversaryGift;

    //捕龙周年蛋糕
    private FUIButton mAnniversaryCake;

    //捕龙周年蛋糕光效
    private GameObject mAnniversaryGiftEffect;
    //捕龙周年蛋糕图标
    private UISprite mAnniversaryGiftIcon;

    #region 抽奖活动
    private FUIButton btnLotteryCards;
    private FUITexture texLotteryCards;
    #endregion

    //下
    private UIGrid mScened;

    private FUIButton mSignIn;
    private FUIButton mEmail;
    private FUIButton mHandBook;

    private FUIButton mBuddySystem;

    private FUIButton mRank;

    private FUIButton mNotice;
    private FUIButton mScenedTween;
    private UISprite mArrows;
    private UISprite mScenedBg;

    private FUIButton mHOF;

    //banner
    private GameObject _bannerRoot;

    private UIScrollView _bannerScrollView;
    private UIGrid _bannerGrid;
    private NoopUIScrollView _noopScrollView;

    private GameObject _bannerItem;

    private FUIButton _bannerViewLeft;
    private FUIButton _bannerViewRight;

    private UIGrid _bannerPointGrid;

    private GameObject _bannerPointItem;

    //Top->上

    private Transform mBottom;

    private FUIButton mLottery;
    
    private FUIButton mFete;

    private FUIButton mArenaSystem;

    private FUIButton mClothTrial;

    private FUIButton mStore;
    private GameObject mStorePointRoot;

    private FUIButton mBag;

    private FUIButton mArmy;

    private FUIButton mRoleInfo;
    private Transform mLotteryEffect;

    

    /// <summary>
    /// 等级
    /// </summary>
    public FUIButton mLevel;

    //Bottom->下
    private Transform ActItem;

    #endregion

    /// <summary>
    /// Set in Awake to whether LoginView is showing at the moment this view wakes.
    /// </summary>
    private bool mIsFirstShow;

    private GameObject mOldDohko;
    private ShowRoleEx mOldDohkoView;

    private MainUIBattlePanelWidget mBattlePanel;

    /// <summary>
    /// The Beijing child; CanShowMainUI needs it to have at least one child before the view may
    /// finish.
    /// </summary>
    private Transform mBgRoot;

    private InspectorPlayUIEffect mUIEffect;

    private MainSceneConfig mMainSceneConfig;

    private MainUIBannerWidget mMainUIBannerWidget;

    /// <summary>
    /// Runs base.Awake first, then resolves children by path. Unity's Transform.Find returns null
    /// for a path that does not exist, so renaming a node in the hierarchy breaks the GetComponent
    /// or gameObject access chained onto that lookup. Lookups relative to another component need
    /// that component first: mFirst before the strip buttons, mWishingWell before its time label,
    /// mSuperCarnival before its label sprite, mLottery before its effect.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mTime = transform.Find("Clients/Label").GetComponent<FUILabel>();
        mElectricity = transform.Find("Clients/Electricity").GetComponent<UISprite>();

        #region 上左,头像,玩家信息

        ActItem = transform.Find("ActItem");
        // ActItem starts hidden whenever the view wakes.
        ActItem.gameObject.SetActive(false);

        #endregion

        #region 上中,商城处于开启状态

        mAwardPreViewContainer = transform.Find("Qpanel/AwardPreView");

        m_VIPGiftBtn = transform.Find("Qpanel/VIPGiftRoot/VIPGift").GetComponent<FUIButton>();

        #endregion

        #region 上右

        mChat = find<FUIButton>("Qpanel/Top/Chat");
        //帮助按钮
        mHelper = find<FUIButton>("Qpanel/Helper");
        SaintStewardBtn = find<FUIButton>("Qpanel/SaintSteward");

        #endregion

        #region 左下

        mRoleRoot = transform.Find("Role").gameObject;
        mOldDohkoUIPos = transform.Find("Role/OldDohkoClick").gameObject;
        mOldDohkoPosition = transform.Find("Role/rolePositionSet/OldDohkoPosition").gameObject;
        mRoleSayItem = transform.Find("Role/RenderPanel/renderTexture/Item").gameObject;
        mRenderCamera = transform.Find("Role/rolePositionSet/renderCamera").GetComponent<Camera>();
        mRolesTexture = find<FUITexture>("Role/RenderPanel/renderTexture");

        #endregion

        //中左上
        mFirst = find<UIGrid>("Qpanel/Top/first/grid");

        // Everything from here to the Snowman lookup, apart from the second grid and bottom bar,
        // hangs under the first grid's transform.
        mOceanColumnsBtn = find<FUIButton>(mFirst.transform, "OceanColumns");
        mMissYarn = find<FUIButton>(mFirst.transform, "MissYarn");

        mFirstCharge = find<FUIButton>(mFirst.transform, "FirstCharge");
        mReCharge = find<FUIButton>(mFirst.transform, "ReCharge");
        mActivity = find<FUIButton>(mFirst.transform, "Activity");
        mQuestion = find<FUIButton>(mFirst.transform, "SingleQuestion");
        mAllSerQuestion = find<FUIButton>(mFirst.transform, "AllSerQuestion");

        mSevenDayLogin = find<FUIButton>(mFirst.transform, "SevenDayLogin");
        mSevenDay = find<FUIButton>(mFirst.transform, "SevenDay");

        mTimeLimitLottery = find<FUIButton>(mFirst.transform, "TimeLimit");
        mTimeLimietLotteryTime = find<FUILabel>(mFirst.transform, "TimeLimit/time");

        mWishingWell = find<FUIButton>(mFirst.transform, "WishingWell");
        // This time label is found under the button itself, while TimeLimit/time and
        // TimeSpeciaLottery/time are found from the grid root; both forms reach a child of the
        // button.
        mW2TimeLab = find<FUILabel>(mWishingWell.transform, "time");
        mSpinParty = find<FUIButton>(mFirst.transform, "SpinParty");

        mVipGiftBag = find<FUIButton>(mFirst.transform, "VipGiftBag");

        mLoginActivity = find<FUIButton>(mFirst.transform, "Login");
        // The sprite component on the same GameObject as the Login button.
        mLoginActivityIcon = mLoginActivity.GetComponent<UISprite>();

        mDiscountSevenday = find<FUIButton>(mFirst.transform, "DiscountSevenDay");

        mTimeSpeciaLottery = find<FUIButton>(mFirst.transform, "TimeSpeciaLottery");
        mTimeSpeciaLotteryTime = find<FUILabel>(mFirst.transform, "TimeSpeciaLottery/time");

        // Only four click callbacks are assigned in Awake: DiscountSevenDay, PandoraBox, ActFbBtn
        // and the PVPNet button.
        mDiscountSevenday.OnClickCallback = ClickDiscountSeven;

        mPandoraBox = find<FUIButton>(mFirst.transform, "PandoraBox");
        KikiPrankBtn = find<FUIButton>(mFirst.transform, "KikiPrankBtn");

        mStolelPractice = find<FUIButton>(mFirst.transform, "StolelPractice");

        mSuperCarnival = find<FUIButton>(mFirst.transform, "SuperCarnival");
        mGuidepost = find<FUIButton>(mFirst.transform, "Guidepost");
        mRegression = find<FUIButton>(mFirst.transform, "Regression");
        // PandoraBox starts hidden, but its callback is still wired so the button works once
        // something activates it.
        mPandoraBox.gameObject.SetActive(false);
        mPandoraBox.OnClickCallback = ClickPandoraBox;

        mSoulBoxLottery = find<FUIButton>(mFirst.transform, "SoulBoxLotteryBtn");

        mFansBtn = find<FUIButton>(mFirst.transform, "Fans");
        mKlotskiBtn = find<FUIButton>(mFirst.transform, "Klotski");

        btnLotteryCards = find<FUIButton>(mFirst.transform, "ActLotteryCards");
        // The ActLotteryCards node is read twice, once as a button and once as a texture on the
        // same object.
        texLotteryCards = find<FUITexture>(mFirst.transform, "ActLotteryCards");

        mYearGift = find<FUIButton>(mFirst.transform, "YearGift/Btn");
        mYearGiftIcon = find<UISprite>(mFirst.transform, "YearGift");
        // Effect is a plain child GameObject, so it is fetched with Transform.Find instead of the
        // typed find helper.
        mYearGiftEffect = mFirst.transform.Find("YearGift/Effect").gameObject;
        mLapaBtn = find<FUIButton>(mFirst.transform, "LapaGame");
        mMagicMirror = find<FUIButton>(mFirst.transform, "MagicMirror");
        mEliminateBtn = find<FUIButton>(mFirst.transform, "Eliminate");
        mGroupBuyBtn = find<FUIButton>(mFirst.transform, "GroupBuy");
        mClimbTower = find<FUIButton>(mFirst.transform, "ClimbTower");
        PlayerCall = find<FUIButton>(mFirst.transform, "PlayerCall");
        mHappyGashapon = find<FUIButton>(mFirst.transform, "HappyGashapon");
        mTopicLottery = find<FUIButton>(mFirst.transform, "TopicLottery");
        mFindResource = find<FUIButton>(mFirst.transform, "FindResource");

        mSuperCarnivalSptr = find<UISprite>(mSuperCarnival.transform, "Label");

        mHappyBuy = find<FUIButton>(mFirst.transform, "HappyBuy");

        mLimitorceSummon = find<FUIButton>(mFirst.transform, "LimitorceSummon");

        mArcheryBtn = find<FUIButton>(mFirst.transform, "ArcheryBtn");

        mFishingBtn = find<FUIButton>(mFirst.transform, "FishingBtn");

        mLuckSummonBtn = find<FUIButton>(mFirst.transform, "LuckSummonBtn");

        mGoldFlip = find<FUIButton>(mFirst.transform, "GoldFlip");

        mNewYearActs = find<FUIButton>(mFirst.transform, "NewYearActs");

        mSaintiaActivityBtn = find<FUIButton>(mFirst.transform, "SaintiaActivity");
        mSaintiaLotteryBtn = find<FUIButton>(mFirst.transform, "SaintiaLottery");
        mSaintiaCopyBtn = find<FUIButton>(mFirst.transform, "SaintiaCopy");

        //活动副本
        mActFbBtn = find<FUIButton>(mFirst.transform, "ActFbBtn");
        // The entry image name from ActDuplicateModel.inst.entryImg is written to both the sprite
        // and the button's normalSprite, so the button's normal state shows the same image;
        // MakePixelPerfect then resizes the widget to that sprite.
        var _uiSprite = mActFbBtn.GetComponent<UISprite>();
        _uiSprite.spriteName = mActFbBtn.normalSprite = ActDuplicateModel.inst.entryImg;
        _uiSprite.MakePixelPerfect();
        mActFbBtn.OnClickCallback = OnClickActFbBtn;
        var _uiLabel = find<FUILabel>(mActFbBtn.transform, "Label");
        // The label's language key is the entry image name with "Lab" appended, e.g. entryImg "X"
        // reads key "XLab". Height is then fixed at 22 and, with BasedOnHeight, the width follows
        // the label's aspect ratio.
        _uiLabel.text = Lang.get(ActDuplicateModel.inst.entryImg + "Lab");
        _uiLabel.MakePixelPerfect();
        _uiLabel.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        _uiLabel.height = 22;


        //中右下
        mScened = find<UIGrid>("Qpanel/Top/secend/grid");
        mScenedBg = find<UISprite>("Qpanel/Top/secend/bg");
        mScenedTween = find<FUIButton>("Qpanel/Top/secend");
        mArrows = find<UISprite>("Qpanel/Top/secend/arrows");

        mSignIn = find<FUIButton>(mScened.transform, "SignIn");
        mEmail = find<FUIButton>(mScened.transform, "Email");
        mHandBook = find<FUIButton>(mScened.transform, "HandBook");
        mBuddySystem = find<FUIButton>(mScened.transform, "BuddySystem");
        mRank = find<FUIButton>(mScened.transform, "Rank");
        mNotice = find<FUIButton>(mScened.transform, "Notice");
        mHOF = find<FUIButton>(mScened.transform, "HOF");

        // These anniversary and wishing-tree buttons belong to the first grid even though they are
        // looked up after the second grid.
        mAnniversaryMoodsKingBtn = find<FUIButton>(mFirst.transform, "AnniversaryMoodsKing");
        mAnniversaryCake = find<FUIButton>(mFirst.transform, "AnniversaryCake");
        mWishingTree = find<FUIButton>(mFirst.transform, "WishingTree");
        // The bottom bar path is Qpanel/Botton and must match the hierarchy exactly; every lookup
        // through mBottom, up to the Lottery effect, depends on it.
        mBottom = transform.Find("Qpanel/Botton");
        mTaskSystem = find<FUIButton>(mBottom, "TaskSystem");
        mLottery = find<FUIButton>(mBottom, "Lottery");
        mFete = find<FUIButton>(mBottom, "Fete");
        mArenaSystem = find<FUIButton>(mBottom, "ArenaSystem");
        mClothTrial = find<FUIButton>(mBottom, "ClothTrial");
        mStore = find<FUIButton>(mBottom, "Store");
        mStorePointRoot = mBottom.Find("Store/point").gameObject;
        mBag = find<FUIButton>(mBottom, "Bag");
        mArmy = find<FUIButton>(mBottom, "Army");
        mRoleInfo = find<FUIButton>(mBottom, "RoleInfo");
        mLevel = find<FUIButton>(mBottom, "Level");
        // Effect child of the Lottery button, so mLottery must already be resolved.
        mLotteryEffect = mLottery.transform.Find("zhaohuananniu");
        mSnowman = find<FUIButton>(mFirst.transform, "Snowman");


        CacheRoleInitPos();

        // The PVP button is kept only as a local; after its callback is set, no field refers to
        // it.
        FUIButton mPVPNetBtn = find<FUIButton>("Qpanel/PVPNet");
        mPVPNetBtn.OnClickCallback = OnClickGalaxyRTPVP;

        mIsFirstShow = isShow<LoginView>();

        m_VIPGiftBtn.gameObject.SetActive(false);

        // On a login that is not the first, onUserRmbChange runs at once. On the first login,
        // MoviesViewClose is dispatched and the same refresh is postponed by 2 through DelayRun.
        // In both cases the handler receives null as its argument.
        if (!UserInfoModel.inst.isFirstLogin)
        {
            onUserRmbChange(null);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.MoviesViewClose);
            DelayRun(2f, () =>
            {
                onUserRmbChange(null);
            });
        }

        // Listeners are registered through AddEventListenerTarget on GlobalEvent.inst.
        // onUserRmbChange serves both UserRmbChange and ActivityDataInited, so newly initialised
        // activity data reruns the same refresh.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.YearGiftRefreshActivity, SetYearGiftActive, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, onUserRmbChange, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivityDataInited, onUserRmbChange, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.YearGiftRefreshEffect, SetYearGiftEffectShow, false, false);

        //周年庆活动结束 主动刷新入口
        AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryMainRefresh, CheckAnniversary, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryMoodsKingMainRefresh, CheckAnniversaryMoodsKing, false, false);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.YearGiftReceiveBuddyGift, SetYearGiftRed, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftRefreshEffect, SetAnniversaryGiftEffectShow, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.AnniversaryGiftReceiveBuddyGift, SetAnniversaryGiftRed, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ArcheryRefreshRed, SetArcheryRed,false,false);

        // Electricity updates come from SDKHandler rather than GlobalEvent.
        SDKHandler.inst.AddEvent(eSDKEvent.GetElectricity, UpdateClientsMassagesShow);

        // mBgRoot is set before InitBackGround runs and is read again by CanShowMainUI.
        mBgRoot = transform.Find("Beijing");
        InitBackGround();

        SetManuallyFinish();

        // The panel's AlphaVisible flag is switched off at wake time.
        UIPanel _panel = gameObject.GetComponent<UIPanel>();
        _panel.AlphaVisible = false;

        // Banner nodes all sit under Qpanel/Banner: the scroll view and its grid, the bannerItem
        // and point objects, the left and right buttons, and the point grid.
        _bannerRoot = transform.Find("Qpanel/Banner").gameObject;
        _bannerScrollView = transform.Find("Qpanel/Banner/banner").GetComponent<UIScrollView>();
        _bannerGrid = transform.Find("Qpanel/Banner/banner/Grid").GetComponent<UIGrid>();
        _bannerItem = transform.Find("Qpanel/Banner/bannerItem").gameObject;
        _bannerViewLeft = transform.Find("Qpanel/Banner/left").GetComponent<FUIButton>();
        _bannerViewRight = transform.Find("Qpanel/Banner/right").GetComponent<FUIButton>();
        _bannerPointGrid = transform.Find("Qpanel/Banner/pointGrid").GetComponent<UIGrid>();
        _bannerPointItem = transform.Find("Qpanel/Banner/point").gameObject;

        // Anniversary gift uses the same Btn, icon and Effect layout as YearGift, all found under
        // the first grid.
        mAnniversaryGift = find<FUIButton>(mFirst.transform, "AnniversaryGift/Btn");
        mAnniversaryGiftIcon = find<UISprite>(mFirst.transform, "AnniversaryGift");
        mAnniversaryGiftEffect = mFirst.transform.Find("AnniversaryGift/Effect").gameObject;

        PuzzleButton = find<FUIButton>(mFirst.transform, "PuzzleButton");
    }

    #region 折扣七日

    /// <summary>
    /// Scans activityHash for the first entry whose type is discount_bag_port. The button is active
    /// only when such an activity exists and the Activity function is open. Several matches make no
    /// difference here, because only whether a match exists is used.
    /// </summary>
    private void SetDiscountSevendayEnable()
    {
        ActivityData data = null;
        foreach (var activityData in ActivityModel.inst.activityHash)
        {
            if (activityData.Value.type == "discount_bag_port")
            {
                data = activityData.Value;
                break;
            }
        }

        mDiscountSevenday.gameObject.SetActive(data != null && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Activity));
    }

    /// <summary>
    /// Returns the discount button's GameObject so other code can reach it.
    /// </summary>
    public GameObject GetDiscountSevenBtn()
    {
        return mDiscountSevenday.gameObject;
    }

    /// <summary>
    /// Repeats the scan from SetDiscountSevendayEnable. The matched activity's id, converted to a
    /// string, is given to the SyncUiEvent. With no matching activity the click does nothing.
    /// </summary>
    private void ClickDiscountSeven(GameObject obj)
    {
        ActivityData data = null;
        foreach (var activityData in ActivityModel.inst.activityHash)
        {
            if (activityData.Value.type == "discount_bag_port")
            {
                data = activityData.Value;
                break;
            }
        }

        if (data != null)
        {
            // One SyncUiEvent is shared by ActivityShow and MainUIClose, and TryFinish is called
            // only after both dispatches.
            SyncUiEvent sync = new SyncUiEvent(data.id.ToString());
            GlobalEvent.dispatch(eEventName.ActivityShow, sync);
            GlobalEvent.dispatch(eEventName.MainUIClose, sync);
            sync.TryFinish();
        }
    }

    #endregion

    /// <summary>
    /// Two paths. If the mode is not yet marked open, GetInfo is requested. On success the model is
    /// flagged open and IsMainReqServer is set before the views switch; on failure the
    /// GuildFight_tips13 tip is shown. Once the mode is open, CheckRTPVPTimeOver decides between
    /// the galaxyRTPVP_fun_over tip and switching views directly.
    /// </summary>
    private void OnClickGalaxyRTPVP(GameObject o)
    {
        if (!GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen)
        {
            GameNetBase.getNet<GalaxyRTPVPNet>().GetInfo(() =>
            {
                GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen = true;
                GalaxyRTPVPModel.Inst.IsMainReqServer = true;
                // MainUIClose, RollingTipsClose and GalaxyRTPVPShow share one SyncUiEvent, which
                // is finished only after all three dispatches.
                SyncUiEvent SynceUI = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, SynceUI);
                GlobalEvent.dispatch(eEventName.RollingTipsClose, SynceUI);
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPShow, SynceUI);
                SynceUI.TryFinish();
            }, () =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
            });
        }
        else
        {
            if (GalaxyRTPVPModel.Inst.CheckRTPVPTimeOver())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_fun_over"));
            }
            else
            {
                SyncUiEvent SynceUI = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, SynceUI);
                GlobalEvent.dispatch(eEventName.RollingTipsClose, SynceUI);
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPShow, SynceUI);
                SynceUI.TryFinish();
            }
        }
    }

    #region 许愿树

    /// <summary>
    /// Only WishTreeViewShow is dispatched directly. MainUIClose is queued as a completion call on
    /// the event's Combiner and reuses the same event.
    /// </summary>
    private void OnClickWishingTree(GameObject arg0)
    {
        SyncUiEvent _syncUiEvent = new SyncUiEvent();
        _syncUiEvent.Combiner.AddCompletionCall(()=>
        {
            GlobalEvent.dispatch(eEventName.MainUIClose, _syncUiEvent);
        });

        GlobalEvent.dispatch(eEventName.WishTreeViewShow, _syncUiEvent);

        _syncUiEvent.TryFinish();
    }

    #endregion

    #region 限时来袭

    /// <summary>
    /// Requests the global award log first. The returned list is ignored; the callback only opens
    /// the view after the reply and closes the main UI from a completion call, as
    /// OnClickWishingTree does.
    /// </summary>
    private void OnClickLimitorceSummon(GameObject arg0)
    {
        var _net = GameNetBase.getNet<LimitorceSummonNet>();
        _net.GetLog((List<LimitorceSummonModel.GlobalAward> arg) =>
        {
            SyncUiEvent _syncUiEvent = new SyncUiEvent();
            _syncUiEvent.Combiner.AddCompletionCall(() => { GlobalEvent.dispatch(eEventName.MainUIClose, _syncUiEvent); });

            GlobalEvent.dispatch(eEventName.LimitorceSummonViewShow, _syncUiEvent);

            _syncUiEvent.TryFinish();
        });
    }

    #endregion

    /// <summary>
    /// Mirrors KlotskiModel.inst.IsInOpen onto the button's active state.
    /// </summary>
    void SetKlotskiEnable()
    {
        if (KlotskiModel.inst.IsInOpen)
        {
            mKlotskiBtn.gameObject.SetActive(true);
        }
        else
            mKlotskiBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Like SetKlotskiEnable, but while the mode is open it also schedules ActivityShow(null). The
    /// delay is CloseTime minus the current Unix time, e.g. CloseTime 1000 with now 940 passes 60
    /// to DelayRun.
    /// </summary>
    void SetKlotskiShow()
    {
        if (KlotskiModel.inst.IsInOpen)
        {
            mKlotskiBtn.gameObject.SetActive(true);
            DelayRun(KlotskiModel.inst.CloseTime - STime.getNowUnixTime(), () => { ActivityShow(null); });
        }
        else
            mKlotskiBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Dispatches KlotskiViewShow; MainUIClose runs from the Combiner's completion call with the
    /// same event.
    /// </summary>
    private void OnClickKlotski(GameObject go)
    {
        SyncUiEvent sync = new SyncUiEvent();
        sync.Combiner.AddCompletionCall(()=>
        {
            GlobalEvent.dispatch(eEventName.MainUIClose, sync);
        });

        GlobalEvent.dispatch(eEventName.KlotskiViewShow, sync);
        sync.TryFinish();
    }

    /// <summary>
    /// A PandoraBoxID of 0 means no id is cached yet. In that case the first active_pandora
    /// activity is found and its id is stored in PandoraBoxModel; later clicks index activityHash
    /// by the cached id. With no match the click does nothing. Otherwise PandoraBoxNet.GetInfo
    /// runs, and the show and close events are dispatched inside its callback.
    /// </summary>
    private void ClickPandoraBox(GameObject obj)
    {
        ActivityData data = null;
        if (PandoraBoxModel.inst.PandoraBoxID == 0)
        {
            foreach (var activityData in ActivityModel.inst.activityHash)
            {
                if (activityData.Value.type == "active_pandora")
                {
                    data = activityData.Value;
                    PandoraBoxModel.inst.PandoraBoxID = data.id;
                    break;
                }
            }
        }
        else
            data = ActivityModel.inst.activityHash[PandoraBoxModel.inst.PandoraBoxID];

        if (data != null)
        {
            GameNetBase.getNet<PandoraBoxNet>().GetInfo(data.id, () =>
            {
                SyncUiEvent _syncUiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.PandoraBoxShow, _syncUiEvent);
                GlobalEvent.dispatch(eEventName.MainUIClose, _syncUiEvent);
                _syncUiEvent.TryFinish();
            });
        }
    }
    
    #region 荣耀战场

    /// <summary>
    /// Reads the HonourWar open data. When an entry exists and its Flag is false, a tip with the
    /// required user level is shown. A null entry or a set Flag both dispatch HonourWarShow;
    /// MainUIClose then gets its own new SyncUiEvent inside the completion call.
    /// </summary>
    private void OnClickHonourWar(GameObject o)
    {
        var data =
            FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);

        if (data != null && !data.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", data.FunOpenConfig.userLv.ToString()));
        }
        else
        {
            SyncUiEvent _syncUiEvent = new SyncUiEvent();

            _syncUiEvent.Combiner.AddCompletionCall(() =>
            {
                SyncUiEvent sync = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.MainUIClose, sync);
                sync.TryFinish();
            });

            GlobalEvent.dispatch(eEventName.HonourWarShow, _syncUiEvent);
        }
    }

    #endregion

    #region 灵匣抽奖

    /// <summary>
    /// With more than one entry in soulBoxActDict, the selection view SoulBoxLotteryMainShow opens.
    /// With one or zero entries, getActivityDataFirst is stored in SoulBoxLotteryModel.inst.actData
    /// and the single lottery view opens directly.
    /// </summary>
    private void ClickSoulBoxLottery(GameObject obj)
    {
        if (SoulBoxLotteryMainModel.inst.soulBoxActDict.Count > 1)
        {
            SyncUiEvent sync = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.SoulBoxLotteryMainShow,sync);
            GlobalEvent.dispatch(eEventName.MainUIClose, sync);
            sync.TryFinish();
        }
        else
        {
            SoulBoxLotteryModel.inst.actData = SoulBoxLotteryMainModel.inst.getActivityDataFirst;
            SyncUiEvent sync = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.SoulBoxLotteryShow, sync);
            GlobalEvent.dispatch(eEventName.MainUIClose, sync);
            sync.TryFinish();
        }
    }
    

    /// <summary>
    /// The button is active only when IsInTime and IsVisible are both true.
    /// </summary>
    private void ShowSoulBoxLottery(params object[] args)
    {
        if (SoulBoxLotteryMainModel.inst.IsInTime() && SoulBoxLotteryMainModel.inst.IsVisible())
            mSoulBoxLottery.gameObject.SetActive(true);
        else
            mSoulBoxLottery.gameObject.SetActive(false);
    }


    /// <summary>
    /// True only when m_currentRoleNum has reached m_totalRoleNum and the background root has at
    /// least one child; e.g. 3 of 3 roles under an empty Beijing node still gives false.
    /// </summary>
    private bool CanShowMainUI()
    {
        if(m_currentRoleNum >= m_totalRoleNum && mBgRoot.childCount>0)
        {
            return true;
        }
        return false;
    }

    #endregion

    #region 活动副本

    /// <summary>
    /// MainUIClose is dispatched with its own new SyncUiEvent from the completion call of the
    /// ActDuplicateShow event, the same pattern as OnClickHonourWar.
    /// </summary>
    private void OnClickActFbBtn(GameObject obj)
    {
        SyncUiEvent _sync = new SyncUiEvent();
        _sync.Combiner.AddCompletionCall(() =>
        {
            SyncUiEvent _mainUIClose = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.MainUIClose, _mainUIClose);
            _mainUIClose.TryFinish();
        });
        GlobalEvent.dispatch(eEventName.ActDuplicateShow, _sync);
    }

    #endregion

    /// <summary>
    /// Takes the loaded InspectorPlayUIEffect from args[0]. Finish runs only when that effect has a
    /// non-empty EffectName and CanShowMainUI holds, so role loading and the background both gate
    /// finishing.
    /// </summary>
    void onInspectorLoadComplete(params object[] args)
    {
        InspectorPlayUIEffect ipue = args[0] as InspectorPlayUIEffect;
        if (!string.IsNullOrEmpty(ipue.EffectName))
        {
            if (CanShowMainUI())
            {
                Finish();
            }
        }
    }

}
