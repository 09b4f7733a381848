/*
 * Plain data row pairing an id with hero, level, skill and icon references.
 */
using Lorbebex;

public class ChapterConfigExtend : GameConfigData
{
	public string id;

	public string[] heroIds;

	public string[] levelIds;

	public string skillId;

	public string icon;
}
