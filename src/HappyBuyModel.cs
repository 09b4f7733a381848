/*
 * Holds the happy-buy activity state that the network reader fills in, and works out which gift is
 * current and which comes next. GetCurBuyData sorts the gifts by start time and builds ShowList
 * with running gifts first and ended ones after. It then picks CurBuyData and NextBuyData from the
 * current clock. CheckRed calls it before testing the red-dot condition, so its answer always uses
 * fresh state.
 */
using System.Collections.Generic;

public class HappyBuyModel : BaseModel
{
    public ActivityData ActData;
    public List<HappyBuyData> BuyData;
    public HappyBuyData CurBuyData;
    public Dictionary<string, int> InputDic;
    public List<HappyBuyData> ShowList;
    public HappyBuyData NextBuyData;
    public bool refresh;

    public static HappyBuyModel inst { get { return Facade.getModuleModel<HappyBuyController, HappyBuyModel>(); } }

    public void GetCurBuyData()
    {
        ShowList = new List<HappyBuyData>();

        var listend = new List<HappyBuyData>();
        // The sort is in place, so BuyData's own order changes; both passes below rely on
        // ascending start times.
        BuyData.Sort((x, y) =>
        {
            return x.StartTime.CompareTo(y.StartTime);
        });

        foreach (var buyInfo in BuyData)//整理一个类型专门用于界面显示
        {
            // IsOver is recomputed here from time alone, so it is true exactly when EndTime is at
            // or before now.
            if (buyInfo.EndTime <= STime.getNowUnixTime())
            {
                buyInfo.IsOver = true;
                listend.Add(buyInfo);
                continue;
            }
            buyInfo.IsOver = false;
            ShowList.Add(buyInfo);
        }
        ShowList.AddRange(listend);
        // Example: with gifts A [0,10), B [10,20) and C [20,30) at time 15, A is skipped, and B
        // becomes current with C as next. With a gap, A [0,10) and B [20,30) at time 15, A stays
        // current and B is next.
        for (int i = 0; i < BuyData.Count; i++)
        {
            if (BuyData[i].StartTime <= STime.getNowUnixTime())
            {
                if (BuyData[i].EndTime > STime.getNowUnixTime())
                {
                    CurBuyData = BuyData[i];
                    NextBuyData = i >= BuyData.Count - 1 ? null : BuyData[i + 1];
                    break;
                }
            }
            else
            {
                // Reached when a gift has not started yet. If this is the very first gift, i is 0
                // and that upcoming gift is kept as current as well as next.
                CurBuyData = BuyData[i > 0 ? i - 1 : 0];
                NextBuyData = BuyData[i];
                break;
            }
            // Every gift has started and ended by this point, so the last one stays current with
            // no next gift.
            if (i == BuyData.Count - 1)
            {
                CurBuyData = BuyData[i];
                NextBuyData = null;
            }
        }
    }

    public bool IsOpen
    {
        get
        {
            if (ActData == null)
                return false;
            long nowTime = STime.getNowUnixTime();
            // The activity is open while startTime plus operationTime is still in the future.
            if (ActData.startTime + ActData.operationTime > nowTime)
                return true;
            return false;
        }
    }

    public bool CheckNewBuyOpen()
    {
        if (NextBuyData != null && STime.getNowUnixTime() >= NextBuyData.StartTime)
            return true;
        return false;
    }

    public bool CheckRed()
    {
        GetCurBuyData();
        // && binds tighter than ||: the red dot shows when the current gift is running and its Id
        // differs from the string stored under the user's Uid plus "red", or when the next gift
        // has started. CurBuyData must be set, which needs a non-empty BuyData.
        if (!CurBuyData.IsOver && UnityEngine.PlayerPrefs.GetString(UserInfoModel.inst.Uid + "red") != CurBuyData.Id || CheckNewBuyOpen()) return true;
        return false;
    }
}

public class HappyBuyData
{
    public int Part;
    public int Num;
    /// <summary>
    /// HappybuyNet sets Sum to Cost times Part, and Num reaching it marks the gift over.
    /// </summary>
    public int Sum;
    public int Cost;
    public string Id;
    public string Name;
    public string Box;
    public long StartTime;
    public long EndTime;
    public bool IsOver;
    public List<AwardData> Award;
}

public class HappyBuyShopData
{
    public string id;
    public AwardData goods;
    public AwardData cost;
    public int buyNum;
    public int maxNum;
}
