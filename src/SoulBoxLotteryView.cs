/*
 * Drives an activity lottery screen. It lays out the prize grids and a rules list, shows the price
 * of a single draw and of a ten-draw, checks that price before each draw, sends the draw request,
 * plays a summon effect and then reveals the rewards one at a time. SetConsumView, through
 * TenCostShow and OneCostShow, sets a cost type for each mode; CostEnough reads it to allow the
 * draw, refuse it, or start a ticket purchase that later re-enters the same click handler.
 * isTenCost is shared state: ClickOpenBtn and ClickTen set it first, and the cost display, the
 * request, the local deductions and the Again button all branch on it. After a draw, PlayAnim or
 * SkipLotteryAnim starts the CreateProp/CreateItem chain, which walks
 * SoulBoxLotteryModel.inst.rewards. A one-second timer in Update watches the end time and closes
 * the screen once it passes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Every widget field below is bound once in Awake by a fixed transform path, so renaming a node in
/// the prefab breaks the lookup there.
/// </summary>
public class SoulBoxLotteryView: BaseView
{
    /// <summary>
    /// Activity record read once in Awake. Its tipIcon, startTime and operationTime feed the role
    /// textures and the end time, and SetTimes does nothing while it is null.
    /// </summary>
    private ActivityData ad;
    /// <summary>
    /// Current draw state: free times, per-mode costs, prize lists and today's draw count. InitView
    /// and OnRefreshData replace it from SoulBoxLotteryModel, and SoulResult changes
    /// todayTotalCount and freeTimes locally after a successful draw.
    /// </summary>
    public SoulBoxLotteryData soulBoxLotteryData;
    private Transform mTransform;
    private GameObject centerView;
    /// <summary>
    /// Read by OnDiamondAdd and OnGlodAdd, which return at once while these labels are null.
    /// </summary>
    private FUILabel rmbLabel;
    private FUILabel glodLabel;
    private GameObject m_userTittleRoot;
    private GameObject m_userTittle;
    /// <summary>
    /// Parent of the summon effect loaded in Start. InitEffect hides it after loading, PlayAnim
    /// shows it, and the back, refresh and draw paths hide it again.
    /// </summary>
    private GameObject mJinkaEffectRoot;
    private FUIButton closeBtn;
    private FUIButton openBtn;
    private FUIButton tenBtn;
    /// <summary>
    /// UI camera found by name in Awake. PlayAnim turns it off while the effect plays, and the
    /// delayed callback or SkipLotteryAnim turns it back on.
    /// </summary>
    private Camera mMainCam;

    private UIGrid hotGrid;
    private UIGrid normalGrid;
    private GameObject commonItem;

    private FUILabel freeTimes;
    private GameObject consumItemObj;
    private FUILabel consumItemCount;
    private FUITexture consumItemIcon;
    private GameObject consumRMBObj;
    private FUILabel consumRMBCount;
    private GameObject consumGoldObj;
    private FUILabel consumGoldCount;
    /// <summary>
    /// Used in three places that must agree: the effect asset path suffix, the name given to the
    /// loaded effect object, and the Animator state that SkipLotteryAnim jumps to.
    /// </summary>
    private string effectName="Zhaohuan_HuanXiaka";

    private bool mIsSkipShow = false;

    /// <summary>
    /// Active only from PlayAnim until the animation ends or is skipped. SetTimes checks it so that
    /// the view is not closed mid-animation.
    /// </summary>
    private GameObject skipPanel;
    
    private FUIButton skipBtn;

    private FUILabel tips;
    private FUITexture backGroundTex;
    private FUITexture bigTex;
    private FUITexture leftTex;
    private FUITexture midTex;
    private FUITexture rightTex;
    private FUITexture bgTex;
    public const float SCREEN_H = 720;
    /// <summary>
    /// Close to 16/9. ThisInspectorStretch changes the effect camera only on screens wider than
    /// this ratio.
    /// </summary>
    public const float DEFAULT_SCREEN_RATE = 1.77778f;
    private FUILabel mTime;
    private GameObject mRightBg;
//抽奖结果奖励

    private GameObject lotteryRewardView;
    private GameObject mCommonHeroShow;
    private GameObject mRewardContainer;
    private GameObject mRewardItemPrefabs;
	private GameObject mCenterView;
	private FUIButton backBtn;
	private FUIButton againBtn;
	private FUILabel againLabel;

    /// <summary>
    /// Cost tips on the result screen. Both modes share them, so each writer checks isTenCost so
    /// that only the current mode's values land here.
    /// </summary>
    private GameObject lotteryRewardView_consumTips;
    private FUILabel lotteryRewardView_freeTimes;
    private GameObject lotteryRewardView_consumItemObj;
    private FUILabel lotteryRewardView_consumItemCount;
    private FUITexture lotteryRewardView_consumItemIcon;
    private GameObject lotteryRewardView_consumRMBObj;
    private FUILabel lotteryRewardView_consumRMBCount;
    private GameObject lotteryRewardView_consumGoldObj;
    private FUILabel lotteryRewardView_consumGoldCount;
    /// <summary>
    /// Cursors into SoulBoxLotteryModel.inst.rewards for the reveal chain. PlayAnim or
    /// SkipLotteryAnim sets both to 0, and CreateItem raises each by one per revealed reward, so
    /// they stay equal; awardIndex also picks the slot in GetItemPos.
    /// </summary>
    private int awardIndex = 0;
    private int showIndex = 0;

    /// <summary>
    /// RoleConfig keys taken from the four ';'-separated parts of ad.tipIcon, in the order big,
    /// left, mid, right.
    /// </summary>
    private string bigPath;
    private string leftPath;
    private string midPath;
    private string rightPath;

    //规则挂接
    private FUIButton rule_close;
    private UITable rule_tabel;
    private GameObject rule_item;
    private GameObject ruleObj;
    private FUIButton helpBtn;
    private FUIButton logBtn;

    /// <summary>
    /// Set by SetTimes once the end time has passed. It stops the per-second refresh, makes
    /// CostEnough refuse draws and makes ClickBackBtn close the screen.
    /// </summary>
    private bool isOver;
    /// <summary>
    /// Computed as ad.startTime + ad.operationTime. SetTimes treats any moment after it as the end
    /// of the activity.
    /// </summary>
    private DateTime openTime;
    private GameObject tenconsumGold;
    private GameObject tenconsumItem;
    private GameObject tenconsumRMB;
    private FUILabel tenconsumGoldCount;
    private FUILabel tenconsumItemCount;
    private FUILabel tenconsumRMBCount;
    private UITable costTable;
    private UITable costresult;
    private FUITexture tenconsumItemIcon;
    /// <summary>
    /// Cost decisions written by OneCostShow, TenCostShow and their helpers. CostEnough and
    /// SoulResult read the one that matches isTenCost, so SetConsumView must run before any draw
    /// for these to be current.
    /// </summary>
    private SoulBoxLotteryCostType oneCostType;
    private SoulBoxLotteryCostType tenCostType;

    /// <summary>
    /// Binds every widget and wires the button callbacks before Start runs, then reads the activity
    /// data that Start and InitView rely on.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mMainCam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        mTransform = transform;
        centerView = mTransform.Find("Content/CenterView").gameObject;
        m_userTittleRoot = mTransform.Find("Content/headView/userTittle").gameObject;
        m_userTittle = ViewInfo.DicGet("UserTittle").gameObject;

        mJinkaEffectRoot = mTransform.Find("Content/HeroShow/Zhaohuan_HuanXiaka").gameObject;

		closeBtn = mTransform.Find("Content/CenterView/closeBtn").GetComponent<FUIButton>();
        closeBtn.OnClickCallback = ClickCloseBtn;
		openBtn = mTransform.Find("Content/CenterView/openBtn").GetComponent<FUIButton>();
        openBtn.OnClickCallback = ClickOpenBtn;
		tenBtn = mTransform.Find("Content/CenterView/tenBtn").GetComponent<FUIButton>();
        tenBtn.OnClickCallback = ClickTen;

        // Template shared by both prize grids and passed to each reward item view in CreateItem.
        commonItem = ViewInfo.TransfDic["itemPre"].gameObject;

        hotGrid = mTransform.Find("Content/CenterView/hotAwards/panel/grid").GetComponent<UIGrid>();
        normalGrid = mTransform.Find("Content/CenterView/otherAwards/panel/grid").GetComponent<UIGrid>();

        freeTimes = mTransform.Find("Content/CenterView/consumTips/freeTips").GetComponent<FUILabel>();
        consumItemCount = mTransform.Find("Content/CenterView/consumTips/consumItem/value").GetComponent<FUILabel>();

        consumItemIcon = mTransform.Find("Content/CenterView/consumTips/consumItem/icon").GetComponent<FUITexture>();
        consumItemObj = mTransform.Find("Content/CenterView/consumTips/consumItem").gameObject;
        consumRMBObj = mTransform.Find("Content/CenterView/consumTips/consumRMB").gameObject;
        consumRMBCount = mTransform.Find("Content/CenterView/consumTips/consumRMB/value").GetComponent<FUILabel>();

        consumGoldObj = mTransform.Find("Content/CenterView/consumTips/consumGold").gameObject;
        consumGoldCount = mTransform.Find("Content/CenterView/consumTips/consumGold/value").GetComponent<FUILabel>();

        tenconsumGold = mTransform.Find("Content/CenterView/consumTips/Table/tenconsumGold").gameObject;
        tenconsumItem = mTransform.Find("Content/CenterView/consumTips/Table/tenconsumItem").gameObject;
        tenconsumRMB = mTransform.Find("Content/CenterView/consumTips/Table/tenconsumRMB").gameObject;
        tenconsumGoldCount = tenconsumGold.transform.Find("value").GetComponent<FUILabel>();
        tenconsumItemCount = tenconsumItem.transform.Find("value").GetComponent<FUILabel>();
        tenconsumRMBCount = tenconsumRMB.transform.Find("value").GetComponent<FUILabel>();
        tenconsumItemIcon = tenconsumItem.transform.Find("icon").GetComponent<FUITexture>();


        costTable = mTransform.Find("Content/CenterView/consumTips/Table").GetComponent<UITable>();
        // Table holding the result screen's cost tips; CostEnough repositions it after it fills
        // both the item and RMB tips for a purchase.
        costresult = mTransform.Find("Content/LotteryRewardContent/consumTips").GetComponent<UITable>();


        lotteryRewardView = mTransform.Find("Content/LotteryRewardContent").gameObject;
		mCenterView = mTransform.Find("Content/CenterView").gameObject;
        mCommonHeroShow = ViewInfo.DicGet("CommonHeroShowAnim").gameObject;
        mRewardContainer = mTransform.Find("Content/LotteryRewardContent/RewardItemContainer").gameObject;
        mRewardItemPrefabs = mTransform.Find("Content/LotteryRewardContent/RewardItem").gameObject;
		backBtn = mTransform.Find("Content/LotteryRewardContent/BackBtn").GetComponent<FUIButton>();
        backBtn.OnClickCallback = ClickBackBtn;
		againBtn = mTransform.Find("Content/LotteryRewardContent/AgainBtn").GetComponent<FUIButton>();
        againBtn.OnClickCallback = ClickAgain;
        againLabel = againBtn.transform.Find("Label").GetComponent<FUILabel>();

        lotteryRewardView_consumTips = mTransform.Find("Content/LotteryRewardContent/consumTips").gameObject;
        lotteryRewardView_freeTimes = mTransform.Find("Content/LotteryRewardContent/consumTips/freeTips").GetComponent<FUILabel>();
        lotteryRewardView_consumItemCount = mTransform.Find("Content/LotteryRewardContent/consumTips/consumItem/value").GetComponent<FUILabel>();
        
        lotteryRewardView_consumItemIcon = mTransform.Find("Content/LotteryRewardContent/consumTips/consumItem/icon").GetComponent<FUITexture>();
        lotteryRewardView_consumItemObj = mTransform.Find("Content/LotteryRewardContent/consumTips/consumItem").gameObject;
        lotteryRewardView_consumRMBObj = mTransform.Find("Content/LotteryRewardContent/consumTips/consumRMB").gameObject;
        lotteryRewardView_consumRMBCount = mTransform.Find("Content/LotteryRewardContent/consumTips/consumRMB/value").GetComponent<FUILabel>();

        lotteryRewardView_consumGoldObj = mTransform.Find("Content/LotteryRewardContent/consumTips/consumGold").gameObject;
        lotteryRewardView_consumGoldCount = mTransform.Find("Content/LotteryRewardContent/consumTips/consumGold/value").GetComponent<FUILabel>();

        skipPanel = mTransform.Find("Content/SkipPanel").gameObject;
        // The skip panel's mask is itself the button, so a tap anywhere on the panel skips the
        // animation.
        skipBtn = mTransform.Find("Content/SkipPanel/mask").GetComponent<FUIButton>();
        skipBtn.OnClickCallback = SkipLotteryAnim;

        tips = mTransform.Find("Content/CenterView/tips").GetComponent<FUILabel>();
        backGroundTex = mTransform.Find("Content/Background").GetComponent<FUITexture>();
        bigTex = mTransform.Find("Content/CenterView/roleBgs/big").GetComponent<FUITexture>();
        leftTex = mTransform.Find("Content/CenterView/roleBgs/left").GetComponent<FUITexture>();
        midTex = mTransform.Find("Content/CenterView/roleBgs/mid").GetComponent<FUITexture>();
        rightTex = mTransform.Find("Content/CenterView/roleBgs/right").GetComponent<FUITexture>();
        bgTex = mTransform.Find("Content/CenterView/roleBgs/bg").GetComponent<FUITexture>();
        mTime = find<FUILabel>(mTransform, "Content/CenterView/time");
        mRightBg = mTransform.Find("Content/right").gameObject;

        helpBtn = mTransform.Find("Content/CenterView/helpBtn").GetComponent<FUIButton>();
        helpBtn.OnClickCallback = ClickHelp;
        rule_close = mTransform.Find("Content/rulesPanel/Content/close").GetComponent<FUIButton>();
        rule_close.OnClickCallback = CloseHelp;
        rule_tabel = mTransform.Find("Content/rulesPanel/Content/scroll/table").GetComponent<UITable>();
        rule_item = mTransform.Find("Content/rulesPanel/Content/ruleItem").gameObject;
        ruleObj = mTransform.Find("Content/rulesPanel").gameObject;

        logBtn = find<FUIButton>(transform, "Content/CenterView/LogBtn");
        logBtn.gameObject.SetActive(false);

        // SoulTimesNotEnough events send the screen back to its main state through
        // OnTimesNotEnough.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.SoulTimesNotEnough, OnTimesNotEnough);

        // ad is dereferenced right away, so the model must already hold activity data when this
        // view wakes. tipIcon needs at least four ';'-separated parts; with fewer, reading s[3]
        // throws.
        ad = SoulBoxLotteryModel.inst.GetSoulBoxLotteryActData();
        string[] s = ad.tipIcon.Split(';');
        bigPath = s[0];
        leftPath = s[1];
        midPath = s[2];
        rightPath = s[3];

        // The end moment is startTime plus operationTime converted by STime; after it, SetTimes
        // marks the activity as over.
        openTime = STime.ConvertLongDateTime(ad.startTime + ad.operationTime);
        SetManuallyFinish();

        // The panel starts invisible. Start makes it visible again, after the async combiner
        // completes when there is one.
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel)
            panel.AlphaVisible = false;
        // At the daily refresh event the activity data is fetched again.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, OnRefreshData);
    }

    /// <summary>
    /// Repeats whichever mode ran last, because isTenCost still holds the value set by the previous
    /// click.
    /// </summary>
    void ClickAgain(GameObject arg0)
    {
        if (isTenCost)
            ClickTen(arg0);
        else
            ClickOpenBtn(arg0);
    }

    //时间到重拉数据
    private void OnRefreshData(params object[] args)
    {
        // Fetches the activity data again. If the activity still exists, costs are refreshed from
        // the new model data; if not, the player gets a tip and the view closes.
        // ActivityMainRefresh is dispatched in both cases.
        GameNetBase.getNet<ActivityNet>().InitActivityData(() =>
        {
            if (SoulBoxLotteryModel.inst.GetSoulBoxLotteryActData() != null)
            {
                soulBoxLotteryData = SoulBoxLotteryModel.inst.soulBoxData;
                SetConsumView();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"), UnityEngine.Vector3.zero);//PandoraBox_actIsOver  活动已结束
                ClickCloseBtn(null);

            }
            GlobalEvent.dispatch(eEventName.ActivityMainRefresh);
        });
    }

    /// <summary>
    /// Refreshes the end-time label at once instead of waiting for Update's first full second, and
    /// clears any ticket purchase left over from an earlier showing.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();

        SetTimes();
        isBuyTicket = false;
    }

    /// <summary>
    /// Seconds accumulated since the last label refresh.
    /// </summary>
    float timer;

    protected override void Update()
    {
        //刷新倒计时显示
        base.Update();
        timer += Time.deltaTime;
        // Refreshes at most once a second and stops after the end is reached; at 60 fps the label
        // updates about every 60 frames.
        if (timer >= 1 && !isOver)
        {
            timer = 0;
            SetTimes();
        }
    }

    private void SetTimes()
    {
        DateTime nowDt = STime.getNowDateTime();
        if (ad != null)
        {
            // Once past the end, the view closes itself unless the skip panel is up. In that case
            // the animation finishes first, and ClickBackBtn closes the view later because isOver
            // is set.
            if (nowDt > openTime)
            {
                isOver = true;
                this.mTime.setText(Lang.get("KikiPrank_actOver"));

                if (!skipPanel.activeSelf)
                {
                    SyncUiEvent sEvent = new SyncUiEvent();
                    CloseAndDispatchFullView(sEvent);
                    sEvent.TryFinish();
                }

            }
            else
            {
                isOver = false;
                TimeSpan tp = openTime - nowDt;
                // Shows the fixed end time formatted to the minute, not a countdown.
                mTime.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(openTime, "yyyy-MM-dd HH:mm"));
            }
        }
    }

    //关闭规则
    private void CloseHelp(GameObject obj)
    {
        ruleObj.SetActive(false);
    }

    //点击规则
    private void ClickHelp(GameObject obj)
    {
        ruleObj.SetActive(true);
    }

    //填充规则
    private void InitRules()
    {
        // Rule rows are looked up by the keys "1" to Count, so the config keys must run from 1
        // with no gaps. Three entries need keys 1, 2 and 3; a missing key throws when the
        // dictionary is indexed.
        Dictionary<string, ConfigData> rulesConfigs = Config.getConfig<SoulBoxLotteryRulesConfig>();
        int max = rulesConfigs.Count + 1;
        for (int i = 1; i < max; i++)
        {
            // Each row is a copy of the inactive template, made active and named after its index.
            GameObject go = NGUITools.AddChild(rule_tabel.gameObject, rule_item);
            go.name = i.ToString();
            go.SetActive(true);
            SoulBoxLotteryRulesConfig conf = rulesConfigs[i.ToString()] as SoulBoxLotteryRulesConfig;
            go.transform.Find("rule").GetComponent<FUILabel>().text = conf.desc;
        }
        // The table is repositioned once, after all rows have been added.
        rule_tabel.repositionNow = true;
    }


    /// <summary>
    /// Loads six textures, each calling Finish from its load callback. It then builds the summon
    /// effect, the user title bar and two currency listeners, and finally fills the costs, prizes
    /// and rules.
    /// </summary>
    protected override void Start()
    {
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = this.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        base.Start();

        backGroundTex.load("BgTexture/tex_1", () =>
        {
            Finish();
        }, true);

        // The role images come from RoleConfig entries named by the tipIcon parts. The big image
        // keeps its pixel-perfect size, while left, mid and right are halved after
        // MakePixelPerfect: a 400×600 texture becomes 200×300, and an odd 301 truncates to 150.
        RoleConfig bigSprite = Config.get<RoleConfig>(bigPath);
        bigTex.load(bigSprite.iconShow, () =>
        {
            bigTex.MakePixelPerfect();
            Finish();
        }, true);

        RoleConfig leftSprite = Config.get<RoleConfig>(leftPath);
        leftTex.load(leftSprite.iconShow, () =>
        {
            leftTex.MakePixelPerfect();
            leftTex.width = (int)(leftTex.width * 0.5f);
            leftTex.height = (int)(leftTex.height * 0.5f);
            Finish();
        }, true);

        RoleConfig midSptite = Config.get<RoleConfig>(midPath);
        midTex.load(midSptite.iconShow, () =>
        {
            midTex.MakePixelPerfect();
            midTex.width = (int)(midTex.width * 0.5f);
            midTex.height = (int)(midTex.height * 0.5f);
            Finish();
        }, true);

        RoleConfig rightSprite = Config.get<RoleConfig>(rightPath);
        rightTex.load(rightSprite.iconShow, () =>
        {
            rightTex.MakePixelPerfect();
            rightTex.width = (int)(rightTex.width * 0.5f);
            rightTex.height = (int)(rightTex.height * 0.5f);
            Finish();
        }, true);

        bgTex.load("MicrocosmIcon/1014", () =>
        {
            Finish();
        }, true);
        // The log button was hidden in Awake, so this callback only runs if the button is made
        // active again.
        logBtn.OnClickCallback = OnClickShowLogWidget;
        //按钮特效
        InitEffect("zhaohuan_chouka/" + effectName, effectName, false, Vector3.zero, mJinkaEffectRoot);
        //临时tip板
        GameObject temp = NGUITools.AddChild(m_userTittleRoot, m_userTittle);
        CommonUserTittle comm = temp.AddComponent<CommonUserTittle>();
        comm.OnSetItemPosition(new Vector3(-319.7f, 16.7f, 0), new Vector3(-74.14f, 16.7f, 0), new Vector3(169.2f, 16.7f, 0));
        // These two listeners are registered with GlobalEvent.add, so OnDestroy removes them by
        // hand.
        GlobalEvent.add(eEventName.AddDiamond, OnDiamondAdd);
        GlobalEvent.add(eEventName.AddGlod, OnGlodAdd);

        // InitView needs ad and the widgets bound in Awake. InitRules runs here once, since each
        // call adds another full set of rows.
        InitView();
        InitRules();
    }
        /// <summary>
        /// Removes only the two currency listeners added in Start.
        /// </summary>
        protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.AddDiamond, OnDiamondAdd);
        GlobalEvent.remove(eEventName.AddGlod, OnGlodAdd);
    }

    private void InitView()
    {

        // The key combines the user id with the activity start time, so the flag is separate for
        // each user and each run of the activity. It is written once, as "done".
        string activity_show = PlayerPrefs.GetString("soulBoxLottery_" + UserInfoModel.inst.Uid + "_" + ad.startTime);
        if (activity_show.IsNullOrEmpty())
            PlayerPrefs.SetString("soulBoxLottery_" + UserInfoModel.inst.Uid + "_" + ad.startTime, "done");//记录活动点开过.不再显示活动红点

        soulBoxLotteryData = SoulBoxLotteryModel.inst.soulBoxData;

        // The tip text is filled with hotTimes and normalTimes from the draw data.
        tips.text = Lang.get("soulBoxLottery_tips", soulBoxLotteryData.hotTimes, soulBoxLotteryData.normalTimes);

        // Costs must be computed before any draw click, because CostEnough reads the cost types
        // set here.
        SetConsumView();

        InitAwards();
    }

    /// <summary>
    /// Mode of the current or last draw. ClickOpenBtn or ClickTen sets it first, and every cost
    /// method, SoulResult and ClickAgain read it.
    /// </summary>
    bool isTenCost = false;
    /// <summary>
    /// True from a completed ticket purchase until the draw it triggers succeeds. While it is true,
    /// SetConsumView and the item branches leave the result screen's cost tips as the purchase set
    /// them. OnShow and the draw's success callback clear it.
    /// </summary>
    bool isBuyTicket = false;

    /// <summary>
    /// Hides the main screen's single-draw free, item and RMB tips and all ten-draw tips, then
    /// rebuilds them. TenCostShow runs before OneCostShow, and both may write the shared
    /// result-screen tips, each guarded by isTenCost.
    /// </summary>
    public void SetConsumView()
    {
        freeTimes.gameObject.SetActive(false);
        consumItemObj.SetActive(false);
        consumRMBObj.SetActive(false);

        tenconsumItem.SetActive(false);
        tenconsumGold.SetActive(false);
        tenconsumRMB.SetActive(false);


        if (!isBuyTicket)
        {
            lotteryRewardView_freeTimes.gameObject.SetActive(false);
            lotteryRewardView_consumItemObj.SetActive(false);
            lotteryRewardView_consumRMBObj.SetActive(false);

        }

       

        TenCostShow();
        OneCostShow();
    }

    /// <summary>
    /// Chooses the single-draw cost by priority: free draws first, then the consum item (bought
    /// with gold or RMB if short), then a plain gold price, then a plain RMB price. The resulting
    /// oneCostType decides what CostEnough allows.
    /// </summary>
    private void OneCostShow()
    {
        // A remaining free draw wins even when items or currency are configured. SoulResult
        // decrements freeTimes after a successful free draw.
        if (soulBoxLotteryData.freeTimes > 0)
        {
            freeTimes.text = Lang.get("soulBoxLottery_freeTips", soulBoxLotteryData.freeTimes);
            freeTimes.gameObject.SetActive(true);
            oneCostType = SoulBoxLotteryCostType.Free;
            //头像预制的 免费 与CenterView下的共用
            if (!isTenCost)
            {
                lotteryRewardView_freeTimes.gameObject.SetActive(true);
                lotteryRewardView_freeTimes.text = Lang.get("soulBoxLottery_freeTips", soulBoxLotteryData.freeTimes);
            }
        }
        else if (soulBoxLotteryData.consum != null)
        {
            ItemData item = BagModel.inst.GetItemBySid(soulBoxLotteryData.consum.sid);
            if (item != null)
            {
                // With the item in the bag and no purchase in progress, the result screen shows
                // the smaller of owned and needed: owning 5 with 1 needed shows 1, and owning 0
                // shows 0.
                if (item.count >= 0 && !isBuyTicket)
                {
                    //头像预制的道具
                    if (!isTenCost)
                    {
                        ItemConfig config = Config.get<ItemConfig>(soulBoxLotteryData.consum.sid);
                        lotteryRewardView_consumItemObj.SetActive(true);
                        lotteryRewardView_consumItemIcon.load(config.icon);
                        int numHave = item.count;
                        int numTalk = soulBoxLotteryData.consum.count;
                        lotteryRewardView_consumItemCount.text = ((numHave >= numTalk) ? numTalk : numHave).ToString();
                    }
                }
                else
                //头像预制的道具
                {
                    lotteryRewardView_consumItemObj.SetActive(false);
                }

                // Enough items: the main screen shows owned/needed in white, such as 5/1.
                if (item.count >= soulBoxLotteryData.consum.count)
                {
                    consumItemObj.SetActive(true);
                    consumItemIcon.load(item.baseData.icon);
                    consumItemCount.text = item.count + "/" + soulBoxLotteryData.consum.count;
                    consumItemCount.color = Color.white;
                    oneCostType = SoulBoxLotteryCostType.ItemEnough;
                }
                else
                {
                    //金来买票
                    if (soulBoxLotteryData.consumGold > 0)
                    {
                        // Short of items but with a gold price: the ticket is priced for purchase
                        // with gold.
                        OneCostGoldShow();
                    }
                    //钻石来买票
                    else if (soulBoxLotteryData.consumRMB > 0)
                    {
                        // Short of items with an RMB price: CostEnough's BuyItemByRMBE case later
                        // leads to ShowHintWidget.
                        OneCostRMBShow();
                    }
                    else
                    {
                        // No purchase price is configured, so the shortfall is shown in red and
                        // the draw is blocked.
                        consumItemObj.SetActive(true);
                        consumItemIcon.load(item.baseData.icon);
                        consumItemCount.text = item.count + "/" + soulBoxLotteryData.consum.count;
                        consumItemCount.color = Color.red;
                        oneCostType = SoulBoxLotteryCostType.ItemNotEnough;
                    }


                }
            }
            else
            {
                // The item is not in the bag at all. The same purchase rules apply; with no price,
                // the count shows 0/needed in red, using the icon from ItemConfig.
                if (soulBoxLotteryData.consumGold > 0)
                {
                    OneCostGoldShow();
                }
                else if (soulBoxLotteryData.consumRMB > 0)
                {
                    OneCostRMBShow();
                }
                else
                {
                    ItemConfig config = Config.get<ItemConfig>(soulBoxLotteryData.consum.sid);

                    consumItemObj.SetActive(true);
                    consumItemIcon.load(config.icon);
                    consumItemCount.text = 0 + "/" + soulBoxLotteryData.consum.count;
                    consumItemCount.color = Color.red;
                    oneCostType = SoulBoxLotteryCostType.ItemNotEnough;
                }

               
            }
        }
        else//没有道具
        {
            //金消耗
            if (soulBoxLotteryData.consumGold > 0)
            {
                // No item is configured: a plain gold price, white when affordable and red when
                // not, mirrored on the result screen.
                consumGoldObj.SetActive(true);
                consumGoldCount.text = soulBoxLotteryData.consumGold.ToString();
                lotteryRewardView_consumGoldObj.SetActive(true);
                lotteryRewardView_consumRMBObj.SetActive(false);
                lotteryRewardView_consumGoldCount.text = soulBoxLotteryData.consumGold.ToString();
                if (UserInfoModel.inst.Gold >= soulBoxLotteryData.consumGold)
                {
                    consumGoldCount.color = Color.white;
                    lotteryRewardView_consumGoldCount.color = Color.white;
                    oneCostType = SoulBoxLotteryCostType.OnlyGoldE;
                }
                else
                {
                    consumGoldCount.color = Color.red;
                    lotteryRewardView_consumGoldCount.color = Color.red;
                    oneCostType = SoulBoxLotteryCostType.OnlyGoldNotE;
                }
            }
            //钻石消耗
            else if (soulBoxLotteryData.consumRMB > 0)
            {
                consumRMBObj.SetActive(true);
                consumRMBCount.text = soulBoxLotteryData.consumRMB.ToString();
                lotteryRewardView_consumRMBObj.SetActive(true);
                lotteryRewardView_consumGoldObj.SetActive(false);
                // The result-screen label shows the ten-draw RMB price when the last mode was a
                // ten-draw.
                if (isTenCost)
                    lotteryRewardView_consumRMBCount.text = soulBoxLotteryData.tenconsumRMB.ToString();
                else
                    lotteryRewardView_consumRMBCount.text = soulBoxLotteryData.consumRMB.ToString();
                // Only consumRMB is compared here. An OnlyRMBE draw later goes through a second
                // RMB confirmation in SoulResult.
                if (UserInfoModel.inst.RMB >= soulBoxLotteryData.consumRMB)
                {
                    consumRMBCount.color = Color.white;
                    lotteryRewardView_consumRMBCount.color = Color.white;
                    oneCostType = SoulBoxLotteryCostType.OnlyRMBE;
                }
                else
                {
                    consumRMBCount.color = Color.red;
                    lotteryRewardView_consumRMBCount.color = Color.red;
                    oneCostType = SoulBoxLotteryCostType.OnlyRMBNotE;
                }
            }
        }


    }

    /// <summary>
    /// Makes the same decision for the ten-draw: the tenconsum item first, then buying the
    /// shortfall with gold or RMB, then a plain gold or RMB price. It writes tenCostType and
    /// repositions the ten-draw cost table at the end.
    /// </summary>
    private void TenCostShow()
    {
        
            if (soulBoxLotteryData.tenconsum != null)
            {
                ItemData item = BagModel.inst.GetItemBySid(soulBoxLotteryData.tenconsum.sid);
                if (item != null)
                {
                    if (item.count >= 0 && !isBuyTicket)
                    {
                        if (isTenCost)
                        {
                            ItemConfig config = Config.get<ItemConfig>(soulBoxLotteryData.tenconsum.sid);
                            lotteryRewardView_consumItemObj.SetActive(true);

                            lotteryRewardView_consumItemIcon.load(config.icon);
                            int numHave = item.count;
                            int numTalk = soulBoxLotteryData.tenconsum.count;
                            lotteryRewardView_consumItemCount.text = ((numHave >= numTalk) ? numTalk : numHave).ToString();

                        }
                    }
                    else
                    //头像预制的道具
                    {
                        lotteryRewardView_consumItemObj.SetActive(false);

                    }

                    // The ten-draw item tip is shown whenever the item is in the bag, before the
                    // enough/short choice below.
                    tenconsumItem.SetActive(true);

                    tenconsumItemIcon.load(item.baseData.icon);


                    // Enough items: owned/needed in white, such as 12/10.
                    if (item.count >= soulBoxLotteryData.tenconsum.count)
                    {
                        tenconsumItemCount.text = item.count + "/" + soulBoxLotteryData.tenconsum.count;
                        tenconsumItemCount.color = Color.white;
                        tenCostType = SoulBoxLotteryCostType.ItemEnough;

                    }
                    else
                    {
                        //金来买票
                        if (soulBoxLotteryData.tenconsumGold > 0)
                        {
                            tenconsumItemCount.text = item.count + "/" + item.count;
                            tenconsumItemCount.color = Color.white;
                            // The shortfall is priced as 10 minus the owned count: owning 3 prices
                            // 7 tickets at tenconsumGold each.
                            TenGoldShow(10 - item.count);
                        }
                        //钻石来买票
                        else if (soulBoxLotteryData.tenconsumRMB > 0)
                        {
                            tenconsumItemCount.text = item.count + "/" + item.count;
                            tenconsumItemCount.color = Color.white;
                            // Same shortfall with RMB: owning 4 with tenconsumRMB at 50 shows 300.
                            TenCostRMBShow(10 - item.count);
                        }
                        else
                        {
                            tenconsumItem.SetActive(true);
                            tenconsumItemIcon.load(item.baseData.icon);
                            tenconsumItemCount.text = item.count + "/" + soulBoxLotteryData.tenconsum.count;
                            tenconsumItemCount.color = Color.red;
                            tenCostType = SoulBoxLotteryCostType.ItemNotEnough;
                        }

                    }

                }
                else
                {
                    // Item not in the bag: all 10 tickets are priced for purchase.
                    if (soulBoxLotteryData.tenconsumGold > 0)
                    {
                        TenGoldShow(10);
                    }
                    else if (soulBoxLotteryData.tenconsumRMB > 0)
                    {
                        TenCostRMBShow(10);
                    }
                    else
                    {
                        ItemConfig config = Config.get<ItemConfig>(soulBoxLotteryData.tenconsum.sid);

                        tenconsumItem.SetActive(true);
                        tenconsumItemIcon.load(config.icon);
                        tenconsumItemCount.text = 0 + "/" + soulBoxLotteryData.tenconsum.count;
                        tenconsumItemCount.color = Color.red;
                        tenCostType = SoulBoxLotteryCostType.ItemNotEnough;
                    }


                   
                }
            }
            else
            {
            // No ten-draw item: the result-screen free tip is hidden before the gold or RMB price
            // is shown.
            lotteryRewardView_freeTimes.gameObject.SetActive(false);

                if (soulBoxLotteryData.tenconsumGold > 0)
                {
                    tenconsumGold.SetActive(true);
                    // tenconsumGold is multiplied by 10 here, while tenconsumRMB below is shown as
                    // it is. A tenconsumGold of 200 shows 2000.
                    tenconsumGoldCount.text = (soulBoxLotteryData.tenconsumGold * 10).ToString();


                    lotteryRewardView_consumGoldObj.SetActive(true);
                    lotteryRewardView_consumRMBObj.SetActive(false);
                    lotteryRewardView_consumGoldCount.text = (soulBoxLotteryData.tenconsumGold * 10).ToString();
                    if (UserInfoModel.inst.Gold >= soulBoxLotteryData.tenconsumGold * 10)
                    {
                        tenconsumGoldCount.color = Color.white;
                        lotteryRewardView_consumGoldCount.color = Color.white;
                        tenCostType = SoulBoxLotteryCostType.OnlyGoldE;
                }
                    else
                    {
                        tenconsumGoldCount.color = Color.red;
                        lotteryRewardView_consumGoldCount.color = Color.red;
                        tenCostType = SoulBoxLotteryCostType.OnlyGoldNotE;
                }
                }
                //钻石消耗
                else if (soulBoxLotteryData.tenconsumRMB > 0)
                {
                    tenconsumRMB.SetActive(true);

                    tenconsumRMBCount.text = soulBoxLotteryData.tenconsumRMB.ToString();

                    lotteryRewardView_consumRMBObj.SetActive(true);
                    lotteryRewardView_consumGoldObj.SetActive(false);
                    lotteryRewardView_consumRMBCount.text = soulBoxLotteryData.tenconsumRMB.ToString();

                    if (UserInfoModel.inst.RMB >= soulBoxLotteryData.tenconsumRMB)
                    {
                        lotteryRewardView_consumRMBCount.color = Color.white;
                        tenconsumRMBCount.color = Color.white;
                        tenCostType = SoulBoxLotteryCostType.OnlyRMBE;
                    }
                    else
                    {
                        lotteryRewardView_consumRMBCount.color = Color.red;
                        tenconsumRMBCount.color = Color.red;
                        tenCostType = SoulBoxLotteryCostType.OnlyRMBNotE;
                    }
                }

            }
 
        costTable.repositionNow = true;

    }

    /// <summary>
    /// Prices num tickets with gold for the ten-draw and sets tenCostType to BuyItemByGoldE or
    /// BuyItemByGoldNotE. The result-screen tip changes only when the ten-draw is the current mode.
    /// </summary>
    private void TenGoldShow(int num)
    {
        tenconsumGold.SetActive(true);
        tenconsumGoldCount.text = (soulBoxLotteryData.tenconsumGold * num).ToString();

        if (isTenCost)
        {
            lotteryRewardView_consumGoldObj.gameObject.SetActive(true);
            lotteryRewardView_consumRMBObj.gameObject.SetActive(false);
            lotteryRewardView_consumGoldCount.text = (soulBoxLotteryData.tenconsumGold * num).ToString();
        }

        if (UserInfoModel.inst.Gold >= soulBoxLotteryData.tenconsumGold * num)
        {
            if (isTenCost)
            {
                lotteryRewardView_consumGoldCount.color = Color.white;
            }
            tenconsumGoldCount.color = Color.white;
            tenCostType = SoulBoxLotteryCostType.BuyItemByGoldE;
        }
        else
        {
            tenconsumGoldCount.color = Color.red;
            if (isTenCost)
            {
                lotteryRewardView_consumGoldCount.color = Color.red;
            }
            tenCostType = SoulBoxLotteryCostType.BuyItemByGoldNotE;
        }

    }

    /// <summary>
    /// Prices num tickets with RMB: num 7 at a tenconsumRMB of 30 gives 210, shown in white when
    /// RMB is at least 210. Sets tenCostType to BuyItemByRMBE or BuyItemByRMBNotE.
    /// </summary>
    private void TenCostRMBShow(int num)
    {
        tenconsumRMB.SetActive(true);
        tenconsumRMBCount.text = (soulBoxLotteryData.tenconsumRMB * num).ToString();

        if (isTenCost)
        {
            lotteryRewardView_consumGoldObj.gameObject.SetActive(false);
            lotteryRewardView_consumRMBObj.gameObject.SetActive(true);
            lotteryRewardView_consumRMBCount.text = (soulBoxLotteryData.tenconsumRMB * num).ToString();
        }

        if (UserInfoModel.inst.RMB >= soulBoxLotteryData.tenconsumRMB * num)
        {
            tenconsumRMBCount.color = Color.white;
            lotteryRewardView_consumRMBCount.color = Color.white;
            tenCostType = SoulBoxLotteryCostType.BuyItemByRMBE;
        }
        else
        {
            tenconsumRMBCount.color = Color.red;
            lotteryRewardView_consumRMBCount.color = Color.red;
            tenCostType = SoulBoxLotteryCostType.BuyItemByRMBNotE;
        }

    }

    /// <summary>
    /// Prices one ticket at consumGold and sets oneCostType to BuyItemByGoldE or BuyItemByGoldNotE.
    /// The result-screen gold tip is written only outside ten-draw mode.
    /// </summary>
    private void OneCostGoldShow()
    {

        consumGoldObj.SetActive(true);
        consumGoldCount.text = soulBoxLotteryData.consumGold.ToString();

        if (!isTenCost)
        {
            //本预制的消费
            lotteryRewardView_consumGoldObj.gameObject.SetActive(true);
            lotteryRewardView_consumRMBObj.gameObject.SetActive(false);
            lotteryRewardView_consumGoldCount.text = soulBoxLotteryData.consumGold.ToString();
        }

        if (UserInfoModel.inst.Gold >= soulBoxLotteryData.consumGold)
        {
            consumGoldCount.color = Color.white;
            if (!isTenCost)
            {
                lotteryRewardView_consumGoldCount.color = Color.white;
            }
            oneCostType = SoulBoxLotteryCostType.BuyItemByGoldE;
        }
        else
        {
            consumGoldCount.color = Color.red;
            if (!isTenCost)
            {
                lotteryRewardView_consumGoldCount.color = Color.red;
            }
            oneCostType = SoulBoxLotteryCostType.BuyItemByGoldNotE;
        }
    }

    /// <summary>
    /// Prices one ticket at consumRMB and sets oneCostType to BuyItemByRMBE or BuyItemByRMBNotE.
    /// The result-screen tip is written only outside ten-draw mode.
    /// </summary>
    private void OneCostRMBShow()
    {
        consumRMBObj.SetActive(true);
        consumRMBCount.text = soulBoxLotteryData.consumRMB.ToString();
        if (!isTenCost)
        {
            //本预制的消费
            lotteryRewardView_consumGoldObj.gameObject.SetActive(false);
            lotteryRewardView_consumRMBObj.gameObject.SetActive(true);
            lotteryRewardView_consumRMBCount.text = soulBoxLotteryData.consumRMB.ToString();
        }
        if (UserInfoModel.inst.RMB >= soulBoxLotteryData.consumRMB)
        {
            consumRMBCount.color = Color.white;
            if (!isTenCost)
            {
                lotteryRewardView_consumRMBCount.color = Color.white;
            }
            oneCostType = SoulBoxLotteryCostType.BuyItemByRMBE;
        }
        else
        {
            consumRMBCount.color = Color.red;
            if (!isTenCost)
            {
                lotteryRewardView_consumRMBCount.color = Color.red;
            }
            oneCostType = SoulBoxLotteryCostType.BuyItemByRMBNotE;
        }
    }

    /// <summary>
    /// Fills the hot and normal prize grids once from the draw data, with one copy of commonItem
    /// per award, then repositions each grid.
    /// </summary>
    private void InitAwards()
    {
        for (int i = 0; i < soulBoxLotteryData.hotAwards.Count; i++)
        {
            AwardData award = soulBoxLotteryData.hotAwards[i];
            GameObject temp = NGUITools.AddChild(hotGrid.gameObject, commonItem);
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            InitstanceObj(temp, award);
        }
        hotGrid.repositionNow = true;

        for (int i = 0; i < soulBoxLotteryData.normalAwards.Count; i++)
        {
            AwardData award = soulBoxLotteryData.normalAwards[i];
            GameObject temp = NGUITools.AddChild(normalGrid.gameObject, commonItem);
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            InitstanceObj(temp, award);
        }
        normalGrid.repositionNow = true;

    }

    //点击关闭按钮
    public void ClickCloseBtn(GameObject obj)
    {
        // Closes through a SyncUiEvent: the close starts, then TryFinish is called on the same
        // event. SetTimes and ClickBackBtn close the same way.
        SyncUiEvent sEvent = new SyncUiEvent();
        CloseAndDispatchFullView(sEvent);
        sEvent.TryFinish();
    }

    /// <summary>
    /// Offers a jump to GoldPointingShow when Gold is below ten times tenconsumGold; otherwise it
    /// shows nothing.
    /// </summary>
    private void SuggestGoldPointing()
    {
        if (UserInfoModel.inst.Gold < soulBoxLotteryData.tenconsumGold * 10)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("cancelOrSure"),
                title = Lang.get("soulBoxLottery_GoldNotEnough") + "\n" + Lang.get("soulBoxLottery_goGold"),
                callback = (int type, object[] arg) =>
                {
                    // Only button type 1 acts; any other answer just closes the box.
                    if (type == 1)
                        ReChargeController.DispatchRecharge(eEventName.GoldPointingShow);
                }
            });
        }

    }

    /// <summary>
    /// Checks run in order: activity over, then the VIP daily limit, then the cost type of the
    /// current mode. Only the free, item-enough, affordable gold-only and affordable RMB-only cases
    /// return true, and those also fill the result screen's cost tip before the draw.
    /// </summary>
    private bool CostEnough()
    {
        int drawCount = isTenCost ? 10 : 1;
        if (isOver)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow ,Lang.get ("ArmyBoss_activityEnd"), Vector3.zero);//活动结束，不能进行操作
            return false;
        }
        //VIP抽奖次数已用完
        var vip = Config.get<SoulBoxLotteryVipLimitConfig>(UserInfoModel.inst.vip.ToString());
        // When the player's VIP level has no limit entry, no daily limit applies.
        if(vip!=null){
            // With a limit of 50 and 45 draws today, a single draw gives 46 and passes, while a
            // ten-draw gives 55 and is refused.
            if (soulBoxLotteryData.todayTotalCount + drawCount > vip.count)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow ,Lang.get ("soulBoxLottery_VIP_times_not_enough"), Vector3.zero);//VIP抽奖次数已用完
                return false;
            }
        }


        switch (isTenCost ? tenCostType : oneCostType)
        {
            case SoulBoxLotteryCostType.Free:
                lotteryRewardView_freeTimes.text = Lang.get("soulBoxLottery_freeTips", soulBoxLotteryData.freeTimes);
                lotteryRewardView_freeTimes.gameObject.SetActive(true);
                return true;
            case SoulBoxLotteryCostType.ItemEnough:
                if (!isBuyTicket)
                {
                    ItemConfig config = Config.get<ItemConfig>(isTenCost ? soulBoxLotteryData.tenconsum.sid : soulBoxLotteryData.consum.sid);
                    lotteryRewardView_consumItemIcon.load(config.icon);
                    lotteryRewardView_consumItemObj.SetActive(true);
                    lotteryRewardView_consumItemCount.text = isTenCost ? soulBoxLotteryData.tenconsum.count.ToString() : soulBoxLotteryData.consum.count.ToString();
                }
                return true;
            case SoulBoxLotteryCostType.ItemNotEnough:
                GlobalEvent.dispatch(eEventName.SmallTipsShow ,Lang.get ("soulBoxLottery_itemNotEnough"), Vector3.zero);
                return false;
            case SoulBoxLotteryCostType.BuyItemByGoldE:
                return false;
            case SoulBoxLotteryCostType.BuyItemByGoldNotE:
                SuggestGoldPointing();
                return false;
            // An affordable ticket purchase shows the purchase prompt and returns false. The draw
            // happens later, when BuyTicket re-enters ClickTen or ClickOpenBtn.
            case SoulBoxLotteryCostType.BuyItemByRMBE:
                if (isTenCost)
                {
                    ItemData item = BagModel.inst.GetItemBySid(soulBoxLotteryData.tenconsum.sid);
                    if (item != null)
                    {
                        // Buys only the shortfall: with 10 needed and 4 owned it buys 6. The tip
                        // then shows 6 × tenconsumRMB in RMB beside the 4 owned items.
                        int buyTicketCount = soulBoxLotteryData.tenconsum.count - item.count;


                        ShowHintWidget(buyTicketCount);

                        //购买的部分
                        lotteryRewardView_consumRMBObj.SetActive(true);
                        lotteryRewardView_consumRMBCount.text=(buyTicketCount * soulBoxLotteryData.tenconsumRMB).ToString();

                        //自已有的部分
                        ItemConfig config = Config.get<ItemConfig>(soulBoxLotteryData.tenconsum.sid);
                        lotteryRewardView_consumItemObj.SetActive(true);
                        lotteryRewardView_consumItemIcon.load(config.icon);
                        lotteryRewardView_consumItemCount.text = item.count.ToString();

                        costresult.repositionNow = true;

                    }
                    else
                    {
                        // No item in the bag, so the whole tenconsum.count is bought.
                        lotteryRewardView_consumRMBObj.SetActive(true);
                        lotteryRewardView_consumRMBCount.text=(soulBoxLotteryData.tenconsum.count * soulBoxLotteryData.tenconsumRMB).ToString();

                        ShowHintWidget(soulBoxLotteryData.tenconsum.count);


                    }
                }
                else
                {
                    lotteryRewardView_consumRMBObj.SetActive(true);
                    lotteryRewardView_consumRMBCount.text=soulBoxLotteryData.consumRMB.ToString();

                    // Single draw: buys consum.count tickets at consumRMB each through
                    // ShowHintWidget.
                    ShowHintWidget(soulBoxLotteryData.consum.count);
                }
                return false;
            case SoulBoxLotteryCostType.BuyItemByRMBNotE:
                ShowRMBNotEnough();
                return false;
            case SoulBoxLotteryCostType.OnlyGoldE: 
                    lotteryRewardView_consumGoldObj.SetActive(true);
                    // The ten-draw gold tip shows ten times tenconsumGold, matching TenCostShow.
                    lotteryRewardView_consumGoldCount.text=isTenCost?(soulBoxLotteryData.tenconsumGold*10).ToString():soulBoxLotteryData.consumGold.ToString();
                return true;
            case SoulBoxLotteryCostType.OnlyGoldNotE:
                SuggestGoldPointing();
                return false;
            case SoulBoxLotteryCostType.OnlyRMBE: 
                lotteryRewardView_consumRMBObj.SetActive(true);
                lotteryRewardView_consumRMBCount.text=isTenCost?soulBoxLotteryData.tenconsumRMB.ToString():soulBoxLotteryData.consumRMB.ToString();
                return true;
            case SoulBoxLotteryCostType.OnlyRMBNotE:
                ShowRMBNotEnough();
                return false;
        }
        return false;
    }

    /// <summary>
    /// Sends the draw request. On success it applies the cost locally, recomputes the costs and
    /// starts the reveal animation. drawCount is 10 or 1 and is added to todayTotalCount.
    /// </summary>
    void SoulResult()
    {
        int drawCount = isTenCost ? 10 : 1;

        CallBack doNext = () =>
        {
            // Before the request, the result screen is reset so that a repeat draw starts with an
            // empty container and hidden buttons.
            backGroundTex.gameObject.SetActive(true);

            mJinkaEffectRoot.SetActive(false);
            Utils.clearChild(mRewardContainer.transform);
            SetLotteryRewardBtnState(false);

            // Mode 2 requests a ten-draw, mode 1 a single draw.
            GameNetBase.getNet<SoulBoxLotteryNet>().SoulBoxLottery(soulBoxLotteryData.actSID, isTenCost ? 2 : 1, () =>
                {
                    soulBoxLotteryData.todayTotalCount += drawCount;

                    if (isTenCost)
                    {
                        // Only these three ten-draw cost types deduct anything here. A ten-draw
                        // OnlyGoldE deducts tenconsumGold × 10, the same amount shown on screen.
                        if (tenCostType == SoulBoxLotteryCostType.ItemEnough)
                        {
                            BagModel.inst.RemoveItem(soulBoxLotteryData.tenconsum.sid, soulBoxLotteryData.tenconsum.count);
                        }
                        else if (tenCostType == SoulBoxLotteryCostType.OnlyRMBE)
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, soulBoxLotteryData.tenconsumRMB);
                        
						}
                        else if (tenCostType == SoulBoxLotteryCostType.OnlyGoldE)
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, soulBoxLotteryData.tenconsumGold * 10);

                        }
                    
					}
                    else
                    {
                        // Free draws decrement freeTimes, item draws remove consum items and
                        // gold-only draws spend consumGold; any other one-draw type spends
                        // consumRMB.
                        if (oneCostType == SoulBoxLotteryCostType.Free)
                        {
                            soulBoxLotteryData.freeTimes--;
                        }
                        else if (oneCostType == SoulBoxLotteryCostType.ItemEnough)
                        {
                            BagModel.inst.RemoveItem(soulBoxLotteryData.consum.sid, soulBoxLotteryData.consum.count);
                        }
                        else if (oneCostType == SoulBoxLotteryCostType.OnlyGoldE)
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, soulBoxLotteryData.consumGold);
                        }
                        else
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, soulBoxLotteryData.consumRMB);

                        }

                        // The right-hand background is hidden only after a single draw;
                        // ClickBackBtn shows it again.
                        mRightBg.SetActive(false);
                    }


                    // Costs are recomputed while isBuyTicket is still true, so the purchase tips
                    // stay; the flag is cleared right after.
                    SetConsumView();
                    isBuyTicket = false;

                    PlayAnim();
                });

        };

        // The extra diamond confirmation follows the cost type of the current mode. The ten-draw
        // branch picks which price to show.
        if ((isTenCost ? tenCostType : oneCostType) == SoulBoxLotteryCostType.OnlyRMBE)
            if (isTenCost)
                GameUtils.RmbConsumeDoubleTips(soulBoxLotteryData.tenconsumRMB, doNext);
            else
                GameUtils.RmbConsumeDoubleTips(soulBoxLotteryData.consumRMB, doNext);
        else
            doNext();

    }

   /// <summary>
   /// isTenCost must be set before CostEnough, because it picks both the cost type and the draw
   /// count.
   /// </summary>
   void ClickOpenBtn(GameObject obj)
   {
       isTenCost = false;
       if (!CostEnough())
           return;

        SoulResult();

        // The Again label is set while the request is still pending, so it reflects the mode
        // chosen here.
        againLabel.text = Lang.get("soulBoxLottery_openAgain");
   }

    void ClickTen(GameObject obj)
    {
        isTenCost = true;
        if (!CostEnough())
            return;

        SoulResult();

        // Same as the single draw, but in ten-draw mode and with the ten-draw Again label.
        againLabel.text = Lang.get("soulBoxLottery_openAgainTen");
    }

    /// <summary>
    /// Returns to the main screen and clears the reward container, as ClickBackBtn does, but does
    /// not show mRightBg or check isOver.
    /// </summary>
    void OnTimesNotEnough(params object[] args)
    {
        backGroundTex.gameObject.SetActive(true);
        mJinkaEffectRoot.SetActive(false);
        SetLotteryRewardBtnState(false);
        mCenterView.SetActive(true);
        lotteryRewardView.SetActive(false);
        Utils.clearChild(mRewardContainer.transform);
    }

    /// <summary>
    /// Leaves the result screen, clears the shown rewards and hides their buttons. If the activity
    /// ended meanwhile, it also closes the view.
    /// </summary>
    void ClickBackBtn(GameObject obj)
	{
        backGroundTex.gameObject.SetActive(true);
        mJinkaEffectRoot.SetActive(false);
        SetLotteryRewardBtnState(false);
        mCenterView.SetActive(true);
        lotteryRewardView.SetActive(false);
        mRightBg.SetActive(true);
        Utils.clearChild(mRewardContainer.transform);

        if (isOver)//返回的时候活动已经结束需要直接关闭界面
        {
            SyncUiEvent sEvent = new SyncUiEvent();
            CloseAndDispatchFullView(sEvent);
            sEvent.TryFinish();
        }
    }

    /// <summary>
    /// Shows the skip panel and the effect and turns off the UI camera. The sound plays at 0.3 s;
    /// at 4.875 s the camera comes back, the result screen replaces the main screen and the reveal
    /// chain starts at index 0.
    /// </summary>
    void PlayAnim()
	{
        backGroundTex.gameObject.SetActive(false);
        skipPanel.SetActive(true);

        mJinkaEffectRoot.SetActive(true);
        mMainCam.enabled = false;
        DelayRun(0.3f, () =>
        {
            Audio.PlaySound("EffectUI/common_summon_light");
        });
        float aniLenth = 4.875f;

        DelayRun(aniLenth, () =>
               {
                   skipPanel.SetActive(false);
                   mMainCam.enabled = true;

                   mCenterView.SetActive(false);
                   lotteryRewardView.SetActive(true);


                   awardIndex = 0;
                   showIndex = 0;
                   CreateProp();


               });

    }

    //跳过动画
    void SkipLotteryAnim(GameObject obj)
    {
        // Stops this component's coroutines, then does by hand what PlayAnim's delayed callback
        // does.
        StopAllCoroutines();
        Animator anim = mJinkaEffectRoot.transform.Find(effectName).GetComponentInChildren<Animator>();
		// Jumps the effect's animator to the end of its state (normalized time 1) when one is
		// found.
		if (anim != null) anim.Play(effectName, 0, 1f);
        skipPanel.SetActive(false);
        mMainCam.enabled = true;
        mCenterView.SetActive(false);
        lotteryRewardView.SetActive(true);

        awardIndex = 0;
        showIndex = 0;
        CreateProp();


    }


    void OnDiamondAdd(params object[] args)
    {
        if (rmbLabel == null)
            return;
        // Below 10,000,000 the label tweens over 1 second to its current number plus the amount in
        // args[0]; at or above that, the value is shown in unit form.
        if (UserInfoModel.inst.RMB < 10000000)
        {
            TweenLabelNumber.Begin(rmbLabel.gameObject, 1f, Utils.StrToLong(args[0].ToString()) + Utils.StrToLong(rmbLabel.text));
        }
        else
        {
            rmbLabel.text = Utils.UnitChange(UserInfoModel.inst.RMB);
        }
    }

    void OnGlodAdd(params object[] args)
    {
        if (glodLabel == null)
            return;

        if (UserInfoModel.inst.Gold < 10000000)
        {
            // Same rule as the RMB label, applied to Gold.
            TweenLabelNumber.Begin(glodLabel.gameObject, 1f, Utils.StrToLong(args[0].ToString()) + Utils.StrToLong(glodLabel.text));
        }
        else
        {
            glodLabel.text = Utils.UnitChange(UserInfoModel.inst.Gold);
        }
    }

    /// <summary>
    /// Loads a UI effect under parent and sets its camera depth to 0, its name, position, scale and
    /// rotation. With active false the parent is hidden, which keeps the summon effect off until
    /// PlayAnim. The callback runs last.
    /// </summary>
    private void InitEffect(string path, string name, bool active, Vector3 vec, GameObject parent, CallBack callback = null)
    {
        Loader.getUIEffect(path, parent.transform, effect =>
        {
            effect.transform.GetComponentInChildren <Camera>().depth = 0;
            effect.name = name;
            effect.gameObject.SetActive(true);
            effect.transform.localPosition = vec;
            if (!active)
            {
                parent.SetActive(false);
            }
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(0, 0, 0);

            // The effect is expected to hold a "Main Camera/Camera" node two levels down; that
            // camera gets the wide-screen field-of-view change.
            Transform child = effect.transform.GetChild(0);
            Transform grandChild = null;
            Camera camera = null;
            if (child != null)
                grandChild = child.GetChild(0);

            if (grandChild != null)
                camera = grandChild.Find("Main Camera/Camera").GetComponent<Camera>();

            if (camera != null)
                ThisInspectorStretch(camera);

            if (callback != null)
                callback();

        });


    }


    private void ThisInspectorStretch(Camera camera)
    {
        // 2340×1080 gives about 2.17, above the constant, so the field of view becomes 52.
        // 1280×720 gives the constant itself and keeps its field of view.
        float value = Screen.width / (float)Screen.height;
        if (value > DEFAULT_SCREEN_RATE)
        {
            camera.fieldOfView = 52f;
        }
    }

    void addGoldCliclHandler(GameObject obj)
    {
        // Opens GoldPointingShow directly through GlobalEvent.
        GlobalEvent.dispatch(eEventName.GoldPointingShow);
    }

    void addRmbClickHandler(GameObject obj)
    {
        // Recharge opens only when the feature is unlocked; otherwise a tip is shown.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    /// <summary>
    /// Makes a prize icon clickable and scrollable at the given size, without a count, and renames
    /// the object "common" once loading finishes.
    /// </summary>
    private void InitstanceObj(GameObject temp, AwardData award, float size = 1f)
    {
        CommonItem common = temp.AddComponent<CommonItem>();
        ItemUtils.LoadAwardItem(
            common,
            award,
            new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Size = size,
            C_Scroll = true,
            C_ShowNum = false
        },
        (go, info) =>
        {
            temp.name = "common";

        }
        );
    }

    /// <summary>
    /// Back, Again and the result-screen cost tips are shown or hidden together: hidden during a
    /// draw and shown when the reveal chain ends.
    /// </summary>
    private void SetLotteryRewardBtnState(bool isVisible)
    {
        backBtn.gameObject.SetActive(isVisible);
        againBtn.gameObject.SetActive(isVisible);
        lotteryRewardView_consumTips.SetActive(isVisible);
    }


    /// <summary>
    /// One step of the reveal chain. When awardIndex reaches the reward count it shows the result
    /// buttons; otherwise a hero reward may play a hero show first, and every step ends in
    /// CreateItem, which calls back here.
    /// </summary>
    private void CreateProp()
    {
        if (awardIndex >= SoulBoxLotteryModel.inst.rewards.Count)
        {
            SetLotteryRewardBtnState(true);
            return;
        }

        int awardIndex_leven = this.awardIndex;
        LotteryRewardData reward = SoulBoxLotteryModel.inst.rewards[awardIndex_leven];

        // A reward counts as a hero when it is a role or carries a ChangeHeroSID. Role rewards
        // always play the show; ChangeHeroSID rewards skip it when LotteryModel's skip flag is
        // set.
        if (reward.goodsResType == Def.GoodsResType.role || !string.IsNullOrEmpty(reward.ChangeHeroSID))
        {
            string heroID;
            bool isByRandom = true;
            if (reward.goodsResType == Def.GoodsResType.role)
            {
                heroID = reward.GoodResID;
                isByRandom = false;
            }
            else
                heroID = reward.ChangeHeroSID;

            // 是否跳过动画了
            if (LotteryModel.Inst.IsSkipLottery == true && isByRandom == true)
            {
                CreateItem();
                return;
            }
            Log.l("英雄id", heroID, isByRandom);
            // The hero show is added to the result view and calls CreateItem when it finishes, so
            // the next reward waits for it.
            GameObject heroShow = NGUITools.AddChild(lotteryRewardView, mCommonHeroShow);
            heroShow.SetActive(true);
            CommonHeroShowAnim cha = heroShow.AddComponent<CommonHeroShowAnim>();
            cha.SetHeroInfo(heroID, isByRandom, () =>
            {
                CreateItem();
            });
        }
        else
        {
            CreateItem();
        }


    }


    /// <summary>
    /// Gives the current reward to the user, places its item with GetItemPos and sets a reveal
    /// delay, then advances both cursors and returns to CreateProp.
    /// </summary>
    private void CreateItem()
    {
        int maxCount = SoulBoxLotteryModel.inst.rewards.Count;
        // Does nothing once showIndex passes the last reward.
        if (showIndex > maxCount - 1)
            return;

        GameObject tempObj;
        LotteryRewardItemView itemView;
        int showIndex_leven = this.showIndex;
        int awardIndex_leven = this.awardIndex;

        float delayTime = 0;
        // Draws with more than one reward use a 4.175 s item delay; a single reward uses 2.5 s.
        if (SoulBoxLotteryModel.inst.rewards.Count > 1)
            delayTime = 4.175f;
        else
            delayTime = 2.5f;

        LotteryRewardData reward = SoulBoxLotteryModel.inst.rewards[showIndex_leven];
        // The reward is added to the user here, as it is shown, not in the draw's network
        // callback.
        reward.AddRewardToUser();

        tempObj = NGUITools.AddChild(mRewardContainer, mRewardItemPrefabs);
        tempObj.transform.localPosition = GetItemPos(awardIndex_leven, maxCount);
        tempObj.SetActive(true);

        itemView = GameUtils.AddScript<LotteryRewardItemView>(tempObj);
        itemView.SetData(reward, commonItem, false);
        itemView.SetDelayTime(delayTime);

        awardIndex_leven++;
        awardIndex++;
        showIndex++;
        CreateProp();



    }

    /// <summary>
    /// Lays rewards out in two rows of (allcount + 1) / 2 slots, 170 apart, the first row at y 90
    /// and the second at y -90, centred on x 0. For 10 rewards: 5 per row, mid 2, first slot at x
    /// -340, so row one runs from -340 to 340 and index 5 starts row two at (-340, -90).
    /// </summary>
    private Vector3 GetItemPos(int index, int allcount)
    {
        if (allcount == 1)
            return Vector3.zero;
        int line = (allcount + 1) / 2;//每排个数
        int mid = line / 2;//一排中间数中方偏左点

        Vector3 indexcenter;

        // An even row count, such as 4 rewards giving 2 per row, starts at -85, so the pair sits
        // at -85 and 85.
        if (line % 2 == 0)
        {
            indexcenter = new Vector3(-1 * (170 * ((float)line - 1) / 2), 90, 0);//第一个阵时的中心坐标
        }
        else
        {
            indexcenter = new Vector3(-170 * mid, 90, 0);
        }

        Vector3 po;

        if (index < line)
            po = indexcenter + new Vector3(170 * index, 0, 0);//第一排位置
        else
            po = indexcenter + new Vector3(170 * (index - line), -180, 0);//第二排位置
        return po;
    }

    //钻石不足跳转充值
    public void ShowRMBNotEnough()
    {
        // Asks to open the recharge screen; only button type 1 opens it.
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrSure"),
            title = Lang.get("soulBoxLottery_RMBNotEnough") + "\n" + Lang.get("soulBoxLottery_goRMB"),
            callback = (int type, object[] arg) =>
            {
                if (type == 1)
                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
            }
        });
    }

    //购买道具提示窗
    private void ShowHintWidget(int itemCount)
    {
        // Prices itemCount tickets at the current mode's RMB price: 6 tickets at 50 cost 300. With
        // too little RMB the recharge prompt opens; otherwise the purchase goes through
        // LotteryBuyHintWidget when IsTipsRmbConsume is on, or straight to BuyTicket.
        if (soulBoxLotteryData.consum == null)
            Log.error("配置错误，未配置消耗道具");
        else
        {
            string itemId;
            int cost;

            if (isTenCost)
            {
                itemId = soulBoxLotteryData.tenconsum.sid;
                cost = itemCount * soulBoxLotteryData.tenconsumRMB;
            }
            else
            {
                itemId = soulBoxLotteryData.consum.sid;
                cost = itemCount * soulBoxLotteryData.consumRMB;
            }

            if (cost > UserInfoModel.inst.RMB)
            {
                ShowRMBNotEnough();
            }
            else
            {
                if (GameSetModel.inst.IsTipsRmbConsume)
                {
                    GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", widget =>
                    {
                        widget.InitView(cost, itemId, itemCount, () =>
                        {
                            BuyTicket(cost, itemId, itemCount);
                        });
                    }, base.transform, false);
                }
                else
                {
                    BuyTicket(cost, itemId, itemCount);
                }
            }

        }
    }

    /// <summary>
    /// After the purchase succeeds, sets isBuyTicket and recomputes the costs so the new tickets
    /// count. It then re-enters the click handler for the current mode, which checks the cost again
    /// and draws.
    /// </summary>
    private void BuyTicket(int cost, string itemId, int itemCount)
    {
        ItemUtils.BuyTicekt(cost, itemId, itemCount, () =>
        {
            isBuyTicket = true;
            SetConsumView();
            if (isTenCost)
                ClickTen(null);
            else
                ClickOpenBtn(null);

        });
    }

    private void OnClickShowLogWidget(GameObject obj)
    {
        // Fetches the draw log for this activity's actSID and passes it to ShowLogWidget.
        GameNetBase.getNet<SoulBoxLotteryNet>().LotteryLog(soulBoxLotteryData.actSID, ShowLogWidget);
    }


    public void ShowLogWidget(List<AwardLogInfo> infos)
    {
        // Reuses a LotteryLogWidget already on screen; otherwise it loads one under this view and
        // fills it once it is created.
        LotteryLogWidget widget = (LotteryLogWidget)GetShowedWidgets(typeof(LotteryLogWidget).Name, false);
        if (widget == null)
        {
            GetWidgets<LotteryLogWidget>("YearGift/PacketmessageView", newWidget =>
            {
                newWidget.InitView(infos);
            }, base.transform, false);
        }
        else
        {
            widget.InitView(infos);
        }

    }
}
