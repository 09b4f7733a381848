/// <summary>
/// 摇钱树 ---> 抢红包活动界面 红包状态数据
/// </summary>
public class RedGiftData
{
	/// <summary>
	/// One red envelope's state: its id, the sender and the remaining count.
	/// </summary>
	public int id;
	public string uid;
	public string nickName;
	public int count;
}
