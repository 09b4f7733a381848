/// <summary>
/// Five award kinds numbered 0 to 4; None is value 0 and the default.
/// </summary>
public enum TargetAwardType
{
    None,
    TargetRole,
    TargetItem,
    Fun,
    VIP
}
