
/// <summary>
/// Activity record with a current give count, a total give count and everyCount.
/// </summary>
public class ActiveGiveCashData:IActivity
{
	public string id;
	public int currentGiveCount;
	public int allGiveCount;
	public int everyCount;
}
