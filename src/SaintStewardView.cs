/*
 * Shows auto-sweep tasks from SaintStewardModel in four tabs (call, day, challenge, group) inside
 * a recycling scroll view, and runs every selected unfinished task of the current tab as a batch.
 * Start loads the model, binds button and scroll callbacks and fills the call tab, so it must run
 * before any click. BtnOnClick builds newStewardList, checks each entry's conditions and adds up
 * resource costs, and may ask for confirmation through a tips widget. The waitCallNet coroutine
 * then calls CallNet for one entry at a time and waits for that entry's reply. Every reply adds
 * its rewards to the shared AwardDatas, and the award widget shows that total at the end. Fields
 * rolsteam, arrbosstime and diff are filled during the checks in BtnOnClick and read later by
 * CallNet, so the checks must finish before the requests start.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

/// <summary>
/// Every UI field below is filled by ViewComponentBind from a path under the view's root. The
/// handlers read those fields, so the paths must match the prefab.
/// </summary>
public class SaintStewardView : BaseView
{
    /// <summary>
    /// setTypeActive reads the first four children of this transform in tab order: 0 call, 1 day, 2
    /// challenge, 3 group. Each child must have a child named "red".
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/kuang")]
    public Transform UI_kuang;

    [ViewComponentBind(AbsolutePath = "Content/kuang/CallButton")]
    public FUIButton UI_CallButton;

    [ViewComponentBind(AbsolutePath = "Content/kuang/DayButton")]
    public FUIButton UI_DayButton;

    [ViewComponentBind(AbsolutePath = "Content/kuang/ChallengeButton")]
    public FUIButton UI_ChallengeButton;

    [ViewComponentBind(AbsolutePath = "Content/kuang/GroupButton")]
    public FUIButton UI_GroupButton;

    /// <summary>
    /// The "point" objects are the red dots on each tab button. SetRedPoint turns them on or off,
    /// and a tab's click handler turns its own dot off.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/kuang/CallButton/point")]
    public Transform UI_CallButtonPoint;

    [ViewComponentBind(AbsolutePath = "Content/kuang/DayButton/point")]
    public Transform UI_DayButtonPoint;

    [ViewComponentBind(AbsolutePath = "Content/kuang/ChallengeButton/point")]
    public Transform UI_ChallengeButtonPoint;

    [ViewComponentBind(AbsolutePath = "Content/kuang/GroupButton/point")]
    public Transform UI_GroupButtonPoint;

    [ViewComponentBind(AbsolutePath = "Content/kuang/Help")]
    public FUIButton UI_Help;

    [ViewComponentBind(AbsolutePath = "Content/bg/Btn")]
    public FUIButton UI_Btn;

    [ViewComponentBind(AbsolutePath = "Content/bg/Close")]
    public FUIButton UI_Close;

    /// <summary>
    /// UI_ScrollView and FScrollView are bound to the same node. FScrollView builds and recycles
    /// the items, and UI_ScrollView only gets restrictWithinPanel set after each reload.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/bg/transfrom/ScrollView")]
    public UIScrollView UI_ScrollView;

    [ViewComponentBind(AbsolutePath = "Content/bg/transfrom/ScrollView")]
    public FUIScrollView FScrollView;

    [ViewComponentBind(AbsolutePath = "Content")]
    public Transform UI_Content;

    /// <summary>
    /// Assigned from SaintStewardModel.Inst in Start. Every handler reads the task lists and option
    /// values through it.
    /// </summary>
    SaintStewardModel model;
    /// <summary>
    /// Holds the task list of the selected tab. It is the same list object as the model's list, not
    /// a copy, and is swapped by the tab click handlers. Scroll indexes point into it.
    /// </summary>
    List<StewardData> ScrollList = new List<StewardData>();
    /// <summary>
    /// Collects all rewards of one batch run. AwardClear resets it before a run, CallNet callbacks
    /// add to it, and the award widget shows it after the last reply.
    /// </summary>
    SaintStewardAwardData AwardDatas = new SaintStewardAwardData();
    ActivityData doubleData = null;
    DoubleActivityData m_dad = null;
    /// <summary>
    /// Cost totals built up while BtnOnClick checks the entries and then passed to the confirmation
    /// widget. pvePoint, golb and soulStar are sums over entries, while rmb is overwritten by the
    /// gold-pointing entry.
    /// </summary>
    int rmb, pvePoint, golb, soulStar;
    SociatyEffectData DonateData;
    SociatyTechContributionConfig DonateConfig;
    /// <summary>
    /// Team string for the group boss sweep, built in BtnOnClick. Roles are grouped in fives: each
    /// role key ends with ',' except every fifth, which ends with ';'.
    /// </summary>
    string rolsteam = string.Empty;
    /// <summary>
    /// Number of complete five-role groups in rolsteam. The GroupBoss reply subtracts it, minus the
    /// failure count, from ArmyBossModel.remainCount.
    /// </summary>
    int arrbosstime = 0;
    List<MazeTypeConfig> maxeNow;
    List<StewardArmorTypeConfig> chapterID = new List<StewardArmorTypeConfig>();
    /// <summary>
    /// Difficulty for the StoleTest sweep, worked out in BtnOnClick from the chapter record and
    /// passed to ClothSweep in CallNet.
    /// </summary>
    int diff = 0;
    /// <summary>
    /// Queue for waitCallNet. It holds the current tab's entries that are marked IsSteward and not
    /// yet IsOver, in list order.
    /// </summary>
    List<StewardData> newStewardList = new List<StewardData>();
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        model = SaintStewardModel.Inst;
        // Scans every StewardKeyConfig entry. Type 10 gives the arena store key and type 11 gives
        // the Astrogeddon store key; other types are ignored. A later entry of the same type
        // overwrites an earlier one.
        var dic = Config.getConfig<StewardKeyConfig>();
        foreach (var item in dic)
        {
           var c =  (StewardKeyConfig)item.Value;
            if (c.type==10)
                model.StewardJJCStoreKey = c.storeKey;
            else if (c.type==11)
                model.StewardAstrogeddonStoreKey = c.storeKey;
        }
        // Both store keys are set on the model before GetData runs. After GetData the view keeps
        // its own references to the donation, maze and chapter data it needs.
        model.GetData();
        DonateData = model.DonateData;
        DonateConfig = model.DonateConfig;
        maxeNow = model.maxeNow;
        chapterID = model.chapterID;
        // The view opens on the call tab. This matches the setTypeActive(0) highlight set a few
        // lines below.
        ScrollList = model.CallStewardData;
        UI_CallButton.OnClickCallback = CallButtonClick;
        UI_DayButton.OnClickCallback = DayButtonClick;
        UI_ChallengeButton.OnClickCallback = ChallengeButtonClick;
        UI_GroupButton.OnClickCallback = GroupButtonClick;
        UI_Help.OnClickCallback = HelpClick;
        UI_Btn.OnClickCallback = BtnOnClick;
        UI_Close.OnClickCallback = OnClickClose;
        // The Init handler builds a new item for an index, and the UpdateItem handler refills a
        // recycled item. Both are removed again in OnDestroy.
        FScrollView.AddEvent(eFUIScrollViewEvent.Init, OnInitScroll);
        FScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateScroll);
        // ShowView comes after the callbacks are bound because the reload it starts raises scroll
        // events. setTypeActive then sets the tab highlight and the grey overlay on the group
        // button.
        ShowView();
        setTypeActive(0);
        // The view closes itself when TimeToFiveClock is raised. The task lists are read from the
        // model only in Start.
        GlobalEvent.add(eEventName.TimeToFiveClock, OnFiveOclock);
    }

    protected void OnClickClose(GameObject go)
    {
        // The main UI view may not exist. When it does, its saint steward red dot is updated
        // before this view closes.
        MainUIView view = Facade.getModuleView<MainUIController, MainUIView>();
        if (view != null)
        {
            view.SetSaintStewardRed();
        }
        Close();
    }

    void OnInitScroll(params object[] args)
    {
        // args[0] is the entry index in ScrollList. The new SaintStewardItem comes from the "item"
        // template and is placed under the scroll view.
        int index = (int)args[0];
        SaintStewardItem obj = this.GetWidgets<SaintStewardItem>(ViewInfo.TransfDic["item"], UI_ScrollView.transform);
        obj.transform.GetComponent<FUITexture>().load(ScrollList[index].baseData.Tex, null);
        obj.SetView(ScrollList[index]);
        // Saving the item object in nodeList at its index is what lets ShowRed and UpdataItem find
        // items later.
        FScrollView.nodeList[index] = obj.gameObject;
    }

    void OnUpdateScroll(params object[] args)
    {
        int index = (int)args[0];
        // args[1] is an item object that already exists and is being reused. Only its texture and
        // data change, and no new widget is created.
        GameObject go = (GameObject)args[1];
        go.transform.GetComponent<FUITexture>().load(ScrollList[index].baseData.Tex, null);
        SaintStewardItem item = go.GetComponent<SaintStewardItem>();
        item.SetView(ScrollList[index]);
    }

    void OnFiveOclock(params object[] args)
    {
        Close();
    }

    /// <summary>
    /// Sets each tab's red dot on when that tab has at least one entry that is not IsOver. isNew
    /// stays true only when no such entry is found, and then the dot is turned off.
    /// </summary>
    void SetRedPoint()
    {
        bool isNew = true;
        for (int i = 0; i < model.CallStewardData.Count; i++)
        {
            // In the call tab, entries whose openLV is above the player's level are skipped. A
            // locked entry therefore never lights the dot.
            if(model.CallStewardData[i].baseData.openLV>UserInfoModel.inst.Lv)
            {

            }
            else if (!model.CallStewardData[i].IsOver)
            {
                UI_CallButtonPoint.gameObject.SetActive(true);
                isNew = false;
                break;
            }
        }
        if (isNew)
        {
            UI_CallButtonPoint.gameObject.SetActive(false);
        }

        isNew = true;
        for (int i = 0; i < model.DayStewardData.Count; i++)
        {
            if (!model.DayStewardData[i].IsOver)
            {
                UI_DayButtonPoint.gameObject.SetActive(true);
                isNew = false;
                break;
            }
        }
        if (isNew)
        {
            UI_DayButtonPoint.gameObject.SetActive(false);
        }

        isNew = true;
        for (int i = 0; i < model.ChallengeStewardData.Count; i++)
        {
            if (!model.ChallengeStewardData[i].IsOver)
            {
                UI_ChallengeButtonPoint.gameObject.SetActive(true);
                isNew = false;
                break;
            }
        }
        if (isNew)
        {
            UI_ChallengeButtonPoint.gameObject.SetActive(false);
        }

        isNew = true;

        // The group tab can only light its dot when the player has a guild ID that is not empty
        // and not "{}". Without one, isNew stays true and the dot is hidden.
        if (!string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyID) && SociatySystemModel.s_instance.m_sociatyID != "{}")
        {
            for (int i = 0; i < model.GroupStewardData.Count; i++)
            {
                if (!model.GroupStewardData[i].IsOver)
                {
                    UI_GroupButtonPoint.gameObject.SetActive(true);
                    isNew = false;
                    break;
                }
            }
        }
        if (isNew)
        {
            UI_GroupButtonPoint.gameObject.SetActive(false);
        }
    }

    void ShowView()
    {
        if (ScrollList == null && ScrollList.Count == 0)
        {
            return;
        }
        // The scroll view is reloaded with the entry count of the current list, and its items are
        // built through OnInitScroll. The red dots are then updated from all four model lists, not
        // just the one shown.
        FScrollView.reLoad(ScrollList.Count);
        UI_ScrollView.restrictWithinPanel = true;
        SetRedPoint();
    }

    void setTypeActive(int type)
    {
        // When the player has no guild (empty ID or "{}"), the grey "hui" overlay on the group
        // button is shown. This method never hides it again.
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyID) || SociatySystemModel.s_instance.m_sociatyID.Equals("{}"))
        {
            UI_GroupButton.transform.Find("hui").gameObject.SetActive(true);
        }
        // Exactly one of the four tab images gets its "red" highlight: the one whose index equals
        // type. For example, type 2 lights only the challenge tab.
        for (int i = 0; i < 4; i++)
        {
            Transform img = UI_kuang.GetChild(i);
            if (i == type)
            {
                img.Find("red").gameObject.SetActive(true);
            }
            else
            {
                img.Find("red").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sends the request for one task and updates local state in the reply callback. IsReply is
    /// cleared first, and waitCallNet waits until a callback sets it again. IsOver is set only on
    /// success, so entries that fail stay queued for the next run, and successful rewards go into
    /// AwardDatas through AwardMerge.
    /// </summary>
    void CallNet(StewardData data)
    {
        data.IsReply = false;
        switch (data.type)
        {
            case StewardDataType.Null:
                break;
            case StewardDataType.GoldCall:
                // The gold summon sends a count of 5 and sets the local coin free-use count to 5.
                // The diamond and special summons below send 1 and reset their free counts to 0.
                GameNetBase.getNet<RunestoneNet>().SummonAward(data.id, 5, (List<AwardData> showAward, List<AwardData> others) =>
                {
                    data.IsReply = true;
                    LotteryModel.Inst.coinFreeUseCount = 5;
                    AwardMerge(showAward);
                    AwardMerge(others);
                    data.IsOver = true;

                });
                break;
            case StewardDataType.DiamondCall:
                GameNetBase.getNet<RunestoneNet>().SummonAward(data.id, 1, (List<AwardData> showAward, List<AwardData> others) =>
                {
                    data.IsReply = true;
                    LotteryModel.Inst.rmbFreeCount = 0;
                    AwardMerge(showAward);
                    AwardMerge(others);
                    data.IsOver = true;
                });
                break;
            case StewardDataType.SpecialCall:
                GameNetBase.getNet<RunestoneNet>().SummonAward(data.id, 1, (List<AwardData> showAward, List<AwardData> others) =>
                {
                    data.IsReply = true;
                    LotteryModel.Inst.specialFreeCount = 0;
                    AwardMerge(showAward);
                    AwardMerge(others);
                    data.IsOver = true;
                });
                break;
            case StewardDataType.ForceCall:
                // The card draw adds its cards to AwardDatas.CardList, not to the merged award
                // list. The other rewards are merged as usual.
                GameNetBase.getNet<RoleEquipCardNet>().CardLottery(data.id, 1, (List<RoleEquipCard.CardData> cards, List<LotteryRewardData> props, List<AwardData> other) =>
                {
                    data.IsReply = true;
                    RoleEquipCardModel.Inst.m_DiamondFreeCount = 0;
                    AwardDatas.CardList.AddRange(cards);
                    AwardMerge(other);
                    data.IsOver = true;
                });
                break;
            case StewardDataType.EliteFB:
                // Sweeps the remaining runs, baseData.MaxCount minus Count. For example, MaxCount
                // 10 and Count 3 sweeps 7 times and updates the level record by 7.
                GameNetBase.getNet<SceneNet>().Sweep(data.id.ToString(), (data.baseData.MaxCount - data.Count).ToString(), (SweepData award) =>
                 {
                     data.IsReply = true;
                     // A null result shows a tip and leaves IsOver false. On success, item rewards
                     // from both Awards and OtherAwards are merged into one list, and role exp,
                     // money and nebula are added straight to the totals.
                     if (award != null)
                     {
                         LevelModel.inst.UpdateLevel(data.id.ToString(), data.baseData.MaxCount - data.Count);
                         List<AwardData> myawards = new List<AwardData>();
                         for (int i = 0; i < award.Awards.Count; i++)
                         {
                             var items = award.Awards[i];
                             foreach (var item in items.prop)
                             {
                                 var awardData = new AwardData(item.Value);
                                 awardData.MergeToList(ref myawards);
                             }
                             AwardDatas.exp += items.roleExp;
                             AwardDatas.glob += items.roleMoney;
                             AwardDatas.soulStar += items.nebula;
                         }

                         for (int i = 0; i < award.OtherAwards.Count; i++)
                         {
                             var items = award.OtherAwards[i];
                             foreach (var item in items.prop)
                             {
                                 var awardData = new AwardData(item.Value);
                                 awardData.MergeToList(ref myawards);
                             }
                             AwardDatas.exp += items.roleExp;
                             AwardDatas.glob += items.roleMoney;
                             AwardDatas.soulStar += items.nebula;
                         }
                         AwardMerge(myawards);
                         data.IsOver = true;
                     }
                     else
                     {
                         GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_32"));
                     }
                 });
                break;
            case StewardDataType.CommonFB:
                GameNetBase.getNet<SaintStewardNet>().DuplicateSweep(data.id, data.maxCount - data.Count, (List<AwardData> awardList) =>
                {
                    data.IsReply = true;
                    if (awardList != null)
                    {
                        // The local pvePoint charge is consume times (baseData.MaxCount minus
                        // Count). For example, consume 6 with 10 max and 3 done takes 42 pvePoint.
                        // A null list charges nothing and leaves the entry unfinished.
                        var cost = data.consume * (data.baseData.MaxCount - data.Count);
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.pvePoint, cost);
                        AwardMerge(awardList);
                        data.IsOver = true;
                    }
                });
                break;
            case StewardDataType.GoldPointing:
                // CheckOpenActivity must run before the reply so that m_dad holds the current
                // double-reward activity, which GetDoubleActivityDoubleCount reads.
                CheckOpenActivity();
                CallBack c = delegate ()
                {
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, data.consume);
                    data.IsReply = true;
                    string m_recordStr = string.Empty;
                    var m_doubleCount = GetDoubleActivityDoubleCount();
                    // The reward is the base gold times (crit + doubles + 1), where crit is
                    // Crit_N_Array[0] and doubles is the double count. For example, base 1000 with
                    // crit 2 and no double gives 3000; crit 0 and double 1 gives 2000; crit 2 and
                    // double 1 gives 4000.
                    int GP_Reward = GoldPointingModel.s_instance.GetGoldAtLeastCount;
                    if (!GoldPointingModel.s_instance.Crit_N_Array[0].Equals(0) && m_doubleCount == 0)
                    {
                        GP_Reward *= (GoldPointingModel.s_instance.Crit_N_Array[0] + 1);
                        // The record entry is "cost count,reward,crit+1 or 0,double count|". For
                        // example, crit 2, no double and reward 3000 gives "n,3000,3,0|", where n
                        // is CurrentGPCostCount.
                        m_recordStr = GoldPointingModel.s_instance.CurrentGPCostCount + "," + GP_Reward + "," + (GoldPointingModel.s_instance.Crit_N_Array[0] + 1) + ",";
                    }
                    else if (GoldPointingModel.s_instance.Crit_N_Array[0].Equals(0) && m_doubleCount > 0)
                    {
                        GP_Reward *= (m_doubleCount + 1);
                        m_recordStr = GoldPointingModel.s_instance.CurrentGPCostCount + "," + GP_Reward + ",0,";
                    }
                    else if ((!GoldPointingModel.s_instance.Crit_N_Array[0].Equals(0)) && (m_doubleCount > 0))
                    {
                        GP_Reward *= ((m_doubleCount + GoldPointingModel.s_instance.Crit_N_Array[0]) + 1);
                        m_recordStr = GoldPointingModel.s_instance.CurrentGPCostCount + "," + GP_Reward + "," + (GoldPointingModel.s_instance.Crit_N_Array[0] + 1) + ",";
                    }
                    else
                        m_recordStr = GoldPointingModel.s_instance.CurrentGPCostCount + "," + GP_Reward + ",0" + ",";
                    m_recordStr += m_doubleCount + "|";
                    // The local gold-pointing count goes up by one, and the reward gold is added
                    // to the batch total before the record string is saved to PlayerPrefs.
                    GoldPointingModel.s_instance.GPCount++;
                    data.IsOver = true;

                    AwardDatas.glob += GP_Reward;

                    RecordGoldPoint(m_recordStr);
                };
                GameNetBase.getNet<GoldPointtingNet>().GoldPointtingBySaint(1, c);
                break;
            case StewardDataType.SkillUp:
                GameNetBase.getNet<SaintStewardNet>().Hero(() =>
                {
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, data.consume);
                    data.IsReply = true;
                    data.IsOver = true;
                });
                break;
            case StewardDataType.MicrocosmOutburst:
                // Sweeps the remaining uses. The starSoul charge is consume times (maxCount minus
                // Count); for example, consume 20 with 3 left takes 60.
                GameNetBase.getNet<SaintStewardNet>().Universe(data.maxCount - data.Count, () =>
                {
                    var cost = data.consume * (data.maxCount - data.Count);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.starSoul, cost);
                    data.IsReply = true;
                    data.IsOver = true;
                });
                break;

            case StewardDataType.JJC:
                GameNetBase.getNet<SaintStewardNet>().Arena(data.maxCount - data.Count, () =>
                {
                    // IsReply is set before the optional rank-award request, so the queue moves on
                    // without waiting for that second reply. Its awards are merged whenever it
                    // answers.
                    data.IsReply = true;
                    data.IsOver = true;
                    // The local count of arena challenges left drops by the number of uses just
                    // swept.
                    ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes -= data.maxCount - data.Count;
                    if (data.IsDrawAward)
                    {
                        GameNetBase.getNet<ArenaNet>().OneGetAwards(new String[] { "1" }, (List<AwardData> awardsList) =>
                        {
                            AwardMerge(awardsList);
                        });
                    }
                });
                break;

            case StewardDataType.Astrogeddon:
                GameNetBase.getNet<SaintStewardNet>().Astrogeddon(data.maxCount - data.Count, (List<AwardData> award) =>
                {
                    data.IsReply = true;
                    data.IsOver = true;
                    AwardMerge(award);
                    // The local count of galaxy battles left drops by the number swept. If
                    // IsDrawAward is set, the rank awards are fetched, merged, and then cleared
                    // from the model so they are not counted twice.
                    GalaxyBattleModel.inst.GetGalaxyInfo().SurplusBattleNum -= data.maxCount - data.Count;
                    if (data.IsDrawAward)
                    {
                        GameNetBase.getNet<GalaxyBattleNet>().GetRankAward(() =>
                        {
                            var myawards = GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards.ToArray();
                            AwardMerge(myawards.ToList());
                            GalaxyBattleModel.inst.GetGalaxyInfo().TotalAwards.Clear();
                        });
                    }
                });
                break;

            case StewardDataType.GuardAthena:
                GameNetBase.getNet<SaintStewardNet>().GuardAthenaSweep((ErlKVMessage msg) =>
                {
                    ErlType result = msg.getValue("msg");
                    // An array in "msg" means success: the local guard state is reset, the pass
                    // event is raised, and each inner array becomes one AwardData. Any other value
                    // is logged and shows a failure tip.
                    if (result is ErlArray)
                    {
                        GuardAthenaModel.inst.ResetGuardNum = 0;
                        GuardAthenaModel.inst.ClearBountDic();
                        GlobalEvent.dispatch(eEventName.AchieveAthenaPass);
                        ErlArray array = msg.getValue("msg") as ErlArray;
                        List<AwardData> awards = new List<AwardData>();
                        if (array != null)
                        {
                            for (int i = 0; i < array.Value.Length; i++)
                            {
                                ErlArray value = array.Value[i] as ErlArray;
                                AwardData newItem = new AwardData(value);
                                awards.Add(newItem);
                            }
                        }
                        AwardMerge(awards);
                        data.IsOver = true;
                    }
                    else
                    {
                        string tr = result.getValueString();
                        Log.error(tr);
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_31"));
                    }
                    // IsReply is set after either branch, so the queue goes on whether the sweep
                    // worked or not.
                    data.IsReply = true;
                });
                break;

            case StewardDataType.BossChallenge:
                // Sends the boss id, the chosen difficulty from the model and the entry's Count.
                // Count is also the multiplier for the pvePoint charge.
                GameNetBase.getNet<SaintStewardNet>().BossSweep(data.id, model.bossDifficulty, data.Count, (ErlKVMessage msg) =>
                {
                    data.IsReply = true;
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        ErlType result = msg.getValue("msg");
                        if (result is ErlString)
                        {
                            string value = (result as ErlString).getValueString();
                            // A string reply of "boss_sweep_condition_limit" means the sweep was
                            // refused: a tip is shown, and the entry keeps IsOver false with
                            // IsReply already true.
                            if (value == "boss_sweep_condition_limit")
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_32"));
                                return;
                            }
                        }
                        var obj = msg.getValue("msg");
                        if (obj is ErlArray)
                        {
                            var cost = data.consume * data.Count;
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.pvePoint, cost);
                            GlobalEvent.dispatch(eEventName.AchieveBossKill);
                            BossFightModel.inst.LeftChallegeTimes = 0;
                            // The success array holds [awards, remaining value, exp]. Those two
                            // numbers go to SetInitPveTime before the awards are read.
                            ErlArray array = (ErlArray)(obj);
                            ErlArray awardArray = (ErlArray)array.Value[0];
                            int left = Utils.StrToInt(array.Value[1].getValueString());
                            long exp = Utils.StrToLong(array.Value[2].getValueString());
                            UserInfoModel.inst.SetInitPveTime(exp, left);
                            List<AwardData> awards = new List<AwardData>();
                            for (int i = 0; i < awardArray.Value.Length; i++)
                            {
                                ErlArray value = awardArray.Value[i] as ErlArray;
                                // A "role_exp" entry carries a total, not a gain, so the gain is
                                // worked out against the current exp and never goes below zero.
                                // For example, a reported 1500 against a current 1200 adds 300,
                                // and 1000 against 1200 adds 0.
                                if (value.Value[0].getValueString()=="role_exp")
                                {
                                    var exp1 = value.Value[1].getValueString().ToInt();
                                    int addexp = exp1 <= UserInfoModel.inst.Exp ? 0 : (int)(exp1 - UserInfoModel.inst.Exp);
                                    Log.l("因添加的经验" + addexp.ToString());
                                    AwardData newItem1= new AwardData(Def.GoodsResType.exp, addexp);
                                    newItem1.MergeToList(ref awards);
                                    continue;
                                }
                                AwardData newItem = new AwardData(value);
                                newItem.MergeToList(ref awards);
                            }
                            AwardMerge(awards);
                            data.IsOver = true;
                        }
                    }
                });
                break;

            case StewardDataType.Maze:
                GameNetBase.getNet<SaintStewardNet>().OnMazeSweep((List<AwardData> awards) =>
                {
                    data.IsReply = true;
                    data.IsOver = true;
                    AwardMerge(awards);
                    // After a maze sweep, every maze for today is marked as not first-time and as
                    // having no resets left.
                    foreach (var item in MazeModel.s_instance.m_TodayMazeInfoDic)
                    {
                        var mazeInfo = item.Value;
                        mazeInfo.m_firstTimeToday = false;
                        mazeInfo.m_remainResetCount = 0;
                    }
                });
                break;

            case StewardDataType.StoleTest:
                // Uses the entry id and diff that BtnOnClick set for the selected armor type. It
                // sends the remaining trial count and then sets that count to zero.
                GameNetBase.getNet<SceneNet>().ClothSweep(data.id, diff, ClothTrialModel.s_instance.m_remainTrialCount, (List<AwardData> datas) =>
                {
                    data.IsReply = true;
                    data.IsOver = true;
                    ClothTrialModel.s_instance.m_remainTrialCount = 0;
                    AwardMerge(datas);
                });
                break;

            case StewardDataType.ItsukiSara:
                GameNetBase.getNet<SaintStewardNet>().Shara((List<AwardData> explist, List<AwardData> awards) =>
                {
                    data.IsReply = true;
                    data.IsOver = true;
                    AwardMerge(awards);
                    for (int i = 0; i < SharasojyuModel.s_instance.m_ProductionPointInfoList.Count; i++)
                    {
                        // Every production point is marked collectable after the sweep.
                        SharasojyuModel.s_instance.m_ProductionPointInfoList[i].m_canGet = 1;
                    }

                    SharasojyuConfig config = Config.get<SharasojyuConfig>("1");
                    
                    for (int i = 0; i < explist.Count; i++)
                    {
                        // Hero exp is added locally only to roles more than LvLimit levels below
                        // the player. For example, with player level 60 and LvLimit 5, a level 54
                        // role gains the exp and a level 55 role does not.
                        if (explist[i].mAwardType == AwardType.hero_exp)
                        {
                            RoleData role = BagModel.inst.GetRoleDataBySid(explist[i].m_heroExpInfo.id);
                            if (role != null)
                            {
                                if (role.Lv < UserInfoModel.inst.Lv - config.LvLimit)
                                {
                                    role.Exp += explist[i].mCount;
                                }
                            }
                        }
                    }
                });
                break;
            case StewardDataType.GroupDonate:
                string id = "9527";
                if (DonateConfig.ContributionType.Equals(Def.GoodsResType.item.GetHashCode()))
                {
                    id = DonateConfig.PropSID;
                }
                // Donates the remaining count with the contribution type of the current donation
                // config. A non-empty award list counts as success: the donated count for PropSID
                // is set to maxCount and money is charged as consume times the count donated. An
                // empty list shows a tip.
                GameNetBase.getNet<SaintStewardNet>().DonateSkill(SociatySystemModel.s_instance.m_sociatyID, DonateData.id.ToInt(), DonateConfig.ContributionType, data.maxCount - data.Count, (List<AwardData> award) =>
                {
                    data.IsReply = true;
                    if (award.Count > 0)
                    {
                        SociatySystemModel.s_instance.SociatyTechDonateDic[DonateConfig.PropSID] = data.maxCount;
                        AwardMerge(award);
                        data.IsOver = true;
                        var cost = data.consume * (data.maxCount - data.Count);
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, cost);
                    }
                    else
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_scienIsMaxLv"));
                });
                break;

            case StewardDataType.GroupBoss:

                // The boss sweep is an IEnumerator that this view runs as a coroutine. It sends
                // rolsteam, the team string built in BtnOnClick.
                IEnumerator cBossNet = GameNetBase.getNet<SaintStewardNet>().ArmyBossSweep(rolsteam, (List<AwardData> reward, int failNum) =>
                {
                    data.IsReply = true;
                    // Uses are counted as full groups minus failures. For example, 2 groups with 1
                    // failure lowers remainCount by 1.
                    ArmyBossModel.inst.remainCount -= arrbosstime - failNum;
                    if (reward.Count > 0)
                    {
                        List<AwardData> claim = new List<AwardData>();
                        for (int i = 0; i < reward.Count; i++)
                        {
                            var d = reward[i];
                            d.MergeToList(ref claim);
                        }
                        AwardMerge(claim);
                        data.IsOver = true;
                    }
                });
                StartCoroutine(cBossNet);
                break;
        }
    }

    /// <summary>
    /// Returns true only when the maze is complete, has no resets left, and has already been
    /// entered today.
    /// </summary>
    bool setMazeState(MazeBaseInfo Info)
    {
        if (MazeModel.s_instance.OnIsMazeComplete(Info) && Info.m_remainResetCount == 0 && !Info.m_firstTimeToday)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Calls ShowRed only on the first built item whose type matches, then stops. Items that were
    /// never built are not searched.
    /// </summary>
    void ShowRed(StewardDataType itemType)
    {
        for (int i = 0; i < FScrollView.nodeList.Count; i++)
        {
            SaintStewardItem item = FScrollView.nodeList[i].GetComponent<SaintStewardItem>();
            if (item.itemType == itemType)
            {
                item.ShowRed();
                return;
            }
        }
    }

    /// <summary>
    /// Refreshes every built item after a batch so its finished state is shown.
    /// </summary>
    void UpdataItem()
    {
        for (int i = 0; i < FScrollView.nodeList.Count; i++)
        {
            FScrollView.nodeList[i].GetComponent<SaintStewardItem>().UpdataView();
        }
    }


    /// <summary>
    /// Runs the queue one entry at a time with a progress widget. Each entry's request goes out
    /// only after the previous entry's callback has set IsReply, which is checked once per second.
    /// After the last entry, the tips view is closed by event, the award widget shows AwardDatas,
    /// and the items and red dots are refreshed.
    /// </summary>
    IEnumerator waitCallNet()
    {
        StewardSweepView view = this.GetWidgets<StewardSweepView>(ViewInfo.TransfDic["Sweep"], UI_Content);
        view.SetProgressBar(0, newStewardList.Count);
        for (int i = 0; i < newStewardList.Count; i++)
        {
            CallNet(newStewardList[i]);
            while (!newStewardList[i].IsReply)
            {
                yield return new WaitForSeconds(1);
            }
            // Progress is reported as i + 1 of the total. For example, after the second of five
            // entries the bar shows 2/5.
            view.SetProgressBar(i + 1, newStewardList.Count);
        }
        GlobalEvent.dispatch(eEventName.SaintStewardTipsViewClose);
        view.Close();
        StewardAwardView awardView = this.GetWidgets<StewardAwardView>(ViewInfo.TransfDic["award"], UI_Content);
        awardView.ShowView(AwardDatas);
        UpdataItem();
        SetRedPoint();
    }

    /// <summary>
    /// Resets every part of the batch reward total, including diamond, which the handlers here
    /// never add to.
    /// </summary>
    void AwardClear()
    {
        AwardDatas.AwardList.Clear();
        AwardDatas.CardList.Clear();
        AwardDatas.glob = 0;
        AwardDatas.exp = 0;
        AwardDatas.soulStar = 0;
        AwardDatas.diamond = 0;
    }

    /// <summary>
    /// Starts a batch for the current tab. It queues the entries that are selected and unfinished,
    /// checks each one in order, and stops at the first failure with a tip. Most failures also mark
    /// the entry with IsRed and highlight its item. The cost totals are reset here and added up
    /// across entries, so a shared resource must cover all entries that use it.
    /// </summary>
    void BtnOnClick(GameObject go)
    {
        AwardClear();
        pvePoint = 0;
        rmb = 0;
        golb = 0;
        soulStar = 0;
        newStewardList.Clear();
        for (int i = 0; i < ScrollList.Count; i++)
        {
            if (ScrollList[i].IsSteward && !ScrollList[i].IsOver)
            {
                newStewardList.Add(ScrollList[i]);
            }
        }
        // When nothing is queued, a tip is shown and no request is sent.
        if (newStewardList.Count == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_46"));
        }
        else
        {
            for (int i = 0; i < newStewardList.Count; i++)
            {
                switch (newStewardList[i].type)
                {
                    case StewardDataType.ItsukiSara:
                        // Needs at least one garrison before the sweep.
                        if (!(SharasojyuModel.s_instance.HasGarrisonNum > 0))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_49"));
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.GuardAthena:
                        // Blocked while a sweep state is set, or when no VIP or user config exists
                        // for the player's VIP level or player level.
                        if (GuardAthenaModel.inst.SweepState > 0)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_48"));
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        VipConfig cv = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
                        UserConfig cu = GameConfig.get<UserConfig>(UserInfoModel.inst.Lv.ToString());
                        if (cv == null || cu == null)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_48"));
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        // When CurrentBount is above LastGuardWave and LastGuardWave is below 4,
                        // the sweep is blocked, except when LastGuardWave is 0 and CurrentBount is
                        // 20. For example, wave 2 with bount 5 is blocked, wave 0 with bount 20
                        // passes, and wave 5 passes.
                        if (GuardAthenaModel.inst.CurrentBount > GuardAthenaModel.inst.LastGuardWave)
                        {
                            if (GuardAthenaModel.inst.LastGuardWave < 4 && (GuardAthenaModel.inst.LastGuardWave != 0 || GuardAthenaModel.inst.CurrentBount != 20))
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_48"));
                                ShowRed(newStewardList[i].type);
                                return;
                            }
                        }
                        break;
                    case StewardDataType.EliteFB:
                        // pvePoint is a running total shared with CommonFB and BossChallenge. For
                        // example, an elite entry costing 6×(10−3)=42 plus a boss entry costing
                        // 10×2=20 needs 62 pvePoint in total. An id of 0 means no level is chosen.
                        pvePoint += newStewardList[i].consume * (newStewardList[i].baseData.MaxCount - newStewardList[i].Count);
                        if (UserInfoModel.inst.PvePoint < pvePoint)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_41"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        if (newStewardList[i].id == 0)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_45"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.CommonFB:
                        pvePoint += newStewardList[i].consume * (newStewardList[i].baseData.MaxCount - newStewardList[i].Count);
                        if (UserInfoModel.inst.PvePoint < pvePoint)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_41"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        if (newStewardList[i].id == 0)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_45"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.GoldPointing:
                        // rmb is assigned, not added, so only the gold-pointing entry's consume is
                        // checked against RMB.
                        rmb = newStewardList[i].consume;
                        if (UserInfoModel.inst.RMB < rmb)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_43"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.SkillUp:
                        // golb is a running total shared with GroupDonate's money cost, and it is
                        // checked against Gold each time it grows.
                        golb += newStewardList[i].consume;
                        if (UserInfoModel.inst.Gold < golb)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_42"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.MicrocosmOutburst:
                        // Needs consume times the remaining uses in star soul.
                        soulStar += newStewardList[i].consume * (newStewardList[i].maxCount - newStewardList[i].Count);
                        if (UserInfoModel.inst.StarSoul < soulStar)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_44"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.BossChallenge:
                        // The boss cost uses Count, the same multiplier CallNet uses for its
                        // charge. A difficulty of 0 means none is chosen, and the entry is
                        // blocked.
                        pvePoint += newStewardList[i].consume * (newStewardList[i].Count);
                        if (UserInfoModel.inst.PvePoint < pvePoint)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_41"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        if (model.bossDifficulty == 0)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_33"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.Maze:
                        // Every maze type in maxeNow must have a passed difficulty. A single type
                        // with GetMaxDiff of 0 blocks the batch.
                        for (int i1 = 0; i1 < maxeNow.Count; i1++)
                        {
                            int maxDiff1 = GetMaxDiff(maxeNow[i1]);
                            if (maxDiff1 == 0)
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_35"));
                                newStewardList[i].IsRed = true;
                                ShowRed(newStewardList[i].type);
                                return;
                            }
                        }
                        break;
                    case StewardDataType.GroupDonate:
                        golb += newStewardList[i].consume * (newStewardList[i].maxCount - newStewardList[i].Count);
                        if (UserInfoModel.inst.Gold < golb)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_42"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        // A count of 5 or more blocks the donation, and this case sets no red
                        // mark.
                        if (newStewardList[i].Count >= 5)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
                            return;
                        }
                        break;
                    case StewardDataType.GroupBoss:
                        if (ArmyBossModel.inst.remainCount < 1)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_not_fight_num"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        if (SociatySystemModel.s_instance.SociatyLv < Config.get<SociatyActivityConfig>("2").lv)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_arrboss_not_open", Config.get<SociatyActivityConfig>("2").lv));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        if (ArmyBossModel.inst.IsTimeEnd)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_not_time"));
                            return;
                        }
                        // Groups the usable roles into fives. For example, 10 roles give
                        // "a,b,c,d,e;f,g,h,i,j;" and arrbosstime 2, while 7 roles give
                        // "a,b,c,d,e;f,g," and arrbosstime 1, because an unfinished group is not
                        // counted.
                        Dictionary<string, RoleData> dic = ArmyBossModel.inst.GetFlithtRole(ArmyBossModel.inst.remainCount);
                        int curNum = 0;
                        arrbosstime = 0;
                        rolsteam = string.Empty;
                        foreach (var item in dic)
                        {
                            if (curNum < 4)
                            {
                                rolsteam += item.Key + ",";
                                curNum++;
                            }
                            else
                            {
                                rolsteam += item.Key + ";";
                                curNum = 0;
                                arrbosstime++;
                            }
                        }
                        // rolsteam is empty only when no role was returned, and then the batch
                        // stops.
                        if (rolsteam == string.Empty)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_error_hero_times"));
                            return;
                        }
                        break;
                    case StewardDataType.StoleTest:
                        Log.l(model.optionType);
                        // An armor type must be selected. Its chapter config supplies the entry
                        // id.
                        if (model.optionType == ArmorType.Null)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_37"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        diff = 0;
                        for (int i1 = 0; i1 < chapterID.Count; i1++)
                        {
                            if (((int)model.optionType) == chapterID[i1].type)
                            {
                                newStewardList[i].id = chapterID[i1].ArmorSID.ToInt();
                                foreach (var item in ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic)
                                {
                                    if (newStewardList[i].id == item.Key.ToInt())
                                    {
                                        // diff is the recorded chapter difficulty minus one. For
                                        // example, a record of 3 gives 2. A record of 1, or no
                                        // record at all, leaves diff at 0, which blocks the sweep
                                        // below.
                                        diff = item.Value - 1;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        if (diff == 0)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SaintStewar_Tips_36"));
                            newStewardList[i].IsRed = true;
                            ShowRed(newStewardList[i].type);
                            return;
                        }
                        break;
                    case StewardDataType.ForceCall:
                        // Blocked when the card count is already above the configured maxCard
                        // limit.
                        if (RoleEquipCardModel.Inst.CardList.Count > GameConfig.get<LimitorceSettingCfg>("maxCard").num)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                            return;
                        }
                        break;
                }
            }
            // With no costs at all, the queue starts at once. Otherwise the tips widget shows the
            // totals and starts the queue from its confirm callback.
            if (rmb == 0 && pvePoint == 0 && golb == 0 && soulStar == 0)
            {
                StartCoroutine(waitCallNet());
            }
            else
            {
                StewardTipsView dt = this.GetWidgets<StewardTipsView>(ViewInfo.TransfDic["tip"], UI_Content);
                dt.ShowView(rmb, pvePoint, golb, soulStar, () => { StartCoroutine(waitCallNet()); });
            }
        }
    }

    /// <summary>
    /// Each tab handler sets the highlight, points ScrollList at that tab's model list, clears the
    /// built items and rebuilds them for the new count, and hides that tab's red dot.
    /// </summary>
    void CallButtonClick(GameObject go)
    {
        setTypeActive(0);
        ScrollList = model.CallStewardData;
        FScrollView.cleanAll();
        FScrollView.reLoad(ScrollList.Count);
        UI_ScrollView.restrictWithinPanel = true;
        UI_CallButtonPoint.gameObject.SetActive(false);
    }

    void DayButtonClick(GameObject go) {
        setTypeActive(1);
        ScrollList = model.DayStewardData;
        FScrollView.cleanAll();
        FScrollView.reLoad(ScrollList.Count);
        UI_ScrollView.restrictWithinPanel = true;
        UI_DayButtonPoint.gameObject.SetActive(false);
    }

    void ChallengeButtonClick(GameObject go)
    {
        setTypeActive(2);
        ScrollList = model.ChallengeStewardData;
        FScrollView.cleanAll();
        FScrollView.reLoad(ScrollList.Count);
        UI_ScrollView.restrictWithinPanel = true;
        UI_ChallengeButtonPoint.gameObject.SetActive(false);
    }

    void GroupButtonClick(GameObject go)
    {
        setTypeActive(3);
        ScrollList = model.GroupStewardData;
        FScrollView.cleanAll();
        FScrollView.reLoad(ScrollList.Count);
        UI_ScrollView.restrictWithinPanel = true;
        UI_GroupButtonPoint.gameObject.SetActive(false);
    }

    void HelpClick(GameObject go)
    {
        // Opens the rules widget under Content, filled with all SaintStewardHelpConfig entries.
        CommonRuleWidget help = this.GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["help"], UI_Content);
        help.SetData(Config.getConfig<SaintStewardHelpConfig>());
    }


    /// <summary>
    /// Removes the scroll handlers and the TimeToFiveClock handler that Start registered, before
    /// the base teardown runs.
    /// </summary>
    protected override void OnDestroy()
    {
        FScrollView.RemoveEvent(eFUIScrollViewEvent.Init, OnInitScroll);
        FScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateScroll);
        StopCoroutine(waitCallNet());
        GlobalEvent.remove(eEventName.TimeToFiveClock, OnFiveOclock);
        base.OnDestroy();
    }

    private void CheckOpenActivity()
    {
        // m_dad is kept only when the activity data is a DoubleActivityData that has at least one
        // gold-pointing double entry. Otherwise it ends up null, and GetDoubleActivityDoubleCount
        // then returns 0.
        doubleData = ActivityModel.inst.OnGetActivityDataByType ("active_more_times");
        if (doubleData != null)m_dad = doubleData.obj as DoubleActivityData;
        var bool1 = m_dad != null;
        bool1 = bool1 && m_dad.goldPointDoubles.Count > 0;
        if (!bool1) m_dad = null;
    }

    /// <summary>
    /// 获取双倍活动的双倍次数
    /// </summary>
    /// <returns></returns>
    private int GetDoubleActivityDoubleCount()
    {
        if (m_dad == null)
            return 0;
        int m_doubleCount = 0;
        // Looks up the entry for the next use, the current count plus one. For example,
        // goldPointCount 2 reads key 3, and a missing key gives 0.
        int count = m_dad.goldPointCount + 1;
        m_doubleCount = (m_dad.goldPointDoubles.ContainsKey(count)) ? (m_dad.goldPointDoubles[count]) : 0;
        return m_doubleCount;
    }

    private void RecordGoldPoint(string m_recordStr)
    {
        // The key is "goldPoint_" followed by year, month and day joined with no padding or
        // separators, then "_" and the user id. A new record is appended to any value already
        // stored under that key.
        DateTime dt = STime.getNowDateTime();
        if (PlayerPrefs.GetString("goldPoint_" + dt.Year + dt.Month + dt.Day + "_" + UserInfoModel.inst.Uid).IsNullOrEmpty())
            PlayerPrefs.SetString("goldPoint_" + dt.Year + dt.Month + dt.Day + "_" + UserInfoModel.inst.Uid, m_recordStr);
        else
            PlayerPrefs.SetString("goldPoint_" + dt.Year + dt.Month + dt.Day + "_" + UserInfoModel.inst.Uid, PlayerPrefs.GetString("goldPoint_" + dt.Year + dt.Month + dt.Day + "_" + UserInfoModel.inst.Uid) + m_recordStr);
    }

    private int GetMaxDiff(MazeTypeConfig mazeTypeConfig)
    {
        // Returns 0 when the maze type has no passed-level record. Otherwise it returns the
        // Difficulty of the last config in MazeSidArray whose difficulty is in the passed list.
        // For example, difficulties 1, 2, 3 with "1" and "2" passed give 2.
        if (!MazeModel.s_instance.mTypePassLevel.ContainsKey(mazeTypeConfig.SID)) return (0);
        List<string> sidLst = MazeModel.s_instance.mTypePassLevel[mazeTypeConfig.SID];
        int diff = 0;
        for (int index = 0; index < mazeTypeConfig.MazeSidArray.Length; index++)
        {
            MazeConfig config = Config.get<MazeConfig>(mazeTypeConfig.MazeSidArray[index]);
            if (sidLst.Contains(config.Difficulty.ToString()))
            {
                diff = config.Difficulty;
            }
        }
        return (diff);
    }

    private void AwardMerge(List<AwardData> awards)
    {
        // Merges into the shared AwardDatas.AwardList by reference, so every CallNet callback adds
        // to the same batch total.
        AwardData.MergeListToLists(ref AwardDatas.AwardList, awards);
    }
}
