/*
 * Hosts a time-limited summoning screen. Awake finds its child nodes; Start then wires the tab and
 * common buttons, loads the background and card effect, and opens the lottery tab. Tab buttons go
 * through SetBtnState, which ignores a repeat click, and then through ShowWidget, which swaps the
 * child widget recorded in mCurType. A draw calls PlayLotteryAnim, which hides the content and
 * camera and shows a skip panel. After a delay, or after a click caught in Update, it creates a
 * TimeSpeciaLotteryReward under the view. The skip state is shared with the reward widget through
 * TimeLimitSpeciaModel.inst.IsSkipLotteryShow.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeLimitSpeciaView : BaseView
{
    //位置
    private Transform mTransform;

    //用户名
    private GameObject mUserTittleRoot;

    //召唤背景
    private FUITexture mZhaohuanBg;

    //卡动画
    private GameObject mCardsEffectRoot;

    //tab右侧按钮根节点
    private GameObject mTabRoot;

    //通用按钮根节点
    private GameObject mCommonRoot;

    //tab按钮
    private FUIButton mLotteryBtn;
    private FUIButton mRankBtn;
    private FUIButton mAwardBtn;
    private FUIButton mRecordBtn;
    private FUIButton mRankAwardBtn;  //排名奖励

    /// <summary>
    /// Tab button that is currently highlighted. It stays null until the first tab click in Start,
    /// and SetBtnState compares it by reference to ignore repeat clicks.
    /// </summary>
    private GameObject mLastSelectBtn;

    //其余三个按钮
    private FUIButton mExchangeBtn;
    private FUIButton mHelpBtn;
    private FUIButton mCloseBtn;
    
    //滚动条
    private GameObject mRollingRoot;
    private FUILabel mRollingText;

    //召唤后的奖励界面
    private TimeSpeciaLotteryReward mLotteryRewardView;

    //抽卡界面
    private GameObject mLotteryWidgetObj;

    //主相机
    private Camera mMainCamera;
    //窗口的root
    private Transform mWidgetRoot;

    private bool[] mIsFirst = new bool[] { true, true, true, true };

    /// <summary>
    /// Tab whose widget is open now. It starts at the default enum value lottery, so the first
    /// ShowWidget(lottery) in Start calls CloseWidget(lottery), which does nothing while
    /// mLotteryWidgetObj is still null.
    /// </summary>
    private WidgetType mCurType;


    private GameObject mPnlSkillShow;    //跳过界面 
    private Animator m_AniLotteryShow;
    /// <summary>
    /// True while the skip panel is up. Update only listens for clicks while this is set, and
    /// SetSkipShow keeps it in step with the panel's active state.
    /// </summary>
    private bool mIsSkipShow = false;

    private FUILabel mSkipTips;

    private TimeLimitSpeciaModel mModel;

    /// <summary>
    /// Collects handles for the background texture load, the card effect load and every ShowWidget
    /// call; Start registers Finish as its completion call.
    /// </summary>
    private AsyncCombiner mCombiner;

    private enum WidgetType
    {
        lottery,
        rank,
        award,
        recored,
        exchange,
        help,
        rankAward
    }
    protected override void Awake()
    {
        base.Awake();
        this.mTransform = base.transform;

        this.mUserTittleRoot = this.mTransform.Find("Content/userTittle/root/usertittle").gameObject;
        this.mZhaohuanBg = this.mTransform.Find("Content/bg").GetComponent<FUITexture>();
        this.mCardsEffectRoot = this.mTransform.Find("Content/cardEffectRoot").gameObject;
        this.mTabRoot = this.mTransform.Find("Content/tabBtns").gameObject;
        this.mCommonRoot = this.mTransform.Find("Content/commonBtns").gameObject;

        this.mLotteryBtn = this.mTransform.Find("Content/tabBtns/lotteryBtn").GetComponent<FUIButton>();
        this.mRankBtn = this.mTransform.Find("Content/tabBtns/rankBtn").GetComponent<FUIButton>();
        this.mAwardBtn = this.mTransform.Find("Content/tabBtns/awardBtn").GetComponent<FUIButton>();
        this.mRecordBtn = this.mTransform.Find("Content/tabBtns/recordBtn").GetComponent<FUIButton>();
        this.mRankAwardBtn = this.mTransform.Find("Content/tabBtns/rankAwardBtn").GetComponent<FUIButton>();

        this.mExchangeBtn = this.mTransform.Find("Content/commonBtns/exchangeBtn").GetComponent<FUIButton>();
        this.mHelpBtn = this.mTransform.Find("Content/commonBtns/helpBtn").GetComponent<FUIButton>();
        this.mCloseBtn = this.mTransform.Find("Content/commonBtns/backBtn").GetComponent<FUIButton>();

        this.mRollingRoot = this.mTransform.Find("Content/rollingTip").gameObject;
        this.mRollingText = this.mTransform.Find("Content/rollingTip/content/text").GetComponent<FUILabel>();

        this.mWidgetRoot = this.mTransform.Find("Content/widgetRoot");

        this.mPnlSkillShow = this.mTransform.Find("Content/SkipPanel").gameObject;
        this.mSkipTips = this.mTransform.Find("Content/SkipPanel/tips").GetComponent<FUILabel>();

        mModel = TimeLimitSpeciaModel.inst;
        this.SetManuallyFinish();
        // The panel is made invisible here and shown again in Start, either at once or when the
        // base AsyncCombiner completes.
        UIPanel panel  = gameObject.GetComponent<UIPanel>();
        if (panel) panel.AlphaVisible = false;
        // The shared close callback acts only while the close button is active in the hierarchy.
        // So it does nothing while ShowOrCloseContent(false) has hidden the common buttons, for
        // example during a draw animation.
        CloseCallBack = delegate(GameObject go)
        {
            if (mCloseBtn.gameObject.activeInHierarchy)
                OnCLoseClick(this.mCloseBtn.gameObject);
        };
    }

    protected override void Start()
    {
        if(this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(delegate {
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        } else {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        base.Start();
        this.mLotteryBtn.OnClickCallback = this.OnLotteryClick;
        this.mRankBtn.OnClickCallback = this.OnRankClick;
        this.mAwardBtn.OnClickCallback = this.OnAwardClick;
        this.mRecordBtn.OnClickCallback = this.OnRecordClick;
        this.mExchangeBtn.OnClickCallback = this.OnExchangeClick;
        this.mRankAwardBtn.OnClickCallback = this.OnRankAwardClick;
        this.mHelpBtn.OnClickCallback = this.OnHelpClick;
        this.mCloseBtn.OnClickCallback = this.OnCLoseClick;

        // Each loading step takes a handle from this combiner and finishes it in its load
        // callback, and Finish runs as the combiner's completion call.
        this.mCombiner = new AsyncCombiner();
        this.mCombiner.AddCompletionCall(Finish);

        AsyncCombiner.AsyncHandle handleMask = this.mCombiner.CreateAsyncHandle();

        //初始化背景贴图
        this.mZhaohuanBg.load("BgTexture/tex_1", new CallBack(() => handleMask.Finish()), true);

        // The effect is named Zhaohuan_jinka because SkipLotteryAnim finds its Animator under that
        // name. InitEffect also hides mCardsEffectRoot until a draw shows it.
        AsyncCombiner.AsyncHandle handleCard = this.mCombiner.CreateAsyncHandle();

        //加载成功之前不激活
        this.InitEffect("zhaohuan_chouka/Zhaohuan_xianshika", "Zhaohuan_jinka", true, Vector3.zero, this.mCardsEffectRoot,
            () => handleCard.Finish()
        );

        // The user title bar is instantiated from the view's prefab dictionary and set to show the
        // rmb, money and zhaohuan resource types.
        GameObject go = NGUITools.AddChild(this.mUserTittleRoot, this.ViewInfo.DicGet("UserTittle").gameObject);
        CommonUserTittle tittle = go.AddComponent<CommonUserTittle>();
        tittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.zhaohuan);

        // Opening the lottery tab here highlights its button through SetBtnState and builds the
        // raffle widget.
        this.OnLotteryClick(mLotteryBtn.gameObject);

        // Cached so PlayLotteryAnim can switch the UI camera off during a draw, and so the delayed
        // callback or SkipLotteryAnim can switch it back on.
        this.mMainCamera = UICamera.mainCamera;

        // PlayRollingAnim is registered with SetTimeout at 13 seconds; Dispose removes the same
        // delegate.
        SetTimeout.add(13f, PlayRollingAnim, false, true);

        this.mSkipTips.text = Lang.get("Lottery_SkipTip");
    }



    public override void Dispose()
    {
        base.Dispose();
        // Unity's overloaded bool test: the timeout is removed only while this object has not been
        // destroyed.
        if (this)
            SetTimeout.remove(PlayRollingAnim);
    }
   
    protected override void Update()
    {
        base.Update();
        if (mIsSkipShow)
        {
            // Any held left button or touch counts as a skip request while the skip panel is
            // shown.
            if (Input.GetMouseButton(0))
            {
                Log.l("Pase the lottery show...");
                // Setting the flag before SkipLotteryAnim makes the delayed callback in
                // PlayLotteryAnim return early, so only one reward view is created.
                mModel.IsSkipLotteryShow = true;
                SkipLotteryAnim();
            }
        }

    }


    /// <summary>
    /// Loads a UI effect under parent. The load callback names it, sets its active state, hides
    /// parent, resets its local transform to vec with unit scale and no rotation, then calls call.
    /// Because parent is hidden, the effect stays invisible until ShowOrCloseContent(false)
    /// activates it.
    /// </summary>
    private void InitEffect(string path, string name, bool active, Vector3 vec, GameObject parent, CallBack call)
    {
        Loader.getUIEffect(path, parent.transform, delegate(DynamicGameObject effect)
        {
            effect.name = name;
            effect.gameObject.SetActive(active);
            parent.SetActive(false);
            effect.transform.localPosition = vec;
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(0, 0, 0);
            call();
        });
    }


    private void OnLotteryClick(GameObject go)
    {
        // A repeat click on the tab that is already selected returns here without reopening its
        // widget.
        if (this.SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.lottery);
    }

    private void OnRankClick(GameObject go)
    {
        if (this.SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.rank);
    }

    private void OnAwardClick(GameObject go)
    {
        if (this.SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.award);
    }

    private void OnRecordClick(GameObject go)
    {
        if (this.SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.recored);
    }

    /// <summary>
    /// Exchange and help are not tabs. They skip SetBtnState and leave the tab highlight and
    /// mCurType unchanged.
    /// </summary>
    private void OnExchangeClick(GameObject go)
    {
        this.ShowWidget(WidgetType.exchange);
    }

    private void OnRankAwardClick(GameObject go)
    {
        if (this.SetBtnState(go))
            return;
        ShowWidget(WidgetType.rankAward);
    }


    private void OnHelpClick(GameObject go)
    {
        this.ShowWidget(WidgetType.help);
    }

    /// <summary>
    /// Closing only dispatches TimeLimitSpeciaViewClose and MainUIShow; this method does not close
    /// the view itself.
    /// </summary>
    private void OnCLoseClick(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.TimeLimitSpeciaViewClose);
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }
    /// <summary>
    /// 设置按钮的状态
    /// </summary>
    /// <returns></returns>
    private bool SetBtnState(GameObject go)
    {
        // Returns true only for a click on the button already recorded, which tells the caller to
        // stop. Otherwise it highlights go, restores the previous button, records go and returns
        // false.
        if (this.mLastSelectBtn != null && mLastSelectBtn == go)
            return true;
        //选中按钮高亮
        Transform go_transform = go.transform;
        // The selected tab gets its normal child shown, select hidden, the red sprite and x moved
        // to -51. The previous tab gets the reverse, the blue sprite and x -23.2. Both keep their
        // y.
        go_transform.Find("normal").gameObject.SetActive(true);
        go_transform.Find("select").gameObject.SetActive(false);
        go_transform.GetComponent<UISprite>().spriteName = "tab_red";
        go_transform.GetComponent<FUIButton>().normalSprite = "tab_red";
        go_transform.localPosition = new Vector3(-51, go_transform.localPosition.y, 0);
        //其余按钮低亮
        if (this.mLastSelectBtn != null)
        {
            go_transform = this.mLastSelectBtn.transform;
            go_transform.Find("normal").gameObject.SetActive(false);
            go_transform.Find("select").gameObject.SetActive(true);
            go_transform.GetComponent<UISprite>().spriteName = "tab_blue";
            go_transform.GetComponent<FUIButton>().normalSprite = "tab_blue";
            go_transform.localPosition = new Vector3(-23.2f, go_transform.localPosition.y, 0);
        }
        this.mLastSelectBtn = go;
        return false;
    }
    private void ShowWidget(WidgetType type)
    {
        WidgetType t;
        // For tab types, the previous type is saved, mCurType is updated, the previous widget is
        // closed and the new one shown. recored closes the previous widget and shows nothing.
        switch (type)
        {
            case WidgetType.lottery:
                //清除之前的widget
                t = mCurType;
                mCurType = type;
                CloseWidget(t);
                ShowLotteryWidget();
                break;
            case WidgetType.rank:
                t = mCurType;
                mCurType = type;
                CloseWidget(t); 
                ShowRankWidget();
                break;
            case WidgetType.award:
                t = mCurType;
                mCurType = type;
                CloseWidget(t);
                ShowAwardWidget();
                break;
            case WidgetType.recored:
                t = mCurType;
                mCurType = type;
                CloseWidget(t);
                break;
            case WidgetType.exchange:
                this.ShowExchangeWidget();
                break;
            case WidgetType.help:
                this.ShowRulesWidget();
                break;
            case WidgetType.rankAward:
                t = mCurType;
                mCurType = type;
                CloseWidget(t);
                ShowRankAwardWidget();
                break;
        }
        // Every call creates and finishes one more handle on mCombiner, including the call made
        // from Start.
        this.mCombiner.CreateAsyncHandle().Finish();
    }
    private void CloseWidget(WidgetType type)
    {
        switch (type)
        {
            case WidgetType.rank:
                CloseOneWidget("RankWidget");
                break;
            case WidgetType.award:
                CloseOneWidget("awardWidget");
                break;
            // The lottery widget is only hidden, because mLotteryWidgetObj keeps it for
            // ShowLotteryWidget and Lottery to reuse. The rank, award and rank award widgets are
            // closed, and their Show methods request them again on each visit.
            case WidgetType.lottery:
                if (mLotteryWidgetObj != null)
                    mLotteryWidgetObj.SetActive(false);
                break;
            case WidgetType.rankAward:
                CloseOneWidget("RankAwardWidget");
                break;
            case WidgetType.recored:
                break;
        }
    }
    private void CloseOneWidget(string name)
    {
        if (WidgetsList == null)
            return;
        // Unity adds (Clone) to instantiated object names, so the prefab name is matched with that
        // suffix. Only the first match is hidden and closed.
        name += "(Clone)";
        int count = WidgetsList.Count;
        for (int i = 0; i < count; i++)
        {
            if (WidgetsList[i].name == name)
            {
                WidgetsList[i].gameObject.SetActive(false);
                WidgetsList[i].Close();
                return;
            }
        }
    }

    private void ShowRulesWidget()
    {
        TimeSpeciaRulesView rules = this.GetWidgets<TimeSpeciaRulesView>(this.ViewInfo.DicGet("RuleWidget"), this.mWidgetRoot, null);
    }

    private void ShowLotteryWidget()
    {
        // The raffle widget is built once and then toggled, so its state survives tab switches.
        if (mLotteryWidgetObj != null)
        {
            mLotteryWidgetObj.gameObject.SetActive(true);
        }
        else
        {
            TimeSpeciaRaffleView lotteryWidget = this.GetWidgets<TimeSpeciaRaffleView>(this.ViewInfo.DicGet("LotteryWidget"), this.mWidgetRoot, null);
            mLotteryWidgetObj = lotteryWidget.gameObject;
        }
    }

    private void ShowRankWidget()
    {
        //打开活动排名窗口
        TimeSpeciaRankView rankWidget = this.GetWidgets<TimeSpeciaRankView>(this.ViewInfo.DicGet("RankWidget"), this.mWidgetRoot, null);
    }

    /// <summary>
    /// 直接退出召唤界面
    /// </summary>
    public void CloseLotteryView()
    {
        OnCLoseClick(mCloseBtn.gameObject);
    }

    private void ShowRankAwardWidget()
    {
        TimeSpeciaRankAwardview rankAwardview = this.GetWidgets<TimeSpeciaRankAwardview>(this.ViewInfo.DicGet("RankAwardWidget"), this.mWidgetRoot, null);
    }

    private void ShowAwardWidget()
    {
        TimeSpeciaPointAwardView awardView = this.GetWidgets<TimeSpeciaPointAwardView>(this.ViewInfo.DicGet("awardWidget"), this.mWidgetRoot, null);
    }

    private void ShowExchangeWidget()
    {
        // The store event carries the ZhaoHuan store type, and its completion call runs
        // closeAllView with GameStoreView. TryFinish is called after the dispatch.
        SyncUiEvent e = new SyncUiEvent(new object[] { StoreType.ZhaoHuan });
        e.Combiner.AddCompletionCall(delegate
        {
            closeAllView("GameStoreView");
        });
        GlobalEvent.dispatch(eEventName.StoreNormalShow, e);
        e.TryFinish();
    }

   /// <summary>
   /// 抽卡
   /// </summary>
   /// <param name="_type"></param>
    public void Lottery(TimeSpeciaLotteryType _type)
    {
        // Does nothing if the raffle widget was never built. The reward widget's again button
        // reaches the draw through this method.
        if (mLotteryWidgetObj != null)
        {
            TimeSpeciaRaffleView lotteryWidget = mLotteryWidgetObj.GetComponent<TimeSpeciaRaffleView>();
            lotteryWidget.Lottery(_type);
        }
    }

    public void ShowOrCloseContent(bool isshow)
    {
        // Content and card effect are switched in opposite directions: hiding the content shows
        // mCardsEffectRoot, and showing it hides the effect.
        this.mZhaohuanBg.gameObject.SetActive(isshow);
        this.mTabRoot.SetActive(isshow);
        this.mCommonRoot.SetActive(isshow);
        this.mWidgetRoot.gameObject.SetActive(isshow);
        this.mCardsEffectRoot.gameObject.SetActive(!isshow);
    }

    /// <summary>
    /// 抽卡
    /// </summary>
    /// <param name="_type"></param>
    public void PlayLotteryAnim(TimeSpeciaLotteryType _type)
    {
        // Each draw starts unskipped; Update sets the flag again if the player clicks.
        mModel.IsSkipLotteryShow = false;
    
        //相机隐藏
        mMainCamera.enabled = false;

        // mCardsEffectRoot is turned off here and then turned back on by ShowOrCloseContent(false)
        // on the next line.
        this.mCardsEffectRoot.gameObject.SetActive(false);
        this.ShowOrCloseContent(false);
        // Any reward view left from a previous draw is closed before a new one is made.
        if (this.mLotteryRewardView != null)
            mLotteryRewardView.Close();
        DelayRun(0.3f, () =>
        {
            Audio.PlaySound("EffectUI/common_summon_light", 0, null);
        });
        // Seconds before the reward view appears when the animation is not skipped.
        float last_time = 4.875f;
        SetSkipShow(true);


        DelayRun(last_time, () =>
        {
            // If the player skipped, SkipLotteryAnim has already shown the reward, so this
            // callback stops.
            if (mModel.IsSkipLotteryShow)
                return;

            SetSkipShow(false);
            //将相机打开
            mMainCamera.enabled = true;
            this.mLotteryRewardView = this.GetWidgets<TimeSpeciaLotteryReward>(this.ViewInfo.DicGet("LotteryRewardContent"), this.transform, null);
            // The delayed path shows the reward for _type, while the skip path reads
            // mModel.CurLotteryType.
            mLotteryRewardView.ShowReward(_type);
        });
    }


    /// <summary>
    /// Shows the next queued rolling tip. It takes the first entry of RollingTipsList and scrolls
    /// the label linearly from x 753.45 to 0 at y 262 over 8 seconds. An empty list hides the
    /// strip.
    /// </summary>
    void PlayRollingAnim() {

        if (mModel.RollingTipsList.Count == 0)
        {
            mRollingRoot.SetActive(false);
        }
        else {
            string tips = mModel.RollingTipsList[0];
            // Remove by value drops the first equal string, which is the entry just read at index
            // 0.
            mModel.RollingTipsList.Remove(tips);

            mRollingRoot.SetActive(true);
            mRollingText.text = tips;
            mRollingText.transform.localPosition = new Vector3(753.45f, 262, 0);
            iTween.MoveTo(
                mRollingText.gameObject,
                iTween.Hash(
                "position", new Vector3(0, 262, 0),
                "islocal", true,
                "time", 8,
                "easetype", iTween.EaseType.linear));
        }

    }

    private void SetSkipShow(bool bSkip) {
        mIsSkipShow = bSkip;
        mPnlSkillShow.SetActive(bSkip);
    }


    private void SkipLotteryAnim()
    {
        
        // Looks for the Animator under the child that InitEffect named Zhaohuan_jinka.
        m_AniLotteryShow = mCardsEffectRoot.transform.Find("Zhaohuan_jinka").GetComponentInChildren<Animator>();

        if (m_AniLotteryShow == null) return;

        StopAllCoroutines();

        // Playing the state at normalized time 1 on layer 0 jumps the card animation to its end.
        m_AniLotteryShow.Play("Zhaohuan_xianshika",0,1f);

        SetSkipShow(false);
        //将相机打开
        mMainCamera.enabled = true;
        this.mLotteryRewardView = this.GetWidgets<TimeSpeciaLotteryReward>(this.ViewInfo.DicGet("LotteryRewardContent"), this.transform, null);
        mLotteryRewardView.ShowReward(mModel.CurLotteryType);
    }
}
