/*
 * Holds the player's title state: owned and newly earned titles keyed by id, the current title,
 * and the stat bonuses those titles grant. InitProp rebuilds the fixed and percentage bonus
 * dictionaries and the affinity total from HadGetTitle and each title's config. The getters read
 * those dictionaries, so they reflect ownership only as of the last InitProp call.
 * UpdateAllFighting asks every non-null role in the bag to refresh its title-type properties.
 */
using System;
using System.Collections.Generic;
using Lorbebex;

/// <summary>
/// 称号数据管理类
/// </summary>
public class TitleModel : BaseModel
{
    /// <summary>
    /// Resolved through Facade on each access rather than cached.
    /// </summary>
    public static TitleModel inst { get { return Facade.getModuleModel<TitleController, TitleModel>(); } }

    /// <summary>
    /// 已获得的称号
    /// </summary>
    public Dictionary<string, int> HadGetTitle = new Dictionary<string, int>();
    /// <summary>
    /// 新获得的称号
    /// </summary>
    public Dictionary<string, int> NewGetTitle = new Dictionary<string, int>();

    /// <summary>
    /// 当前称号
    /// </summary>
    public string CurShowTitle = "";
    /// <summary>
    /// An empty CurShowTitle gives 0; otherwise the string is parsed as a number.
    /// </summary>
    public int CurTitle
    {
        get
        {
            if (string.IsNullOrEmpty(CurShowTitle))
                return 0;
            else
                return CurShowTitle.ToInt();
        }
    }

    /// <summary>
    /// 是否有可领取称号
    /// </summary>
    /// <returns></returns>
    public bool IsRedPoint()
    {
        return NewGetTitle.Count > 0;
    }


    /// <summary>
    /// 玩家属性(只保存固定属性)
    /// </summary>
    public Dictionary<string, double> PropDic = new Dictionary<string, double>();
    /// <summary>
    /// 玩家属性(只保存百分比属性)
    /// </summary>
    public Dictionary<string, double> PropPercentDic = new Dictionary<string, double>();

    /// <summary>
    /// 获得称号属性加成
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public double GetPropAdd(string id)
    {
        // Reads only the percentage dictionary; fixed bonuses come from GetTitleAddProp.
        if (PropPercentDic.ContainsKey(id))
            return PropPercentDic[id];
        else
            return 0;
    }

    /// <summary>
    /// 亲密度
    /// </summary>
    public double Liking = 0;

    /// <summary>
    /// 获取属性
    /// </summary>
    public void InitProp()
    {
        // Everything is cleared first so a rebuild does not add onto the previous totals.
        PropDic.Clear();
        PropPercentDic.Clear();
        Liking = 0;
        foreach (string id in HadGetTitle.Keys)
        {
            TitleConfig con = GameConfig.get<TitleConfig>(id);
            if (con == null)
            {
                continue;
            }
            Liking += con.liking.ToDouble();
            if (con.props == null)
            {
                // Titles with no props add only their affinity.
                continue;
            }
            for (int i = 0; i < con.props.Length; i++)
            {
                // Each prop entry is a pair of property key and value string.
                GetProp(con.props[i][0], con.props[i][1]);
            }
        }
    }

    /// <summary>
    /// 根据情况 分固定属性和百分比属性 加入到字典中
    /// </summary>
    /// <param name="key"></param>
    /// <param name="str"></param>
    void GetProp(string key, string str)
    {
        double val=0;
        // A value like "5%" is cut at the percent sign and stored as 0.05 in the percentage
        // dictionary, while "20" goes to the fixed dictionary as 20; equal keys from several
        // titles are summed.
        if (str.Contains("%"))
        {
            string[] arr = str.Split(new char[] { '%' });
            val = arr[0].ToDouble() / 100;
            if (!PropPercentDic.ContainsKey(key))
                PropPercentDic.Add(key, val);
            else
                PropPercentDic[key] += val;
        }
        else
        {
            val = str.ToDouble();
            if (!PropDic.ContainsKey(key))
                PropDic.Add(key, val);
            else
                PropDic[key] += val;
        }
    }

    public double GetTitleAddProp(string id, bool isPercent)
    {
        double num = 0;
        // A missing key gives 0 in either dictionary.
        if(isPercent)
        {
            if (PropPercentDic.ContainsKey(id))
                num = PropPercentDic[id];
        }
        else
        {
            if (PropDic.ContainsKey(id))
                num = PropDic[id];
        }
        return num;
    }

    public void UpdateAllFighting()
    {
        List<RoleData> list = BagModel.inst.GetAllRoleDataInBag(0);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
                list[i].OnUpdateProp(Def.ePropType.Title);
        }
    }
}
