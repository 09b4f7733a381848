/*
 * Drives a nine-box treasure draw activity screen. It shows what each box may hold, shuffles the
 * boxes when a draw starts, and opens a chosen box through PandoraBoxNet, flying its reward into a
 * preview grid. It then claims everything and lists the rewards in a result panel. Awake caches
 * every widget and wires the click handlers; Start fills the boxes and preview from
 * PandoraBoxModel depending on whether a draw is already in progress, and a one-second timer keeps
 * the countdown and the activity-over flag current. PandoraBoxModel.inst is the shared state read
 * throughout (box list, opened boxes keyed by box number, next cost, remaining resets): server
 * callbacks update it and then refresh the widgets, and after the result list is dismissed
 * UpdateAll rebuilds every item from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PandoraBoxView : BaseView
{
    /// <summary>
    /// Box roots named "1" to "9" under Content/boxes; array slot i holds the box named i + 1, and
    /// those names are the box numbers used by currentIndex and by the keys of openedBoxDic.
    /// </summary>
    Transform[] boxBtns = new Transform[9];
    /// <summary>
    /// Local positions recorded in Awake, so the shuffle animation can send each box back to its
    /// own place.
    /// </summary>
    Vector3[] boxBtnsPos = new Vector3[9];
    /// <summary>
    /// Preview slots, renamed in InitAwardForPreView to the flag of the matching box list entry, so
    /// UpdateBox can find a slot by the flag of the reward just won.
    /// </summary>
    Transform[] preViewAwards = new Transform[9];
    /// <summary>
    /// Box number picked last (1 to 9), with 0 meaning none; a repeated click on the same number is
    /// ignored until cancelling the cost prompt or UpdateAll resets it to 0.
    /// </summary>
    int currentIndex = 0;
    /// <summary>
    /// Multiplier count returned by the last claim request; ClickSureBtn resets it to 0 when the
    /// result panel is dismissed.
    /// </summary>
    int pandoraBoxAwardTimes = 0;
    /// <summary>
    /// Set when a normal claim starts and cleared by CreateProp after the last reward row, so a
    /// second claim during the result list is ignored.
    /// </summary>
    bool isGetAllAward = false;
    /// <summary>
    /// Kept by UpdateTime; once true, the draw, box and claim buttons only show the activity-over
    /// tip.
    /// </summary>
    bool activeIsOver = false;

    private ActivityData actData;
    private Transform mTran;
    private FUIButton helpBtn;
    private FUIButton closeBtn;

    private GameObject userTittle;
    /// <summary>
    /// 活动倒计时
    /// </summary>
    private FUILabel timeLabel;
    private FUITexture roleTex;
    private FUILabel desc;
    private Transform descPanel;
    private FUIButton lotteryBtn;
    private FUILabel lotteryLeftCount;

    private GameObject commonItem;

    private GameObject lotteryObj;

    private GameObject getAwardObj;
    private FUIButton getAwardBtn;

    private UIGrid preViewAwardGrid;
    private Transform preViewAward;

    private Transform boxes;
    private FUILabel costValue;

    private GameObject tipsCostPanel;
    private FUILabel costTips;
    private FUIButton selectTips;
    private FUIButton okTipsBtn;
    private FUIButton cancelTipsBtn;
    private GameObject selectIcon;
    private Camera mMainCamera;

    /// <summary>
    /// True from a normal claim request until its callback, and while a reward copy is flying to
    /// the preview grid; ClickGetAwardBtn returns early while it is set.
    /// </summary>
    private bool mIsGetingAward = false;

    /// <summary>
    /// 奖励
    /// </summary>
    private GameObject LotteryRewardContent;

    /// <summary>
    /// 奖励
    /// </summary>
    private UIGrid rewardGrid;
    /// <summary>
    /// 确定
    /// </summary>
    private FUIButton rewardSureBtn;
    private GameObject showAwardTmp;

    /// <summary>
    /// 英雄展示Prefab
    /// </summary>
    private GameObject mCommonHeroShow;
    /// <summary>
    /// 奖励面板
    /// </summary>
    private GameObject mRewardContainer;

    private GameObject awardTimesTipObj;
    private FUILabel awardTimesLabel;


    private FUIButton rule_close;
    private UITable rule_tabel;
    private GameObject rule_item;
    private GameObject ruleObj;
    
    private FUITexture titleName;
    /// <summary>
    /// Position in PandoraBoxModel.inst.getAwards of the next reward CreateProp will show.
    /// </summary>
    int awardIndex = 0;

    /// <summary>
    /// Number of reward rows created in the current result list; CreateItem refuses to add more
    /// once it reaches the reward count.
    /// </summary>
    private int showIndex = 0;

    protected override void Awake()
    {
        // The UI camera is kept for UpdateBox, which uses it to place the flying reward copy at
        // the opened item's position.
        mMainCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        // The activity record is looked up by the box activity's id; UpdateTime, Start and
        // UpdateAll check actData for null before reading it.
        actData = ActivityModel.inst.activityHash[PandoraBoxModel.inst.PandoraBoxID];
        base.Awake();
        mTran = transform;
        closeBtn = mTran.Find("Content/Close").GetComponent<FUIButton>();
        titleName = Utils.FindObj<FUITexture>(mTran, "Content/Title/titleName");
        titleName.load("Activity/title/pandoraBox");
        closeBtn.OnClickCallback = ClickCloseBtn;
        helpBtn = mTran.Find("Content/helpBtn").GetComponent<FUIButton>();
        helpBtn.OnClickCallback = ClickHelpBtn;

        timeLabel = mTran.Find("Content/timePanel/time").GetComponent<FUILabel>();
        roleTex = mTran.Find("Content/roleTex").GetComponent<FUITexture>();
        desc = mTran.Find("Content/desc/Label").GetComponent<FUILabel>();
        descPanel = mTran.Find("Content/desc");

        lotteryBtn = mTran.Find("Content/lottery/lotteryBtn").GetComponent<FUIButton>();
        lotteryBtn.OnClickCallback = ClickLotteryBtn;
        lotteryLeftCount = mTran.Find("Content/lottery/leftCount").GetComponent<FUILabel>();

        lotteryObj = mTran.Find("Content/lottery").gameObject;
        // The start-draw group shows only while the model's isLottery flag is false; during a draw
        // the boxes themselves are clicked instead.
        lotteryObj.SetActive(!PandoraBoxModel.inst.isLottery);
        getAwardObj = mTran.Find("Content/getAward").gameObject;
        getAwardBtn = mTran.Find("Content/getAward/getBtn").GetComponent<FUIButton>();
        getAwardBtn.OnClickCallback = ClickGetAwardBtn;

        boxes = mTran.Find("Content/boxes");
        // Child paths "1" to "9" must exist under both the boxes node and the preview grid,
        // otherwise Find returns null and the next statement throws.
        for (int i = 0; i < 9; i++)
        {
            boxBtns[i] = mTran.Find("Content/boxes/" + (i + 1));
            boxBtns[i].Find("boxClose").GetComponent<FUIButton>().OnClickCallback = ClickBoxBtn;
            boxBtnsPos[i] = boxBtns[i].localPosition;
            preViewAwards[i] = mTran.Find("Content/awardPreView/awards/grid/" + (i + 1));
        }
        preViewAwardGrid = mTran.Find("Content/awardPreView/awards/grid").GetComponent<UIGrid>();

        preViewAward = mTran.Find("Content/awardPreView");


        costValue = mTran.Find("Content/awardPreView/cost/value").GetComponent<FUILabel>();

        tipsCostPanel = mTran.Find("Content/tipsCostPanel").gameObject;
        costTips = mTran.Find("Content/tipsCostPanel/Label").GetComponent<FUILabel>();
        selectTips = mTran.Find("Content/tipsCostPanel/noTips/select/bg").GetComponent<FUIButton>();
        selectTips.OnClickCallback = ClickSelectTips;
        okTipsBtn = mTran.Find("Content/tipsCostPanel/noTips/okBtn").GetComponent<FUIButton>();
        okTipsBtn.OnClickCallback = ClickTipsOk;
        cancelTipsBtn = mTran.Find("Content/tipsCostPanel/noTips/cancelBtn").GetComponent<FUIButton>();
        cancelTipsBtn.OnClickCallback = CloseTipsCostPanel;
        selectIcon = mTran.Find("Content/tipsCostPanel/noTips/select/select").gameObject;
        
        mRewardContainer = mTran.Find("Content/LotteryRewardContent/RewardItemContainer").gameObject;
        LotteryRewardContent = mTran.Find("Content/LotteryRewardContent").gameObject;
        rewardGrid = mRewardContainer.GetComponent<UIGrid>();
        rewardSureBtn = mTran.Find("Content/LotteryRewardContent/BackBtn").GetComponent<FUIButton>();
        rewardSureBtn.OnClickCallback = ClickSureBtn;
        awardTimesTipObj = mTran.Find("Content/LotteryRewardContent/awardTimesPanel").gameObject;
        awardTimesLabel = mTran.Find("Content/LotteryRewardContent/awardTimesPanel/times").GetComponent<FUILabel>();
        showAwardTmp = mTran.Find("Content/LotteryRewardContent/tmp").gameObject;


        rule_close = mTran.Find("Content/rulesPanel/Content/close").GetComponent<FUIButton>();
        rule_close.OnClickCallback = CloseHelp;
        rule_tabel = mTran.Find("Content/rulesPanel/Content/scroll/table").GetComponent<UITable>();
        rule_item = mTran.Find("Content/rulesPanel/Content/ruleItem").gameObject;
        ruleObj = mTran.Find("Content/rulesPanel").gameObject;


      
        // Shared templates from the view's transform dictionary: commonItem is cloned for every
        // reward icon and mCommonHeroShow for hero reveals in the result list.
        commonItem = ViewInfo.TransfDic["Item"].gameObject;

        mCommonHeroShow = ViewInfo.TransfDic["CommonHeroShowAnim"].gameObject;

        userTittle = mTran.Find("Content/userTittlePanel/userTittle").gameObject;
        GameObject resPath = ViewInfo.TransfDic["UserTittle"].gameObject;
        GameObject resGo = NGUITools.AddChild(userTittle, resPath);
        CommonUserTittle commonUserTittle = resGo.AddComponent<CommonUserTittle>();
        commonUserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
        commonUserTittle.OnSetItemPosition(new Vector3(-288.23f, 0, 0), new Vector3(-42.3f, 0, 0), new Vector3(187.8f, 0, 0));



        // The panel is made transparent here; Start turns AlphaVisible back on, after the async
        // combiner completes if there is one.
        SetManuallyFinish();
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel)
            panel.AlphaVisible = false;
        // The base view's close callback goes through the same path as the close button.
        CloseCallBack = ClickCloseBtn;
    }

    /// <summary>
    /// Runs once from Start and then every second through SetTimeout. The end time is startTime
    /// plus operationTime in the units of STime.getNowUnixTime; for example, start 1000 and
    /// operation 86400 give 87400, so the countdown text shows until the clock reaches 87400.
    /// </summary>
    private void    UpdateTime() {
        System.DateTime nowTime = STime.getNowDateTime();

		//活动时间
        if (actData != null)
        {
            long nowTimestamp = STime.getNowUnixTime();
            long endtime = actData.startTime + actData.operationTime;
            if (nowTimestamp < endtime)
            {
                this.activeIsOver = false;
                timeLabel.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(endtime));
            }
            else
            {
                // Once the activity has ended the timer removes itself, so the midnight check
                // below stops running as well.
                timeLabel.text = Lang.get("PandoraBox_actIsOver");
                this.activeIsOver = true;
                if (SetTimeout.contains(UpdateTime))
                    SetTimeout.remove(UpdateTime);
                return;
            }
        }


		// Dispatches the refresh event only on a tick that lands exactly on 00:00:00; when actData
		// is null the activity block is skipped but this check still runs on every tick.
		if (nowTime.Hour == 0 && nowTime.Minute == 0 && nowTime.Second == 0) {
			GlobalEvent.dispatch (eEventName.UpdatePandoraBox);
		}
    }

    //关闭按钮
    public void ClickCloseBtn(GameObject obj)
    {
        // One SyncUiEvent is shared by the close and main-UI events, and TryFinish runs only after
        // both have been dispatched.
        SyncUiEvent evt = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.PandoraBoxClose, evt);
        GlobalEvent.dispatch(eEventName.MainUIShow, evt);
        evt.TryFinish();
    }

    //帮助按钮
    void ClickHelpBtn(GameObject obj)
    {
        ruleObj.SetActive(true);
    }

    //关闭帮助界面
    void CloseHelp(GameObject obj)
    {
        ruleObj.SetActive(false);
    }

    /// <summary>
    /// 开始探宝
    /// </summary>
    /// <param name="obj"></param>
    void ClickLotteryBtn(GameObject obj)
    {
        // These two guards repeat the checks in ClickBoxBtn, so a draw cannot start after the
        // activity ends or with no resets left.
        if (this.activeIsOver)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"), Vector3.zero);
            return;
        }
        if (PandoraBoxModel.inst.resetCount <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_noTimes"), Vector3.zero);
            return;
        }
        // Hiding each box's CommonItem conceals the contents InitAward showed;
        // PlayBoxTweenPosition then shuffles the boxes and sets isLottery only when the animation
        // is over.
        lotteryObj.SetActive(false);
        for (int i = 0; i < boxBtns.Length; i++)
        {
            boxBtns[i].GetComponentInChildren<CommonItem>().gameObject.SetActive(false);
        }
        PlayBoxTweenPosition();
    }

    /// <summary>
    /// 领取全部奖励
    /// </summary>
    /// <param name="obj"></param>
    void ClickGetAwardBtn(GameObject obj)
    {
        if (this.activeIsOver)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"), Vector3.zero);
            return;
        }
        // Ignores the click while a claim request or a flying reward is still in progress.
        if (mIsGetingAward)
            return;

        // With exactly one opened box holding a multiplier award, the player is asked to confirm
        // first. On confirm, the claim response goes straight to ClickSureBtn, which skips the
        // result list and rebuilds the screen through UpdateAll.
        if (PandoraBoxModel.inst.openedBoxDic.Count == 1)
        {
            foreach (var item in PandoraBoxModel.inst.openedBoxDic)
            {
                if (item.Value.award.mAwardType == AwardType.multiple)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("PandoraBox_onlyAwardTimesTips"),
                        btns = Lang.get("cancelOrSure"),
                        callback = (type, args2) =>
                        {
                            if (type == 1)
                            {
                                GameNetBase.getNet<PandoraBoxNet>().GetAward(PandoraBoxModel.inst.PandoraBoxID, delegate(int times)
                                {
                                    ClickSureBtn(null);
                                });
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                        }
                    });
                    return;
                }
            }

        }
        if (isGetAllAward)
        {
            return;
        }
        // Both flags are raised before the request: isGetAllAward stays set until CreateProp
        // finishes the result list, mIsGetingAward only until the response arrives.
        isGetAllAward = true;
        mIsGetingAward = true;
        GameNetBase.getNet<PandoraBoxNet>().GetAward(PandoraBoxModel.inst.PandoraBoxID, delegate(int times)
        {
            // The multiplier label and result panel are shown first, then CreateProp starts adding
            // rows from getAwards, and the model's GetAward runs after that.
            SetAwardTimes(times);
            LotteryRewardContent.SetActive(true);
            CreateProp();
            PandoraBoxModel.inst.GetAward();
            mIsGetingAward = false;
        });
    }


    void ClickBoxBtn(GameObject obj)
    {
        if (this.activeIsOver)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"), Vector3.zero);
            return;
        }
        if (PandoraBoxModel.inst.resetCount <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_noTimes"), Vector3.zero);
            return;
        }
        // Not enough RMB for the next open: button type 1 opens recharge and closes the box, any
        // other type just closes it.
        if (UserInfoModel.inst.RMB < PandoraBoxModel.inst.nextCost)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("RMBNotEnough"),
                btns = Lang.get("cancelOrRecharge"),
                callback = (type, args2) =>
                {
                    if (type == 1)
                    {
						ReChargeController.DispatchRecharge (eEventName.ReChargeShow, 0);
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                }
            });
            return;
        }
        // The clicked collider sits on the boxClose child, so the parent's name is the box number;
        // for example, a click inside box "6" gives index 6.
        int index = StringKit.toInt(obj.transform.parent.name);
        if (currentIndex == index)
            return;
        currentIndex = index;
        // Per-user PlayerPrefs flag toggled by ClickSelectTips: 0 (or unset) shows the cost prompt
        // before every paid open, 1 skips it. A free open (nextCost 0) never prompts.
        int box = PlayerPrefs.GetInt("PandoraBox_" + UserInfoModel.inst.Uid);
        if (box <= 0 && PandoraBoxModel.inst.nextCost > 0)
        {
            ShowSelectTips();
            return;
        }
        GameNetBase.getNet<PandoraBoxNet>().OpenBox(PandoraBoxModel.inst.PandoraBoxID, currentIndex, delegate(int _index, PandoraBoxInfo pbi,int nextCost)
        {
            // RMB is deducted with the old nextCost before the server's new price replaces it, so
            // the amount taken is the price of this open; for example, old 20 and new 40 takes 20
            // and then shows 40 as the next cost.
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, PandoraBoxModel.inst.nextCost);
            PandoraBoxModel.inst.nextCost = nextCost;
            if (pbi.award.mAwardType == AwardType.multiple)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_awardTimesTips", pbi.award.mCount.ToString(),pbi.award.mCount.ToString()), Vector3.zero);
            UpdateBox(_index, pbi);
            costValue.text = PandoraBoxModel.inst.nextCost.ToString();
            CanGetAward();
        });
    }

    /// <summary>
    /// Moves the copy to toPos in 0.5 s while scaling it toward 0.6. When the move ends it runs
    /// call, destroys the copy and clears mIsGetingAward. If every box in boxList is open by then,
    /// it starts the claim itself through ClickGetAwardBtn.
    /// </summary>
    private void FlyAward(AwardData ad, GameObject fly, Vector3 toPos, CallBack call)
    {
        TweenScale ts = fly.AddComponent<TweenScale>();
        // Both tweens are added disabled and enabled together at the end, so from and to are set
        // before either starts playing.
        ts.enabled = false;
        ts.from = fly.transform.localScale;
        ts.to = Vector3.one * 0.6f;
        ts.duration = 1f;

        TweenPosition tp = fly.AddComponent<TweenPosition>();
        tp.enabled = false;
        tp.duration = 0.5f;
        tp.from = fly.transform.localPosition;
        tp.to = toPos;
        mIsGetingAward = true;
        EventDelegate.Add(tp.onFinished, delegate()
        {
            if (call != null)
                call();
            Destroy(fly);
            mIsGetingAward = false;
            if (PandoraBoxModel.inst.openedBoxDic.Count == PandoraBoxModel.inst.boxList.Count)
                ClickGetAwardBtn(null);

        });
        tp.enabled = true;
        ts.enabled = true;
    }

    private void ShowAward()
    {

    }

    /// <summary>
    /// 显示开箱花费提示
    /// </summary>
    void ShowSelectTips()
    {
        costTips.text = Lang.get("PandoraBox_openTips",PandoraBoxModel.inst.nextCost.ToString());
        // The prompt is shown only while the stored skip flag is 0 or below, so the tick starts
        // cleared to match.
        selectIcon.SetActive(false);
        tipsCostPanel.SetActive(true);
    }

    void ClickTipsOk(GameObject obj)
    {

        if (UserInfoModel.inst.RMB < PandoraBoxModel.inst.nextCost)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("RMBNotEnough"),
                btns = Lang.get("cancelOrRecharge"),
                callback = (type, args2) =>
                {
                    if (type == 1)
                    {
						ReChargeController.DispatchRecharge (eEventName.ReChargeShow, 0);
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                }
            });
            return;
        }
        // currentIndex is 0 after the prompt was cancelled or the screen was rebuilt, leaving no
        // box to open.
        if (currentIndex <= 0)
            return;
        tipsCostPanel.SetActive(false);
        GameNetBase.getNet<PandoraBoxNet>().OpenBox(PandoraBoxModel.inst.PandoraBoxID, currentIndex, delegate(int _index, PandoraBoxInfo pbi,int nextCost)
        {
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, PandoraBoxModel.inst.nextCost);
            PandoraBoxModel.inst.nextCost = nextCost;
            if (pbi.award.mAwardType == AwardType.multiple)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_awardTimesTips", pbi.award.mCount.ToString(), pbi.award.mCount.ToString()), Vector3.zero);
            UpdateBox(_index, pbi);
            costValue.text = PandoraBoxModel.inst.nextCost.ToString();
            CanGetAward();
        });
    }

    /// <summary>
    /// Opens box number index on screen and animates its reward. The new item appears after 0.6 s
    /// and grows to 0.8 in 0.4 s. A copy then flies to the preview slot named pbi.flag, and there
    /// call2 replaces the blacked-out preview item with a normal one.
    /// </summary>
    private void UpdateBox(int index, PandoraBoxInfo pbi)
    {
        Transform currentBox = boxes.Find(index + "");
        currentBox.Find("boxClose").gameObject.SetActive(false);
        currentBox.Find("boxOpen").gameObject.SetActive(true);
        currentBox.Find("boxOpen/guangsu").gameObject.SetActive(true);
        // Removes the item placed by InitAward; items are found by the name "common" that
        // InitstanceObj's ready callback gives them.
        Transform oldCommonObj = currentBox.Find("common");
        if (oldCommonObj != null)
            Destroy(oldCommonObj.gameObject);
        GameObject obj = NGUITools.AddChild(currentBox.gameObject, commonItem);
        obj.transform.localScale = Vector3.zero;
        obj.transform.localPosition = new Vector3(-7.7f, -8f, 0f);
        InitstanceObj(obj, pbi.award, 1f, false);
        TweenScale ts = obj.AddComponent<TweenScale>();
        ts.enabled = false;
        ts.from = Vector3.zero;
        ts.to = Vector3.one * 0.8f;
        ts.duration = 0.4f;
        CallBack call = delegate()
        {
            ts.enabled = true;
        };
        // DelayCreatItem enables the scale tween after 0.6 s, so the item stays at zero scale
        // while the open effect starts.
        StartCoroutine(DelayCreatItem(call));
        

        // Preview slots were renamed to flags, so the slot is located by the award's flag, not by
        // the box number.
        Transform preBox = preViewAwardGrid.transform.Find(pbi.flag + "");
        Transform preCommonObj = preBox.Find("common");
        // The target is the local position of the existing preview item; the flying copy is
        // parented to the same slot, so this serves as its local destination.
        Vector3 toPos =  preCommonObj.localPosition;

        CallBack call2 = delegate()
        {
            Destroy(preCommonObj.gameObject);
            GameObject newObj = NGUITools.AddChild(preBox.gameObject, commonItem);
            newObj.transform.localScale = Vector3.one;
            AwardData ad = pbi.award;
            // Passing the box number as index makes SetIconColor keep the normal colours instead
            // of blacking the icon out.
            InitstanceObj(newObj, ad, 0.6f, true, index);
        };
        EventDelegate.Add(ts.onFinished, delegate()
        {
            GameObject fuObj = GameObject.Instantiate(obj);
            fuObj.transform.parent = preBox;
            // Converting world to screen and back with the same camera puts the copy at the opened
            // item's world position, now under the preview slot.
            fuObj.transform.position = mMainCamera.ScreenToWorldPoint(mMainCamera.WorldToScreenPoint(obj.transform.position));
            fuObj.transform.localScale = Vector3.one * 0.8f;
            fuObj.SetActive(true);
            FlyAward(null,fuObj,toPos,call2);
        });
        
    }

    /// <summary>
    /// Checks this != null because the view may be destroyed during the wait, and Unity's
    /// overloaded comparison then reports it as null.
    /// </summary>
    IEnumerator DelayCreatItem(CallBack call = null)
    {
        yield return new WaitForSeconds(0.6f);
        if (call != null && this != null)
            call();
    }

    private void CanGetAward()
    {
        // The claim button is visible once at least one box has been opened.
        getAwardObj.SetActive(PandoraBoxModel.inst.openedBoxDic.Count > 0);
    }

    void CloseTipsCostPanel(GameObject obj)
    {
        // Clearing currentIndex lets the same box be clicked again after cancelling, and makes
        // ClickTipsOk do nothing.
        currentIndex = 0;
        tipsCostPanel.SetActive(false);
    }

    void ClickSelectTips(GameObject obj)
    {
        // Flips the per-user skip flag between 0 and 1, with the tick icon following it.
        int isSelected = PlayerPrefs.GetInt("PandoraBox_" + UserInfoModel.inst.Uid);
        if (isSelected == 0)
        {
            selectIcon.SetActive(true);
            PlayerPrefs.SetInt("PandoraBox_" + UserInfoModel.inst.Uid, 1);
            return;
        }
        else
        {
            selectIcon.SetActive(false);
            PlayerPrefs.SetInt("PandoraBox_" + UserInfoModel.inst.Uid, 0);
        }

    }

    private void SetBoxBtnsCollider(bool b)
    {
        for (int i = 0; i < boxBtns.Length; i++)
        {
            boxBtns[i].Find("boxClose").GetComponent<BoxCollider>().enabled = b;
        }
    }

    /// <summary>
    /// Returns every box to the closed look, including turning off the open effect.
    /// </summary>
    private void SetBoxClose()
    {
        for (int i = 0; i < boxBtns.Length; i++)
        {
            boxBtns[i].Find("boxClose").gameObject.SetActive(true);
            boxBtns[i].Find("boxOpen").gameObject.SetActive(false);
            boxBtns[i].Find("boxOpen/guangsu").gameObject.SetActive(false);
            
        }
    }

    /// <summary>
    /// Shuffle step one: every box except array slot 4 (box "5") tweens over 1 s to that box's
    /// position; slot 4 stays still as the gathering point.
    /// </summary>
    private void PlayBoxTweenPosition()
    {
        for (int i = 0; i < boxBtns.Length; i++)
        {
            if (i == 4)
                continue;
            SetBoxTweenPosition(boxBtns[i].gameObject, boxBtns[4].transform.localPosition);
        }
        StartCoroutine(PlayBoxTweenPosition2());
    }

    private void SetBoxTweenPosition(GameObject obj, Vector3 toPos)
    {
        TweenPosition tp = obj.GetComponent<TweenPosition>();
        if (tp != null)
            Destroy(tp);
        tp = obj.AddComponent<TweenPosition>();
        tp.enabled = false;
        tp.duration = 1f;
        tp.from = obj.transform.localPosition;
        tp.to = toPos;
        tp.enabled = true;
    }

    /// <summary>
    /// Step two, 1.2 s later: the boxes tween back over 1 s to the positions saved in Awake. The
    /// null check ends the coroutine if the view was destroyed while waiting.
    /// </summary>
    IEnumerator PlayBoxTweenPosition2()
    {
        yield return new WaitForSeconds(1.2f);
        if (this == null)
            yield break;
        for (int i = 0; i < boxBtns.Length; i++)
        {
            if (i == 4)
                continue;
            SetBoxTweenPosition(boxBtns[i].gameObject, boxBtnsPos[i]);
        }
        StartCoroutine(AfterPlayTweenPosition());
    }

    /// <summary>
    /// Step three, 1.5 s later: the boxes become clickable, the model is marked as in a draw, the
    /// description changes to the click hint and the preview grid is shown. About 2.7 s pass from
    /// the click to this point.
    /// </summary>
    IEnumerator AfterPlayTweenPosition()
    {
        yield return new WaitForSeconds(1.5f);
        if (this == null)
            yield break;
        SetBoxBtnsCollider(true);
        PandoraBoxModel.inst.isLottery = true;
        PlayDesAnimation();
        desc.text = Lang.get("PandoraBox_clickBoxTips");
        preViewAward.localScale = Vector3.one;
    }

    /// <summary>
    /// Fills the description panel, role image and remaining-resets label; the description is the
    /// activity text before a draw and the click hint during one.
    /// </summary>
    private void SetActivityDetail()
    {
        PlayDesAnimation();
        roleTex.load(actData.GetRoleIcon());
        if (!PandoraBoxModel.inst.isLottery)
            desc.text = actData.desc;
        else
            desc.text = Lang.get("PandoraBox_clickBoxTips");
        lotteryLeftCount.text = Lang.get("PandoraBox_leftCount", PandoraBoxModel.inst.resetCount.ToString());
    }

    protected override void Start()
    {
        // UpdateTime runs once right away so the label and activeIsOver are set before the first
        // tick; the contains check keeps a second timer from being added.
        UpdateTime();
        if(!SetTimeout.contains(UpdateTime))
            SetTimeout.add(1f, UpdateTime, false, true);
        if (this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = this.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });;
        }
        else
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        base.Start();
        
        if (actData != null)
            SetActivityDetail();
        // Before a draw every box shows its contents, during one only opened boxes do; the
        // preview, claim button and rules are built in both cases.
        if (!PandoraBoxModel.inst.isLottery)
            InitAward();
        else
            InitOpenBoxAward();
        InitAwardForPreView();
        CanGetAward();
        InitRules();

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removing the timer here stops it calling UpdateTime on a destroyed view.
        if(SetTimeout.contains(UpdateTime))
            SetTimeout.remove(UpdateTime);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void UpdateAll()
    {
        // Rebuilds the screen from the model: deletes every "common" item in the boxes and preview
        // slots, then builds them again as Start does. Destroy takes effect at the end of the
        // frame, so old and new items coexist until then. Box colliders are disabled and every box
        // gets the closed look after the Init calls.
        currentIndex = 0;
        for (int i = 0; i < boxBtns.Length; i++)
        {
            Transform oldCommonObj = boxBtns[i].Find("common");
            if (oldCommonObj != null)
                Destroy(oldCommonObj.gameObject);
        }
        for (int i = 0; i < preViewAwards.Length; i++)
        {
            Transform oldCommonObj = preViewAwards[i].Find("common");
            if (oldCommonObj != null)
                Destroy(oldCommonObj.gameObject);
        }
        if (actData != null)
            SetActivityDetail();
        if (!PandoraBoxModel.inst.isLottery)
            InitAward();
        else
            InitOpenBoxAward();
        SetBoxBtnsCollider(false);
        InitAwardForPreView();
        CanGetAward();
        lotteryObj.SetActive(!PandoraBoxModel.inst.isLottery);
        SetBoxClose();
    }

    /// <summary>
    /// 初始化宝箱里的奖励显示
    /// </summary>
    private void InitAward()
    {
        // Fills each of the nine boxes from the same slot of boxList, so boxList must hold at
        // least nine entries; items use the same offset and 0.8 scale as in UpdateBox.
        for (int i = 0; i < boxBtns.Length; i++)
        {
            GameObject obj = NGUITools.AddChild(boxBtns[i].gameObject, commonItem);
            obj.transform.localScale = Vector3.one * 0.8f;
            obj.transform.localPosition = new Vector3(-7.7f, -8f, 0f);
            AwardData ad = PandoraBoxModel.inst.boxList[i].award;
            InitstanceObj(obj, ad, 1f, false);
        }
    }

    /// <summary>
    /// 初始化已开启宝箱里的奖励显示
    /// </summary>
    private void InitOpenBoxAward()
    {
        // openedBoxDic keys are box numbers matching the box names; for example, key 3 opens box
        // "3". Boxes not in the dictionary get no item.
        foreach (var item in PandoraBoxModel.inst.openedBoxDic)
        {
            Transform _box = boxes.Find(item.Key + "");
            _box.Find("boxClose").gameObject.SetActive(false);
            _box.Find("boxOpen").gameObject.SetActive(true);
            GameObject obj = NGUITools.AddChild(_box.gameObject , commonItem);
            obj.transform.localScale = Vector3.one * 0.8f;
            obj.transform.localPosition = new Vector3(-7.7f, -8f, 0f);
            AwardData ad = item.Value.award;
            InitstanceObj(obj, ad, 1f, false);
        }
        SetBoxBtnsCollider(true);
    }

    /// <summary>
    /// 初始化预览的奖励显示
    /// </summary>
    private void InitAwardForPreView()
    {
        costValue.text = PandoraBoxModel.inst.nextCost.ToString();
        // Slot i shows boxList[i] and is renamed to its flag; preViewAwards has nine slots, so
        // boxList must not hold more than nine.
        for (int i = 0; i < PandoraBoxModel.inst.boxList.Count; i++)
        {
            int index = 0;
            preViewAwards[i].name = PandoraBoxModel.inst.boxList[i].flag + "";
            GameObject obj = NGUITools.AddChild(preViewAwards[i].gameObject, commonItem);
            obj.transform.localScale = Vector3.one;
            AwardData ad = PandoraBoxModel.inst.boxList[i].award;
            // index becomes the number of the opened box holding the same flag, or stays 0. For
            // example, flag 7 found in opened box 4 gives 4 and a normal icon; an unopened flag
            // keeps 0 and is drawn black.
            foreach (var item in PandoraBoxModel.inst.openedBoxDic)
            {
                if (item.Value.flag == PandoraBoxModel.inst.boxList[i].flag)
                    index = item.Key;
            }
            InitstanceObj(obj, ad, 0.6f, true, index);
        }
        preViewAwardGrid.repositionNow = true;
        // The preview stays scaled to zero until a draw has started.
        preViewAward.localScale = PandoraBoxModel.inst.isLottery ? Vector3.one : Vector3.zero;
    }

    /// <summary>
    /// Adds a CommonItem to temp and initialises it from the award's type, choosing the resource
    /// type and the award field that holds the amount. In each listed case the ready callback
    /// renames temp to "common" (the name later lookups use), tints the icon through SetIconColor
    /// and calls Finish. showMyNum hides the item's own count. An award type with no case gets the
    /// component but no initialisation, and temp keeps its name.
    /// </summary>
    private void InitstanceObj(GameObject temp, AwardData award,float size = 0.9f, bool setState = false, int index = 0, bool showMyNum = false)
    {
        Def.GoodsResType _type = Def.GoodsResType.None;
        CommonItem cItem = temp.AddComponent<CommonItem>();
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                _type = Def.GoodsResType.money;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_gold) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
				});
                break;
            case AwardType.rmb:
                _type = Def.GoodsResType.rmb;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_money) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
                });
                break;

            case AwardType.guard_money:
                _type = Def.GoodsResType.coinAthena;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_guard_money) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
                });
                break;

            case AwardType.arena_some_money:
                _type = Def.GoodsResType.CoinArenaMore;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_arenaMore_money) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
                });
                break;
            case AwardType.arena_money:
                _type = Def.GoodsResType.coinArena;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_arena_money) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
                });
                break;

            case AwardType.nebula:
                _type = Def.GoodsResType.starSoul;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.mRoleInfo.starSoul) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
                });
                break;

            case AwardType.securities:
                _type = Def.GoodsResType.Ticket;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_ticket) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
                });
                break;

            case AwardType.role_exp:
                _type = Def.GoodsResType.exp;
                cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, Utils.StrToInt(award.mRoleInfo.exp)) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
				});
                break;

            case AwardType.prop:
                cItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
				});
                break;

            case AwardType.hero:
                cItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
				Finish();
				
                });
                break;

		case AwardType.army_money:
			_type = Def.GoodsResType.coinSociaty;
			cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_armyMoney){ C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum},
				(go)=>{ 
					temp.name = "common";
					FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
					SetIconColor ( _icon, setState, index);
				  Finish();
				
				});
				break;
		case AwardType.multiple:
			_type = Def.GoodsResType.AwardTimes;
			// A multiplier also hands the whole award to the resource info along with its count.
			cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(_type, award.m_awardTimes, award) { C_IsClick = true, C_Size = size, C_Scroll = true, C_ShowNum = !showMyNum },
                (go) =>
                {
                    temp.name = "common";
                    FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
                    SetIconColor(_icon, setState, index);
					Finish();
				
                });
                break;
			case AwardType.stone:
				cItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.m_stoneInfo.baseData, award.m_stoneInfo.count) { C_IsClick = true, C_Size = size, C_Scroll = true , C_ShowNum = !showMyNum},
				(go)=>{ 
				temp.name = "common";
				FUIButton _icon = go.transform.Find("icon").GetComponent<FUIButton>();
				SetIconColor ( _icon, setState, index);
				Finish();
				
			});
				break;

            default:
                break;
        }
    }

    /// <summary>
    /// Hover, pressed and disabled tints start white. A preview icon (setState) whose box number is
    /// 0 is turned black, together with every sprite and texture under it, to show a reward not yet
    /// won.
    /// </summary>
    private void SetIconColor(FUIButton btn, bool setState, int index)
    {
        btn.pressed = Color.white;
        btn.disabledColor = Color.white;
        btn.hover = Color.white;
        FUITexture iconTex = btn.GetComponent<FUITexture>();
        if (setState && index == 0 && !PandoraBoxModel.inst.openedBoxDic.ContainsKey(index))
        {
            btn.defaultColor = Color.black;
            iconTex.color = Color.black;
            btn.pressed = Color.black;
            btn.disabledColor = Color.black;
            btn.hover = Color.black;
            UISprite[] iconNiceTex = btn.transform.GetComponentsInChildren<UISprite>();
            if(iconNiceTex != null)
            {
                for (int i = 0; i < iconNiceTex.Length; i++)
                {
                    iconNiceTex[i].color = Color.black;
                }
            }
            FUITexture[] iconFuiTex = btn.transform.GetComponentsInChildren<FUITexture>();
            if (iconFuiTex != null)
            {
                for (int i = 0; i < iconFuiTex.Length; i++)
                {
                    iconFuiTex[i].color = Color.black;
                }
            }



           
        }
    }

    private void CreateProp()
    {
        // Builds the result list one reward at a time. Each reward goes through CreateItem, which
        // advances awardIndex and calls back here, until awardIndex reaches the count; there the
        // indices and isGetAllAward reset and the confirm button appears. For example, with three
        // rewards where the second is a hero, row one is made at once, the hero animation plays,
        // and rows two and three follow in its callback.
        if (awardIndex >= PandoraBoxModel.inst.getAwards.Count)
        {
            isGetAllAward = false;
            awardIndex = 0;
            showIndex = 0;
            rewardGrid.repositionNow = true;
            rewardSureBtn.gameObject.SetActive(true);
            return;
        }
        int curIndex = awardIndex;
        AwardData data = PandoraBoxModel.inst.getAwards[curIndex];
        LotteryRewardData tmp = new LotteryRewardData();
        // A hero first plays CommonHeroShowAnim and its row is added only in the animation's
        // finish callback.
        if (data.mAwardType == AwardType.hero)
        {
            GameObject heroShowObj = NGUITools.AddChild(base.gameObject, mCommonHeroShow);
            heroShowObj.SetActive(true);
            CommonHeroShowAnim heroShowScript = heroShowObj.AddComponent<CommonHeroShowAnim>();
            heroShowScript.SetHeroInfo(data.m_heroModelInfo.sid, false, () =>
            {
                CreateItem(data);
            });
        }
        else
        {
            CreateItem(data);
        }
    }

    private void CreateItem(AwardData ad)
    {
        int count = PandoraBoxModel.inst.getAwards.Count;
        if (showIndex > count - 1)//创建下一步判断发生改变 防止创建超过数组的对象
            return;
        GameObject showAwardTempObj = NGUITools.AddChild(mRewardContainer, showAwardTmp);
        showAwardTempObj.SetActive(true);
        showAwardTempObj.transform.localScale = Vector3.one;
        showAwardTempObj.transform.localPosition = Vector3.zero;

        GameObject commonItem = NGUITools.AddChild(showAwardTempObj, this.commonItem);
        commonItem.transform.localScale = Vector3.one;
        commonItem.transform.localPosition = Vector3.zero;
        // showMyNum is true because the count goes in the row's own num label set just below.
        InitstanceObj(commonItem, ad, 1f, false, 0, true);
        FUILabel countLabel = showAwardTempObj.transform.Find("num").GetComponent<FUILabel>();
        countLabel.text = ad.mCount.ToString();
        FUILabel nameLabel = showAwardTempObj.transform.Find("name").GetComponent<FUILabel>();
        nameLabel.text = GetAwardColorName(ad);

        // Both counters advance before recursing, so CreateProp reads the next reward.
        awardIndex++;
        showIndex++;
        CreateProp();
        rewardGrid.repositionNow = true;
    }

    private string GetAwardColorName(AwardData ad)
    {
        // Heroes and every non-item award use stage colour 5; props and stones use the quality of
        // ad.mItemData's base data. The trailing [-] is NGUI markup that ends the colour the
        // prefix starts.
        string awardColor = "";
        string name = GameUtils.GetItemAndResourceName(ad);
        if (ad.mAwardType == AwardType.hero)
            awardColor = GameUtils.GetItemStageColor(5);
        else if (ad.mAwardType == AwardType.prop || ad.mAwardType == AwardType.stone)
            awardColor = GameUtils.GetItemStageColor(ad.mItemData.baseData.quality);
        else
            awardColor = GameUtils.GetItemStageColor(5);
        return awardColor + name + "[-]";
    }

    private void ClickSureBtn(GameObject obj)
    {
        // Dismisses the result list: hides the confirm button and panel, deletes the created rows
        // and rebuilds the screen through UpdateAll.
        rewardSureBtn.gameObject.SetActive(false);
        pandoraBoxAwardTimes = 0;
        LotteryRewardContent.SetActive(false);
		Utils.clearChild (mRewardContainer.transform);
		this.UpdateAll ();
    }

    private void SetAwardTimes(int times)
    {
        pandoraBoxAwardTimes = times;
        // The multiplier label appears only when the count is positive.
        bool b = times > 0;
        awardTimesTipObj.SetActive(b);
        if (b)
            awardTimesLabel.text = Lang.get("PandoraBox_awardTime",times.ToString());
    }
 

    private void InitRules()
    {
        // Rule rows are read by the keys "1" to table.Count, so the config keys must run
        // consecutively from 1; for example, three entries give rows 1, 2 and 3 in that order.
        Dictionary<string, ConfigData> table = GameConfig.getConfig<PandoraBoxRulesConfig>();
        int count = table.Count + 1;
        for (int i = 1; i < count; i ++)
        {
            GameObject item = NGUITools.AddChild(rule_tabel.gameObject, rule_item);
            item.name = i.ToString();
            item.SetActive(true);
            FUILabel ruleLabel = item.transform.Find("rule").GetComponent<FUILabel>();
            ruleLabel.text = ((PandoraBoxRulesConfig)table[i.ToString()]).Desc;
        }
        rule_tabel.repositionNow = true;
    }
    private void PlayDesAnimation()
    {
        // Restarts the description pop-in: collapses the panel, replaces any earlier TweenScale
        // and grows the panel back to full size over 0.7 s.
        descPanel.localScale = Vector3.zero;
        TweenScale ts = descPanel.GetComponent<TweenScale>();
        if (ts != null)
            Destroy(ts);
        ts = descPanel.gameObject.AddComponent<TweenScale>();
        ts.from = Vector3.zero;
        ts.to = Vector3.one;
        ts.duration = 0.7f;
    }
}
