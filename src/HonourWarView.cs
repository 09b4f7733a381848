/*
 * Builds the main screen of the HonourWar feature. Awake caches child widgets and keeps the panel
 * invisible. Start wires global events and calls InitView, which shows or hides buttons and loads
 * one stage widget (enroll, sifting or finals) into mViewRoot according to HonourWarModel's stage
 * and enrolment. Each asynchronous load raises loadCount and lowers it in LoadOver, so Finish runs
 * once the background and the stage widget have reported back. Button clicks are routed by
 * GameObject name; most fetch data through HonourWarNet and then open a sub-view under mViewRoot,
 * holding a UI lock keyed by a short tag until the sub-view arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;
using Lorbebex;

public class HonourWarView : BaseView
{

    #region UI组件

    private Transform mContent;
    private Transform coinRoot;
    private Transform mBtnRoot;
    private Transform mViewRoot;
    private FUITexture mBg;
    private FUITexture mLeftRole;
    private FUITexture mRightRole;
    /// <summary>
    /// Badge objects for each button pair: index 0 is the copy under the right column and index 1
    /// the copy under the bottom column, and the Set*RedPoint methods always toggle both together.
    /// </summary>
    private GameObject[] mGuessRedPoint = new GameObject[2];
    private GameObject[] mSupportPoint = new GameObject[2];
    private GameObject[] mRankAwardRedPoint = new GameObject[2];
    private FUIButton btn_support;
    private FUIButton btn_guess;
    private FUIButton btn_report;
    private FUIButton btn_rank;
    private FUIButton btn_integralAward;
    private FUIButton btn_thisTimeRank;
    private FUIButton btn_rank_award;
    private FUIButton btn_everKing;
    private FUIButton btn_lineup;
    private UIGrid mLeftGrid;

    private HonourWarModel mModel;
    private HonourWarEnroll mHonourWarEnroll;
    private HonourWarSifting mHonourWarSifting;
    private HonourWarFinals mHonourWarFinals;

    /// <summary>
    /// Number of asynchronous load groups still pending; each increment is paired with one LoadOver
    /// call from that group's AsyncCombiner, and Finish runs when it drops to zero or below.
    /// </summary>
    private int loadCount = 0;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        mContent = find<Transform>(transform,"Content");

        mBg = find<FUITexture>(mContent, "bg");

        mLeftRole = find<FUITexture>(mContent, "bg/left");
        mRightRole = find<FUITexture>(mContent, "bg/right");
        coinRoot = find<Transform>(mContent, "coinRoot/panel");
        mBtnRoot = find<Transform>(mContent, "btnRoot");
        mViewRoot = find<Transform>(mContent, "viewRoot");
        btn_support = find<FUIButton>(mBtnRoot, "right/btn_support");
        btn_guess = find<FUIButton>(mBtnRoot, "right/btn_guess");
        btn_report = find<FUIButton>(mBtnRoot, "right/btn_report");
        btn_rank = find<FUIButton>(mBtnRoot, "right/btn_rank");
        btn_thisTimeRank = find<FUIButton>(mBtnRoot, "left/btn_thisTimeRank");
        btn_integralAward = find<FUIButton>(mBtnRoot, "right/btn_integralAward");
        btn_lineup = find<FUIButton>(mBtnRoot, "left/btn_lineup");
        btn_rank_award = find<FUIButton>(mBtnRoot, "bottom/btn_rank_award");
        mLeftGrid = find<UIGrid>(mBtnRoot, "left");

        // Both copies of each red point are looked up here, although InitView shows at most one of
        // the two columns in most stages.
        mGuessRedPoint[0] = mBtnRoot.Find("right/btn_guess/redPoint").gameObject;
        mGuessRedPoint[1] = mBtnRoot.Find("bottom/btn_guess/redPoint").gameObject;
        mSupportPoint[0] = mBtnRoot.Find("right/btn_support/redPoint").gameObject;
        mSupportPoint[1] = mBtnRoot.Find("bottom/btn_support/redPoint").gameObject;
        mRankAwardRedPoint[0] = mBtnRoot.Find("right/btn_integralAward/redPoint").gameObject;
        mRankAwardRedPoint[1] = mBtnRoot.Find("bottom/btn_rank_award/redPoint").gameObject;
        btn_everKing = transform.Find("Content/btnRoot/right/btn_everKing").GetComponent<FUIButton>();
        Log.l(btn_everKing);
        mModel = HonourWarModel.inst;
        SetManuallyFinish();
        UIPanel uiPanel = gameObject.GetComponent<UIPanel>();
        // The panel stays invisible until Start reveals it, either when the base AsyncCombiner
        // completes or at once when there is none.
        uiPanel.AlphaVisible = false;
    }

    protected override void Start()
    {
        base.Start();
        // When the base view has an AsyncCombiner, the reveal is deferred to that combiner's
        // completion so the screen does not appear half-built.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(()=> 
            {
                UIPanel uiPanel = gameObject.GetComponent<UIPanel>();
                uiPanel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel uiPanel = gameObject.GetComponent<UIPanel>();
            uiPanel.AlphaVisible = true;
        }
       
        // This load group covers only the background texture; mBg.load's callback finishes its
        // handle, and the stage widget loaded in InitView adds its own group.
        loadCount++;
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(LoadOver);
        AsyncCombiner.AsyncHandle handle = asyncCombiner.CreateAsyncHandle();
        mBg.load("BgTexture/honourWarBg1", handle.Finish, true);
        // The title bar is set to show three currencies, including the HonourWar coin.
        CommonUserTittle title = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTittle"], coinRoot);
        title.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.HonourWarCoin);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HonourWarRedPointRefresh, OnRedPointRefresh);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HonourWarStageRefresh, OnStageRefresh);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HonourWarPointRefresh, OnPointRefresh);
        // Zeroes the model's MyTodayPoint after the delay that GameUtils.GetNextDaySeconds returns
        // for this argument.
        int seconds = GameUtils.GetNextDaySeconds(21);
            DelayRun(seconds, () =>
            {
                HonourWarModel.inst.MyTodayPoint = 0;
            });

        mModel.IsRedRefresh = false;
        InitView();
    }

    #endregion


    #region 按钮事件
    private void InitView()
    {
        // GetComponentsInChildren without includeInactive returns only active buttons, so a button
        // that is hidden at this moment gets no OnBtnClick callback from this pass.
        FUIButton[] btnList = mBtnRoot.GetComponentsInChildren<FUIButton>();
        for (int i = 0; i < btnList.Length; i++)
        {
            btnList[i].OnClickCallback = OnBtnClick;
        }
        SetWinnerBtnShow();

        // btn_support's parent is the right column, so during Rest or Enroll in the first phase
        // the whole right column, the edition-rank button and the report button are hidden
        // together.
        if (HonourWarModel.inst.IsFirstPhase && (HonourWarModel.inst.currentStage == HonourWarStage.Rest || HonourWarModel.inst.currentStage == HonourWarStage.Enroll))
        {
            btn_support.transform.parent.gameObject.SetActive(false);
            btn_thisTimeRank.gameObject.SetActive(false);
            btn_report.gameObject.SetActive(false);
        }
        else
        {
            btn_support.transform.parent.gameObject.SetActive(true);
            bool isSifting = HonourWarModel.inst.currentStage == HonourWarStage.Sifting;
            // Outside the first phase, Enroll shows support, guess and report and hides rank and
            // point-award. Other stages swap them by isSifting: Sifting shows rank and point-award
            // and hides support and guess.
            if (!HonourWarModel.inst.IsFirstPhase  && HonourWarModel.inst.currentStage == HonourWarStage.Enroll)
            {
                btn_support.gameObject.SetActive(true);
                btn_guess.gameObject.SetActive(true);
                btn_report.gameObject.SetActive(true);
                btn_rank.gameObject.SetActive(false);
                btn_integralAward.gameObject.SetActive(false);
            }
            else
            {
                btn_support.gameObject.SetActive(!isSifting);
                btn_guess.gameObject.SetActive(!isSifting);
                btn_report.gameObject.SetActive(!isSifting);
                btn_rank.gameObject.SetActive(isSifting);
                btn_integralAward.gameObject.SetActive(isSifting);
            }
            // A player who has not enrolled sees neither rank nor point-award during Sifting,
            // which undoes the swap above.
            if (!HonourWarModel.inst.IsEnroll & isSifting)
            {
                btn_rank.gameObject.SetActive(!isSifting);
                btn_integralAward.gameObject.SetActive(!isSifting);
            }
            // The report button is forced back on in Sifting, because the swap above hid it there.
            if (isSifting)
            {
                btn_report.gameObject.SetActive(true);
            }
            // The right column is a UITable, so it is laid out again after the visibility changes.
            btn_support.transform.parent.GetComponent<UITable>().Reposition();

            btn_thisTimeRank.gameObject.SetActive(true);
        }

        // The bottom column and edition-rank button are hidden by default here; the finals case
        // below re-shows the bottom column, and DoShowEnroll sets btn_thisTimeRank again.
        find<Transform>(mBtnRoot, "bottom").gameObject.SetActive(false);
        btn_thisTimeRank.gameObject.SetActive(false);
        SetRankAwardBtnShow();
        // This listener is registered on every InitView call, including reruns from stage
        // refreshes.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HonourWarShowSiftingEmbattle, OnEmbattle);

        switch (HonourWarModel.inst.currentStage)
        {
            case HonourWarStage.Enroll:
            case HonourWarStage.Rest:
            //充值发奖阶段
            case HonourWarStage.ShowOverlard:
                // Enroll, Rest and ShowOverlard all load the enroll widget, and the lineup button
                // appears only for an enrolled player.
                btn_lineup.gameObject.SetActive(HonourWarModel.inst.IsEnroll);
                DoShowEnroll();
                break;
            //海选
            case HonourWarStage.Sifting:
                // In Sifting, an enrolled player gets the sifting widget with the side role
                // textures cleared. A non-enrolled player falls back to the enroll widget with no
                // lineup button.
                if (HonourWarModel.inst.IsEnroll)
                {
                    DoLoadEnrollRole(false);
                    // RealStage is checked separately from currentStage: while it is
                    // SpaceOfSiftAndFinals, the lineup button is hidden even though the sifting
                    // widget is shown.
                    if (mModel.RealStage == HonourWarStage.SpaceOfSiftAndFinals)
                        btn_lineup.gameObject.SetActive(false);
                    DoShowSifting();
                }
                else
                {
                    btn_lineup.gameObject.SetActive(false);
                    DoShowEnroll();
                }
                break;
            case HonourWarStage.Finals64To32:
            case HonourWarStage.Finals32To16:
            case HonourWarStage.Finals16To8:
            case HonourWarStage.Finals8To4:
            case HonourWarStage.Finals4To2:
            case HonourWarStage.Finals2To1:
                // In every finals round the lineup button depends on SetLineUpBtnShow, and the
                // right column is swapped for the bottom one.
                SetLineUpBtnShow();
                find<Transform>(mBtnRoot, "right").gameObject.SetActive(false);
                find<Transform>(mBtnRoot, "bottom").gameObject.SetActive(true);
                DoShowFinals();
                break;
        }

        // Red points, the left grid layout and the report badge are refreshed last, so they match
        // the final button visibility.
        SetAllRedPoint();
        mLeftGrid.Reposition();
        OnPointRefresh();
    }

    /// <summary> 海选预赛 </summary>
    private void DoShowEnroll()
    {
        // The side role textures load only in the first phase, and the edition-rank button shows
        // only outside it.
        DoLoadEnrollRole(HonourWarModel.inst.IsFirstPhase);
        btn_thisTimeRank.gameObject.SetActive(!HonourWarModel.inst.IsFirstPhase);
        // The "Enroll" lock is released inside the load callback with the same tag. loadCount is
        // raised before the load so that LoadOver's decrement balances it.
        BaseView.LockUI(this + " -> DoShowEnroll", true, "Enroll");
        loadCount++;
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(LoadOver);
        AsyncCombiner.AsyncHandle handle = asyncCombiner.CreateAsyncHandle();
        GetWidgets<HonourWarEnroll>("HonourWarView/HonourWarEnroll", view =>
        {
            mHonourWarEnroll = view;
            // The enroll widget receives DoEmbattle as its callback, so its buttons open the team
            // chooser with the guard or fight flag.
            mHonourWarEnroll.InitEnroll(DoEmbattle);
            BaseView.LockUI(this + " -> GetWidgets<HonourWarEnroll>", false, "Enroll", 0);
            handle.Finish();
        }, mViewRoot);
    }

    /// <summary> 海选赛 </summary>
    private void DoShowSifting()
    {
        BaseView.LockUI(this + " -> DoShowSifting", true, "Sifting");
        loadCount++;
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(LoadOver);
        AsyncCombiner.AsyncHandle handle = asyncCombiner.CreateAsyncHandle();
        GetWidgets<HonourWarSifting>("HonourWarView/HonourWarSifting", view =>
        {
            mHonourWarSifting = view;
            BaseView.LockUI(this + " -> GetWidgets<HonourWarSifting>", false, "Sifting", 0);
            handle.Finish();
        }, mViewRoot);
    }

    private void DoShowFinals()
    {
        BaseView.LockUI(this + " -> DoShowFinals", true, "Finals");
        loadCount++;
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(LoadOver);
        AsyncCombiner.AsyncHandle handle = asyncCombiner.CreateAsyncHandle();
        GetWidgets<HonourWarFinals>("HonourWarView/Finals/HonourWarFinals", view =>
        {
            mHonourWarFinals = view;
            BaseView.LockUI(this + " -> GetWidgets<HonourWarFinals>", false, "Finals", 0);
            handle.Finish();
        }, mViewRoot);
        // SetRankAwardBtnShow runs here as well as in InitView, so the award button state is
        // evaluated again when the finals widget is requested.
        SetRankAwardBtnShow();
    }

    /// <summary>
    /// Opens the shared team chooser. With isGuard true, a confirmed team calls
    /// OnGuardRoleSetSuccess; otherwise it calls DoFight, which may start a sifting fight.
    /// </summary>
    private void DoEmbattle(bool isGuard)
    {
        BaseView.LockUI(this + " -> DoEmbattle", true, "ChooseRole");
        GetWidgets<HonourWarChooseRole>("Common/ChooseTeam/CommonChooseTeam", view =>
        {
            if (isGuard)
                view.InitView(OnGuardRoleSetSuccess, isGuard);
            else
                view.InitView(DoFight, isGuard);
            view.Load(null, Def.eChooseTeam.TeamOne);
            BaseView.LockUI(this + " -> GetWidgets<HonourWarChooseRole>", false, "ChooseRole", 0);
        }, mViewRoot);
    }

    /// <summary>
    /// Handles the HonourWarShowSiftingEmbattle event. The first argument must be a bool; an empty
    /// argument list or a non-bool first argument is ignored.
    /// </summary>
    private void OnEmbattle(params object[] args)
    {
        if (args.Length == 0)
            return;
        if (args[0] is bool)
        {
            DoEmbattle((bool)args[0]);
        }
    }

    private void DoFight()
    {
        // The fight request is sent only when the model holds a sifting rival; otherwise
        // confirming a team does nothing further here.
        if (HonourWarModel.inst.siftingRival != null)
        {
            Facade.getModule<HonourWarController>().SiftingFight();
        }
    }

    private void OnGuardRoleSetSuccess()
    {
        btn_lineup.gameObject.SetActive(HonourWarModel.inst.IsEnroll);
        // During Rest or Enroll, only the enroll widget's button is updated. During Sifting, the
        // whole view is rebuilt: role textures are cleared, the enroll widget is closed and
        // mViewRoot is emptied immediately before InitView loads the sifting widget. In other
        // stages, only the lineup button is toggled.
        if ((HonourWarModel.inst.currentStage == HonourWarStage.Rest || HonourWarModel.inst.currentStage == HonourWarStage.Enroll) && mHonourWarEnroll != null)
            mHonourWarEnroll.SetEnrollBtn(HonourWarModel.inst.IsEnroll);
        else if (HonourWarModel.inst.currentStage == HonourWarStage.Sifting)
        {
            DoLoadEnrollRole(false);
            if (mHonourWarEnroll != null)
                mHonourWarEnroll.Close();
            Utils.clearChildImmediate(mViewRoot);
            InitView();
        }
    }

    private void OnBtnClick(GameObject o)
    {
        Log.l(o.name);
        // Routing is by the clicked object's name, so a button whose name is not listed here does
        // nothing when clicked.
        switch (o.name)
        {
            case "btn_close":
                {
                    SyncUiEvent subEvent = new SyncUiEvent();
                    CloseAndDispatchFullView(subEvent);
                    subEvent.TryFinish();
                }
                break;
            case "btn_help":
                OnHelpClick(o);
                break;
            case "btn_store":
                OnStoreClick(o);
                break;
            case "btn_lineup":
                //海选阶段报名
                if (HonourWarModel.inst.currentStage == HonourWarStage.Rest || HonourWarModel.inst.currentStage == HonourWarStage.Sifting || HonourWarModel.inst.currentStage == HonourWarStage.Enroll)
                {
                    DoEmbattle(true);
                }
                else if (HonourWarModel.inst.currentStage.ToString().StartsWith("Finals"))
                {
                    //淘汰赛阶段
                    OnFinalsSetTeam(o);
                }
                break;
            case "btn_support":
                OnSupportClick(o);
                break;
            case "btn_guess":
                OnGuessClick(o);
                break;
            case "btn_report":
                OnBattleRecordClick(o);
                break;
            case "btn_rank":
                OnRankClick(o);
                break;
            case "btn_integralAward":
                OnPointAwardClick(o);
                break;
            case "btn_thisTimeRank":
                OnThisEditionRankClick(o);
                break;
            case "btn_finalAward":
                OnFinalAwardClick(o);
                break;
            // btn_rank_award opens the same point-award view as btn_integralAward.
            case "btn_rank_award":
                OnPointAwardClick(o);
                break;
            case "btn_everKing":
                OnbttKingShow(o);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 规则说明
    /// </summary>
    /// <param name="go"></param>
    private void OnHelpClick(GameObject go)
    {
        BaseView.LockUI(this + " -> OnHelpClick", true, "Help");

        this.GetWidgets<HonourWarMainRulesView>("HonourWarView/Rules/HonourWarMainRulesView",
            (view) => { BaseView.LockUI(this + " -> GetWidgets<HonourWarMainRulesView>", false, "Help", 0); }, mViewRoot);
    }

    /// <summary>
    /// 下注
    /// </summary>
    /// <param name="go"></param>
    private void OnSupportClick(GameObject go)
    {
        // The support view opens only after the bet info reply arrives, and the UI lock is taken
        // inside that reply rather than before the request.
        GameNetBase.getNet<HonourWarNet>().OnGetBetInfo((o =>
        {
            BaseView.LockUI(this + " -> OnSupportClick", true, "Support");
            this.GetWidgets<HonourWarSupportRecordView>("HonourWarView/SupportView/HonourWarSupportRecordView",
                (view) =>
                {
                    BaseView.LockUI(this + " -> GetWidgets<HonourWarSupportRecordView>", false, "Support", 0);
                }, mViewRoot);
        }));
      
    }

    //    竞猜
    private void OnGuessClick(GameObject go)
    {
        GameNetBase.getNet<HonourWarNet>().OnGetGuessInfo((_o =>
        {
            // With no first guess player and outside the guess window, a tip is shown instead of
            // the guess view; if either condition fails, the view still opens.
            if (HonourWarModel.inst.GuessPlayerArr[0] == null && !HonourWarModel.inst.IsInGuessTime())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_guessTips5"));
            }
            else
            {
                BaseView.LockUI(this + " -> OnGuessClick", true, "Guess");
                this.GetWidgets<HonourWarGuestView>("HonourWarView/GuestView/HonourWarGuestView", (v) => { BaseView.LockUI(this + " -> GetWidgets<HonourWarGuestView>", false, "Guess", 0); },
                    mViewRoot);
            }

        }));

    }

    //淘汰赛布阵
    private void OnFinalsSetTeam(GameObject go)
    {
        BaseView.LockUI(this + " -> OnFinalsSetTeam", true, "SetTeam");
        this.GetWidgets<HonourWarChooseRoleView>("HonourWarView/HonourWarChooseRoleView", (view) => { BaseView.LockUI(this + " -> GetWidgets<HonourWarChooseRoleView>", false, "SetTeam", 0); },
            mViewRoot);
    }

    /// <summary>
    /// 战报
    /// </summary>
    /// <param name="go"></param>
    private void OnBattleRecordClick(GameObject go)
    {
        // Sifting requests the sifting record and opens its view without a UI lock; every other
        // stage requests the finals log instead.
        if (mModel.currentStage == HonourWarStage.Sifting)
        {
            GameNetBase.getNet<HonourWarNet>().OnGetSiftingRecord((o =>
            {
                    this.GetWidgets<HonourWarSiftingRecordView>("HonourWarView/HonourWarSiftingRecordView",
                        null, mViewRoot);
            }));

        }
        else
        {
            // GetHashCode on an enum value returns its underlying integer, so both log arguments
            // are Finals64To32's numeric value.
            int a = HonourWarStage.Finals64To32.GetHashCode();
            GameNetBase.getNet<HonourWarNet>().OnGetLog(a, a, (o =>
            {
                BaseView.LockUI(this + " -> OnBattleRecordClick", true, "Record");
                this.GetWidgets<HonourWarBattleRecordView>("HonourWarView/HonourWarBattleRecordView",
                    (v) => { BaseView.LockUI(this + " -> GetWidgets<HonourWarBattleRecordView>", false, "Record", 0); }, mViewRoot);
            }));
        }

    }


    /// <summary>
    /// 积分奖励
    /// </summary>
    /// <param name="go"></param>
    private void OnPointAwardClick(GameObject go)
    {
        BaseView.LockUI(this + " -> OnPointAwardClick", true, "PointAward");
        this.GetWidgets<HonourWarPointAwardView>("HonourWarView/HonourWarPointAwardView",
        (view) =>
        {
            BaseView.LockUI(this + " -> GetWidgets<HonourWarPointAwardView>", false, "PointAward", 0);
        }, mViewRoot);
    }

    private void OnRankClick(GameObject go)
    {
        // Requests today's point ranking with the arguments 1 and 50 and the player's group before
        // opening the rank view.
        GameNetBase.getNet<HonourWarNet>().GetRankInfo(HonourRankType.TodayPointRank, 1,50,HonourWarModel.inst.myGroup, (o =>
        {
            BaseView.LockUI(this + " -> OnRankClick", true, "Rank");
            this.GetWidgets<HonourWarRankView>("HonourWarView/HonourWarRankView", (view) => { BaseView.LockUI(this + " -> GetWidgets<HonourWarRankView>", false, "Rank", 0); }, mViewRoot);
        }));
    }

    /// <summary>
    /// 本届排行榜
    /// </summary>
    /// <param name="go"></param>
    private void OnThisEditionRankClick(GameObject go)
    {
        GameNetBase.getNet<HonourWarNet>().OnGetFinalRank(3, 8, (o =>
        {
            BaseView.LockUI(this + " -> OnThisEditionRankClick", true, "EditionRank");
            this.GetWidgets<HonourWarBattlefieldRankView>("HonourWarView/HonourWarBattlefieldRankView",
                (view) => { BaseView.LockUI(this + " -> GetWidgets<HonourWarBattlefieldRankView>", false, "EditionRank", 0); }, mViewRoot);
        }));

    }



    /// <summary>
    /// 打开商店
    /// </summary>
    /// <param name="go"></param>
    private void OnStoreClick(GameObject go)
    {
        GameNetBase.getNet<HonourWarNet>().OnGetShopInfo((o =>
        {
            GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.HonourWar);
        }));
    }
    private void OnbttKingShow(GameObject arg0)
    {
        // The king ranking view opens after GetKingInfo replies, without taking a UI lock.
        GameNetBase.getNet<HonourWarNet>().GetKingInfo(HonourRankType.WJRankKing, 1, 20,0, o =>
        {
            GetWidgets<HonourRankingView>("HonourWarView/HonourRankingView", null, mViewRoot);
        });
    }
    #endregion

    #region 淘汰赛部分


    //主线赛前面加载预赛左右角色页面
    public void DoLoadEnrollRole(bool isShow = true)
    {
        // True loads both side role textures; false clears both by nulling mainTexture, which the
        // sifting paths use.
        if (isShow)
        {
            mLeftRole.load("HonourWarView/roleLeft");
            mRightRole.load("HonourWarView/roleRight");
        }
        else
        {
            mLeftRole.mainTexture = mRightRole.mainTexture = null;
        }
    }

    #endregion

    /// <summary>
    /// 海选赛领取奖励
    /// </summary>
    /// <param name="go"></param>
    private void OnFinalAwardClick(GameObject go)
    {
        BaseView.LockUI(this + " -> OnFinalAwardClick", true, "FinalAward");
        this.GetWidgets<HonourWarFinalAwardView>("HonourWarView/HonourWarFinalAwardView", (view) => { BaseView.LockUI(this + " -> GetWidgets<HonourWarFinalAwardView>", false, "FinalAward", 0); }, mViewRoot);
    }

    private void OnStageRefresh(params object[] args)
    {
        // A stage change discards every widget under mViewRoot and rebuilds the buttons and stage
        // widget from the model.
        Utils.clearChild(mViewRoot);
        InitView();
    }

    private void LoadOver()
    {
        --loadCount;
        // With two groups pending (background and stage widget), Finish runs on the second call. A
        // later group, such as one added by a stage refresh, brings the count back to zero and
        // calls Finish again.
        if (loadCount <= 0)
            Finish();
    }

    /// <summary>
    /// 领取奖励按钮显示
    /// </summary>
    private void SetRankAwardBtnShow()
    {
        HonourWarStage s = HonourWarModel.inst.currentStage;
        // The award button can show only in Finals64To32, inside a time window before beginTime
        // taken from the config entry with key "1". Example: with PointAwardTime 3600 and
        // PointAwardTime2 600, a remaining time of 2000 shows the button, while 500 or 4000 hides
        // it.
        if (s == HonourWarStage.Finals64To32)
        {
            long startTimeStamp = HonourWarModel.inst.beginTime;

            long nowTimeStamp = STime.getNowUnixTime();
            HonourWarConfig config = GameConfig.get<HonourWarConfig>("1");
            if (startTimeStamp - nowTimeStamp >= config.PointAwardTime2 && startTimeStamp - nowTimeStamp <= config.PointAwardTime)
            {
                btn_rank_award.gameObject.SetActive(true);
                // The button hides itself once the remaining time falls to PointAwardTime2. With a
                // remaining time of 2000 and PointAwardTime2 of 600, the delay is 1400 in the
                // timestamps' units.
                DelayRun(startTimeStamp - nowTimeStamp - config.PointAwardTime2, () =>
                {
                    btn_rank_award.gameObject.SetActive(false);
                });
            }
            else btn_rank_award.gameObject.SetActive(false);
        }
        else
            btn_rank_award.gameObject.SetActive(false);
    }

    private void SetWinnerBtnShow()
    {
            HonourWarStage currentStage=HonourWarModel.inst.currentStage;
            // The ever-king button appears only outside the first phase, and only during
            // ShowOverlard, Enroll, or Sifting for a player who has not enrolled.
            if (!mModel.IsFirstPhase)
            {
                if (currentStage == HonourWarStage.ShowOverlard ||
                    currentStage == HonourWarStage.Enroll ||
                    (currentStage == HonourWarStage.Sifting && !mModel.IsEnroll))
                {
                    btn_everKing.gameObject.SetActive(true);
                }
                else
                    btn_everKing.gameObject.SetActive(false);
            }
            else
                btn_everKing.gameObject.SetActive(false);
    }

    /// <summary>
    /// 布阵按钮显示
    /// </summary>
    /// 
    private void SetLineUpBtnShow()
    {
        // A player who has not enrolled never gets the lineup button in finals, whatever the
        // bracket data says.
        if (!HonourWarModel.inst.IsEnroll)
        {
            btn_lineup.gameObject.SetActive(false);
            return;
        }
        //是否有自己角色
        bool isSelf = false;
        string uid = UserInfoModel.inst.Uid;
        // RealStage picks the bracket list: rounds 64-32, 16-8 and 4-2 search newFinalsData1, and
        // rounds 32-16, 8-4 and 2-1 search newFinalsData2.
        if (mModel.RealStage == HonourWarStage.Finals64To32 ||
            mModel.RealStage == HonourWarStage.Finals16To8 ||
            mModel.RealStage == HonourWarStage.Finals4To2)
        {
            if (mModel.newFinalsData1 != null && mModel.newFinalsData1.Count > 0)
            {
                isSelf = IsInFinalData(uid, mModel.newFinalsData1);
            }
        }
        else if (mModel.RealStage == HonourWarStage.Finals32To16 ||
            mModel.RealStage == HonourWarStage.Finals8To4 ||
            mModel.RealStage == HonourWarStage.Finals2To1)
        {
            // A null or empty newFinalsData2 falls back to newFinalsData1.
            if (mModel.newFinalsData2 != null && mModel.newFinalsData2.Count > 0)
            {
                isSelf = IsInFinalData(uid, mModel.newFinalsData2);
            }
            else if (mModel.newFinalsData1 != null) {
                // This fallback also requires the player's state to equal 1. It runs only when
                // newFinalsData1 is not null.
                isSelf = IsInFinalDataNoon(uid, mModel.newFinalsData1);
            }
        }
        else
        {
            // Any other RealStage, including SpaceOfSiftAndFinals, leaves isSelf false, so the
            // lineup button is hidden.
            if (mModel.RealStage == HonourWarStage.SpaceOfSiftAndFinals)
            isSelf = false;
        }
        btn_lineup.gameObject.SetActive(isSelf);
    }
    /// <summary>
    /// Returns true when the uid matches either side of any record; null players are skipped, and
    /// an empty list returns false.
    /// </summary>
    private bool IsInFinalData(string uid, List<HonourWarRecordInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].player1 != null && list[i].player1.uid.Equals(uid))
                return true;
            if (list[i].player2 != null && list[i].player2.uid.Equals(uid))
                return true;
        }
        return false;
    }
    /// <summary>
    /// Works like IsInFinalData, except that the matched side must also pass the state check.
    /// </summary>
    private bool IsInFinalDataNoon(string uid, List<HonourWarRecordInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].player1 != null && list[i].player1.uid.Equals(uid) && list[i].player1.state == 1)
                return true;
            if (list[i].player2 != null && list[i].player2.uid.Equals(uid) && list[i].player2.state == 1)
                return true;
        }
        return false;
    }

    #region 红点

    private void OnRedPointRefresh(params object[] args)
    {
        if (args == null || args.Length == 0)
            return;
        // The first argument must be a boxed int, or the unboxing cast throws. A value of 1
        // refreshes the guess badges, 2 the support badges and 3 the point-award badges; other
        // values are ignored.
        int index = (int) args[0];
        switch (index)
        {
            case 1:
                SetGuessRedPoint();
                break;
            case 2:
                SetSupportRedPoint();
                break;
            case 3:
                SetAwardRedPoint();
                break;
        }
    }

    /// <summary>
    /// Called from InitView so that both copies of every badge start in step with the model.
    /// </summary>
    private void SetAllRedPoint()
    {
        SetGuessRedPoint();
        SetSupportRedPoint();
        SetAwardRedPoint();
    }
    private void SetGuessRedPoint()
    {
        bool isShow = HonourWarModel.inst.IsShowGuessRedPoint();
        for (int i = 0; i < mGuessRedPoint.Length; i++)
            mGuessRedPoint[i].SetActive(isShow);
    }
    /// <summary>
    /// 设置下注红点显示
    /// </summary>
    private void SetSupportRedPoint()
    {
        bool isShow = HonourWarModel.inst.IsShowSupportRedPoint();
        for (int i = 0; i < mSupportPoint.Length; i++)
            mSupportPoint[i].SetActive(isShow);
    }

    /// <summary>
    /// 设置积分奖励红点显示
    /// </summary>
    private void SetAwardRedPoint()
    {
        bool isShow = HonourWarModel.inst.IsShowPointAwardRedPoint();
        for (int i = 0; i < mRankAwardRedPoint.Length; i++)
            mRankAwardRedPoint[i].SetActive(isShow);
    }
    /// <summary>
    /// Called with no arguments from InitView. The report button's "point" child mirrors
    /// IsSiftingPointRefresh.
    /// </summary>
    private void OnPointRefresh(params object[] args)
    {
        btn_report.transform.Find("point").gameObject.SetActive(mModel.IsSiftingPointRefresh);
    }

    #endregion

}
