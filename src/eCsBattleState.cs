/// <summary>
/// Six battle states numbered 0 to 5; Null is 0 and the default.
/// </summary>
public enum eCsBattleState
{
    Null,
    SignUp,
    InMatch,
    OverMatch,
    InWar,
    OverWar
}
