/*
 * Plain data row pairing an ID with a Desc string; it defines no lookup method.
 */
using Lorbebex;

public class GDRulesConfig : GameConfigData
{
	public string ID;

	public string Desc;
}
