/*
 * Lists the player's bag items by category tab in a recycled scroll view and opens info, detail,
 * sell, composite and add-exp panels for a chosen item. Awake finds the widgets, binds the tab
 * buttons and prepares a hidden info panel; Start hooks the scroll view callbacks; OnShow
 * subscribes to bag events and selects the remembered or default tab. A tab switch clears the
 * rows, rebuilds m_itemList sorted from BagModel and reloads the scroll view, whose Init and
 * UpdateItem callbacks build or redraw one row per index. Bag update events either redraw the
 * matching row or rebuild the current tab.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// 背包界面选项
/// </summary>
public class BagItemView : BaseView
{
    /// <summary>
    /// The scroll view transform; item rows are parented here, and OnItemUpdateInBag scans its
    /// children to find a row by item sid.
    /// </summary>
    private Transform equipRoot = null;

    private FUIScrollView m_FUIScrollView = null;
    private bool isShowItemInfoView = false;

    /// <summary>
    /// Name of the last selected list tab, used to ignore repeat clicks on it; the handbook tab
    /// never becomes current.
    /// </summary>
    private string currentButton = null;
    private Transform buttonRoot = null;
    private FUIButton CloseBtn = null;
    private Transform res;
    private GameObject resTemple;

    public Transform currentChooseItem;
    public BagItemInfoView bagItemInfoView;
    private ItemShowType m_currentItemShowType = ItemShowType.end;

    private CircleBar mCircleBar;
    private FUILabel mNameInfo;

    /// <summary>
    /// Items of the current tab in display order; scroll view index i always maps to m_itemList[i].
    /// </summary>
    private List<ItemData> m_itemList = new List<ItemData>();
    private Transform equipItem;

    private Transform m_content;
    /// <summary>
    /// Holds an item sid rather than a numeric index; set from the first listed item or a
    /// neighbouring row, and cleared when an update leaves fewer than two rows.
    /// </summary>
    private string mCureIndex = "";

    private GameObject mTipsLab;
    protected override void Awake()
    {
        base.Awake();
        M_mask = transform.Find("Mask").gameObject;
        m_content = transform.Find("Content");

        mTipsLab = m_content.Find("Bg/TipsLab").gameObject;
        equipRoot = this.transform.Find("Content/ItemPanel/ScrollView");
        m_FUIScrollView = this.transform.Find("Content/ItemPanel/ScrollView").GetComponent<FUIScrollView>();
        // The first load is asynchronous; any tab click turns this off, so later tab switches load
        // synchronously.
        m_FUIScrollView.IsAsyncLoad = true;       
        equipItem = this.ViewInfo.TransfDic["Item"];
        res = transform.Find("Content/Res");
        resTemple = ViewInfo.TransfDic["UserTitle"].gameObject;
        buttonRoot = this.transform.Find("Content/ButtonRoot");
        CloseBtn = Utils.FindObj<FUIButton>(transform, "Content/BtnClose");

        mNameInfo = Utils.FindObj<FUILabel>(transform, "Content/Res/NameInfo/Label");
        GameObject circleBar = transform.Find("Content/Res/NameInfo/Lv").gameObject;
        mCircleBar = GetWidgets<CircleBar>(ViewInfo.TransfDic["CircleBar"], circleBar.transform);

        // Needs buttonRoot and m_content found above, since the bindings and the info panel are
        // parented to them.
        BindButtonEvent();
        LoadItemInfo();
        SetManuallyFinish();
        var uiPanel = gameObject.GetComponent<UIPanel>();
        // The panel stays invisible until Start turns it on, either at once or when the async
        // combiner completes.
        uiPanel.AlphaVisible = false;
        CloseCallBack = OnCloseClick;
    }

    private void LoadItemInfo()
    {
        bagItemInfoView = GetWidgets<BagItemInfoView>(ViewInfo.TransfDic["EquipInfo"], m_content);
        bagItemInfoView.transform.localPosition = new UnityEngine.Vector3(400, 0, 0);
        bagItemInfoView.gameObject.SetActive(false);
    }
    protected override void Start()
    {
        base.Start();
        if (this.AsyncCombiner != null)
        {
            this.AsyncCombiner.AddCompletionCall(() =>
            {
                var panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            var panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        DelayRun(() => { Finish(); });

        // Registered here and removed in OnDestroy; the three add/remove pairs must stay matched.
        m_FUIScrollView.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        m_FUIScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        m_FUIScrollView.AddEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);

        var res_temple = NGUITools.AddChild(res.gameObject, resTemple);
        res_temple.AddComponent<CommonUserTittle>();
        mNameInfo.text = UserInfoModel.inst.Nickname;
        mCircleBar.UpdateData(true, false, true, "linhunshi", "new_circleBarUp", "new_circleBarBg");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_FUIScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        m_FUIScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        m_FUIScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
    }

    /// <summary>
    /// args[0] is the row index. A fresh CommonItem is cloned from the item template and stored
    /// back into nodeList so later UpdateItem calls receive it; the init callback attaches the
    /// BagEquipItem, and row 0 simulates a click so the first item's info opens automatically.
    /// </summary>
    private void InitItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = m_FUIScrollView.nodeList[index];
        ItemData itemData = m_itemList[index];
        CommonItem item = GetWidgets<CommonItem>(equipItem, equipRoot);
        go = item.gameObject;
        go.SetActive(true);
        m_FUIScrollView.nodeList[index] = go;
        item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false)
        { C_IsClick = true, C_Scroll = true },
        (GameObject item_go) =>
        {
            SetItem(item_go, itemData);
            if (index == 0) (item_go.GetComponentInChildren<FUIButton>()).SendMessage("OnClick");
        });

    }

    /// <summary>
    /// args[1] is a recycled row GameObject; it is redrawn with whatever item now sits at args[0]
    /// in m_itemList.
    /// </summary>
    private void UpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        ItemData itemData = m_itemList[index];

        RefreshItem(go.GetComponent<CommonItem>(), itemData);

    }

    /// <summary> Redraws a row's CommonItem (if it has one) with the item and its count. </summary>
    private void RefreshItem(CommonItem item, ItemData itemData)
    {
        if (item != null)
        {
            GameObject Go = item.Resfresh(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false));
            SetItem(Go, itemData);
        }
    }


    private void InitItemComplete(params object[] args)
    {
        if (!string.IsNullOrEmpty(mCureIndex))
        {
        }
    }

    /// <summary>
    /// Reuses an existing BagEquipItem so recycled rows do not stack duplicate components, then
    /// rebinds it to the new data and this view.
    /// </summary>
    private void SetItem(GameObject go, ItemData data)
    {
        BagEquipItem equip_item = go.GetComponent<BagEquipItem>();
        if (null == equip_item)
        {
            equip_item = go.AddComponent<BagEquipItem>();
        }
        equip_item.InitBagEquip(data, this);
    }

    private bool IsRecover = false;
    ItemData m_ItemData = null;
    /// <summary>
    /// m_ItemData persists between calls, so an event raised with no arguments reprocesses the
    /// previously updated item.
    /// </summary>
    private void OnItemUpdateInBag(params object[] pars)
    {
        if (pars.Length != 0)
        {
            m_ItemData = pars[0] as ItemData;
        }
        if (m_ItemData != null)
        {
            Log.l("item update ", m_ItemData.sid, m_ItemData.count);
            Transform item = null;
            Transform needUpdateItem = null;

            // 遍历所有 equip_item，找到当前更新的Item，更新界面
            int childCount = this.equipRoot.childCount;
            int childIndex = 0;
            // Linear search by sid. childIndex ends at the matching row, or at the last child when
            // nothing matches.
            for (int i = 0; i < childCount; i++)
            {
                childIndex = i;
                item = equipRoot.GetChild(i);
                BagEquipItem bagItem = item.GetComponentInChildren<BagEquipItem>();
                if (null != bagItem)
                {
                    if (bagItem.Data.sid.Equals(m_ItemData.sid))
                    {
                        needUpdateItem = item;
                        break;
                    }
                }
            }

            // The item was used up or is not shown in this tab, so the list is rebuilt instead of
            // redrawing a single row.
            if (m_ItemData.count == 0 || null == needUpdateItem)
            {
                // currentButton is nulled first so SwitchItemButton does not skip the rebuild when
                // BtnAll is already the current tab.
                if (childCount < 2)
                {
                    mCureIndex = "";
                    currentButton = null;
                    SwitchItemButton("BtnAll");
                }
                else
                {
                    // Picks a neighbour to focus: a change on row 0 chooses row 1, any other row
                    // chooses row 0. With no match and 4 rows, childIndex is 3, so row 0 is
                    // chosen.
                    if (childIndex == 0) childIndex = 1;
                    else childIndex = 0;
                    var firstItem = equipRoot.GetChild(childIndex).GetComponentInChildren<BagEquipItem>();
                    if (firstItem != null)
                    {
                        var data = firstItem.Data;
                        if (data != null)
                            mCureIndex = firstItem.Data.sid;
                    }
                    UpdateItemInRoot(currentButton);
                }

            }
            else
            {
                // Count is still positive and the row is visible, so only that row's CommonItem is
                // redrawn in place.
                RefreshItem(needUpdateItem.GetComponentInChildren<CommonItem>(), m_ItemData);
            }
        }
    }
    protected override void OnShow()
    {
        base.OnShow();
        // Paired with the removals in Dispose.
        GlobalEvent.add(eEventName.BagItemInfoUIOpen, ShowToolInfo);
        GlobalEvent.add(eEventName.BagUpdateItem, OnItemUpdateInBag);

        // Reopening restores the tab stored in BagModel by UpdateItemInRoot; closing clears it, so
        // the next open falls back to BtnAll.
        if (!string.IsNullOrEmpty(BagModel.inst.mCurePageId))
        {
            SwitchItemButton(BagModel.inst.mCurePageId);
        }
        else
            SwitchItemButton("BtnAll");

        CloseBtn.OnClickCallback = OnCloseClick;
        OpenOrCloseTale();
    }

    private void OpenOrCloseTale()
    {
        // Only hides the tab below the UltimaBag unlock level; nothing here shows it again.
        if (UserInfoModel.inst.Lv < FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.UltimaBag).userLv)
            buttonRoot.Find("UltimaBtn").gameObject.SetActive(false);
    }

    public void ShowRoleEquipCard()
    {
        var cfg = GameConfig.get<FunOpenConfig>("97");
        if (UserInfoModel.inst.Lv < FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.UltimaBag).userLv)
        {
            return;
        }

        // With no card view open, the show event is dispatched; the assignment sets SourceView and
        // also passes typeof(BagItemView) as the event argument. An open view instead has its
        // BagView child reinitialised with the model's card list.
        if (BaseView.getView<RoleEquipCardView>() == null)
            GlobalEvent.dispatch(eEventName.RoleEquipCardShow, RoleEquipCardModel.Inst.SourceView = typeof(BagItemView));
        else
        {
            BaseView.getView<RoleEquipCardView>().ChildView<RoleEquipCard.BagView>((v) => v.InitData(RoleEquipCardModel.Inst.CardList, RoleEquipCardModel.Inst.SourceView = typeof(BagItemView)));
        }
    }

    /// <summary>
    /// Clears the remembered tab and item before closing, then lets the sync event finish after the
    /// full-view close is dispatched.
    /// </summary>
    private void OnCloseClick(GameObject arg0)
    {
        BagModel.inst.mCurePageId = "";
        BagModel.inst.CurrentItemID = string.Empty;
        SyncUiEvent syncEvent = new SyncUiEvent();
        CloseAndDispatchFullView(syncEvent);
        syncEvent.TryFinish();
    }

    protected override void OnClose()
    {
        base.OnClose();
        BagModel.inst.mCurePageId = "";
        BagModel.inst.CurrentItemID = string.Empty;
    }

    /// <summary>
    /// Takes the last item whose sid matches, falling back to index 0. Example: sids [a, b, a] with
    /// "a" gives index 2. The true flag is forwarded by ShowToolInfo to the info panel.
    /// </summary>
    public void SetItemShow(string index)
    {
        int count = m_itemList.Count;
        int shuz = 0;
        for (int i = 0; i < count; i++)
        {
            if (m_itemList[i].sid == index)
                shuz = i;
        }
        GlobalEvent.dispatch(eEventName.BagItemInfoUIOpen, m_itemList[shuz], true);
    }

    public override void Dispose()
    {
        base.Dispose();
        GlobalEvent.remove(eEventName.BagItemInfoUIOpen, ShowToolInfo);
        GlobalEvent.remove(eEventName.BagUpdateItem, OnItemUpdateInBag);
    }

    private void BindButtonEvent()
    {
        foreach (var button in this.buttonRoot.GetComponentsInChildren<FUIButton>())
        {
            if (null != button)
            {
                // Each button's own GameObject name selects the tab, so button names must match
                // the cases in UpdateItemInRoot.
                button.OnClickCallback = (GameObject buttonGo) =>
                {
                    m_FUIScrollView.IsAsyncLoad = false;
                    SwitchItemButton(buttonGo.name);
                };
            }
        }
    }

    /// <summary>
    /// Each of these helpers clones a fresh sub-panel from its named template under this view and
    /// hands it the item.
    /// </summary>
    public void ShowAddExpView(ItemData itemInfo)
    {
        var bagItemAddExpView = GetWidgets<BagItemAddExpView>(ViewInfo.TransfDic["AddExp"], this.transform);
        bagItemAddExpView.InitAddExpView(itemInfo);
    }

    public void ShowCompositeChildView(ItemData itemInfo)
    {
        var bagItemCompositeView = GetWidgets<BagItemCompositeView>(ViewInfo.TransfDic["Composite"], this.transform);
        bagItemCompositeView.InitBagItemCompositeView(itemInfo, this);
    }

    public void ShowItemDetailView(ItemData itemInfo)
    {
        var bagItemDetailView = GetWidgets<BagItemDetailView>(ViewInfo.TransfDic["Detail"], this.transform);
        bagItemDetailView.InitBagItemDetailView(itemInfo.baseData, this);

    }

    public void ShowItemSellView(ItemData itemInfo)
    {
        var bagItemSellview = GetWidgets<BagItemSellView>(ViewInfo.TransfDic["Sell"], this.transform);
        bagItemSellview.InitSellView(itemInfo);
    }

    private void ClearEquipItems(string buttonName)
    {
        // The handbook tab opens a separate view, so the rows of the current list are kept.
        if ("BtnRolePicture" == buttonName)
            return ;
        Utils.clearChild(equipRoot);
    }

    /// <summary>
    /// index is only forwarded for BtnAll. The name is stored as the remembered page even for the
    /// handbook and card tabs; an unknown name just empties the list.
    /// </summary>
    private void UpdateItemInRoot(string buttonName, int index = -1)
    {
        m_FUIScrollView.cleanAll();
        ClearEquipItems(buttonName);
        BagModel.inst.mCurePageId = buttonName;
        switch (buttonName)
        {
            case "BtnAll":
                ShowEquipPanel(ItemShowType.All, index);
                break;
            case "BtnEquip":
                ShowEquipPanel(ItemShowType.Equip);
                break;
            case "BtnStone":
                ShowEquipPanel(ItemShowType.SoulStone);
                break;
            case "BtnChips":
                ShowEquipPanel(ItemShowType.Chips);
                break;
            case "BtnMat":
                ShowEquipPanel(ItemShowType.Stuff);
                break;
            case "BtnConsume":
                ShowEquipPanel(ItemShowType.Consume);
                break;
            case "BtnRolePicture":
                GlobalEvent.dispatch(eEventName.HandBookShow);
                break;
            case "UltimaBtn":
                ShowRoleEquipCard();
                break;
        }
    }

    private void SwitchItemButton(string buttonName)
    {
        // Repeat clicks on the active tab are ignored; the handbook tab is never stored, so the
        // previous list tab stays active.
        if (currentButton != null && currentButton == buttonName)
            return;
        UpdateItemInRoot(buttonName);
        SetButtonState(buttonName);
        if("BtnRolePicture" != buttonName)
        currentButton = buttonName;
    }

    private void SetButtonState(string buttonName)
    {
        foreach (var button in this.buttonRoot.GetComponentsInChildren<FUIButton>())
        {
            var lb = button.GetComponentInChildren<UILabel>();
            if (button.name == buttonName)
            {
                button.GetComponent<FUIButton>().normalSprite = "tab_red";
                button.GetComponentInChildren<UISprite>().spriteName = "tab_red";
                // The selected tab is shifted 30 units left of DefaultPosX with the red style; all
                // others return to DefaultPosX in blue.
                button.transform.localPosition = new Vector3(DefaultPosX - 30, button.transform.localPosition.y);
                lb.fontSize = 32;
                lb.effectColor = new Color(95 / 255f, 9 / 255f, 0f);
                lb.color = Color.white;
                lb.applyGradient = true;
            }
            else
            {
                button.GetComponent<FUIButton>().normalSprite = "tab_blue";
                button.GetComponentInChildren<UISprite>().spriteName = "tab_blue";
                button.transform.localPosition = new Vector3(DefaultPosX, button.transform.localPosition.y);
                lb.fontSize = 30;
                lb.applyGradient = false;
                lb.effectColor = new Color(15 / 255f, 61 / 255f, 71 / 255f);
                lb.color = new Color(147 / 255f, 190 / 255f, 199 / 255f);
            }
        }
    }

    private float DefaultPosX = 0;


    /// <summary>
    /// Items are ordered by SortWeight, then quality, then id, all descending. Example: weights 5,
    /// 5, 3 with qualities 2 and 4 for the two weight-5 items list the quality-4 item first. An
    /// index other than -1 focuses the first item.
    /// </summary>
    private void ShowEquipPanel(ItemShowType itemType, int index = -1)
    {
        m_currentItemShowType = itemType;
        List<ItemData> itemList = BagModel.inst.GetItemsByShowType(itemType)
            .OrderByDescending(s => s.baseData.SortWeight)
            .ThenByDescending(b => b.baseData.quality)
            .ThenByDescending(u => u.baseData.id).ToList();
        m_itemList.Clear();
        m_itemList = itemList;
        if (m_itemList.Count > 0 && index != -1)
        {
            mCureIndex = m_itemList[0].sid;
        }  
        // Reload with the new count drives the InitItem callback once for each visible index.
        m_FUIScrollView.reLoad(m_itemList.Count);
        
        mTipsLab.SetActive(false);
        // An empty tab shows the tips label and closes the info panel.
        if (itemList == null || itemList.Count == 0)
        {
            mTipsLab.SetActive(true);
            if (null != bagItemInfoView)
            {
                bagItemInfoView.Close();
            }
            Log.l("there is no item in bag..");
        }
    }

    /// <summary>
    /// pars[0] is the ItemData and optional pars[1] a flag, defaulting to false. The panel is
    /// recreated at x = 400 if missing, and while isShowItemInfoView is false it is activated and
    /// slid to the origin over 0.6 seconds.
    /// </summary>
    private void ShowToolInfo(params object[] pars)
    {
        if (bagItemInfoView == null)
        {
            bagItemInfoView = GetWidgets<BagItemInfoView>(ViewInfo.TransfDic["EquipInfo"], m_content);
            bagItemInfoView.transform.localPosition = new Vector3(400, 0, 0);
        }

        if (!isShowItemInfoView)
        {
            bagItemInfoView.gameObject.SetActive(!isShowItemInfoView);
            iTween.MoveTo(bagItemInfoView.gameObject, new Vector3(0, 0, 0), 0.6f);
        }

        if (pars.Length > 1)
        {
            bagItemInfoView.InitItemInfoPanel(pars[0] as ItemData, (bool)pars[1]);
        }
        else
            bagItemInfoView.InitItemInfoPanel(pars[0] as ItemData, false);
    }
}
