/*
 * Lets the player arrange heroes into several teams for the space-time battle and submit the
 * lineup. On start it copies the server team and guard lists into the model's local dictionaries,
 * sets up the slot layout for the current stage, then draws each team. Each slot button opens a
 * ChooseRoleWigets picker whose confirm handler writes back into the local data and redraws that
 * team. The sure button checks that every team has at least one hero and then, depending on stage
 * and match state, signs up, sends the changed lineup, or starts a challenge fight against a
 * winner. Team numbers are 1-based in button names and UI calls but 0-based as keys in the local
 * dictionaries and in TeamTransList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace SpaceTimeBattle
{

    /// <summary>
    /// Nearly all lineup state lives in SpaceTimeBattleModel; this widget keeps only the slot
    /// transform map and the chosen winner index.
    /// </summary>
    public class SpaceTBSelelctRoleView : BaseViewWidgets
    {
        #region view component
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_TeamBtnRoot;
        [ViewComponentBind(ParentPath = "Content/TeamBtnRoot")]
        public Transform UI_PreliminariesTeam;                        // 预选赛队伍选择按钮
        [ViewComponentBind(ParentPath = "Content/TeamBtnRoot")]
        public Transform UI_KnockoutTeam;                        // 淘汰赛赛队伍选择按钮
        [ViewComponentBind(ParentPath = "Content/TeamBtnRoot")]
        public Transform UI_GuardTeam;                        // 助战队伍选择按钮
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_TeamUIRoot;                        // 预选赛队伍UI根节点
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_KFTeamUIRoot;                        // 跨服战队伍UI根节点
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_CloseBtn;                        // 关闭按钮
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_oneKeyBtn;                        // 一键布阵按钮
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_BtnSure;                        //  确定布阵按钮
        #endregion

        /// <summary>
        /// Cached singleton, set in Awake; every handler reads and writes the local team
        /// dictionaries through it.
        /// </summary>
        private SpaceTimeBattleModel model;

        //挑战冠军队伍Index
        public int WinnerIndex = 0;

        /// <summary>
        /// Maps a 0-based team index to its slot transforms in slot order; SetTeamData indexes it
        /// as [teamNum - 1][slot], so each team needs at least CanInBattleRoleCount entries.
        /// </summary>
        Dictionary<int, List<Transform>> TeamTransList = new Dictionary<int, List<Transform>>();

        protected override void Awake()
        {
            base.Awake();
            // Handlers are bound before model is assigned; this works because none of them runs
            // until a click or event arrives after Awake.
            AddListener();
            model = SpaceTimeBattleModel.Inst;
        }
        protected override void Start()
        {
            base.Start();
            // The local dictionaries are rebuilt as fresh lists copied from the net data, so edits
            // made here change only the local copy until a lineup is submitted.
            model.AllTeamLocalData.Clear();
            for (int i = 0; i < model.AllTeamNetData.Count; i++)
            {
                if (!model.AllTeamLocalData.ContainsKey(i))
                    model.AllTeamLocalData.Add(i, new List<string>());
                for (int j = 0; j < model.AllTeamNetData[i].Count; j++)
                {
                    model.AllTeamLocalData[i].Add(model.AllTeamNetData[i][j]);
                }
            }
            model.TeamGuardLocalData.Clear();
            for (int i = 0; i < model.TeamGuardNetData.Count; i++)
            {
                if (!model.TeamGuardLocalData.ContainsKey(i))
                    model.TeamGuardLocalData.Add(i, new List<string>());
                for (int j = 0; j < model.TeamGuardNetData[i].Count; j++)
                {
                    model.TeamGuardLocalData[i].Add(model.TeamGuardNetData[i][j]);
                }
            }
            // InitUI must run before the draw loop because it sets MaxTeamCount and
            // CanInBattleRoleCount and fills TeamTransList, all of which SetTeamData relies on.
            InitUI();
            // 从小到大队伍 设置队伍数据
            for (int i = 1; i <= model.MaxTeamCount; i++)
                SetTeamData(i);
        }

        private void AddListener()
        {
            UI_CloseBtn.OnClickCallback = CloseView;
            UI_oneKeyBtn.OnClickCallback = OnKeyChoose;
            UI_BtnSure.OnClickCallback = OnClickSure;
            GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
        }

        private void InitUI()
        {
            // Sign-up and preliminary use six teams of two heroes with no guard slots; the other
            // stages use three teams of four plus one guard per team.
            if (model.CurrentType == eSpaceTimeBattleType.SignUp || model.CurrentType == eSpaceTimeBattleType.Preliminary)
            {
                model.CanInBattleRoleCount = 2;
                model.MaxTeamCount = 6;
                UI_GuardTeam.gameObject.SetActive(false);
                UI_KnockoutTeam.gameObject.SetActive(false);
                UI_PreliminariesTeam.gameObject.SetActive(true);
                UI_TeamUIRoot.SetActive(true);
                UI_KFTeamUIRoot.SetActive(false);

                for (int i = 0; i < UI_PreliminariesTeam.childCount; i++)
                {
                    var teamTrans = UI_PreliminariesTeam.GetChild(i);
                    // Children are grouped by position: with two heroes per team, children 0 and 1
                    // go to team 0, children 2 and 3 to team 1, and so on.
                    int teamID = i / model.CanInBattleRoleCount;
                    if (!TeamTransList.ContainsKey(teamID))
                        TeamTransList.Add(teamID, new List<Transform>());

                    TeamTransList[teamID].Add(teamTrans);
                    teamTrans.GetComponent<FUIButton>().OnClickCallback = ClikRoleBtn;
                }
            }
            else
            {
                model.CanInBattleRoleCount = 4;
                model.MaxTeamCount = 3;
                UI_GuardTeam.gameObject.SetActive(true);
                UI_KnockoutTeam.gameObject.SetActive(true);
                UI_PreliminariesTeam.gameObject.SetActive(false);
                UI_TeamUIRoot.SetActive(false);
                UI_KFTeamUIRoot.SetActive(true);

                for (int i = 0; i < UI_KnockoutTeam.childCount; i++)
                {
                    var teamTrans = UI_KnockoutTeam.GetChild(i);
                    // Knockout slots are grouped by the number before the dash in the child name,
                    // so "2-3" lands in team index 1; a child whose name does not parse still gets
                    // a click handler but no entry in the map.
                    string[] name = teamTrans.name.Split(new char[1] { '-' });
                    int teamID = 0;
                    if (int.TryParse(name[0], out teamID))
                    {
                        if (!TeamTransList.ContainsKey(teamID - 1))
                            TeamTransList.Add(teamID - 1, new List<Transform>());
                        TeamTransList[teamID - 1].Add(teamTrans);
                    }
                    teamTrans.GetComponent<FUIButton>().OnClickCallback = ClikRoleBtn;
                }
                // Guard slots are not added to TeamTransList; SetTeamData reaches them directly as
                // child teamNum - 1 of UI_GuardTeam, so their child order must match team order.
                for (int i = 0; i < UI_GuardTeam.childCount; i++)
                {
                    var teamTrans = UI_GuardTeam.GetChild(i);
                    teamTrans.GetComponent<FUIButton>().OnClickCallback = ClikRoleBtn;
                }
            }
        }

        /// <summary>
        /// In sign-up and preliminary stages a submit can be blocked by the match schedule;
        /// afterwards every team must be non-empty, and the stage and match state pick which
        /// request to send.
        /// </summary>
        private void OnClickSure(GameObject arg0)
        {
            // 预选赛判断是否可以修改布阵
            if (model.CurrentType == eSpaceTimeBattleType.SignUp || model.CurrentType == eSpaceTimeBattleType.Preliminary)
            {
                bool canClick = false;
                int index = 0;
                DateTime now = STime.getNowDateTime();
                // Looks for a scheduled match whose start falls on today's date; the match number
                // found is i + 1, and 0 means no match today.
                for (int i = 0; i < model.MatchTimeList.Count; i++)
                {
                    DateTime start = model.MatchTimeList[i + 1][1].date;
                    if (start.Date == now.Date)
                    {
                        index = i + 1;
                        break;
                    }
                }

                // With no match today the change is always allowed; otherwise the model decides
                // for that match number.
                if (index == 0)
                    canClick = true;
                else
                    canClick = model.CanChangeRoles(index);

                if (!canClick)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Competition1"));
                    return;
                }
            }

            // 1 从小到大队伍 筛选队伍布阵数据
            for (int i = 0; i < model.MaxTeamCount; i++)
            {
                // 是否空队伍
                if (!model.AllTeamLocalData.ContainsKey(i))
                {
                    // A team missing from the dictionary and a team with an empty list show the
                    // same tip, which is passed MaxTeamCount.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_RoleTips3", model.MaxTeamCount));
                    return;
                }
                if (model.AllTeamLocalData[i].Count == 0)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_RoleTips3", model.MaxTeamCount));
                    return;
                }
            }

            // 报名阶段：报名后刷新信息
            if (model.CurrentType == eSpaceTimeBattleType.SignUp
                && model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.SignUp)
            {
                // Sign-up is followed by a full info refresh; only when that returns is the parent
                // view's current child closed and the child view re-chosen for the new state.
                GameNetBase.getNet<SpaceTimeBattleNet>().SignUp(() =>
                {
                    GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo(() =>
                    {
                        var spaceTimeBattleView = RootView as SpaceTimeBattleView;
                        spaceTimeBattleView.CurChildView.Close();
                        spaceTimeBattleView.ChangMatchType(null);
                        spaceTimeBattleView.AutoChildView();
                    });
                });
            }
            else if (model.CurrentType == eSpaceTimeBattleType.PreliminaryOver)
            {
                // 预选赛结束调换阵容
                GameNetBase.getNet<SpaceTimeBattleNet>().ChangeTheArray(() =>
                {
                    Close();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_cross_time_fight_array_correct"));
                    // In the Prepare match state the view only closes; in any other state the
                    // parent view is refreshed the same way as after sign-up.
                    if (model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.Prepare)
                    {
                        GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo(() =>
                        {
                            var spaceTimeBattleView = RootView as SpaceTimeBattleView;
                            spaceTimeBattleView.CurChildView.Close();
                            spaceTimeBattleView.ChangMatchType(null);
                            spaceTimeBattleView.AutoChildView();
                        });
                    }
                });
            }
            else if (model.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
            {
                //  决赛结束 挑战冠军
                ChallengeWinner();
            }
            else if (model.CurrentType != eSpaceTimeBattleType.SignUp
              || (model.CurrentType == eSpaceTimeBattleType.SignUp && model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.Prepare))
            {
                // 淘汰赛期间调换阵容
                GameNetBase.getNet<SpaceTimeBattleNet>().ChangeTheArray(() =>
                {
                    // Reached for any stage not handled above, or for SignUp while the match state
                    // is Prepare; it only closes and shows the success tip, without refreshing
                    // info.
                    Close();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_cross_time_fight_array_correct"));
                });
            }
        }

        /// <summary>
        /// Slot buttons are named "team-slot", for example "1-1"; only the team part is used, so
        /// every slot of a team opens the same picker for the whole team.
        /// </summary>
        private void ClikRoleBtn(GameObject arg0)
        {
            // 1-1
            string[] name = arg0.name.Split(new char[1] { '-' });
            int teamNmu = 0;
            if (int.TryParse(name[0], out teamNmu))
            {
                model.CurrentTeamNum = teamNmu;
                // The team number is stored on the model before the picker is created.
                ChooseRoleWigets chooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.DicGet("ChooseRoleWigets"), transform);

                // 助战只能选一个
                if (model.CurrentType != eSpaceTimeBattleType.SignUp && model.CurrentType != eSpaceTimeBattleType.Preliminary)
                {
                    // Outside sign-up and preliminary the picker allows exactly one guard and
                    // starts from this team's saved guard, with empty or "0" entries skipped.
                    chooseRole.SetGuardCound(1);
                    chooseRole.GuardFighterRoles = new List<string>();
                    if (model.TeamGuardLocalData.ContainsKey(teamNmu - 1))
                    {
                        for (int i = 0; i < model.TeamGuardLocalData[teamNmu - 1].Count; i++)
                        {
                            if (!(string.IsNullOrEmpty(model.TeamGuardLocalData[teamNmu - 1][i])
                               || model.TeamGuardLocalData[teamNmu - 1][i].Equals("0")))
                                chooseRole.GuardFighterRoles.Add(model.TeamGuardLocalData[teamNmu - 1][i]);
                        }
                    }
                }

                string[] cacheRoles = model.GetCacheRoles();
                // The picker is limited to CanInBattleRoleCount heroes, which InitUI sets to 2 or
                // 4 depending on the stage.
                chooseRole.InitData(Def.SrcType.SpaceTimeBattle, cacheRoles, model.CanInBattleRoleCount);

                // 点击事件
                SetChooseRoleData(chooseRole, teamNmu);
            }
            else
                Log.error("预制体命名错误，命名要求：1-1");
        }

        /// <summary>
        /// Commits the picker's choice for one team: hero Sids are collected, passed through
        /// ArenaMoreModel's OrderByRole, and stored under teamNum - 1, replacing any earlier list.
        /// </summary>
        private void ChangeTeamData(ChooseRoleWigets ChooseRole, int teamNum)
        {
            // 1、记录选择队伍的数据
            List<string> chooseRole = new List<string>();
            foreach (var item in ChooseRole.GetChooseRole())
            {
                chooseRole.Add(item.Value.baseData.Sid);
            }
            if (model.AllTeamLocalData.ContainsKey(teamNum - 1))
                model.AllTeamLocalData[teamNum - 1] = ArenaMoreModel.Inst.OrderByRole(chooseRole);
            else
                model.AllTeamLocalData.Add(teamNum - 1, ArenaMoreModel.Inst.OrderByRole(chooseRole));

            // 跨服战存储助战数据
            if (model.CurrentType != eSpaceTimeBattleType.SignUp && model.CurrentType != eSpaceTimeBattleType.Preliminary)
            {
                // An existing guard list is cleared and refilled in place; a new team instead
                // stores the picker's own GuardFighterRoles list object.
                if (model.TeamGuardLocalData.ContainsKey(teamNum - 1))
                {
                    model.TeamGuardLocalData[teamNum - 1].Clear();
                    model.TeamGuardLocalData[teamNum - 1].AddRange(ChooseRole.GuardFighterRoles);
                }
                else
                {
                    model.TeamGuardLocalData.Add(teamNum - 1, ChooseRole.GuardFighterRoles);
                }
            }
        }

        /// <summary>
        /// Wires the picker's back and confirm buttons for one team; the confirm path is the only
        /// place where ChangeTeamData and the redraw of that team happen.
        /// </summary>
        private void SetChooseRoleData(ChooseRoleWigets ChooseRole, int teamNum)
        {
            Transform trans = ChooseRole.transform;
            // 1、关闭事件
            trans.Find("Content/back").
                GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
                {
                    ChooseRole.CloseWiget();
                };
            FUILabel Title = trans.Find("Content/tittle/Label").GetComponent<FUILabel>();
            if (model.CurrentType == eSpaceTimeBattleType.SignUp || model.CurrentType == eSpaceTimeBattleType.Preliminary)
                Title.text = Lang.get("SpaceTimeBattle_RoleTips2");
            else
            {
                // Outside the preliminary stages the title is the shared arena text, passed the
                // number 3.
                Title.text = Lang.get("Arena_sameRowHeroCount", 3);
            }

            // 2、确定按钮
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (GameObject arg1) =>
            {
                // A selection smaller than the limit needs confirmation, for example 1 hero when 2
                // are allowed; a full selection is committed at once.
                if (ChooseRole.GetChooseRole().Count > 0)
                {
                    // 选择总数小于可上阵数量时提示
                    if (ChooseRole.GetChooseRole().Count < model.CanInBattleRoleCount)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                        {
                            btns = Lang.get("cancelOrSure"),
                            content = Lang.get("SpaceTimeBattle_RoleTips4", model.CanInBattleRoleCount),
                            title = "",
                            callback = (type, args) =>
                            {
                                // Only button type 1 of the message box commits; any other answer
                                // leaves the picker open and the data unchanged.
                                if (type == 1)
                                {
                                    ChangeTeamData(ChooseRole, teamNum);
                                    SetTeamData(teamNum);
                                    ChooseRole.CloseWiget();
                                }
                            },
                            zPos = -800,
                        });
                    }
                    else
                    {
                        ChangeTeamData(ChooseRole, teamNum);
                        SetTeamData(teamNum);
                        ChooseRole.CloseWiget();
                    }
                }
                else
                {
                    // An empty selection is also committed, leaving the team with an empty list;
                    // OnClickSure later refuses to submit while any team is empty.
                    ChangeTeamData(ChooseRole, teamNum);
                    SetTeamData(teamNum);
                    ChooseRole.CloseWiget();
                }
            };
        }

        /// <summary>
        /// Redraws one team from the local data, with teamNum 1-based; slots are filled in order
        /// and any slot without a Sid shows the add placeholder.
        /// </summary>
        private void SetTeamData(int teamNum)
        {
            // 存储数据显示阵容
            if (model.AllTeamLocalData.ContainsKey(teamNum - 1))
            {
                int Count = model.AllTeamLocalData[teamNum - 1].Count;
                // A list longer than the limit is only logged; entries past CanInBattleRoleCount
                // are never drawn.
                if (Count > model.CanInBattleRoleCount)
                    Log.error("队伍角色数据数量大于 最大可上阵数量，当前数据count为" + Count + "上阵限制数量为" + model.CanInBattleRoleCount);
                // With a limit of 4 and a list ["a", "b"], slots 0 and 1 show heroes a and b and
                // slots 2 and 3 show the add placeholder.
                for (int i = 0; i < model.CanInBattleRoleCount; i++)
                {
                    if (i < Count)
                    {
                        string roleSid = model.AllTeamLocalData[teamNum - 1][i];
                        if (!string.IsNullOrEmpty(roleSid))
                        {
                            RoleConfig roleData = GameConfig.get<RoleConfig>(roleSid);
                            SetRoleData(TeamTransList[teamNum - 1][i], roleData);
                        }
                        else
                        {
                            ShowAdd(TeamTransList[teamNum - 1][i]);
                        }
                    }
                    else
                    {
                        ShowAdd(TeamTransList[teamNum - 1][i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < model.CanInBattleRoleCount; i++)
                {
                    ShowAdd(TeamTransList[teamNum - 1][i]);
                }
            }

            // 助战阵容
            if (model.CurrentType != eSpaceTimeBattleType.SignUp && model.CurrentType != eSpaceTimeBattleType.Preliminary)
            {
                // Only the first guard entry is drawn; an empty string or "0" counts as no guard.
                if (model.TeamGuardLocalData.ContainsKey(teamNum - 1) && model.TeamGuardLocalData[teamNum - 1].Count != 0)
                {
                    string roleSid = model.TeamGuardLocalData[teamNum - 1][0];

                    if (!(string.IsNullOrEmpty(roleSid) || roleSid == "0"))
                    {
                        RoleConfig roleData = GameConfig.get<RoleConfig>(roleSid);
                        SetRoleData(UI_GuardTeam.GetChild(teamNum - 1), roleData);
                    }
                    else
                        ShowAdd(UI_GuardTeam.GetChild(teamNum - 1));
                }
                else
                {
                    ShowAdd(UI_GuardTeam.GetChild(teamNum - 1));
                }
            }
        }

        /// <summary>
        /// Switches a slot to its empty look by hiding InfoRoot and showing noTips.
        /// </summary>
        private void ShowAdd(Transform trans)
        {
            trans.Find("InfoRoot").gameObject.SetActive(false);
            trans.Find("noTips").gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the hero view of a slot, then fills the hero item with level, star, stage and skin
        /// from the player's own role data.
        /// </summary>
        private void SetRoleData(Transform trans, RoleConfig role)
        {
            Transform itemTrans = trans.Find("InfoRoot");
            trans.Find("noTips").gameObject.SetActive(false);
            itemTrans.gameObject.SetActive(true);
            //设置数据
            CommonHeroItem chi = GameUtils.GetScript<CommonHeroItem>(itemTrans);
            RoleData pData = BagModel.inst.GetRoleDataBySid(role.Sid);
            // If BagModel has no RoleData for this Sid, InfoRoot stays visible but the hero item
            // is not refreshed.
            if (pData != null)
            {
                chi.OnRefresh(new HeroItemInfo
                {
                    RoleCfg = role,
                    Stage = pData.Stage,
                    Star = pData.Star,
                    Lv = pData.Lv,
                    ShowStage = true,
                    ShowStar = true,
                    IsPos = true,
                    ShowLv = true,
                    SkinSid = RoleSkinModel.inst.GetMySkinSidBy(role.Sid),
                    HeroSid = role.Sid,
                    IsClick = false,
                });
            }
        }

        /// <summary>
        /// Auto-fill: the button is disabled briefly, the model fills the teams, guard choices are
        /// all dropped, and every team is redrawn.
        /// </summary>
        private void OnKeyChoose(GameObject arg0)
        {
            // 按钮延时表现
            StartCoroutine(BtnDely(UI_oneKeyBtn));

            model.OneKeyCount();
            model.TeamGuardLocalData.Clear();
            for (int i = 1; i <= model.MaxTeamCount; i++)
            {
                // The redraw reads the local dictionaries, so it shows whatever OneKeyCount left
                // in them.
                SetTeamData(i);
            }
        }

        /// <summary>
        /// Keeps the button disabled for half a second so repeated taps cannot start several
        /// auto-fills back to back.
        /// </summary>
        IEnumerator BtnDely(FUIButton btn)
        {
            btn.isEnabled = false;
            yield return new WaitForSeconds(0.5f);
            btn.isEnabled = true;
        }

        private void CloseView(GameObject arg0)
        {
            Close();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the stage-change listener added in AddListener, so a destroyed view does not
            // keep receiving the event.
            GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
        }
        #region 消息事件
        /// <summary>
        /// Any stage change closes the picker view; the arguments are ignored.
        /// </summary>
        private void ChangMatchType(params object[] args)
        {
            Close();
        }
        #endregion



        // 挑战冠军
        private void ChallengeWinner()
        {
            SpaceTBWinner winner = model.SpceTBWinerList[WinnerIndex];
            GameNetBase.getNet<SpaceTimeBattleNet>().ChallengWinner(winner.Playerdata.strId, (ErlArray battleData) =>
            {
                // 前置加载准备
                TeamFightLoadingInfo loadInfo = new TeamFightLoadingInfo();
                loadInfo.FightType = Def.eLoadTeamFightType.SpaceTimeBattleF;
                loadInfo.Team = 1;
                loadInfo.IsLoadNewScene = true;

                // 我的数据
                TeamFightUser owner = new TeamFightUser();
                owner.Uid = UserInfoModel.inst.Uid;
                owner.Model = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
                owner.Icon = UserInfoModel.inst.Style;
                owner.Lv = UserInfoModel.inst.Lv;
                // The player's side is built from the model's exchanged team and guard data; the
                // enemy side is built from the winner's attack team list and guard list.
                owner.Teams = model.ExchangeTeamRole();
                owner.GuardHero = model.ExchangeGuardRole();
                owner.Name = UserInfoModel.inst.Nickname;
                owner.IsNpc = false;
                loadInfo.Owner = owner;

                // 对方数据
                TeamFightUser enemy = new TeamFightUser();
                enemy.Uid = winner.Playerdata.strId;
                enemy.Model = winner.Playerdata.playerHead;
                enemy.Icon = winner.Playerdata.playerHead;
                enemy.Lv = winner.Playerdata.playerEx;
                enemy.Teams = model.GetTeamData(winner.AttackTeamList);
                enemy.GuardHero = model.GetTeamGuardData(winner.GuardLsit);
                enemy.Name = winner.Playerdata.playerName;
                enemy.IsNpc = false;
                loadInfo.Enemy = enemy;
                loadInfo.LevelDB = GameConfig.get<LevelConfig>("87001");
                loadInfo.BattleData = battleData;
                // When the battle view finishes, this view closes and close events are sent for
                // the space-time battle view and the main UI.
                loadInfo.ShowCompleteCall = () =>
                {
                    Close();
                    GlobalEvent.dispatch(eEventName.SpaceTimeBattleClose);
                    GlobalEvent.dispatch(eEventName.MainUIClose);
                };
                BattleSceneManager.inst.CacheMng.CacheCompanyIndex = 0;
                SyncUiEvent sEvt = new SyncUiEvent(loadInfo);
                GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, sEvt);
                // The loading event is sent first and TryFinish is called afterwards on the same
                // SyncUiEvent object.
                sEvt.TryFinish();
            });
        }
    }
}
