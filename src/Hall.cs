/*
 * Shows the player's legion (sociaty) hall. It fills a header from SociatySystemModel, a sortable
 * grid of member items and a row of action buttons chosen by the player's position. OnInit fetches
 * fresh data from SociatySystemNet and then calls initData, which either rebuilds the member list
 * or, while the legion is Releasing, shows a dissolve countdown driven by InvokeRepeating.
 * GlobalEvent handlers registered in Start add, remove or refresh members and must be removed in
 * Dispose. Member items are kept in m_itemGameObjectDic keyed by uid, so add, refresh and remove
 * calls can find the same GameObject again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// View widget for the legion hall. Most state lives in the SociatySystemModel singleton, and this
/// class mostly renders it and writes back changes after network callbacks.
/// </summary>
public class Hall : BaseViewWidgets
{
    /// <summary>
    /// Root of the whole window; tip and rule widgets opened from the level help button are
    /// parented here.
    /// </summary>
    private GameObject m_content;
    /// <summary>关闭按钮</summary>
    private FUIButton m_CloseButton;

    /// <summary>头像Grid</summary>
    private UIGrid m_UIGrid;
    /// <summary>按钮Grid</summary>
    private UIGrid m_ButtonUIGrid;
    /// <summary>按钮prefab</summary>
    private GameObject m_ButtonPrefab;
    /// <summary>队员头像prefab</summary>
    private GameObject m_itemPrefab;
    /// <summary>军团头像图片</summary>
    public FUITexture m_sociatyIcon;
    /// <summary>军团名称label</summary>
    public FUILabel m_sociatyName;
    /// <summary>军团等级label</summary>
    private FUILabel m_sociatyLevel;
    /// <summary>军团排名</summary>
    private FUILabel m_sociatyRank;
    /// <summary>军团队员个数</summary>
    private FUILabel m_sociatyMemberCount;
    /// <summary>军团科技label</summary>
    private FUILabel m_sociatyContribution;
    /// <summary>军团宣言label</summary>
    private FUILabel m_sociatyDeclaration;
    /// <summary>队员信息根节点</summary>
    private GameObject m_SociatyRoleInfoRoot;
    /// <summary>队员信息prefab</summary>
    private GameObject m_SociatyRoleInfoPrefab;
    /// <summary>申请信息prefab</summary>
    private GameObject m_SociatyApplyInfoView;
    /// <summary>招募信息prefab</summary>
    private GameObject m_SociatyRecruitInfo;
    /// <summary>等级进度条</summary>
    private FUIProgress m_expProgress;
    /// <summary>经验值</summary>
    private FUILabel m_expProgressCount;
    /// <summary>满级提示</summary>
    private GameObject m_expProgressCountMaxTip;
    /// <summary>解散军团widget</summary>
    private GameObject m_ReleaseSociatyWidget;
    /// <summary>军团基础信息</summary>
    private GameObject m_SociatyBaseInfoRoot;
    /// <summary>
    /// Template for the base-info widget, taken from ViewInfo.TransfDic in Awake; BaseInfo creates
    /// at most one instance under m_SociatyBaseInfoRoot and reuses it by name.
    /// </summary>
    private GameObject m_SociatyBaseInfoPrefab;
    /// <summary>整个内容区域</summary> 
    private GameObject m_infoContent;
    /// <summary>队员头像物体字典</summary>
    public Dictionary<string, GameObject> m_itemGameObjectDic = new Dictionary<string, GameObject>();

    //军团tips
    /// <summary>下一等级预计增加队员个数</summary>
    private FUILabel m_lblHelpNextLvMemberCount;
    /// <summary>
    /// Tip panel shown only while the tech help button is held down; see OnTipsTechHelpPress.
    /// </summary>
    private GameObject m_tipsTechHelp;
    /// <summary>
    /// Looked up in Awake but not read elsewhere in this class.
    /// </summary>
    private GameObject m_tipsLvHelp;
    /// <summary>
    /// Uses onPressCallBack rather than a click callback, so the tip can follow the press and
    /// release state.
    /// </summary>
    private FUIButton m_tipsTechHeplBtn;
    /// <summary>
    /// Opens the SociatyActiveRule widget on click.
    /// </summary>
    private FUIButton m_tipsLvHelpBtn;

    /// <summary> 主tran </summary>
    private Transform m_Transform;
    /// <summary> 申请好友提示 </summary>
    private GameObject m_applyBtnRedPoint;

    /// <summary>
    /// Set only when InitButton builds the quit button while the legion has exactly one member, so
    /// it holds the button whose label was switched to the dissolve text.
    /// </summary>
    private FUIButton m_quitButton;

    /// <summary>
    /// Resolves every child reference by fixed hierarchy paths, so renaming or moving a node in the
    /// prefab makes the matching Find return null and the following call throw.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Cached because Awake makes many Find calls on it.
        m_Transform = transform;

        m_content = m_Transform.Find("Content").gameObject;
        // M_mask is declared outside this class; only its assignment is shown here.
        M_mask = m_Transform.Find("Mask").gameObject;
        m_CloseButton = m_Transform.Find("Content/Buttones/CloseButton").GetComponent<FUIButton>();

        m_ButtonPrefab = m_Transform.Find("Content/ButtonPrefab").gameObject;
        // The button and item templates are hidden so that only the clones made by
        // NGUITools.AddChild appear; each clone is activated explicitly after creation.
        m_ButtonPrefab.SetActive(false);
        m_itemPrefab = m_Transform.Find("Content/itemPrefab").gameObject;
        m_itemPrefab.SetActive(false);

        m_infoContent = m_Transform.Find("Content/content").gameObject;

        m_sociatyIcon = m_Transform.Find("Content/content/sociatyInfo/sociatyIcon").GetComponent<FUITexture>();
        m_sociatyName = m_Transform.Find("Content/content/sociatyInfo/labels/sociatyName").GetComponent<FUILabel>();
        m_sociatyLevel = m_Transform.Find("Content/content/sociatyInfo/sociatyLevel").GetComponent<FUILabel>();
        m_sociatyRank = m_Transform.Find("Content/content/sociatyInfo/sociatyRank/sociatyRank").GetComponent<FUILabel>();
        m_sociatyMemberCount = m_Transform.Find("Content/content/sociatyInfo/sociatyMemberCount/count").GetComponent<FUILabel>();
        m_sociatyContribution = m_Transform.Find("Content/content/sociatyInfo/sociatyContribution/techName").GetComponent<FUILabel>();
        m_sociatyDeclaration = m_Transform.Find("Content/content/sociatyInfo/back/sociatyDeclaration").GetComponent<FUILabel>();
        m_expProgress = m_Transform.Find("Content/content/sociatyInfo/sociatyLevel/progress").GetComponent<FUIProgress>();
        m_expProgressCount = m_Transform.Find("Content/content/sociatyInfo/sociatyLevel/progress/count").GetComponent<FUILabel>();
        m_expProgressCountMaxTip = m_Transform.Find("Content/content/sociatyInfo/sociatyLevel/progress/tip").gameObject;

        m_UIGrid = m_Transform.Find("Content/content/sortItem/UIGrid").GetComponent<UIGrid>();
        m_ButtonUIGrid = m_Transform.Find("Content/content/ButtonUIGrid").GetComponent<UIGrid>();
        m_SociatyRoleInfoRoot = m_Transform.Find("Content/SociatyRoleInfoRoot").gameObject;
        // RoleInfo and BaseInfo templates come from TransfDic by indexer, while the apply, recruit
        // and rule templates use DicGet.
        m_SociatyRoleInfoPrefab = this.ViewInfo.TransfDic["RoleInfo"].gameObject;

        m_SociatyApplyInfoView = this.ViewInfo.DicGet("ApplyInfoView").gameObject;
        m_SociatyBaseInfoRoot = m_Transform.Find("Content/SociatyBaseInfoRoot").gameObject;
        m_SociatyBaseInfoPrefab = this.ViewInfo.TransfDic["BaseInfo"].gameObject;

        m_SociatyRecruitInfo = this.ViewInfo.DicGet("RecruitInfo").gameObject;

        m_ReleaseSociatyWidget = m_Transform.Find("Content/ReleaseSociatyWidget").gameObject;
        // Starts hidden; InitReleaseSociatyWidget shows it only when the legion is in the
        // Releasing state.
        m_ReleaseSociatyWidget.SetActive(false);

        m_tipsTechHelp = m_Transform.Find("Content/content/Tips/tipTech").gameObject;
        m_tipsTechHeplBtn = m_Transform.Find("Content/content/Tips/tipTechHelpBtn").GetComponent<FUIButton>();
        m_tipsLvHelp = m_Transform.Find("Content/content/Tips/tipLv").gameObject;
        m_tipsLvHelpBtn = m_Transform.Find("Content/content/Tips/tipLvHelpBtn").GetComponent<FUIButton>();
        // Same node path as tipTech/tipLabel used by OnTipsTechHelpPress, so the text set here in
        // OnInitBaseInfo is overwritten while the tech help button is held.
        m_lblHelpNextLvMemberCount = m_Transform.Find("Content/content/Tips/tipTech/tipLabel").GetComponent<FUILabel>();
    }
    /// <summary>
    /// Registers four GlobalEvent handlers; each is removed in Dispose, so adding a handler here
    /// needs a matching remove there.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // A batch of new members arrives as a list in args[0]; see OnAddMembers.
        GlobalEvent.add(eEventName.SociatySystemAddMemters, OnAddMembers);
        GlobalEvent.add(eEventName.SociatySystemReMoveMemter, OnReMoveMember);

        m_CloseButton.OnClickCallback = (_go) => { Close(); };

        // Press handler receives a bool: true on press, false on release.
        m_tipsTechHeplBtn.onPressCallBack = OnTipsTechHelpPress;
        m_tipsLvHelpBtn.OnClickCallback = OnTipsLvHelpClick;

        // When the player is removed from the legion by others, the view closes and the main UI
        // returns.
        GlobalEvent.add(eEventName.SociatySystemBeQuit, SociatySystemBeQuit);

        // A position change rebuilds everything through OnInit, because buttons and kick rights
        // depend on positions.
        GlobalEvent.add(eEventName.SociatySystemPositionChanged, PositionChanged);

    }

    /// <summary>
    /// Removes the handlers registered in Start before the base disposal.
    /// </summary>
    public override void Dispose()
    {
        GlobalEvent.remove(eEventName.SociatySystemBeQuit, SociatySystemBeQuit);
        GlobalEvent.remove(eEventName.SociatySystemAddMemters, OnAddMembers);
        GlobalEvent.remove(eEventName.SociatySystemReMoveMemter, OnReMoveMember);
        GlobalEvent.remove(eEventName.SociatySystemPositionChanged, PositionChanged);

        //解散军团重开客户端后，间隔的时间按照解散军队的先后顺序来
        if (SociatySystemModel.s_instance.m_sociatyState.Equals((int)SociatySystemModel.SociatyState.Releasing) && !SetTimeout.contains(SociatySystemModel.s_instance.OnSetSociatyNameNull))
            SetTimeout.add(SociatySystemModel.s_instance.m_realseRemaintime, SociatySystemModel.s_instance.OnSetSociatyNameNull);
        base.Dispose();
    }
    /// <summary>
    /// Keeps the red point on the audit-apply button in step with the model flag every frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Null when the current position's button set has no audit-apply button (positions 4 and
        // 5) or before InitButton runs.
        if (m_applyBtnRedPoint != null)
        {
            m_applyBtnRedPoint.SetActive(SociatySystemModel.s_instance.m_hasApplyInfo);
        }
    }

    /// <summary>
    /// Requests legion info from the server and builds the view in the callback. An optional
    /// callback runs after that, for example to dispatch SociatyCancelReleaseEnd after a release is
    /// cancelled.
    /// </summary>
    public void OnInit(CallBack _callback = null)
    {
        GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(() =>
        {
            // If a new chief name is pending and the guide is running with stage data, the hall is
            // hidden and a message box announces the new chief before the data is drawn.
            if (!string.IsNullOrEmpty(SociatySystemModel.s_instance.m_whoGetChief) && GuideModel.RUN_GUIDE && GuideModel.inst.CurStageData != null)
            {

                gameObject.SetActive(false);

                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    title = Lang.get("Army_tips1"),
                    content = Lang.get("Army_tips2") + SociatySystemModel.s_instance.m_whoGetChief,
                    btns = Lang.get("RisesStageView_Ok"),
                    callback = (types, args1) =>
                    {
                        // Only button index 0 clears the pending chief name, closes the box,
                        // builds the data and shows the hall again; other indexes leave the hall
                        // hidden.
                        if (types == 0)
                        {
                            SociatySystemModel.s_instance.m_whoGetChief = "";
                            GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            initData();
                            this.gameObject.SetActive(true);
                        }
                    }
                });

            }
            else
            {
                initData();
            }

            // Runs right after the message box is dispatched, not after the user confirms it, so
            // the callback can run while the hall is still hidden.
            if (_callback != null)
                _callback();

        });
    }

    /// <summary>
    /// Redraws only the header (icon, name, level, exp bar, rank, member count, tech and
    /// declaration) and does nothing unless the state is NoJoin or Join. RemoveMember calls it on
    /// its own to update the member count without rebuilding the list.
    /// </summary>
    public void OnInitBaseInfo()
    {
        if (SociatySystemModel.s_instance.m_sociatyState.Equals((int)SociatySystemModel.SociatyState.NoJoin) ||
            SociatySystemModel.s_instance.m_sociatyState.Equals((int)SociatySystemModel.SociatyState.Join))
        {
            // The icon id is looked up in BadgeConfig, and its icon field is the texture name to
            // load.
            string _iconSpriteName = GameConfig.get<BadgeConfig>(SociatySystemModel.s_instance.m_sociatyIcon).icon;
            m_sociatyIcon.load(_iconSpriteName);
            m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);

            int _sociatyLv = 0;
            _sociatyLv = SociatySystemModel.s_instance.SociatyLv;
            // Clamped to at least 1, so a model level of 0 is shown as Lv.1; the text carries NGUI
            // colour tags around each part.
            _sociatyLv = Mathf.Clamp(_sociatyLv, 1, int.MaxValue);
            m_sociatyLevel.setText("[9f6431]Lv.[-][582c07]" + _sociatyLv + "[-]");

            // At or past the maximum exp, the bar is pinned full (1 of 1) and the numeric label is
            // swapped for the max tip.
            if (SociatySystemModel.s_instance.SociatyMaxExp <= SociatySystemModel.s_instance.m_exp)
            {

                m_expProgress.SetMaxValue(1);
                m_expProgress.SetValue(1);
                m_expProgressCount.gameObject.SetActive(false);
                m_expProgressCountMaxTip.gameObject.SetActive(true);
            }
            else
            {
                // Otherwise the bar runs from 0 to the next level's exp, for example m_exp 300 and
                // nextLvExp 500 give a bar at 300 of 500 and the label 300/500.
                int nextLvExp = SociatySystemModel.s_instance.NextLvExp();

                float _exp = (1f * SociatySystemModel.s_instance.m_exp) / nextLvExp;

                m_expProgress.SetMaxValue(nextLvExp);
                m_expProgress.SetValue(SociatySystemModel.s_instance.m_exp);
                m_expProgressCount.text = SociatySystemModel.s_instance.m_exp + "/" + nextLvExp;
                m_expProgressCount.gameObject.SetActive(true);
                m_expProgressCountMaxTip.gameObject.SetActive(false);
            }

            // Below the top level the tip shows how many members the next level allows; at the top
            // level it shows the member cap instead.
            if (SociatySystemModel.s_instance.SociatyLv < SociatySystemModel.s_instance.SociatyMaxLv)
            {
                m_lblHelpNextLvMemberCount.text = Lang.get("ScriptLang_463", SociatySystemModel.s_instance.GetNextLvMemberCount().ToString());
            }
            else
            {
                m_lblHelpNextLvMemberCount.text = Lang.get("ScriptLang_464", SociatySystemModel.s_instance.GetMemberCountMax().ToString());
            }

            // When the rank string equals that fixed value, the localized noAddRank text is shown
            // in its place.
            string _rankValue = SociatySystemModel.s_instance.m_sociatyRank.Equals("10000000") ? Lang.get("noAddRank") : SociatySystemModel.s_instance.m_sociatyRank;
            m_sociatyRank.setText(_rankValue);

            // Shown as current members over the cap, for example 12/30.
            m_sociatyMemberCount.setText(SociatySystemModel.s_instance.m_MemberList.Count + "/" + SociatySystemModel.s_instance.MemberCountMax);

            // A skill id of 0 means no tech is chosen and shows the noLockedFuncation text; any
            // other id is looked up in TechEffectConfig by its string form.
            if (SociatySystemModel.s_instance.m_sociatySkill != 0)
            {
                TechEffectConfig _choseSkillConfig = Config.get<TechEffectConfig>(SociatySystemModel.s_instance.m_sociatySkill.ToString());
                m_sociatyContribution.setText(_choseSkillConfig.name);
            }
            else
            {
                m_sociatyContribution.setText(Lang.get("noLockedFuncation"));
            }
            m_sociatyDeclaration.setText(SociatySystemModel.s_instance.m_sociatyDeclaration);
        }
    }

    /// <summary>
    /// Rebuilds the view from the model. Member items and the dictionary are cleared first, so
    /// every member gets a fresh item.
    /// </summary>
    private void initData()
    {
        Utils.clearChild(m_UIGrid.transform);
        m_itemGameObjectDic.Clear();
        // NoJoin and Join both draw the normal hall; Releasing draws only the dissolve countdown.
        if (SociatySystemModel.s_instance.m_sociatyState.Equals((int)SociatySystemModel.SociatyState.NoJoin) ||
            SociatySystemModel.s_instance.m_sociatyState.Equals((int)SociatySystemModel.SociatyState.Join))
        {
            OnInitBaseInfo();
            // The buttons depend on the player's own position, taken from MyMemberInfo.
            InitButton(SociatySystemModel.s_instance.MyMemberInfo.m_position);
            int count = SociatySystemModel.s_instance.m_MemberList.Count;
            // Sorted by position ascending, then contribution descending, and written back to the
            // model list. For example positions 3,1,3 with contributions 10,5,40 give the order
            // pos1, pos3/40, pos3/10. The count taken before sorting still matches, because
            // sorting keeps every element.
            SociatySystemModel.s_instance.m_MemberList = SociatySystemModel.s_instance.m_MemberList.OrderBy(value => value.m_position).ThenByDescending(value => value.m_contribution).ToList();
            for (int i = 0; i < count; ++i)
            {
                AddOneMember(SociatySystemModel.s_instance.m_MemberList[i]);
            }
            // The grid is repositioned after all items are added, then enabled so it keeps laying
            // out children.
            m_UIGrid.Reposition();
            m_UIGrid.enabled = true;
        }
        else if (SociatySystemModel.s_instance.m_sociatyState.Equals((int)SociatySystemModel.SociatyState.Releasing))
        {
            InitReleaseSociatyWidget();
            // Starts the one-second countdown tick; it is cancelled when the release is cancelled.
            InvokeRepeating("StartInvoke", 0f, 1f);
        }
    }
    /// <summary>
    /// 队员Item
    /// </summary>
    private void ItemInit(GameObject _go, SociatySystemModel.MemberInfo _info)
    {
        // Fills the labels first; the code below then wires the kick button and the item click on
        // the same object.
        OnRefreshItemData(_info, _go);
        FUIButton _btn = _go.transform.Find("button").GetComponent<FUIButton>();
        if (null != _btn)
        {
            // Kick is offered only when the target is not the player, the player's position number
            // is lower than the target's, and the player's position number is lower than
            // EliteSoldier's value. OnRefreshItemData repeats the same test for visibility.
            if (UserInfoModel.inst.Uid.Equals(_info.m_uid) ||
                !(SociatySystemModel.s_instance.MyMemberInfo.m_position < _info.m_position) ||
                !(SociatySystemModel.s_instance.MyMemberInfo.m_position < SociatyPositionLevel.EliteSoldier.GetHashCode()))
            {
                _btn.gameObject.SetActive(false);
            }
            else
            {
                _btn.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_remove"));
                // Confirmation uses button index 0 for cancel; any other index sends the kick, and
                // RemoveMember runs only in the server callback.
                _btn.OnClickCallback = (_clicked) =>
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow,
                        new MessageBoxInfo
                        {
                            content = Lang.get("Army_removeTips"),
                            btns = Lang.get("cancelOrSure"),
                            callback = (types, args1) =>
                            {
                                if (types == 0)
                                {
                                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                                }
                                else
                                {
                                    GameNetBase.getNet<SociatySystemNet>().OnKickOutPlayer(_info.m_uid, () =>
                                    {
                                        RemoveMember(_info);
                                    });
                                }
                            }
                        });
                };
            }
        }
        // Clicking the item opens member details. A single SociatyRoleInfo widget, found by its
        // name under the root, is created once and reused, then refilled with this member.
        UIEventListener.Get(_go).onClick = (_clicked) =>
        {
            SociatyRoleInfo _roleInfo = null;
            Transform roleInfoTranform = m_SociatyRoleInfoRoot.transform.Find("SociatyRoleInfo");
            if (null == roleInfoTranform)
            {
                _roleInfo = RootView.GetWidgets<SociatyRoleInfo>(m_SociatyRoleInfoPrefab.transform, m_SociatyRoleInfoRoot.transform);
                roleInfoTranform = _roleInfo.transform;
                // The name is set so the Find above finds this instance on later clicks instead of
                // creating another.
                roleInfoTranform.name = "SociatyRoleInfo";
            }
            else
            {
                _roleInfo = roleInfoTranform.GetComponent<SociatyRoleInfo>();
            }
            roleInfoTranform.gameObject.SetActive(true);
            _roleInfo.OnInit(_info, this);
        };
    }

    /// <summary>
    /// Rebuilds the action buttons for a position number. Positions 1 and 2 get base info, audit
    /// apply, recruit and quit; position 3 gets base info, audit apply and quit; positions 4 and 5
    /// get base info and quit; any other value gets none.
    /// </summary>
    private void InitButton(int _level)
    {
        int count = m_ButtonUIGrid.transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            // Old buttons are hidden and then cleared before new ones are added, so the grid lays
            // out only the buttons built for this position.
            m_ButtonUIGrid.transform.GetChild(i).gameObject.SetActive(false);
        }
        Utils.clearChildImmediate(m_ButtonUIGrid.transform);
        GameObject _go = null;
        // Reset so Update stops driving a red point that belonged to a removed button; it is set
        // again only when an audit-apply button is created.
        m_applyBtnRedPoint = null;
        if (_level.Equals(1) || _level.Equals(2))
        {
            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_baseInfo"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = BaseInfo;

            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_auditApply"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = CheckApply;
            // The audit-apply button's red point is kept so Update can show it whenever the model
            // reports pending applications.
            m_applyBtnRedPoint = _go.transform.Find("redPoint").gameObject;

            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_recruit"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = RecruitmentInfo;

            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            FUILabel quitLabel = _go.transform.Find("Label").GetComponent<FUILabel>();
            quitLabel.setText(Lang.get("Army_exit"));
            // With one member, quitting means dissolving, so the label changes and the button is
            // remembered; OnAddMembers changes the label back once members join.
            if (SociatySystemModel.s_instance.m_MemberList.Count.Equals(1))
            {
                quitLabel.setText(Lang.get("Army_dissolve"));
                this.m_quitButton = _go.transform.GetComponent<FUIButton>();
            }
            // QuitSociaty checks the member count again itself, so it picks dissolve or quit on
            // its own.
            _go.transform.GetComponent<FUIButton>().OnClickCallback = QuitSociaty;
        }
        else if (_level.Equals(3))
        {
            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_baseInfo"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = BaseInfo;

            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_auditApply"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = CheckApply;
            m_applyBtnRedPoint = _go.transform.Find("redPoint").gameObject;

            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_exit"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = QuitSociaty;
        }
       else if (_level.Equals(4) || _level.Equals(5))
        {
            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_baseInfo"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = BaseInfo;

            _go = NGUITools.AddChild(m_ButtonUIGrid.gameObject, m_ButtonPrefab);
            _go.SetActive(true);
            _go.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_exit"));
            _go.transform.GetComponent<FUIButton>().OnClickCallback = QuitSociaty;
        }
        m_ButtonUIGrid.Reposition();
    }

    /// <summary>
    /// Opens the base-info widget, creating it once under m_SociatyBaseInfoRoot and reusing it by
    /// the name SociatyBaseInfo afterwards. onReconnect clears this root, so the next call creates
    /// it again.
    /// </summary>
    private void BaseInfo(GameObject _go)
    {
        SociatyBaseInfo _baseInfo = null;
        Transform baseInfoTranform = m_SociatyBaseInfoRoot.transform.Find("SociatyBaseInfo");
        if (null == baseInfoTranform)
        {
            _baseInfo = RootView.GetWidgets<SociatyBaseInfo>(m_SociatyBaseInfoPrefab.transform, m_SociatyBaseInfoRoot.transform);
            baseInfoTranform = _baseInfo.transform;
            baseInfoTranform.name = "SociatyBaseInfo";
        }
        else
        {
            _baseInfo = baseInfoTranform.GetComponent<SociatyBaseInfo>();
        }
        baseInfoTranform.gameObject.SetActive(true);
        _baseInfo.OnInit(this);
    }

    /// <summary>
    /// Asks, through the SociatySystemApplyInfo event, for this legion's applications; the callback
    /// then creates a new SociatyApplyInfo widget under the base-info root each time.
    /// </summary>
    private void CheckApply(GameObject _go)
    {
        CallBack _finishCallBack = () =>
        {
            SociatyApplyInfo _applyInfo = RootView.GetWidgets<SociatyApplyInfo>(m_SociatyApplyInfoView.transform, m_SociatyBaseInfoRoot.transform);
        };
        GlobalEvent.dispatch(eEventName.SociatySystemApplyInfo, SociatySystemModel.s_instance.m_sociatyID, _finishCallBack);
    }

    /// <summary>
    /// Same pattern as CheckApply, for recruitment info and a new SociatyRecruitInfo widget.
    /// </summary>
    private void RecruitmentInfo(GameObject _go)
    {
        CallBack _finishCallBack = () =>
        {
            SociatyRecruitInfo _recruit = RootView.GetWidgets<SociatyRecruitInfo>(m_SociatyRecruitInfo.transform, m_SociatyBaseInfoRoot.transform);
        };
        GlobalEvent.dispatch(eEventName.SociatySystemGetRecuitment, SociatySystemModel.s_instance.m_sociatyID, _finishCallBack);
    }

    /// <summary>
    /// Hides the main content while a confirmation box is open; each cancel path shows it again.
    /// </summary>
    private void QuitSociaty(GameObject _go)
    {
        m_infoContent.SetActive(false);
        // With one member the box offers dissolving; otherwise it offers leaving.
        if (SociatySystemModel.s_instance.m_MemberList.Count.Equals(1))
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                title = Lang.get("Army_tips3"),
                tittleIsChangeColor = true,
                PositionForTittle = new float[] { 0, 81.5f, 0 },
                btns = Lang.get("cancelOrSure"),
                callback = (types, args1) =>
                {
                    if (types == 0)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                        m_infoContent.SetActive(true);
                    }
                    else
                    {
                        // After the server confirms, member lists and apply data are cleared and
                        // the countdown starts from 86400; StartInvoke removes one per second, so
                        // 24 hours pass before the state changes to NoJoin.
                        GameNetBase.getNet<SociatySystemNet>().OnRelease(SociatySystemModel.s_instance.m_sociatyID, () =>
                        {
                            SociatySystemModel.s_instance.m_MemberOfLevel1_List.Clear();
                            SociatySystemModel.s_instance.m_MemberList.Clear();
                            JoinSociatyModel.inst.ClearApplyAndItemDic();
                            SociatySystemModel.s_instance.m_realseRemaintime = 86400;
                            InitReleaseSociatyWidget();
                            InvokeRepeating("StartInvoke", 0f, 1f);
                            SociatySystemModel.s_instance.m_sociatyState = (int)SociatySystemModel.SociatyState.Releasing;
                        });
                    }
                }
            });
        }
        else
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("Army_tips5"),
                btns = Lang.get("cancelOrSure"),
                callback = (types, args1) =>
                {
                    if (types == 0)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                        m_infoContent.SetActive(true);
                    }
                    else
                    {
                        // The chief cannot simply leave; a small tip is shown and the content is
                        // restored instead.
                        if (SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo))
                        {
                            m_infoContent.SetActive(true);
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips7"), Vector3.zero);
                        }
                        else
                        {
                            // The model is cleared only when the server answers, but the close and
                            // main-UI events below are sent right after the request is made,
                            // without waiting for it.
                            GameNetBase.getNet<SociatySystemNet>().OnQuit(SociatySystemModel.s_instance.m_sociatyID, () =>
                            {
                                SociatySystemModel.s_instance.m_sociatyName = "";
                                SociatySystemModel.s_instance.m_sociatyID = "";
                                SociatySystemModel.s_instance.m_MemberList.Remove(SociatySystemModel.s_instance.MyMemberInfo);
                                SociatySystemModel.s_instance.OnReMovePosition(SociatySystemModel.s_instance.MyMemberInfo);
                                JoinSociatyModel.inst.ClearApplyAndItemDic();
                            });

                            GlobalEvent.dispatch(eEventName.SociatySystemClose);
                            GlobalEvent.dispatch(eEventName.MainUIShow);
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// 计时器方法
    /// </summary>
    private void StartInvoke()
    {
        SociatySystemModel.s_instance.m_realseRemaintime--;
        UILabel _time = m_ReleaseSociatyWidget.transform.Find("Content/Content").GetComponent<UILabel>();
        _time.text = Utils.SecondFormat(SociatySystemModel.s_instance.m_realseRemaintime, "h:m:s");
        // When the time reaches zero or below it is clamped to 0, the name is cleared, the state
        // goes back to NoJoin and the hall closes.
        if (SociatySystemModel.s_instance.m_realseRemaintime <= 0)
        {
            SociatySystemModel.s_instance.m_sociatyName = "";
            SociatySystemModel.s_instance.m_realseRemaintime = 0;
            SociatySystemModel.s_instance.m_sociatyState = (int)SociatySystemModel.SociatyState.NoJoin;
            GlobalEvent.dispatch(eEventName.SociatySystemClose);
            GlobalEvent.dispatch(eEventName.MainUIShow);
        }
    }

    /// <summary>
    /// Swaps the member content for the dissolve countdown panel and wires its buttons. Ok only
    /// closes the hall; Cancel asks whether to withdraw the dissolve.
    /// </summary>
    private void InitReleaseSociatyWidget()
    {
        m_infoContent.SetActive(false);
        m_ReleaseSociatyWidget.SetActive(true);
        m_ReleaseSociatyWidget.transform.Find("Content/Ok").GetComponent<FUIButton>().OnClickCallback = (_ok) =>
        {
            m_ReleaseSociatyWidget.SetActive(false);

            GlobalEvent.dispatch(eEventName.SociatySystemClose);
            GlobalEvent.dispatch(eEventName.MainUIShow);
        };
        m_ReleaseSociatyWidget.transform.Find("Content/TitleLabel").GetComponent<FUILabel>().text = Lang.get("Army_tips22");
        m_ReleaseSociatyWidget.transform.Find("Content/des").GetComponent<FUILabel>().text = Lang.get("Army_tips23");
        m_ReleaseSociatyWidget.transform.Find("Content/Cancel").GetComponent<FUIButton>().OnClickCallback = (_ok) =>
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                title = Lang.get("Army_tips8"),
                tittleIsChangeColor = true,
                btns = Lang.get("Army_CancelOrAbandonLevel"),
                PositionForTittle = new float[] { 0, 65, 0 },
                callback = (types, args1) =>
                {
                    // Button index 0 just closes the box and the hall; any other index asks the
                    // server to cancel the release.
                    if (types == 0)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                        //这时候可能在最后0秒,应退出界面
                        GlobalEvent.dispatch(eEventName.SociatySystemClose);
                        GlobalEvent.dispatch(eEventName.MainUIShow);
                    }
                    else
                    {
                        GameNetBase.getNet<SociatySystemNet>().OnCancelRelease(SociatySystemModel.s_instance.m_sociatyID, () =>
                        {
                            // After a cancel, the hall is rebuilt from fresh data, the countdown
                            // stops, and any scheduled name clearing from Dispose is removed so
                            // the legion name is kept.
                            OnInit(() => GlobalEvent.dispatch(eEventName.SociatyCancelReleaseEnd));
                            m_ReleaseSociatyWidget.SetActive(false);
                            m_infoContent.SetActive(true);
                            this.CancelInvoke("StartInvoke");
                            if (SetTimeout.contains(SociatySystemModel.s_instance.OnSetSociatyNameNull)) //踢出解散cd内的
                                SetTimeout.remove(SociatySystemModel.s_instance.OnSetSociatyNameNull);
                        });
                    }

                }
            });
        };
    }

    /// <summary>
    /// Any position change refetches and rebuilds the whole hall, including buttons and kick
    /// rights.
    /// </summary>
    private void PositionChanged(params object[] _args)
    {
        OnInit();
    }

    /// <summary>
    /// Sent when the player is removed from the legion; the hall closes and the main UI returns.
    /// </summary>
    private void SociatySystemBeQuit(params object[] _args)
    {
        GlobalEvent.dispatch(eEventName.SociatySystemClose);
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }

    /// <summary>
    /// Writes a member's data into its item. With no GameObject passed, the item is looked up by
    /// uid, and the call returns quietly if that member has no item.
    /// </summary>
    public void OnRefreshItemData(SociatySystemModel.MemberInfo _info, GameObject _go = null)
    {
        if (null == _go)
        {
            if (!m_itemGameObjectDic.TryGetValue(_info.m_uid, out _go))
            {
                return;
            }
        }
        FUILabel _playerName = _go.transform.Find("playerName").GetComponent<FUILabel>();
        if (null != _playerName)
        {
            _playerName.setText(_info.m_name);
        }

        FUITexture _playerIcon = _go.transform.Find("playerIcon").GetComponent<FUITexture>();
        // The icon and skin are set by GameUtils; this line itself does no null check on the
        // texture.
        GameUtils.SetSkinIconTex(_info.m_icon, false, _playerIcon);

        FUILabel _playerLevel = _go.transform.Find("playerIcon/playerLevel").GetComponent<FUILabel>();
        if (null != _playerLevel)
        {
            // The value named exp is the level derived from the member's exp through UserConfig,
            // and that level is what the label shows.
            int exp = GameUtils.expToLv(Config.getConfig<UserConfig>(), _info.m_exp);
            _playerLevel.setText(exp.ToString());
        }

        Transform _vipTran = _go.transform.Find("vip");
        // The vip badge is shown with its number only when vip is above 0.
        SetShowVip(_vipTran, _info.vip);

        FUILabel _position = _go.transform.Find("position").GetComponent<FUILabel>();
        if (null != _position)
        {
            string _positionName = SociatySystemModel.s_instance.OnGetPositionName(_info.m_position);
            _position.setText(_positionName);
        }

        FUILabel _contributionValue = _go.transform.Find("contributionValue").GetComponent<FUILabel>();
        if (null != _contributionValue)
        {
            // Text is built with NGUI colour tags: a localized prefix followed by the contribution
            // number.
            _contributionValue.setText("[5f330d]" + Lang.get("Army_contribute") + "[-][9b1212]" + _info.m_contribution + "[-]");
        }
        GameObject _online = _go.transform.Find("online").gameObject;
        FUILabel _lastLoginTime = _go.transform.Find("lastLoginTime").GetComponent<FUILabel>();
        if (null != _lastLoginTime)
        {
            string times = GameUtils.QuitTime(_info.m_lastQuitTime);
            _lastLoginTime.setText(Lang.get("Army_offLine", times));
        }
        // A last-quit time of 0 means online: the online marker is shown and the offline time
        // label is hidden; any other value does the reverse.
        _online.SetActive(_info.m_lastQuitTime.Equals(0L));
        _lastLoginTime.gameObject.SetActive(!_info.m_lastQuitTime.Equals(0L));
        FUIButton _btn = _go.transform.Find("button").GetComponent<FUIButton>();
        if (null != _btn)
        {
            // Same kick test as in ItemInit, but here it also shows the button again when the test
            // passes, so a refresh after a position change can reveal it.
            if (UserInfoModel.inst.Uid.Equals(_info.m_uid) ||
                !(SociatySystemModel.s_instance.MyMemberInfo.m_position < _info.m_position) ||
                !(SociatySystemModel.s_instance.MyMemberInfo.m_position < SociatyPositionLevel.EliteSoldier.GetHashCode()))
            {
                _btn.gameObject.SetActive(false);
            }
            else
            {
                _btn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Expects a vip node with a count child; vip 0 or below hides the badge.
    /// </summary>
    private void SetShowVip(Transform vipTran, int vip)
    {
        if (vip > 0)
        {
            vipTran.gameObject.SetActive(true);
            vipTran.Find("count").GetComponent<FUILabel>().text = vip.ToString();
        }
        else vipTran.gameObject.SetActive(false);
    }
    /// <summary>
    /// Handles SociatySystemAddMemters with a member list in args[0]; an empty args array is
    /// ignored.
    /// </summary>
    private void OnAddMembers(params object[] args)
    {
        if (args.Length == 0) return;
        List<SociatySystemModel.MemberInfo> infos = args[0] as List<SociatySystemModel.MemberInfo>;
        for (int i = 0; i < infos.Count; i++)
        {
            // AddOneMember reuses an existing item for a uid that is already shown, so duplicates
            // in the list refresh rather than add.
            AddOneMember(infos[i]);
        }
        m_UIGrid.Reposition();
        if (null != this.m_quitButton)
        {
            FUILabel _quitLabel = m_quitButton.transform.Find("Label").GetComponent<FUILabel>();
            // With new members the single-member dissolve label no longer applies, so it returns
            // to the quit text.
            _quitLabel.setText(Lang.get("Army_exit"));
        }
        // Ends with a full refetch and rebuild, which re-sorts the list and rebuilds the buttons.
        this.OnInit();
    }

    /// <summary>
    /// Creates an item only for a uid not yet in the dictionary, names it by uid and registers it,
    /// then (re)initialises it either way.
    /// </summary>
    private void AddOneMember(SociatySystemModel.MemberInfo _info)
    {
        GameObject _go = null;
        if (!m_itemGameObjectDic.TryGetValue(_info.m_uid, out _go))
        {
            _go = NGUITools.AddChild(m_UIGrid.gameObject, m_itemPrefab);
            _go.SetActive(true);
            _go.name = _info.m_uid;
            // The object's name equals the uid, which lets RemoveMember remove the entry by
            // _go.name.
            m_itemGameObjectDic.Add(_go.name, _go);
        }
        ItemInit(_go, _info);
    }

    /// <summary>
    /// Handles SociatySystemReMoveMemter with the removed member in args[0].
    /// </summary>
    public void OnReMoveMember(params object[] _args)
    {
        SociatySystemModel.MemberInfo _info = _args[0] as SociatySystemModel.MemberInfo;
        RemoveMember(_info);
    }

    /// <summary>
    /// Does nothing if the member has no item. Otherwise it destroys the item, re-lays out the
    /// grid, removes the member from the model and its position records, and redraws the header so
    /// the member count drops.
    /// </summary>
    private void RemoveMember(SociatySystemModel.MemberInfo _info)
    {
        GameObject _go = null;
        if (m_itemGameObjectDic.TryGetValue(_info.m_uid, out _go))
        {
            m_itemGameObjectDic.Remove(_go.name);
            UnityEngine.Object.Destroy(_go);
            m_UIGrid.enabled = true;
            m_UIGrid.Reposition();

            SociatySystemModel.s_instance.m_MemberList.Remove(_info);
            SociatySystemModel.s_instance.OnReMovePosition(_info);
            OnInitBaseInfo();
        }
    }

    /// <summary>
    /// Shows the tech tip while pressed (b true) with the next level's member count, and hides it
    /// on release.
    /// </summary>
    private void OnTipsTechHelpPress(GameObject go, bool b)
    {
        if (b)
        {
            m_tipsTechHelp.SetActive(true);
            int value = SociatySystemModel.s_instance.GetNextLvMemberCount();
            m_tipsTechHelp.transform.Find("tipLabel").GetComponent<FUILabel>().text = Lang.get("Army_tips9") + value;
        }
        else m_tipsTechHelp.SetActive(false);
    }

    /// <summary>
    /// Creates a SociatyActiveRule widget under the window content on each click.
    /// </summary>
    private void OnTipsLvHelpClick(GameObject go)
    {
        RootView.GetWidgets<SociatyActiveRule>(ViewInfo.DicGet("SociatyActiveRule"), m_content.transform);
    }

    /// <summary>
    /// Reloads bag, user resources and the player's role info in that order, each in the previous
    /// call's callback, then clears the base-info widget and rebuilds the hall.
    /// </summary>
    private void onReconnect(params object[] args)
    {
        GameNetBase.getNet<BagNet>().BagNetInit(() =>
        {
            GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(() =>
            {
                GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, (ErlArray erlarr) =>
                {
                    Utils.clearChildImmediate(m_SociatyBaseInfoRoot.transform);
                    OnInit();
                });
            });
        });
    }
}
