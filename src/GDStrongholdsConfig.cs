/*
 * Plain data row for one stronghold: type, production time and amount, garrison and occupancy
 * cooldowns, neighbouring ids and display art.
 */
using Lorbebex;

public class GDStrongholdsConfig : GameConfigData
{
	public string id;

	public int type;

	public string name;

	public int produceTime;

	public float produceCount;

	public float garrisonCD;

	public int garrisonTeamMaxCount;

	public float occupancyCD;

	public string[] neighbouring;

	public string icon;

	public string flag;

	public string detailIcon;
}
