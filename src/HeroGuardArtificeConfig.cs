/*
 * Plain data row for an artifice: use type, position, stage, text, icon and fight value.
 */
using Lorbebex;

public class HeroGuardArtificeConfig : GameConfigData
{
	public string id;

	public int useType;

	public int pos;

	public int stage;

	public string desc;

	public string icon;

	public int fight;
}
