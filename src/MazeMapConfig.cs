/*
 * Plain data row for a maze map: start and end points and doors, linked sids, integer matrix.
 */
using Lorbebex;

public class MazeMapConfig : GameConfigData
{
	public string SID;

	public float[] StartPoint;

	public string FromSid;

	public string StartDoor;

	public float[] EndPoint;

	public string ToSid;

	public string EndDoor;

	public int[][] Matrix;
}
