/*
 * Shows a scrollable grid of lucky-bag shop goods with their cost, sold-out state and the player's
 * BuyCoin balance. InitData stores the list, rebuilds the grid and hooks the grid's Init and
 * UpdateItem events. Both of those events route to SetData, which fills a node by its index. Start
 * wires the close button, the page arrow, the currency title and the BuyCoin change event, and
 * OnDisable unhooks the grid and global events and clears HappyBuyModel.inst.refresh. shopData
 * must be set before Start, which reads its Count.
 */
using static Def;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 福袋抢购商城界面
/// </summary>
public class HappyBuyShopView : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "UserTitle")]
    public Transform UserTitle;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/ShopView/")]
    public FUIScrollView UI_Grid;
    [ViewComponentBind(ParentPath = "Content/ShopView/")]
    public GameObject UI_Item;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_HaveNum;        
    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Arrow;

    /// <summary>
    /// Goods list shared by every grid node; SetData and the click handlers index it by node
    /// position.
    /// </summary>
    public List<HappyBuyShopData> shopData;

    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };
        // The arrow appears only when there are more than 8 goods: 9 items show it, 8 hide it.
        if (shopData.Count > 8)
        {
            UI_Arrow.SetActive(true);
            UI_Arrow.GetComponent<FUIButton>().OnClickCallback = (go) =>
            {
                UIScrollView UISCV = UI_Grid.GetComponent<UIScrollView>();
                Vector3 mVector = UISCV.transform.localPosition;
                float bDis = 0;
                // bDis is the furthest scroll distance: half the node span (rounded up to whole
                // nodes for an odd length), minus half a node and half the clip width. With
                // nodeWidth 100 and clip width 400, length 5 gives 300-50-200 = 50, and length 4
                // gives 200-50-200 = -50.
                if (UI_Grid.offestArr.Length % 2 > 0)
                    bDis = UI_Grid.nodeWidth * (UI_Grid.offestArr.Length + 1) * 0.5f - UI_Grid.nodeWidth * 0.5f - UISCV.panel.finalClipRegion.z * 0.5f;
                else
                    bDis = UI_Grid.nodeWidth * UI_Grid.offestArr.Length * 0.5f - UI_Grid.nodeWidth * 0.5f - UISCV.panel.finalClipRegion.z * 0.5f;
                // Moves one clip width left, clamped at -bDis so the spring stops at the end; from
                // x 0 with bDis 50 the target is max(-50, -400) = -50.
                mVector.x = Mathf.Max(-bDis, mVector.x - UISCV.panel.finalClipRegion.z);
                SpringPanel.Begin(UI_Grid.gameObject, mVector, 8f);
            };
        }
        else
            UI_Arrow.SetActive(false);
        // Fills the title bar under UserTitle with the rmb, money and BuyCoin balances, taking the
        // prefab from the parent view's table.
        var item = GetWidgets<CommonUserTittle>(ParentView.ViewInfo.TransfDic["UserTitle"], UserTitle, null);
        item.OnSetLabelType(GoodsResType.rmb, GoodsResType.money, GoodsResType.BuyCoin);

        // Keeps UI_HaveNum in step with BuyCoin while the view is shown; OnDisable removes this
        // handler.
        GlobalEvent.add(eEventName.HappyBuyIntegralChange, InterGralChange);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears the model's refresh flag whenever the view is hidden.
        HappyBuyModel.inst.refresh = false;
        UI_Grid.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_Grid.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        GlobalEvent.remove(eEventName.HappyBuyIntegralChange, InterGralChange);
    }

    /** 设置数据 */
    void SetData(GameObject go, int index)
    {
        // Nodes are reused by UpdateFuiScrollView, so the old item widget under com is removed
        // before a new one is built.
        GameUtils.TransfClearChilds(go.transform.Find("com"));
        CommonItem item = GetWidgets<CommonItem>(ParentView.ViewInfo.DicGet("CommonItem"), go.transform.Find("com"), null);
        ItemUtils.LoadAwardItem(item, shopData[index].goods, new GeneralCommonInfo(), (back, info) =>
        {
        });
        
        // Card rewards take their name from card data, all other rewards from item base data.
        if (shopData[index].goods.mAwardType == AwardType.force_card)
        {
            go.transform.Find("name").GetComponent<FUILabel>().text = shopData[index].goods.mCardData.DB.Name;
        }
        else
        {
            go.transform.Find("name").GetComponent<FUILabel>().text = shopData[index].goods.mItemData.baseData.name;
        }
        long arg = shopData[index].cost.mCount;
        FUILabel fui = go.transform.Find("cost").GetComponent<FUILabel>();
        fui.text = arg.ToString();
        // Cost turns red when it exceeds the current BuyCoin, e.g. a cost of 50 with 40 coins.
        fui.color = arg > UserInfoModel.inst.BuyCoin ? Color.red : Color.white;
        // An item is sold out once buyNum reaches maxNum; both branches set the flag, so a reused
        // node drops a stale SellOut mark.
        if (shopData[index].buyNum >= shopData[index].maxNum)
            go.transform.Find("SellOut").gameObject.SetActive(true);
        else
            go.transform.Find("SellOut").gameObject.SetActive(false);
        // The click handler rechecks the sold-out rule on shopData at click time; otherwise it
        // opens the purchase box for that entry.
        go.transform.Find("bg").GetComponent<FUIButton>().OnClickCallback = (da) =>
        {
            if (shopData[index].buyNum >= shopData[index].maxNum)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips33", shopData[index].maxNum));
            }
            else
            {
                HappyBuyShopBoxItem boxItem = GetWidgets<HappyBuyShopBoxItem>(ViewInfo.TransfDic["Box"], transform, null);
                boxItem.InitBuyView(shopData[index]);
            }
        };
    }



    /** 初始化页面 */
    public void InitData(List<HappyBuyShopData> data)
    {
        shopData = data;
        RefreshShopData();
        UI_Grid.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_Grid.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    /// <summary>
    /// Builds a new node from the UI_Item template for a first-time index and records it in
    /// nodeList so later updates can reuse it.
    /// </summary>
    void InitFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = GameUtils.AddChild(UI_Item, UI_Grid.transform);
        go.SetActive(true);
        SetData(go, index);
        UI_Grid.nodeList[index] = go;
    }

    /// <summary>
    /// Refills the existing node object passed as args[1] with the data at index args[0].
    /// </summary>
    void UpdateFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        SetData(go, index);
    }
    /** 刷新福袋商店数据 */
    public void RefreshShopData()
    {
        // Clears the grid, reloads it with one node per entry, resets it to a fixed start position
        // and refreshes the balance text.
        UI_Grid.cleanAll();
        UI_Grid.reLoad(shopData.Count);
        UI_Grid.transform.localPosition = new Vector3(-280, 130f, 0);
        UI_HaveNum.text = UserInfoModel.inst.BuyCoin.ToString();
    }

    void InterGralChange(params object[] args)
    {
        UI_HaveNum.text = UserInfoModel.inst.BuyCoin.ToString();
    }
}
