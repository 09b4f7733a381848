/*
 * Drives a summon screen in a Unity view with four display states: 1 shows the draw buttons, 2
 * plays the draw animation, 3 shows a hero reward and 4 shows the normal reward list. Awake caches
 * scene objects and hides the panel, and Start reveals it and loads four effect prefabs. Loading
 * the background effect starts InitData, which fetches lottery info from the network and then
 * builds the item views through initData. A draw goes BeginLottery → timed animation → state 4,
 * unless a click during the animation takes SkipLotteryAnim to the same end state. mIsSkipShow and
 * the LotteryModel fields tie those two paths together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
public class LotteryView : BaseView
{
	public Transform mTransform;
    public Transform mContent;
    public FUIButton closeBtn;

    
    public FUILabel glodLabel;
    
    public FUILabel rmbLabel;
    
    public GameObject summonBtnPanel;
    
    public GameObject effectPanel;
    
    public GameObject rewardPanel;
    
    public Camera rewardPanelCamera;

    
    public GameObject rewardHeroPanel;

    
    public GameObject specialObj;
    
    private Transform ContinueLabel;

    private GameObject mMask;

    private GameObject line;

    private GameObject mZhaohuanBg;

    private GameObject mCardsEffectRoot;

    private GameObject mJinkaEffectRoot;

    private GameObject myinkaEffectRoot;

    private GameObject mzikaEffectRoot;

    private GameObject mSkipPanel;

    private FUILabel mSkipTips;

    private List<LotteryItemView> itemList = new List<LotteryItemView>();

    private GameObject jiguangUpItem;
    private GameObject mBackgroud;

    private LotteryRewardView mLotteryRewardView;

    private LotteryRewardHeroView mLotteryRewardHeroView;

    private bool mIsSkipShow = false;//默认跳过关闭

    /// <summary>
    /// Not read anywhere in this class; BeginLottery builds its own animation duration.
    /// </summary>
    private const float effectSpend = 3;

    //按键顺序银卡、金卡、紫卡
    private string[] mLotteryEffectName = {"Zhaohuan_yinka", "Zhaohuan_jinka", "Zhaohuan_zika"};

    private Camera mMainCam;

    private GameObject mCommonHeroShow;

    private LotterryHeroShowView mLottertyHeroShow;

    private GameObject m_labelCountPrefab;

    private GameObject m_userTittleRoot;

    private GameObject m_userTittle;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mContent = mTransform.Find("Content");
        closeBtn = mTransform.Find("Content/headView/closeBtn").GetComponent<FUIButton>();

        m_userTittleRoot = mTransform.Find("Content/headView/userTittle").gameObject;
        // The user title prefab comes from the shared ViewInfo dictionary; Start instantiates a
        // copy of it under m_userTittleRoot.
        m_userTittle = ViewInfo.DicGet("UserTittle").gameObject;

        summonBtnPanel = mTransform.Find("Content/CenterView").gameObject;
        effectPanel = mTransform.Find("Content/Animation").gameObject;
        rewardPanel = mTransform.Find("Content/LotteryRewardContent").gameObject;
        rewardPanel.SetActive(false);
        // The reward camera stays off until Start reveals the panel, so it does not render while
        // the view is still loading.
        rewardPanelCamera = find<Camera>(rewardPanel, "roleModel/guard3DView/RoleCamera");
        rewardPanelCamera.enabled = false;
        rewardHeroPanel = mTransform.Find("Content/RewardHeroContent").gameObject;
        specialObj = summonBtnPanel.transform.Find("item3").gameObject;
        jiguangUpItem = mTransform.Find("Content/jiguangUpItem").gameObject;
        mBackgroud = mTransform.Find("Content/Background").gameObject;
        line = mTransform.Find("Content/line").gameObject;

        var mLotteryHeroShowView = mTransform.Find("Content/HeroShow");
        // The hero-show component is added at runtime, so each Awake creates a new
        // LotterryHeroShowView on the HeroShow node.
        mLottertyHeroShow = mLotteryHeroShowView.gameObject.AddComponent<LotterryHeroShowView>(); 

        ContinueLabel = mTransform.Find("Content/RewardHeroContent/HeroAnimation/ContinueLabel");

        m_commonItem = ViewInfo.DicGet("CommonItem").gameObject;
        mCommonHeroShow = ViewInfo.DicGet("CommonHeroShowAnim").gameObject;
        // This uses the same path as mBackgroud, so both fields refer to one GameObject;
        // BeginLottery hides it through mZhaohuanBg and the reward paths hide it through
        // mBackgroud.
        mZhaohuanBg = mTransform.Find("Content/Background").gameObject;
        mCardsEffectRoot = mTransform.Find("Content/HeroShow").gameObject;
        mJinkaEffectRoot = mTransform.Find("Content/HeroShow/Zhaohuan_jinka").gameObject;
        myinkaEffectRoot = mTransform.Find("Content/HeroShow/Zhaohuan_yinka").gameObject;
        mzikaEffectRoot = mTransform.Find("Content/HeroShow/Zhaohuan_zika").gameObject;
        mSkipPanel = mTransform.Find("Content/SkipPanel").gameObject;
        mSkipTips = mTransform.Find("Content/SkipPanel/tips").GetComponent<FUILabel>();

        // SetManuallyFinish and the ViewLoad(true) event pair with Finish() in InitData and
        // ViewLoad(false) in Start. Together they keep the view marked as loading until the
        // lottery info has arrived.
        SetManuallyFinish();
        GlobalEvent.dispatch(eEventName.ViewLoad, true);
        var panel = base.gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;
        // The back/close callback only acts when the close button is visible. setPanelShow shows
        // it only in state 1, so closing is ignored while an animation or reward is on screen.
        CloseCallBack = delegate(GameObject go)
        {
            if (closeBtn.gameObject.activeInHierarchy)
                closeClickHandler(closeBtn.gameObject);
        };
    }

    public GameObject m_commonItem;

	protected override void Start()
    {
        base.Start();

        base.transform.Find("Content/CenterView/LogBtn").GetComponent<FUIButton>().OnClickCallback = OnClickShowLogWidget;
        // With an AsyncCombiner, the reveal waits for every combined load and then also closes all
        // other views. Without one, the panel is revealed at once and no other views are closed.
        if(AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(
               delegate ()
               {
                   GlobalEvent.dispatch(eEventName.ViewLoad, false);
                   var panel = base.gameObject.GetComponent<UIPanel>();
                   panel.AlphaVisible = true;
                   rewardPanelCamera.enabled = true;
                   BaseView.closeAllView(GetType().Name);
               });
        }
        else
        {
            GlobalEvent.dispatch(eEventName.ViewLoad, false);
            var panel = base.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
            rewardPanelCamera.enabled = true;
        }

        mSkipTips.text = Lang.get("Lottery_SkipTip");
        closeBtn.OnClickCallback = closeClickHandler;
        ContinueLabel.GetComponent<FUIButton>().OnClickCallback = OnClickMask;
        CallBack callback = delegate () 
        {
            StartCoroutine(InitData());
        };
        // Only the background effect is loaded active and given the callback, so InitData starts
        // once that effect has loaded. The three card effects load with active=false, which
        // deactivates their parent roots until a draw turns them on.
        InitEffect("zhaohuan_chouka/ZhaohuanBg", "ZhaohuanBg", true, new Vector3(0, 6551, 10529), mZhaohuanBg, callback);
        InitEffect("zhaohuan_chouka/Zhaohuan_jinka", "Zhaohuan_jinka", false, Vector3.zero, mJinkaEffectRoot);
        InitEffect("zhaohuan_chouka/Zhaohuan_yinka", "Zhaohuan_yinka", false, Vector3.zero, myinkaEffectRoot);
        InitEffect("zhaohuan_chouka/Zhaohuan_zika", "Zhaohuan_zika", false, Vector3.zero, mzikaEffectRoot);
        var item = NGUITools.AddChild(m_userTittleRoot, m_userTittle);
        var commonUserTittle = item.AddComponent<CommonUserTittle>();
        // The three vectors are fixed local offsets handed to CommonUserTittle for its own layout.
        commonUserTittle.OnSetItemPosition(new Vector3(-59.74f, 0, 0), new Vector3(-407, 0, 0), new Vector3(262, 0, 0));

        // These listeners are removed in OnDestroy; without that removal, events would reach a
        // destroyed view.
        GlobalEvent.add(eEventName.AddDiamond, OnDiamondAdd);
        GlobalEvent.add(eEventName.AddGlod, OnGlodAdd);
    }

    private void ThisInspectorStretch(Camera camera)
    {
        //无论什么分辨率的情况下,还原该检视器的Y轴高度为准
        
        float screenRate = Screen.width / (float)Screen.height;

        if (screenRate > DEFAULT_SCREEN_RATE)
        {
            camera.fieldOfView = 52;
        }
    }

    protected override void Update()
    {
        base.Update();
        // mIsSkipShow is true only between BeginLottery's SetSkipShow(true) and the end of the
        // animation. Any held left button during that window skips straight to the rewards.
        if (mIsSkipShow)
        {
            if (Input.GetMouseButton(0))
            {
                Log.l("跳过抽奖。。。。。");
                LotteryModel.Inst.IsSkipLottery = true;

                //直接按跳过显示奖励
                SkipLotteryAnim();
            }
        }
    }

    /// <summary>
    /// Only the two global listeners need removal here; the other references belong to child
    /// objects destroyed with the view.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.AddDiamond, OnDiamondAdd);
        GlobalEvent.remove(eEventName.AddGlod, OnGlodAdd);
    }

    void OnClickShowLogWidget(GameObject obj)
    {
        GameNetBase.getNet<LotteryNet>().GetLogInfo(ShowLogWidget);
    }
    public void ShowLogWidget(List<AwardLogInfo> infos)
    {
        // An already shown log widget is refilled in place; otherwise a new one is loaded under
        // this transform and filled in its load callback.
        var widget = (LotteryLogWidget)GetShowedWidgets(typeof(LotteryLogWidget).Name, false);
        if (widget == null)
        {     
           GetWidgets<LotteryLogWidget>("YearGift/PacketmessageView", delegate (LotteryLogWidget w) 
           {     
               w.InitView(infos);     
           }, transform, false);
        }
        else
        {        
            widget.InitView(infos);
        }
    }

    private void OnDiamondAdd(params object[] args)
    {
        if (rmbLabel == null)
            return;
        // Below ten million the label counts up over one second to its current text plus the added
        // amount. For example, "500" plus an event value of 100 tweens to 600. At or above that
        // amount the label shows the model total through Utils.UnitChange, with no tween.
        if (UserInfoModel.inst.RMB < 10000000)
        {
            TweenLabelNumber.Begin(rmbLabel.gameObject, 1, Utils.StrToLong(args[0].ToString()) + Utils.StrToLong(rmbLabel.text));
        }
        else
        {
            rmbLabel.text = Utils.UnitChange(UserInfoModel.inst.RMB);
        }
    }

    private void OnGlodAdd(params object[] args)
    {
        if (glodLabel == null)
            return;
        if (UserInfoModel.inst.Gold < 10000000)
        {
            TweenLabelNumber.Begin(glodLabel.gameObject, 1, Utils.StrToLong(args[0].ToString()) + Utils.StrToLong(glodLabel.text));
        }
        else
        {
            glodLabel.text = Utils.UnitChange(UserInfoModel.inst.Gold);
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
    }



    IEnumerator InitData()
    {
        int showIndex = 0;
        // A start index is taken only when exactly one show argument is passed. 1 opens the coin
        // card, 2 opens the rmb card and 3 opens the VIP card, and any other value opens none.
        if (ShowArgs != null && ShowArgs.Length == 1)
        {
            if (ShowArgs[0] != null)
            {
                showIndex = Utils.StrToInt(ShowArgs[0].ToString());
            }
        }

        // Index 3 falls back to 0 until the guide reports the card-opening step as done.
        if (!GuideModel.inst.CheckOpenCard() && showIndex == 3)
        {
            Log.warning("觉醒召唤引导未完成，不能默认翻开卡片");
            showIndex = 0;
        }

       rewardPanel.SetActive(false);
       // The reward panel stays hidden until the server reply arrives. The UI is then built, the
       // guide is notified and Finish ends the loading state started in Awake.
       GameNetBase.getNet<LotteryNet>().GetLotteryInfo(() =>
        {
            rewardPanel.SetActive(true);
            initData(showIndex);
            GuideModel.inst.OnModulesLoadComplete(GuideEnum.LotteryView, -1);
            Finish();
        });
        yield return 0;
    }

    private void InitEffect(string path, string name, bool active, Vector3 vec, GameObject parent, CallBack callback = null)
    {
        Loader.getUIEffect(path, parent.transform, delegate (DynamicGameObject effect)
        {
            effect.name = name;
            effect.gameObject.SetActive(true);
            effect.transform.localPosition = vec;
            // With active=false the whole parent root is switched off, even though the effect
            // itself was just set active.
            if (!active)
            {
                parent.SetActive(false);
            }
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(0, 0, 0);
            if(callback != null)
                callback();

            // The camera lookup assumes the effect's first child has its own first child
            // containing "Main Camera/Camera". It runs after the callback, so InitData has already
            // started by the time the FOV is adjusted.
            Camera cam = effect.transform.GetChild(0).GetChild(0).Find("Main Camera/Camera").GetComponent<Camera>();
            if (cam != null)
                ThisInspectorStretch(cam);
        });
    }

    void closeClickHandler(GameObject obj)
    {
        summonBtnPanel.SetActive(false);
        mLottertyHeroShow.gameObject.SetActive(false);
        // If the store's entry is in the history stack, it is popped before closing so that going
        // back does not return to it.
        if(BaseView.History.Contains(eEventName.StoreNormalShow))
            BaseView.History.Pop();
        var backEvent = new SyncUiEvent();       
        CloseAndDispatchFullView(backEvent);
        backEvent.TryFinish();
    }

    void addGoldCliclHandler(GameObject obj)
    {
         GlobalEvent.dispatch(eEventName.GoldPointingShow);
    }

    void addRmbClickHandler(GameObject obj)
    {
        // When recharge is not yet unlocked, a small tip is shown in place of the recharge screen.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
        }
        else
            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }


    void OnClickMask(GameObject go)
    {
        // Clicks on the continue label only do something while the hero reward (state 3) is shown.
        if (status == 3)
        {
            mLotteryRewardHeroView.ShowHeroInfo();
        }
    }

    void initData(int index = 0)
    {
        if (glodLabel)
            glodLabel.text = Utils.UnitChange(UserInfoModel.inst.Gold);
        if (rmbLabel)
            rmbLabel.text = Utils.UnitChange(UserInfoModel.inst.RMB);//显示千万
        if (itemList == null)
            itemList = new List<LotteryItemView>();
        if (mLotteryRewardView == null)
            mLotteryRewardView = GameUtils.AddScript<LotteryRewardView>(rewardPanel);
        mLotteryRewardView.SetCommonHeroShowAnim(mCommonHeroShow);
        if (mLotteryRewardHeroView == null)
            mLotteryRewardHeroView = GameUtils.AddScript<LotteryRewardHeroView>(rewardHeroPanel);
        
        bool isinit = false;
        // The VIP card is offered only when the user's VIP level reaches the configured level and
        // the VIP lottery function is open. Both conditions must hold.
        if (UserInfoModel.inst.vip >= LotteryModel.vipLotteryConfig.seeVipLevel)
        {
            if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.VipLottery, null, null))
                isinit = true;
        }
        if (isinit)
        {
            AddLotteryItemView(1, LotteryType.coin, index);
            AddLotteryItemView(2, LotteryType.rmb, index);
        }
        else
        {
            // Without the VIP card, the two remaining cards are spread to x=-287 and x=287 and
            // keep their prefab heights.
            Transform item1 = AddLotteryItemView(1, LotteryType.coin, index);
            Transform item2 = AddLotteryItemView(2, LotteryType.rmb, index);
            item1.localPosition = new Vector3(-287, item1.localPosition.y, 0);
            item2.localPosition = new Vector3(287, item2.localPosition.y, 0);
        }
        // The VIP widget is created even when isinit is false; the last line of this method then
        // hides its item3 container.
        addLotterySpceial(index);
        setPanelShow(1);
        OnRefeshMoney();
        specialObj.gameObject.SetActive(isinit);
    }

    Transform AddLotteryItemView(int index, LotteryType type, int openType)
    {
        GameObject item1 = summonBtnPanel.transform.Find("item" + index).gameObject;
        LotteryItemView view = item1.GetComponent<LotteryItemView>();
        // On later calls (from onReconnect, for example) the existing component is only
        // re-initialised. It is not added to itemList a second time and OpenBack is not repeated.
        if (view != null)
        {
            view.initData(type);
            return item1.transform;
        }
        else {
            view = GameUtils.AddScript<LotteryItemView>(item1);
            view.RootView = this;
            item1.SetActive(true);
            view.initData(type);
            itemList.Add(view);
            // The card back is opened only on first creation, and only when openType matches the
            // card: 1 for coin, 2 for rmb.
            if (openType == 1 && type == LotteryType.coin) view.OpenBack();
            else if (openType == 2 && type == LotteryType.rmb) view.OpenBack();
            return view.transform;
        }
    }

    void addLotterySpceial(int openType)
    {
        Transform item1 = summonBtnPanel.transform.Find("item3");
        // The VIP widget is created once, under an empty item3; an existing child means it is
        // already there, and openType is then ignored.
        if (item1.childCount == 0)
        {
            LotteryVipView view = GetWidgets<LotteryVipView>(ViewInfo.TransfDic["VipLottery"], item1, null);          
            if(openType == 3)
               view.OpenBack();
        }
    }
    public void OnRefeshMoney()
    {
        RefreshLotteryItemView();
    }

    public void PlayRewardPreAnimation(LotteryType type, LotteryCountType countType, LotteryCostType costType)
    {
        // Moving to state 2 hides the buttons and the close button before the draw starts. If
        // BeginLottery finds no rewards, it returns the view to state 1.
        setPanelShow(2);
        BeginLottery(type, countType, costType);
        mLotteryRewardView.PreLotteryAnimation();
    }
    
    public void ShowHeroRewardView(LotteryRewardData data)
    {
        setPanelShow(3);
        mLotteryRewardHeroView.SetReward(data);
    }

    public void HideRewardView()
    {
        setPanelShow(1);
        RefreshLotteryItemView();
    }

    public void SetBackGroundShow(bool isshow, LotteryType type)
    {
        // When the background is shown again, the hero show's effect for the given lottery type is
        // also closed.
        mBackgroud.SetActive(isshow);
        if (isshow)
            mLottertyHeroShow.CloseLottertyEffect(type);
    }

    public void CloseHeroRewardView()
    {
    }

    void RefreshLotteryItemView()
    {
        // Null entries are skipped, because views in the list can be destroyed with their
        // GameObjects.
        foreach (LotteryItemView view in itemList)
        {
            if (view != null)
                view.OnRefesh();
        }
    }

    #region Animator

    private int status;
    //显示面板
    void setPanelShow(int _type)
    {
        // status is stored even for values outside 1–4; OnClickMask reads it to decide whether to
        // act. The effect panel and line are hidden in every state.
        status = _type;
        switch (status)
        {
            case 1://显示按钮
                summonBtnPanel.gameObject.SetActive(true);
                closeBtn.gameObject.SetActive(true);
                effectPanel.gameObject.SetActive(false);
                rewardPanel.gameObject.SetActive(false);
                rewardHeroPanel.gameObject.SetActive(false);
                line.gameObject.SetActive(false);
                OnRefeshMoney();
                // 引导
                GuideDoSomething();
                break;
            case 2://显示动画
                summonBtnPanel.gameObject.SetActive(false);
                closeBtn.gameObject.SetActive(false);
                effectPanel.gameObject.SetActive(false);
                rewardPanel.gameObject.SetActive(false);
                rewardHeroPanel.gameObject.SetActive(false);
                line.gameObject.SetActive(false);
                break;
            case 3://英雄奖励
                summonBtnPanel.gameObject.SetActive(false);
                closeBtn.gameObject.SetActive(false);
                effectPanel.gameObject.SetActive(false);
                rewardPanel.gameObject.SetActive(false);
                rewardHeroPanel.gameObject.SetActive(true);
                line.gameObject.SetActive(false);
                break;
            case 4://普抽奖励
                summonBtnPanel.gameObject.SetActive(false);
                closeBtn.gameObject.SetActive(false);
                effectPanel.gameObject.SetActive(false);
                rewardPanel.gameObject.SetActive(true);
                rewardHeroPanel.gameObject.SetActive(false);
                line.gameObject.SetActive(false);
                break;
             default:
                break;
        }
    }

    public void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.LotteryBtn, 0);
    }
    #endregion

    #region LotteryControlle
    /// <summary>
    /// 执行抽奖，面板的可点击已经控制,结果默认为nomal
    /// </summary>
    /// <param name="_type"></param>
    public void BeginLottery(LotteryType type, LotteryCountType countType, LotteryCostType costType)
    {
        int count = LotteryModel.Inst.lotteryRewardList.Count;
        bool isOneTime = true;
        // With no rewards the method puts the panel back to state 1 and returns before changing
        // any other state.
        if (count == 0)
        {
            Log.error("抽奖数据为空");
            setPanelShow(1);
            return;
        }

        if (count == 1)
            isOneTime = true;
        else
            isOneTime = false;
        // These model fields let SkipLotteryAnim rebuild the same reward call without parameters.
        // IsSkipLottery is reset here and set to true by Update when the user skips.
        LotteryModel.Inst.mLotteryType = type;
        LotteryModel.Inst.mLotteryCountType = countType;
        LotteryModel.Inst.MLotteryCostType = costType;
        LotteryModel.Inst.IsSkipLottery = false;

        mLottertyHeroShow.CloseLottertyEffect(type);
        mLottertyHeroShow.BeginLotterty(type);
        mZhaohuanBg.gameObject.SetActive(false);

        // The UI Root camera is turned off so the 3D summon effect is visible. Both the timed end
        // and the skip path turn it back on.
        mMainCam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        mMainCam.enabled = false;

        DelayRun(0.3f, () =>
         {
             Audio.PlaySound("EffectUI/common_summon_light", 0, null);
         });

        //此处计算动画画播放的总时间，动画播放完成后，打开动画
        float spend = 3+1.2f+0.1f+0.3f+0.275f;

        //设置跳过是显示
        SetSkipShow(true);

        // The total wait is 3+1.2+0.1+0.3+0.275 = 4.875 seconds. If a skip already cleared
        // mIsSkipShow, the callback returns, so the rewards are not shown a second time.
        DelayRun(spend, () =>
        {
            if (!mIsSkipShow)
                return;
            Log.l("正常播放动画");
            SetSkipShow(false);
            mMainCam.enabled = true;
            mBackgroud.SetActive(false);
            setPanelShow(4);
            mLotteryRewardView.SetData(type, countType, costType);
        });
    }


    //抽奖获得第一次奖励出现英雄
    public void ShowHero(string id,bool hasOwn)
    {
        // The UI camera is turned off again so the hero show renders on its own. ShowCamera can
        // turn it back on.
        mMainCam.enabled = false;
       mLottertyHeroShow.SetHeroInfo(id,hasOwn);
    }

    public void PlayHeroSkill(string id)
    {
        mLotteryRewardView.PlayHeroAnim(id);
    }

    public void ShowCamera(bool isshow)
    {
        // The camera is looked up lazily here, because this can be called before BeginLottery has
        // cached it.
        if (mMainCam == null)
            Log.l("camera is null");
        if(mMainCam == null)
            mMainCam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        mMainCam.enabled = isshow;
    }

    void onReconnect(params object[] args)
    {       
        // After reconnecting, the bag, user resources and lottery info are reloaded in sequence.
        // Only then are the view's effects and background reset and the cards rebuilt with no card
        // opened.
        CallBack _callback = () => {
            if (mLottertyHeroShow != null)
                mLottertyHeroShow.CloseCureEffect();
            if (mBackgroud != null)
                mBackgroud.SetActive(true);
            initData();
        };
        GameNetBase.getNet<BagNet>().BagNetInit(() =>
        {
            GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(() =>
            {
               GameNetBase.getNet<LotteryNet>().GetLotteryInfo(_callback);
            });
        });
    }

    public void CreateItem()
    {
        mLotteryRewardView.CreateHero();
    }
    #endregion

    #region 点击跳过部分的响应
    //直接显示，不在使用动画
    private void SkipLotteryAnim()
    {       
        // 停止当前的抽奖动画
        Animator _animContrl = GetEffectAnimator(LotteryModel.Inst.mLotteryType);
        // Playing the card animation at normalized time 1 jumps its state to the end instead of
        // stopping it. An unknown lottery type yields no animator, and then this step is skipped.
        if (_animContrl != null)
        {
            string _effectName = GetEffectName(LotteryModel.Inst.mLotteryType);
            _animContrl.Play(_effectName, 0, 1);
        }

        // This follows the same end sequence as the timed callback in BeginLottery. Clearing
        // mIsSkipShow first makes that callback return without acting.
        SetSkipShow(false);
        mMainCam.enabled = true;
        mBackgroud.SetActive(false);
        setPanelShow(4);
        mLotteryRewardView.SetData(LotteryModel.Inst.mLotteryType, LotteryModel.Inst.mLotteryCountType, LotteryModel.Inst.MLotteryCostType);
    }

    //获取抽卡动画控制器
    private Animator GetEffectAnimator(LotteryType _type)
    {
        //动画控制器的路径“zhaohuan_chouka/Zhaohuan_yinka/Zhaohuan_yinka(Clone)/chouka_yinka”
        Animator _control = null;
        string _effectHead = GetEffectName(_type);
        // For the coin type the path is "Zhaohuan_yinka/Zhaohuan_yinka(Clone)/Zhaohuan_yinka",
        // searched under the yinka root. This matches the node name InitEffect gives each loaded
        // effect.
        string _effectPath = _effectHead + "/" + _effectHead + "(Clone)/" + _effectHead;

        switch (_type)
        {
            case LotteryType.coin:
                _control = myinkaEffectRoot.transform.Find(_effectPath).GetComponent<Animator>();
                break;
            case LotteryType.rmb:
                _control = mJinkaEffectRoot.transform.Find(_effectPath).GetComponent<Animator>();
                break;
            case LotteryType.special:
                _control = mzikaEffectRoot.transform.Find(_effectPath).GetComponent<Animator>();
                break;
        }

        return _control;
    }

    // 获取抽奖动画的名字
    private string GetEffectName(LotteryType _type)
    {
        // The array order is yinka, jinka, zika, so coin maps to index 0, rmb to 1 and special to
        // 2. Any other type returns an empty name.
        string _effectName = "";
        switch (_type)
        {
            case LotteryType.coin:
                _effectName = mLotteryEffectName[0];
                break;
            case LotteryType.rmb:
                _effectName = mLotteryEffectName[1];
                break;
            case LotteryType.special:
                _effectName = mLotteryEffectName[2];
                break;
        }
        return _effectName;

    }
    //显示 可点击跳过信息
    private void SetSkipShow(bool isshow)
    {
        // Every call stops all coroutines started on this component before changing the skip
        // state.
        StopAllCoroutines();
        mIsSkipShow = isshow;
        mSkipPanel.SetActive(isshow);
    }

    #endregion
    // 按照游戏坐标转换屏幕
    public const float SCREEN_H = 720f;
    /// <summary>
    /// This is 16:9 (1920/1080 ≈ 1.77778); ThisInspectorStretch changes the effect camera FOV only
    /// on screens wider than this.
    /// </summary>
    public const float DEFAULT_SCREEN_RATE = 1.77778f;
}
