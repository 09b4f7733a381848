
/// <summary>
/// Activity record with an index, a required recharge amount, and min and max strings.
/// </summary>
public class WishingWellData:IActivity
{	
	public byte index;
	public int need;//需要充值
	public string min;
	public string max;
}
