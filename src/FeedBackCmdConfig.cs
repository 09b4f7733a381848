/// <summary>
/// Feedback row keyed by a string, with content text and an integer tips type.
/// </summary>
public class FeedBackCmdConfig : GameConfigData
{
    public string key;
    public string content;
    public int tipsType; // 0:关闭菜单的提示  1：打开系统的提示
}
