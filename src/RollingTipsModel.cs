/*
 * Keeps queued rolling notices in one list per type, using the type constants below.
 * RollingTipsView reads these lists and removes each shown entry through Removefirst. A separate
 * cache collects notices through CacheNewSystemTips and releases them all through CacheTipsSort.
 */
using System;
using System.Collections.Generic;

public class RollingTipsModel:BaseModel
{

    public const int TEACH = 0;
    public const int GM = 1;
    public const int SYSTEM = 2;
    public const int W2MSG = 3;
    public const int LOTTERYACTIVITY = 4;
    public const int SPRINGHP = 5;
    public const int LAPA = 6;

    public static RollingTipsModel inst
    {
        get
        {
            return Facade.getModuleModel<RollingTipsControler ,RollingTipsModel>();
        }
    }
    Dictionary<int, BetterList<RollingTipData>> tipsDic = new Dictionary<int, BetterList<RollingTipData>>();

    public BetterList<RollingTipData> GetTips(int type)
    {
        // Returns null for a type that has never had a tip, not an empty list.
        if (tipsDic.ContainsKey(type))
        {
            return tipsDic[type];
        }
        return null;
    }

    public void SortTips(int type)
    {
        if (tipsDic.ContainsKey(type))
        {
            // Sorts oldest first, by ascending time.
            tipsDic[type].Sort((RollingTipData p1, RollingTipData p2) =>
            {
                return p1.time.CompareTo(p2.time);
            });
        }
    }
    public void AddTip(RollingTipData _data)
    {
        if (_data != null)
        {
            // Once the SYSTEM list holds 30 entries, further SYSTEM tips are dropped. Lists of
            // other types have no limit, and a null tip is ignored.
            if (_data.type == 2)//系统公告最多30条
            {
                if (tipsDic.ContainsKey(_data.type))
                {
                    if (tipsDic[_data.type].size < 30)
                        tipsDic[_data.type].Add(_data);
                }
                else
                {
                    tipsDic.Add(_data.type, new BetterList<RollingTipData>());
                    tipsDic[_data.type].Add(_data);
                }
            }
            else
            {
                if (tipsDic.ContainsKey(_data.type))
                {
                    tipsDic[_data.type].Add(_data);
                }
                else
                {
                    tipsDic.Add(_data.type, new BetterList<RollingTipData>());
                    tipsDic[_data.type].Add(_data);
                }
            }

        }
    }

    /// <summary>
    /// Does nothing for a type that has no list.
    /// </summary>
    public void Removefirst(int _type)
    {
        if (tipsDic.ContainsKey(_type))
            tipsDic[_type].RemoveAt(0);
    }

    public override void Dispose()
    {
        base.Dispose();
        tipsDic.Clear();
    }

    List<RollingTipData> mCacheList;
    /// <summary>
    /// 缓存最近滚动公告
    /// </summary>
    public void CacheNewSystemTips(RollingTipData dat)
    {
        if (mCacheList == null)
            mCacheList = new List<RollingTipData>();
        mCacheList.Add(dat);
    }

    /// <summary>
    /// 排序滚动公告
    /// </summary>
    public void CacheTipsSort()
    {
        if (mCacheList == null)
            return;

        //进入游戏时间排序
        mCacheList.Sort((RollingTipData x, RollingTipData y) => y.time.CompareTo(x.time));
        // After the newest-first sort, each cached notice is registered with the world chat. A
        // copy is then dispatched as AddRollingTip, which reaches AddTip through
        // RollingTipsControler.
        for (int i = 0; i < mCacheList.Count; i++)
        {
            ChatModel.inst.RegisterToWoldChat(mCacheList[i]);
            RollingTipData data = new RollingTipData(mCacheList[i].time,mCacheList[i].tipstr, mCacheList[i].type);
            GlobalEvent.dispatch(eEventName.AddRollingTip, data);
        }
        // Clearing the cache means a second call does nothing until new tips are cached.
        mCacheList = null;
    }
}
