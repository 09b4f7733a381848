/// <summary>
/// 经验星级信息
/// </summary>
public class HeroExpInfo
{
    /// <summary>
    /// 星级
    /// </summary>
    public string id;
    /// <summary>
    /// 经验值
    /// </summary>
    public int exp;
    /// <summary>
    /// 角色数据
    /// </summary>
    public RoleData roleData;
}
