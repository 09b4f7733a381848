/*
 * Plain data holders for stole one-key upgrade costs, shop goods and stores, user info, activities
 * and double-drop events. StoleOneKeyData collects item costs by sid into a level list and a stage
 * list. It uses a scratch cache that is merged into either list and then cleared, and GetItems
 * combines both lists. GoodsData and StoreData resolve their configs by id at construction and log
 * when an id is missing. DoubleDropData holds an end time and SDrop rules per battle path, and
 * answers whether an item is doubled on a given path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using System;
using BattleSystem;
using Random = System.Random;

public class StoleOneKeyData
{
    public int needGold;
    public int changeLv;
    public int changeStage;
    public List<AwardData> lvItems;
    public List<AwardData> stageItems;

    private List<AwardData> mChacheList;

    public StoleOneKeyData()
    {
        this.needGold = 0;
        this.changeLv = 0;
        this.changeStage = 0;
        this.lvItems = new List<AwardData>();
        this.stageItems = new List<AwardData>();
        this.mChacheList = new List<AwardData>();
    }

    /// <summary>
    /// Merges by sid: a new sid creates an item entry with the count, and a known sid adds count to
    /// both mItemData.count and mCount so the two stay equal.
    /// </summary>
    public void SetToLvList(string id, int count)
    {
        AwardData data = lvItems.Find(k => k.mItemData.sid.Equals(id));
        if (data == null)
        {
            data = new AwardData();
            data.mItemData = new ItemData(id);
            data.mItemData.count = count;
            data.mCount = count;
            data.mGoodsType = Def.GoodsResType.item;
            data.mAwardType = AwardType.prop;
            lvItems.Add(data);
        }
        else
        {
            data.mItemData.count += count;
            data.mCount += count;
        }
    }

    /// <summary>
    /// Returns null when the sid is not in the level list.
    /// </summary>
    public AwardData GetLvItemBy(string id)
    {
        AwardData item = lvItems.Find(k => k.mItemData.sid.Equals(id));
        if (item != null)
            return item;
        return null;
    }

    /// <summary>
    /// mCount is cast to int; an absent sid counts as 0.
    /// </summary>
    public int GetLvItemCount(string id)
    {
        int count = 0;
        AwardData data = lvItems.Find(k => k.mItemData.sid.Equals(id));
        if (data != null) count = (int)data.mCount;

        return count;
    }

    /// <summary>
    /// Same merge rule as SetToLvList, applied to the stage list.
    /// </summary>
    public void SetToStageList(string id, int count)
    {
        AwardData data = stageItems.Find(k => k.mItemData.sid.Equals(id));
        if (data == null)
        {
            data = new AwardData();
            data.mItemData = new ItemData(id);
            data.mItemData.count = count;
            data.mCount = count;
            data.mGoodsType = Def.GoodsResType.item;
            data.mAwardType = AwardType.prop;
            stageItems.Add(data);
        }
        else
        {
            data.mItemData.count += count;
            data.mCount += count;
        }
    }
    public AwardData GetStageItemBy(string id)
    {
        AwardData item = stageItems.Find(k => k.mItemData.sid.Equals(id));
        if (item != null) return item;
        return null;
    }

    public int GetStageItemCount(string id)
    {
        int count = 0;
        AwardData data = stageItems.Find(k => k.mItemData.sid.Equals(id));
        if (data != null) count = (int)data.mCount;

        return count;
    }

    /// <summary>
    /// Stages counts in a scratch list with the same merge rule, so a pending batch can be
    /// committed to one list or dropped with ClearChache.
    /// </summary>
    public void AddToCache(string id, int count)
    {
        AwardData data = mChacheList.Find(k => k.mItemData.sid.Equals(id));
        if (data == null)
        {
            data = new AwardData();
            data.mItemData = new ItemData(id);
            data.mItemData.count = count;
            data.mCount = count;
            data.mGoodsType = Def.GoodsResType.item;
            data.mAwardType = AwardType.prop;
            mChacheList.Add(data);
        }
        else
        {
            data.mItemData.count += count;
            data.mCount += count;
        }
    }

    public int GetItemCountForCache(string id)
    {
        int count = 0;
        AwardData data = mChacheList.Find(k => k.mItemData.sid.Equals(id));
        if (data != null) count = (int)data.mCount;

        return count;
    }

    /// <summary>
    /// Merges every cached entry into lvItems, then empties the cache so the same batch cannot be
    /// merged twice.
    /// </summary>
    public void CacheCopyToLvList()
    {
        for (int i = 0; i < this.mChacheList.Count; i++)
        {
            SetToLvList(this.mChacheList[i].mItemData.sid, (int)this.mChacheList[i].mCount);
        }
        ClearChache();
    }

    /// <summary>
    /// Same as CacheCopyToLvList but targets stageItems.
    /// </summary>
    public void CacheCopyToStageList()
    {
        for (int i = 0; i < this.mChacheList.Count; i++)
        {
            SetToStageList(this.mChacheList[i].mItemData.sid, (int)this.mChacheList[i].mCount);
        }
        ClearChache();
    }

    public void ClearChache()
    {
        mChacheList.Clear();
    }

    /// <summary>
    /// The merged list holds copies of the lvItems entries, so adding stage counts leaves lvItems
    /// as they were.
    /// </summary>
    public List<AwardData> GetItems()
    {
        AwardData data;

        List<AwardData> addList = new List<AwardData>();
        // Entries with the same sid are combined by adding mCount; mItemData.count is not summed.
        // Example: sid A with 3 in lvItems and 2 in stageItems gives one entry A with mCount 5.
        if(lvItems.Count > 0)
        {
            AwardData[] lvArr = new AwardData[lvItems.Count];
            lvItems.CopyTo(lvArr);
            for (int i = 0; i < lvArr.Length; i++)
            {
                data = addList.Find(k => k.mItemData.sid.Equals(lvArr[i].mItemData.sid));
                if (data == null)
                    addList.Add(lvArr[i].Clone());
                else
                {
                    data.mCount += lvArr[i].mCount;
                }
            }
        }
        if (stageItems.Count > 0)
        {
            AwardData[] lvArr = new AwardData[stageItems.Count];
            stageItems.CopyTo(lvArr);
            for (int i = 0; i < lvArr.Length; i++)
            {
                data = addList.Find(k => k.mItemData.sid.Equals(lvArr[i].mItemData.sid));
                // Stage entries whose sid is not already merged are added as the same objects held
                // in stageItems, so later changes to those returned entries also reach stageItems.
                if (data == null)
                    addList.Add(lvArr[i]);
                else
                {
                    data.mCount += lvArr[i].mCount;
                }
            }
        }

        return addList;
    }
}

public class GoodsData
{
    public string goodsId;
    public int sellState = 0;
    public int RemainRefreshSeconds;
    public StoreGoodsConfig baseData;
    public ItemConfig itemData;

    /// <summary>
    /// On an unknown goodsId the constructor logs and returns, leaving baseData and itemData null;
    /// an unknown item id leaves only itemData null.
    /// </summary>
    public GoodsData(string goodsId)
    {
        this.goodsId = goodsId;
        ConfigData tempData = null;

        Dictionary<string, ConfigData> data = Config.getConfig("StoreGoodsConfig");
        if (data.TryGetValue(goodsId, out tempData))
        {
            baseData = (StoreGoodsConfig)tempData;
        }
        else
        {
            Log.error("StoreGoodsConfig does not contain an object with  Sid:  " + goodsId);
            return;
        }  
        Dictionary<string, ConfigData> item = Config.getConfig("ItemConfig");
        ConfigData tempData2 = null;
        if (item.TryGetValue(baseData.tId, out tempData2))
        {
            itemData = (ItemConfig)tempData2;
        }
        else
        {
            Log.error("ItemConfig noe exites this id " + baseData.tId);
        }
    }

}

public class StoreData
{
    public string storeId;
    public List<GoodsData> goodsList;
    public int spend = 0;   //刷新花费
    private int m_allRefreshCount = 0;


    /// <summary>
    /// The limit comes from the VipConfig row for the user's current vip level, picked by the
    /// globally current store type rather than this store's storeId. A store type outside the
    /// switch returns whatever the field last held, which is 0 at first.
    /// </summary>
    public int AllRefreshCount
    {
        get
        {

            var config = Config.get<VipConfig>(UserInfoModel.inst.vip.ToString());
            switch (GameStoreModel.inst.CurrentStoreType)
            {
                case StoreType.Normal:
                    m_allRefreshCount = config.NormalStoreRefreshCount;
                    break;
                case StoreType.Mysic:
                    m_allRefreshCount = config.SMStoreRefreshCount;
                    break;
                case StoreType.Arena:
                    m_allRefreshCount = config.ArenaStoreRefreshCount;
                    break;
                case StoreType.GuardAthena:
                    m_allRefreshCount = config.GuardAthenaStoreRefreshCount;
                    break;
                case StoreType.Sociaty:
                    m_allRefreshCount = config.SociatyStoreRefreshCount;
                    break;
                case StoreType.StoreArenaMore:
                    m_allRefreshCount = config.StoreArenaMoreStoreRefreshCount;
                    break;
                case StoreType.StoreTimelimit:
                    m_allRefreshCount = config.TimeLimitStoreRefreshCount;
			        break;
            }
			


            return m_allRefreshCount;
        }
    }



    public int alreadyRefreshCount = 0; //已刷新的次数
    public StoreConfig baseData = null; //存储店的信息配置


    public string StoreName = "";
    public string DayOfYear = "";
    public string SecondsOfDay = "";


    public StoreData()
    {

    }
    /// <summary>
    /// An unknown storeId is logged and baseData stays null; goodsList is created either way, and
    /// only this constructor creates it.
    /// </summary>
    public StoreData(string storeId)
    {
        var storeConfigs = GameConfig.getConfig<StoreConfig>();

        ConfigData cdata;
        StoreConfig curStoreConfig = null;
        if (storeConfigs.TryGetValue(storeId, out cdata))
        {
            curStoreConfig = (StoreConfig)cdata;
            this.baseData = curStoreConfig;
        }
        else
        {
            Log.error("没有Sid为" + storeId + "的商店");
        }

        goodsList = new List<GoodsData>();
    }

    public void AddGoodsToStoreList(GoodsData list)
    {
        // Null goods are logged and not added.
        if (list == null)
        {
            Log.error("goods list is null!");
            return;
        }
        goodsList.Add(list);
    }


}
/// <summary>
/// 用户数据
/// </summary>
public class UserData
{
    public string Uid;
    public int Gold;
    public int Rmb;
    public int Exp;
    public string Nickname;
    public string Style;
    public int PvePoint;
    public float PveLastRTime;
    public string ArmyUid;
    public string ArmyName;
    public int PvpPoint;
    public int vip;
    public int Fighting;
    public string totalPoweRank;
    public string unionName;
    public string unionLevel;
    public string unionRank;
    public int coinArena;
    public int arenaRank;
    public string coinExpedition;
    public int Lv;
    public int maxExp;      //当前等级的最大经验值
    public int roleUpperLimit;
    public int Title;       //称号
    private int maxLevel = 100;

    public int starSoul = 0;//星魂，当前LV

    public int MaxLevel
    {
        get
        {
            // Recounts the UserConfig rows on each read and stores the count, so the initial 100
            // is never returned.
            maxLevel = GameConfig.getCount<UserConfig>();
            return maxLevel;
        }
    }

    public int maxVipLevel = 30;
}

public class ActivityExChangeData : IActivity
{
    public int id;
    public AwardData[] need;
    public AwardData[] exChange;
    public int exChangeCount;
    public int exChangedCount;
    public int surplusCount;
	public int VipLv=0;

    /// <summary>
    /// Moves count from remaining to used, so exChangedCount + surplusCount stays the same.
    /// </summary>
    public void ConsumeExChangeCount(int count = 1)
    {
        exChangedCount += count;
        surplusCount -= count;
    }
}

public class ActivityNoticeData : IActivity
{
    public string noticeTitlePath;
    public string noticeTitle;
    public string noticeContent;
}

public class ActivityShareData : IActivity
{
    public string id;
    public int needShareCount;
    public List<AwardData> awards;
    public bool hasGet;
}

public class AddUpConsumeData : IActivity
{
    public int id;
    public int state;
    public int nowPlan;
    public int maxPlan;
    public AwardData[] awardArr;
}

public class BlessingData
{
    public BlessingConfig baseData;
    public bool stage;

    public BlessingData(BlessingConfig cfg)
    {
        baseData = cfg;
    }

    public void SetStage()
    {
        stage = true;
    }
}

public class CollectActivityData : IActivity
{
    public int id;
    public bool isGet;
    public List<CollectConditionData> condition;
    public List<AwardData> awards;

    public bool isCollectAct = false;

    public string actType = string.Empty;

    public void SetStage()
    {
        isGet = true;
    }

}

public class CollectConditionData
{
    public string type;
    public List<string> cons;
    public List<string> currentCons;
    public List<Def.GoodsResType> goodsType = new List<Def.GoodsResType>();    
}

public class ConsumeBuyData : IActivity
{
    public int id;
    public int rechargeNum;
    public int state;
    public AwardData oldCost;
    public AwardData nowCost;
    public int nowPlan;
    public AwardData[] awardArr;

    public void SetStage()
    {
        state = 3;
    }
}

public class DiscountSevenDayData
{
    public int openLv;
    public Dictionary<string, DiscountSevenGoodsData> list = new Dictionary<string, DiscountSevenGoodsData>();
    public Dictionary<string, List<string>> keyList = new Dictionary<string, List<string>>();
}

/// <summary>
/// 超值推荐数据
/// </summary>
public class DiscountSevenGoodsData : IActivity
{
    public AwardData[] awardData;
    public int dayIndex;
    public int index;
    public int vipLvLimt;
    public string priceType;
    public int oldPrice;
    public int nowPrice;
    public int sumCount;
    public int purchasedCount;
}

/// <summary>
/// 掉落双倍数据
/// </summary>
public class DoubleDropData
{
    private List<SDrop> mDropList;
    private DateTime mEndTime;
    /// <summary>
    /// DoubleDropConfig rows keyed by item type number as a string, read once at construction.
    /// </summary>
    private Dictionary<string, ConfigData> mTypeDic;

    public DoubleDropData()
    {
        mDropList = new List<SDrop>();
        mTypeDic = GameConfig.getConfig<DoubleDropConfig>();

    }

    public void SetTime(long start, long continuous)
    {
        // start is Unix time; the end is start plus continuous seconds.
        DateTime time = Utils.UnixTimeToDateTime(start);
        mEndTime = time.AddSeconds(continuous);
    }

    public void AddDropToList(SDrop item)
    {
        mDropList.Add(item);
    }

    public bool OpenActivity()
    {
        // Open only while more than one second remains before the end time; before SetTime the end
        // is DateTime's default, so this is false.
        if ((mEndTime - STime.getNowDateTime()).TotalSeconds > 1) return true;
        return false;
    }

    public bool CheckItem(string sid, SDrop.PathType type)
    {

        // PathType.None never matches. Only the first SDrop whose path equals type is checked. The
        // sid is doubled if it is listed directly or if any of the rule's item types has a
        // DoubleDropConfig that reports it; otherwise the search stops there and returns false.
        if (type != SDrop.PathType.None)
        {
            if (mDropList.Count > 0)
            {
                for (int i = 0; i < mDropList.Count; i++)
                {
                    if (mDropList[i].pathType.Equals(type))
                    {
                        bool have = mDropList[i].CheckItemID(sid);
                        if (have)
                            return true;

                        var type1 = mDropList[i].itemTypeList;
                        for (int j = 0; j < type1.Count; j++)
                        {
                            ConfigData temp;
                            if (mTypeDic.TryGetValue(type1[j].ToString(), out temp))
                            {
                                var config = temp as DoubleDropConfig;
                                if (config.CheckHave(sid))
                                    return true;
                            }
                        }
                        break;
                    }


                }


            }
        }

        return false;
    }

}

public class SDrop
{
    public enum PathType
    {
        None = 0,
        CommonFuben = 1,
        EliteFuben = 2,
        GuardAthena = 3,
        BossFight = 4,
        ClothFight = 5,
        Maze = 6,
    }

    public PathType pathType { get; private set; }
    public List<string> dropItemList { get; private set; }
    public List<int> itemTypeList { get; private set; }

    public SDrop(PathType type)
    {
        this.pathType = type;
        this.itemTypeList = new List<int>();
        this.dropItemList = new List<string>();
    }


    public void AddToItem(string sid)
    {
        // Duplicates are ignored, so each sid, and in AddToType each type, appears once.
        if (!this.dropItemList.Contains(sid))
            this.dropItemList.Add(sid);
    }

    public void AddToType(int type)
    {
        if (!this.itemTypeList.Contains(type))
            this.itemTypeList.Add(type);
    }

    public bool CheckItemID(string sid)
    {
        if (this.dropItemList.Contains(sid))
            return true;
        return false;
    }
}
