/// <summary>
/// Four states numbered 0 to 3; Null is value 0 and therefore the default.
/// </summary>
public enum eCsMyState
{
    Null,
    NotSign,
    NoSetTeam,
    NoJoin
}
