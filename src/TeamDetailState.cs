/// <summary>
/// Five team detail states; None, value 0, is the default for unset fields.
/// </summary>
public enum TeamDetailState
{
    None,
    CreateTeam,
    JoinTeam,
    ReadyFight,
    RecomendTeam
}
