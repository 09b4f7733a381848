/*
 * Lets the player pick up to five roles for a lineup and shows the picked models in five slots,
 * which a camera renders into a texture. Start places any saved lineup from GuardAthenaModel, then
 * fills a scroll list with roles of level 15 or more, filtered by the selected tab. Picking a role
 * runs Choose, which checks the limits, moves placed models that rank behind the new role back one
 * slot and fills the first free slot. Removing a role moves the models in later slots forward.
 * chooseRoleCache and chooseGoCache hold the current lineup, and the fighting label keeps a
 * running total of its Fighting values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChooseRole : BaseViewWidgets
{
    /// <summary>
    /// Lineup size. It matches the number of slot transforms below, and Choose refuses a sixth role
    /// once chooseGoCache reaches it.
    /// </summary>
    private const int MAX_ROLE_COUNT = 5;

    /// <summary>
    /// Model slots, in fill order Q_1, Q_2, Z_1, H_1, H_2. The slot code tests whether a slot is
    /// empty by its childCount and reads only its first child. Children of cTexture with the same
    /// names hold each slot's click button, its position icon "zw" and its spawn effect.
    /// </summary>
    private Transform H_1;
    private Transform H_2;
    private Transform Z_1;
    private Transform Q_1;
    private Transform Q_2;

    private Transform tabs;
    private Transform rolePrefab;

    /// <summary>
    /// cCamera renders the slot models into a temporary render texture that cTexture displays.
    /// Start creates the texture and OnDestroy releases it.
    /// </summary>
    private FUIScrollView fuiScrollView;
    private Camera cCamera;
    private FUITexture cTexture;

    //升星专精
    private FUIButton starEvaBtn;
    private GameObject starEvaTip;

    /// <summary>
    /// Filtered and sorted roles. allGroupList holds every one, and each of the other three holds
    /// only the Near, Middle or Far roles. GetListByPos picks the list behind the scroll view.
    /// </summary>
    private List<RoleData> allGroupList;
    private List<RoleData> qGroupList;
    private List<RoleData> zGroupList;
    private List<RoleData> hGroupList;
    /// <summary>
    /// The current lineup, keyed by baseData.Sid. chooseRoleCache maps each key to the role data
    /// and chooseGoCache maps it to the spawned model. AddChooseRole and RemoveRole always update
    /// both together.
    /// </summary>
    private Dictionary<string,RoleData> chooseRoleCache = new Dictionary<string, RoleData> ();
    private Dictionary<string,GameObject> chooseGoCache = new Dictionary<string, GameObject> ();
    
    /// <summary>
    /// Running lineup total. Each change parses the label text back with int.Parse.
    /// </summary>
    private FUILabel fighting;

    private Transform models;
	
    private FUIButton attack;

    /// <summary>
    /// Minimum level. GroupingDatas drops roles below it, and Choose rejects them with a tip.
    /// </summary>
    private int LvCondition = 15;
	
	/// <summary>
	/// Current tab filter. SetPos sets it, and GetListByPos reads it.
	/// </summary>
	private PosType pos = PosType.ALL;
	
	private bool  ChangeTab = false;

    protected override void Awake()
    {
        base.Awake();
        find<FUILabel>(transform, "Content/role_content/tip").setText(Lang.get("ChooseRole1Limit") );
        
        starEvaBtn = transform.Find("Content/role_content/starEva/icon").GetComponent<FUIButton>();
        starEvaTip = transform.Find("Content/role_content/starEva/tip").gameObject;
        
        cCamera = transform.Find("Content/roles/Camera").GetComponent<Camera>();
        cTexture = transform.Find("Content/roles/Texture").GetComponent<FUITexture>();

        H_1 = transform.Find("Content/roles/models/H1");
        H_2 = transform.Find("Content/roles/models/H2");

        Z_1 = transform.Find("Content/roles/models/Z1");

        Q_1 = transform.Find("Content/roles/models/Q1");
        Q_2 = transform.Find("Content/roles/models/Q2");

        tabs = transform.Find("Content/role_tabs");//TabType
        
        fighting = transform.Find("Content/fighting/val").GetComponent<FUILabel>();
        
        fuiScrollView = transform.Find("Content/role_content/Container/list").GetComponent<FUIScrollView>();

        allGroupList = new List<RoleData>();
        qGroupList = new List<RoleData>();
        zGroupList = new List<RoleData>();
        hGroupList = new List<RoleData>();

        models = transform.Find("Content/roles/models");
        rolePrefab = transform.Find("Content/template/Role");

        attack = transform.Find("Content/attack").GetComponent<FUIButton>();
       
        Sethint ();
    }

    protected override void Start()
    {
        base.Start();

        // A screen-sized temporary texture with a 16-bit depth buffer, sampled with point
        // filtering. OnDestroy releases it through cCamera.targetTexture, so the camera's target
        // must stay this texture.
        RenderTexture renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
        renderTexture.filterMode = FilterMode.Point;
        cCamera.targetTexture = renderTexture;
        cTexture.mainTexture = renderTexture;
        ///+++繁化出战角色缓存
        InitSaveBattleRoles ();

        // Hooks the slot buttons so that clicking a placed model removes it.
        OnRolesTextureClick();
        //evaluate
        starEvaBtn.onPressCallBack = (GameObject arg0, bool b) =>
            {
                // Shows the star-evaluation tip only while the button is held down.
                starEvaTip.SetActive(b);
            };

        TabChange();
        // The saved lineup is already placed at this point, so the list items built next can show
        // those roles as picked.
        InitHeroList();
		
        // Init builds a new item, UpdateItem refills a reused one, and InitComplete clears
        // mCacheRoles. After that, CheckCacheRole stops marking saved roles.
        fuiScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        fuiScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        fuiScrollView.AddEvent (eFUIScrollViewEvent.InitComplete, InitItemComplete);
    }
    

    public void CloseWiget()
    {
        Close();
    }
    
    protected override void OnDestroy()
    {
        // Removes the same three handlers that Start added, then returns the render texture to
        // Unity's temporary pool.
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        fuiScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
        RenderTexture.ReleaseTemporary(cCamera.targetTexture);
        base.OnDestroy();
    }

    public void InitData(CallBack<Transform> call)
    {
        // Hands this widget's transform to the caller synchronously.
        call(transform);
    }

    /// <summary>
    /// Each child of cTexture is a button named after a slot. A click looks up the slot with the
    /// same name under models and removes the role stored in the RecordRole found there. If no
    /// model with a role is found, the click does nothing.
    /// </summary>
    void OnRolesTextureClick()
    {
        for (int i = 0; i < cTexture.transform.childCount; i++)
        {
            FUIButton posSpriteBtn = cTexture.transform.GetChild(i).GetComponent<FUIButton>();

            posSpriteBtn.OnClickCallback = (GameObject posTran) =>
                {
                    RecordRole rr = models.Find(posTran.name).GetComponentInChildren<RecordRole>();
                    if (null != rr && rr.Role != null)
                    {
                        RemoveRole(rr.Role);
                    }
                };
        }
        
    }
    
    /// <summary>
    /// args[0] indexes the current tab's list. The new node is stored in nodeList at that index,
    /// where EnableRole later finds it. The node shows as picked if its role is in the saved lineup
    /// or in chooseRoleCache.
    /// </summary>
    private void InitFuiScrollView(params object[] args)
    {
        int nodeElementIdx = (int)args[0];

        GameObject nodeElement = NGUITools.AddChild(fuiScrollView.gameObject, rolePrefab.gameObject);
        RoleData rd = GetListByPos()[nodeElementIdx];
        LoadRoleIcon(nodeElement.transform, rd);
        fuiScrollView.nodeList[nodeElementIdx] = nodeElement;
        RfreshRole(nodeElement.transform, CheckCacheRole(rd.Sid) || chooseRoleCache.ContainsKey(rd.Sid));
    }

    /// <summary>
    /// args[1] is an existing node that is now bound to another role, so it gets the same fill and
    /// picked-state refresh as a new one.
    /// </summary>
    private void UpdateFuiScrollView(params object[] args)
    {
        int nodeElementIdx = (int)args[0];
        GameObject nodeElement = (GameObject)args[1];
        RoleData rd = GetListByPos()[nodeElementIdx];
        LoadRoleIcon(nodeElement.transform, rd);
        
        RfreshRole(nodeElement.transform, CheckCacheRole(rd.Sid) || chooseRoleCache.ContainsKey(rd.Sid));
    }

    private void InitItemComplete(params object[] args)
    {
        ClearCacheRole ();
    }
    
    /// <summary>
    /// Maps a tab toggle's object name to a PosType. Any other name leaves pos unchanged.
    /// </summary>
    void SetPos(string name)
    {
        switch (name)
        {
            case "All":
                pos =  PosType.ALL;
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

    /// <summary>
    /// Returns the live group list, not a copy, and the scroll callbacks index it directly by item
    /// position.
    /// </summary>
    List<RoleData> GetListByPos()
    {
        List<RoleData> list = null;
        switch (pos)
        {
            case PosType.ALL:
                list = allGroupList;
                break;
            case PosType.Q:
                list = qGroupList;
                break; 
            case PosType.Z:
                list = zGroupList;
                break;
            case PosType.H:
                list = hGroupList;
                break;
        }
        return list;
    }

    /// <summary>
    /// Adds OnTabChange to every tab child that has a UIToggle. Children without one are skipped.
    /// </summary>
    void TabChange()
    {
        for (int i = 0; i < tabs.childCount; i++)
        {
            Transform tabTrans = tabs.GetChild(i);
            UIToggle uiToggle = tabTrans.GetComponent<UIToggle>();
            if (null != uiToggle)
                EventDelegate.Add(uiToggle.onChange,OnTabChange);
        }
    }
    
    /// <summary>
    /// Runs both for the toggle turning on and for the one turning off. Only the one turning on
    /// changes the filter and rebuilds the list with the new count. Both restyle their own label.
    /// </summary>
    void OnTabChange()
    {
        UIToggle current = UIToggle.current;
        var label = current.transform.GetComponent<FUILabel>();
        if (current.value)
        {
            ChangeTab = true;
            SetPos(current.name);
            label.color = new Color(1f, 1f, 1f);
            label.applyGradient = true;
            label.effectColor = new Color(0f, 0f, 0f, 0.49019608f);
            fuiScrollView.cleanAll();
            fuiScrollView.reLoad(GetListByPos().Count);
        }
        else
        {
            label.color = new Color(0.5764706f, 0.74509805f, 0.78039217f);
            label.applyGradient = false;
            label.effectColor = new Color(0.05882353f, 0.23921569f, 0.2784314f, 1);
        }
    }

    void InitHeroList()
    {
        List<RoleData> baseRoleDatas = GuardAthenaModel.inst.GuardAthenaRoles;
        GroupingDatas(baseRoleDatas);

        // Sizes the scroll view from the current tab's list, which is allGroupList at start
        // because pos begins as ALL.
        fuiScrollView.reLoad(GetListByPos().Count);

    }
    

    /// <summary>
    /// A true choose disables the hero button and shows the checked overlay. A false choose enables
    /// the button and hides the overlay.
    /// </summary>
    void RfreshRole(Transform roleTrans, bool choose)
    {
        
        if (choose)
        {
            roleTrans.Find("hero").GetComponent<FUIButton>().isEnabled = false;
            ShowRoleSelect(roleTrans, true);
        }
        else
        {
            roleTrans.Find("hero").GetComponent<FUIButton>().isEnabled = true;
            roleTrans.Find("checked").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// CalculateDepth runs first so the overlay draws above the item. The click handler is replaced
    /// on every call. It reads RecordRole from the overlay's parent, which is the list item, and
    /// removes that role.
    /// </summary>
    void ShowRoleSelect(Transform roleGo, bool enable)
    {
        CalculateDepth(roleGo.Find("checked").gameObject);
        roleGo.Find("checked").gameObject.SetActive(enable);
        
        roleGo.Find("checked").GetComponent<FUIButton>().OnClickCallback = (GameObject checkedBtn) =>
        {
            RecordRole rr = checkedBtn.transform.parent.GetComponent<RecordRole>();
            RemoveRole(rr.Role);
        };
    }

    /// <summary>
    /// Each pass swaps neighbours only when their Lv is equal and the left one has the lower
    /// Fighting, so runs of equal level end up with the higher Fighting first. For example, [Lv5
    /// F100, Lv5 F300] becomes [F300, F100]. The input is reordered in place, and a copy is
    /// returned.
    /// </summary>
    static List<RoleData> GetSort(List<RoleData> array)
    {
        for (int i = 0; i < array.Count-1; i++)
        {
            for (int j = 0; j < array.Count - 1 - i; j++)
            {
                if (array[j].Lv == array[j + 1].Lv)
                {
                    if (array[j].Fighting < array[j + 1].Fighting)
                    {
                        RoleData temp = array[j];
                        array[j] = array[j + 1];
                        array[j + 1] = temp;
                    }
                }
            }
        }

        return array.ToList();
    }


    /// <summary>
    /// Keeps roles with Lv of at least LvCondition, orders them, and appends them to the four group
    /// lists. This method does not empty those lists first.
    /// </summary>
    void GroupingDatas(List<RoleData> baseRoleDatas)
    {
        List<RoleData> qs = new List<RoleData>();
        List<RoleData> zs = new List<RoleData>();
        List<RoleData> hs = new List<RoleData>();
        List<RoleData> defs = new List<RoleData>();

        for (int i = 0; i < baseRoleDatas.Count; i++)
        {
            if (!(baseRoleDatas[i].Lv < LvCondition))
            {
                defs.Add(baseRoleDatas[i]);
            }
        }

        //根据役使的角色等级来排序，如果等级相等则根据战斗力排序
        defs = defs.OrderBy(o => o.Hp).ToList();
        // LINQ ordering is stable, so each later sort keeps the previous order among its ties. The
        // final order is Dead descending, then Lv descending, then Fighting descending, and Hp
        // ascending last. For example, two Lv20 roles with Fighting 900 and Hp 50 and 80 end up
        // with Hp 50 first.
        defs = defs.OrderByDescending(o => o.Lv).ThenByDescending(o => o.Fighting).ToList();
        defs = defs.OrderByDescending(o => o.Dead).ToList();


        qs = new List<RoleData>();
        zs = new List<RoleData>();
        hs = new List<RoleData>();
        List<RoleData> noncross = new List<RoleData>();

        for (int i = 0; i < defs.Count; i++)
        {
            // Every kept role goes into allGroupList, and into at most one of the other three
            // lists by RolePosType. A role of any other type appears only under All.
            allGroupList.Add(defs[i]);
            
            //分组
            if (defs[i].baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                qGroupList.Add(defs[i]);
            }
            if (defs[i].baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                zGroupList.Add(defs[i]);
            }
            if (defs[i].baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                hGroupList.Add(defs[i]);
            }
        }

    }

    /// <summary>
    /// Fills a list item for rd. It runs for both new and reused nodes, so RecordRole, the stars,
    /// the dead state, the button state and the click handler are all set on every call.
    /// </summary>
    void LoadRoleIcon(Transform r, RoleData rd)
    {
        r.gameObject.SetActive(true);

        RecordRole recordRole = r.gameObject.GetComponent<RecordRole>();
        // A reused node keeps its RecordRole component, and only its Role is swapped.
        if (recordRole) recordRole.Role = rd;
        else r.gameObject.AddComponent<RecordRole>().Role = rd;

        r.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(rd.baseData);

        Transform heroTrans = r.Find("hero");
        
        FUITexture texture = heroTrans.GetComponent<FUITexture>();
        texture.load(RoleSkinModel.inst.GetRoleHeadPath(rd.baseData));


        //星级
        heroTrans.Find("lv").GetComponent<FUILabel>().text = rd.Lv.ToString();
        GameObject starTempGo = heroTrans.parent.Find("starPrefab").gameObject;
        UIGrid starGrid = heroTrans.parent.Find("starBack/starGrid").GetComponent<UIGrid>();

        // Stars are rebuilt from starPrefab on every fill, one copy per point of Star.
        starGrid.transform.clearChild();
        for (int i = 0; i < rd.Star; i++)
        {
            GameObject starGo = NGUITools.AddChild(starGrid.gameObject, starTempGo);
            starGo.SetActive(true);
            starGo.transform.localPosition = Vector3.zero;
            starGo.transform.localScale = Vector3.one * 0.55f;
        }
        // More than 5 stars squeeze the grid to a cell width of 10. Otherwise the template's width
        // is copied back, since a reused node may still carry 10.
        if (rd.Star > 5)
        {
            starGrid.cellWidth = 10;
        }
        else
        {
            starGrid.cellWidth = rolePrefab.Find("starBack/starGrid").GetComponent<UIGrid>().cellWidth;
        }
        starGrid.repositionNow = true;

        heroTrans.Find("energy").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(rd);

        heroTrans.Find("energy/stageOutside").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage3SpriteName(rd.Stage);

        //死亡
        if (!(rd.Hp > 0))
        {
            // Hp of zero or less marks the role as dead. The overlay is shown, the button is
            // disabled and both bars are emptied.
            heroTrans.Find("die").gameObject.SetActive(true);
            heroTrans.GetComponent<FUIButton>().isEnabled = false;
            heroTrans.Find("hp").GetComponent<UISprite>().fillAmount = 0;
            heroTrans.Find("power").GetComponent<UISprite>().fillAmount = 0;
        }
        else
        {
            heroTrans.Find("die").gameObject.SetActive(false);
            heroTrans.GetComponent<FUIButton>().isEnabled = true;
            // For example, Hp 600 of BaseMaxHp 1200 fills the bar to 0.5, and Xp 250 fills the
            // power bar to 0.25, so 1000 Xp makes a full bar.
            heroTrans.Find("hp").GetComponent<UISprite>().fillAmount = rd.Hp / (float)rd.BaseMaxHp;
            heroTrans.Find("power").GetComponent<UISprite>().fillAmount = rd.Xp / 1000.0f;
        }
        // The handler sets the static FUIButton.isDisabledBtn for 0.5 s around Choose, and Choose
        // adds its own 0.3 s gate. The handler reads the role from the item's RecordRole, so a
        // reused node always picks its current role.
        heroTrans.GetComponent<FUIButton>().OnClickCallbackEnabledBtn = (GameObject go) =>
        {
            FUIButton.isDisabledBtn = true;
            Choose(go.transform.parent.GetComponent<RecordRole>().Role);
            DelayRun(0.5f,() =>
            {
                FUIButton.isDisabledBtn = false;
            });
        };

        // While cacheSaveSid is set, saved-lineup roles are marked as picked here. The first
        // RemoveRole clears it.
        if (cacheSaveSid.IsListNotEmpty() && cacheSaveSid.Contains(rd.Sid))
        {
            r.Find("hero").GetComponent<FUIButton>().isEnabled = false;
            ShowRoleSelect(r, true);
        }
        // Corner badge, taken from baseData.Corner.
        UISprite attack = r.Find("attack").GetComponent<UISprite>();
        attack.spriteName = rd.baseData.Corner;
    }

    /// <summary>
    /// Gate for player picks. WaitCanChoose holds it false for 0.3 s after each pick that passes
    /// the gate.
    /// </summary>
    bool isCanChoose = true;
    IEnumerator WaitCanChoose()
    {
        isCanChoose = false;
        yield return new WaitForSeconds(0.3f);
        isCanChoose = true;
    }
    /// <summary>
    /// Checks run in this order: the 0.3 s gate, level, full lineup, then the per-type limit. After
    /// that a random voice line plays and the role is placed. When isLoadCache is false, as in
    /// InitSaveBattleRoles, the gate and the voice line are skipped.
    /// </summary>
    void Choose(RoleData curRole, bool isLoadCache = true)
    {
        if (isLoadCache)
        {
            if (!isCanChoose) return;
            StartCoroutine(WaitCanChoose());
        }
        if (curRole.Lv < LvCondition)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_288") + LvCondition + Lang.get("ScriptLang_289"),
                Vector3.zero, 24);
            return;
        }
        if (chooseGoCache.Count == MAX_ROLE_COUNT)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_290"),
                Vector3.zero, 24);
            return ;
        }
        if (!CheckSameCount(curRole))
        {
            return;
        }

		RoleSayConfig rsc = GameConfig.get<RoleSayConfig> (curRole.Sid);
		string[] sounds = rsc.sound;
        
		if (sounds !=null  && sounds.Length > 0 &&isLoadCache){
			int ranNum = Random.Range(0, sounds.Length);
            Audio.PlaySound(sounds[ranNum]);
		}

        //计算坐标
        if (chooseGoCache.Count > 0)
        {
            // With models already placed, placement goes through AddCalculatePos after a 0.1 s
            // wait. chooseGoCache only grows when that finishes, so the count checks above do not
            // see roles still waiting. Saved-lineup roles skip EnableRole because their list items
            // are marked from the saved list when they are built.
            if (!CheckCacheRole (curRole.Sid))
                EnableRole (curRole, false);
            StartCoroutine(AddCalculatePos(curRole));
        }
        else
        {
            // With an empty lineup, the role goes straight into Q_1 in the same call. If Q_1 still
            // has a child, nothing is placed.
            if (Q_1.childCount == 0)
            {
                if (!CheckCacheRole (curRole.Sid))
                    EnableRole (curRole, false);
                AddChooseRole(Q_1.gameObject, curRole);
            }
        }
        GameUtils.GC();
    }
    /// <summary>
    /// Counts the lineup by RolePosType. It returns false with a tip when the new role's type
    /// already has 3 entries. For example, with Near, Near, Near and Far picked, a Near role is
    /// refused and a Middle role is accepted.
    /// </summary>
    bool CheckSameCount(RoleData curRole)
    {
        bool flag = true;
        int qCount = 0;
        int zCount = 0;
        int hCount = 0;
        foreach (KeyValuePair<string, RoleData> current in chooseRoleCache)
        {
            if (current.Value.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                qCount++;
            }
            else if (current.Value.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                zCount++;
            }
            else if (current.Value.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                hCount++;
            }
        }
        if (qCount == 3 && curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
        {
            flag = false;
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_291"),
                Vector3.zero, 24);
        }
        else if (zCount == 3 && curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
        {
            flag = false;
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_292"),
                Vector3.zero, 24);
        }
        else if (hCount == 3 && curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
        {
            flag = false;
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_293"),
                Vector3.zero, 24);
        }
        return flag;
    }
    /// <summary>
    /// Finds the placed models that rank behind the new role and moves each back one slot. Near
    /// ranks ahead of Middle, and Middle ahead of Far. Within one type, higher hate goes first, and
    /// on equal hate the placed model stays ahead. For example, with Q_1 Near hate 5 and Q_2 Far
    /// hate 2, a new Near hate 8 moves both (Q_1 to Q_2, Q_2 to Z_1), and AddPas puts the new role
    /// in Q_1.
    /// </summary>
    IEnumerator AddCalculatePos(RoleData curRole)
    {
        yield return new WaitForSeconds(0.1f);
        List<GameObject> moves = new List<GameObject>();
        foreach (KeyValuePair<string,GameObject> keyValue in chooseGoCache)
        {
            RoleData r = keyValue.Value.GetComponent<RecordRole>().Role;
            if (curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Near)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(keyValue.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    moves.Add(keyValue.Value);
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(keyValue.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Middle)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(keyValue.Value);
                    }
                }
                else if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    moves.Add(keyValue.Value);
                }
            }
            else if (curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                if (r.baseData.RolePosType == DefRole.eRolePosType.Far)
                {
                    if (curRole.baseData.hate > r.baseData.hate)
                    {
                        moves.Add(keyValue.Value);
                    }
                }

            }
        }
        // moves is built before any reparenting, so each model shifts once, from its original
        // slot. A model in H_2 has no branch and stays where it is. Setting transform.parent keeps
        // the world position, so the tween to local zero animates the model into its new slot.
        for (int i = 0; i < moves.Count; i++)
        {
            if (moves[i].transform.parent == H_1)
            {
                moves[i].transform.parent = H_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(H_2.name + "/zw"));
                cTexture.transform.Find(H_2.name + "/zw").gameObject.SetActive(true);

            }
            else if (moves[i].transform.parent == Z_1)
            {
                moves[i].transform.parent = H_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(H_1.name + "/zw"));
                cTexture.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_2)
            {
                moves[i].transform.parent = Z_1;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(Z_1.name + "/zw"));
                cTexture.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_1)
            {
                moves[i].transform.parent = Q_2;
                TweenPosition.Begin(moves[i], 0.1f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(Q_2.name + "/zw"));
                cTexture.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
        }

        // Runs after all moves, so the slot freed by the shift is the first empty one.
        AddPas(curRole);
    }

    /// <summary>
    /// Called after a model has left slot posName. Every model in a later slot moves forward one
    /// slot, so the lineup stays packed from Q_1. For example, removing from Q_2 with Z_1 and H_1
    /// filled moves Z_1 to Q_2 and H_1 to Z_1, and leaves the H_1 icon hidden.
    /// </summary>
    void RemoveCalculatePos(string posName)
    {
        List<GameObject> moves = new List<GameObject>();
        if (Q_1.name.Equals(posName))
        {
            if (Q_2.childCount > 0)
            {
                moves.Add(Q_2.GetChild(0).gameObject);
            }
            if (Z_1.childCount > 0)
            {
                moves.Add(Z_1.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                moves.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }else if (Q_2.name.Equals(posName))
        {
            if (Z_1.childCount > 0)
            {
                moves.Add(Z_1.GetChild(0).gameObject);
            }
            if (H_1.childCount > 0)
            {
                moves.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }else if (Z_1.name.Equals(posName))
        {
            if (H_1.childCount > 0)
            {
                moves.Add(H_1.GetChild(0).gameObject);
            }
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }else if (H_1.name.Equals(posName))
        {
            if (H_2.childCount > 0)
            {
                moves.Add(H_2.GetChild(0).gameObject);
            }
        }

        // If no slot behind is filled, only the removed slot's icon is hidden. Otherwise each move
        // hides its old slot's icon and shows the new one. moves runs front to back, so a later
        // move's show wins over an earlier hide on the same slot.
        if (!(moves.Count > 0))
        {
            DisablePosIcon(posName);
        }
        for (int i = 0; i < moves.Count; i++)
        {
            if (moves[i].transform.parent == H_2)
            {
                moves[i].transform.parent = H_1;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(H_1.name + "/zw"));
                cTexture.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
                cTexture.transform.Find(H_1.name + "/zw").gameObject.SetActive(true);

            }
            else if (moves[i].transform.parent == H_1)
            {
                moves[i].transform.parent = Z_1;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(Z_1.name + "/zw"));
                cTexture.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
                cTexture.transform.Find(Z_1.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Z_1)
            {
                moves[i].transform.parent = Q_2;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(Q_2.name + "/zw"));
                cTexture.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
                cTexture.transform.Find(Q_2.name + "/zw").gameObject.SetActive(true);
            }
            else if (moves[i].transform.parent == Q_2)
            {
                moves[i].transform.parent = Q_1;
                TweenPosition.Begin(moves[i], 0.2f, Vector3.zero);
                SetPosSpriteName(moves[i].transform, cTexture.transform.Find(Q_1.name + "/zw"));
                cTexture.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
                cTexture.transform.Find(Q_1.name + "/zw").gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Puts the role into the first empty slot in the order Q_1, Q_2, Z_1, H_1, H_2. With all five
    /// filled, nothing is placed.
    /// </summary>
    void AddPas(RoleData curRole)
    {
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
    

    void AddChooseRole(GameObject toGo, RoleData curRole)
    {
        // For a role found in the bag, a Fighting of 0 triggers OnUpdateProp before the total
        // below is updated.
        if (curRole.Fighting == 0 && BagModel.inst.GetRoleDataBySid(curRole.Sid) != null )
        {
            if (curRole.Fighting.Equals(0))
            {
                curRole.OnUpdateProp(Def.ePropType.All);
            }
        }
        // Both the load callback and the check after it zero the model's local position, which
        // covers a load that finishes later as well as one already done.
        ShowRoleEx rex = ShowRoleEx.Create(curRole.baseData, toGo.transform,(sr) =>
        {
            sr.LoadedAssets.transform.localPosition = Vector3.zero;
        });
        GameObject go = rex.gameObject;
        if (rex.LoadedAssets)
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;
        }

        // Turning the effect off and on again restarts it. Roles in the saved lineup skip it, and
        // once RemoveRole clears cacheSaveSid, every placement plays it.
        if (!cacheSaveSid.IsListNotEmpty() || cacheSaveSid.Contains (curRole.Sid) == false)
        {
            Transform effect = cTexture.transform.Find(toGo.name + "/effect");
            effect.gameObject.SetActive(false);
            effect.gameObject.SetActive(true);
        }
        cTexture.transform.Find(toGo.name + "/zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(curRole.baseData);
        cTexture.transform.Find(toGo.name + "/zw").gameObject.SetActive(true);
        go.transform.localPosition = Vector3.zero;
        go.AddComponent<RecordRole>().Role = curRole;
        go.name = curRole.baseData.Sid;

        // An empty label leaves the total untouched. Otherwise its text must parse as an int. For
        // example, "1200" plus a Fighting of 350 gives "1550".
        if (!string.IsNullOrEmpty(fighting.text))
        {
            int fightingVal = int.Parse(fighting.text) + curRole.Fighting;
            fighting.text = fightingVal.ToString();
        }
        // Dictionary.Add throws on an existing key, so any earlier entry for this Sid is removed
        // first.
        if (chooseRoleCache.ContainsKey(curRole.baseData.Sid))
        {
            chooseRoleCache.Remove(curRole.baseData.Sid);
        }
        if (chooseGoCache.ContainsKey(curRole.baseData.Sid))
        {
            chooseGoCache.Remove(curRole.baseData.Sid);
        }
        chooseGoCache.Add(curRole.baseData.Sid, go);
        chooseRoleCache.Add(curRole.baseData.Sid, curRole);
    }

    void RemoveRole(RoleData role)
    {
        // Clearing cacheSaveSid ends the saved-lineup marking in LoadRoleIcon and lets spawn
        // effects play. A role that is not in chooseGoCache changes nothing else.
        cacheSaveSid = null;
        if (chooseGoCache.ContainsKey(role.baseData.Sid))
        {
            if (!string.IsNullOrEmpty(fighting.text))
            {
                // The new total is floored at 0.
                int fightingVal = int.Parse(fighting.text) - role.Fighting;
                if (fightingVal <= 0)
                {
                    fightingVal = 0;
                }
                fighting.text = fightingVal.ToString();
            }

            GameObject go = chooseGoCache[role.baseData.Sid];
            // The slot name is read before the model is destroyed, because RemoveCalculatePos
            // needs it to know which slots follow.
            string posName = go.transform.parent.name;

            chooseRoleCache.Remove(role.baseData.Sid);
            chooseGoCache.Remove(role.baseData.Sid);
            Destroy(go);
            EnableRole(role, true);

            //检查缺失位置 计算位置
            RemoveCalculatePos(posName);
        }

    }
    
    /// <summary>
    /// Finds the built list items whose role has this baseData.Sid. A false enable shows the
    /// overlay and disables the button, and a true enable hides the overlay and enables the button.
    /// Items without RecordRole are skipped. Items built later take their state from
    /// chooseRoleCache instead.
    /// </summary>
    void EnableRole(RoleData role, bool enable)
    {
        //浏览所有元素
        List<GameObject> nodeList = fuiScrollView.nodeList;

        for (int i = 0; i < nodeList.Count; i++)
        {
            RecordRole r = nodeList[i].transform.GetComponent<RecordRole>();
            if (r)
            {
                //检查ID找到对象
                if (r.Role.baseData.Sid == role.baseData.Sid)
                {
                    ShowRoleSelect(nodeList[i].transform, !enable);
                    nodeList[i].transform.Find("hero").GetComponent<FUIButton>().isEnabled = enable;
                }
            }
        }
    }

    /**
     * 计算出GameObject深度
     */
    void CalculateDepth(GameObject go)
    {
        // Raises the depth only when it is not already above the parent's. For example, a parent
        // at 10 lifts an overlay at 8 to 11, while an overlay at 12 stays as it is.
        UIWidget parentWidget =  go.transform.parent.GetComponent<UIWidget>();
        UIWidget widget = go.GetComponent<UIWidget>();
        if (parentWidget && widget)
        {
            if (widget.depth <= parentWidget.depth)
            {
                widget.depth = parentWidget.depth + 1;
            }

        }
    }

    void SetPosSpriteName(Transform curRoleTrans, Transform newPos)
    {
        // Gives the slot icon newPos the position sprite of the role whose model is curRoleTrans.
        RoleData rd = curRoleTrans.GetComponent<RecordRole>().Role;
        newPos.GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(rd.baseData);
    }
    
    void DisablePosIcon(string posName)
    {
        // posName is matched against the slot names. An unknown name changes nothing.
        if (posName.Equals(Q_1.name))
        {
            cTexture.transform.Find(Q_1.name + "/zw").gameObject.SetActive(false);
        }else if (posName.Equals(Q_2.name))
        {
            cTexture.transform.Find(Q_2.name + "/zw").gameObject.SetActive(false);
        }else if (posName.Equals(Z_1.name))
        {
            cTexture.transform.Find(Z_1.name + "/zw").gameObject.SetActive(false);
        }else if (posName.Equals(H_1.name))
        {
            cTexture.transform.Find(H_1.name + "/zw").gameObject.SetActive(false);
        }else if (posName.Equals(H_2.name))
        {
            cTexture.transform.Find(H_2.name + "/zw").gameObject.SetActive(false);
        }
        
    }
    public bool CheckChooseOver()
    {
        // Returns true only when exactly MAX_ROLE_COUNT roles are chosen, and false in every other
        // case.
        if (chooseRoleCache.Count == MAX_ROLE_COUNT)
        {
            return true;
        }
        else if (chooseRoleCache.Count < MAX_ROLE_COUNT && BagModel.inst.RoleDataSidDic.Count > MAX_ROLE_COUNT)
        {
            return false;
        }
        return false;
    }

	/// <summary>
	/// Saved lineup from GuardAthenaModel. CheckCacheRole reads it and InitItemComplete clears it.
	/// </summary>
	List<RoleData>  mCacheRoles = new List<RoleData>(); ///缓存角色
    
    public List<RoleData> GetChooseRole()
    {
		List<RoleData> roleList = new List<RoleData> ();
		// While mCacheRoles has entries, that same list instance is returned. Otherwise a new list
		// of the chooseRoleCache values is returned, in dictionary order.
		if (mCacheRoles.Count > 0) {
			roleList = mCacheRoles;
		}else{
			foreach (var role in chooseRoleCache)
			{
				roleList.Add(role.Value);
			}
		}

        return roleList;
    }
    
	///+++繁化出战角色缓存
	private void InitSaveBattleRoles(){		
		// Each saved role's Sid goes into cacheSaveSid, and the role is placed through Choose with
		// isLoadCache false. The first role lands in Q_1 at once, and the rest arrive through
		// AddCalculatePos after 0.1 s.
		mCacheRoles = GuardAthenaModel.inst.GetCacheBattleRoles ();
		if (mCacheRoles != null && mCacheRoles.Count > 0) {
			cacheSaveSid = new List<string> (mCacheRoles.Count);
			for(int i = 0;i < mCacheRoles.Count;i ++){
				cacheSaveSid.Add(mCacheRoles[i].Sid);
				if (mCacheRoles[i] != null)
				{
					Choose(mCacheRoles[i], false);
				}
			}
		}
	}
	/// <summary>
	/// Sids of the saved lineup. InitSaveBattleRoles sets it, the first RemoveRole sets it to null,
	/// and LoadRoleIcon and AddChooseRole check it.
	/// </summary>
	List<string> cacheSaveSid;

	/// <summary>
	/// Linear scan of mCacheRoles by Sid. It returns false once the list has been cleared.
	/// </summary>
	bool CheckCacheRole(string sid){
		for (int i = 0; i < mCacheRoles.Count; i++) {
			if (mCacheRoles[i].Sid.Equals(sid)) {
				return true;
			}
		}
		return false;
	}

	void ClearCacheRole(){
		mCacheRoles.Clear ();
	}

	/// <summary>
	/// 增加展示的描述文字
	/// 根据json中的id自动选择显示哪条
	/// </summary>
	void Sethint(){
		// Takes the first config whose VipLv range holds the player's vip and the first whose lv
		// range holds the player's level. Each range includes its lower bound and excludes its
		// upper bound. If both are found, the larger id wins, with a tie going to the vip entry.
		// For example, vip 3 matching id 2 with VipLv [2,5] and level 40 matching id 7 with lv
		// [30,50] gives id 7's text. If neither is found, the text is empty.
		string des = string.Empty;
		FUILabel fDes = find<FUILabel> (transform, "Content/role_content/hitdes");
		Dictionary<string,ConfigData> allDes = Config.getConfig<AthenaFightDesConfig>();
		AthenaFightDesConfig[] arrayDesC = new AthenaFightDesConfig[allDes.Values.Count];
		allDes.Values.CopyTo(arrayDesC,0);
		List<AthenaFightDesConfig> listDesC = new List<AthenaFightDesConfig>();
		listDesC.AddRange(arrayDesC);
		int vipLv = UserInfoModel.inst.vip;
		int playerLv = UserInfoModel.inst.Lv;
		// Entries whose array is null or has fewer than two values never match. List.Find returns
		// the first match in the order the config dictionary yields its values.
		AthenaFightDesConfig vipDes = listDesC.Find(k => k.VipLv!=null&&k.VipLv.Length>1?k.VipLv[0]<=vipLv && k.VipLv[1]>vipLv:false);
		AthenaFightDesConfig lvDes = listDesC.Find(k => k.lv!=null&&k.lv.Length>1?k.lv[0]<=playerLv && k.lv[1]>playerLv:false);
		if(vipDes!=null && lvDes!=null){
			des = vipDes.id >= lvDes.id ? vipDes.Des:lvDes.Des;
		}else{
			if(vipDes != null)des = vipDes.Des;
			else if(lvDes != null)des = lvDes.Des;
			else  des = string.Empty;
		}
		fDes.setText (des);
	}
}
