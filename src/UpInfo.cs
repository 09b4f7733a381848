/// <summary>
/// Holds a property name, current and next values as strings, plus color and star data.
/// </summary>
public struct UpInfo
{
    public string propName;
    public string currentVal;
    public string nextVal;
    public bool initWhiteColor;
    public bool isUpStar;
    public int currentStar;
}
