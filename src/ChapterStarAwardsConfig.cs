/*
 * Plain data row linking a chapter id and star count, both strings, to nested award arrays.
 */
using Lorbebex;

public class ChapterStarAwardsConfig : GameConfigData
{
	public string id;

	public string chapterId;

	public string gear;

	public string starNum;

	public string[][] awards;
}
