/// <summary>
/// Config row holding an id with generic string and integer values.
/// </summary>
public class RoleEquipCardCfg : GameConfigData
{
	public string   id;
	public string   Str;
	public string   [] Strs;
	public int   Num;
	public int   [] Nums;
}
