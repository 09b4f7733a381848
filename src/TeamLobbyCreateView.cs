/*
 * Form for creating a team-war team: the name is filtered for masked words and must not be empty.
 * The name, two toggles and minimum level and fight-value numbers are sent to CreateTeam. On
 * success the root team-war view is reinitialised and the form closes.
 */
using UnityEngine;

public class TeamLobbyCreateView : BaseViewWidgets
{
    public FUIButton UI_Close;
    public UIInput UI_Teamname;
    public UIToggle UI_ShowLobby;
    public UIToggle[] UI_ModifyTeam;
    public FUINumber UI_NeedLv;
    public FUINumber UI_NeedFv;
    public FUIButton UI_Cancel;
    public FUIButton UI_Sure;

    protected override void Awake()
    {
        base.Awake();
        UI_Close = this.find<FUIButton>("Content/CloseBtn");
        UI_Teamname = this.find<UIInput>("Content/Teamname");
        UI_ShowLobby = this.find<UIToggle>("Content/ShowLobby");
        UI_NeedLv = this.find<FUINumber>("Content/NeedLv");
        UI_NeedFv = this.find<FUINumber>("Content/NeedFv");
        UI_Cancel = this.find<FUIButton>("Content/Cancel");
        UI_Sure = this.find<FUIButton>("Content/Sure");

        // Index 0 is the Leader toggle; only its state is read when creating the team.
        UI_ModifyTeam = new UIToggle[] { 
            this.find<UIToggle>("Content/ModifyTeam/Leader"),
            this.find<UIToggle>("Content/ModifyTeam/Member")
        };
    }

    protected override void Start()
    {
        base.Start();

        UI_Close.OnClickCallback = (go) => Close();
        UI_Cancel.OnClickCallback = onClickCancel;
        UI_Sure.OnClickCallback = onClickSure;

        // The level requirement cannot exceed the player's maximum level.
        UI_NeedLv.MaxValue = UserInfoModel.inst.MaxLevel;
    }

    private void onClickSure(GameObject go)
    {
        // The filtered name is written back to the input, so the player sees what will be sent.
        UI_Teamname.value = GameUtils.ReplaceMaskWord(UI_Teamname.value, "");
        if (UI_Teamname.value.Length == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_330"));
        }
        else
            GameNetBase.getNet<TeamServerWarNet>().CreateTeam(() => {
                ((TeamServerWarView)RootView).InitView();
                // Close runs only inside the success callback, so the form stays open if creation
                // does not succeed.
                Close();
            }, UI_ModifyTeam[0].value ? 1 : 0, UI_ShowLobby.value ? 1 : 0, UI_NeedLv.Value, UI_NeedFv.Value, UI_Teamname.value);

    }

    private void onClickCancel(GameObject go)
    {
        Close();
    }
}
