/// <summary>
/// 游戏剧情中的交互相关动作
/// </summary>
public class InteractionAction
{
    /// <summary>
    /// Values are read from story scripts as integers, so they must keep their numbers.
    /// </summary>
    public enum DropToolTriggerEventType
    {
        EnterInstance = 0,//副本内掉落物品
        ChangeRoleAttribute = 1,//改变角色属性
        ContinueStory = 2,//继续剧情对话
    }
}
