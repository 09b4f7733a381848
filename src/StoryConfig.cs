/// <summary>
/// Entries are grouped by StoryType and Page. ShowType decides whether Description, TextureName or
/// Vedio is shown.
/// </summary>
public class StoryConfig : GameConfigData
{
    /// <summary>
    /// 序列编号
    /// </summary>
    public int ID;

    /// <summary>
    /// 剧情类型
    /// </summary>
    public int StoryType;

    /// <summary>
    /// 所处页面
    /// </summary>
    public int Page;

    /// <summary>
    /// 展示类型
    /// 0-文本 1-截图 2-视频
    /// </summary>
    public int ShowType;

    /// <summary>
    /// 标题
    /// </summary>
    public string StoryTittle;

    /// <summary>
    /// 图片资源
    /// </summary>
    public string TextureName;

    /// <summary>
    /// 描述
    /// </summary>
    public string Description;

    /// <summary>
    /// 视频资源
    /// 视频类型[]
    /// </summary>
    public string[] Vedio;
}
