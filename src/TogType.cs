/// <summary>
/// Three values exp, resource and money, implicitly numbered 0 to 2 in order.
/// </summary>
public enum TogType
{
    exp,
    resource,
    money
}
