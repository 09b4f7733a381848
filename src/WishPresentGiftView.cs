/*
 * Hosts the present list as five tabs, each mapped by GetItemTypeWithTabs to a wish slot.
 * Selecting a tab sets currentTab and calls RefreshViewContent. That method asks
 * WishTreeModel.UpdatePresentData for the slot and, in its callback, rebuilds m_itemList from the
 * keys of PresentDataDic, then reloads the scroll view or shows the empty marker. The scroll
 * view's Init and UpdateItem events fill a WishPresentGiftItem per index from m_itemList. Update
 * repeats the refresh every 60 seconds of frame time, and confirm popups call RefreshViewContent
 * after a present.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 《膜拜菜单Widgets》拆分为独立的Widgets
/// </summary>
public class WishPresentGiftView : BaseViewWidgets
{
    /// <summary>
    /// Row template taken from ViewInfo; it is hidden in Init and only cloned.
    /// </summary>
    private GameObject presentGiftItem;
    /// <summary>
    /// Keys of PresentDataDic in dictionary enumeration order; scroll row i shows key i.
    /// </summary>
    private List<string> m_itemList = new List<string>();

    [ViewComponentBindAttribute(AbsolutePath = "Content")]
    public Transform UI_Content;

    [ViewComponentBindAttribute(AbsolutePath = "Content/")]
    public GameObject UI_Mask;

    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public FUIButton UI_CloseBtn;

    [ViewComponentBindAttribute(ParentPath = "Content/ScrollRoot")]
    public FUIScrollView UI_ScrollView;

    [ViewComponentBindAttribute(ParentPath = "Content/")]
    public GameObject UI_Empty;

    /// <summary>
    /// Each tab's object is bound three times, as Transform, FUIButton and UIToggle, from the same
    /// path.
    /// </summary>
    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Wraithstone")]
    public Transform UI_Wraithstone;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Wraithstone")]
    public FUIButton UI_WraithstoneBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Wraithstone")]
    public UIToggle UI_WraithstoneToggle;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Wraithstone/Name")]
    public FUILabel UI_WraithstoneName;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Stole")]
    public Transform UI_Stole;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Stole")]
    public FUIButton UI_StoleBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Stole")]
    public UIToggle UI_StoleToggle;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Stole/Name")]
    public FUILabel UI_StoleName;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Crystal")]
    public Transform UI_Crystal;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Crystal")]
    public FUIButton UI_CrystalBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Crystal")]
    public UIToggle UI_CrystalToggle;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Crystal/Name")]
    public FUILabel UI_CrystalName;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Kobelco")]
    public Transform UI_Kobelco;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Kobelco")]
    public FUIButton UI_KobelcoBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Kobelco")]
    public UIToggle UI_KobelcoToggle;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Kobelco/Name")]
    public FUILabel UI_KobelcoName;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Materials")]
    public Transform UI_Materials;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Materials")]
    public FUIButton UI_MaterialsBtn;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Materials")]
    public UIToggle UI_MaterialsToggle;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Tabs/Materials/Name")]
    public FUILabel UI_MaterialsName;


    /// <summary>
    /// Starts at None, which RefreshViewContent ignores, until Init selects the first tab.
    /// </summary>
    private eWishPresentGiftTabs currentTab;
    /// <summary>
    /// Seconds since the last timed refresh; tab clicks do not reset it, so a click just before the
    /// 60-second mark is followed by another refresh.
    /// </summary>
    private float timer = 0;
    private const float RefreshDelay = 60f;

    public override void Init()
    {
        base.Init();
        presentGiftItem = ViewInfo.TransfDic["PresentItem"].gameObject;
        presentGiftItem.gameObject.SetActive(false);
        this.currentTab = eWishPresentGiftTabs.None;
        // Calling the tab handler from None selects the first tab and requests its data as part of
        // Init.
        OnClickWraithstone(null);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Both close routes close the widget, then dispatch eCommonEvent.Close with false.
        UI_CloseBtn.OnClickCallback = go =>
        {
            Close();
            DispatchEvent(eCommonEvent.Close, false);
        };

        UIEventListener.Get(UI_Mask).onClick = go =>
        {
            Close();
            DispatchEvent(eCommonEvent.Close, false);
        };

        WishTreeModel model = WishTreeModel.inst;
        if(model != null)
        {
            // Tab labels come from the model's name for the slot each tab maps to.
            UI_WraithstoneName.text = model.GetWishTypeNameWithType(GetItemTypeWithTabs(eWishPresentGiftTabs.Wraithstone));
            UI_StoleName.text = model.GetWishTypeNameWithType(GetItemTypeWithTabs(eWishPresentGiftTabs.Stole));
            UI_CrystalName.text = model.GetWishTypeNameWithType(GetItemTypeWithTabs(eWishPresentGiftTabs.Crystal));
            UI_KobelcoName.text = model.GetWishTypeNameWithType(GetItemTypeWithTabs(eWishPresentGiftTabs.Kobelco));
            UI_MaterialsName.text = model.GetWishTypeNameWithType(GetItemTypeWithTabs(eWishPresentGiftTabs.Materials));
        }

        UI_WraithstoneBtn.OnClickCallback = OnClickWraithstone;
        UI_StoleBtn.OnClickCallback = OnClickStole;
        UI_CrystalBtn.OnClickCallback = OnClickCrystal;
        UI_KobelcoBtn.OnClickCallback = OnClickKobelco;
        UI_MaterialsBtn.OnClickCallback = OnClickMaterials;

    }

    protected override void Update()
    {
        base.Update();
        // For example, at 30 frames per second each frame adds about 0.033 seconds, so the refresh
        // fires after about 1800 frames and the timer restarts at 0.
        timer += Time.deltaTime;
        if(timer >= RefreshDelay)
        {
            RefreshViewContent();
            timer = 0;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_ScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    private void InitFuiScrollView(params object[] args)
    {
        var index = (int)args[0];

        // Clones the hidden row template under the scroll view and activates the clone.
        var item = GetWidgets<WishPresentGiftItem>(presentGiftItem.transform, UI_ScrollView.transform);
        item.gameObject.SetActive(true);
        WishTreeModel wishModel = WishTreeModel.inst;
        if(wishModel != null)
        {
            // A null model leaves the clone unfilled but still visible and registered.
            item.InitWishPresentItem(GetItemTypeWithTabs(currentTab), m_itemList[index], this);
        }

        var go = item.gameObject;

        UI_ScrollView.nodeList[index] = go;
        UI_ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    private void UpdateFuiScrollView(params object[] args)
    {
        var index = (int)args[0];
        var obj = (GameObject)args[1];
        obj.SetActive(true);

        // Rows are refilled with the current tab's slot, so a tab change updates reused rows
        // through the same path.
        WishPresentGiftItem item = obj.GetComponent<WishPresentGiftItem>();
        WishTreeModel wishModel = WishTreeModel.inst;
        if (wishModel != null)
        {
            item.InitWishPresentItem(GetItemTypeWithTabs(currentTab), m_itemList[index], this);
        }

    }

    #region 点击按钮事件

    private void OnClickWraithstone(GameObject gameObj)
    {
        currentTab = eWishPresentGiftTabs.Wraithstone;
        RefreshViewContent();
    }

    private void OnClickStole(GameObject gameObj)
    {
        currentTab = eWishPresentGiftTabs.Stole;
        RefreshViewContent();
    }

    private void OnClickCrystal(GameObject gameObj)
    {
        currentTab = eWishPresentGiftTabs.Crystal;
        RefreshViewContent();
    }

    private void OnClickKobelco(GameObject gameObj)
    {
        currentTab = eWishPresentGiftTabs.Kobelco;
        RefreshViewContent();
    }

    private void OnClickMaterials(GameObject gameObj)
    {
        currentTab = eWishPresentGiftTabs.Materials;
        RefreshViewContent();
    }

    public void RefreshViewContent()
    {
        if (currentTab == eWishPresentGiftTabs.None)
            return;
        WishTreeModel wishModel = WishTreeModel.inst;
        if (wishModel == null)
            return;
        wishModel.UpdatePresentData(GetItemTypeWithTabs(currentTab), () =>
        {
            // Old rows are cleared only inside the callback, so the previous tab's rows stay
            // visible until the data arrives.
            if (UI_ScrollView.nodeList != null)
            {
                UI_ScrollView.cleanAll();
            }
            m_itemList.Clear();
            if (wishModel.PresentDataDic != null && wishModel.PresentDataDic.Count > 0)
            {
                foreach (var presentData in wishModel.PresentDataDic)
                {
                    m_itemList.Add(presentData.Key);
                }
            }
            // An empty dictionary shows UI_Empty and skips reLoad, leaving the cleared scroll view
            // empty.
            if (m_itemList.Count <= 0)
            {
                UI_Empty.SetActive(true);
            }
            else
            {
                UI_Empty.SetActive(false);
                UI_ScrollView.reLoad(m_itemList.Count);
            }
        });

    }

    #endregion

    public eWishItemType GetItemTypeWithTabs(eWishPresentGiftTabs tab)
    {
        // Maps a tab to a wish slot, for example Crystal gives Third; None and any unlisted tab
        // give None.
        switch (tab)
        {
            case eWishPresentGiftTabs.None:
                return eWishItemType.None;
            case eWishPresentGiftTabs.Wraithstone:
                return eWishItemType.First;
            case eWishPresentGiftTabs.Stole:
                return eWishItemType.Second;
            case eWishPresentGiftTabs.Crystal:
                return eWishItemType.Third;
            case eWishPresentGiftTabs.Kobelco:
                return eWishItemType.Fourth;
            case eWishPresentGiftTabs.Materials:
                return eWishItemType.Fifth;
            default:
                return eWishItemType.None;
        }

    }
}
