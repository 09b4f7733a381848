/*
 * Unpacks battle data from server arrays into RoleData and SkillData objects. parsePVE reads a
 * three-part array: own roles, a table of enemy base roles, and a nested layout that places
 * entries of that table. It builds every role through parseRoleData. parseSkillData appends to a
 * list that the caller supplies.
 */
using System.Collections.Generic;

public static class BattleDataParse
{
    public static void parsePVE(ErlArray erlArray, out List<RoleData> myRoles, out RoleData[][][] enemyRoles, out int[][] enemyBirthPoint)
    {
        ErlArray erlArray1 = erlArray.Value[0] as ErlArray;
        ErlArray erlArray2 = erlArray.Value[1] as ErlArray;
        ErlArray erlArray3 = erlArray.Value[2] as ErlArray;

        myRoles = new List<RoleData>();

        for (int i = 0; i < erlArray1.Value.Length; i++)
        {
            myRoles.Add(parseRoleData(erlArray1.Value[i] as ErlArray));
        }
        // Keyed by element 1 of each base role; a duplicate key makes Dictionary.Add throw.
        Dictionary<string, ErlArray> enemyBaseRolesDict = new Dictionary<string, ErlArray>();
        for (int i = 0; i < erlArray2.Value.Length; i++)
        {
            ErlArray erlArray4 = erlArray2.Value[i] as ErlArray;
            enemyBaseRolesDict.Add(erlArray4.Value[1].getValueString(), erlArray4);
        }

        // The layout nests outer groups, then inner groups that each carry a birth point, then
        // role lists, so enemyBirthPoint[i][j] belongs to enemyRoles[i][j].
        enemyRoles = new RoleData[erlArray3.Value.Length][][];
        enemyBirthPoint = new int[enemyRoles.Length][];

        for (int i = 0; i < enemyRoles.Length; i++)
        {
            ErlArray erlArray5 = erlArray3.Value[i] as ErlArray;
            enemyRoles[i] = new RoleData[erlArray5.Value.Length][];
            enemyBirthPoint[i] = new int[enemyRoles[i].Length];
            for (int j = 0; j < enemyRoles[i].Length; j++)
            {
                ErlArray erlArray6 = erlArray5.Value[j] as ErlArray;
                enemyBirthPoint[i][j] = Utils.StrToInt(erlArray6.Value[0].getValueString());
                ErlArray erlArray7 = erlArray6.Value[1] as ErlArray;
                enemyRoles[i][j] = new RoleData[erlArray7.Value.Length];
                for (int k = 0; k < erlArray7.Value.Length; k++)
                {
                    ErlArray erlArray8 = erlArray7.Value[k] as ErlArray;
                    string baseRoleSid = erlArray8.Value[0].getValueString();
                    string customUid = erlArray8.Value[1].getValueString();
                    // Each layout entry is [baseRoleSid, customUid]; a sid missing from the table
                    // throws KeyNotFoundException.
                    enemyRoles[i][j][k] = parseRoleData(enemyBaseRolesDict[baseRoleSid], customUid);
                }
            }
        }
    }

    /**
     *  角色部分 （基本角色，技能/buf， 小伙伴/被动技能/buf）
     */
    public static RoleData parseRoleData(ErlArray arr, string customUid = null)
    {
        int i = 1;

        string baseRoleSid = arr.Value[i++].getValueString();
        string uid = customUid ?? arr.Value[i++].getValueString();							 i++;

        // Element 1 is the config sid, and the role is built from its RoleConfig.
        RoleConfig cfg = Config.get<RoleConfig>(baseRoleSid);
        RoleData data = new RoleData(cfg, false, false);

        Utils.CopyFieldToProps(data, data.baseData);

        return data;
    }

    public static void parseSkillData(ErlType v, List<SkillData> skills)
    {
        // 技能部分 {"-1"}  index:0 ,  skillsID:-1
        ErlArray skillArray = v as ErlArray;
        // An empty array, or a first element that is "0" or empty, adds no skill.
        if (skillArray.Value.Length == 0)
        {
            return;
        }
        string v0 = skillArray.Value[0].getValueString();
        string v1 = skillArray.Value[1].getValueString();
        if (v0 == "0" || string.IsNullOrEmpty(v0) )
        {
            return;
        }
        SkillData sd = new SkillData(skillArray.Value[0].getValueString(), Utils.StrToInt(skillArray.Value[1].getValueString()));

        sd.UpdateProp();
        skills.Add(sd);
    }
}
