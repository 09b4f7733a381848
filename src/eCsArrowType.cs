/// <summary>
/// Three values role, floor and house, implicitly numbered 0 to 2 in order.
/// </summary>
public enum eCsArrowType
{
    role,
    floor,
    house
}
