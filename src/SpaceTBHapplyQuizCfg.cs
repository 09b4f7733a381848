/// <summary>
/// Quiz award row; the quiz view treats issuccess "0" as a fail entry.
/// </summary>
public class SpaceTBHapplyQuizCfg : GameConfigData 
{
	 public string id;
	 public string issuccess;
	 public string describe;
	 public string[] Awards;
}
