/*
 * A SpinParty shop widget. InitData must supply the shop list and the parent SpinPartyView before
 * Start runs, because Start reads both. Start clones the UI_Item template into UI_Grid once per
 * ShopData entry, fills each row through SetData, asks the grid to reposition, and binds a user
 * title bar showing three currency types. SetData loads the item icon, name and score cost, shows
 * a sold-out mark once buyCount reaches maxCount, and on click either shows a limit tip or opens
 * an OtherStoreBuyView for that entry. RefreshShopData clears the grid and rebuilds every row the
 * same way.
 */
using UnityEngine;
using System.Collections.Generic;

//商店WIDGET
public class SpinPartyShopView : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "UserTitle")]   
    public Transform UserTitle;

    [ViewComponentBindAttribute(ParentPath = ("Content/"))]
    public FUIButton UI_Close;

    [ViewComponentBindAttribute(ParentPath = "Content/ShopView/")]
    public Transform UI_Grid;

    [ViewComponentBindAttribute(ParentPath = "Content/ShopView/")]
    public GameObject UI_Item;


    public List<ShopData> shopData;
    private SpinPartyView view;
    
    protected override void Start()
    { 
        base.Start();
        UI_Close.OnClickCallback = delegate(GameObject go)
        {
            Close();
        };
        GameObject copy;
        for (int i = 0; i < shopData.Count; ++i)
        {
            copy = GameUtils.AddChild(UI_Item, UI_Grid);
            copy.SetActive(true);
            SetData(copy, i);
        }
        UI_Grid.GetComponent<UIGrid>().repositionNow = true;


        CommonUserTittle c = GetWidgets<CommonUserTittle>(view.ViewInfo.TransfDic["UserTitle"],UserTitle);
        c.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.ScoreCoin);
    }

    private void SetData(GameObject go, int index)
    { 
        // The icon widget is built from the parent view's comItem template onto this row, and the
        // callback passed to LoadAwardItem does nothing.
        CommonItem item = GetWidgets<CommonItem>(view.comItem.transform, go.transform);
        ItemUtils.LoadAwardItem(item, shopData[index].award.propAward, new GeneralCommonInfo(), delegate(GameObject goo, CommonInfo info)
        {
        });
        //txt
        go.transform.Find("name").GetComponent<FUILabel>().text = shopData[index].award.propAward.mItemData.baseData.name;
        go.transform.Find("cost").GetComponent<FUILabel>().text = shopData[index].award.scoreAward.mCount.ToString();
        if (shopData[index].buyCount >= shopData[index].maxCount)
            go.transform.Find("SellOut").gameObject.SetActive(true);
        else go.transform.Find("SellOut").gameObject.SetActive(false);
        go.transform.Find("bg").GetComponent<FUIButton>().OnClickCallback=delegate(GameObject da)
        {
            // The limit is checked again when the row is clicked, reading the entry from the list
            // at that moment; index is captured per SetData call, so each row's callback refers to
            // its own entry.
            if (shopData[index].buyCount >= shopData[index].maxCount)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips33", shopData[index].maxCount));
                return;
            }
            OtherStoreBuyView o = GetWidgets<OtherStoreBuyView>(ViewInfo.TransfDic["OtherBuy"], transform);
            o.InitBuyView(StoreType.Normal, null, null, shopData[index]);
        };
    }

    private void ShopBuy(int index)
    {
        SpinPartyNet net = GameNetBase.getNet<SpinPartyNet>();
    }


    public void InitData(List<ShopData> data,SpinPartyView view)
    {
        this.shopData = data;
        this.view = view;
    }



    public void RefreshShopData()
    {
        GameUtils.TransfClearChilds(UI_Grid);
        GameObject copy;
        for (int i = 0; i < shopData.Count; ++i)
        {
            copy = GameUtils.AddChild(UI_Item, UI_Grid);
            copy.SetActive(true);
            SetData(copy, i);
        }
        UI_Grid.GetComponent<UIGrid>().repositionNow = true;
    }

}
