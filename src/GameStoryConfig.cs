/// <summary>
///     故事对白的基础配置
/// </summary>
public class GameStoryConfig : GameConfigData
{
    public string StoryId; //对白sid
    /// <summary>
    /// LevelId and BoutId tie this dialogue to a level and a bout within it.
    /// </summary>
    public string LevelId;
    public int BoutId;
    public string StoryTitle; //对白标题
    public string[] TriggerCondition; //触发条件:[type,value],type类型,value值type对应的value值
    public string[] StoryItemList; //对白演出事件List
}
