/*
 * Plain data row pairing an id with an integer array named Time.
 */
using Lorbebex;

public class HonourTimeConfig : GameConfigData
{
	public string id;

	public int[] Time;
}
