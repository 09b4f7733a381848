/// <summary>
/// Row mapping an Id to an integer array of level stages.
/// </summary>
public class RegressionLevelStageConfig : GameConfigData
{
	public string Id;
	public int[] LevelStage;
}
