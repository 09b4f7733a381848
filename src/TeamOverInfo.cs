/// <summary>
/// Carries a boolean result, a team number and a CallBack delegate together as one value.
/// </summary>
public struct TeamOverInfo
{
    public bool Result;
    public int Team;
    public CallBack NextCall;
}
