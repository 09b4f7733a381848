/// <summary>
/// Shows one player slot of the team screen: name, leader flag, icon, level, the two heroes of the
/// currently chosen line-up, their summed fighting value, and a modify button. The owning
/// MyTeamView creates it and calls InitData with the slot's data, or null for an empty slot. While
/// an edit is open, the owner calls Modifying with its temporary role grid. Parent is set in Init
/// and read by onClickModify and RefreshModifyBtn, so both need Init to have run first.
/// </summary>
public class MyTeamPlayerItemView : BaseViewWidgets
{
    public FUILabel UI_Name;
    public UnityEngine.GameObject UI_LeaderFlag;
    public FUITexture UI_Icon;
    public FUILabel UI_Lv;
    public UnityEngine.Transform[] UI_Roles;
    public FUILabel UI_FightValue;

    public FUIButton UI_ModifyBtn;
    public UIToggle UI_Toggle;

    public UnityEngine.GameObject UI_Enabled;
    public UnityEngine.GameObject UI_Disabled;
    public UnityEngine.BoxCollider UI_BoxCollider;

    /// <summary>
    /// 队伍位
    /// </summary>
    public int TeamFightIndex;
    /// <summary>
    /// 玩家位
    /// </summary>
    public int TeamPlayerIndex;
    public TeamServerWarPlayerData PlayerData;

    public MyTeamView Parent;

    protected override void Awake()
    {
        base.Awake();
        UI_BoxCollider = GetComponent<UnityEngine.BoxCollider>();
        UI_Disabled = find("Disabled");
        UI_Enabled = find("Enabled");
        UI_Name = find<FUILabel>("Name");
        UI_LeaderFlag = find("LeaderFlag");
        UI_Icon = find<FUITexture>("Enabled/UserIcon/icon");
        UI_Lv = find<FUILabel>("Enabled/UserIcon/lv");
        // Two role slots; RefreshData and Modifying read column i of the role grid for each, so
        // the grid needs at least two columns.
        UI_Roles = new UnityEngine.Transform[2] {
            find<UnityEngine.Transform>("Enabled/Roles/0"),
            find<UnityEngine.Transform>("Enabled/Roles/1"),
        };
        UI_FightValue = find<FUILabel>("Enabled/FightValue");
        UI_ModifyBtn = find<FUIButton>("Enabled/Modify");
        UI_Toggle = GetComponent<UIToggle>();
    }

    public override void Init()
    {
        base.Init();
        Parent = (MyTeamView)ParentView;
    }

    protected override void Start()
    {
        base.Start();
        UI_ModifyBtn.OnClickCallback = onClickModify;
    }

    private void onClickModify(UnityEngine.GameObject go)
    {
        // A null ModifyTempRoles on the parent means no edit is open, so this starts one for this
        // slot; otherwise -1 tells the parent to save or drop the edit.
        if (Parent.ModifyTempRoles == null)
        {
            Parent.ModifyPlayerTeam(TeamPlayerIndex);
        }
        else
        {
            Parent.ModifyPlayerTeam(-1);
        }
    }

    /// <summary>
    /// A null role shows a 'wait add' placeholder, otherwise the hero with level, stage, star and
    /// the player's own skin for that sid. The hero item under the slot is reused, and only built
    /// from the root view's HeroRoleItem path when none exists yet.
    /// </summary>
    private void loadRoleData(RoleData roleData, int i)
    {
        var item = UI_Roles[i].GetComponentInChildren<CommonHeroItem>();
        HeroItemInfo info;
        if (roleData == null)
        {
            info = new HeroItemInfo();
            info.IsShowWaitAdd = true;
        }
        else
        {
            info = new HeroItemInfo(roleData);
            info.IsClick = false;
            info.IsPos = true;
            info.ShowLv = true;
            info.ShowStage = true;
            info.ShowStar = true;
            info.HeroSid = roleData.Sid;
            info.SkinSid = RoleSkinModel.inst.GetMySkinSidBy(roleData.Sid);
        }

        if (null == item)
        {
            item = GetWidgets<CommonHeroItem>(
                RootView.ViewInfo.DicGet("HeroRoleItem"),
                UI_Roles[i]);
        }

        item.OnRefresh(info);
    }

    public void InitData(TeamServerWarTeamData teamData, TeamServerWarPlayerData playerData, int teamIndex, int teamPlayerIndex)
    {
        // An empty slot shows its disabled root and loses its collider, so it cannot be toggled.
        UI_Disabled.SetActive(playerData == null);
        UI_Enabled.SetActive(playerData != null);
        UI_BoxCollider.enabled = playerData != null;
        PlayerData = playerData;
        if (PlayerData != null)
        {
            // Indices are stored only for a filled slot, since RefreshData reads TeamFightIndex
            // and only runs then.
            TeamPlayerIndex = teamPlayerIndex;
            TeamFightIndex = teamIndex;

            // A viewer outside the team never sees the button. Under leader-modify with forced
            // modify, only the viewer's own slot shows it; otherwise every slot shows it when the
            // viewer is leader. Without leader-modify, only the viewer's own slot shows it.
            if (teamData.MyTeamPlayerIndex > -1)//我能看到的
            {
                if (teamData.LimitData.LeaderModify)//队长修改队伍
                {
                    if (TeamServerWarModel.Inst.IsMyCanForceModifyTeam)//前2队强制修改队伍
                    {
                        UI_ModifyBtn.gameObject.SetActive(teamData.MyTeamPlayerIndex == teamPlayerIndex);
                    }
                    else
                    {
                        //队长
                        UI_ModifyBtn.gameObject.SetActive(teamData.TeamPlayer[teamData.MyTeamPlayerIndex].IsLeader);
                    }
                }
                else
                {
                    //自己
                    UI_ModifyBtn.gameObject.SetActive(teamData.MyTeamPlayerIndex == teamPlayerIndex);
                }
            }
            else
            {

                UI_ModifyBtn.gameObject.SetActive(false);
            }

            RefreshData();
        }
        else
        {
            UI_Name.text = "";
            UI_LeaderFlag.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新信息
    /// </summary>
    public void RefreshData()
    {
        UI_LeaderFlag.SetActive(PlayerData.IsLeader);
        UI_Name.text = PlayerData.Name;
        UI_Icon.load(GameUtils.GetUserIcon(PlayerData.Icon));
        // Sums Fighting over every column of the chosen line-up's row, skipping empty cells; e.g.
        // heroes of 1200 and an empty cell give 1200.
        int fv = 0;
        for (int i = 0; i < PlayerData.Roles.GetLength(1); i++)
        {
            if (PlayerData.Roles[TeamFightIndex, i] != null)
            {
                fv += PlayerData.Roles[TeamFightIndex, i].Fighting;
            }
        }
        UI_FightValue.text = fv.ToString();
        UI_Lv.text = PlayerData.Lv.ToString();
        for (int i = 0; i < UI_Roles.Length; i++)
        {
            loadRoleData(PlayerData.Roles[TeamFightIndex, i], i);
        }

        RefreshModifyBtn();
    }

    public void RefreshModifyBtn()
    {
        // The cancel label shows only on the slot being edited while an edit is open; every other
        // case gets the normal modify label.
        UI_ModifyBtn.UI_Label.text = Lang.get(Parent.ModifyTempRoles != null && Parent.SelectedPlayerIndex == TeamPlayerIndex ? "TeamModifyCancel" : "TeamModify");
    }

    /// <summary>
    /// 修改中
    /// </summary>
    public void Modifying(RoleData[,] roles)
    {
        // Draws the temporary roles instead of the saved ones, so empty temp cells show the
        // placeholder.
        for (int i = 0; i < UI_Roles.Length; i++)//设置角色信息
        {
            RoleData roleData = roles[TeamFightIndex, i];
            loadRoleData(roleData, i);
        }

        RefreshModifyBtn();
    }
}
