/*
 * Plain data row pairing an id with an integer array of experience values.
 */
using Lorbebex;

public class HeroGuardSkillExpConfig : GameConfigData
{
	public string id;

	public int[] exp;
}
