/// <summary>
/// Builds one daily recharge entry from a RegressionEveryDayChargeConfig. The entry holds the day
/// number, the diamond requirement, how many optional rewards may be picked, a fixed reward list
/// and a list of selectable rewards. The rmb getter multiplies the stored config amount by
/// ActivityModel.inst.CommonRate on every read and truncates the result to int, so a stored 100
/// with rate 1.5 reads as 150, and with rate 0.333 reads as 33. isReward always starts false.
/// Awards must be non-null. selectAwards may be null, which leaves the selectable list empty. In
/// each selectAwards row, element 0 becomes ChooseId and elements 1 to 3 are passed to
/// FormatCfgAward.
/// </summary>
public class RegressionEDReChargeItemData
{
    public int day;
    private int _rmb;
    /// <summary>需要的钻石数量</summary>
    public int rmb
    {
        get { return (int)(_rmb * ActivityModel.inst.CommonRate); }
        set { _rmb = value; }
    }
    public bool isReward;
    public System.Collections.Generic.List<AwardData> giveRewardList;
    public System.Collections.Generic.List<AwardData> selectRewardList;
    /// <summary>可选奖励数量</summary>
    public int giveNum;

    public RegressionEDReChargeItemData(RegressionEveryDayChargeConfig regressionEveryDay)
    {
        day = regressionEveryDay.id.toInt();
        rmb = regressionEveryDay.needNumOrDay;
        giveNum = regressionEveryDay.chooseNum;
        isReward = false;
        giveRewardList = new System.Collections.Generic.List<AwardData>();

        int leng = regressionEveryDay.Awards.Length;
        for (int i = 0; i < leng; ++i)
        {
            giveRewardList.Add(Utils.FormatCfgAward(regressionEveryDay.Awards[i]));
        }
        selectRewardList = new System.Collections.Generic.List<AwardData>();
        leng = regressionEveryDay.selectAwards == null ? 0 : regressionEveryDay.selectAwards.Length;
        string[] reward;
        for (int i = 0; i < leng; ++i)
        {
            reward = new string[]
            {
                regressionEveryDay.selectAwards[i][1],
                regressionEveryDay.selectAwards[i][2],
                regressionEveryDay.selectAwards[i][3]
            };
            AwardData award = Utils.FormatCfgAward(reward);
            award.ChooseId = regressionEveryDay.selectAwards[i][0];
            selectRewardList.Add(award);
        }
    }
}
