/*
 * Widgets for team-war enrollment: a server name list, and the role picker that fills a 3-team by
 * 2-slot table of heroes. EnrollChooseRolesView keeps its own working copy of that table, shows
 * the allowed roles in a recycled scroll list filtered by position tab, and owns one
 * EnrollChooseRolesSelectedView per slot. Clicking a list item or a slot icon goes through
 * EnrollSetSelectedRole, which updates the table through TeamServerWarUtils and then refreshes the
 * affected slot, the list markers and the Save button. Saving copies the working table into the
 * model and raises SaveTeam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnrollServerListItemView : BaseViewWidgets
{
    public FUILabel UI_Item;
    protected override void Awake()
    {
        base.Awake();
        UI_Item = GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Displays whatever the argument's ToString returns.
    /// </summary>
    public void InitData(object ServerListItemData)
    {
        UI_Item.text = ServerListItemData.ToString();
    }
}

public class EnrollServerListView : BaseViewWidgets
{
    public Transform UI_ServerListItemTemplate;
    public UIGrid UI_ServerListItemContainer;

    protected override void Awake()
    {
        base.Awake();
        UI_ServerListItemTemplate = find<Transform>("ServerListItem");
        UI_ServerListItemContainer = find<UIGrid>("ServerListContainer");
    }

    /// <summary>
    /// Adds one item per name in the model's ServerNames and then repositions the grid so the new
    /// items are laid out.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        string[] serverNames = TeamServerWarModel.Inst.ServerNames;
        for (int ii = 0; ii < serverNames.Length; ii++)
        {
            EnrollServerListItemView enrollServerListItem = AddToWidgets<EnrollServerListItemView>(UI_ServerListItemTemplate, UI_ServerListItemContainer.transform);
            enrollServerListItem.gameObject.SetActive(true);
            enrollServerListItem.InitData(serverNames[ii]);
        }
        UI_ServerListItemContainer.Reposition();
    }
}

/// <summary>
/// One slot of the enrollment table; TeamInfo holds its team index and slot position, and it reads
/// its content from the parent view's EnrollTeamRoles.
/// </summary>
public class EnrollChooseRolesSelectedView : BaseViewWidgets
{
    public Transform UI_Selected;
    public Transform UI_Unselected;
    public RoleData Role;
    public TeamServerWarTeamLocalInfo TeamInfo;

    protected override void Awake()
    {
        base.Awake();
        UI_Selected = find<Transform>("Selected");
        UI_Unselected = find<Transform>("Unselected");
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Does nothing while the slot shows as empty. Otherwise it reuses the hero icon under
    /// IconRoot, or creates one from the Hero prefab, and fills in the name and fighting power.
    /// </summary>
    private void RefreshRoleInfo()
    {
        if (!UI_Selected.gameObject.activeSelf)
            return;

        Transform iconRoot = UI_Selected.Find("IconRoot");
        CommonHeroItem itemIcon = iconRoot.GetComponentInChildren<CommonHeroItem>();
        HeroItemInfo heroItem = new HeroItemInfo(Role);//赋值成对象  而不是更改原对象
        heroItem.IsClick = true;
        heroItem.IsPos = true;
        heroItem.ShowLv = true;
        heroItem.ShowStage = true;
        heroItem.ShowStar = true;
        heroItem.SkinSid = RoleSkinModel.inst.GetMySkinSidBy(Role.Sid);
        heroItem.HeroSid = Role.Sid;
        // Clicking the icon of a filled slot clears that slot through the parent, then redraws
        // this widget.
        heroItem.ClickCall = (go)=>
        {
            (ParentView as EnrollChooseRolesView).EnrollSetSelectedRole(null, TeamInfo);
            Refresh();
        };
        if (null != itemIcon)
        {
            itemIcon.OnRefresh(heroItem);
        }
        else
        {
            itemIcon = GetWidgets<CommonHeroItem>(ParentView.ViewInfo.DicGet("Hero"), iconRoot);
            itemIcon.OnRefresh(heroItem);
        }

        FUILabel name = find<FUILabel>(UI_Selected, "Name");
        FUILabel fight = find<FUILabel>(UI_Selected, "Fight/Val");
        name.setText(Role.GetName());
        fight.setText(Role.Fighting.ToString());
    }

    /// <summary>
    /// Keeps Role in step with the table. An empty cell clears it, and a different Sid reloads the
    /// role from the bag. The same Sid keeps the current object.
    /// </summary>
    public void Refresh()
    {
        // The parent must be an EnrollChooseRolesView that has already built EnrollTeamRoles;
        // Start does that before the first Refresh.
        RoleData stored = ((EnrollChooseRolesView)ParentView).EnrollTeamRoles[TeamInfo.Index, TeamInfo.Pos];
        if (stored == null)
            Role = null;
        else
            if (Role == null || Role.Sid != stored.Sid)
                Role = BagModel.inst.GetRoleDataBySid(stored.Sid);
        UI_Selected.gameObject.SetActive(stored != null);
        UI_Unselected.gameObject.SetActive(!UI_Selected.gameObject.activeSelf);
        RefreshRoleInfo();
    }
}

/// <summary>
/// Role picker for team enrollment; every edit stays local in EnrollTeamRoles until the confirm
/// dialog of Save is accepted.
/// </summary>
public class EnrollChooseRolesView : BaseViewWidgets
{
    public enum eEvent
    {
        SaveTeam,
    }
    public FUIButton UI_Close;
    public Transform UI_Content;
    public Transform UI_TeamRoot;
    public FUIButton UI_Save;
    public FUIScrollView UI_FScrollView;
    public Transform UI_Tabs;

    public Transform UI_RoleItemPre;
    public Transform UI_CommonHero;
    public EnrollChooseRolesSelectedView[,] UI_SelectedRoles; //3 *2表示3个队伍 2列

    private TeamServerWarModel mModel;
    private List<RoleData> mAllGroupList;
    private List<RoleData> mQGroupList;
    private List<RoleData> mZGroupList;
    private List<RoleData> mHGroupList;
    private List<RoleData> mRoleChooseList;

    /// <summary>
    /// Working copy of the model's table: a shallow clone of the saved one, or a new empty 3 by 2
    /// table.
    /// </summary>
    public RoleData[,] EnrollTeamRoles; //3 *2表示3个队伍 2列

    /// <summary>
    /// Current position tab; ALL matches mRoleChooseList, which is what the first reLoad counts.
    /// </summary>
    private PosType mPos = PosType.ALL;


    protected override void Awake()
    {
        base.Awake();

        UI_Close = find<FUIButton>("Content/Close");
        UI_TeamRoot = find<Transform>("Content/Teams");
        UI_RoleItemPre = find<Transform>("RoleItem");
        UI_Save = find<FUIButton>("Content/Save");
        UI_FScrollView = find<FUIScrollView>("Content/Roles/Scroll");
        UI_Tabs = find<Transform>("Content/role_tabs");
    }

    protected override void Start()
    {
        base.Start();
        mModel = TeamServerWarModel.Inst;
        EnrollTeamRoles = mModel.EnrollTeamRoles == null ? new RoleData[3, 2] : mModel.EnrollTeamRoles.ShallowClone(); //未报名时 浅复制已报名队伍的下表 

        // Locks the UI under the key this + "-> OnShow"; onInitItemComplete unlocks it with the
        // same key once the list has built its items.
        BaseView.LockUI(this + "-> OnShow", true, "", 2);
        UI_Close.OnClickCallback = go => Close();
        UI_Save.OnClickCallback = onClickSave;

        //队伍
        UI_SelectedRoles = new EnrollChooseRolesSelectedView[3, 2];
        for (int ii = 0; ii < UI_SelectedRoles.GetLength(0); ii++)
        {
            for (int jj = 0; jj < UI_SelectedRoles.GetLength(1); jj++)
            {
                // The widget layout must match the table: child ii of the teams root is team ii,
                // and its child jj is slot jj.
                Transform roleRoot = UI_TeamRoot.GetChild(ii).GetChild(jj);

                //选择状态
                UnityEngine.Object obj;
                obj = find<FUILabel>(roleRoot, "Unselected/Name");
                ((FUILabel)obj).text = Lang.get("Unselected");
   
                UI_SelectedRoles[ii, jj] = ToWidgets<EnrollChooseRolesSelectedView>(roleRoot);
                UI_SelectedRoles[ii, jj].TeamInfo = new TeamServerWarTeamLocalInfo() { Index = ii, Pos = jj };
                UI_SelectedRoles[ii, jj].Refresh();
            }
        }

        //Tabs
        for (int ii = 0; ii < UI_Tabs.childCount; ii++)
            EventDelegate.Add(UI_Tabs.GetChild(ii).GetComponent<UIToggle>().onChange, onTabChange);

        //角色列表
        InitCanChooseRoleListData();
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.Init, onInitFuiScrollView);
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateFuiScrollView);
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.InitComplete, onInitItemComplete);
        // reLoad only receives a count. Init and UpdateItem then bind each row through
        // GetListByPos by index.
        UI_FScrollView.reLoad(mRoleChooseList.Count);
    }

    /// <summary>
    /// Creates a new row from the template for the given index and registers it in nodeList, which
    /// EnrollSetSelectedRole later scans.
    /// </summary>
    private void onInitFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        GameObject item = NGUITools.AddChild(UI_FScrollView.gameObject, UI_RoleItemPre.gameObject);
        item.SetActive(true);
        LoadChooseRole(item.transform, GetListByPos()[index]);
        UI_FScrollView.nodeList[index] = item;
    }

    /// <summary>
    /// Rebinds a recycled row to the role now at that index.
    /// </summary>
    private void onUpdateFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        GameObject item = (GameObject)args[1];
        LoadChooseRole(item.transform, GetListByPos()[index]);
    }

    /// <summary>
    /// The Save button is enabled only while TeamCheckCanSave accepts the current table, and that
    /// check is repeated after every successful change.
    /// </summary>
    private void onInitItemComplete(params object[] args)
    {
        BaseView.LockUI(this + "-> OnShow", false, "", 0);

        //报名按钮Disable
        if (TeamServerWarUtils.TeamCheckCanSave(EnrollTeamRoles))
            UI_Save.SetBttonDisableState(UIButtonColor.State.Normal, false);
        else
            UI_Save.SetBttonDisableState(UIButtonColor.State.Disabled, false);
    }

    private void onTabChange()
    {
        UIToggle cur = UIToggle.current;
        UILabel cuLabel = cur.transform.GetComponent<UILabel>();
        if (cur.value)
        {
            // Each tab toggle's GameObject name must parse as a PosType value (ALL, Q, Z or H).
            mPos = FUtils.EnumParse<PosType>(cur.name);

            cuLabel.color = new Color(1, 1, 1);
            cuLabel.applyGradient = true;
            cuLabel.effectColor = new Color(0, 0, 0, 1.0f * 125 / 255);
            //让滑动条归0，防止数据层变小，而滑动条数值层因为缓存不变，导致item布局混乱
            UI_FScrollView.cleanAll();
            UI_FScrollView.reLoad(GetListByPos().Count);
        }
        else
        {
            cuLabel.color = new Color(147.0f / 255, 190f / 255, 199f / 255);
            cuLabel.applyGradient = false;
            cuLabel.effectColor = new Color(15f / 255, 61f / 255, 71f / 255, 1);
        }
    }

    private void onClickSave(GameObject go)
    {
        // An invalid table shows a tip; a valid one asks for confirmation, and only OK saves and
        // closes.
        if (!TeamServerWarUtils.TeamCheckCanSave(EnrollTeamRoles))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_SaveTeam1"));
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("TeamServerWar_TeamEnrollTips"),
                btns = Lang.get("tips_canel_ok_btn"),
                callback = (state, args)=>
                {
                    if (state == MessageBoxType.OK)
                    {
                        // The model now holds this view's table object itself, not a copy.
                        mModel.EnrollTeamRoles = EnrollTeamRoles;
                        DispatchEvent(eEvent.SaveTeam);
                        Close();
                    }
                }
            });
    }

    /// <summary>
    /// 设置选择的角色
    /// </summary>
    /// <param name="roleData"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    public byte EnrollSetSelectedRole(RoleData roleData, TeamServerWarTeamLocalInfo info)
    {
        // Remembers the previous occupant so that its list row can be un-marked. A null roleData
        // clears the slot.
        RoleData lastRoleData = EnrollTeamRoles[info.Index, info.Pos];
        byte state = TeamServerWarUtils.TeamSetSelectedRole(EnrollTeamRoles, roleData, info);
        // UI is updated only when the utility reports 0; any other result is returned unchanged to
        // the caller.
        if (state == 0)
        {
            //报名按钮Disable
            if (TeamServerWarUtils.TeamCheckCanSave(EnrollTeamRoles))
                UI_Save.SetBttonDisableState(UIButtonColor.State.Normal, false);
            else
                UI_Save.SetBttonDisableState(UIButtonColor.State.Disabled, false);

            //队伍列表
            for (int ii = 0; ii < UI_SelectedRoles.GetLength(0); ii++)
            {
                for (int jj = 0; jj < UI_SelectedRoles.GetLength(1); jj++)
                {
                    // Refreshes only the slot widget whose TeamInfo matches the edited cell.
                    if (UI_SelectedRoles[ii, jj].TeamInfo.Index == info.Index && UI_SelectedRoles[ii, jj].TeamInfo.Pos == info.Pos)
                    {
                        UI_SelectedRoles[ii, jj].Refresh();
                    }
                }
            }
            //角色列表
            for (int ii = 0; ii < UI_FScrollView.nodeList.Count; ii++)
            {
                FUIButton fButton = UI_FScrollView.nodeList[ii].GetComponent<FUIButton>();
                RoleData cur = (RoleData)fButton.Data;
                // Looks for the row of either the new role or the previous occupant. It stops at
                // the first row that matches either one.
                if ((roleData != null && cur.Sid == roleData.Sid) || (lastRoleData != null && lastRoleData.Sid == cur.Sid))
                {
                    GameObject chooseGameObj = find(fButton.transform, "Choose");
                    // The mark shows when a role was placed and hides when the slot was cleared;
                    // the icon is grayed to match.
                    chooseGameObj.SetActive(roleData == null ? false : true);
                    CommonHeroItem itemIcon = fButton.transform.GetComponentInChildren<CommonHeroItem>();
                    itemIcon.UI_Icon.color = chooseGameObj.activeSelf ? DefColor.GRAY : DefColor.WHITE;
                    break;
                }
            }
        }
        return state;
    }

    /// <summary>
    /// 设置本次选择的角色
    /// </summary>
    /// <param name="roleData"></param>
    /// <returns></returns>
    public byte EnrollSetSelectedRole(RoleData roleData)
    {
        // Fills the first empty slot in row-major order: (0,0), (0,1), (1,0) and so on. For
        // example, with only (0,0) filled, the role goes to (0,1).
        for (int ii = 0; ii < EnrollTeamRoles.GetLength(0); ii++)
        {
            for (int jj = 0; jj < EnrollTeamRoles.GetLength(1); jj++)
            {
                if (EnrollTeamRoles[ii, jj] != null)
                    continue;
                else
                {
                    // An empty first slot with a filled second slot sets the model's
                    // isCalculation_Behind flag before the role is placed.
                    if (jj < EnrollTeamRoles.GetLength(1) - 1)
                    {
                        if (EnrollTeamRoles[ii, jj] == null && EnrollTeamRoles[ii, jj + 1] != null)
                        {
                            mModel.isCalculation_Behind = true;
                        }
                    }
                    return EnrollSetSelectedRole(roleData, new TeamServerWarTeamLocalInfo(ii, jj));
                }
            }
        }
        // Returns 2 when all six slots are filled, without calling the utility.
        return 2;
    }

    private void InitCanChooseRoleListData()
    {
        mAllGroupList = new List<RoleData>();
        mQGroupList = new List<RoleData>();
        mZGroupList = new List<RoleData>();
        mHGroupList = new List<RoleData>();

        //配置
        string[] alloweds = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode).allowRoles;
        for (int ii = 0; ii < alloweds.Length; ii++)
        {
            RoleData role = BagModel.inst.GetRoleDataBySid(alloweds[ii]);

            if (role == null)
            {
                continue;
            }
            mAllGroupList.Add(role);
            // Near, Middle and Far roles also go to the Q, Z and H lists. A role with any other
            // position type appears only under ALL.
            if (role.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                mQGroupList.Add(role);
            }
            if (role.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                mZGroupList.Add(role);
            }
            if (role.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                mHGroupList.Add(role);
            }
        }
        mRoleChooseList = mAllGroupList;
    }

    //Role Choose
    private void LoadChooseRole(Transform transf, RoleData roleData)
    {
        // The Choose mark is active exactly when the role already sits in some slot of the working
        // table.
        GameObject chooseGameObj = find(transf, "Choose");
        chooseGameObj.SetActive(TeamServerWarUtils.TeamCheckSelected(EnrollTeamRoles, roleData).IsNull() ? false : true);

        Transform roleRoot = transf.Find("Root");
        CommonHeroItem itemIcon = roleRoot.GetComponentInChildren<CommonHeroItem>();

        HeroItemInfo heroItem = new HeroItemInfo(roleData);
        // The icon itself ignores clicks; the row's FUIButton handles them.
        heroItem.IsClick = false;
        heroItem.IsPos = true;
        heroItem.ShowLv = true;
        heroItem.ShowStage = true;
        heroItem.ShowStar = true;
        heroItem.HeroSid = roleData.Sid;
        heroItem.SkinSid = RoleSkinModel.inst.GetMySkinSidBy(roleData.Sid);
        if (null == itemIcon) itemIcon = GetWidgets<CommonHeroItem>(ViewInfo.DicGet("Hero"), roleRoot);
        itemIcon.UI_Icon.color = chooseGameObj.activeSelf ? DefColor.GRAY : DefColor.WHITE;
        itemIcon.OnRefresh(heroItem);

        //id赋值
        FUIButton button = transf.GetComponent<FUIButton>();
        // EnrollSetSelectedRole matches list rows against this Data.
        button.Data = roleData;
        // A marked row removes its role from the slot it occupies. An unmarked row places its role
        // in the first empty slot. A result of 1 shows the ToTeam1 tip.
        button.OnClickCallback = go =>
        {
            if (chooseGameObj.activeSelf)
            {
                TeamServerWarTeamLocalInfo info = TeamServerWarUtils.TeamCheckSelected(EnrollTeamRoles, roleData);
                if (info.IsNull()) return;
                EnrollSetSelectedRole(null, info);
            }
            else
            {
                byte stateA = EnrollSetSelectedRole(roleData);//队伍栏位有空位 则把当前英雄放到 
                if (stateA == 1)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_ToTeam1"));
            }
        };
    }

    private List<RoleData> GetListByPos()
    {
        List<RoleData> list = null;
        switch (mPos)
        {
            case PosType.ALL:
                list = mAllGroupList;
                break;
            case PosType.Q:
                list = mQGroupList;
                break;
            case PosType.Z:
                list = mZGroupList;
                break;
            case PosType.H:
                list = mHGroupList;
                break;
        }
        // Returns a new list sorted by fighting power, highest first, on every call. For example,
        // 900, 1200 and 500 become 1200, 900, 500. The sort is stable, so each index maps to the
        // same role for as long as the source list stays unchanged.
        list = list.OrderByDescending(r => r.Fighting).ToList();
        return list;
    }
}
