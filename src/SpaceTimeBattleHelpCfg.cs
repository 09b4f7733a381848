/// <summary>
/// One help rule, holding begin and end times.
/// </summary>
public class SpaceTimeBattleHelpCfg : GameConfigData 
{
	 public string id;
	 public string rulename;
	 public int begintime;
	 public int endtime;
}
