/*
 * Runs a lottery screen. Start caches the model, builds the currency bar, role panel, reward slots
 * and animation component, then refreshes counters and starts a one-second timer that closes the
 * view when the activity ends. A draw click checks the counts and currency and calls DrawLottery.
 * Its callback first runs ShowReward, which updates the model and the reward list, then
 * DelayLottery, which plays one spin per result and finally opens the award popup. The bar uses
 * CurLotteryScore, which trails the model score during spins; skipping and finishing both set it
 * to the model value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Def;

/// <summary>
/// 圣域探索转换机界面
/// </summary>
public class SaintiaLotteryView : BaseView
{
    /// <summary>
    /// Parent for the award popup and for child views created by ChildView.
    /// </summary>
    [ViewComponentBindAttribute (AbsolutePath = "Widgets")]
    public Transform Widgets;

    [ViewComponentBindAttribute (ParentPath = "Content/")]
    public Transform UI_UserTitle;

    [ViewComponentBindAttribute (ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBindAttribute (ParentPath = "Content/")]
    public FUIButton UI_HelpBtn;

    [ViewComponentBindAttribute (AbsolutePath = "Content/ActivityTime")]
    public FUILabel UI_ActivityTime;

    [ViewComponentBindAttribute (AbsolutePath = "Content/RemainTime")]
    public FUILabel UI_RemainTime;


    //===角色信息===
    [ViewComponentBindAttribute (AbsolutePath = "Content/RoleInfo/Icon")]
    public FUITexture UI_RoleIcon;

    [ViewComponentBindAttribute (AbsolutePath = "Content/RoleInfo/Name")]
    public FUILabel UI_RoleName;

    [ViewComponentBindAttribute (AbsolutePath = "Content/RoleInfo/Desc")]
    public FUILabel UI_RoleDesc;

    [ViewComponentBindAttribute (AbsolutePath = "Content/RoleInfo/Skills")]
    public UIGrid UI_SkillRoot;


    //===抽奖动画===
    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/RewardRoot")]
    public Transform UI_RewardRoot;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel")]
    public Transform UI_NormalPanel;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel/Desc")]
    public FUILabel UI_LotterDesc;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel/OneBtn")]
    public FUIButton UI_LotteryOneBtn;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel/TenBtn")]
    public FUIButton UI_LotteryTenBtn;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel/OneBtn/Count")]
    public FUILabel UI_LotteryOneCost;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel/TenBtn/Count")]
    public FUILabel UI_LotteryTenCost;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel/OneBtn/Icon")]
    public UISprite UI_LotteryOneCostIcon;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/NormalPanel/OneBtn/Free")]
    public FUILabel UI_LotteryOneFree;

    //抽奖结果展示
    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/ShowRewardPanel")]
    public Transform UI_ShowRewardPanel;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/ShowRewardPanel/SkipBtn")]
    public FUIButton UI_SkipAnimBtn;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/ShowRewardPanel/ShowRewardRoot")]
    public UIGrid UI_ShowRewardRoot;

    //===活跃度===
    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/LotteryScore/Progress")]
    public FUIProgress UI_LotteryProgress;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/LotteryScore/Score")]
    public FUILabel UI_LotteryScore;

    [ViewComponentBindAttribute (AbsolutePath = "Content/LotteryInfo/LotteryScore/Effect")]
    public GameObject UI_FullEffect;

    //==============
    public BaseViewWidgets CurChildView;    //当前子界面

    /// <summary>
    /// Cached once in Start; every method below reads and changes this shared model instance.
    /// </summary>
    private SaintiaLotteryModel Model;          //转换机数据
    private SaintiaLotteryAnim LotteryAnim; //转换机动画
    /// <summary>
    /// Filled by ShowReward and read by both the end of DelayLottery and the skip button, so both
    /// paths show the same awards.
    /// </summary>
    private List<AwardData> RewardList; //暂存奖励道具列表，以便显示道具归类操作
    /// <summary>
    /// Score shown on the bar. It is kept apart from Model.m_CurLotteryScore, which ShowReward
    /// raises at once, so the bar can grow one spin at a time.
    /// </summary>
    private int CurLotteryScore;    //转换机当前积分
    protected override void Start ()
    {
        base.Start ();

        Model = SaintiaLotteryModel.Inst;
        RewardList = new List<AwardData>();
        // The shown score starts equal to the model score, so the bar is full-valued until a draw
        // begins.
        CurLotteryScore = Model.m_CurLotteryScore;

        //***道具通用框***
        if (UI_UserTitle.childCount > 0)
            Utils.clearChild (UI_UserTitle);
        // Any old title bar is removed above, so only one currency bar exists after Start.
        CommonUserTittle _commonUserTittle = this.GetWidgets<CommonUserTittle> (ViewInfo.TransfDic["UserTitle"], UI_UserTitle);
        _commonUserTittle.OnSetLabelType (GoodsResType.rmb, GoodsResType.money, GoodsResType.pvePoint);

        //***按钮功能***
        UI_Close.OnClickCallback = (GameObject gameObj) => {
            CloseAndDispatchFullView();
        };

        UI_HelpBtn.OnClickCallback = OnClickHelp;

        //***界面***
        SetRoleInfo();
        SetLotteryAnimInfo();
        RefreshView();
        SetActivityTime();

        //***时间处理***
        InvokeRepeating("UpdateTime", 0f, 1f);

        // The five o'clock handler is removed in OnDestroy; both calls must stay paired.
        GlobalEvent.add (eEventName.TimeToFiveClock, FiveOclockRefresh, false);
    }

    protected override void OnDestroy ()
    {
        // Removing the handler keeps the five o'clock event from starting a coroutine on this
        // destroyed view.
        GlobalEvent.remove (eEventName.TimeToFiveClock, FiveOclockRefresh);

        base.OnDestroy ();
    }

    /// <summary>
    /// Redraws counters from CurLotteryScore, not the model score, so mid-animation the bar shows
    /// partial progress. A cost turns red when RMB is below its price, for example a price of 100
    /// against 80 RMB. The free label replaces the single-draw cost while at least one free draw
    /// remains.
    /// </summary>
    private void RefreshView()
    {
        UI_LotteryProgress.SetMaxValue (Model.m_MaxLotteryScore);
        UI_LotteryProgress.SetValue (CurLotteryScore);
        UI_LotteryScore.setText (Lang.get("AdamWar_Tips_1", CurLotteryScore, Model.m_MaxLotteryScore));

        UI_RemainTime.setText (Lang.get ("SaintiaActivity_Lottery_RemainTimeDesc", Model.m_CurRemianCount));

        UI_LotteryOneCost.color = (UserInfoModel.inst.RMB >= Model.m_BuyOneAward) ? Color.white : Color.red;
        UI_LotteryTenCost.color = (UserInfoModel.inst.RMB >= Model.m_BuyTenAward) ? Color.white : Color.red;

        if (Model.m_CurFreeCount >= 1)
        {
            UI_LotteryOneFree.gameObject.SetActive (true);
            UI_LotteryOneCostIcon.gameObject.SetActive (false);
            UI_LotteryOneCost.gameObject.SetActive (false);
        }
        else
        {
            UI_LotteryOneFree.gameObject.SetActive (false);
            UI_LotteryOneCostIcon.gameObject.SetActive (true);
            UI_LotteryOneCost.gameObject.SetActive (true);
        }

        //全积分
        UI_FullEffect.SetActive (CurLotteryScore >= Model.m_MaxLotteryScore);
    }

    /// <summary>
    /// Fills the role panel. Skill ids with no SkillConfig are skipped, so the grid can show fewer
    /// icons than the config lists.
    /// </summary>
    private void SetRoleInfo ()
    {
        UI_RoleIcon.load (Model.m_LotteryRoleData.icon);
        UI_RoleName.setText (Model.m_LotteryRoleData.name);
        UI_RoleDesc.setText (Model.m_LotteryRoleData.desc);

        //技能
        if (UI_SkillRoot.transform.childCount > 0)
            Utils.clearChild (UI_SkillRoot.transform);
        for (int i = 0; i < Model.m_LotteryRoleData.skills.Length; ++i)
        {
            SkillConfig _skillCfg = Config.get<SkillConfig> (Model.m_LotteryRoleData.skills[i]);
            if (_skillCfg == null)
                continue;

            CommonItem _item = this.GetWidgets<CommonItem> (ViewInfo.TransfDic["CommonItem"], UI_SkillRoot.transform);
            _item.InitCommonItem (CommonItemType.SKILL, new CommonSkillInfo () {
                S_SkillCfg = _skillCfg,
                C_Size = 0.8f,
                S_ShowLabel = true,
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true});
            _item.gameObject.SetActive (true);
        }
        UI_SkillRoot.Reposition ();
    }

    /// <summary>
    /// Resets to the idle panel, sets cost texts and callbacks, and fills every reward slot. Each
    /// slot takes its reward index from its object name.
    /// </summary>
    private void SetLotteryAnimInfo()
    {
        UI_ShowRewardPanel.gameObject.SetActive (false);
        UI_NormalPanel.gameObject.SetActive (true);
        UI_LotterDesc.setText (Lang.get ("SaintiaActivity_Lottery_LotteryDesc", Model.m_EachAddScore));
        UI_LotteryOneCost.setText (Lang.get ("PandoraBox_allAward", Model.m_BuyOneAward));
        UI_LotteryTenCost.setText (Lang.get ("PandoraBox_allAward", Model.m_BuyTenAward));
        UI_LotteryOneFree.setText (Lang.get ("TimeSpecial_freeLabel"));

        //===按钮回调===
        UI_LotteryOneBtn.OnClickCallback = OnClickOneBtn;
        UI_LotteryTenBtn.OnClickCallback = OnClickTenBtn;
        UI_SkipAnimBtn.OnClickCallback = OnClickSkipBtn;
        //==============

        //***奖励信息***
        for (int i = 0; i < UI_RewardRoot.childCount; ++i)
        {
            Transform _rewardGO = UI_RewardRoot.GetChild (i);
            if (_rewardGO == null)
                continue;
            // The index is the part after the first underscore, so a child named Reward_3 maps to
            // 3. Names without an underscore or without an integer there are skipped.
            int _index = int.MinValue;
            string[] _strs = _rewardGO.name.Split ('_');
            if (_strs.Length < 2 || !int.TryParse (_strs[1], out _index))
                continue;

            AwardData _data = null;
            // Slots whose index has no reward entry are skipped and keep their previous contents.
            if (!Model.m_LotteryRewardData.TryGetValue (_index, out _data))
                continue;

            //***底框***
            UISprite _bgSp = this.find<UISprite> (_rewardGO, "BG");
            GameObject _specialEffect = _rewardGO.Find ("Special").gameObject;
            // Special rewards get the rare frame and the extra effect; all others get the normal
            // frame with the effect hidden.
            if (_data.mIsSpecial)
            {
                _bgSp.spriteName = "rare_frame";
                _specialEffect.SetActive (true);
            }
            else
            {
                _bgSp.spriteName = "normal_frame";
                _specialEffect.SetActive (false);
            }

            //***选中特效***
            _rewardGO.Find ("Selected").gameObject.SetActive (false);

            //***奖励道具***
            Transform _trans = _rewardGO.Find ("Item");
            // The slot is emptied before loading, so rebuilding the panel does not stack items.
            if (_trans.childCount > 0)
                Utils.clearChild (_trans);
            CommonItem _item = this.GetWidgets<CommonItem> (ViewInfo.TransfDic["CommonItem"], _trans);
            ItemUtils.LoadAwardItem (_item, _data, new GeneralCommonInfo () { 
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.85f
            }, (_go, _info) => {
            });
            _item.gameObject.SetActive (true);
        }
        //======

        //***转换机动画初始化***
        LotteryAnim = UI_RewardRoot.GetComponent<SaintiaLotteryAnim> ();
        // An existing animation component on the reward root is reused; one is added only if
        // absent.
        if (LotteryAnim == null)
            LotteryAnim = UI_RewardRoot.gameObject.AddComponent<SaintiaLotteryAnim> ();

    }

    /// <summary>
    /// Sets the activity timer text once at start. UpdateTime repeats the same logic every second
    /// and also closes the view at zero.
    /// </summary>
    private void SetActivityTime()
    {
        long _remainingTime = STime.getRemainingTime (Model.m_LotteryEndTime);
        if (_remainingTime > 0)
        {
            UI_ActivityTime.gameObject.SetActive (true);
            UI_ActivityTime.setText (Utils.SecondFormat (_remainingTime, Lang.get ("SaintiaActivity_Lottery_ActivityTimeDesc")));
        }
        else
            UI_ActivityTime.gameObject.SetActive (false);
    }

    /// <summary>
    /// 显示抽奖奖励
    /// </summary>
    private void ShowReward(int times, List<int> list)
    {
        // Bookkeeping runs as soon as the server answers, before any animation. A single draw uses
        // a free draw if one remains, otherwise it charges the single price. Ten draws always
        // charge the ten price. Any other times value charges nothing.
        Model.m_CurRemianCount -= times;
        Model.m_CurLotteryScore = Model.AddLotteryScore (Model.m_CurLotteryScore, list);

        if (times == 1 && Model.m_CurFreeCount >= 1)
            Model.m_CurFreeCount--;
        else if (times == 1)
            UserInfoModel.inst.UseMoneyByType (GoodsResType.rmb, Model.m_BuyOneAward);
        else if (times == 10)
            UserInfoModel.inst.UseMoneyByType (GoodsResType.rmb, Model.m_BuyTenAward);

        //其他界面的刷新
        GlobalEvent.dispatch (eEventName.SaintiaLotteryRollChange);

        //展示奖励
        UI_NormalPanel.gameObject.SetActive (false);
        UI_ShowRewardPanel.gameObject.SetActive (true);
        // Results from the previous draw are cleared from the show area before new spins add
        // theirs.
        if(UI_ShowRewardRoot.transform.childCount > 0)
            Utils.clearChild(UI_ShowRewardRoot.transform);
        // The list is rebuilt from the returned indices; indices with no reward entry are dropped
        // before the list goes to ItemUtils.AddAwards.
        RewardList.Clear();
        for (int i = 0; i < list.Count; ++i)
        {
            AwardData _data = null;
            if (Model.m_LotteryRewardData.TryGetValue (list[i], out _data))
                RewardList.Add (_data);
        }
        ItemUtils.AddAwards (RewardList);
    }

    /// <summary>
    /// 动画
    /// </summary>
    private void DelayLottery(int start, float delay, int circle, int times, List<int> rewards)
    {
        // Plays one spin per result by chaining from the animation callback. Each call animates
        // rewards[rewards.Count - times], so with 10 results times 10 shows index 0, then 9 shows
        // index 1, and 0 ends. start is the slot where the last spin landed, so the next spin
        // begins there.
        if (times <= 0)
        {
            //动画弹出过程中，不刷新活力值
            CurLotteryScore = Model.m_CurLotteryScore;

            //结束
            UI_NormalPanel.gameObject.SetActive(true);
            UI_ShowRewardPanel.gameObject.SetActive(false);
            // AutoAddAwards is set false; the list was already handed to ItemUtils.AddAwards in
            // ShowReward.
            CommonGetAwardView _commonGetAwardView = this.GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["ShowAwardView"], Widgets);
            _commonGetAwardView.AutoAddAwards = false;
            _commonGetAwardView.ShowAwards(RewardList);
            RefreshView();
        }
        else
        {
            int _index = rewards[rewards.Count - times];
            LotteryAnim.StartLottery(delay, circle, _index, start, () => {
                // Decrements the captured parameter, so the recursive call below receives one
                // fewer remaining spin.
                times--;

                //动画
                AwardData _data = null;
                if (Model.m_LotteryRewardData.TryGetValue(_index, out _data))
                {
                    CommonItem _item = this.GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], UI_ShowRewardRoot.transform);
                    ItemUtils.LoadAwardItem(_item, _data, new GeneralCommonInfo()
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_Size = 0.75f
                    }, (_go, _info) => {
                    });

                    _item.gameObject.SetActive(true);
                    UI_ShowRewardRoot.Reposition();
                }

                //刷新积分条
                CurLotteryScore = Model.AddLotteryScore(CurLotteryScore, _index);
                RefreshView();

                //unity不支持协程递归的bug
                DelayLottery(_index, delay, circle, times, rewards);
            });
        }
    }

    /// <summary>
    /// 单次抽奖
    /// </summary>
    /// <param name="gameobj">Gameobj.</param>
    private void OnClickOneBtn(GameObject gameobj)
    {
        // Drawing is ignored until SetLotteryAnimInfo has attached the animation component.
        if (LotteryAnim == null)
            return;

        // A single draw is allowed while either the remaining count or the free count is positive.
        if (Model.m_CurRemianCount <= 0 && Model.m_CurFreeCount <= 0)
        {
            GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("RemianFishingCountNot"));
            return;
        }

        // The free path skips the RMB check; ShowReward then spends the free draw instead of RMB.
        if (Model.m_CurFreeCount > 0)
        {
            GameNetBase.getNet<SaintiaActivityNet>().DrawLottery(1, _list => {
                ShowReward(1, _list);
                // A single draw plays one spin with delay 2 and circle 2; the ten-draw uses 4 and
                // 5.
                DelayLottery(1, 2, 2, 1, _list);
            });
        }
        else
        {
            if (UserInfoModel.inst.RMB < Model.m_BuyOneAward)
            {
                //购买
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                return;
            }
            else
            {
                GameNetBase.getNet<SaintiaActivityNet>().DrawLottery(1, _list =>  {
                    ShowReward(1, _list);
                    DelayLottery(1, 2, 2, 1, _list);
                });
            }
        }
    }

    /// <summary>
    /// 十次抽奖
    /// </summary>
    private void OnClickTenBtn(GameObject gameObj)
    {
        if (LotteryAnim == null)
            return;

        // The ten-draw is blocked only when both counts are 9 or less. For example, remaining 12
        // and free 0 proceeds, and remaining 9 and free 0 shows the tip.
        if (Model.m_CurRemianCount <= 9 && Model.m_CurFreeCount <= 9)
        {
            GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("RemianFishingCountNot"));
            return;
        }

        // The ten-draw always needs the full ten price in RMB; free draws are not spent by it.
        if (UserInfoModel.inst.RMB < Model.m_BuyTenAward)
        {
            //购买
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
            return;
        }
        else
        {
            GameNetBase.getNet<SaintiaActivityNet>().DrawLottery(10, _list => {
                ShowReward(10, _list);
                DelayLottery(1, 4, 5, 10, _list);
            });
        }
    }

    //跳过动画
    private void OnClickSkipBtn(GameObject gameObj)
    {
        if (LotteryAnim == null)
            return;

        // Skipping sets the shown score to the model score straight away, since the remaining
        // per-spin increments will not be seen.
        CurLotteryScore = Model.m_CurLotteryScore;

        // The idle panel and the same award popup as the normal finish are shown, using the
        // RewardList from ShowReward.
        LotteryAnim.SkipAnim();
        UI_NormalPanel.gameObject.SetActive(true);
        UI_ShowRewardPanel.gameObject.SetActive(false);
        CommonGetAwardView _commonGetAwardView = this.GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["ShowAwardView"], Widgets);
        _commonGetAwardView.AutoAddAwards = false;
        _commonGetAwardView.ShowAwards(RewardList);
        RefreshView();
    }

    private void OnClickHelp(GameObject gameObj)
    {
        // The help widget is filled with every entry of SaintiaLotteryRuleConfig.
        CommonRuleWidget _ruleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("HelpView"), transform);

        Dictionary<string, ConfigData> _has = Config.getConfig<SaintiaLotteryRuleConfig> ();
        _ruleWidget.SetData (_has);
    }

    private void FiveOclockRefresh(params object[] args)
    {
        // At the five o'clock event the view closes after a three-second wait instead of at once.
        StartCoroutine (DelayClosePanel ());
    }

    IEnumerator DelayClosePanel ()
    {
        yield return new WaitForSeconds (3.0f);
        Close ();
    }

    /// <summary>
    /// Runs once per second via InvokeRepeating from Start. When no time remains, the timer is
    /// hidden and the view closes.
    /// </summary>
    private void UpdateTime()
    {
        long _remainingTime = STime.getRemainingTime (Model.m_LotteryEndTime);
        if (_remainingTime > 0)
        {
            UI_ActivityTime.gameObject.SetActive (true);
            UI_ActivityTime.setText (Utils.SecondFormat (_remainingTime, Lang.get ("SaintiaActivity_Lottery_ActivityTimeDesc")));
        }
        else
        {
            UI_ActivityTime.gameObject.SetActive (false);
            Close ();
        }
    }

    //子界面
    public void ChildView<T>(CallBack<T> call = null) where T : BaseViewWidgets
    {
        // The child template is looked up by the type's name. If it is missing, it is loaded from
        // SaintiaLotteryView/<name> and swapped in inside the load callback; otherwise it is
        // created right away. Both paths destroy the previous child first, so at most one child
        // view exists, and call receives the new one.
        string _name = typeof (T).Name;
        Transform _child = ViewInfo.DicGet (_name);
        if (_child == null)
        {
            GetWidgets<T>("SaintiaLotteryView/" + _name, (v) =>
            {
                if (CurChildView != null)
                {
                    Destroy(CurChildView.gameObject);
                }
                CurChildView = v;
                if (call != null)
                    call(v);
            }, Widgets, true);
        }
        else
        {
            if (CurChildView != null)
                Destroy(CurChildView.gameObject);
            CurChildView = GetWidgets<T>(_child, Widgets);
            if (call != null)
                call((T)CurChildView);
        }
    }
}
