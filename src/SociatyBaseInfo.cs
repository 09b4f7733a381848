/*
 * Shows a read-only summary of the player's sociaty from the SociatySystemModel singleton and, for
 * a chief, offers editors for position titles, badge, name and manifesto. Awake caches the widgets
 * and hides the edit panels. Start wires the buttons and hides the edit buttons for non-chiefs.
 * OnInit fills the labels and stores the Hall that the editors refresh afterwards. Each editor
 * checks its input locally and sends it through SociatySystemNet, and only the success callback
 * writes the new value into the model, this view and the Hall. Title, badge and manifesto edits
 * all go through OnChangeSociayInfo, which takes every field, so each one passes the model's
 * current values for the fields it leaves unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
internal class SociatyBaseInfo : BaseViewWidgets
{
    /// <summary>
    /// Initialized when the object is constructed, so the model singleton must already exist when
    /// this widget is created; InitChangeSociatyIcon resets it to the current badge key each time
    /// the picker opens.
    /// </summary>
    string m_lastIcon = SociatySystemModel.s_instance.m_sociatyIcon;
    private FUIButton m_CloseButton;
    private FUIButton m_EditePositionButton;
    private FUIButton m_ChangeIconButton;
    private FUIButton m_ChangeSociatyNameButton;
    private FUIButton m_ChangeDeclarationButton;
    private FUITexture m_sociatyIcon;
    private FUILabel m_sociatyName;
    private FUILabel m_sociatyLevel;
    private FUILabel m_sociatyRank;
    private FUILabel m_sociatyMemberCount;
    private FUILabel m_sociatyContribution;
    private FUILabel m_sociatyID;
    private FUILabel m_sociatyActivety;
    private FUILabel m_technologyLevelMax;
    private FUILabel m_sociatyDeclaration;
    /// <summary>
    /// Parent under which each manifesto editor copy is instantiated.
    /// </summary>
    private GameObject m_widegtRoot;
    private GameObject m_editePositionWidget;
    private GameObject m_changeIconWidget;
    private GameObject m_changeNameWidget;
    /// <summary>
    /// Template for the manifesto editor, taken from SociatySystemView; it is cloned for each use
    /// rather than shown directly.
    /// </summary>
    private GameObject m_changeDeclarationWidget;
    /// <summary>
    /// Set by OnInit; the editors' success callbacks dereference it, so OnInit must be called with
    /// a Hall before any edit completes.
    /// </summary>
    private Hall m_hall;
    private Transform m_Transform;
    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        M_mask = m_Transform.Find("Mask").gameObject;
        m_CloseButton = m_Transform.Find("Content/Buttones/CloseButton").GetComponent<FUIButton>();
        m_EditePositionButton = m_Transform.Find("Content/Buttones/EditePositionButton").GetComponent<FUIButton>();
        m_ChangeIconButton = m_Transform.Find("Content/Buttones/ChangeIconButton").GetComponent<FUIButton>();
        m_ChangeSociatyNameButton = m_Transform.Find("Content/Buttones/ChangeSociatyNameButton").GetComponent<FUIButton>();
        m_ChangeDeclarationButton = m_Transform.Find("Content/Buttones/ChangeDeclarationButton").GetComponent<FUIButton>();
        m_sociatyIcon = m_Transform.Find("Content/sociatyInfo/sociatyIcon").GetComponent<FUITexture>();
        m_sociatyName = m_Transform.Find("Content/sociatyInfo/sociatyName").GetComponent<FUILabel>();
        m_sociatyLevel = m_Transform.Find("Content/sociatyInfo/sociatyLevel").GetComponent<FUILabel>();
        m_sociatyRank = m_Transform.Find("Content/sociatyInfo/sociatyRank").GetComponent<FUILabel>();
        m_sociatyMemberCount = m_Transform.Find("Content/sociatyInfo/sociatyMemberCount").GetComponent<FUILabel>();
        m_sociatyContribution = m_Transform.Find("Content/sociatyInfo/sociatyContribution").GetComponent<FUILabel>();
        m_sociatyID = m_Transform.Find("Content/sociatyInfo/sociatyID").GetComponent<FUILabel>();
        m_sociatyActivety = m_Transform.Find("Content/sociatyInfo/sociatyActivety").GetComponent<FUILabel>();
        m_technologyLevelMax = m_Transform.Find("Content/sociatyInfo/technologyLevelMax").GetComponent<FUILabel>();
        m_sociatyDeclaration = m_Transform.Find("Content/sociatyInfo/back/sociatyDeclaration").GetComponent<FUILabel>();
        m_editePositionWidget = m_Transform.Find("Content/widgetRoot/editePositionWidget").gameObject;
        // The three in-place editor panels start hidden, and widgetRoot itself is forced active
        // below, so activating one panel is enough to make it visible.
        m_editePositionWidget.SetActive(false);
        m_widegtRoot = m_Transform.Find("Content/widgetRoot").gameObject;
        m_changeIconWidget = m_Transform.Find("Content/widgetRoot/changeIconWidget").gameObject;
        m_changeIconWidget.SetActive(false);
        m_changeNameWidget = m_Transform.Find("Content/widgetRoot/changeNameWidget").gameObject;
        m_changeNameWidget.SetActive(false);
        // Looks the template up in SociatySystemView's ViewInfo, so that view must already exist
        // when this widget wakes.
        m_changeDeclarationWidget = (BaseView.getView<SociatySystemView>().ViewInfo.DicGet("changeDeclarationWidget")).gameObject;
        m_Transform.Find("Content/widgetRoot").gameObject.SetActive(true);
        m_Transform.Find("Content/tittle").GetComponent<FUILabel>().text = Lang.get("SociatyInformation");
    }
    protected override void Start()
    {
        base.Start();
        m_CloseButton.OnClickCallback = (GameObject _go) =>
        {
            Close();
        };
        // Every edit button first calls SetWedgetFalse so that at most one in-place panel is
        // visible, then shows and initializes its own panel.
        m_EditePositionButton.OnClickCallback = (GameObject _go) =>
        {
            SetWedgetFalse();
            m_editePositionWidget.SetActive(true);
            InitEditePosition(m_editePositionWidget);
        };
        m_EditePositionButton.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_editDuty"));
        m_ChangeIconButton.OnClickCallback = (GameObject _go) =>
        {
            SetWedgetFalse();
            m_changeIconWidget.SetActive(true);
            InitChangeSociatyIcon(m_changeIconWidget);
        };
        m_ChangeIconButton.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_changeEnsign"));
        m_ChangeSociatyNameButton.OnClickCallback = (GameObject _go) =>
        {
            SetWedgetFalse();
            m_changeNameWidget.SetActive(true);
            InitChangeSociatyName(m_changeNameWidget);
        };
        m_ChangeSociatyNameButton.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_changeName"));
        // The manifesto button activates no panel here; InitChangeSociatyDeclaration spawns a
        // fresh copy of the template on each click.
        m_ChangeDeclarationButton.OnClickCallback = (GameObject _go) =>
        {
            SetWedgetFalse();
            InitChangeSociatyDeclaration(m_changeDeclarationWidget);
        };
        m_ChangeDeclarationButton.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Army_changeSensitive"));
        //军团长权限显示
        bool anthority = SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo);
        // Non-chiefs keep only the close button; the four edit buttons are hidden, not merely
        // disabled.
        m_ChangeIconButton.gameObject.SetActive(anthority);
        m_ChangeSociatyNameButton.gameObject.SetActive(anthority);
        m_ChangeDeclarationButton.gameObject.SetActive(anthority);
        m_EditePositionButton.gameObject.SetActive(anthority);
    }
    /// <summary>
    /// Fills every label from the model and stores the Hall; it can be called again to refresh the
    /// view, and it ends by hiding all in-place panels.
    /// </summary>
    public void OnInit(Hall _hall = null)
    {
        m_hall = _hall;
        // The model stores a badge key, and BadgeConfig maps that key to the texture name that is
        // loaded.
        string icon = GameConfig.get<BadgeConfig>(SociatySystemModel.s_instance.m_sociatyIcon).icon;
        m_sociatyIcon.load(icon);
        m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);
        int sociatyLv = 0;
        sociatyLv = SociatySystemModel.s_instance.SociatyLv;
        // Each line wraps its caption and its value in separate NGUI color tags, each closed by
        // [-].
        m_sociatyLevel.setText("[a1642e]" + Lang.get("Army_level") + "：[-][5f330d]" + sociatyLv + "[-]");
        m_sociatyRank.setText("[a1642e]" + Lang.get("Sociaty_rank") + "[-][5f330d]" + SociatySystemModel.s_instance.m_sociatyRank + "[-]");
        // Member count shows as current over maximum, e.g. 23 members with a cap of 30 gives
        // 23/30.
        m_sociatyMemberCount.setText("[a1642e]" + Lang.get("Army_member") + "[-][5f330d]" + SociatySystemModel.s_instance.m_MemberList.Count + "/" + SociatySystemModel.s_instance.MemberCountMax + "[-]");

        // A skill id of 0 means none is set; a non-zero id is looked up in TechEffectConfig by its
        // string form, and a missing entry falls back to the "none" caption and logs an error.
        if (SociatySystemModel.s_instance.m_sociatySkill != 0)
        {
            TechEffectConfig techEffectConfig = null;
            ConfigData _configData = null;
            Dictionary<string, ConfigData> _configDic = Config.getConfig("TechEffectConfig");
            if (_configDic.TryGetValue(SociatySystemModel.s_instance.m_sociatySkill.ToString(), out _configData))
            {
                techEffectConfig = (TechEffectConfig)_configData;
                m_sociatyContribution.setText("[a1642e]" + Lang.get("Army_appointContribute") + "[-][5f330d]" + techEffectConfig.name + "[-]");
            }
            else
            {
                m_sociatyContribution.setText("[a1642e]" + Lang.get("Army_appointContributeNull") + "[-]");
                Log.error("TechContentConfig 配置表中没有id为 " + SociatySystemModel.s_instance.m_sociatySkill + " 的配置。");
            }
        }
        else
        {
            m_sociatyContribution.setText("[a1642e]" + Lang.get("Army_appointContributeNull") + "[-]");
        }
        m_sociatyDeclaration.setText(SociatySystemModel.s_instance.m_sociatyDeclaration);
        m_sociatyID.setText("[a1642e]" + Lang.get("Army") + "ID: [-][5f330d]" + SociatySystemModel.s_instance.m_sociatyID + "[-]");
        m_sociatyActivety.setText("[a1642e]" + Lang.get("Army_activeVal") + "[-][5f330d]" + SociatySystemModel.s_instance.m_exp + "[-]");
        // The highest tech level is the number of SociatyTechConfig entries minus one, e.g. 11
        // entries show 10.
        int technologyLevelMax = GameConfig.getConfig("SociatyTechConfig").Count - 1;
        m_technologyLevelMax.setText("[a1642e]" + Lang.get("ScriptLang_470") + "[-][5f330d]" + technologyLevelMax + "[-]");

        SetWedgetFalse();
    }
    #region 编辑职位名称
    /// <summary>
    /// Builds or refreshes one UIInput per title, fills each from m_positionName, and wires OK,
    /// Cancel and Close; children are named by index so the handlers can find them again with Find.
    /// </summary>
    void InitEditePosition(GameObject _go)
    {
        GameObject _positionPrefab = _go.transform.Find("Content/positionPrefab").gameObject;
        UIGrid _UIGrid = _go.transform.Find("Content/UIGrid").GetComponent<UIGrid>();
        GameObject _tempGameObject = null;
        // The title count is one less than the hash code of SociatyPositionLevel.end, which for an
        // int-backed enum equals its value; m_positionName must hold at least that many entries.
        int _count = (SociatyPositionLevel.end.GetHashCode() - 1);
        // An empty grid means first use or a previous Close, so inputs are created from the
        // prefab; otherwise the existing children are reused in index order.
        if (_UIGrid.transform.childCount == 0)
        {
            for (int i = 0; i < _count; i++)
            {
                _tempGameObject = NGUITools.AddChild(_UIGrid.gameObject, _positionPrefab);
                _tempGameObject.gameObject.SetActive(true);
                _tempGameObject.name = i.ToString();
                _tempGameObject.GetComponent<UIInput>().value = SociatySystemModel.s_instance.m_positionName[i];
                _tempGameObject.GetComponent<UIInput>().defaultText = SociatySystemModel.s_instance.m_positionName[i];
				UIInput _UIInput = _tempGameObject.GetComponent<UIInput>();
				// ChangeSociatyInput strips masked words on every edit.
				EventDelegate.Add(_UIInput.onChange, ChangeSociatyInput);
                // Titles allow 4 characters in Japanese, Simplified and Traditional Chinese, and 8
                // in other languages.
                if (Main.inst.LangType == Lang.EType.jp || Main.inst.LangType == Lang.EType.zh || Main.inst.LangType == Lang.EType.TW)
                    _UIInput.characterLimit = 4;
                else
                    _UIInput.characterLimit = 8;
            }
        }
        else
        {
            for (int i = 0; i < _count; i++)
            {
                _tempGameObject = _UIGrid.transform.GetChild(i).gameObject;
                _tempGameObject.gameObject.SetActive(true);
                _tempGameObject.GetComponent<UIInput>().value = SociatySystemModel.s_instance.m_positionName[i];
                _tempGameObject.GetComponent<UIInput>().defaultText = SociatySystemModel.s_instance.m_positionName[i];
				UIInput _UIInput = _tempGameObject.GetComponent<UIInput>();
				EventDelegate.Add(_UIInput.onChange, ChangeSociatyInput);
                if (Main.inst.LangType == Lang.EType.jp || Main.inst.LangType == Lang.EType.zh || Main.inst.LangType == Lang.EType.TW)
                    _UIInput.characterLimit = 4;
                else
                    _UIInput.characterLimit = 8;
            }
        }
        // Lays out the children that were just added or reactivated.
        _UIGrid.Reposition();
        _go.transform.Find("Content/OK").GetComponent<FUIButton>().OnClickCallback = (GameObject _ok) =>
        {
            // Joins the titles in index order with commas after removing any comma the user typed,
            // since the comma is the separator; e.g. inputs "A,B" and "C" become "AB,C".
            string _targetpositionNameStream = "";
            int _childCount = (SociatyPositionLevel.end.GetHashCode() - 1);
            for (int i = 0; i < _childCount; i++)
            {
                _targetpositionNameStream += _UIGrid.transform.Find(i.ToString()).GetComponent<UIInput>().value.Replace(",", "");
                if (i != _childCount - 1)
                {
                    _targetpositionNameStream += ",";
                }
            }
            // The whole joined string is checked for denied words, and any hit blocks the request
            // with a tip.
            if (GameUtils.HasDenyWord(_targetpositionNameStream))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_nameIllegality"), Vector3.zero);
                return;
            }
            // Resends the current badge and manifesto unchanged along with the new titles; the
            // model is updated only inside the callback.
            GameNetBase.getNet<SociatySystemNet>().OnChangeSociayInfo(SociatySystemModel.s_instance.m_sociatyID,
                                                                      SociatySystemModel.s_instance.m_sociatyIcon,
                                                                      _targetpositionNameStream, SociatySystemModel.s_instance.m_sociatyDeclaration, () =>
            {
                // Storing the stream in the model means later badge and manifesto requests resend
                // these titles.
                SociatySystemModel.s_instance.m_positionNameStream = _targetpositionNameStream;
                // Rebuilds the cached title array from the same comma-joined string sent to the
                // server, so index i always matches input child i.
                SociatySystemModel.s_instance.m_positionName = _targetpositionNameStream.Split(',');
                // Pairs member i with the i-th value of the Hall's item dictionary, so that
                // dictionary must hold no more entries than there are members and must enumerate
                // in member-list order.
                int _memberCount = SociatySystemModel.s_instance.m_MemberList.Count;
                var gameObjectList = new GameObject[_memberCount];
                m_hall.m_itemGameObjectDic.Values.CopyTo(gameObjectList, 0);
                for (int i = 0; i < _memberCount; i++)
                {
                    m_hall.OnRefreshItemData(SociatySystemModel.s_instance.m_MemberList[i],
                                             gameObjectList[i]);
                }
                // Redraws the Hall's header info, then hides the title panel.
                m_hall.OnInitBaseInfo();
                _go.SetActive(false);
            });
        };
        // Cancel only refills the inputs with the model's default titles; nothing is sent until OK
        // is pressed.
        _go.transform.Find("Content/Cancel").GetComponent<FUIButton>().OnClickCallback = (GameObject _cancel) =>
        {
            string[] _defaultPositionName = SociatySystemModel.s_instance.DefaultPositionName;
            int _childCount = (SociatyPositionLevel.end.GetHashCode() - 1);
            for (int i = 0; i < _childCount; i++)
            {
                _UIGrid.transform.Find(i.ToString()).GetComponent<UIInput>().value = _defaultPositionName[i];
                _UIGrid.transform.Find(i.ToString()).GetComponent<UIInput>().defaultText = _defaultPositionName[i];
            }
        };
        // Close unhooks the mask-word handler and destroys the inputs, so the next open rebuilds
        // them from the model and unsaved edits are discarded.
        _go.transform.Find("Content/Close").GetComponent<FUIButton>().OnClickCallback = (GameObject _close) =>
        {
            for (int i = 0; i < _UIGrid.transform.childCount; i++)
            {
				UIInput _UIInput = _UIGrid.transform.GetChild(i).GetComponent<UIInput>();
				EventDelegate.Remove(_UIInput.onChange, ChangeSociatyInput);
            }
            Utils.clearChild(_UIGrid.transform);
            _go.SetActive(false); 
        };
    }
    #endregion
    #region 更改军团标识
    /// <summary>
    /// Rebuilds the badge picker each time it opens, with one clickable item per BadgeConfig entry
    /// ordered by numeric id.
    /// </summary>
    void InitChangeSociatyIcon(GameObject _go)
    {
        _go.transform.Find("Content/tittle").GetComponent<FUILabel>().text = Lang.get("Army_selectSociatyIcon");
        string _targetIcon = SociatySystemModel.s_instance.m_sociatyIcon;
        m_lastIcon = _targetIcon;
        GameObject _itemPrefab = _go.transform.Find("Content/itemPrefab").gameObject;
        UIGrid _UIGrid = _go.transform.Find("Content/scroll/UIGrid").GetComponent<UIGrid>();
        Utils.clearChild(_UIGrid.transform);
        // Items are named with a running counter from 1 rather than the config key, and that name
        // is what a click sends as the new badge key; e.g. the third badge after sorting sends
        // "3".
        int _id = 1;
        var configDic = GameConfig.getConfig("BadgeConfig");
        //对于Dictionary而言，IOrderedEnumerable就是一个非Dictionary对象；
        //通过linq语法的orderby，让被排序过的变量,用Dictionary方式打包回原结构。
        configDic = configDic.OrderBy<KeyValuePair<string, ConfigData>, int>(configData => ((BadgeConfig)configData.Value).id.ToInt()).ToDictionary(a => a.Key, a => a.Value);
        foreach (BadgeConfig badge in configDic.Values)
        {
            GameObject _tempGameObject = NGUITools.AddChild(_UIGrid.gameObject, _itemPrefab);
            _tempGameObject.SetActive(true);
            _tempGameObject.name = _id.ToString();
            _tempGameObject.GetComponent<FUITexture>().load(badge.icon);
            GameObject _icon = _tempGameObject.transform.Find("back").gameObject;
            // Hides the "back" child on every item.
            _icon.SetActive(false);
            if (_tempGameObject.name.Equals(SociatySystemModel.s_instance.m_sociatyIcon))
            {
            }
            _tempGameObject.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
            {
                _targetIcon = go.name;
                ChangeIcon(_targetIcon, _UIGrid, _go);
            };
            _id++;
        }
        _UIGrid.Reposition();
        // Close empties the grid and hides the picker without sending anything.
        _go.transform.Find("Content/Close").GetComponent<FUIButton>().OnClickCallback = (GameObject _close) =>
        {
            Utils.clearChild(_UIGrid.transform);
            m_changeIconWidget.SetActive(false);
        };
    }

    /// <summary>
    /// Clears and hides the picker at once. The request is sent only when the chosen key differs
    /// from the current one, and the badge image in this view and in the Hall changes only on
    /// success.
    /// </summary>
    void ChangeIcon(string _targetIcon, UIGrid _UIGrid, GameObject _go)
    {
        Utils.clearChild(_UIGrid.transform);
        if (_targetIcon != SociatySystemModel.s_instance.m_sociatyIcon)
        {
            // Titles and manifesto are resent from the model unchanged.
            GameNetBase.getNet<SociatySystemNet>().OnChangeSociayInfo(SociatySystemModel.s_instance.m_sociatyID,
                                                                      _targetIcon,
                                                                      SociatySystemModel.s_instance.m_positionNameStream, SociatySystemModel.s_instance.m_sociatyDeclaration, () =>
            {
                //军团标识更新
                SociatySystemModel.s_instance.m_sociatyIcon = _targetIcon;
                _go.SetActive(false);
                string icon = GameConfig.get<BadgeConfig>(SociatySystemModel.s_instance.m_sociatyIcon).icon;
                m_sociatyIcon.load(icon);
                m_hall.m_sociatyIcon.load(icon);
            });
        }
        m_changeIconWidget.SetActive(false);
    }
    #endregion
    #region 更改军团名称
    /// <summary>
    /// Sets up the name panel with its input limits and cost display, and an OK handler that runs
    /// its checks in order and stops at the first failure.
    /// </summary>
    void InitChangeSociatyName(GameObject _go)
    {
        _go.transform.Find("Content/tittle").GetComponent<FUILabel>().text = Lang.get("Army_changeArmyName");
        UIInput _input = _go.transform.Find("Content/content").GetComponent<UIInput>();
        // The input limit is 50 for Japanese and Chinese and 100 otherwise, while the OK check
        // below separately rejects names longer than 7 characters.
        if (Main.inst.LangType == Lang.EType.jp || Main.inst.LangType == Lang.EType.zh || Main.inst.LangType == Lang.EType.TW)
            _input.characterLimit = 50;
        else
            _input.characterLimit = 100;
        FUILabel _inputLabel = _go.transform.Find("Content/content/inputLabel").GetComponent<FUILabel>();
        _inputLabel.setText(Lang.get("Army_inputNewName"));
        _input.limitNameBytes = true;
        _go.transform.Find("Content/ContentCondition").gameObject.SetActive(true);
        UILabel _Label = _go.transform.Find("Content/ContentCondition/Num").GetComponent<UILabel>();
		EventDelegate.Add(_input.onChange, ChangeSociatyInput);
        // A cost of 0 or less hides the cost row and skips the confirmation dialog; the cost label
        // is still set but stays hidden.
        int _needRMB = SociatySystemModel.s_instance.GetChangeNameCost();
        bool _showWarning = true;
        if (_needRMB <= 0)
        {
            _showWarning = false;
            _go.transform.Find("Content/ContentCondition").gameObject.SetActive(false);
        }
        _Label.text = "x" + _needRMB;
        _go.transform.Find("Content/OK").GetComponent<FUIButton>().OnClickCallback = (GameObject _ok) =>
        {
            // Checks run in this order: empty, longer than 7 UTF-16 characters, denied words, then
            // enough currency.
            if (_input.value.Equals(""))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_inputName"), Vector3.zero);
                return;
            }
            if (_input.value.Length > 7)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_NameLimitLength"), Vector3.zero);
                return;
            }
            if (GameUtils.HasDenyWord(_input.value))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_nameIllegality"), Vector3.zero);
                return;
            }
            // Too little currency opens a recharge prompt; button type 0 cancels, and any other
            // type opens recharge if that feature is open or otherwise shows a tip.
            if (UserInfoModel.inst.RMB < _needRMB)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    content = Lang.get("rechargeTips"),
                    btns = Lang.get("cancelOrSure"),
                    callback = (int types, object[] args1) =>
                    {
                        if (types == 0)
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxClose);
                        }
                        else
                        {
                            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                            {
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, new object[] { });
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            }
                        }
                    }
                });
                return;
            }
            // When there is a cost, the player confirms in a message box showing the price before
            // the request is sent.
            if (_showWarning)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    conditionLabel = Lang.get("cost"),
                    conditionIconType = Def.GoodsResType.rmb,
                    conditionNum = "x" + _needRMB.ToString(),
                    content = Lang.get("Army_changeNameTips"),
                    PositionForCondition = new float[3] { 0, -8.4f, 0 },
                    btns = Lang.get("cancelOrSure"),
                    callback = (int types, object[] args1) =>
                    {
                        if (types == 0)
                        {
                            GlobalEvent.dispatch(eEventName.MessageBoxClose);
                        }
                        else
                        {
                            // The name sent is _input.value, the same string the checks
                            // above were applied to.
                            string _targetName = _input.value;
                            GameNetBase.getNet<SociatySystemNet>().OnChangeSociayName(SociatySystemModel.s_instance.m_sociatyID, _targetName, (string _msg) =>
                            {
                                // Only "ok" deducts the cost and increments the model's change
                                // count; "exsit_name" and "err_name" show tips, and any other
                                // reply does nothing.
                                if (_msg.Equals("ok"))
                                {
                                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, _needRMB);
                                    SociatySystemModel.s_instance.m_sociatyChangeNameCount += 1;
                                    SociatySystemModel.s_instance.m_sociatyName = _targetName;
                                    // After updating the model name, broadcasts a refresh to the
                                    // main view, closes the panel and sets the name in both this
                                    // view and the Hall.
                                    GlobalEvent.dispatch(eEventName.SociatySystemRefreshMainView);
                                    _go.SetActive(false);
                                    m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);
                                    m_hall.m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);
                                }
                                else if (_msg.Equals("exsit_name"))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_NameExit"), Vector3.zero);
                                }
                                else if (_msg.Equals("err_name"))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_nameIllegality"), Vector3.zero);
                                }
                            });
                        }
                    }
                });
            }
            else
            {
                // The free path uses the same request and reply handling as the confirmed path,
                // without a dialog, and passes the same _needRMB to the deduction.
                string _targetName = _input.value;
                GameNetBase.getNet<SociatySystemNet>().OnChangeSociayName(SociatySystemModel.s_instance.m_sociatyID, _targetName, (string _msg) =>
                {
                    if (_msg.Equals("ok"))
                    {
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, _needRMB);
                        SociatySystemModel.s_instance.m_sociatyChangeNameCount += 1;
                        SociatySystemModel.s_instance.m_sociatyName = _targetName;
                        GlobalEvent.dispatch(eEventName.SociatySystemRefreshMainView);
                        _go.SetActive(false);
                        m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);
                        m_hall.m_sociatyName.setText(SociatySystemModel.s_instance.m_sociatyName);
                    }
                    else if (_msg.Equals("exsit_name"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_NameExit"), Vector3.zero);
                    }
                    else if (_msg.Equals("err_name"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_nameIllegality"), Vector3.zero);
                    }
                });
            }
        };
        // Cancel unhooks the mask-word handler and hides the panel.
        _go.transform.Find("Content/Cancel").GetComponent<FUIButton>().OnClickCallback = (GameObject _cancel) =>
        {
            EventDelegate.Remove(_input.onChange, ChangeSociatyInput);
            _go.SetActive(false);
        };
    }
    /// <summary>
    /// Shared onChange handler for every editor: UIInput.current is the input that raised the
    /// event, and its value is replaced with the masked words removed.
    /// </summary>
    void ChangeSociatyInput()
    {
        UIInput.current.value = GameUtils.ReplaceMaskWord(UIInput.current.value, "");
    }
    #endregion

    #region 更改军团宣言
    /// <summary>
    /// Instantiates a fresh copy of the template under widgetRoot on every open; Cancel, Close and
    /// a successful save destroy that copy.
    /// </summary>
    void InitChangeSociatyDeclaration(GameObject changeDeclarationObj)
    {
        GameObject _go = NGUITools.AddChild(m_widegtRoot, changeDeclarationObj);
        _go.SetActive(true);
        _go.transform.Find("Content/tittle").GetComponent<FUILabel>().text = Lang.get("Army_changeArmySensitive");
        UIInput _input = _go.transform.Find("Content/content").GetComponent<UIInput>();
        if (Main.inst.LangType == Lang.EType.jp || Main.inst.LangType == Lang.EType.zh || Main.inst.LangType == Lang.EType.TW)
            _input.characterLimit = 50;
        else
            _input.characterLimit = 100;
        FUILabel _inputLabel = _go.transform.Find("Content/content/inputLabel").GetComponent<FUILabel>();
        // The placeholder is the current manifesto followed by a localized suffix.
        _input.defaultText = SociatySystemModel.s_instance.m_sociatyDeclaration + Lang.get("ScriptLang_471");
		EventDelegate.Add(_input.onChange, ChangeSociatyInput);
        UILabel _Label = _go.transform.Find("Content/Label").GetComponent<UILabel>();
        // m_TextChangeCallBack refreshes the remaining-character label, and it is called once
        // right away so the count shows before any typing.
        _input.m_TextChangeCallBack = delegate()
        {
            // The remaining count is the input's limit minus the current length, e.g. 12 characters
            // typed under a limit of 50 shows 38.
            _Label.text = Lang.get("Army_inputTips", (_input.characterLimit - _input.value.Length).ToString());
            _inputLabel.supportEncoding = true;
        };
        _input.m_TextChangeCallBack();

        // OK delegates to OnChangeSure, which destroys the copy only on success, so a rejected
        // manifesto stays open for editing.
        _go.transform.Find("Content/OK").GetComponent<FUIButton>().OnClickCallback = (GameObject _ok) =>
        {
            OnChangeSure(_input, _go);
        };

        _go.transform.Find("Content/Cancel").GetComponent<FUIButton>().OnClickCallback = (GameObject _cancel) =>
        {
			EventDelegate.Remove(_input.onChange, ChangeSociatyInput);
            Object.Destroy(_go);
        };
        _go.transform.Find("Content/CloseButton").GetComponent<FUIButton>().OnClickCallback = (GameObject _close) =>
        {
			EventDelegate.Remove(_input.onChange, ChangeSociatyInput);
            Object.Destroy(_go);
        };
    }
    /// <summary>
    /// Validates the manifesto and sends it with the current badge and titles; on success it
    /// updates the model, removes the editor copy, and refreshes this view, the main view and the
    /// Hall.
    /// </summary>
    void OnChangeSure(UIInput _input, GameObject _go)
    {
        #region MyRegion
        // A manifesto over the input's limit is rejected here.
        if (_input.value.Length > _input.characterLimit)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips12"), Vector3.zero);
            return;
        }
        #endregion

        var _targetDeclaration = _input.value;
        // An empty input is replaced by a localized default notice, so the manifesto is never sent
        // empty, and that default still goes through the denied-word check.
        if (string.IsNullOrEmpty(_targetDeclaration))
        {
            _targetDeclaration = Lang.get("Army_DefautNotice");
        }
        Log.l("军团宣言：", _targetDeclaration);

        if (GameUtils.HasDenyWord(_targetDeclaration))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips13"), Vector3.zero);
            return;
        }
        // The model's declaration changes only inside this callback, after the request succeeds.
        GameNetBase.getNet<SociatySystemNet>().OnChangeSociayInfo(SociatySystemModel.s_instance.m_sociatyID,
                                                                  SociatySystemModel.s_instance.m_sociatyIcon,
                                                                  SociatySystemModel.s_instance.m_positionNameStream,
                                                                  _targetDeclaration, () =>
        {
            SociatySystemModel.s_instance.m_sociatyDeclaration = _targetDeclaration;
            Object.Destroy(_go);
            m_sociatyDeclaration.setText(SociatySystemModel.s_instance.m_sociatyDeclaration);
            GlobalEvent.dispatch(eEventName.SociatySystemRefreshMainView);
            m_hall.OnInitBaseInfo();
        });
    }
    #endregion

    /// <summary>
    /// Hides the three in-place panels; manifesto copies are not affected because their own
    /// handlers destroy them.
    /// </summary>
    void SetWedgetFalse()
    {
        m_editePositionWidget.SetActive(false);
        m_changeIconWidget.SetActive(false);
        m_changeNameWidget.SetActive(false);
    }
}
