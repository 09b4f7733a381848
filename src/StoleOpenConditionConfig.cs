using System;

/// <summary>
/// 盗贼开启条件
/// LineID : 19
/// </summary>
public class StoleOpenConditionConfig : GameConfigData
{
    /// <summary>
    /// 条件ID
    /// Line:20
    /// </summary>
    public string id;
    /// <summary>
    /// 描述
    /// Line:21
    /// </summary>
    public string Des;
    /// <summary>
    /// 条件类型：盗贼专属
    /// Line:22
    /// </summary>
    public int Type;
    /// <summary>
    /// 关卡id
    /// Line:24
    /// </summary>
    public string LevelId;
    /// <summary>
    /// 关卡名称
    /// Line:25
    /// </summary>
    public string LevelName;
    /// <summary>
    /// 头像
    /// Line:26
    /// </summary>
    public string BossIcon;
    /// <summary>
    /// 关卡描述
    /// Line:27
    /// </summary>
    public string LevelDesc;
    /// <summary>
    /// 进入关卡的条件
    /// Line:28
    /// </summary>
    public string[] Condition;
}
