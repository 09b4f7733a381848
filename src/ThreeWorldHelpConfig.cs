
/// <summary>
/// 三界战-帮助表
/// LineID : 124
/// </summary>
public class ThreeWorldHelpConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:125
    /// </summary>
    public string id;
    /// <summary>
    /// 帮助类型
    /// Line:126
    /// </summary>
    public string type;
    /// <summary>
    /// 帮助文本使用的key
    /// Line:127
    /// </summary>
    public string key;
    /// <summary>
    /// 帮助描述
    /// Line:128
    /// </summary>
    public string desc;
    /// <summary>
    /// 免费领取
    /// Line:129
    /// </summary>
    public int[][] gives;
}
