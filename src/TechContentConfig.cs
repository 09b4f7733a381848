
/// <summary>
/// 科技内容表
/// LineID : 88
/// </summary>
public class TechContentConfig : GameConfigData , IVariableCfg
{
    /// <summary>
    /// ID
    /// Line:89
    /// </summary>
    public string id;
    /// <summary>
    /// 图标
    /// Line:90
    /// </summary>
    public string icon;
    /// <summary>
    /// 名字
    /// Line:91
    /// </summary>
    public string name;
    /// <summary>
    /// 包含的科技效果
    /// Line:92
    /// </summary>
    public string[] effects;

    /// <summary>
    /// Lets the loader overwrite the id with a given sid, so one row can be reused under another
    /// key.
    /// </summary>
    public void ChangeId(string sid)
    {
        id = sid;
    }
}
