/*
 * Cumulative recharge tier. cash converts through the edition's exchange rate when set, while
 * currentCash is stored raw and converted through GameUtils.GetTwRmbToDiamond when read.
 */
using System.Collections.Generic;

public class TotalCashData:IActivity
{
	public int id;//编号
	public bool isGet;//true已领取
	public int cash
	{
		get
		{
			return cashRmb;
		}
		set
		{
				// UNITED_STATES and OM store the value unchanged; other editions multiply it by
				// rateForDiamond.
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
	private int cashRmb=0;
	public int currentCash
	{
		get
		{
			return GameUtils.GetTwRmbToDiamond(_currentCash);
		}
		set
		{
			_currentCash = value;
		}
	}
	private int _currentCash=0;
	public List<AwardData> awards;
	public int giveNum=0;
	public List<AwardData> selectAwards;

	public void SetStage()
	{
		isGet = true;
	}
}
