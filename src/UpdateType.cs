/// <summary>
/// Six internal values type0 through type5, implicitly numbered 0 to 5 in order.
/// </summary>
internal enum UpdateType
{
    type0,
    type1,
    type2,
    type3,
    type4,
    type5
}
