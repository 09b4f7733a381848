/*
 * Plain data row holding one id and a nested table of hero info strings.
 */
using Lorbebex;

public class GuildFightNPCConfig : GameConfigData
{
	public string id;

	public string[][] heroInfo;
}
