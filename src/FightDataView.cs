/*
 * Shows a post-battle panel that lists both sides' units, each with a bar for the damage it dealt
 * or the damage it took. updateUI clears the grids and resets the scroll panel, then ShowUI builds
 * heroDatas and enemyDatas from BattleSceneManager.inst.RoleBattleLog. It then overlays level,
 * stage and star from the current mode's model and creates the portrait rows through Load.
 * ContertmaxHarm must run after both lists are final and before LoadSlider, because every bar is
 * scaled against the shared maxHarm. Either arrow button flips the display mode and rebuilds
 * everything.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FightDataView : BaseView
{

    /// <summary>
    /// Selects which value the bars show, HitHurtValue or BeHitHurtValue, and which pair of title
    /// texts updateUI sets.
    /// </summary>
    private enum FightDataShowType
    {
        FDST_HitHurt, // 输出伤害
        FDST_BeHitHurt, // 承受伤害
    }
    // 缓存属性
    private float maxHarm; // 最大输出伤害
    /// <summary>
    /// Scrolling panel that holds the three grids; updateUI moves it back to a fixed local position
    /// with zero clip offset before every rebuild.
    /// </summary>
    private UIPanel Sv; // 容器
    private UIGrid heros; // 我们的英雄 
    private UIGrid enemys; // 敌敌人
    private UIGrid fenge; // 分割线
    private FUIButton closeBtn; // 关闭	
    private FUIButton LeftButtonSprite; // 左按钮
    private FUIButton RightButtonSprite; // 右按钮

    /// <summary>
    /// Inactive templates found in Awake; Load clones myItem or enemyItem once per unit,
    /// LoadFengexian clones line once per row, and each clone is then activated.
    /// </summary>
    private GameObject myItem;      //我们的英雄
    private GameObject enemyItem;   //敌人的英雄
    GameObject line;                //分割线
    /// <summary>
    /// Rebuilt by ShowUI on every refresh; ContertmaxHarm and LoadSlider read both lists only after
    /// ShowUI has finished filtering and overlaying them.
    /// </summary>
    List<HarmData> heroDatas;       //我方英雄数据
    List<HarmData> enemyDatas;      //敌方英雄数据
    private FUILabel myTitle;        //伤害/承受伤害 ui
    private FUILabel enemyTitle;     //伤害/承受伤害 ui
    /// <summary>
    /// Set only in the SHARASOJYU mode with IsChangeTeam, where our units go into the enemys grid
    /// and the opponents into heros. LoadSlider must search the same swapped grids, or its Find by
    /// Uid returns nothing and the bars stay unset.
    /// </summary>
    private bool mIsChange = false;//是否交换为伤害
    // 内部数据
    public class HarmData
    {
        /// <summary>
        /// Key of the battle log entry; LoadSlider uses it only in log output, while rows are
        /// matched by m_info.Uid.
        /// </summary>
        public string m_sid;
        public BattleRoleLogInfo m_info;
        /// <summary>
        /// Stage and star drawn on the portrait, for units of either side despite the name.
        /// ConvertData copies them from the log, mode overlays may replace them, and Load falls
        /// back to the role config when they are 0 or less.
        /// </summary>
        public int enemyStage = 0;
        public int enemyStar = 0;

        public HarmData(string _sid, BattleRoleLogInfo _info)
        {
            m_sid = _sid;
            m_info = _info;
        }
    }

    /// <summary>
    /// OnShow resets this to FDST_HitHurt, so the panel always opens on damage dealt.
    /// </summary>
    FightDataShowType m_showType = FightDataShowType.FDST_HitHurt;

    /// <summary>
    /// The prefab must contain these child paths: transform.Find returns null for a missing child,
    /// and reading gameObject on that null throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        myItem = transform.Find("myItem").gameObject;
        enemyItem = transform.Find("enemyItem").gameObject;
        line = transform.Find("line").gameObject;
        Sv = this.find<UIPanel>(transform, "Content/Scroll");
        heros = this.find<UIGrid>(transform, "Content/Scroll/my");
        enemys = this.find<UIGrid>(transform, "Content/Scroll/enemy");
        fenge = this.find<UIGrid>(transform, "Content/Scroll/fenge");
        closeBtn = this.find<FUIButton>(transform, "Content/close");
        LeftButtonSprite = this.find<FUIButton>(transform, "Content/LeftButtonSprite");
        RightButtonSprite = this.find<FUIButton>(transform, "Content/RightButtonSprite");
        myTitle = this.find<FUILabel>(transform, "Content/myTitle");
        enemyTitle = this.find<FUILabel>(transform, "Content/enemyTitle");
        // Routes the base view's close callback to the same handler as the close button.
        CloseCallBack = OnCloseClick;
    }

    /// <summary>
    /// Button callbacks are wired here, after Awake has resolved the buttons.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        closeBtn.OnClickCallbackEnabledBtn = OnCloseClick;
        LeftButtonSprite.OnClickCallback = OnLeftClicked;
        RightButtonSprite.OnClickCallback = OnRightClicked;
    }
    protected override void OnShow()
    {
        base.OnShow();
        m_showType = FightDataShowType.FDST_HitHurt;
        updateUI();
    }

    /// <summary>
    /// Sets the two titles for the current mode, then clears every row, portrait and divider from
    /// the previous build, so ShowUI adds to empty grids.
    /// </summary>
    private void updateUI()
    {
        if (m_showType == FightDataShowType.FDST_HitHurt)
        {
            myTitle.text = Lang.get("FightDataView_tips1");
            enemyTitle.text = Lang.get("FightDataView_tips2");
        }
        else if (m_showType == FightDataShowType.FDST_BeHitHurt)
        {
            myTitle.text = Lang.get("FightDataView_tips3");
            enemyTitle.text = Lang.get("FightDataView_tips4");

        }
        GameUtils.TransfClearChilds(fenge.transform);
        GameUtils.TransfClearChilds(heros.transform);
        GameUtils.TransfClearChilds(enemys.transform);
        // Puts the scroll back to its starting state before new content is added. A SpringPanel,
        // if present, is disabled so an animation still running from an earlier drag does not pull
        // the panel away from this position.
        Sv.transform.localPosition = new Vector3(0, -4, 0);
        Sv.clipOffset = Vector2.zero;
        SpringPanel spring = Sv.GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }

        ShowUI();
    }

    /// <summary>
    /// Galaxy and HonourWar_Sifting take members from the scene's team arrays, and SpaceTimeBattle2
    /// filters the log by company. GalaxyRTPVP and ThreeWorldPVP choose log sides by camp, and
    /// every other mode takes log sides 0 and 1 whole. PVP, ServerWar and the TeamServerWar types
    /// create their rows inside their helper methods, so the generic Load at the end is skipped for
    /// them.
    /// </summary>
    private void ShowUI()
    {
        // 加载敌我双方人员
        Dictionary<string, BattleRoleLogInfo> hero = null;
        Dictionary<string, BattleRoleLogInfo> enemy = null;
        // ConvertData reads LevelDB.type again for its own per-side filtering.
        Def.eSceneType type = BattleSceneManager.inst.LevelDB.type;
        RoleSkinModel skinModel = RoleSkinModel.inst;
        if (type == Def.eSceneType.Galaxy)
        {
            hero = new Dictionary<string, BattleRoleLogInfo>();
            enemy = new Dictionary<string, BattleRoleLogInfo>();
            int index = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex;
            BattleSystem.BattleRoleData[] ourHeros = BattleSceneManager.inst.Scene.MyRoles[index][0];
            for (int i = 0; i < ourHeros.Length; i++)
            {
                // Dictionary.Add throws on a repeated Uid, and the log indexer throws
                // KeyNotFoundException when a scene role has no entry in RoleBattleLog[0], so the
                // scene team and the log must agree.
                hero.Add(ourHeros[i].Uid, BattleSceneManager.inst.RoleBattleLog[0][ourHeros[i].Uid]);
            }
            BattleSystem.BattleRoleData[] oppoentRoles = BattleSceneManager.inst.Scene.EnemyRoles[index][0];
            for (int j = 0; j < oppoentRoles.Length; j++)
            {
                enemy.Add(oppoentRoles[j].Uid, BattleSceneManager.inst.RoleBattleLog[1][oppoentRoles[j].Uid]);
            }
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            // For NPC opponents, the team definition of the current company supplies level, stage
            // and star. Each unit takes only the first team entry with the same Sid; units with no
            // match keep the values copied in ConvertData.
            if (GalaxyBattleModel.inst.CurrentOpponentRole.IsNpc)
            {
                List<TeamFightRole> teams = GalaxyBattleModel.inst.CurrentOpponentRole.Teams[index];
                if (teams != null && teams.Count > 0)
                {
                    for (int i = 0; i < enemyDatas.Count; i++)
                    {
                        for (int j = 0; j < teams.Count; j++)
                        {
                            if (enemyDatas[i].m_info.Sid.Equals(teams[j].id))
                            {
                                // The team entry holds level as a string, converted here with
                                // StrToInt.
                                enemyDatas[i].m_info.Lv = teams[j].level.StrToInt();
                                enemyDatas[i].enemyStage = teams[j].stage;
                                enemyDatas[i].enemyStar = teams[j].star;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else if (type == Def.eSceneType.SpaceTimeBattle2)
        {
            // Only entries of the current company index are kept on each side; with index 2, a log
            // holding companies 1, 2 and 3 yields only the company-2 units.
            int teamID = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex;

            hero = new Dictionary<string, BattleRoleLogInfo>();
            foreach (var item in BattleSceneManager.inst.RoleBattleLog[0])
            {
                if (item.Value.CompanyIndex == teamID)
                    hero.Add(item.Key, item.Value);
            }

            enemy = new Dictionary<string, BattleRoleLogInfo>();
            foreach (var item in BattleSceneManager.inst.RoleBattleLog[1])
            {
                if (item.Value.CompanyIndex == teamID)
                    enemy.Add(item.Key, item.Value);
            }

            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
        }
        else if (type == Def.eSceneType.ArenaMore)
        {
            // Uses both logs whole; ConvertData still drops units with config type 5 and, on our
            // side, units whose m_roleType is not 0.
            hero = BattleSceneManager.inst.RoleBattleLog[0];
            enemy = BattleSceneManager.inst.RoleBattleLog[1];
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            if (ArenaMoreModel.Inst.CurrentInfo != null)
            {
                // Starting and substitute opponents are merged into one list with starters first.
                // The inner loop breaks on the first match, so a Sid present in both is resolved
                // from the starter entry.
                List<ArenaMoreOpponentRoleInfo> infos = new List<ArenaMoreOpponentRoleInfo>();
                List<ArenaMoreOpponentRoleInfo> firstInfos = ArenaMoreModel.Inst.CurrentInfo.oppoentFirstRoleInfos;
                List<ArenaMoreOpponentRoleInfo> subInfos = ArenaMoreModel.Inst.CurrentInfo.oppoentSubRoleInfos;
                for (int i = 0; i < firstInfos.Count; i++)
                {
                    infos.Add(firstInfos[i]);
                }
                for (int i = 0; i < subInfos.Count; i++)
                {
                    infos.Add(subInfos[i]);
                }

                if (infos.Count > 0)
                {
                    for (int i = 0; i < enemyDatas.Count; i++)
                    {
                        for (int j = 0; j < infos.Count; j++)
                        {
                            if (enemyDatas[i].m_info.Sid.Equals(infos[j].roleSid))
                            {
                                enemyDatas[i].m_info.Lv = infos[j].level.StrToInt();
                                enemyDatas[i].enemyStage = infos[j].stage;
                                enemyDatas[i].enemyStar = infos[j].star;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else if (type == Def.eSceneType.HonourWar_Sifting)
        {
            // Same steps as the Galaxy branch, but the opponent teams come from the rival in
            // HonourWarModel and are applied whenever that rival exists.
            hero = new Dictionary<string, BattleRoleLogInfo>();
            enemy = new Dictionary<string, BattleRoleLogInfo>();
            int index = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex;
            BattleSystem.BattleRoleData[] ourHeros = BattleSceneManager.inst.Scene.MyRoles[index][0];
            for (int i = 0; i < ourHeros.Length; i++)
            {
                hero.Add(ourHeros[i].Uid, BattleSceneManager.inst.RoleBattleLog[0][ourHeros[i].Uid]);
            }
            BattleSystem.BattleRoleData[] oppoentRoles = BattleSceneManager.inst.Scene.EnemyRoles[index][0];
            for (int j = 0; j < oppoentRoles.Length; j++)
            {
                enemy.Add(oppoentRoles[j].Uid, BattleSceneManager.inst.RoleBattleLog[1][oppoentRoles[j].Uid]);
            }
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            if (HonourWarModel.inst.siftingRival != null)
            {
                List<TeamFightRole> teams = HonourWarModel.inst.siftingRival.Teams[index];
                if (teams != null && teams.Count > 0)
                {
                    for (int i = 0; i < enemyDatas.Count; i++)
                    {
                        for (int j = 0; j < teams.Count; j++)
                        {
                            if (enemyDatas[i].m_info.Sid.Equals(teams[j].id))
                            {
                                enemyDatas[i].m_info.Lv = teams[j].level.StrToInt();
                                enemyDatas[i].enemyStage = teams[j].stage;
                                enemyDatas[i].enemyStar = teams[j].star;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else if (type == Def.eSceneType.PVP)
        {
            hero = BattleSceneManager.inst.RoleBattleLog[0];
            enemy = BattleSceneManager.inst.RoleBattleLog[1];

            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            // LoadPVP also creates the rows for this mode. If currentFightRole is null, no rows
            // are created at all, because the generic Load below is skipped for PVP.
            if (ArenaModel.Inst.currentFightRole != null)
            {
                LoadPVP(type);
            }
        }
        else if (type == Def.eSceneType.SHARASOJYU)
        {
            hero = BattleSceneManager.inst.RoleBattleLog[0];
            enemy = BattleSceneManager.inst.RoleBattleLog[1];

            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            if (SharasojyuModel.s_instance.m_currentOpponentInfo != null)
            {
                // The three lists are read at the same index j, so the level and star lists must
                // line up with the Sid list and be at least as long.
                List<string> heroSidList = SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroSIDList;
                List<int> heroLvList = SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroLvList;
                List<int> heroStarsList = SharasojyuModel.s_instance.m_currentOpponentInfo.m_heroStarsList;
                if (heroSidList != null && heroSidList.Count > 0)
                {
                    for (int i = 0; i < enemyDatas.Count; i++)
                    {
                        for (int j = 0; j < heroSidList.Count; j++)
                        {
                            if (enemyDatas[i].m_info.Sid.Equals(heroSidList[j]))
                            {
                                enemyDatas[i].m_info.Lv = heroLvList[j];
                                // Stage is set to 1 for every matched unit; no stage list is read
                                // in this mode.
                                enemyDatas[i].enemyStage = 1;
                                enemyDatas[i].enemyStar = heroStarsList[j];
                                break;
                            }
                        }
                    }
                }
            }
        }
        else if (type == Def.eSceneType.GalaxyRTPVP)
        {
            // MineCamp gives the log index that belongs to the player: with camp 1, our side is
            // RoleBattleLog[1] and the opponent is RoleBattleLog[1 - 1] = RoleBattleLog[0]. Any
            // value outside 0..1 is logged and the method returns, leaving the cleared grids
            // without rows, bars or dividers.
            int index = BattleSceneManager.inst.PVPNetMng.MineCamp;
            if (index < 0 || index > 1)
            {
                Log.l($"=====>> 错误的阵营标识：{index}");
                return;
            }
            hero = BattleSceneManager.inst.RoleBattleLog[index];
            enemy = BattleSceneManager.inst.RoleBattleLog[1 - index];
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            // Every team of the current player is scanned in turn, so a unit whose Sid appears in
            // several teams ends up with the values of the last team that contains it.
            if (GalaxyRTPVPModel.Inst.CurrentPlayer != null)
            {
                for (int i = 0; i < GalaxyRTPVPModel.Inst.CurrentPlayer.Teams.Length; i++)
                {
                    List<TeamFightRole> teams = GalaxyRTPVPModel.Inst.CurrentPlayer.Teams[i];
                    if (teams != null && teams.Count > 0)
                    {
                        for (int j = 0; j < heroDatas.Count; j++)
                        {
                            for (int k = 0; k < teams.Count; k++)
                            {
                                if (heroDatas[j].m_info.Sid.Equals(teams[k].id))
                                {
                                    heroDatas[j].m_info.Lv = teams[k].level.StrToInt();
                                    heroDatas[j].enemyStage = teams[k].stage;
                                    heroDatas[j].enemyStar = teams[k].star;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (GalaxyRTPVPModel.Inst.CurrentOpponen != null)
            {
                for (int i = 0; i < GalaxyRTPVPModel.Inst.CurrentOpponen.Teams.Length; i++)
                {
                    List<TeamFightRole> teams = GalaxyRTPVPModel.Inst.CurrentOpponen.Teams[i];
                    if (teams != null && teams.Count > 0)
                    {
                        for (int j = 0; j < enemyDatas.Count; j++)
                        {
                            for (int k = 0; k < teams.Count; k++)
                            {
                                if (enemyDatas[j].m_info.Sid.Equals(teams[k].id))
                                {
                                    enemyDatas[j].m_info.Lv = teams[k].level.StrToInt();
                                    enemyDatas[j].enemyStage = teams[k].stage;
                                    enemyDatas[j].enemyStar = teams[k].star;
                                    break;
                                }
                            }
                        }
                    }
                }
            }


        }
        else if (type == Def.eSceneType.ThreeWorldPVP)
        {
            int index = BattleSceneManager.inst.PVPNetMng.MineCamp;
            if (index < 0 || index > 1)
            {
                Log.l($"=====>> 错误的阵营标识：{index}");
                return;
            }
            hero = BattleSceneManager.inst.RoleBattleLog[index];
            enemy = BattleSceneManager.inst.RoleBattleLog[1 - index];
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            // Same team matching as the GalaxyRTPVP branch, with both players read from
            // ThreeWorldModel.
            var model = ThreeWorldModel.inst;
            if (model.CurrentPlayer != null)
            {
                for (int i = 0; i < model.CurrentPlayer.Teams.Length; i++)
                {
                    List<TeamFightRole> teams = model.CurrentPlayer.Teams[i];
                    if (teams != null && teams.Count > 0)
                    {
                        for (int j = 0; j < heroDatas.Count; j++)
                        {
                            for (int k = 0; k < teams.Count; k++)
                            {
                                if (heroDatas[j].m_info.Sid.Equals(teams[k].id))
                                {
                                    heroDatas[j].m_info.Lv = teams[k].level.StrToInt();
                                    heroDatas[j].enemyStage = teams[k].stage;
                                    heroDatas[j].enemyStar = teams[k].star;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (model.CurrentOpponen != null)
            {
                for (int i = 0; i < model.CurrentOpponen.Teams.Length; i++)
                {
                    List<TeamFightRole> teams = model.CurrentOpponen.Teams[i];
                    if (teams != null && teams.Count > 0)
                    {
                        for (int j = 0; j < enemyDatas.Count; j++)
                        {
                            for (int k = 0; k < teams.Count; k++)
                            {
                                if (enemyDatas[j].m_info.Sid.Equals(teams[k].id))
                                {
                                    enemyDatas[j].m_info.Lv = teams[k].level.StrToInt();
                                    enemyDatas[j].enemyStage = teams[k].stage;
                                    enemyDatas[j].enemyStar = teams[k].star;
                                    break;
                                }
                            }
                        }
                    }
                }
            }


        }
        else if (type == Def.eSceneType.HonourWar_Finals)
        {
            // The record's player1 is treated as our side and player2 as the opponent; the
            // record's quality becomes the displayed stage.
            hero = BattleSceneManager.inst.RoleBattleLog[0];
            enemy = BattleSceneManager.inst.RoleBattleLog[1];
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            MyList<HonourWarRivalRole> teamInfo;
            // Each side is overlaid only when the record and that player exist; otherwise it keeps
            // the values from ConvertData.
            if (HonourWarModel.inst.currentRecord != null && HonourWarModel.inst.currentRecord.player1 != null)
            {
                teamInfo = HonourWarModel.inst.currentRecord.player1.teamInfo;
                for (int i = 0; i < heroDatas.Count; i++)
                {
                    for (int j = 0; j < teamInfo.size; j++)
                    {
                        string heroSid = teamInfo[j].sid;
                        if (heroDatas[i].m_info.Sid.Equals(heroSid))
                        {
                            heroDatas[i].m_info.Lv = teamInfo[j].lv;
                            heroDatas[i].enemyStage = teamInfo[j].quality;
                            heroDatas[i].enemyStar = teamInfo[j].star;
                            break;
                        }
                    }
                }
            }

            if (HonourWarModel.inst.currentRecord != null && HonourWarModel.inst.currentRecord.player2 != null)
            {
                teamInfo = HonourWarModel.inst.currentRecord.player2.teamInfo;
                for (int i = 0; i < enemyDatas.Count; i++)
                {
                    for (int j = 0; j < teamInfo.size; j++)
                    {
                        string heroSid = teamInfo[j].sid;
                        if (enemyDatas[i].m_info.Sid.Equals(heroSid))
                        {
                            enemyDatas[i].m_info.Lv = teamInfo[j].lv;
                            enemyDatas[i].enemyStage = teamInfo[j].quality;
                            enemyDatas[i].enemyStar = teamInfo[j].star;
                            break;
                        }
                    }
                }
            }
        }
        else if (type == Def.eSceneType.ServerWar)
        {
            hero = BattleSceneManager.inst.RoleBattleLog[0];
            enemy = BattleSceneManager.inst.RoleBattleLog[1];
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            // LoadServerWar overlays both sides and creates the rows for this mode.
            LoadServerWar(type);
        }
        else if (type == Def.eSceneType.TeamServerWarGroup
            || type == Def.eSceneType.TeamServerWarFinal)
        {
            hero = BattleSceneManager.inst.RoleBattleLog[0];
            enemy = BattleSceneManager.inst.RoleBattleLog[1];
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
            // SetTeamServerWar filters both sides to the current company, overlays the team data
            // and creates the rows; it returns without creating rows when no loading info exists.
            SetTeamServerWar(type);
        }
        else
        {
            hero = BattleSceneManager.inst.RoleBattleLog[0];
            enemy = BattleSceneManager.inst.RoleBattleLog[1];
            heroDatas = ConvertData(hero, RoleType.Hero);
            enemyDatas = ConvertData(enemy, RoleType.Enemy);
        }
        // 计算数值最大的
        ContertmaxHarm();
        mIsChange = false;


        // 放入容器中
        if (!(type == Def.eSceneType.PVP
            || type == Def.eSceneType.ServerWar
            || type == Def.eSceneType.TeamServerWarGroup
            || type == Def.eSceneType.TeamServerWarFinal))
        {
            // Rows are created here for every mode except the four whose helpers already called
            // Load. In the swapped SHARASOJYU case, our units go into enemys with the enemy
            // template and the fight-data branch of Load, and the opponents go into heros with the
            // bag branch.
            if (type == Def.eSceneType.SHARASOJYU && SharasojyuModel.s_instance.IsChangeTeam)
            {
                mIsChange = true;
                Load(heroDatas, enemys, true, type, true);
                Load(enemyDatas, heros, false, type, false);
            }
            else
            {
                Load(heroDatas, heros, false, type, false);
                Load(enemyDatas, enemys, true, type, true);
            }
        }

        // One divider per row of the longer side; 5 heroes and 3 enemies give 5 lines.
        LoadFengexian(heroDatas.Count >= enemyDatas.Count ? heroDatas.Count : enemyDatas.Count);
        // Each list's bars are looked up by Uid in the grid that received its rows, matching the
        // placement chosen above.
        if (!mIsChange)
        {
            LoadSlider(heroDatas, heros.transform);
            LoadSlider(enemyDatas, enemys.transform);
        }
        else
        {
            LoadSlider(heroDatas, enemys.transform);
            LoadSlider(enemyDatas, heros.transform);
        }
    }
    /// <summary>
    /// 左边按钮事件
    /// </summary>
    /// <param name="obj"></param>
    private void OnLeftClicked(GameObject obj)
    {
        // Either arrow toggles between the two modes and rebuilds the whole panel, so rows and
        // bars are recreated rather than updated.
        if (m_showType == FightDataShowType.FDST_HitHurt)
        {
            m_showType = FightDataShowType.FDST_BeHitHurt;
        }
        else if (m_showType == FightDataShowType.FDST_BeHitHurt)
        {
            m_showType = FightDataShowType.FDST_HitHurt;
        }
        updateUI();
    }

    /// <summary>
    /// 右边按钮事件
    /// </summary>
    /// <param name="obj"></param>
    private void OnRightClicked(GameObject obj)
    {
        // Same toggle as the left arrow; with only two modes, either direction reaches the other
        // one.
        if (m_showType == FightDataShowType.FDST_HitHurt)
        {
            m_showType = FightDataShowType.FDST_BeHitHurt;
        }
        else if (m_showType == FightDataShowType.FDST_BeHitHurt)
        {
            m_showType = FightDataShowType.FDST_HitHurt;
        }
        updateUI();
    }
    /// <summary>
    /// 加载分割线
    /// </summary>
    /// <param name="count"></param>
    void LoadFengexian(int count)
    {
        // Divider clones are parented to the fenge grid, and repositionNow asks the grid to lay
        // them out again.
        for (int i = 0; i < count; i++)
        {
            var childGo = NGUITools.AddChild(fenge.gameObject, line);
            childGo.SetActive(true);
        }
        fenge.repositionNow = true;
    }
    /// <summary>
    /// 计算最大伤害
    /// </summary>
    void ContertmaxHarm()
    {
        // Takes the largest value of the current mode across both sides together, so both columns
        // share one scale. With our values 1200 and 800 and theirs 1500, maxHarm is 1500 and every
        // bar is set against 1500. It starts at 0, so empty lists or all-zero values leave it at
        // 0.
        maxHarm = 0;
        if (m_showType == FightDataShowType.FDST_HitHurt)
        {
            for (int i = 0; i < heroDatas.Count; i++)
            {
                if (maxHarm < heroDatas[i].m_info.HitHurtValue)
                {
                    maxHarm = heroDatas[i].m_info.HitHurtValue;
                }
            }
            for (int i = 0; i < enemyDatas.Count; i++)
            {
                if (maxHarm < enemyDatas[i].m_info.HitHurtValue)
                {
                    maxHarm = enemyDatas[i].m_info.HitHurtValue;
                }
            }
        }
        else if (m_showType == FightDataShowType.FDST_BeHitHurt)
        {
            for (int i = 0; i < heroDatas.Count; i++)
            {
                if (maxHarm < heroDatas[i].m_info.BeHitHurtValue)
                {
                    maxHarm = heroDatas[i].m_info.BeHitHurtValue;
                }
            }
            for (int i = 0; i < enemyDatas.Count; i++)
            {
                if (maxHarm < enemyDatas[i].m_info.BeHitHurtValue)
                {
                    maxHarm = enemyDatas[i].m_info.BeHitHurtValue;
                }
            }
        }
    }
    /// <summary>
    /// 加载英雄
    /// </summary>
    /// <param name="datas"></param>
    /// <param name="go"></param>
    private void Load(List<HarmData> datas, UIGrid go, bool isEnemy, Def.eSceneType type, bool isenemyItem)
    {
        // Creates one row per entry in list order, names it after the unit's Uid so LoadSlider can
        // find it, and fills a CommonHeroItem portrait. isEnemy chooses where stage, star and
        // level come from, while isenemyItem only chooses the row template. They differ in the
        // helper methods, which pass true for isEnemy on our side so the overlaid values are
        // drawn.
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject g = null;
            if (isenemyItem)
            {
                g = NGUITools.AddChild(go.gameObject, enemyItem);
            }
            else
            {
                g = NGUITools.AddChild(go.gameObject, myItem);
            }
            g.SetActive(true);

            // Uids should be unique within a grid, because Transform.Find in LoadSlider returns
            // the first child with a matching name.
            g.name = datas[i].m_info.Uid;
            GameObject heroTransform = g.transform.Find("hero").gameObject;
            // The portrait is cloned from the shared template stored under "Hero" in
            // ViewInfo.TransfDic and placed under the row's hero child.
            GameObject heroItem = NGUITools.AddChild(heroTransform, ViewInfo.TransfDic["Hero"].gameObject);
            CommonHeroItem item02 = heroItem.AddComponent<CommonHeroItem>();
            item02.gameObject.SetActive(true);
            // The role config supplies the fallback stage and star, and the Sid used for the
            // FighterEx and bag lookups.
            RoleConfig cfg = GameConfig.get<RoleConfig>(datas[i].m_info.Sid);
            // Portrait values come from the fight data for enemy units, and on our side in every mode
            // but the listed ones, where our units take them from the bag.
            if (isEnemy
                || (type != Def.eSceneType.ThreeWorldPVP
                && type != Def.eSceneType.HonourWar_Finals
                && type != Def.eSceneType.SummitPVPNetMult
                && type != Def.eSceneType.SummitPVPNetSolo
                && type != Def.eSceneType.SpaceTimeBattle))
            {
                // FighterEx units take stage, star and level from the FighterExNpcConfig for the
                // role Sid. Without that config they show the role's original stage and star at
                // level 80 with no skin. continue ends this row, since its portrait is complete.
                if (type == Def.eSceneType.FighterEx)
                {
                    var fighterExNpcCfg = GameConfig.get<FighterExNpcConfig>(cfg.Sid);
                    if (fighterExNpcCfg != null)
                    {
                        item02.OnRefresh(new HeroItemInfo()
                        {
                            RoleCfg = cfg,
                            Stage = fighterExNpcCfg.stage,
                            Star = fighterExNpcCfg.star,
                            Lv = fighterExNpcCfg.lv,
                            ShowStar = true,
                            ShowStage = true,
                            ShowLv = true,
                            SkinSid = datas[i].m_info.SkinSid,
                            HeroSid = datas[i].m_info.HeroSid
                        });
                    }
                    else
                    {
                        item02.OnRefresh(new HeroItemInfo()
                        {
                            RoleCfg = cfg,
                            Stage = cfg.originalStage,
                            Star = cfg.originalStar,
                            Lv = 80,
                            ShowStar = true,
                            ShowStage = true,
                            ShowLv = true,
                            HeroSid = cfg.Sid
                        });
                    }
                    continue;
                }
                // A value of 0 or less means nothing supplied it; for example, enemyStage 0 with
                // originalStage 3 shows stage 3. Level is used as stored.
                int stage = datas[i].enemyStage > 0 ? datas[i].enemyStage : cfg.originalStage;
                int star = datas[i].enemyStar > 0 ? datas[i].enemyStar : cfg.originalStar;
                item02.OnRefresh(new HeroItemInfo()
                {
                    RoleCfg = cfg,
                    Stage = stage,
                    Star = star,
                    Lv = datas[i].m_info.Lv,
                    ShowStar = true,
                    ShowStage = true,
                    ShowLv = true,
                    SkinSid = datas[i].m_info.SkinSid,
                    HeroSid = datas[i].m_info.HeroSid
                });
            }
            else
            {
                if (type == Def.eSceneType.FighterEx)
                {
                    var fighterExNpcCfg = GameConfig.get<FighterExNpcConfig>(cfg.Sid);
                    if (fighterExNpcCfg != null)
                    {
                        item02.OnRefresh(new HeroItemInfo()
                        {
                            RoleCfg = cfg,
                            Stage = fighterExNpcCfg.stage,
                            Star = fighterExNpcCfg.star,
                            Lv = fighterExNpcCfg.lv,
                            ShowStar = true,
                            ShowStage = true,
                            ShowLv = true,
                            SkinSid = datas[i].m_info.SkinSid,
                            HeroSid = datas[i].m_info.HeroSid
                        });
                    }
                    else
                    {
                        item02.OnRefresh(new HeroItemInfo()
                        {
                            RoleCfg = cfg,
                            Stage = cfg.originalStage,
                            Star = cfg.originalStar,
                            Lv = 80,
                            ShowStar = true,
                            ShowStage = true,
                            ShowLv = true,
                            HeroSid = cfg.Sid
                        });
                    }
                    continue;
                }
                // In the listed modes, our side shows the player's own copy of the role from the
                // bag, with the skin chosen for it. If the player does not own the role, its
                // original stage and star are shown at level 80.
                var roleData = BagModel.inst.GetRoleDataBySid(cfg.Sid);
                if (roleData != null)
                {
                    item02.OnRefresh(new HeroItemInfo()
                    {
                        RoleCfg = cfg,
                        Stage = roleData.Stage,
                        Star = roleData.Star,
                        Lv = roleData.Lv,
                        ShowStar = true,
                        ShowStage = true,
                        ShowLv = true,
                        SkinSid = RoleSkinModel.inst.GetMySkinSidBy(roleData.Sid),
                        HeroSid = roleData.Sid
                    });
                }
                else
                {
                    item02.OnRefresh(new HeroItemInfo()
                    {
                        RoleCfg = cfg,
                        Stage = cfg.originalStage,
                        Star = cfg.originalStar,
                        Lv = 80,
                        ShowStar = true,
                        ShowStage = true,
                        ShowLv = true,
                        HeroSid = cfg.Sid
                    });
                }
            }


        }
        // The grid is told to reposition after a delay, once every row of this list has been added
        // by the loop above.
        DelayRun(() =>
        {
            go.repositionNow = true;
        });
    }


    //2016-04-20 攻防PVP
    void LoadPVP(Def.eSceneType type)
    {
        // Opponent units are matched by roleSid against oppoentRoleInfos, first match only, and
        // level strings are converted with StrToInt.
        List<ArenaOpponentRoleInfo> teams = ArenaModel.Inst.currentFightRole.oppoentRoleInfos;
        if (teams != null && teams.Count > 0)
        {
            for (int i = 0; i < enemyDatas.Count; i++)
            {
                for (int j = 0; j < teams.Count; j++)
                {
                    if (enemyDatas[i].m_info.Sid.Equals(teams[j].roleSid))
                    {
                        enemyDatas[i].m_info.Lv = teams[j].level.StrToInt();
                        enemyDatas[i].enemyStage = teams[j].stage;
                        enemyDatas[i].enemyStar = teams[j].star;
                        break;
                    }
                }
            }
        }

        // Reuses teams for our own roster; units without a match keep the values from ConvertData.
        teams = ArenaModel.Inst.currentFightRole.myRoleInfos;
        if (teams != null && teams.Count > 0)
        {
            for (int i = 0; i < heroDatas.Count; i++)
            {
                for (int j = 0; j < teams.Count; j++)
                {
                    if (heroDatas[i].m_info.Sid.Equals(teams[j].roleSid))
                    {
                        heroDatas[i].m_info.Lv = teams[j].level.StrToInt();
                        heroDatas[i].enemyStage = teams[j].stage;
                        heroDatas[i].enemyStar = teams[j].star;
                        break;
                    }
                }
            }
        }

        // Both calls pass true for isEnemy, so both sides take their portrait values from the fight
        // data set above.
        Load(enemyDatas, enemys, true, type, true);
        Load(heroDatas, heros, true, type, false);
    }

    /// <summary>
    /// 加载银河战役
    /// </summary>
    /// <param name="type"></param>
    void LoadGalaxy(Def.eSceneType type)
    {
        // Overlays our units with the owner's team of the current company from GalaxyLoadingModel,
        // then creates only our rows, passing true for isEnemy so the overlaid values are drawn.
        int index = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex;
        List<GalaxyTeamRole> teams = GalaxyLoadingModel.inst.CurrentBattleInfo.Owner.Teams[index];
        if (teams != null && teams.Count > 0)
        {
            for (int i = 0; i < heroDatas.Count; i++)
            {
                for (int j = 0; j < teams.Count; j++)
                {
                    if (heroDatas[i].m_info.Sid.Equals(teams[j].id))
                    {
                        heroDatas[i].m_info.Lv = teams[j].level.StrToInt();
                        heroDatas[i].enemyStage = teams[j].stage;
                        heroDatas[i].enemyStar = teams[j].star;
                        break;
                    }
                }
            }
        }

        Load(heroDatas, heros, true, type, false);
    }

    void LoadServerWar(Def.eSceneType type)
    {
        // In a replayed log battle, state "0" swaps the lists: the enemy column takes
        // FightMyHerosList and our column takes FightEnemyHerosList. Any other state keeps them as
        // named. Outside replays, FightEnemyHerosList always goes to the enemies.
        ServerWarModel serverWarModel = ServerWarModel.inst;
        List<ServerWarHeroData> teams = null;
        if (BattleBackModel.inst.IsLogBattle && serverWarModel.CurrentLog != null)
        {
            teams = serverWarModel.CurrentLog.state.Equals("0") ?
                          serverWarModel.FightMyHerosList : serverWarModel.FightEnemyHerosList;
        }
        else
        {
            teams = serverWarModel.FightEnemyHerosList;
        }
        if (teams != null && teams.Count > 0)
        {
            // Enemy values are applied by position, not by Sid: entry i updates enemy row i, and
            // entries beyond enemyDatas.Count are ignored. Our side, below, is matched by HeroSid
            // instead.
            for (int i = 0; i < teams.Count; i++)
            {
                if (i < enemyDatas.Count)
                {
                    enemyDatas[i].m_info.Lv = teams[i].lv;
                    enemyDatas[i].enemyStage = teams[i].stage;
                    enemyDatas[i].enemyStar = teams[i].star;
                }
            }
        }

        if (BattleBackModel.inst.IsLogBattle && serverWarModel.CurrentLog != null)
        {
            teams = serverWarModel.CurrentLog.state.Equals("0") ?
                          serverWarModel.FightEnemyHerosList : serverWarModel.FightMyHerosList;
        }
        else
        {
            teams = serverWarModel.FightMyHerosList;
        }
        if (teams != null && teams.Count > 0)
        {
            for (int i = 0; i < heroDatas.Count; i++)
            {
                for (int j = 0; j < teams.Count; j++)
                {
                    if (heroDatas[i].m_info.Sid.Equals(teams[j].HeroSid))
                    {
                        heroDatas[i].m_info.Lv = teams[j].lv;
                        heroDatas[i].enemyStage = teams[j].stage;
                        heroDatas[i].enemyStar = teams[j].star;
                        break;
                    }
                }
            }
        }
        // Both sides pass true for isEnemy, so the server war values are drawn rather than bag
        // values.
        Load(enemyDatas, enemys, true, type, true);
        Load(heroDatas, heros, true, type, false);
    }
    /// <summary>
    /// 加载滑动条
    /// </summary>
    /// <param name="datas"></param>
    /// <param name="go"></param>
    void LoadSlider(List<HarmData> datas, Transform go)
    {
        // 修改容器大小
        if (m_showType == FightDataShowType.FDST_HitHurt)
        {
            // Each found bar gets maxHarm as its maximum and the unit's HitHurtValue as its value;
            // a row that cannot be found by Uid is skipped.
            for (int i = 0; i < datas.Count; i++)
            {
                HarmData child = datas[i];
                Transform slider = go.Find(child.m_info.Uid);
                if (slider)
                {
                    FUIProgress progress = slider.Find("harm").GetComponent<FUIProgress>();
                    progress.SetMaxValue(maxHarm);
                    progress.SetValue(datas[i].m_info.HitHurtValue);
                    Log.l(child.m_sid + "输出伤害" + datas[i].m_info.HitHurtValue);
                    GameUtils.GetScript<FUIProgressLabelFormat>(progress.transform);
                }
            }
        }
        else if (m_showType == FightDataShowType.FDST_BeHitHurt)
        {
            // Same as the branch above, with BeHitHurtValue as the bar value.
            for (int i = 0; i < datas.Count; i++)
            {
                HarmData child = datas[i];
                Transform slider = go.Find(child.m_info.Uid);
                if (slider)
                {
                    FUIProgress progress = slider.Find("harm").GetComponent<FUIProgress>();
                    progress.SetMaxValue(maxHarm);
                    progress.SetValue(datas[i].m_info.BeHitHurtValue);
                    Log.l(child.m_sid + "承受伤害" + datas[i].m_info.BeHitHurtValue);
                    GameUtils.GetScript<FUIProgressLabelFormat>(progress.transform);
                }
            }
        }
    }

    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="values"></param>
    /// <param name="type">类型英雄或者敌人</param>
    /// <returns></returns>
    private List<HarmData> ConvertData(Dictionary<string, BattleRoleLogInfo> values, RoleType type)
    {
        // Builds HarmData for the log entries that should be shown, in dictionary enumeration
        // order, which becomes the row order in Load.
        List<HarmData> datas = new List<HarmData>();
        foreach (var item in values)
        {
            // The config's types[2] check removes a unit from either side before any side-specific
            // rule runs.
            RoleConfig cfg = GameConfig.get<RoleConfig>(item.Value.Sid);
            // 5是机器人RoleType
            if (cfg.types[2] == 5)
            {
                continue;
            }
            HarmData data = new HarmData(item.Key, item.Value);
            if (type == RoleType.Hero)
            {
                // In GuardAthena, our side lists every unit except the one with Sid "1000001",
                // substitutes included; in other modes, only units with m_roleType 0 are kept.
                if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GuardAthena)
                {
                    if (!data.m_info.Sid.Equals("1000001"))
                    {
                        datas.Add(data);
                    }
                }
                else
                {
                    // m_roleType 0 自动出战 1 替补出场
                    if (data.m_info.m_roleType.Equals(0))
                    {
                        datas.Add(data);
                    }
                }

            }
            else if (type == RoleType.Enemy)
            {
                // In PVE, enemies are limited to the current company and to m_roleType 0; every
                // other mode keeps all enemy entries.
                if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVE)
                {
                    if (data.m_info.CompanyIndex.Equals(BattleSceneManager.inst.Scene.SceneScript.CompanyIndex)
                        && data.m_info.m_roleType.Equals(0))
                    {
                        datas.Add(data);
                    }
                }
                else
                {
                    datas.Add(data);
                }


            }
            // Runs for every entry, including ones not added. The copied stage and star are the
            // defaults that mode overlays may later replace.
            data.enemyStage = item.Value.Stage;
            data.enemyStar = item.Value.Star;
            data.m_info.Lv = item.Value.Lv;
        }
        return datas;
    }

    /// <summary>
    /// 关闭按钮的点击事件
    /// </summary>
    /// <param name="go"></param>
    void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void SetTeamServerWar(Def.eSceneType type)
    {
        // Without loading info the method returns before Load, so neither side gets rows, while
        // ShowUI still adds dividers for the unfiltered counts.
        TeamFightLoadingInfo dat = TeamFightLoadingModel.inst.CurrentBattleInfo;
        if (dat == null)
        {
            return;
        }
        int index = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex;

        // Both fields are replaced by filtered copies holding only the current company's units, so
        // ContertmaxHarm, the dividers and LoadSlider later work on the filtered lists.
        heroDatas = GetTeamServerWarHeros(heroDatas);
        enemyDatas = GetTeamServerWarHeros(enemyDatas);
        // Team entries are applied by position: entry i sets row i. A team of 5 with 4 filtered
        // heroes updates heroes 0 to 3 and ignores the fifth entry.
        for (int i = 0; i < dat.Owner.Teams[index].Count; i++)
        {
            if (heroDatas.Count > i)
            {
                heroDatas[i].m_info.Lv = dat.Owner.Teams[index][i].level.StrToInt();
                heroDatas[i].enemyStage = dat.Owner.Teams[index][i].stage;
                heroDatas[i].enemyStar = dat.Owner.Teams[index][i].star;
            }
        }

        for (int i = 0; i < dat.Enemy.Teams[index].Count; i++)
        {
            if (enemyDatas.Count > i)
            {
                enemyDatas[i].m_info.Lv = dat.Enemy.Teams[index][i].level.StrToInt();
                enemyDatas[i].enemyStage = dat.Enemy.Teams[index][i].stage;
                enemyDatas[i].enemyStar = dat.Enemy.Teams[index][i].star;
            }
        }
        // As in LoadServerWar, isEnemy is true for both sides, so the loading info values are
        // drawn.
        Load(enemyDatas, enemys, true, type, true);
        Load(heroDatas, heros, true, type, false);
    }

    private List<HarmData> GetTeamServerWarHeros(List<HarmData> data)
    {
        // Keeps the input order and returns a new list, leaving the input list unchanged.
        var teamID = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex;
        List<HarmData> tempData = new List<HarmData>();
        for (int i = 0; i < data.Count; i++)
        {
            if (teamID == data[i].m_info.CompanyIndex)
                tempData.Add(data[i]);
        }
        return tempData;
    }
}
