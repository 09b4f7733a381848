using System.Collections.Generic;

public class LimitorceSummonModel :BaseModel
{
    #region 单例
    static LimitorceSummonModel inst;
    public static LimitorceSummonModel Inst{
        get{ 
        // Every read fetches the model from Facade again and overwrites the cached static, so the
        // cached value is never read on its own.
        return inst = Facade.getModuleModel<LimitorceSummonController,LimitorceSummonModel>();
        }
    }
    #endregion
    public bool IsShowRed(){
        // The red dot shows whenever isFree is greater than 0. Zero or a negative value gives
        // false.
        if (this.isFree>0){
            return true;
        } else {
            return false;
        }
    }
    public bool IsOpen(){
        bool show = false;
        long nt = STime.getNowUnixTime();
        int userLv = UserInfoModel.inst.Lv;
        // Open only while now lies inside the window, both ends included, and the player's level
        // is at least lv. StartTime and EndTime must use the same unit as STime.getNowUnixTime.
        // For example, with StartTime 1000, EndTime 2000, now 2000 and lv 30, a level-30 player
        // sees the event open, but not at 2001 or at level 29.
        if (nt>=StartTime&&nt<=EndTime && userLv >= lv){
            show = true;
        }
        return show;
    }

    /// <summary>
    /// mAwardLists, alreadyAwardBox, showCards, allCards, allGoods, oneData, tenData and
    /// RankAwardList start as null until assigned, unlike the lists created empty here. Readers
    /// must handle null.
    /// </summary>
    public ActivityData ActData;
    /// <summary>
    /// 活动ID
    /// </summary>
    public string id; 

    /// <summary>
    /// 限制等级
    /// </summary>
    public int lv; 

    /// <summary>
    /// 开始时间
    /// </summary>
    public long StartTime;

    /// <summary>
    /// 结束时间
    /// </summary>
    public long EndTime;

    /// <summary>
    /// 积分
    /// </summary>
    public int mIntegral;

    /// <summary>
    /// 个人积分排名
    /// </summary>
    public int mRank;

    /// <summary>
    /// 积分排行榜列表
    /// </summary>
    public List<RankData> RankList = new List<RankData>();

    /// <summary>
    /// 个人中奖信息
    /// </summary>
    public List<GlobalAward> mAwardLists;

    /// <summary>
    /// 所有中奖信息
    /// </summary>
    public List<GlobalAward> sAwardLists = new List<GlobalAward>();

    /// <summary>
    /// 积分奖励列表
    /// </summary>
    public List<treasureBox> integralAwardList = new List<treasureBox>();

    /// <summary>
    /// 免费次数，大于0可以抽取一次
    /// </summary>
    public int isFree = 0;

    /// <summary>
    /// 当前买了几次
    /// </summary>
    public int LotteryNumber;

    /// <summary>
    /// 已领取的积分礼包列表
    /// </summary>
    public List<string> alreadyAwardBox;

    /// <summary>
    /// 最后一次排名列表是无影响排名
    /// </summary>
    public string UpRank;

    /// <summary>
    /// 单次(十次互动)获得的积分
    /// </summary>
    public int oneIntegral;

    #region 新添加字段
    /// <summary>
    /// 卡池可抽选的英雄
    /// </summary>
    public List<CardInfo> showCards;
    /// <summary>
    /// 服装英雄
    /// </summary>
    public List<CardInfo> allCards;
    /// <summary>
    /// 服装
    /// </summary>
    public List<string> allGoods;
    /// <summary>
    /// 单抽和十连抽
    /// </summary>
    public lotteryData oneData, tenData;
    /// <summary>
    /// 奖池和积分奖池
    /// </summary>
    public List<RankAwardData> RankAwardList;

    #endregion

    public class CardInfo{
        public string id;
        public int star;
    }

    public class RankData{
        public string id;
        public string server;
        public string name;
        public int lv;
        public string head;
        public int integral;
        public int vip;
    }

    public class GlobalAward{
        /// <summary>
        /// reward上的类型
        /// </summary>
        public string type;

        /// <summary>
        /// itemID
        /// </summary>
        public string id;

        /// <summary>
        /// 用户ID
        /// </summary>
        public string uid;

        /// <summary>
        /// 用户SID
        /// </summary>
        public string sid;

        public long time;
        public string server;
        public string name;
        public int num;
        public int lv;
    }
    public class treasureBox{
        public int integral;
        public List<AwardData> awards;

        /// <summary>
        /// Starts as false for every new box.
        /// </summary>
        public bool isOpen = false;
    }

    #region 新加类
    public class lotteryData{
        /// <summary>
        /// 抽取方式：1.货币类型2.道具类型
        /// </summary>
        public int type;
        /// <summary>
        /// 价值（工会贡献）
        /// </summary>
        public int money;
        /// <summary>
        /// 消耗的道具id
        /// </summary>
        public string id;
        /// <summary>
        /// 抽取次数
        /// </summary>
        public int num;
    }

    public class RankAwardData{
        public int start;
        public int end;
        public List<AwardData> data;
    }
    #endregion

}
