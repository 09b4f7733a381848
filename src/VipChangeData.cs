/*
 * Exchange entry with a vip value, a cost, awards and allowed times; ConsumeTimes counts one more
 * purchase.
 */
using System.Collections.Generic;

public class VipChangeData
{
	public int id;
	public int vip;
	public int times;
	public int buyTimes;
	public AwardData cost;
	public List<AwardData> awards;

    public void ConsumeTimes()
    {
        this.buyTimes++;
    }
}
