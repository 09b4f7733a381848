using System.Collections.Generic;

public class QualificationsUpData
{
    /// <summary>
    /// 英雄id
    /// </summary>
    public string heroId;     

    /// <summary>
    /// 突破前资质
    /// </summary>
    public int lastQualifications;
    /// <summary>
    /// 突破后资质
    /// </summary>
    public int newQualifications;
    /// <summary>
    /// 突破前战力
    /// </summary>
    public long lastFighting;
    /// <summary>
    /// 突破后战力
    /// </summary>
    public long newFighting;

    /// <summary>
    /// One entry per attribute, holding its values before and after the breakthrough.
    /// </summary>
    public List<QualificationsUpPropData> propList = new List<QualificationsUpPropData>();
}

public class QualificationsUpPropData
{
    /// <summary>
    /// 属性名字
    /// </summary>
    public string propName;   
    /// <summary>
    /// 突破前属性值
    /// </summary>
    public double lastValue;
    /// <summary>
    /// 突破后属性值
    /// </summary>
    public double newValue;
}
