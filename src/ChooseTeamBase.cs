/*
 * Drives a team-formation screen. A scrollable hero list, filtered by position, feeds up to five
 * formation slots (Q1, Q2, Z1, H1, H2), and the slot models are rendered to a texture. CacheTeam
 * holds each team's hero sids by team index. Load reads the teams through the subclass's InitTeam
 * and replays the current team's saved members through ChooseRole; when the list finishes
 * building, InitItemComplete opens input and finishes a handle on the combiner. A pick runs
 * ChooseRole → AddCalculatePos/AddPos → AddChooseRole and a removal runs RemoveRole →
 * RemoveCalculatePos, both keeping ChooseRoleCache, ChooseGoCache, CacheTeam, the list items, slot
 * markers and fight/liking labels in step, while LoadTeam tears the slots down and replays another
 * team.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class ChooseTeamBase : BaseViewWidgets
{
    /// <summary>
    /// 上一次选择队伍缓存
    /// </summary>
    public List<string>[] CacheTeam;

    /// <summary>
    /// 武将排序
    /// </summary>
    public List<RoleData> allGroupList;
    /// <summary>
    /// Filled by GroupingDatas: Near heroes go to qGroupList, Middle to zGroupList and Far to
    /// hGroupList, while allGroupList holds every hero in sorted order.
    /// </summary>
    public List<RoleData> qGroupList;
    public List<RoleData> zGroupList;
    public List<RoleData> hGroupList;

    /// <summary>
    /// 编队位置数组
    /// </summary>
    public List<Transform> chooseRolePosList;

    /// <summary>
    /// The five slot anchors, found in Init. Models are parented under them, and the fill order
    /// from front to back is Q_1, Q_2, Z_1, H_1, H_2, which AddPos, AddCalculatePos and
    /// RemoveCalculatePos all follow. Their names must match the children of UI_RolesTransf,
    /// because slot markers and slot buttons are looked up by the same names.
    /// </summary>
    public Transform H_1;
    public Transform H_2;
    public Transform Z_1;
    public Transform Q_1;
    public Transform Q_2;

    public Transform tabs;

    public UIScrollView allScorllView;
    public FUIScrollView fuiScrollView;

    public Transform models;
    /// <summary>
    /// Renders the slot models into the temporary RenderTexture that cTexture displays; OnDestroy
    /// releases whatever targetTexture this camera holds at that point.
    /// </summary>
    public Camera cCamera;
    public FUITexture cTexture;
    public Transform UI_RolesTransf;
    public FUITexture bgTexture;

    /// <summary>
    /// Template cloned once per scroll item; InitFuiScrollView instantiates it and LoadRoleIcon
    /// fills it with a hero's data.
    /// </summary>
    public Transform rolePrefab;

    //文本
    public FUILabel TitleLabel;
    public FUILabel LikingTeam;
    public FUILabel TeamLiking;
    public FUILabel FightTeam;
    public FUILabel TeamFight;

    public FUIButton BackBtn;
    public FUIButton ChangeBtn;

    public FUIButton SaveBtn;
    public FUILabel SaveLabel;

    public FUIButton TeamOne;
    public FUILabel TeamOneNum;
    public FUIButton TeamTwo;
    public FUILabel TeamTwoNum;
    public UIToggle TeamTwoToggle;
    public FUIButton TeamThree;
    public FUILabel TeamThreeNum;
    public UIToggle TeamThreeToggle;

    // 守护武将
    public GameObject mGuardRoot;
    public GameObject mGuardBtn;
    public FUITexture mGuardIcon;
    public FUILabel mGuardTeam;

    /// <summary>
    /// Set true by a click on a list item and false while InitSaveBattleRoles replays a saved team,
    /// so ChooseRole plays a voice line only for user picks.
    /// </summary>
    public bool IsPlaySounds;

    /// <summary>
    /// Team being edited; its int value indexes CacheTeam, GuardFight and GuardHeros. LoadTeam
    /// returns early when asked for this same team, so code that must force a reload sets it to
    /// Null first.
    /// </summary>
    public Def.eChooseTeam CurrentTeam;
    /// <summary>
    /// Guard hero ids per team index; an empty entry or "0" means the team has no guard. A hero in
    /// this list shows as locked in the scroll list.
    /// </summary>
    public List<string> GuardHeros = new List<string>();
    public List<string> GInitList = new List<string>();
    /// <summary>
    /// Heroes now standing in the slots, keyed by baseData.Sid; ChooseGoCache holds their models
    /// under the same key, and AddChooseRole and RemoveRole always update both together. Its Count
    /// drives the full-team check, the tab counters and the guard bonus.
    /// </summary>
    public Dictionary<string, RoleData> ChooseRoleCache = new Dictionary<string, RoleData>();
    public Dictionary<string, GameObject> ChooseGoCache = new Dictionary<string, GameObject>();

    /// <summary>
    /// Guard fight value per team index, filled by ShowFight; the shown team fight adds
    /// GuardFight[team] once per hero in the team.
    /// </summary>
    public int[] GuardFight = new int[3];

    /// <summary>
    /// Heroes that can't be added at all, which RfreshRole locks with a tip. LockSelectedRoles,
    /// rebuilt by LoadTeamLock, holds the heroes of the other teams.
    /// </summary>
    public HashSet<string> LockRoles = new HashSet<string>();
    public HashSet<string> LockSelectedRoles = new HashSet<string>();

    /// <summary>
    /// 主队战力
    /// </summary>
    public int mTeamFighting = 0;
    /// <summary>
    /// Number of heroes the team may field. It is refreshed from GetTeamCanBattleNum in Start and
    /// Load, caps ChooseRole, and decides how many slots LoadLockZw locks.
    /// </summary>
    public int TeamCanBattleNum = 1;
    public int MaxGuardCount = 3;

    /// <summary>
    /// False from ScrollViewReLoad until the scroll view raises InitComplete; while false, clicks
    /// on list items and RemoveRole are dropped with a warning.
    /// </summary>
    private bool LoadComplete = false;

    /// <summary>
    /// Set by Load; InitItemComplete creates and finishes one handle on it each time the list
    /// finishes building, if it is set.
    /// </summary>
    public AsyncCombiner mCombiner;
    public CallBack<List<string>[]> mFightCall;
    /// <summary>
    /// Called by OnBackClick with CacheTeam after the view closes.
    /// </summary>
    public CallBack<List<string>[]> mCloseCall;

    /// <summary>
    /// Subclass hook; LoadTeam calls it last, after switching teams and rebuilding the list.
    /// </summary>
    public abstract void LoadNextAndSave();

    public abstract void OnChangeTeamClick(GameObject go);

    public abstract void OnNextAndSave(GameObject go);

    /// <summary>
    /// 返回你想要显示的列表数据
    /// </summary>
    public abstract List<string>[] InitTeam();

    /// <summary>
    /// 获取队伍可出战人数  default=1
    /// </summary>
    /// <returns></returns>
    public abstract int GetTeamCanBattleNum();

    /// <summary>
    /// Only the guard root is looked up in Awake; every other reference comes from Init.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //守护武将
        mGuardRoot = transform.Find("Content/guard").gameObject;
    }

    /// <summary>
    /// Resolves every UI and slot reference by fixed path under this transform, creates fresh empty
    /// group lists, and binds a screen-sized temporary RenderTexture to the model camera. Renaming
    /// a child in the prefab breaks the matching lookup.
    /// </summary>
    public override void Init()
    {
        base.Init();
        //角色站位
        H_1 = transform.Find("Content/roles/models/H1");
		H_2 = transform.Find("Content/roles/models/H2");
		Z_1 = transform.Find("Content/roles/models/Z1");
		Q_1 = transform.Find("Content/roles/models/Q1");
		Q_2 = transform.Find("Content/roles/models/Q2");

        // Listed as H1, H2, Z1, Q1, Q2; the placement methods here address the slot fields
        // directly rather than this list.
        chooseRolePosList = new List<Transform>();
		chooseRolePosList.Add(H_1);
		chooseRolePosList.Add(H_2);
		chooseRolePosList.Add(Z_1);
		chooseRolePosList.Add(Q_1);
		chooseRolePosList.Add(Q_2);

        // GroupingDatas only appends to these lists, so each hero appears once as long as
        // InitHeroList runs once per set of lists created here.
        allGroupList = new List<RoleData>();
		qGroupList = new List<RoleData>();
		zGroupList = new List<RoleData>();
		hGroupList = new List<RoleData>();

        UI_RolesTransf = transform.Find("Content/roles/Roles");
        models = transform.Find("Content/roles/models");
        tabs = transform.Find("Content/role_tabs");
        bgTexture = find<FUITexture>(transform,"Mask");
        cCamera = find<Camera>(transform,"Content/roles/Camera");
        cTexture = find<FUITexture>(transform,"Content/roles/Texture");
        allScorllView = find<UIScrollView>(transform,"Content/role_content/Container/list");
        fuiScrollView = find<FUIScrollView>(transform, "Content/role_content/Container/list");
        rolePrefab = transform.Find("Content/template/Role");

        TitleLabel = find<FUILabel>(transform,"Content/tittle/Label");
        FightTeam = find<FUILabel>(transform,"Content/Fighting/Team");
        TeamFight = find<FUILabel>(transform,"Content/Fighting/name/val");
        LikingTeam = find<FUILabel>(transform,"Content/Liking/Team");
        TeamLiking = find<FUILabel>(transform,"Content/Liking/Num");

        BackBtn = find<FUIButton>(transform, "Content/back");
        ChangeBtn = find<FUIButton>(transform,"Content/Change");

        SaveBtn = find<FUIButton>(transform,"Content/Save");
        SaveLabel = find<FUILabel>(transform,"Content/Save/Label");

        TeamOne = find<FUIButton>(transform ,"Content/TeamTab/TeamOne");
        TeamTwo = find<FUIButton>(transform,"Content/TeamTab/TeamTwo");
        TeamTwoToggle = find<UIToggle>(transform, "Content/TeamTab/TeamTwo");
        TeamThree = find<FUIButton>(transform, "Content/TeamTab/TeamThree");
        TeamThreeToggle = find<UIToggle>(transform, "Content/TeamTab/TeamThree");

        TeamOneNum = find<FUILabel>(transform, "Content/TeamTab/TeamOne/Count");
        TeamTwoNum = find<FUILabel>(transform, "Content/TeamTab/TeamTwo/Count");
        TeamThreeNum = find<FUILabel>(transform, "Content/TeamTab/TeamThree/Count");

        //守护武将
        mGuardBtn = transform.Find("Content/guard/bg").gameObject;
        mGuardIcon = transform.Find("Content/guard/Enabled/icon").GetComponent<FUITexture>();
        mGuardTeam = transform.Find("Content/guard/teamName").GetComponent<FUILabel>();

        //队伍选择界面显示人物形象RenderTexture
        var wRenderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        wRenderTexture.filterMode = FilterMode.Point;
        cCamera.targetTexture = wRenderTexture;
        cTexture.mainTexture = wRenderTexture;
    }

    /// <summary>
    /// Button handlers are assigned rather than added, so earlier callbacks are replaced.
    /// TeamCanBattleNum must be set before LoadLockRolePosFloor, because LoadLockZw chooses which
    /// slots to lock from it.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        BackBtn.OnClickCallback = OnBackClick;
        ChangeBtn.OnClickCallback = OnChangeTeamClick;
        TeamOne.OnClickCallback = OnSelectTeamOne;
        TeamTwo.OnClickCallback = OnSelectTeamTwo;
        TeamThree.OnClickCallback = OnSelectTeamThree;
        SaveBtn.OnClickCallback = OnNextAndSave;
        UIEventListener.Get(mGuardBtn).onClick = OnGuardClick;
        TeamCanBattleNum = GetTeamCanBattleNum(); //出战人数
        LoadLockRolePosFloor();//获取组队人位置
    }

    /// <summary>
    /// 初始化武将列表
    /// </summary>
    protected override void OnShow()
    {
        // Builds and sorts the hero list and subscribes each tab toggle. It then registers the
        // three scroll-view events that create items, refresh recycled items and signal the end of
        // a build; OnDestroy removes the same three.
        base.OnShow();
        InitHeroList();
        TabChange();
        fuiScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        fuiScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        fuiScrollView.AddEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
        // Releases the texture taken in Init, so the camera's targetTexture must still be that
        // texture here.
        RenderTexture.ReleaseTemporary(cCamera.targetTexture);
    }

    public void SetFightCall(CallBack<List<string>[]> call)
    {
        mFightCall = call;
    }
    public void SetCloseCall(CallBack<List<string>[]> call)
    {
        mCloseCall = call;
    }

    #region 队伍切换按钮显示

    /// <summary>
    /// Shows the first GetTeamCount() tab buttons. For example, a count of 2 shows TeamOne and
    /// TeamTwo and hides TeamThree, and 0 hides all three.
    /// </summary>
    public void TeamBtnController()
    {
        int c = GetTeamCount();
        TeamOne.gameObject.SetActive(c > 0);
        TeamTwo.gameObject.SetActive(c > 1);
        TeamThree.gameObject.SetActive(c > 2);
    }
    #endregion

    #region 武将tab切换
    /// <summary>
    /// Hooks OnTabChange to every child of tabs that has a UIToggle; children without one are
    /// skipped.
    /// </summary>
    private void TabChange()
    {
        for (var i = 0; i < tabs.childCount; i++)
        {
            var tab = tabs.GetChild(i);
            if (null != tab.GetComponent<UIToggle>())
                EventDelegate.Add(tab.GetComponent<UIToggle>().onChange, OnTabChange);
        }
    }

    /// <summary>
    /// Fires both for the toggle turning on and for the one turning off. Each call restyles its own
    /// label, but only the toggle now on sets the position filter and rebuilds the list.
    /// </summary>
    private void OnTabChange()
    {
        var chosedToggle = UIToggle.current;
        var tabName = chosedToggle.transform.GetComponent<UILabel>();
        if (chosedToggle.value)
        {
            SetPos(chosedToggle.name);
            tabName.color = new Color(1f, 1f, 1f);
            tabName.applyGradient = true;
            tabName.effectColor = new Color(0f, 0f, 0f, 0.49019608f);
            ScrollViewReLoad();
        }
        else
        {
            tabName.color = new Color(0.5764706f, 0.74509805f, 0.78039217f);
            tabName.applyGradient = false;
            tabName.effectColor = new Color(0.05882353f, 0.23921569f, 0.2784314f, 1f);
        }
    }

    /// <summary>
    /// Current position filter for the scroll list; starts at ALL.
    /// </summary>
    private PosType pos = PosType.ALL;

    /// <summary>
    /// Maps a tab's GameObject name to a filter; a name other than All, Q, Z or H leaves the
    /// previous filter in place.
    /// </summary>
    private void SetPos(string name)
    {
        switch (name)
        {
            case "All":
                pos = PosType.ALL;
                break;
            case "Q":
                pos = PosType.Q;
                break;
            case "Z":
                pos = PosType.Z;
                break;
            case "H":
                pos = PosType.H;
                break;
        }
    }
    #endregion

    #region scrollview重新加载数据
    /// <summary>
    /// Clears the list and rebuilds it with the size of the filtered group. LoadComplete stays
    /// false until InitItemComplete fires for this build, which blocks picks in the meantime.
    /// </summary>
    public virtual void ScrollViewReLoad()
    {
        LoadComplete = false; //开始加载标志位
        fuiScrollView.cleanAll();
        fuiScrollView.reLoad(GetListByPos().Count);
    }
    #endregion

    #region 加载当前队伍个数
    /// <summary>
    /// Writes each saved team's size over the battle limit; for example, a team of 3 with a limit
    /// of 5 shows "(3/5)". A team whose entry is missing or null keeps its old text.
    /// </summary>
    public virtual void LoadTabRoleNum()
    {
        int teamCount = GetTeamCanBattleNum();

        var curTab = CacheTeam;
        if (curTab != null)
        {
            if (curTab.Length != 0 && curTab[0] != null)
                TeamOneNum.setText("(" + curTab[0].Count + "/" + teamCount + ")");
            if (curTab.Length > 1 && curTab[1] != null)
                TeamTwoNum.setText("(" + curTab[1].Count + "/" + teamCount + ")");
            if (curTab.Length > 2 && curTab[2] != null)
                TeamThreeNum.setText("(" + curTab[2].Count + "/" + teamCount + ")");
        }
    }

    /// <summary>
    /// 刷新tab个数
    /// </summary>
    private void RefreshTabRoleNum(Def.eChooseTeam team)
    {
        // Unlike LoadTabRoleNum this uses the live ChooseRoleCache count, so it must run after the
        // cache changes; Null and any other value update no label.
        int teamCount = GetTeamCanBattleNum();

        switch (team)
        {
            case Def.eChooseTeam.TeamOne:
                TeamOneNum.setText("(" + ChooseRoleCache.Count + "/" + teamCount + ")");
                break;
            case Def.eChooseTeam.TeamTwo:
                TeamTwoNum.setText("(" + ChooseRoleCache.Count + "/" + teamCount + ")");
                break;
            case Def.eChooseTeam.TeamThree:
                TeamThreeNum.setText("(" + ChooseRoleCache.Count + "/" + teamCount + ")");
                break;
        }
    }
    #endregion

    #region 加载锁位置和出站武将数量限制
    /// <summary>
    /// Passes the subclass's unlock conditions to LoadLockZw; the base GetTeanCanBattleCons returns
    /// null, in which case no level text is written.
    /// </summary>
    public virtual void LoadLockRolePosFloor()
    {
        LoadLockZw(GetTeanCanBattleCons());
    }

    /// <summary>
    /// Locks the slots beyond TeamCanBattleNum, counting from the back. With 1 the last four are
    /// locked, with 2 the last three, with 3 H1 and H2, and with 4 only H2; any other value locks
    /// none. Locking disables the slot button, tints it DISABLE_BTN, shows its lock child and
    /// writes the shared description. When cons is given, cons[k][0] goes to the k-th locked slot
    /// front to back, so cons needs one entry per locked slot.
    /// </summary>
    public virtual void LoadLockZw(List<int[]> cons)
    {
        //计算站位
        var c = Lang.get("galaxyTeamNumDesc");
        var posQ2 = find<FUIButton>(UI_RolesTransf, "Q2");
        var posZ1 = find<FUIButton>(UI_RolesTransf, "Z1");
        var posH1 = find<FUIButton>(UI_RolesTransf, "H1");
        var posH2 = find<FUIButton>(UI_RolesTransf, "H2");
        switch (TeamCanBattleNum)
        {
            case 1:
                posQ2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posZ1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posH1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posH2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posQ2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posZ1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posH1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posH2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posQ2.transform.Find("lock").gameObject.SetActive(true);
                posZ1.transform.Find("lock").gameObject.SetActive(true);
                posH1.transform.Find("lock").gameObject.SetActive(true);
                posH2.transform.Find("lock").gameObject.SetActive(true);

                if (cons != null)
                {
                    find<FUILabel>(UI_RolesTransf, "Q2/lock/Tips/lv").setText(cons[0][0].ToString());
                    find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/lv").setText(cons[1][0].ToString());
                    find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(cons[2][0].ToString());
                    find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[3][0].ToString());
                }
                find<FUILabel>(UI_RolesTransf, "Q2/lock/Tips/desc").setText(c);
                find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/desc").setText(c);
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(c);
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(c);
                break;
            case 2:
                posZ1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posH1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posH2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posZ1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posH1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posH2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posZ1.transform.Find("lock").gameObject.SetActive(true);
                posH1.transform.Find("lock").gameObject.SetActive(true);
                posH2.transform.Find("lock").gameObject.SetActive(true);
                if (cons != null)
                {
                    find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/lv").setText(cons[0][0].ToString());
                    find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(cons[1][0].ToString());
                    find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[2][0].ToString());
                }
                find<FUILabel>(UI_RolesTransf, "Z1/lock/Tips/desc").setText(c);
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(c);
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(c);
                break;
            case 3:
                posH1.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posH2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posH1.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posH2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posH1.transform.Find("lock").gameObject.SetActive(true);
                posH2.transform.Find("lock").gameObject.SetActive(true);
                if (cons != null)
                {
                    find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/lv").setText(cons[0][0].ToString());
                    find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[1][0].ToString());
                }
                find<FUILabel>(UI_RolesTransf, "H1/lock/Tips/desc").setText(c);
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(c);
                break;
            case 4:
                posH2.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                posH2.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                posH2.transform.Find("lock").gameObject.SetActive(true);
                if (cons != null)
                {
                    find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/lv").setText(cons[0][0].ToString());
                }
                find<FUILabel>(UI_RolesTransf, "H2/lock/Tips/desc").setText(c);
                break;
        }
    }
    #endregion

    #region 武将列表
    /// <summary>
    /// Sorts by level descending, then fighting descending, so heroes at 30/500, 30/400 and 20/900
    /// end up in that order. The sorted list is split into the groups and the list is built for the
    /// current filter.
    /// </summary>
    public virtual void InitHeroList()
    {
        var roleDatas = GetInitRoles();
		roleDatas = roleDatas.OrderByDescending(o => o.Lv).ThenByDescending(o => o.Fighting).ToList();

        GroupingDatas(roleDatas);
        fuiScrollView.reLoad(GetListByPos().Count);
    }

    /// <summary>
    /// Runs when the scroll view finishes a build. Input opens, slot clicks are wired, and
    /// mCurrentCacheRoles is emptied, which ends the replay state that CheckCacheRole reports. The
    /// combiner handle is finished after those steps.
    /// </summary>
    public virtual void InitItemComplete(params object[] args)
    {
        LoadComplete = true; //完成加载
        //加载武将
        OnRolesClick();

        ClearCacheRole(); //清空缓存过的队伍武将  

        if(mCombiner != null)mCombiner.CreateAsyncHandle().Finish();
    }


    /// <summary>
    /// scrollview item 初始化
    /// </summary>
    /// <param name="args"></param>
    public virtual void InitFuiScrollView(params object[] args)
    {
        // args[0] is the item index into the filtered list. The new item is stored in nodeList at
        // that index, which EnableRole later scans. The item shows as chosen when its hero is in
        // the team being replayed or already in ChooseRoleCache.
        int index = (int)args[0];
        var rolePrefabInstor = NGUITools.AddChild(fuiScrollView.gameObject, rolePrefab.gameObject);
        var roleData = GetListByPos()[index];

        LoadRoleIcon(rolePrefabInstor.transform, roleData); //加载头像
        fuiScrollView.nodeList[index] = rolePrefabInstor;
        RfreshRole(roleData, rolePrefabInstor.transform, CheckCacheRole(roleData.Sid) || ChooseRoleCache.ContainsKey(roleData.Sid), true);
    }


    /// <summary>
    /// scrollview item更新
    /// </summary>
    /// <param name="args"></param>
    public virtual void UpdateFuiScrollView(params object[] args)
    {
        // args[1] is the recycled item GameObject; it gets the hero now at args[0] and the same
        // chosen test as a new item.
        int index = (int)args[0];
        GameObject role = (GameObject)args[1];
        var roleData = GetListByPos()[index];

        LoadRoleIcon(role.transform, roleData); //加载头像

        RfreshRole(roleData, role.transform, CheckCacheRole(roleData.Sid) || ChooseRoleCache.ContainsKey(roleData.Sid), true);
    }


    /// <summary>
    /// Each hero goes into allGroupList and into at most one position group; a hero with any other
    /// position type appears only under All. Order within each group follows the input order.
    /// </summary>
    public void GroupingDatas(List<RoleData> roleDatas)
    {
        for (int i = 0; i < roleDatas.Count; i++)
        {
            allGroupList.Add(roleDatas[i]);

            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                qGroupList.Add(roleDatas[i]);
            }
            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                zGroupList.Add(roleDatas[i]);
            }
            if (roleDatas[i].baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                hGroupList.Add(roleDatas[i]);
            }
        }
    }


    /// <summary>
    /// Returns the live group list rather than a copy; it is null only if pos held a value outside
    /// the four cases.
    /// </summary>
    private List<RoleData> GetListByPos()
    {
        List<RoleData> dataList=null;
        switch (pos)
        {
            case PosType.ALL:
                dataList = allGroupList;
                break;
            case PosType.Q:
                dataList = qGroupList;
                break;
            case PosType.Z:
                dataList = zGroupList;
                break;
            case PosType.H:
                dataList = hGroupList;
                break;
        }
        return dataList;
    }
    #endregion

    #region 站位点击处理
    /// <summary>
    /// Each slot button under UI_RolesTransf removes the hero in the models child of the same name;
    /// for example, clicking Q1 removes the model under models/Q1, and an empty slot does nothing.
    /// </summary>
    public void OnRolesClick()
    {
        for (int i = 0; i < UI_RolesTransf.transform.childCount; i++)
        {
            var btn = UI_RolesTransf.transform.GetChild(i).GetComponent<FUIButton>();

            btn.OnClickCallback =((posTran) =>
            {
                var role = models.Find(posTran.name).GetComponentInChildren<RecordRole>();
                if (null != role && role.Role != null)
                {
                    RemoveRole(role.Role);
                }
            });
        }
    }

    /// <summary>
    /// Detaches the slot clicks; LoadTeam calls it so the slots stay inert until the next
    /// InitItemComplete.
    /// </summary>
    public void ClearRolesClick()
    {
        for (int i = 0; i < UI_RolesTransf.transform.childCount; i++)
        {
            var btn = UI_RolesTransf.transform.GetChild(i).GetComponent<FUIButton>();
            btn.OnClickCallback = null;
        }
    }
    #endregion

    #region 显示角色头像
    /// <summary>
    /// Fills a scroll item, new or recycled, for rd. The item's RecordRole is overwritten each
    /// time, and the click handler reads it at click time, so a recycled item always picks the hero
    /// it now shows.
    /// </summary>
    public virtual void LoadRoleIcon(Transform r, RoleData rd)
    {
        //显示武将，按prefab模板来加载数据
        r.gameObject.SetActive(true);

        var record = r.GetComponent<RecordRole>();
        if (record)
            record.Role = rd;
        else
            r.gameObject.AddComponent<RecordRole>().Role = rd; ;

        //头像
        var heroTran = r.Find("hero");
        // Clicks before InitItemComplete are dropped; a real click turns voice lines on.
        heroTran.GetComponent<FUIButton>().OnClickCallbackEnabledBtn = (go) =>
        {
            if (!LoadComplete)
            {
                Log.warning("没加载完不允许操作");
                return;
            }
            IsPlaySounds = true;
            ChooseRole(go.transform.parent.GetComponent<RecordRole>().Role);
        };

        FUITexture head = heroTran.GetComponent<FUITexture>();
        head.load(RoleSkinModel.inst.GetRoleHeadPath(rd.baseData));

        //等级
        find<FUILabel>(heroTran, "lv").setText(rd.Lv.ToString());

        //阶数
        find<UISprite>(heroTran, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(rd);
        GameUtils.SetPieceStageShow(heroTran.Find("StagePlus"), GameUtils.GetRoleStageBgSpriteName(rd.Sid).ToInt(), GameUtils.GetRoleStagePlusByRoleSid(rd.Sid), false);

        //星级
        var starPrefab = heroTran.Find("starPrefab").gameObject;
        var grid = find<UIGrid>(heroTran, "starBack/starGrid");
        // Old stars are cleared first so a recycled item never keeps the previous hero's count; a
        // Star of 4 leaves exactly four copies in the grid.
        Utils.clearChild(grid.transform);
        for (var j = 0; j < rd.Star; j++)
        {
            var star = NGUITools.AddChild(grid.gameObject, starPrefab);
            star.SetActive(true);
            star.transform.localPosition = Vector3.zero;
            star.transform.localScale = Vector3.one * 0.55f;
        }
        grid.repositionNow = true;

        //个人定位
        var zw = find<UISprite>(r, "zw");
        zw.spriteName = GameUtils.GetRolePosSpriteName(rd.baseData);
        //进攻类型
        var attack = find<UISprite>(r, "attack");
        attack.spriteName = rd.baseData.Corner;

        //推荐
        var rec = find<UISprite>(r, "rec");
        // The team badge is hidden here; RfreshRole, which both callers run next, shows it again
        // when the hero is chosen or belongs to another team.
        rec.gameObject.SetActive(false);
    }
    #endregion

    #region 角色类型
    /// <summary>
    /// Sets a list item's chosen, locked and team-badge state. With isUpdate true (while the list
    /// builds), the hero's team in CacheTeam decides: heroes of the current team, and chosen heroes
    /// of no team, are editable, while other teams' heroes, guards and LockRoles get the lock. With
    /// isUpdate false (from EnableRole), only choose decides.
    /// </summary>
    public virtual void RfreshRole(RoleData role, Transform roleTrans, bool choose, bool isUpdate)
    {
        var checkedBtn = find<FUIButton>(roleTrans.transform, "checked");
        var heroBtn = find<FUIButton>(roleTrans.transform, "hero");
        var team = find<UISprite>(roleTrans, "rec");//队伍归属
        Def.eChooseTeam tCur = GetRoleTeam(role.Sid);

        if (isUpdate)
        {
            // choose is true for a saved member being replayed or for a hero in ChooseRoleCache; a
            // chosen hero of no team is treated as this team's.
            if (tCur == CurrentTeam || (choose && tCur == Def.eChooseTeam.Null))//可以编队的武将
            {
                roleTrans.Find("lock").gameObject.SetActive(false);
                if (choose)//选中
                {
                    heroBtn.isEnabled = false;
                    team.gameObject.SetActive(true);
                    checkedBtn.gameObject.SetActive(true);// checked
                    team.spriteName = GetTeamSprite(CurrentTeam);

                    var nameTeam = find<FUILabel>(team.transform, "Team");
                    nameTeam.setText(Lang.get("galaxyTeam_" + (int)CurrentTeam));

                    CalculateDepth(checkedBtn.gameObject);
                    // The checked mark removes the hero when clicked, reading the role from the
                    // item at click time.
                    checkedBtn.OnClickCallback = (btn) =>
                    {
                        var record = btn.transform.parent.GetComponent<RecordRole>();
                        RemoveRole(record.Role);
                    };
                }
                else
                {
                    heroBtn.isEnabled = true;
                    checkedBtn.gameObject.SetActive(false);
                    team.gameObject.SetActive(false);
                    checkedBtn.OnClickCallback = null;
                }

            }
            else//已经被其他队伍选择的武将，并将其lock
            {
                checkedBtn.gameObject.SetActive(false);
                // Only heroes in the other teams, the guard list or LockRoles get locked; any
                // other hero outside the current team stays pickable. Guard is tested first, then
                // LockRoles, so a hero in both shows the guard tip.
                if (LockSelectedRoles.Contains(role.Sid) || GuardHeros.Contains(role.Sid) || LockRoles.Contains(role.Sid))
                {
                    var nameTeam = find<FUILabel>(team.transform, "Team");
                    var LockObj = roleTrans.Find("lock").gameObject;
                    if (GuardHeros.Contains(role.Sid))
                    {
                        nameTeam.text = "";
                        UIEventListener.Get(LockObj).onClick = glock => GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroGuard_not_GuardLockTips"));
                    }
                    else if (LockRoles.Contains(role.Sid))
                    {
                        //不可添加
                        nameTeam.text = "";
                        UIEventListener.Get(LockObj).onClick = glock => GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_253"));
                    }
                    else
                    {
                        //可添加
                        nameTeam.setText(Lang.get("galaxyTeam_" + (int)tCur));
                        // Members of another team show that team's name and badge sprite, and
                        // their lock gets no click tip.
                        UIEventListener.Get(LockObj).onClick = null;
                    }
                    team.spriteName = GetTeamSprite(tCur);
                    heroBtn.isEnabled = false;
                    LockObj.SetActive(true);
                    team.gameObject.SetActive(true);
                }
                else
                {
                    roleTrans.Find("lock").gameObject.SetActive(false);
                    heroBtn.isEnabled = true;
                    team.gameObject.SetActive(false);
                    checkedBtn.OnClickCallback = null;
                }
            }
        }
        else
        {
            // Path taken from EnableRole: shows or clears the current team's chosen state without
            // checking any locks.
            if (choose)//选中
            {
                heroBtn.isEnabled = false;
                team.gameObject.SetActive(true);
                checkedBtn.gameObject.SetActive(true);// checked
                team.spriteName = GetTeamSprite(CurrentTeam);

                var nameTeam = find<FUILabel>(team.transform, "Team");
                nameTeam.setText(Lang.get("galaxyTeam_" + (int)CurrentTeam));

                CalculateDepth(checkedBtn.gameObject);

                checkedBtn.OnClickCallback = (btn) =>
                {
                    var record = btn.transform.parent.GetComponent<RecordRole>();
                    RemoveRole(record.Role);
                };
            }
            else
            {
                heroBtn.isEnabled = true;
                checkedBtn.gameObject.SetActive(false);
                team.gameObject.SetActive(false);
                checkedBtn.OnClickCallback = null;
            }
        }
    }
    #endregion

    #region 选排武将
    /// <summary>
    /// Debounce flag: WaitCanChoose clears it for 0.15 seconds after each user pick, so a second
    /// click inside that window is ignored.
    /// </summary>
    private bool isCanChoose = true;
    private IEnumerator WaitCanChoose()
    {
        isCanChoose = false;
        yield return new WaitForSeconds(0.15f);
        isCanChoose = true;
    }
    /// <summary>
    /// Checks and places one hero. isLoadCache true means a user pick, which is debounced and may
    /// play a voice line; InitSaveBattleRoles passes false. It refuses, each time with a tip, a
    /// hero already chosen, a full team (Count equal to TeamCanBattleNum) or a hero whose position
    /// type already has 3 in the team.
    /// </summary>
    protected virtual void ChooseRole(RoleData curRole, bool isLoadCache = true, bool isInit = false)
    {

        if (isLoadCache)
        {
            if(!isCanChoose)
                return;
            StartCoroutine(WaitCanChoose());
        }

        if (ChooseRoleCache.ContainsKey(curRole.Sid))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_251"), Vector3.zero);
            return;
        }
        if (ChooseRoleCache.Count == TeamCanBattleNum)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_252"), Vector3.zero);
            return;
        }
        if (!CheckSameCount(curRole))
        {
            return;
        }

        //选择武将音效
        if (IsPlaySounds)
        {
            //武将音效
            var sounds = GameConfig.get<RoleSayConfig>(curRole.Sid).sound;
            //如果是点击才有
            if ((null != sounds && sounds.Length >0) && isLoadCache)
            {
                // Random.Range with int arguments excludes the upper bound, so i is always a valid
                // index into sounds.
                int i = UnityEngine.Random.Range(0, GameConfig.get<RoleSayConfig>(curRole.Sid).sound.Length);
                Audio.PlaySound(sounds[i]);
            }
        }


        // With heroes already placed, AddCalculatePos makes room and places the new one.
        // StartCoroutine runs it up to its first yield at once, so the hero is placed before this
        // method returns. A hero replayed from the saved team skips EnableRole, because the list
        // build already marks it chosen.
        if (ChooseGoCache.Count > 0)
        {
            if (!CheckCacheRole(curRole.Sid))
                EnableRole(curRole, false);
            StartCoroutine(AddCalculatePos(curRole));            
        }
        else //第一个武将
        {
            // The first hero goes straight to Q_1; if Q_1 already has a child, nothing is placed.
            if (Q_1.childCount == 0)
            {
                if (!CheckCacheRole(curRole.Sid))
                    EnableRole(curRole, false);
                AddChooseRole(Q_1.gameObject, curRole);
            }
        }
        //手动触发垃圾回收
        GameUtils.GC();
    }

    /// <summary>
    /// 不允许有相同位置的武将
    /// </summary>
    /// <returns></returns>
    private bool CheckSameCount(RoleData curRole , bool isDispath = true)
    {
        // Counts chosen heroes by position type and rejects the candidate when its type already
        // has 3. For example, with three Near heroes chosen, a Near candidate fails while a Middle
        // one passes. isDispath false checks silently. This local isCanChoose hides the debounce
        // field of the same name.
        bool isCanChoose = true;
        int countQ = 0;
        int countZ = 0;
        int countH = 0;
        foreach (var item in ChooseRoleCache)
        {
            if (item.Value.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                countQ++;
            }
            else if (item.Value.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                countZ++;
            }
            else if (item.Value.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                countH++;
            }
        }

        int maxQ = 3;
        int maxZ = 3;
        int maxH = 3;

        if (countQ == maxQ && curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
        {
            isCanChoose = false;
            if (isDispath)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_259") + maxQ + Lang.get("ScriptLang_211"), Vector3.zero);
        }
        else if (countZ == maxZ && curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
        {
            isCanChoose = false;
            if (isDispath)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_260") + maxZ + Lang.get("ScriptLang_211"), Vector3.zero);
        }
        else if (countH == maxH && curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
        {
            isCanChoose = false;
            if(isDispath)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_261") + maxH + Lang.get("ScriptLang_211"), Vector3.zero);
        }
        return isCanChoose;
    }

    /// <summary>
    /// 计算武将位置
    /// </summary>
    protected virtual IEnumerator AddCalculatePos(RoleData curRole)
    {
        // Front-to-back order is Near, Middle, Far, and within one type a higher hate stands
        // further forward. Every placed hero that should end up behind the newcomer is collected
        // and then moved back one slot, leaving the newcomer's place free for AddPos.
        List<GameObject> moves = new List<GameObject>();

        //已经添加的武将数据为空是清除缓存
        List<string> removeId = new List<string>();
        // Entries whose role is null are dropped from ChooseRoleCache before the comparison.
        foreach (var item in ChooseRoleCache)
        {
            if (item.Value == null)
            {
                removeId.Add(item.Key);
            }
        }
        foreach (var item in removeId)
        {
            ChooseRoleCache.Remove(item);
        }

        foreach (var item in ChooseGoCache)
        {
            RoleData r = item.Value.GetComponent<RecordRole>().Role;

            //修改锁点
            if (curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Near)
                {                  
                    if (curRole.baseData.hate > r.baseData.hate)
                    {                     
                        moves.Add(item.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    moves.Add(item.Value);
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(item.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(item.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(item.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(item.Value);
                    }
                }
            }
        }
     

        // Each collected model moves back one slot (Q1→Q2, Q2→Z1, Z1→H1, H1→H2), and the marker of
        // its new slot takes its position sprite. Example: Q1 holds a Near with hate 2 and Q2 a
        // Middle; adding a Near with hate 5 moves both, the Middle to Z1 and the Near to Q2, and
        // AddPos then puts the newcomer in Q1.
        for (int i = 0; i < moves.Count; i++)
        {
            if(moves[i].transform.parent == H_1)
            {
                moves[i].transform.parent = H_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(H_2.name + "/zw"));
                UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(true);
            }
            else if(moves[i].transform.parent == Z_1)
            {
                moves[i].transform.parent = H_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(H_1.name + "/zw"));
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);
            }
            else if(moves[i].transform.parent == Q_2)
            {
                moves[i].transform.parent = Z_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Z_1.name + "/zw"));
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if(moves[i].transform.parent == Q_1)
            {
                moves[i].transform.parent = Q_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, UI_RolesTransf.transform.Find(Q_2.name + "/zw"));
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
        }

        // AddPos fills the first empty slot front to back, which after the shift is the gap just
        // opened.
        AddPos(curRole);      

        yield return 1;
    }

    /// <summary>
    /// 计算添加的位置
    /// </summary>
    protected virtual void AddPos(RoleData curRole)
    {
        // If every slot is filled, no branch runs and the hero is not placed.
        if (Q_1.childCount == 0)
        {
            AddChooseRole(Q_1.gameObject, curRole);
        }
        else if (Q_2.childCount == 0)
        {
            AddChooseRole(Q_2.gameObject, curRole);
        }
        else if (Z_1.childCount == 0)
        {
            AddChooseRole(Z_1.gameObject, curRole);
        }
        else if (H_1.childCount == 0)
        {
            AddChooseRole(H_1.gameObject, curRole);
        }
        else if (H_2.childCount == 0)
        {
            AddChooseRole(H_2.gameObject, curRole);
        }
    }

    /// <summary>
    /// 把武将添加到指定位置
    /// </summary>
    protected void AddChooseRole(GameObject toGo, RoleData curRole)
    {
        //添加武将
        if (!CheckCacheRole(curRole.Sid))
        {
            // Fight and liking are added only for heroes outside the replayed saved team, whose
            // totals LoadTeamFightLiking already summed. This runs before the caches gain the hero
            // because RefreshTeamFightLiking uses ChooseRoleCache.Count + 1 as the new size.
            RefreshTeamFightLiking(curRole, true);
        }
        // The asset position is zeroed both in the load callback and at once when assets already
        // exist, so the model sits on its anchor either way.
        var role = ShowRoleEx.Create(
			curRole.baseData,
			null,
			(rex)=>{rex.LoadedAssets.transform.localPosition = Vector3.zero;});
        if(role.LoadedAssets)
        {
            role.LoadedAssets.transform.localPosition = Vector3.zero;
        }
        var r = role.gameObject;
        Utils.setParent(r.transform, toGo.transform);
        r.transform.localPosition = Vector3.zero;
        // The RecordRole on the model lets slot clicks, SetPosSpriteName and the move code read
        // the hero back from it.
        r.AddComponent<RecordRole>().Role = curRole;
        r.name = curRole.baseData.Sid;
        //添加/刷新 到列队
        if (ChooseRoleCache.ContainsKey(curRole.baseData.Sid))
        {
            ChooseRoleCache.Remove(curRole.baseData.Sid);
        }
        if (ChooseGoCache.ContainsKey(curRole.baseData.Sid))
        {
            ChooseGoCache.Remove(curRole.baseData.Sid);
        }
        // Removing any old entry just above and adding here keeps one entry per Sid and replaces a
        // stale role or model; Dictionary.Add alone would throw on a duplicate key.
        ChooseRoleCache.Add(curRole.baseData.Sid, curRole);
        ChooseGoCache.Add(curRole.baseData.Sid, r);

      
        //一键编队需要
        AddRoleToTeam(CurrentTeam, curRole.Sid);

        //出战动画
        if (!(mCurrentCacheRoles.Count > 0 && mCurrentCacheRoles.Contains(curRole.Sid)))
        {
            // The entry effect replays only for new picks, not for replayed members; turning it
            // off and on restarts it.
            var effectAct = UI_RolesTransf.transform.Find(toGo.name + "/effect");
            effectAct.gameObject.SetActive(false);
            effectAct.gameObject.SetActive(true);
        }
           

        //加载站位显示
        UI_RolesTransf.transform.Find(toGo.name + "/zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(curRole.baseData);
        UI_RolesTransf.transform.Find(toGo.name + "/zw").gameObject.SetActive(true);
        //刷新队伍家数
        RefreshTabRoleNum(CurrentTeam);
    }

    /// <summary>
    /// 将武将移除队伍队列
    /// </summary>
    /// <param name="role"></param>
    protected virtual void RemoveRole(RoleData role)
    {
        // Ignored until the list build completes. Fight is subtracted while the hero is still in
        // ChooseRoleCache, because RefreshTeamFightLiking uses Count - 1 as the new size.
        if (!LoadComplete)
        {
            Log.warning("没加载完是不能操作的");
            return;
        }
        if (ChooseGoCache.ContainsKey(role.baseData.Sid))
        {
            RefreshTeamFightLiking(role, false);
            //一键编队需要
            RemoveRoleToTeam(CurrentTeam, role.Sid);

            var r = ChooseGoCache[role.baseData.Sid];
            // The slot name is read before the model is destroyed, so RemoveCalculatePos knows
            // which gap to close.
            var posName = r.transform.parent.name;
            //from add cache remove
            ChooseRoleCache.Remove(role.baseData.Sid);
            ChooseGoCache.Remove(role.baseData.Sid);
            DestroyImmediate(r);

            // EnableRole clears the chosen state on the hero's list item and re-enables its
            // button.
            EnableRole(role, true);
            RemoveCalculatePos(posName);
            RefreshTabRoleNum(CurrentTeam);
        }
    }

    /// <summary>
    /// 移除出战武将之后，武将位置后移
    /// </summary>
    protected virtual void RemoveCalculatePos(string posName)
    {
        //往前移动的武将
        var changeOBjs = new List<GameObject>();
        // Collects every occupant behind the emptied slot in front-to-back order, so each can move
        // one slot forward and close the gap.
        if (Q_1.name.Equals(posName))
        {
            if (Q_2.childCount > 0)
            {
                changeOBjs.Add(Q_2.GetChild(0).gameObject);
            }
            if (Z_1.childCount > 0)
            {
                changeOBjs.Add(Z_1.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                changeOBjs.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                changeOBjs.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (Q_2.name.Equals(posName))
        {
            if (Z_1.childCount > 0)
            {
                changeOBjs.Add(Z_1.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                changeOBjs.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                changeOBjs.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (Z_1.name.Equals(posName))
        {
            if (H_1.childCount > 0)
            {
                changeOBjs.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                changeOBjs.Add(H_2.GetChild(0).gameObject);
            }
        }
        else if (H_1.name.Equals(posName))
        {
            if (H_2.childCount > 0)
            {
                changeOBjs.Add(H_2.GetChild(0).gameObject);
            }
        }
        //后面位置都是空的情况下直接置位
        if (!(changeOBjs.Count > 0))
        {
            // Nothing stands behind the gap, so only the emptied slot's marker is hidden.
            DisablePosIcon(posName);
        }

        // Order matters here: going front to back, each occupant moves into a slot already
        // vacated, and a later move can re-show a marker that an earlier one hid. Example:
        // removing Z1 with H1 and H2 filled moves H1's hero to Z1 (hiding H1's marker), then H2's
        // to H1 (hiding H2's and showing H1's), ending with markers on Z1 and H1.
        for (int i = 0; i < changeOBjs.Count; i++)
        {
            if (changeOBjs[i].transform.parent == H_2)
            {
                changeOBjs[i].transform.parent = H_1;
                TweenPosition.Begin(changeOBjs[i], 0.2f, Vector3.zero);

                SetPosSpriteName(changeOBjs[i].transform, UI_RolesTransf.transform.Find(H_1.name + "/zw"));

                UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (changeOBjs[i].transform.parent == H_1)
            {
                changeOBjs[i].transform.parent = Z_1;
                TweenPosition.Begin(changeOBjs[i], 0.2f, Vector3.zero);

                SetPosSpriteName(changeOBjs[i].transform, UI_RolesTransf.transform.Find(Z_1.name + "/zw"));

                UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (changeOBjs[i].transform.parent == Z_1)
            {
                changeOBjs[i].transform.parent = Q_2;
                TweenPosition.Begin(changeOBjs[i], 0.2f, Vector3.zero);

                SetPosSpriteName(changeOBjs[i].transform, UI_RolesTransf.transform.Find(Q_2.name + "/zw"));

                UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (changeOBjs[i].transform.parent == Q_2)
            {
                changeOBjs[i].transform.parent = Q_1;
                TweenPosition.Begin(changeOBjs[i], 0.2f, Vector3.zero);

                SetPosSpriteName(changeOBjs[i].transform, UI_RolesTransf.transform.Find(Q_1.name + "/zw"));

                UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
                UI_RolesTransf.transform.Find(Q_1.name + "/zw").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 取消位置图标显示
    /// </summary>
    protected virtual void DisablePosIcon(string posName)
    {
        // A name matching no slot hides nothing.
        if (posName.Equals(Q_1.name))
        {
            UI_RolesTransf.transform.Find(Q_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(Q_2.name))
        {
            UI_RolesTransf.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(Z_1.name))
        {
            UI_RolesTransf.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(H_1.name))
        {
            UI_RolesTransf.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
        }
        else if (posName.Equals(H_2.name))
        {
            UI_RolesTransf.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 置灰武将
    /// </summary>
    /// <param name="role"></param>
    /// <param name="enable"></param>
    private void EnableRole(RoleData role, bool enable)
    {
        // Scans every built list item for the hero's Sid and redraws it as chosen when enable is
        // false, then sets the hero button to enable. Only items now in nodeList are touched; an
        // item built later takes its state from RfreshRole during the build.
        List<GameObject> scrollItems = fuiScrollView.nodeList;
        for (int i = 0; i < scrollItems.Count; i++)
        {
            var record = scrollItems[i].transform.GetComponent<RecordRole>();
            if (record && record.Role.baseData.Sid == role.baseData.Sid)
            {
                RfreshRole(record.Role, scrollItems[i].transform, !enable, false);
                scrollItems[i].transform.Find("hero").GetComponent<FUIButton>().isEnabled = enable;
            }
        }
    }
    #endregion

    #region 检查武将是否够上阵数量
    /// <summary>
    /// 检查武将是否够上阵数量
    /// </summary>
    /// <returns></returns>
    public bool CheckChooseOver()
    {
        // True when the team is full, or when it holds every owned hero and at least one. With 5
        // slots and only 3 owned heroes, choosing all 3 counts as done; every other case is false.
        if (ChooseRoleCache.Count == TeamCanBattleNum)
        {
            return true;
        }
        else if (ChooseRoleCache.Count == BagModel.inst.RoleDataSidDic.Count && ChooseRoleCache.Count > 0)
        {
            return true;
        }
        else if (ChooseRoleCache.Count < TeamCanBattleNum && BagModel.inst.RoleDataSidDic.Count > TeamCanBattleNum)
        {
            return false;
        }
        return false;
    }
    #endregion

    #region 加载战力及好感度
    /// <summary>
    /// Recomputes the totals from the saved data of CurrentTeam. Fight is the heroes' sum plus the
    /// guard's fight once per saved member, so heroes summing 12000 with a guard worth 300 and 4
    /// members show 13200. Liking is the sum of each hero's coefficient.
    /// </summary>
    public virtual void LoadTeamFightLiking()
    {
        FightTeam.setText(Lang.get("galaxyTeamFight", Lang.get("galaxyTeam_" + (int)CurrentTeam)));
        mTeamFighting = (GetTeamFight()).ToInt();
        TeamFight.setText((mTeamFighting + GuardFight[(int)CurrentTeam] * GetTeamSaveCount()).ToString());
        LikingTeam.setText(Lang.get("galaxyTeamLiking", Lang.get("galaxyTeam_" + (int)CurrentTeam)));
        TeamLiking.setText(GetTeamLiking());
    }

    private void RefreshTeamFightLiking(RoleData role, bool add)
    {
        // A Fighting of 0 or less triggers a full property update before the value is used.
        if (role.Fighting <= 0) role.OnUpdateProp(Def.ePropType.All);
        if (add)
        {
            mTeamFighting += role.Fighting;
        }
        else
        {
            mTeamFighting -= role.Fighting;
            if (mTeamFighting <= 0) mTeamFighting = 0;
        }

        // n is the team size after the change. Adding a fifth hero: Count is 4 before the add, so
        // n is 5, and a guard worth 300 adds 1500 to the shown fight.
        int n = add ? ChooseRoleCache.Count + 1 : ChooseRoleCache.Count - 1;
        TeamFight.setText((mTeamFighting + GuardFight[(int)CurrentTeam] * n).ToString());

        if (!string.IsNullOrEmpty(TeamLiking.text))
        {
            // Liking is read back from its own label, so the label must hold an integer; an empty
            // label is left as it is, and removal clamps the value at 0.
            int g = int.Parse(TeamLiking.text);
            if (add)
            {
                g += HeroLikingModel.Inst.GetCoefficientValueByRoleSid(role.Sid);
            }
            else
            {
                g -= HeroLikingModel.Inst.GetCoefficientValueByRoleSid(role.Sid);
                if (g <= 0) g = 0;
            }
            TeamLiking.setText(g.ToString());
        }
    }

    /// <summary>
    /// Sums fight over the saved sids of the current team, looking each one up in BagModel; a null
    /// team gives 0.
    /// </summary>
    private string GetTeamFight()
    {
        int curTeamFight = 0;
        var team = GetTeamData(CurrentTeam);
        if (team != null)
        {
            for (int i = 0; i < team.Count; i++)
            {
                var rd = BagModel.inst.GetRoleDataBySid(team[i]);
                if (rd.Fighting <= 0) rd.OnUpdateProp(Def.ePropType.All);
                curTeamFight += rd.Fighting;
            }
        }
        return curTeamFight.ToString();
    }

    private int GetTeamSaveCount()
    {
        var team = GetTeamData(CurrentTeam);
        if (team != null) return team.Count;
        return 0;
    }

    private string GetTeamLiking()
    {
        int curTeamLiking = 0;
        var team = GetTeamData(CurrentTeam);
        if (team != null)
        {
            for (int i = 0; i < team.Count; i++)
            {
                curTeamLiking += HeroLikingModel.Inst.GetCoefficientValueByRoleSid(team[i]);
            }
        }
        return curTeamLiking.ToString();
    }
    #endregion

    #region 初始化已经保存的队伍状态
    /// <summary>
    /// Replays the current team's saved sids through ChooseRole in saved order, with sounds off and
    /// no debounce. The sids are appended to mCurrentCacheRoles, which stays filled until
    /// InitItemComplete or LoadTeam clears it; while it is filled, AddChooseRole skips fight
    /// updates and the entry effect for these heroes.
    /// </summary>
    public virtual void InitSaveBattleRoles(bool isInit)
    {
        List<string> list = GetTeamData(this.CurrentTeam);
        IsPlaySounds = false;
        if(list != null)
        {
            for (int t = 0; t < list.Count; t++)
            {
                mCurrentCacheRoles.Add(list[t]);
            }
        }
       
        if (mCurrentCacheRoles != null)
        {
            for (int i = 0; i < mCurrentCacheRoles.Count; i++)
            {
                var roleData = BagModel.inst.GetRoleDataBySid(mCurrentCacheRoles[i]);
                ChooseRole(roleData, false, isInit);//根据Intdex顺序去选军团的武将
            }
        }
    }

    /// <summary>
    /// Linear search of mCurrentCacheRoles; true only while a saved team is being replayed and the
    /// list build hasn't completed.
    /// </summary>
    private bool CheckCacheRole(string sid)
    {
        for (int i = 0; i < mCurrentCacheRoles.Count; i++)
        {
            if (mCurrentCacheRoles[i].Equals(sid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 清理已经加载过的武将缓存
    /// </summary>
    private void ClearCacheRole()
    {
        mCurrentCacheRoles.Clear();
    }
    private List<string> mCurrentCacheRoles = new List<string>();
    #endregion

    #region 一键编队通用方法
    /// <summary>
    /// CacheTeam[t] must be non-null for the team; a sid already present is not added a second
    /// time.
    /// </summary>
    public void AddRoleToTeam(Def.eChooseTeam team, string sid)
    {
        int t = (int)team;
        if (!CacheTeam[t].Contains(sid)) CacheTeam[t].Add(sid);
    }

    public void RemoveRoleToTeam(Def.eChooseTeam team, string sid)
    {
        CacheTeam[(int)team].Remove(sid);
    }

    /// <summary>
    /// Rebuilds LockSelectedRoles from every team except the given one. Enum.GetValues also yields
    /// Null, for which GetTeamData returns an empty list.
    /// </summary>
    public void LoadTeamLock(Def.eChooseTeam team)
    {
        LockSelectedRoles.Clear();

        foreach (Def.eChooseTeam t in Enum.GetValues(typeof(Def.eChooseTeam)))
        {
            if (t == team) continue;

            List<string> list = GetTeamData(t);
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    LockSelectedRoles.Add(list[i]);
                }
            }
        }
    }

    /// <summary>
    /// Entry point. It reads the teams, keeps the combiner and team, then sets the locks, replays
    /// the saved team, and loads the totals, tab counts and tab buttons, in that order.
    /// </summary>
    public virtual void Load(AsyncCombiner combiner, Def.eChooseTeam team = Def.eChooseTeam.TeamOne)
    {
        Log.l("编辑队伍", team);
        //一键编队
        CacheTeam = InitTeam();

        mCombiner = combiner;
        CurrentTeam = team;
        // Array.Clone is shallow, so OldCloneRoles shares its inner lists with CacheTeam until
        // CacheTeam is replaced by a new InitTeam result.
        OldCloneRoles = (List<string>[])CacheTeam.Clone();

        TeamCanBattleNum = GetTeamCanBattleNum(); //出战人数
        LoadTeamLock(team);
        InitSaveBattleRoles(true);
        LoadTeamFightLiking();
        LoadTabRoleNum();
        TeamBtnController();
    }

    /// <summary>
    /// Switches editing to another team. SaveTeam runs first, while CurrentTeam still names the old
    /// team. Replay state, slot clicks and chosen roles are then cleared and the old models
    /// destroyed, before the new team is counted, locked and replayed and the list is rebuilt.
    /// </summary>
    public virtual void LoadTeam(Def.eChooseTeam team, bool isDecideTeamCon = true, bool isInit = false)
    {
        //如果选择的就是该队伍就直接返回
        if (team == CurrentTeam)
        {
            return;
        }
        //保存当前编辑的队伍
        SaveTeam(isDecideTeamCon);
        //当前队伍调整为选择的队伍
        CurrentTeam = team;

        //缓存  
        ClearCacheRole(); //清空缓存过的队伍武将  
        ClearRolesClick();
        ChooseRoleCache.Clear();//清空添加过的队伍武将缓存

        //点当前出战武将设置，进入该设置
        if (ChooseGoCache.Count > 0)
        {
            // Each model first closes its slot through RemoveCalculatePos and is then destroyed;
            // the dictionary is not changed inside the loop, only cleared after it.
            foreach (var item in ChooseGoCache)
            {
                var posName = item.Value.transform.parent.name;
                RemoveCalculatePos(posName);
                DestroyImmediate(item.Value);
            }
            ChooseGoCache.Clear(); //清空添加过的队伍武将缓存
        }

        LoadTabRoleNum();
        LoadTeamFightLiking();
        LoadTeamLock(team);
        InitSaveBattleRoles(isInit); //更改当前队列内容
        // Rebuilding the list reopens input through InitItemComplete, which also rewires the slot
        // clicks cleared above.
        ScrollViewReLoad(); // 重新加载scrollview   
        LoadNextAndSave();                   
    }

    /// <summary>
    /// 保存队伍
    /// </summary>
    public virtual void SaveTeam(bool isDecideTeamCon = true)
    {
       
    }

    /// <summary>
    /// Callback from the change-team widget. CurrentTeam is set to Null so LoadTeam's same-team
    /// check can't skip the reload, and isDecideTeamCon false is passed on to SaveTeam.
    /// </summary>
    public void ReloadNewTeam(bool isChange)
    {
        if (!isChange) return;

        OldCloneRoles = (List<string>[])CacheTeam.Clone();
        var temp = CurrentTeam;
        CurrentTeam = Def.eChooseTeam.Null;
        CacheTeam = InitTeam();
        LoadTeam(temp, false);
    }

    //队伍还原
    private List<string>[] OldCloneRoles;
    #endregion

    #region 返回按钮事件
    /// <summary>
    /// Closes first, then hands the edited CacheTeam to the close callback if one is set.
    /// </summary>
    public virtual void OnBackClick(GameObject go)
    {
        Close();
        if(mCloseCall != null)mCloseCall(CacheTeam);       
    }
    #endregion

    #region 换队按钮事件
    /// <summary>
    /// Opens the shared change-team widget under this transform and gives it CacheTeam, plus
    /// ReloadNewTeam to call back.
    /// </summary>
    public virtual void ShowChangeTeam<T>() where T : ChangeTeamBase
    {
        GetWidgets("Common/ChooseTeam/CommonChangeTeam", (T view) =>
        {
            view.Load(CacheTeam, ReloadNewTeam);
        }, transform);
    }
    #endregion

    #region 队伍切换按钮事件
    public virtual void OnSelectTeamOne(GameObject go)
    {
        LoadTeam(Def.eChooseTeam.TeamOne, true, true);
    }

    public virtual void OnSelectTeamTwo(GameObject go)
    {
        LoadTeam(Def.eChooseTeam.TeamTwo, true, true);
    }

    public virtual void OnSelectTeamThree(GameObject go)
    {
        LoadTeam(Def.eChooseTeam.TeamThree, true, true);
    }
    #endregion

    #region 根据需求获取武将
    /// <summary>
    /// 获取上阵限制
    /// </summary>
    /// <returns></returns>
    public virtual List<int[]> GetTeanCanBattleCons()
    {
        // Null means LoadLockZw writes no level text on locked slots.
        return null;
    }

    /// <summary>
    /// 获取初始化队伍列表
    /// </summary>
    /// <returns></returns>
    public virtual List<RoleData> GetInitRoles()
    {
        // Defaults to every hero in BagModel.
        return BagModel.inst.RoleDataList;
    }

    public virtual int GetTeamCount()
    {
        // Three teams by default; TeamBtnController shows that many tab buttons.
        return 3;
    }
    #endregion

    #region 获取队伍数据列表
    /// <summary>
    /// Null and indexes past the end of CacheTeam give a new empty list; otherwise the live list is
    /// returned, which is null if CacheTeam holds a null entry.
    /// </summary>
    public List<string> GetTeamData(Def.eChooseTeam t)
    {
        if (t == Def.eChooseTeam.Null)
            return new List<string>();
        else if ((int)t >= CacheTeam.Length)
            return new List<string>();
        else
            return CacheTeam[(int)t];
    }

    /// <summary>
    /// 获取当前角色队伍信息 队伍
    /// </summary>
    /// <param name="sid"></param>
    /// <returns></returns>
    public Def.eChooseTeam GetRoleTeam(string sid)
    {
        // Returns the first team index whose list contains the sid, cast back to the team enum, or
        // Null when no list does.
        for (int i = 0; i < CacheTeam.Length; i++)
        {
            if (CacheTeam[i] != null && CacheTeam[i].Contains(sid))
            {
                return (Def.eChooseTeam)i;
            }
        }
        return Def.eChooseTeam.Null;
    }


    /// <summary>
    /// Sets a slot marker to the position sprite of the hero whose model is given.
    /// </summary>
    protected void SetPosSpriteName(Transform curRoleTrans, Transform newPos)
    {
        RoleData curRole = curRoleTrans.GetComponent<RecordRole>().Role;
        newPos.GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(curRole.baseData);
    }

    /// <summary>
    /// Keeps the widget drawn above its parent: with parent depth 5 and child depth 3 the child
    /// becomes 6, and a child already deeper is left alone.
    /// </summary>
    private void CalculateDepth(GameObject go)
    {
        var parent = go.transform.parent.GetComponent<UIWidget>();
        var thisWidget = go.GetComponent<UIWidget>();
        if (parent && thisWidget)
        {
            if (thisWidget.depth <= parent.depth)
            {
                thisWidget.depth = parent.depth + 1;
            }
        }
    }

    /// <summary>
    /// Badge sprite per team; Null and any other value give an empty name.
    /// </summary>
    private string GetTeamSprite(Def.eChooseTeam team)
    {
        string temp = "";
        switch (team)
        {
            case Def.eChooseTeam.TeamOne:
                temp = "tab_red";
                break;
            case Def.eChooseTeam.TeamTwo:
                temp = "tab_green";
                break;
            case Def.eChooseTeam.TeamThree:
                temp = "tab_blue";
                break;
            default:
                break;
        }
        return temp;
    }
    #endregion
    #region ---------------------------守护----------------------
    /// <summary>
    /// 初始化配置
    /// </summary>
    /// <param name="isinit">是否已经在编队界面（如果是重新加载一次）</param>
    public virtual void InitGuard(bool isinit = false)
    {
        // Without isinit, CurrentTeam is reset to Null so LoadTeam fully reloads the same team;
        // guard fight is then recomputed from GuardHeros.
        SetGuardIcon();
        if (!isinit)
        {
            var temp = CurrentTeam;
            CurrentTeam = Def.eChooseTeam.Null; //初始化队伍
            LoadTeam(temp, true, true);
        }
        ShowFight(GuardHeros);
    }

    /// <summary>
    /// A count of 2 shifts the guard root up by 100 local units, and each such call shifts it
    /// again. The root is shown only if the guard feature is open; otherwise its active state is
    /// left unchanged.
    /// </summary>
    public void SetGuardNum(int count)
    {
        MaxGuardCount = count;
        if (MaxGuardCount == 2)
            mGuardRoot.transform.localPosition += new Vector3(0, 100, 0);
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard))
            mGuardRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置守护对应的Icon和队名
    /// </summary>
    public void SetGuardIcon()
    {
        // The label key uses the team index plus one. The icon shows only when GuardHeros has an
        // entry for this team that is neither empty nor "0".
        var num = (int)CurrentTeam;
        mGuardTeam.text = Lang.get("HeroGuard_FightTeamNum" + (num + 1));
        if (num < GuardHeros.Count && !string.IsNullOrEmpty(GuardHeros[num]) && !GuardHeros[num].Equals("0"))
        {
            var data = GameConfig.get<RoleConfig>(GuardHeros[num]);
            mGuardIcon.transform.parent.gameObject.SetActive(true);
            mGuardIcon.load(data.icon);
        }
        else
            mGuardIcon.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills GuardFight for every team index, counting missing, empty or "0" entries as 0. The
    /// label then shows the current fight plus the guard value once per chosen hero. A null list
    /// leaves everything unchanged.
    /// </summary>
    public virtual void ShowFight(List<string> guardhero)
    {
        if(guardhero == null)
            return;
        for (int i = 0; i < GuardFight.Length; i++)
        {
            var t = 0;
            if (i < guardhero.Count)
            {
                if (!string.IsNullOrEmpty(guardhero[i]) && !guardhero[i].Equals("0"))
                    t = HeroGuardModel.Inst.GetOneHeroFight(guardhero[i]);
            }
            GuardFight[i] = t;
        }
        TeamFight.setText((mTeamFighting + GuardFight[(int)CurrentTeam] * ChooseRoleCache.Count).ToString());
    }

    /// <summary>
    /// 点击打开守护Panel
    /// </summary>
    /// <param name="go"></param>
    public virtual void OnGuardClick(GameObject go)
    {
    }
    #endregion
}
