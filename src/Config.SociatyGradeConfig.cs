/// <summary>
/// Row pairing a grade id with an integer level.
/// </summary>
public class SociatyGradeConfig : GameConfigData
{
    public string id;
    public int lv;
}
