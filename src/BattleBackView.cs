/*
 * Replays a recorded battle. OnShow takes either a bool flag or a BattleLogInfo, fills the shared
 * models for that mode's opponent and result, and passes the Erlang-encoded log to Play. Play
 * decodes the role list, the frame-stamped commands and the scene data, and groups the commands by
 * frame into RecordDic. OnStart then sends the scene data down one of three loading paths chosen
 * by level type. After the battle scene manager raises EnterScene, the scene is captured and
 * Update steps it at a fixed 1/30 s tick, running each frame's recorded commands before the step.
 */
using System;
using System.Collections.Generic;
using BattleSystem;
using static BattleSystem.BattleDef;

/// <summary>
/// 战斗回放界面
/// </summary>
public class BattleBackView : BaseView {

    private int mTimeScale = 1;

    private int mSuperSkillFrame = -1;

    private Dictionary<string, string> mUrlDic;

    /// <summary>
    /// Set only by dqn on EnterScene; while it is null Update does nothing, so playback cannot
    /// start before the scene is entered.
    /// </summary>
    private BattleScene mScene;

    /// <summary>
    /// Keyed by execute frame, with each list in record order. Every Play rebuilds it, and Update
    /// removes a frame's entry once its commands have run.
    /// </summary>
    public Dictionary<int, List<BattleRecordCmdData>> RecordDic;

    /// <summary>
    /// Created in Start with Finish as its completion call; OnShow makes handles from it that
    /// OnStart finishes as loading proceeds.
    /// </summary>
    private AsyncCombiner mCombiner;

    protected override void Awake() {
        base.Awake();
        CloseAllViewButMe = true;
        mUrlDic = new Dictionary<string, string>();
        // Pairs with the Finish registered on mCombiner in Start, so the view's finish is tied to
        // the loading handles.
        SetManuallyFinish();

        // The panel stays hidden from Awake until Start reveals it, either at once or after the
        // inherited AsyncCombiner completes.
        UIPanel _IsScreenPanel = gameObject.GetComponent<UIPanel>();
        if (_IsScreenPanel != null)
            _IsScreenPanel.AlphaVisible = false;
    }

    protected override void Start() {
        base.Start();

        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);
        // This AsyncCombiner is the inherited one, separate from mCombiner; without it the panel
        // is shown immediately.
        if (AsyncCombiner != null) {
            AsyncCombiner.AddCompletionCall(() => {
                UIPanel panel = this.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        } else {
            UIPanel isScreenPanel = gameObject.GetComponent<UIPanel>();
            isScreenPanel.AlphaVisible = true;
        }
    }

    protected override void OnShow() {
        base.OnShow();
        // Only a single argument is handled; any other count skips playback and only refreshes the
        // handles.
        if(ShowArgs.Length == 1)
        {
            if (ShowArgs[0] is bool)
            {
                bool tag = (bool)ShowArgs[0];
                // A true flag replays currentMsg if one is stored, otherwise the cached scene data
                // through the parameterless Play, which gets no handle.
                if (tag == true)
                {
                    if (BattleBackModel.inst.currentMsg != null)
                        Play(BattleBackModel.inst.currentMsg, mCombiner.CreateAsyncHandle());
                    else
                        Play();
                }
            }
            else if (ShowArgs[0] is BattleLogInfo)
            {
                BattleLogInfo info = (BattleLogInfo)ShowArgs[0];
                // Stored so a later show with a true flag can replay the same log.
                BattleBackModel.inst.currentMsg = info.logMsg;
                AsyncCombiner.AsyncHandle asyncHandle = mCombiner.CreateAsyncHandle();

                // Branches that need extra data cast otherDatas[0] to that mode's report type, so
                // a mismatched entry throws InvalidCastException before Play runs.
                if (info.type == Def.eSceneType.PVP)
                {
                    ArenaBattleReportInfo report = (ArenaBattleReportInfo)info.otherDatas[0];
                    ArenaModel.Inst.currentFightRole = new ArenaOpponentInfo(report);
                    Play(info.logMsg, asyncHandle);
                }
                else if (info.type == Def.eSceneType.ServerWar)
                {
                    Play(info.logMsg, asyncHandle);
                }
                else if (info.type == Def.eSceneType.SHARASOJYU)
                {
                    SharasojyuModel.BattleReportPlayerInfo reoprt = (SharasojyuModel.BattleReportPlayerInfo)info.otherDatas[0];
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroSIDList = reoprt.m_heroSIDList;
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroLvList = reoprt.m_heroLvList;
                    SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStarsList = reoprt.m_heroStarsList;

                    Play(info.logMsg, asyncHandle);
                }
                else if (info.type == Def.eSceneType.Galaxy)
                {
                    TeamFightLogData data = (TeamFightLogData)info.otherDatas[0];
                    TeamFightLoadingInfo battleInfo = new TeamFightLoadingInfo();
                    battleInfo.FightType = Def.eLoadTeamFightType.GalaxyBattle;
                    TeamFightUser u1 = new TeamFightUser();
                    u1.Model = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
                    u1.Icon = UserInfoModel.inst.Style;
                    u1.Lv = UserInfoModel.inst.Lv;
                    u1.Teams = data.MyTeams;
                    u1.Name = UserInfoModel.inst.Nickname;
                    TeamFightUser u2 = new TeamFightUser();
                    u2.Model = GameUtils.GetUserIconId(data.Icon);
                    u2.Icon = data.Icon;
                    u2.Lv = data.Level;
                    u2.Teams = data.EnemyTeams;
                    u2.Name = data.Name;
                    // When FightOrGuard equals "1", the local user is Owner and the log's player
                    // is Enemy; any other value swaps them, so CurrentOpponentRole can end up
                    // being the local user.
                    if (data.FightOrGuard.Equals("1"))
                    {
                        battleInfo.Owner = u1;
                        battleInfo.Enemy = u2;
                    }
                    else
                    {
                        battleInfo.Owner = u2;
                        battleInfo.Enemy = u1;
                    }

                    TeamFightLoadingModel.inst.OldRank = data.OldRank;
                    TeamFightLoadingModel.inst.NowRank = data.NowRank;
                    TeamFightLoadingModel.inst.CurrentBattleInfo = battleInfo;
                    GalaxyBattleModel.inst.CurrentOpponentRole = battleInfo.Enemy;
                    // A true Result is stored as 1 and false as 0.
                    GameOverModel.inst.m_overData = new GameOverData() { Result = data.Result ? 1 : 0 };

                    Play(info.logMsg, asyncHandle);
                }
                else if (info.type == Def.eSceneType.HonourWar_Sifting)
                {
                    // Same setup as the Galaxy branch apart from the fight type and the missing
                    // GalaxyBattleModel opponent.
                    TeamFightLogData data = (TeamFightLogData)info.otherDatas[0];

                    TeamFightLoadingInfo battleInfo = new TeamFightLoadingInfo();
                    battleInfo.FightType = Def.eLoadTeamFightType.HounourWar;
                    TeamFightUser u1 = new TeamFightUser();
                    u1.Model = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
                    u1.Icon = UserInfoModel.inst.Style;
                    u1.Lv = UserInfoModel.inst.Lv;
                    u1.Teams = data.MyTeams;
                    u1.Name = UserInfoModel.inst.Nickname;
                    TeamFightUser u2 = new TeamFightUser();
                    u2.Model = GameUtils.GetUserIconId(data.Icon);
                    u2.Icon = data.Icon;
                    u2.Lv = data.Level;
                    u2.Teams = data.EnemyTeams;
                    u2.Name = data.Name;
                    if (data.FightOrGuard.Equals("1"))
                    {
                        battleInfo.Owner = u1;
                        battleInfo.Enemy = u2;
                    }
                    else
                    {
                        battleInfo.Owner = u2;
                        battleInfo.Enemy = u1;
                    }

                    TeamFightLoadingModel.inst.OldRank = data.OldRank;
                    TeamFightLoadingModel.inst.NowRank = data.NowRank;
                    TeamFightLoadingModel.inst.CurrentBattleInfo = battleInfo;
                    GameOverModel.inst.m_overData = new GameOverData() { Result = data.Result ? 1 : 0 };

                    Play(info.logMsg, asyncHandle);
                }
                else if (info.type == Def.eSceneType.TeamServerWarGroup || info.type == Def.eSceneType.TeamServerWarFinal)
                {
                    Play(info.logMsg, asyncHandle);
                }
                else if (info.type == Def.eSceneType.HonourWar_Finals)
                {
                    Play(info.logMsg, asyncHandle);
                }
                else if (info.type == Def.eSceneType.SpaceTimeBattle2)
                {
                    Play(info.logMsg, asyncHandle);
                }
                else
                    Play(info.logMsg, asyncHandle);
            }
        }
        mCombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// The fight_cmd buffer holds a short count followed, for each record, by an int frame, an int
    /// head, an int body, a role uid string and an args string. With isNeedChange the two sides of
    /// the format array are swapped before the scene starts.
    /// </summary>
    public void Play(ErlKVMessage kvMsg, AsyncCombiner.AsyncHandle handle, bool isNeedChange = false) {
        ErlArray roleUid = kvMsg.getValue("role_uid") as ErlArray;
        string[] strRoleUid = new string[roleUid.Value.Length];
        for (int i = 0; i < strRoleUid.Length; i++) {
            strRoleUid[i] = roleUid.Value[i].getValueString();
        }
        // IsAttacker is true when the first uid is the local user's. An empty list only shows a
        // tip and decoding goes on.
        if (strRoleUid.Length > 0)
            BattleBackModel.inst.IsAttacker = strRoleUid[0] == UserInfoModel.inst.Uid;
        else
            GlobalEvent.dispatch(eEventName.SmallTipsShow, "Log Error!"); ;

        ErlByteArray cmd = kvMsg.getValue("fight_cmd") as ErlByteArray;

        ByteBuffer bf = cmd.Value;
        BattleRecordCmdData[] records = new BattleRecordCmdData[bf.readShort()];
        for (int i = 0; i < records.Length; i++) {
            records[i] = new BattleRecordCmdData();
            records[i].ExecuteFrame = bf.readInt();
            BattleCmdDataItem item = new BattleCmdDataItem();
            item.CmdHead = (eBattleCmdHead)bf.readInt();
            item.CmdBody = (eBattleCmdBody)bf.readInt();
            item.RoleUid = bf.readString();
            item.Args = bf.readString();
            records[i].CmdDataItem = item;
        }

        // Records at frames 0, 0 and 5 become {0: [r0, r1], 5: [r2]}.
        RecordDic = new Dictionary<int, List<BattleRecordCmdData>>();
        for (int i = 0; i < records.Length; i++) {
            if (!RecordDic.ContainsKey(records[i].ExecuteFrame))
                RecordDic.Add(records[i].ExecuteFrame, new List<BattleRecordCmdData>());
            RecordDic[records[i].ExecuteFrame].Add(records[i]);
        }

        // Element 0 of the format array is the scene id.
        ErlArray arr = (ErlArray)kvMsg.getValue("format");
        string sceneId = arr.Value[0].getValueString();
        string cmdArgs = "";
        for (int i = 0; i < records.Length; i++) {
            // Each record is logged as frame`uid`head`body`args~; frame 12, uid "a", head 1, body
            // 2, args "x" gives "12`a`1`2`x~".
            cmdArgs += records[i].ExecuteFrame + "`" + records[i].CmdDataItem.RoleUid + "`" + (int)records[i].CmdDataItem.CmdHead + "`" + (int)records[i].CmdDataItem.CmdBody + "`" + records[i].CmdDataItem.Args + "~";
        }
        Log.l(BattleUtils.BattleDataErlToStr(arr) + "\n" + cmdArgs);

        if (isNeedChange) {
            // The swap runs after the log line, so the log shows the data before the swap.
            ExchangeDada(arr);
        }

        OnStart(sceneId, arr, handle);
    }

    /// <summary>
    /// Returns silently when no scene data is cached. A null CmdRecordsList leaves RecordDic empty,
    /// so the scene runs with no recorded commands.
    /// </summary>
    public void Play() {
        if (BattleBackModel.inst.BattleSceneInitData == null)
            return;

        RecordDic = new Dictionary<int, List<BattleRecordCmdData>>();
        if (BattleBackModel.inst.CmdRecordsList != null) {
            for (int i = 0; i < BattleBackModel.inst.CmdRecordsList.Count; i++) {
                BattleRecordCmdData data = BattleBackModel.inst.CmdRecordsList[i];
                if (!RecordDic.ContainsKey(data.ExecuteFrame))
                    RecordDic.Add(data.ExecuteFrame, new List<BattleRecordCmdData>());
                RecordDic[data.ExecuteFrame].Add(data);
            }
        }

        OnStart(BattleBackModel.inst.BattleSceneInitData.Value[0].getValueString(), BattleBackModel.inst.BattleSceneInitData);
    }

    private void OnStart(string sceneId, ErlArray dataPack, AsyncCombiner.AsyncHandle handle = null) {
        // Wrapping makes dataPack.Value[0] the original array; the default loading path receives
        // the wrapper itself.
        dataPack = new ErlArray(new ErlType[] { dataPack });
        BattleBackModel.inst.IsLogBattle = true;

        LevelConfig level = GameConfig.get<LevelConfig>(sceneId);
        // GuardAthena initialises the scene directly, the team-fight modes go through the
        // team-fight loading screen, and every other level goes through SceneLoading. The handle
        // is finished only on the team-fight and default paths.
        if (level.type == Def.eSceneType.GuardAthena) {
            SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.CacheProg, true);
            GlobalEvent.dispatch(eEventName.GameOverClose);
            BattleSceneManager.inst.InitBattleScene(dataPack.Value[0] as ErlArray, true, false);
        } else if (level.type == Def.eSceneType.Galaxy || level.type == Def.eSceneType.HonourWar_Sifting ||
                   level.type == Def.eSceneType.TeamServerWarGroup || level.type == Def.eSceneType.TeamServerWarFinal || level.type == Def.eSceneType.SpaceTimeBattle2) {
            // With no CurrentBattleInfo set, this branch dispatches nothing and leaves the handle
            // unfinished.
            if (TeamFightLoadingModel.inst.CurrentBattleInfo != null) {
                BattleSceneManager.inst.CacheMng.CacheCompanyIndex = 0;
                TeamFightLoadingModel.inst.CurrentBattleInfo.LevelDB = level;
                TeamFightLoadingModel.inst.CurrentBattleInfo.BattleData = dataPack.Value[0] as ErlArray;
                TeamFightLoadingModel.inst.CurrentBattleInfo.IsLoadNewScene = true;
                TeamFightLoadingModel.inst.CurrentBattleInfo.Reset();
                SyncUiEvent sync = new SyncUiEvent(TeamFightLoadingModel.inst.CurrentBattleInfo);
                // The handle finishes when the sync event's combiner completes; TryFinish comes
                // after the dispatch, once listeners have received the event.
                if (handle != null)
                    sync.Combiner.AddCompletionCall(handle.Finish);
                GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, sync);
                sync.TryFinish();
            }
        } else {
            SceneLoadingController.dispatch(eEventName.SceneLoading, level, dataPack);
            if (handle != null)
                handle.Finish();
        }

        // Registered on every path, so any scene entry hands the scene to dqn.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, dqn, true);
    }

    /// <summary>
    /// Capturing the scene starts stepping in Update; the main UI and game-over views are closed
    /// for the replay.
    /// </summary>
    private void dqn(object[] obj) {
        mScene = BattleSceneManager.inst.Scene;
        GlobalEvent.dispatch(eEventName.MainUIClose);
        GlobalEvent.dispatch(eEventName.GameOverClose);
    }

    /// <summary>
    /// Elapsed time counted in 1/30 s ticks, with the fractional remainder carried between Updates.
    /// </summary>
    private float deltaTime = 0;
    protected override void Update() {
        if (mScene != null && BattleSceneManager.inst.PauseCount == 0) {
            // At 60 fps each Update adds about 0.5, so one step runs every second Update; at 15
            // fps it adds 2 and two steps run.
            deltaTime += (float)(UnityEngine.Time.deltaTime / 0.03333333333333333);
            // The next Update resumes a scene that paused in the last one: its Update clears the wait and steps nothing.
            if (mScene.IsPauseWaitNextUpdate) mScene.Update(0.03333333333333333);
            // If the scene pauses partway through catching up, the loop stops and the remaining
            // ticks stay in deltaTime.
            while (deltaTime >= 1 && !mScene.IsPauseWaitNextUpdate) {
                deltaTime--;

                // A frame's commands run before the step that advances it; removing the entry
                // keeps them from running again if Frame does not advance.
                if (RecordDic.ContainsKey(mScene.Frame)) {
                    for (int i = 0; i < RecordDic[mScene.Frame].Count; i++) {
                        BattleRecordCmdData data = RecordDic[mScene.Frame][i];        //执行指令
                        mScene.ExecuteCmd(data.CmdDataItem);
                    }
                    RecordDic.Remove(mScene.Frame);
                }

                // Camera and depth are updated before the scene step on every tick.
                BattleSceneManager.inst.UpdateCamera();   //镜头跟随
                BattleSceneManager.inst.updateDepth();    //排层       
                mScene.Update(0.03333333333333333);                   //更新战场
            }
        }
    }

    //交换数据
    private void ExchangeDada(ErlArray arr) {
        // Swaps elements 1↔4, 2↔5 and 3↔6 in place, so the array needs at least seven elements.
        for (int i = 1; i < 4; i++) {
            ErlType type = arr.Value[i];
            ErlType type1 = arr.Value[i + 3];
            arr.Value[i] = type1;
            arr.Value[i + 3] = type;
        }
    }
}
