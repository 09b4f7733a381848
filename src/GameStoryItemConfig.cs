/// <summary>
///     故事对白演出的基础配置
/// </summary>
public class GameStoryItemConfig : GameConfigData
{
    /// <summary>
    ///     对白演出sid
    /// </summary>
    public string StoryItemId;

    /// <summary>
    ///     对白演出类型
    /// </summary>
    public GameStoryItemType StoryItemType;

    /// <summary>
    ///     对白演出方法
    /// </summary>
    public string HandleMethod;

    /// <summary>
    ///     对白演出方法参数List  数量长度=Math.Max(HandleMethod.params,2)
    /// </summary>
    public string[] MethodPars;

    /// <summary>
    ///     执行下一事件等待的毫秒数,为0则表示等待直到当前事件执行完成才执行下一事件
    /// </summary>
    public float NextEventDelayTime;

    /// <summary>
    ///     事件触发条件  0为创建演出时， 1为关卡剧情阶段准备就绪
    /// </summary>
    public int EventTrigger = 0;

    /// <summary>
    ///     在剧情中是否暂停战斗波次倒计时 0 否 1是
    /// </summary>
    public int IsNeedPauseBattle;
}
