/// <summary>
/// Empty model registered by GameMessageController; it holds no state.
/// </summary>
public class GameMessageModel : BaseModel
{
}
