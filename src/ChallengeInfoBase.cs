/*
 * Shows an arena opponent's details: head icon, name, win count, rank and three team grids, all
 * read from a TeamFightUser. Load must be called with the opponent before the view is shown,
 * because OnShow reads mOpponentRole for every widget. Init resolves child widgets and the three
 * cell templates by path, and Start wires the close and attack buttons. OnShow fills each grid
 * through LoadTeam, which adds visible role cells, empty or locked slots, or hidden cells.
 * Subclasses supply the attack action and may override the per-level slot count, the fight
 * callback and the guard display.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 竞技挑战对方详细
/// </summary>
public abstract class ChallengeInfoBase : BaseViewWidgets
{
    /// <summary>
    /// Maximum number of role slots one team shows.
    /// </summary>
    public const int MAX_CHOOSE_ROLE = 5;

    public Transform mContent;

    public FUIButton mClose;
    public FUIButton mAttack;
    public FUILabel mName;
    public FUILabel mWinNum;
    public FUILabel mRank;
    public UIGrid mTeamOne;
    public UIGrid mTeamTwo;
    public UIGrid mTeamThree;

    public Transform mHeadInfo;

    /// <summary>
    /// Template cloned into a grid once per slot when a team's roles are concealed.
    /// </summary>
    public GameObject mHideRole;
    /// <summary>
    /// Template cloned once per visible role and filled by LoadRole.
    /// </summary>
    public GameObject mRole;
    /// <summary>
    /// Template for a padding slot; LoadNoRole switches it between the open-empty marker and the
    /// lock.
    /// </summary>
    public GameObject mNoRole;

    public Transform mHead;

    public TeamFightUser mOpponentRole;

    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        mHeadInfo = mContent.Find("Head");
        mHideRole = transform.Find("template/HideRole").gameObject;
        mRole = transform.Find("template/Role").gameObject;
        mNoRole = transform.Find("template/NoRole").gameObject;

        mClose = find<FUIButton>(mContent, "Close");
        mAttack = find<FUIButton>(mContent, "Attack");
        mName = find<FUILabel>(mContent, "Name");
        mWinNum = find<FUILabel>(mContent, "WinNum/Val");
        mRank = find<FUILabel>(mContent, "Rank/Val");
        mTeamOne = find<UIGrid>(mContent, "TeamOne/Grid");
        mTeamTwo = find<UIGrid>(mContent, "TeamTwo/Grid");
        mTeamThree = find<UIGrid>(mContent, "TeamThree/Grid");

        // Prefab taken from ViewInfo.TransfDic under the key "Head"; OnShow uses it to create the
        // CommonUserHead under mHeadInfo.
        mHead = ViewInfo.TransfDic["Head"];
    }

    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = OnClickCloseBtn;
        mAttack.OnClickCallback = OnClickAttackBtn;
    }

    public abstract void OnClickAttackBtn(GameObject go);

    public virtual void OnClickCloseBtn(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Only stores the opponent; nothing is drawn until OnShow runs.
    /// </summary>
    public void Load(TeamFightUser role)
    {
        mOpponentRole = role;
    }

    protected override void OnShow()
    {
        base.OnShow();
        //头像
        CommonUserHead headItem = GetWidgets<CommonUserHead>(mHead, mHeadInfo);
        // The opponent's level is passed through C_lv, and the experience display is turned off.
        headItem.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(mOpponentRole.Icon)) { C_lv = mOpponentRole.Lv, C_showExp = false });

        mName.setText(mOpponentRole.Name);
        mWinNum.setText(mOpponentRole.WinNum.ToString());
        mRank.setText(mOpponentRole.Rank);

        //刷新阵容信息
        LoadTeam(Def.eChooseTeam.TeamOne, mTeamOne);
        LoadTeam(Def.eChooseTeam.TeamTwo, mTeamTwo);
        LoadTeam(Def.eChooseTeam.TeamThree, mTeamThree);
    }

    /// <summary>
    /// HideTeams is checked against the enum value plus one, while Teams and GuardHero are indexed
    /// by the enum value itself.
    /// </summary>
    private void LoadTeam(Def.eChooseTeam team, UIGrid teamGrid)
    {
        int teamint = (int)team + 1;
        // Roles are shown only if the opponent has any team role and this team is not in
        // HideTeams; otherwise every slot is masked or locked.
        if (mOpponentRole.TeamHaveRole() && !mOpponentRole.HideTeams.Contains(teamint))
        {
            List<TeamFightRole> teamList = mOpponentRole.Teams[(int)team];
            for (int i = 0; i < teamList.Count; i++)
            {
                GameObject go = NGUITools.AddChild(teamGrid.gameObject, mRole);
                LoadRole(go.transform, teamList[i]);
            }

            if (teamList.Count < 5)
            {
                // num is how many padding slots show as open rather than locked. Example: 3 roles
                // and a level that allows 4 gives num = 1, so of the two padding cells the first
                // is open and the second locked. With the default of 5, both are open.
                int num = GetTeamCanBattleNumByUserLv(mOpponentRole.Lv) - teamList.Count;
                for (int i = 0; i < 5 - teamList.Count; i++)
                {
                    GameObject go = NGUITools.AddChild(teamGrid.gameObject, mNoRole);
                    LoadNoRole(go.transform, i + 1 <= num);
                }
            }
            // The guard icon sits under the grid's parent, next to the grid.
            SetGuardHero(teamGrid.transform.parent, mOpponentRole.GuardHero[(int)team]);
            // Asks the NGUI grid to lay out the newly added children.
            teamGrid.repositionNow = true;
        }
        else
        {
            // Hidden team: lvnum concealed cells, then locked cells up to five. Example: lvnum 3
            // gives 3 hidden and 2 locked cells; lvnum 5 or more adds no locked cells.
            int lvnum = GetTeamCanBattleNumByUserLv(mOpponentRole.Lv);

            for (int i = 0; i < lvnum; i++)
            {
                NGUITools.AddChild(teamGrid.gameObject, mHideRole);
            }

            if (lvnum < 5)
            {
                int num = 5 - lvnum;
                for (int i = 0; i < num; i++)
                {
                    GameObject go = NGUITools.AddChild(teamGrid.gameObject, mNoRole);
                    LoadNoRole(go.transform, false);
                }
            }

            teamGrid.repositionNow = true;
        }
    }

    private void LoadRole(Transform roleTrans, TeamFightRole role)
    {
        roleTrans.gameObject.SetActive(true);
        // The cell is named after the role id.
        roleTrans.name = role.id;
        // The config row supplies the position sprite and the attack-type sprite set at the end.
        RoleConfig rc = GameConfig.get<RoleConfig>(role.id);

        Transform hero = roleTrans.Find("hero");
        FUITexture icon = hero.GetComponent<FUITexture>();
        GameUtils.SetSkinIconTex(role, icon);

        //等级
        find<FUILabel>(hero, "lv").setText(role.level);
        find<UISprite>(hero, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(role.stage);

        //突破层级
        GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(role.stage), GameUtils.GetStagePlusByQuality(role.stage, true), false);


        //星级
        GameObject starPrefab = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = find<UIGrid>(hero, "starBack/starGrid");
        // Adds one activated copy of the hidden starPrefab for each star; a star value of 0 adds
        // none.
        for (int i = 0; i < role.star; i++)
        {
            GameObject childGo = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            childGo.SetActive(true);
        }
        starGrid.repositionNow = true;
        //位置
        UISprite sprite_zw = find<UISprite>(roleTrans, "zw");
        sprite_zw.spriteName = GameUtils.GetRolePosSpriteName(rc);

        //攻击方式
        UISprite sprite_gj = find<UISprite>(roleTrans, "attack");
        // The config's Corner value is used directly as the attack-type sprite name.
        sprite_gj.spriteName = rc.Corner;
    }

    /// <summary>
    /// Exactly one of the two markers is active: true shows NoChoose (an open, empty slot) and
    /// false shows Lock.
    /// </summary>
    private void LoadNoRole(Transform roleTrans, bool isNoChoose)
    {
        roleTrans.gameObject.SetActive(true);
        GameObject noChoose = roleTrans.Find("NoChoose").gameObject;
        GameObject lockGo = roleTrans.Find("Lock").gameObject;
        noChoose.SetActive(isNoChoose);
        lockGo.SetActive(!isNoChoose);
    }

    /// <summary>
    /// 打开选择敌方三队
    /// </summary>
    public void OpenChooseTeam<T>(AsyncCombiner combiner) where T : ChooseTeamBase
    {
        // Loads the shared choose-team view under this transform. Once it is loaded, it starts on
        // TeamOne and sends its fight result to OnFight.
        GetWidgets<T>("Common/ChooseTeam/CommonChooseTeam", (view) =>
        {
            view.Load(combiner, Def.eChooseTeam.TeamOne);
            view.SetFightCall(OnFight);
        }, transform);
    }

    /// <summary>
    /// Does nothing by default; subclasses override it to receive one role-id list per team.
    /// </summary>
    public virtual void OnFight(List<string>[] roles)
    {

    }

    /// <summary>
    /// The default allows five slots at every level, so padding is always open and a hidden team
    /// shows five concealed cells.
    /// </summary>
    public virtual int GetTeamCanBattleNumByUserLv(int userLv)
    {
        return 5;
    }

    /// <summary>
    /// Only the null branch changes the guard node's active state, and it also clears the icon
    /// texture.
    /// </summary>
    public virtual void SetGuardHero(Transform tran, TeamFightGuardData heroId)
    {
        FUITexture icon = tran.Find("guard/icon").GetComponent<FUITexture>();
        if (heroId == null)
        {
            tran.Find("guard").gameObject.SetActive(false);
            icon.mainTexture = null;
        }
        else
            GameUtils.SetSkinIconTex(heroId, icon);
    }
}
