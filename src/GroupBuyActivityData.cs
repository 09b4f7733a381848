/*
 * Holds one group-buy activity's dates, prices, awards and discount stages, and derives the
 * current discount from the purchase count reported by the server. curDiscount picks a stage from
 * stageDatas using serverBuyTime, and nowPrice and predictReturn build on it. showMaxBuyNumber
 * supplies the scale that the detail widget uses for its progress bar and percentages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroupBuyActivityData
{
    /// <summary>
    /// Formats to one decimal place and drops the decimal when it is zero. For example, 50 gives
    /// "50.0", which ends in '0' and becomes "50", while 33.33 stays "33.3".
    /// </summary>
    public static string getFloatToString(float num)
    {
        string returnStr = num.ToString("0.0");
        char[] arr = returnStr.ToCharArray();
        if (arr[arr.Length - 1] == '0')
        {
            returnStr = Mathf.RoundToInt(num).ToString();
        }
        return returnStr;
    }

    public int actId;
    public DateTime startTime;
    public DateTime overTime;
    public ActivityData ActivityData;

    public string tipIconPath; //tab页图标
    public string tabTilte;   //tab页名称
    public string detailTitle;//详情页标题
    public string hintMsg;    //详情页描述
    public string rolePath;   //角色图片
    public int originPrice;     //原价
    public int addMoney = 0;         //已经支付总额
    public int limitBuyTime;  //限购次数
    public List<AwardData> awards;//奖励物品

    public List<NumStageData> stageDatas;//折扣数据

    public int haveBuyTime;         //已购次数(前端计算)
    public int serverBuyTime;       //已购次数(服务器数据)

    //-----------------------------------------------------------
    public bool IsOpen
    {
        get { return GameUtils.IsInDate(startTime, overTime); }
    }
    public int predictReturn
    {
        get { return originPrice - nowPrice; }
    }
    public int nowPrice
    {
        // Discount values count in tens, so 10 means full price. For example, originPrice 100 with
        // curDiscount 8 gives 100 * 8 / 10 = 80, and the cast truncates any fraction.
        get { return (int)(originPrice * curDiscount / 10f); }
    }

    /// <summary>
    /// Expects stages sorted by ascending times and returns the discount of the last stage whose
    /// times is at or below serverBuyTime. With times 10, 20, 30 and serverBuyTime 25, the stage at
    /// 20 wins. With no stages, or a count below the first threshold, it returns 10, which means
    /// full price.
    /// </summary>
    public float curDiscount
    {
        get
        {
            if (!(stageDatas.Count > 0))
                return 10;
            for (int i = 0; i < stageDatas.Count - 1; i++)
            {
                if (stageDatas[i].times <= serverBuyTime && serverBuyTime < stageDatas[i + 1].times)
                {
                    return stageDatas[i].discount;
                }
            }
            if (stageDatas[stageDatas.Count - 1].times <= serverBuyTime)
                return stageDatas[stageDatas.Count - 1].discount;

            return 10;
        }
    }

    /// <summary>
    /// Uses the last stage's threshold as the maximum. The default of 1 keeps the widget's
    /// percentage divisions from dividing by zero when there are no stages.
    /// </summary>
    public int showMaxBuyNumber
    {
        get
        {
            int maxNumber = 1;
            if (stageDatas.Count > 0)
                maxNumber = stageDatas[stageDatas.Count - 1].times;
            return maxNumber;
        }
    }
}
