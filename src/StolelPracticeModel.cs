/*
 * Model for a fixed-point shooting activity, holding play counts, scores, rank and award lists,
 * activity times, and claimed-award flags keyed by score threshold. FindPoint places each new
 * target at a random position inside a given area, retrying until none of the new point's four
 * corners falls inside an already placed point, and records it so later points avoid it.
 * ClearPoint and ClearAllPoint release those slots. CheckAwardRedPoint and IsVisible feed
 * GetIconShowTips, which returns 1 when the activity window is open and either plays remain or a
 * reached award is unclaimed. inst fetches the instance registered through
 * StolelPracticeController.
 */
using UnityEngine;
using System.Collections.Generic;

//定点投篮资源
public class StolelPracticeModel : BaseModel, IIconTips
{
    public bool pauseGame = false;          // 游戏开始暂停
    public int playCount = 0;               // 可游戏次数
    public int maxPlayCount = 0;            // 游戏最大次数       
    public int touchCount = 0;              // 出现点个数
    public int doubleHitOldCount = 0;       // 双区域点击 
    public int integralCount = 0;           // 积分
    public int integralOldCount = 0;        // 前一次积分
    public int integralMaxCount = 0;        // 最高分
    private List<SPPointData> mPointList;   // 点位置数据
    /// <summary>
    /// Keyed by an award's need score rather than its position in awardList; a missing key counts
    /// as not claimed.
    /// </summary>
    private Dictionary<int, bool> mGetDic;    // 积分奖励
    public List<SPRankData> rankList;       // 排行榜
    public List<SPAwardData> awardList = new List<SPAwardData>();   // 奖励数据
    public ActivityData activityData;       // 活动数据
    public System.DateTime endTime;         // 活动结束时间
    public System.DateTime startTime;       // 活动开启时间
    public StolelPracticeModel()
    {
        pauseGame = false;
        playCount = 0;
        touchCount = 0;
        integralCount = 0;
        integralOldCount = 0;
        integralMaxCount = 0;
        doubleHitOldCount = 0;
        mPointList = new List<SPPointData>();
        mGetDic = new Dictionary<int, bool>();
        rankList = new List<SPRankData>();
        awardList = new List<SPAwardData>();
    }

    public static StolelPracticeModel inst
    {
        get { return Facade.getModuleModel<StolelPracticeController, StolelPracticeModel>(); }
    }

    /// <summary>
    /// 是否领取了奖励
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsGet(int id)
    {
        if (mGetDic.ContainsKey(id))
            return mGetDic[id];
        return false;
    }

    /// <summary>
    /// 添加到领取
    /// </summary>
    /// <param name="id"></param>
    public void AddToGet(int id)
    {
        if (mGetDic.ContainsKey(id))
            mGetDic[id] = true;
        else
            mGetDic.Add(id, true);
    }

    /// <summary>
    /// 清除到领取
    /// </summary>
    public void ClearGet()
    {
        mGetDic.Clear();
    }

    /// <summary>
    /// 查询position数据
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public SPPointData FindPoint(Vector2 size)
    {
        bool find = true;
        Vector3 newPos = new Vector3();
        SPPointData point = new SPPointData(touchCount);
        // The area is shrunk by one diameter on each axis, so a centre drawn within half the
        // remaining size keeps the whole circle inside the original area. For example, a 600x400
        // area with radius 20 gives centres in x -280..280 and y -180..180.
        int pointdistance = point.baseConfig.circleRadius * 2;
        size.x -= pointdistance;
        size.y -= pointdistance;
        while (find)
        {
            newPos.x = UnityEngine.Random.Range(-size.x / 2, size.x / 2);
            newPos.y = UnityEngine.Random.Range(-size.y / 2, size.y / 2);
            point.pos = newPos;
            // Loops until a free spot is found; the same point object is reused, and only its pos
            // changes between tries.
            find = CheckInOther(point);
        }
        mPointList.Add(point);
        return point;
    }

    /// <summary>
    /// 防止位置出现同区域重叠
    /// </summary>
    /// <returns></returns>
    public bool CheckInOther(SPPointData point)
    {
        for (int i = 0; i < mPointList.Count; i++)
        {
            // Overlap is judged only by whether any of the new point's four corner positions lies
            // inside an existing point.
            if (mPointList[i].InMy(point.leftTopPos) || mPointList[i].InMy(point.leftDownPos)
                || mPointList[i].InMy(point.rightTopPos) || mPointList[i].InMy(point.rightDownPos))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 清除失败的数据
    /// </summary>
    /// <param name="point"></param>
    public void ClearPoint(SPPointData point)
    {
        if (mPointList.Contains(point))
            mPointList.Remove(point);
    }

    /// <summary>
    /// 清除所有数据
    /// </summary>
    public void ClearAllPoint()
    {
        mPointList.Clear();
    }

    /// <summary>
    /// 点位数据数量
    /// </summary>
    /// <returns></returns>
    public int GetPointCount()
    {
        return mPointList.Count;
    }

    /// <summary>
    /// 获取对应的数据信息
    /// </summary>
    /// <returns></returns>
    private StolelPracticePointConfig GetPointConfig()
    {
        Dictionary<string, ConfigData> data = Config.getConfig<StolelPracticePointConfig>();
        StolelPracticePointConfig[] da = new StolelPracticePointConfig[data.Values.Count];
        int index = 0;
        foreach (ConfigData item in data.Values)
            da[index++] = item as StolelPracticePointConfig;
        // Returns the first config whose min..max range contains touchCount; if none matches, the
        // last entry in the dictionary's value order is used.
        for (int i = 0; i < da.Length; i++)
        {
            if (da[i].min <= touchCount && touchCount <= da[i].max)
            {
                return da[i];
            }
        }
        return da[da.Length - 1];
    }

    /// <summary>
    ///  检查奖励红点
    /// </summary>
    public bool CheckAwardRedPoint()
    {
        int need;
        for (int i = 0; i < awardList.Count; i++)
        {
            need = awardList[i].need;
            if (integralCount >= need)
            {
                // A reached threshold counts as unclaimed when it is absent from mGetDic or stored
                // as false; together the two branches equal !IsGet(need).
                if (mGetDic.ContainsKey(need) && !mGetDic[need])
                    return true;
                else if(!mGetDic.ContainsKey(need))
                    return true;
            }
        }
        return false;
    }

    #region IIcon Tips

    public int GetIconShowTips(params object[] args)
    {
        if (IsVisible() && (this.playCount > 0 || CheckAwardRedPoint()))
        {
            return 1;
        }
        return 0;
    }

    #endregion
    public bool IsVisible()
    {
        if (activityData != null)
        {
            // The window includes startTime and excludes endTime. activityData must be non-null,
            // although only the two stored times are compared here.
            System.DateTime now = STime.getNowDateTime(0);
            if (startTime <= now && now < endTime)
                return true;
        }
        return false;
    }
}
