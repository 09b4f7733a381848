/*
 * Runs the team screen: three tabs pick which of the three line-ups is shown, three
 * MyTeamPlayerItemView slots show each member's heroes for it, and a strip lists all six heroes of
 * the selected member. Tab and member toggles set SelectedTeamIndex and SelectedPlayerIndex, and
 * each refresh rebuilds its widgets from TeamData. ModifyTempRoles is the shared edit state: null
 * means browsing, while a 3×2 grid means an edit is open. During an edit, strip clicks fill the
 * grid, refreshes that would overwrite it are skipped, and clicks on tabs and members are locked
 * until ModifyPlayerTeam(-1) saves or drops it.
 */
using UnityEngine;

public class MyTeamView : BaseViewWidgets
{
    public FUILabel UI_TeamName;
    public FUIButton UI_CloseBtn;
    public FUILabel UI_TeamFightValue;
    public UIToggle[] UI_TeamTab;
    public GameObject[] UI_TeamArrow;

    public FUIButton UI_ChatBtn;//聊天按钮
    public FUIButton UI_InviteBtn;

    public FUIButton UI_ActionBtn;
    public FUILabel UI_Permission;

    public Transform UI_PlayersRoot;
    public FUILabel UI_PlayerAllRolesName;
    public Transform UI_PlayerAllRolesRoot;

    private FUITexture UI_Bg;

    /// <summary>
    /// 队伍位
    /// </summary>
    public int SelectedTeamIndex;
    /// <summary>
    /// 玩家位
    /// </summary>
    public int SelectedPlayerIndex;

    public TeamServerWarTeamData TeamData { get { return TeamServerWarModel.Inst.MyTeam; } }

    /// <summary>
    /// Replaced by refreshPlayers on every tab change, so code that must act on the current items
    /// reads this array again after a rebuild.
    /// </summary>
    public MyTeamPlayerItemView[] PlayerItems;
    /// <summary>
    /// Six entries, line-up i slot j at index j + i*2; rebuilt by refreshPlayerItemInfo.
    /// </summary>
    public CommonHeroTeamItem[] PlayerAllHeros;

    /// <summary>
    /// 修改时的数据
    /// </summary>
    public RoleData[,] ModifyTempRoles;

    private Color DefaultTabSelectedColor;

    protected override void Awake()
    {
        base.Awake();
        UI_TeamName = find<FUILabel>("Top/TeamName");
        UI_TeamFightValue = find<FUILabel>("Content/FightValue");
        // The tab objects are named 0 to 2, and onTabChangeValue parses these names as the line-up
        // index.
        UI_TeamTab = new UIToggle[] {
            find<UIToggle>("Content/Teams/Nav/0"),
            find<UIToggle>("Content/Teams/Nav/1"),
            find<UIToggle>("Content/Teams/Nav/2")
        };
        UI_TeamArrow = new GameObject[UI_TeamTab.Length];
        for (int i = 0; i < UI_TeamTab.Length; i++) UI_TeamArrow[i] = UI_TeamTab[i].transform.Find("arrow").gameObject;
        UI_ChatBtn = find<FUIButton>("Content/ChatBtn");
        UI_InviteBtn = find<FUIButton>("Content/InviteBtn");
        UI_ActionBtn = find<FUIButton>("Content/ActionBtn");
        UI_Permission = find<FUILabel>("Content/Teams/Permission/Value");
        UI_PlayersRoot = find<Transform>("Content/Teams/Players");
        UI_PlayerAllRolesName = find<FUILabel>("Content/PlayerAllRoles/Title");
        UI_PlayerAllRolesRoot = find<Transform>("Content/PlayerAllRoles/Root");

        UI_CloseBtn = find<FUIButton>("Top/Close");

        UI_Bg = find<FUITexture>("bg");
    }

    protected override void Start()
    {
        base.Start();

        ((TeamServerWarView)RootView).HideTitleLabel(true);

        for (int i = 0; i < UI_TeamTab.Length; i++) EventDelegate.Set(UI_TeamTab[i].onChange, onTabChangeValue);
        UI_TeamName.text = TeamData.TeamName;
        UI_Permission.text = Lang.get("TeamServerWar_TeamPermission",
            Lang.get(TeamData.LimitData.LeaderModify ? "TeamServerWar_TeamPermission_Leader" : "TeamServerWar_TeamPermission_Member"),
            TeamData.LimitData.LimitLv,
            TeamData.LimitData.LimitFightValue);
        // Read before the first onTabChangeValue call, which gives this color to the selected
        // label and paints the others white.
        DefaultTabSelectedColor = UI_TeamTab[0].transform.Find("Label").GetComponent<FUILabel>().color;
        onTabChangeValue();
        refreshActionBtn();
        if (TeamServerWarModel.Inst.IsFirstJoinShowMyTeam)
        {
            firstJoinShowMyTeamCheckSameRole();
        }
        UI_CloseBtn.OnClickCallback = onClickClose;
        UI_InviteBtn.OnClickCallback = onClickInvite;
        UI_ChatBtn.OnClickCallback = onClickChat;
        // Invite is offered only to the leader during enrollment.
        UI_InviteBtn.gameObject.SetActive(TeamServerWarModel.Inst.MyTeam.MyIsLeader && TeamServerWarModel.Inst.State == eTeamServerWarState.Enroll);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.TeamServerWarUpdateMyTeam, onUpdateMyTeam);
    }

    protected override void OnDestroy()
    {
        ((TeamServerWarView)RootView).HideTitleLabel(false);
        base.OnDestroy();
    }

    private void onClickClose(GameObject go)
    {
        //队伍正在修改--提示是否退出
        if(TeamServerWarModel.Inst.IsMyCanForceModifyTeam && ModifyTempRoles != null)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("TeamServerWar_ModifyTeamSameRoleExit"),
                btns = Lang.get("sureSpace"),
            });
        }
        else
        {
            closeViewHandler();
        }
    }

    /// <summary>
    /// 队伍转换
    /// </summary>
    private void onTabChangeValue()
    {
        // With no active toggle in the group nothing changes; otherwise the active tab's name (0,
        // 1 or 2) is the line-up index.
        UIToggle activeTab = UIToggle.GetActiveToggle(UI_TeamTab[0].group);
        if (activeTab == null) return;

        for (int i = 0; i < UI_TeamArrow.Length; i++) UI_TeamArrow[i].SetActive(false);
        UI_TeamArrow[activeTab.name.ToInt()].SetActive(true);
        SelectedTeamIndex = activeTab.name.ToInt();
        refreshPlayerItemInfo();
        refreshPlayers();
        // The selected tab hides its background and takes the saved color; the others show the
        // background with white text.
        for (int i = 0; i < 3; i++)//修改样式
        {
            UI_TeamTab[i].transform.Find("Bg").gameObject.SetActive(!UI_TeamTab[i].value);
            UI_TeamTab[i].transform.Find("Label").GetComponent<FUILabel>().color = UI_TeamTab[i].value ? DefaultTabSelectedColor : Color.white;
        }
    }

    private void onUserItemChangeValue()
    {
        // Member toggles are looked up in the group one above the tab group; the name set in
        // refreshPlayers gives the slot index.
        UIToggle activeTab = UIToggle.GetActiveToggle(UI_TeamTab[0].group + 1);
        if (activeTab == null) return;
        SelectedPlayerIndex = activeTab.name.ToInt();
        refreshPlayerItemInfo();
    }

    private void onClickJoin(GameObject go)//加入队伍
    {
        // Three members counts as full, so joining is refused with a tip instead of the confirm
        // box.
        if (TeamData.TeamPlayer.Count >= 3)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_TeamJoinFull"));
            return;
        }
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("TeamServerWar_TeamJoinTips"),
            btns = Lang.get("tips_canel_ok_btn"),
            callback = (state, args) =>
            {
                // State 1 is the confirm choice of the two-button box.
                if (state == 1)
                {
                    GameNetBase.getNet<TeamServerWarNet>().JoinTeam(TeamData.TeamUid, 0,
                        () =>
                        {
                            firstJoinShowMyTeamCheckSameRole();
                            refreshActionBtn();
                            refreshPlayers();
                        }, null);
                }
            }
        });
    }

    private void onClickExit(GameObject go)//退出队伍
    {
        // With three members leaving is refused too; refreshActionBtn also puts the button in its
        // disabled state then.
        if (TeamData.TeamPlayer.Count >= 3)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_TeamExitFull"));
            return;
        }
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("TeamServerWar_TeamExitTips"),
            btns = Lang.get("tips_canel_ok_btn"),
            callback = (state, args) =>
            {
                if (state == 1) GameNetBase.getNet<TeamServerWarNet>().ExitTeam(((TeamServerWarView)RootView).RefreshView);
            } }
        );
    }

    private void onClickAllRolesItem(CommonHeroTeamItem item)
    {
        // Works only during an edit; placed heroes are ignored, and grey ones are used by another
        // member in this line-up.
        if (ModifyTempRoles == null) return;
        if (item.TeamIndex >= 0) return;
        if (item.Gray)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_ModifyTeamSameRole"));
        }
        else
        {
            TeamServerWarTeamLocalInfo info;
            // State 0 means the hero was placed and its item gets info.Index + 1 as team index;
            // state 1 shows a tip naming the first line-up; other states do nothing.
            var state = TeamServerWarUtils.TeamSetSelectedRole(ModifyTempRoles, item.Data, out info);
            if (state == 0)//设置上了
            {
                item.SetTeamIndex(info.Index + 1);
                PlayerItems[SelectedPlayerIndex].Modifying(ModifyTempRoles);
                // Adding 10 to the name moves placed heroes behind unplaced ones at the next
                // PlayerAllRolesSort, e.g. 3 becomes 13.
                item.name = (item.name.ToInt() + 10).ToString();//以便排序
                // When info.Pos is above zero, line-ups 0 and 1 move on to the next tab and
                // re-grey the strip for it; otherwise the edit is saved.
                if (info.Pos > 0)
                {
                    if (info.Index < 2)//排序
                    {
                        // Switching tabs runs onTabChangeValue, whose refreshPlayers rebuilds the
                        // member items from saved data, so the delayed call draws the temporary
                        // roles again.
                        UI_TeamTab[SelectedTeamIndex + 1].value = true;
                        PlayerAllRolesSort();
                        DelayRun(() => PlayerItems[SelectedPlayerIndex].Modifying(ModifyTempRoles));
                    }
                    else
                    {
                        ModifyPlayerTeam(-1);
                    }
                }
            }
            else if (state == 1)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_ToTeam1"));
            }
        }
    }

    private void onClickInvite(GameObject go)
    {
        GetWidgets<MyTeamInviteView>(
                   ViewInfo.DicGet("InviteView"),
                   transform);
    }

    private void onClickChat(GameObject go)
    {
        GameNetBase.getNet<TeamServerWarNet>().GetTeamChatMsg(() =>
        {
            GetWidgets<TeamChatView>(TeamChatView.PREFAB_PATH, (view) =>
            {
            }, transform, false);
        });
    }

    private void onUpdateMyTeam(params object[] args)
    {
        // Args[0] is the team uid. Updates during an edit are ignored so the rebuilt items would
        // not replace the temporary roles on screen.
        string mUid = (string)args[0];
        if (mUid == TeamData.TeamUid && ModifyTempRoles == null)
        {
            TeamServerWarNet.Inst.GetTeamInfo(TeamServerWarModel.Inst.MyTeam.TeamUid, () =>
            {
                refreshActionBtn();
                refreshPlayers();
                refreshPlayerItemInfo();

            });
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void closeViewHandler()
    {
        // With no team during partition the whole view closes. During enrollment the info is
        // fetched again before the lobby is shown and this view closed; otherwise the root view
        // refreshes.
        if (TeamData == null && TeamServerWarModel.Inst.State == eTeamServerWarState.Partition){
            RootView.CloseAndDispatchFullView();
        }
        else
        {
            if (TeamData.MyTeamPlayerIndex <= 0)
            {
                TeamServerWarModel.Inst.MyTeam = null;
            }
            if (TeamServerWarModel.Inst.State == eTeamServerWarState.Enroll)//报名期间
            {
                GameNetBase.getNet<TeamServerWarNet>().getInfo(
                   () =>
                   {
                       ((TeamServerWarView)RootView).ShowView<TeamLobbyView>("TeamLobby");
                       Close();
                   }
                   );
            }
            else
            {
                ((TeamServerWarView)RootView).RefreshView();
            }
        }
    }

    /// <summary>
    /// 首次加入时提示，并判断是否为前2队时判断是否有相同角色之类的
    /// </summary>
    private void firstJoinShowMyTeamCheckSameRole()
    {
        // Cleared first so the notice shows once. Under forced modify the member is told of
        // duplicate heroes and, after a delay, an edit of their own slot opens.
        TeamServerWarModel.Inst.IsFirstJoinShowMyTeam = false;
        if (!TeamServerWarModel.Inst.IsMyCanForceModifyTeam)//非前2队强制修改
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_JoinOK"));
        }
        else//前2队提示相同角色
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_SameRole"));
            DelayRun(() =>
            {
                ModifyPlayerTeam(TeamData.MyTeamPlayerIndex);
            });
        }
    }

    /// <summary>
    /// 获得之前选择的编队中是否有该角色
    /// </summary>
    /// <param name="teamIndex"></param>
    /// <param name="roleData"></param>
    /// <returns></returns>
    private bool getSameRoles(int teamIndex, RoleData roleData)
    {
        var me = TeamData.TeamPlayer[SelectedPlayerIndex];
        // True when any other member's slot 0 or 1 in the given line-up has the same hero sid; the
        // selected member is skipped because their heroes are the ones being rearranged.
        for (int i = 0; i < TeamData.TeamPlayer.Count; i++)
        {
            if (i == SelectedPlayerIndex)//缓存的就要继续检测
            {
                continue;
            }
            else if (TeamData.TeamPlayer[i].Roles[teamIndex, 0].Sid == roleData.Sid || TeamData.TeamPlayer[i].Roles[teamIndex, 1].Sid == roleData.Sid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 玩家英雄排序
    /// </summary>
    private void PlayerAllRolesSort()
    {
        UIGrid uiGrid = UI_PlayerAllRolesRoot.GetComponent<UIGrid>();
        float cellWidth = uiGrid.cellWidth;
        //选中状态的排序
        for (int i = 0; i < PlayerAllHeros.Length; i++)
        {
            // A hero stays usable if it is placed or no other member uses it in this line-up. A
            // newly greyed hero gets 1000 added to its name and a hero leaving grey loses it, so
            // grey ones sort last.
            bool selected = PlayerAllHeros[i].TeamIndex  >= 0 || !getSameRoles(SelectedTeamIndex, PlayerAllHeros[i].Data);
            bool sgray = !PlayerAllHeros[i].Gray;
            PlayerAllHeros[i].Gray = !selected;
            if (!selected) { if (sgray) PlayerAllHeros[i].name = (PlayerAllHeros[i].name.ToInt() + 1000).ToString(); }
            else if (!sgray) PlayerAllHeros[i].name = (PlayerAllHeros[i].name.ToInt() - 1000).ToString();
        }
        //数据排序
        Transform[] childs = new Transform[UI_PlayerAllRolesRoot.childCount];
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = UI_PlayerAllRolesRoot.GetChild(i);
            childs[i].localPosition = new Vector3(i * uiGrid.cellWidth, 0);
        }
        for (int i = 0; i < childs.Length; i++)
        {
            for (int j = i + 1; j < childs.Length; j++)
            {
                Transform ii = childs[i];
                Transform jj = childs[j];
                if (ii.name.ToInt() > jj.name.ToInt())
                {
                    childs[i] = jj;
                    childs[j] = ii;
                    Vector3 tempV = ii.localPosition;
                    ii.localPosition = jj.localPosition;
                    jj.localPosition = tempV;
                }
            }
        }
    }

    /// <summary>
    /// 刷新操作按钮
    /// </summary>
    private void refreshActionBtn()
    {
        // -1 means the viewer is not a member, so the button joins; members get exit, disabled at
        // three members.
        if (TeamData.MyTeamPlayerIndex == -1)
        {
            UI_ActionBtn.UI_Label.text = Lang.get("JoinTeam");
            UI_ActionBtn.OnClickCallback = onClickJoin;
        }
        else
        {
            UI_ActionBtn.UI_Label.text = Lang.get("ExitTeam");
            UI_ActionBtn.SetBttonDisableState(TeamData.TeamPlayer.Count >= 3 ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal);
            UI_ActionBtn.OnClickCallback = onClickExit;
        }
    }

    /// <summary>
    /// 刷新玩家队伍信息
    /// </summary>
    private void refreshPlayers()
    {
        GameUtils.TransfClearChilds(UI_PlayersRoot);
        // Three slots are always built; slots past TeamPlayer.Count get null and show as empty.
        PlayerItems = new MyTeamPlayerItemView[3];
        for (int i = 0; i < PlayerItems.Length; i++)
        {
            MyTeamPlayerItemView view = GetWidgets<MyTeamPlayerItemView>(ViewInfo.DicGet("PlayerItem"), UI_PlayersRoot);
            view.InitData(TeamData, TeamData.TeamPlayer.Count > i ? TeamData.TeamPlayer[i] : null, SelectedTeamIndex, i);
            view.name = i.ToString();//以便Change获得标识
            // During an edit the rebuilt items stay unclickable; after it, clearCall's refresh
            // rebuilds them with colliders set by InitData.
            if (ModifyTempRoles != null) view.UI_BoxCollider.enabled = false;
            EventDelegate.Set(view.UI_Toggle.onChange, onUserItemChangeValue);
            PlayerItems[i] = view;
        }
        // Restores the member selection after the rebuild; SelectedPlayerIndex must be below
        // three.
        PlayerItems[SelectedPlayerIndex].UI_Toggle.value = true;
        UI_PlayersRoot.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 刷新玩家单人队伍信息
    /// </summary>
    private void refreshPlayerItemInfo()
    {
        // Skipped during an edit so the strip keeps its placement and grey state.
        if (ModifyTempRoles != null) return;
        int teamFightValue = 0;
        // Sums both slots of the chosen line-up for every member; e.g. 1000+800 and 900+700 in
        // line-up 0 give 3400, shown with the num_1 label.
        for (int i = 0; i < TeamData.TeamPlayer.Count; i++) teamFightValue += TeamData.TeamPlayer[i].Roles[SelectedTeamIndex, 0].Fighting + TeamData.TeamPlayer[i].Roles[SelectedTeamIndex, 1].Fighting;
        UI_TeamFightValue.text = Lang.get("TeamServerWar_TeamFight", Lang.get("num_" + (SelectedTeamIndex + 1)), teamFightValue.ToString());

        UI_PlayerAllRolesName.text = Lang.get("god_trial_team_info", TeamData.TeamPlayer[SelectedPlayerIndex].Name);

        GameUtils.TransfClearChilds(UI_PlayerAllRolesRoot);
        PlayerAllHeros = new CommonHeroTeamItem[6];
        // Six items for the selected member: line-up i (passed as i + 1) and slot j, named j +
        // i*2, so i = 1, j = 1 gives 3; PlayerAllRolesSort orders by these names.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                RoleData data = TeamData.TeamPlayer[SelectedPlayerIndex].Roles[i, j];
                CommonHeroTeamItem item = GetWidgets<CommonHeroTeamItem>(ViewInfo.DicGet("HeroTeamItem"), UI_PlayerAllRolesRoot);
                item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                item.InitData(data, i + 1);
                item.OnClick = onClickAllRolesItem;
                item.name = (j + i * 2).ToString();//以便排序
                PlayerAllHeros[j + i * 2] = item;
            }
        }
        UI_PlayerAllRolesRoot.GetComponent<UIGrid>().Reposition();
    }
    
    private AsyncCombiner.AsyncHandle mHandle;
    /// <summary>
    /// Loads the background, then one frame later marks the handle finished when one was given.
    /// </summary>
    public void SetData(AsyncCombiner.AsyncHandle handle)
    {
        this.mHandle = handle;
        UI_Bg.load("BgTexture/mic_bg", () =>
        {
            StartCoroutine(DelayNextFrameRun(() =>
            {
                if (mHandle != null)
                {
                    mHandle.Finish();
                }
            }));
        });
    }

    public void ModifyPlayerTeam(int teamPlayerIndex)
    {
        // clearCall ends the edit: it drops the grid and the forced-modify flag, unlocks the tabs
        // and reselects tab 0; when tab 0 is already on, it calls onTabChangeValue directly
        // instead.
        CallBack clearCall = () =>
         {
             ModifyTempRoles = null;
             TeamServerWarModel.Inst.IsMyCanForceModifyTeam = false;
             for (int i = 0; i < UI_TeamTab.Length; i++) UI_TeamTab[i].GetComponent<BoxCollider>().enabled = true;
             if (!UI_TeamTab[0].value) UI_TeamTab[0].value = true;
             else
             {
                 onTabChangeValue();
             }
         };
        // A negative index saves. A grid that passes TeamCheckCanSave is sent to the server and
        // stored locally only on success; otherwise the edit is just dropped.
        if (teamPlayerIndex < 0)//保存
        {
            if (TeamServerWarUtils.TeamCheckCanSave(ModifyTempRoles))
            {
                GameNetBase.getNet<TeamServerWarNet>().ModifyTeamRoles(TeamData.TeamPlayer[SelectedPlayerIndex].Uid, ModifyTempRoles,
                    (state) =>
                    {
                        if (state) TeamData.TeamPlayer[SelectedPlayerIndex].Roles = ModifyTempRoles;
                        clearCall();
                    }
                    );
            }
            else
            {
                clearCall();
            }
        }
        else//开始
        {
            // f opens the edit: an empty 3×2 grid, every strip hero reset to unplaced, greying
            // recomputed and the member's slots drawn empty.
            CallBack f = () =>
            {
                ModifyTempRoles = new RoleData[3, 2];
                for (int i = 0; i < PlayerAllHeros.Length; i++) PlayerAllHeros[i].SetTeamIndex(-1);
                PlayerAllRolesSort();
                PlayerItems[teamPlayerIndex].Modifying(ModifyTempRoles);
            };
            for (int i = 0; i < UI_TeamTab.Length; i++) UI_TeamTab[i].GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < PlayerItems.Length; i++) PlayerItems[i].UI_BoxCollider.enabled = false;
            // Unless line-up 0 and this member are already selected, the toggles are switched
            // first and f is delayed so it runs on the items those switches rebuild.
            if (SelectedTeamIndex != 0 || !PlayerItems[teamPlayerIndex].UI_Toggle.value)
            {
                SelectedPlayerIndex = teamPlayerIndex;
                SelectedTeamIndex = 0;
                UI_TeamTab[0].value = true;
                PlayerItems[teamPlayerIndex].UI_Toggle.value = true;
                DelayRun(f);
            }
            else
            {
                f();
            }
        }
    }
}
