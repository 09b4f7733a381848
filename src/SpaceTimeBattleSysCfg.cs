/// <summary>
/// A general setting row read by id, using either num or str.
/// </summary>
public class SpaceTimeBattleSysCfg : GameConfigData 
{
	 public string id;
	 public string str;
	 public int num;
	 public string[] strs;
	 public int[] nums;
}
