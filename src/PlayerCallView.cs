/*
 * Hosts the player call activity window: two tab buttons on the left switch one content area
 * between the call widget and the return widget. Awake looks up the buttons and subscribes to
 * PlayerCallRefresh, Start wires close and help and builds the tabs, and OnDestroy unsubscribes.
 * Every refresh rebuilds both tab entries from PlayerCallModel and then reselects the tab
 * remembered in selectName, which also re-initialises that tab's widget.
 */
using UnityEngine;

public class PlayerCallView : BaseView
{
    PlayerCallModel model;

    Transform mWidgetRootTran;

    FUIButton mCloseBtn;
    FUIButton mHelpBtn;

    FUIButton CallButtonSprite;
    FUIButton ReturnButtonSprite;
    public UIGrid mGrid;
    public Transform mActivityItemTran;

    PlayerCallWidget playerCallWidget;
    PlayerReturnWidget playerReturnWidget;

    /// <summary>
    /// Key of the current tab; it starts on the call tab and is what refreshes reselect.
    /// </summary>
    string selectName;
    protected override void Awake()
    {
        base.Awake();
        selectName = "PlayerCall_call";
        model = PlayerCallModel.inst;

        Utils.FindObj<FUITexture>(transform, "Content/BGTexture").load("BgTexture/tex_1");

        mWidgetRootTran = transform.Find("WidgetRoot");

        mCloseBtn = this.find<FUIButton>(transform, "Content/act/Close");
        mHelpBtn = this.find<FUIButton>(transform, "Content/act/Help");

        CallButtonSprite = this.find<FUIButton>(transform, "Content/act/menu/Scroll/Grid/CallButtonSprite");
        ReturnButtonSprite = this.find<FUIButton>(transform, "Content/act/menu/Scroll/Grid/ReturnButtonSprite");

        CallButtonSprite.OnClickCallback = OnCallClicked;
        ReturnButtonSprite.OnClickCallback = OnReturnClicked;

        mGrid = this.find<UIGrid>(transform, "Content/act/menu/Scroll/Grid");

        mActivityItemTran = transform.Find("Content/Template/MenuItem");
        // Paired with the remove in OnDestroy, so a destroyed view stops receiving refreshes.
        GlobalEvent.add(eEventName.PlayerCallRefresh, UpdateHandler);
    }

    void UpdateHandler(params object[] args)
    {
        updateUI();
    }
    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = (go) =>
        {
            CloseAndDispatchFullView();
        };
        mHelpBtn.OnClickCallback = (go) =>
        {

            CommonRuleWidget mMenu = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), this.transform);
            mMenu.SetData(Config.getConfig<PlayerCallRuleConfig>());
        };

        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GlobalEvent.remove(eEventName.PlayerCallRefresh, UpdateHandler);
    }

    public void updateUI()
	{
        AddToList(CallButtonSprite.transform, "PlayerCall_call");
        AddToList(ReturnButtonSprite.transform, "PlayerCall_return");
        SelectClikced(selectName);
    }

    public void InitView()
    {
        AddToList(CallButtonSprite.transform, "PlayerCall_call");
        AddToList(ReturnButtonSprite.transform, "PlayerCall_return");
        SelectClikced(selectName);
    }

    /// <summary>
    /// Renames the tab to its key, fills its label, red point and icon from the model, and resets
    /// it to the unselected look. If the model has no page for the key, the tab keeps only its new
    /// name.
    /// </summary>
    public void AddToList(Transform menu, string type)
    {
        menu.name = type;
        PlayerCallPage data = new PlayerCallPage();
        if (PlayerCallModel.inst.pageDatas.ContainsKey(type)) { data = PlayerCallModel.inst.pageDatas[type]; }
        else
        {
            return;
        }

        if (type == "PlayerCall_call")
        {
            menu.GetComponentInChildren<FUILabel>().setText(Lang.get("PlayerCall_page1"));
            menu.transform.Find("Content/redPoint").gameObject.SetActive(PlayerCallModel.inst.playerCall.isGet);
        }
        else
        {
            menu.GetComponentInChildren<FUILabel>().setText(Lang.get("PlayerCall_page2"));
            menu.transform.Find("Content/redPoint").gameObject.SetActive(PlayerCallModel.inst.playerReturn.isGet);
        }
        FUITexture icon = menu.transform.Find("Content/icon").GetComponent<FUITexture>();
        // The load callback can run after the view is gone, hence the null check. The icon is
        // scaled to a height of 60 while keeping its aspect, so a 120x80 native texture becomes
        // 90x60.
        icon.load(data.headIcon, () =>
        {
            if (null == this)
            {
                return;
            }
            icon.MakePixelPerfect();
            float HeadSpritefloat = (icon.width / (float)icon.height) * 60;
            icon.height = 60;
            icon.width = (int)HeadSpritefloat;
        });
        menu.transform.Find("Content/normal").gameObject.SetActive(true);
        menu.transform.Find("Content/Select").gameObject.SetActive(false);
        UISprite state = this.find<UISprite>(menu.transform, "Content/state");
        state.gameObject.SetActive(false);
    }

    /// <summary>
    /// 处理左侧条目选中状态
    /// </summary>
    void SetActivityItemState(Transform item, bool isActive)
    {
        var sign = item.Find("Content/Select").gameObject;
        if (isActive)
        {
            // Selection is applied after a short delay while deselection is immediate, so when
            // both tabs are updated back to back, the selected one ends indented by 15 and marked.
            DelayRun(0.005f, () =>
            {
                item.localPosition = new Vector3(15, item.localPosition.y);
                sign.SetActive(true);
            });
        }
        else
        {
            item.localPosition = new Vector3(0, item.localPosition.y);
            sign.SetActive(false);
        }
    }

    void SelectClikced(string name)
    {
        if (name == "PlayerCall_call")
        {
            OnCallClicked(CallButtonSprite.gameObject);
        }
        else if (name == "PlayerCall_return")
        {
            OnReturnClicked(ReturnButtonSprite.gameObject);
        }
    }


    void OnCallClicked(GameObject obj)
    {
        // The widget is rebuilt only when this tab's widget does not exist yet; switching clears
        // the content root and drops the other tab's reference, so going back to that tab later
        // rebuilds it.
        if (playerCallWidget == null)
        {
            Utils.clearChild(mWidgetRootTran);
            playerReturnWidget = null;
            playerCallWidget = GetWidgets<PlayerCallWidget>(ViewInfo.TransfDic["PlayerCallWidget"], mWidgetRootTran);
        }

        SetActivityItemState(CallButtonSprite.transform, true);
        SetActivityItemState(ReturnButtonSprite.transform, false);
        // Runs on every click, so clicking the current tab again just refreshes its data.
        playerCallWidget.initWidget();
        selectName = "PlayerCall_call";
    }

    void OnReturnClicked(GameObject obj)
    {
        if (playerReturnWidget == null)
        {
            Utils.clearChild(mWidgetRootTran);
            playerCallWidget = null;
            playerReturnWidget = GetWidgets<PlayerReturnWidget>(ViewInfo.TransfDic["PlayerReturnWidget"], mWidgetRootTran);
        }

        SetActivityItemState(CallButtonSprite.transform, false);
        SetActivityItemState(ReturnButtonSprite.transform, true);
        playerReturnWidget.initWidget();

        selectName = "PlayerCall_return";
    }
}
