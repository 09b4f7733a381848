/*
 * Cumulative consumption tier with a target and current spend, awards and selectable awards;
 * SetStage marks it claimed.
 */
using System.Collections.Generic;

public class TotalConsumeData:IActivity
{
    public int id;//编号
    public bool isGet;//true已领取
    public int consume;
    public int currentConsume;
    public List<AwardData> awards;
    public int giveNum = 0;
    public List<AwardData> selectAwards;

    public void SetStage()
    {
        isGet = true;
    }
}
