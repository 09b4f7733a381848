/*
 * Single-recharge entry: a sid, a required amount, a claim count limit, and fixed and selectable
 * awards.
 */
using System.Collections.Generic;


public class OnceEntryData
{
	public string sid;

	private int rrmb=0;
	public int rmb
	{
				get
				{
						return rrmb;
				}
				set
				{
						// Editions other than UNITED_STATES and OM scale the value by the
						// edition's rateForDiamond. The constructor's rmb = 0 also runs this
						// setter, so those editions read the rate config at creation.
						if (Main.inst.Edition != eEdition.UNITED_STATES && Main.inst.Edition != eEdition.OM)
						{
								CurrencyExchangeRateConfig cuex = GameConfig.get<CurrencyExchangeRateConfig>(((int)Main.inst.Edition).ToString());
								rrmb = value * cuex.rateForDiamond;
						}
						else
						{
								rrmb = value;
						}
				}
	}
	public int allCount;
	public int giveNum=0;
	public List<AwardData> fixAward;
	public List<AwardData> selectAward;

	public OnceEntryData()
	{
		rmb = 0;
		giveNum = 0;
		allCount = 0;
		sid = string.Empty;
		fixAward = new List<AwardData>();
		selectAward = new List<AwardData>();
	}

}
