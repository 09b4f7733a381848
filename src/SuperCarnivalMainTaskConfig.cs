
/// <summary>
/// 超级狂欢主活动信息
/// LineID : 120
/// </summary>
public class SuperCarnivalMainTaskConfig : GameConfigData
{
    /// <summary>
    /// 活动类型
    /// Line:121
    /// </summary>
    public string type;
    /// <summary>
    /// 活动title
    /// Line:122
    /// </summary>
    public string headStr;
    /// <summary>
    /// 活动icon
    /// Line:123
    /// </summary>
    public string headIcon;
    /// <summary>
    /// 活动描述
    /// Line:124
    /// </summary>
    public string desc;
    /// <summary>
    /// 活动奖励提示icon
    /// Line:125
    /// </summary>
    public string iconTip;
    /// <summary>
    /// 倒计时的开始时间
    /// Line:126
    /// </summary>
    public string time;
}
