/*
 * Plain data row describing a buff: type, add type, float value, end time and text.
 */
using Lorbebex;

public class GDBuffConfig : GameConfigData
{
	public string id;

	public string name;

	public int type;

	public int addType;

	public string icon;

	public float addValue;

	public int endTime;

	public string desc;
}
