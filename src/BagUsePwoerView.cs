/*
 * A dialog for using a stack of stamina items: the player picks a count from 1 up to the stack,
 * and each unit is worth pwoerPrice points, taken from the item's first propValue entry or 2 by
 * default. The add, min and max buttons refuse any step whose total fails
 * UserInfoModel.CheckPveIsOverRange. Use sends a UsePhysicalWater request; its reply removes the
 * items and shows the point award, or shows a tip when the player's level is too low, and closes
 * in either case. The button closures capture the item passed to Init, so Init must run for each
 * item shown.
 */
using UnityEngine;

public class BagUsePwoerView : BaseViewWidgets {

    Transform Item;
    UILabel ItemName;
    FUILabel GetCount;
    FUILabel count;
    FUIButton SubBtn;
    FUIButton AddBtn;
    FUIButton MaxBtn;
    FUIButton MinBtn;
    FUIButton Use;
    FUIButton Mask;
    int pwoerPrice = 0;
    int UseCount = 0;
    int MaxCount = 0;
    protected override void Awake()
    {
        base.Awake();
        Item = transform.Find("Context/PwoerItem/Item/Item");
        ItemName = transform.Find("Context/PwoerItem/name").GetComponent<UILabel>();
        count = transform.Find("Context/UseCount/Count").GetComponent<FUILabel>();
        SubBtn = transform.Find("Context/UseCount/BtnSub").GetComponent<FUIButton>();
        AddBtn = transform.Find("Context/UseCount/BtnAdd").GetComponent<FUIButton>();
        MaxBtn = transform.Find("Context/UseCount/BtnMax").GetComponent<FUIButton>();
        MinBtn = transform.Find("Context/UseCount/BtnMin").GetComponent<FUIButton>();
        GetCount = transform.Find("Context/pwoer/PwoerCount").GetComponent<FUILabel>();
        Use = transform.Find("Context/BtnUse").GetComponent<FUIButton>();  
        Mask = transform.Find("Mask").GetComponent<FUIButton>();
    }
    protected override void Start()
    {
        base.Start();
        Mask.OnClickCallback = (GameObject arg0) => OnClose();
    }
    public void Init(ItemData item)
    {
        UseCount = 1;
        MaxCount = item.count;
        // Defaults to 2 points per unit when the config has no propValue.
        pwoerPrice = 2;
        if (item.baseData.propValue != null && item.baseData.propValue.Length > 0)
        {
            pwoerPrice = Utils.StrToInt(item.baseData.propValue[0][0]);
        }
        // The same Item transform serves as both the prefab and the parent for the icon widget.
        CommonItem comitem = GetWidgets<CommonItem>(Item, Item.transform);
        comitem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(item.baseData));
        ItemName.text = item.baseData.name;
        count.text = UseCount + "/" + item.count;
        // The total starts at one unit's worth, matching UseCount of 1.
        GetCount.text = pwoerPrice.ToString();
        // Minus, plus, min and max are wired only for stacks larger than one; a single item gets
        // no callbacks for them from Init.
        if (item.count > 1)
        {
            SubBtn.OnClickCallback = (GameObject arg0) =>
            {
                if (UseCount > 1)
                {
                    UseCount -= 1;
                    count.text = UseCount + "/" + item.count;
                    GetCount.text = (UseCount * pwoerPrice).ToString();
                }
            };
            AddBtn.OnClickCallback = (GameObject arg0) =>
            {
                // The total after the step is checked first; for example, with a price of 5 and
                // UseCount of 3, 20 is checked before moving to 4.
                if (UserInfoModel.inst.CheckPveIsOverRange(pwoerPrice * (UseCount + 1))) return;        
                    if (UseCount < MaxCount)
                {
                    UseCount += 1;
                    count.text = UseCount + "/" + item.count;
                    GetCount.text = (UseCount * pwoerPrice).ToString();
                }
            };
            MinBtn.OnClickCallback = (GameObject arg0) =>
            {

                if (UserInfoModel.inst.CheckPveIsOverRange(pwoerPrice)) return;
                if (UseCount > 1 && MaxCount > 0)
                {
                    UseCount = 1;
                    count.text = UseCount + "/" + item.count;
                    GetCount.text = (UseCount * pwoerPrice).ToString();
                }
            };
            MaxBtn.OnClickCallback = (GameObject arg0) =>
            {

                // If the whole stack's total fails the check, Max does nothing rather than picking
                // a smaller count.
                if (UserInfoModel.inst.CheckPveIsOverRange(pwoerPrice * MaxCount))
                    return;
                if (UseCount < MaxCount)
                {
                    UseCount = MaxCount;
                    count.text = UseCount + "/" + item.count;
                    GetCount.text = (UseCount * pwoerPrice).ToString();
                }
            };

        }
        Use.OnClickCallback = (GameObject arg0) =>
            {
                // The current total is checked again; if it fails, the click sends nothing.
                if (!UserInfoModel.inst.CheckPveIsOverRange(pwoerPrice * UseCount))
                {
                    GameNetBase.getNet<UserInfoNet>().UsePhysicalWater(item.baseData.id, UseCount, () =>
                    {
                        // The level check runs in the reply; on success the items are removed and
                        // an award tip for price times count is shown.
                        if (UserInfoModel.inst.Lv >= item.baseData.limitLv)
                        {

                            BagModel.inst.RemoveItem(item.sid, UseCount);
                            GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.pvePoint, new object[] { pwoerPrice * UseCount });
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantUseProp"), Vector3.zero);
                        }
                        OnClose();
                    });
                }
            };
    }
}
