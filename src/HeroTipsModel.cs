/// <summary>
/// Empty model with no state; HeroTipsController attaches it to its view.
/// </summary>
public class HeroTipsModel : BaseModel
{
}
