/// <summary>
/// Holds OwnerWinNum, the first number of the team result score; Clear resets it to zero.
/// </summary>
public class GalaxyTeamOverModel : BaseModel
{
    public static GalaxyTeamOverModel inst
    {
        get
        {
            return Facade.getModuleModel<GalaxyTeamOverController, GalaxyTeamOverModel>();
        }
    }

    public int OwnerWinNum = 0;

    public void Clear()
    {
        OwnerWinNum = 0;
    }
}
