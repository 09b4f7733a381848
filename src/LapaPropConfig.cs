/*
 * Plain data row pairing an id with an integer point value.
 */
using Lorbebex;

public class LapaPropConfig : GameConfigData
{
	public string id;

	public int point;
}
