/*
 * Shows, hides and wires the main screen's activity entry buttons. Each Set…Enable or Show method
 * reads an activity model's open state, toggles its button's GameObject, refreshes its red dot
 * and, for many of them, calls mFirst.Reposition(). OnGlobalActivityOpen runs a batch of these
 * setters in one pass. The two time-limit lottery buttons also have per-tick countdown methods
 * that only touch GameObjects whose active state must change, and CheckLotteryCardsOpen schedules
 * its own later show or hide with DelayRun. BindingClick attaches a handler to each button, and
 * most handlers open their screen by dispatching a show event and MainUIClose through GlobalEvent,
 * tied together by a SyncUiEvent finished with TryFinish after the dispatches.
 */
using UnityEngine;

public partial class MainUIView : BaseView
{

    /// <summary>
    /// Shown only when the lottery model is open and the Saintia activity model allows the Lottery
    /// entry on the main view. args is never read; the params signature lets the method be called
    /// with or without event arguments. mFirst is repositioned only on the show path, not after
    /// hiding.
    /// </summary>
    private void SetSaintiaLotteryEnable(params object[] args)
    {
        if (SaintiaLotteryModel.Inst.IsOpen && SaintiaActivityModel.Inst.CheckShowInMainView(SaintiaActivtyType.Lottery))
        {
            mSaintiaLotteryBtn.gameObject.SetActive(true);
            SetSaintiaLotteryRed();
            mFirst.Reposition();
        }
        else
            mSaintiaLotteryBtn.gameObject.SetActive(false);
    }

    private void SetSaintiaCopyEnable(params object[] args)
    {
        // Needs all three checks: model open, IsShowIcon(), and the Saintia activity model
        // allowing the Copy entry; failing any one hides the button.
        if (SaintiaCopyModel.Inst.IsOpen && SaintiaCopyModel.Inst.IsShowIcon() && SaintiaActivityModel.Inst.CheckShowInMainView(SaintiaActivtyType.Copy))
        {
            mSaintiaCopyBtn.gameObject.SetActive(true);
            SetSaintiaCopyRed();
            mFirst.Reposition();
        }
        else
            mSaintiaCopyBtn.gameObject.SetActive(false);
    }

    private void SetLuckSummonEnable(params object[] args)
    {
        if (LuckSummonModel.Inst.IsOpen())
        {
            mLuckSummonBtn.gameObject.SetActive(true);
            SetLuckSummonRed();
            mFirst.Reposition();
        }
        else
            mLuckSummonBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike the neighbouring setters this one takes no args and never calls mFirst.Reposition().
    /// </summary>
    void SetGoldFlipEnable()
    {
        // The function-open check is given the button's own GameObject along with the fun type,
        // and the model's isOpen() must also be true.
        if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GoldFlip, mGoldFlip.gameObject) && GoldFlipModel.Inst.isOpen()){
            mGoldFlip.gameObject.SetActive(true);
            // The child named "point" is the red dot, set from ChakeRed().
            mGoldFlip.transform.Find("point").gameObject.SetActive(GoldFlipModel.Inst.ChakeRed());
        }else{
            mGoldFlip.gameObject.SetActive(false);
        }
    }

    void SetNewYearActsEnable(params object[] args)
    {
        if (NewYearActsModel.Inst.isOpen())
        {
            mNewYearActs.gameObject.SetActive(true);
            // The "red" child is the red dot; CheckRedPoint is called with true.
            mNewYearActs.transform.Find("red").gameObject.SetActive(NewYearActsModel.Inst.CheckRedPoint(true));
            mFirst.Reposition();
        }
        else
        {
            mNewYearActs.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Recomputes every activity entry in one pass. The three time-limit lottery checks are
    /// separate ifs, not an else-if chain, so when more than one flag is true the last matching one
    /// decides: with IsCloseActive and IsInActiveTime both true the button ends shown with its
    /// timer hidden. If none is true the button keeps its current state.
    /// </summary>
    void OnGlobalActivityOpen(params object[] args)
    {
        //限时招募
        if (TimeLimitLotteryModel.inst.IsCloseActive)
        {
            mTimeLimitLottery.gameObject.SetActive(false);
        }
        if (TimeLimitLotteryModel.inst.IsInPreTime)
        {
            mTimeLimitLottery.gameObject.SetActive(true);
            mTimeLimietLotteryTime.gameObject.SetActive(true);
            // The label is the pre-start countdown formatted as h:m:s, followed by the localized
            // ScriptLang_338 text.
            mTimeLimietLotteryTime.text = Utils.SecondFormatTohhmmss(TimeLimitLotteryModel.inst.PreCDTime, "h:m:s") + Lang.get("ScriptLang_338");
        }
        if (TimeLimitLotteryModel.inst.IsInActiveTime)
        {
            mTimeLimitLottery.gameObject.SetActive(true);
            mTimeLimietLotteryTime.gameObject.SetActive(false);
        }

        //许愿池
        SetWishingWellEnable();

        SetTimeSpeciaLotteryShow();

        SetKlotskiEnable();

        SetLapaEnable();

        // Placed after the lottery, wishing well, special lottery, Klotski and Lapa updates;
        // SetTimeSpeciaLotteryShow never repositions, so its change is laid out here. Of the later
        // setters shown in this file, Fish, LuckSummon, NewYearActs, SaintiaCopy and
        // SaintiaLottery reposition on their own when shown, and GoldFlip does not.
        mFirst.Reposition();

        //OceanColumns
        SetOceanColumnsEnable();

        SetHappyGashaponEnable();

        SetTopicLotteryEnable();

        SetSpinPartyEnable();

        SetEliminateEnable();

        SetClimbTower();

        SetArcheryEnable();

        SetLimitorceShow();

        SetHappyBuyEnable();

        SetFishEnable();

        SetLuckSummonEnable();
        SetGoldFlipEnable();
        SetNewYearActsEnable();
        SetSaintiaCopyEnable();
        SetSaintiaActivityEnable();
        SetSaintiaLotteryEnable();
    }

    /// <summary>
    /// Shows the lottery-cards button for the current window and arranges the next change with
    /// DelayRun. Delays are differences of getNowUnixTime values: with timeEnd 1000 and now 940 the
    /// button is hidden after 60. A zero or negative difference schedules nothing, so if the start
    /// time has already passed while IsInActiveTime is false, the button stays hidden until this
    /// method runs again.
    /// </summary>
    void CheckLotteryCardsOpen()
    {
        ActLotteryCardsModel curModel = ActLotteryCardsModel.inst;
        bool bOpen = curModel.IsInActiveTime;
        btnLotteryCards.gameObject.SetActive(bOpen);
        if (bOpen) // 修改界面背景
        {
            // The texture path is the folder "ActLotteryCards/" plus the model's strMainIcon,
            // loaded each time the button is shown.
            string strIconName = "ActLotteryCards/" + curModel.strMainIcon;
            texLotteryCards.load(strIconName);
            //到期关闭
            long nowTiem = STime.getNowUnixTime();
            long fDelayTime = curModel.timeEnd - nowTiem;
            if (fDelayTime > 0)
            {
                DelayRun(fDelayTime, () =>
                {
                    btnLotteryCards.gameObject.SetActive(false);
                });
            }
        }
        else
        {
            long curTime = STime.getNowUnixTime();
            long fDelayTime = curModel.timeStart - curTime;
            if (fDelayTime > 0)
            {
                // The lambda reads curModel when it runs, so strMainIcon is taken at that later
                // time, not when the timer is set.
                DelayRun(fDelayTime, () =>
                {
                    btnLotteryCards.gameObject.SetActive(true);
                    string strIconName = "ActLotteryCards/" + curModel.strMainIcon;
                    texLotteryCards.load(strIconName);
                });
            }
        }
    }
    /// <summary>
    /// Same three independent checks as the time-limit lottery block in OnGlobalActivityOpen, so
    /// the last true flag wins; it does not reposition mFirst itself. The pre-start label goes
    /// through the TimeSpecial_openTip format with the h:m:s countdown as its argument.
    /// </summary>
    void SetTimeSpeciaLotteryShow()
    {
        if (TimeLimitSpeciaModel.inst.IsCloseActive)
        {
            mTimeSpeciaLottery.gameObject.SetActive(false);
        }
        if (TimeLimitSpeciaModel.inst.IsInPreTime)
        {
            mTimeSpeciaLottery.gameObject.SetActive(true);
            mTimeSpeciaLotteryTime.gameObject.SetActive(true);
            mTimeSpeciaLotteryTime.text = Lang.get("TimeSpecial_openTip", Utils.SecondFormatTohhmmss(TimeLimitSpeciaModel.inst.PreCDTime, "h:m:s"));
        }
        if (TimeLimitSpeciaModel.inst.IsInActiveTime)
        {
            mTimeSpeciaLottery.gameObject.SetActive(true);
            mTimeSpeciaLotteryTime.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Per-tick update for the time-limit lottery button. The else-if chain gives pre-start
    /// priority over active, then over, then closed. Each branch changes a GameObject only when its
    /// active state differs, so mFirst.Reposition() runs on a real change and not on every tick.
    /// During pre-start the label text is rewritten on every call.
    /// </summary>
    void TimeLimitLotteryCountDown()
    {
        if (TimeLimitLotteryModel.inst.IsInPreTime)
        {
            // activeInHierarchy is also false when any parent is inactive, so this test can trip
            // even if the timer itself is switched on; the branch then turns both the button and
            // the timer on.
            if (mTimeLimietLotteryTime.gameObject.activeInHierarchy == false)
            {
                mTimeLimitLottery.gameObject.SetActive(true);
                mTimeLimietLotteryTime.gameObject.SetActive(true);
                mFirst.Reposition();
            }
            mTimeLimietLotteryTime.text = Utils.SecondFormatTohhmmss(TimeLimitLotteryModel.inst.PreCDTime, "h:m:s") + Lang.get("ScriptLang_338");
        }
        else if (TimeLimitLotteryModel.inst.IsInActiveTime)
        {
            if (mTimeLimietLotteryTime.gameObject.activeInHierarchy) mTimeLimietLotteryTime.gameObject.SetActive(false);
            if (mTimeLimitLottery.gameObject.activeInHierarchy == false)
            {
                mTimeLimitLottery.gameObject.SetActive(true);
                mFirst.Reposition();
            }
        }
        else if (TimeLimitLotteryModel.inst.IsActivityOver)
        {
            // After the activity is over the button stays visible with the timer hidden; only the
            // IsCloseActive branch removes it.
            if (mTimeLimietLotteryTime.gameObject.activeInHierarchy) mTimeLimietLotteryTime.gameObject.SetActive(false);
            if (mTimeLimitLottery.gameObject.activeInHierarchy == false)
            {
                mTimeLimitLottery.gameObject.SetActive(true);
                mFirst.Reposition();
            }
        }
        else if (TimeLimitLotteryModel.inst.IsCloseActive)
        {
            if (mTimeLimitLottery.gameObject.activeInHierarchy)
            {
                mTimeLimitLottery.gameObject.SetActive(false);
                mFirst.Reposition();
            }
        }
    }

    /// <summary>
    /// Mirrors TimeLimitLotteryCountDown for the special lottery, but never calls
    /// mFirst.Reposition(). In pre-start the label is rebuilt as countdown plus ScriptLang_338, the
    /// same shape as the time-limit lottery label.
    /// </summary>
    void TimeSpeciaCountDown()
    {
        if (TimeLimitSpeciaModel.inst.IsInPreTime)
        {
            if (mTimeSpeciaLotteryTime.gameObject.activeInHierarchy == false)
            {
                mTimeSpeciaLottery.gameObject.SetActive(true);
                mTimeSpeciaLotteryTime.gameObject.SetActive(true);
            }
            mTimeSpeciaLotteryTime.text = Utils.SecondFormatTohhmmss(TimeLimitSpeciaModel.inst.PreCDTime, "h:m:s") + Lang.get("ScriptLang_338");
        }
        else if (TimeLimitSpeciaModel.inst.IsInActiveTime)
        {
            if (mTimeSpeciaLotteryTime.gameObject.activeInHierarchy) mTimeSpeciaLotteryTime.gameObject.SetActive(false);
            if (!mTimeSpeciaLottery.gameObject.activeInHierarchy)
            {
                mTimeSpeciaLottery.gameObject.SetActive(true);
            }
        }
        else if (TimeLimitSpeciaModel.inst.IsActivityOver)
        {
            if (mTimeSpeciaLotteryTime.gameObject.activeInHierarchy) mTimeSpeciaLotteryTime.gameObject.SetActive(false);
            if (!mTimeSpeciaLottery.gameObject.activeInHierarchy)
            {
                mTimeSpeciaLottery.gameObject.SetActive(true);
            }
        }
        else if (TimeLimitSpeciaModel.inst.IsCloseActive)
        {
            if (mTimeSpeciaLottery.gameObject.activeInHierarchy)
            {
                mTimeSpeciaLottery.gameObject.SetActive(false);
            }
        }
    }
    void W2CheckCDTime()
    {
    }

    /// <summary>
    /// Only ever hides the button. Once the current time reaches StartTime + RunningTime (start
    /// 1000 and running 3600 means hidden from 4600 on), the button is turned off and ActOpenOrNot
    /// is cleared, so later calls skip the time check.
    /// </summary>
    void RegressionShow()
    {
        if (RegressionModel.inst.ActOpenOrNot)
        {
            if (STime.getNowUnixTime() >= RegressionModel.inst.StartTime + RegressionModel.inst.RunningTime)
            {
                mRegression.gameObject.SetActive(false);
                RegressionModel.inst.ActOpenOrNot = false;
            }
        }
    }

    void FindResourceShow()
    {
        // All three RetrieveResourceModel checks must pass; whenever the button is shown, its
        // "point" red dot is switched on.
        if (RetrieveResourceModel.inst.isopen && RetrieveResourceModel.inst.Check() && RetrieveResourceModel.inst.IsVisible())
        {
            mFindResource.gameObject.SetActive(true);
            mFindResource.transform.Find("point").gameObject.SetActive(true);
        }else
            mFindResource.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the button unconditionally; the argument array is not read.
    /// </summary>
    void RetrieverResourceOver(object[] arg)
    {
        mFindResource.gameObject.SetActive(false);
    }

    void SetFishEnable(params object[] args)
    {
        if (FishingModel.inst.IsOpen())
        {
            mFishingBtn.gameObject.SetActive(true);
            SetFishRed();
            mFirst.Reposition();
        }
        else
            mFishingBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the steward button and refreshes its red dot, without repositioning mFirst.
    /// </summary>
    void SetSaintStewarEnable(params object[] args)
    {
        if (SaintStewardModel.Inst.IsOpen())
        {
            SaintStewardBtn.gameObject.SetActive(true);
            SetSaintStewardRed();
        }
        else
            SaintStewardBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Attaches one click handler per button. Each is a plain assignment, so running BindingClick
    /// again replaces handlers rather than adding duplicates.
    /// </summary>
    void BindingClick()
    {
        //OceanColumns
        mOceanColumnsBtn.OnClickCallback = OnOceanClick;

        mMissYarn.OnClickCallback = MissYarnOnClick;

        mLevel.OnClickCallback = OnClickLevel;
        mArenaSystem.OnClickCallback = OnClickArenaSystem;
        mRegression.OnClickCallback = OnClickRegression;
        mLottery.OnClickCallback = OnClickLottery;
        mNotice.OnClickCallback = OnClickNotice;
        mHandBook.OnClickCallback = OnClickHandBook;
        mHelper.OnClickCallback = OnClickHelper;
        SaintStewardBtn.OnClickCallback = OnClickSaintSteward;
        mArmy.OnClickCallback = OnClickArmy;
        mBuddySystem.OnClickCallback = OnClickBuddySystem;
        mRank.OnClickCallback = OnClickRank;
        mHOF.OnClickCallback = OnClickHOF;
        mClothTrial.OnClickCallback = OnClickClothTrial;
        mEmail.OnClickCallback = OnClickEmail;
        mFansBtn.OnClickCallback = OnClickFans;
        mChat.OnClickCallback = OnClickChat;
        mReCharge.OnClickCallback = OnClickReCharge;
        mFete.OnClickCallback = OnClickFete;
        mActivity.OnClickCallback = OnClickActivity;
        mQuestion.OnClickCallback = OnClickQuestion;
        // Both question buttons share OnClickQuestion.
        mAllSerQuestion.OnClickCallback = OnClickQuestion;
        mSevenDayLogin.OnClickCallback = OnClickSevendayLogin;
        mSevenDay.OnClickCallback = OnClickSevenday;
        mFirstCharge.OnClickCallback = OnClickFirstCharge;
        mSignIn.OnClickCallback = OnClickSignInBtn;
        mStore.OnClickCallback = OnClickStore;
        mTaskSystem.OnClickCallback = OnClickTask;
        mBag.OnClickCallback = OnClickBag;
        mRoleInfo.OnClickCallback = OnClickRoleInfo;


        mTimeLimitLottery.OnClickCallback = OnClickTimeLimitLottery;
        mTimeSpeciaLottery.OnClickCallback = OnClickTimeSpeciaLottery;

        mWishingWell.OnClickCallback = OnClickWishingWell;

        m_VIPGiftBtn.OnClickCallback = OnClickVIPGift;

        //新功能预告
        mGuidepost.OnClickCallback = OnClickNewFunc;
        // The new-function guidepost is refreshed right after its handler is attached.
        OnRefreshNewFunc();

        mLoginActivity.OnClickCallback = OnClickLoginActivity;

        KikiPrankBtn.OnClickCallback = OnClickKikiPrankBtn;

        //7月版本周年石中剑主题
        mAnniversaryMoodsKingBtn.OnClickCallback = OnClickAnniversaryMoodsKing;


        //////7月周年灵魂抽奖入口
        mSoulBoxLottery.OnClickCallback = ClickSoulBoxLottery;

        mStolelPractice.OnClickCallback = StolelPracticeOnClick;

        mSuperCarnival.OnClickCallback = SuperCarnivalOnClick;

        //7月周年庆年货礼包
        mYearGift.OnClickCallback = OnClickYearGift;

        mKlotskiBtn.OnClickCallback = OnClickKlotski;

        btnLotteryCards.OnClickCallback = OnLotteryCards;

        mMagicMirror.OnClickCallback = OnClickMagicMirror;

        mEliminateBtn.OnClickCallback = OnClickEliminate;

        mGroupBuyBtn.OnClickCallback = OnClickGroupBuy;


        PlayerCall.OnClickCallback = OnPlayerCallClicked;

        //十周年活动入口 – 礼包购买
        mAnniversaryGift.OnClickCallback = OnClickAnniversaryGift;
        mAnniversaryCake.OnClickCallback = OnClickAnniversaryCake;

        mHappyGashapon.OnClickCallback = OnClickHappyGashapon;

        mTopicLottery.OnClickCallback = OnClickTopicLottery;

        mWishingTree.OnClickCallback = OnClickWishingTree;
        PuzzleButton.OnClickCallback = OnPuzzleClicked;

        mLuckSummonBtn.OnClickCallback = OnClickLuckSummon;

        mLapaBtn.OnClickCallback = OnLapaClick;

        mClimbTower.OnClickCallback =  OnClickClimbTower;

        mFindResource.OnClickCallback = OnClickFindResource;
        mSpinParty.OnClickCallback = OnClickSpinParty;

        mSnowman.OnClickCallback = OnClickSnowman;
        mLimitorceSummon.OnClickCallback = OnClickLimitorceSummon;

        mHappyBuy.OnClickCallback = OnClickHappyBuy;

        mFishingBtn.OnClickCallback = OnClickFishing;

        mArcheryBtn.OnClickCallback = OnClickArcheryBtn;

        mGoldFlip.OnClickCallback = OnclickGlodFlip;

        mNewYearActs.OnClickCallback = OnClickNewYearActs;

        mSaintiaActivityBtn.OnClickCallback = OnClickSaintiaActivity;

        mSaintiaLotteryBtn.OnClickCallback = OnClickSaintiaLottery;

        mSaintiaCopyBtn.OnClickCallback = OnClickSaintiaCopy;
    }

    /// <summary>
    /// The button's active state follows IsOpen directly; the red dot and the reposition happen
    /// only when it is open.
    /// </summary>
    void SetGroupBuyActive(params object[] args)
    {
        GroupBuyModel temModel = GroupBuyModel.inst;
        bool bOpen = temModel.IsOpen;
        mGroupBuyBtn.transform.gameObject.SetActive(bOpen);
        if (bOpen)
        {
            SetGroupBuyRed();
            mFirst.Reposition();
        }
    }

    private void OnClickHappyGashapon(GameObject arg0)
    {
        // The show event is dispatched without the SyncUiEvent; only MainUIClose carries it.
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.HappyGashaponShow);
        GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    /// <summary>
    /// MainUIClose is not dispatched directly here. It is sent from the completion call registered
    /// on the Combiner, and that dispatch passes the same SyncUiEvent. The show event carries the
    /// SyncUiEvent, and TryFinish follows both.
    /// </summary>
    private void OnClickTopicLottery(GameObject arg0)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(()=> {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.TopicLotteryViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    private void SetGroupBuyRed(params object[] arg)
    {
        // The red dot reads the static GroupBuyModel.isRedPoint, not a member of
        // GroupBuyModel.inst.
        mGroupBuyBtn.transform.Find("point").gameObject.SetActive(GroupBuyModel.isRedPoint);
    }

    void  OnclickGlodFlip(GameObject go)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        // Same completion-call pattern as OnClickTopicLottery.
        syncUiEvent.Combiner.AddCompletionCall(() => {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.GoldFlipViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }
    void OnClickNewYearActs(GameObject go)
    {
        // Opens the New Year screen without a SyncUiEvent and without closing the main UI.
        GlobalEvent.dispatch(eEventName.NewYearActsViewShow);
    }

    void OnClickArcheryBtn(GameObject gameObj)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        // Same completion-call pattern as OnClickTopicLottery, as are the three Saintia handlers
        // below.
        syncUiEvent.Combiner.AddCompletionCall(() =>
        {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.ArcheryViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    void OnClickSaintiaActivity(GameObject gameObj)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(() => {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.SaintiaActivityViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    void OnClickSaintiaLottery(GameObject gameObj)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(() => {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.SaintiaLotteryShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    void OnClickSaintiaCopy(GameObject obj)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(() => {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.SaintiaCopyViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    void OnClickGroupBuy(GameObject arg)
    {
        // IsOpen is checked again at tap time. If the activity ended after the button was shown,
        // the tap hides the button, re-lays mFirst and shows the act-over tip instead.
        if (GroupBuyModel.inst.IsOpen)
        {
            SyncUiEvent syncUiEvent = new SyncUiEvent();
            //先执行的sendnotification，ui还没有hide，所以这个地方ui会在其他事件里面被关掉
            GlobalEvent.dispatch(eEventName.GroupBuyShow);
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
            syncUiEvent.TryFinish();
        }
        else
        {
            mGroupBuyBtn.transform.gameObject.SetActive(false);
            mFirst.Reposition();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_ActOver"));
        }
    }
    void OnClickAnniversaryCake(GameObject arg)
    {
        // Same act-over handling as OnClickGroupBuy, but on the open path the screen is dispatched
        // alone, without closing the main UI.
        if (AnniversarySnowmanModel.inst.IsOpen())
            GlobalEvent.dispatch(eEventName.AnniversarySnowmanShow);
        else
        {
            mAnniversaryCake.transform.gameObject.SetActive(false);
            mFirst.Reposition();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_ActOver"));
        }
    }
    private void OnClickHappyBuy(GameObject arg0)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        syncUiEvent.Combiner.AddCompletionCall(() => {
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        });
        GlobalEvent.dispatch(eEventName.HappyBuyViewShow, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    void OnClickFishing(GameObject arg0)
    {
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.FishingViewShow);
        GlobalEvent.dispatch(eEventName.MainUIClose);
        syncUiEvent.TryFinish();
        Log.l("--->点击了按钮");
    }

    /// <summary>
    /// Guarded by m_canClickLevel, so a tap while one level opening is pending returns at once.
    /// Nothing happens unless GuideModel.inst.CheckGuideOpen() returns true; a BI step is then sent
    /// before the PVE open check.
    /// </summary>
    void OnClickLevel(GameObject g)
    {
        if (m_canClickLevel == false)
        {
            return;
        }
        if (GuideModel.inst.CheckGuideOpen())
        {
            SDKHandler.inst.SendBIStep(eBIStep.ClientClickBtn, "0");
            // ui功能开启引导
            bool canEnter = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PVE, null);
            if (canEnter)
            {
                // The flag is cleared only when the screen opens, so a locked tap leaves later taps free.
                m_canClickLevel = false;
                // The UI is locked first. The four events then share one SyncUiEvent: the level
                // show, and the closes of the main UI, rolling tips and role title.
                LockUI(true, "", 0);
                SyncUiEvent syncUiEvent = new SyncUiEvent();
                syncUiEvent.Combiner.AddCompletionCall(() =>
                {
                    m_canClickLevel = true;
                });
                GlobalEvent.dispatch(eEventName.LevelShow, syncUiEvent);
                GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
                GlobalEvent.dispatch(eEventName.RollingTipsClose, syncUiEvent);
                GlobalEvent.dispatch(eEventName.RoleTitleClose, syncUiEvent);                
                syncUiEvent.TryFinish();
            }
        }
    }

    void OnClickYearGift(GameObject arg)
    {
        if (YearGiftModel.inst.IsOpen())
            GlobalEvent.dispatch(eEventName.YearGiftShow);
        else
        {
            // On the act-over path the button is hidden but mFirst is not repositioned, unlike
            // OnClickGroupBuy.
            mYearGift.gameObject.SetActive(false);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_ActOver"));
        }
    }

    void OnLotteryCards(GameObject arg)
    {
        // Show and close both carry the same SyncUiEvent, which is finished after both dispatches.
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.ActLotteryCardsShow, syncUiEvent);
        GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        syncUiEvent.TryFinish();
    }

    /// <summary>
    /// The GM switch for the arena is checked first and returns silently when it fails. With Arena
    /// open, three cases follow. When ArenaMore is open, arena CD info and then arena-more info are
    /// fetched before the chooser shows. When GalaxyBattle is open, the chooser shows at once.
    /// Otherwise the arena screen opens directly while the main UI and main component UI close.
    /// </summary>
    void OnClickArenaSystem(GameObject g)
    {
        if (!FunOpenModel.inst.CheckGMFun(GMFunEnum.arena, true))
            return;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))
        {
            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArenaMore))
            {
                //竞技场和银河战场都开启时，才进入此处
                GameNetBase.getNet<ArenaNet>().GetArenaCDInfo(
                    (object go) =>
                    {
                        // The chooser is shown only from this inner callback, after both network
                        // replies have arrived.
                        GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(() =>
                        {
                            GlobalEvent.dispatch(eEventName.ArenaChooseShow);
                        });
                    });
            }
            else if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyBattle))
            {
                //银河战场开启
                GlobalEvent.dispatch(eEventName.ArenaChooseShow);
            }
            else
            {
                //竞技场开启，银河战场未开启
                LockUI(true, this + " -> OnClickArenaSystem", 1);
                SyncUiEvent syncUiEvent = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.ArenaViewShow, syncUiEvent);
                GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
                GlobalEvent.dispatch(eEventName.MainCompentUIClose, syncUiEvent);                
                syncUiEvent.TryFinish();
            }
        }
        else
        {
            // Arena not yet open: a small tip with the openArena text, positioned at Vector3.zero.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openArena"), Vector3.zero);
        }
    }
    void OnClickRegression(GameObject g)
    {
        // Uses the LockUI overload whose first argument is the caller string, unlike the calls in
        // OnClickLevel and OnClickArenaSystem.
        LockUI(this + " -> OnClickRegression", true, "", 2);
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.RegressionShow, syncUiEvent);
        GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        GlobalEvent.dispatch(eEventName.UserTitleClose, syncUiEvent);        
        syncUiEvent.TryFinish();
    }

    /// <summary>
    /// Opens the arena-more screen and also closes the main UI, the user title and the arena
    /// chooser. When ArenaMore is not open, the tip text comes from ArenaMoreModel.Inst.tips().
    /// </summary>
    void OnClickArenaMore(GameObject g)
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArenaMore))
        {
            SyncUiEvent syncUiEvent = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.ArenaMoreViewShow, syncUiEvent);
            GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
            GlobalEvent.dispatch(eEventName.UserTitleClose, syncUiEvent);
            GlobalEvent.dispatch(eEventName.ArenaChooseClose, syncUiEvent);            
            syncUiEvent.TryFinish();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, ArenaMoreModel.Inst.tips());
        }
    }

}
