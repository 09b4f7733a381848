/// <summary>
/// 守护者模型
/// </summary>
public class TeamFightGuardData : Skin
{
}


/// <summary>
/// Adds identity and display fields on top of Skin; level is stored as a string.
/// </summary>
public class TeamFightRole:Skin
{
    public string id;
    public string icon;
    public string level;
    public int stage;
    public int star;
    public int fightVal;
	
}
