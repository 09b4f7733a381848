/*
 * Plain data row of integer timing fields, buff times, winner sale rates with descriptions, a
 * support cap and give-award tables; it has no behaviour of its own.
 */
using Lorbebex;

public class GuildDefinitelyConfig : GameConfigData
{
	public string id;

	public int startTime;

	public int endTime;

	public int[] buffTime;

	public int nextEnrolDay;

	public int nextEnrolSecond;

	public string desc;

	public float[] winnerSale;

	public string[] winnerSaleDesc;

	public int dataToMatch1Time;

	public int s1Tos2Time;

	public int[] times;

	public int[] restTimeArr;

	public int maxSupport;

	public string[][] giveAwards;
}
