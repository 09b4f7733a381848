/// <summary>
/// Config row holding an id and a list of card integers.
/// </summary>
public class RoleEquipCardShow : GameConfigData
{
    public string id;
    public int[] CardList;
}
