/*
 * Repeatable cumulative recharge tier and the list that holds such tiers. Both cash and
 * currentCash convert through the edition's exchange-rate config when set, except in the
 * UNITED_STATES and OM editions. SetStage counts one more claim and marks the tier claimed once
 * the count reaches maxCount.
 */
using System.Collections.Generic;

public class TotalCashRateData : IActivity
{
    public int id;//编号
    public bool isGet;//true已领取
    public int gettedCount;
    public int maxCount;
    public int cash
    {
        get
        {
            return cashRmb;
        }
        set
        {
				if (Main.inst.Edition != eEdition.UNITED_STATES && Main.inst.Edition != eEdition.OM)
				{
						CurrencyExchangeRateConfig cuex = GameConfig.get<CurrencyExchangeRateConfig>(((int)Main.inst.Edition).ToString());
						cashRmb = value * cuex.rateForDiamond;
				}
				else
				{
						cashRmb = value;
				}
        }
    }
    private int cashRmb = 0;
    public int currentCash
    {
        get
        {
            return _currentCash;
        }
        set
        {

				// Converted when set, so reads return the scaled value.
				if (Main.inst.Edition != eEdition.UNITED_STATES && Main.inst.Edition != eEdition.OM)
				{
						CurrencyExchangeRateConfig cuex = GameConfig.get<CurrencyExchangeRateConfig>(((int)Main.inst.Edition).ToString());
						_currentCash = value * cuex.rateForDiamond;
				}
				else
				{
						_currentCash = value;
				}
        }
    }
    private int _currentCash = 0;
    public List<AwardData> awards;
    public int giveNum = 0;
    public List<AwardData> selectAwards;

    public void SetStage()
    {
        gettedCount++;
        // With maxCount 3, the third call makes isGet true; with maxCount 0, the first call does.
        isGet = gettedCount >= maxCount;
    }
}

public class TotalCashRate
{
    public bool dayRefresh;
    public List<TotalCashRateData> rateList = new List<TotalCashRateData>();

}
