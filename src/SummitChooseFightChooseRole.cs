/*
 * Shows one candidate role card for the Summit fight-role picker, built from the role id at slot
 * Index of the model's CurFightChooseRoles list. A parent calls InitData to set the slot before
 * the widget is shown, because OnShow wires the click handlers and then calls Refresh, which reads
 * that slot. Clicks bubble up as a Click event carrying this widget, and the info button raises a
 * global hero-tips event. PlayAnim flies a copy of the effect object to a given world position and
 * then calls back.
 */
using System;
using UnityEngine;

public class SummitChooseFightChooseRole : BaseViewWidgets
{
    public FUITexture UI_RoleIcon;
    public FUITexture UI_Bg;
    public FUILabel UI_Name;
    public UISprite UI_PosType;
    public UISprite UI_AtkType;
    public FUIButton UI_Info;
    public FUILabel UI_PropUp;
    public GameObject UI_Effect;
    public GameObject UI_Selected;

    /// <summary>
    /// Slot in SummitPVPNetModel.Inst.CurFightChooseRoles that Refresh reads, and DB is the role
    /// config resolved from it.
    /// </summary>
    public int Index;
    public RoleConfig DB;

    protected override void Awake()
    {
        base.Awake();
        UI_RoleIcon = find<FUITexture>("Bg/RoleIcon");
        UI_Bg = find<FUITexture>("Bg");
        UI_Name = find<FUILabel>("Name");
        UI_PosType = find<UISprite>("PosType");
        UI_AtkType = find<UISprite>("AtkType");
        UI_Info = find<FUIButton>("Info");
        UI_PropUp = find<FUILabel>("PropUp");
        UI_Effect = find("Effect");
        UI_Selected = find("Selected");
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Handlers are assigned rather than added, so showing the widget again replaces them
        // instead of stacking duplicates.
        UIEventListener.Get(UI_Bg.gameObject).onClick = OnClick;
        UIEventListener.Get(UI_Info.gameObject).onClick = OnClickInfo;
        Refresh();
    }

    void OnClick(GameObject go)
    {
        // Sends this widget itself so the listener can read Index or DB to learn which card was
        // picked.
        DispatchEvent(eEventName.Click, this);
    }

    void OnClickInfo(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.HeroTipsShow,new HeroTipsInfo(){Id = DB.Sid,IsRole = true,RoleCfg = DB,RoleStar = DB.originalStar});
    }

    public void Selecte(bool v)
    {
        UI_Selected.SetActive(v);
    }

    public void Refresh()
    {
        // Index must be a valid position in CurFightChooseRoles, and DB must be set here before
        // OnClickInfo can use it.
        DB = Config.get<RoleConfig>(SummitPVPNetModel.Inst.CurFightChooseRoles[Index]);
        var fightdb = GameConfig.get<SummitChooseFightRolesCfg>(DB.Sid);
        var model = SummitPVPNetModel.Inst;
        UI_Name.text = DB.name;
        UI_RoleIcon.load(GameConfig.get<BagRoleCardConfig>(DB.Sid).bigIcon);
        UI_PosType.spriteName = GameUtils.GetRolePosSpriteName(DB);
        UI_AtkType.spriteName = GameUtils.GetHeroAttackTypeSpriteName(DB);
        UI_Bg.load("SummitPVPNet/ChooseFightRoles/ChooseRoleBg" + GameConfig.get<SummitChooseFightRolesCfg>(DB.Sid).BgType);

        // The bonus text appears only when the role is in PropUpRoles and the player also owns the
        // bag role named by the fight config's BagRoleSid. Otherwise the label is blanked so a
        // reused card loses stale text.
        if (model.PropUpRoles.Contains(DB.Sid) && BagModel.inst.GetRoleDataBySid(fightdb.BagRoleSid) != null)
            UI_PropUp.text = GameConfig.get<SummitSysCfg>("PropUp").Str;
        else
            UI_PropUp.text = "";

    }

    public SummitChooseFightChooseRole InitData(int index)
    {
        Index = index;
        return this;
    }

    public void PlayAnim(CallBack call,Vector3 pos)
    {
        // A fresh copy of UI_Effect is parented to this card, so the template itself never moves.
        // The copy moves to pos in world space from 0.5s to 1.0s, then it is destroyed and call
        // runs.
        var effect = GameUtils.AddChild(UI_Effect, transform);
        effect.SetActive(true);

        DelayRun(0.5f, () =>
        {
            iTween.MoveTo(effect, iTween.Hash("position", pos, "time", 0.5f, "islocal", false));
        });

        DelayRun(1f, () =>
        {
            Destroy(effect);
            call();
        });
    }
}
