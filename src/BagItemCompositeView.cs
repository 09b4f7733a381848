/*
 * Shows a popup that turns a stack of bag items into a composite item and lets the player choose
 * how many to make. Awake caches widget references by hierarchy path, and InitBagItemCompositeView
 * stores the source item and then calls the refresh. The refresh reads the item and composite
 * configs and fills both item slots and the count and gold labels. It also rebinds the count
 * buttons and the confirm button to closures that share the count and cost fields. Confirming
 * sends one request to the server, and only its success callback updates the local bag and gold.
 */
using UnityEngine;

/// <summary>
/// 道具合成界面
/// </summary>
public class BagItemCompositeView : BaseViewWidgets
{
    UILabel Title;
    Transform sourceTrans;
    Transform targetTrans;
    UILabel m_needCount;
    UILabel m_haveCount;

    UILabel targetName;
    UILabel compositeMoney;

    FUIButton compositeButton;
    FUIButton MaskButton;

    Transform CompositeCountTrans;
    FUILabel CompositeCount;
    FUIButton ReduceCount;
    FUIButton AddCount;
    FUIButton MaxCount;
    FUIButton MinCount;

    Transform ItemTemplate;

    ItemData m_itemData;
    /// <summary>
    /// Resolves every label, slot and button once by its path under this view's transform; the
    /// refresh and the button closures use these fields without looking them up again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Title = Utils.FindObj<UILabel>(this.transform, "Bg/itemInfoRoot/Title");
        compositeButton = Utils.FindObj<FUIButton>(this.transform, "Bg/BtnComposite");
        compositeMoney = Utils.FindObj<UILabel>(this.transform, "Bg/itemInfoRoot/CompositeUseOff/CompositeMoneyCount");
        sourceTrans = Utils.FindObj<Transform>(this.transform, "Bg/itemInfoRoot/Composite/SourceItem");
        targetTrans = Utils.FindObj<Transform>(this.transform, "Bg/itemInfoRoot/Composite/TargetItem");

        CompositeCountTrans = Utils.FindObj<Transform>(this.transform, "Bg/itemInfoRoot/CompositeCount");
        CompositeCount = Utils.FindObj<FUILabel>(CompositeCountTrans, "Count");
        ReduceCount = Utils.FindObj<FUIButton>(CompositeCountTrans, "BtnSub");
        AddCount = Utils.FindObj<FUIButton>(CompositeCountTrans, "BtnAdd");
        MaxCount = Utils.FindObj<FUIButton>(CompositeCountTrans, "BtnMax");
        MinCount = Utils.FindObj<FUIButton>(CompositeCountTrans, "BtnMin");

        m_needCount = sourceTrans.Find("needCount").GetComponent<UILabel>();
        m_haveCount = sourceTrans.Find("haveCount").GetComponent<UILabel>();

        targetName = targetTrans.Find("name").GetComponent<UILabel>();

        MaskButton = Utils.FindObj<FUIButton>(this.transform, "Mask");
    }
    protected override void OnShow()
    {
        base.OnShow();
        // Tapping the mask closes the popup, and each RefreshDataAndView event runs the whole
        // refresh again, so the counts follow any change to bag data.
        MaskButton.OnClickCallback = (e) => { OnClose(); };
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RefreshDataAndView, RefreshBagItemCompositeView);
    } 
    void onReconnect(object[] args)
    {
        Close();
    }
    /// <summary>
    /// Sets m_itemData before refreshing because the refresh reads it, and takes the item template
    /// from the bag view so both item slots use the same prefab.
    /// </summary>
    public void InitBagItemCompositeView(ItemData item, BagItemView bagView)
    {
        m_itemData = item;
        Log.l("get: " + item.baseData.id);
        ItemTemplate = bagView.ViewInfo.TransfDic["Item"];
        RefreshBagItemCompositeView();
    }
    void RefreshBagItemCompositeView(params object[] args)
    {
        // A source id that has no ItemConfig, or has no composite entry, only shows a tip and
        // returns, so the labels and buttons stay as they were.
        var coms = GameConfig.@get<ItemConfig>(m_itemData.baseData.id);
        if (coms == null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_selectOherProp"), Vector3.zero);
            Log.error("the " + m_itemData.baseData.id + " is not chips");
            return;
        }
        if (coms.composite == null || coms.composite.Length == 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_selectOherChip"), Vector3.zero);
            return;
        }

        int costMoney = 0;
        string needCount = null;
        // Only the first composite entry is used, and the same key picks both the recipe here and
        // the target item's config further down.
        var exchangeCfg = GameConfig.@get<ItemCompositeConfig>(coms.composite[0]); //道具合成表
        if (exchangeCfg != null)
        {
            costMoney = exchangeCfg.gold;
            // An empty partsCount gives "0" as the per-item need, which leaves maxCount at 0
            // below.
            if (exchangeCfg.partsCount.Length == 0)
            {
                needCount = "0";
            }
            else
            {
                needCount = exchangeCfg.partsCount[0].ToString();
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_selectOherChip"), Vector3.zero);
            return;
        }
        // price is the gold for one composite and itemPrice is the number of source items one
        // composite needs; the count buttons scale both of them.
        price = costMoney;
        itemPrice = Utils.StrToInt(needCount);

        var comTraget = GameConfig.get<ItemConfig>(coms.composite[0]);
        Transform targetTms = targetTrans.Find("Item");
        CommonItem targetItem = GetWidgets<CommonItem>(ItemTemplate, targetTms);
        targetItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(comTraget));
        targetItem.transform.name = comTraget.id;
        Title.text = comTraget.name;
        targetName.text = comTraget.name;

        // The source slot and the have-count come from the live bag entry rather than from
        // m_itemData, so they show the stock held at the moment of refresh.
        ItemData bagItem = BagModel.inst.GetItemBySid(m_itemData.baseData.id);
        Transform sourceTms = sourceTrans.Find("Item");
        CommonItem sourceItem = GetWidgets<CommonItem>(ItemTemplate, sourceTms);
        sourceItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(bagItem.baseData));
        sourceItem.transform.name = bagItem.sid;
        SetGoldCost(costMoney);

        m_haveCount.text = bagItem.count.ToString();
        m_needCount.text = "/" + needCount;
        // --- Composite Count Stuff
        var maxCount = itemPrice > 0 ? bagItem.count / itemPrice : 0;
        var minCount = maxCount < 1 ? 0 : 1;
        CompositeCount.text = minCount + "/" + maxCount;
        maxItemCount = maxCount;
        CostMoney = costMoney;
        CCount = minCount;
        // The count buttons are only rebound when more than one composite is possible. Otherwise
        // they keep whatever handler they had before. Each rebinding replaces the old handler
        // instead of adding a second one.
        if (maxCount > 1)
        {
            ReduceCount.OnClickCallback = (arg0) =>
            {
                if (CCount > 1)
                {
                    CCount--;
                    CostMoney -= price;
                    CompositeCount.text = CCount + "/" + maxItemCount;
                    SetGoldCost(CostMoney);
                }
            };
            AddCount.OnClickCallback = (arg0) =>
            {
                if (CCount < maxItemCount)
                {
                    CCount++;
                    CostMoney += price;
                    CompositeCount.text = CCount + "/" + maxItemCount;
                    SetGoldCost(CostMoney);
                }
            };
            MinCount.OnClickCallback = (arg0) =>
            {
                if (maxItemCount > 0 && CCount > 1)
                {
                    CCount = 1;
                    CostMoney = price;
                    CompositeCount.text = CCount + "/" + maxItemCount;
                    SetGoldCost(CostMoney);
                }
            };
            MaxCount.OnClickCallback = (arg0) =>
            {
                if (CCount < maxItemCount)
                {
                    CCount = maxItemCount;
                    CostMoney = maxItemCount * price;
                    CompositeCount.text = CCount + "/" + maxItemCount;
                    SetGoldCost(CostMoney);
                }
            };
        }
        // The check only asks for enough items to make one composite plus gold for the current
        // CostMoney. If either one is short, the matching tip or coin route appears and no request
        // is sent.
        compositeButton.OnClickCallback = (g) =>
        {

            int need = Utils.StrToInt(needCount);
            if (bagItem.count >= need
                && UserInfoModel.inst.Gold >= CostMoney)
            {
                int sentCount = CCount;
                int sentMoney = CostMoney;
                int sentItemPrice = itemPrice;
                GameNetBase.getNet<RoleInfoNet>().RoleEquipComposite(sentCount, comTraget.id, () =>
                {
                    // The local bag and gold are changed only in the server success callback, and
                    // they use the same count that was sent.
                    BagModel.inst.RemoveItem(m_itemData.baseData.id, sentCount * sentItemPrice);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, sentMoney);
                    BagModel.inst.AddItem(comTraget.id, sentCount);
                    var color = "[" + GameUtils.ColorToString(new Color(70 / 255F, 228 / 255F, 65 / 255F));
                    var tips = color + Lang.get("ScriptLang_162");
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, tips, Vector3.zero);
                    Close();
                });
            }
            else
            {
                if (bagItem.count < need)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughChip"), Vector3.zero);
                if (UserInfoModel.inst.Gold < CostMoney)
                {
                    GameUtils.ShowCoinGetPath(true);
                }
            }

        };
    }
    /// <summary>
    /// The label turns red when the player's current gold is below the cost and uses a fixed dark
    /// colour otherwise; it is checked again on every count change.
    /// </summary>
    void SetGoldCost(int cost)
    {
        compositeMoney.text = cost.ToString();
        compositeMoney.color = UserInfoModel.inst.Gold < cost ? Color.red : new Color32(95, 51, 13, 255);
    }
    int price = 0;  //单个道具的价格
    int itemPrice = 0;  //合成单个道具需要的道具数量
    /// <summary>
    /// The plus and minus handlers change this by price for each step, and Min and Max set it
    /// directly, so it stays at CCount * price when CCount starts at 1.
    /// </summary>
    int CostMoney = 0;  //合成道具需要的花费
    int CCount = 0;   //合成道具的数量
    int maxItemCount = 0; //合成需要的最大数量

}
