/// <summary>
/// Abstract base holding a hero sid and a skin sid.
/// </summary>
public abstract class Skin
{
	public string HeroSid;
	public string SkinSid;
}
