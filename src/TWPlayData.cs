using System;
/// <summary>
/// 缓存玩法数据
/// </summary>
public class TWPlayData
{
	/// <summary>
	/// Caches one play mode's id with its start and end time.
	/// </summary>
	public string id;
	public DateTime start;
	public DateTime endTime;
}
