/*
 * Holds the login activity state shared by the view and the day cells: the list of daily reward
 * entries, the last claimed day id (NOW), the day-of-year of the last claim (DAY) and today's
 * day-of-year (NOWDAY). A day can be claimed when it is the next id after NOW and the last claim
 * was not made on the current day. The same rule drives the claim button and the red-dot count.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 登录活动
/// </summary>
public class LoginActivityModel : BaseModel,IIconTips
{
    /// <summary>
    /// Looked up through the Facade on every access rather than cached.
    /// </summary>
    public static LoginActivityModel inst { get { return Facade.getModuleModel<LoginActivityController, LoginActivityModel>(); } }

    /// <summary>
    /// 活动基础数据内包含活动的标题
    /// </summary>
    public ActivityData mActivityData;

    /// <summary>
    /// 当前活动的所有奖励
    /// </summary>
    public List<LoginActivityData> mLadList;

    public bool FiveClockRefresh = false;
    /// <summary>
    /// 活动截止时间
    /// </summary>
    public DateTime EndTime;
    /// <summary>
    /// 当前已领奖的天
    /// </summary>
    public int NOW;
    /// <summary>
    /// 上一次领奖的天
    /// </summary>
    public int DAY;
    /// <summary>
    /// 现在是今年的第几天
    /// </summary>
    public int NOWDAY;

    /// <summary>
    /// mLadList is null until Clear runs once, so AddLogin must come after Clear.
    /// </summary>
    public void Clear()
    {
        if (mLadList == null)
            mLadList = new List<LoginActivityData>();
        else
            mLadList.Clear();
    }

    public void AddLogin(LoginActivityData data)
    {
        mLadList.Add(data);
    }

    /// <summary>
    /// 获取下一个未领取的奖励
    /// </summary>
    public LoginActivityData GetNext()
    {
        // Returns the first entry not yet claimed. If every entry is claimed it returns the last
        // entry, and for an empty list it returns null.
        if (mLadList != null)
        {
            LoginActivityData mLAD = null;

            for (int i = 0; i < mLadList.Count; i++)
            {
                mLAD = mLadList[i];
                if (mLadList[i].get == false)
                {
                    return mLAD;
                }
            }
            return mLAD;
        }
        return null;
    }

    public bool OnIsActivityOver()
    {
        // Returns true while EndTime is still ahead of the time given by STime.getNowDateTime(0).
        float temp = (float)(EndTime - STime.getNowDateTime(0)).TotalSeconds;
        return temp > 0;
    }



    public void CheckDay()
    {
        DateTime now = STime.getNowDateTime(0);
        DateTime zero = new DateTime(now.Year, 1, 1, 0, 0, 0);
        // The day-of-year is 1-based and a day starts at 05:00. On Jan 2 at 03:00, TotalDays is
        // 1.125, which truncates to 1; adding 1 gives 2, and the hour check drops it to 1.
        NOWDAY = (int)(now - zero).TotalDays + 1;
        if (now.Hour < 5) NOWDAY--;
    }

    public void CheckGiveState()
    {
        for (int i = 0; i < mLadList.Count; i++)
        {
            // Entries are claimed by id order: every id up to NOW counts as taken.
            mLadList[i].get = mLadList[i].id <= NOW;  //true==已领取
        }
    }

    public bool CheckGiveState(int id) {

        LoginActivityData mLAD = mLadList.Find((child) => { return child.id == id; });

        
        if (mLAD != null)
        {
            // An id not in the list counts as claimable. So does day 1 before any claim, whatever
            // the dates. Otherwise, with NOW=3, DAY=40 and NOWDAY=41, an unclaimed id 4 is
            // claimable, but it is not if DAY were also 41.
            if (NOW == 0 && id == 1) return true;
            else
            {
                return  !mLAD.get && (id - 1) == NOW &&(DAY != NOWDAY);
            }
        }
        else
        {
            return true;
        }
    }

    //app入口功能红点显示调用接口
    public int GetIconShowTips(params object[] args) {

        if (mLadList!=null)
        {
          // Shows the red dot before any claim at all. Otherwise it applies the same rule as
          // CheckGiveState(id).
          if (NOW == 0) return 1;
            for (int i = 0; i < mLadList.Count; i++)
             {
                if (!mLadList[i].get && (mLadList[i].id - 1) == NOW && (DAY != NOWDAY))
                {
                    return 1;
                }
             }
        }
        return 0;
    }

    public bool IsVisible() {

        return true;
    }
}
