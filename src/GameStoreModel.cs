/*
 * Holds the player's store state: cached StoreData for each store kind, per-day "checked" flags,
 * and the refresh slot index last matched for each store. GetIconShowTips checks the stores in a
 * fixed order and returns 1 once any open store has reached a refresh slot with no PlayerPrefs
 * record, using IsUpdateTime, which also saves the matched slot index into the index fields.
 * OnAnotherDay resets the flags, and ClearData drops some cached stores. The mystic store counts
 * as open by VIP level or by its time window.
 */
using System;
using UnityEngine;

public class GameStoreModel : BaseModel, IIconTips
{
	public StoreType CurrentStoreType = StoreType.NULL;

	public bool NormalStoreDataChecked = false;
	public bool MysticStoreDataChecked = false;
	public bool ArenaStoreDataChecked = false;
	public bool GuardAthenaStoreDataChecked = false;
	public bool SociatyStoreDataChecked = false;
	public bool ZhaoHuanStoreDataChecked = false;
	public bool CardStoreDataChecked = false;

	/// <summary>
	/// 竞技场想杯是否已经有记录
	/// </summary>
	public bool ScoreStoreDataChecked = false;

	public StoreData NormalStoreData;
	public StoreData MysticStoreData;
	public StoreData ArenaStoreData;
	public StoreData GuardAthenaStoreData;
	public StoreData SociatyStoreData;
	public StoreData SaintArenaStoreData;
	public StoreData TimeLimitStoreData;
	public StoreData ZhaoHuanStoreData;
	public StoreData CardStoreData;

	public int pt_index;
	public int sm_index;
	public int arean_index;
	public int guard_index;
	public int sociaty_index;
	public int areanMore_index;

	public bool alreadyExist = false;
	public float mSociatySale = 1;
	public bool SMShopIsTrigger = false;
	public bool isOpenCommonStore = true;		//当前商店是否出售物品

	/// <summary>
	/// VIP level from which the mystic store stays visible whatever its time window.
	/// </summary>
	public const int VIP_STAY_LV = 6;

	/// <summary>
	/// Resets all checked flags, including the score flag; the cached StoreData objects are kept.
	/// </summary>
	public void OnAnotherDay ()
	{
		NormalStoreDataChecked = false;
		MysticStoreDataChecked = false;
		ArenaStoreDataChecked = false;
		GuardAthenaStoreDataChecked = false;
		SociatyStoreDataChecked = false;
		ZhaoHuanStoreDataChecked = false;
		CardStoreDataChecked = false;

		ScoreStoreDataChecked = false;
	}

	/// <summary>
	/// 神秘商店是否开启
	/// </summary>
	public bool SMStoreOpen {
		get {
			bool showdata = false;
			// At this VIP level the store shows even when MysticStoreData is null.
			if (UserInfoModel.inst.vip >= VIP_STAY_LV) {
				showdata = true;
			} else {
				if (MysticStoreData == null) {
					return false;
				}
				// The end point is SecondsOfDay plus DurationTime, e.g. 36000 + 7200 = 43200; the
				// store counts as open while the value from STime is at most that.
				int stayShowStamp = Utils.StrToInt (MysticStoreData.SecondsOfDay) + MysticStoreData.baseData.DurationTime;
				long configStayDay = STime.getNowDateTotalSeconds ();
				if (configStayDay <= stayShowStamp) {
					showdata = true;
				} else {
					Log.warning ("神秘商店时间已过",
					"停留时间点："+stayShowStamp,
					"当前时间点："+configStayDay);
				}
			}
			return showdata;
		}
	}

	public static GameStoreModel inst {
		get {
			return Facade.getModuleModel<GameStoreController,GameStoreModel> ();
		}
	}

	/// <summary>
	/// Clears only the normal, mystic, arena and guard Athena caches; the other StoreData fields
	/// and the checked flags keep their values.
	/// </summary>
	public void ClearData ()
	{
		CurrentStoreType = StoreType.NULL;
		NormalStoreData = null;
		MysticStoreData = null;
		ArenaStoreData = null;
		GuardAthenaStoreData = null;
	}

	/// <summary>
	/// Check SM store is trigger open.
	/// </summary>
	/// <returns><c>true</c>, if store was checked, <c>false</c> otherwise.</returns>
	public bool CheckSMStoreIsTriggerToOpen (bool isOpen = true, CallBack OnOpenCallBack = null)
	{
		bool showdata = false;
		// Needs the mystery shop unlocked, the store not already open, a pending trigger and no
		// guide running.
		if (FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.MysteryShop, null, null) && !inst.SMStoreOpen && SMShopIsTrigger && !GuideModel.inst.IsGuiding) {
			showdata = true;
			if (isOpen) {
				// The return value reflects only the conditions above, not whether this fetch
				// succeeds; the callback skips the view event if a guide has started meanwhile.
				GameNetBase.getNet<GameStoreNet> ().GetStoreData (StoreType.Mysic, (store) => {
					MysticStoreData = store;
					if (!GuideModel.inst.IsGuiding) {
						if (OnOpenCallBack != null) {
							OnOpenCallBack ();
						}
						GlobalEvent.dispatch (eEventName.StoreOutViewShow);
					}
				});
			}
		}
		else {
			showdata = false;
		}
		return showdata;
	}

	#region IIconTips implementation

	/// <summary>
	/// Stops at the first store that needs a reminder, so the index fields of stores later in the
	/// order are not updated on that call.
	/// </summary>
	public int GetIconShowTips (params object[] args)
	{
		DateTime dt = STime.getNowDateTime ();
		StoreConfig config = GameConfig.get<StoreConfig> ("1");
		if (IsUpdateTime (config, StoreType.Normal, dt))
			return 1;
		config = GameConfig.get<StoreConfig> ("2");
		if (FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.MysteryShop, null, null) && inst.SMStoreOpen) {
			if (IsUpdateTime (config, StoreType.Mysic, dt)) {
				return 1;
			}
		}
		config = GameConfig.get<StoreConfig> ("3");
		if (FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.Arena, null, null)) {
			if (IsUpdateTime (config, StoreType.Arena, dt))
				return 1;
		}
		config = GameConfig.get<StoreConfig> ("4");
		if (FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.GuardianAthena, null, null)) {
			if (IsUpdateTime (config, StoreType.GuardAthena, dt))
				return 1;
		}
		config = GameConfig.get<StoreConfig> ("5");
		// The guild store only counts when the player has a guild name.
		if (FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.Sociaty, null, null) && !ClassStaticEx.IsNullOrEmpty (SociatySystemModel.s_instance.m_sociatyName)) {
			if (IsUpdateTime (config, StoreType.Sociaty, dt)) {
				return 1;
			}
		}
        
		config = GameConfig.get<StoreConfig> ("8");
		// This key has no day or slot part, so the reminder shows until a non-zero value is
		// stored.
		int zhaoHuan = PlayerPrefs.GetInt (UserInfoModel.inst.Uid + "_storeUpdate_" + config.title);
		if (FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.ZhaoHuanStore, null, null) && zhaoHuan == 0) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Scans config.time from last to first for the latest slot whose second of day is at or before
	/// now; e.g. slots {0, 43200, 75600} at 13:00 (46800) give i = 1. Returns true unless that
	/// day's slot already has a positive record, and false before the first slot.
	/// </summary>
	public bool IsUpdateTime (StoreConfig config, StoreType type, DateTime dt)
	{
		int curTimeSeconds = (dt.Hour * 3600 + dt.Minute * 60 + dt.Second);
		string[] times = config.time;
		for (int i = times.Length - 1; i >= 0; i--) {
			if (curTimeSeconds >= times [i].toInt ()) {
				switch (type) {
				case StoreType.Normal:
					pt_index = i;
					break;
				case StoreType.Mysic:
					sm_index = i;
					break;
				case StoreType.Arena:
					arean_index = i;
					break;
				case StoreType.GuardAthena:
					guard_index = i;
					break;
				case StoreType.Sociaty:
					sociaty_index = i;
					break;
				case StoreType.StoreArenaMore:
					areanMore_index = i;
					break;
				}
				int record = PlayerPrefs.GetInt (UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + config.title + i);
				if (record > 0)
					return false;
				return true;
			}
		}
		return false;
	}

	public bool IsVisible ()
	{
		return true;
	}

	#endregion

	/// <summary>
	/// Adding 0.5 before truncating rounds to the nearest integer; e.g. 99 * 0.8 = 79.2, plus 0.5
	/// gives 79.
	/// </summary>
	public int SociatySalePrice (int price)
	{
		//公会特权折扣
		float p = price * mSociatySale + 0.5f;
		return (int)p;
	}
}
