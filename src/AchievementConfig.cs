//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One achievement row held as plain public fields with no logic of its own. conditionType selects
/// the kind of goal, and condition holds the integer parameters checked against it. award rows
/// follow the child item and count layout named in its note. lvConfine and VIPConfine carry the
/// player level and VIP limits for the row.
/// </summary>
public class AchievementConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~2 成就名	
	public string name;

    ///~2 成就图标	
	public string icon;

    ///~3 子类成就id	
	public AcheieveChildType childType;

    ///~45 达成条件	
	public int[] condition;

    ///~3 成就类型，0未定义，1激活，2升级，3数量，4红钻，5军团，6神石，7神力，8购买金币，9购买体力，10登录天数，11元素石，12增加好友数_13増加好友数14购买神力_15购买神秽_16战斗力_17通关等级_18巅峰竞技场排名_19万神殿激活个数_20神装装备个数_21神装精炼等级_22神装品质_23神装碎片可兑换数量_24单一奖章节成就激活个数_25英雄通关章节_26英雄通关关卡_27装备品级_28改造祝福属性道具改造_29加入军团_30创建军团_31水晶兑换_32刷新军团商店次数_33助威卡被助威次数_34助威卡被助威次数_36英灵之泉浇灌次数_37商城兑换_38消耗体力x_39神器重铸主将_40强化神器_41完成任务数量_42天神秘境通关次数_43学习技能_44神兵觉醒次数_45神兵激活数量46神兵材料合成数量_47兵团战功_48称赞活动兰赞值_49充值道具_50聊天次数_51_52 _53砍价物品兑换_54拜访军团_55捐好感给军团_56雅典娜商店购买_57雅典娜红利殿版本_58雅典娜红利殿胜利次数_59加入公会_60雅典娜助威峡谷击杀_61雅典娜助威峡谷造成伤害_62雅典娜助威峡谷弓兵摧毁_63雅典娜雕像祝福_64雅典娜雕像出鞘_65雅典娜雕像研究_66神器铸魂_67公会军团战助威_210自定义完成度
	public AchievementType conditionType;

    ///~3 成就根类型	
	public AcheiveRootType rootType;

    ///~45 子物品-数量	
	public int[][] award;

    ///~1 称号	
	public int title;
    
    ///~23 完成目标界面	
	public string[] AchievementGoto;
    
    ///~1 等级限制	
	public int lvConfine;
    
    ///~1 Vip限制	
	public int VIPConfine;
}
