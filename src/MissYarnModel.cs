/*
 * Holds the client-side state of a dice-board event and a countdown helper for its UI.
 * MissYarnModel keeps the dice the player can roll, VIP-capped dice purchases, skill points,
 * stacked buffs, two rank lists and board events trimmed as the furthest step grows. It also
 * tracks distance rewards, a queue of tip strings, the activity time window, the bag item that can
 * stand in for dice, and timed dice recovery. GetIconShowTips combines visibility and red-point
 * checks, and the red-point check can itself credit recovered dice. MissYarnRestTime drives an
 * iTween ValueTo from the remaining seconds down to zero and reports each value through callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 毛线迷情
/// </summary>
public class MissYarnModel : BaseModel, IIconTips
{
    /// <summary>
    /// Each access goes through Facade.getModuleModel to fetch the model registered with
    /// MissYarnController.
    /// </summary>
    public static MissYarnModel inst { get { return Facade.getModuleModel<MissYarnController, MissYarnModel>(); } }

    /// <summary>
    /// GetRedPoint treats any value other than None as a pending trigger that needs the red point.
    /// </summary>
    public MYEventData.EventType lastTriggerType;                   //上次触发事件类型
    /// <summary>
    /// Read once from MissYarnMoveConfig "0" in the constructor and used as the upper clamp of
    /// skillCount.
    /// </summary>
    public readonly byte MaxSkillPoint;                                 //最大技力点数

    public MissYarnModel()
    {
        useNpcBuff = false;
        MaxSkillPoint = (byte)GameConfig.get<MissYarnMoveConfig>("0").maxSkillPoint;
    }

    /// <summary>
    /// 可投掷骰子的数量
    /// </summary>
    public int diceCount { get; set; }
    /// <summary>
    /// 已购买骰子的数量
    /// </summary>
    public int buyCount { get; set; }
    /// <summary>
    /// 最大可购买骰子数
    /// </summary>
    public int buyMaxCount
    {
        get
        {
            // Keeps the value of the last key not above the VIP level and stops at the first key
            // above it, so keys must enumerate in ascending order; e.g. {0:2, 3:5, 6:8} with vip 4
            // gives 2, then 5, then stops at 6 and returns 5.
            if (maxBuyDic.Count > 0)
            {
                int buy = 0;
                int vip = UserInfoModel.inst.vip;
                foreach (KeyValuePair<int, int> kv in maxBuyDic)
                {
                    if (kv.Key <= vip) buy = kv.Value;
                    else break;
                }

                return buy;
            }

            return 0;
        }
    }
    /// <summary>
    /// Key is a VIP threshold and value the purchase cap from that level up; buyMaxCount returns 0
    /// while it is empty.
    /// </summary>
    public Dictionary<int, int> maxBuyDic = new Dictionary<int, int>();
    /// <summary>
    /// Price tiers indexed by how many purchases were already made; once buyCount passes the end,
    /// the last tier repeats.
    /// </summary>
    List<MYBuyDiceData> mBuyDiceList = new List<MYBuyDiceData>();
    public void AddToBuyDice(MYBuyDiceData data)
    {
        mBuyDiceList.Add(data);
    }
    /// <summary>
    /// 可购买的骰子数组数量
    /// </summary>
    /// <returns></returns>
    public int BuyDiceCount()
    {
        return mBuyDiceList.Count;
    }
    /// <summary>
    /// 查看是否可以购买骰子
    /// </summary>
    /// <returns></returns>
    public bool CheckBuyDice()
    {
        // Buying needs at least one tier and purchases still under the VIP cap.
        if (mBuyDiceList.Count > 0)
        {
            if (buyCount < buyMaxCount) return true;
        }
        return false;
    }
    /// <summary>
    /// 获取下次可购买骰子数
    /// </summary>
    /// <returns></returns>
    public MYBuyDiceData GetNewBuyDice()
    {
        // Needs at least one tier, which CheckBuyDice checks before a purchase is offered.
        if (buyCount < mBuyDiceList.Count)
        {
            return mBuyDiceList[buyCount];
        }
        else
        {
            return mBuyDiceList[mBuyDiceList.Count - 1];
        }
    }
    /// <summary>
    /// 根据购买次数获取相应可获取骰子数
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public int GetBuyDiceGetDiceBy(int num)
    {
        // Sums the dice of the next num purchases starting at buyCount, and returns 0 if num
        // exceeds the purchases left; e.g. buyCount 1, tiers giving 1, 2, 3 dice and num 3 use
        // tiers 1, 2 and the repeated last one for 2+3+3 = 8.
        int maxBuy = buyMaxCount - buyCount;
        if (maxBuy < num)
        {
            return 0;
        }
        else
        {
            int count = 0;
            int buy = buyCount;
            for (int i = 0; i < num; i++)
            {
                if (buy < mBuyDiceList.Count)
                {
                    count += mBuyDiceList[buy].diceCount;
                }
                else
                {
                    count += mBuyDiceList[mBuyDiceList.Count - 1].diceCount;
                }
                buy++;
            }
            return count;
        }
    }
    /// <summary>
    /// 根据可购买骰子子数获取需要付出的钻石数量
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public int GetBuyDiceNeedRmbBy(int num)
    {
        // Same walk as GetBuyDiceGetDiceBy but sums the diamond cost rmbCount, so both agree on
        // which tiers a batch of num purchases uses.
        int maxBuy = buyMaxCount - buyCount;
        if (maxBuy < num)
        {
            return 0;
        }
        else
        {
            int count = 0;
            int buy = buyCount;
            for (int i = 0; i < num; i++)
            {
                if (buy < mBuyDiceList.Count)
                {
                    count += mBuyDiceList[buy].rmbCount;
                }
                else
                {
                    count += mBuyDiceList[mBuyDiceList.Count - 1].rmbCount;
                }
                buy++;
            }
            return count;
        }
    }
    /// <summary>
    /// 清空购买骰子数组
    /// </summary>
    public void ClearBuyDice()
    {
        mBuyDiceList.Clear();
    }

    int mSkillPoint = 0;
    /// <summary>
    /// 当前技力点数
    /// </summary>
    public int skillCount
    {
        get
        {
            return mSkillPoint;
        }
        set
        {
            // Only the top is clamped; e.g. with MaxSkillPoint 5 setting 7 stores 5, while lower
            // values are stored as given.
            if (value > MaxSkillPoint)
            {
                mSkillPoint = MaxSkillPoint;
            }
            else
            {
                mSkillPoint = value;
            }
        }
    }

    List<MYBuffData> mBuffList = new List<MYBuffData>();
    public void AddToBuff(MYBuffData data)
    {
        // Buffs are merged by type: a second buff of the same type adds its num onto the stored
        // entry and the passed object is not kept.
        MYBuffData tData = mBuffList.Find(k => k.buffType == data.buffType);
        if (tData != null)
        {
            tData.num += data.num;
        }
        else
        {
            mBuffList.Add(data);
        }
    }
    public MYBuffData GetBuffWithType(MYEventData.EventType type)
    {
        if (mBuffList.Count > 0)
        {
            // Returns null when no buff of that type is stored.
            MYBuffData buff = mBuffList.Find(k => k.buffType == type);
            if (buff != null) return buff;
        }
        return null;
    }
    public List<MYBuffData> GetBuffs()
    {
        // Returns the live list, so changes by the caller affect the model.
        return mBuffList;
    }
    /// <summary>
    /// npc帮助
    /// </summary>
    public bool useNpcBuff { get; set; }
    public void UseBuff(int use = 1)
    {
        if (mBuffList.Count > 0)
        {
            // Subtracts use from each buff whose num is positive; entries are kept in the list
            // after reaching zero.
            for (int i = 0; i < mBuffList.Count; i++)
            {
                if (mBuffList[i].num > 0)
                {
                    mBuffList[i].num -= use;
                    // Spending a SaintsAid buff sets useNpcBuff; only the constructor and the
                    // property setter clear it.
                    if (mBuffList[i].buffType == MYEventData.EventType.SaintsAid) useNpcBuff = true;
                }
            }
        }
    }
    public void ClearBuff()
    {
        mBuffList.Clear();
    }
    /// <summary>
    /// 大排行榜列表可查看的人数
    /// </summary>
    public int rankCount { get; set; }
    /// <summary>
    /// Full ranking list, returned live by GetRank; rankCount is stored separately and not applied
    /// here.
    /// </summary>
    List<MYRankData> mRankList = new List<MYRankData>();
    public void AddToRank(MYRankData data)
    {
        mRankList.Add(data);
    }
    public List<MYRankData> GetRank()
    {
        return mRankList;
    }
    public void CleraRank()
    {
        mRankList.Clear();
    }
    /// <summary>
    /// Separate smaller ranking list with its own add, get and clear methods.
    /// </summary>
    List<MYRankData> mSmallRankList = new List<MYRankData>();
    public void AddToSmallRank(MYRankData data)
    {
        mSmallRankList.Add(data);
    }
    public List<MYRankData> GetSmallRank()
    {
        return mSmallRankList;
    }
    public void CleraSmallRank()
    {
        mSmallRankList.Clear();
    }

    int _index = 0;
    /// <summary>
    /// 当前移动步长点数
    /// </summary>
    public int moveCount
    {
        get
        {
            return _index;
        }
        set
        {
            // Moving past the furthest step raises MaxMoveCount and drops passed events; e.g.
            // MaxMoveCount 10 and a new value 14 make it 14 and remove leading events with index
            // up to 14. Lower values change only the current position.
            if (value > MaxMoveCount)
            {
                MaxMoveCount = value;
                RemoveEvent();
            }
            _index = value;
        }
    }
    /// <summary>
    /// 已经达到的最大值
    /// </summary>
    public int MaxMoveCount { get; set; }
    /// <summary>
    /// 已经达到的最大值（之前数据）
    /// </summary>
    public int OldMaxMoveCount { get; set; }
    /// <summary>
    /// 是否再走
    /// </summary>
    public bool isMove = false;
    /// <summary>
    /// 地图上的事件数据
    /// </summary>
    List<MYEventData> mEventList = new List<MYEventData>();
    /// <summary>
    /// Events are appended as given; RemoveEvent expects them ordered by ascending board index.
    /// </summary>
    public void AddToEvent(MYEventData data)
    {
        mEventList.Add(data);
    }
    public void ClearEvent()
    {
        mEventList.Clear();
    }
    public void RemoveEvent()
    {
        // i stays 0 because RemoveAt shifts the list; removal stops at the first event ahead of
        // MaxMoveCount, so only a leading run of passed events is dropped.
        int i = 0;
        while (i < mEventList.Count)
        {
            if (MaxMoveCount >= mEventList[i].index)
            {
                mEventList.RemoveAt(i);
            }
            else
            {
                return;
            }
        }
    }
    public int GetEventCount()
    {
        return mEventList.Count;
    }
    public MYEventData GetEvent(int index)
    {
        // Returns a new blank MYEventData instead of null when the index is negative or no event
        // matches, so callers can read fields without a null check.
        if (index >= 0 && mEventList.Count > 0)
        {
            MYEventData data = mEventList.Find(k => k.index.Equals(index));
            if (data != null) return data;
        }
        return new MYEventData();
    }
    public MYEventData triggerAward = null;
    /// <summary>
    /// 战斗胜场
    /// </summary>
    public int fightMove = 0;

    List<MYDistanceData> mDistanceList = new List<MYDistanceData>();
    public void ClearDistance()
    {
        mDistanceList.Clear();
    }
    public void AddToDistance(MYDistanceData data)
    {
        mDistanceList.Add(data);
    }
    public List<MYDistanceData> GetDistance()
    {
        return mDistanceList;
    }
    public bool CheckDistance()
    {
        // True when any unclaimed distance reward has a target at or below the furthest step
        // reached.
        if (mDistanceList.Count > 0)
        {
            for (int i = 0; i < mDistanceList.Count; i++)
            {
                if (!mDistanceList[i].isGet)
                {
                    if (MaxMoveCount >= mDistanceList[i].target)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// This overload acts on the distance list, marking the entry whose target equals id as claimed
    /// so CheckDistance stops counting it.
    /// </summary>
    public void CheckBuyDice(int id)
    {
        if (mDistanceList.Count>0)
        {
            MYDistanceData data = mDistanceList.Find(k => k.target == id);
            if (data != null) data.isGet = true;
        }
    }
    /// <summary>
    /// 宝箱数据
    /// </summary>
    public MYBoxData boxAward;

    List<string> mTips = new List<string>();
    public void AddToToTips(string str)
    {
        // The oldest tip is dropped once more than 15 are held, so at most 16 are queued; each add
        // dispatches MissYarnTitleTips to listeners.
        if (mTips.Count > 15)
        {
            mTips.RemoveAt(0);
        }
        mTips.Add(str);
        GlobalEvent.dispatch(eEventName.MissYarnTitleTips);
    }
    public string GetTipsNewStr()
    {
        // Tips are consumed oldest first; an empty queue gives string.Empty.
        if (mTips.Count>0)
        {
            string tStr = mTips[0];
            mTips.RemoveAt(0);
            return tStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// 当前关卡活动开始时间
    /// </summary>
    public DateTime startTime { get; private set; }
    /// <summary>
    /// 当前关卡活动结束时间
    /// </summary>
    public DateTime overTime { get; private set; }
    /// <summary>
    /// 活动数据
    /// </summary>
    public ActivityData baseActData { get; private set; }

    public void SetActivity(ActivityData data)
    {
        baseActData = data;
        // The end is derived from the start plus operationTime seconds; e.g. operationTime 3600
        // ends one hour after the start. IsVisible stays false until this is called.
        startTime = Utils.UnixTimeToDateTime(baseActData.startTime);
        overTime = startTime.AddSeconds(baseActData.operationTime);
    }

    /// <summary>
    /// Bag item that can be spent in place of a free die.
    /// </summary>
    public const string COST_ITEM_ID = "3692";     //骰子消耗道具
    /// <summary>
    /// 获取消耗骰子道具数量
    /// </summary>
    /// <returns></returns>
    public int GetCostItemCount()
    {
        int code = 0;
        ItemData itemData = BagModel.inst.GetItemBySid(COST_ITEM_ID);
        if (itemData != null) code = itemData.count;
        return code;
    }
    /// <summary>
    /// 尝试添加消耗骰子数
    /// </summary>
    /// <param name="count"></param>
    public void TryAddCostItem(int count)
    {
        int current = GetCostItemCount();
        ItemConfig config = GameConfig.get<ItemConfig>(COST_ITEM_ID);
        // Adds only up to the item's stack limit; e.g. 8 held, maxOverlap 10 and count 5 add 2,
        // and nothing is added once the limit is reached. The item config must exist here.
        if (current < config.maxOverlap)
        {
            if (current + count > config.maxOverlap) count = config.maxOverlap - current;
            BagModel.inst.AddItem(COST_ITEM_ID, count);
        }
    }

    public bool IsMaxItemCount()
    {
        // A missing item config is treated as already full.
        if (GameConfig.contains<ItemConfig>(COST_ITEM_ID))
        {
            int current = GetCostItemCount();
            ItemConfig config = GameConfig.get<ItemConfig>(COST_ITEM_ID);
            return current >= config.maxOverlap;
        }
        return true;
    }
    /// <summary>
    /// 使用骰子 优先使用可投掷骰子数，其次使用道具
    /// </summary>
    /// <param name="count"></param>
    public void UseOncePlayCount(int count =1)
    {
        // The whole count is taken from one source: from diceCount whenever it is above zero,
        // otherwise from the bag item.
        if (diceCount > 0)
        {
            diceCount -= count;
        }
        else
        {
            BagModel.inst.RemoveItem(COST_ITEM_ID, count);
        }
    }

    int _pathCount = 0;
    /// <summary>
    /// 本地数据路径触发数量
    /// </summary>
    public int pathCount
    {
        get
        {
            // Counts the map cells above zero in config "0" and caches the count; a zero count is
            // recounted on each read.
            if (_pathCount <= 0)
            {
                _pathCount = 0;
                MissYarnMoveConfig config = GameConfig.get<MissYarnMoveConfig>("0");
                for (int i = 0; i < config.map.Length; i++)
                {
                    for (int j = 0; j < config.map[i].Length; j++)
                    {
                        if (config.map[i][j] > 0) _pathCount++;
                    }
                }
            }
            return _pathCount;
        }
    }
    /// <summary>
    /// 网络数据  路径触发数量
    /// </summary>
    public int pathCount_Net { get { return pathCount * 3; } }
    /// <summary>
    /// 是否有骰子数
    /// </summary>
    /// <returns></returns>
    public bool CheckHavePalyCount()
    {
        // Dice are available when either free dice or the bag item remain.
        if (diceCount > 0 || GetCostItemCount() > 0) return true;
        else return false;
    }

    List<MYRecoveryDiceData> mRecoveryDiceList = new List<MYRecoveryDiceData>();
    /// <summary>
    /// 添加恢复骰子数据
    /// </summary>
    /// <param name="data"></param>
    public void AddToRecoveryDice(MYRecoveryDiceData data)
    {
        mRecoveryDiceList.Add(data);
    }
    /// <summary>
    /// 清空恢复骰子数据
    /// </summary>
    public void RecoveryDiceClear()
    {
        mRecoveryDiceList.Clear();
    }
    /// <summary>
    /// 是否已经可领取骰子
    /// </summary>
    public void CheckRecoveryDiceState(DateTime dateTime)
    {
        for (int i = 0; i < mRecoveryDiceList.Count; i++)
        {
            // Sets isGet from the given time alone, so entries after it go back to unclaimed;
            // unlike CheckTimeCanRecoveryDice it adds no dice.
            mRecoveryDiceList[i].isGet = mRecoveryDiceList[i].triggerDateTime <= dateTime;
        }
    }
    /// <summary>
    /// 获取恢复骰子数
    /// </summary>
    /// <returns></returns>
    public int GetRecoveryDiceCount()
    {
        return mRecoveryDiceList.Count;
    }
    /// <summary>
    /// 获取恢复骰子数据数组
    /// </summary>
    /// <returns></returns>
    public List<MYRecoveryDiceData> GetReDiceList()
    {
        return mRecoveryDiceList;
    }
    /// <summary>
    /// 时间判断是否可以领取骰子
    /// </summary>
    /// <returns></returns>
    public void CheckTimeCanRecoveryDice()
    {
        if (mRecoveryDiceList.Count > 0)
        {
            // Uses the current time from STime and credits each unclaimed entry whose trigger time
            // has strictly passed, then marks it claimed so later calls do not credit it twice.
            DateTime time = STime.getNowDateTime(0);
            for (int i = 0; i < mRecoveryDiceList.Count; i++)
            {
                if (!mRecoveryDiceList[i].isGet)
                {
                    if (time > mRecoveryDiceList[i].triggerDateTime)
                    {
                        diceCount += mRecoveryDiceList[i].diceCount;
                        mRecoveryDiceList[i].isGet = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 获取下次恢复骰子数据
    /// </summary>
    /// <returns></returns>
    public MYRecoveryDiceData GetNewRecoveryDice( )
    {
        for (int i = 0; i < mRecoveryDiceList.Count; i++)
        {
            // The first unclaimed entry in list order is the next recovery; null when all are
            // claimed or the list is empty.
            if (!mRecoveryDiceList[i].isGet) return mRecoveryDiceList[i];
        }
        return null;
    }
    /// <summary>
    /// 红点显示
    /// </summary>
    /// <returns></returns>
    public bool GetRedPoint()
    {
        // A pending trigger returns at once; otherwise recovered dice are credited first, which
        // changes diceCount before the dice and distance checks.
        if (lastTriggerType != MYEventData.EventType.None) return true;
        else
        {
            CheckTimeCanRecoveryDice();
            if (CheckHavePalyCount()) return true;
            else if (CheckDistance()) return true;
        }
        return false;
    }
    public int GetIconShowTips(params object[] args)
    {
        // Short-circuit order means GetRedPoint and its dice crediting run only while the activity
        // is visible; args are ignored.
        if (IsVisible() && GetRedPoint()) return 1;
        return 0;
    }
    /// <summary>
    /// 是否可见
    /// </summary>
    /// <returns></returns>
    public bool IsVisible()
    {
        if (baseActData != null)
        {
            DateTime time = STime.getNowDateTime(0);
            // Visible from startTime inclusive up to overTime exclusive.
            if (time >= startTime && time < overTime) return true;
        }
        return false;
    }
    /// <summary>
    /// 是否标黑
    /// </summary>
    /// <param name="grey"></param>
    /// <param name="btn"></param>
    /// <param name="target"></param>
    public void SetGrey(bool grey,FUIButton btn, UIBasicSprite target = null)
    {
        // The sprite defaults to the button's own UIBasicSprite, and the state is switched only
        // when its color is not already black for grey or white for normal.
        if (target == null) target = btn.GetComponent<UIBasicSprite>();
        if (grey)
        {
            if (target.color != Color.black)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            }
        }
        else
        {
            if (target.color != Color.white)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            }
        }
    }
}












/// <summary>
/// 毛线迷情 倒计时
/// </summary>
public class MissYarnRestTime : MonoBehaviour
{
    /// <summary>
    /// Guards Init so the label is looked up once.
    /// </summary>
    bool mInit = false;
    iTween mTween;
    /// <summary>
    /// FUILabel on the same GameObject; when absent, showing and hiding it do nothing.
    /// </summary>
    FUILabel mRestTime;

    void Start()
    {
        
    }
    /// <summary>
    /// 显示倒计时
    /// </summary>
    /// <param name="surplusTime"></param>
    public void CheckRest(double surplusTime, CallBack<long> showCall, CallBack callback = null,int addTime =1)
    {
        // Re-enables the component and replaces the callbacks on every call, so only the latest
        // showCall and callback are used.
        Init();
        RestTime();
        mCallBack = callback;
        mShowCallBack = showCall;
        if (surplusTime > 0)
        {
            // addTime pads the start, and the tween runs for as many seconds as its start value,
            // so the value drops one per second; e.g. 10 with addTime 1 counts from 11 to 0 over
            // 11 seconds.
            surplusTime += addTime;
            // The previous iTween is destroyed first so only one ValueTo drives RestTimeShow.
            // The last tween on the object other than the old one is the one just added.
            iTween oldTween = mTween;
            if (mTween) Destroy(mTween);
            iTween.ValueTo(gameObject, iTween.Hash("from", surplusTime, "to", 0, "onupdate", "RestTimeShow", "onupdateTarget", gameObject, "time", surplusTime));
            foreach (iTween t in GetComponents<iTween>()) if (t != oldTween) mTween = t;
            SetActive(mRestTime, true);
        }
        else
        {
            // Zero or negative time pauses any running tween and hides the label instead of
            // counting.
            StopTime();
            SetActive(mRestTime, false);
        }
    }

    CallBack<long> mShowCallBack;
    CallBack mCallBack;
    /// <summary>
    /// iTween's onupdate passes the current tween value; the shown value is truncated to whole
    /// seconds, e.g. 3.7 shows 3.
    /// </summary>
    void RestTimeShow(double time)
    {
        if (time < 0) return;
        if(mShowCallBack!=null) mShowCallBack((long)time);
        // Only a value of exactly 0 fires the finish callback and then stops updates.
        if (time <= 0)
        {
            Log.l("==========================>>     倒计时结束");
            if (mCallBack != null) mCallBack();
            StopTime();
        }
    }

    void SetActive(FUILabel lab, bool active)
    {
        if (lab != null) lab.gameObject.SetActive(active);
    }
    void SetText(FUILabel lab, string str)
    {
        if (lab != null) lab.text = str;
    }

    void Init()
    {
        if (mInit) return;
        // The label is only looked up when none is set yet.
        if (mRestTime == null) mRestTime = GetComponent<FUILabel>();
        mInit = true;
    }
    public void Stop()
    {
        StopTime();
    }
    /// <summary>
    /// 倒计时停止
    /// </summary>
    void StopTime()
    {
        SetEnabled(false);
    }
    /// <summary>
    /// 倒计时开始
    /// </summary>
    void RestTime()
    {
        SetEnabled(true);
    }
    /// <summary>
    /// 设置是否执行更新
    /// </summary>
    /// <param name="state"></param>
    void SetEnabled(bool state)
    {
        // Switches the current tween and this component together, so a pause or restart affects
        // both.
        if (mTween) mTween.enabled = state;
        enabled = state;
    }
}
