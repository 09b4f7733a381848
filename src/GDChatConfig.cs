/*
 * Plain data row mapping an integer id to a format string.
 */
using Lorbebex;

public class GDChatConfig : GameConfigData
{
	public int id;

	public string format;
}
