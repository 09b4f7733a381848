/// <summary>
/// Holds one relic event entry: actor, target, point ids, work time and event time.
/// </summary>
public class RelicAssetLogData
{
	public bool IsNpc;
	public int Type;
	public string TargetName;
	public string PointId;
	public string TargetPointId;
	public int WorkTime;
	public long EventTime;
}
