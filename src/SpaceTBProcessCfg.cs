/// <summary>
/// Config record with id, stage, begintime, endtime and planning fields.
/// </summary>
public class SpaceTBProcessCfg : GameConfigData 
{
	 public string id;
	 public string stage;
	 public int begintime;
	 public int endtime;
	 public string planning;
}
