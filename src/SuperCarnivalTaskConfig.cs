
/// <summary>
/// 超级狂欢任务
/// LineID : 129
/// </summary>
public class SuperCarnivalTaskConfig : GameConfigData
{
    /// <summary>
    /// 任务id
    /// Line:130
    /// </summary>
    public string id;
    /// <summary>
    /// 类型
    /// Line:131
    /// </summary>
    public string type;
    /// <summary>
    /// 小类型
    /// Line:132
    /// </summary>
    public string smallType;
    /// <summary>
    /// 描述
    /// Line:133
    /// </summary>
    public string desc;
    /// <summary>
    /// 完成需要次数
    /// Line:134
    /// </summary>
    public int[] needNum;
    /// <summary>
    /// 第几天开始
    /// Line:135
    /// </summary>
    public int day;
    /// <summary>
    /// 需要达到的VIP等级
    /// Line:136
    /// </summary>
    public int needVIP;
    /// <summary>
    /// 结束时间
    /// Line:137
    /// </summary>
    public string endTime;
    /// <summary>
    /// 消耗资源
    /// Line:138
    /// </summary>
    public string[][] consume;
    /// <summary>
    /// 奖励资源
    /// Line:143
    /// </summary>
    public string[][] awards;
    /// <summary>
    /// 第三方跳转入口
    /// Line:148
    /// </summary>
    public string[] goTo;
}
