/*
 * Plain data row for a map item: start position, direction, position type, length, icon.
 */
using Lorbebex;

public class KlotskiMapItemConfig : GameConfigData
{
	public string id;

	public int[] startPos;

	public KlotskiDirType directionType;

	public KlotskiPosType posType;

	public int len;

	public string icon;
}
