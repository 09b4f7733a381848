/// <summary>
/// Row giving the price and level limit for one exp purchase entry.
/// </summary>
public class RoleBuyExpConfig : GameConfigData 
{
	public string id;
    public int price;
	public int limitLv;
}
