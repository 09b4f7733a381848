/// <summary>
/// Bond rows with items, affected heroes and descriptions, and bond items with heroes and percent
/// or fixed properties.
/// </summary>
public class RoleJiBanConfig : GameConfigData 
{
    public string id;
    public string[] items;
    public string[] effectHeroes;
    public string[] desc;
}

public class RoleJiBanItemConfig : GameConfigData
{
    public string id;
    public string name;
    public string[] heros;
    public string[][] percentProp;
    public string[][] fixProp;
}
