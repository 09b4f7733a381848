/*
 * Plain data row pairing integer award arrays with a tittle string.
 */
using Lorbebex;

public class HonourWarGuessAwardConfig : GameConfigData
{
	public string id;

	public int[][] award;

	public string tittle;
}
