/*
 * Shows one opponent card in the space-time battle in one of two modes. Winner mode, from a
 * SpaceTBWinner, shows the attack button, VIP level, server and team power. Match mode, from a
 * PlayerData, shows a win or fail badge and a victory count instead. One SetData overload must run
 * before the view is shown, because OnShow reads the flag it sets and then fills the header and
 * three team rows. Each row fills its grid slots with heroes or empty placeholders and shows or
 * hides one guard. Attack opens the role-selection view and passes Index along as WinnerIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
namespace SpaceTimeBattle
{
    public class ChallengeMaster : BaseViewWidgets
    {
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUIButton UI_Close;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public Transform UI_Head;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUIButton UI_Attack;
        [ViewComponentBindAttribute(ParentPath = "Content/TeamPower/")]
        public FUILabel UI_PowerVal;
        [ViewComponentBindAttribute(ParentPath = "Content/Server/")]
        public FUILabel UI_ServerName;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUILabel UI_Name;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public GameObject UI_VipBtn;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public UISprite UI_VorF;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public GameObject UI_Server;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public GameObject UI_VictoryTimes;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public GameObject UI_TeamPower;
        [ViewComponentBindAttribute(ParentPath = "Content/VipBtn/")]
        public FUILabel UI_VipNum;
        [ViewComponentBindAttribute(ParentPath = "Content/VictoryTimes/")]
        public FUILabel UI_times;
        [ViewComponentBindAttribute(ParentPath = "Content/VorF/")]
        public FUILabel UI_LabelVF;

        /// <summary>
        /// Row i shows team i of AttackTeamList or AttackTeams and guard i, so the order set in
        /// Awake decides which team lands in which row.
        /// </summary>
        private Transform[] TeamsTrans;
        private SpaceTBWinner _masterData;
        private PlayerData _playerdata;
        /// <summary>
        /// Set by whichever SetData overload ran last; OnShow uses it to pick the winner or the
        /// match path.
        /// </summary>
        private bool showWinner;
        private Transform mHead;
        /// <summary>
        /// Handed to the role-selection view as WinnerIndex when Attack is clicked.
        /// </summary>
        public int Index;
        /// <summary>
        /// vtimes and victory are shown only when the player has fought at least once; see
        /// SetMasterHead(PlayerData).
        /// </summary>
        private string vtimes;
        private bool victory;

        protected override void Awake()
        {
            base.Awake();
            // ShowTeams loops over this array and indexes the team lists with the same i, so each
            // team list needs at least three entries.
            TeamsTrans = new Transform[]{
                transform.Find("Content/TeamOne"),
                transform.Find("Content/TeamTwo"),
                transform.Find("Content/TeamThree")
            };
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Head prefab taken from the view's transform table; both SetMasterHead overloads use
            // it as the template for the head widget under UI_Head.
            mHead = ViewInfo.TransfDic["Head"];
            // Callbacks are assigned rather than added, so showing the view again replaces them
            // instead of stacking handlers.
            AddListener();
            if (showWinner)
                ShowMasterTeam(_masterData);
            else
                ShowMatchTeam(_playerdata);
        }

        /// <summary>
        /// Selects winner mode for the next OnShow.
        /// </summary>
        public void SetData(SpaceTBWinner masterData)
        {
            _masterData = masterData;
            showWinner = true;
        }
        /// <summary>
        /// Selects match mode; str is the badge text and v picks the victory or fail sprite.
        /// </summary>
        public void SetData(PlayerData data, string str, bool v)
        {
            _playerdata = data;
            showWinner = false;
            vtimes = str;
            victory = v;
        }

        public void ShowMasterTeam(SpaceTBWinner masterData)
        {
            // Winner mode: attack, VIP, server and power are visible, the badge and victory count
            // are hidden.
            UI_Attack.gameObject.SetActive(true);
            UI_VipBtn.SetActive(true);
            UI_VorF.gameObject.SetActive(false);
            UI_Server.SetActive(true);
            UI_TeamPower.SetActive(true);
            UI_VictoryTimes.SetActive(false);
            ShowTeams(masterData);
            SetMasterHead(masterData);
        }
        public void ShowMatchTeam(PlayerData data)
        {
            UI_Attack.gameObject.SetActive(false);
            UI_VipBtn.SetActive(false);
            // The badge is turned on here, but SetMasterHead runs afterwards and hides it again
            // when FightNum is 0 or less, so the order of these calls matters.
            UI_VorF.gameObject.SetActive(true); ;
            UI_Server.SetActive(false);
            UI_TeamPower.SetActive(false);
            UI_VictoryTimes.SetActive(true);
            SetMasterHead(data);
            ShowTeams(data);
        }
        private void AddListener()
        {
            UI_Close.OnClickCallback = arg => Close();
            UI_Attack.OnClickCallback = Challeng;
        }
        private void SetMasterHead(SpaceTBWinner masterData)
        {
            // The second argument is true only when the shown player is the local user, that is,
            // when the user Uid equals the player strId.
            string iconPath = RoleSkinModel.inst.GetSkinIconPathBy(masterData.Playerdata.playerHead, UserInfoModel.inst.Uid.Equals(masterData.Playerdata.strId));
            // Gets or creates a CommonUserHead from the mHead template under UI_Head, then shows
            // the icon with level playerEx and no exp bar.
            CommonUserHead head = GetWidgets<CommonUserHead>(mHead, UI_Head);
            head.ShowUserHead(new UserInfo(iconPath)
            {
                C_lv = masterData.Playerdata.playerEx,
                C_showExp = false
            });
            UI_Name.setText(masterData.Playerdata.playerName);

            // The VIP level is converted from the vipEx experience value through VipConfig by
            // expToLv.
            UI_VipNum.text = GameUtils.expToLv(Config.getConfig<VipConfig>(), masterData.Playerdata.vipEx).ToString();
            UI_PowerVal.text = masterData.Power.ToString();
            UI_ServerName.text = masterData.Playerdata.serverName; ;
        }

        private void SetMasterHead(PlayerData data)
        {
            string iconPath = RoleSkinModel.inst.GetSkinIconPathBy(data.playerHead, UserInfoModel.inst.Uid.Equals(data.strId));
            CommonUserHead head = GetWidgets<CommonUserHead>(mHead, UI_Head);
            head.ShowUserHead(new UserInfo(iconPath)
            {
                C_lv = data.playerEx,
                C_showExp = false
            });
            UI_Name.setText(data.playerName);

            // Victories are fights minus fails; for example 5 fights and 2 fails show 3.
            int times = data.FightNum - data.FailNum;

            // Without any fight there is no result to show, so the badge is hidden; the count
            // below is still written.
            if (data.FightNum <= 0)
            {
                UI_VorF.gameObject.SetActive(false);
            }
            else
            {
                UI_VorF.gameObject.SetActive(true);
                UI_LabelVF.text = vtimes;
                UI_VorF.spriteName = victory ? "victory" : "fail";
            }
            UI_times.text = times.ToString();
        }

        void ShowTeams(SpaceTBWinner masterData)
        {
            // For each row, slot x shows hero x of the team when one exists and a NoRole
            // placeholder otherwise; for example 5 slots and 3 heroes give heroes in slots 0 to 2
            // and placeholders in 3 and 4.
            for (int i = 0; i < TeamsTrans.Length; i++)
            {
                Transform grid = TeamsTrans[i].Find("Grid");
                List<HeroData> atteam = masterData.AttackTeamList[i];
                int childCount = grid.childCount;
                for (int x = 0; x < childCount; x++)
                {
                    if (x < atteam.Count)
                        LoadRole(grid.GetChild(x), atteam[x]);
                    else
                        LoadNoRole(grid.GetChild(x), true);
                }

                // GuardLsit may be shorter than the row count. A missing entry, or one whose strId
                // is empty or "0", hides the guard.
                if (i < masterData.GuardLsit.Count)
                {
                    if (!string.IsNullOrEmpty(masterData.GuardLsit[i].strId) && masterData.GuardLsit[i].strId != "0")
                        SetGuardHero(TeamsTrans[i], masterData.GuardLsit[i]);
                    else
                        HideGuard(TeamsTrans[i]);
                }
                else
                    HideGuard(TeamsTrans[i]);
            }
        }
        /// <summary>
        /// Same layout as the winner overload, but guards come from a dictionary keyed by team
        /// index, so a missing key also hides the guard.
        /// </summary>
        void ShowTeams(PlayerData data)
        {
            for (int i = 0; i < TeamsTrans.Length; i++)
            {
                Transform grid = TeamsTrans[i].Find("Grid");
                List<HeroData> atteam = data.AttackTeams[i];
                int childCount = grid.childCount;
                for (int x = 0; x < childCount; x++)
                {
                    if (x < atteam.Count)
                        LoadRole(grid.GetChild(x), atteam[x]);
                    else
                        LoadNoRole(grid.GetChild(x), true);
                }

                if (data.GuardTeams.ContainsKey(i))
                {
                    if (!string.IsNullOrEmpty(data.GuardTeams[i].strId) && data.GuardTeams[i].strId != "0")
                        SetGuardHero(TeamsTrans[i], data.GuardTeams[i]);
                    else
                        HideGuard(TeamsTrans[i]);
                }
                else
                    HideGuard(TeamsTrans[i]);
            }
        }
        private void LoadRole(Transform go, HeroData rd)
        {
            // The slot may have been a placeholder before, so the slot is activated and the NoRole
            // overlay is hidden first.
            go.gameObject.SetActive(true);
            go.Find("NoRole").gameObject.SetActive(false);
            go.name = rd.strId;
            // The hero config is looked up by strId and gives the position sprite and the
            // attack-type corner further down.
            RoleConfig cfg = Config.@get<RoleConfig>(rd.strId);
            Transform role = go.Find("hero");
            role.gameObject.SetActive(true);
            FUITexture headIcon = role.GetComponent<FUITexture>();
            GameUtils.SetIcon(RoleSkinModel.inst.GetStyleWithSkinSid(rd.skilID), headIcon);

            GameObject starpre = role.Find("starPrefab").gameObject;
            UIGrid starlist = role.Find("starBack/starGrid").GetComponent<UIGrid>();
            // Old stars are removed before rd.star new copies are added, so reloading a slot
            // doesn't add more stars each time.
            Utils.clearChild(starlist.transform);
            for (int i = 0; i < rd.star; i++)
            {
                GameObject star = NGUITools.AddChild(starlist.gameObject, starpre);
                star.SetActive(true);
                star.transform.localPosition = Vector3.zero;
                star.transform.localScale = Vector3.one;
            }
            // The grid is repositioned one frame later through the coroutine, so the newly added
            // stars are laid out.
            StartCoroutine(Reposition(starlist));
            // The hero level is converted from heroEx through RoleExpConfig.
            string rolelv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), rd.heroEx).ToString();
            role.Find("lv").GetComponent<UILabel>().text = rolelv.ToString();
            role.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(rd.stage);
            Transform StagePlus = role.Find("StagePlus");
            // Stage plus pieces are taken from the stage value, once with false and once with true
            // for the second argument.
            GameUtils.SetPieceStageShow(StagePlus, GameUtils.GetStagePlusByQuality(rd.stage, false), GameUtils.GetStagePlusByQuality(rd.stage, true));
            UISprite rolePos = find<UISprite>(role, "zw");
            rolePos.spriteName = GameUtils.GetRolePosSpriteName(cfg);
            UISprite roleAttackType = role.Find("attack").GetComponent<UISprite>();
            roleAttackType.spriteName = cfg.Corner;
        }


        /// <summary>
        /// Waits one frame, then flags the grid to lay out its children again.
        /// </summary>
        IEnumerator Reposition(UIGrid _grid)
        {
            yield return 1;
            _grid.repositionNow = true;
        }

        /// <summary>
        /// isNoChoose controls whether the NoRole overlay is shown; every caller in this view
        /// passes true.
        /// </summary>
        private void LoadNoRole(Transform roleTrans, bool isNoChoose)
        {
            roleTrans.gameObject.SetActive(true);
            roleTrans.Find("hero").gameObject.SetActive(false);
            GameObject guildRole = roleTrans.Find("NoRole").gameObject;
            guildRole.SetActive(isNoChoose);
        }
        /// <summary>
        /// The guard frame sprite follows the hero stage in the same way as the stage sprite on the
        /// slots.
        /// </summary>
        public void SetGuardHero(Transform tran, HeroData heroData)
        {
            tran.Find("guard").gameObject.SetActive(true);
            FUITexture headIcon = tran.Find("guard/icon").GetComponent<FUITexture>();
            GameUtils.SetIcon(RoleSkinModel.inst.GetStyleWithSkinSid(heroData.skilID), headIcon);
            tran.Find("guard").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(heroData.stage);
        }

        private void HideGuard(Transform tran)
        {
            tran.Find("guard").gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the role-selection view under this transform and tells it which winner is being
        /// challenged.
        /// </summary>
        private void Challeng(GameObject arg0)
        {
            SpaceTBSelelctRoleView selectRole = GetWidgets<SpaceTBSelelctRoleView>(RootView.ViewInfo.DicGet("SpaceTBSelelctRoleView"), transform);
            selectRole.WinnerIndex = Index;
        }   
    }
}
