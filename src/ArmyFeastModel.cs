/*
 * Holds the army feast state: the table list, the reward configs copied from the config store,
 * join counts and pending join and hold awards, all reached through the static inst accessor. A
 * table counts as started once every role slot is filled. CheckTableRoleIsMax also treats null
 * role arrays and empty role arrays as full. GetIconShowTips returns 1 when any award is pending,
 * or when joins remain, ShowRedPoint is set and some table has not started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArmyFeastModel : BaseModel, IIconTips
{
    public List<OneTableData> AllTableData = new List<OneTableData>();
    public List<ArmyFeastTableAwardCfg> FeastDataCfg = new List<ArmyFeastTableAwardCfg>();
    public int OneTableNum = 8;
    public int JoinCount;
    public int MaxJoinCount;

    public int JoinFeastId;

    public List<PartyAwardData> JoinAwardData = new List<PartyAwardData>();
    public List<PartyAwardData> HoldAwardData = new List<PartyAwardData>();

    public List<ArmyFeastRoleData> OtherRole;
    public static ArmyFeastModel inst { get { return Facade.getModuleModel<ArmyFeastController,ArmyFeastModel>(); } }

    public bool ShowRedPoint = true;
    public bool IsRefresh = true;
    public double CallIntervalTime;

    /// <summary>
    /// Clears the list before copying, so calling this again does not duplicate entries. The order
    /// follows the config collection's Values.
    /// </summary>
    public void InitFeastCfg() {
        FeastDataCfg.Clear();
        foreach (ArmyFeastTableAwardCfg element in Config.getConfig<ArmyFeastTableAwardCfg>().Values) {
            FeastDataCfg.Add(element);
        }
    }

    /// <summary>
    /// Linear search that returns the first config whose type equals the argument, with a
    /// case-sensitive match, and null when none matches.
    /// </summary>
    public ArmyFeastTableAwardCfg GetFeastCfgBuyType(string type) {
        for (int i = 0; i < FeastDataCfg.Count; i++) {
            if (FeastDataCfg[i].type.Equals(type)) {
                return FeastDataCfg[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true, meaning no free seat, for started tables and for null or empty role arrays.
    /// Returns false as soon as one slot is null.
    /// </summary>
    public bool CheckTableRoleIsMax(OneTableData data) {
        if (data.isStart || data.roles == null)return true;
        for (int i = 0; i < data.roles.Length; i++) {
            if (data.roles[i] == null)return false;
        }
        return true;
    }


    public int GetIconShowTips(params object[] args) {
        if(JoinAwardData.Count>0 || HoldAwardData.Count>0)return 1;
        bool isCanJoin = false;
        foreach (var element in AllTableData) {
            if (!element.isStart) {
                isCanJoin = true;
                break;
            }
        }
        // Example: MaxJoinCount 3 and JoinCount 3 leave 0 joins, so this returns 0 even if a table
        // is still open.
        if ((MaxJoinCount - JoinCount) > 0 && ShowRedPoint && isCanJoin) {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Sorts by the string id, so "10" orders before "9".
    /// </summary>
    public void FeastSort() {
        AllTableData = AllTableData.OrderBy(c => c.id).ToList();
    }

    public bool IsVisible()
    {
        return true;
    }
}



public class OneTableData
{
    public string id;
    public string name;
    public double endTime;
    public double callTime;

    public int type;
    
    public List<AwardData> holdAward;
    public ArmyFeastRoleData[] roles;
    
    public List<AwardData> joinAward;
    /// <summary>
    /// Computed on every read and not stored. It is false for null or empty arrays and true only
    /// when every slot holds a role.
    /// </summary>
    public bool isStart
    {
        get
        {
            if (roles == null || roles.Length == 0)
                return false;
            for (int i = 0; i < roles.Length; i++)
            {
                if (roles[i] == null)return false;
            }
            return true;
        }
    }
}

public class ArmyFeastRoleData
{
    public string id;
    public string name;
    public string icon;
    public int lv;
    public string uid;
}

public class PartyAwardData {
    public int id;
    public string name;
    public int type;
    public List<AwardData> award;
    public float fold;
}
