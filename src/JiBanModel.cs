/*
 * Holds bond-copy state: the chapter and level being fought, per-chapter passed-level counts and
 * the current level's hurt targets. Pass counts are filled by ClearChaperPassInfo and then
 * AddChapterPassInfo. CheckJiBanPassCondition judges one condition row against battle results.
 * Cell 0 of the row must equal the requested type, and the remaining cells are read per type. The
 * hurt check reads hurtConditionList, so CountHurtCondition must run for the level first.
 */
using System.Collections.Generic;

public class JiBanModel : BaseModel
{
    /// <summary>
    /// Each value equals the integer stored in cell 0 of a condition row.
    /// </summary>
    public enum JiBanPassLevelConditonType
    {
        MaxHpPercentCondition = 1,
        OneKillAnother = 2,
        MaxBatter = 3,
        OneHurtAnother = 4
    }

    public string currentFightChapterId;
    public string currentFightLevelId;
    public Dictionary<string,int> chapterPassInfoList;
    //通关条件为伤害条件时，角色Sid及所需伤害值
    private Dictionary<string, int> hurtConditionList;
    public bool passFinalLevel = false;
    /// <summary>
    /// Only the first row of the hurt type is read, as the controller's findConditionId finds it;
    /// a level without such a row leaves the map empty.
    /// </summary>
    public void CountHurtCondition(string[][] condtions)
    {
        hurtConditionList = new Dictionary<string, int>();
        for (var i = 0; i < condtions.Length; i++)
        {
            if (Utils.StrToInt(condtions[i][0]) == (int) JiBanPassLevelConditonType.OneHurtAnother)
            {
                // Cells after the type are read as sid/damage pairs, and j steps by two through
                // the extra increment. For example, {"4","h1","500","h2","300"} maps h1 to 500 and
                // h2 to 300. A trailing unpaired cell is logged as an error.
                for (var j = 1; j < condtions[i].Length; j++)
                {
                    if (j + 1 < condtions[i].Length)
                    {
                        hurtConditionList.Add(condtions[i][j], Utils.StrToInt(condtions[i][j + 1]));
                        j += 1;
                    }
                    else
                    {
                        Log.error("羁绊副本关卡通关条件伤害配置错误");
                    }
                }
                break;
            }
        }
    }

    public void ClearChaperPassInfo()
    {
        // Must run before AddChapterPassInfo, since the map is null until here. Dictionary.Add
        // throws on a chapter id that is already present.
        chapterPassInfoList = new Dictionary<string, int>();
    }

    public void AddChapterPassInfo(string chapterId, int passLevelCount)
    {
        chapterPassInfoList.Add(chapterId, passLevelCount);
    }
    //在战斗结束后，检查一角色的Hp是否达到条件
    private bool CheckMyRoleExistAfterBattle(string roleId, float percent)
    {
        foreach (var roleData in BattleModel.inst.MyRoles)
        {
            // Integer Hp is scaled to a float percentage: Hp 300 of MaxHp 1000 gives 30, which
            // meets a 25 target. A role missing from MyRoles yields false.
            if (roleData.baseData.Sid == roleId && roleData.Hp * 100.0f / roleData.MaxHp >= percent)
                return true;
        }
        return false;
    }

    private bool CheckAllRoleHpPercent(string[] condition)
    {
        // Needs the type, at least one sid and the ratio. For example, {"1","h1","h2","50"}
        // requires both h1 and h2 to end at 50% HP or more.
        if (condition.Length <= 2)
        {
            Log.error("the jiBan condition config has error, condition data must be more than 2.");
            return false;
        }
        //第一个数据是通关条件类型，第二个数据开始，除最后一个以外，全是角色Sid信息，最后一个是比率信息
        for (var i = 1; i < condition.Length - 1; i++)
        {
            if (!CheckMyRoleExistAfterBattle(condition[i], Utils.StrToFloat(condition[condition.Length-1])))
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckOneRoleHurtValue()
    {
        // Every log entry of my side that meets a target decrements the count. The result is true
        // only when the count lands exactly on zero, and an empty target map passes at once.
        var count = hurtConditionList.Count;
        foreach (var kv in hurtConditionList)
        {
            foreach (var roleLog in BattleSceneManager.inst.RoleBattleLog[BoutType.MyBout])
            {
                if (roleLog.Value.Sid == kv.Key && roleLog.Value.HitHurtValue >= kv.Value)
                {
                    count--;
                }
            }
        }
        if (count == 0)
            return true;
        return false;
    }

    public bool CheckJiBanPassCondition(int type, string levelId, string[] condition, params object[] pars)
    {
        // A row of another type always yields false.
        if (Utils.StrToInt(condition[0]) == type)
        {
            switch ((JiBanPassLevelConditonType)type)
            {
                case JiBanPassLevelConditonType.MaxHpPercentCondition:
                    if (!CheckAllRoleHpPercent(condition))
                    {
                        return false;
                    }
                    return true;
                case JiBanPassLevelConditonType.OneKillAnother:
                    // pars[0] and pars[1] are compared as strings with cells 1 and 2. For example,
                    // pars ("h1","e7") matches {"2","h1","e7"}.
                    if (pars[0].ToString() == condition[1] && pars[1].ToString() == condition[2])
                    {
                        return true;
                    }
                    break;
                case JiBanPassLevelConditonType.OneHurtAnother:
                    if (CheckOneRoleHurtValue())
                    {
                        return true;
                    }
                    break;
                case JiBanPassLevelConditonType.MaxBatter:
                    // Compares MaxBatter[0].Batter with the number in cell 1.
                    if (BattleSceneManager.inst.MaxBatter[0].Batter>=Utils.StrToInt(condition[1]))
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }
}
