/// <summary>
/// Config record holding an id and a jagged int array of knockawards.
/// </summary>
public class SpaceTBEliminationCfg : GameConfigData 
{
	 public string id;
	 public int[][] knockawards;
}
