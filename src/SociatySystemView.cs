/*
 * Runs the guild main screen. Awake finds child widgets and prefab templates by fixed paths,
 * registers global event handlers and sets up an AsyncCombiner whose completion hides the main UI
 * components and finishes the view. Start wires every button, starts six texture loads that
 * together finish one handle of that combiner, and schedules the guild fight button updates.
 * OnShow either shows the screen at once or after a cloud transition. It then spawns the chief and
 * up to four random current members into a render texture. Buttons either instantiate child
 * widgets (hall, tech, activity chooser) under fixed roots or dispatch global events that open
 * other views, and those events then close this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SociatySystemView : BaseView {
    public static readonly Vector3 POINT_1 = new Vector3(20, 0, 1);
    public static readonly Vector3 POINT_2 = new Vector3(10, 0, 1);
    public static readonly Vector3 POINT_3 = new Vector3(30, 0, 1);
    public static readonly Vector3 POINT_4 = new Vector3(-1, 0, 1);
    public static readonly Vector3 POINT_5 = new Vector3(40, 0, 1);

    private FUIButton m_closeButton;
    private FUIButton m_Party;
    private FUIButton m_MercenaryCamp;
    private FUIButton m_Hall;
    private FUIButton m_TechnicalCollege;
    private FUIButton m_Store;
    private FUIButton m_Chat;
    private FUIButton m_Activity;
    private FUILabel m_sociatyName;
    private FUILabel m_sociatyLv;
    private FUIButton mGuildFightBtn;
    private FUILabel guildState;
    private FUILabel guildStateTime;
    private UISprite guildRedPoint;
    private GameObject mTechRedPoint;
    /// <summary>
    /// Parent of the resource title bar that Start reuses or creates; ShowTitle toggles it.
    /// </summary>
    private GameObject m_TittleRoot;
    private GameObject m_UserTittlePrefab;
    private GameObject m_ShakaEpiphanyPrefab;
    private GameObject m_ChooseActivityPrefab;
    private GameObject mContent;

    private float a = -638.49f;
    private float aa = 40;
    private float b = 638;
    private float bb = 1.6f;
    private float m = 0;
    private float n = 0;

    private GameObject m_PartyPrefab;
    private GameObject m_MercenaryCampPrefab;
    private GameObject m_HallPrefab;
    private GameObject m_TechnicalCollegePrefab;

    private Transform m_PartyRoot;
    private Transform m_MercenaryCampRoot;
    private Transform m_HallRoot;
    private Transform m_TechnicalCollegeRoot;
    private Transform m_StoreRoot;
    private Transform m_AcitivityRoot;


    private Transform srceenCamTranform;
    
    private Transform dianjiangTransform;
    private Transform shenlongtianTransform;
    private Transform liezhuanyuanTransform;
    private Transform yijundianTransform;
    private Transform xiuxinguanTransform;
    private Transform shenbingdianTransform;
    private Transform roleRransformPoint;
    private Transform panelTramform;


    private GameObject m_mainScene;
    private Transform m_Transform;
    private GameObject m_addSuccessObj;
    private GameObject m_createSuccessObj;
    private FUILabel m_createSuccessTips;
    private GameObject foundSCciaty;
    private GameObject addSCciaty;
    private GameObject mWuMask;

    /// <summary>
    /// Renders the spawned role models into m_renderTexture, which m_roleTexture displays.
    /// CreateShowRoles takes that texture and OnDisable releases it.
    /// </summary>
    private Camera m_roleCamera;
    private FUITexture m_roleTexture;
    private RenderTexture m_renderTexture;
    private Transform m_bossPos;
    /// <summary>
    /// Five spawn slots filled in Awake, paired by index with m_roleNames; slot 0 is child
    /// rolePos_1.
    /// </summary>
    private Transform[] m_rolesPos;
    private FUILabel m_bossName;
    private FUILabel[] m_roleNames;

    private FUIButton mNoticeBtn;
    private GameObject mDeclarationObj;
    private FUILabel mDeclarationTittle;
    private FUILabel mDeclaration;
    private FUIButton mDeclarationMask;
    private FUIButton mChangeDeclarationBtn;
    private GameObject mDeclarationRoot;

    private FUITexture sociatyBg;
    private FUITexture m_center;
    private FUITexture m_TechnicalCollegeTexture;
    private FUITexture m_HallTexture;
    private FUITexture m_StoreTexture;
    private FUITexture m_ActivityTexure;

    private GameObject mChangeDeclarationObj;
    /// <summary>
    /// Gates this view's Finish. Its only handle comes from Start through LoadBg, and its
    /// completion runs CombinerFinish.
    /// </summary>
    private AsyncCombiner mCombiner;
    /// <summary>
    /// Callback stored by WuEffect and run by OnCloudCloseComplete once the cloud transition ends.
    /// </summary>
    private CallBack lCloudCall;

    protected override void Awake() {
        base.Awake();

        // Every lookup below uses a fixed child path. If a child is renamed, Find returns null and
        // the chained GetComponent or gameObject access throws, so paths must match the prefab.
        m_Transform = this.transform;
        mContent = m_Transform.Find("Content").gameObject;
        m_TittleRoot = m_Transform.Find("Content/UserTittle/TittleRoot").gameObject;
        m_closeButton = m_Transform.Find("Content/Close").GetComponent<FUIButton>();
        m_Party = m_Transform.Find("Content/ButtonTable/Party").GetComponent<FUIButton>();
        m_MercenaryCamp = m_Transform.Find("Content/ButtonTable/MercenaryCamp").GetComponent<FUIButton>();
        m_Hall = m_Transform.Find("Content/ButtonTable/Hall").GetComponent<FUIButton>();
        m_TechnicalCollege = m_Transform.Find("Content/ButtonTable/TechnicalCollege").GetComponent<FUIButton>();
        m_Store = m_Transform.Find("Content/ButtonTable/Store").GetComponent<FUIButton>();
        m_Chat = m_Transform.Find("Content/ButtonTable/Chat").GetComponent<FUIButton>();
        m_Activity = m_Transform.Find("Content/ButtonTable/Activity").GetComponent<FUIButton>();

        mGuildFightBtn = Utils.FindObj<FUIButton>(base.transform, "Content/GuildFight");
        guildState = Utils.FindObj<FUILabel>(base.transform, "Content/GuildFight/state");
        guildStateTime = Utils.FindObj<FUILabel>(base.transform, "Content/GuildFight/time");
        guildRedPoint = Utils.FindObj<UISprite>(base.transform, "Content/GuildFight/redPoint");

        sociatyBg = m_Transform.Find("Content/backGround").GetComponent<FUITexture>();
        m_center = sociatyBg.transform.Find("center").GetComponent<FUITexture>();
        m_TechnicalCollegeTexture = m_TechnicalCollege.GetComponent<FUITexture>();
        m_HallTexture = m_Hall.GetComponent<FUITexture>();
        m_StoreTexture = m_Store.GetComponent<FUITexture>();
        m_ActivityTexure = m_Activity.GetComponent<FUITexture>();
        
        M_mask = m_Transform.Find("Mask").gameObject;

        m_sociatyName = m_Transform.Find("Content/sociatyName/name").GetComponent<FUILabel>();
        m_sociatyLv = m_Transform.Find("Content/sociatyName/lv").GetComponent<FUILabel>();

        m_PartyRoot = m_Transform.Find("Content/root/Party").transform;
        m_MercenaryCampRoot = m_Transform.Find("Content/root/MercenaryCamp").transform;
        m_HallRoot = m_Transform.Find("Content/root/Hall").transform;
        m_TechnicalCollegeRoot = m_Transform.Find("Content/root/TechnicalCollege").transform;
        m_StoreRoot = m_Transform.Find("Content/root/Store").transform;

        // These are templates, not live widgets; GetWidgets instantiates them later under the
        // matching root transform.
        m_HallPrefab = ViewInfo.TransfDic["Hall"].gameObject;

        m_AcitivityRoot = m_Transform.Find("Content/root/Activity");
        m_ShakaEpiphanyPrefab = ViewInfo.TransfDic["shakaEpiphany"].gameObject;
        m_TechnicalCollegePrefab = ViewInfo.DicGet("SociatyTech").gameObject;
        m_ChooseActivityPrefab = ViewInfo.DicGet("SociatyActivity").gameObject;
        mTechRedPoint = m_Transform.Find("Content/ButtonTable/TechnicalCollege/point").gameObject;

        m_roleCamera = m_Transform.Find("Content/roleRoot/camera").GetComponent<Camera>();
        m_roleTexture = m_Transform.Find("Content/roleRoot/texture").GetComponent<FUITexture>();
        m_bossPos = m_Transform.Find("Content/roleRoot/roleRoot/bossPos");
        m_bossName = m_Transform.Find("Content/roleRoot/names/bossName").GetComponent<FUILabel>();
        // The loop maps name suffix i to index i-1. For example, rolePos_3 and roleName_3 land at
        // index 2.
        m_rolesPos = new Transform[5];
        m_roleNames = new FUILabel[5];
        for (int i = 1; i < 6; i++) {
            m_rolesPos[i - 1] = m_Transform.Find("Content/roleRoot/roleRoot/rolePos_" + i);
            m_roleNames[i - 1] = m_Transform.Find("Content/roleRoot/names/roleName_" + i).GetComponent<FUILabel>();
        }

        mNoticeBtn = m_Transform.Find("Content/notice").GetComponent<FUIButton>();
        mDeclarationObj = m_Transform.Find("Content/declaration").gameObject;
        mDeclarationTittle = m_Transform.Find("Content/declaration/Content/tittle").GetComponent<FUILabel>();
        mDeclaration = m_Transform.Find("Content/declaration/Content/declaration").GetComponent<FUILabel>();
        mDeclarationMask = m_Transform.Find("Content/declaration/mask").GetComponent<FUIButton>();
        mChangeDeclarationBtn = m_Transform.Find("Content/declaration/Content/bg").GetComponent<FUIButton>();
        mDeclarationRoot = m_Transform.Find("Content/declaration/declarationRoot").gameObject;

        // These two stay hidden; their click handlers set in Start only show a tip.
        m_Party.gameObject.SetActive(false);
        m_MercenaryCamp.gameObject.SetActive(false);
        m_UserTittlePrefab = ViewInfo.TransfDic["UserTittle"].gameObject;

        m_addSuccessObj = m_Transform.Find("Content/AddSuccess").gameObject;
        m_createSuccessObj = m_Transform.Find("Content/CreateSuccess").gameObject;
        m_createSuccessTips = m_Transform.Find("Content/CreateSuccess/text").GetComponent<FUILabel>();
        mWuMask = m_Transform.Find("Content/wuMask").gameObject;

        // The refresh handler is removed again in OnDisable. The donate handler goes through
        // AddEventListenerTarget.
        GlobalEvent.add(eEventName.SociatySystemRefreshMainView, OnRefreshView);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TechDonate, OnDonate);

        // Completion is wired before any handle exists. Handles are added in Start through LoadBg
        // and committed when OnShow calls RefreshAsyncHandles.
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(CombinerFinish);
        SetManuallyFinish();


        // Loading starts here with ViewLoad true and the panel alpha hidden. Start reverses both
        // once the base combiner completes, or at once if there is none.
        GlobalEvent.dispatch(eEventName.ViewLoad, true);

        var panel = this.gameObject.GetComponent<UIPanel>();
        if (panel) panel.AlphaVisible = false;
        // The base close path uses the same handler as the close button, so the main UI is shown
        // before this view closes.
        CloseCallBack = OnCloseClick;
    }

    void CombinerFinish() {
        // Runs only after all six background textures have loaded. It hides the main UI components
        // and then finishes the view.
        GlobalEvent.dispatch(eEventName.MainCompentUIShow, new MainBoxShow { size = 0.8f, state = false, openType = MainBoxShow.OpenType.None });
        Finish();         
    }

    protected override void Start() {
        base.Start();
        // With a base combiner, ViewLoad false, panel visibility and unlocking wait for its
        // completion; without one they happen immediately.
        if (AsyncCombiner != null) {
            this.AsyncCombiner.AddCompletionCall(() => {
                GlobalEvent.dispatch(eEventName.ViewLoad, false);
                var panel = this.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
                LockUI(false);
            });
        }
        else {
            LockUI(false);
            GlobalEvent.dispatch(eEventName.ViewLoad, false);
            var panel = this.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        // LoadBg receives the single mCombiner handle and finishes it only after all six textures
        // load.
        LoadBg(mCombiner.CreateAsyncHandle());        

        // The tech red point shows while donate times remain; OnDonate refreshes it.
        mTechRedPoint.SetActive(SociatySystemModel.s_instance.HasDonateTimes());

        mChangeDeclarationObj = ViewInfo.DicGet("changeDeclarationWidget").gameObject;

        // An existing child named "UserTittle" is reused. Otherwise the bar is instantiated,
        // renamed so a later Start finds it, and given three resource types with matching x
        // offsets.
        Transform GameGoodsMNTransform = m_TittleRoot.transform.Find("UserTittle");
        CommonUserTittle com = null;
        if (null == GameGoodsMNTransform) {
            com = GetWidgets<CommonUserTittle>(m_UserTittlePrefab.transform, m_TittleRoot.transform);
            GameGoodsMNTransform = com.transform;
            GameGoodsMNTransform.gameObject.SetActive(true);
            GameGoodsMNTransform.name = "UserTittle";
            com.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.coinSociaty);
            com.OnSetItemPosition(new Vector3(-288.23f, 0, 0), new Vector3(-59.74f, 0, 0), new Vector3(182.55f, 0, 0));
        }

        m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);
        m_sociatyLv.setText(SociatySystemModel.s_instance.SociatyLv.ToString());
        m_closeButton.OnClickCallback = OnCloseClick;
        m_Party.OnClickCallback = (GO) => {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_495"), Vector3.zero);
        };
        m_MercenaryCamp.OnClickCallback = (GO) => {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_496"), Vector3.zero);
        };
        m_Hall.OnClickCallback = OpenHall;
        // With sociaty state 1 the hall opens immediately in Start, before the remaining buttons
        // are wired.
        if (SociatySystemModel.s_instance.m_sociatyState.Equals(1)) { //申请者
            OpenHall(null);
        }
        m_TechnicalCollege.OnClickCallback = OnTechClick;
        m_Store.OnClickCallback = (GO) => {
            // The completion is attached before the dispatch and TryFinish is called last, so the
            // close runs after the store side has done its part. The chat button below uses the
            // same pattern.
            SyncUiEvent e = new SyncUiEvent(StoreType.Sociaty);
            e.Combiner.AddCompletionCall(delegate() {
                //打开军团store之后直接关闭SociatySystem界面
                BaseView.closeAllView("GameStoreView");
            });
            GlobalEvent.dispatch(eEventName.StoreNormalShow, e);
            e.TryFinish();
        };
        mDeclarationTittle.setText(Lang.get("Army_notice"));
        m_Chat.OnClickCallback = (GO) => {
            SyncUiEvent e = new SyncUiEvent(ChatModel.ChatChannel.CHAT_CHANNEL_TEAM);
            e.Combiner.AddCompletionCall(delegate() {
                //打开聊天之后直接关闭SociatySystem界面
                BaseView.closeAllView("ChatView");
            });
            GlobalEvent.dispatch(eEventName.ChatShow,e);
            e.TryFinish();
        };
        m_Activity.OnClickCallback = OpenSelectView;

        // The activity red point is set here and refreshed by RefreshBtnRedShow when
        // RefreshSociatyActRedPoint fires.
        m_Activity.transform.Find("point").gameObject.SetActive(SociatySystemModel.s_instance.CheckActivityBtnShowRed());

        mNoticeBtn.OnClickCallback = OnNoticeBtnClick;
        mDeclarationMask.OnClickCallback = (GO) => {
            mDeclarationObj.SetActive(false);
        };

        mChangeDeclarationBtn.OnClickCallback = OnChangeDeclaration;

        GlobalEvent.add(eEventName.RefreshSociatyActRedPoint, RefreshBtnRedShow);
        mGuildFightBtn.OnClickCallback = OnClickGuildFight;
        // This may schedule a delayed refresh of the guild fight button and also updates it now.
        CheckGuildFightState();

        // Battle info is requested with no callback; nothing here waits on the reply.
        GameNetBase.getNet<CrystalBattleNet>().GetBattleInfo(null);
    }

    void OnCloseClick(GameObject go) {
        // Close runs only when the MainUIShow event's combiner completes, so the main UI is back
        // before this view goes.
        SyncUiEvent sycnuiEvent = new SyncUiEvent();
        sycnuiEvent.Combiner.AddCompletionCall(Close);
        GlobalEvent.dispatch(eEventName.MainUIShow, sycnuiEvent);
        sycnuiEvent.TryFinish();
    }

    void LoadBg(AsyncCombiner.AsyncHandle bgHandle) {
        // This nested combiner gets one handle per texture and has the outer handle's Finish as
        // its completion. Example: after the sixth load callback, bgHandle.Finish runs, which then
        // lets mCombiner reach CombinerFinish.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(bgHandle.Finish);
        // All six handles are created before any load starts, so the count is fixed before a
        // callback can fire.
        AsyncCombiner.AsyncHandle bgHandle_1 = combiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle bgHandle_2 = combiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle bgHandle_3 = combiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle bgHandle_4 = combiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle bgHandle_5 = combiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle bgHandle_6 = combiner.CreateAsyncHandle();

		sociatyBg.load("SociatySystem/Texture/07", ()=> {
            bgHandle_1.Finish();
        }, true);

        m_center.load("SociatySystem/Texture/03", () => {
            bgHandle_2.Finish();
        }, true);

        m_TechnicalCollegeTexture.load("SociatySystem/Texture/02", () => {
            bgHandle_3.Finish();
        }, true);

        m_HallTexture.load("SociatySystem/Texture/05", () => {
            bgHandle_4.Finish();
        }, true);

        m_StoreTexture.load("SociatySystem/Texture/04", () => {
            bgHandle_5.Finish();
        }, true);

        m_ActivityTexure.load("SociatySystem/Texture/06", () => {
            bgHandle_6.Finish();
        }, true);

        // Handles are committed only after all loads have been started.
        combiner.RefreshAsyncHandles();
    }

    void RefreshBtnRedShow(params object[] args) {
        // The point is looked up by path on each call instead of using a cached field.
        m_Transform.Find("Content/ButtonTable/Activity/point").gameObject.SetActive(SociatySystemModel.s_instance.CheckActivityBtnShowRed());
    }

    protected override void OnShow() {
        // ShowArgs[0] must be a boxed int, or the cast throws. Type 3 shows at once and opens the
        // tech view if the guild guide is over. Any other value shows only after the cloud
        // transition. For example, {1} goes WuEffect, then ShowSociaty, then CreateSuccessAnim(1).
        // With no args the screen shows at once.
        if (ShowArgs != null && ShowArgs.Length > 0) {
            int type = (int)ShowArgs[0];
            if (type == 3) {
                base.OnShow();
                if (GuideModel.inst.CheckSociatyGuideOver()) {
                    OnTechClick(null);
                }
                GuideDoSomething();
                StartCoroutine(
                   CreateShowRoles()
                );
            }
            else {
                WuEffect(() => {
                    ShowSociaty();
                });
            }
        }
        else{
            base.OnShow();
            GuideDoSomething();
            StartCoroutine(
                        CreateShowRoles()
                    );
        }
        // This runs on every path, including the cloud path where base.OnShow has not yet run.
        mCombiner.RefreshAsyncHandles();
    }

    void ShowSociaty() {
        base.OnShow();
        if (ShowArgs != null && ShowArgs.Length > 0) {
            int type = (int)ShowArgs[0];
            // Types 1 and 2 both pass their value on; CreateSuccessAnim picks the tip text from
            // it.
            if (type == 1) {
                CreateSuccessAnim(type);
            }
            else if (type == 2) {
                CreateSuccessAnim(type);
            }
        }
        // OpenWu dispatches CloudOpen to end the transition that WuEffect started.
        OpenWu();
        GuideDoSomething();
        StartCoroutine(
            CreateShowRoles()
            );
    }

    void GuideDoSomething() {
        // The guide receives whether the local player is chief.
        GlobalEvent.dispatch(eEventName.GuideForSociatySystemShow, SociatySystemModel.s_instance.CheckMineAmIChief());
    }

    void WuEffect(CallBack call) {
        // The mask stays up from here until CloudCloseComplete arrives and OnCloudCloseComplete
        // hides it.
        lCloudCall = call;
        mWuMask.SetActive(true);
        GlobalEvent.dispatch(eEventName.CloudViewShow, CloudFunType.LevelView);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CloudCloseComplete, OnCloudCloseComplete, true);

    }
    void OnCloudCloseComplete(params object[] args) {
        mWuMask.SetActive(false);
        // Unity's bool check on this is false once the view is destroyed, so the stored callback
        // is skipped if the view died during the transition.
        if (lCloudCall != null && this) {
            lCloudCall();
        }

    }
    void OpenWu() {
        GlobalEvent.dispatch(eEventName.CloudOpen);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // MainCompentUIClose pairs with the MainCompentUIShow sent in CombinerFinish.
        GlobalEvent.dispatch(eEventName.MainCompentUIClose);
        GlobalEvent.remove(eEventName.RefreshSociatyActRedPoint);
    }

    protected override void OnDisable() {
        base.OnDisable();
        // The temporary texture from CreateShowRoles is released here; the next show takes a new
        // one.
        if (m_renderTexture != null) RenderTexture.ReleaseTemporary(m_renderTexture);
        GlobalEvent.remove(eEventName.SociatySystemRefreshMainView, OnRefreshView);
    }

    void OnNoticeBtnClick(GameObject go) {
        // The panel text is reread from the model each time it opens.
        mDeclarationObj.SetActive(true);
        mDeclaration.setText(SociatySystemModel.s_instance.m_sociatyDeclaration);
    }

    void OnTechClick(GameObject go) {
        // Each click instantiates a new SociatyTechView under the tech root.
        GetWidgets<SociatyTechView>(m_TechnicalCollegePrefab.transform, 
            m_TechnicalCollegeRoot);
    }

    void OpenHall(GameObject _go) {
        // A new Hall widget is instantiated and initialised with null on each call.
        Hall h = GetWidgets<Hall>(m_HallPrefab.transform, m_HallRoot);
        h.OnInit(null);
    }


    void CreateSuccessAnim(int _type) {
        m_createSuccessObj.SetActive(true);
        // Type 1 uses ScriptLang_622; any other value uses ScriptLang_623.
        if (_type == 1) {
            m_createSuccessTips.text = Lang.get("ScriptLang_622");
        }
        else {
            m_createSuccessTips.text = Lang.get("ScriptLang_623");
        }
        // The tip moves to local y 250 and fades to alpha 0.5, both over 1 second. The same
        // 1-second timeout then hides the whole success object.
        iTween.MoveTo(m_createSuccessTips.gameObject, iTween.Hash("y", 250, "time", 1.0f, "islocal", true, "easeType", iTween.EaseType.linear));
        TweenAlpha.Begin(m_createSuccessTips.gameObject, 1.0f, .5f);
        SetTimeout.add(1.0f, () => {
            m_createSuccessObj.SetActive(false);
        });
    }
    void OnRefreshView(params object[] args) {
        // Also reached through SociatySystemRefreshMainView, which a successful declaration change
        // dispatches.
        m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);
        m_sociatyLv.setText(SociatySystemModel.s_instance.SociatyLv.ToString());
    }

    /// <summary>
    /// 主界面显示军团长和随机成员
    /// </summary>
    IEnumerator CreateShowRoles() {
        // Members with a nonzero m_lastQuitTime are skipped. The member whose m_position equals
        // the Chief value becomes the boss, and every other member is a candidate. If several
        // match Chief, the last one wins.
        int len = SociatySystemModel.s_instance.m_MemberList.Count;
        List<SociatySystemModel.MemberInfo> _roleInfo = new List<SociatySystemModel.MemberInfo>();
        SociatySystemModel.MemberInfo _bossInfo = null;
        int count = 0;
        for (int i = 0; i < len; i++) {
            SociatySystemModel.MemberInfo _info = SociatySystemModel.s_instance.m_MemberList[i];
            if (_info.m_lastQuitTime!=0) continue;
            if (_info.m_position == SociatyPositionLevel.Chief.GetHashCode()) {
                _bossInfo = _info;
            }
            else {
                _roleInfo.Add(_info);
            }
        }

        // More than four candidates are cut to four random ones. For example, seven candidates
        // become four, while three stay three.
        _roleInfo = SrandFivePlayer(_roleInfo);

        count = _roleInfo.Count;

        if (count == 0 && _bossInfo == null) yield return null;

        // The texture matches the screen size with point filtering and serves as both the camera
        // target and the displayed texture.
        m_renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 1);
        m_renderTexture.filterMode = FilterMode.Point;
        m_roleCamera.targetTexture = m_renderTexture;
        m_roleTexture.mainTexture = m_renderTexture;

        if (_bossInfo!=null) {
            // The chief is spawned without waiting a frame; its name label is hidden when there is
            // no chief.
            CreateOneRole(m_bossPos, GetRoleConfig(_bossInfo.m_icon));
            m_bossName.gameObject.SetActive(true);
            m_bossName.setText(_bossInfo.m_name);
        }
        else m_bossName.gameObject.SetActive(false);

        for (int i = 0; i < count; i++) {
            // Waiting one frame before each member spreads the model creation over several frames.
            // Member i uses slot i and label i.
            yield return 1;
            CreateOneRole(m_rolesPos[i], GetRoleConfig(_roleInfo[i].m_icon));
            m_roleNames[i].gameObject.SetActive(true);
            m_roleNames[i].setText(_roleInfo[i].m_name);
        }

        // Name labels from count up to index 3 are hidden. For example, count 2 hides labels 2 and
        // 3.
        for (int i = count; i < 4; i++) {
            m_roleNames[i].gameObject.SetActive(false);
        }
    }

    GameObject CreateOneRole(Transform parent, RoleConfig roleCon) {
        // The scale of 50 is applied in the callback passed to Create, not on the returned object.
        var _ex = ShowRoleEx.Create(roleCon, parent, (ex) => {
            ex.transform.localScale = new Vector3(50, 50, 50);
        });
        return _ex.gameObject;
    }

    RoleConfig GetRoleConfig(string id) {
        // The stored icon id goes through RoleSkinModel first, and the resulting id keys the
        // RoleConfig lookup.
        string _id = RoleSkinModel.inst.DataAnalysisBy(id);
        return GameConfig.get<RoleConfig>(_id);
    }

    /// <summary>
    /// 随机4个成员
    /// </summary>
    /// <param name="_list">原list</param>
    /// <returns>最多四个成员的list</returns>
    List<SociatySystemModel.MemberInfo> SrandFivePlayer(List<SociatySystemModel.MemberInfo> _list) {
        // Lists of four or fewer are returned as the same instance. Otherwise four draws are made
        // without replacement, removing each pick from _list, so the caller's list is changed.
        // Example with six: Range(0,6), then (0,5), (0,4), (0,3), with the upper bound exclusive.
        List<SociatySystemModel.MemberInfo> _srandList = new List<SociatySystemModel.MemberInfo>();
        if (_list.Count <= 4) {
            return _list;
        }
        var _RandM = 0;
        var _RandN = 0;
        for (int i = 0; i < 4; i++) {
            _RandM = _list.Count;
            _RandN = UnityEngine.Random.Range(0, _RandM);
            _srandList.Add(_list[_RandN]);
            _list.RemoveAt(_RandN);
        }
        return _srandList;
    }

    void OnChangeDeclaration(GameObject go) {
        // Only the chief can open the editor; for anyone else the click does nothing.
        bool _bool = SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo);
        if (_bool) {
            ChangeDeclaration();
        }
    }

    void ChangeDeclaration() {
        // Each call adds a new editor instance under mDeclarationRoot; Cancel, Close and a
        // successful send destroy it.
        GameObject _go = NGUITools.AddChild(mDeclarationRoot, mChangeDeclarationObj);
        _go.SetActive(true);
        _go.transform.Find("Content/tittle").GetComponent<FUILabel>().text = Lang.get("Army_changeArmySensitive");
        UIInput _input = _go.transform.Find("Content/content").GetComponent<UIInput>();
        // Taiwan, Chinese and Vietnamese texts are limited to 50 characters and others to 100. The
        // counter and the OK check below use the same limit.
        if (Main.inst.LangType == Lang.EType.TW || Main.inst.LangType == Lang.EType.zh || Main.inst.LangType == Lang.EType.VN)
            _input.characterLimit = 50;
        else _input.characterLimit = 100;
        FUILabel _inputLabel = _go.transform.Find("Content/content/inputLabel").GetComponent<FUILabel>();
        // The hint shows the current declaration followed by the ScriptLang_471 text.
        _input.defaultText = SociatySystemModel.s_instance.m_sociatyDeclaration + Lang.get("ScriptLang_471");

        UILabel _Label = _go.transform.Find("Content/Label").GetComponent<UILabel>();
        _input.m_TextChangeCallBack = delegate () {
            // The counter shows the characters left. For example, with a limit of 50 and 12 typed,
            // it shows 38. It is called once right away so the label starts filled.
            _Label.text = Lang.get("Army_inputTips", (_input.characterLimit - _input.value.Length).ToString());
            _inputLabel.supportEncoding = true;
        };
        _input.m_TextChangeCallBack();
        _go.transform.Find("Content/OK").GetComponent<FUIButton>().OnClickCallback = delegate (GameObject _ok) {
            // Over the limit is rejected, then empty text, then texts with denied words; only
            // what passes all three is sent.
            if (_input.value.Length > _input.characterLimit) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips12"), Vector3.zero);
                return;
            }
            string _targetDeclaration = _input.value;
            if (string.IsNullOrEmpty(_targetDeclaration)) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips26"), Vector3.zero);
            }
            else {
                // Reached only for non-empty text within the limit.
                Log.l("军团宣言：", _targetDeclaration);
                if (GameUtils.HasDenyWord(_targetDeclaration)) {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips13"), Vector3.zero);
                }
                else
                GameNetBase.getNet<SociatySystemNet>().OnChangeSociayInfo(SociatySystemModel.s_instance.m_sociatyID,
                           SociatySystemModel.s_instance.m_sociatyIcon, SociatySystemModel.s_instance.m_positionNameStream,
                           _targetDeclaration, () => {
                               // The model, label and refresh event update only in the server
                               // success callback, so the editor stays open until the change is
                               // confirmed.
                               SociatySystemModel.s_instance.m_sociatyDeclaration = _targetDeclaration;
                               Destroy(_go);
                               mDeclaration.setText(SociatySystemModel.s_instance.m_sociatyDeclaration);
                               GlobalEvent.dispatch(eEventName.SociatySystemRefreshMainView);
                           });
            }
        };

        _go.transform.Find("Content/Cancel").GetComponent<FUIButton>().OnClickCallback = delegate (GameObject _cancel) {
            // Cancel and the close button both discard the edit without sending.
            Destroy(_go);
        };
        _go.transform.Find("Content/CloseButton").GetComponent<FUIButton>().OnClickCallback = delegate (GameObject _close) {
            Destroy(_go);
        };

    }

    void OnDonate(params object[] args) {
        // Re-evaluated on each TechDonate event, so the point clears once no donate times are
        // left.
        mTechRedPoint.SetActive(SociatySystemModel.s_instance.HasDonateTimes());
    }

    void onReconnect(params object[] args) {
        // Only acts while the declaration panel is open. The nested callbacks force bag,
        // resources, role info and guild info to load in that order, and only then are the editor
        // children cleared and the text refreshed.
        if (!mDeclarationObj.activeInHierarchy) return;

        GameNetBase.getNet<BagNet>().BagNetInit(() => {
            GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(() => {
                GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, (ErlArray erlarr) => {
                    GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(() => {
                        Utils.clearChildImmediate(mDeclarationRoot.transform);
                        mDeclaration.setText(SociatySystemModel.s_instance.m_sociatyDeclaration);
                    });
                });

            });
        });
    }

    public void ShowTitle(bool b) {
        // Shows or hides the resource title bar.
        m_TittleRoot.SetActive(b);
    }

    void OpenSelectView(GameObject go) {
        // The chooser is created only when GetShakaInfo calls back, so it opens after that reply.
        CallBack call = () => {
            var _ex = GetWidgets<SociatyChooseActivity>(m_ChooseActivityPrefab.transform, m_AcitivityRoot);
            _ex.InitItems(OpenActivityView);
        };

        // With armyBoss open, the chain runs only when GetBossList returns a bool; any other
        // result means the chooser never opens. The trial, summon and feast requests run alongside
        // and nothing waits for them. Feast is requested only when its function is open.
        if (SociatySystemModel.s_instance.CheckSociatyActOpen(eSociatyActivity.armyBoss)) {
            GameNetBase.getNet<ArmyBossNet>().GetBossList((object result) => {
                if (result is bool) {
                    GameNetBase.getNet<ArmyBossNet>().GetInitInfo((object r) => {
                        GameNetBase.getNet<SociatySystemNet>().GetShakaInfo(call);
                    });
                }
            });

            // 获取试炼信息
            GameNetBase.getNet<ArmyTrialNet>().LevelGetInfo(null);
            GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(true, null);

            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.armyFeast)) {
                GameNetBase.getNet<ArmyFeastNet>().GetInfo(() => {
                    // 获取其他玩家的信息
                    GameNetBase.getNet<ArmyFeastNet>().GetOtherRole(null);
                    GameNetBase.getNet<ArmyFeastNet>().GetAwardInfo(null);
                });
            }

        }
        else {
            // Without armyBoss, shaka info leads straight to the chooser, and feast info is
            // requested whether or not its function is open.
            GameNetBase.getNet<ArmyTrialNet>().LevelGetInfo(null);
            GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(true, null);
            GameNetBase.getNet<SociatySystemNet>().GetShakaInfo(call);
            GameNetBase.getNet<ArmyFeastNet>().GetInfo(() => {
                GameNetBase.getNet<ArmyFeastNet>().GetOtherRole(null);
                GameNetBase.getNet<ArmyFeastNet>().GetAwardInfo(null);
            });
        }
    }

    void OpenActivityView(string key) {
        // Unknown keys do nothing.
        switch (key) {
            case "shaka":
                // The shaka view is instantiated only after fresh shaka info arrives.
                GameNetBase.getNet<SociatySystemNet>().GetShakaInfo(() => {
                    var _ex = GetWidgets<ShakaEpiphanyView>(m_ShakaEpiphanyPrefab.transform, m_AcitivityRoot);
                });
                break;
            case "armyBoss":
                    var syncBossEvent = new SyncUiEvent();
                    // For the boss, a new event closes this view once the boss view's event
                    // completes. The trial and feast cases below reuse their own event for the
                    // close instead.
                    syncBossEvent.Combiner.AddCompletionCall(() => {
                        SyncUiEvent e = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.SociatySystemClose, e);
                        e.TryFinish();
                    });
                    GlobalEvent.dispatch(eEventName.ArmyBossViewShow, syncBossEvent);
                    syncBossEvent.TryFinish();
                break;
            case "armyTrial":
                    var syncTrialEvent = new SyncUiEvent();

                    syncTrialEvent.Combiner.AddCompletionCall(() => {
                        GlobalEvent.dispatch(eEventName.SociatySystemClose, syncTrialEvent);
                    });
                    GlobalEvent.dispatch(eEventName.ArmyTrialViewShow, syncTrialEvent);
                    syncTrialEvent.TryFinish();
                break;
            case "armyFeast":
                    SyncUiEvent syncEvent = new SyncUiEvent();
                    syncEvent.Combiner.AddCompletionCall(() => {
                        GlobalEvent.dispatch(eEventName.SociatySystemClose, syncEvent);
                    });
                    GlobalEvent.dispatch(eEventName.ArmyFeastViewShow, syncEvent);
                    syncEvent.TryFinish();
                break;
        }
    }

    public void OpenActivityByType(int type) {
        // Only type 1 is mapped, to shaka; other values are ignored.
        switch (type) {
            case 1:
                OpenActivityView("shaka");
                break;
        }
    }

    void CheckGuildFightState() {
        // The returned value is used as the delay before the next visibility check. The contains
        // test keeps repeated calls from stacking timers, and the button is also updated right
        // away.
        float time = GuildFightModel.inst.CheckOpen();
        if (time > 0 && !GuildFightModel.inst.openHistory) {
            if(!SetTimeout.contains(SetGuildFightObjShow))
                SetTimeout.add(time, SetGuildFightObjShow);

        }
        SetGuildFightObjShow();
    }

    void SetGuildFightObjShow() {
        // The guard covers a timer that fires after the view is destroyed or hidden. The button
        // needs both model visibility and the function open, but info is fetched whenever it is
        // visible.
        if (this && gameObject.activeSelf) {
            bool visible = GuildFightModel.inst.IsVisible();
            bool isOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuildFight);

            mGuildFightBtn.gameObject.SetActive(visible & isOpen);
            if (visible) {
                GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(() => {
                    GuildFightInfoShow();
                });
            }
        }
    }

    void GuildFightInfoShow() {
        // The state text and red point come from the model after the info fetch.
        guildState.setText(GuildFightModel.inst.GetStateDesc());
        guildRedPoint.gameObject.SetActive(GuildFightModel.inst.CheckGuildFightRedPoint());

        // When a state change is pending, info is refetched after that delay and this method runs
        // again, so the label follows each state change.
        if (GuildFightModel.inst.GetChangeStateTime() > 0) {
            DelayRun(GuildFightModel.inst.GetChangeStateTime(), () => {
                CallBack call = () => {
                    GuildFightInfoShow();
                };
                GlobalEvent.dispatch(eEventName.GetGuildFightInfo, call);
            });
        }
    }

    void OnClickGuildFight(GameObject go) {
        // The click time is recorded first, and the red point is rechecked only when
        // IsShowRedPoint is 2.
        GuildFightModel.inst.RecordTime();
        if (GuildFightModel.inst.IsShowRedPoint == 2) guildRedPoint.gameObject.SetActive(GuildFightModel.inst.CheckGuildFightRedPoint());
        CallBack call = () => {
            GuildFightModel.inst.CheckOpen();
            // Fresh info decides the view. Outside makeWar the apply view opens with this view as
            // argument. In makeWar the fight view opens and this view closes on the same event,
            // which is finished last.
            if (GuildFightModel.inst.applyData.state!=GFStateType.makeWar) {
                GlobalEvent.dispatch(eEventName.GuildFightApplyShow, this);
            } else {
                SyncUiEvent e = new SyncUiEvent();
                GlobalEvent.dispatch(eEventName.GuildFightViewShow, e);
                GlobalEvent.dispatch(eEventName.SociatySystemClose, e);
                e.TryFinish();
            }
        };        
        GlobalEvent.dispatch(eEventName.GetGuildFightInfo, call);
    }
}
