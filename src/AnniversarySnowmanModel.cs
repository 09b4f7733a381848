/*
 * Holds the snowball event state. It covers the time window, the server-wide total (allCount), the
 * player's own count (playerCount), progress stages, point awards, ranking data and a queue of
 * roll messages. Stages are kept in mProgress in the order SetProgress adds them. Lookups match
 * them by [min, max) ranges on allCount, and they are shown in blocks of MAX_PROGRESS_COUNT.
 * Red-dot checks combine two things: awards whose threshold is reached but not yet claimed, and
 * the bag count of the snowball item while time remains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 雪人圣诞模型
/// </summary>
public class AnniversarySnowmanModel : BaseModel{

	/// <summary>
	/// 每5个为一阶段
	/// </summary>
	public const byte MAX_PROGRESS_COUNT = 5;

	public const short LIMIT_TIME = 0;

	public ActivityData activeData;

	List<AnniversarySnowmanProData> mProgress;
	/// <summary>
	/// Roll messages, capped at 20 by AddRoll.
	/// </summary>
	Queue<string> mRolls;
	/// <summary>
	/// 活动表
	/// </summary>
	public int actSid { get; set; }

	/// <summary>
	/// 活动开始时间戳
	/// </summary>
	/// <value>The start time.</value>
	public DateTime startTime { get; set; }
	/// <summary>
	/// 活动结束时间戳
	/// </summary>
	public DateTime overTime { get; set; }
	public string SnowballSid{ get; set; } 
	/// <summary>
	/// 活动奉献雪球总数
	/// </summary>
	public int allCount{ get; set; } 
	/// <summary>
	/// 排名
	/// </summary>
	public List<MagicMirAwardData> rankList;
	/// <summary>
	/// 个人总计雪球
	/// </summary>
	public List<MagicMirAwardData> awardList;
	/// <summary>
	/// 城堡雪球活动个人可投入数量
	/// </summary>
	/// <value>The player count.</value>
	public int playerCount{ get; set; } 
	/// <summary>
	/// 全服进度表中的排名
	/// </summary>
	public int rankCount;
	public List<MYRankData> rankUsers;
	public static AnniversarySnowmanModel inst{
		get{					
			return Facade.getModuleModel<AnniversarySnowmanController,
			AnniversarySnowmanModel>();					
		}
	}

	public AnniversarySnowmanModel(){
		actSid = 0;
		allCount = 0;
		rankCount = 0;
		playerCount = 0;
		// Default item sid that CheckItemRedPoint looks up in the bag.
		SnowballSid = "3704";
		mRolls = new Queue<string> ();
		rankList = new List<MagicMirAwardData> ();
		awardList = new List<MagicMirAwardData> ();
		mProgress = new List<AnniversarySnowmanProData> ();
		rankUsers = new List<MYRankData>();
	}

	public bool CheckRedPoint(){
		if (CheckAwardRedPoint ()) return true;
		if (CheckItemRedPoint()) return true;
		return false;
	}

	public bool CheckAwardRedPoint(){
		if (CanGetProgressAward ()) return true;
		if (CanGetIntegralAward()) return true;
		return false;
	}

	public bool CheckItemRedPoint(){
		// The item dot shows only while the event still has time left and the bag holds more than
		// 20 snowballs; exactly 20 gives false.
		if(0 < GetCloseTime()){
			int count = 0;
			ItemData item = BagModel.inst.GetItemBySid (SnowballSid);
			if (item != null) count = item.count;
			return count > 20;
		}else return false;
	}

	public bool IsOpen(){
		DateTime now = STime.getNowDateTime ();
		// Open is a half-open window: it includes startTime and excludes overTime.
		if (startTime <= now && now < overTime) return true;
		else return false;
	}

	public float GetCloseTime(){
		float ct = 0f;
		DateTime now = STime.getNowDateTime();
		if(overTime > now)
			ct = (float)(overTime - now).TotalSeconds;
		return ct;
	}

	public AnniversarySnowmanProData GetProgress(int progress){
		AnniversarySnowmanProData da = null;
		// Scans in list order for the first stage with min <= progress < max. For example, with
		// ranges [0,100) and [100,200), a progress of 150 picks the second. If nothing matches,
		// such as a progress past the last max, the loop ends holding the last element. It returns
		// null only when the list is empty.
		for (int i = 0; i < mProgress.Count; i++) {
			da = mProgress[i];
			if(da.baseConfig.min <= progress && progress < da.baseConfig.max){
				break;
			}
		}
		return da;
	}

	public AnniversarySnowmanProData GetFirstProgress(){
		if (mProgress.Count > 0) return mProgress [0];
		else return null;
	}

	public List<AnniversarySnowmanProData> GetProgress(){
		return mProgress;
	}

	public int GetProgressCount(){
		return mProgress.Count;
	}

	public void ProgressClear(){
		mProgress.Clear ();
	}

	public void SetProgress(AnniversarySnowmanProData data){
		mProgress.Add (data);
	}

	public void CheckProgressGet(string sid){
		AnniversarySnowmanProData da = mProgress.Find (k => k.sid.Equals (sid));
		if (da != null) da.isGet = true;
	}

	public List<AnniversarySnowmanProData> GetProgressBy(){
		// Returns the block of up to five stages that contains the first unclaimed stage. With 12
		// stages and the first unclaimed at position 7, one = 7/5*5 = 5, giving positions 5–9.
		// With the first unclaimed at 11, one = 10 and only 2 remain, giving positions 10–11. If
		// every stage is claimed, the last five are returned. Fewer than five stages returns the
		// whole list.
		int dec = MAX_PROGRESS_COUNT;
		if (mProgress.Count < dec)
		{
			return mProgress;	
		}
		int getIndex = -1;
		for (int i = 0; i < mProgress.Count; i++) {
			if(!mProgress[i].isGet){
				getIndex = i;
				break;
			}
		}
		if (getIndex < 0)
		{
			return mProgress.GetRange (mProgress.Count - dec, dec);	
		}
		int one = getIndex / dec;
		one = dec * one;
		if(one + dec > mProgress.Count)
			return mProgress.GetRange( one , mProgress.Count - one );
		else return mProgress.GetRange (one, dec);
	}

	public bool IsProgressGetOver(){
		AnniversarySnowmanProData da = mProgress.Find (k => k.isGet.Equals (false));
		if (da == null) return true;
		else return false;
	}

	public AnniversarySnowmanProData GetProgressWithIndex(int index){
		AnniversarySnowmanProData da = mProgress.Find (k => k.index.Equals (index));
		return da;
	}

	public AnniversarySnowmanProData GetLastProgress(){
		// Requires at least one stage; an empty list makes the indexer throw.
		return mProgress [mProgress.Count - 1];
	}

	public bool CanGetProgressAward(){
		for (int i = 0; i < mProgress.Count; i++) {
			// A stage is claimable once the server-wide total reaches its max and it has not been
			// claimed yet.
			if(!mProgress[i].isGet && allCount >= mProgress[i].baseConfig.max)
				return true;
		}
		return false;
	}

	public void AddRoll(string data){
		// Drops the oldest message before adding, so at most 20 are kept.
		if(mRolls.Count >= 20){
			mRolls.Dequeue();
		}
		mRolls.Enqueue (data);
	}

	public string GetNewRoll(){
		if (mRolls.Count > 0)
			return mRolls.Dequeue ();
		else return null;
	}

	public int GetRollCount(){
		return mRolls.Count;
	}

	public void CheckAwardGet(string sid){
		MagicMirAwardData da = awardList.Find (k => k.sid.Equals (sid));
		if (da != null) da.isGet = true;
	}

	public bool CanGetIntegralAward(){
		for (int i = 0; i < awardList.Count; i++) {
			// Each award's sid is parsed as the point threshold. For example, sid "100" with
			// playerCount 150 is claimable unless isGet is already set.
			if(!awardList[i].isGet && playerCount >= ClassStaticEx.ToInt(awardList[i].sid))
				return true;
		}
		return false;
	}
}

public class AnniversarySnowmanProData{
	public bool isGet;
	public string sid;
	public int index;
	public AnniversarySnowmanProgressConfig baseConfig;
	public List<AwardData> awards;

	/// <summary>
	/// The stage's range and rewards config is loaded by sid at construction.
	/// </summary>
	public AnniversarySnowmanProData(string id, int ind){
		sid = id;
		index = ind;
		isGet = false;
		awards = new List<AwardData> ();
		baseConfig = GameConfig.get<AnniversarySnowmanProgressConfig> (sid);	
	}

	public bool CanGet(int count){
		if (!isGet && count >= baseConfig.max) return true;
		else return false;
	}

}
