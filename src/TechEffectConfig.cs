
/// <summary>
/// 科技效果表
/// LineID : 93
/// </summary>
public class TechEffectConfig : GameConfigData, IVariableCfg
{
    /// <summary>
    /// ID
    /// Line:94
    /// </summary>
    public string id;
    /// <summary>
    /// 图标
    /// Line:95
    /// </summary>
    public string icon;
    /// <summary>
    /// 名字
    /// Line:96
    /// </summary>
    public string name;
    /// <summary>
    /// 开启等级
    /// Line:97
    /// </summary>
    public int unlockLv;
    /// <summary>
    /// 解锁（锁定）关联BOSS
    /// Line:98
    /// </summary>
    public string unlockboss;
    /// <summary>
    /// 解锁（锁定）描述
    /// Line:99
    /// </summary>
    public string desc;
    /// <summary>
    /// 是否为开关科技，0不是，1是.
    /// Line:100
    /// </summary>
    public int block;
    /// <summary>
    /// 关闭作用描述
    /// Line:101
    /// </summary>
    public string descLock;
    /// <summary>
    /// 作用
    /// Line:102
    /// </summary>
    public string[] effectArr;
    /// <summary>
    /// 科技等级限制（初始化id及该科技等级限制）
    /// Line:103
    /// </summary>
    public int[] lvlimit;
    /// <summary>
    /// 升级时最大量随科技等级的变化率
    /// Line:104
    /// </summary>
    public string lvChangeRadio;

    /// <summary>
    /// Replaces the row id with the given sid, as the other variable configs do.
    /// </summary>
    public void ChangeId(string sid)
    {
        id = sid;
    }
}
