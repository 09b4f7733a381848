/*
 * Plain data row naming a level with its needed points, icon and award id bounds.
 */
using Lorbebex;

public class GFLevelConfig : GameConfigData
{
	public string id;

	public string name;

	public string awardMinID;

	public string awardMaxID;

	public int needPoint;

	public string icon;
}
