/// <summary>
/// Four buddy system views numbered 0 to 3; end follows as 4, equal to their count.
/// </summary>
public enum eBuddySystemType
{
    eBuddyList,
    eGiveAwayPower,
    eApplyBuddy,
    eSearchBuddy,
    end
}
