/*
 * Shows one team row in the lobby list. InitData stores the team and fills in its name, head
 * count, power and a fixed number of member slots, and the click handlers later read that stored
 * team. Clicking the background fetches the team's details and rebuilds the root
 * TeamServerWarView, unless the player already belongs to a different team. Clicking a member's
 * icon opens a peek popup for that member.
 */
using UnityEngine;

public class TeamLobbyItemView : BaseViewWidgets
{
    public FUILabel UI_TeamName;//TEAM_NAME,
    public FUILabel UI_NumberOfPeople;//TEAM_PEO,
    public FUILabel UI_FightValue;//FIGHT_VALUE,
    public Transform UI_UserIconsRoot;//USER_ICONS,
    public GameObject UI_Enabled;//ENABLED,
    public FUIButton UI_Bg;//BG
    public TeamServerWarTeamData TeamData;
    protected override void Awake()
    {
        base.Awake();
        UI_TeamName = find<FUILabel>("TeamName");
        UI_NumberOfPeople = find<FUILabel>("NumberOfPeople");
        UI_FightValue = find<FUILabel>("FightValue");
        UI_UserIconsRoot = find<Transform>("HeadIconRoot");
        UI_Bg = find<FUIButton>("Bg");
    }
    protected override void Start()
    {
        base.Start();
        UI_Bg.OnClickCallback = onClickSelf;
    }
    private void onClickSelf(GameObject go)
    {
        // Blocked only when the player has a team and it is not this one; a player with no team,
        // or one viewing their own team, goes on to the request.
        if (TeamServerWarModel.Inst.MyTeam != null && TeamServerWarModel.Inst.MyTeam.TeamUid != TeamData.TeamUid)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_AlreadyJoinTeam"));
            return;
        }
        // The root view is rebuilt only in the server callback, after the team info has arrived.
        TeamServerWarNet.Inst.GetTeamInfo(TeamData.TeamUid, delegate()
        {
            (RootView as TeamServerWarView).InitView();
        });
    }
    private void onClickRoleIcon(GameObject go)
    {
        TeamLobbyPeekPlayerRolesView widgets = GetWidgets<TeamLobbyPeekPlayerRolesView>(ParentView.ViewInfo.DicGet("Peek"), ParentView.transform);
        // The clicked icon sits at slot/Enabled/icon, so parent.parent is the slot, and the slot's
        // name must parse to its index into TeamPlayer; InitData sets this handler only on slots
        // that hold a player.
        widgets.InitData(TeamData.TeamPlayer[(go.transform.parent.parent.name).ToInt()]);
    }
    public void InitData(TeamServerWarTeamData data)
    {
        this.TeamData = data;
        UI_TeamName.text = data.TeamName;
        // Example: two members with a limit of 3 show "2/3".
        UI_NumberOfPeople.text = data.TeamPlayer.Count + "/" + TeamServerWarDef.TEAM_MAX_USER;
        UI_FightValue.text = data.FightValue.ToString();
        for (int i = 0; i < TeamServerWarDef.TEAM_MAX_USER; i++)
        {
            // Slots past the member count get null and show the waitAdd placeholder; with two
            // members, slots 0 and 1 are filled and slot 2 waits.
            TeamServerWarPlayerData value = i < data.TeamPlayer.Count ? data.TeamPlayer[i] : null;
            // UI_UserIconsRoot needs at least TEAM_MAX_USER children, in slot order.
            Transform root = UI_UserIconsRoot.GetChild(i);
            if (value != null)
            {
                FUITexture userIconTexture = find<FUITexture>(root, "Enabled/icon");
                // The handler is assigned rather than added, so rebinding a recycled row does not
                // stack handlers.
                userIconTexture.GetComponent<FUIButton>().OnClickCallback = onClickRoleIcon;
                find(root, "Enabled").SetActive(true);
                find(root, "waitAdd").SetActive(false);
                (find<FUILabel>(root, "Enabled/name")).text = value.Name;
                userIconTexture.load(GameUtils.GetUserIcon(value.Icon));
                
            }
            else
            {
                find(root, "waitAdd").SetActive(true);
                find(root, "Enabled").SetActive(false);
            }
        }
    }
}
