/*
 * Shows one of the left-hand fight-role slots in the Summit role picker, holding a
 * SummitChooseRoleData or nothing. Drop, drag-over and click on the background are forwarded to
 * listeners as events carrying this slot. Selecte scales the slot up or down with a tween, and
 * InitData redraws the role portrait, background and skill icon.
 */
using System;
using UnityEngine;

public class SummitChooseFightRoleLeftItem : BaseViewWidgets
{
    public FUITexture UI_RoleIcon;
    public FUITexture UI_SkillIcon;
    public GameObject UI_SkillBg;
    public GameObject UI_NoSelectedRole;
    public FUITexture UI_Bg;


    public int Index;

    public SummitChooseRoleData SummitRole;

    public bool IsSelected { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        UI_SkillIcon = find<FUITexture>("SkillIcon");
        UI_SkillBg = find("SkillIcon");
        UI_RoleIcon = find<FUITexture>("RoleIcon");
        UI_NoSelectedRole = find("NoSelectedRole");
        UI_Bg = find<FUITexture>("Bg");
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Drop passes the name of the dropped object. DragOver reads the name from UICamera's
        // current touch, so the listener learns which dragged item is hovering this slot.
        UIEventListener.Get(UI_Bg.gameObject).onDrop = (a, b) => DispatchEvent(eEventName.Drop, this, b.name);
        UIEventListener.Get(UI_Bg.gameObject).onDragOver = a => DispatchEvent(eEventName.DragOver, this, UICamera.currentTouch.dragged.name);
        UIEventListener.Get(UI_Bg.gameObject).onClick = go => DispatchEvent(eEventName.Click, this);
    }

    public void Selecte(bool v)
    {
        // Calling with the current state does nothing, so repeated calls don't restart the 0.3s
        // scale tween. Selected slots grow to 1.15 and deselected ones return to 1.
        if(v == IsSelected) return;
        if(v) iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(1.15f,1.15f,1.15f),"time",0.3f));
        else iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f));
        IsSelected = v;
    }

    public void InitData(SummitChooseRoleData role)
    {
        // Portrait and background are reloaded only when the role reference changes. An empty slot
        // shows the NoSelectedRole marker and background Bg0, and a filled slot uses Bg plus the
        // role's RolePosType as an int.
        if (SummitRole != role)
        {
            SummitRole = role;
            if (role == null)
            {
                UI_NoSelectedRole.SetActive(true);
                UI_RoleIcon.load();
                UI_Bg.load("SummitPVPNet/ChooseFightRoles/Bg0");
            }
            else
            {
                UI_NoSelectedRole.SetActive(false);
                var db = Config.get<RoleConfig>(role.Sid);
                UI_RoleIcon.load(db.iconShow);
                UI_Bg.load("SummitPVPNet/ChooseFightRoles/Bg" + (int)db.RolePosType);
            }
        }
        // The skill icon is refreshed on every call, even for the same role object, so a skill
        // changed in place still shows up. A null role, or a skill that IsNullOrEmptyEx tests
        // against "0", clears the icon.
        if (role == null || ClassStaticEx.IsNullOrEmptyEx(role.Skill, "0"))
        {
            UI_SkillIcon.load();
        }
        else
        {
            UI_SkillIcon.load(GameConfig.get<SummitSkillCfg>(role.Skill).Icon);
        }
    }
}
