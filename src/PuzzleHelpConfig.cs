using UnityEngine;
/// <summary>
/// 好友协助拼图帮助
/// </summary>
public class PuzzleHelpConfig : GameConfigData
{
    /// <summary>
    /// 类型
    /// </summary>
    public string ID;
    /// <summary>
    /// 类型描述
    /// </summary>
    public string Desc;
}
