/*
 * Lets the player pick one hero for each of three PvP fight slots from a scrollable list of roles
 * filtered by position. OnShow locks the UI, copies the saved picks from GetSaveChooseRoles into
 * CacheChooseDic and CacheChooseList, and sorts the candidate roles into all, near, middle and far
 * lists. It then draws the three slots and reloads the scroll view, whose InitComplete event
 * unlocks the UI. Clicking a list item fills the first empty slot in the order TeamOne, TeamTwo,
 * TeamThree. Clicking its check mark or the slot's hero removes it. AddRole and RemoveRole keep
 * the dictionary and the Sid list in step, and subclasses decide what Save does with the
 * dictionary.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class ChoosePvPTeamBase : BaseViewWidgets
{
    public const string PREFAB_PATH = "Common/ChoosePvPTeam/CommonChoosePVPTeam";

    /// <summary>
    /// Candidate lists rebuilt on every OnShow: All holds every role, Q holds Near, Z holds Middle
    /// and H holds Far positions, as sorted by GroupingDatas.
    /// </summary>
    public List<RoleData> mAllGroupList;
    public List<RoleData> mQGroupList;
    public List<RoleData> mZGroupList;
    public List<RoleData> mHGroupList;

    public Transform mContent;
    public Transform mTeamRoot;
    public FUIButton mClose;
    public FUIButton mSave;

    public FUIScrollView mFScrollView;

    public Transform mTeamOne;
    public Transform mTeamOneChoose;
    public Transform mTeamOneNone;
    public FUILabel mTeamOneBountName;

    public Transform mTeamTwo;
    public Transform mTeamTwoChoose;
    public Transform mTeamTwoNone;
    public FUILabel mTeamTwoBountName;

    public Transform mTeamThree;
    public Transform mTeamThreeChoose;
    public Transform mTeamThreeNone;
    public FUILabel mTeamThreeBountName;

    private Transform mTabs;
    /// <summary>
    /// Row template cloned by InitFuiScrollView for each new scroll row.
    /// </summary>
    public Transform mRoleItemPre;

    /// <summary>
    /// CommonHeroItem prefab from ViewInfo.TransfDic["Hero"]; it is instantiated under an item root
    /// only when that root has none yet.
    /// </summary>
    public Transform mCommonHero;
    
    /// <summary>
    /// After each show this refers to the same list object as mAllGroupList.
    /// </summary>
    public List<RoleData> mRoleChooseList;

    /// <summary>
    /// Receives the live CacheChooseDic, which may hold fewer than three picks.
    /// </summary>
    public abstract void OnSaveClcik(GameObject g, Dictionary<Def.eChooseTeam, RoleData> chooseRoles);

    /// <summary>
    /// A null return leaves the selection empty.
    /// </summary>
    public abstract Dictionary<Def.eChooseTeam, RoleData> GetSaveChooseRoles();

    public override void Init()
    {
        base.Init();

        mContent = transform.Find("Content");
        mTeamRoot = mContent.Find("Team");

        mRoleItemPre = transform.Find("RoleItem");

        mClose = find<FUIButton>(mContent, "Close");
        mSave = find<FUIButton>(mContent, "Save");
        find<FUILabel>(mSave.transform, "Label").setText(Lang.get("galaxySaveTeam"));
        mFScrollView = find<FUIScrollView>(mContent, "Roles/Scroll");

        mTeamOne = mTeamRoot.Find("One");
        mTeamOneChoose = mTeamOne.Find("Choose");
        mTeamOneNone = mTeamOne.Find("None");
        mTeamOneBountName = find<FUILabel>(mTeamOne, "Bount");
        mTeamOneBountName.setText(Lang.get("galaxyRTPVP_one_fight"));

        mTeamTwo = mTeamRoot.Find("Two");
        mTeamTwoChoose = mTeamTwo.Find("Choose");
        mTeamTwoNone = mTeamTwo.Find("None");
        mTeamTwoBountName = find<FUILabel>(mTeamTwo, "Bount");
        mTeamTwoBountName.setText(Lang.get("galaxyRTPVP_two_fight"));

        mTeamThree = mTeamRoot.Find("Three");
        mTeamThreeChoose = mTeamThree.Find("Choose");
        mTeamThreeNone = mTeamThree.Find("None");
        mTeamThreeBountName = find<FUILabel>(mTeamThree, "Bount");
        mTeamThreeBountName.setText(Lang.get("galaxyRTPVP_three_fight"));

        mTabs = mContent.Find("role_tabs");
        mCommonHero = ViewInfo.TransfDic["Hero"];
        // Closing through CloseCallBack runs the same handler as the Close button.
        CloseCallBack = OnCloseClcik;
    }

    protected override void Start()
    {
        base.Start();

        mClose.OnClickCallback = OnCloseClcik;
        // Passes the cache as it is at click time; completeness is not checked here.
        mSave.OnClickCallback = (g) =>
        {
            OnSaveClcik(g, CacheChooseDic);
        };

        // Subscribes to the tab toggles once, in Start, so the handlers are not added again on
        // later shows.
        TabChange();

        // The scroll view raises Init for new rows, UpdateItem when it rebinds an existing row,
        // and InitComplete after building.
        mFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        mFScrollView.AddEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Mirrors the subscriptions made in Start so the handlers do not outlive the view.
        mFScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        mFScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
    }

    /// <summary>
    /// 用来缓存当时选择的英雄
    /// </summary>
    public Dictionary<Def.eChooseTeam, RoleData> CacheChooseDic = new Dictionary<Def.eChooseTeam, RoleData>();

    /// <summary>
    /// 用来缓存当时英雄列表的 ROLE ID
    /// </summary>
    public List<string> CacheChooseList = new List<string>();

    protected override void OnShow()
    {
        base.OnShow();
        // The UI stays locked until InitItemComplete fires after the scroll view has been rebuilt.
        LockUI(true, this + "-> OnShow");
        // The order matters: the selection cache must be filled before LoadTeams and before the
        // rows are built, because LoadRole reads CacheChooseList to show check marks.
        InitSaveChooseRoleListData();
        InitCanChooseRoleListData();
        LoadTeams();
        //滚动视图重置
        mFScrollView.reLoad(GetListByPos().Count);
    }

    private void TabChange()
    {
        // Only children that carry a UIToggle get the handler.
        for (int i = 0; i < mTabs.childCount; i++)
        {
            Transform go = mTabs.GetChild(i);
            if (null != go.GetComponent<UIToggle>()) EventDelegate.Add(go.GetComponent<UIToggle>().onChange, OnTabChange);
        }
    }

    private void OnTabChange()
    {
        // onChange fires both for the toggle turning on and for the one turning off. The active
        // tab is restyled and the list reloaded; the inactive one is only restyled.
        UIToggle current = UIToggle.current;
        UILabel lab = current.transform.GetComponent<UILabel>();
        if (current.value)
        {
            // The toggle's GameObject name selects the filter.
            SetPos(current.name);
            lab.color = new Color(1, 1, 1);
            lab.applyGradient = true;
            lab.effectColor = new Color(0, 0, 0, 0.49f);
            ScrollViewReLoad();
        }
        else
        {
            lab.color = new Color(0.5764706f, 0.7450981f, 0.7803922f);
            lab.applyGradient = false;
            lab.effectColor = new Color(0.05882353f, 0.2392157f, 0.2784314f, 1);
        }
    }

    private PosType mPos = PosType.ALL;

    /// <summary>
    /// An unknown name leaves the current filter unchanged.
    /// </summary>
    private void SetPos(string name)
    {
        switch (name)
        {
            case "All":
                mPos = PosType.ALL;
                break;
            case "Q":
                mPos = PosType.Q;
                break;
            case "Z":
                mPos = PosType.Z;
                break;
            case "H":
                mPos = PosType.H;
                break;
        }
    }

    public virtual void ScrollViewReLoad()
    {
        // Uses the same lock tag that InitItemComplete unlocks, so the reload also ends by
        // unlocking.
        LockUI(true, this + "-> OnShow", 4f);
        mFScrollView.cleanAll();
        mFScrollView.reLoad(GetListByPos().Count);
    }


    /// <summary>
    /// Appends, so it relies on fresh lists from InitCanChooseRoleListData. Each role goes into All
    /// and at most one position list; a role with any other position type appears only under All.
    /// </summary>
    public void GroupingDatas(List<RoleData> roleDatas)
    {
        for (int i = 0; i < roleDatas.Count; i++)
        {
            mAllGroupList.Add(roleDatas[i]);
            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Near) mQGroupList.Add(roleDatas[i]);
            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Middle) mZGroupList.Add(roleDatas[i]);
            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Far) mHGroupList.Add(roleDatas[i]);
        }
    }

    /// <summary>
    /// Returns the list for the current tab, which is the same list used for the scroll view's row
    /// count and row binding.
    /// </summary>
    private List<RoleData> GetListByPos()
    {
        List<RoleData> groupList = null;
        switch (mPos)
        {
            case PosType.ALL:
                groupList = mAllGroupList;
                break;
            case PosType.Q:
                groupList = mQGroupList;
                break;
            case PosType.Z:
                groupList = mZGroupList;
                break;
            case PosType.H:
                groupList = mHGroupList;
                break;
        }
        return groupList;
    }

    /// <summary>
    /// Linear search by Sid in the filtered list. A slot removal uses it to decide whether the
    /// visible rows need rebinding.
    /// </summary>
    public bool CheckCurrentListHave(string sid)
    {
        List<RoleData> list = GetListByPos();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Sid.Equals(sid))
            {
                return true;
            }
        }
        return false;
    }

    public void LoadTeams()
    {
        // Draws every slot value except Null.
        foreach (Def.eChooseTeam team in Enum.GetValues(typeof(Def.eChooseTeam)))
        {
            if (team != Def.eChooseTeam.Null)
            {
                LoadTeam(team);
            }
        }
    }

    public void InitSaveChooseRoleListData()
    {
        // Clearing first prevents duplicates on re-show; Dictionary.Add would otherwise throw on a
        // repeated key.
        CacheChooseDic.Clear();
        CacheChooseList.Clear();
        Dictionary<Def.eChooseTeam, RoleData> team = GetSaveChooseRoles();
        if (team != null)
        {
            foreach (KeyValuePair<Def.eChooseTeam, RoleData> pair in team)
            {
                CacheChooseDic.Add(pair.Key, pair.Value);
                CacheChooseList.Add(pair.Value.Sid);
            }
        }
    }

    private void InitFuiScrollView(params object[] args)
    {
        // args[0] is the row index. Storing the node in nodeList lets the scroll view reuse it
        // later.
        int rowNum = (int)args[0];
        GameObject node = NGUITools.AddChild(mFScrollView.gameObject, mRoleItemPre.gameObject);
        node.SetActive(true);
        LoadRole(node.transform, GetListByPos()[rowNum]);
        mFScrollView.nodeList[rowNum] = node;
    }

    private void UpdateFuiScrollView(params object[] args)
    {
        // args[1] is an existing row node, rebound to the role at this index.
        int rowNum = (int)args[0];
        GameObject node = (GameObject)args[1];
        LoadRole(node.transform, GetListByPos()[rowNum]);
    }

    private void InitItemComplete(params object[] args)
    {
        LockUI(false, this + "-> OnShow");
    }

    /// <summary>
    /// Called for both new and reused rows. It reuses a CommonHeroItem already under Root so
    /// recycled rows do not stack heroes, and it reassigns both click callbacks so they capture the
    /// current role.
    /// </summary>
    public void LoadRole(Transform go, RoleData role)
    {
        FUIButton choose = find<FUIButton>(go, "Choose");
        choose.gameObject.SetActive(CacheChooseList.Contains(role.Sid));

        Transform gRoot = go.Find("Root");
        CommonHeroItem mItem = gRoot.GetComponentInChildren<CommonHeroItem>();
        HeroItemInfo itemInfo = new HeroItemInfo(role);
        itemInfo.IsClick = false;
        itemInfo.IsPos = true;
        itemInfo.ShowLv = true;
        itemInfo.ShowStage = true;
        itemInfo.ShowStar = true;
        if (null != mItem)
        {
            mItem.OnRefresh(itemInfo);
        }
        else
        {
            mItem = GetWidgets<CommonHeroItem>(mCommonHero, gRoot);
            mItem.OnRefresh(itemInfo);
        }
        // The check mark deselects the role and hides itself.
        choose.OnClickCallback = g =>
        {
            if (CacheChooseList.Contains(role.Sid))
            {
                RemoveRole(role);
                choose.gameObject.SetActive(false);
            }
        };

        var btn = go.GetComponent<FUIButton>();
        btn.OnClickCallback = g =>
        {
            // When all three slots are filled, a tip is shown and nothing changes; clicking an
            // already chosen role also does nothing.
            if (IsChooseComplete())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PTPVP_Hint_03"), Vector3.zero);
            }
            else if (!CacheChooseList.Contains(role.Sid))
            {
                AddRole(role);
                choose.gameObject.SetActive(true);
            }
        };
    }

    /// <summary>
    /// Fills the first free slot in order. Example: with TeamOne and TeamThree filled, the new role
    /// goes to TeamTwo. With all three filled, it only logs an error.
    /// </summary>
    private void AddRole(RoleData role)
    {
        if (!CacheChooseDic.ContainsKey(Def.eChooseTeam.TeamOne))
        {
            CacheChooseDic.Add(Def.eChooseTeam.TeamOne, role);
            CacheChooseList.Add(role.Sid);
            LoadTeam(Def.eChooseTeam.TeamOne);
        }
        else if (!CacheChooseDic.ContainsKey(Def.eChooseTeam.TeamTwo))
        {
            CacheChooseDic.Add(Def.eChooseTeam.TeamTwo, role);
            CacheChooseList.Add(role.Sid);
            LoadTeam(Def.eChooseTeam.TeamTwo);
        }
        else if (!CacheChooseDic.ContainsKey(Def.eChooseTeam.TeamThree))
        {
            CacheChooseDic.Add(Def.eChooseTeam.TeamThree, role);
            CacheChooseList.Add(role.Sid);
            LoadTeam(Def.eChooseTeam.TeamThree);
        }
        else
        {
            Log.error("角色已选择完毕");
        }
    }

    /// <summary>
    /// Removes the Sid from the list, then the first dictionary entry with that Sid, and redraws
    /// that slot.
    /// </summary>
    private void RemoveRole(RoleData role)
    {
        CacheChooseList.Remove(role.Sid);
        foreach (KeyValuePair<Def.eChooseTeam, RoleData> pair in CacheChooseDic)
        {
            if (pair.Value.Sid.Equals(role.Sid))
            {
                CacheChooseDic.Remove(pair.Key);
                LoadTeam(pair.Key);
                // Leaving the loop right after Remove is needed, since changing a Dictionary
                // during foreach breaks its enumerator.
                break;
            }
        }
    }

    /// <summary>
    /// Shows the Choose or the None node for the slot and fills hero details only when a role is
    /// cached; a value outside the three teams changes nothing.
    /// </summary>
    public void LoadTeam(Def.eChooseTeam team)
    {
        bool hasRole = CacheChooseDic.ContainsKey(team);
        Transform teamTrans = null;
        RoleData role = hasRole ? CacheChooseDic[team] : null;

        switch (team)
        {
            case Def.eChooseTeam.TeamOne:
                mTeamOneChoose.gameObject.SetActive(hasRole);
                mTeamOneNone.gameObject.SetActive(!hasRole);
                teamTrans = hasRole ? mTeamOneChoose : null;
                break;
            case Def.eChooseTeam.TeamTwo:
                mTeamTwoChoose.gameObject.SetActive(hasRole);
                mTeamTwoNone.gameObject.SetActive(!hasRole);
                teamTrans = hasRole ? mTeamTwoChoose : null;
                break;
            case Def.eChooseTeam.TeamThree:
                mTeamThreeChoose.gameObject.SetActive(hasRole);
                mTeamThreeNone.gameObject.SetActive(!hasRole);
                teamTrans = hasRole ? mTeamThreeChoose : null;
                break;
        }

        if (null != teamTrans && role != null)
        {
            LoadTeamRole(teamTrans, role);
        }
    }

    /// <summary>
    /// The slot's hero icon is clickable and removes the role; its name and fighting power labels
    /// are also set here.
    /// </summary>
    private void LoadTeamRole(Transform trans, RoleData role)
    {
        Transform gRoot = trans.Find("IconRoot");
        CommonHeroItem mItem = gRoot.GetComponentInChildren<CommonHeroItem>();
        HeroItemInfo itemInfo = new HeroItemInfo(role);
        itemInfo.IsClick = true;
        itemInfo.IsPos = true;
        itemInfo.ShowLv = true;
        itemInfo.ShowStage = true;
        itemInfo.ShowStar = true;
        itemInfo.ClickCall = g =>
        {
            RemoveRole(role);
            // Row check marks only change when LoadRole runs, so the list is rebuilt when the
            // removed role is visible under the current tab.
            if (CheckCurrentListHave(role.Sid))
            {
                mFScrollView.cleanAll();
                mFScrollView.reLoad(GetListByPos().Count);
            }
        };
        if (null != mItem)
        {
            mItem.OnRefresh(itemInfo);
        }
        else
        {
            mItem = GetWidgets<CommonHeroItem>(mCommonHero, gRoot);
            mItem.OnRefresh(itemInfo);
        }

        FUILabel name = find<FUILabel>(trans, "Name");
        FUILabel fight = find<FUILabel>(trans, "Fight/Val");

        name.setText(role.GetName());
        fight.setText(role.Fighting.ToString());
    }

    public virtual void OnCloseClcik(GameObject g)
    {
        Close();
    }

    /// <summary>
    /// 用来缓存当时可以使用的角色
    /// </summary>
    private void InitCanChooseRoleListData()
    {
        mAllGroupList = new List<RoleData>();
        mQGroupList = new List<RoleData>();
        mZGroupList = new List<RoleData>();
        mHGroupList = new List<RoleData>();
        GroupingDatas(GetCanChooseRoleList());
        // The unfiltered list is also exposed through mRoleChooseList.
        mRoleChooseList = mAllGroupList;
    }

    /// <summary>
    /// By default every role in the bag can be picked; subclasses override this to narrow the
    /// candidates.
    /// </summary>
    public virtual List<RoleData> GetCanChooseRoleList()
    {
        return BagModel.inst.RoleDataList;
    }

    /// <summary>
    /// True only when all three slot keys are present and nothing else is cached.
    /// </summary>
    public bool IsChooseComplete()
    {
        if (CacheChooseDic.ContainsKey(Def.eChooseTeam.TeamOne) &&
            CacheChooseDic.ContainsKey(Def.eChooseTeam.TeamTwo) &&
            CacheChooseDic.ContainsKey(Def.eChooseTeam.TeamThree) &&
            CacheChooseDic.Count == 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Joins the three Sids in TeamOne, TeamTwo, TeamThree order, for example "a,b,c". A missing
    /// slot throws KeyNotFoundException.
    /// </summary>
    public string FormatTeam(Dictionary<Def.eChooseTeam, RoleData> team)
    {
        string str = team[Def.eChooseTeam.TeamOne].Sid + "," +
                     team[Def.eChooseTeam.TeamTwo].Sid + "," +
                     team[Def.eChooseTeam.TeamThree].Sid;
        return str;
    }
}
