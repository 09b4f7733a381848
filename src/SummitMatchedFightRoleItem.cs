/*
 * Shows one slot of a matched-fight formation as either a role (icon, position, attack type and
 * stage background) or an empty state. Dropping a role onto an open, unlocked slot replaces its
 * role and reports to the parent SummitMatchedFightRoleView through its SelectedRoles set,
 * RemoveUpFight and InitPrepareRoles. SetRole assigns a role from code and locks the slot against
 * later drops.
 */
using UnityEngine;

/// <summary>
/// prefab: SummitMatchedFightRoleItem.prefab
/// </summary>
public class SummitMatchedFightRoleItem : BaseViewWidgets
{

    /// <summary> Label </summary>
    public FUILabel UI_Flag;
    /// <summary> Enabled </summary>
    public GameObject UI_Enabled;
    /// <summary> Enabled/Icon </summary>
    public FUITexture UI_Icon;
    /// <summary> Enabled/PosType </summary>
    public UISprite UI_PosType;
    /// <summary> Enabled/AtkType </summary>
    public UISprite UI_AtkType;
    /// <summary> Enabled/IconBg </summary>
    public UISprite UI_IconBg;
    /// <summary> Disabled </summary>
    public GameObject UI_Disabled;
    /// <summary> Disabled/Add </summary>
    public GameObject UI_DisabledAdd;
    /// <summary> Disabled/CanSet </summary>
    public GameObject UI_DisabledCanSet;

    /// <summary>
    /// Null means the slot is empty.
    /// </summary>
    public RoleConfig RoleDB;
    public bool IsCanUpFight;
    /// <summary>
    /// Set when SetRole assigns a role and never cleared here; it blocks drops.
    /// </summary>
    public bool IsLock;


    protected override void Awake()
    {
        base.Awake();

        UI_Enabled = find("Enabled");
        UI_Flag = find<FUILabel>("Label");
        UI_Icon = find<FUITexture>(UI_Enabled, "Icon");
        UI_PosType = find<UISprite>(UI_Enabled, "PosType");
        UI_AtkType = find<UISprite>(UI_Enabled, "AtkType");
        UI_IconBg = find<UISprite>(UI_Enabled, "IconBg");
        UI_Disabled = find("Disabled");
        UI_DisabledAdd = find(UI_Disabled, "Add");
        UI_DisabledCanSet = find(UI_Disabled, "CanSet");

    }

    protected override void OnShow()
    {
        base.OnShow();
        UIEventListener.Get(gameObject).onDrop = OnDropToSelf;
    }

    void OnDropToSelf(GameObject go, GameObject target)
    {
        // The dropped GameObject's name is used as a role sid, and unknown names are ignored; the
        // old role leaves SelectedRoles and RemoveUpFight(0, sid) runs on the parent before the
        // new role is stored and added.
        if (!IsCanUpFight || IsLock)
            return;
        RoleConfig conf = Config.get<RoleConfig>(target.name);
        if (conf == null)
            return;
        SummitMatchedFightRoleView v = (SummitMatchedFightRoleView)ParentView;
        if (RoleDB != null)
            v.SelectedRoles.Remove(RoleDB.Sid);
        ((SummitMatchedFightRoleView)ParentView).RemoveUpFight(0, conf.Sid); ;
        RoleDB = conf;
        v.SelectedRoles.Add(RoleDB.Sid);
        Refresh();
        v.InitPrepareRoles();
    }

    public void InitData(int row, int col)
    {
        // Tip key from play mode id, row and col, e.g. mode 2, row 1, col 3 gives
        // Summit_SelecteFightPosPlayMode2Tips1_3.
        UI_Flag.text = Lang.get(string.Format("Summit_SelecteFightPosPlayMode{0}Tips{1}_{2}",SummitPVPNetModel.Inst.CurPlayMode.id, row, col ));
        Refresh();
    }

    public void Refresh()
    {
        // An empty slot shows Add when roles may be placed and CanSet otherwise.
        if (RoleDB == null)
        {
            UI_Disabled.SetActive(true);
            UI_Enabled.SetActive(false);
            UI_DisabledAdd.SetActive(IsCanUpFight);
            UI_DisabledCanSet.SetActive(!IsCanUpFight);
        }
        else
        {
            UI_Disabled.SetActive(false);
            UI_Enabled.SetActive(true);
            UI_Icon.load(RoleDB.icon);
            UI_PosType.spriteName = GameUtils.GetRolePosSpriteName(RoleDB);
            UI_AtkType.spriteName = GameUtils.GetHeroAttackTypeSpriteName(RoleDB);
            // The background comes from the Stage of the SummitChooseFightRolesCfg entry keyed by
            // the role's sid.
            UI_IconBg.spriteName = GameUtils.GetRoleStage2SpriteName(GameConfig.get<SummitChooseFightRolesCfg>(RoleDB.Sid).Stage);
        }
    }

    public void SetRole(string sid)
    {
        // Clearing to null keeps any existing lock; a non-null sid always locks.
        if (sid == null)
            RoleDB = null;
        else
        {
            RoleDB = GameConfig.get<RoleConfig>(sid);
            IsLock = true;
        }
        Refresh();
    }

    public void SetCanUpFight(bool v)
    {
        IsCanUpFight = v;
        Refresh();
    }


}
