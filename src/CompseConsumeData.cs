/*
 * Gathers what a compose consumes (gold and a list of items, each with the owned count and the
 * needed count) and later deducts it from the player. AddConsumeItemList finds or creates one
 * entry per item sid through GetComposeData, refreshes the owned count from the bag, and then
 * sorts. UseCompse deducts the recorded gold and item amounts, or the amounts in a given award
 * list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CompseConsumeData
{
    public int ConsumeGold;
    public List<CompseData> ConsumeItemList;
    public int EquipType;
    public bool IsCanUseAllCompse;

    public void UseCompse()
    {
        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, ConsumeGold);

        var index = 0;
        var count = ConsumeItemList.Count;
        for (index = 0; index < count; index++)
        {
            BagModel.inst.RemoveItem(ConsumeItemList[index].itemSid, ConsumeItemList[index].needNum);
        }
    }

    public void UseCompse(List<AwardData> awardList)
    {
        var index = 0;
        var count = awardList.Count;
        for (index = 0; index < count; index++)
        {
            var awardData = awardList[index];
            // Only money and prop awards are deducted; awards of any other type are skipped.
            if (awardData.mAwardType.Equals(AwardType.role_money))
            {
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, awardData.m_gold);
            }
            else if (awardData.mAwardType.Equals(AwardType.prop))
            {
                BagModel.inst.RemoveItem(awardList[index].mItemData.sid, awardList[index].mItemData.count);
            }
        }
    }


    public CompseConsumeData()
    {
        ConsumeGold = 0;
        IsCanUseAllCompse = false;
        ConsumeItemList = new List<CompseData>();
    }

    public void AddConsumeItemList(string itemID, int needNum)
    {
        // An item that is not in the bag counts as owned zero.
        var item = BagModel.inst.GetItemBySid(itemID);
        var data = GetComposeData(itemID);
        data.hasNum = item == null ? 0 : item.count;
        // A repeated sid overwrites the earlier needed count instead of adding to it.
        data.needNum = needNum;
    }

    public void AddConsumeItemList(Dictionary<string, int> consumeItemsListTemp)
    {
        foreach (var pair in consumeItemsListTemp)
        {
            AddConsumeItemList(pair.Key, pair.Value);
        }
        // Sorting happens once, after all entries are updated, so every entry is ordered by its
        // fresh counts.
        SortConsumeItemList();
    }

    private CompseData GetComposeData(string itemID)
    {
        CompseData compseData = null;
        var index = 0;
        var count = ConsumeItemList.Count;
        for (index = 0; index < count; index++)
        {
            var tempData = ConsumeItemList[index];
            if (tempData.itemSid.Equals(itemID))
            {
                compseData = tempData;
                break;
            }
        }

        if (compseData == null)
        {
            compseData = new CompseData(itemID);
            ConsumeItemList.Add(compseData);
        }
        return compseData;
    }

    public void SortConsumeItemList()
    {
        // Items that are short sort first. For example, A (has 2, needs 3) gets key 0 and B (has
        // 5, needs 1) gets key 1, giving A, B. OrderBy is stable, so within each group the
        // insertion order stays. The field now points to a new list, and references to the old
        // list don't see the new order.
        ConsumeItemList = ConsumeItemList.OrderBy(o => (o.hasNum >= o.needNum) ? 1 : 0).ToList();
    }
}
