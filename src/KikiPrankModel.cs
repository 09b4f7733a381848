/*
 * Keeps the client-side state of a points-and-plays activity, filled from outside through its
 * public fields, and turns it into values for the UI. Remaining plays come from the bag count of
 * the play-cost item. The purchase limit and price fall back from the player's VIP level down to
 * level 0 until a level with a cost table is found. The icon tip is on when plays remain or a
 * points target can be claimed.
 */
using System.Collections.Generic;


public class KikiPrankModel : BaseModel, IIconTips {
    public static KikiPrankModel inst {
        get {
            return Facade.getModuleModel<KikiPrankController, KikiPrankModel>();
        }
    }

    public ActivityData Actdata = null;


    // 奇思妙想剩余次数
    public int CurrentResidueTimes {
        get {
            // Needs PlayGameCost to hold at least one entry. The result is the bag count of that
            // item's sid, or 0 when the bag lacks it.
            var item = PlayGameCost[0];
            var itemData = BagModel.inst.GetItemBySid(item.mItemData.sid);
            if (itemData == null) return 0;
            else return itemData.count;
        }

    }
    //核心玩法次数最大购买次数,根据Vip
    public int CurrentMaxBuyTimes {
        get {
            var a = new Dictionary<int, int>();
            // Walks down from the player's VIP level and uses the first level with a non-empty
            // cost table. For example, at VIP 3 with tables only at level 1 (4 entries), the
            // result is 4.
            for (int i = UserInfoModel.inst.vip; i >= 0; i--) {
                KikiBuyTimesCost.TryGetValue(i, out a);
                if (a != null && a.Count > 0) {
                    return a.Count;
                }
            }
            // Reached only when no level from the VIP down to 0 has entries, so this yields 0.
            return a != null ? a.Count : 0;
        }
    }

    public int ErrorResultPoints = 0;
    public int CurrentCanGetPoints = 0;
    public int MyPoints = 0;
    public int CurrentBuyedTimes=0;
    public List<AwardData> CurrentCanGetDatas = new List<AwardData>();
    public List<AwardData> ErrorResultAwards = new List<AwardData>();
    public List<KikiPointsInfo> KikiPointsInfos = new List<KikiPointsInfo>();
    public List<AwardData> PlayGameCost = new List<AwardData>();
    public Dictionary<int, Dictionary<int, int>> KikiBuyTimesCost = new Dictionary<int, Dictionary<int, int>>();
    public int CurrentChangeCount = 5;
    public int CurrentChangeSpeed=100;
    public int CurrentChangeWaitTime=10;

    public int GetIconShowTips(params object[] args)
    {
        // With no activity data the icon stays visible but shows no tip.
        if (Actdata == null) return (int)(Prompt.TYPE.IS_VISIBLE_NO_TIPS);
        if ( CurrentResidueTimes > 0) {
            return (int)(Prompt.TYPE.IS_VISIBLE_HAS_TIPS);
        }
        if (CheckHasPointsAwardCanGet()) return (int)(Prompt.TYPE.IS_VISIBLE_HAS_TIPS);
        return (int)(Prompt.TYPE.IS_VISIBLE_NO_TIPS);
    }

    //当前购买次数价格
    public int CurrentBuyCost {
        get {
            var a = 0;
            var dic = new Dictionary<int, int>();
            for (int i = UserInfoModel.inst.vip; i >= 0; i--) {
                KikiBuyTimesCost.TryGetValue(i, out dic);
                if (dic != null && dic.Count > 0) {
                    // Looks up the price of the next purchase (bought + 1) while under the limit,
                    // otherwise key max - 1. With max 5: bought 2 gives key 3, and bought 5 gives
                    // key 4. A missing key gives 0.
                    dic.TryGetValue(CurrentBuyedTimes < CurrentMaxBuyTimes ? CurrentBuyedTimes + 1 : CurrentMaxBuyTimes - 1, out a);
                    return a;
                }
            }
            // Reached only when no level has a table, so a is still 0 and the price defaults to
            // 50.
            return a != 0 ? a : 50;
        }
    }


    // 是否有可以领取的活动目标
    private bool CheckHasPointsAwardCanGet() {
        for (int i = 0; i < KikiPointsInfos.Count; i++) {
            var info = KikiPointsInfos[i];
            if (!info.get) {
                if (info.targetPoints <= MyPoints) { return true; }
            }
        }
        return false;
    }
    // 已达成或已领取的目标数量
    public int GetProgressCurValue() {
        // Counts claimed targets plus reached but unclaimed ones.
        int result = 0;
        for (int i = 0; i < KikiPointsInfos.Count; i++) {
            var info = KikiPointsInfos[i];
            if (!info.get) {
                if (info.targetPoints <= MyPoints) { result++; }
            } else {
                result++;
            }
        }
        return result;

    }

    //   活动是否进行中
    public bool CheckActivityOpenOrOver() {
        if (Actdata == null) return false;
        // The start is exclusive and the end inclusive: startTime < now <= startTime +
        // operationTime.
        if (STime.getNowUnixTime() > Actdata.startTime &&
            STime.getNowUnixTime() <= Actdata.startTime + Actdata.operationTime) return true;
        return false;
    }

    public bool IsVisible() {
        return true;
    }

    public KikiChangeInfo GetCurrrentChangeInfo
    {
        get {
            // The stored values are hundredths, so a speed of 100 becomes 1.0 and a wait of 10
            // becomes 0.1.
            KikiChangeInfo info = new KikiChangeInfo() { Count = CurrentChangeCount,SpeedMultiple=CurrentChangeSpeed*1f/100,WaitTime= CurrentChangeWaitTime * 1f / 100};
            return info;
        }
    }
}

/// <summary>
/// A points target counts as reached when MyPoints is at least targetPoints, and stays claimable
/// until get is set.
/// </summary>
public class KikiPointsInfo {
    public string id;
    //是否已领取
    public bool get;
    public int targetPoints;
    public List<AwardData> pointsAwards;
}

public class KikiChangeInfo
{
    public int Count;  //换盘几次
    public float SpeedMultiple; // 切换倍数
    public float WaitTime;   //切换停止时间
}
