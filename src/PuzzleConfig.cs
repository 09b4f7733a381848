
public class PuzzleConfig : GameConfigData
{
	/// <summary>
	/// cellNames holds four names in the order given in its summary.
	/// </summary>
	public string Sid;
	/// <summary>
	/// 热点区域搜素，碎片像素搜索，置灰图寻找，热点名称
	/// </summary>
	public string[] cellNames;
}
