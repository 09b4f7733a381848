/*
 * Holds state shared by the sociaty join, create and find screens: a record type for one sociaty
 * entry, the lazily loaded creation cost, and dictionaries of listed and applied-to entries. The
 * instance is looked up through Facade by controller and model type. The icon-tip interface
 * returns fixed answers.
 */
using UnityEngine;
using System.Collections.Generic;

public class SociatyItemData
{
    public string ID;
    public string Name;
    public string BadgeID;
    public int Exp;
    public int Count;
    public int NeedLevel;
    public string Advertisement;
    public int State;
}
public class JoinSociatyModel : BaseModel, IIconTips
{
    public const int m_maxApplyCount = 10;

    /// <summary>
    /// -1 means the cost has not been loaded yet.
    /// </summary>
    private int m_createCost = -1;   //创建公会需要钻石
    public static JoinSociatyModel inst
    {
        get
        {
            return Facade.getModuleModel<JoinSociatyController, JoinSociatyModel>();
        }
    }

    public int m_costOfCreate
    {
        get
        {
            // The first read loads createCost from SociatyBaseConfig key "1" and caches it. A
            // negative configured value would be reloaded on every read.
            if (m_createCost < 0)
            {
                var sociatyBase = GameConfig.get<SociatyBaseConfig>("1");
                m_createCost = sociatyBase.createCost;
            }

            return m_createCost;
        }
    }

    public int SelectState = 0;
    public bool IsInFindView = false;
    public bool HadGetAllApplyInfo = false;
    public Dictionary<string, SociatyItemData> SociatyItemDic = new Dictionary<string, SociatyItemData>();
    public Dictionary<string, SociatyItemData> HadApplySociatyDic = new Dictionary<string, SociatyItemData>();

    public int GetIconShowTips(params object[] args)
    {
        // Always reports 0.
        return 0;
    }

    public bool IsVisible()
    {
        // Always visible.
        return true;
    }

    /// <summary>
    /// Empties both the listed and the applied-to dictionaries together.
    /// </summary>
    public void ClearApplyAndItemDic()
    {
        SociatyItemDic.Clear();
        HadApplySociatyDic.Clear();
    }
}
