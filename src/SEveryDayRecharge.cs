using System;
using System.Collections.Generic;

/// <summary>
/// State of the daily top-up activity (active_day_cash) as ActivityNet reads it: the amount topped
/// up per purchase day, the claimed days (100 = grand reward) and the day rows. A day counts as
/// finished when its top-up reaches that row's rmb.
/// </summary>
public class SEveryDayRecharge
{
    public List<EDReChargeData> dayDataList = new List<EDReChargeData>();
    public Dictionary<int, int> buyData = new Dictionary<int, int>();
    public int GetMaxRewardDay;
    public int BUYDAY;

    private List<int> buySidList = new List<int>();

    /// <summary>Only the first amount for an id is kept; a repeat returns false.</summary>
    public bool AddToBuyDataList(int id, int num)
    {
        if (buyData.ContainsKey(id)) return false;
        buyData.Add(id, num);
        return true;
    }

    public void SaveMaxBuyDay(int day)
    {
        if (day > BUYDAY) BUYDAY = day;
    }

    public void AddRewardSidList(int day)
    {
        if (!buySidList.Contains(day)) buySidList.Add(day);
    }

    /// <summary>Today's day of the year, counted from 1, as the server gives purchase days.</summary>
    public int GetNowDay()
    {
        DateTime now = STime.getNowDateTime(0);
        return (int)(now - new DateTime(now.Year, 1, 1, 0, 0, 0)).TotalDays + 1;
    }

    /// <summary>The latest purchase amount when the latest purchase day is today, else 0.</summary>
    public int GetNowBuyNum()
    {
        if (buyData.Count == 0 || GetNowDay() != BUYDAY) return 0;
        int[] money = new int[buyData.Count];
        buyData.Values.CopyTo(money, 0);
        return money[money.Length - 1];
    }

    /// <summary>The grand reward: first given award of the day-100 row, or null.</summary>
    public AwardData GetMaxReward()
    {
        for (int i = 0; i < dayDataList.Count; i++)
        {
            if (dayDataList[i].day == 100 && dayDataList[i].giveRewardList.Count > 0)
                return dayDataList[i].giveRewardList[0];
        }
        return null;
    }

    /// <summary>Number of day rows (day 100 aside) met by distinct purchase days, in order.</summary>
    public int GetFinishMaxDay()
    {
        int finished = 0;
        int lastDay = 0;
        foreach (EDReChargeData item in dayDataList)
        {
            if (item.day == 100) continue;
            foreach (KeyValuePair<int, int> buy in buyData)
            {
                if (buy.Key == 100) continue;
                if (buy.Key > lastDay && buy.Key >= item.day && buy.Value >= item.rmb)
                {
                    lastDay = buy.Key;
                    finished++;
                    break;
                }
            }
        }
        return finished;
    }

    /// <summary>
    /// Amount of the purchase that counts for the given (1-based) finished day; today's purchase
    /// still short of the next row counts for the day after the finished ones.
    /// </summary>
    public int GetRmbBy(int day)
    {
        if (day > buyData.Count) return 0;
        int[] money = new int[buyData.Count];
        buyData.Values.CopyTo(money, 0);
        int lastMet = -1;
        int reached = 0;
        int need = NeedRmb(0);
        for (int j = 0; j < money.Length; j++)
        {
            if (money[j] >= need)
            {
                reached++;
                lastMet = j;
                need = NeedRmb(reached);
            }
            if (reached == day) return money[j];
            if (day - reached == 1 && j == money.Length - 1 && j != lastMet && BUYDAY == GetNowDay())
                return money[j];
        }
        return 0;
    }

    /// <summary>Finished days, plus one when the latest purchase has not finished a day yet.</summary>
    public int GetBuyDay()
    {
        int[] money = new int[buyData.Count];
        buyData.Values.CopyTo(money, 0);
        int lastMet = -1;
        int reached = 0;
        int need = NeedRmb(0);
        for (int j = 0; j < money.Length; j++)
        {
            if (money[j] >= need)
            {
                reached++;
                lastMet = j;
                need = NeedRmb(reached);
            }
            if (j == money.Length - 1 && j != lastMet) reached++;
        }
        return reached;
    }

    int NeedRmb(int index)
    {
        return index < dayDataList.Count ? dayDataList[index].rmb : 0;
    }

    public bool CheckReward(int day)
    {
        return buySidList.Contains(day);
    }

    public bool CheckGetRewardBy(int day)
    {
        return GetFinishMaxDay() >= day && !CheckReward(day);
    }

    /// <summary>True when a finished day, or the grand reward after all days, is unclaimed.</summary>
    public bool CheckCet()
    {
        int maxDay = GetFinishMaxDay();
        for (int i = 1; i <= maxDay; i++)
        {
            if (!CheckReward(i)) return true;
        }
        return maxDay == dayDataList.Count - 1 && !CheckReward(100);
    }
}
