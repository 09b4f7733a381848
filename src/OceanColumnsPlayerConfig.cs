/*
 * Plain data row for a player: skill time and animation, effect offsets, names, delays and effect
 * list.
 */
using Lorbebex;

public class OceanColumnsPlayerConfig : GameConfigData
{
	public string id;

	public string name;

	public float skillTime;

	public float[][] effectOffset;

	public string effectName;

	public string skillAnim;

	public float[] delayTime;

	public string[] effectARR;
}
