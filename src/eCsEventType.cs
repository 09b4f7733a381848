/// <summary>
/// Nine event kinds; Origin, not None, is 0 and the default, while None is 8.
/// </summary>
public enum eCsEventType
{
    Origin,
    boss,
    crystal,
    crystalFight,
    otherPortal,
    ownPortal,
    publicPortal,
    otherEvent,
    None
}
