/*
 * Holds the client state for the snowman event: its time window, the shared snowman total
 * (allCount), the player's throw count, the progress stages, a capped queue of rolling tip
 * strings, award lists and rank users. The views reach it through inst. The red point checks
 * combine claimable progress stages, claimable integral awards and the bag count of the snowball
 * item. Stages are appended with SetProgress in the order they are supplied, and a stage's list
 * position is what GetProgressBy pages by, in groups of MAX_PROGRESS_COUNT.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SnowmanModel : BaseModel
{
    /// <summary>
    /// 获取介绍的最大进度条数量
    /// </summary>
    public const byte MAX_PROGRESS_COUNT = 4;

    /// <summary>
    /// Passed to getNowDateTime here and subtracted from the remaining time in
    /// SnowmanView.ChangeItemRedPoint; at 0 it changes neither result.
    /// </summary>
    public const short LIMIT_TIME = 0;

    public int actSid{ get; set; }

    public DateTime startTime{ get; set; }

    public DateTime overTime{ get; set; }
    // 活动剩余雪人数量
    public int allCount{ get; set; }
    // 自己投掷雪人打怪的次数
    public int playerCount{ get; set; }

    List<SnowmanProData> mProgress;

    Queue<string> mRolls;

	public List<MagicMirAwardData> rankList;
	public List<MagicMirAwardData> awardList;

    /// <summary>
    /// A value above 0 is shown as the player's rank. Otherwise SmanRankWidget shows the
    /// not-in-rank text.
    /// </summary>
    public int rankCount = 0;

    public List<MYRankData> rankUsers;

    public string SnowballSid { get; set; }

    /// <summary>
    /// Resolved through Facade on every access rather than cached.
    /// </summary>
    public static SnowmanModel inst {
        get {
            return Facade.getModuleModel<SnowmanController, SnowmanModel> ();
        }
    }

    public SnowmanModel () : base()
    {
        actSid = 0;
        allCount = 0;
        rankCount = 0;
        playerCount = 0;
        SnowballSid = "3704";
        mRolls = new Queue<string> ();
        rankList = new List<MagicMirAwardData>();
        awardList = new List<MagicMirAwardData>();
        mProgress = new List<SnowmanProData> ();
        rankUsers = new List<MYRankData> ();
    }

    #region red point

    //检测红点
    public bool CheckRedPoint ()
    {
        if (CheckAwardRedPoint ())
            return true;
        if (CheckItemRedPoint ())
            return true;
        return false;
    }

    public bool CheckAwardRedPoint ()
    {
        if (CanGetProgressAward ())
            return true;
        if (CanGetIntegralAward ())
            return true;
        return false;
    }

    /// <summary>
    /// Only while the event has time left: true when the bag holds more than 20 of the SnowballSid
    /// item, and a missing item counts as 0.
    /// </summary>
    public bool CheckItemRedPoint ()
    {
        if (GetCloseTime () > 0f) {
            int count = 0;
			ItemData data = BagModel.inst.GetItemBySid (SnowballSid);
			if (data != null) {
				count = data.count;
			}
            return count > 20;
        }
        return false;
    }

    #endregion red point

    #region info

    /// <summary>
    /// 检测雪人活动是否开启
    /// </summary>
    /// <returns>The open.</returns>
    public bool IsOpen ()
    {
        // Open over the half-open interval [startTime, overTime), so the event counts as closed at
        // exactly overTime.
        DateTime now = STime.getNowDateTime (0);
        if (startTime <= now && now < overTime)
            return true;
        return false;
    }

    /// <summary>
    /// 获取活动关闭时间，小于等于0即为已经关闭
    /// </summary>
    /// <returns>The close time.</returns>
    public float GetCloseTime ()
    {
        float time = 0f;
        DateTime now = STime.getNowDateTime (LIMIT_TIME);
        if (overTime > now)
            time = (float)(overTime - now).TotalSeconds;
        return time;
    }

    #endregion info

    #region snow man progress

    /// <summary>
    /// Returns the first stage whose [min, max) range contains progress. If none matches, the loop
    /// ends holding the last stage, so the result is null only for an empty list. Example: with
    /// stages [0,10) and [10,30), progress 50 returns the second stage.
    /// </summary>
    public SnowmanProData GetProgress (int progress)
    {
        SnowmanProData result = null;
        for (int i = 0; i < mProgress.Count; i++) {
            result = mProgress [i];
            if (result.baseConfig.min <= progress && progress < result.baseConfig.max) {
                break;
            }
        }
        return result;
    }

    public SnowmanProData GetFirstProgress ()
    {
        if (mProgress.Count > 0)
            return mProgress [0];
        return null;
    }

    public List<SnowmanProData> GetProgress ()
    {
        return mProgress;
    }

    public int GetProgressCount ()
    {
        return mProgress.Count;
    }

    public void ProgressClear ()
    {
        mProgress.Clear ();
    }

    public void SetProgress (SnowmanProData data)
    {
        mProgress.Add (data);
    }

    /// <summary>
    /// Marks the stage with this sid as claimed; an unknown sid is ignored.
    /// </summary>
    public void CheckProgressGet (string sid)
    {
        SnowmanProData data = mProgress.Find (k => k.sid.Equals (sid));
        if (data != null)
            data.isGet = true;
    }

    /// <summary>
    /// Gets the progress by.
    /// 每次拿 MAX_PROGRESS_COUNT条进度
    /// </summary>
    /// <returns>The progress by.</returns>
    public List<SnowmanProData> GetProgressBy ()
    {
        int count = MAX_PROGRESS_COUNT;
        if (mProgress.Count < count) {
            return mProgress;
        } else {
            int index = -1;
            for (int i = 0; i < mProgress.Count; i++) {
                if (!mProgress [i].isGet) {
                    index = i;
                    break;
                }
            }
            if (index < 0) {
                return mProgress.GetRange (mProgress.Count - count, count);
            } else {
                int step = index / count;
                step = MAX_PROGRESS_COUNT * step;
                if (step + count > mProgress.Count)
                    return mProgress.GetRange (step, mProgress.Count - step);
                else
                    return mProgress.GetRange (step, count);
            }
        }
    }

    /// <summary>
    /// True when no stage is left unclaimed, which includes an empty list.
    /// </summary>
    public bool IsProgressGetOver ()
    {
        SnowmanProData data = mProgress.Find (k => k.isGet.Equals (false));
        if (data == null)
            return true;
        return false;
    }

    /// <summary>
    /// Matches the stage's index field, not its position in the list.
    /// </summary>
    public SnowmanProData GetProgressWithIndex (int index)
    {
        SnowmanProData data = mProgress.Find (k => k.index.Equals (index));
        return data;
    }

    /// <summary>
    /// Needs a non-empty list, because the indexer throws on an empty one.
    /// </summary>
    public SnowmanProData GetLastProgress ()
    {
        return mProgress [mProgress.Count - 1];
    }

    /// <summary>
    /// True if any unclaimed stage has a max that allCount has reached, the same test as
    /// SnowmanProData.CanGet(allCount).
    /// </summary>
    public bool CanGetProgressAward ()
    {
        for (int i = 0; i < mProgress.Count; i++) {
            if (!mProgress [i].isGet && allCount >= mProgress [i].baseConfig.max)
                return true;
        }
        return false;
    }

    #endregion snow man progress

    #region roll

    /// <summary>
    /// Keeps at most 20 tips; adding a 21st drops the oldest one first.
    /// </summary>
    public void AddRoll (string data)
    {
        if (mRolls.Count >= 20) {
            mRolls.Dequeue ();
        }
        mRolls.Enqueue (data);
    }

    /// <summary>
    /// Removes the tip it returns, and returns null when the queue is empty.
    /// </summary>
    public string GetNewRoll ()
    {
        if (mRolls.Count > 0)
            return mRolls.Dequeue ();
        return null;
    }

    public int GetRollCount ()
    {
        return mRolls.Count;
    }

    #endregion roll

    #region integral reward
	public void CheckAwardGet(string sid)
	{
		MagicMirAwardData data = awardList.Find (k => k.sid.Equals (sid));
		if (data != null)
			data.isGet = true;
	}

	/// <summary>
	/// Each award's sid, converted by ToInt, is the throw count it needs. An unclaimed award whose
	/// number playerCount has reached makes this true.
	/// </summary>
	public bool CanGetIntegralAward()
	{
		for(int i = 0;i < awardList.Count; i++)
		{
			if (!awardList [i].isGet && playerCount >= awardList[i].sid.ToInt())
				return true;
		}
		return false;
	}
	#endregion

}

public class SnowmanProData
{
	public bool isGet;
	public string sid;
	public int index;
    public SnowmanProgressConfig baseConfig;
    public List<AwardData> awards;

    /// <summary>
    /// The stage's range and config are loaded from GameConfig by sid; the stage starts unclaimed
    /// with no awards.
    /// </summary>
    public SnowmanProData (string id, int ind)
    {
        sid = id;
        index = ind;
        isGet = false;
        awards = new List<AwardData>();
        baseConfig = GameConfig.get<SnowmanProgressConfig>(sid);
    }

    public bool CanGet (int count)
    {
        if (!isGet && count >= baseConfig.max)
            return true;
        return false;
    }
}
