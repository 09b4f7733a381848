/// <summary>
/// Pairs an id with a count, and optionally a list position; support tallies and rank sorting both
/// use it.
/// </summary>
public class GDSupportData
{
	public string fid;
	public int count;
	/// <summary>
	/// 用于存储 ,存储部落数据ArmyRankList每一项的下标
	/// </summary>
	public int index;

	public GDSupportData(string id, int num)
	{
		this.fid = id;
		this.count = num;
	}
	public GDSupportData(string id, int num,int inde)
	{
		this.fid = id;
		this.count = num;
		this.index = inde;
	}
}
