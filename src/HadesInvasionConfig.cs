/*
 * Plain data row with two text strings and a nested award table.
 */
using Lorbebex;

public class HadesInvasionConfig : GameConfigData
{
	public string id;

	public string txt;

	public string txt1;

	public string[][] awards;
}
