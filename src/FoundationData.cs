/*
 * Holds a foundation config, its bought state and a keyed dictionary of item records. Each record
 * pairs an item config with a claimed flag.
 */
using System.Collections.Generic;


public class FoundationData 
{

    public FoundationConfig baseData;
    public bool isBuy;
    public string buyCount;    //可购买次数
    /// <summary>
    /// 购买记录
    /// </summary>
    public Dictionary<string, FoundationDataItem> ItemList;

    public FoundationData()
    {
        // ItemList starts empty, never null.
        this.ItemList = new Dictionary<string, FoundationDataItem>();
    }

}

public class FoundationDataItem
{
    public bool isGet;    //是否已领取
    public FoundationItemConfig baseData;
    public FoundationDataItem(FoundationItemConfig cfg, bool get)
    {
        this.baseData = cfg;
        this.isGet = get;
    }

}
