// Config-side skill and buff enums (SkillConfig, BuffConfig, SkillData). The battle system keeps
// its own runtime enums (BattleSystem.eBattleSkillHurtType, eBattleSkillHurtDir,
// BattleRoleDef.ePropChangeType); where no caller names a member, these mirror those.

/// <summary> 技能类型: common / skill / super / kill / combin / awaken (HeroSkillItem); Unknow shows no tips. </summary>
public enum eSkillUseType
{
    Unknow,
    AutoSkill,
    AtkSkill,
    SuperSkill,
    KillSkill,
    CooperationSkill,
    AwakenSkill,
}

/// <summary> 伤害类型, in the order of BattleSystem.eBattleSkillHurtType. </summary>
public enum eSkillHurtType
{
    PHY_ATK,
    MAC_ATK,
    Heal,
    Buff,
    DontShowNumber,
}

/// <summary> 技能作用方向, in the order of BattleSystem.eBattleSkillHurtDir. </summary>
public enum eSkillDir
{
    Enemy,
    Self,
    CampBoth,
}

/// <summary> 释放技能时镜头朝向; no caller names a value. </summary>
public enum eSkillCameraLookType
{
    None,
}

/// <summary> Buff叠加方式; no caller names a value. </summary>
public enum BuffAddType
{
    None,
}

/// <summary> Buff属性改变方式, as BattleSystem.BattleRoleDef.ePropChangeType. </summary>
public enum BuffPropChangeType
{
    Set,
    Change,
}
