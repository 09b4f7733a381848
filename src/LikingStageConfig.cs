/*
 * Plain data row for a stage: three name variants, max and next level, icon.
 */
using Lorbebex;

public class LikingStageConfig : GameConfigData
{
	public string id;

	public string nameBoy;

	public string nameGirl;

	public string nameNo;

	public int maxLv;

	public int nextLv;

	public string icon;
}
