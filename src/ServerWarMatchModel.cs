/// <summary>
/// Adds no members to ServerWarModel and serves as the model type the match controller registers.
/// </summary>
public class ServerWarMatchModel : ServerWarModel
{
}
