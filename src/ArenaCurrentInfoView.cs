/*
 * Shows the player's current arena season standing and up to three rival slots with 3D models, and
 * runs the refresh-rivals and buy-attempts flows. Awake finds the labels, buttons and slot
 * transforms and subscribes to two global events. Start wires the buttons, starts a one-second
 * countdown through SetTimeout and a one-second timer for the daily reload, and points the model
 * camera at a temporary render texture. InitInfo fills the labels and starts the AddRoles
 * coroutine, which passes each rival to ShowRole. Loaded models are kept in
 * ArenaMoreModel.Inst.list, which this view disposes on every rebuild and on destroy, and waitTime
 * is the countdown shared by the events, the updates and UpdateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

public class ArenaCurrentInfoView : BaseViewWidgets
{
    private Transform L_Transform;
    private FUILabel descInfo;
    private FUILabel m_Rank;
    private FUILabel m_FightData;
    private FUILabel m_AllPoints;
    private FUILabel m_CDTime;
    private FUILabel m_ChallengeTimes;
    private FUILabel m_Fighting;
    /// <summary>
    /// UI slots for rivals, paired by index with models: slot i shows rival i's labels and
    /// models[i] holds rival i's 3D model, three of each.
    /// </summary>
    private List<Transform> roleList;
    private List<Transform> models;

    private Camera model_Camera;
    private FUITexture modelTexture; 
    private FUIButton m_ChangeDBtn;
    private FUIButton m_RefreshBtn;
    private FUIButton m_AddTimesBtn;
    /// <summary>
    /// One-second timer whose ticks call Refresh, separate from the SetTimeout countdown driven by
    /// UpdateTime.
    /// </summary>
    private YKTimer timer;
    /// <summary>
    /// True while AddRoles and ShowRole rebuild the rivals; cleared when the last model loads, when
    /// there are no rivals, or when a purchase dialog is dismissed.
    /// </summary>
    bool isRefreshing = false;
    /// <summary>
    /// Seconds left before the next challenge; UpdateTime counts it down by one per call.
    /// </summary>
    private long waitTime;
    /// <summary>
    /// Seconds since midnight at the previous Refresh tick, or -1 before the first tick.
    /// </summary>
    private int lastNowint = -1;

    protected override void Awake()
    {
        base.Awake();
        L_Transform = transform;
        descInfo = Utils.FindObj<FUILabel>(L_Transform, "Content/desc");
        m_Rank = Utils.FindObj<FUILabel>(L_Transform, "Content/infoContent/info/Rank/Value");
        m_FightData = Utils.FindObj<FUILabel>(L_Transform, "Content/infoContent/info/FightData/Value");
        m_AllPoints = Utils.FindObj<FUILabel>(L_Transform, "Content/infoContent/info/Points/Value");
        m_CDTime = Utils.FindObj<FUILabel>(L_Transform, "Content/infoContent/info/FightCD/Value");
        // The cooldown row starts hidden; UpdateTime shows it only while waitTime is above zero.
        m_CDTime.parent.gameObject.SetActive(false);
        m_ChallengeTimes = Utils.FindObj<FUILabel>(L_Transform, "Content/infoContent/info/FightTimes/Value");
        m_Fighting = Utils.FindObj<FUILabel>(L_Transform, "Content/infoContent/info/Fighting/Value");

        m_ChangeDBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/infoContent/info/BtnChangeDTeam");
        m_RefreshBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/infoContent/info/BtnRefresh");
        m_AddTimesBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/infoContent/info/BtnAddTimes");

        model_Camera = Utils.FindObj<Camera>(L_Transform, "Content/root/Camera");
        modelTexture = Utils.FindObj<FUITexture>(L_Transform, "Content/playerContent/Texture");
        roleList = new List<Transform>();
        roleList.Add(Utils.FindObj<Transform>(L_Transform, "Content/playerContent/pos1"));
        roleList.Add(Utils.FindObj<Transform>(L_Transform, "Content/playerContent/pos2"));
        roleList.Add(Utils.FindObj<Transform>(L_Transform, "Content/playerContent/pos3"));
        models = new List<Transform>();
        models.Add(Utils.FindObj<Transform>(L_Transform, "Content/root/models/pos1"));
        models.Add(Utils.FindObj<Transform>(L_Transform, "Content/root/models/pos2"));
        models.Add(Utils.FindObj<Transform>(L_Transform, "Content/root/models/pos3"));

        // Both handlers reload waitTime from the model, but a VIP level change first asks the
        // server for fresh cooldown info.
        GlobalEvent.add(eEventName.UpdateWaitTime, SetWaitTime);
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, UpdateCd);
    }

    /// <summary>
    /// Requests cooldown info from the server and reloads waitTime from ArenaMoreModel in the
    /// response callback, so the label changes on the next UpdateTime call.
    /// </summary>
    void UpdateCd(params object[] args)
    {
        GameNetBase.getNet<ArenaNet>().GetArenaCDInfo(new CallBack<object>((go) =>
        {
            waitTime = ArenaMoreModel.Inst.NextChanllengeTiem;
        }));
    }

    protected override void Start()
    {
        base.Start();

        // Registered before the buttons and timer are set up, so the description and cooldown
        // labels start updating right away.
        StartCDTime();
        // The model camera draws into a screen-sized temporary texture shown through modelTexture
        // with point filtering; OnDestroy releases it with ReleaseTemporary.
        RenderTexture renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 1);
        renderTexture.filterMode = FilterMode.Point;
        model_Camera.targetTexture = renderTexture;
        modelTexture.mainTexture = renderTexture;
        // Only acts when ArenaMoreView is open, since that view owns the team editor.
        m_ChangeDBtn.OnClickCallback = new CallBack<GameObject>((GameObject arg0) =>
        {
            if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
                Facade.getModuleView<ArenaMoreController, ArenaMoreView>().ShowEditTeam(ArenaMoreModel.TeamType.DefenseTeam);
        });
        m_RefreshBtn.OnClickCallback = new CallBack<GameObject>(OnRefresh);
        m_AddTimesBtn.OnClickCallback = new CallBack<GameObject>(AddTimes);

        // Ticks every 1000 ms; each tick runs Refresh to see whether the daily reload time has
        // been passed.
        timer = TimerManager.Instance.getTimer(1000);
        timer.start();
        timer.addOnTimer(() =>
        {
            Refresh();
        });
    }

    /// <summary>
    /// Builds the time of day in seconds, asks ArenaMoreModel.TickPassed whether the reload time
    /// lies between the previous tick and this one, and if so reloads the arena data and redraws
    /// the labels.
    /// </summary>
    private void Refresh()
    {
        if (timer != null)
        {
            DateTime nowTime = STime.getNowDateTime();
            // Seconds since midnight; for example 13:05:20 gives 13*3600 + 5*60 + 20 = 47120.
            int nowint = nowTime.TimeOfDay.Hours * 60 * 60 + nowTime.TimeOfDay.Minutes * 60 + nowTime.TimeOfDay.Seconds;
            
            // A reload happens on the first tick that passes refreshTime, so a delayed or skipped
            // tick still triggers it once that day.
            if (ArenaMoreModel.TickPassed(lastNowint, nowint, ArenaMoreModel.Inst.refreshTime))
            {
                // Only the labels are redrawn after the reload; the rival slots are left as they
                // are.
                GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(()=>
                {
                    UpdateInfo();
                });
            }
            // Saved for every tick, so the next comparison covers only the interval since this
            // one.
            lastNowint = nowint;
        }
    }

    private void SetWaitTime(params object[] args)
    {
        waitTime = ArenaMoreModel.Inst.NextChanllengeTiem;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// Runs once a second through SetTimeout: it updates the season description, counts waitTime
    /// down, and shows or hides the cooldown row.
    /// </summary>
    void UpdateTime()
    {
        // Unity's overloaded equality makes this true once the component is destroyed, which stops
        // the scheduled callback from touching dead labels.
        if (this == null)
            return;

        // Before GetCalculateTime the label shows the remaining season time, and from that second
        // onward it shows the season-over text.
        if (STime.getNowUnixTime() < ArenaMoreModel.Inst.GetCalculateTime())
        {
            if (descInfo)
                descInfo.setText(Lang.get("Arena_CurrentWeekTime", Utils.SecondFormat(ArenaMoreModel.Inst.GetTiems(), Lang.get("Arena_delatatime"))));
        }else
        {
            if (descInfo)
                descInfo.text = Lang.get("Arena_CurrentOver");
        }
        
        // Counted down before the display check, so a waitTime of 1 becomes 0 and hides the row
        // without ever being shown; 90 becomes 89 and is shown.
        if (waitTime > 0)
        {
            waitTime--;
        }
        
        if (waitTime > 0)
        {
            if (m_CDTime)
                m_CDTime.text = Utils.SecondFormatTohhmmss(waitTime, "m:s");
            // The label is inactive in the hierarchy while its parent row is hidden, so activating
            // the parent brings the whole row back.
            if (!m_CDTime.gameObject.activeInHierarchy)
                m_CDTime.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            if (m_CDTime && m_CDTime.gameObject.activeInHierarchy)
                m_CDTime.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The contains check prevents a second registration, which would make UpdateTime run twice a
    /// second and drain waitTime twice as fast.
    /// </summary>
    public void StartCDTime()
    {
        if (!SetTimeout.contains(UpdateTime))
            SetTimeout.add(1f, UpdateTime, false, true);
    }

    public void RemoveCDTime()
    {
        if (SetTimeout.contains(UpdateTime))
            SetTimeout.remove(UpdateTime);
    }

    /// <summary>
    /// Fills every label from ArenaMoreModel, including the season text and cooldown that
    /// UpdateInfo leaves out, and then rebuilds the rivals.
    /// </summary>
    public void InitInfo()
    {
        descInfo.setText(Lang.get("Arena_CurrentWeekTime", Utils.SecondFormat(ArenaMoreModel.Inst.GetTiems(),Lang.get("Arena_delatatime"))));
        waitTime = ArenaMoreModel.Inst.NextChanllengeTiem;
        m_CDTime.text = Utils.SecondFormatTohhmmss(waitTime, "m:s");
        // Ranks of 0 or below, or 10000000 and above, show the not-on-list text; a rank of 42
        // shows "42".
        m_Rank.text = ArenaMoreModel.Inst.ArenaMoreRank <= 0 || ArenaMoreModel.Inst.ArenaMoreRank >= 10000000 ? Lang.get("ArenaNotOnList_2") : ArenaMoreModel.Inst.ArenaMoreRank + ""; 
        // A null points value shows an empty label.
        m_AllPoints.text = ArenaMoreModel.Inst.ArenaMorePoints ?? "";
        m_FightData.text = Lang.get("ScriptLang_139") + ArenaMoreModel.Inst.ArenaMoreWinTimes + Lang.get("ScriptLang_140") + ArenaMoreModel.Inst.ArenaMoreFailTimes;
        m_ChallengeTimes.text =  ArenaMoreModel.Inst.LeftChallenge + "";
        m_Fighting.text = ArenaMoreModel.Inst.GetDefenseTeamFighting()+"";

        // The refresh button text gets "left/free", for example "2/5" when 2 refreshes are left
        // out of 5 free ones.
        var refreshLabel = m_RefreshBtn.transform.Find("Label").GetComponent<FUILabel>();
        refreshLabel.text = Lang.get("Arena_Refresh", ArenaMoreModel.Inst.LeftRefresh + "/" +ArenaMoreModel.Inst.freeFreshTimes);

        StartCoroutine(AddRoles());
    }

    /// <summary>
    /// After a successful rival refresh, only the refresh counter label and the rival slots need
    /// redrawing.
    /// </summary>
    private void OnRefreshTarget()
    {
        var refreshLabel = m_RefreshBtn.transform.Find("Label").GetComponent<FUILabel>();
        refreshLabel.text = Lang.get("Arena_Refresh", ArenaMoreModel.Inst.LeftRefresh + "/" + ArenaMoreModel.Inst.freeFreshTimes);
        StartCoroutine(AddRoles());
    }

    /// <summary>
    /// Redraws the stat labels without rebuilding the rivals, and checks each label with Unity's
    /// bool operator so it is safe to call after a reload or a purchase.
    /// </summary>
    public void UpdateInfo()
    {
        // Cleared here; UpdateTime writes the season text again on its next one-second call.
        if ((bool)descInfo)
            descInfo.text = "";
        waitTime = ArenaMoreModel.Inst.NextChanllengeTiem;
        if ((bool)m_Rank)
            m_Rank.text = ArenaMoreModel.Inst.ArenaMoreRank <= 0 || ArenaMoreModel.Inst.ArenaMoreRank >= 10000000 ? Lang.get("ArenaNotOnList_2") : ArenaMoreModel.Inst.ArenaMoreRank + "";
        if ((bool)m_AllPoints)
            m_AllPoints.text = ArenaMoreModel.Inst.ArenaMorePoints ?? "";
        if ((bool)m_FightData)
            m_FightData.text =m_FightData.text= Lang.get("ScriptLang_139") + ArenaMoreModel.Inst.ArenaMoreWinTimes + Lang.get("ScriptLang_140") + ArenaMoreModel.Inst.ArenaMoreFailTimes;
        if ((bool)m_ChallengeTimes)
            m_ChallengeTimes.text = ArenaMoreModel.Inst.LeftChallenge + "";
        if ((bool)m_Fighting)
            m_Fighting.text = ArenaMoreModel.Inst.GetDefenseTeamFighting() + "";

        if (m_RefreshBtn != null)
        {
            var refreshLabel = m_RefreshBtn.transform.Find("Label").GetComponent<FUILabel>();

            refreshLabel.text = Lang.get("Arena_Refresh", ArenaMoreModel.Inst.LeftRefresh + "/" + ArenaMoreModel.Inst.freeFreshTimes);
        }
    }

    /// <summary>
    /// Coroutine that disposes the old rival models, hides all three slots, then fills and shows
    /// one slot per rival. It waits a frame between rivals, and ShowRole loads the models
    /// asynchronously.
    /// </summary>
    IEnumerator AddRoles()
    {
        // A null rival list counts as zero, which takes the branch that clears isRefreshing
        // straight away.
        int count = ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos == null ? 0 : ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos.Count;
        isRefreshing = true;
        // Models from the last build are disposed before the slots are cleared, so none are left
        // in the shared list.
        for (int i =0;i< ArenaMoreModel.Inst.list.Count ;i++)
        {
            if (ArenaMoreModel.Inst.list[i] != null)
            ArenaMoreModel.Inst.list[i].Dispose();
        }
        ArenaMoreModel.Inst.list.Clear();

        // Every slot is hidden and its model children destroyed at once, so slots past the new
        // rival count stay empty.
        for (int i=0;i< roleList.Count;i++)
        {
            roleList[i].gameObject.SetActive(false);
            models[i].gameObject.SetActive(false);
            Utils.clearChildImmediate(models[i]);
        }

        // With no rivals ShowRole never runs, so isRefreshing has to be cleared here.
        if (count > 0)
        {
            for (int i = 0; i < ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos.Count; i++)
            {
                roleList[i].gameObject.SetActive(true);
                ArenaMoreOpponentInfo opponentInfo = ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos[i];
                
                Transform roleInfo = roleList[i];
                FUILabel Name = Utils.FindObj<FUILabel>(roleInfo, "Name");
                Name.text = opponentInfo.name;
                FUILabel Rank = Utils.FindObj<FUILabel>(roleInfo, "Rank");
                // A rank string that parses below 10000000 is shown as given; anything else shows
                // "10000+".
                Rank.text = StringKit.toInt(opponentInfo.rank) < 10000000 ? opponentInfo.rank : "10000+";
                FUILabel Fighting = Utils.FindObj<FUILabel>(roleInfo, "Fighting/Value");
                Fighting.text = opponentInfo.fighting;
                FUILabel Level = Utils.FindObj<FUILabel>(roleInfo, "Lv/Value");
                Level.text = opponentInfo.level;
                // Used when iconId matches neither config. An IconConfig match takes priority and
                // gives its roleId; otherwise a RoleConfig with that id gives its Sid.
                string RoleSid = "1001";
                if (GameConfig.contains<IconConfig>(opponentInfo.iconId))
                {
                    RoleSid = GameConfig.get<IconConfig>(opponentInfo.iconId).roleId;
                }
                else if (GameConfig.contains<RoleConfig>(opponentInfo.iconId))
                {
                    RoleSid = GameConfig.get<RoleConfig>(opponentInfo.iconId).Sid;
                }

                FUIButton roleClick = roleInfo.GetComponent<FUIButton>();
                // The rival is stored on the button, and the click handler reads it back from the
                // clicked object, so each slot opens its own rival.
                roleClick.Data = opponentInfo;
                roleClick.OnClickCallback = new CallBack<GameObject>((GameObject arg0) =>
                {
                    // Writes now plus the remaining countdown back to the model before the
                    // challenge view opens.
                    ArenaMoreModel.Inst.NextChanllengeTiem = STime.getNowUnixTime()+waitTime;
                    if(Facade.getModuleView<ArenaMoreController,ArenaMoreView>())
                        Facade.getModuleView<ArenaMoreController, ArenaMoreView>().ShowChallengeInfoView(arg0.GetComponent<FUIButton>().Data as ArenaMoreOpponentInfo);
                });
                // If no RoleConfig exists for the id, the slot shows its labels but no model.
                RoleConfig roleConfig = GameConfig.get<RoleConfig> (RoleSid);
                if (roleConfig != null)
                {
                    ShowRole(i, roleConfig);
                }
                // Waits one frame before the next rival, so the slots are filled over several
                // frames.
                yield return 1;
            }
        }
        else
            isRefreshing = false;
    }

    /// <summary>
    /// Shows model slot index and creates the role model there. When the load finishes, the model
    /// is added to the shared list and its local transform reset, and the list size is compared
    /// with the rival count to mark loading complete.
    /// </summary>
    void ShowRole(int index, RoleConfig role)
    {
        models[index].gameObject.SetActive(true);
        ShowRoleEx.Create(role, models[index], new CallBack<ShowRoleEx>((ShowRoleEx showRole) =>
        {
            // Added before any other step so that OnDestroy or the next AddRoles can dispose it.
            ArenaMoreModel.Inst.list.Add(showRole);
            showRole.transform.localEulerAngles = new Vector3(0, 0, 0);
            showRole.transform.localPosition = Vector3.zero;
            showRole.transform.localScale = Vector3.one;
            // If ArenaMoreView has closed while the model loaded, every loaded model is disposed
            // at once.
            if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>() == null)
            {
                for (int i = 0; i < ArenaMoreModel.Inst.list.Count; i++)
                {
                    if (ArenaMoreModel.Inst.list[i] != null)
                        ArenaMoreModel.Inst.list[i].Dispose();
                }
                ArenaMoreModel.Inst.list.Clear();
            }
            // Loading is marked done once every rival's model has loaded, in whatever order.
            if (ArenaMoreModel.Inst.list.Count >= ArenaMoreModel.Inst.CurrentArenaMoreOpponentInfos.Count)
            {
                if (Facade.getModuleView<ArenaMoreController, ArenaMoreView>())
                {

                    Facade.getModuleView<ArenaMoreController, ArenaMoreView>().isLoadCompleted = true;
                }
                isRefreshing = false;
            }
        }), new object[0]);
    }

    /// <summary>
    /// Spends a free refresh if one is left. Otherwise it offers to buy one for RMB, sends the
    /// player to recharge when they cannot afford it, or points them to privileges when no buys are
    /// left.
    /// </summary>
    private void OnRefresh(GameObject go)
    {
        // The current refresh count is saved before any checks, including the early returns.
        ArenaMoreModel.Inst.LastRefreshTimes = ArenaMoreModel.Inst.RefreshedTimes;

        // Strict comparison: at exactly GetCalculateTime the refresh is still allowed.
        if (STime.getNowUnixTime() > ArenaMoreModel.Inst.GetCalculateTime())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_currentOver"));
            return;
        }

        // isRefreshing is set while the rivals are rebuilt, so a tap then sends no second refresh.
        if (isRefreshing)
            return;
        // A free refresh goes straight to the server; on success the count goes up and the refresh
        // label and rivals are redrawn.
        if (ArenaMoreModel.Inst.LeftRefresh > 0)
        {
            GameNetBase.getNet<ArenaMoreNet>().RefreshTargets(new CallBack(() =>
            {
                ArenaMoreModel.Inst.RefreshedTimes++;
                OnRefreshTarget();
                ArenaMoreModel.Inst.isRefreshTarget = false;
            }));
        }
        else
        {
            // No free refreshes are left, so a purchase is offered while buys remain.
            if (ArenaMoreModel.Inst.RefreshCanBuyTimes > 0)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow,
                    new MessageBoxInfo
                    {
                        content = Lang.get("ArenacomfirmBuyChangeOppoent"),
                        btns = Lang.get("cancelOrSure"),
                        tip = Lang.get("tips_leftBuyCount", ArenaMoreModel.Inst.RefreshCanBuyTimes.ToString()),
                        conditionIconType = Def.GoodsResType.rmb,
                        conditionNum = "x" + ArenaMoreModel.Inst.GetRefreshCurrentCost(),
                        conditionLabel = " ",
                        callback = (type, args1) =>
                        {
                            // Button index 0 is cancel and any other index is confirm, following
                            // the "cancelOrSure" button set.
                            if (type == 0)
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                isRefreshing = false;//刷新过程结束，可以点击其他按钮执行操作
                            }
                            else
                            {
                                // RMB is checked on the client against the current cost before
                                // anything is sent to the server.
                                if (UserInfoModel.inst.RMB < ArenaMoreModel.Inst.GetRefreshCurrentCost())
                                {

                                    GlobalEvent.dispatch(eEventName.MessageBoxShow,
                                        new MessageBoxInfo
                                        {
                                            content = Lang.get("RMBNotEnough"),
                                            btns = Lang.get("cancelOrRecharge"),
                                            callback = (type1, args2) =>
                                            {
                                                if (type1 == 1)
                                                {
                                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 0);
                                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                                    isRefreshing = false;//刷新过程结束，可以点击其他按钮执行操作
                                                }
                                                else
                                                {
                                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                                    isRefreshing = false;//刷新过程结束，可以点击其他按钮执行操作
                                                }
                                            }
                                        });
                                }
                                else
                                {
                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                    // The steps run in order: buy, deduct the cost locally, count
                                    // the purchase, then request the refreshed rivals.
                                    GameNetBase.getNet<ArenaMoreNet>().BuyRefreshTimes(new CallBack(() =>
                                    {
                                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, ArenaMoreModel.Inst.GetRefreshCurrentCost());

                                        ArenaMoreModel.Inst.RefreshBoughtTimes++;
                                        GameNetBase.getNet<ArenaMoreNet>().RefreshTargets(new CallBack(() =>
                                        {
                                            ArenaMoreModel.Inst.RefreshedTimes++;
                                            OnRefreshTarget();
                                            ArenaMoreModel.Inst.isRefreshTarget = false;
                                        }));
                                    }));
                                }
                            }
                        }
                    });
            }
            else
            {
                // No buys are left, so the dialog offers the privilege page; index 1 opens
                // recharge with argument 1.
                GlobalEvent.dispatch(eEventName.MessageBoxShow,
                new MessageBoxInfo
                {
                    content = Lang.get("ArenaChangeOppoentHint"),
                    btns = Lang.get("checkPrivilegBtn"),
                    callback = (type, args1) =>
                    {
                        if (type == 1)
                        {
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                            GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            isRefreshing = false;//刷新过程结束，可以点击其他按钮执行操作
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            isRefreshing = false;//刷新过程结束，可以点击其他按钮执行操作
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Buys extra challenge attempts with RMB, following the same confirm, afford-check and
    /// recharge steps as the refresh purchase, and then redraws the labels.
    /// </summary>
    private void AddTimes(GameObject go)
    {
        // A strict comparison, so the purchase flow still opens at exactly GetCalculateTime.
        if (STime.getNowUnixTime() > ArenaMoreModel.Inst.GetCalculateTime())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_currentOver"));
            return;
        }
        // GetBuyTimes gives the purchases still available; at 0 the dialog points to privileges.
        if (ArenaMoreModel.Inst.GetBuyTimes() > 0)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow,
                    new MessageBoxInfo
                    {
                        content = Lang.get("ArenacomfirmByChallengeTimes"),
                        btns = Lang.get("cancelOrSure"),
                        tip = Lang.get("tips_leftBuyCount", ArenaMoreModel.Inst.GetBuyTimes().ToString()),
                        conditionIconType = Def.GoodsResType.rmb,
                        conditionNum = "x" + ArenaMoreModel.Inst.GetBuyTimesCost(),
                        conditionLabel = " ",
                        callback = (type, args1) =>
                        {
                            if (type == 0)
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                            else
                            {
                                if (UserInfoModel.inst.RMB < ArenaMoreModel.Inst.GetBuyTimesCost())
                                {

                                    GlobalEvent.dispatch(eEventName.MessageBoxShow,
                                        new MessageBoxInfo
                                        {
                                            content = Lang.get("RMBNotEnough"),
                                            btns = Lang.get("cancelOrRecharge"),
                                            callback = (type1, args2) =>
                                            {
                                                if (type1 == 1)
                                                {
                                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 0);
                                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                                    isRefreshing = false;
                                                }else
                                                {
                                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                                    isRefreshing = false;
                                                }
                                            }
                                        });
                                }
                                else
                                {
                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                    // The server purchase comes first; the RMB deduction and
                                    // ChallengeBuyTimes increment happen only in its success
                                    // callback.
                                    GameNetBase.getNet<ArenaMoreNet>().BuyFightTimes(new CallBack(() =>
                                    {
                                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, ArenaMoreModel.Inst.GetBuyTimesCost());

                                        ArenaMoreModel.Inst.ChallengeBuyTimes++;

                                        // Redraws the labels so the new LeftChallenge shows.
                                        UpdateInfo();
                                    }));
                                }
                            }
                        }
                    });
        }
        else
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow,
                    new MessageBoxInfo
                    {
                        content = Lang.get("Arena_buyTimeRunOut"),
                        btns = Lang.get("checkPrivilegBtn"),
                        callback = (type, args1) =>
                        {
                            if (type == 1)
                            {
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                isRefreshing = false;//刷新过程结束，可以点击其他按钮执行操作
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                isRefreshing = false;//刷新过程结束，可以点击其他按钮执行操作
                            }
                        }
                    });
        }
    }

    /// <summary>
    /// Undoes Awake and Start: it stops the countdown and timer, releases the render texture, and
    /// disposes every loaded rival model.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Both listeners added in Awake are removed.
        GlobalEvent.remove(eEventName.UserInfoVipLevelChange);
        GlobalEvent.remove(eEventName.UpdateWaitTime);
        RemoveCDTime();
        if (timer != null)
            timer.stop();
        // Releases the temporary texture that Start assigned to the camera.
        RenderTexture.ReleaseTemporary(model_Camera.targetTexture);
        for (int i = 0; i < ArenaMoreModel.Inst.list.Count; i++)
        {
            if (ArenaMoreModel.Inst.list[i] != null)
                ArenaMoreModel.Inst.list[i].Dispose();
        }
        ArenaMoreModel.Inst.list.Clear();
    }
}
