/// <summary>
/// 剧情演出所需的模型配置
/// </summary>
public class GameStoryNeedRoleConfig : GameConfigData
{
    /// <summary>
    /// 选对id编号
    /// </summary>
    public string LevelId;
    /// <summary>
    /// 展示的角色的默认sid
    /// </summary>
    public string[] RoleSidArray;

    /// <summary>
    /// 展示的场景的默认sid
    /// </summary>
    public string[] SceneSidArray;
}
