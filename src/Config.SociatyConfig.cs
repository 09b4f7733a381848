/// <summary>
/// Row pairing an id with an integer content value.
/// </summary>
public class SociatyConfig : GameConfigData
{
	public string id;
	public int content;
}
