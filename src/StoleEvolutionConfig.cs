
/// <summary>
/// 盗贼进化表
/// LineID : 37
/// </summary>
public class StoleEvolutionConfig : GameConfigData
{
    /// <summary>
    /// 盗贼
    /// Line:38
    /// </summary>
    public string stoleQualityId;
    /// <summary>
    /// 培养所需盗贼等级
    /// Line:39
    /// </summary>
    public int needLevel;
    /// <summary>
    /// 等级限制
    /// Line:40
    /// </summary>
    public int limitRoleLv;
    /// <summary>
    /// 培养可提升的值相关配置修改{“名称”ID，名称“值”}
    /// Line:42
    /// </summary>
    public string[][] growValue;
    /// <summary>
    /// 进化所需要道具
    /// Line:44
    /// </summary>
    public int[][] needTools;
    /// <summary>
    /// 进化所需银币
    /// Line:45
    /// </summary>
    public int needCoin;

    /// <summary>
    /// 根据属性名称获取相关值
    /// </summary>
    /// <returns></returns>
    public float GetPropertyGrowValue(string propertyName)
    {
        // Rows are [name, value] pairs; the first match wins and an absent name yields 0.
        for (int i = 0; i < growValue.Length; i++)
        {
            if (growValue[i][0] == propertyName)
                return Utils.StrToFloat(growValue[i][1]);
        }
        return 0;
    }
}
