/// <summary>
/// Holds one sign-in reward entry, filled either from a month config by SetMonthRewardConfigData or
/// from an accumulative config by SetTotalRewardConfigData. Both copy the type, IDs and counts,
/// then call AnalyzeData. AnalyzeData fills the display name, icon, description and owned-count
/// text by type, from item or role config, the bag, or the user's currency.
/// </summary>
public class SignRewardItemConfigData {
    public int                              index;                  //签到奖励索引
    public string                           icon;                   //奖励资源图标
    public int                              rewardCount;            //奖励资源数量
    public int                              doubleFlagVipLevel;     //翻倍奖励标志vip等级显示
    public string                           name;                   //奖励资源名称
    public int                              price;                  //奖励资源价格
    public string                           des;                    //描述显示(tips显示使用)
    public string                           hasCountDes;            //已拥有的数量描述(tips显示使用)
    public bool                             hasSpecialEffect;       //是否需要特效
    public int                              propID;                 // 物品ID
    public int                              multiple;               // 倍数
    public int                              heroStar;               // 英雄等阶
    public Def.GoodsResType                 goodsResType;           //奖励档次资源类型

    public void SetMonthRewardConfigData(SignInRewardConfig config) {
        // Enum.ToObject casts the raw int even when it is not a defined GoodsResType value; in
        // that case AnalyzeData matches no branch and icon, name and des stay null.
        goodsResType = (Def.GoodsResType)System.Enum.ToObject(typeof(Def.GoodsResType), config.type);
        propID = config.propID;
        rewardCount = config.count;
        doubleFlagVipLevel = config.vipLevel;
        index = config.times;
        multiple = config.multiple;
        heroStar = config.heroStar;

        AnalyzeData();
    }

    void AnalyzeData() {
        long count = 0;
        // Item and role configs are used without a null check, so a missing config throws here.
        if (goodsResType == Def.GoodsResType.item) {
            ItemConfig itemConfig = GameConfig.get<ItemConfig>(propID.ToString());
            icon = itemConfig.icon;
            name = itemConfig.name;
            ItemData item = BagModel.inst.GetItemBySid(propID.ToString());
            // The owned count stays 0 when the item is not in the bag.
            if (item != null)
                count = item.count;
            des = itemConfig.desc;
            hasCountDes = Lang.get("TimeLimitLotteryView_tips10") + count.ToString() + Lang.get("AwardTipsView_tips5");
        } else if (goodsResType == Def.GoodsResType.role) {
            RoleConfig roleConfig = GameConfig.get<RoleConfig>(propID.ToString());
            icon = roleConfig.iconSquare;
            name = roleConfig.name;
            RoleData role = BagModel.inst.GetRoleDataBySid(propID.ToString());
            // For roles the owned count is only 0 or 1, by whether the role exists in the bag.
            if (role != null)
                count = 1;
            des = roleConfig.desc;
            hasCountDes = Lang.get("TimeLimitLotteryView_tips10") + count.ToString() + Lang.get("AwardTipsView_tips5");
        } else if (goodsResType == Def.GoodsResType.money) {
            name = Lang.get("tips_gold");
            icon = "ItemIcon/3";
            count = UserInfoModel.inst.Gold;
            // Currency tips end with the amount and have no trailing suffix, unlike the item and
            // role tips.
            hasCountDes = Lang.get("TimeLimitLotteryView_tips10") + count.ToString();
        } else if (goodsResType == Def.GoodsResType.rmb) {
            name = Lang.get("goodsResTypeName4");
            icon = "ItemIcon/4";
            count = UserInfoModel.inst.RMB;
            hasCountDes = Lang.get("TimeLimitLotteryView_tips10") + count.ToString();
        }
    }

    /// <summary>
    /// Unlike the month setter, this one leaves index unset.
    /// </summary>
    public void SetTotalRewardConfigData(SignInAccumulativeConfig config) {
        goodsResType = (Def.GoodsResType)System.Enum.ToObject(typeof(Def.GoodsResType), config.type);
        propID = config.propID;
        rewardCount = config.count;
        doubleFlagVipLevel = config.vipLevel;
        multiple = config.multiple;
        heroStar = config.heroStar;

        AnalyzeData();
    }
}
