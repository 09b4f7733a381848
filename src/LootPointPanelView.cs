/*
 * Shows one loot target at a resource point and runs the search-and-display flow for it. Opening
 * the panel takes a render texture for the role camera and requests a target for the chosen point.
 * The reply callback, the refresh button and OnGetLootObject all end in OnRefresh, which moves
 * m_state through 0, 1 and 2. State 2 reads m_LootInfoFromServer, taking entry 0 of the model's
 * list when the stored target does not match m_sid. It fills missing NPC data with generated
 * values, stores the target on the model as the current opponent, and rebuilds the hero models and
 * their level-and-star badges. The button handlers only check counters on SharasojyuModel and
 * dispatch GlobalEvent messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LootPointPanelView : BaseView
{
    public FUIButton m_lootPointReturnButton;
    public FUIButton m_addLootCountButton;
    public FUIButton m_lootButton;
    public FUIButton m_freshLootButton;

    public FUILabel m_remainLootCount;
    public FUILabel m_objectPlayerName;
    public FUILabel m_objectPlayerLevel;
    public FUILabel m_serverName;
    public FUILabel m_likingNum;
    public FUILabel m_fighting;
    public FUILabel m_lootWhat;
    public FUILabel m_freshLootButtonLabel;

    public FUITexture m_objectPlayerIcon;
    public UISprite m_objectPlayerIconCircle;//头像细胞图
    public FUITexture m_ObjectTexture;
    public GameObject m_rewardIcon;

    public FUILabel m_ObjectLevel;

    /// <summary>
    /// Hero slots found in Awake by the child names position0 to position4. Hero j of the shown
    /// target goes to slot j, so both arrays cap the display at five heroes.
    /// </summary>
    private Transform[] m_rolePositionArray = new Transform[5];
    /// <summary>
    /// Bases under each hero slot, found as pan0 to pan4. Each holds one level-and-star badge, and
    /// unused bases are hidden by CloseEmptyRolePans.
    /// </summary>
    private GameObject[] m_rolePans = new GameObject[5];

    public Camera m_renderCamera;
    public FUITexture m_rolesTexture;
    public GameObject m_normal;
    public GameObject m_searching;
    public GameObject m_mask;
    private RenderTexture m_renderTexture;

    private List<GameObject> m_resourceTypeList = new List<GameObject>();

    /// <summary>
    /// Target currently on display. In state 2, OnRefresh writes generated NPC values back into
    /// this object, so the model's list entry keeps them for later refreshes.
    /// </summary>
    SharasojyuModel.LootInfoFromServer m_LootInfoFromServer;

    private int m_state = 0;//0=初始选择；1=搜索中；2=搜索结束
    /// <summary>
    /// Resource SID of the target that should be shown. OnRefresh(2) compares it with
    /// m_LootInfoFromServer to decide whether to fall back to list entry 0.
    /// </summary>
    private string m_sid = "";

    private UISprite m_resourceStage;
    private SharasojyuView m_SharasojyuView;

    private Transform m_Transform;
    private Animator mAnimator;

    private GameObject m_starAndLvObj;

    private Dictionary<string/*每种资源对应取到的 id*/, string> m_resourceTypeDic = new Dictionary<string, string>();

    /// <summary>
    /// Finds every widget by its fixed child path, so renaming a child in the prefab breaks the
    /// lookup here. The normal and searching groups start hidden until a state shows them.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        m_Transform = transform;

        m_lootPointReturnButton = m_Transform.Find("lootPointReturnButton").GetComponent<FUIButton>();
        m_addLootCountButton = m_Transform.Find("tittleView/tip/addLootCountButton").GetComponent<FUIButton>();
        m_lootButton = m_Transform.Find("normal/otherInfo/lootButton").GetComponent<FUIButton>();
        m_freshLootButton = m_Transform.Find("normal/otherInfo/freshLootButton").GetComponent<FUIButton>();

        m_remainLootCount = m_Transform.Find("tittleView/tip/remainLootCount").GetComponent<FUILabel>();
        m_objectPlayerName = m_Transform.Find("normal/objectPlayerInfo/objectPlayerName").GetComponent<FUILabel>();
        m_objectPlayerLevel = m_Transform.Find("normal/objectPlayerInfo/objectPlayerIcon/levelBack/levelLabel").GetComponent<FUILabel>();
        m_serverName = m_Transform.Find("normal/objectPlayerInfo/serverName").GetComponent<FUILabel>();
        m_likingNum = m_Transform.Find("normal/objectPlayerInfo/LikingNum").GetComponent<FUILabel>();
        m_fighting = m_Transform.Find("normal/objectPlayerInfo/fighting").GetComponent<FUILabel>();
        m_lootWhat = m_Transform.Find("normal/otherInfo/lootWhat").GetComponent<FUILabel>();
        m_freshLootButtonLabel = m_Transform.Find("normal/otherInfo/freshLootButton/freshLootButtonLabel").GetComponent<FUILabel>();

        m_objectPlayerIcon = m_Transform.Find("normal/objectPlayerInfo/objectPlayerIcon").GetComponent<FUITexture>();
        // Same path as m_objectPlayerLevel, so both fields refer to one label, and OnRefresh
        // writes the player level to it through each of them.
        m_ObjectLevel = m_Transform.Find("normal/objectPlayerInfo/objectPlayerIcon/levelBack/levelLabel").GetComponent<FUILabel>();
        m_objectPlayerIconCircle = m_Transform.Find("normal/objectPlayerInfo/objectPlayerIcon/objectPlayerIconCircle").GetComponent<UISprite>();
        m_ObjectTexture = m_Transform.Find("normal/ObjectTexture").GetComponent<FUITexture>();
        m_rewardIcon = m_Transform.Find("normal/rewardIcon").gameObject;
        m_renderCamera = m_Transform.Find("normal/rolePositionSet/renderCamera").GetComponent<Camera>();
        m_rolesTexture = m_Transform.Find("normal/rolePositionSet/renderTexture").GetComponent<FUITexture>();

        m_rolesTexture.gameObject.SetActive(true);

        m_normal = m_Transform.Find("normal").gameObject;
        m_normal.SetActive(false);

        m_searching = m_Transform.Find("searching").gameObject;
        m_searching.SetActive(false);

        mAnimator = m_Transform.Find("normal/sharasojyuLootPoint/sharasojyuSearch/SDS-2157").GetComponent<Animator>();

        m_starAndLvObj = m_Transform.Find("normal/rolePositionSet/lvAndStars").gameObject;
        m_mask = m_Transform.Find("Mask").gameObject;

        m_resourceStage = m_Transform.Find("normal/ObjectTexture/bg").GetComponent<UISprite>();

        for (int i = 0; i < m_rolePositionArray.Length; i++) {
            m_rolePositionArray[i] = m_Transform.Find("normal/rolePositionSet/position" + i);
        }

        for (int i = 0; i < m_rolePans.Length; i++) {
            m_rolePans[i] = m_Transform.Find("normal/rolePositionSet/pan" + i).gameObject;
        }
    }

    protected override void Start() {
        // Returns to the main Sharasojyu UI and announces that the panel is closing; listeners
        // elsewhere do the actual close.
        m_lootPointReturnButton.OnClickCallback = _go => {
            m_SharasojyuView.ShowMainUI(true);
            GlobalEvent.dispatch(eEventName.Sharasojyu_LootPointPanelClose);
        };

        m_addLootCountButton.OnClickCallback = _go => {
            // Tip type 0 is sent while purchases of loot attempts remain and type 1 once none are
            // left. The tip panel decides what each type shows.
            if (SharasojyuModel.s_instance.m_remainLootBuyCount > 0)
            {
                int type = 0;//次数够用 
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelShow, type);
            }
            else
            {
                int type = 1;//次数不够用
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelShow, type);
            }
        };

        m_lootButton.OnClickCallback = _go => {
            // With no loot attempts left, tip type 0 is shown. Otherwise the model is set up for a
            // loot fight, the role selection panel opens with its fight button, and this panel's
            // normal group is hidden.
            if (0 >= SharasojyuModel.s_instance.m_remainLootCount) {
                int type = 0;//0=掠夺次数不足
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelShow, type);
            }
            else {
                SharasojyuModel.s_instance.selectedRoleType = 2;
                SharasojyuModel.s_instance.m_fightType = Def.eFightType.SharasojyuLootFight;
                GlobalEvent.dispatch(eEventName.Sharasojyu_SelectRolePanelShow, SelectRolePanelView.StartButtonType.fight);
                m_normal.SetActive(false);
            }
        };

        // The refresh counter is decremented only inside the callback, so a request that never
        // calls back costs no refresh. The callback shows entry 0 of the refreshed list, or the
        // current target when the list is empty.
        m_freshLootButton.OnClickCallback = _go => {
            CallBack callback;

            callback = new CallBack(()=>{
                SharasojyuModel.s_instance.m_remainRefreshLootObjectCount--;
                m_state = 2;//0=初始选择；1=搜索中；2=搜索结束
                if (SharasojyuModel.s_instance.m_LootInfoFromServerList.Count > 0) {
                    m_LootInfoFromServer = SharasojyuModel.s_instance.m_LootInfoFromServerList[0];
                    m_sid = m_LootInfoFromServer.m_resourceSID;
                }
                OnRefresh(m_state);
            });

            // With no refreshes left, only tip type 2 is shown and no request is sent.
            if (0 >= SharasojyuModel.s_instance.m_remainRefreshLootObjectCount) {
                int type = 2;//刷新次数不足
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelShow, type);
            }
            else
            {
                // Marks the panel as refreshing, then asks for a new target at the chosen point;
                // the callback built above handles the reply.
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootPointPanelRefresh, 1);//刷新中
                GlobalEvent.dispatch(eEventName.Sharasojyu_RefreshSnatchTarget, SharasojyuModel.s_instance.m_ChooseLootProductionPoint, callback);
            }
        };

        // At the daily five o'clock event the title counters are redrawn after a delay, so the
        // reset counts can reach the model first.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, new GameEventHandler(OnTimeToFiveClock));
    }

    protected override void OnEnable() {
        base.OnEnable();
        // The main Sharasojyu view is fetched once and cached for the return button.
        if (null == m_SharasojyuView) {
            m_SharasojyuView = Facade.getModuleView<SharasojyuController, SharasojyuView>();
        }

        // A temporary render texture is taken on every enable; the previous one is released first,
        // and the last one in OnDestroy. The depth argument is 30.
        if (null != m_renderTexture) RenderTexture.ReleaseTemporary(m_renderTexture);
        m_renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        // Point filtering keeps the role models' pixels unblended when the texture is scaled onto
        // the UI.
        m_renderTexture.filterMode = FilterMode.Point;

        // The camera renders the hero models into the texture, and m_rolesTexture displays that
        // texture inside the panel.
        m_renderCamera.enabled = true;
        m_renderCamera.targetTexture = m_renderTexture;
        m_rolesTexture.mainTexture = m_renderTexture;

        Init();
    }

    /// <summary>
    /// Resolves which resource point to loot, asks for its target, and shows states 0 and 1 while
    /// waiting. The reply callback switches to state 2 and highlights the chosen resource item.
    /// </summary>
    void Init() {
        CallBack callback = new CallBack(() => {
            m_state = 2;//0=初始选择；1=搜索中；2=搜索结束
            // Clearing m_sid makes OnRefresh(2) show list entry 0 whenever the list has entries
            // and the stored target's SID is not empty.
            m_sid = "";
            OnRefresh(m_state);

            //资源点选中
            ResourceTypeItem resourceTypeItem;
            if (SharasojyuModel.s_instance.m_ResourceTypeItemList.TryGetValue(SharasojyuModel.s_instance.m_ChooseLootProductionPoint, out resourceTypeItem)) {

                // All selection circles are turned off before the chosen one is turned on, so only
                // one point shows as selected.
                foreach (ResourceTypeItem item in SharasojyuModel.s_instance.m_ResourceTypeItemList.Values) {
                    item.m_circleSelected.SetActive(false);
                }

                resourceTypeItem.m_circleSelected.SetActive(true);
            }
        });

        // The map is built only once here; OnRefresh(0) rebuilds it on every pass anyway.
        if (m_resourceTypeDic.Count == 0) InitResourceType();

        //默认资源点
        if (SharasojyuModel.s_instance.m_ChooseLootProductionPoint.Equals("0"))
        {
            // This initial value is overwritten by the out argument of TryGetValue, on success and
            // on failure alike.
            string rtId = 1.ToString();

            if (m_resourceTypeDic.TryGetValue("nebula", out rtId))
            {

                // The point found for "nebula" is capped at the config count minus Hide_Count. For
                // example, with 10 configs, Hide_Count 2 and rtId "9", the chosen point becomes
                // "8"; with rtId "5" it stays "5".
                if (rtId.ToInt() > GameConfig.getCount<SharasojyuConfig>() - SharasojyuModel.s_instance.Hide_Count)
                {
                    SharasojyuModel.s_instance.m_ChooseLootProductionPoint = (GameConfig.getCount<SharasojyuConfig>() - SharasojyuModel.s_instance.Hide_Count).ToString();
                }
                else
                {
                    SharasojyuModel.s_instance.m_ChooseLootProductionPoint = rtId;
                }
            }
            else
            {
                SharasojyuModel.s_instance.m_ChooseLootProductionPoint = 1.ToString();
            }

            Log.l("默认资源点：" + SharasojyuModel.s_instance.m_ChooseLootProductionPoint);
        }

        // A point of "-1" falls back to point "1" before the request is sent.
        if (null != SharasojyuModel.s_instance.m_ChooseLootProductionPoint && SharasojyuModel.s_instance.m_ChooseLootProductionPoint.Equals("-1")) {
            SharasojyuModel.s_instance.m_ChooseLootProductionPoint = "1";
        }

        // The request goes out first, then states 0 and 1 are drawn at once: 0 rebuilds the
        // resource map and 1 starts the search animation until the callback sets state 2.
        GlobalEvent.dispatch(eEventName.Sharasojyu_GetSnatchTarget, SharasojyuModel.s_instance.m_ChooseLootProductionPoint, callback);
        OnRefresh(0);
        OnRefresh(1);
    }

    /// <summary>
    /// 刷新界面上面的东西
    /// </summary>
    public void OnRefreshTittle() {
        // Skipped while either label is unset. The count reads, for example, prefix + "3/5" for 3
        // remaining of 5 loot attempts.
        if (null != m_remainLootCount && null != m_freshLootButtonLabel) {
            m_remainLootCount.setText(Lang.get("ScriptLang_434") + SharasojyuModel.s_instance.m_remainLootCount + "/" + SharasojyuModel.s_instance.m_allLootCount);
            m_freshLootButtonLabel.setText(SharasojyuModel.s_instance.m_remainRefreshLootObjectCount + "/" + SharasojyuModel.s_instance.MaxBuyRefreshLootObjectCount);
        }
    }

    private void OnTimeToFiveClock(params object[] args) {
        // Unity's overloaded comparison makes this false once the component has been destroyed, so
        // no delayed refresh is scheduled then.
        if (this != null) {
            DelayRun(3f, () => {
                OnRefreshTittle();
            });
        }
    }

    /// <summary>
    /// Called with a target's SID. The panel enters state 1 first. A _flag of 1 shows the target at
    /// once; any other value waits one second in the delay coroutine before showing it.
    /// </summary>
    public void OnGetLootObject(string _sid, int _flag) {
        m_state = 1;//0=初始选择；1=搜索中；2=搜索结束
        m_sid = _sid;
        OnRefresh(m_state);

        // In this branch, OnRefresh(2) uses list entry 0 only when no entry matches _sid and the
        // list is not empty.
        if (1 == _flag) {
            m_LootInfoFromServer = SharasojyuModel.s_instance.m_LootInfoFromServerList.Find((_data) => _data.m_resourceSID == _sid);
            OnRefresh(2);
        }
        else
        {
            StartCoroutine(delay(_sid, 1));
        }
    }

    /// <summary>
    /// After waiting _time seconds, looks up the target by SID. If none matches, a tip is shown and
    /// the panel stays in state 1 instead of drawing state 2.
    /// </summary>
    IEnumerator delay(string _sid, float _time) {
        yield return new WaitForSeconds(_time);

        m_LootInfoFromServer = SharasojyuModel.s_instance.m_LootInfoFromServerList.Find((_data) => _data.m_resourceSID == _sid);
        if (null == m_LootInfoFromServer) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantFindOthers"), Vector3.zero);
            yield break;
        };
        OnRefresh(2);
    }

    protected override void OnDestroy() {
        // Releases the last temporary texture taken in OnEnable.
        RenderTexture.ReleaseTemporary(m_renderTexture);
    }

    /// <summary>
    /// Maps each resource item ID to a config ID, counting only configs whose Level the player has
    /// reached. When several configs share an item ID, the one iterated last overwrites the others.
    /// </summary>
    void InitResourceType() {
        m_resourceTypeDic.Clear();
        var resourceConfig = Config.getConfig<SharasojyuConfig>();
        foreach (SharasojyuConfig config in resourceConfig.Values) {
            if (UserInfoModel.inst.Lv < config.Level)
            {
                continue;
            }

            if (m_resourceTypeDic.ContainsKey(config.itemId))
            {
                m_resourceTypeDic[config.itemId] = config.ID;
            }
            else
            {
                m_resourceTypeDic.Add(config.itemId, config.ID);
            }
        }
    }

    /// <summary>
    /// 更新视图
    /// </summary>
    /// <param name="_state">0=初始选择；1=搜索中；2=搜索结束</param>
    public void OnRefresh(int _state) {
        m_state = _state;

        if (_state == 0) {
            //防止 播放返回动画
            mAnimator.enabled = false;

            // Empties the model's shared resource item dictionary before the resource map is
            // rebuilt from config.
            SharasojyuModel.s_instance.m_ResourceTypeItemList.Clear();
            InitResourceType();
            SharasojyuConfig[] configList = new SharasojyuConfig[Config.getConfig<SharasojyuConfig>().Count];
            Config.getConfig<SharasojyuConfig>().Values.CopyTo(configList, 0);

            // The searching group is hidden in every state; state 1 shows the search only through
            // the animator.
            m_searching.SetActive(false);
        }
        else if (1 == _state) {
            //播放动画
            mAnimator.enabled = true;
            m_searching.SetActive(false);
        }
        else if (2 == _state) {

            //防止 播放返回动画
            mAnimator.enabled = false;

            m_searching.SetActive(false);
            m_normal.SetActive(true);

            // State 2 shows entry 0 of the list when it has one and the stored target does not
            // match m_sid. With an empty list, the previously stored target is used.
            if (SharasojyuModel.s_instance.m_LootInfoFromServerList.Count > 0
                && (null == m_LootInfoFromServer || m_LootInfoFromServer.m_resourceSID != m_sid)) {
                m_LootInfoFromServer = SharasojyuModel.s_instance.m_LootInfoFromServerList[0];
                m_sid = m_LootInfoFromServer.m_resourceSID;
            }

            //显示视图
            SharasojyuModel.LootInfoFromServer _info = m_LootInfoFromServer;
            // The point's config supplies the big resource icon, which is made pixel-perfect and
            // then scaled by 1.4 once it has loaded.
            SharasojyuConfig spinfo = GameConfig.get<SharasojyuConfig>(SharasojyuModel.s_instance.m_ChooseLootProductionPoint);
            m_rewardIcon.SetActive(false);
            m_ObjectTexture.gameObject.SetActive(true);
            m_ObjectTexture.load(spinfo.icon, new CallBack(() => {
                m_ObjectTexture.MakePixelPerfect();
                m_ObjectTexture.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
            }));
            //相应的底框
            m_resourceStage.spriteName = GameUtils.GetSharaFrameBg(spinfo.itemId);

            m_lootWhat.setText("" + _info.m_lootResourceCount);

            if (_info.m_flag.Equals("npc")) {
                // NPC targets carry "0" in fields the server left unset. Each field is filled once
                // with a generated value and written back into the target, so later refreshes show
                // the same values.
                if (_info.m_playerIcon.Equals("0")) {
                    RoleNeedConfig rnconfig = GameConfig.get<RoleNeedConfig>("1");
                    string roleIcon = "";
                    if (null != rnconfig) {
                        // UnityEngine.Random.Range with int arguments excludes the upper bound, so
                        // any index of idArray can be picked. Without the config, icon "1000" is
                        // used.
                        int idx = Random.Range(0, rnconfig.idArray.Length);
                        roleIcon = rnconfig.idArray[idx];
                    }
                    else {
                        roleIcon = "1000";
                    }
                    _info.m_playerIcon = roleIcon;
                }
                m_objectPlayerIcon.load(GameConfig.get<RoleConfig>(_info.m_playerIcon).icon, null);
                if (_info.m_fight == 0) {
                    // For example, with Fighting 10000 over 20 owned roles, the base is 10000 / 20
                    // * 5 = 2500, and the random offset from -500 to 499 gives a value between
                    // 2000 and 2999.
                    _info.m_fight = System.Math.Abs((int)(UserInfoModel.inst.Fighting / (float)BagModel.inst.RoleDataSidDic.Count * 5f) + Random.Range(-500, 500));
                }
                if (_info.m_playerName.Equals("0")) {
                    string name_1 = "";
                    string name_2 = "";

                    WordConfig config_name1 = GameConfig.get<WordConfig>("0");
                    WordConfig config_name2 = GameConfig.get<WordConfig>("1");
                    // System.Random.Next also excludes its upper bound, so the name is any word
                    // from list "0" followed by any word from list "1".
                    System.Random tempR = new System.Random();

                    name_1 = config_name1.name[tempR.Next(0, config_name1.name.Length)];
                    name_2 = config_name2.name[tempR.Next(0, config_name2.name.Length)];
                    _info.m_playerName = name_1 + name_2;
                }
                m_fighting.setText(Lang.get("defensivePower") + _info.m_fight);
                m_objectPlayerName.setText(_info.m_playerName);
                if (_info.m_playerLevel.Equals("0")) {
                    // The offset runs from -3 to 2, so a player at level 30 sees an NPC between 27
                    // and 32, capped at MaxLevel.
                    _info.m_playerLevel = Mathf.Abs(UserInfoModel.inst.Lv + Random.Range(-3, 3)).ToString();
                    int level = _info.m_playerLevel.ToInt();
                    level = level > UserInfoModel.inst.MaxLevel ? UserInfoModel.inst.MaxLevel : level;
                    _info.m_playerLevel = level.ToString();
                }
                // A first star count of 0 marks hero data that has not been generated yet. Each
                // hero then gets a level 0 to 3 below the NPC's level, capped at MaxLevel, and the
                // original star count of its role.
                if (_info.m_heroStarsList[0] == 0) {
                    for (int i = 0; i < _info.m_heroSIDList.Count; i++) {
                        _info.m_heroLvList[i] = Mathf.Abs(int.Parse(_info.m_playerLevel) + Random.Range(-3, 1));
                        _info.m_heroStarsList[i] = GameConfig.get<RoleConfig>(_info.m_heroSIDList[i]).originalStar;
                        int hlv = _info.m_heroLvList[i];
                        hlv = hlv > UserInfoModel.inst.MaxLevel ? UserInfoModel.inst.MaxLevel : hlv;
                        _info.m_heroLvList[i] = hlv;
                    }
                }
                m_objectPlayerLevel.setText(_info.m_playerLevel);
            }
            else if (_info.m_flag.Equals("player")) {
                // Player targets without an icon use icon "1000". The flag passed to
                // SetSkinIconTex is true when the target is the local user.
                if (string.IsNullOrEmpty(_info.m_playerIcon))
                    _info.m_playerIcon = "1000";
                Debug.Log("_info.m_playerIcon: " + _info.m_playerIcon);
                GameUtils.SetSkinIconTex(_info.m_playerIcon, UserInfoModel.inst.Uid.Equals(_info.m_playerUID), m_objectPlayerIcon);
                m_objectPlayerName.setText(_info.m_playerName);
                m_objectPlayerLevel.setText(_info.m_playerLevel);
            }

            string sName = "";
            // A server name of "" or "0" falls back to the local user's server; either way the
            // name is shown in parentheses.
            if (!_info.m_serverName.Equals("") && !_info.m_serverName.Equals("0")) {
                sName = "(" + _info.m_serverName + ")";
            }
            else {
                sName = "(" + UserInfoModel.inst.ServerName + ")";
            }

            m_serverName.setText(sName);
            m_likingNum.text = Lang.get("Liking_AllRolesCofficientNum", _info.m_likingNum);
            m_fighting.setText(Lang.get("defensivePower") + _info.m_fight);
            m_ObjectLevel.setText(_info.m_playerLevel);

            //把选中的信息记录下来
            SharasojyuModel.s_instance.m_currentOpponentInfo = _info;

            //销毁英雄信息
            for (int i = 0; i < m_rolePositionArray.Length; i++) {
                // Destroy only takes effect at the end of the frame, so childCount does not shrink
                // while this loop runs and every old model is removed.
                if (m_rolePositionArray[i].childCount > 0) {
                    for (int j = 0; j < m_rolePositionArray[i].childCount; j++) {
                        GameObject role = m_rolePositionArray[i].GetChild(j).gameObject;
                        if (null != role) {
                            Destroy(role);
                            role = null;
                        }
                    }
                }
            }

            int heroNum = _info.m_heroSIDList.Count;

            if (2 == _state) {
                //显示英雄信息
                List<string> heroSidList = new List<string>();
                // If there are at least as many skins as heroes, the skin list is used as it is.
                // Otherwise it is padded with hero SIDs; for example, 3 heroes and 1 skin give
                // [skin0, sid1, sid2].
                if (_info.heroSkinList.Count >= heroNum) {
                    for (var j = 0; j < _info.heroSkinList.Count; j++) {
                        heroSidList.Add(_info.heroSkinList[j]);
                    }
                }
                else {
                    for (var i = 0; i < heroNum; i++) {
                        if (i < _info.heroSkinList.Count)
                            heroSidList.Add(_info.heroSkinList[i]);
                        else
                            heroSidList.Add(_info.m_heroSIDList[i]);
                    }
                }

                bool m = UserInfoModel.inst.Uid.Equals(_info.m_playerUID);
                for (int j = 0; j < heroNum; j++) {
                    // Each model is moved onto the role layer once it is created, so the render
                    // camera picks it up.
                    GameUtils.SetSkinRoleModel(heroSidList[j], m_rolePositionArray[j], m, ex => {
                        Utils.setLayer(ex.gameObject, Def.LAYER.role.GetHashCode());
                    });

                    m_rolePans[j].SetActive(true);
                    SetLvAndStars(m_rolePans[j].transform, _info.m_heroLvList[j], _info.m_heroStarsList[j]);
                }
            }

            //关掉剩余空底框
            CloseEmptyRolePans(heroNum);
        }
        // The title counters are redrawn after every state change, whatever the state.
        OnRefreshTittle();
    }

    private void CloseEmptyRolePans(int start) {
        for (int i = start; i < m_rolePans.Length; i++) {
            m_rolePans[i].SetActive(false);
        }
    }

    /// <summary>
    /// The first call for a base clones m_starAndLvObj under it, and later calls reuse child 0.
    /// Stars 1 to star are shown and the rest hidden; for example, star 3 shows star1 to star3 and
    /// hides star4 and star5. The grid is then repositioned to close up the gaps.
    /// </summary>
    private void SetLvAndStars(Transform obj, int lv, int star) {
        Transform ts;
        if (obj.childCount == 0) {
            ts = NGUITools.AddChild(obj.gameObject, m_starAndLvObj).transform;
        }
        else {
            ts = obj.GetChild(0);
        }
        ts.gameObject.SetActive(true);
        ts.Find("lvBg/lv").GetComponent<FUILabel>().text = lv.ToString();
        for (int i = 1; i < 6; i++) {
            if (star < i)
                ts.Find("starRoot/star" + i).gameObject.SetActive(false);
            else
                ts.Find("starRoot/star" + i).gameObject.SetActive(true);
        }
        ts.Find("starRoot").GetComponent<UIGrid>().Reposition();
    }

    public void DoClose() {
        // Only a panel that is active in the hierarchy plays the close tween; it is deactivated
        // once the tween ends.
        if (gameObject.activeInHierarchy) {
            CallBack a = () => {
                gameObject.SetActive(false);
            };

            tweenClose(a);
        }
    }

    /// <summary>
    /// Pairs a player's details with short hero entries. Both are created in the constructor, so
    /// neither field is null on a new instance.
    /// </summary>
    public class LootPointPanelInfo {
        public SharasojyuModel.PlayerInfo m_playerInfo;//玩家详细信息
        public List<SharasojyuModel.HeroItemInfo> m_HeroItemInfoList;//英雄简要信息
        public LootPointPanelInfo() {
            m_playerInfo = new SharasojyuModel.PlayerInfo();
            m_HeroItemInfoList = new List<SharasojyuModel.HeroItemInfo>();
        }
    }
}
