/*
 * Plain data records for upgrade, sweep, skill-up, advance and coin entries, plus equipment slot
 * info whose parts are CompseData entries keyed by int. Only fields are stored; the sole logic is
 * a dictionary made on demand and a constructor with defaults.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpGradeData
{
    public string heroid;
    public string propid;
    public int num;
}

public class GetEquipSweepData
{
	public string itemId;
	public int count;
}

public class SkillUpData
{
    public string skillType;
    public string skillID;
    public int skillUpCount;
}

public class AdvanceData
{
    public int Stage;
    public List<CompseData> config;
}

public class RoleCoinInfo
{
    public int index;
    public object[] args;
}

public class RoleEquipInfo
{
    public int index;
    public RoleConfig roleConfig;
    public ItemConfig itemDB;
    private string m_itemId;

    public string itemId
    {
        get { return m_itemId; }
        set { m_itemId = value; }
    }
    public int itemNeedNum;
    public string name;
    public string btnLabel;
    public string word;
    public string desc;
    public int equipType;

    public bool showHaveCountAndNeedCount = true;

    public object[] args;
    public EquipFromType equipFromType;
    public bool isEquip;
    private Dictionary<int, CompseData> compseItemSidDic;

    /// <summary>
    /// Reading never yields null: if the dictionary is missing, including after being set to null,
    /// the getter makes a new empty one, so callers can add entries at once.
    /// </summary>
    public Dictionary<int, CompseData> CompseItemSidDic
    {
        get { 
            if (compseItemSidDic == null)
                compseItemSidDic = new Dictionary<int, CompseData>();
            return compseItemSidDic;
        }
        set { compseItemSidDic = value; }
    }
    public RoleInfoEquipmentCallBack callBack;
}

public class CompseData
{
    /// <summary>
    /// With no argument, itemSid is an empty string rather than null. Both counts start at zero and
    /// isEquip starts false.
    /// </summary>
    public CompseData(string sid="")
    {
        itemSid = sid;
        needNum = hasNum = 0;
    }
    public string itemSid;
    public int needNum;
    public int hasNum;
    public bool isEquip;
}
