/*
 * Holds the state of two summon pools, role and card: ids, open times, prices, featured ids, free
 * and remaining draw counts, ticket item ids and logs. Views read and change these fields directly
 * through Inst, which fetches the instance registered with LuckSummonController. The helper
 * methods derive red-point, open and ticket checks from these fields and the bag.
 */
using System.Collections.Generic;


public class SummonLogData
{
    public string name;
    public long time;
    public AwardData award;
}

public class RoleConStarData
{
    public RoleConfig con;
    public int star;
}

public class LuckSummonModel : BaseModel
{
    #region config
    public ActivityData ActData;

    public string Roleid;
    public int Rolelv;
    public long RoleStartTime;
    public long RoleEndTime;

    public string Cardid;
    public int Cardlv;
    public long CardStartTime;
    public long CardEndTime;

    public string RoleBGName;
    public string RoleLabel;
    public string CardLabel;
    public string RoleUPNum;
    public string CardUPNum;
    public string CardPanelTip;
    public List<int> RoleUPcard;
    public int Rolermb;
    public int RoleTenrmb;
    public int Cardrmb;
    public int CardTenrmb;
    public List<int> CardUPcard;

    /// <summary>
    /// Free draws left per pool; any positive value turns on the red point.
    /// </summary>
    public int RoleFree = 0;
    public int CardFree = 0;
    public List<SummonLogData> RoleLogs;
    public List<SummonLogData> CardLogs;

    public List<AwardData> AwardList = new List<AwardData>();
    public List<LotteryRewardData> BaseAwardList = new List<LotteryRewardData>();
    public List<AwardData> extraAwardList = new List<AwardData>();

    /// <summary>
    /// RoleRoll is the role ticket item id; the role view uses RoleRollNum as the ticket count for
    /// a ten draw in its cost checks and bag updates.
    /// </summary>
    public int RoleRoll;
    public int RoleRollNum;
    public int CardRoll;
    public int CardRollNum;
    public bool CheckAwardRedPoints()
    {
        if (RoleFree>0||CardFree>0)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region always
    private static LuckSummonModel inst;
    public static LuckSummonModel Inst
    {
        // Each read fetches the instance from Facade again and stores it in the static field.
        get { return inst = Facade.getModuleModel<LuckSummonController, LuckSummonModel>(); }
    }
    #endregion

    /// <summary>
    /// Remaining draw allowance per pool; the role view lowers RoleDrawNum by 1 or 10 after each
    /// answered draw.
    /// </summary>
    public int RoleDrawNum = 0;
    public int CardDrawNum = 0;
    public bool IsOpen()
    {
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.LuckSummon)) return false;

        // Open when the feature is unlocked and either pool has an id and an end time not yet
        // passed; an end time equal to now still counts.
        if ((Roleid != null && RoleEndTime >= STime.getNowUnixTime()) || (Cardid != null && CardEndTime >= STime.getNowUnixTime()))
        {
            return true;
        }
        return false;
    }

    public int  GetTicketNum()
    {
        // Counts the role ticket item; returns 0 when the bag has none.
        var num = BagModel.inst.GetItemBySid(RoleRoll.ToString());
        if (num != null)
            return num.count;
        return 0;
    }
    public bool CheckTicketEnough(TimeLimitLotteryType type)
    {
        // Unknown draw kinds log an error and return false.
        if (type == TimeLimitLotteryType.one)
        {
            return GetTicketNum() >= 1;
        }
        else if (type == TimeLimitLotteryType.ten)
        {
            return GetTicketNum() >= 9;
        }
        else
        {
            Log.error("err");
            return false;
        }
    }

    public List<RoleConStarData> RoleallCards = new List<RoleConStarData>();
    public List<string> RoleallGoods = new List<string>();
    public List<LimitorceSummonModel.CardInfo> CardallCards = new List<LimitorceSummonModel.CardInfo>();
    public List<string> CardallGoods = new List<string>();

    private bool m_bIsSkipLotteryShow = false;
    /// <summary>
    /// Set false when a draw effect starts and true when the player skips it.
    /// </summary>
    public bool IsSkipLotteryShow
    {
        get
        {
            return m_bIsSkipLotteryShow;
        }
        set
        {
            m_bIsSkipLotteryShow = value;
        }
    }
}
