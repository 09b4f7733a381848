/// <summary>
/// 物品工具(该工具类尽量属于公共方法)
/// </summary>
public class GoodsResTool
{
    /// <summary>
    /// 根据物品资源类型和物品ID，获得资源路径（用于UI展示）
    /// </summary>
    /// <param name="goodResType">物品类型</param>
    /// <param name="id">物品ID</param>(非必须)
    /// <returns></returns>
    public static string GetGoodsResIconUrl(int goodResType, string id = "")
    {
        Def.GoodsResType goodsType = ConfingTypeConvertGoodsResType(goodResType);
        return GameUtils.GetIconPathByGoodsResType(goodsType, id);
    }
    
    /// <summary>
    /// 基础配置中的物品类型转换成Unity中物品类型,根据资源类型ID 判断，防止配错出现运行时错误
    /// </summary>
    /// <param name="configRewardType">配置类型值</param>
    /// <returns></returns>
    public static Def.GoodsResType ConfingTypeConvertGoodsResType(int configRewardType)
    {
        // IsDefined checks the exact value, so combined flag values are also treated as unknown.
        if (!System.Enum.IsDefined(typeof(Def.GoodsResType), configRewardType))
            return Def.GoodsResType.None;

        return (Def.GoodsResType)configRewardType;
    }
}
