/*
 * Drives the cross-server battle centre screen: it builds city, boss, team and buff rows from the
 * shared ServerWarModel, keeps them current from global events and server replies, and opens
 * sub-widgets from its buttons. Awake hides the panel and creates async handles for big cities and
 * bosses, then finds the widgets and wires the buttons. Start shows the panel once loading
 * completes, subscribes to model events and calls InitView. InitView can run again on every
 * centre-info refresh, so each builder reuses existing children or clears them first. The static
 * scroll position outlives this view, so a reopened screen returns to where the player last
 * stopped scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

// 战斗中心
public class ServerWarView : BaseView
{
    private Transform mBossRoot;
    private Transform mCityRoot;
    private Transform mBossPre;
    private Transform mSmallPre;
    private Transform mBigCityPre;
    private FUITexture mBgTexture;
    private UIPanel mRoot;
    private TweenAlpha mTween;
    private ServerWarModel mModel;
    private UIScrollView ScrollView;
    private Transform mPMDParent;
    private PaoMaDengWidget mPMDWidget;
    private AsyncCombiner mCombiner;
    private GameObject mChatRed;
    private GameObject mWarShowRed;
    private GameObject mAwardRed;
    private Transform mBuffPre;
    private Transform mBuffTips;
    private UITable mBuffTable;
    private FUILabel mBuffTimeLab;
    private UIScrollView mBuffScrollView;
    private MissYarnRestTime mRestTime;
    private UISprite mKeySprite;
    private FUILabel mLineupLab;
    private UIGrid mTeamGrid;
    private GameObject mTeamPre;

    /// <summary>
    /// One handle per big-city widget; GetAsyncHandle hands these out in city order and returns
    /// null once all five are used.
    /// </summary>
    private List<AsyncCombiner.AsyncHandle> mCityHandles = new List<AsyncCombiner.AsyncHandle>();
    /// <summary>
    /// Indexed by the boss's position in GetBossList, so the boss list order must line up with the
    /// four handles made in InitAsync.
    /// </summary>
    private List<AsyncCombiner.AsyncHandle> mBossHandles = new List<AsyncCombiner.AsyncHandle>();
    /// <summary>
    /// Blocks repeat chat clicks while the three chat requests are still in flight.
    /// </summary>
    bool chatOnClick = false;

    /// <summary>
    /// Static, so the values survive closing and reopening the view; LockTheScreen prefers them
    /// over the per-faction start position once both are set.
    /// </summary>
    static public Vector3? saveLocalPosition = null;
    static public Vector3? saveClipOffset = null;

    protected override void Awake()
    {
        base.Awake();
        mModel = ServerWarModel.inst;
        // Runs before GetUiWidgets so the panel is hidden and the handles exist before any city or
        // boss widget is created.
        InitAsync();
        GetUiWidgets();
        mPMDParent = this.transform.Find("Content/PaoMaDengWidget");
        // The PaoMaDeng listeners are added only inside the load callback, so boss-kill, report
        // and clear messages that arrive before the widget loads are not shown.
        GetWidgets<PaoMaDengWidget>("Common/PaoMaDengWidget",
            new CallBack<PaoMaDengWidget>(widget =>
            {
                mPMDWidget = widget;
                AddEventListenerTarget(GlobalEvent.inst, eEventName.ServerWarBossKilled, OnReceivePMD);
                AddEventListenerTarget(GlobalEvent.inst, eEventName.ServerWarReportPMD, OnReceiveReportPMD);
                AddEventListenerTarget(GlobalEvent.inst, eEventName.ServerWarClearPMD, OnReceiveClearPMD);
            }), mPMDParent);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ServerWarBuffEffect, OnReceiveBuffEffect);
    }
	
    protected override void Start()
	{
	    base.Start();
        // Shows the panel either when the base class's loading finishes or right away; InitAsync
        // had hidden it.
        InitSyncUiEvent();
	    // Clears the model's current log before the view builds its contents.
	    mModel.CurrentLog = null;
	    AddEvent();
	    InitView();
        // Queues a single delayed refresh; the refresh does not schedule another, so later updates
        // come from the ServerWarGetCenterInfo event and relife timers.
        TenMinutesUpdateView();
	}

    protected override void OnDestroy()
	{
        base.OnDestroy();
        // Unsubscribes the GlobalEvent.add handlers from AddEvent; the handlers added through
        // AddEventListenerTarget are not listed here.
        RemoveEvents();
    }
    #region 界面UI相关
    private void GetUiWidgets()
    {
        var content = transform.Find("Content");
        mTeamGrid = find<UIGrid>(content,"Teams/grid");
        mBuffScrollView = find<UIScrollView>(content,"BuffRoot/ScrollView");
        // The buff table is looked up under the scroll view, so the scroll view has to be found
        // first.
        mBuffTable = find<UITable>(mBuffScrollView.transform, "Table");
        mBgTexture = find<FUITexture>(transform, "Root/BackGround");
        mTween = find<TweenAlpha>(content, "Btns/warShowBtn");
        mRoot = find<UIPanel>(transform, "Root");
        // The Root panel's UIScrollView reports drag stops, which LockTheScreen relies on to
        // restore the saved position.
        ScrollView = mRoot.gameObject.GetComponent<UIScrollView>();
        mBuffTips = content.Find("BuffRoot/buffTips");
        mTeamPre = content.Find("Prefabs/team").gameObject;
        mBuffPre = content.Find("Prefabs/buff");
        mChatRed = content.Find("Btns/chatBtn/red").gameObject;
        mWarShowRed = content.Find("Btns/warShowBtnRed").gameObject;
        mAwardRed = content.Find("Btns/awardBtn/red").gameObject;
        mBigCityPre = content.Find("Prefabs/bigCity");
        mSmallPre = content.Find("Prefabs/smallCity");
        mBossPre = content.Find("Prefabs/boss");
        // City and boss anchors sit under the background texture, so they scroll along with the
        // map.
        mCityRoot = mBgTexture.transform.Find("CityRoot");
        mBossRoot = mBgTexture.transform.Find("BossRoot");

        mBuffTimeLab = find<FUILabel>(mBuffTips,"time");
        mKeySprite = find<UISprite>(content, "My/key");
        mLineupLab = find<FUILabel>(content, "My/Label");
        var close = find<FUIButton>(content, "Btns/closeBtn");
        close.OnClickCallback = OnClickClose;
        var help = find<FUIButton>(content, "Btns/helpBtn");
        help.OnClickCallback = OnClickHelpShow;
        var rank = find<FUIButton>(content, "Btns/rankBtn");
        rank.OnClickCallback = OnClickRankShow;
        var chat = find<FUIButton>(content, "Btns/chatBtn");
        chat.OnClickCallback = OnClickChatShow;
        var award = find<FUIButton>(content, "Btns/awardBtn");
        award.OnClickCallback = OnClickAwardShow;
        var warShow = find<FUIButton>(content, "Btns/warShowBtn");
        warShow.OnClickCallback = OnClickWarShow;
        // Every time scrolling stops, the position is saved into the static fields.
        ScrollView.onStoppedMoving = onStoppedMoving;
    }

    private void AddEvent()
    {
        GlobalEvent.add(eEventName.ServerWarMyTeamHpChange, onChangeTeamMessage);
        GlobalEvent.add(eEventName.RecordAudioSucces , onRecordAudioSuccess);
        GlobalEvent.add(eEventName.ServerWarChangeUi, onMarkWarStateChange);
        GlobalEvent.add(eEventName.ServerWarNewChatRedPoint, onChatRedPointChange);
        GlobalEvent.add(eEventName.ServerWarZhanBaoRedPoint, onWarShowRedPointChange);
        GlobalEvent.add(eEventName.ServerWarHurtValueChange, onHurtValueChange);
        GlobalEvent.add(eEventName.ServerWarGetCenterInfo, onTenMinutesUpdateView);
    }

    private void RemoveEvents()
    {
        GlobalEvent.remove(eEventName.ServerWarChangeUi, onMarkWarStateChange);
        GlobalEvent.remove(eEventName.RecordAudioSucces, onRecordAudioSuccess);
        GlobalEvent.remove(eEventName.ServerWarMyTeamHpChange, onChangeTeamMessage);
        GlobalEvent.remove(eEventName.ServerWarNewChatRedPoint, onChatRedPointChange);
        GlobalEvent.remove(eEventName.ServerWarZhanBaoRedPoint, onWarShowRedPointChange);
        GlobalEvent.remove(eEventName.ServerWarHurtValueChange, onHurtValueChange);
        GlobalEvent.remove(eEventName.ServerWarGetCenterInfo, onTenMinutesUpdateView);
    }
    #endregion
    #region 界面刷新相关
    private void InitView()
    {
        // Order matters: the screen is positioned before city and boss widgets are built, and the
        // red dots are refreshed last from model state.
        ShowMyMessage();
        LockTheScreen();
        InitCityMessage();
        InitBossMessage();
        ChangeMyTeamState();
        InitBuffMessage();
        onChatRedPointChange();
        onWarShowRedPointChange();
        onHurtValueChange();
    }

    /// <summary>
    /// Picks a start offset for the player's faction and scales it to the screen shape; any other
    /// faction leaves it at zero.
    /// </summary>
    void LockTheScreen()
    {
        Vector3 lockPosition = Vector3.zero;
        switch (mModel.hordeType)
        {
            case ServerWarModel.CliqueType.heaven:
                lockPosition = new Vector3(-15.8275900f, -215.4939000f);
                break;
            case ServerWarModel.CliqueType.hell:
                lockPosition = new Vector3(-127.8016000f, 215.4962000f);
                break;
            case ServerWarModel.CliqueType.sacred:
                lockPosition = new Vector3(127.8018000f, -151.5686000f);
                break;
            case ServerWarModel.CliqueType.seaArea:
                lockPosition = new Vector3(-127.8016000f , -52.6875000f);
                break;
        }
        // Example: a 1.5 aspect gives factor 1.77778 − 1.5 = 0.27778, so heaven's y of −215.49
        // becomes −215.49 + 59.86 ≈ −155.6.
        float aspectRatio = (float)Screen.width / Screen.height;
        // 长度过长
        if (aspectRatio <= 1.77778f)
        {
            lockPosition.y -= lockPosition.y * (1.77778f - (float)Screen.width / Screen.height);
        }
        else
        {
            // NGUI 裁剪规则 以高度最短的设备为准 
            lockPosition.x *= (mRoot.width - 720 * aspectRatio) / mRoot.width;
        }

        // Position and clip offset are set to the same vector so the map moves and its clip window
        // stays aligned.
        mRoot.transform.localPosition = lockPosition;
        mRoot.clipOffset = lockPosition;

        // A saved position from an earlier drag overrides the computed faction position.
        if (saveLocalPosition != null && saveClipOffset != null)
        {
            mRoot.transform.localPosition = (Vector3)saveLocalPosition;
            mRoot.clipOffset = (Vector3)saveClipOffset;
        }
    }

    void onStoppedMoving()
    {
        saveLocalPosition = mRoot.transform.localPosition;
        saveClipOffset = mRoot.clipOffset;
    }

    public void OnReceivePMD(params object[] args)
    {
        // Expects args of a boss, the leader's faction key and the leader's name, in that order;
        // any other types make the casts throw.
        ServerWarBossData boss = (ServerWarBossData)args[0];
        string leaderType = (string)args[1];
        string leaderName = (string)args[2];
        string cliqueType = ServerWarModel.inst.GetCliqueTypeName(leaderType);
        string temp = Lang.get("HonourWar_pmd_template", boss.baseData.name, cliqueType, leaderName);
        mPMDWidget.AddToPMD(temp);
    }

    public void OnReceiveReportPMD(params object[] args)
    {
        string msg = (string)args[0];
        mPMDWidget.AddToPMD(msg);
    }

    public void OnReceiveClearPMD(params object[] args)
    {
        mPMDWidget.ClearPMD();
    }

    public void OnReceiveBuffEffect(params object[] args)
    {
        ServerWarBossData boss = (ServerWarBossData)args[0];
        string killerName = (string)args[1];
        PlayBossKilledEffect(boss, killerName);
    }

    /// <summary>
    /// Flies the buff item's effect from the dead boss's city anchor toward the origin, then marks
    /// the buff active in the model.
    /// </summary>
    public void PlayBossKilledEffect(ServerWarBossData boss, string killerName)
    {

        // The boss's cityId names its anchor under mBossRoot, and the boss item is that anchor's
        // first child.
        Vector3 target = mBossRoot.Find(boss.cityId).GetChild(0).position;
        // Buff items are named by sid in InitBuffMessage, so this finds one only when boss.buffId
        // matches a buff sid.
        Transform effect = mBuffTable.transform.Find(boss.buffId + "/Effect");
        effect.position = target;
        effect.gameObject.SetActive(true);
        iTween.MoveTo(effect.gameObject, iTween.Hash("x", 0, "y", 0, "time", 1f
        , "easeType", iTween.EaseType.easeOutQuart
        , "f_oncomplete", new CallBack(() =>
        {
            DelayRun(0.1f, new CallBack(() =>
            {
                effect.gameObject.SetActive(false);
                // The expiry is the current Unix time plus the buff's duration; other listeners
                // learn of it through the ServerWarBuffChange event.
                ServerWarModel.inst.ChangeBuff(boss.buffId, STime.getNowUnixTime() + boss.baseData.time, killerName);
                GlobalEvent.dispatch(eEventName.ServerWarBuffChange, boss.buffId);
            }));
        })));
    }
    #region 异步加载2016.8.30

    /// <summary>
    /// Makes nine handles (five for cities, four for bosses) on one combiner and registers Finish
    /// as its completion call, which ties the end of loading to the widgets that use these handles.
    /// </summary>
    private void InitAsync()
    {
        SetManuallyFinish();
        var tpanel = gameObject.GetComponent<UIPanel>();
        // Kept hidden until InitSyncUiEvent turns visibility back on.
        tpanel.AlphaVisible = false;
        mCombiner = new AsyncCombiner();
        for (int i = 0; i < 5; i++)
        {
            mCityHandles.Add(mCombiner.CreateAsyncHandle());
        }
        for (int i = 0; i < 4; i++)
        {
            mBossHandles.Add(mCombiner.CreateAsyncHandle());
        }
        mCombiner.AddCompletionCall(new CallBack(Finish));
    }

    void InitSyncUiEvent()
    {
        var panel = gameObject.GetComponent<UIPanel>();
        if (this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(new CallBack(() =>
            {
                panel.AlphaVisible = true;
            }));
        }
        else
        {
            panel.AlphaVisible = true;
        }
    }

    #endregion
    private void InitBuffMessage()
    {
        var list = mModel.GetBuffs();
        // All buff items are rebuilt on every InitView, so an open tip refers to an item that may
        // have been replaced.
        Utils.clearChild(mBuffTable.transform);
        for (int i = 0; i < list.Count; i++)
        {
            var buff = GetWidgets<ServerWarBuffItem>(mBuffPre, mBuffTable.transform);
            // The buff sid is used as the child name so PlayBossKilledEffect can find the item.
            buff.name = list[i].sid.ToString();
            buff.UpdateView(list[i],
                new CallBack<bool, ServerWarBuffData>(ShowBuffTips));
        }
        mBuffTable.Reposition();
        mBuffScrollView.ResetPosition();
    }

    /// <summary>
    /// Called on press and release; the tip shows only while pressed, and the countdown component
    /// is created the first time it is needed.
    /// </summary>
    void ShowBuffTips(bool press, ServerWarBuffData buff)
    {
        mBuffTips.gameObject.SetActive(press);
        if (press)
        {
            if (mRestTime == null)
                mRestTime = mBuffTips.gameObject.AddComponent<MissYarnRestTime>();
            mBuffTips.Find("title").GetComponent<FUILabel>().text = buff.baseData.name;
            mBuffTips.Find("tips").GetComponent<FUILabel>().text = buff.baseData.desc;
            if (buff.isActive)
            {
                // 击杀者的阵营
                var str = Lang.get("serverWar_killer_name", buff.killerName, mModel.GetCliqueTypeName(mModel.hordeType));
                mBuffTips.Find("killerName").GetComponent<FUILabel>().text = str;
                // 有失效时间
                var time = STime.getNowDateTime(0);
                // A buff past its end time shows a zero countdown rather than a negative one.
                if (time > buff.overTime)
                {
                    mBuffTimeLab.text = Lang.get("serverWar_tips_36", "00:00:00");
                }
                else
                {
                    var sub = (buff.overTime - time).TotalSeconds;
                    mRestTime.enabled = true;
                    // Ticks once per interval of 1 with the remaining seconds; when it runs out,
                    // the label switches to the inactive hint and the timer stops.
                    mRestTime.CheckRest(sub, (t) =>
                    {
                        mBuffTimeLab.text = Lang.get("serverWar_tips_36", StrFormoat(t));
                    }, () =>
                    {
                        mBuffTimeLab.text = Lang.get("statue_hint");
                        mRestTime.enabled = false;
                    }, 1);
                }
            }
            else
            {
                mRestTime.enabled = false;
                // Resets the shared timer so a countdown from an earlier pressed buff stops
                // updating the label.
                mRestTime.CheckRest(0, null, null, 1);
                // 没有激活
                mBuffTimeLab.text = Lang.get("statue_hint");
                mBuffTips.Find("killerName").GetComponent<FUILabel>().text = "";
            }
        }
        else
        {
            if (mRestTime) mRestTime.enabled = false;
        }
    }

    string StrFormoat(long time)
    {
        // Example: 3725 seconds gives 01:02:05; hours wrap at 24, so 90000 seconds shows 01:00:00.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (time / 3600) % 24, (time / 60) % 60, time % 60);
    }

    void ChangeMyTeamState()
    {
        // Returns quietly if the team grid was not found.
        if (mTeamGrid == null)
            return;
        var list = mModel.GetMyTeams();
        // Rows are rebuilt from the model each time, and each row is named by team id for
        // onChangeTeamMessage.
        Utils.clearChild(mTeamGrid.transform);
        for (int i = 0; i < list.Count; i++)
        {
            var go = NGUITools.AddChild(mTeamGrid.gameObject, mTeamPre.gameObject);
            LoadMyTeamMessage(list[i], go.transform);
        }
        mTeamGrid.Reposition();
    }

    /// <summary>
    /// Fills one team row; it is called from ChangeMyTeamState and also on existing rows when a
    /// team's HP changes.
    /// </summary>
    void LoadMyTeamMessage(ServerWarTeamData team, Transform tran)
    {
        tran.name = team.teamId.ToString();
        var icon = tran.Find("icon").GetComponent<FUITexture>();
        var btn = tran.GetComponent<FUIButton>();
        // A team with no heroes keeps whatever icon the prefab had.
        if (team.heroDatas.Count > 0)
            GameUtils.SetSkinIconTex(team.heroDatas[0], icon);
        // When every hero is dead the icon is drawn black and the button state is switched.
        if (team.AllHeroIsDead())
        {
            var sub = (team.reLifeTime - STime.getNowDateTime(0)).TotalSeconds;
            icon.color = Color.black;
            FunOpenManager.GetInstance().SetButtonState(btn, true);
        }
        else
        {
            icon.color = Color.white;
            FunOpenManager.GetInstance().SetButtonState(btn, false);
        }
        ShowMyTeamReLife(team, tran);
        this.find<FUILabel>(tran, "city").text = mModel.GetCityName(team.cityId);
        // Stored blood is divided by ten for display, so 755 shows as 75.5.
        tran.Find("blood").GetComponent<FUILabel>().text = Lang.get("GuildFight_blood", (team.blood / 10f).ToString());
        btn.OnClickCallback = OnClickMyTeamShow;
    }

    /// <summary>
    /// While all heroes are dead, counts down to revival and asks the server for fresh centre data
    /// at zero; a live team stops any running countdown.
    /// </summary>
    void ShowMyTeamReLife(ServerWarTeamData team, Transform tran)
    {
        var mission = tran.GetComponent<MissYarnRestTime>();
        if (team.AllHeroIsDead())
        {
            if (mission == null)
                mission = tran.gameObject.AddComponent<MissYarnRestTime>();
            var sub = (team.reLifeTime - STime.getNowDateTime(0)).TotalSeconds;
            if (sub > 0)
            {
                mission.CheckRest(sub, null, () =>
                {
                    // Unity's destroyed-object check keeps a countdown that ends after the view
                    // closed from sending a request.
                    if (this)
                    {
                        onTenMinutesUpdateView();
                    }
                }, 1);
            }
        }
        else
        {
            if (mission != null)
                mission.Stop();
        }
    }

    void ShowMyMessage()
    {
        // The key sprite is picked by the faction's integer value with the mark_ prefix.
        mKeySprite.spriteName = string.Format("mark_{0}",mModel.hordeTypeInt);
        mLineupLab.text = Lang.get("serverWar_tips_47", mModel.GetCliqueTypeName(mModel.hordeType));
    }

    private void InitBossMessage()
    {
        // Clears the model's boss-update flag before the boss widgets are rebuilt.
        mModel.isUpdateBoss = false;
        var list = mModel.GetBossList();
        for (int i = 0; i < list.Count; i++)
        {
            var data = list[i];
            Transform parent = mBossRoot.Find(data.cityId);
            ServerWarBossItem boss;
            // A boss item is created on the first build and reused afterwards, and UpdateView gets
            // the boss's index and matching handle.
            if (parent.childCount <= 0)
                boss = GetWidgets<ServerWarBossItem>(mBossPre, parent);
            else boss = parent.GetComponentInChildren<ServerWarBossItem>();
            boss.name = data.id.ToString();
            boss.UpdateView(data,i,mBossHandles[i]);
        }
    }

    /// <summary>
    /// Each child of mCityRoot is named after its city key; the widget is created on the first pass
    /// and reused on later refreshes.
    /// </summary>
    private void InitCityMessage()
    {
        Transform parent;
        var index = 0;
        for (int i = 0; i < mCityRoot.childCount; i++)
        {
            parent = mCityRoot.GetChild(i);
            var city = mModel.GetCity(parent.name);
            ServerWarCityWidget widget;
            if (parent.childCount <= 0)
            {
                widget = GetWidgets<ServerWarCityWidget>(
                    city.City.type == 0 ? mSmallPre : mBigCityPre, parent);
                widget.transform.localPosition = Vector3.zero;
            }
            else
            {
                widget = parent.GetComponentInChildren<ServerWarCityWidget>();
            }
            // index is shared across the loop by ref, so only big cities use up handles and they
            // take them in hierarchy order.
            widget.UpdateView(city, GetAsyncHandle(city, ref index));
        }
    }

    AsyncCombiner.AsyncHandle GetAsyncHandle(ServerWarCityData city, ref int index)
    {
        //只有大城才需要异步加载自己 
        if (mCityHandles.Count > 0
            && city.City.type > 0
            && index < mCityHandles.Count)
        {
            return mCityHandles[index++];
        }
        return null;
    }

    /// <summary>
    /// 显示城市消息
    /// </summary>
    public void ShowCityMessage(ServerWarCityData city)
    {
        // Sub-widget prefabs are looked up by key in the view's ViewInfo table and created under
        // this view.
        ServerWarCityMsgWidget widget = GetWidgets<ServerWarCityMsgWidget>(this.ViewInfo.DicGet("msg"), transform);
        widget.UpdateView(city);
    }
    public void ShowUserMessage(ServerWarUser user)
    {
        ServerWarUserWidget userMsg = GetWidgets<ServerWarUserWidget>(this.ViewInfo.DicGet("user"), transform);
        userMsg.UpdateView(user);
    }
    public void ShowSelectTeamWidget(ServerWarCityData data, Transform t)
    {
        ServerWarSeletTeamWidget widget = GetWidgets<ServerWarSeletTeamWidget>(this.ViewInfo.DicGet("selectTeam"), t);
        widget.UpdateView(data);
    }
    public void ShowBossMessageWidget(ServerWarBossData data)
    {
        ServerWarBossMsgWidget widget = GetWidgets<ServerWarBossMsgWidget>(this.ViewInfo.DicGet("bossMsg"), transform);
        widget.UpdateView(data);
    }
    #endregion
    #region 按钮事件相关
    private void OnClickClose(GameObject go)
    {
        // Tells the server the player left the centre and clears the chat-fetched flag, so the
        // next visit downloads chat again.
        GameNetBase.getNet<ServerWarNet>().CloseLoginCenter();
        mModel.isGetChat = false;
        var args = new SyncUiEvent();
        CloseAndDispatchFullView(args);
        // The event is finished after dispatch so waiting listeners can complete.
        args.TryFinish();
    }

    /// <summary>
    /// Closes because the war state changed, not because of a click: it clears ShowEvent and tells
    /// the match screen to show and the war views to close.
    /// </summary>
    private void MyClose()
    {
        GameNetBase.getNet<ServerWarNet>().CloseLoginCenter();
        mModel.isGetChat = false;
        ShowEvent = null;
        var args = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.ServerWarMatchShow, args);
        GlobalEvent.dispatch(eEventName.ServerWarClose, args);
        args.TryFinish();
    }

    private void OnClickWarShow(GameObject go)
    {
        // The report widget opens only after the server returns the battle log.
        GameNetBase.getNet<ServerWarNet>().GetBattleLogInfo(() =>
        {
            GetWidgets<ServerWarReportWidget>(this.ViewInfo.DicGet("log"), transform);
        });
    }
    private void OnClickHelpShow(GameObject go)
    {
        CommonRuleWidget widget = GetWidgets<CommonRuleWidget>(this.ViewInfo.DicGet("help"), transform);
        widget.SetData(Config.getConfig<SeverWarRuleConfig>());
    }

    private void OnClickRankShow(GameObject go)
    {
        GameNetBase.getNet<ServerWarNet>().GetHurtRank(() =>
        {
            GetWidgets<ServerWarRankWidget>(this.ViewInfo.DicGet("rank"), transform);
        });
    }

    private void OnClickChatShow(GameObject go)
    {
        if (chatOnClick) return;
        chatOnClick = true;
        var call = new CallBack(() =>
        {
            mModel.isGetChat = true;
            chatOnClick = false;
            GetWidgets<ServerWarChatWidget>(this.ViewInfo.DicGet("chat"), transform);
        });

        // The first open fetches system, battleground and school chat one after another and opens
        // the widget after the last reply; later opens use the model's cached chat.
        if (!mModel.isGetChat)
        {
            GameNetBase.getNet<ServerWarNet>().GetSystemChat(() =>
            {
                GameNetBase.getNet<ServerWarNet>().GetBattlegroundChat(() =>
                {
                    GameNetBase.getNet<ServerWarNet>().GetSchoolChat(call);
                });
            });
            // If a reply never comes, the click guard is released after 4 so the button works
            // again.
            DelayRun(4, () =>
            {
                chatOnClick = false;
            });
        }
        else
        {
            call.Invoke();
        }
    }

    private void OnClickAwardShow(GameObject go)
    {
        // Sets the flag for the award widget before it is created.
        mModel.ShowAwardGetBtn = true;
        GetWidgets<ServerWarAwardWidget>(this.ViewInfo.DicGet("award"), transform);
    }

    private void OnClickMyTeamShow(GameObject go)
    {
        // Loads the player's teams from the server, merges each into the model, updates HP and the
        // rows, then opens the team widget.
        GameNetBase.getNet<ServerWarNet>().GetMyTeamInfo(UserInfoModel.inst.Uid ,list =>
        {
            for (int i = 0; i < list.Count; i++)
            {
                mModel.ChangeMyTeamHero(list[i]);
            }
            mModel.ChangeAllTeamHp();
            onChangeTeamMessage();
            GetWidgets<ServerWarMyTeamWidget>(this.ViewInfo.DicGet("myTeam"), transform);
        });
    }
    #endregion
    #region GlobalEvent相关
    private void onRecordAudioSuccess(params object[] args)
    {
        // Expects the recorded audio text or key first and an int second; calls with fewer
        // arguments do nothing.
        if (args.Length >= 2)
        {
            string test = args[0].ToString();
            int num = (int)args[1];
            // 不知道世界还是帮派同理
            if (mModel.chatType != ServerWarModel.ChatType.Report)
            {
                // 发消息给服务端 然后接受返回信息告知ui 
                // view再进行发送
                mModel.SendAudioMsg(test, num ,() =>
                {
                    Log.l("===================>> 聊天录音成功 等待后台推消息给我显示");
                    GlobalEvent.dispatch(eEventName.VoiceMsgSendResponse);
                });
            }
        }
    }

    void onChangeTeamMessage(params object[] args)
    {
        // With a team id, only that row is refreshed; with no arguments, every row is refreshed by
        // matching its name to a team id.
        if (args.Length > 0)
        {
            var id = (string)args[0];
            var tran = mTeamGrid.transform.Find(id);
            var team = mModel.GetTeamWithId(id);
            if (team != null && tran != null)
            {
                LoadMyTeamMessage(team, tran);
            }
        }
        else
        {
            var count = mTeamGrid.transform.childCount;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var tran = mTeamGrid.transform.GetChild(i);
                    var team = mModel.GetTeamWithId(tran.name);
                    if (team != null)
                    {
                        LoadMyTeamMessage(team, tran);
                    }
                }
            }
        }
    }

    void onMarkWarStateChange(params object[] args)
    {
        // Skips the close if the view has already been destroyed.
        if (this)
        {
            MyClose();
        }
    }

    void onChatRedPointChange(params object[] args)
    {
        mChatRed.SetActive(mModel.HaveNewChatMessage());
    }

    void onWarShowRedPointChange(params object[] args)
    {
        var b = mModel.CheckBattleLogRedPoint();
        mWarShowRed.SetActive(b);
        // The alpha tween on the war report button runs only while its red dot is shown.
        mTween.enabled = b;
    }

    void onHurtValueChange(params object[] args)
    {
        mAwardRed.SetActive(mModel.CheckHurtAwardRedPoint());
    }

    void TenMinutesUpdateView()
    {
        // 10分钟 更新数据 服务器减少数据更新频率 显示中心数据
        DelayRun(600, () => onTenMinutesUpdateView());
    }

    void onTenMinutesUpdateView(params object[] args)
    {
        // UpdateView runs after the server reply, which may arrive after the view has closed.
        GameNetBase.getNet<ServerWarNet>().GetCenterInfo(UpdateView);
    }

    public void UpdateView()
    {
        Log.l("刷新服战主界面数据 test");
        // 可能退出了
        if (this)
        {
            InitView();
        }
    }

    #endregion

}
