/*
 * Plain data row pairing a title with an array of description strings.
 */
using Lorbebex;

public class LikingDescConfig : GameConfigData
{
	public string title;

	public string[] desc;
}
