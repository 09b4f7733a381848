/*
 * Plain data row of board settings: integer map grid, size, scale, UI offset and width, shadow,
 * background, move time, yarn pose, model path and skill points.
 */
using Lorbebex;

public class MissYarnMoveConfig : GameConfigData
{
	public string id;

	public int[][] map;

	public float[] size;

	public float scale;

	public float[] uiOffset;

	public int uiWidth;

	public int uiAdd;

	public float shadow;

	public string bgPath;

	public float moveTime;

	public float[] yarnPos;

	public float[] yarnRot;

	public string modelPath;

	public int addSkillPoint;

	public int maxSkillPoint;
}
