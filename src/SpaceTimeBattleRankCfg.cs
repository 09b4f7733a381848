/// <summary>
/// Each award entry is an int array per reward.
/// </summary>
public class SpaceTimeBattleRankCfg : GameConfigData 
{
	 public string id;
	 public int[][] awards;
}
