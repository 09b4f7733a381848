/*
 * Plain data row mapping positions to artifice ids and artifices to opening stages.
 */
using Lorbebex;

public class HeroGuardArtificeOtherConfig : GameConfigData
{
	public string id;

	public string[][] posToArtficeId;

	public int[] artificeToOpenStage;
}
