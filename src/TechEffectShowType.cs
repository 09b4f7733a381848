/// <summary>
/// Two values, donate as 0 and appointDonate as 1, so donate is the default.
/// </summary>
public enum TechEffectShowType
{
    donate,
    appointDonate
}
