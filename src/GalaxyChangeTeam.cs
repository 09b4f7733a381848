/*
 * Panel for rearranging up to three teams of role slots in one of three modes: Guard, Battle or
 * GuildFight. Load records the mode and the close callback and takes a snapshot of the teams;
 * OnShow reads that mode, so Load has to run before the panel is shown. Clicking a row's Change
 * button makes it the source team, and clicking Choose on another row swaps the two through
 * GalaxyBattleModel and rebuilds only those rows. Save compares the model against the snapshot
 * and, for Guard and GuildFight, sends the lineup to the server before closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;
using Lorbebex;
using System;

public class GalaxyChangeTeam : BaseViewWidgets
{
    /// <summary>
    /// Finds the three team rows, the Close and Save buttons and the two slot templates.
    /// LoadRoleGrid clones those templates into each row's grid.
    /// </summary>
    public override void Init()
    {
        base.Init();
        TeamOneTrans = transform.Find("Content/TeamOne");
        TeamTwoTrans = transform.Find("Content/TeamTwo");
        TeamThreeTrans = transform.Find("Content/TeamThree");
        gClose = find<FUIButton>(transform, "Content/Close");
        gSave = find<FUIButton>(transform, "Content/Save");
        gRolePre = transform.Find("template/Role").gameObject;
        gNoRolePre = transform.Find("template/NoRole").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        // Close reports IsChange to the caller. IsChange becomes true after any swap in
        // OnTeamChoose, whether or not it was saved.
        gClose.OnClickCallback = (go) =>
        {
            if (gCloseCall != null) gCloseCall(IsChange);
            Close();
        };
        gSave.OnClickCallback = (go) =>
        {
            // Battle mode sends nothing to the server. It only retakes the snapshot, so later
            // comparisons start from the current arrangement.
            if (gCurrentType == Def.eChooseType.Battle)
            {
                CacheTeam();
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamSaveOk"));
            }
            else if (!GalaxyBattleModel.inst.CheckAllTeamChoose(gCurrentType, Def.eChooseTeam.Null))
            {
                // In Guard and GuildFight, if CheckAllTeamChoose fails, a tip is shown and nothing
                // is sent.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamCon"));
            }
            else
            {
                if (gCurrentType == Def.eChooseType.Guard)
                {
                    // The lineup is sent only when it differs from the snapshot. Otherwise a
                    // no-change tip is shown.
                    if (CheckTeamIsExchange())
                    {
                        List<string>[] currentTeam = GalaxyBattleModel.inst.GetTeamByType(gCurrentType);
                        GameNetBase.getNet<GalaxyBattleNet>().UpdateGuardTeam(currentTeam, null, (msg) =>
                        {
                            // Only an "r_ok" reply refreshes the snapshot and closes the panel.
                            // Closing calls the Close handler directly, so gCloseCall still
                            // receives IsChange.
                            if (msg.Cmd.Equals("r_ok"))
                            {
                                CacheTeam();
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamSaveOk"));
                                gClose.OnClickCallback(gClose.gameObject);
                            }
                        });
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamNoSaveTip"));
                    }
                }
                else if (gCurrentType == Def.eChooseType.GuildFight)
                {
                    // GuildFight compares the snapshot with GuildFightModel's BattleRoles, not
                    // with the GalaxyBattleModel team.
                    if (GuildFightModel.inst.CheckTeamIsExchange(gChangeBeforeTeam, GuildFightModel.inst.BattleRoles))
                    {
                        List<string>[] currentTeam = GalaxyBattleModel.inst.GetTeamByType(gCurrentType);
                        // This success callback takes no reply argument and checks no status
                        // before caching and closing.
                        GameNetBase.getNet<GuildFightNet>().AddLineupInfo(GuildFightModel.inst.GetRolesStr(), null, () =>
                        {
                            Log.l("===============>>     军团战上阵队伍改变队列");
                            CacheTeam();
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamSaveOk"));
                            gClose.OnClickCallback(gClose.gameObject);
                        });
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyTeamNoSaveTip"));
                    }
                }
            }
        };
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Guard and Battle always show all three rows in their resting state. GuildFight first
        // hides every row, then shows one row per BattleRoles entry, up to three. For example, a
        // Length of 2 shows TeamOne and TeamTwo only.
        switch (gCurrentType)
        {
            case Def.eChooseType.Guard:
            case Def.eChooseType.Battle:
                LoadTeam(Def.eChooseTeam.TeamOne, TeamOneTrans, true, false);
                LoadTeam(Def.eChooseTeam.TeamTwo, TeamTwoTrans, true, false);
                LoadTeam(Def.eChooseTeam.TeamThree, TeamThreeTrans, true, false);
                break;
            case Def.eChooseType.GuildFight:
                var num = GuildFightModel.inst.BattleRoles.Length;
                TeamOneTrans.gameObject.SetActive( false);
                TeamTwoTrans.gameObject.SetActive( false);
                TeamThreeTrans.gameObject.SetActive(false);
                if (num > 0)
                {
                    TeamOneTrans.gameObject.SetActive(true);
                    LoadTeam(Def.eChooseTeam.TeamOne, TeamOneTrans, true, false);
                }
                if (num > 1)
                {
                    TeamTwoTrans.gameObject.SetActive(true);
                    LoadTeam(Def.eChooseTeam.TeamTwo, TeamTwoTrans, true, false);
                }
                if (num > 2)
                {
                    TeamThreeTrans.gameObject.SetActive(true);
                    LoadTeam(Def.eChooseTeam.TeamThree, TeamThreeTrans, true, false);
                }
                break;

        }
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    public void Load(Def.eChooseType type, CallBack<Boolean> CloseCall)
    {
        gCurrentType = type;
        gCloseCall = CloseCall;
        // Taking the snapshot here means the save checks compare against the teams as they were
        // when the panel was loaded.
        CacheTeam();
    }

    /// <summary>
    /// 加载单队信息
    /// </summary>
    private void LoadTeam(Def.eChooseTeam team, Transform teamTrans, bool init, bool isChoose, bool isExchange = false)
    {
        // With init true, only the Change button is visible. With init false, the source row
        // (isChoose) shows Select and Change, and the other rows show Mask and Choose. The visible
        // overlay starts at alpha 0 and fades to 1 over one second.
        UISprite mask = find<UISprite>(teamTrans, "Mask");
        UISprite select = find<UISprite>(teamTrans, "Select");
        FUIButton change = find<FUIButton>(teamTrans, "Change");
        FUIButton choose = find<FUIButton>(teamTrans, "Choose");
        UIGrid grid = find<UIGrid>(teamTrans, "Grid");
        if (init)
        {
            mask.gameObject.SetActive(false);
            choose.gameObject.SetActive(false);
            change.gameObject.SetActive(true);
            select.gameObject.SetActive(false);
        }
        else
        {
            mask.alpha = 0;
            select.alpha = 0;
            mask.gameObject.SetActive(!isChoose);
            choose.gameObject.SetActive(!isChoose);
            change.gameObject.SetActive(isChoose);
            select.gameObject.SetActive(isChoose);
            if (!isChoose) TweenAlpha.Begin(mask.gameObject, 1f, 1f);
            if (isChoose) TweenAlpha.Begin(select.gameObject, 1f, 1f);
        }
        // The click handlers are reassigned on every call, so each row's closures always capture
        // that row's own team value.
        change.OnClickCallback = (go) =>
        {
            OnTeamChange(team);
        };
        choose.OnClickCallback = (go) =>
        {
            OnTeamChoose(team);
        };
        //切换后延迟加载队伍
        if (isExchange)
        {
            // LoadRoleGrid skips any grid that still has children, so clearing it is what forces
            // the rows to be rebuilt after a swap. When isExchange is false, the existing slots
            // are kept.
            Utils.clearChild(grid.transform);
            StartCoroutine(WaitLoadRoleGrid(grid, team));
        }
        else
        {
            LoadRoleGrid(grid, team);
        }
    }

    private IEnumerator WaitLoadRoleGrid(UIGrid grid, Def.eChooseTeam team)
    {
        // In a Unity coroutine, yielding an integer waits one frame; the value itself does not set
        // the delay.
        yield return 2;
        LoadRoleGrid(grid, team);
        yield return 1;
    }

    /// <summary>
    /// 加载队伍
    /// </summary>
    private void LoadRoleGrid(UIGrid grid, Def.eChooseTeam team)
    {
        // Adds one role slot per sid, then pads the row to five with empty slots. The first
        // battleNum of those empty slots are open and the rest are locked. For example, with 2
        // roles and GetTeamCanBattleNum of 4, battleNum is 2, so of 3 empty slots two are open and
        // one is locked. With five or more sids, no padding is added.
        if (grid.transform.childCount <= 0)
        {
            List<string> roleSids = GalaxyBattleModel.inst.GetTeamData(gCurrentType, team);
            for (int i = 0; i < roleSids.Count; i++)
            {
                GameObject role = NGUITools.AddChild(grid.gameObject, gRolePre);
                LoadRole(role.transform, roleSids[i]);
            }
            if (roleSids.Count < 5)
            {
                var battleNum = GalaxyBattleModel.inst.GetTeamCanBattleNum() - roleSids.Count;
                for (int i = 0; i < 5 - roleSids.Count; i++)
                {
                    GameObject noRole = NGUITools.AddChild(grid.gameObject, gNoRolePre);
                    LoadNoRole(noRole.transform, i + 1 <= battleNum);
                }
            }

            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// 加载角色
    /// </summary>
    void LoadRole(Transform r, string sid)
    {
        r.gameObject.SetActive(true);
        // Role data comes from the bag by sid, and every label and sprite below is filled from it.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
        Transform head = r.Find("hero");
        FUITexture headTexture = head.GetComponent<FUITexture>();
        headTexture.load(RoleSkinModel.inst.GetRoleHeadPath(roleData.baseData));
        find<FUILabel>(head, "lv").setText(roleData.Lv.ToString());
        find<UISprite>(head, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(roleData);
        GameUtils.SetPieceStageShow(head.Find("StagePlus"), GameUtils.GetRoleStageBgSpriteName(roleData.Sid).ToInt(), GameUtils.GetRoleStagePlusByRoleSid(roleData.Sid), false);

        GameObject starP = head.Find("starPrefab").gameObject;
        UIGrid starG = head.Find("starBack/starGrid").GetComponent<UIGrid>();
        // The star grid is cleared before the stars are added, so reusing a slot never leaves
        // extra stars. One star is added per Star level, each scaled to 0.55.
        Utils.clearChild(starG.transform);
        for (int i = 0; i < roleData.Star; i++)
        {
            GameObject star = NGUITools.AddChild(starG.gameObject, starP);
            star.SetActive(true);
            star.transform.localPosition = Vector3.zero;
            star.transform.localScale = Vector3.one * 0.55f;
        }
        starG.repositionNow = true;
        UISprite zw = find<UISprite>(r, "zw");
        zw.spriteName = GameUtils.GetRolePosSpriteName(roleData.baseData);

        UISprite attack = find<UISprite>(r, "attack");
        attack.spriteName = roleData.baseData.Corner;
    }

    /// <summary>
    /// 加载空角色
    /// </summary>
    void LoadNoRole(Transform r, bool isNoChoose)
    {
        r.gameObject.SetActive(true);
        GameObject NoChoose = r.Find("NoChoose").gameObject;
        GameObject Lock = r.Find("Lock").gameObject;
        // Exactly one of NoChoose and Lock is visible. NoChoose marks a slot that can still be
        // filled, and Lock marks one beyond the allowed battle count.
        NoChoose.SetActive(isNoChoose);
        Lock.SetActive(!isNoChoose);

    }

    /// <summary>
    /// 队伍切换
    /// </summary>
    private void OnTeamChange(Def.eChooseTeam team)
    {
        // Clicking Change again on the source row cancels the selection and puts every row back
        // into its resting state. Any other row becomes the new source.
        if (gCurrentChangeTeam == team)
        {
            gCurrentChangeTeam = Def.eChooseTeam.Null;
            LoadTeam(Def.eChooseTeam.TeamOne, TeamOneTrans, true, false);
            LoadTeam(Def.eChooseTeam.TeamTwo, TeamTwoTrans, true, false);
            LoadTeam(Def.eChooseTeam.TeamThree, TeamThreeTrans, true, false);
        }
        else
        {
            gCurrentChangeTeam = team;
            // These calls leave isExchange false, so the existing role slots stay and only the
            // button and overlay state changes.
            LoadTeam(Def.eChooseTeam.TeamOne, TeamOneTrans, false, team == Def.eChooseTeam.TeamOne);
            LoadTeam(Def.eChooseTeam.TeamTwo, TeamTwoTrans, false, team == Def.eChooseTeam.TeamTwo);
            LoadTeam(Def.eChooseTeam.TeamThree, TeamThreeTrans, false, team == Def.eChooseTeam.TeamThree);
        }
    }

    /// <summary>
    /// 队伍选择
    /// </summary>
    private void OnTeamChoose(Def.eChooseTeam team)
    {
        // The model swaps the source and target teams first. Then only the two rows involved are
        // rebuilt with isExchange true, and the target is drawn as the new source. For example,
        // with TeamOne as source and TeamThree chosen, TeamOne gets Mask and Choose, TeamThree
        // gets Select and Change, and TeamTwo is left as it was.
        GalaxyBattleModel.inst.ExChangeTeam(gCurrentType, gCurrentChangeTeam, team);
        if (gCurrentChangeTeam == Def.eChooseTeam.TeamOne || team == Def.eChooseTeam.TeamOne)
            LoadTeam(Def.eChooseTeam.TeamOne, TeamOneTrans, false, team == Def.eChooseTeam.TeamOne, true);
        if (gCurrentChangeTeam == Def.eChooseTeam.TeamTwo || team == Def.eChooseTeam.TeamTwo)
            LoadTeam(Def.eChooseTeam.TeamTwo, TeamTwoTrans, false, team == Def.eChooseTeam.TeamTwo, true);
        if (gCurrentChangeTeam == Def.eChooseTeam.TeamThree || team == Def.eChooseTeam.TeamThree)
            LoadTeam(Def.eChooseTeam.TeamThree, TeamThreeTrans, false, team == Def.eChooseTeam.TeamThree, true);
        IsChange = true;
        // The chosen team becomes the source, so the next Choose swaps starting from that team.
        gCurrentChangeTeam = team;
    }

    /// <summary>
    /// 判断队伍是否已更换
    /// </summary>
    bool CheckTeamIsExchange()
    {
        List<string>[] currentTeam = GalaxyBattleModel.inst.GetTeamByType(gCurrentType);
        bool isExchange = false;
        // Returns false if either the snapshot or the current team is null.
        if (gChangeBeforeTeam != null && currentTeam != null)
        {
            isExchange = GalaxyBattleModel.inst.CheckTeamIsExchange(gChangeBeforeTeam, currentTeam);
        }
        return isExchange;
    }

    void CacheTeam()
    {
        // Array.Clone copies only the outer array. The inner List<string> objects are the same
        // references the model holds.
        gChangeBeforeTeam = (List<string>[])GalaxyBattleModel.inst.GetTeamByType(gCurrentType).Clone();
    }

    /// <summary>
    /// Source team of the pending swap, or Null when no row is selected.
    /// </summary>
    Def.eChooseTeam gCurrentChangeTeam = Def.eChooseTeam.Null;
    private Def.eChooseType gCurrentType;
    private bool IsChange = false;
    /// <summary>
    /// Snapshot that the save checks compare against. It is set by Load and retaken after each
    /// successful save.
    /// </summary>
    private List<string>[] gChangeBeforeTeam;
    private FUIButton gClose, gSave;
    private Transform TeamOneTrans, TeamTwoTrans, TeamThreeTrans;
    private GameObject gRolePre, gNoRolePre;
    /// <summary>
    /// 关闭触发
    /// </summary>
    private CallBack<Boolean> gCloseCall;
}
