/// <summary>
/// Three values buy, reset and pay, implicitly numbered 0 to 2 in order.
/// </summary>
public enum eBoxTipsType
{
    buy,
    reset,
    pay
}
