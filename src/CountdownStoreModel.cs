/*
 * Holds the list of countdown store entries and the store type to display. The list is built from
 * level-filtered configs and from server-set entries, and views read it by index.
 */
using static Def;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CountdownStoreModel : BaseModel
{
    List<CountdownItemData> mDataList;

    public CountdownStoreModel()
    {
        currtentPlayerLv = 0;
        currentType = CdStoreType.None;
        mDataList = new List<CountdownItemData>();
    }

    /// <summary>
    /// Resolved through the facade on each access rather than stored.
    /// </summary>
    public static CountdownStoreModel instance
    {
        get
        {
            return Facade.getModuleModel<CountdownStoreController, CountdownStoreModel>();
        }
    }
    /// <summary>
    /// 当前需要显示的商店的类型
    /// </summary>
    public CdStoreType currentType {get;set;}

    public int currtentPlayerLv { get; private set; }

    /// <summary>
    /// Updates the list in place for a player level. Entries whose level range excludes the level
    /// are removed, then each matching config not already present by storeId is appended, so kept
    /// entries keep their existing purchase and time state.
    /// </summary>
    public void GetStoreSellItemBy(int playerLv)
    {
        var datas = GetCurrentUserLvConfigs(playerLv);

        // The index only advances when nothing is removed, because RemoveAt shifts the next entry
        // into the current slot.
        for (int i = 0; i < mDataList.Count; )
        {
            var baseConfig = mDataList[i].baseConfig;
            if (baseConfig.minUserLv <= playerLv && playerLv <= baseConfig.maxUserLv) i++;
            else mDataList.RemoveAt(i);
        }

        for (int index = 0; index < datas.Count; index++)
        {
            bool isAdd = false;
            var baseConfig = datas[index];

            for (int i = 0; i < mDataList.Count; i++)
            {
                if (mDataList[i].baseConfig.storeId == baseConfig.storeId)
                {
                    isAdd = true;
                    break;
                }
            }
            if (isAdd) continue;
            mDataList.Add(new CountdownItemData(baseConfig));
        }
    }

    public int GetCount()
    {
        return mDataList.Count;
    }

    public void ClearList()
    {
        mDataList.Clear();
    }

    public CountdownItemData GetCountdownItemWithIndex(int index)
    {
        // Out-of-range indices return null instead of throwing.
        if (index >= 0 && index < mDataList.Count)
        {
            return mDataList[index];
        }
        return null;
    }

    private List<CountdownItemConfig> GetCurrentUserLvConfigs(int playerLv)
    {
        List<CountdownItemConfig> tmp = new List<CountdownItemConfig>();
        var mData = Config.getConfig<CountdownItemConfig>();
        CountdownItemConfig[] datas = new CountdownItemConfig[mData.Values.Count];
        mData.Values.CopyTo(datas, 0);
        for (int i = 0; i < datas.Length; i++)
        {
            // Both level bounds are inclusive, so a range of 10 to 20 matches levels 10 and 20.
            if (datas[i].minUserLv <= playerLv && datas[i].maxUserLv >= playerLv)
                tmp.Add(datas[i]);
        }
        return tmp;
    }

    public void SeverSet(int id, int time, int buy)
    {
        // Appends without checking for an existing storeId.
        mDataList.Add(new CountdownItemData(id, time, buy));
    }

}
