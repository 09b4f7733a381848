/*
 * Runs the limited-time role summon screen from the shared LuckSummonModel singleton: Start fills
 * the labels and the featured-role grid, then wires the buttons. A draw click checks the allowance
 * and RMB, may show a purchase hint, then calls DrawAward. DrawAward asks the server to buy any
 * missing tickets and then to draw; on reply it plays a timed card effect and opens the reward
 * widget. Update refreshes the countdown about once a second, closes the view when the event ends,
 * and lets a held mouse button skip the effect. The event listener and rolling-tip timer set up in
 * Start are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

public class LuckRoleSummonView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/Close")]
    public FUIButton UI_CloseBtn;

    [ViewComponentBind(AbsolutePath = "Content/one")]
    public FUIButton UI_oneBtn;
    [ViewComponentBind(AbsolutePath = "Content/one/Sprite/Label")]
    public FUILabel OneLabel;

    [ViewComponentBind(AbsolutePath = "Content/ten")]
    public FUIButton UI_tenBtn;
    [ViewComponentBind(AbsolutePath = "Content/ten/Sprite/Label")]
    public FUILabel TenLabel;

    [ViewComponentBind(AbsolutePath = "Content/awardPreview")]
    public FUIButton UI_awardPreviewBtn;
    [ViewComponentBind(AbsolutePath = "Content/awardRecord")]
    public FUIButton UI_awardRecordBtn;
    [ViewComponentBind(AbsolutePath = "Content/one/freeLabel")]
    public FUILabel freeLabel;
    [ViewComponentBind(AbsolutePath = "Content/one/Sprite")]
    public GameObject oneObj;

    [ViewComponentBind(AbsolutePath = "Content/Help")]
    public FUIButton UI_helpBtn;

    [ViewComponentBind(AbsolutePath = "Content/tips/Sprite/Label")]
    public FUILabel UI_tipsLabel;

    [ViewComponentBind(AbsolutePath = "Content/time/Label")]
    public FUILabel UI_timeLabel;

    [ViewComponentBind(AbsolutePath = "Content/roleShow/Scroll View")]
    public UIGrid fScrollView;
    [ViewComponentBind(AbsolutePath = "Content/roleShow/item")]
    public GameObject item;

    [ViewComponentBind(AbsolutePath = "ChildView")]
    public Transform UI_ChildView;

    [ViewComponentBind(AbsolutePath = "Content")]
    public Transform Content;

    [ViewComponentBind(AbsolutePath = "Content/title")]
    public Transform UI_title;

    [ViewComponentBind(AbsolutePath = "cardEffectRoot")]
    public GameObject mCardsEffectRoot;
    [ViewComponentBind(AbsolutePath = "Content/SkipPanel")]
    public GameObject mPnlSkillShow;
    [ViewComponentBind(AbsolutePath = "Content/rollingTip")]
    public GameObject mRollingRoot;
    [ViewComponentBind(AbsolutePath = "Content/rollingTip/content/text")]
    public FUILabel mRollingText;

    [ViewComponentBind(AbsolutePath = "Content/roleShow/Label")]
    public FUILabel RoleLabel;
    [ViewComponentBind(AbsolutePath = "Content/tips/Sprite/Label")]
    public FUILabel TipLabel;

    private CommonUserTittle UserTittle;
    /// <summary>
    /// True only while the card effect plays; Update reads it so that a held mouse button can skip
    /// the effect.
    /// </summary>
    private bool mIsSkipShow = false;
    /// <summary>
    /// Own combiner with a single handle that finishes when the card effect has loaded; its
    /// completion calls Finish.
    /// </summary>
    private AsyncCombiner mCombiner;
    private LuckSummonModel model;
    /// <summary>
    /// Bag entry for the role ticket item, read once in Start; null when the bag has none, which
    /// every cost check treats as zero tickets.
    /// </summary>
    private ItemData roll;
    /// <summary>
    /// Draw kind of the last click, 1 or 10; the reward widget and the skip path read it after the
    /// server answers.
    /// </summary>
    private int Dtype;

    #region effect
    private Camera mMainCamera;
    /// <summary>
    /// Width-to-height ratio of a 16:9 screen; only wider screens get a different field of view on
    /// the effect camera.
    /// </summary>
    public const float DEFAULT_SCREEN_RATE = 1.77778f;
    private RoleSummonReward mLotteryRewardView;
    private Animator m_AniLotteryShow;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // Defers finishing until mCombiner completes, and hides the panel so it is not seen before
        // Start shows it.
        SetManuallyFinish();

        var panel = gameObject.GetComponent<UIPanel>();
        if (panel)
            panel.AlphaVisible = false;
    }

    protected override void Start()
    {
        // Shows the panel once the inherited combiner completes, or at once when there is none.
        if (AsyncCombiner != null)
            AsyncCombiner.AddCompletionCall(delegate ()
            {
                // __________________ 必然会发生的UI回调 ________________
                var panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        else
        {
            var panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        base.Start();
        model = LuckSummonModel.Inst;
        // Looked up once here; later ticket counts come from this entry, while DrawAward changes
        // the bag through BagModel.
        roll = BagModel.inst.GetItemBySid(model.RoleRoll.ToString());
        UserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UI_title);
        UserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
        UI_CloseBtn.OnClickCallback = (delegate (GameObject go)
        {
            Close();
            RootView.CloseAndDispatchFullView();
        });
        UI_awardPreviewBtn.OnClickCallback = OnAwardsPreviewBtn;
        UI_helpBtn.OnClickCallback = OnHelpBtn;
        UI_oneBtn.OnClickCallback = OneOnClick;
        UI_tenBtn.OnClickCallback = TenOnClick;
        UI_awardRecordBtn.OnClickCallback = OnAwardsListBtn;
        mMainCamera = UICamera.mainCamera;

        // Only one handle is created, so Finish runs as soon as InitEffect's callback calls
        // task.Finish, that is, when the effect asset is ready.
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);
        AsyncCombiner.AsyncHandle task = mCombiner.CreateAsyncHandle();

#region init show effect
        InitEffect("zhaohuan_chouka/Zhaohuan_xianshika", "Zhaohuan_jinka", true,
            Vector3.zero, mCardsEffectRoot, task.Finish
            );
#endregion

        // set timeout to call for rolling tips
        SetTimeout.add(13, PlayRollingAnim, false, true);

        RoleLabel.text = Lang.get("LuckSummon_Tips_2", model.RoleUPNum);
        TipLabel.text = Lang.get("LuckSummon_Tips_3", model.RoleUPNum);
        OneLabel.text = Lang.get("buy_vitality_needCost", model.Rolermb);
        TenLabel.text = Lang.get("buy_vitality_needCost", model.RoleTenrmb);

        SetRoleShow();

        #region btn
        // A free draw replaces the price with the free label on the single button; UpView repeats
        // this check when the model signals a change.
        if (model.RoleFree >= 1)
        {
            freeLabel.gameObject.SetActive(true);
            oneObj.SetActive(false);
        }
        else
        {
            freeLabel.gameObject.SetActive(false);
            oneObj.SetActive(true);
        }

        // Colours each price red when the player's RMB cannot cover the tickets that would still
        // have to be bought.
        ShowRmbLabel();
        #endregion

        // Removed again in OnDestroy.
        GlobalEvent.add(eEventName.LuckViewUpShow, UpView);
    }

    void UpView(params object[] args)
    {
        if (model.RoleFree >= 1)
        {
            freeLabel.gameObject.SetActive(true);
            oneObj.SetActive(false);
        }
        else
        {
            freeLabel.gameObject.SetActive(false);
            oneObj.SetActive(true);
        }
    }
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // t starts at 1, so the first frame already refreshes the countdown; after that it
        // refreshes about once a second.
        t = t + Time.deltaTime;
        if (t >= 1f)
        {
            t = 0;
            UpdateTime();

        }

        if (mIsSkipShow)
        {
            // GetMouseButton is true on every frame the button is held, so a button already down
            // when the effect starts skips it on the first frame.
            if (Input.GetMouseButton(0))
            {
                Log.l("Pase the lottery show...");
                // Sets the shared skip flag before jumping the effect to its end and opening the
                // rewards.
                StopAllCoroutines();
                LuckSummonModel.Inst.IsSkipLotteryShow = true;
                SkipLotteryAnim();
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SetTimeout.remove(PlayRollingAnim);
        GlobalEvent.remove(eEventName.LuckViewUpShow, UpView);
    }

    float t = 1;
    bool isOpen = true;
    bool IsFree = false;
    void UpdateTime()
    {
        // Remaining seconds until RoleEndTime. Example: 90061 gives 1 day, 1 hour, 1 minute, 1
        // second: 90061/86400 = 1, 90061/3600 = 25 mod 24 = 1, 90061/60 = 1501 mod 60 = 1, 90061
        // mod 60 = 1.
        var time = model.RoleEndTime - STime.getNowUnixTime();
        if (time > 0)
        {
            int day = (int)time / 60 / 60 / 24;
            if (day < 0)
            {
                day = 0;
            }
            int hour = ((int)time / 60 / 60) % 24;
            int res = ((int)time / 60) % 60;
            int ses = (int)time % 60;
            UI_timeLabel.setText(Lang.get("LimitorceSummon_Tips5", day, hour, res, ses));
        }
        else
        {
            // Once the event has ended, isOpen is cleared so later draw replies play no effect,
            // the main camera is turned back on in case an effect had disabled it, and the view
            // closes.
            UI_timeLabel.setText(Lang.get("ArmyBoss_activityEnd"));
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_activityEnd"));
            isOpen = false;
            StopAllCoroutines();
            mMainCamera.enabled = true;
            Close();
            RootView.CloseAndDispatchFullView();
        }
    }

    void SetRoleShow()
    {
        // Rebuilds the featured-role grid: clears old children, clones the template item once per
        // id in RoleUPcard with that role's icon, then asks the grid to lay out again.
        Utils.clearChild(fScrollView.transform);
        for (int i = 0; i < model.RoleUPcard.Count; i++)
        {
            var role = GameConfig.get<RoleConfig>(model.RoleUPcard[i].ToString());
            var go = GameUtils.AddChild(item, fScrollView.transform);
            go.GetComponent<FUITexture>().load(role.icon);
            go.SetActive(true);
        }
        fScrollView.repositionNow = true;
    }

#region lottery and anim
    private void InitEffect(string path, string name, bool active, Vector3 vec,
                            GameObject parent, CallBack call)
    {
        // The effect is parented under parent, which is then hidden until ShowOrCloseContent shows
        // it during a draw; the callback runs before the camera stretch.
        Loader.getUIEffect(path, parent.transform, effect =>
        {
            effect.name = name;
            effect.gameObject.SetActive(active);
            parent.SetActive(false);
            effect.transform.localPosition = vec;
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(0, 0, 0);
            call();

            // set cam stretching
            Camera cam = effect.transform.GetChild(0).GetChild(0)
                .Find("Main Camera/Camera")
                .GetComponent<Camera>();
            if (cam != null)
                ThisInspectorStretch(cam);
        });
    }

    private void ThisInspectorStretch(Camera camera)
    {
        // Example: 1920x1080 gives 1.7778, not above the default, so nothing changes; 2340x1080
        // gives about 2.17, so the field of view becomes 52.
        float rate = Screen.width / (float)Screen.height;
        if (rate > DEFAULT_SCREEN_RATE)
        {
            camera.fieldOfView = 52;
        }
    }
#endregion

    void OnAwardsPreviewBtn(GameObject go)
    {
        var awardsPreView = GetWidgets<LuckAwardsPreView>(ViewInfo.DicGet("AwardsPrePanel"), UI_ChildView);
        awardsPreView.SetType(1);
    }

    void OnAwardsListBtn(GameObject go)
    {
        // Fetches this pool's draw log from the server and opens the log widget with the reply.
        GameNetBase.getNet<LuckSummonNet>().GetLog((System.Collections.Generic.List<SummonLogData> infos) =>
        {
            var widget = GetWidgets<LuckCardLogView>(ViewInfo.DicGet("CardLogPanel"), UI_ChildView);
            widget.InitView(infos);
        }, model.Roleid.ToInt());
    }

    void OnHelpBtn(GameObject go)
    {
        var commonRuleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), UI_ChildView);
        commonRuleWidget.SetData(Config.getConfig<LuckSummonRoleConfig>());
    }

    void ShowRmbLabel()
    {
        // One draw needs RMB only when no ticket is held. Ten draws need RMB for RoleRollNum minus
        // the held tickets, or none if more are held. Example: Rolermb 100, RoleRollNum 10, 3
        // tickets gives 700.
        var count = roll != null ? roll.count : 0;
        if (UserInfoModel.inst.RMB < model.Rolermb * (count > 0 ? 0 : 1))
        {

            OneLabel.color = Color.red;
        }
        else
        {
            OneLabel.color = Color.white;
        }


        if (UserInfoModel.inst.RMB < (model.Rolermb * (count <= model.RoleRollNum ? (model.RoleRollNum - count) : 0)))
        {
            TenLabel.color = Color.red;
        }
        else
        {
            TenLabel.color = Color.white;
        }
    }

    public void OneOnClick(GameObject go)
    {
        // RoleDrawNum is the remaining draw allowance; it is lowered only after LuckyDraw answers.
        if (model.RoleDrawNum < 1)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_LotteryCountLack"));
            return;
        }
        Dtype = 1;
        if (LuckSummonModel.Inst.RoleFree >= 1)
        {
            // Read again in the draw reply to decide whether a ticket is removed from the bag.
            IsFree = true;
            // The free count is lowered before the server replies; a failed request does not
            // restore it. The draw count is lowered once the server answers the draw.
            DrawAward(0, 1);
            LuckSummonModel.Inst.RoleFree -= 1;
            if (model.RoleFree <= 0)
            {
                freeLabel.gameObject.SetActive(false);
                oneObj.SetActive(true);
                OneLabel.setText(Lang.get("LimitorceSummon_Tips8", model.Rolermb));
            }
        }
        else
        {
            IsFree = false;
            var count = roll != null ? roll.count : 0;
            // Same rule as ShowRmbLabel: RMB is needed only when no ticket is held.
            if (UserInfoModel.inst.RMB < model.Rolermb * (count > 0 ? 0 : 1))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                return;
            }

            // 此次充值数量 
            int buyCount = 1 - count;
            if (buyCount < 0)
            {
                buyCount = 0;
            }

            // The purchase hint only appears when a ticket must be bought and the setting asks for
            // confirmation; the draw then runs from its confirm callback.
            if (count < 1 && GameSetModel.inst.IsTipsRmbConsume)
            {
                // 需要购买
                GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", (widget) =>
                {
                    widget.InitView(model.Rolermb, "3791", 1, () =>
                    {
                        DrawAward(buyCount, 1);
                    });
                }, transform);
            }
            else
            {
                DrawAward(buyCount, 1);
            }
        }
    }

    public void TenOnClick(GameObject go)
    {
        if (model.RoleDrawNum < 10)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SuperLottery_New_LotteryCountLack"));
            return;
        }
        Dtype = 10;
        var count = roll != null ? roll.count : 0;
        // Example: Rolermb 100, RoleRollNum 10 and 4 tickets need 600 RMB; with 12 tickets none is
        // needed.
        if (UserInfoModel.inst.RMB < (model.Rolermb * (count <= model.RoleRollNum ? (model.RoleRollNum - count) : 0)))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
            return;
        }

        // 此次充值数量 
        int buyCount = model.RoleRollNum - count;
        if (buyCount < 0)
        {
            buyCount = 0;
        }

        // The hint shows Rolermb times buyCount as its cost, and appears when fewer than 10
        // tickets are held and the confirm setting is on.
        if (count < 10 && GameSetModel.inst.IsTipsRmbConsume)
        {
            // 需要购买
            GetWidgets<LotteryBuyHintWidget>("LotteryView/LotteryBuyHintWidget", (widget) =>
            {
                widget.InitView((model.Rolermb * buyCount), "3791", model.RoleRollNum, () =>
                {
                    DrawAward(buyCount, 10);
                });
            }, transform);
        }
        else
        {
            DrawAward(buyCount, 10);
        }
    }

    void DrawAward(int count,int type)
    {
        // Two server calls in order: LCardLotteryRoll buys count tickets, then LuckyDraw performs
        // the type draws. Local RMB and bag are updated between them; with count 0 nothing is
        // deducted or added.
        GameNetBase.getNet<LuckSummonNet>().LCardLotteryRoll(1, count, () =>
        {
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, UserInfoModel.inst.RMB - (model.Rolermb * count));
            if (count > 0)
                BagModel.inst.AddItem(model.RoleRoll.ToString(), count);

            GameNetBase.getNet<LuckSummonNet>().LuckyDraw(() =>
            {
                // The allowance is lowered even if the view has closed; the effect, ticket removal
                // and price colours happen only while isOpen.
                model.RoleDrawNum -= type;
                if (isOpen)
                {
                    if (type == 1)
                    {
                        PlayLotteryAnim(TimeLimitLotteryType.one);
                        if (!IsFree)
                        {
                            // A free single draw uses no ticket; a paid one removes the ticket
                            // just bought or already held.
                            BagModel.inst.RemoveItem(model.RoleRoll.ToString(), 1);
                        }
                    }
                    else
                    {
                        PlayLotteryAnim(TimeLimitLotteryType.ten);
                        // A ten draw removes RoleRollNum tickets.
                        BagModel.inst.RemoveItem(model.RoleRoll.ToString(), model.RoleRollNum);
                    }
                    ShowRmbLabel();
                }
            }, type, model.Roleid.ToInt());
        });
    }
    public void PlayLotteryAnim(TimeLimitLotteryType _type)
    {
        // Resets the skip flag for each draw; SkipLotteryAnim sets it when the player skips.
        LuckSummonModel.Inst.IsSkipLotteryShow = false;
        // The UI camera stays off while the effect plays and comes back on when the reward opens,
        // on skip, or when the event ends.
        mMainCamera.enabled = false;
        mCardsEffectRoot.gameObject.SetActive(false);
        ShowOrCloseContent(false);
        // Closes the previous reward widget so only one is shown at a time.
        if (mLotteryRewardView != null)
            mLotteryRewardView.Close();
        DelayRun(0.3f, () =>
        {
            Audio.PlaySound("EffectUI/common_summon_light");
        });
        // The reward opens after this delay unless a skip opens it first.
        var time = 4.875f;   // cur length of animation
        // Shows the skip panel and lets Update react to the mouse.
        SetSkipShow(true);
        DelayRun(time, () =>
        {
            SetSkipShow(false);
            mMainCamera.enabled = true;
            mLotteryRewardView = GetWidgets<RoleSummonReward>(ViewInfo.DicGet("LotteryRewardContent"), UI_ChildView);
            mLotteryRewardView.ShowReward(_type, Dtype);
        });
    }

    public void ShowOrCloseContent(bool isshow)
    {
        // The main content and the effect root are always shown in opposite states.
        Content.gameObject.SetActive(isshow);
        mCardsEffectRoot.gameObject.SetActive(!isshow);
    }

#region skip show
    private void SetSkipShow(bool bSkip)
    {
        mIsSkipShow = bSkip;
        mPnlSkillShow.SetActive(bSkip);
    }

    private void SkipLotteryAnim()
    {
        // Finds the effect by the name InitEffect gave it and jumps its state to normalized time
        // 1, its end. With no Animator it returns while skip mode stays on, so Update tries again
        // on the next held frame.
        m_AniLotteryShow = mCardsEffectRoot.transform.Find("Zhaohuan_jinka").GetComponentInChildren<Animator>();
        if (m_AniLotteryShow == null) return;
        m_AniLotteryShow.Play("Zhaohuan_xianshika", 0, 1);
        SetSkipShow(false);
        mMainCamera.enabled = true;
        mLotteryRewardView = GetWidgets<RoleSummonReward>(ViewInfo.DicGet("LotteryRewardContent"), UI_ChildView);
        // Opens the reward that matches the last draw kind; any other Dtype opens the widget
        // without calling ShowReward.
        if (Dtype == 1)
        {
            mLotteryRewardView.ShowReward(TimeLimitLotteryType.one, Dtype);
        }
        else if (Dtype == 10)
        {
            mLotteryRewardView.ShowReward(TimeLimitLotteryType.ten, Dtype);
        }
    }
#endregion

#region world rolling play
    private void PlayRollingAnim()
    {
        // play rolling tips
        if (TimeLimitLotteryModel.inst.RollingTipsList.Count == 0)
        {
            // With no queued tips the rolling bar is hidden.
            mRollingRoot.SetActive(false);
        }
        else
        {
            // Takes the first tip from the shared list and removes it there, so the next call
            // shows the following one.
            string roll = TimeLimitLotteryModel.inst.RollingTipsList[0];
            TimeLimitLotteryModel.inst.RollingTipsList.Remove(roll);

            mRollingRoot.SetActive(true);
            mRollingText.text = roll;
            // The text starts at this right-hand position and slides linearly to x = 0 over 8
            // seconds.
            mRollingText.transform.localPosition = new Vector3(753.45f, 262f, 0f);       // original pisition
            iTween.MoveTo(mRollingText.gameObject, iTween.Hash("position", new Vector3(0, 262, 0),
                "islocal", true,
                "time", 8,
                "easetype", iTween.EaseType.linear
                ));
        }
    }
#endregion
}
