/*
 * Plain data row mapping a rank range to integer reward arrays and a title icon.
 */
using Lorbebex;

public class GDHurtAwardConfig : GameConfigData
{
	public string id;

	public int rankMin;

	public int rankMax;

	public int[][] rwardArr;

	public string titleIcon;
}
