/*
 * Plain data row of integer grids begin, end, eulerPos and cell, plus an index.
 */
using Lorbebex;

public class MagicMirrorLevelConfig : GameConfigData
{
	public string id;

	public int[][] begin;

	public int[][][] end;

	public int[][] eulerPos;

	public int index;

	public int[][] cell;
}
