/*
 * Lottery activity state: spending and ticket counters, exchange and award display data, and
 * rewards for reaching draw counts. The cash setter converts its input through the edition's
 * exchange-rate config, except in the UNITED_STATES and OM editions. IsHasRedPoint reports an
 * unclaimed count reward whose target has been reached. Refresh spends a draw and updates the
 * ticket total.
 */
using System.Collections.Generic;

public class LotteryActivityData
{
	public int consume=0;
	public int ConsumeGetPoints=0;
	public int cash
	{
		get
		{
			return cashRmb;
		}
		set
		{
				// Other editions multiply by rateForDiamond, so 10 at a rate of 6 stores 60. The
				// rate config for the edition must exist.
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
	public int CashGetPoints=0;
	public int myIntegral=0;
	public int totalTicket=0;
	public bool ShowMyTicket = false;
	public BetterList<ActivityExChangeData> ExChangeDatas = new BetterList<ActivityExChangeData>();
	public Dictionary<string, AwardData> LotteryShowAwardDatas = new Dictionary<string, AwardData>();
	public int lotteryNum=0;
    public int FreeLotteryNum=0;
    public int MyTicket;
    public bool ShowPool;
	public int alreadyLotteryCount=0;
	public MyList<LotteryCountAwardData> countAwardList;
	public ItemData buyNumItem;
	public List<AwardData> CostItemDatas;
	public int buyNumRmb=0;
	public int buyNumMoney = 0;
	public int Points;
	public LotteryActivityConfig baseData;

	/// <summary>
	/// 是否有红点标记
	/// </summary>
	/// <returns><c>true</c>, if has red point was ised, <c>false</c> otherwise.</returns>
	public bool IsHasRedPoint(){
		bool bol=false;
		// countAwardList must be set before this is called.
		for (int i = 0; i < countAwardList.size; i++) {
			if(countAwardList[i].isAlreadyGet==false && countAwardList[i].targetCount<=alreadyLotteryCount){
				bol=true;
				break;
			}
		}
		return bol;
	}

	/// <summary>
	/// 刷新
	/// </summary>
	/// <param name="total">Total.</param>
	/// <param name="subtractNum">If set to <c>true</c> subtract number.</param>
	public void Refresh(int total,bool subtractNum){
		if (subtractNum) {
			// lotteryNum never drops below zero here.
			if(lotteryNum>0)
				lotteryNum--;
		}
		// A total of zero or less leaves totalTicket unchanged.
		if(total>0){
			totalTicket=total;
		}
	}
}

public class LotteryCountAwardData
{
	public int targetCount;
	public MyList<AwardData> awardList;
	public bool isAlreadyGet;
}
