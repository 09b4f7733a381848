/// <summary>
/// Data record for one named numeric property, with a value, a display type and a maximum.
/// </summary>
public class CoatProperty
{
    public string id;
    public string key;
    public string name;
    public double value;
    /// <summary>
    /// 属性类型，用于显示方式的区别。目前线上已有0，2
    /// </summary>
    public int type;
    public double maxValue;
}
