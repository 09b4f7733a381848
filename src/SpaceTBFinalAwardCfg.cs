/// <summary>
/// Config record holding an id and a jagged int array of finalawards.
/// </summary>
public class SpaceTBFinalAwardCfg : GameConfigData 
{
	 public string id;
	 public int[][] finalawards;
}
