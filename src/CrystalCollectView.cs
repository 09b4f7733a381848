/*
 * Shows a confirmation panel for one team before a collect action. The panel shows the guard icon
 * and one cloned row per fighting role, with portrait, stars, level, stage, position and attack
 * type. The collect button's handler is supplied by the caller. Init wires the close and cancel
 * buttons to Close, and InitView is then called with the team data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrystalCollectView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(AbsolutePath = "Content/TeamItem/RoleItem")]
    public Transform UI_TeamItem;

    [ViewComponentBind(AbsolutePath = "Content/TeamItem/HeadRoot")]
    public UIGrid UI_HeadRoot;

    [ViewComponentBind(AbsolutePath = "Content/TeamItem/GuardRole")]
    public Transform UI_GuardRole;

    [ViewComponentBind(AbsolutePath = "Content/CanelBtn")]
    public FUIButton UI_CanelBtn;
    
    [ViewComponentBind(AbsolutePath = "Content/CollectBtn")]
    public FUIButton UI_CollectBtn;

    /// <summary>
    /// Team passed to InitView; it is only read while the panel is built.
    /// </summary>
    private MyCsTeam m_CurrentTeam;

    public override void Init()
    {
        base.Init();
        UI_Close.OnClickCallback = (GameObject go) => {
            Close();
        };

        UI_CanelBtn.OnClickCallback = (GameObject go) => {
            Close();
        };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Each call appends new rows under UI_HeadRoot, cloned from the UI_TeamItem template, without
    /// clearing earlier ones. Without a callBack, the collect button keeps whatever handler it
    /// already had.
    /// </summary>
    public void InitView(MyCsTeam teamData, CallBack<GameObject> callBack = null)
    {
        m_CurrentTeam = teamData;
        FUITexture fHead = this.find<FUITexture>(UI_GuardRole, "Icon");
        // Only the first guard entry is shown. An empty list or a null first entry hides the guard
        // slot's parent object.
        if (m_CurrentTeam.teamGuardList.Count > 0 && m_CurrentTeam.teamGuardList[0] != null)
        {
            fHead.transform.parent.gameObject.SetActive(true);
            GameUtils.SetIcon(m_CurrentTeam.teamGuardList[0].icon.ToInt(), fHead);
        }
        else
        {
            fHead.transform.parent.gameObject.SetActive(false);
        }

        for (int i = 0; i < m_CurrentTeam.teamFightList.Count; i++)
        {
            GameObject role = Utils.addChild(UI_TeamItem.gameObject, UI_HeadRoot.transform);
            LoadRole(role.transform, m_CurrentTeam.teamFightList[i]);
        }

        // Lays out the role rows now; each row's star grid is laid out a frame later by LoadRole's
        // coroutine.
        UI_HeadRoot.Reposition();
        if (callBack != null)
        {
            UI_CollectBtn.OnClickCallback = callBack;
        }
    }

    /// <summary>
    /// Fills one cloned row: it hides the empty-slot marker, names the row after the role id, and
    /// looks up RoleConfig by that id for the position sprite and attack corner.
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
        // Adds data.star copies of the star prefab after clearing the old ones. For example, star
        // 3 gives three stars, and zero or a negative value gives none.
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
    /// Yielding a value that is not a yield instruction waits one frame, so the grid lays out the
    /// newly added stars on the next frame.
    /// </summary>
    IEnumerator Reposition(UIGrid _grid)
    {
        yield return 1;
        _grid.repositionNow = true;
    }
}
