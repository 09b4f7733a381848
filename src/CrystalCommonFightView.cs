/*
 * Shows another player's team on the crystal battlefield: profile, army name, guard, fighting
 * roles and the (x, y) coordinates where it was picked. A team in the player's own army gets a
 * go-to button, which fetches team HP info and opens CrystalTeamInfoView at those coordinates. Any
 * other team gets a fight button that sends CsFight. The share button posts the coordinates into
 * CrystalChatView. Init sets the model's OpenChildView flag and subscribes to ticket changes, and
 * OnDestroy reverses both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrystalCommonFightView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(AbsolutePath = "Content/TeamItem/RoleItem")]
    public Transform UI_TeamItem;

    [ViewComponentBind(AbsolutePath = "Content/TeamItem/HeadRoot")]
    public UIGrid UI_HeadRoot;

    [ViewComponentBind(AbsolutePath = "Content/TeamItem/GuardRole")]
    public Transform UI_GuardRole;
    
    [ViewComponentBind(AbsolutePath = "Content/SharePosBtn")]
    public FUIButton UI_SharePosBtn;
    
    [ViewComponentBind(AbsolutePath = "Content/FightBtn")]
    public FUIButton UI_FightBtn;

    [ViewComponentBind(AbsolutePath = "Content/GotoBtn")]
    public FUIButton UI_GotoBtn;

    [ViewComponentBind(AbsolutePath = "Content/GotoBtn/Cost/RemainTime")]
    public FUILabel UI_GotoCost;

    [ViewComponentBind(AbsolutePath = "Content/SharePosBtn/Position")]
    public FUILabel UI_PositionDesc;

    [ViewComponentBind(AbsolutePath = "Content/CommonUserHead/name")]
    public FUILabel UI_UserName;

    [ViewComponentBind(AbsolutePath = "Content/CommonUserHead/fighting")]
    public FUILabel UI_Fighting;

    [ViewComponentBind(AbsolutePath = "Content/CommonUserHead/army")]
    public FUILabel UI_ArmyName;

    [ViewComponentBind(AbsolutePath = "Content/CommonUserHead/lv")]
    public FUILabel UI_UserLevel;

    [ViewComponentBind(AbsolutePath = "Content/CommonUserHead/vip/Label")]
    public FUILabel UI_VipLevel;

    [ViewComponentBind(AbsolutePath = "Content/CommonUserHead/icon")]
    public FUITexture UI_UserIcon;

    private PlayerTeamInfo m_CurrentTeam;

    /// <summary>
    /// Coordinates given to InitView, used by the share button and by GoPos.
    /// </summary>
    private int x;
    private int y;

    public override void Init()
    {
        base.Init();
        CrystalBattleModel.Inst.OpenChildView = true;
        UI_Close.OnClickCallback = (GameObject go) => {
            Close(); 
        };

        // Acts only when hosted by CrystalBattleView. It first requests chat info for the current
        // channel; once that answers, it opens the chat child view, shares the coordinates and
        // closes this view.
        UI_SharePosBtn.OnClickCallback = (GameObject go) => {
            if (RootView is CrystalBattleView)
            {
                GameNetBase.getNet<CrystalBattleNet>().GetChatInfo((int)CrystalBattleModel.Inst.m_CurrentChatType,() =>
                {
                    CrystalBattleView rootView = RootView as CrystalBattleView;
                    rootView.ChildView<CrystalChatView>(chat =>
                    {
                        chat.SharePosition(x, y);
                    });
                    Close();
                });
                
            }
        };

        // Attacks with the player's current team against the shown player's team and closes when
        // the server replies. A callBack passed to InitView replaces this handler.
        UI_FightBtn.OnClickCallback = (GameObject go) => {
            // 协议
            GameNetBase.getNet<CrystalBattleNet>().CsFight(CrystalBattleModel.Inst.currentMyTeamId, m_CurrentTeam.player.uid, m_CurrentTeam.teamId, () => { Close(); });
        };

        UI_GotoBtn.OnClickCallback = GoPos;

        // Keeps the go-to cost label in step with the ticket count; the listener is removed in
        // OnDestroy.
        GlobalEvent.add(eEventName.CrystalTickesChange, ChangeTickes);
    }

    protected override void OnDestroy()
    {
        CrystalBattleModel.Inst.OpenChildView = false;
        GlobalEvent.remove(eEventName.CrystalTickesChange, ChangeTickes);
        base.OnDestroy();
    }

    public void InitView(PlayerTeamInfo teamData, string armyID, int x, int y, CallBack<GameObject> callBack = null)
    {
        m_CurrentTeam = teamData;
        // Records the shown player on the model as the current target.
        CrystalBattleModel.Inst.CurrentTargetLog = m_CurrentTeam.player;
        UI_UserName.setText(m_CurrentTeam.player.playerName);
        UI_Fighting.setText(Lang.get("Crystal_Battle_CommonFight_FightDesc", m_CurrentTeam.fightPower));

        string armyName = string.Empty;
        CrystalBattleModel model = CrystalBattleModel.Inst;
        // Looks up the army name by guild id. If several entries match, the last one wins; if none
        // match, the name stays empty.
        for (int i = 0; i < model.GuildInfoList.Count; i++)
        {
            GfResultData gfResult = model.GuildInfoList[i];
            if (gfResult.GId.Equals(armyID))
            {
                armyName = gfResult.guildName;
            }
        }
        // Comparing the army with the player's own guild id picks the action: the own army gets
        // go-to, and any other army gets fight.
        if (SociatySystemModel.s_instance.m_sociatyID.Equals(armyID))
        {
            UI_GotoBtn.gameObject.SetActive(true);
            UI_FightBtn.gameObject.SetActive(false);
        }
        else
        {
            UI_GotoBtn.gameObject.SetActive(false);
            UI_FightBtn.gameObject.SetActive(true);
        }

        UI_ArmyName.setText(Lang.get("Crystal_Battle_CommonFight_ArmyDesc", armyName));
        UI_UserLevel.setText(m_CurrentTeam.player.lv.ToString());
        UI_VipLevel.setText(m_CurrentTeam.player.vipLv.ToString());
        // The go-to cost label shows the player's current air ticket count.
        UI_GotoCost.setText(CrystalBattleModel.Inst.myAirTickets.ToString());

        GameUtils.SetIcon(m_CurrentTeam.player.icon.ToInt(), UI_UserIcon);

        this.x = x;
        this.y = y;

        string posDesc = string.Format("({0},{1})", x, y);
        UI_PositionDesc.setText(posDesc);

        FUITexture fHead = this.find<FUITexture>(UI_GuardRole, "Icon");
        // Only the first guard is shown; an empty list or a null first entry hides the guard slot.
        if (m_CurrentTeam.teamGuardList.Count > 0 && m_CurrentTeam.teamGuardList[0] != null)
        {
            fHead.transform.parent.gameObject.SetActive(true);
            GameUtils.SetIcon(m_CurrentTeam.teamGuardList[0].icon.ToInt(), fHead);
        }
        else
        {
            fHead.transform.parent.gameObject.SetActive(false);
        }

        // Rows are appended from the UI_TeamItem template and are not cleared here, so a second
        // InitView call adds a second set.
        for (int i = 0; i < m_CurrentTeam.teamFightList.Count; i++)
        {
            GameObject role = Utils.addChild(UI_TeamItem.gameObject, UI_HeadRoot.transform);
            LoadRole(role.transform, m_CurrentTeam.teamFightList[i]);
        }

        UI_HeadRoot.Reposition();
        if (callBack != null) UI_FightBtn.OnClickCallback = callBack;
    }

    /// <summary>
    /// Fills one cloned role row with portrait, stars, level, stage, position sprite and attack
    /// corner, using the RoleConfig looked up by the role id.
    /// </summary>
    void LoadRole(Transform go, TeamFightRole data)
    {
        go.gameObject.SetActive(true);
        go.Find("NoRole").gameObject.SetActive(false);

        go.name = data.id;
        RoleConfig roleConfig = Config.get<RoleConfig>(data.id);
       
        Transform trans_item = go.Find("hero");
        trans_item.gameObject.SetActive(true);

        FUITexture icon = trans_item.GetComponent<FUITexture>();
        GameUtils.SetIcon(RoleSkinModel.inst.GetStyleWithSkinSid(data.icon), icon);

        GameObject prefab = trans_item.Find("starPrefab").gameObject;
        UIGrid grid = trans_item.Find("starBack/starGrid").GetComponent<UIGrid>();
        Utils.clearChild(grid.transform);
        // Adds one star per data.star after clearing the grid; the layout is applied a frame later
        // by Reposition.
        for (int i = 0; i < data.star; i++)
        {
            GameObject star = NGUITools.AddChild(grid.gameObject, prefab);
            star.SetActive(true);
            star.transform.localPosition = Vector3.zero;
            star.transform.localScale = Vector3.one;
        }
        StartCoroutine(Reposition(grid));
        string mlv = data.level;
        trans_item.Find("lv").GetComponent<UILabel>().text = mlv.ToString();
        trans_item.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(data.stage);

        Transform tLvMore = trans_item.Find("StagePlus");
        GameUtils.SetPieceStageShow(tLvMore, GameUtils.GetStagePlusByQuality(data.stage, false), GameUtils.GetStagePlusByQuality(data.stage, true), false);

        UISprite spPos = this.find<UISprite>(trans_item, "zw");
        spPos.spriteName = GameUtils.GetRolePosSpriteName(roleConfig);

        UISprite spAttackType = trans_item.Find("attack").GetComponent<UISprite>();
        spAttackType.spriteName = roleConfig.Corner;
    }

    /// <summary>
    /// Works only under CrystalBattleView, like the share button. It waits for GetTeamHpInfo to
    /// answer before opening CrystalTeamInfoView at the stored coordinates.
    /// </summary>
    void GoPos(GameObject arg0)
    {
        if (RootView is CrystalBattleView)
        {
            CrystalBattleView battle = RootView as CrystalBattleView;
            GameNetBase.getNet<CrystalBattleNet>().GetTeamHpInfo(() =>
            {
                battle.ChildView<CrystalTeamInfoView>(teamInfo => teamInfo.InitView(x, y, true));
            });
        }
    }

    void ChangeTickes(object[] args)
    {
        UI_GotoCost.setText(CrystalBattleModel.Inst.myAirTickets.ToString());
    }

    /// <summary>
    /// Waits one frame so the grid layout includes the stars added this frame.
    /// </summary>
    IEnumerator Reposition(UIGrid _grid)
    {
        yield return 1;
        _grid.repositionNow = true;
    }
}
