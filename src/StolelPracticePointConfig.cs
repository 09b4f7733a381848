
/// <summary>
/// 陪练按钮移动范围
/// LineID : 121
/// </summary>
public class StolelPracticePointConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:122
    /// </summary>
    public string id;
    /// <summary>
    /// 最小值
    /// Line:123
    /// </summary>
    public int min;
    /// <summary>
    /// 最大值
    /// Line:124
    /// </summary>
    public int max;
    /// <summary>
    /// 预制体半径
    /// Line:125
    /// </summary>
    public int prefabRadius;
    /// <summary>
    /// 死亡感应半径
    /// Line:126
    /// </summary>
    public float deadRadius;
    /// <summary>
    /// 普通点击连接方释放数
    /// Line:127
    /// </summary>
    public int commonInt;
    /// <summary>
    /// 普通点击感应半径
    /// Line:128
    /// </summary>
    public float commonRadius;
    /// <summary>
    /// 完美点击释放方块数
    /// Line:129
    /// </summary>
    public int perfectInt;
    /// <summary>
    /// 完美点击感应半径
    /// Line:130
    /// </summary>
    public float perfectRadius;
    /// <summary>
    /// 预制体半径
    /// Line:131
    /// </summary>
    public int circleRadius;
    /// <summary>
    /// 生存时间最小值设置
    /// Line:132
    /// </summary>
    public float birthTimeMin;
    /// <summary>
    /// 生存时间最大值设置
    /// Line:133
    /// </summary>
    public float birthTimeMax;
    /// <summary>
    /// 生命停留时间最小值设置
    /// Line:134
    /// </summary>
    public float lifeTimeMin;
    /// <summary>
    /// 生命停留时间最大值设置
    /// Line:135
    /// </summary>
    public float lifeTimeMax;
}
