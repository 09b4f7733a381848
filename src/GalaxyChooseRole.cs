/*
 * Runs a team-editing screen where the player picks heroes from a filterable, scrolling list into
 * up to three teams, for the Guard, Battle or GuildFight choose types. Load must be called with a
 * combiner, a type and a team. It snapshots the saved teams, binds the Save button for that team,
 * locks heroes used by other teams, and re-adds the current team's saved heroes. Picked heroes
 * live in ChooseRoleCache and ChooseGoCache and appear as 3D models in five slots: Q_1, Q_2, Z_1,
 * H_1 and H_2. A camera draws these slots into a render texture, and the models are kept sorted by
 * position type and hate. Switching tabs through LoadTeam first saves the current team into the
 * model locally, then rebuilds everything for the new team. Server saves go through SaveTeam, to
 * GalaxyBattleNet for Guard and to GuildFightNet for GuildFight. Guard heroes add their fighting
 * multiplied by team size to the displayed team fighting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
/// <summary>
/// 银河争霸编队类
/// </summary>
public class GalaxyChooseRole : BaseViewWidgets
{
    /// <summary>
    /// One entry per team index, filled by SetGuardHero; a null entry means that team has no guard
    /// hero. InitGuard and ShowFight read it by team index, and RfreshRole locks any hero listed
    /// here.
    /// </summary>
    private List<string> GuardHeros = new List<string>();

    /// <summary>
    /// Filled by GroupingDatas. allGroupList holds every owned hero, and the other three hold only
    /// Near, Middle or Far heroes; GetListByPos hands one of them to the scroll view according to
    /// pos.
    /// </summary>
    private List<RoleData> allGroupList;
    private List<RoleData> qGroupList;
    private List<RoleData> zGroupList;
    private List<RoleData> hGroupList;
    /// <summary>
    /// 编队位置列表
    /// </summary>
    private List<Transform> chooseRolePosList;
    /// <summary>
    /// Both caches are keyed by the hero's baseData.Sid and must stay in step: AddChooseRole adds
    /// to both and RemoveRole removes from both. ChooseGoCache maps each key to the spawned model
    /// GameObject that sits under a slot transform.
    /// </summary>
    private Dictionary<string, RoleData> ChooseRoleCache = new Dictionary<string, RoleData>();
    private Dictionary<string, GameObject> ChooseGoCache = new Dictionary<string, GameObject>();
    /// <summary>
    /// 已经队伍中的英雄列表
    /// </summary>
    private List<string> LockRoles = new List<string>();
    /// <summary>
    /// 当前队伍的英雄战力汇总展示
    /// </summary>
    public int[] GuardFight = new int[3];
    /// <summary>
    /// Set true only when the GuildFight start-fight button is clicked. SaveTeam's GuildFight
    /// branch calls SaveTeamFight only while it is true, and SaveTeamFight clears it; it stays true
    /// after a click whose checks fail.
    /// </summary>
    private bool IsSavTeamFight = false;
    /// <summary>
    /// 参加战斗的最大人数
    /// </summary>
    private int TeamCanBattleNum = 1;
    /// <summary>
    /// The five model slots. AddPos fills them front to back in the order Q_1, Q_2, Z_1, H_1, H_2.
    /// The insert and remove logic assumes occupied slots form an unbroken run starting at Q_1.
    /// </summary>
    private Transform H_1, H_2, Z_1, Q_1, Q_2;
    /// <summary>
    /// Makes the completion callback in GotoGuildFightMain close the views only once, even if that
    /// callback fires again.
    /// </summary>
    private bool mIsGuildOpen = false;

    /// <summary>
    /// Sets the length of the array GetGuardHero returns and is passed to the guard chooser as its
    /// limit; SetMaxGuardHero can change it.
    /// </summary>
    private int MaxGuardHero = 3; //守护英雄最大 为3，防止扩展

    private Transform tabs;
    private UIScrollView allScorllView;
    private FUIScrollView fuiScrollView;
    private Transform models;
    private Camera cCamera;
    private FUITexture cTexture;
    private Transform UI_RolesTransf;
    private FUITexture bgTexture;
    private Transform rolePrefab;
    private FUILabel TitleLabel;
    private FUILabel LikingTeam;
    private FUILabel TeamLiking;
    private FUILabel FightTeam;
    private FUILabel TeamFight;
    private FUIButton BackBtn;
    private FUIButton ChangeBtn;
    private FUIButton SaveBtn;
    private FUILabel SaveLabel;
    private FUIButton TeamOne;
    private FUILabel TeamOneNum;
    private FUIButton TeamTwo;
    private FUILabel TeamTwoNum;
    private UIToggle TeamTwoToggle;
    private FUIButton TeamThree;
    private FUILabel TeamThreeNum;
    private UIToggle TeamThreeToggle;
    public GameObject mGuardRoot;
    public GameObject mGuardBtn;
    public FUITexture mGuardIcon;
    public FUILabel mGuardTeam;
    /// <summary>
    /// Running sum of hero Fighting for the current team, without the guard bonus.
    /// LoadTeamFightLiking resets it from the saved team, and RefreshTeamFightLiking adds to it or
    /// subtracts from it as heroes are picked or removed.
    /// </summary>
    public int mTeamFighting;
    /// <summary>
    /// False while InitSaveBattleRoles re-adds saved heroes and true once the player clicks a hero,
    /// so voice lines play only for manual picks.
    /// </summary>
    private bool IsPlaySounds;
    private Def.eChooseTeam CurrentTeam;
    private Def.eChooseType CurrentType;
    /// <summary>
    /// Array clone of the model's team lists, taken at Load, in ReloadNewTeam and after a
    /// successful server save. SaveTeam compares it with the current teams to decide whether
    /// anything changed; Array.Clone copies only the array, so the inner lists are the same
    /// objects.
    /// </summary>
    private List<string>[] OldCloneRoles;
    /// <summary>
    /// Supplied by Load. InitItemComplete creates and finishes a handle on it each time the scroll
    /// view finishes building, which tells the caller loading is done.
    /// </summary>
    private AsyncCombiner mCombiner;
    private CallBack mFightCall;
    private CallBack mCloseCall;
    private PosType pos = PosType.ALL;
    /// <summary>
    /// False while the scroll view rebuilds. Hero clicks and RemoveRole are ignored until
    /// InitItemComplete sets it back to true.
    /// </summary>
    private bool LoadComplete = false;
    /// <summary>
    /// Cleared for 0.15 seconds by WaitCanChoose after each manual pick, so rapid clicks cannot add
    /// heroes faster than that.
    /// </summary>
    private bool isCanChoose = true;
    /// <summary>
    /// Sids of the heroes already saved in the team being loaded. Re-adding them adds no fighting,
    /// plays no placement effect and does not lock the row again, because LoadTeamFightLiking has
    /// already counted them. It is cleared when the scroll view finishes and on each LoadTeam.
    /// </summary>
    private List<string> mCurrentCacheRoles = new List<string>();


    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Slot transforms under models; the transforms under Content/roles/Roles have the same
        // names and carry the slot buttons, the zw position icon and the effect.
        H_1 = transform.Find("Content/roles/models/H1");
        H_2 = transform.Find("Content/roles/models/H2");
        Z_1 = transform.Find("Content/roles/models/Z1");
        Q_1 = transform.Find("Content/roles/models/Q1");
        Q_2 = transform.Find("Content/roles/models/Q2");

        chooseRolePosList = new List<Transform>();
        chooseRolePosList.Add(H_1);
        chooseRolePosList.Add(H_2);
        chooseRolePosList.Add(Z_1);
        chooseRolePosList.Add(Q_1);
        chooseRolePosList.Add(Q_2);

        allGroupList = new List<RoleData>();
        qGroupList = new List<RoleData>();
        zGroupList = new List<RoleData>();
        hGroupList = new List<RoleData>();

        //取得所有控件
        UI_RolesTransf = transform.Find("Content/roles/Roles");
        models = transform.Find("Content/roles/models");
        tabs = transform.Find("Content/role_tabs");
        bgTexture = find<FUITexture>(transform, "Mask");
        cCamera = find<Camera>(transform, "Content/roles/Camera");
        cTexture = find<FUITexture>(transform, "Content/roles/Texture");

        // The same list object carries both components. fuiScrollView drives row creation and
        // reuse through the events registered in OnShow.
        allScorllView = find<UIScrollView>(transform, "Content/role_content/Container/list");
        fuiScrollView = find<FUIScrollView>(transform, "Content/role_content/Container/list");

        rolePrefab = transform.Find("Content/template/Role");

        TitleLabel = find<FUILabel>(transform, "Content/tittle/Label");
        FightTeam = find<FUILabel>(transform, "Content/Fighting/Team");
        TeamFight = find<FUILabel>(transform, "Content/Fighting/name/val");
        LikingTeam = find<FUILabel>(transform, "Content/Liking/Team");
        TeamLiking = find<FUILabel>(transform, "Content/Liking/Num");

        BackBtn = find<FUIButton>(transform, "Content/back");
        ChangeBtn = find<FUIButton>(transform, "Content/Change");
        SaveBtn = find<FUIButton>(transform, "Content/Save");
        SaveLabel = find<FUILabel>(transform, "Content/Save/Label");

        // 队伍换一换
        TeamOne = find<FUIButton>(transform, "Content/TeamTab/TeamOne");
        TeamTwo = find<FUIButton>(transform, "Content/TeamTab/TeamTwo");
        TeamTwoToggle = find<UIToggle>(transform, "Content/TeamTab/TeamTwo");
        TeamThree = find<FUIButton>(transform, "Content/TeamTab/TeamThree");
        TeamThreeToggle = find<UIToggle>(transform, "Content/TeamTab/TeamThree");
        TeamOneNum = find<FUILabel>(transform, "Content/TeamTab/TeamOne/Count");
        TeamTwoNum = find<FUILabel>(transform, "Content/TeamTab/TeamTwo/Count");
        TeamThreeNum = find<FUILabel>(transform, "Content/TeamTab/TeamThree/Count");



        // The guard panel; mGuardRoot is switched on only by SetGuardHero.
        mGuardRoot = transform.Find("Content/guard").gameObject;
        mGuardBtn = transform.Find("Content/guard/bg").gameObject;
        mGuardIcon = transform.Find("Content/guard/Enabled/icon").GetComponent<FUITexture>();
        mGuardTeam = transform.Find("Content/guard/teamName").GetComponent<FUILabel>();


        //制作UI镜面反射效果
        RenderTexture renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        renderTexture.filterMode = FilterMode.Point;
        cCamera.targetTexture = renderTexture;
        cTexture.mainTexture = renderTexture;
    }

    protected override void Start()
    {
        base.Start();
        // In Battle the back button closes without saving. In the other types it first writes the
        // current team to the model locally, with empty allowed, then decides whether to confirm,
        // save to the server, or just leave.
        BackBtn.OnClickCallback = (g) =>
        {
            if (CurrentType == Def.eChooseType.Battle)
            {
                Exit(false, false);
            }
            else
            {
                //保存当前队伍并退回主界面
                SaveTeam(false);
                // CheckAllTeamChoose with Null decides whether the teams are filled enough to
                // leave. If not, a confirm box appears; on a callback value of 1, Guard closes
                // back to the choose flow with a local save, and GuildFight closes without a
                // server save.
                if (!GalaxyBattleModel.inst.CheckAllTeamChoose(CurrentType, Def.eChooseTeam.Null))
                {
                    MessageBoxInfo messageBoxInfo = new MessageBoxInfo();
                    messageBoxInfo.zPos = -500;
                    messageBoxInfo.maxDepth = true;
                    messageBoxInfo.tag = "MessageBox";
                    messageBoxInfo.content = Lang.get("galaxtExitTips1");
                    messageBoxInfo.btns = Lang.get("tips_canel_ok_btn");
                    messageBoxInfo.callback = (int types, object[] args1) =>
                    {
                        //确认才打开队伍选择界面
                        if (types == 1)
                        {
                            if (CurrentType == Def.eChooseType.Guard)
                                Exit(true, true);
                            else if (CurrentType == Def.eChooseType.GuildFight)
                                GuildFightExit(false);
                        }
                    };
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, messageBoxInfo);
                }
                else
                {
                    // Guard, and GuildFight opened without a close callback, ask again when
                    // CheckAllTeamChooseComplete fails. Confirming saves to the server and closes,
                    // and the return stops the plain exit below from running as well.
                    if (CurrentType == Def.eChooseType.Guard ||
                       (CurrentType == Def.eChooseType.GuildFight && mCloseCall == null))
                    {
                        if (!GalaxyBattleModel.inst.CheckAllTeamChooseComplete(CurrentType))
                        {
                            MessageBoxInfo messageBoxInfo = new MessageBoxInfo();
                            messageBoxInfo.zPos = -500;
                            messageBoxInfo.maxDepth = true;
                            messageBoxInfo.tag = "MessageBox";
                            messageBoxInfo.content = Lang.get("galaxtExitTips2");
                            messageBoxInfo.btns = Lang.get("tips_canel_ok_btn");
                            messageBoxInfo.callback = (int types, object[] args1) =>
                            {
                                //确认才打开队伍选择界面
                                if (types == 1)
                                {
                                    if (CurrentType == Def.eChooseType.Guard)
                                        Exit(false, true, true);
                                    else if (CurrentType == Def.eChooseType.GuildFight)
                                        GuildFightExit(true);
                                }
                            };
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, messageBoxInfo);
                            return;
                        }
                    }
                    // When this screen was opened by OpenChooseView with a close callback,
                    // CheckCanGotoGuildFightMain may show its own prompt; true means the prompt
                    // now owns the exit.
                    if (CurrentType == Def.eChooseType.GuildFight && mCloseCall != null)
                    {
                        if (CheckCanGotoGuildFightMain())
                            return;
                    }
                    // Reached when no prompt was needed: save to the server, then close.
                    if (CurrentType == Def.eChooseType.Guard)
                        Exit(false, true, true);
                    else if (CurrentType == Def.eChooseType.GuildFight)
                        GuildFightExit(true);
                }
            }
        };

        // Needs either a hero picked now or a saved team, according to the model's check for the
        // current type. Otherwise the current team is saved locally and GalaxyChangeTeam opens; it
        // reports back through ReloadNewTeam.
        ChangeBtn.OnClickCallback = (GameObject) =>
        {
            bool check = false;
            if (CurrentType == Def.eChooseType.Guard)
                check = GalaxyBattleModel.inst.CheckSaveGuardTeam();
            else if (CurrentType == Def.eChooseType.Battle)
                check = GalaxyBattleModel.inst.CheckSaveBattleTeam();
            else if (CurrentType == Def.eChooseType.GuildFight)
            {
                check = GuildFightModel.inst.CheckSaveGuardTeam();
            }

            if (ChooseRoleCache.Count <= 0 && !check)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            }
            else
            {
                // 如果是这种情况，需要保存当前队伍
                SaveTeam(false);
                GetWidgets<GalaxyChangeTeam>("GalaxyBattleView/GalaxyChangeTeam", (view) =>
                {
                    view.Load(CurrentType, ReloadNewTeam);
                }, transform, false);
            }
        };

        // The tabs pass false, so the team being left may be empty without a tip, unlike the Save
        // button's next-team step.
        TeamOne.OnClickCallback = (GameObject) =>
        {
            LoadTeam(Def.eChooseTeam.TeamOne, false);
        };

        TeamTwo.OnClickCallback = (GameObject) =>
        {
            LoadTeam(Def.eChooseTeam.TeamTwo, false);
        };

        TeamThree.OnClickCallback = (GameObject) =>
        {
            LoadTeam(Def.eChooseTeam.TeamThree, false);
        };

        // Opens the guard hero chooser; OnGuardClick returns early with a tip if HeroGuard is not
        // open.
        UIEventListener.Get(mGuardBtn).onClick = OnGuardClick;

        // Locks slot buttons beyond TeamCanBattleNum, using whatever value that field holds when
        // Start runs.
        LoadLockRolePosFloor();
    }

    /// <summary>
    /// 这个界面强制以上      打开方式
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        // Sorts and groups the owned heroes and reloads the list, then connects the scroll view's
        // row events; OnDestroy removes the same three handlers.
        InitHeroList();
        TabChange();
        fuiScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView, false, false);
        fuiScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView, false, false);
        fuiScrollView.AddEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete, false, false);
    }

    /// <summary>
    /// 界面关闭时候调用 记得取消该调用
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        // The flag is read by Exit to decide whether to reopen the choose flow. The close callback
        // lets OpenChooseView restore the main view's role and continue into the guild fight main
        // screen.
        GalaxyBattleModel.inst.ChooseRoleBackOpenChooseFun = true;
        if (mCloseCall != null)
            mCloseCall();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
        // Returns the temporary texture created in Init.
        RenderTexture.ReleaseTemporary(cCamera.targetTexture);
    }

    public void SetFightCall(CallBack call)
    {
        mFightCall = call;
    }

    public void SetCloseCall(CallBack call)
    {
        mCloseCall = call;
    }

    /// <summary>
    /// isExitSave is passed as true so an unchanged Guard team closes silently instead of showing
    /// the no-change tip. With exitOpenChoose, the parent closes through a SyncUiEvent, and
    /// OpenChoose runs when that event's combiner completes, but only if
    /// ChooseRoleBackOpenChooseFun is set.
    /// </summary>
    private void Exit(bool exitOpenChoose, bool isSave, bool isSendServer = false)
    {
        if (isSave)
            SaveTeam(false, isSendServer, true);
        if (exitOpenChoose)
        {
            SyncUiEvent evt = new SyncUiEvent();
            if (GalaxyBattleModel.inst.ChooseRoleBackOpenChooseFun)
                evt.Combiner.AddCompletionCall(OpenChoose);
            ParentView.CloseAndDispatchFullView(evt);
            evt.TryFinish();
        }
        else
        {
            Close();
        }

    }

    /// <summary>
    /// 军团战退出队伍选择
    /// </summary>
    private void GuildFightExit(bool everyHaveRoles)
    {
        // Only the everyHaveRoles path saves to the server; the other path just logs and closes
        // with the model's local data as it is.
        if (everyHaveRoles)
        {
            SaveTeam(false, true, true);
            Log.l("打开 军团战 主界面");
        }
        else
        {
            Log.l("有队伍没有上阵 英雄");
        }
        Close();
    }

    private void OpenChoose()
    {
        // Does nothing unless Arena is open. With GalaxyBattle open and running, the arena
        // cooldown info is fetched first and the choose view is shown in its reply. Otherwise the
        // UI is locked for up to 3 seconds while the Arena view opens and the main UI closes under
        // one SyncUiEvent.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))
        {
            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyBattle) && GalaxyBattleModel.inst.GalaxyBattleOpen)
            {
                GameNetBase.getNet<ArenaNet>().GetArenaCDInfo((object go) =>
                {
                    GlobalEvent.dispatch(eEventName.ArenaChooseShow);
                });
            }
            else
            {
                BaseView.LockUI("GalaxyChooseRole -> OpenChoose",true,"",3f);
                SyncUiEvent evt = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.ArenaViewShow, evt);
                GlobalEvent.dispatch(eEventName.MainUIClose, evt);
                GlobalEvent.dispatch(eEventName.MainCompentUIClose, evt);
                evt.TryFinish();
            }
        }

    }

    public void SetGuardHero(string[] heros)
    {
        // When HeroGuard is not open, GuardHeros stays empty and the guard panel stays hidden, so
        // every guard lookup finds no entry.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
            return;
        }
        // Empty entries and "0" mean no guard hero and are stored as null, so each index stays
        // the team's index.
        for (int i = 0, length = heros.Length; i < length; i++)
        {
            if (!string.IsNullOrEmpty(heros[i]) && !heros[i].Equals("0"))
                GuardHeros.Add(heros[i]);
            else
                GuardHeros.Add(null);
        }
        // InitGuard(true) updates the icon and fighting without reloading the list, which OnShow
        // or LoadTeam handles.
        mGuardRoot.SetActive(true);
        InitGuard(true);
    }

    /// <summary>
    /// Order matters. The snapshot in OldCloneRoles is taken before any edits so later saves can
    /// detect changes. The choose condition config is set before TeamCanBattleNum is read. Locks
    /// are loaded before saved heroes are re-added. The fighting label is filled from saved data
    /// before InitSaveBattleRoles, whose cached picks then add nothing to it.
    /// </summary>
    public void Load(AsyncCombiner combiner, Def.eChooseType type, Def.eChooseTeam team = Def.eChooseTeam.TeamOne)
    {
        Log.l("银河争霸编辑队伍", type, team);
        mCombiner = combiner;
        CurrentType = type;

        CurrentTeam = team;

        // 设置头部的标题

        SetTitleLabel();

        // 设置Change按钮显示隐藏
        SetChangeBtnActive();
        // 我只保存的时候，把克隆的老队伍显示一遍并做一个比较
        OldCloneRoles = (List<string>[])GalaxyBattleModel.inst.GetTeamByType(CurrentType).Clone();
        GalaxyBattleModel.inst.InitChooseConditionConfig(type);

        TeamCanBattleNum = GalaxyBattleModel.inst.GetTeamCanBattleNum();

        LoadNextAndSave();

        LoadTeamLock(team);

        // 加载进队伍要出战的英雄里面去
        InitSaveBattleRoles();

        LoadTeamFightLiking();

        LoadTabRoleNum();

        // Hides team tabs that have no team list behind them.
        TeamBtnController(OldCloneRoles.Length);
    }

    /// <summary>
    /// 加载3个按钮的队伍数量
    /// </summary>
    private void LoadTabRoleNum()
    {
        // Shows the saved counts from the model, for example "(2/3)" when team one holds 2 heroes
        // and 3 may fight. RefreshTabRoleNum instead shows the live count of the team being
        // edited.
        var max = GalaxyBattleModel.inst.GetTeamCanBattleNum();
        var teams = GalaxyBattleModel.inst.GetTeamByType(CurrentType);
        if (teams.Length > 0)
            TeamOneNum.setText("(" + teams[0].Count + "/" + max + ")");
        if (teams.Length > 1)
            TeamTwoNum.setText("(" + teams[1].Count + "/" + max + ")");
        if (teams.Length > 2)
            TeamThreeNum.setText("(" + teams[2].Count + "/" + max + ")");
    }

    /// <summary>
    /// VIP 等级不够则队伍相关数量修改
    /// </summary>
    /// <param name="length"></param>
    private void TeamBtnController(int length)
    {
        // For example, a length of 2 shows the first two team tabs and hides the third.
        TeamOne.gameObject.SetActive(length > 0);
        TeamTwo.gameObject.SetActive(length > 1);
        TeamThree.gameObject.SetActive(length > 2);
    }

    /// <summary>
    /// 刷新每个队伍的角色数量
    /// </summary>
    /// <param name="team"></param>
    private void RefreshTabRoleNum(Def.eChooseTeam team)
    {
        var max = GalaxyBattleModel.inst.GetTeamCanBattleNum();
        switch (team)
        {
            case Def.eChooseTeam.TeamOne:
                TeamOneNum.setText("(" + ChooseRoleCache.Count + "/" + max + ")");
                break;
            case Def.eChooseTeam.TeamTwo:
                TeamTwoNum.setText("(" + ChooseRoleCache.Count + "/" + max + ")");
                break;
            case Def.eChooseTeam.TeamThree:
                TeamThreeNum.setText("(" + ChooseRoleCache.Count + "/" + max + ")");
                break;
        }
    }

    /// <summary>
    /// 重新加载新队伍
    /// </summary>
    /// <param name="isChange"></param>
    private void ReloadNewTeam(bool isChange)
    {
        // CurrentTeam is set to Null first so LoadTeam does not return early for the same team.
        // Because SaveTeam writes nothing to the model while CurrentTeam is Null, the stale picks
        // do not overwrite the newly changed teams before they are reloaded.
        if (!isChange)
            return;
        OldCloneRoles = (List<string>[])GalaxyBattleModel.inst.GetTeamByType(CurrentType).Clone();
        var team = CurrentTeam;
        CurrentTeam = Def.eChooseTeam.Null;
        LoadTeam(team, false);
    }

    /// <summary>
    /// Rebinds the Save button and its label for the current type and team; it must run after every
    /// change of CurrentTeam.
    /// </summary>
    private void LoadNextAndSave()
    {
        if (CurrentType == Def.eChooseType.Guard)
        {
            LoadGuardNextBtn();
        }
        else if (CurrentType == Def.eChooseType.Battle)
        {
            LoadBattleNextBtn();
        }
        else if (CurrentType == Def.eChooseType.GuildFight)
        {
            LoadGuildFightNextBtn();
        }
    }

    /// <summary>
    /// 守护按钮设置
    /// </summary>
    private void LoadGuardNextBtn()
    {
        // Teams one and two get a next button that needs at least one hero picked. It loads the
        // following team, which saves this one locally with the empty check on, and sends OnClick
        // to that tab's toggle so the highlighted tab follows.
        switch (CurrentTeam)
        {
            case Def.eChooseTeam.TeamOne:
                SaveLabel.setText(Lang.get("galaxyNextTeam"));
                SaveBtn.OnClickCallback = (GameObject) =>
                {
                    if (ChooseRoleCache.Count <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }

                    LoadTeam(Def.eChooseTeam.TeamTwo);
                    TeamTwoToggle.SendMessage("OnClick");
                };
                break;
            case Def.eChooseTeam.TeamTwo:
                SaveLabel.setText(Lang.get("galaxyNextTeam"));
                SaveBtn.OnClickCallback = (GameObject) =>
                {
                    if (ChooseRoleCache.Count <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }

                    LoadTeam(Def.eChooseTeam.TeamThree);
                    TeamThreeToggle.SendMessage("OnClick");
                };
                break;
            case Def.eChooseTeam.TeamThree:
                SaveLabel.setText(Lang.get("galaxySaveTeam"));
                SaveBtn.OnClickCallback = (GameObject) =>
                {
                    if (ChooseRoleCache.Count <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }
                    // The last Guard team saves to the server only when the model considers all
                    // teams chosen up to TeamThree, and the screen closes only if every team is
                    // also complete.
                    if (!GalaxyBattleModel.inst.CheckAllTeamChoose(CurrentType, Def.eChooseTeam.TeamThree))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }
                    SaveTeam(true, true);
                    if (GalaxyBattleModel.inst.CheckAllTeamChooseComplete(CurrentType))
                        Close();
                };
                break;
        }
    }

    /// <summary>
    /// 保存军团战队伍按钮逻辑
    /// </summary>
    private void LoadGuildFightNextBtn()
    {
        int length = GuildFightModel.inst.BattleRoles.Length;
        switch (CurrentTeam)
        {
            // Team one and two offer a next step only when BattleRoles has a list for the next
            // team; team three always gets the save-and-fight button.
            case Def.eChooseTeam.TeamOne:
                GuildFightNextBtn(Def.eChooseTeam.TeamTwo);
                break;
            case Def.eChooseTeam.TeamTwo:
                GuildFightNextBtn(Def.eChooseTeam.TeamThree);
                break;
            case Def.eChooseTeam.TeamThree:
                GuildFightSaveTeam();
                break;
        }
    }

    /// <summary>
    /// 保存 军团战 队伍并编辑下一个队伍
    /// </summary>
    /// <param name="next"></param>
    private void GuildFightNextBtn(Def.eChooseTeam next)
    {
        // The next team's enum value is compared with the number of guild fight team lists. If
        // there is no list at that index, this team becomes the last one and gets the
        // save-and-fight button instead of a next button.
        int nextTemp = (int)next;
        int length = GuildFightModel.inst.BattleRoles.Length;
        if (length > nextTemp)
        {
            SaveLabel.setText(Lang.get("galaxyNextTeam"));
            SaveBtn.OnClickCallback = (GameObject) =>
            {
                if (ChooseRoleCache.Count <= 0)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                    return;
                }
                LoadTeam(next);
                (next == Def.eChooseTeam.TeamThree ? TeamThreeToggle : TeamTwoToggle).SendMessage("OnClick");
            };
        }
        else
        {
            GuildFightSaveTeam();
        }
    }

    /// <summary>
    /// 军团战 保存队伍 发送服务器保存，没有则开打
    /// </summary>
    private void GuildFightSaveTeam()
    {
        // Binding the button resets the fight flag. A click sets it before the checks, so a later
        // successful save with the flag still set will also try to start the fight.
        SaveLabel.setText(Lang.get("galaxyStartFight"));
        IsSavTeamFight = false;
        SaveBtn.OnClickCallback = (GameObject) =>
        {
            // 战斗界面启动判断。只要点击战斗的队伍按钮【无论点击前点击后设置了队伍】，都要启动战斗开关
            IsSavTeamFight = true;
            if (ChooseRoleCache.Count <= 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                return;
            }

            // Also needs the other teams, identified by the current team's index, to pass the
            // model's role check before saving to the server.
            if (!GuildFightModel.inst.CheckOtherTeamHaveRole((int)CurrentTeam))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                return;
            }

            SaveTeam(true, true);
        };
    }

    private void SaveStartFight()
    {
    }

    /// <summary>
    /// Every Battle team gets the start-fight button. The current team is saved locally only, the
    /// all-teams check runs against the model, and mFightCall is invoked only if it passes.
    /// </summary>
    private void LoadBattleNextBtn()
    {
        switch (CurrentTeam)
        {
            case Def.eChooseTeam.TeamOne:
            case Def.eChooseTeam.TeamTwo:
            case Def.eChooseTeam.TeamThree:
                SaveLabel.setText(Lang.get("galaxyStartFight"));
                SaveBtn.OnClickCallback = (GameObject) =>
                {
                    if (ChooseRoleCache.Count <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }

                    SaveTeam(true);

                    if (!GalaxyBattleModel.inst.CheckAllTeamChoose(CurrentType, Def.eChooseTeam.TeamThree))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
                        return;
                    }
                    Log.l("开打了==================================");
                    if (mFightCall != null)
                        mFightCall();
                };
                break;
        }
    }

    /// <summary>
    /// 保存队伍 
    /// </summary>
    /// <param name="isDecideTeamCon"></param>
    /// <param name="isSendServer"></param>
    /// <param name="isExitSave"></param>
    private void SaveTeam(bool isDecideTeamCon = true, bool isSendServer = false, bool isExitSave = false)
    {
        Log.l("SaveTeam", "isDecideTeamCon " + isDecideTeamCon, "isSendServer " + isSendServer);
        // 保存队伍 一条一条进行保存
        List<string> tempRoles = new List<string>();
        foreach (KeyValuePair<string, RoleData> kvp in ChooseRoleCache)
        {
            tempRoles.Add(kvp.Value.Sid);
            LockRoles.Add(kvp.Value.Sid);
        }

        if (tempRoles.Count <= 0 && isDecideTeamCon)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            return;
        }
        if (CurrentTeam != Def.eChooseTeam.Null)
        {
            if (CurrentType == Def.eChooseType.Guard)
            {
                // A copy of the team array with this team's slot replaced, used both for the
                // change check and as the new snapshot after the server replies.
                var temp = (List<string>[])GalaxyBattleModel.inst.GetTeamByType(CurrentType).Clone();
                temp[(int)CurrentTeam] = tempRoles;
                // When sending and neither the teams nor the guard heroes changed, the server call
                // is skipped; the tip is suppressed for exit saves.
                if (isSendServer && !GalaxyBattleModel.inst.CheckTeamIsExchange(OldCloneRoles, temp) && !GalaxyBattleModel.inst.CheckGuardHeroIsChange(GuardHeros))
                {
                    if (!isExitSave)
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamNoSaveTip"));
                    return;
                }

                // 组装老数据和新数据
                var cache = GalaxyBattleModel.inst.SaveGuardTeam(CurrentTeam, tempRoles);
                if (isSendServer)
                {
                    // Guard heroes are copied into an array as long as the model's, padding with
                    // null or dropping extras; for example, a model length of 3 and local [a, b]
                    // gives [a, b, null]. OldCloneRoles moves forward only when the reply command
                    // is "r_ok".
                    var guardHeros = new string[GalaxyBattleModel.inst.GuardHeros.Length];

                    for (int i = 0; i < guardHeros.Length; i++)
                    {
                        if (i < GuardHeros.Count)
                            guardHeros[i] = GuardHeros[i];
                    }
                    GalaxyBattleModel.inst.GuardHeros = guardHeros;
                    GameNetBase.getNet<GalaxyBattleNet>().UpdateGuardTeam(cache, guardHeros, (msg) =>
                   {
                       if (msg.Cmd.Equals("r_ok"))
                       {
                           GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamSaveOk"));
                           OldCloneRoles = temp;
                       }
                   });
                }
            }
            else if (CurrentType == Def.eChooseType.Battle)
            {
                // Battle writes the local guard heroes into the array returned by GuardHerosFight,
                // index by index, and saves the team locally; it never contacts the server.
                var guardHeros = GalaxyBattleModel.inst.GuardHerosFight;
                for (int i = 0; i < guardHeros.Length; i++)
                {
                    if (i < GuardHeros.Count)
                        guardHeros[i] = GuardHeros[i];
                }
                GalaxyBattleModel.inst.SaveBattleTeam(CurrentTeam, tempRoles);
            }
            // 军团
            else if (CurrentType == Def.eChooseType.GuildFight)
            {
                int team = (int)CurrentTeam;
                var guardHeros = new string[GuildFightModel.inst.GuardHeros.Length];

                for (int i = 0; i < guardHeros.Length; i++)
                {
                    if (GuardHeros.Count > i)
                        guardHeros[i] = GuardHeros[i];
                }

                // The team is written into the guild fight model before the change check, so the
                // comparison between OldCloneRoles and BattleRoles already includes this team's
                // new picks.
                GuildFightModel.inst.SaveToBattleList(team, tempRoles);
                // Unchanged teams and guard heroes skip the server. A pending fight still
                // proceeds, except during exit saves, and the no-change tip is shown either way.
                if (isSendServer && !GuildFightModel.inst.CheckTeamIsExchange(OldCloneRoles, GuildFightModel.inst.BattleRoles) &&
                    GuildFightModel.inst.GuardHeros.IsSame(guardHeros))
                {
                    if (!isExitSave && IsSavTeamFight)
                    {
                        SaveTeamFight();
                    }
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamNoSaveTip"));
                    return;
                }
                GuildFightModel.inst.GuardHeros = guardHeros;
                if (isSendServer)
                {
                    // An empty lineup string skips the network call but still lets a pending fight
                    // proceed. Otherwise the snapshot is refreshed and the fight checked only in
                    // the AddLineupInfo callback.
                    var guildFightModelNetData = GuildFightModel.inst.GetRolesStr();
                    if (!string.IsNullOrEmpty(guildFightModelNetData))
                    {
                        GameNetBase.getNet<GuildFightNet>().AddLineupInfo(guildFightModelNetData, GuildFightModel.inst.GuardHeros, () =>
                        {
                            OldCloneRoles = (List<string>[])GuildFightModel.inst.BattleRoles.Clone();
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamSaveOk"));
                            if (IsSavTeamFight)
                            {
                                SaveTeamFight();
                            }
                        });
                    }
                    else
                    {
                        if (IsSavTeamFight)
                        {
                            SaveTeamFight();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 保存军团队伍及是否开打
    /// </summary>
    private void SaveTeamFight()
    {
        //一旦弹出队伍选择界面，战力变强之后，开始战斗才会弹出队伍选择界面
        //军团战状态是备战中
        IsSavTeamFight = false;
        // Acts only while the guild fight is in prepare state, and shows the
        // GuildFight_Apply_Hint14 tip before the match start time. After it, the player enters the
        // main screen directly if every team is complete, or after a confirm if not. When
        // CheckTeamHaveRole(-1) fails, a fresh choose screen opens first and the main screen
        // follows once it closes.
        GfApplyData cData = GuildFightModel.inst.applyData;
        if (cData.state == GFStateType.prepare)
        {
            if (STime.getNowDateTime() >= cData.matchStartDateTime)
            {
                if (GuildFightModel.inst.CheckTeamHaveRole(-1))
                {
                    if (GuildFightModel.inst.EveryTeamRoleComplete())
                    {
                        GotoGuildFightMain();
                    }
                    else
                    {
                        GotoGuildFightMainHint();
                    }
                }
                else
                {
                    OpenChooseView(() => GotoGuildFightMain());
                }
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint14"), Vector3.zero);
            }
        }
    }

    /// <summary>
    /// 进入军团战主界面
    /// </summary>
    private void GotoGuildFightMain()
    {
        // The view switch happens only after the server's GotoMain reply. The completion callback
        // then closes this screen, the apply widget if shown, and the root view, guarded by
        // mIsGuildOpen.
        GameNetBase.getNet<GuildFightNet>().GotoMain(() =>
        {
            SyncUiEvent evt = new SyncUiEvent();
            evt.Combiner.AddCompletionCall(() =>
            {
                if (!mIsGuildOpen)
                {
                    mIsGuildOpen = true;
                    Close();
                    MainUIView mainView = Facade.getModuleView<MainUIController, MainUIView>();
                    if (mainView != null)
                    {
                        BaseView widget = mainView.GetShowedWidgets("GuildFightApplyWidgets", true);
                        if (widget != null)
                            widget.Close();
                    }
                    RootView.Close();
                }
            });
            GlobalEvent.dispatch(eEventName.GuildFightViewShow, evt);
            evt.TryFinish();
        });
    }

    /// <summary>
    /// 没有填满队伍提示
    /// </summary>
    private void GotoGuildFightMainHint()
    {
        //没有填满队伍提示
        MessageBoxInfo messageBoxInfo = new MessageBoxInfo();
        messageBoxInfo.zPos = -500;
        messageBoxInfo.maxDepth = true;
        messageBoxInfo.tag = "MessageBox";
        messageBoxInfo.content = Lang.get("GuildFight_Apply_Hint19");
        messageBoxInfo.btns = Lang.get("tips_canel_ok_btn");
        messageBoxInfo.callback = (int types, object[] args1) =>
        {
            //确认才打开队伍选择界面
            if (types == 1)
            {
                GotoGuildFightMain();
            }
        };
        GlobalEvent.dispatch(eEventName.MessageBoxShow, messageBoxInfo);
    }

    /// <summary>
    /// 如果玩家迟迟不保存并关闭队伍选择界面；战力有所变化 则弹出选择界面
    /// </summary>
    /// <param name="call"></param>
    private void OpenChooseView(CallBack call)
    {
        // Opens a second instance of this screen under the apply widget's parent, with the main
        // view's role hidden. Its close callback shows the role again and then runs call.
        // RefreshAsyncHandles is called after the request so the new combiner can track the handle
        // the new instance finishes.
        Transform originParent = BaseView.getView<GuildFightApplyWidgets>().gameObject.transform;
        SetMainViewUIRoleShow(false);
        AsyncCombiner combiner = new AsyncCombiner();
        GetWidgets<GalaxyChooseRole>("GalaxyBattleView/GalaxyChooseRole", (view) =>
        {
            view.SetCloseCall(() =>
            {
                SetMainViewUIRoleShow(true);
                if (call != null)
                    call();
            });
            view.Load(combiner, Def.eChooseType.GuildFight, Def.eChooseTeam.TeamOne);
        }, originParent.parent, false);
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 主界面是否显示角色
    /// </summary>
    /// <param name="isshow"></param>
    private void SetMainViewUIRoleShow(bool isshow)
    {
        //设置主界面角色显示隐藏
        MainUIView mainView = Facade.getModuleView<MainUIController, MainUIView>();
        if (mainView != null)
        {
            mainView.SetRoleShow(isshow);
        }
    }

    #region state 保持 本地save和取消本地的save下，换队伍依然是保存过的, 相当于save队列
    /// <summary>
    /// 重新加载队伍
    /// </summary>
    private void LoadTeam(Def.eChooseTeam team, bool isDecideTeamCon = true)
    {
        if (team == CurrentTeam)
            return;

        SaveTeam(isDecideTeamCon);
        CurrentTeam = team;
        InitGuard(true);

        //记录当前加载过的解锁英雄
        ClearCacheRole();

        // 先清空一次，防止BUG
        ClearRolesClick();

        // The pick cache is cleared before the models are destroyed, and each destroyed model's
        // followers are shifted forward. DestroyImmediate is used so the slot child counts drop at
        // once for the re-adding that follows.
        ChooseRoleCache.Clear();

        if (ChooseGoCache.Count > 0)
        {
            foreach (KeyValuePair<string, GameObject> kvp in ChooseGoCache)
            {
                RemoveCalculatePos(kvp.Value.transform.parent.name);
                DestroyImmediate(kvp.Value);
            }
            ChooseGoCache.Clear();
        }
        // Labels and fighting come from the model, which now holds the saved teams. The saved
        // heroes of the new team are then re-added as cached picks, so they do not change that
        // fighting.
        LoadTabRoleNum();
        LoadTeamFightLiking();

        LoadTeamLock(team);

        // 加载进队伍要出战的英雄里面去
        InitSaveBattleRoles();

        ScrollViewReLoad();

        LoadNextAndSave();
    }

    private void ScrollViewReLoad()
    {
        // Clicks stay blocked until InitItemComplete reports the rebuilt list.
        LoadComplete = false;
        fuiScrollView.cleanAll();
        fuiScrollView.reLoad(GetListByPos().Count);
    }

    /// <summary>
    /// 加载新选择队伍的锁定列表
    /// </summary>
    /// <param name="team"></param>
    private void LoadTeamLock(Def.eChooseTeam team)
    {
        // Collects the saved heroes of every enum value except the given team. These become the
        // locked rows; a hero saved in two teams appears twice.
        LockRoles.Clear();
        foreach (Def.eChooseTeam temp in Enum.GetValues(typeof(Def.eChooseTeam)))
        {
            if (temp != team)
            {
                // 对队伍中的每一个进行循环拼接，组装好配置中数据
                var tempTeam = GalaxyBattleModel.inst.GetTeamData(CurrentType, temp);
                if (tempTeam != null && tempTeam.Count > 0)
                {
                    for (int i = 0; i < tempTeam.Count; i++)
                    {
                        LockRoles.Add(tempTeam[i]);
                    }
                }
            }
        }
    }
    #endregion

    #region tab页排序相关逻辑
    private void TabChange()
    {
        // Each child of the tab bar that has a UIToggle gets OnTabChange on its change event.
        for (int i = 0; i < tabs.childCount; i++)
        {
            Transform child = tabs.GetChild(i);
            if (null != child.GetComponent<UIToggle>())
                EventDelegate.Add(child.GetComponent<UIToggle>().onChange, OnTabChange);
        }
    }

    /// <summary>
    /// UIToggle.current is the toggle that fired, and its label sits on the same GameObject. Only
    /// the newly selected tab changes the filter and reloads the list; the deselected one is only
    /// recoloured.
    /// </summary>
    private void OnTabChange()
    {
        //获取到是通过单选按钮来判断的

        UIToggle toggle = UIToggle.current;
        UILabel label = toggle.transform.GetComponent<UILabel>();
        if (toggle.value)
        {
            SetPos(toggle.name);
            label.color = new Color(1f, 1f, 1f);
            label.applyGradient = true;
            label.effectColor = new Color(0f, 0f, 0f, 125f / 255f);
            ScrollViewReLoad();
        }
        else
        {
            label.color = new Color(147f / 255f, 190f / 255f, 199f / 255f);
            label.applyGradient = false;
            label.effectColor = new Color(15f / 255f, 61f / 255f, 71f / 255f, 1f);
        }
    }

    void SetPos(string name)
    {
        // Toggle names other than All, Q, Z and H leave the filter unchanged.
        switch (name)
        {
            case "All":
                pos = PosType.ALL;
                break;
            case "Q":
                pos = PosType.Q;
                break;
            case "Z":
                pos = PosType.Z;
                break;
            case "H":
                pos = PosType.H;
                break;
        }
    }
    #endregion

    #region fuiScroll回调 填充 roleList
    /// <summary>
    /// Returns one of the shared group lists itself, not a copy; the row index from the scroll view
    /// indexes straight into it.
    /// </summary>
    private List<RoleData> GetListByPos()
    {
        List<RoleData> currList = null;
        switch (pos)
        {
            case PosType.ALL:
                currList = allGroupList;
                break;
            case PosType.Q:
                currList = qGroupList;
                break;
            case PosType.Z:
                currList = zGroupList;
                break;
            case PosType.H:
                currList = hGroupList;
                break;
        }
        return currList;
    }

    /// <summary>
    /// Runs after each rebuild. It allows clicks, binds the slot buttons, and empties
    /// mCurrentCacheRoles so later picks count as new for fighting and effects. It also finishes a
    /// handle on mCombiner, so Load must have set mCombiner before the first rebuild completes.
    /// </summary>
    private void InitItemComplete(params object[] args)
    {
        LoadComplete = true;
        OnRolesClick();
        //已经加载完毕后再加载编队中携带的英雄
        ClearCacheRole();
        mCombiner.CreateAsyncHandle().Finish();
    }

    /// <summary>
    /// 初始化英雄列表
    /// </summary>
    private void InitHeroList()
    {
        // Sorted by level and then fighting, both descending. For example, heroes with level and
        // fighting of 50/1000, 50/2000 and 60/500 are listed as 60/500, 50/2000, 50/1000.
        List<RoleData> roleDatas = BagModel.inst.RoleDataList;
        roleDatas = roleDatas.OrderByDescending(o => o.Lv).ThenByDescending(o => o.Fighting).ToList();
        GroupingDatas(roleDatas);

        fuiScrollView.reLoad(GetListByPos().Count);
    }

    /// <summary>
    /// 初始化 item
    /// </summary>
    private void InitFuiScrollView(params object[] args)
    {
        // args[0] is the row index. The new row is stored in nodeList so EnableRole can find it
        // later, and it shows as chosen if it is a saved pick or in the live cache.
        int i = (int)args[0];
        GameObject role = NGUITools.AddChild(fuiScrollView.gameObject, rolePrefab.gameObject);

        RoleData curRole = GetListByPos()[i];
        LoadRoleIcon(role.transform, curRole);
        fuiScrollView.nodeList[i] = role;
        RfreshRole(curRole, role.transform, CheckCacheRole(curRole.Sid) || ChooseRoleCache.ContainsKey(curRole.Sid), true);
    }

    /// <summary>
    /// 更新 item
    /// </summary>
    private void UpdateFuiScrollView(params object[] args)
    {
        // args[1] is a reused row GameObject now bound to index args[0]. Every visual and click
        // binding is rewritten because the old hero's state is still on it.
        int i = (int)args[0];
        GameObject go = (GameObject)args[1];

        RoleData curRole = GetListByPos()[i];
        LoadRoleIcon(go.transform, curRole);
        RfreshRole(curRole, go.transform, CheckCacheRole(curRole.Sid) || ChooseRoleCache.ContainsKey(curRole.Sid), true);
    }

    /// <summary>
    /// 对角色进行分组
    /// </summary>
    /// <param name="roleDatas"></param>
    private void GroupingDatas(List<RoleData> roleDatas)
    {
        // Every hero goes into the all list, and at most one of the Q, Z and H lists according to
        // its position type; other position types appear only under All.
        allGroupList.Clear();
        qGroupList.Clear();
        zGroupList.Clear();
        hGroupList.Clear();
        for (int i = 0; i < roleDatas.Count; i++)
        {
            allGroupList.Add(roleDatas[i]);

            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                qGroupList.Add(roleDatas[i]);
            }

            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                zGroupList.Add(roleDatas[i]);
            }

            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                hGroupList.Add(roleDatas[i]);
            }
        }
    }

    /// <summary>
    /// 编队栏目回调
    /// </summary>
    private void OnRolesClick()
    {
        // The slot buttons under Roles share names with the model slots. A click finds the model
        // under the slot of the same name and removes that hero; an empty slot does nothing.
        for (int i = 0; i < UI_RolesTransf.transform.childCount; i++)
        {
            FUIButton t = UI_RolesTransf.transform.GetChild(i).GetComponent<FUIButton>();
            t.OnClickCallback = (posTran) =>
            {
                RecordRole si = models.Find(posTran.name).GetComponentInChildren<RecordRole>();
                if (null != si && null != si.Role)
                {
                    RemoveRole(si.Role);
                }
            };
        }
    }

    /// <summary>
    /// 清除click回调
    /// </summary>
    private void ClearRolesClick()
    {
        // Detaches the slot buttons during LoadTeam so nothing can be removed while the team is
        // rebuilt; OnRolesClick reattaches them.
        for (int i = 0; i < UI_RolesTransf.transform.childCount; i++)
        {
            FUIButton t = UI_RolesTransf.transform.GetChild(i).GetComponent<FUIButton>();
            t.OnClickCallback = null;
        }
    }

    /// <summary>
    /// 绑定头像
    /// </summary>
    /// <param name="r"></param>
    /// <param name="rd"></param>
    private void LoadRoleIcon(Transform r, RoleData rd)
    {
        // RecordRole is added once and then reused, because rows are recycled across heroes.
        r.gameObject.SetActive(true);


        RecordRole rr = r.GetComponent<RecordRole>();

        if (rr) rr.Role = rd;
        else r.gameObject.AddComponent<RecordRole>().Role = rd;

        //绑定头像数据
        Transform trans = r.Find("hero");
        // Clicks before the list finishes loading are ignored. The RecordRole on the row, the hero
        // button's parent, supplies the hero, and IsPlaySounds is set so the pick may play a voice
        // line.
        trans.GetComponent<FUIButton>().OnClickCallbackEnabledBtn = (go) =>
        {
            if (!LoadComplete)
            {
                Log.warning("没加载完不允许操作");
                return;
            }
            IsPlaySounds = true;
            ChooseRole(go.transform.parent.GetComponent<RecordRole>().Role);
        };

        FUITexture img = trans.GetComponent<FUITexture>();
        img.load(RoleSkinModel.inst.GetRoleHeadPath(rd.baseData), null, true);
        find<FUILabel>(trans, "lv").setText(rd.Lv.ToString());
        find<UISprite>(trans, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(rd);
        GameUtils.SetPieceStageShow(trans.Find("StagePlus"), GameUtils.GetRoleStageBgSpriteName(rd.Sid).ToInt(), GameUtils.GetRoleStagePlusByRoleSid(rd.Sid));

        //星星布局
        GameObject starPrefab = trans.Find("starPrefab").gameObject;
        UIGrid star = trans.Find("starBack/starGrid").GetComponent<UIGrid>();
        Utils.clearChild(star.transform);
        // The star grid is emptied first so a reused row does not keep the previous hero's stars.
        for (int i = 0; i < rd.Star; i++)
        {
            GameObject go = NGUITools.AddChild(star.gameObject, starPrefab);
            go.SetActive(true);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one * 0.55f;
        }
        star.repositionNow = true;

        //"zw"   
        UISprite posInfo = find<UISprite>(r, "zw");
        posInfo.spriteName = GameUtils.GetRolePosSpriteName(rd.baseData);

        //"attack"
        UISprite jobInfo = find<UISprite>(r, "attack");
        jobInfo.spriteName = rd.baseData.Corner;

        //隐藏
        UISprite rec = find<UISprite>(r, "rec");
        // The team tag starts hidden; RfreshRole shows it when needed.
        rec.gameObject.SetActive(false);
    }

    /// <summary>
    /// 选中/取消选中队伍
    /// </summary>
    /// <param name="role"></param>
    /// <param name="roleTrans"></param>
    /// <param name="choose"></param>
    /// <param name="isUpdate"></param>
    private void RfreshRole(RoleData role, Transform roleTrans, bool choose, bool isUpdate)
    {
        // With isUpdate, which the scroll callbacks use, a row is shown as chosen or free when the
        // hero belongs to the current team in the model, or is chosen and in no team. Otherwise it
        // is locked if another team or the guard list holds it, or shown as free. Without
        // isUpdate, which EnableRole uses, only the chosen or free display changes and the lock is
        // left as it is.
        FUIButton checkbox = find<FUIButton>(roleTrans.transform, "checked");
        FUIButton hero = find<FUIButton>(roleTrans.transform, "hero");

        UISprite rec = find<UISprite>(roleTrans, "rec");
        //判断角色挂在哪个编队
        Def.eChooseTeam roleTeam = GalaxyBattleModel.inst.GetRoleTeam(role.Sid, CurrentType);

        if (isUpdate)
        {
            // 如果是联动状态，始终保持
            if (roleTeam == CurrentTeam || (choose && roleTeam == Def.eChooseTeam.Null))
            {
                roleTrans.Find("lock").gameObject.SetActive(false);
                if (choose)
                {
                    hero.isEnabled = false;
                    rec.gameObject.SetActive(true);
                    checkbox.gameObject.SetActive(true);
                    rec.spriteName = GetTeamSprite(CurrentTeam);
                    FUILabel tLabel = find<FUILabel>(rec.transform, "Team");
                    tLabel.setText(GalaxyBattleModel.inst.GetTeamChinese(CurrentTeam));
                    CalculateDepth(checkbox.gameObject);
                    checkbox.OnClickCallback = (btn) =>
                    {
                        RecordRole si = btn.transform.parent.GetComponent<RecordRole>();
                        RemoveRole(si.Role);
                    };
                }
                else
                {
                    hero.isEnabled = true;
                    checkbox.gameObject.SetActive(false);
                    rec.gameObject.SetActive(false);
                    checkbox.OnClickCallback = null;
                }
            }
            else
            {
                checkbox.gameObject.SetActive(false);
                // 如果其他队伍有编队，锁定
                if (LockRoles.Contains(role.Sid) || GuardHeros.Contains(role.Sid))
                {
                    FUILabel tLabel = find<FUILabel>(rec.transform, "Team");
                    GameObject glock = roleTrans.Find("lock").gameObject;
                    // A guard hero gets an empty team label and a tip on its lock instead of a
                    // team name.
                    if (GuardHeros.Contains(role.Sid))
                    {
                        tLabel.text = "";
                        UIEventListener.Get(glock).onClick = (GameObject g) =>
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_not_GuardLockTips"));
                        };
                    }
                    else
                    {
                        tLabel.setText(GalaxyBattleModel.inst.GetTeamChinese(roleTeam));
                        UIEventListener.Get(glock).onClick = null; // 加载英雄时，会重用控件，没有这句，英雄不能选中
                    }
                    rec.spriteName = GetTeamSprite(roleTeam);
                    hero.isEnabled = false;
                    glock.SetActive(true);
                    rec.gameObject.SetActive(true);
                }
                else
                {
                    roleTrans.Find("lock").gameObject.SetActive(false);
                    hero.isEnabled = true;
                    rec.gameObject.SetActive(false);
                    checkbox.OnClickCallback = null;
                }
            }
        }
        else
        {
            if (choose)
            {
                hero.isEnabled = false;
                rec.gameObject.SetActive(true);
                checkbox.gameObject.SetActive(true);
                rec.spriteName = GetTeamSprite(CurrentTeam);
                FUILabel tLabel = find<FUILabel>(rec.transform, "Team");
                tLabel.setText(GalaxyBattleModel.inst.GetTeamChinese(CurrentTeam));
                CalculateDepth(checkbox.gameObject);
                checkbox.OnClickCallback = (btn) =>
                {
                    RecordRole si = btn.transform.parent.GetComponent<RecordRole>();
                    RemoveRole(si.Role);
                };
            }
            else
            {
                hero.isEnabled = true;
                checkbox.gameObject.SetActive(false);
                rec.gameObject.SetActive(false);
                checkbox.OnClickCallback = null;
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine started by ChooseRole for manual picks only.
    /// </summary>
    private IEnumerator WaitCanChoose()
    {
        isCanChoose = false;
        yield return new WaitForSeconds(0.15f);
        isCanChoose = true;
    }



    /// <summary>
    /// 选择角色
    /// </summary>
    /// <param name="curRole"></param>
    /// <param name="isLoadCache"></param>
    private void ChooseRole(RoleData curRole, bool isLoadCache = true)
    {
        if (isLoadCache)
        {
            if (!isCanChoose)
                return;
            StartCoroutine(WaitCanChoose());
        }
        //判断是否添加过
        if (ChooseRoleCache.ContainsKey(curRole.Sid))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_251"), Vector3.zero);
            return;
        }

        //判断编队人数是否超过最大值
        if (ChooseRoleCache.Count == TeamCanBattleNum)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_252"), Vector3.zero);
            return;
        }

        //判断成功所需同英雄个数是否满足
        if (!CheckSameCount(curRole))
        {
            return;
        }

        if (IsPlaySounds)
        {
            // One sound path is chosen at random from the hero's RoleSayConfig, and only if that
            // config lists any.
            string[] soundPath = GameConfig.get<RoleSayConfig>(curRole.Sid).sound;
            if (soundPath != null && soundPath.Length > 0 && isLoadCache) //加载队伍中英雄不出声音
            {
                int sID = UnityEngine.Random.Range(0, GameConfig.get<RoleSayConfig>(curRole.Sid).sound.Length);
                Audio.PlaySound(soundPath[sID], 0);
            }
        }

        // With models already placed, the new hero is inserted in sorted order. StartCoroutine
        // runs AddCalculatePos up to its first yield immediately, so the hero is placed before
        // this call returns; the loop in InitSaveBattleRoles relies on that.
        if (ChooseGoCache.Count > 0)
        {
            if (!CheckCacheRole(curRole.Sid)) EnableRole(curRole, false);
            StartCoroutine(AddCalculatePos(curRole));
        }
        else
        {
            // The first hero always goes to Q_1, whatever its position type.
            if (Q_1.childCount == 0)
            {
                if (!CheckCacheRole(curRole.Sid)) EnableRole(curRole, false);
                AddChooseRole(Q_1.gameObject, curRole);
            }
        }

        GameUtils.GC(false);
    }

    /// <summary>
    /// 按照天书要求计算同类型角色个数
    /// </summary>
    /// <param name="curRole"></param>
    /// <returns></returns>
    private bool CheckSameCount(RoleData curRole, bool isDispath = true)
    {
        // Counts the current picks by position type and refuses a fourth hero of the same type.
        // For example, with three Near heroes picked, adding a Near hero returns false and shows
        // the ScriptLang_259 text, the number 3 and the ScriptLang_211 text; adding a Middle hero
        // is allowed.
        bool chooseOver = true;

        int rankQPos = 0;
        int rankZPos = 0;
        int rankHPos = 0;

        foreach (KeyValuePair<string, RoleData> kvpRole in ChooseRoleCache)
        {
            if (kvpRole.Value.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                rankQPos += 1;
            }
            else if (kvpRole.Value.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                rankZPos += 1;
            }
            else if (kvpRole.Value.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                rankHPos += 1;
            }
        }
        // 在原来的队伍满之前都可以加入
        int qMaxCount = 3;
        int zMaxCount = 3;
        int hMaxCount = 3;

        if (rankQPos == qMaxCount && curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
        {
            chooseOver = false;
            if (isDispath)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_259") + qMaxCount + Lang.get("ScriptLang_211"), Vector3.zero);
        }
        else if (rankZPos == zMaxCount && curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
        {
            chooseOver = false;
            if (isDispath)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_260") + zMaxCount + Lang.get("ScriptLang_211"), Vector3.zero);
        }
        else if (rankHPos == hMaxCount && curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
        {
            chooseOver = false;
            if (isDispath)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_261") + hMaxCount + Lang.get("ScriptLang_211"), Vector3.zero);
        }
        return chooseOver;
    }


    /// <summary>
    /// 如果已经选择则进入排序计算坐标
    /// </summary>
    private IEnumerator AddCalculatePos(RoleData curRole)
    {
        // Null entries are first dropped from the cache. The models that must stand behind the
        // newcomer are then found: for a Near newcomer, Near heroes with lower hate and every
        // Middle and Far hero; for Middle, Middle heroes with lower hate and every Far hero; for
        // Far, only Far heroes with lower hate.
        List<GameObject> moves = new List<GameObject>();
        List<string> removeId = new List<string>();
        foreach (KeyValuePair<string, RoleData> kvp in ChooseRoleCache)
        {
            if (kvp.Value == null)
            {
                removeId.Add(kvp.Key);
            }
        }
        foreach (string id in removeId)
        {
            ChooseRoleCache.Remove(id);
        }
        foreach (KeyValuePair<string, GameObject> kvp in ChooseGoCache)
        {
            RoleData r = kvp.Value.GetComponent<RecordRole>().Role;
            if (curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Near)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(kvp.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    moves.Add(kvp.Value);
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(kvp.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(kvp.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(kvp.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(kvp.Value);
                    }
                }
            }
        }

        // Each chosen model moves back one slot along Q_1, Q_2, Z_1, H_1, H_2. Setting parent
        // keeps the world position, so the tween to local zero slides it over 0.1 seconds. For
        // example, with Near hate 5 in Q_1 and a Far hero in Q_2, adding Near hate 8 moves them to
        // Q_2 and Z_1, and AddPos puts the newcomer in Q_1.
        for (int i = 0; i < moves.Count; i++)
        {
            if (moves[i].transform.parent == H_1)
            {
                moves[i].transform.parent = H_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(H_2.name + "/zw"));
                UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Z_1)
            {
                moves[i].transform.parent = H_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(H_1.name + "/zw"));
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_2)
            {
                moves[i].transform.parent = Z_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Z_1.name + "/zw"));
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_1)
            {
                moves[i].transform.parent = Q_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Q_2.name + "/zw"));
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
        }

        AddPos(curRole);
        // The coroutine ends a frame later; all placement has already happened before this yield.
        yield return 1;
    }

    /// <summary>
    /// 去除已经选择
    /// </summary>
    private void RemoveCalculatePos(string posName)
    {
        // Every model in the slots after the vacated one moves forward one slot, front to back, so
        // each lands in a slot just emptied. For example, removing Q_2 with Z_1 and H_1 filled
        // moves them into Q_2 and Z_1 and hides H_1's position icon.
        List<GameObject> ges = new List<GameObject>();

        if (Q_1.name.Equals(posName))
        {
            if (Q_2.childCount > 0)
            {
                ges.Add(Q_2.GetChild(0).gameObject);
            }
            if (Z_1.childCount > 0)
            {
                ges.Add(Z_1.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                ges.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                ges.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (Q_2.name.Equals(posName))
        {
            if (Z_1.childCount > 0)
            {
                ges.Add(Z_1.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                ges.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                ges.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (Z_1.name.Equals(posName))
        {
            if (H_1.childCount > 0)
            {
                ges.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                ges.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (H_1.name.Equals(posName))
        {
            if (H_2.childCount > 0)
            {
                ges.Add(H_2.GetChild(0).gameObject);
            }
        }

        // With nobody behind it, the vacated slot simply loses its position icon.
        if (ges.Count <= 0)
        {
            DisablePosIcon(posName);
        }

        for (int i = 0; i < ges.Count; i++)
        {
            if (ges[i].transform.parent == H_2)
            {
                ges[i].transform.parent = H_1;
                TweenPosition.Begin(ges[i], 0.2f, Vector3.zero);
                SetPosSpriteName(ges[i].transform, UI_RolesTransf.transform.Find(H_1.name + "/zw"));
                UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (ges[i].transform.parent == H_1)
            {
                ges[i].transform.parent = Z_1;
                TweenPosition.Begin(ges[i], 0.2f, Vector3.zero);
                SetPosSpriteName(ges[i].transform, UI_RolesTransf.transform.Find(Z_1.name + "/zw"));
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (ges[i].transform.parent == Z_1)
            {
                ges[i].transform.parent = Q_2;
                TweenPosition.Begin(ges[i], 0.2f, Vector3.zero);
                SetPosSpriteName(ges[i].transform, UI_RolesTransf.transform.Find(Q_2.name + "/zw"));
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (ges[i].transform.parent == Q_2)
            {
                ges[i].transform.parent = Q_1;
                TweenPosition.Begin(ges[i], 0.2f, Vector3.zero);
                SetPosSpriteName(ges[i].transform, UI_RolesTransf.transform.Find(Q_1.name + "/zw"));
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Q_1.name + "/zw").gameObject.SetActive(true);
            }
        }


    }

    /// <summary>
    /// 找空位置添加
    /// </summary>
    /// <param name="curRole"></param>
    private void AddPos(RoleData curRole)
    {
        // Puts the hero in the first empty slot. If all five are filled, nothing is added.
        if (Q_1.childCount == 0)
        {
            AddChooseRole(Q_1.gameObject, curRole);
        }
        else if (Q_2.childCount == 0)
        {
            AddChooseRole(Q_2.gameObject, curRole);

        }
        else if (Z_1.childCount == 0)
        {
            AddChooseRole(Z_1.gameObject, curRole);

        }
        else if (H_1.childCount == 0)
        {
            AddChooseRole(H_1.gameObject, curRole);

        }
        else if (H_2.childCount == 0)
        {
            AddChooseRole(H_2.gameObject, curRole);

        }
    }

    /// <summary>
    /// 东西到位置上
    /// </summary>
    /// <param name="toGo"></param>
    /// <param name="curRole"></param>
    private void AddChooseRole(GameObject toGo, RoleData curRole)
    {
        //添加队伍
        if (!CheckCacheRole(curRole.Sid))
        {
            RefreshTeamFightLiking(curRole, true);
        }
        // Local position is zeroed right away if the assets are already loaded, and again in the
        // load callback for assets that arrive later.
        ShowRoleEx chooseRoleEx = ShowRoleEx.Create(curRole.baseData, null, (rex) =>
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;
        });

        if (chooseRoleEx.LoadedAssets)
        {
            chooseRoleEx.LoadedAssets.transform.localPosition = Vector3.zero;
        }

        GameObject role = chooseRoleEx.gameObject;
        Utils.setParent(role.transform, toGo.transform, true);

        role.transform.localPosition = Vector3.zero;
        role.AddComponent<RecordRole>().Role = curRole;
        role.name = curRole.baseData.Sid;

        // Any existing entries are removed first so the Add calls below cannot throw on a repeated
        // key.
        if (ChooseRoleCache.ContainsKey(curRole.baseData.Sid))
        {
            ChooseRoleCache.Remove(curRole.baseData.Sid);
        }

        if (ChooseGoCache.ContainsKey(curRole.baseData.Sid))
        {
            ChooseGoCache.Remove(curRole.baseData.Sid);
        }

        ChooseRoleCache.Add(curRole.baseData.Sid, curRole);
        ChooseGoCache.Add(curRole.baseData.Sid, role);

        // 仅实时存下的角色播放特效
        if (mCurrentCacheRoles.Count <= 0 || !mCurrentCacheRoles.Contains(curRole.Sid))
        {
            //播放 上阵 特效
            Transform effPos = UI_RolesTransf.transform.Find(toGo.name + "/effect");
            // The effect is switched off and on to restart it. Saved heroes re-added on load skip
            // it, while mCurrentCacheRoles still lists them.
            effPos.gameObject.SetActive(false);
            effPos.gameObject.SetActive(true);//启用后需重新加载
        }

        //修改位置类型
        UI_RolesTransf.transform.Find(toGo.name + "/zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(curRole.baseData);
        UI_RolesTransf.transform.Find(toGo.name + "/zw").gameObject.SetActive(true);

        //刷新队伍
        RefreshTabRoleNum(CurrentTeam);
    }

    /// <summary>
    /// 删除选择
    /// </summary>
    private void RemoveRole(RoleData role)
    {
        // Fighting is subtracted before the cache shrinks, matching the count-minus-one in
        // RefreshTeamFightLiking. The slot name is read before the model is destroyed so followers
        // can be shifted into that slot.
        if (!LoadComplete)
        {
            Log.warning("没加载完是不能操作的");
            return;
        }
        if (ChooseGoCache.ContainsKey(role.baseData.Sid))
        {
            RefreshTeamFightLiking(role, false);
            GameObject rGo = ChooseGoCache[role.baseData.Sid];
            string parName = rGo.transform.parent.name;
            //列表移除之前的
            ChooseRoleCache.Remove(role.baseData.Sid);
            ChooseGoCache.Remove(role.baseData.Sid);
            DestroyImmediate(rGo);
            //解锁选择角色
            EnableRole(role, true);
            //重新分配位置
            RemoveCalculatePos(parName);
            //刷新编队人数
            RefreshTabRoleNum(CurrentTeam);
        }
    }

    /// <summary>
    /// 禁用位置展示
    /// </summary>
    /// <param name="posName"></param>
    private void DisablePosIcon(string posName)
    {
        // Hides the position icon of the named slot; names that match no slot change nothing.
        if (posName.Equals(Q_1.name))
        {
            UI_RolesTransf.transform.Find(Q_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(Q_2.name))
        {
            UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(Z_1.name))
        {
            UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(H_1.name))
        {
            UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(H_2.name))
        {
            UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 解锁/锁定已选择角色
    /// </summary>
    /// <param name="role"></param>
    /// <param name="enable"></param>
    private void EnableRole(RoleData role, bool enable)
    {
        // Only rows already built in nodeList are updated. Rows built later take their state from
        // RfreshRole in the scroll callbacks. enable true marks the hero as free, false as chosen.
        List<GameObject> r = fuiScrollView.nodeList;

        for (int i = 0; i < r.Count; i++)
        {
            RecordRole temp = r[i].transform.GetComponent<RecordRole>();
            if (temp && temp.Role.baseData.Sid == role.baseData.Sid)
            {
                RfreshRole(temp.Role, r[i].transform, !enable, false);
                r[i].transform.Find("hero").GetComponent<FUIButton>().isEnabled = enable;
            }
        }
    }


    /// <summary>
    /// 前移刷新location
    /// </summary>
    /// <param name="curRoleTrans"></param>
    /// <param name="newPos"></param>
    private void SetPosSpriteName(Transform curRoleTrans, Transform newPos)
    {
        // Shows the moved hero's position type on the icon of its new slot.
        RoleData curRole = curRoleTrans.GetComponent<RecordRole>().Role;
        newPos.GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(curRole.baseData);
    }

    /// <summary>
    /// 检查是否超过最大值
    /// </summary>
    /// <returns></returns>
    public bool CheckChooseOver()
    {
        // Returns true when the team holds TeamCanBattleNum heroes, or when every owned hero is
        // picked and at least one is. For example, with 3 allowed and 2 heroes owned, picking both
        // counts as full.
        if (ChooseRoleCache.Count == TeamCanBattleNum)
        {
            return true;
        }
        else if (ChooseRoleCache.Count == BagModel.inst.RoleDataSidDic.Count && ChooseRoleCache.Count > 0) //只有一个
        {
            return true;
        }
        else if (ChooseRoleCache.Count < TeamCanBattleNum && BagModel.inst.RoleDataSidDic.Count > TeamCanBattleNum)
        {
            return false;
        }

        return false;
    }

    /// <summary>
    /// 计算层级
    /// </summary>
    /// <param name="go"></param>
    private void CalculateDepth(GameObject go)
    {
        // Raises the checkbox above its parent widget when needed; for example, a parent depth of
        // 5 and a checkbox depth of 3 gives the checkbox a depth of 6.
        UIWidget pw = go.transform.parent.GetComponent<UIWidget>();
        UIWidget sw = go.GetComponent<UIWidget>();

        if (pw && sw)
        {
            if (sw.depth <= pw.depth)
                sw.depth = pw.depth + 1;
        }
    }

    private string GetTeamSprite(Def.eChooseTeam team)
    {
        string teamSprite = "";

        // Null and any other value give an empty sprite name.
        switch (team)
        {
            case Def.eChooseTeam.TeamOne:
                teamSprite = "tab_red";
                break;
            case Def.eChooseTeam.TeamTwo:
                teamSprite = "tab_green";
                break;
            case Def.eChooseTeam.TeamThree:
                teamSprite = "tab_blue";
                break;
        }
        return teamSprite;
    }
    #endregion

    #region 队伍战力 和 队伍好感度
    /// <summary>
    /// 获取某一队伍直接战力和好感度
    /// </summary>
    private void LoadTeamFightLiking()
    {
        // Everything comes from the model's saved data for the current team, not from live picks.
        // For example, heroes with 1200 and 800 fighting plus a guard bonus of 150 shows 2000 +
        // 150 × 2 = 2300.
        FightTeam.setText(Lang.get("galaxyTeamFight", new string[] { GalaxyBattleModel.inst.GetTeamChinese(CurrentTeam) }));
        mTeamFighting = GetTeamFight().ToInt();//英雄战力之和

        TeamFight.setText((mTeamFighting + GuardFight[(int)CurrentTeam] * GetTeamCount()).ToString());

        LikingTeam.setText(Lang.get("galaxyTeamLiking", new string[] { GalaxyBattleModel.inst.GetTeamChinese(CurrentTeam) }));
        TeamLiking.setText(GetTeamLiking());
    }

    /// <summary>
    /// 实时刷新队伍数据
    /// </summary>
    /// <param name="role"></param>
    /// <param name="add"></param>
    private void RefreshTeamFightLiking(RoleData role, bool add)
    {
        // A hero whose Fighting is not yet computed has its properties updated first. The count
        // assumes the cache has not changed yet: for example, with 2 picked, a fighting of 2000
        // and a guard bonus of 100, adding a 500 hero shows 2500 + 100 × 3 = 2800. Both fighting
        // and liking stop at 0.
        if (role.Fighting <= 0)
            role.OnUpdateProp(Def.ePropType.All);
        if (add)
        {
            mTeamFighting += role.Fighting;
        }
        else
        {
            mTeamFighting -= role.Fighting;
            if (mTeamFighting <= 0)
                mTeamFighting = 0;
        }

        int teamCount = add ? ChooseRoleCache.Count + 1 : ChooseRoleCache.Count - 1;
        TeamFight.setText((mTeamFighting + GuardFight[(int)CurrentTeam] * teamCount).ToString());

        // Liking is adjusted from the number already on the label, by the hero's coefficient from
        // HeroLikingModel; nothing changes while the label is empty.
        if (!string.IsNullOrEmpty(TeamLiking.text))
        {

            int temp = int.Parse(TeamLiking.text);
            if (add)
            {
                temp += HeroLikingModel.Inst.GetCoefficientValueByRoleSid(role.Sid);
            }
            else
            {
                temp -= HeroLikingModel.Inst.GetCoefficientValueByRoleSid(role.Sid);
                if (temp <= 0)
                    temp = 0;
            }
            TeamLiking.setText(temp.ToString());
        }
    }

    /// <summary>
    /// Fills any missing Fighting values before summing, and returns the sum as text, which
    /// LoadTeamFightLiking converts back with ToInt.
    /// </summary>
    private string GetTeamFight()
    {
        int fighting = 0;
        List<string> team = GalaxyBattleModel.inst.GetTeamData(CurrentType, CurrentTeam);
        if (team != null)
        {
            for (int i = 0; i < team.Count; i++)
            {
                var role = BagModel.inst.GetRoleDataBySid(team[i]);
                if (role.Fighting <= 0)
                    role.OnUpdateProp(Def.ePropType.All);
                fighting += role.Fighting;
            }
        }
        return fighting.ToString();
    }

    /// <summary>
    /// Counts the saved team in the model, not live picks; it returns 0 when the model has no data
    /// for this team.
    /// </summary>
    public int GetTeamCount()
    {
        List<string> team = GalaxyBattleModel.inst.GetTeamData(CurrentType, CurrentTeam);
        if (team == null)
            return 0;
        return team.Count;
    }

    /// <summary>
    /// Sums the liking coefficient of each saved hero in the current team.
    /// </summary>
    private string GetTeamLiking()
    {
        int liking = 0;
        List<string> team = GalaxyBattleModel.inst.GetTeamData(CurrentType, CurrentTeam);
        if (team != null)
        {
            for (int i = 0; i < team.Count; i++)
            {
                liking += HeroLikingModel.Inst.GetCoefficientValueByRoleSid(team[i]);
            }
        }
        return liking.ToString();
    }
    #endregion

    #region 保存当前编队英雄

    /// <summary>
    /// Saved sids are appended to mCurrentCacheRoles, marking them as already counted. Each hero is
    /// then re-added through ChooseRole with isLoadCache false, which builds its model and updates
    /// its row, with no sound because IsPlaySounds was cleared.
    /// </summary>
    private void InitSaveBattleRoles()
    {
        List<string> tempTeam = GalaxyBattleModel.inst.GetTeamData(CurrentType, CurrentTeam);
        IsPlaySounds = false;
        if (tempTeam != null)
        {
            for (int i = 0; i < tempTeam.Count; i++)
            {
                this.mCurrentCacheRoles.Add(tempTeam[i]);
            }
        }

        if (mCurrentCacheRoles != null)
        {
            for (int i = 0; i < mCurrentCacheRoles.Count; i++)
            {
                var roleData = BagModel.inst.GetRoleDataBySid(mCurrentCacheRoles[i]);
                ChooseRole(roleData, false);
            }
        }
    }

    /// <summary>
    /// Linear scan by sid; the list holds at most one team's saved heroes plus anything appended
    /// before the last clear.
    /// </summary>
    private bool CheckCacheRole(string sid)
    {
        for (int i = 0; i < mCurrentCacheRoles.Count; i++)
        {
            if (mCurrentCacheRoles[i].Equals(sid))
            {
                return true;
            }
        }
        return false;
    }

    private void ClearCacheRole()
    {
        mCurrentCacheRoles.Clear();
    }
    #endregion

    /// <summary>
    /// 加载英雄板子数量
    /// </summary>
    void LoadLockRolePosFloor()
    {
        // With TeamCanBattleNum n from 1 to 4, the slots after the first n, in the order Q2, Z1,
        // H1, H2, are disabled and show a lock. Conditions are indexed from the first locked slot:
        // for n = 2, Z1 shows condis[0][0], H1 condis[1][0] and H2 condis[2][0]. Any other value
        // leaves all slots as they are.
        string strFormat = Lang.get("galaxyTeamNumDesc");
        var condis = GalaxyBattleModel.inst.GetTeanCanBattleCons();
        var Q2 = find<FUIButton>(UI_RolesTransf, "Q2");
        var Z1 = find<FUIButton>(UI_RolesTransf, "Z1");
        var H1 = find<FUIButton>(UI_RolesTransf, "H1");
        var H2 = find<FUIButton>(UI_RolesTransf, "H2");
        switch (TeamCanBattleNum)
        {
            case 1:
                Q2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                Z1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                H1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                H2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                Q2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                Z1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                H1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                H2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                Q2.transform.Find("lock").gameObject.SetActive(true);
                Z1.transform.Find("lock").gameObject.SetActive(true);
                H1.transform.Find("lock").gameObject.SetActive(true);
                H2.transform.Find("lock").gameObject.SetActive(true);
                find<FUILabel>(UI_RolesTransf, "Q2/lock/Tips/lv").setText(condis[0][0].ToString());
                find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/lv").setText(condis[1][0].ToString());
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(condis[2][0].ToString());
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(condis[3][0].ToString());
                find<FUILabel>(UI_RolesTransf, "Q2/lock/Tips/desc").setText(strFormat);
                find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/desc").setText(strFormat);
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(strFormat);
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(strFormat);
                break;
            case 2:
                Z1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                H1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                H2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                Z1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                H1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                H2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                Z1.transform.Find("lock").gameObject.SetActive(true);
                H1.transform.Find("lock").gameObject.SetActive(true);
                H2.transform.Find("lock").gameObject.SetActive(true);
                find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/lv").setText(condis[0][0].ToString());
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(condis[1][0].ToString());
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(condis[2][0].ToString());
                find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/desc").setText(strFormat);
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(strFormat);
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(strFormat);
                break;
            case 3:
                H1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                H2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                H1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                H2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                H1.transform.Find("lock").gameObject.SetActive(true);
                H2.transform.Find("lock").gameObject.SetActive(true);
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(condis[0][0].ToString());
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(condis[1][0].ToString());
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(strFormat);
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(strFormat);
                break;
            case 4:
                H2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                H2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                H2.transform.Find("lock").gameObject.SetActive(true);
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(condis[0][0].ToString());
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(strFormat);
                break;
        }
    }


    #region 军团相关处理
    /// <summary>
    /// Applies only when opened with a close callback and the guild fight teams are not all
    /// complete. It shows a prompt and returns true so the caller stops there; confirming saves to
    /// the server and closes.
    /// </summary>
    private bool CheckCanGotoGuildFightMain()
    {
        if (mCloseCall != null && !GalaxyBattleModel.inst.CheckAllTeamChooseComplete(Def.eChooseType.GuildFight))
        {
            //没有填满队伍提示
            MessageBoxInfo messageBoxInfo = new MessageBoxInfo();
            messageBoxInfo.zPos = -500;
            messageBoxInfo.maxDepth = true;
            messageBoxInfo.tag = "MessageBox";
            messageBoxInfo.content = Lang.get("GuildFight_Apply_Hint19");
            messageBoxInfo.btns = Lang.get("tips_canel_ok_btn");
            messageBoxInfo.callback = (int types, object[] args1) =>
            {
                //确认才打开队伍选择界面
                if (types == 1)
                {
                    GuildFightExit(true);
                }
            };
            GlobalEvent.dispatch(eEventName.MessageBoxShow, messageBoxInfo);
            return true;
        }
        return false;
    }
    #endregion
    /// <summary>
    /// 设置头部的标题
    /// </summary>
    private void SetTitleLabel()
    {
        // Any type other than Guard or Battle uses the _2 title key.
        string str;
        if (CurrentType == Def.eChooseType.Guard)
            str = "galaxtChooseRoleLimit_0";
        else if (CurrentType == Def.eChooseType.Battle)
            str = "galaxtChooseRoleLimit_1";
        else
            str = "galaxtChooseRoleLimit_2";
        TitleLabel.text = Lang.get(str);
    }

    /// <summary>
    /// 设置Change按钮显示隐藏
    /// </summary>
    private void SetChangeBtnActive()
    {
        // GuildFight hides the change button; the other types show it.
        var result = true;
        if (CurrentType == Def.eChooseType.GuildFight)
            result = false;
        ChangeBtn.gameObject.SetActive(result);
    }

    #region 守护
    public void OnGuardClick(GameObject go)
    {
        // The guard chooser is not opened while HeroGuard is closed.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_NotOpen"));
            return;
        }
        // Heroes locked by other teams and the current picks are collected into a set, without
        // nulls or repeats, and passed to the chooser.
        HashSet<string> hero = new HashSet<string>();
        for (int i = 0, length = LockRoles.Count; i < length; i++)
        {
            if (LockRoles[i] == null)
                continue;
            hero.Add(LockRoles[i]);
        }

        foreach (var temp in ChooseRoleCache.Keys)
        {
            hero.Add(temp);
        }

        GetWidgets<HeroGuardChooseRoleFight>("HeroGuardView/HeroGuardChooseRoleFight", (v) =>
        {
            v.SetData(GuardHeros, hero, MaxGuardHero, ShowFight);
            // When the chooser view is destroyed, InitGuard(false) refreshes the icon and fighting
            // and reloads the list so guard locks appear on the rows.
            v.AddEvent(eEventName.ViewDestroy, (e) => InitGuard(false), false, false);
        }, transform.parent, false);
    }

    public void InitGuard(bool isinit = false)
    {
        // The team's enum value picks both the label key and the guard entry; for example, index 0
        // uses HeroGuard_FightTeamNum1 and GuardHeros[0]. An entry that is missing, empty or "0"
        // hides the icon.
        int index = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (index + 1));
        if (index < GuardHeros.Count && !string.IsNullOrEmpty(GuardHeros[index]) && !GuardHeros[index].Equals("0"))
        {
            RoleConfig roleConfig = GameConfig.get<RoleConfig>(GuardHeros[index]);
            mGuardIcon.transform.parent.gameObject.SetActive(true);
            mGuardIcon.load(roleConfig.icon, null, true);
        }
        else
            mGuardIcon.transform.parent.gameObject.SetActive(false);
        ShowFight(GuardHeros);
        // The list is reloaded only when not called during initialisation, where the caller
        // reloads it anyway.
        if (!isinit)
        {
            ScrollViewReLoad();
        }
    }

    public void SetMaxGuardHero(int count)
    {
        MaxGuardHero = count;
    }


    public virtual void ShowFight(List<string> guardhero)
    {
        if (guardhero == null)
            return;
        // One fighting value per team index from HeroGuardModel; a missing, empty or "0" entry
        // gives 0. The total then uses the live pick count, while LoadTeamFightLiking uses the
        // saved count.
        for (int i = 0; i < GuardFight.Length; i++)
        {
            int fight = 0;
            if (i < guardhero.Count)
            {
                if (!string.IsNullOrEmpty(guardhero[i]) && !guardhero[i].Equals("0"))
                    fight = HeroGuardModel.Inst.GetOneHeroFight(guardhero[i]);
            }
            GuardFight[i] = fight;
        }
        TeamFight.setText((mTeamFighting + GuardFight[(int)CurrentTeam] * ChooseRoleCache.Count).ToString());
    }

    public string[] GetGuardHero()
    {
        // Returns an array of exactly MaxGuardHero entries, padding with null or dropping extras;
        // for example, a maximum of 3 and a list of [a, null] gives [a, null, null].
        var temp = new string[MaxGuardHero];
        for (int i = 0; i < GuardHeros.Count; i++)
        {
            if (i < MaxGuardHero)
                temp[i] = GuardHeros[i];
        }
        return temp;
    }
    #endregion



}
