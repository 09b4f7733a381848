/// <summary>
/// Explicit values 1 and 2 mean a default zero matches no named member.
/// </summary>
public enum TimeSpeciaLotteryType
{
    one = 1,
    ten = 2
}
