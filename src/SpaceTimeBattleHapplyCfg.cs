/// <summary>
/// Dial slot config with id, describe text and an Awards string array.
/// </summary>
public class SpaceTimeBattleHapplyCfg : GameConfigData 
{
	 public string id;
	 public string describe;
	 public string[] Awards;
}
