/*
 * Lists the player's teams, copied from CrystalBattleModel.Inst.MyTeam, in a scroll view whose
 * rows are built by InitScrollView and refilled in place by UpdateScrollView. Each row shows the
 * team title, walkValue, HP as a whole percent, the first guard's icon and one head per fighting
 * role built by LoadRole. The row button calls OnBuyClick, which moves the battle view to that
 * team; in locate mode, set by InitView, it first spends an air ticket for the stored coordinates.
 * A CsRefreshHp event rebuilds every row from the model, and OnDestroy removes each subscription
 * made in Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrystalTeamInfoView : BaseViewWidgets
{
    /// <summary>
    /// Template row; InitScrollView clones one per team and activates the clone.
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_TeamItem;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath="Content/ScrollRoot/")] 
    public FUIScrollView UI_ScrollView;

    /// <summary>
    /// Snapshot of the model's team list; row index N shows entry N, and the list only changes when
    /// RefreshView runs.
    /// </summary>
    private List<MyCsTeam> m_TeamInfoList;
    /// <summary>
    /// Locate mode: when true, the row button spends an air ticket before moving to the team and
    /// its label reads "go".
    /// </summary>
    private bool m_IsLocate;
    /// <summary>
    /// Target map coordinates passed to UseAirTicket in locate mode; InitView sets them.
    /// </summary>
    private int m_PosX;
    private int m_PosY;
    public override void Init()
    {
        base.Init();
        // Init resets locate mode to false, so locate mode holds only when InitView runs after
        // Init.
        m_IsLocate = false;
        m_TeamInfoList = new List<MyCsTeam>();
        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };
        // Fills the team snapshot and reloads the scroll view with one row per team.
        RefreshView();
        // HP changes trigger a full rebuild through RefreshHp rather than an update of the HP
        // labels alone.
        GlobalEvent.add(eEventName.CsRefreshHp, RefreshHp);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitScrollView);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateScrollView);
    }

    protected override void OnDestroy()
    {
        // Each subscription made in Init is removed here, and the model's OpenChildView flag is
        // set back to false before the base teardown.
        GlobalEvent.remove(eEventName.CsRefreshHp, RefreshHp);
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitScrollView);
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateScrollView);
        CrystalBattleModel.Inst.OpenChildView = false;
        base.OnDestroy();
    }

    /// <summary>
    /// Stores the air-ticket target coordinates and turns locate mode on.
    /// </summary>
    public void InitView(int posx, int posy,bool isLocate)
    {
        m_PosX = posx;
        m_PosY = posy;
        m_IsLocate = true;
    }
    /// <summary>
    /// Builds row args[0] by cloning the template under the scroll view, filling it from
    /// m_TeamInfoList at that index and storing the clone in the scroll view's nodeList at the same
    /// index.
    /// </summary>
    private void InitScrollView(params object[] args)
    {
        var index = (int) args[0];
        var go = GameUtils.AddChild(UI_TeamItem.gameObject, UI_ScrollView.transform);
        go.SetActive(true);
        MyCsTeam tempInfo = m_TeamInfoList[index];
        var tips = find<UISprite>(go, "TeamTips");
        var tipLab = find<FUILabel>(go, "TeamTips/TeamTipName");
        // The team name comes from a nested lookup: team id 2 gives key "num_2", whose text is
        // passed into the Crystal_Battle_TeamInfo_TeamName format.
        var teamKeyStr = string.Format("num_{0}",tempInfo.teamId);
        tipLab.setText(Lang.get("Crystal_Battle_TeamInfo_TeamName",Lang.get(teamKeyStr)));
        // Teams One, Two and Three get title backgrounds TitleBg0, TitleBg1 and TitleBg2; any
        // other id falls back to TitleBg0.
        switch (tempInfo.teamId)
        {
            case (int) eCrystalBattleTeamID.One:
                tips.spriteName = "TitleBg0";
                break;
            case (int) eCrystalBattleTeamID.Two:
                tips.spriteName = "TitleBg1";
                break;
            case (int) eCrystalBattleTeamID.Three:
                tips.spriteName = "TitleBg2";
                break;
            default:
                tips.spriteName = "TitleBg0";
                break;
        }

        find<FUILabel>(go, "CrystalNum/Value").setText(tempInfo.walkValue.ToString());
        // HP shows as a truncated whole percent: hp 599 of maxHp 600 gives 0.998 and shows 99;
        // with maxHp 0 or less the float quotient is not used and 0 is shown.
        float percent = (float) tempInfo.hp/tempInfo.maxHp;
        int showHp = tempInfo.maxHp <= 0 ? 0:(int)(percent*100);
        find<FUILabel>(go, "HpValue").setText(Lang.get("Crystal_Battle_TeamInfo_HpDesc",showHp.ToString()));
        
         var guardIcon = find<FUITexture>(go, "GuardRole/Icon");
        // Only the first guard is shown; its whole GuardRole node is hidden when the list is empty
        // or that entry is null.
        if (tempInfo.teamGuardList.Count > 0 && tempInfo.teamGuardList[0] != null)
        {
            guardIcon.transform.parent.gameObject.SetActive(true);
            GameUtils.SetIcon(tempInfo.teamGuardList[0].icon.ToInt(), guardIcon);
        }
        else
        {
            guardIcon.transform.parent.gameObject.SetActive(false);
        }

        var btnLab = find<FUILabel>(go, "BuyBtn/Label");
        if (m_IsLocate)
            btnLab.setText(Lang.get("go"));
        else
            btnLab.setText(Lang.get("Crystal_Battle_TeamInfo_BtnDesc"));

        var buy = find<FUIButton>(go, "BuyBtn");
        // The lambda captures this call's tempInfo, so the button acts on the team shown in this
        // row.
        buy.OnClickCallback = (gameObject) => OnBuyClick(tempInfo);

        Transform roleitem = go.transform.Find("RoleItem");
        UIGrid UITTeamGrid = find<UIGrid>(go, "HeadRoot");
        // Heads from an earlier fill are cleared first, then one RoleItem clone is added per
        // fighting role and the grid is laid out.
        Utils.clearChild(UITTeamGrid.transform);
        for (int i = 0; i < tempInfo.teamFightList.Count; i++)
        {
            GameObject tknew = Utils.addChild(roleitem.gameObject, UITTeamGrid.transform);
            LoadRole(tknew.transform, tempInfo.teamFightList[i]);
        }

        UITTeamGrid.Reposition();
        UI_ScrollView.nodeList[index] = go;
    }
    /// <summary>
    /// Does nothing unless the root view is a CrystalBattleView. In locate mode the move waits for
    /// UseAirTicket's callback with the team id and stored coordinates, then also closes any
    /// CrystalFlyView found under the battle view's widgets; otherwise it moves to the team and
    /// closes at once.
    /// </summary>
    private void OnBuyClick(MyCsTeam tempInfo)
    {
        if (RootView is CrystalBattleView)
        {
            if (m_IsLocate)
            {
                GameNetBase.getNet<CrystalBattleNet>().UseAirTicket(tempInfo.teamId, m_PosX, m_PosY, () =>
                {
                    var battle = RootView as CrystalBattleView;
                    battle.LocaltionRole(tempInfo.teamId);
                    Close();
                    var flyView = battle.UI_Widgets.GetComponentInChildren<CrystalFlyView>();
                    if (flyView != null)
                        flyView.Close();
                });
            }
            else
            {
                var battle = RootView as CrystalBattleView;
                battle.LocaltionRole(tempInfo.teamId);
                Close();
            }
        }
    }
    /// <summary>
    /// Refreshes a reused row and rebinds its button to the team now shown at this index.
    /// </summary>
    private void UpdateScrollView(params object[] args)
    {
        var index = (int) args[0];
        // Unlike InitScrollView, this neither clones nor stores the row; every shown value,
        // including the head grid, is rewritten for the team at args[0].
        var go = (GameObject) args[1];
        go.SetActive(true);
        MyCsTeam tempInfo = m_TeamInfoList[index];
        var tips = find<UISprite>(go, "TeamTips");
        var tipLab = find<FUILabel>(go, "TeamTips/TeamTipName");
        var teamKeyStr = string.Format("num_{0}", tempInfo.teamId);
        tipLab.setText(Lang.get("Crystal_Battle_TeamInfo_TeamName",Lang.get(teamKeyStr)));
        switch (tempInfo.teamId)
        {
            case (int) eCrystalBattleTeamID.One:
                tips.spriteName = "TitleBg0";
                break;
            case (int) eCrystalBattleTeamID.Two:
                tips.spriteName = "TitleBg1";
                break;
            case (int) eCrystalBattleTeamID.Three:
                tips.spriteName = "TitleBg2";
                break;
            default:
                tips.spriteName = "TitleBg0";
                break;
        }

        find<FUILabel>(go, "CrystalNum/Value").setText(tempInfo.walkValue.ToString());
        // Same HP rule as in InitScrollView: a maxHp of 0 or less shows 0.
        float percent = (float) tempInfo.hp / tempInfo.maxHp;
        int showHp = tempInfo.maxHp <= 0 ? 0 : (int) (percent * 100);
        find<FUILabel>(go, "HpValue").setText(Lang.get("Crystal_Battle_TeamInfo_HpDesc",showHp.ToString()));
        var guardIcon = find<FUITexture>(go, "GuardRole/Icon");
        if (tempInfo.teamGuardList.Count > 0 && tempInfo.teamGuardList[0] != null)
        {
            guardIcon.transform.parent.gameObject.SetActive(true);
            GameUtils.SetIcon(tempInfo.teamGuardList[0].icon.ToInt(), guardIcon);
        }
        else
        {
            guardIcon.transform.parent.gameObject.SetActive(false);
        }
        var buy = find<FUIButton>(go, "BuyBtn");
        buy.OnClickCallback = (gameObject) => OnBuyClick(tempInfo);
        Transform roleitem = go.transform.Find("RoleItem");
        UIGrid UITTeamGrid = find<UIGrid>(go, "HeadRoot");
        Utils.clearChild(UITTeamGrid.transform);
        for (int i = 0; i < tempInfo.teamFightList.Count; i++)
        {
            GameObject tknew = Utils.addChild(roleitem.gameObject, UITTeamGrid.transform);
            LoadRole(tknew.transform, tempInfo.teamFightList[i]);
        }

        UITTeamGrid.Reposition();
    }
    
    /// <summary>
    /// Fills one head: names the node after the role id, looks up RoleConfig by that id for the
    /// position and Corner sprites, sets the skin icon, and adds one star per data.star.
    /// </summary>
    private void LoadRole(Transform go, TeamFightRole data)
    {
        go.gameObject.SetActive(true);
        go.Find("NoRole").gameObject.SetActive(false);
        go.name = data.id;

        //读取配置
        RoleConfig roleCfg = Config.get<RoleConfig>(data.id);

        //解析数据
        Transform hero = go.Find("hero");
        hero.gameObject.SetActive(true);
        FUITexture icon = hero.GetComponent<FUITexture>();
        GameUtils.SetIcon(RoleSkinModel.inst.GetStyleWithSkinSid(data.icon), icon);

        GameObject star = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = hero.Find("starBack/starGrid").GetComponent<UIGrid>();
        Utils.clearChild(starGrid.transform);
        for (int i = 0; i < data.star; i++)
        {
            GameObject node = NGUITools.AddChild(starGrid.gameObject, star);
            node.SetActive(true);
            node.transform.localPosition = Vector3.zero;
            node.transform.localScale = Vector3.one;
        }
        // With data.star 3, three clones sit at local zero with scale one; their positions come
        // from the grid when Reposition fires a frame later.
        StartCoroutine(Reposition(starGrid));
        string level;
        level = data.level;

        hero.Find("lv").GetComponent<UILabel>().text = level.ToString();
        hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(data.stage);
        Transform StagePlus = hero.Find("StagePlus");
        GameUtils.SetPieceStageShow(StagePlus, GameUtils.GetStagePlusByQuality(data.stage, false), GameUtils.GetStagePlusByQuality(data.stage, true), false);

        UISprite posSprite = find<UISprite>(hero, "zw");
        posSprite.spriteName = GameUtils.GetRolePosSpriteName(roleCfg);

        UISprite aTypeSprite = hero.Find("attack").GetComponent<UISprite>();
        aTypeSprite.spriteName = roleCfg.Corner;
    }

    /// <summary>
    /// In a Unity coroutine, yielding a non-null value such as 1 waits one frame before
    /// repositionNow is set on the grid.
    /// </summary>
    private IEnumerator Reposition(UIGrid _grid)
    {
        yield return 1;
        _grid.repositionNow = true;
    }
    
    /// <summary>
    /// The args are ignored; any HP refresh rebuilds every row from the model.
    /// </summary>
    private void RefreshHp(object[] args)
    {
        RefreshView();
    }
    
    /// <summary>
    /// Runs from Init and on every CsRefreshHp event: copies MyTeam into the snapshot, clears the
    /// existing rows and reloads the scroll view with one row per team.
    /// </summary>
    public void RefreshView()
    {
        m_TeamInfoList.Clear();
        m_TeamInfoList.AddRange(CrystalBattleModel.Inst.MyTeam);
        if (UI_ScrollView.nodeList != null && !(UI_ScrollView.nodeList.Count < 0))
        {
            UI_ScrollView.cleanAll();
        }
        UI_ScrollView.reLoad(m_TeamInfoList.Count);
    }

}
