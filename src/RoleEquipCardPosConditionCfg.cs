/// <summary>
/// Per-role slot config. HomeView reads the length of Lv as the slot count.
/// </summary>
public class RoleEquipCardPosConditionCfg : GameConfigData
{
	public string   id;
	public int[]   Lv;
	public int[]   Star;
	public int[]   Quality;
}
