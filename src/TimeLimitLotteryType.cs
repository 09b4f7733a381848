/// <summary>
/// Values start at 1, so a default zero matches neither one nor ten.
/// </summary>
public enum TimeLimitLotteryType
{
    one = 1,
    ten = 2
}
