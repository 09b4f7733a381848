/// <summary>
/// Generic row carrying string, int and array values plus description text.
/// </summary>
public class ServerWarConfig : GameConfigData
{
	public string id;
    public string dataStr;
    public int dataInt;
    public string descStr;
    public string[] arrayStr;
    public int[] arrayInt;
}
