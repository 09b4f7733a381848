/*
 * Runs a lottery activity panel. Awake caches the widgets, Load stores the activity and the
 * per-user skip-animation setting, and OnShow passes the activity's LotteryActivityData to
 * InitLottery, which fills in the cost, points, ticket and award displays. Single and ten-draw
 * clicks go through a chain of cost checks (remaining draws, bag items, gold, premium currency)
 * that ends in LotterySendServer. That method locks the UI, requests the draw, plays LotteryAnim,
 * deducts the spent resources locally, shows the awards and then redraws the panel. An exchange
 * sub-panel lists ticket exchanges with the available ones first and sends exchange requests to
 * the server. Global events registered in Start and removed in OnDestroy push activity refreshes,
 * rolling messages and exchange results into the view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GoodsResType = Def.GoodsResType;

/// <summary>
/// Load must set activity before Start and OnShow run, because both read activity without a null
/// check.
/// </summary>
public class LotteryActivityViewNew : BaseViewWidgets 
{
    Transform mTran;
    FUILabel time;
    FUILabel myIntegral;
    FUILabel desc;
    FUILabel totalTicket;
    FUILabel myTicket;
    Transform myTicketTrans;

    FUIButton Lottery;

    FUIButton exchange;
    FUIButton recharge;
    FUIButton help;
    FUILabel msg;

    Transform msgPanel;
    Transform awardsPanel;
    /// <summary>
    /// Added as a component at runtime in Awake. It plays the draw animation on the awards panel
    /// and then calls back into LotterySendServer.
    /// </summary>
    LotteryAnim lotteryAnim;
    FUITexture bg;
    FUITexture title;

    /// <summary>
    /// Template taken from the root view in Init. Every award slot and exchange reward cell is
    /// created from it through GetWidgets&lt;CommonItem&gt;.
    /// </summary>
    Transform Item;

    /// <summary>
    /// Replaced by the result of ActivityModel.RefreshData after a draw or an exchange, and re-read
    /// from activityHash in FiveClockRefresh. Code that holds an older reference sees stale data.
    /// </summary>
    ActivityData activity;

    /// <summary>
    /// Award array from the most recent draw response, kept in a field so it is still available
    /// after the animation callback runs.
    /// </summary>
    ErlArray awardArr;

    /// <summary>
    /// Payment type of the most recent draw request. It is set in LotterySendServer before the
    /// request is sent.
    /// </summary>
    GoodsResType mLotteryType;
    GameObject TotalTicketGo;

    #region 抽奖花费描述
    Transform CostRoot;
    Transform TicketsRoot;
    Transform AccumulatePointsRoot;
    Transform ExchangeRoot;

    Transform Cost_costRoot;
    Transform Cost_residueRoot;

    FUITexture CostIcon;
    FUILabel CostValue;

    FUITexture ResidueIcon;
    FUILabel ResidueValue;

    FUILabel ResidueLotteryValue;
    #endregion

    /// <summary>
    /// Current lottery data. Many methods read it, so it is reassigned whenever activity.obj
    /// changes (Refresh, InitLottery, LotteryActInfoRefresh, exchange callbacks).
    /// </summary>
    LotteryActivityData myLotteryActivityData;

    /// <summary>
    /// Counts frames, not seconds: Update increments it once per frame.
    /// </summary>
    float recordRefreshTime = 0;

    FUIButton mTenLotteryBtn;
    FUILabel mTenLotteryBtnLabel;
    /// <summary>
    /// Breakdown of how the next ten-draw will be paid (free draws, item count, gold, premium
    /// currency). SetTenCostInfoShow builds it, and CheckTenCostNotEnoughShow and TenLotteryConsum
    /// read it.
    /// </summary>
    LotteryActCostData mTenCostData = new LotteryActCostData();
    UIGrid mTenCostGrid;
    FUILabel mTenCostTimes;
    GameObject mTenCostRmbRoot;
    FUILabel mTenCostRmbDesc;
    FUITexture mTenCostRmbIcon;
    FUILabel mTenCostRmbNum;
    GameObject mTenCostPropRoot;
    FUILabel mTenCostPropDesc;
    FUITexture mTenCostPropIcon;
    FUILabel mTenCostPropNum;
    #region 兑换界面信息

    Transform exchangeItem;
    FUITexture exchangeTitle;
    FUITexture exchangeBg;
    FUIButton closeExchangeBtn;

    FUILabel exchangeTime;
    FUILabel exchangeResetTime;
    FUILabel exchangeMyTickets;

    UIScrollView exchangeScrollView;
    UIGrid exchangeGrid;
    #endregion

    FUIButton skipBtn;
    FUIButton countAwardBtn;

    /// <summary>
    /// isPlayMsg asks Update to start the next rolling message. isPlaying stays true while a
    /// message is in its 4.3 second exclusive window, so new requests are ignored until then.
    /// </summary>
    bool isPlayMsg = false;
    bool isPlaying = false;
    /// <summary>
    /// Looks up widgets by child path. The lines that chain mTran.Find(...).GetComponent throw if
    /// the path is missing, because Transform.Find returns null for an unknown path.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        awardsPanel = transform.Find("Awards");
        msgPanel = transform.Find("msgPanel");
        time = Utils.FindObj<FUILabel>(transform, "time");
        Lottery = Utils.FindObj<FUIButton>(transform, "Lottery");
        help = Utils.FindObj<FUIButton>(transform, "help");
        msg = Utils.FindObj<FUILabel>(transform, "msg");
        bg = Utils.FindObj<FUITexture>(transform, "bg");
        title = Utils.FindObj<FUITexture>(transform, "title");
        // The animation component is created here rather than placed in the prefab. Calling Awake
        // again would add a second one.
        lotteryAnim = awardsPanel.gameObject.AddComponent<LotteryAnim>();

        bg.load("BgTexture/tex_0");

        CostRoot = Utils.FindObj<Transform>(transform, "costInfo");
        TicketsRoot = Utils.FindObj<Transform>(transform, "tickets");
        AccumulatePointsRoot = Utils.FindObj<Transform>(transform, "accumulatePoints");
        ExchangeRoot = Utils.FindObj<Transform>(transform, "exchangeRoot");
        // Uses the base class find helper instead of Utils.FindObj. Load shows or hides this
        // button depending on whether the activity has count awards.
        countAwardBtn = find<FUIButton>(transform, "countAwardBtn");

        Cost_costRoot = Utils.FindObj<Transform>(CostRoot, "cost");
        Cost_residueRoot = Utils.FindObj<Transform>(CostRoot, "residue");

        CostIcon = Utils.FindObj<FUITexture>(Cost_costRoot, "Icon");
        CostValue = Utils.FindObj<FUILabel>(Cost_costRoot, "Num");

        ResidueIcon = Utils.FindObj<FUITexture>(Cost_residueRoot, "Icon");
        ResidueValue = Utils.FindObj<FUILabel>(Cost_residueRoot, "Num");

        ResidueLotteryValue = Utils.FindObj<FUILabel>(CostRoot, "lotterNum");

        myIntegral = Utils.FindObj<FUILabel>(AccumulatePointsRoot, "myIntegral");
        desc = Utils.FindObj<FUILabel>(AccumulatePointsRoot, "desc");
        recharge = Utils.FindObj<FUIButton>(AccumulatePointsRoot, "recharge");

        // The pool value label and its parent object are cached separately. SetTiketsInfoShow
        // hides the whole parent when the pool is not shown, but writes the label either way.
        totalTicket = Utils.FindObj<FUILabel>(TicketsRoot, "totalTicket/val");
        TotalTicketGo = Utils.FindObj<Transform>(TicketsRoot, "totalTicket").gameObject;
        myTicket = Utils.FindObj<FUILabel>(TicketsRoot, "myTicket/val");
        myTicketTrans = Utils.FindObj<Transform>(TicketsRoot, "myTicket");
        exchange = Utils.FindObj<FUIButton>(TicketsRoot, "exchange");

        exchangeTitle = Utils.FindObj<FUITexture>(ExchangeRoot, "title");
        exchangeBg = Utils.FindObj<FUITexture>(ExchangeRoot, "title/bg");
        exchangeItem = Utils.FindObj<Transform>(ExchangeRoot, "item");

        exchangeMyTickets = Utils.FindObj<FUILabel>(ExchangeRoot, "myTicket/val");
        exchangeTime = Utils.FindObj<FUILabel>(ExchangeRoot, "time");
        exchangeResetTime = Utils.FindObj<FUILabel>(ExchangeRoot, "resetTime");

        exchangeScrollView = Utils.FindObj<UIScrollView>(ExchangeRoot, "ScrollView");
        exchangeGrid = Utils.FindObj<UIGrid>(ExchangeRoot, "ScrollView/grid");

        closeExchangeBtn = Utils.FindObj<FUIButton>(ExchangeRoot, "closeBtn");

        // Ten-draw button and its label. Start sets the label text and the click handler.
        mTenLotteryBtn = mTran.Find("lotteryTenBtn").GetComponent<FUIButton>();
        mTenLotteryBtnLabel = mTran.Find("lotteryTenBtn/Label").GetComponent<FUILabel>();

        // tenCostInfo is a UIGrid, so SetTenCostInfoShow calls Reposition after toggling its
        // children.
        mTenCostGrid = mTran.Find("tenCostInfo").GetComponent<UIGrid>();
        mTenCostTimes = mTenCostGrid.transform.Find("lotterNum").GetComponent<FUILabel>();
        // The "cost" child shows both the gold and the premium-currency cost of a ten-draw,
        // whichever applies. Only the icon and the number change.
        mTenCostRmbRoot = mTenCostGrid.transform.Find("cost").gameObject;
        mTenCostRmbDesc = mTenCostGrid.transform.Find("cost/Label").GetComponent<FUILabel>();
        mTenCostRmbIcon = mTenCostGrid.transform.Find("cost/Icon").GetComponent<FUITexture>();
        mTenCostRmbNum = mTenCostGrid.transform.Find("cost/Num").GetComponent<FUILabel>();
        mTenCostPropRoot = mTenCostGrid.transform.Find("residue").gameObject;
        mTenCostPropDesc = mTenCostGrid.transform.Find("residue/Label").GetComponent<FUILabel>();
        mTenCostPropIcon = mTenCostGrid.transform.Find("residue/Icon").GetComponent<FUITexture>();
        mTenCostPropNum = mTenCostGrid.transform.Find("residue/Num").GetComponent<FUILabel>();

        // The skip-animation checkbox. OnClickSkip toggles the persisted flag and the check mark
        // child.
        skipBtn = Utils.FindObj<FUIButton>(transform, "skipAnim/checkBg");
        skipBtn.OnClickCallback = OnClickSkip;
    }
    /// <summary>
    /// Handler for UpdateExchangeCommView. It expects msg[0] to be the ActivityExChangeData and
    /// msg[1] the updated LotteryActivityData, in that order. When the exchange has no remaining
    /// count, the grid is rebuilt; otherwise rows are updated in place.
    /// </summary>
    void UpdateExchangeCommView(params object[] msg)
    {
        ActivityExChangeData exchangeData = msg[0] as ActivityExChangeData;
        myLotteryActivityData = msg[1] as LotteryActivityData;
        SetTiketsInfoShow(myLotteryActivityData);
        RefreshItem(exchangeData.surplusCount <= 0);
        RefreshExchangeRedShow(myLotteryActivityData);
    }
    /// <summary>
    /// Item must be resolved here before InitLottery or the exchange panel create any CommonItem
    /// from it.
    /// </summary>
    public override void Init()
    {
        base.Init();
        Item = RootView.ViewInfo.TransfDic["Item"];
    }

    /// <summary>
    /// Runs per frame: a periodic pool refresh, the rolling-message start, and the end-of-activity
    /// check for the single-draw button.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        recordRefreshTime++;
        // Fires when the counter reaches exactly 900 frames, about 15 seconds at 60 fps.
        // GetPoolTicket resets the counter to 0 only when the response is r_ok, which starts the
        // next cycle.
        if (recordRefreshTime == 900)
        {
            if (myLotteryActivityData != null && myLotteryActivityData.ShowPool)
            {
                GetPoolTicket();
            }
        }
        // Only starts a message when LotteryAddRollingMsg or the 4.3 second timeout has set the
        // flag. LotteryRollingMsg clears it once a message is taken.
        if (isPlayMsg)
        {
            LotteryRollingMsg();
        }
        if (activity != null)
        {
            // The end time is startTime plus operationTime. Once it is reached, the button is
            // greyed and its handler replaced on every frame. This covers an activity that ends
            // while the panel is open; Start handles one that has already ended.
            if (STime.getNowUnixTime() >= activity.startTime + activity.operationTime)
            {
                Lottery.defaultColor = Color.gray;
                Lottery.hover = Color.gray;
                Lottery.pressed = Color.gray;
                Lottery.OnClickCallback = (go) =>
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_ActOver"));
                };
            }

        }


    }

    /// <summary>
    /// Event handler for new rolling messages. While a message is in its exclusive window the
    /// request is dropped, and the pending message is picked up when the timeout sets isPlayMsg
    /// again.
    /// </summary>
    void LotteryAddRollingMsg(params object[] args)
    {
        if (!isPlaying)
        {
            isPlayMsg = true;
        }
    }
    /// <summary>
    /// Takes the first queued message for this activity and appends it back to the end, so the
    /// queue cycles for as long as the panel is shown. It clones the msg label under msgPanel and
    /// scrolls it from x=600 to x=-800 over 12 seconds. Because the next message may start after
    /// 4.3 seconds, up to about three labels (12 / 4.3 ≈ 2.8) can be on screen at once.
    /// </summary>
    void LotteryRollingMsg()
    {
        RollingTipData rollingTipData = ActivityModel.inst.GetLotteryMsgFirstByActId(activity.id);
        // When the queue is empty nothing happens and isPlayMsg keeps its value, so Update calls
        // this again on the next frame.
        if (rollingTipData != null)
        {
            ActivityModel.inst.RemoveLotteryMsgFirstByActId(activity.id);
            ActivityModel.inst.AddLotteryMsgToLast(activity.id, rollingTipData);
            isPlayMsg = false;
            isPlaying = true;
            GameObject msgGo = NGUITools.AddChild(msgPanel.gameObject, msg.gameObject);
            msgGo.GetComponent<FUILabel>().setText(rollingTipData.tipstr);
            msgGo.transform.localPosition = new Vector3(600, 0, 0);
            msgGo.SetActive(true);
            TweenPosition tp = TweenPosition.Begin(msgGo, 12, new Vector3(-800, 0, 0));
			tp.AddOnFinished (delegate {
				// Unity's overloaded == makes a destroyed component compare equal to null. This
				// stops the tween callback from touching the view after it is gone.
				if (this == null)return;
				DestroyImmediate(msgGo);
			});
            // After 4.3 seconds the exclusive window ends and the next message is requested, even
            // though the current label is still scrolling.
            SetTimeout.add(4.3f, new CallBack(() =>
       {
           isPlayMsg = true;
           isPlaying = false;
       }), true);
        }
    }
    /// <summary>
    /// 获取奖池
    /// </summary>
    void GetPoolTicket()
    {
        // Asks the server for the current pool total. The r_ok payload's "msg" value is written as
        // a string straight into the pool label.
        GameNetBase.getNet<LotteryActivityNet>().GetPoolTicket(activity.id, (msg) =>
        {
			// The response can arrive after the view was destroyed; the Unity null check drops it.
			if (this == null)return;
            if (msg.Cmd.Equals("r_ok"))
            {
                ErlType ebrot = msg.getValue("msg");
                UpdateTotalTicket(ebrot.getValueString());
                recordRefreshTime = 0;
            }
        });
    }

    void UpdateTotalTicket(string val)
    {
        totalTicket.setText(val);
    }
    /// <summary>
    /// Wires button callbacks and registers global events. It reads activity directly, so Load must
    /// have been called.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mTenLotteryBtnLabel.setText(Lang.get("Lottery_tenLottery"));
        recharge.OnClickCallback = (go) =>
        {
            // Recharge opens only when the Recharge function is unlocked; otherwise a small tip is
            // shown.
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            }
            else
                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
        };
        long now = STime.getNowUnixTime();
        // Same end-time rule as Update: startTime plus operationTime. Here it decides the
        // single-draw handler once, at startup.
        if (now >= activity.startTime + activity.operationTime)
        {
            Lottery.OnClickCallback = (go) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_ActOver"));
            };

            Lottery.defaultColor = Color.gray;
            Lottery.hover = Color.gray;
            Lottery.pressed = Color.gray;
        }
        else
        {
            Lottery.OnClickCallback = (go) =>
            {
                // activity.obj is read on each click, so the handler uses whatever data the last
                // refresh stored. A remaining draw count above 0 is spent as a free draw
                // (subtractNum true, type None); otherwise the purchase chain in BuyNum decides
                // how to pay.
                var data = (LotteryActivityData)activity.obj;
                if (data.lotteryNum > 0)
                {
                    LotterySendServer(data, true, GoodsResType.None);
                }
                else
                    BuyNum(data);
            };
        }
        exchange.OnClickCallback = (go) =>
        {
            OpenExchangePanel();
        };
        mTenLotteryBtn.OnClickCallback = OnTenLotteryClick;
        // These four registrations must stay matched with the removals in OnDestroy, or handlers
        // would keep firing on a destroyed view.
        GlobalEvent.add(eEventName.LotteryActInfoRefresh, LotteryActInfoRefresh);
        GlobalEvent.add(eEventName.LotteryAddRollingMsg, LotteryAddRollingMsg);
        GlobalEvent.add(eEventName.ActivityMainRefresh, FiveClockRefresh);
        GlobalEvent.add(eEventName.UpdateExchangeCommView, UpdateExchangeCommView);
    }
    /// <summary>
    /// Shows the count-award red dot. It requires myLotteryActivityData to be set, and it is also
    /// handed to LotteryCountAwardView as a callback so that view can update the dot.
    /// </summary>
    public void RefreshCountAwardRedPoint()
    {
        countAwardBtn.transform.Find("red").gameObject.SetActive(myLotteryActivityData.IsHasRedPoint());
    }
    /// <summary>
    /// On ActivityMainRefresh, fetches the activity again from the server and then reloads it from
    /// activityHash. TryGetValue sets activity to null when the id is no longer in the hash.
    /// </summary>
    void FiveClockRefresh(object[] args)
    {
        GameNetBase.getNet<ActivityNet>().GetActivityMessage(activity.id, delegate
        {
            ActivityModel.inst.activityHash.TryGetValue(activity.id, out activity);
            InitLottery((LotteryActivityData)activity.obj);
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.LotteryActInfoRefresh, LotteryActInfoRefresh);
        GlobalEvent.remove(eEventName.LotteryAddRollingMsg, LotteryAddRollingMsg);
        GlobalEvent.remove(eEventName.ActivityMainRefresh, FiveClockRefresh);
        GlobalEvent.remove(eEventName.UpdateExchangeCommView, UpdateExchangeCommView);
    }

    /// <summary>
    /// Handler for LotteryActInfoRefresh. It expects args[0] to be the new LotteryActivityData and
    /// args[1] the activity id, and ignores events for other activities. Only LoadInfo is rerun, so
    /// the award slots are not rebuilt.
    /// </summary>
    void LotteryActInfoRefresh(params object[] args)
    {
        if (activity.id == (int)(args[1]))
        {
            activity.obj = args[0];
            myLotteryActivityData = (LotteryActivityData)args[0];
            LoadInfo((LotteryActivityData)args[0]);
        }
    }

    /// <summary>
    /// Persisted per user and activity through the key built in Load and OnClickSkip. It is passed
    /// to LotteryAnim.StartLottery.
    /// </summary>
    bool SkipAnimation = false;

    /// <summary>
    /// Stores the activity and loads its rolling messages and skip setting. PlayerPrefs.GetInt
    /// returns 0 for a missing key, so animation is not skipped by default. Must run before Start
    /// and OnShow.
    /// </summary>
    public void Load(ActivityData act)
    {
        activity = act;
        ActivityModel.inst.LoadLotteryRollingMsgFromLocal(activity.id);
        SkipAnimation = PlayerPrefs.GetInt(UserInfoModel.inst.Uid + activity.id + "SKIPANIM") == 1;
        if (act.obj is LotteryActivityData)
        {
            var obj = (LotteryActivityData)act.obj;
            // The count-award button appears only when the data has a non-empty countAwardList.
            // When activity.obj is not LotteryActivityData, the button keeps its prefab state.
            if (obj.countAwardList != null && obj.countAwardList.size > 0)
            {
                countAwardBtn.gameObject.SetActive(true);
                countAwardBtn.OnClickCallback = OnClickCountAwardBtn;
            }
            else
                countAwardBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Syncs the check mark with the loaded flag. OnShow calls it because Load may have changed the
    /// flag after Awake.
    /// </summary>
    void SetSkipBtnState()
    {
        skipBtn.transform.Find("check").gameObject.SetActive(SkipAnimation);
    }

    /// <summary>
    /// Toggles the skip flag and writes 1 or 0 under the same key that Load reads, so the choice
    /// survives reopening the panel.
    /// </summary>
    void OnClickSkip(GameObject go)
    {
        if (SkipAnimation)
        {
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + activity.id + "SKIPANIM", 0);
            SkipAnimation = false;
        }
        else
        {
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + activity.id + "SKIPANIM", 1);
            SkipAnimation = true;
        }
        skipBtn.transform.Find("check").gameObject.SetActive(SkipAnimation);
    }

    /// <summary>
    /// Opens the count-award view under this panel. It is given the parent's award popup and
    /// RefreshCountAwardRedPoint so it can update the red dot after claiming.
    /// </summary>
    void OnClickCountAwardBtn(GameObject obj)
    {
        var view = GetWidgets<LotteryCountAwardView>(ViewInfo.DicGet("LotteryCountAwardView"), transform);
        view.InitView(activity, ParentView.ViewInfo.TransfDic["GetAwardView"], RefreshCountAwardRedPoint);
    }

    /// <summary>
    /// Each time the panel is shown: sets the end-time text, rebuilds from activity.obj when
    /// present, starts a rolling message immediately rather than waiting for an event, and syncs
    /// the skip check mark.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        time.setText(ActivityModel.inst.getActivityEndTimeStr(activity));
        if (activity.obj != null)
        {
            InitLottery((LotteryActivityData)activity.obj);
        }
        LotteryRollingMsg();
        SetSkipBtnState();
    }


    /// <summary>
    /// Full build of the panel from one data object: red dot, pool request, cost and ticket info,
    /// and then the award slots. The combiner calls ActivityView.Finish on completion. InitAward
    /// hands its one handle to the load callback of every award slot.
    /// </summary>
    void InitLottery(LotteryActivityData lotteryActivity)
    {
        myLotteryActivityData = lotteryActivity;
        RefreshCountAwardRedPoint();
        GetPoolTicket();
        LoadInfo(lotteryActivity);
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(() =>
        {
            BaseView.getView<ActivityView>().Finish();
        });
        InitAward(lotteryActivity.LotteryShowAwardDatas, asyncCombiner.CreateAsyncHandle());
        // RefreshAsyncHandles is called after the handle has been created and passed out, so the
        // combiner knows about it before completion is evaluated.
        asyncCombiner.RefreshAsyncHandles();
        // The help handler is reassigned on every InitLottery call. It reads myLotteryActivityData
        // at click time, not the argument passed here.
        help.OnClickCallback = (go) =>
        {
            this.GetWidgets<ActivityLotteryNewRulesView>("ActivityView/ActivityLotteryRulesView", (view) =>
            {
                view.SetRulesShow(myLotteryActivityData);
            }, transform, false);
        };
    }

    /// <summary>
    /// Redraws every data-driven block. SetTenCostInfoShow is called here with 10, which also
    /// rebuilds mTenCostData, so the ten-draw cost always matches the last LoadInfo.
    /// </summary>
    void LoadInfo(LotteryActivityData lotteryActivity)
    {
        SetCostInfoShow(lotteryActivity);
        SetTenCostInfoShow(lotteryActivity, 10);
        SetPointsInfoShow(lotteryActivity);
        SetTiketsInfoShow(lotteryActivity);
        RefreshExchangeRedShow(lotteryActivity);
    }

    /// <summary>
    /// Hides the points block when neither cash nor consume applies. Otherwise it builds the
    /// description by appending clauses: the points text, the cash clause (an edition-specific
    /// string on SOLVIREL), the "or" joiner only when both cash and consume are set, and then the
    /// consume clause. For example, cash 6 and consume 100 give points + cash + or + consume, while
    /// cash 0 and consume 100 give points + consume.
    /// </summary>
    void SetPointsInfoShow(LotteryActivityData lotteryActivity)
    {
        recharge.gameObject.SetActive(lotteryActivity.cash > 0);
        if (lotteryActivity.consume == 0 && lotteryActivity.cash == 0)
        {
            AccumulatePointsRoot.gameObject.SetActive(false);
        }
        else
        {
            AccumulatePointsRoot.gameObject.SetActive(true);
            myIntegral.setText(lotteryActivity.myIntegral.ToString());
            string descString = Lang.get("SuperLottery_New_points", lotteryActivity.Points);
            if (lotteryActivity.cash != 0)
            {
                if (Main.inst.Edition == eEdition.SOLVIREL)
                {
                    descString += Lang.get("SuperLottery_New_cash_1", lotteryActivity.cash, lotteryActivity.CashGetPoints);
                }
                else
                {
                    descString += Lang.get("SuperLottery_New_cash", lotteryActivity.cash, lotteryActivity.CashGetPoints);
                }
            }
            if (lotteryActivity.consume != 0)
            {
                if (lotteryActivity.cash != 0)
                {
                    descString += Lang.get("SuperLottery_New_Or");
                }
                descString += Lang.get("SuperLottery_New_consume", lotteryActivity.consume, lotteryActivity.ConsumeGetPoints);
            }
            desc.setText(descString);
        }
    }

    void SetTiketsInfoShow(LotteryActivityData lotteryActivityData)
    {
        // The exchange button appears only when there are exchange entries. Its red dot is set
        // separately by RefreshExchangeRedShow.
        exchange.gameObject.SetActive(lotteryActivityData.ExChangeDatas.size > 0);

        //有奖池信息，或者个人奖券
        if (!lotteryActivityData.ShowPool && !lotteryActivityData.ShowMyTicket)
        {
            // Hides the whole ticket block when neither the pool nor the personal ticket count is
            // to be shown.
            TicketsRoot.gameObject.SetActive(false);
        }
        else
        {
            TicketsRoot.gameObject.SetActive(true);
            TotalTicketGo.SetActive(lotteryActivityData.ShowPool);

            totalTicket.setText(lotteryActivityData.totalTicket.ToString());
            // The personal ticket row uses a different y position depending on whether the pool
            // row above it is visible. The two positions are fixed layout values.
            myTicketTrans.transform.localPosition = lotteryActivityData.ShowPool ? new Vector3(374.0001f, 122, 0) : new Vector3(374.0001f, 162, 0);
            myTicketTrans.gameObject.SetActive(lotteryActivityData.ShowMyTicket);
            myTicket.setText(lotteryActivityData.MyTicket.ToString());
        }
    }

    /// <summary>
    /// Shows how the next single draw will be paid, in priority order: remaining draws, then
    /// affordable bag items, then affordable premium currency, then affordable gold, and otherwise
    /// a draw count of 0. For example, with lotteryNum 0, too few items, RMB 50 and buyNumRmb 20,
    /// the rmb icon and 20 are shown.
    /// </summary>
    void SetCostInfoShow(LotteryActivityData lotteryActivity)
    {
        // Resets all three outputs first so each branch only has to turn on what it uses.
        ResidueLotteryValue.setText(string.Empty);
        Cost_costRoot.gameObject.SetActive(false);
        Cost_residueRoot.gameObject.SetActive(false);
        //有剩余次数
        if (lotteryActivity.lotteryNum > 0)
        {
            ResidueLotteryValue.setText(Lang.get("LotteryActNum", lotteryActivity.lotteryNum));
        }
        else if (CheckCanCostItemBuyCount(lotteryActivity.CostItemDatas))
        {
            Cost_costRoot.gameObject.SetActive(true);

            AwardData CostIconData = null;
            // Takes the first prop-type entry in CostItemDatas as the icon and the per-draw
            // amount.
            for (int index = 0; index < lotteryActivity.CostItemDatas.Count; index++)
            {
                if (lotteryActivity.CostItemDatas[index].mAwardType == AwardType.prop)
                {
                    CostIconData = lotteryActivity.CostItemDatas[index];
                    break;
                }
            }

            CostIcon.load(CostIconData.mItemData.baseData.icon);
            CostValue.text = CostIconData.mItemData.count.ToString();

            Cost_residueRoot.gameObject.SetActive(true);
            ResidueIcon.load(CostIconData.mItemData.baseData.icon);
            // The residue row shows how many of that item are in the bag next to the cost.
            ResidueValue.text = BagModel.inst.GetItemBySid(CostIconData.mItemData.sid).count.ToString();
        }
        else if (lotteryActivity.buyNumRmb > 0 && UserInfoModel.inst.RMB >= lotteryActivity.buyNumRmb)
        {
            Cost_costRoot.gameObject.SetActive(true);
            CostIcon.load("CoinIcon/rmb");
            CostValue.text = lotteryActivity.buyNumRmb.ToString();
        }
        else if (lotteryActivity.buyNumMoney > 0 && UserInfoModel.inst.Gold >= lotteryActivity.buyNumMoney)
        {
            Cost_costRoot.gameObject.SetActive(true);
            CostIcon.load("CoinIcon/gold");
            CostValue.text = lotteryActivity.buyNumMoney.ToString();
        }
        else
        {
            ResidueLotteryValue.setText(Lang.get("LotteryActNum", "0"));
        }
    }

    /// <summary>
    /// Splits num draws across payment sources in order: remaining free draws, then bag items (one
    /// item per draw), then gold, then premium currency. The result goes into mTenCostData and the
    /// cost grid. For example, with num 10, lotteryNum 3 and 4 items in the bag, the free step
    /// covers 3, the item step covers 4, and with buyNumMoney 50 the gold step shows 50 × 3 = 150.
    /// </summary>
    void SetTenCostInfoShow(LotteryActivityData lotteryActivity, int num)
    {
        mTenCostTimes.gameObject.SetActive(false);
        mTenCostRmbRoot.SetActive(false);
        mTenCostPropRoot.SetActive(false);
        // A fresh breakdown is created on each call so values from a previous configuration never
        // carry over.
        mTenCostData = new LotteryActCostData();
        int costTimes = 0;
        // costTimes = min(lotteryNum, num); a negative lotteryNum stays negative and the label
        // stays hidden.
        if (lotteryActivity.lotteryNum > num)
        {
            costTimes = num;
        }
        else
        {
            costTimes = lotteryActivity.lotteryNum;
        }
        if (costTimes > 0)
        {
            mTenCostTimes.gameObject.SetActive(true);
            mTenCostTimes.setText(Lang.get("LotteryActCostTimeNum", costTimes));
            mTenCostData.costTimes = costTimes;
        }
        // Free draws cover the whole batch, so no currency or item cost is shown.
        if (costTimes >= num) return;

        // Starts from an empty AwardData so that when no prop entry exists, mItemData stays null
        // and the item step below is skipped.
        AwardData CostIconData = new AwardData();
        for (int index = 0; index < lotteryActivity.CostItemDatas.Count; index++)
        {
            if (lotteryActivity.CostItemDatas[index].mAwardType == AwardType.prop)
            {
                CostIconData = lotteryActivity.CostItemDatas[index];
                break;
            }
        }
        int calCount = 0;
        // Needs a prop cost entry with a positive per-draw count before the bag is consulted.
        if (CostIconData.mItemData != null && CostIconData.mItemData.count > 0)
        {
            int itemCount = BagModel.inst.GetItemCountBySid(CostIconData.mItemData.sid);
            if (itemCount != 0)
            {
                // Uses min(itemCount, remaining draws): 4 items against 7 remaining draws uses 4,
                // and 9 items against 7 uses 7.
                if (itemCount < (num - costTimes))
                    calCount = itemCount;
                else
                    calCount = (num - costTimes);

                costTimes += calCount;
                mTenCostPropRoot.SetActive(true);
                mTenCostPropDesc.setText(Lang.get("cost"));
                mTenCostPropIcon.load(CostIconData.mItemData.baseData.icon);
                mTenCostPropNum.setText(calCount.ToString());
                // The item id is taken from baseData.id. TenLotteryConsum later removes propCount
                // of it by this id.
                mTenCostData.propSid = CostIconData.mItemData.baseData.id;
                mTenCostData.propCount = calCount;
            }
        }
        if (costTimes >= num) return;
        if (lotteryActivity.buyNumMoney > 0)
        {
            // Gold total = per-draw gold price × draws still uncovered, for example 50 × 3 = 150.
            calCount = lotteryActivity.buyNumMoney * (num - costTimes);
            mTenCostRmbRoot.SetActive(true);
            mTenCostRmbDesc.setText(Lang.get("cost"));
            mTenCostRmbIcon.load("CoinIcon/gold");
            mTenCostRmbNum.setText(calCount.ToString());
            mTenCostData.costCoin = calCount;
            costTimes += calCount;
        }
        if (costTimes >= num) return;
        if (lotteryActivity.buyNumRmb > 0)
        {
            // Premium-currency total = buyNumRmb × draws still uncovered. It is shown on the same
            // cost row the gold step uses, with the rmb icon.
            calCount = lotteryActivity.buyNumRmb * (num - costTimes);
            mTenCostRmbRoot.SetActive(true);
            mTenCostRmbDesc.setText(Lang.get("cost"));
            mTenCostRmbIcon.load("CoinIcon/rmb");
            mTenCostRmbNum.setText(calCount.ToString());
            mTenCostData.costRmb = calCount;
        }
        mTenCostGrid.Reposition();
    }
    /// <summary>
    /// 十连抽消耗
    /// </summary>
    void TenLotteryConsum(LotteryActivityData lotteryActivity)
    {
        if (mTenCostData == null) return;
        if (mTenCostData.costTimes > 0)
            lotteryActivity.lotteryNum -= mTenCostData.costTimes;
        if (!string.IsNullOrEmpty(mTenCostData.propSid) && mTenCostData.propCount > 0)
            BagModel.inst.RemoveItems(mTenCostData.propSid, mTenCostData.propCount);
        if (mTenCostData.costCoin > 0)
            UserInfoModel.inst.UseMoneyByType(GoodsResType.money, mTenCostData.costCoin);
        if (mTenCostData.costRmb > 0)
            UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, mTenCostData.costRmb);
    }

    /// <summary>
    /// 十连抽花费界面
    /// </summary>
    /// <returns></returns>
    bool CheckTenCostNotEnoughShow(LotteryActivityData lotterydData)
    {
        if (mTenCostData == null)
            return false;
        if (mTenCostData.costCoin > 0)
        {
            // Confirms when the gold balance covers the whole gold amount. An exact balance is
            // enough.
            if (mTenCostData.costCoin <= UserInfoModel.inst.GetMoneyByType(GoodsResType.money))
            {
                // The confirm box sends ten draws with subtractNum false and type money, unlike
                // the direct path, which uses subtractNum true and type None.
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrSureSpace"),
                    title = Lang.get("SuperLottery_New_CostNum"),
                    conditionIconType = GoodsResType.money,
                    conditionNum = "x" + mTenCostData.costCoin,
                    callback = (type, args) =>
                    {
                        if (type == 1)
                        {
                            LotterySendServer(lotterydData, false, GoodsResType.money, 10);
                        }
                    }
                });
                return false;
            }
            else
            {
                // Not enough gold: shows where to get more coins.
                GameUtils.ShowCoinGetPath(true);
            }
            return false;
        }
        else if (mTenCostData.costRmb > 0)
        {
            if (mTenCostData.costRmb <= UserInfoModel.inst.GetMoneyByType(GoodsResType.rmb))
            {
                // When the player has turned off the premium-currency reminder for this activity,
                // the draw is sent without a dialog.
                bool skipRemind = IsSkipRmbTips();
                if (!skipRemind)
                {
                    // The title shows the number of paid draws as costRmb / buyNumRmb, for example
                    // 60 / 20 = 3. It falls back to the generic title when buyNumRmb is 0, which
                    // avoids dividing by zero.
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrSureSpace"),
                        title = lotterydData.buyNumRmb > 0 ? Lang.get("SuperLottery_New_CostNum1", (mTenCostData.costRmb / lotterydData.buyNumRmb).ToString()) : Lang.get("SuperLottery_New_CostNum"),
                        conditionIconType = GoodsResType.rmb,
                        conditionNum = "x" + mTenCostData.costRmb,
                        callback = (type, args) =>
                        {
                            if (type == 1)
                            {
                                LotterySendServer(lotterydData, false, GoodsResType.rmb, 10);
                            }
                        },
                        ShowSkipTips = Lang.get("DontTipsInActive"),
                        skipBtnCall = (t, args) => {
                            // The dialog's "don't remind" checkbox passes its state as args[0]. It
                            // is stored through SetSkipTips under the activity's start time.
                            if (args.Length > 0)
                            {
                                bool b = (bool)args[0];
                                SetSkipTips(b);
                            }
                        }
                    });
                }
                else
                {
                    LotterySendServer(lotterydData, false, GoodsResType.rmb, 10);
                }
            }
            else
            {
                // Not enough premium currency: offers to recharge, subject to the same
                // function-unlock check as the recharge button.
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrRecharge"),
                    content = Lang.get("Lottery_GoldTip"),
                    callback = (type, args) => { if (type == 1) { if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null)) { GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero); } else ReChargeController.DispatchRecharge(eEventName.ReChargeShow); } }
                });
            }
            return false;
        }
        else
        {
            if (mTenCostData.propCount > 0)
            {
                // The item breakdown was computed earlier, so the bag is checked again at click
                // time. A missing item or too small a count stops the draw with a tip.
                ItemData itemData = BagModel.inst.GetItemBySid(mTenCostData.propSid);
                if (itemData == null || itemData.count < mTenCostData.propCount)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_consume_not_enough"));
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 检测抽奖消耗物品足够不
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    bool CheckCanCostItemBuyCount(List<AwardData> data)
    {
        if (data == null || data.Count <= 0) return false;
        AwardData[] aDatas = data.ToArray();
        bool needEnough = ActivityModel.inst.CheckNeedOk(aDatas, false, myLotteryActivityData);
        return needEnough;
    }

    /// <summary>
    /// Sends a draw request for num draws. It records the payment type, disables the recharge,
    /// exchange and skip buttons, and locks the UI. The r_ok payload's "msg" is an array: element 0
    /// holds the numbers for the animation, element 1 the awards, and an optional element 2 the new
    /// pool total. Local deduction and award display happen only after the animation finishes.
    /// </summary>
    void LotterySendServer(LotteryActivityData lotterydData, bool subtractNum, GoodsResType type, int num = 1)
    {
        mLotteryType = type;
        recharge.isEnabled = false;
        exchange.isEnabled = false;
        skipBtn.isEnabled = false;
        BaseView.LockUI(true);
        //防止由于网络原因一直抽奖的问题
        DelayRun(5f, () =>
        {
            BaseView.LockUI(false);
        });
        GameNetBase.getNet<LotteryActivityNet>().Lottery(activity.id, num, (msg) =>
        {
            if (this == null) return;
            if (msg.Cmd.Equals("r_ok"))
            {
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray lotteryArr = (ErlArray)msg.getValue("msg");

                    // Element 0 is converted to a list of ints for LotteryAnim.
                    ErlArray lotteryNumArr = (ErlArray)lotteryArr.Value[0];
                    List<int> lotteryNumList = new List<int>();
                    for (int i = 0; i < lotteryNumArr.Value.Length; i++)
                        lotteryNumList.Add(lotteryNumArr.Value[i].getValueString().ToInt());
                    awardArr = (ErlArray)lotteryArr.Value[1];
                    int ticket = 0;
                    // The pool total is present only when the array has at least three elements.
                    // Otherwise ticket stays 0 and is still passed to RefreshData.
                    if (lotteryArr.Value.Length >= 3)
                    {
                        ticket = (Utils.StrToInt(lotteryArr.Value[2].getValueString()));
                        lotterydData.totalTicket = ticket;
                    }
                    // The local draw counter is increased by the number of draws requested, not by
                    // the number of awards returned.
                    lotterydData.alreadyLotteryCount += num;
                    // Everything in this callback runs after the animation, or straight away when
                    // SkipAnimation is true.
                    lotteryAnim.StartLottery(lotteryNumList, () => {

                        List<AwardData> Awards = new List<AwardData>();
                        for (int i = 0; i < awardArr.Value.Length; i++)
                        {
                            ErlArray awardArr2 = (ErlArray)awardArr.Value[i];
                            AwardData award = new AwardData(awardArr2);
                            // Ticket (securities) awards are added to the personal ticket count
                            // unless the draw was paid with premium currency.
                            if (type != GoodsResType.rmb)
                            {
                                if (award.mAwardType == AwardType.securities)
                                {
                                    lotterydData.MyTicket += award.m_ticket;
                                }
                            }
                            Awards.Add(award);
                        }
                        // A single draw deducts by payment type: items through ConsumeItem, and
                        // premium currency or gold at the per-draw price. A free draw (type None)
                        // deducts nothing here; subtractNum is passed on to RefreshData instead.
                        if (num == 1)
                        {
                            if (type == GoodsResType.item)
                            {
                                ActivityModel.inst.ConsumeItem(myLotteryActivityData.CostItemDatas.ToArray(), activity.id, myLotteryActivityData);
                            }
                            else if (type == GoodsResType.rmb)
                            {
                                UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, lotterydData.buyNumRmb);
                            }
                            else if (type == GoodsResType.money)
                            {
                                UserInfoModel.inst.UseMoneyByType(GoodsResType.money, lotterydData.buyNumMoney);
                            }
                        }
                        else
                        {
                            // A ten-draw deducts using the breakdown stored by SetTenCostInfoShow.
                            TenLotteryConsum(lotterydData);
                        }
                        var commonAwardView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                        commonAwardView.ShowAwards(Awards, () =>
                        {

                            // Runs when the award popup closes. The refreshed activity replaces
                            // the field, and Refresh redraws the panel from it.
                            activity = ActivityModel.inst.RefreshData(activity.id, "-2", ticket, subtractNum);
                            Refresh();
                        });
                        // Buttons and the UI lock come back as soon as the award popup is opened,
                        // not when it closes.
                        Lottery.isEnabled = true;
                        recharge.isEnabled = true;
                        exchange.isEnabled = true;
                        skipBtn.isEnabled = true;
                        BaseView.LockUI(false);
                    }, SkipAnimation);
                }
            }
            else
            {
                // Any response other than r_ok only shows a tip; the 5 second timer still lifts
                // the UI lock.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
            }
        });
    }
    //十抽暂时不要扣道具
    void SetTenCostConsume()
    {
        if (mTenCostData == null) return;
    }

    /// <summary>
    /// Entry point when the free draw count is exhausted; it goes straight to BuyForProp.
    /// </summary>
    void BuyNum(LotteryActivityData lotterydData)
    {
        BuyForProp(lotterydData);
    }

    /// <summary>
    /// Chooses how to pay for one draw. With no item costs, no premium price and no gold price it
    /// shows a "not enough draws" box. Affordable items are offered first; otherwise it moves on to
    /// premium currency, which in turn falls back to gold.
    /// </summary>
    void BuyForProp(LotteryActivityData lotterydData)
    {
        if ((lotterydData.CostItemDatas == null || lotterydData.CostItemDatas.Count <= 0) && lotterydData.buyNumRmb <= 0 && lotterydData.buyNumMoney <= 0)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("sureSpace"),
                content = Lang.get("tips_notEnoughCount")
            });
            return;
        }
        if (lotterydData.CostItemDatas != null && lotterydData.CostItemDatas.Count > 0)
        {
            AwardData[] aDatas = lotterydData.CostItemDatas.ToArray();
            // Items are used only when every listed item requirement passes; otherwise premium
            // currency is tried.
            if (ActivityModel.inst.CheckNeedOk(aDatas, false, myLotteryActivityData))
            {
                BuyForItem(lotterydData.CostItemDatas, lotterydData);
            }
            else
                BuyForRmb(lotterydData);
        }
        else
        {
            BuyForRmb(lotterydData);

        }
    }

    /// <summary>
    /// Shows an item-cost confirmation listing the needed items. Button 0 closes the box; any other
    /// button sends one draw paid with items.
    /// </summary>
    void BuyForItem(List<AwardData> datas, LotteryActivityData lotterydData)
    {
        MessageBoxInfo msgInfo = new MessageBoxInfo()
        {
            title = Lang.get("SuperLottery_New_SureLottery"),
            content = Lang.get("HeroUpStarNeedGold"),
            btns = Lang.get("cancelOrSure"),
            DefaultDepth = 3000,
            callback = (types, args1) =>
            {
                if (types == 0)
                    GlobalEvent.dispatch(eEventName.MessageBoxIconClose);
                else
                {
                    LotterySendServer(lotterydData, false, GoodsResType.item);
                }
            }
        };
        msgInfo.NeedItems = datas;
        GlobalEvent.dispatch(eEventName.MessageBoxIconShow, msgInfo);
    }

    /// <summary>
    /// Pays for one draw with premium currency when a price is set and the balance covers it,
    /// asking first unless the reminder is turned off. If the balance falls short, it tries gold,
    /// and otherwise offers a recharge. With no premium price, gold is the only option.
    /// </summary>
    void BuyForRmb(LotteryActivityData lotterydData)
    {
        if (lotterydData.buyNumRmb > 0)
        {
            if (UserInfoModel.inst.RMB >= lotterydData.buyNumRmb)
            {
                bool skipRemind = IsSkipRmbTips();
                if (!skipRemind)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrSureSpace"),
                        title = Lang.get("SuperLottery_New_CostNum"),
                        conditionIconType = GoodsResType.rmb,
                        conditionNum = "x" + lotterydData.buyNumRmb,
                        callback = (type, args) =>
                        {
                            if (type == 1)
                            {
                                LotterySendServer(lotterydData, false, GoodsResType.rmb);
                            }
                        },
                        ShowSkipTips = Lang.get("DontTipsInActive"),
                        skipBtnCall = (t, args) => {
                            if (args.Length > 0)
                            {
                                bool b = (bool)args[0];
                                SetSkipTips(b);
                            }
                        }
                    });
                }
                else
                    LotterySendServer(lotterydData, false, GoodsResType.rmb);
            }
            else
            {
                // Falls back to gold only when the balance is strictly greater than the gold
                // price.
                if (lotterydData.buyNumMoney > 0 && UserInfoModel.inst.Gold > lotterydData.buyNumMoney)
                {
                    BuyForMoney(lotterydData);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrRecharge"),
                        content = Lang.get("Lottery_GoldTip"),
                        callback = (type, args) => { if (type == 1) { if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null)) { GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero); } else ReChargeController.DispatchRecharge(eEventName.ReChargeShow); } }
                    });
                }

            }
        }
        else//钱币特殊处理
        {
            BuyForMoney(lotterydData);
        }
    }

    /// <summary>
    /// Pays for one draw with gold after a confirmation. A low balance opens the coin source panel,
    /// and no gold price means no way to buy.
    /// </summary>
    void BuyForMoney(LotteryActivityData lotterydData)
    {
        if (lotterydData.buyNumMoney > 0)
        {
            if (UserInfoModel.inst.Gold < lotterydData.buyNumMoney)
            {
                GameUtils.ShowCoinGetPath(true);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrSureSpace"),
                    title = Lang.get("SuperLottery_New_CostNum"),
                    conditionIconType = GoodsResType.money,
                    conditionNum = "x" + lotterydData.buyNumMoney,
                    callback = (type, args) =>
                    {
                        if (type == 1)
                        {
                            LotterySendServer(lotterydData, false, GoodsResType.money, 1);
                        }
                    }
                });
            }

        }
        else
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("sureSpace"),
                content = Lang.get("tips_notEnoughCount")
            });
        }
    }

    /// <summary>
    /// 刷新界面信息
    /// </summary>
    void Refresh()
    {
        LotteryActivityData lotteryActivity = (LotteryActivityData)activity.obj;
        myLotteryActivityData = lotteryActivity;
        LoadInfo(lotteryActivity);
        RefreshCountAwardRedPoint();
    }
    /// <summary>
    /// The ten-draw button is not greyed by Update, so the end time is checked again on each click.
    /// </summary>
    void OnTenLotteryClick(GameObject go)
    {
        long now = STime.getNowUnixTime();
        if (now >= activity.startTime + activity.operationTime)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_ActOver"));
            return;
        }

        var data = (LotteryActivityData)activity.obj;
        // Sends the request here only when the check returns true. The gold and premium paths send
        // from their own dialogs.
        if (CheckTenCostNotEnoughShow(data))
            LotterySendServer(data, true, GoodsResType.None, 10);
    }




    /// <summary>
    /// Fills the fixed award slots: each dictionary key is the name of a child under awardsPanel,
    /// and the award type chooses the display kind and amount. Award types not listed in the switch
    /// get a CommonItem created but not initialised.
    /// </summary>
    void InitAward(Dictionary<string, AwardData> award, AsyncCombiner.AsyncHandle handle)
    {
        foreach (var item in award)
        {
            string key = item.Key;
            AwardData value = item.Value;
            // awardsPanel.Find(key) must resolve, so the dictionary keys have to match slot names
            // in the prefab.
            CommonItem awardItem = GetWidgets<CommonItem>(Item, awardsPanel.Find(key));
            GoodsResType ResType = GoodsResType.None;
            switch (value.mAwardType)
            {
                case AwardType.role_exp:
                    ResType = GoodsResType.exp;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.mRoleInfo.exp)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.role_money:
                    ResType = GoodsResType.money;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.m_gold)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.rmb:
                    ResType = GoodsResType.rmb;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.m_money)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.guard_money:
                    ResType = GoodsResType.coinAthena;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.m_guard_money)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.arena_money:
                    ResType = GoodsResType.coinArena;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.m_arena_money)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.arena_some_money:
                    ResType = GoodsResType.CoinArenaMore;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.m_arenaMore_money)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.army_money:
                    ResType = GoodsResType.coinSociaty;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.m_armyMoney)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.nebula:
                    ResType = GoodsResType.starSoul;
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.mRoleInfo.starSoul)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.securities:
                    ResType = GoodsResType.Ticket;
                    // Ticket awards pass their count both as the resource amount and as the
                    // display text.
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, value.m_ticket)
                    {
                        C_IsClick = true,
                        Re_Percent_Num = value.m_ticket.ToString(),
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.active_securities:
                    ResType = GoodsResType.Activity_Ticket;
                    // Activity tickets show their value with a percent sign when the pool is
                    // shown, and as a plain number otherwise. The resource amount itself is 0.
                    awardItem.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(ResType, 0)
                    {
                        C_IsClick = true,
                        Re_Percent_Num = myLotteryActivityData.ShowPool ? value.activity_ticket + "%" : value.activity_ticket.ToString(),
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.prop:
                    awardItem.InitCommonItem(CommonItemType.ITEMCIRCLE, new CommonItemInfo(value.mItemData.baseData, value.mItemData.count, "")
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.stone:
                    awardItem.InitCommonItem(CommonItemType.ITEMCIRCLE, new CommonItemInfo(value.m_stoneInfo.baseData, value.m_stoneInfo.count, "")
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.hero:
                    awardItem.InitCommonItem(CommonItemType.ROLECIRCLE, new CommonRoleInfo(value.m_heroModelInfo.baseData)
                    {
                        C_IsClick = true,
                        R_showStar = true,
                        R_StarNum = value.m_heroModelInfo.star,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
                case AwardType.role_vipexp:
                    ResType = GoodsResType.vipExp;
                    awardItem.InitCommonItem(CommonItemType.VIPEXP, new CommonResourceInfo(ResType, value.m_vipExp)
                    {
                        C_IsClick = true,
                        C_Size = 0.8f
                    }, (go) => { handle.Finish(); });
                    break;
            }
        }
    }

    void LotteryExceptionClose()
    {
        if (awardArr != null && !Lottery.isEnabled)
        {
            List<AwardData> Awards = new List<AwardData>();
            for (int i = 0; i < awardArr.Value.Length; i++)
            {
                ErlArray awardArr2 = (ErlArray)awardArr.Value[i];
                AwardData award = new AwardData(awardArr2);
                if (award.mAwardType == AwardType.securities && mLotteryType == GoodsResType.None)
                {
                    myLotteryActivityData.MyTicket += award.m_ticket;
                }
                Awards.Add(award);
            }
            GetAwards(Awards);
        }
        mLotteryType = GoodsResType.None;
    }

    void GetAwards(List<AwardData> awars)
    {
        for (int i = 0; i < awars.Count; i++)
        {
            AwardData award = awars[i];
            switch (award.mAwardType)
            {
                case AwardType.role_exp:
                    UserInfoModel.inst.AddExp(Utils.StrToInt(award.mRoleInfo.exp));
                    break;
                case AwardType.role_money:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.money, award.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.rmb, award.m_money);
                    break;
                case AwardType.prop:
                    BagModel.inst.AddItem(award.mItemData.sid, award.mItemData.count);
                    break;
                case AwardType.stone:
                    BagModel.inst.AddItem(award.m_stoneInfo.itemId, award.m_stoneInfo.count);
                    break;
                case AwardType.hero:
                    BagModel.inst.AddRoleBySid(award.m_heroModelInfo.sid, award.m_heroModelInfo.star);
                    break;
                case AwardType.active_securities:
                    myLotteryActivityData.MyTicket += award.activity_ticket;
                    break;
                case AwardType.role_vipexp:
                    break;
                case AwardType.hero_exp:
                    break;
                case AwardType.cash_rmb:
                    break;
                case AwardType.give_rmb:
                    break;
            }
        }
    }

    #region 抽奖兑换
    /// <summary>
    /// Opens the exchange sub-panel and builds its rows. Closing resets the scroll position and
    /// destroys the rows, so each open builds the list again from myLotteryActivityData.
    /// </summary>
    void OpenExchangePanel()
    {
        ExchangeRoot.gameObject.SetActive(true);

        exchangeTitle.load("Activity/title/exchange");
        exchangeBg.load("Activity/guang");
        exchangeTime.setText(Lang.get("SuperLottery_New_ActTime", ActivityModel.inst.getRealEndTimeStr(activity, true)));
        exchangeMyTickets.setText(myLotteryActivityData.MyTicket.ToString());
        closeExchangeBtn.OnClickCallback = (go) =>
        {
            exchangeScrollView.ResetPosition();
            Utils.clearChild(exchangeGrid.transform);
            ExchangeRoot.gameObject.SetActive(false);
        };
        InitExChangeTable(myLotteryActivityData.ExChangeDatas);
    }

    /// <summary>
    /// Builds one row per exchange in orderList order. Each row is named by its exchange id,
    /// because RefreshItem finds rows by that name later. Each row gets one handle from this
    /// combiner, and ActivityView.Finish runs when the combiner completes.
    /// </summary>
    void InitExChangeTable(BetterList<ActivityExChangeData> list)
    {
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(() =>
        {
            BaseView.getView<ActivityView>().Finish();
        });
        List<ActivityExChangeData> olist = orderList(list);
        for (int i = 0; i < olist.Count; i++)
        {
            ActivityExChangeData exChangeData = olist[i];
            GameObject itemObj = NGUITools.AddChild(exchangeGrid.gameObject, exchangeItem.gameObject);
            itemObj.name = olist[i].id.ToString();
            itemObj.SetActive(true);
            FUILabel labelGetTimes = itemObj.transform.Find("count").GetComponent<FUILabel>();

            // The remaining count is wrapped in NGUI color tags, with a different color when it is
            // 0. The line reads remaining/total, for example 2/5.
            string colorCountNum = exChangeData.surplusCount == 0 ? "[9F1616]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
            labelGetTimes.setText(Lang.get("ScriptLang_100") + colorCountNum + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");
            GameObject btnObj = itemObj.transform.Find("get").gameObject;
            FUILabel labelBtn = find<FUILabel>(btnObj, "Label");
            FUIButton btnGet = btnObj.GetComponent<FUIButton>();
            GameObject gettedObj = itemObj.transform.Find("getted").gameObject;
            // A sold-out row shows the "getted" marker instead of the button.
            gettedObj.SetActive(exChangeData.surplusCount <= 0);
            btnObj.SetActive(exChangeData.surplusCount > 0);
            // Button color follows availability. Black means sold out or requirements not met;
            // white means it can be exchanged, and only in that case is the click handler
            // assigned.
            if (exChangeData.surplusCount <= 0)
            {
                btnGet.defaultColor = Color.black;
                btnGet.hover = Color.black;
                btnGet.pressed = Color.black;
            }
            else if (!ActivityModel.inst.CheckNeedOk(exChangeData.need, false, myLotteryActivityData))
            {
                btnGet.defaultColor = Color.black;
                btnGet.hover = Color.black;
                btnGet.pressed = Color.black;
            }
            else
            {
                btnGet.defaultColor = Color.white;
                btnGet.hover = Color.white;
                btnGet.pressed = Color.white;

                btnGet.OnClickCallback = (go) => ExChange(exChangeData);
            }

            FUILabel labelNeedMoney = itemObj.transform.Find("ticket/val").GetComponent<FUILabel>();
            // The price label reads the ticket amount from the first need entry only.
            labelNeedMoney.text = exChangeData.need[0].activity_ticket.ToString();
            InitItemTable(olist[i], itemObj.GetComponentInChildren<UITable>(), asyncCombiner.CreateAsyncHandle());
        }
        exchangeGrid.repositionNow = true;
        asyncCombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Fills one row's reward table. A nested combiner finishes the row's handle once every reward
    /// cell has finished loading.
    /// </summary>
    void InitItemTable(ActivityExChangeData exChange, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(handle.Finish);
        for (int i = 0; i < exChange.exChange.Length; i++)
        {
            InitstanceObj(exChange.exChange[i], table, asyncCombiner.CreateAsyncHandle());
        }
        table.repositionNow = true;
        asyncCombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Creates one reward cell. Only gold, premium currency, item and hero rewards are initialised;
    /// other types leave the cell uninitialised. Each cell repositions the table when it finishes
    /// loading.
    /// </summary>
    void InitstanceObj(AwardData award, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        GoodsResType ResType = GoodsResType.None;
        CommonItem item = GetWidgets<CommonItem>(Item, table.transform);
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                ResType = GoodsResType.money;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(ResType, award.m_gold, true)
                {
                    C_ShowTips = true,
                    C_IsClick = true,
                    C_Size = 0.9f
                }, (go) => { table.repositionNow = true; handle.Finish(); });
                break;
            case AwardType.rmb:
                ResType = GoodsResType.rmb;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(ResType, award.m_money, true)
                {
                    C_ShowTips = true,
                    C_IsClick = true,
                    C_Size = 0.9f
                }, (go) => { table.repositionNow = true; handle.Finish(); });
                break;
            case AwardType.prop:
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "")
                {
                    C_ShowTips = true,
                    C_IsClick = true,
                    C_Size = 0.9f
                }, (go) => { table.repositionNow = true; handle.Finish(); });
                break;
            case AwardType.hero:
                item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData)
                {
                    R_showStar = true,
                    C_IsClick = true,
                    C_Size = 0.9f,
                    C_ShowTips = true
                }, (go) => { table.repositionNow = true; handle.Finish(); });
                break;
        }
    }



    /// <summary>
    /// Puts exchanges that are affordable and not sold out first, in their original order. The rest
    /// follow, sorted by remaining count from high to low; OrderByDescending is stable, so ties
    /// keep their order. For example, A(ok, 2), B(not ok, 0) and C(not ok, 3) become A, C, B.
    /// </summary>
    List<ActivityExChangeData> orderList(BetterList<ActivityExChangeData> list)
    {
        List<ActivityExChangeData> binfNumsList = new List<ActivityExChangeData>();
        List<ActivityExChangeData> asffList = new List<ActivityExChangeData>();

        for (int i = 0; i < list.size; i++)
        {
            if (ActivityModel.inst.CheckNeedOk(list[i].need, false, myLotteryActivityData) && list[i].surplusCount > 0)
            {
                binfNumsList.Add(list[i]);
            }
            else
            {
                asffList.Add(list[i]);
            }
        }
        if ((asffList.Count > 0))
        {
            asffList = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(asffList, o => o.surplusCount));
            for (int i = 0; i < asffList.Count; i++)
            {
                binfNumsList.Add(asffList[i]);
            }
        }
        return binfNumsList;
    }

    /// <summary>
    /// Exchanges one entry. It returns early when the entry is sold out or the player has no
    /// tickets. When at least two can be afforded, it opens the quantity view instead of sending.
    /// Otherwise it sends a single exchange and updates local state from the response.
    /// </summary>
    void ExChange(ActivityExChangeData exChangeData)
    {
        if (exChangeData.surplusCount <= 0)
        {
            Log.l("次数不足");
            return;
        }
        if (myLotteryActivityData.MyTicket <= 0)
        {
            Log.l("奖券不足");
            return;
        }
        int maxCount = ActivityModel.inst.GetExchangeCanExchangeCount(exChangeData, myLotteryActivityData);
        // With a maxCount of 2 or more, the player picks the quantity in ExchangeCommView instead
        // of exchanging one immediately.
        if (maxCount >= 2)
        {
            var view = GetWidgets<ExchangeCommView>(ViewInfo.TransfDic["exchangeCommView"], transform);
            view.InitBuyView(exChangeData, activity, maxCount, ExchangeType.super, myLotteryActivityData);
            return;
        }
        GameNetBase.getNet<ExchangeNet>().SuperExchange(activity.id, exChangeData.id, 1, (msg) =>
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray Arrs = (ErlArray)msg.getValue("msg");
                    List<AwardData> Awards = new List<AwardData>();
                    for (int i = 0; i < Arrs.Value.Length; i++)
                    {
                        ErlArray awardArr = (ErlArray)Arrs.Value[i];
                        AwardData award = new AwardData(awardArr);
                        Awards.Add(award);
                    }
                    // The cost is deducted locally from the need list as soon as the response
                    // arrives, before the award popup closes.
                    ActivityModel.inst.ConsumeItem(exChangeData.need, activity.id, myLotteryActivityData);
                    var commonAwardView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                    commonAwardView.ShowAwards(Awards, () =>
                    {
                        // After the popup closes, the activity is refreshed for this exchange id.
                        // Activity ticket awards are then added to the personal ticket count of
                        // the new data object.
                        activity = ActivityModel.inst.RefreshData(activity.id, exChangeData.id.ToString());
                        myLotteryActivityData = (LotteryActivityData)activity.obj;
                        for (int i = 0; i < Awards.Count; i++)
                        {
                            if (Awards[i].mAwardType == AwardType.active_securities)
                            {
                                myLotteryActivityData.MyTicket += Awards[i].activity_ticket;
                            }
                        }
                        SetTiketsInfoShow(myLotteryActivityData);
                        // Whether to rebuild the grid is decided by the surplusCount of the
                        // exchangeData captured when the exchange was sent.
                        RefreshItem(exChangeData.surplusCount <= 0);
                        RefreshExchangeRedShow(myLotteryActivityData);
                    });
                }
            }
        });
    }

    /// <summary>
    /// Updates both ticket labels, then either rebuilds the exchange grid from scratch or updates
    /// each existing row in place. In-place updates find rows by the exchange id used as the row
    /// name in InitExChangeTable.
    /// </summary>
    void RefreshItem(bool isReset)
    {
        exchangeMyTickets.setText(myLotteryActivityData.MyTicket.ToString());
        myTicket.setText(myLotteryActivityData.MyTicket.ToString());
        var exchangeDatas = ((LotteryActivityData)activity.obj).ExChangeDatas;
        if (isReset)
        {
            Utils.clearChild(exchangeGrid.transform);
            exchangeScrollView.ResetPosition();
            InitExChangeTable(exchangeDatas);
        }
        else
        {
            for (int i = 0; i < exchangeDatas.size; i++)
            {
                ActivityExChangeData exChangeData = exchangeDatas[i];
                // Relies on a row named after this id already existing in the grid.
                Transform itemTran = exchangeGrid.transform.Find(exChangeData.id.ToString());
                FUILabel labelGetTimes = itemTran.Find("count").GetComponent<FUILabel>();
                string colorCountNum = exChangeData.surplusCount == 0 ? "[9F1616]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
                labelGetTimes.setText(Lang.get("ScriptLang_100") + colorCountNum + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");
                GameObject btnObj = itemTran.Find("get").gameObject;
                FUILabel labelBtn = find<FUILabel>(btnObj, "Label");
                FUIButton btnGet = btnObj.GetComponent<FUIButton>();
                GameObject gettedObj = itemTran.Find("getted").gameObject;

                gettedObj.SetActive(exChangeData.surplusCount <= 0);
                btnObj.SetActive(exChangeData.surplusCount > 0);
                if (exChangeData.surplusCount <= 0)
                {
                    btnGet.defaultColor = Color.black;
                    btnGet.hover = Color.black;
                    btnGet.pressed = Color.black;
                }
                else if (!ActivityModel.inst.CheckNeedOk(exChangeData.need, false, myLotteryActivityData))
                {
                    btnGet.defaultColor = Color.black;
                    btnGet.hover = Color.black;
                    btnGet.pressed = Color.black;
                }
                else
                {
                    btnGet.defaultColor = Color.white;
                    btnGet.hover = Color.white;
                    btnGet.pressed = Color.white;

                    // As in InitExChangeTable, the click handler is assigned only when the row is
                    // both available and affordable.
                    btnGet.OnClickCallback = (go) => ExChange(exChangeData);
                }
            }

        }
    }

    /// <summary>
    /// Shows the exchange button's red dot when at least one exchange can be made now.
    /// </summary>
    void RefreshExchangeRedShow(LotteryActivityData data)
    {
        exchange.transform.Find("point").gameObject.SetActive(CheckCanExchange(data));
    }

    /// <summary>
    /// True when any entry still has a remaining count and its requirements pass; an empty list
    /// gives false.
    /// </summary>
    bool CheckCanExchange(LotteryActivityData data)
    {
        var list = data.ExChangeDatas;
        if (list.size <= 0)
            return false;
        bool canExchange = false;
        if (list != null)
        {
            for (int i = 0; i < list.size; i++)
            {
                if (list[i].surplusCount > 0 && ActivityModel.inst.CheckNeedOk(list[i].need, false, data))
                {
                    canExchange = true;
                    break;
                }
            }
        }
        return canExchange;
    }
    #endregion

    /// <summary>
    /// Reads the "don't remind about premium cost" flag. The key combines the activity start time
    /// and the user id, so the choice applies per activity run and per user. A missing key reads as
    /// 0, which means the reminder is shown.
    /// </summary>
    bool IsSkipRmbTips()
    {
        if (activity == null) return false;
        int skip = PlayerPrefs.GetInt("super_lottery_skip_cost" + activity.startTime + UserInfoModel.inst.Uid);
        if (skip == 1) return true;
        return false;
    }

    /// <summary>
    /// Stores the reminder flag as 1 or 0 under the same key IsSkipRmbTips reads. Nothing is stored
    /// when no activity is loaded.
    /// </summary>
    void SetSkipTips(bool b)
    {
        if (activity == null)
            return;
        int number = b ? 1 : 0;
        PlayerPrefs.SetInt("super_lottery_skip_cost" + activity.startTime + UserInfoModel.inst.Uid, number);
    }
}
