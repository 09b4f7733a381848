/*
 * Shows how much the player currently holds of each item or currency used for exchange, as one
 * icon-and-count row per entry. Start copies ExchangePropList into mDataList and builds the rows.
 * Each BagUpdateItem event then rewrites the icon and count in place, pairing row i with list
 * entry i.
 */
using System.Collections.Generic;
using UnityEngine;
using GoodsResType = Def.GoodsResType;

//兑换道具

public class TimelimitExchangeTittle : BaseViewWidgets
{
    private Transform mtransform;

    private UIGrid mGrid;

    private GameObject mItem;

    protected override void Awake()
    {
        base.Awake();
        mtransform = transform;

        mGrid = mtransform.Find("grid").GetComponent<UIGrid>();
        mItem = mtransform.Find("item").gameObject;

        // The listener is registered in Awake, before Start fills mDataList; an event that arrives
        // before then loops over an empty list and does nothing.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BagUpdateItem, OnRefresh);
    }

    protected override void Start()
    {
        base.Start();
        SetData();
    }

    void SetData()
    {
        List<AwardData> list = TimeLimitLotteryModel.inst.ExchangePropList;
        // Entries are appended, not replaced, so SetData assumes mDataList starts empty.
        for (int i = 0; i < list.Count; i++)
        {
            this.mDataList.Add(list[i]);
        }
        InitData();
    }

    void InitData()
    {
        for (int i = 0, len = mDataList.Count;i<len;i++)
        {
            InitOneItem(mDataList[i]);
        }
        mGrid.Reposition();
    }

    void InitOneItem(AwardData data)
    {
        GameObject go = NGUITools.AddChild(mGrid.gameObject, mItem);
        go.SetActive(true);

        string propIcon = GetPropIcon(data);
        go.transform.Find("icon").GetComponent<FUITexture>().load(propIcon, null);
        long count = GetPropCount(data);
        go.transform.Find("count").GetComponent<FUILabel>().text = count.ToString();
    }

    void OnRefresh(params object[] args)
    {
        int i = 0, len = mDataList.Count;
        for (; i < len; i++)
        {
            AwardData data = mDataList[i];
            // This assumes grid child order matches mDataList order, as created in InitData.
            GameObject go = mGrid.transform.GetChild(i).gameObject;

            string propIcon = GetPropIcon(data);
            go.transform.Find("icon").GetComponent<FUITexture>().load(propIcon, null);
            long count = GetPropCount(data);
            go.transform.Find("count").GetComponent<FUILabel>().text = count.ToString();

        }
    }

    string GetPropIcon(AwardData data)
    {
        // Only role_money, rmb and prop awards get an icon; every other type falls back to an
        // empty name.
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return GameUtils.GetIconNameByGoodsResType(GoodsResType.money);
            case AwardType.rmb:
                return GameUtils.GetIconNameByGoodsResType(GoodsResType.rmb);
            case AwardType.prop:
                return data.mItemData.baseData.icon;
            default:
                return "";
        }
    }

    long GetPropCount(AwardData data)
    {
        // Returns what the player owns now, not the award amount: currency balances from
        // UserInfoModel, prop counts from the bag, and 0 for a prop not in the bag or for any
        // other type.
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return UserInfoModel.inst.GetMoneyByType(GoodsResType.money);
            case AwardType.rmb:
                return UserInfoModel.inst.GetMoneyByType(GoodsResType.rmb);
            case AwardType.prop:
                ItemData item = BagModel.inst.GetItemBySid(data.mItemData.baseData.id);
                if (item == null)
                    return 0;
                return item.count;
            default:
                return 0;
        }
    }

    private List<AwardData> mDataList = new List<AwardData>();
}
