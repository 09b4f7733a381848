/// <summary>
/// Award row pairing an integer hurt value with award tables.
/// </summary>
public class ServerWarHurtAwardConfig:GameConfigData
{
	public string id;
    public int hurt;
    public string[][] awards;
}
