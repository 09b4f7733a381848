/*
 * Plain data row with a fight string and three nested team tables.
 */
using Lorbebex;

public class HonourWarNpcConfig : GameConfigData
{
	public string id;

	public string fight;

	public string[][] team1;

	public string[][] team2;

	public string[][] team3;
}
