/*
 * Plain data row pairing an id with an integer type and description.
 */
using Lorbebex;

public class GuideTriggerTypeConfig : GameConfigData
{
	public string id;

	public int type;

	public string desc;
}
