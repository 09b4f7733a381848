/*
 * Holds the New Year activity state that NewYearActsNet fills: the parent activity, the
 * sub-activity list, day-grouped previews and per-activity exchange lists. isOpen and
 * CheckRedPoint answer queries against that state.
 */
using System.Collections.Generic;

public class NewYearActsModel : BaseModel
{
    public static NewYearActsModel Inst
    {
        get { return Facade.getModuleModel<NewYearActsController, NewYearActsModel>(); }
    }
    public List<ActivityData> m_ActList = new List<ActivityData>();
    public ActivityData m_ActData;

    public Dictionary<long, List<ActPreviewData>> previewDataDic = new Dictionary<long, List<ActPreviewData>>();
    /// <summary>
    /// Open only strictly inside the window: a start of 100 with operationTime 50 gives true for
    /// now from 101 to 149.
    /// </summary>
    public bool isOpen()
    {
        if (m_ActData == null) return false;
        long endtime = m_ActData.startTime + m_ActData.operationTime;
        if (m_ActData.startTime < STime.getNowUnixTime() && endtime > STime.getNowUnixTime())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Stays null until an exchange activity is live, and CheckRedPoint returns false while it is
    /// null.
    /// </summary>
    public Dictionary<int, BetterList<ActivityExChangeData>> m_ExchangeDic;
    /// <summary>
    /// For each open exchange activity not yet keyed, adds the list ActivityModel holds for it.
    /// Existing entries are not replaced.
    /// </summary>
    void GetExchangeData()
    {
        for (int i = 0; i < m_ActList.Count; i++)
        {
            var tmp = m_ActList[i];
            if (tmp.type == "active_exchange" && tmp.isOpen)
            {
                if (!m_ExchangeDic.ContainsKey(tmp.id)
                    && ActivityModel.inst.activityHash.ContainsKey(tmp.id))
                {
                    BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)ActivityModel.inst.activityHash[tmp.id].obj;
                    m_ExchangeDic.Add(tmp.id, list);
                }
            }
        }
    }

    /// <summary>
    /// ars[0] true checks every exchange list, and false checks only the id in ars[1], so an
    /// unknown id gives false. The result is true when some entry has stock left (surplusCount &gt;
    /// 0) and its need is met.
    /// </summary>
    public bool CheckRedPoint(params object[] ars)
    {
        if (m_ExchangeDic == null) return false;
        GetExchangeData();
        Dictionary<int, BetterList<ActivityExChangeData>> dic = new Dictionary<int, BetterList<ActivityExChangeData>>();
        int key = 0;
        if ((bool)ars[0])
        {
            dic = m_ExchangeDic;
        }
        else
        {
            key = (int)ars[1];
            if (m_ExchangeDic.ContainsKey(key) && m_ExchangeDic[key] != null)
            {
                dic.Clear();
                dic.Add(key, m_ExchangeDic[key]);
            }
        }
        foreach (var item in dic)
        {
            if (item.Value == null) continue;
            for (int j = 0; j < item.Value.size; j++)
            {
                if (item.Value[j].surplusCount > 0 &&
                    ActivityModel.inst.CheckNeedOk(item.Value[j].need, false))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
public class ActPreviewData
{
    public string id;
    public string type;
    public string name;
    public string icon;
    public string desc;
    public long startTime;
    public long lastTime;
    public long getTime;
    public long resultTime;
    public List<AwardData> awardList = new List<AwardData>();
}
