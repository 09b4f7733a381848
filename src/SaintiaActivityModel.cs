/*
 * Holds the login activity state. It derives whether the activity is open and whether today's
 * login reward shows a red dot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class SaintiaActivityModel : BaseModel
{
	/// <summary>
    /// 登录活动数据
    /// </summary>
    public ActivityData m_LoginActivityData;
    public List<LoginActivityData> m_LoginDataList;
    public Dictionary<int, AwardData> m_LoginAwardDic;
    /// <summary>
    /// 已领取的奖励
    /// </summary>
    public List<int> m_LoginAwardIdList;
    public long m_LoginLastTime;
    public int m_LoginLastId;

    public bool LoginIsOpen()
    {
        if (m_LoginActivityData == null)
        {
            return false;
        }
        long startTime = m_LoginActivityData.startTime;
        long endTime = m_LoginActivityData.startTime + m_LoginActivityData.operationTime;
        if (STime.getNowUnixTime() > startTime && STime.getNowUnixTime() < endTime)
        {
            return true;
        }
        return false;
    }

    public int CheckDay()
    {
        int day = 0;
        DateTime time = STime.getNowDateTime();
        DateTime dt = new DateTime(time.Year, 1, 1, 0, 0, 0);
        // Day of the year counted from 1: January 1 gives 1 and February 1 gives 32.
        day = (int)(time - dt).TotalDays + 1;
        return day;
    }

    public bool CheckLoginRed()
    {
        // m_LoginLastTime is compared as a day-of-year number. The red dot shows when it is before
        // today and the activity is open.
        if (m_LoginLastTime < CheckDay() && LoginIsOpen())
        {
            return true;
        }
        return false;
    }

}
