//显示出来的功能状态
public enum ShowPanel
{
    GameProcess,//普通玩法界面
    Activity,   //  活动开放界面
    Next        //  闯关
}

public class LevelShowInfo
{
    public LevelStyle style;
    public string levelId;
    public string levelName;
    public string levelDescrib;
    public string inSrc;
    /// <summary>
    /// 显示详情界面
    /// </summary>
    public bool showDesc = false;
    /// <summary>
    /// 打开后显示编辑界面
    /// </summary>
    public bool showTeam = false;
}
