/*
 * Runs the dialog for creating a sociaty. Awake caches widgets by hierarchy path, Start wires the
 * buttons and shows the default badge and creation cost, and OnCreateClick checks the name,
 * declaration and balance before asking for confirmation. The badge picker clones a template item
 * into a grid from config each time it opens and empties the grid when it closes or a badge is
 * picked. On confirmation a CreateSociaty event carries a callback that stores the new ID and
 * name, deducts the cost locally, then fetches sociaty info before swapping the main UI for the
 * sociaty screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CreateSociatyView : BaseViewWidgets
{
    Transform mTransform;
    FUITexture m_bagdeIcon;
    FUIButton m_changeBagdeBtn;
    UIInput m_inputName;
    UIInput m_declaration;
    FUILabel m_leftWords;
    FUILabel m_consumptionCount;
    FUIButton m_createBtn;
    FUIButton m_closeBtn;

    GameObject m_selectItem;
    FUIButton m_selectCloseBtn;
    GameObject m_selectPanel;
    UIGrid m_selectGrid;

    /// <summary>
    /// Config key of the chosen badge. Start sets it to "1", and clicking a picker item replaces it
    /// with that item's name.
    /// </summary>
    string m_selectBadgeID;
    /// <summary>
    /// Name and declaration are captured on the create click, so the confirmation callback sends
    /// the values as they were at that click.
    /// </summary>
    string m_sociatyName;
    string m_sociatyDeclaration;

    /// <summary>
    /// Transform.Find returns null for a path missing from the prefab, and GetComponent on that
    /// null reference throws, so these paths must match the hierarchy.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_bagdeIcon = mTransform.Find("Content/badge/icon").GetComponent<FUITexture>();
        m_changeBagdeBtn = mTransform.Find("Content/badge/btnChange").GetComponent<FUIButton>();
        m_inputName = mTransform.Find("Content/name/Input").GetComponent<UIInput>();
        m_declaration = mTransform.Find("Content/declaration/Input").GetComponent<UIInput>();
        m_leftWords = mTransform.Find("Content/declaration/leftWords").GetComponent<FUILabel>();
        m_consumptionCount = mTransform.Find("Content/consumption/count").GetComponent<FUILabel>();
        m_createBtn = mTransform.Find("Content/btnCreate").GetComponent<FUIButton>();
        m_closeBtn = mTransform.Find("Content/btnClose").GetComponent<FUIButton>();

        m_selectItem = mTransform.Find("Content/selectBadgePanel/item").gameObject;
        m_selectCloseBtn = mTransform.Find("Content/selectBadgePanel/closeBtn").GetComponent<FUIButton>();
        m_selectPanel = mTransform.Find("Content/selectBadgePanel").gameObject;
        m_selectGrid = mTransform.Find("Content/selectBadgePanel/scroll/grid").GetComponent<UIGrid>();
    }

    protected override void Start()
    {
        base.Start();
        m_closeBtn.OnClickCallback = (go) =>
            {
                OnClose();
            };
        m_changeBagdeBtn.OnClickCallback = OnChangeClick;
        m_createBtn.OnClickCallback = OnCreateClick;

        // Closing the picker also clears the grid, because InitSelectPanel adds a full new set of
        // items on every open.
        m_selectCloseBtn.OnClickCallback = (go1) =>
            {
                m_selectPanel.SetActive(false);
                ClearSelectGrid();
            };

        // The default badge's icon loads only if a BadgeConfig exists for that key; otherwise the
        // icon widget is left unchanged.
        m_selectBadgeID = 1.ToString();
        m_consumptionCount.text = JoinSociatyModel.inst.m_costOfCreate.ToString();
        BadgeConfig config = GameConfig.get<BadgeConfig>(m_selectBadgeID);
        if (config != null) m_bagdeIcon.load(config.icon);
        m_declaration.defaultText = Lang.get("ScriptLang_327");

        // Both inputs share one handler. OnDestroy removes it from both onChange lists.
        EventDelegate.Add(m_inputName.onChange, OnInputChange);
        EventDelegate.Add(m_declaration.onChange, OnInputChange);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventDelegate.Remove(m_inputName.onChange, OnInputChange);
        EventDelegate.Remove(m_declaration.onChange, OnInputChange);
    }

    void OnInputChange()
    {
        // UIInput.current is the input whose onChange is firing, so one handler serves both
        // fields. Masked words are replaced with an empty string in place.
        UIInput.current.value = GameUtils.ReplaceMaskWord(UIInput.current.value, "");
    }

    protected override void Update()
    {
        base.Update();

        // The counter is rebuilt every frame from the declaration length; for example, 12
        // characters shows "38/50".
        m_leftWords.text = (50 - m_declaration.value.Length).ToString() + "/50";
    }

    void OnChangeClick(GameObject go)
    {
        InitSelectPanel();
    }

    void OnCreateClick(GameObject go)
    {
        // Trim makes a whitespace-only name count as empty, but the untrimmed value is what gets
        // stored and sent.
        if (m_inputName.value.Trim().Equals(""))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_NameNotNull"));
            return;
        }
        m_sociatyName = m_inputName.value;
        // An empty declaration is replaced with localized default text, and that text then goes
        // through the deny-word check like typed text.
        if (m_declaration.value.Trim().Equals(""))
            m_sociatyDeclaration = Lang.get("Army_DefautNotice");
        else
            m_sociatyDeclaration = m_declaration.value;
        if (GameUtils.HasDenyWord(m_sociatyName))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_NameSensitive"));
            return;
        }
        else if (GameUtils.HasDenyWord(m_sociatyDeclaration))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_ManifestoSensitive"));
            return;
        }
        // If the RMB balance is below the cost, a message box is shown instead. Its button type 1
        // opens recharge only when that function is open; otherwise a tip appears.
        if (UserInfoModel.inst.RMB < JoinSociatyModel.inst.m_costOfCreate)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                btns = Lang.get("cancelOrRecharge"),
                content = Lang.get("ScriptLang_585"),
                callback = (int type, object[] arg) =>
                {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                }
            });
            return;
        }

        // Nothing is sent until the confirmation box returns button type 1. The box shows the cost
        // with the rmb resource icon.
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
        {
            btns = Lang.get("cancelOrSure"),
            content = Lang.get("Army_ConfirmCreate"),
            conditionIconType = Def.GoodsResType.rmb,
            conditionNum = JoinSociatyModel.inst.m_costOfCreate.ToString(),
            callback = (int type, object[] arg) =>
            {
                if (type == 1)
                {
                    CallBack<object> cb = (object str) =>
                        {
                            var view = Facade.getModuleView<JoinSociatyController, JoinSociatyView>();
                            if (view != null)
                                view.SetCreateOverMaskOpen(true);
                            // Dropping the create button's callback after success keeps further
                            // clicks from sending a second create request.
                            m_createBtn.OnClickCallback = null;
                            SociatySystemModel.s_instance.m_sociatyID = (string)str;
                            SociatySystemModel.s_instance.m_sociatyName = m_sociatyName;
                            // The balance is reduced locally by the same cost that was checked
                            // before the request.
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, JoinSociatyModel.inst.m_costOfCreate);
                            CallBack callBack = () =>
                            {
                                // The same SyncUiEvent instance is passed to both the close and
                                // show dispatches before TryFinish is called on it.
                                SyncUiEvent uiEvent = new SyncUiEvent(1);
                                GlobalEvent.dispatch(eEventName.MainUIClose, uiEvent);
                                GlobalEvent.dispatch(eEventName.SociatySystemShow, uiEvent);
                                uiEvent.TryFinish();
                            };
                            // The UI switch runs only after the sociaty info request calls back.
                            GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(callBack);
                        };
                    // The argument order is name, declaration, badge ID, callback.
                    // JoinSociatyController.OnCreateSociaty reads exactly these four positions.
                    GlobalEvent.dispatch(eEventName.CreateSociaty, m_sociatyName, m_sociatyDeclaration, m_selectBadgeID, cb);
                }
            }
        });
    }

    void InitSelectPanel()
    {
        m_selectPanel.SetActive(true);
        var configData = Config.getConfig<BadgeConfig>();
        // Entries are sorted on id converted with ToInt rather than on string keys, so id 2 comes
        // before id 10.
        var dic = configData.OrderBy(v => ((BadgeConfig)v.Value).id.ToInt()).ToDictionary(v => v.Key, v => v.Value);

        // Each item's name holds its badge id, which the click handler then reads back as the
        // badge ID used as the config key.
        foreach (var value in dic.Values)
        {
            var config = (BadgeConfig)value;
            // The template item is cloned under the grid, and each clone is activated explicitly.
            var item = NGUITools.AddChild(m_selectGrid.gameObject, m_selectItem);
            item.SetActive(true);
            item.name = config.id.ToString();
            item.GetComponent<FUITexture>().load(config.icon);
            item.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
            {
                m_selectBadgeID = go.name;
                m_selectPanel.SetActive(false);
                BadgeConfig config1 = GameConfig.get<BadgeConfig>(m_selectBadgeID);
                if (config1 != null) m_bagdeIcon.load(config1.icon);
                ClearSelectGrid();
            };
        }
        // repositionNow makes the UIGrid lay out the newly added children.
        m_selectGrid.repositionNow = true;
    }

    void ClearSelectGrid()
    {
        // Removes the grid's children through Utils.clearChild.
        Utils.clearChild(m_selectGrid.transform);
    }
}
