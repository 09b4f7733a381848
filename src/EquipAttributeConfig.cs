using UnityEngine;

/// <summary>
/// Additive equipment bonuses; a field left at 0 adds nothing. Integer fields are flat amounts,
/// while fields noted as 0.*** are fractions.
/// </summary>
public class EquipAttributeConfig : GameConfigData
{
    public string eId; //可以为 空 ，也可以填写 武器Sid

    /// <summary>
    /// 物理攻击
    /// </summary>
    public int addpAttack; //可以为 0

    /// <summary>
    /// 魔法攻击
    /// </summary>
    public int addmAttack; //可以为 0

    /// <summary>
    /// 物理防御
    /// </summary>
    public int addpDef; //可以为 0

    /// <summary>
    /// 魔法防御
    /// </summary>
    public int addmDef; //可以为 0

    /// <summary>
    /// 物理暴击
    /// </summary>
    public float addpCrit; //可以为 0

    /// <summary>
    /// 物理暴击伤害
    /// </summary>
    public float addpCritHurt;//可以为 0

    /// <summary>
    /// 魔法暴击
    /// </summary>
    public float addmCrit; //可以为 0

    /// <summary>
    /// 魔法暴击伤害
    /// </summary>
    public float addmCritHurt;//可以为 0
    /// <summary>
    /// 攻击速度
    /// </summary>
    public float addAttackSpeed;//可以为 0
    /// <summary>
    /// 技能cd缩减
    /// </summary>
    public float addCdReduce1; //可以为 0.100000000 ，格式：0 .***，其中 *** 为千分比缩减
    /// <summary>
    /// Same per-mille format as addCdReduce1, so 0.100 means a 100‰, or 10%, cooldown reduction.
    /// </summary>
    public float addCdReduce2; //可以为 0.100000000 ，格式：0 .***，其中 *** 为千分比缩减

    /// <summary>
    /// 移动速度
    /// </summary>
    public float addMoveSpeed;//可以为 0
    /// <summary>
    /// 属性生命
    /// </summary>
    public int addMaxHp; //可以为 0
    /// <summary>
    /// 怒气上限
    /// </summary>
    public int addXpAdd; //可以为 0
    /// <summary>
    /// 生命回复速率
    /// </summary>
    public float addDodge; //可以为 0 ，格式 0.***
    /// <summary>
    /// 闪避后的生命回复速率
    /// </summary>
    public float[] addDodgeMove; //可以为 0
    /// <summary>
    /// 韧性
    /// </summary>
    public int addResistForce; //可以为 0
    /// <summary>
    /// 每秒回复生命
    /// </summary>
    public int addreNewedHp; //可以为 0
    /// <summary>
    /// 基础每秒回复怒气
    /// </summary>
    public int addRenewedXp; //可以为 0
    /// <summary>
    /// 物理暴击几率抗性 
    /// </summary>
    public float addResistPCrit; //可以为 0 ，格式为 0.***，用的人暂 时不知道
    /// <summary>
    /// 属性魔法暴击率 
    /// </summary>
    public float addResistMCrit; //可以为 0，格式为 0.***，用的人暂 时不知道
    /// <summary>
    /// 命中率
    /// </summary>
    public float addHit; //可以为 0 ，格式 0.***
    /// <summary>
    /// 伤害加成比率
    /// </summary>
    public float addHurtAdditionRate; //可以为 0 ，格式 0.***
    /// <summary>
    /// 伤害减少比率 
    /// </summary>
    public float addHurtReduceRate; //可以为 0 ，格式 0.***
    /// <summary>
    /// 模型缩放
    /// </summary>
    public float addScale;//可以为 0，格式为 0.***
    /// <summary>
    /// 血条长度
    /// </summary>
    public float addBlood; //可以为 0 ，格式为 0.***
}
