/// <summary>
/// Holds cumulative recharge tiers. RegressionTotalCashData is only a list container for
/// RegressionTotalChargeItemData entries. Each entry is built from a RegressionChargeConfig: its
/// id, its diamond requirement, how many optional rewards may be picked, a fixed reward list and a
/// list of selectable rewards. The rmb and currentCash properties store raw amounts and return them
/// multiplied by ActivityModel.inst.CommonRate, truncated to int, on each read.
/// </summary>
public class RegressionTotalCashData
{
    public System.Collections.Generic.List<RegressionTotalChargeItemData> TotalCashDatas = new System.Collections.Generic.List<RegressionTotalChargeItemData>();
    public RegressionTotalCashData()
    {

    }
}
public class RegressionTotalChargeItemData : GameConfigData
{
    public int Id;
    private int _rmb;
    /// <summary>需要的钻石数量</summary>
    public int rmb
    {
        get { return (int)(_rmb * ActivityModel.inst.CommonRate); }
        set { _rmb = value; }
    }
    private int _currentCash;
    /// <summary>当前的钻石数量</summary>
    public int currentCash
    {
        // Assign the raw amount here, not a value already read from this getter, because reads
        // scale again. For example, raw 200 at rate 2 reads as 400; assigning that 400 back makes
        // the next read 800.
        get { return (int)(_currentCash * ActivityModel.inst.CommonRate); }
        set { _currentCash = value; }
    }
    public bool isReward;
    public System.Collections.Generic.List<AwardData> giveRewardList;
    public System.Collections.Generic.List<AwardData> selectRewardList;
    /// <summary>可选奖励数量</summary>
    public int giveNum;
    public RegressionTotalChargeItemData(RegressionChargeConfig regressionCharge)
    {
        Id = regressionCharge.id.toInt();
        rmb = regressionCharge.needNum;
        giveNum = regressionCharge.chooseNum;
        isReward = false;
        giveRewardList = new System.Collections.Generic.List<AwardData>();
        // Awards is read without a null check, so a config must always supply it.
        int leng = regressionCharge.Awards.Length;
        for (int i = 0; i < leng; ++i)
        {
            giveRewardList.Add(Utils.FormatCfgAward(regressionCharge.Awards[i]));
        }

        selectRewardList = new System.Collections.Generic.List<AwardData>();
        // A null selectAwards gives zero selectable rewards. In each row, element 0 is the choice
        // id and elements 1 to 3 form the award passed to FormatCfgAward.
        leng = regressionCharge.selectAwards == null ? 0 : regressionCharge.selectAwards.Length;
        string[] reward;
        for (int i = 0; i < leng; ++i)
        {
            reward = new string[]{
                            			regressionCharge.selectAwards[i][1],
                            			regressionCharge.selectAwards[i][2],
                            			regressionCharge.selectAwards[i][3]
                            	    };
            AwardData award = Utils.FormatCfgAward(reward);
            award.ChooseId = regressionCharge.selectAwards[i][0];
            selectRewardList.Add(award);
        }
    }
}
