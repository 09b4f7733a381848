/*
 * Shows the friend window with four tabs: friend list, give-away power, requests and search. Each
 * tab pairs a button with a panel at the same array index. Awake finds the parts and keeps the
 * panel hidden. Start asks the network for the friend list and, in its callback, draws the current
 * tab and calls Finish. Each tab button sets BuddySystemModel.CurrentType and calls RefreshData,
 * which re-sorts the model, replaces the panel's widget and updates two red points.
 */
using System;
using UnityEngine;

public class BuddySystemView : BaseView
{
    private GameObject m_userTittle;
    private Transform m_Transform;
    private GameObject m_buddyListPanel;
    private GameObject m_giveAwayPowerBuddyPanel;
    private GameObject m_applyBuddyPanel;
    private GameObject m_searchBuddyPanel;
    /// <summary>
    /// Index order here and in m_functionButtonArray must match the numeric eBuddySystemType
    /// values, because RefreshData indexes both arrays by the enum.
    /// </summary>
    private GameObject[] m_panels = new GameObject[4];

    public BuddyListWidget m_BuddyListWidget;
    public GiveAwayPowerWidget m_GiveAwayPowerWidget;
    public ApplyBuddyWidget m_ApplyBuddyWidget;
    public SearchBuddyWidget m_SearchBuddyWidget;

    private FUIButton m_buddyListFuctionButton;
    private FUIButton m_giveAwayPowerFuctionButton;
    private FUIButton m_applyBuddyFuctionButton;
    private FUIButton m_searchBuddyFuctionButton;
    private FUIButton[] m_functionButtonArray = new FUIButton[4];

    public FUIButton m_close;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        M_mask = m_Transform.Find("Mask").gameObject;

        m_close = m_Transform.Find("Content/Close").GetComponent<FUIButton>();
        m_userTittle = m_Transform.Find("Content/userTittle").gameObject;
        
        m_functionButtonArray[0] = m_Transform.Find("Content/fuctionButton/buddyListButton").GetComponent<FUIButton>();
        m_buddyListFuctionButton = m_functionButtonArray[0];
        m_buddyListPanel = m_Transform.Find("Content/root/buddyListPanel").gameObject;
        m_panels[0] = m_buddyListPanel;
        
        m_functionButtonArray[1] = m_Transform.Find("Content/fuctionButton/giveAwayPowerButton").GetComponent<FUIButton>();
        m_giveAwayPowerFuctionButton = m_functionButtonArray[1];
        m_giveAwayPowerBuddyPanel = m_Transform.Find("Content/root/giveAwayPowerBuddyPanel").gameObject;
        m_panels[1] = m_giveAwayPowerBuddyPanel;
        
        m_functionButtonArray[2] = m_Transform.Find("Content/fuctionButton/applyBuddyButton").GetComponent<FUIButton>();
        m_applyBuddyFuctionButton = m_functionButtonArray[2];
        m_applyBuddyPanel = m_Transform.Find("Content/root/applyBuddyPanel").gameObject;
        m_panels[2] = m_applyBuddyPanel;
        
        m_functionButtonArray[3] = m_Transform.Find("Content/fuctionButton/searchBuddyButton").GetComponent<FUIButton>();
        m_searchBuddyFuctionButton = m_functionButtonArray[3];
        m_searchBuddyPanel = m_Transform.Find("Content/root/searchBuddyPanel").gameObject;
        m_panels[3] = m_searchBuddyPanel;

        // With manual finishing, the view waits for the Finish call in Start's network callback.
        // The panel stays invisible until Start makes it visible again.
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;

        CloseCallBack = OnCloseClick;
    }

    protected override void Start()
    {
        base.Start();

        #region BugFix:AsyncCombiner為空

        // When an AsyncCombiner exists, the panel becomes visible only after its completion calls
        // run; otherwise it becomes visible at once.
        if (this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel _panel = gameObject.GetComponent<UIPanel>();
                _panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel _panel = gameObject.GetComponent<UIPanel>();
            _panel.AlphaVisible = true;
        }
        #endregion

        
        m_userTittle.SetActive(true);
        // Instantiates the shared title prefab as a child of m_userTittle and adds
        // CommonUserTittle to the copy.
        GameObject _userTittle = ViewInfo.TransfDic["UserTittle"].gameObject;
        GameObject _name = NGUITools.AddChild(m_userTittle, _userTittle);
        _name.AddComponent<CommonUserTittle>();

        // Each opening starts on the friend-list tab, whatever tab was selected last time.
        BuddySystemModel.s_instance.CurrentType = eBuddySystemType.eBuddyList;


        // Runs only after the friend list arrives, so RefreshData sorts fresh server data before
        // Finish ends manual loading.
        CallBack _callBack = () =>
            {
                RefreshData(BuddySystemModel.s_instance.CurrentType);   
                Finish();
            };

        GameNetBase.getNet<BuddySystemNet>().OnBuddyGetInfoList(_callBack);
    }

    

    protected override void OnShow()
    {
        base.OnShow();

        m_close.OnClickCallback = OnCloseClick;

        m_buddyListFuctionButton.OnClickCallback = BuddyListButton;
        m_giveAwayPowerFuctionButton.OnClickCallback = GiveAwayPowerButton;
        m_applyBuddyFuctionButton.OnClickCallback = ApplyBuddyButton;
        m_searchBuddyFuctionButton.OnClickCallback = SearchBuddyButton;

        // Clears the forced red-point flag; GetIconShowTips then depends only on the list-based
        // checks.
        BuddySystemModel.s_instance.isCanShowRedPoint = 0;
    }
    private void OnCloseClick(GameObject arg0)
    {
        // The same SyncUiEvent is passed to the close dispatch before TryFinish is called on it.
        SyncUiEvent syncUi = new SyncUiEvent();
        CloseAndDispatchFullView(syncUi);
        syncUi.TryFinish();
    }
    private void BuddyListButton(GameObject _go)
    {
        BuddySystemModel.s_instance.CurrentType = eBuddySystemType.eBuddyList;
        RefreshData(BuddySystemModel.s_instance.CurrentType);
    }

    private void GiveAwayPowerButton(GameObject _go)
    {
        BuddySystemModel.s_instance.CurrentType = eBuddySystemType.eGiveAwayPower;
        RefreshData(BuddySystemModel.s_instance.CurrentType);
    }

    private void ApplyBuddyButton(GameObject _go)
    {
        BuddySystemModel.s_instance.CurrentType = eBuddySystemType.eApplyBuddy;
        RefreshData(BuddySystemModel.s_instance.CurrentType);
    }
    private void SearchBuddyButton(GameObject _go)
    {
        BuddySystemModel.s_instance.CurrentType = eBuddySystemType.eSearchBuddy;
        RefreshData(BuddySystemModel.s_instance.CurrentType);
    }

    /// <summary>
    /// Rebuilds the display for one tab. It removes the old widget from every panel, shows all tab
    /// buttons except the selected one, sorts the model for this tab and builds that tab's widget
    /// from its prefab. It then sets the red points on the power and request buttons.
    /// </summary>
    private void RefreshData(eBuddySystemType _type)
    {
        for (int i = 0; i < m_panels.Length; i++)
        {
            int _temPanelChildCount = m_panels[i].transform.childCount;
            if (_temPanelChildCount > 0)
            {
                // Only the first child of each panel is destroyed, and Unity's Object.Destroy
                // takes effect at the end of the frame, so the old widget still exists while the
                // new one is built.
                UnityEngine.Object.Destroy(m_panels[i].transform.GetChild(0).gameObject);
            }
        }

        for (int i = 0; i < m_functionButtonArray.Length; i++)
        {
            m_functionButtonArray[i].gameObject.SetActive(true);
        }

        // For an int-based enum, GetHashCode returns the numeric value, so this hides the button
        // at the tab's index. The selected tab therefore shows no button of its own.
        m_functionButtonArray[_type.GetHashCode()].gameObject.SetActive(false);

        // The sort must run before the widget is built, since widgets read BuddyInfoSortedList and
        // m_canRecieceBuddyList from the model.
        BuddySystemModel.s_instance.OnSortBuddyListByRule(_type);

        switch (_type)
        {
            case eBuddySystemType.eBuddyList:
                GameObject _buddyListPanel = ViewInfo.TransfDic["buddyListPanel"].gameObject;
                m_BuddyListWidget = GetWidgets<BuddyListWidget>(_buddyListPanel.transform, m_panels[_type.GetHashCode()].transform);
                m_BuddyListWidget.OnRefresh();
                break;
            case eBuddySystemType.eGiveAwayPower:
                GameObject _giveAwayPowerBuddyPanel = ViewInfo.TransfDic["giveAwayPowerBuddyPanel"].gameObject;
                m_GiveAwayPowerWidget = GetWidgets<GiveAwayPowerWidget>(_giveAwayPowerBuddyPanel.transform, m_panels[_type.GetHashCode()].gameObject.transform);
                m_GiveAwayPowerWidget.OnRefresh();
                break;
            case eBuddySystemType.eApplyBuddy:
                GameObject _applyBuddyPanel = ViewInfo.TransfDic["applyBuddyPanel"].gameObject;
                m_ApplyBuddyWidget = GetWidgets<ApplyBuddyWidget>(_applyBuddyPanel.transform, m_panels[_type.GetHashCode()].transform);
                m_ApplyBuddyWidget.OnRefresh();
                break;
            case eBuddySystemType.eSearchBuddy:
                GameObject _searchBuddyPanel = ViewInfo.TransfDic["searchBuddyPanel"].gameObject;
                m_SearchBuddyWidget = GetWidgets<SearchBuddyWidget>(_searchBuddyPanel.transform, m_panels[_type.GetHashCode()].transform);
                m_SearchBuddyWidget.OnRefresh();
                break;
        }

        // Same check as the third test in GetIconShowTips: pending requests and room below
        // MaxBuddyCount.
        if (BuddySystemModel.s_instance.m_whoWannaBeMyFriendList.Count > 0 && BuddySystemModel.s_instance.BuddyInfoFromServerList.Count < BuddySystemModel.s_instance.MaxBuddyCount)
        {
            m_functionButtonArray[2].transform.Find("RedPoint").gameObject.SetActive(true);
        }
        else
        {
            m_functionButtonArray[2].transform.Find("RedPoint").gameObject.SetActive(false);
        }

        // The literal 20 equals m_getPowerCountMax, so this matches the second test in
        // GetIconShowTips.
        if (BuddySystemModel.s_instance.m_canRecieceBuddyList.Count > 0 && BuddySystemModel.s_instance.m_getPowerCount < 20)
        {
            m_functionButtonArray[1].transform.Find("RedPoint").gameObject.SetActive(true);
        }
        else
        {
            m_functionButtonArray[1].transform.Find("RedPoint").gameObject.SetActive(false);
        }
    }
}
