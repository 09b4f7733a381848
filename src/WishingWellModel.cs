/*
 * Keeps the wishing well activity state: purchase counts against a per-VIP limit table sent by the
 * server, and the choice of reward tier for the current and next purchase from the activity's
 * WishingWellData list. It derives cooldown and remaining time from the activity start time. It
 * also keeps a rolling list of at most six winner messages, saved in PlayerPrefs per server name
 * and filled with random WordConfig names when none are stored. GetIconShowTips combines these to
 * flag the icon when the activity is open, purchases remain and RMB covers the current tier.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 许愿池数据模型
/// </summary>
public class WishingWellModel : BaseModel, IIconTips
{
    public const byte MaxMsgCount = 6;
    /// <summary>
    /// mNameStr and mGiveDia are parallel lists: the same index holds one record, so both must be
    /// added to and removed from together.
    /// </summary>
    private List<string> mNameStr;
    private List<string> mGiveDia;
    /// <summary>
    /// Cached from the activity data by GetW2Data; GetNextW2Data returns null until that has run.
    /// </summary>
    private List<WishingWellData> mDatList;
    /// <summary>
    /// Maps VIP level, taken as the server array index starting at 0, to the maximum purchase
    /// count.
    /// </summary>
    private Dictionary<int, int> mVipMsg;
    private ActivityData mActivetyData;
    public WishingWellModel() 
    {
        day = 0;
        buyNum = 0;
        getCDTime = 0f;
        mMaxBuyNum = 0;
        mCurrentIndex = 0;
        mGiveDia = new List<string>();
        mNameStr = new List<string>();
        mVipMsg = new Dictionary<int, int>();
    }
    public static WishingWellModel Instance
    {
        get
        {
            return Facade.getModuleModel<WishingWellController, WishingWellModel>();
        }
    }
    private int mMaxBuyNum;
    /// <summary>
    /// 根据Vip等级获得最大的消费购买次数
    /// </summary>
    public int maxBuyNum
    {
        get
        {
            // Picks the limit for the player's VIP level. If that level has no entry, the last
            // cached value is kept, which starts at 0. Example: with the table {0:1, 1:2, 2:3},
            // VIP 1 gives 2.
            for (int i = 0; i < mVipMsg.Count; i++)
            {
                if (UserInfoModel.inst.vip == i)
                {
                    mMaxBuyNum = mVipMsg[i];
                    break;
                }
            }
            return mMaxBuyNum;
        }
        private set
        {
            mMaxBuyNum = value;
        }
    }
    /// <summary>
    /// 获得已经消费购买的次数
    /// </summary>
    public int buyNum
    {
        get;
        set;
    }
    /// <summary>
    /// 今天的天数
    /// </summary>
    public byte day
    {
        get;
        set;
    }
    /// <summary>
    /// 剩余次数
    /// </summary>
    public int haveBuyNum
    {
        get
        {
            // Example: a limit of 3 with 1 bought leaves 2. The value goes negative if buyNum
            // exceeds the limit.
            return maxBuyNum - buyNum;
        }
    }
    /// <summary>
    /// 目前获得CD时间
    /// </summary>
    public float getCDTime
    {
        get;
        private set;
    }
    /// <summary>
    /// 添加一条领奖玩家的记录，文本信息
    /// </summary>
    /// <param name="name">玩家名字</param>
    /// <param name="dia">钻石数</param>
    public void AddPlayMsg(string name, string dia)
    {
        // Once six records are held, the oldest pair is dropped before the new one is appended.
        if (mNameStr.Count >= MaxMsgCount)
        {
            mNameStr.RemoveAt(0);
            mGiveDia.RemoveAt(0);
        }
        mGiveDia.Add(dia);
        mNameStr.Add(name);
    }
    /// <summary>
    /// 获得记录消息的总数
    /// </summary>
    public int MsgCount()
    {
        return mNameStr.Count;
    }
    private int mCurrentIndex;
    /// <summary>
    /// 获得当前下标的消息
    /// </summary>
    public string[] GetCurrent()
    {
        // Works as a round-robin cursor. It wraps to 0 once past the last record, returns [name,
        // diamonds] and advances. Example: with 3 records and the cursor at 3, record 0 is
        // returned and the cursor becomes 1. An empty list returns null.
        if (mNameStr.Count > 0)
        {
            if (mCurrentIndex > mNameStr.Count - 1)
            {
                mCurrentIndex = 0;
            }
            string[] str = new string[2];
            str[0] = mNameStr[mCurrentIndex];
            str[1] = mGiveDia[mCurrentIndex];
            mCurrentIndex++;
            return str;
        }
        return null;
    }
    /// <summary>
    /// 清空所有记录消息
    /// </summary>
    public void RemoveListAll()
    {
        if (mNameStr != null) mNameStr.Clear();
        if (mGiveDia != null) mGiveDia.Clear();
    }
    /// <summary>
    /// 获得数据服务器活动数据
    /// </summary>
    public ActivityData GetActivityData()
    {
        return mActivetyData;
    }

    private DateTime mStart;
    private DateTime mCDTime;
    private DateTime mEndTime;
    /// <summary>
    /// 设置数据服务器活动数据
    /// </summary>
    public void SetActivityData(ActivityData dat)
    {
        this.mActivetyData = dat;
        // dat is read at once, so it must not be null. The end time is the start plus
        // operationTime seconds, and the cooldown end is the start plus getTime seconds.
        // Afterwards an open view is refreshed, and the global activity event is dispatched if the
        // main UI is shown.
        mStart = Utils.UnixTimeToDateTime(mActivetyData.startTime);
        mEndTime = mStart.AddSeconds(mActivetyData.operationTime);
        mCDTime = mStart.AddSeconds(mActivetyData.getTime);
        if (BaseView.isShow<WishingWellView>())
        {
            WishingWellView view = BaseView.getView<WishingWellView>();
            if (view != null) view.UpdateDataInNextDay();
        }
        if (BaseView.isShow<MainUIView>())
        {
            GlobalEvent.dispatch(eEventName.GlobalActivityOpen);
        }
    }
    /// <summary>
    /// 记录消费次数，从0 开始
    /// </summary>
    public void SetVipMsgForErlArray(ErlArray erlArr)
    {
        mVipMsg.Clear();
        // A length different from maxVipLevel is only logged; the table is still built from every
        // element, each cast to ErlInt.
        if (erlArr.Value.Length != UserInfoModel.inst.maxVipLevel) Log.l(string.Format("许愿池服务器的配置长度：{0},前台最大Vip等级：{1}!", erlArr.Value.Length, UserInfoModel.inst.maxVipLevel));
        ErlInt ei;
        for (int i = 0; i < erlArr.Value.Length; i++)
        {
            ei = erlArr.Value[i] as ErlInt;
            mVipMsg.Add(i, ei.Value);//第一个是VIP等级是0
        }
    }
    /// <summary>
    /// 获得消费购买的奖励最后一条数据，针对许愿池背景显示当前菜单的内容
    /// </summary>
    public WishingWellData GetW2Data()
    {
        if (mActivetyData == null) return null;
        // Expects obj to hold a List<WishingWellData>, and caches it for GetNextW2Data.
        List<WishingWellData> datlist = mActivetyData.obj as List<WishingWellData>;
        mDatList = datlist;
        WishingWellData lastdata = datlist[0];

        // Applies when the purchase count reaches the limit or passes the end of the list. A
        // player at top VIP whose limit covers the whole list gets the last tier. Otherwise the
        // tier at index maxBuyNum is returned if it exists, else the last one. Example: 5 tiers,
        // limit 3, 3 bought, VIP below top gives tier 3. Below the limit, the tier at index buyNum
        // is returned; for example, 1 bought gives tier 1.
        if (this.buyNum == this.maxBuyNum || this.buyNum >= datlist.Count)
        {
            if (UserInfoModel.inst.vip >= UserInfoModel.inst.maxVipLevel && this.maxBuyNum >= datlist.Count)
            {
                return datlist[datlist.Count - 1];
            }
            else
            {
                if (mDatList.Count > this.maxBuyNum) return mDatList[this.maxBuyNum];//获得刚开始的列表
                return mDatList[mDatList.Count - 1];//购买次数等于最大次数时候
            }
        }
        for (int i = 0; i < datlist.Count; i++)
        {
            if (this.buyNum == i)
            {
                return datlist[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 消费下一次购买的礼包
    /// </summary>
    public WishingWellData GetNextW2Data()
    {
        // buyNum is increased before anything else, even when no list is cached. The next tier
        // then follows GetW2Data's rules, except that the branch depends only on whether VIP is
        // below the top level. Example: with 5 tiers and a limit of 3, buyNum going from 2 to 3
        // returns tier 3 below top VIP and tier 4 at top VIP.
        this.buyNum++;
        if (mDatList == null) return null;
        if (this.buyNum == this.maxBuyNum || this.buyNum > mDatList.Count - 1)
        {
            if (UserInfoModel.inst.vip < UserInfoModel.inst.maxVipLevel)
            {
                if (mDatList.Count > this.maxBuyNum) return mDatList[this.maxBuyNum];//正在提升
                return mDatList[mDatList.Count - 1];//获得刚开始的列表
            }
            else
            {
                return mDatList[mDatList.Count - 1];
            }
        }
        return mDatList[this.buyNum];
    }
    public string PlayerPrefsKey
    {
        get
        {
            // The key includes the server name, so each server keeps its own message history.
            return string.Format("W2Msg_{0}", UserInfoModel.inst.ServerName);
        }
    }
    /// <summary>
    /// 解析字符串
    /// </summary>
    public void AnalysisMsg(string str)
    {
        // Expects "name&&diamonds", for example "abc&&3000", and needs at least two non-empty
        // parts. When memory is empty, stored history is loaded first, so the new record is
        // appended to it and then everything is saved.
        string[] backArr = str.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
        if (mNameStr.Count == 0)
        {
            Get();
        }
        AddPlayMsg(backArr[0], backArr[1]);
        Set();
    }
    /// <summary>
    /// 得到下一个vip等级，最大的那个
    /// </summary>
    public int GetNextVipLevel()
    {
        int top = 0;
        // Returns the lowest VIP level whose limit exceeds the cached mMaxBuyNum, or 0 when none
        // does. It reads the field rather than the maxBuyNum getter, so the result depends on the
        // last getter call. Example: the table {0:1, 1:2, 2:3} with a cached value of 2 gives
        // level 2.
        int mmaxBuff = mMaxBuyNum;
        int vip = UserInfoModel.inst.vip;
        for (int i = 0; i < mVipMsg.Count; i++)
        {
            if (mmaxBuff < mVipMsg[i])
            {
                top = i;
                break;
            }
        }
        return top;
    }
    /// <summary>
    /// 获得CD计时时间
    /// </summary>
    public float GetCDTime()
    {
        // Seconds until the cooldown ends, clamped at 0 and also kept in getCDTime.
        float time = (float)(mCDTime - STime.getNowDateTime(0)).TotalSeconds;
        if (time < 0f) time = 0f;
        this.getCDTime = time;
        return time;
    }
    /// <summary>
    /// 获得活动剩余时间！
    /// </summary>
    public float GetSecond()
    {
        // Seconds until the activity ends, clamped at 0; IsVisible treats 0 as over.
        float con = (float)(mEndTime - STime.getNowDateTime(0)).TotalSeconds;
        if (con < 0f) con = 0f;
        return con;
    }
    /// <summary>
    /// 检查元宝个数足够否
    /// </summary>
    public bool CheckRmb()
    {
        // False when no tier is available; otherwise true if the tier's need is at most the
        // player's RMB.
        WishingWellData data = this.GetW2Data();
        if (data != null)
        {
            if (data.need <= UserInfoModel.inst.RMB) return true;
        }
        return false;
    }
    /// <summary>
    /// 字符转二进制
    /// </summary>
    public byte[] StrToBytes(string str)
    {
        // Encoding.Default depends on the runtime platform; BytesToStr uses the same encoding to
        // reverse it.
        byte[] bytes = System.Text.Encoding.Default.GetBytes(str);
        return bytes;
    }
    /// <summary>
    /// 二进制转字符
    /// </summary>
    public string BytesToStr(byte[] arr)
    {
        string str = System.Text.Encoding.Default.GetString(arr);
        return str;
    }
    /// <summary>
    /// 转换成本地存储就用的字节
    /// </summary>
    public string ToPrefs(byte[] arr)
    {
        // Writes each byte in decimal after a '+'; for example, bytes {1, 2} become "+1+2".
        string str = "";
        for (int i = 0; i < arr.Length; i++)
        { str = string.Format("{0}+{1}", str, arr[i]); }
        return str;
    }
    /// <summary>
    /// 从本地存储转成字节
    /// </summary>
    public byte[] GetPrefs(string str)
    {
        // Reverses ToPrefs. Empty entries are dropped, so the leading '+' produces no byte.
        string[] arrStr = str.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
        byte[] arrByte = new byte[arrStr.Length];
        for (int i = 0; i < arrStr.Length; i++)
        {
            arrByte[i] = arrStr[i].ToByte();
        }
        return arrByte;
    }
    /// <summary>
    /// 获取本地文件
    /// </summary>
    public void Get()
    {
        // Memory is cleared first. Stored text is decoded from its byte form, split into records
        // by '#' and each record into name and diamonds by ','. If nothing was loaded, six records
        // are made, each name joining one random entry from WordConfig 0, 2 and 1 in that order,
        // with diamonds from 2000 to 4999. These records are then saved.
        string content = "";
        RemoveListAll();
        if (UnityEngine.PlayerPrefs.HasKey(PlayerPrefsKey))
        {
            content = UnityEngine.PlayerPrefs.GetString(PlayerPrefsKey);
        }
        if (!string.IsNullOrEmpty(content))
        {
            byte[] arr = GetPrefs(content);
            content = BytesToStr(arr);
            string[] str = content.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < str.Length; i++)
            {
                string[] arrstr = str[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                AddPlayMsg(arrstr[0], arrstr[1]);
            }
        }
        if (mNameStr.Count == 0)
        {
            string name;
            string val;
            System.Random ran = new System.Random();
            WordConfig str1 = GameConfig.get<WordConfig>("0");
            WordConfig str2 = GameConfig.get<WordConfig>("2");
            WordConfig str3 = GameConfig.get<WordConfig>("1");
            for (int i = 0; i < MaxMsgCount; i++)
            {
                name = str1.name[UnityEngine.Random.Range(0, str1.name.Length)] + str2.name[UnityEngine.Random.Range(0, str2.name.Length)] + str3.name[UnityEngine.Random.Range(0, str3.name.Length)];
                val = UnityEngine.Random.Range(2000, 5000).ToString();
                AddPlayMsg(name, val);
            }
            Set();
        }
    }
    /// <summary>
    /// 设置本地文件
    /// </summary>
    private void Set()
    {
        string content = "";
        // Builds "#name,diamonds" for each record, so two records give "#a,1#b,2". It then deletes
        // the old key and writes the encoded text.
        for (int i = 0; i < mNameStr.Count; i++)
        { content = string.Format("{0}#{1},{2}", content, mNameStr[i], mGiveDia[i]); }
        DeleteFile();
        byte[] arr = this.StrToBytes(content);
        content = this.ToPrefs(arr);
        UnityEngine.PlayerPrefs.SetString(PlayerPrefsKey, content);
    }
    /// <summary>
    /// 删除本地文件
    /// </summary>
    public void DeleteFile()
    {
        if (!UnityEngine.PlayerPrefs.HasKey(PlayerPrefsKey)) return;
        UnityEngine.PlayerPrefs.DeleteKey(PlayerPrefsKey);
    }

    public int GetIconShowTips(params object[] args)
    {
        // Returns 1 only when the activity is visible, purchases remain and RMB covers the current
        // tier; otherwise returns 0.
        if (IsVisible() && haveBuyNum > 0 && CheckRmb()) return 1;
        return 0;
    }

    public bool IsVisible()
    {
        // Visibility requires the feature to be open, activity data to be set and the remaining
        // time to be above 0.
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.WishingWell))
        {
            return false;
        }
        if (mActivetyData == null || GetSecond() <= 0f) return false;
        return true;
    }
}
