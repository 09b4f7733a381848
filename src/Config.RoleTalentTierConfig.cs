/// 天赋层数配置
public class RoleTalentTierConfig : GameConfigData
{
    public string id;  //英雄sid
    public int layer;  //第几层
    public string bgPath;  //背景图目录
    public string style; //背景样式
    public int needRoleLv; //需求英雄等级
    public int needRoleQuality; //需求英雄品阶
    public int needRoleStar;    //需求英雄星级
    public int needStoleLv;     //需求奇书副本关卡
    public int[] needMicrocosm; //需求微观世界
    public string oldSkillId; //老天赋技能
    public string newSkillId; //新天赋技能
    /// <summary>
    /// A 5x7 grid: each entry names the talent point placed at that row and column.
    /// </summary>
    public string[][] talentPoints;  ///天赋点对编组5*7,代表编组第几行第几列，此格应该放什么天赋点
}
