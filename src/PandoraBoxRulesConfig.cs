using UnityEngine;

/// <summary>
/// 潘多拉宝箱需求
/// </summary>
public class PandoraBoxRulesConfig : GameConfigData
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
