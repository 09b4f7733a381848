using System.Collections.Generic;


/// <summary>
/// 战场角色日志信息
/// </summary>
public class BattleRoleLogInfo : Skin
{
    /// <summary>
    /// Per-unit battle log counters; damage totals are long to allow large sums.
    /// </summary>
    public string Sid;                  //角色原始Sid
    public string Uid;                  //战场分配的唯一Id
    public int Lv;                      //等级
    public int Star;                    //星级
    public int Stage;                   //阶段  
    public long BeHitHurtValue;             //被打伤害
    public long HitHurtValue;               //打伤害
    public List<string> KillTargetSid;  //击杀目标的Sid
    public string BeKill;               //被击杀的Sid
    public List<string> UseSkill;       //使用的技能
    /// <summary>
    /// 0 is the defender side and 1 the attacker side.
    /// </summary>
    public int CompanyIndex;            //公司防守方,0代表防守方, 1代表攻击方
    /// <summary>
    /// 0 marks an NPC and 1 a player.
    /// </summary>
    public int m_roleType;              //0.npc 1.玩家
}
