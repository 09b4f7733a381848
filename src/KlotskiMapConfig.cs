/*
 * Plain data row for a map: child ids, exit position, size, step counts and pass cost.
 */
using Lorbebex;

public class KlotskiMapConfig : GameConfigData
{
	public string id;

	public string[] children;

	public int[] exitPos;

	public int leastStep;

	public int[] mapSize;

	public int costOfPass;

	public int passSteps;
}
