/*
 * Plain data row with three-level needed property arrays, shown properties and an effect icon.
 */
using Lorbebex;

public class QualificationsUpConfig : GameConfigData
{
	public string id;

	public int[][][] needProp;

	public string[] showProps;

	public string effectIcon;
}
