/*
 * Plain data row of battle settings: hurt timings and amounts, energy limits and gains, boss blood
 * count, time spacing, level id, spawn positions, overtime, skill offset, tower blood, icons and
 * effects, attack music and a warning tip; it has no behaviour of its own.
 */
using Lorbebex;

public class OceanColumnsConfig : GameConfigData
{
	public string id;

	public float[] hurtTime;

	public float[] hurtBeginTime;

	public int maxEnergy;

	public int killEnergy;

	public int[] hurtArr;

	public int bossBloodCount;

	public int addEnergy;

	public float timeSpace;

	public int reduceEnergy;

	public float maxTimeSpace;

	public string levelId;

	public float[] initPos;

	public float[] seiyaBornPos;

	public int overTime;

	public float[] SuperSkillPosOffset;

	public float[] towerBloodArr;

	public string[] TowerIconArr;

	public string[] TowerEffect;

	public string[] attackMusic;

	public string warningTips;
}
