/// <summary>
/// 皮肤类
/// </summary>
public class HeroModelInfo
{
    /// <summary>
    /// 皮肤SId
    /// </summary>
   public string sid;
    /// <summary>
    /// 拥有数量
    /// </summary>
   public int count;
    /// <summary>
    /// 拥有星级
    /// </summary>
   public int star;
    /// <summary>
    /// 皮肤配置
    /// </summary>
   public RoleConfig baseData;
}
