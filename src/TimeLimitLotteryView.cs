/*
 * Runs the time-limited lottery screen. A tab bar swaps one child widget at a time under the
 * widget root, the exchange and help buttons open widgets on top without changing the tab, and a
 * card effect replaces the content during a draw. Awake caches child objects and keeps the panel
 * invisible. Start wires the buttons, starts three asset loads on a combiner whose completion
 * calls Finish, and selects the lottery tab. mCurType and mLastSelectBtn track the active tab.
 * PlayLotteryAnim, Update and SkipLotteryAnim share mIsSkipShow, so a mouse press during the draw
 * jumps straight to the reward widget. A timer feeds queued model tips into a scrolling banner.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeLimitLotteryView : BaseView {

    /// <summary>
    /// Tabs and overlays the view can open. Only lottery, rank, award, recored and rankAward are
    /// recorded in mCurType; exchange and help open on top of whichever tab is current.
    /// </summary>
    private enum WidgetType
    {
        lottery,
        rank,
        award,
        recored,
        exchange,
        help,
        rankAward,
    }

    private bool[] mIsFirst = new bool[] {true,true,true,true};
    private bool mIsSkipShow = false;

    private Transform mTransform;
    private FUITexture mTittleTex;

    private GameObject mUserTittleRoot;
    private GameObject mResourceTittleRoot;

    private FUITexture mZhaohuanBg;
    private FUITexture mZhaohuanTittle;
    private GameObject mCardsEffectRoot;
    
    private GameObject mTabRoot;
    private GameObject mCommonRoot;

    //class btn
    private FUIButton mLotteryBtn;
    private FUIButton mRankBtn;
    private FUIButton mAwardBtn;
    private FUIButton mRecordBtn;
    private FUIButton mRankAwardBtn;
    /// <summary>
    /// Tab button currently drawn as selected. It is null until Start selects the lottery tab, and
    /// SetBtnState compares it by reference to ignore repeat clicks.
    /// </summary>
    private GameObject mLastSelectBtn;

    //commonr
    private FUIButton mExchangeBtn;
    private FUIButton mHelpBtn;
    private FUIButton mCloseBtn;

    //rolling tip
    private GameObject mRollingRoot;
    private FUILabel mRollingText;
    //wigets
    private TimeLimitLotteryReward mLotteryRewardView;
    /// <summary>
    /// The lottery widget is created once and afterwards only hidden and re-shown, so a non-null
    /// value here also means the widget exists.
    /// </summary>
    private GameObject mLotteryWidgetObj;
    //main camera
    private Camera mMainCamera;

    //widget root
    private Transform mWidgetRoot;

    //record cur type
    private WidgetType mCurType;

    //skip show...
    private GameObject mPnlSkillShow;

    protected override void Awake() 
    {
        base.Awake();
        this.mTransform = this.transform;
        this.mTittleTex = transform.Find("Content/tittle/tittle").GetComponent<FUITexture>();
        
        this.mUserTittleRoot = this.mTransform.Find("Content/userTittle/root/usertittle").gameObject;
        this.mResourceTittleRoot = this.mTransform.Find("Content/userTittle/root/resource").gameObject;

        this.mZhaohuanBg = transform.Find("Content/bg").GetComponent<FUITexture>();
        this.mZhaohuanTittle = transform.Find("Content/tittle/tittle").GetComponent<FUITexture>();
        this.mCardsEffectRoot = this.mTransform.Find("Content/cardEffectRoot").gameObject;

        this.mTabRoot = this.mTransform.Find("Content/tabBtns").gameObject;
        this.mCommonRoot = this.mTransform.Find("Content/commonBtns").gameObject;

        //init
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

        //widget root
        this.mWidgetRoot = this.mTransform.Find("Content/widgetRoot");

        //skip show...
        this.mPnlSkillShow = this.mTransform.Find("Content/SkipPanel").gameObject;
        this.mSkipTips = this.mTransform.Find("Content/SkipPanel/tips").GetComponent<FUILabel>();
        this.SetManuallyFinish();
		
		// The panel stays invisible from Awake until Start decides when to reveal it.
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		if(panel)
			panel.AlphaVisible = false;

        // Close requests from outside act only while the close button is active in the hierarchy.
        // During a draw, ShowOrCloseContent(false) switches off the common buttons root, so these
        // requests are ignored.
        this.CloseCallBack = new CallBack<GameObject>((go) => 
        {
            if(mCloseBtn.gameObject.activeInHierarchy)
            	OnCLoseClick(this.mCloseBtn.gameObject);
        });
    }

    protected override void Start() 
    {
        // When the base view has a combiner, the panel is revealed only on its completion call;
        // otherwise it is shown at once.
        if(this.AsyncCombiner != null)
        {
			this.AsyncCombiner.AddCompletionCall(new CallBack(()=>{
                				
				UIPanel panel = this.gameObject.GetComponent<UIPanel>();
				panel.AlphaVisible = true;
			}));
		}
		else
		{
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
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

        // The combiner must exist before OnLotteryClick runs below, because ShowWidget creates and
        // finishes a handle on it for every widget it shows.
        this.mCombiner = new AsyncCombiner();
        this.mCombiner.AddCompletionCall(Finish);
        
        // One handle per asset load below (background texture, title texture and card effect);
        // each load callback finishes its handle.
        AsyncCombiner.AsyncHandle hanle1 = this.mCombiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle hanle2 = this.mCombiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle hanle3 = this.mCombiner.CreateAsyncHandle();

        this.mZhaohuanBg.load("BgTexture/tex_1",new CallBack(hanle1.Finish),true);
        this.mZhaohuanTittle.load("TittleIcon/timeLimitLottery",new CallBack(hanle2.Finish),true);
        // The effect object is named Zhaohuan_jinka, which SkipLotteryAnim later looks up under
        // the effect root. InitEffect also hides that root until a draw starts.
        this.InitEffect("zhaohuan_chouka/Zhaohuan_xianshika","Zhaohuan_jinka",true,new Vector3(0,0,0),this.mCardsEffectRoot,new CallBack(hanle3.Finish));

        //user tittle 
        GameObject tittleObj = NGUITools.AddChild(this.mUserTittleRoot,this.ViewInfo.DicGet("UserTittle").gameObject);
        CommonUserTittle userTittle = tittleObj.AddComponent<CommonUserTittle>();
        //lottery btn click
        this.OnLotteryClick(this.mLotteryBtn.gameObject);

        this.mMainCamera = UICamera.mainCamera;

        // The rolling tips first start 13 seconds after the view starts, and Dispose removes this
        // timer.
        SetTimeout.add(13f,new CallBack(this.PlayRollingAnim),false,true);

        //init exchange btn
        int count = TimeLimitLotteryModel.inst.ExchangeGoodsList.size;
        if(count == 0)
            this.mExchangeBtn.gameObject.SetActive(false);
        else
            this.mExchangeBtn.gameObject.SetActive(true);

        mSkipTips.text = Lang.get("Lottery_SkipTip");
    }

    public override void Dispose()
    {
        base.Dispose();
        // Unity's object test is false once the view has been destroyed. A new delegate over the
        // same method and instance compares equal to the one added in Start.
        if(this)
            SetTimeout.remove(new CallBack(this.PlayRollingAnim),false);
    }

    /// <summary>
    /// Loads a UI effect under parent. Once loaded, it names, places and scales the effect, hides
    /// parent, then invokes call, which in Start finishes one combiner handle.
    /// </summary>
    void InitEffect(string path,string name,bool active,Vector3 vec,GameObject parent,CallBack call)
    {
        Loader.getUIEffect(path,parent.transform,new CallBack<DynamicGameObject>(
            (effect)=>
            {
                effect.name = name;
                effect.gameObject.SetActive(active);
                // Hiding the parent keeps the card effect off screen until
                // ShowOrCloseContent(false) turns the effect root on for a draw.
                parent.SetActive(false); 
                effect.transform.localPosition = vec;
                effect.transform.localScale = Vector3.one;
                effect.transform.localRotation = Quaternion.Euler(0,0,0);
                call();
            }
        )); 
    }

    /// <summary>
    /// Lets other code close the view through the same event dispatch as the back button.
    /// </summary>
    public void CloseLotteryView()
    {
        this.OnCLoseClick(this.mCloseBtn.gameObject);
    }
    //lottery btn click
    private void OnLotteryClick(GameObject go)
    {
        // SetBtnState returns true when this tab is already selected, so repeat clicks neither
        // reload nor close the widget.
        if(SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.lottery);
    }
    //rank btn click
    private void OnRankClick(GameObject go)
    {
        if(SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.rank);
    }
    //dropinfo btn click
    private void OnAwardClick(GameObject go)
    {
        if(SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.award);
    }
    private void OnRecordClick(GameObject go)
    {
        if(SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.recored);
    }
    private void OnExchangeClick(GameObject go)
    {
        // Exchange opens on top: no tab state changes, so the current tab widget stays open
        // beneath it.
        this.ShowWidget(WidgetType.exchange);
    }

    private void OnRankAwardClick(GameObject go)
    {
        if (SetBtnState(go))
            return;
        this.ShowWidget(WidgetType.rankAward);
    }

    //help
    private void OnHelpClick(GameObject go)
    {
        this.ShowWidget(WidgetType.help);
    }
    //close
    private void OnCLoseClick(GameObject go)
    {
        // The view does not hide itself here. It announces the close and asks the main UI to show,
        // leaving teardown to the listeners of these events.
        GlobalEvent.dispatch(eEventName.TimeLimitLotteryViewClose);
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }
    //set btn state
    private bool SetBtnState(GameObject go)
    {
        // Clicking the selected tab again returns true and changes nothing.
        if(this.mLastSelectBtn != null && this.mLastSelectBtn == go)
            return true;

        var btn = go.transform;
        // The clicked tab gets the normal child, the tab_red sprite and x = -51. The previous tab
        // gets the select child, tab_blue and x = -23.2, so the active tab sits 27.8 units further
        // left.
        btn.Find("normal").gameObject.SetActive(true);
        btn.Find("select").gameObject.SetActive(false);
        btn.GetComponent<UISprite>().spriteName = "tab_red";
        btn.GetComponent<FUIButton>().normalSprite = "tab_red";
        btn.localPosition = new Vector3(-51f,btn.localPosition.y,0);

        if(this.mLastSelectBtn != null)
        {
            btn = this.mLastSelectBtn.transform;
            btn.Find("normal").gameObject.SetActive(false);
            btn.Find("select").gameObject.SetActive(true);
            btn.GetComponent<UISprite>().spriteName = "tab_blue";
            btn.GetComponent<FUIButton>().normalSprite = "tab_blue";
            btn.localPosition = new Vector3(-23.2f,btn.localPosition.y,0);
        }
        // Stored only after both buttons are restyled, so the previous tab is still known above.
        this.mLastSelectBtn = go;

        return false;
    }

    //show widget
    private void ShowWidget(WidgetType type)
    {
        // For tab types, the previous type is saved before mCurType is overwritten, and then its
        // widget is closed. For example, going from rank to award closes RankWidget and then opens
        // the award widget.
        WidgetType preTye;
        switch(type)
        {
            case WidgetType.lottery:
                preTye = this.mCurType;
                this.mCurType = type;
                this.CloseWidget(preTye);
                this.ShowLotteryWidget();
                break;
            case WidgetType.rank:
                preTye = this.mCurType;
                this.mCurType = type;
                this.CloseWidget(preTye);
                this.ShowRankWidget();
                break;
            case WidgetType.award:
                preTye = this.mCurType;
                this.mCurType = type;
                this.CloseWidget(preTye);
                this.ShowAwardWidget();
                break;
            case WidgetType.recored:
                preTye = this.mCurType;
                this.mCurType = type;
                this.CloseWidget(preTye);
                break;
            case WidgetType.exchange:

                this.ShowExchangeWidget();
                break;
            case WidgetType.help:

                this.ShowRulesWidget();
                break;
            case WidgetType.rankAward:
                preTye = this.mCurType;
                this.mCurType = type;
                this.CloseWidget(preTye);
                this.ShowRankAwardWidget();
                break;
        }
        // Every call creates and immediately finishes one handle on mCombiner, including the
        // initial lottery selection in Start.
        this.mCombiner.CreateAsyncHandle().Finish();
    }

    private AsyncCombiner mCombiner;
    /// <summary>
    /// Closes the widget that belongs to a tab type. The lottery widget is only deactivated so
    /// ShowLotteryWidget can re-show the same instance; the others are closed by prefab name
    /// through CloseOneWidget.
    /// </summary>
    private void CloseWidget(WidgetType type)
    {
        switch(type)
        {
            case WidgetType.rank:
                this.CloseOneWidget("RankWidget");
                break;
            case WidgetType.award:
                this.CloseOneWidget("awardWidget");
                break;
            case WidgetType.lottery:
                if(this.mLotteryWidgetObj != null)
                    this.mLotteryWidgetObj.SetActive(false);
                break;
            case WidgetType.rankAward:
                this.CloseOneWidget("RankAwardWidget");
                break;
            case WidgetType.recored:
                break;
        }
    }

    /// <summary>
    /// Finds the first WidgetsList entry named after the prefab plus the "(Clone)" suffix Unity
    /// gives instantiated copies, deactivates it and calls Close. With no list or no match, nothing
    /// happens.
    /// </summary>
    private void CloseOneWidget(string name)
    {
        if(this.WidgetsList == null)
            return;
         name += "(Clone)";
        int count = this.WidgetsList.Count;
        for (int i = 0; i < count; i++)
        {
            if(this.WidgetsList[i].name == name)
            {
                this.WidgetsList[i].gameObject.SetActive(false);
                this.WidgetsList[i].Close();
                break;
            }
        }
    }
    #region ShowWidget

    //show Rules widget
    private void ShowRulesWidget()
    {
        var item = this.GetWidgets<TimeLimitRulesView>(this.ViewInfo.DicGet("RuleWidget"), this.mWidgetRoot);
    }

    //show lottery widget
    private void ShowLotteryWidget()
    {
        // After the first creation the widget is only reactivated, so its state carries across tab
        // switches.
        if (this.mLotteryWidgetObj != null)
        {
            this.mLotteryWidgetObj.gameObject.SetActive(true);
            return;
        }

        var rank = this.GetWidgets<TimeLimitRaffleView>(this.ViewInfo.DicGet("LotteryWidget"), this.mWidgetRoot);
        this.mLotteryWidgetObj = rank.gameObject;
    }

    //show rank widget
    private void ShowRankWidget()
    {
        var rank = this.GetWidgets<TimeLimitRankView>(this.ViewInfo.DicGet("RankWidget"), this.mWidgetRoot);
    }

    private void ShowRankAwardWidget()
    {
        var rankAward = this.GetWidgets<TimeLimitRankAwardview>(this.ViewInfo.DicGet("RankAwardWidget"), this.mWidgetRoot);
    }

    //show award widget
    private void ShowAwardWidget()
    {
        var award = this.GetWidgets<TimeLimitAwardView>(this.ViewInfo.DicGet("awardWidget"), this.mWidgetRoot);
    }

    //show exchange widget
    private void ShowExchangeWidget()
    {
        var exchange = this.GetWidgets<TimeLimitExchangeView>(this.ViewInfo.DicGet("exchangeWidget"), this.mWidgetRoot);
    }

    //show and active content
    public void ShowOrCloseContent(bool isshow)
    {
        // Switches between the normal screen and the draw. The background, tab bar, common
        // buttons, title and widget root follow isshow, while the card effect root takes the
        // opposite state. Returning to the screen also refreshes the rank on the lottery widget.
        this.mZhaohuanBg.gameObject.SetActive(isshow);
        this.mTabRoot.SetActive(isshow);
        this.mCommonRoot.SetActive(isshow);
        this.mTittleTex.transform.parent.gameObject.SetActive(isshow);
        this.mWidgetRoot.gameObject.SetActive(isshow);

        this.mCardsEffectRoot.gameObject.SetActive(!isshow);
        if(isshow) this.RefreshPointRank();
    }
    #endregion

    #region PlayLottery
    //play lottery
    public void Lottery(TimeLimitLotteryType _type)
    {
        // Draw requests go to the lottery widget and are dropped if it has not been created yet.
        if (this.mLotteryWidgetObj != null)
        {
            var rank = this.mLotteryWidgetObj.GetComponent<TimeLimitRaffleView>();
            rank.Lottery(_type);
        }
    }

    public void RefreshPointRank()
    {
        if (this.mLotteryWidgetObj != null)
        {
            var rank = this.mLotteryWidgetObj.GetComponent<TimeLimitRaffleView>();
            // Covers a lottery widget object that lacks the raffle component.
            if(rank != null)
                rank.RefreshRank();
        }
    }

    //play lottery animi
    public void PlayLotteryAnim(TimeLimitLotteryType _type)
    {
        // Clears the model's skip flag so each draw starts as not skipped; Update sets it again if
        // the player presses during the show.
        TimeLimitLotteryModel.inst.IsSkipLotteryShow = false;
        // The main UI camera stays off for the whole show. Either the timed step below or
        // SkipLotteryAnim turns it back on when the reward is displayed.
        this.mMainCamera.enabled = false;
        // The effect root is hidden here, but ShowOrCloseContent(false) on the next line activates
        // it, so the effect is visible during the draw.
        this.mCardsEffectRoot.gameObject.SetActive(false);
        this.ShowOrCloseContent(false);

        // A reward widget left from an earlier draw is closed before the new one is created.
        if (this.mLotteryRewardView != null)
            this.mLotteryRewardView.Close();

        DelayRun(0.3f,()=>
        {
            Audio.PlaySound("EffectUI/common_summon_light");   
        });


        // Seconds of light show before the reward widget appears. The skip panel stays up for this
        // span unless the player skips.
        float lightTime = 4.875f;

        SetSkipShow(true);

        DelayRun(lightTime, () =>
        {
            SetSkipShow(false);
            this.mMainCamera.enabled = true;
            this.mLotteryRewardView = this.GetWidgets<TimeLimitLotteryReward>(this.ViewInfo.DicGet("LotteryRewardContent"), this.transform);
            mLotteryRewardView.ShowReward(_type);
        });
    }

    #endregion

    #region Play Rolling Tip
    
    //rolling time
    private void PlayRollingAnim()
    {
        // With no queued tips, the banner is hidden and no text is moved.
        if(TimeLimitLotteryModel.inst.RollingTipsList.Count == 0)
        {
            this.mRollingRoot.SetActive(false);
            return;
        }

        // Tips are taken from the front of the model's list, so each one is shown once. Removing
        // by value takes the first equal string, which is this one.
        string text = TimeLimitLotteryModel.inst.RollingTipsList[0];

        TimeLimitLotteryModel.inst.RollingTipsList.Remove(text);

        this.mRollingRoot.SetActive(true);
        this.mRollingText.text = text;
        // The text starts at x = 753.45 and slides linearly to x = 0 over 8 seconds at a fixed y
        // of 262.
        this.mRollingText.transform.localPosition = new Vector3(753.45f,262,0);

        iTween.MoveTo(this.mRollingText.gameObject,iTween.Hash("position",new Vector3(0,262,0), "islocal", true, "time", 8, "easetype",iTween.EaseType.linear));

    }


    #endregion

    #region Skip show...

    /// <summary>
    /// mIsSkipShow enables the mouse check in Update, and the skip panel is visible for the same
    /// span.
    /// </summary>
    void SetSkipShow(bool bSkip)
    {
        mIsSkipShow = bSkip;
        mPnlSkillShow.SetActive(bSkip);
    }

    Animator m_AniLotteryShow;
    /// <summary>
    /// Jumps the card animation to its end and shows the reward at once, using the model's current
    /// lottery type rather than a passed-in type.
    /// </summary>
    void SkipLotteryAnim()
    {
        // Finds the effect object named in Start's InitEffect call and takes the first Animator in
        // it or its children.
        m_AniLotteryShow = mCardsEffectRoot.transform.Find("Zhaohuan_jinka").GetComponentInChildren<Animator>();
        // Without an Animator the method returns before clearing the skip state, so Update calls
        // it again on later frames while the button is held.
        if (m_AniLotteryShow == null)
            return;

        // Normalized time 1 on layer 0 places the state at its end.
        m_AniLotteryShow.Play("Zhaohuan_xianshika", 0, 1);

        SetSkipShow(false);
        this.mMainCamera.enabled = true;
        this.mLotteryRewardView = this.GetWidgets<TimeLimitLotteryReward>(this.ViewInfo.DicGet("LotteryRewardContent"), this.transform);
        mLotteryRewardView.ShowReward(TimeLimitLotteryModel.inst.CurLotteryType);
    }

    FUILabel mSkipTips;

    protected override void Update()
    {
        base.Update();

        // Holding the left mouse button skips only while the skip panel is up. SkipLotteryAnim
        // clears mIsSkipShow, so the skip happens on a single frame.
        if (mIsSkipShow)
        {
            if (Input.GetMouseButton(0))
            {
                Log.l("Pase the lottery show...");
                // Coroutines on this component are stopped before the skip, and then the model is
                // told the show was skipped.
                this.StopAllCoroutines();
                TimeLimitLotteryModel.inst.IsSkipLotteryShow = true;
                SkipLotteryAnim();
            }
        }
    }

    #endregion
}
