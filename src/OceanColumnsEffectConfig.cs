/*
 * Plain data row naming an effect with its path and integer type.
 */
using Lorbebex;

public class OceanColumnsEffectConfig : GameConfigData
{
	public string id;

	public string name;

	public string path;

	public int type;
}
