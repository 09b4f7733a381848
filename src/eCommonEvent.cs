/// <summary>
/// Seven general event kinds, Click through Use, implicitly numbered 0 to 6 in order.
/// </summary>
public enum eCommonEvent
{
    Click,
    Close,
    Show,
    Hide,
    Over,
    Update,
    Use
}
