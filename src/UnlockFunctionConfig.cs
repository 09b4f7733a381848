using UnityEngine;

/// <summary>
/// 解锁功能配置
/// </summary>
public class UnlockFunctionConfig : GameConfigData 
{
    /// <summary>
    /// 解锁功能等级
    /// </summary>
    public int userLevel;

    /// <summary>
    /// 解锁的名称
    /// </summary>
    public string unlockName;
}
