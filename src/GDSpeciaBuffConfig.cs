/*
 * Plain data row for a buff, mapping cities to levels and levels to properties.
 */
using Lorbebex;

public class GDSpeciaBuffConfig : GameConfigData
{
	public string id;

	public string name;

	public string icon;

	public int[][] cityToLv;

	public string[][] lvToProp;

	public string desc;
}
