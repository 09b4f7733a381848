/*
 * Runs one archery round. Init builds the spawn queues from the scene configs and hooks the shoot,
 * hit and dispose events. Update then releases queued balloons as their times come due and ticks
 * every live arrow, balloon and buff. Arrows and balloons are either reused from per-id pools or
 * loaded asynchronously. The script type named in each config is instantiated and bound to the
 * loaded GameObject. Normal and special balloons are timed from m_StartTime, fire balloons from
 * m_FireTime. PauseRecoverTime shifts all of these clocks by the paused span, so that paused time
 * is not counted.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArcheryManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake and returned by Init, so Awake must run before Init; DestroyThis sets it back
	/// to null.
	/// </summary>
	public static ArcheryManager Inst;
	/// <summary>
	/// 人物Root UI
	/// </summary>
	public Transform roleRoot;
	/// <summary>
	/// 箭矢Root UI
	/// </summary>
	public Transform arrowRoot;
	/// <summary>
	/// 5个位置的气球Root UI
	/// </summary>
	public Transform[] balloonRoot;

	/// <summary>
	/// 配置表数据
	/// </summary>
	public ArcherySceneConfig DB;
	/// <summary>
	/// Only assigned when InitSpecialBalloon receives a non-null config.
	/// </summary>
	public ArcherySceneConfig SpecialDB;
	/// <summary>
	/// Assigned by InitFireBalloon, which can run in the middle of a round.
	/// </summary>
	public ArcherySceneConfig FireDB;

	public ArcheryRole m_ArcheryRole;
	/// <summary>
	/// 箭矢列表
	/// </summary>
	public List<ArcheryArrow> m_ArrowList;
	/// <summary>
	/// Buff列表
	/// </summary>
	public List<ArcheryBuff> m_BuffList;
	/// <summary>
	/// 场景中所有气球
	/// </summary>
	public List<ArcheryBalloon> m_CurBalloonList;
	/// <summary>
	/// 气球ID
	/// </summary>
	public List<string> m_BalloonIDs;
	/// <summary>
	/// 气球出现延时时间
	/// </summary>
	public List<float> m_BalloonTime;
	/// <summary>
	/// 特殊血量后 所有气球
	/// </summary>
	public List<string> m_SpecialBalloon;
	/// <summary>
	/// Sorted spawn times, paired by index with m_SpecialBalloon and measured from m_StartTime.
	/// </summary>
	public List<float> m_SpecialBalloonTIme;
	/// <summary>
	/// 火焰后所有气球
	/// </summary>
	public List<string> m_FireBalloon;
	/// <summary>
	/// Sorted spawn times, paired by index with m_FireBalloon but measured from m_FireTime rather
	/// than m_StartTime.
	/// </summary>
	public List<float> m_FireBalloonTime;
	/// <summary>
	/// 气球对象池
	/// </summary>
	public Dictionary<string, List<GameObject>> m_BalloonObj;
	/// <summary>
	/// 箭矢对象池
	/// </summary>
	public Dictionary<string, List<GameObject>> m_ArrowObj;

	/// <summary>
	/// While false, Update only samples the clock, so pause arithmetic still sees the current time.
	/// </summary>
	bool m_UpdateFlag = false;

	/// <summary>
	/// 当前时间
	/// </summary>
	float m_CurrentTime;
	/// <summary>
	/// Reference point for m_PastTime; pushed forward by fire mode and by resuming from pause.
	/// </summary>
	float m_StartTime;
	/// <summary>
	/// 总时间
	/// </summary>
	float m_TotalTime;
	/// <summary>
	/// 计时
	/// </summary>
	public float m_PastTime;

	/// <summary>
	/// Time at which fire mode began; the fire balloon delays are counted from here.
	/// </summary>
	float m_FireTime;
	/// <summary>
	/// Set when an arrow is actually loaded, and compared against the arrow's coolDown in
	/// CreateArrow.
	/// </summary>
	float m_LastShootTime;

	public int m_ComboCount;

	System.Random random;

	public ArcheryEvent m_ArcheryEvent;

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	public void Awake()
	{
		Inst = this;
	}

	/// <summary>
	/// 射箭系统初始化
	/// </summary>
	public ArcheryManager Init(Transform root, ArcherySceneConfig configData,ArcherySceneConfig specialCfgData = null)
	{

		roleRoot = root.Find("RoleRoot");
		arrowRoot = root.Find("ArrowRoot");
		Transform balloonRooRT = root.Find("BalloonRoot");
		// The array is sized from the child count, and children are looked up by the names
		// Balloon_1 to Balloon_n. Slot i holds Balloon_{i+1}, or null if no child has that name.
		balloonRoot = new Transform[balloonRooRT.childCount];
		for (int i = 0; i < balloonRooRT.childCount; i++) {
			string path = string.Format ("Balloon_{0}", i + 1);
			balloonRoot [i] = balloonRooRT.Find (path);
		}

		m_ComboCount = 0;

		SetUpdateFlag (true);
		m_ArcheryEvent = new ArcheryEvent ();

		m_ArrowList = new List<ArcheryArrow> ();

		m_CurBalloonList = new List<ArcheryBalloon> ();
		m_BalloonTime = new List<float> ();
		m_BalloonIDs = new List<string> ();

		m_BuffList = new List<ArcheryBuff> ();

		m_SpecialBalloon = new List<string>();
		m_SpecialBalloonTIme = new List<float> ();

		m_FireBalloon = new List<string>();
		m_FireBalloonTime = new List<float> ();

		m_BalloonObj = new Dictionary<string, List<GameObject>> ();
		m_ArrowObj = new Dictionary<string, List<GameObject>> ();

		DB = configData;

		m_TotalTime = ArcheryModel.Inst.m_TotalTime;

		SetStartTime();

		// Seeded from the current unix time, so each round rolls a different balloon order and
		// position.
		random = new System.Random ((int)STime.getNowUnixTime ());

		ArcheryRoleConfig RoleConfigData = Config.get<ArcheryRoleConfig> ("Main");
		m_ArcheryRole = ArcheryRole.Inst.Init(roleRoot,RoleConfigData);

		InitBalloon ();

		InitSpecialBalloon (specialCfgData);

		InitEvent ();

		// Returns the instance stored by Awake, not necessarily this.
		return Inst;
	}

	public void Update()
	{
		// Sampled before the pause check, so PauseRecoverTime can measure the length of the pause
		// on resume.
		m_CurrentTime = Time.fixedTime;

		if (!m_UpdateFlag) {
			return;
		}
		// Per frame, each queue releases at most one balloon whose time is due. Several balloons
		// due on the same frame come out over consecutive frames.
		m_PastTime = m_CurrentTime - m_StartTime;


		// Times and ids are consumed together from the front. Because the times are sorted, only
		// the head ever needs checking.
		if (m_BalloonTime.Count > 0) {
			float t = m_BalloonTime [0];
			if (t <= m_PastTime) {
				m_BalloonTime.RemoveAt (0);
				if (m_BalloonIDs.Count > 0) {
					CreateBalloon (m_BalloonIDs [0]);
					m_BalloonIDs.RemoveAt(0);
				}
			}
		}
		// drop special
		if (m_SpecialBalloonTIme.Count > 0) {
			float t = m_SpecialBalloonTIme [0];
			if (t <= m_PastTime) {
				m_SpecialBalloonTIme.RemoveAt(0);
				if (m_SpecialBalloon.Count > 0) {
					CreateBalloon (m_SpecialBalloon [0]);
					m_SpecialBalloon.RemoveAt(0);
				}
			}
		}
		// drop Fire
		if (m_FireBalloonTime.Count > 0) {
			// Fire balloons use time since m_FireTime, so their schedule starts when
			// InitFireBalloon is called.
			float t = m_FireBalloonTime [0];
			if (t <= (m_CurrentTime - m_FireTime)) {
				m_FireBalloonTime.RemoveAt(0);
				if (m_FireBalloon.Count > 0) {
					CreateBalloon (m_FireBalloon [0]);
					m_FireBalloon.RemoveAt(0);
				}
			}
		}

		// Loops read Count on every pass. Objects disposed through the DisposeArcheryObj event
		// while iterating can shift indices, which may skip an element that frame.
		for (int i = 0; i < m_ArrowList.Count; i++) {
			m_ArrowList[i].Update(m_CurrentTime);
		}

		for (int i = 0; i < m_CurBalloonList.Count; i++) {
			m_CurBalloonList[i].Update(m_CurrentTime);
		}

		for (int i = 0; i < m_BuffList.Count; i++) {
			m_BuffList [i].Update (m_CurrentTime);
		}
	}	

	public void OnDestroy()
	{
		// Unhook the handlers and cancel any pending fire-end timeout before tearing objects down.
		m_ArcheryEvent.RemoveEvent (eEventName.ArcheryShoot);
		m_ArcheryEvent.RemoveEvent (eEventName.ArrowHitTarget);
		m_ArcheryEvent.RemoveEvent (eEventName.DisposeArcheryObj);
		SetTimeout.remove (new CallBack (DelayDispathFireEnd),false);

		DestroyThis ();
	}

	/// <summary>
	/// 读表初始化气球顺序 一般气球
	/// </summary>
	void InitBalloon()
	{
		// roll Group
		int randomIndex = random.Next(0,DB.balloons.Length * 100);
        // Next(0, n*100) returns a value in [0, n*100), so dividing by 100 yields 0..n-1. For
        // example, with n=3 a roll of 257 becomes group 2.
        if (randomIndex / 100 + 1 > DB.balloons.Length)
        {
            Debug.LogError("Out of Index Error ,Random.Next() is out of ArcherySceneConfig.balloons.Length at ArcheryManager.");
            return;
        }
		randomIndex /= 100;
		string[] rollConfig = DB.balloons [randomIndex];


		// Pool of (id, remaining count) entries that the random draw below consumes. The while
		// loop empties it for each config, so it can be reused.
		List<ArcheryBalloonInfo> timeConfig = new List<ArcheryBalloonInfo> ();


		// foreach
		for (int i = 0; i < rollConfig.Length; i++) {
			ArcheryGameConfig config = Config.get<ArcheryGameConfig> (rollConfig [i]);
			if (config == null) {
				continue;
			}
			for (int j = 0; j < config.balloons.Length; j++) {
				// Each row is [balloon id, count as string].
				ArcheryBalloonInfo info = new ArcheryBalloonInfo (config.balloons [j] [0], config.balloons [j] [1].ToInt());
				timeConfig.Add (info);
			}

			// Each draw picks uniformly among the remaining entries, not weighted by count. With
			// A×2 and B×1, the first draw is A or B with equal chance, and the draw repeats until
			// every count is used.
			while (timeConfig.Count > 0) {
				randomIndex = random.Next (0, timeConfig.Count * 100);
                if (randomIndex / 100 + 1 > timeConfig.Count)
                {
                    Debug.LogError("Out of Index Error ,Random.Next() is out of BalloonDic at ArcheryManager.");
                    return;
                }
                randomIndex /= 100;
				ArcheryBalloonInfo balloonInfo = timeConfig [randomIndex];
				m_BalloonIDs.Add (balloonInfo.id);
				// An entry stays in the pool until its count reaches zero, so an id with count 2
				// can be drawn twice.
				balloonInfo.count--;
				if (balloonInfo.count <= 0) {
					timeConfig.RemoveAt (randomIndex);
				} 
			}

			// The times of every config are merged and sorted after the loop. Ids are paired with
			// times purely by position in the two lists.
			m_BalloonTime.AddRange (config.times);
		}
		// Sorting lets Update check only the earliest time.
		m_BalloonTime.Sort();
	}

	/// <summary>
	/// 获取右上角特殊气球 血量减少到1时
	/// </summary>
	void InitSpecialBalloon(ArcherySceneConfig specialCfg)
	{
		// With no special config, both special queues stay empty, and the Update block for them
		// does nothing.
		if (specialCfg == null) {
			return;
		}
		// roll Group
		SpecialDB = specialCfg;
		// 只有一个
		for (int i = 0; i < SpecialDB.balloons.Length; i++) {
			ArcheryGameConfig config = Config.get<ArcheryGameConfig> (SpecialDB.balloons [i][0]);
			if (config == null) {
				continue;
			}
			for (int j = 0; j < config.balloons.Length; j++) {
				// Unlike normal balloons, special ids are expanded in config order without
				// shuffling. A row with count 3 adds its id three times in a row.
				for (int k = 0; k < config.balloons [j] [1].ToInt (); k++) {
					m_SpecialBalloon.Add (config.balloons [j] [0]);
				}
			}
			m_SpecialBalloonTIme.AddRange (config.times);
		}
		// Only the times are sorted; the id order stays as the config lists it.
		m_SpecialBalloonTIme.Sort();
	}

	/// <summary>
	/// 获取左下角火属性气球
	/// </summary>
	public void InitFireBalloon(ArcherySceneConfig fireCfg, float duration)
	{
		// A null config leaves fire mode off entirely: no clock shift, no events and no timeout.
		if (fireCfg == null) {
			return;
		}

		FireDB = fireCfg;
		// 只有一个
		for (int i = 0; i < FireDB.balloons.Length; i++) {
			// Only the first column of each row is used as the ArcheryGameConfig id.
			ArcheryGameConfig config = Config.get<ArcheryGameConfig> (FireDB.balloons [i][0]);
			if (config == null) {
				continue;
			}
			for (int j = 0; j < config.balloons.Length; j++) {
				for (int k = 0; k < config.balloons [j] [1].ToInt (); k++) {
					m_FireBalloon.Add (config.balloons [j] [0]);
				}
			}
			for (int j = 0; j < config.times.Length; j++) {
				float time = config.times [j];
				m_FireBalloonTime.Add (time);
			}
		}
		m_FireBalloonTime.Sort();

		// Moving m_StartTime forward by duration lowers m_PastTime, which delays normal and
		// special spawns by the fire duration.
		m_StartTime = m_StartTime + duration;
		// Fire spawn times are counted from this moment.
		m_FireTime = m_CurrentTime;
		m_ArcheryEvent.Dispatch (eEventName.ArcheryFireInit,m_CurrentTime);
		// ArcheryFireEnd is dispatched after duration. OnDestroy removes this callback so it
		// cannot fire after teardown.
		SetTimeout.add (duration, new CallBack (DelayDispathFireEnd), true, true);
	}

	void InitBuff()
	{
		for (int i = 0; i < m_BuffList.Count; i++) {
			
		}
	}

	void DelayDispathFireEnd()
	{
		m_ArcheryEvent.Dispatch (eEventName.ArcheryFireEnd,m_CurrentTime);
	}

	void InitEvent()
	{
		// Shoot is registered with priority 100, the other two with 0.
		m_ArcheryEvent.AddEvent(eEventName.ArcheryShoot,OnArcheryShoot,100);
		m_ArcheryEvent.AddEvent (eEventName.ArrowHitTarget, OnArrowHitTarget, 0);
		m_ArcheryEvent.AddEvent (eEventName.DisposeArcheryObj, OnDisposeObj, 0);
	}

	void OnArcheryShoot(params object[] args)
	{
		// The event payload is an ArcheryEventArgs whose first arg is the arrow request.
		ArcheryEventArgs eventArgs = args[0] as ArcheryEventArgs;
		ArcheryArrowData data = eventArgs.args[0] as ArcheryArrowData;
		Shoot (data.id,data.vec,data.speedRate);
	}

	void OnArrowHitTarget(params object[] args)
	{
		ArcheryEventArgs eventArgs = args[0] as ArcheryEventArgs;
		ArcheryScoreData data = eventArgs.args[0] as ArcheryScoreData;

		// buff
		ArcheryBalloonConfig balloonConfig = data.balloonConfig;

		// Enum.Parse throws if the balloon's type string is not a BalloonSpecialType name.
		BalloonSpecialType type = (BalloonSpecialType)System.Enum.Parse (typeof(BalloonSpecialType), balloonConfig.type);

		switch (type) {
		case BalloonSpecialType.None:
			break;
		default:
			// buff
			if (!string.IsNullOrEmpty (balloonConfig.buffID)) {
				// 有相同类型则刷新时间
				ArcheryBuffConfig buffConfig = Config.get<ArcheryBuffConfig> (balloonConfig.buffID);
				if (buffConfig == null) {
					Debug.LogError(string.Format("Null Exception :Can`t find this id {0} at ArcheryBuffConfig .",balloonConfig.buffID));
					return;
				}

				// The buff class is resolved from its config name, case-insensitively, and throws
				// if the type is missing.
				System.Type t = System.Type.GetType (buffConfig.script,true,true);
				object instance = System.Activator.CreateInstance (t);

				// 同类型buff刷新
				bool flag = false;
				// Every existing buff with the same config id has its duration changed; if any
				// match, no new buff is added.
				for (int i = 0; i < m_BuffList.Count; i++) {
					ArcheryBuff buff = m_BuffList [i];
					if (buff.DB.id.Equals (buffConfig.id)) {
						buff.ChangeDuration (buffConfig.duration);
						flag = true;
					}
				}

				ArcheryBuff archeryBuff = instance as ArcheryBuff;


				// A new buff is initialised with the current time as its start and kept in
				// m_BuffList until a Buff dispose event removes it.
				if (!flag) {
					archeryBuff.Init (this, buffConfig, m_CurrentTime, type);
					m_BuffList.Add (archeryBuff);
				}
			}
			break;
		}
	}

	void OnDisposeObj(params object[] args)
	{
		// Dispose events carry [object kind, object]; only the matching list is touched.
		ArcheryObjType objType = (ArcheryObjType)args [0];
		System.Object obj = args [1];

		switch (objType) {
		case ArcheryObjType.Arrow:
			ArcheryArrow arrow = obj as ArcheryArrow;
			m_ArrowList.Remove (arrow);
			break;
		case ArcheryObjType.Balloon:
			ArcheryBalloon balloon = obj as ArcheryBalloon;
			m_CurBalloonList.Remove (balloon);
			break;
		case ArcheryObjType.Role:
			ArcheryRole roleObj = obj as ArcheryRole;
			break;
		case ArcheryObjType.Buff:
			ArcheryBuff buff = obj as ArcheryBuff;
			m_BuffList.Remove (buff);
			break;
		}
	}

	/// <summary>
	/// 设置开始时间
	/// </summary>
	public void SetStartTime()
	{
		m_StartTime = Time.fixedTime;
		m_CurrentTime = Time.fixedTime;
		m_PastTime = m_CurrentTime - m_StartTime;
	}

	/// <summary>
	/// 设置是否更新
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetUpdateFlag(bool flag)
	{
		m_UpdateFlag = flag;
	}

	/// <summary>
	/// 射箭
	/// </summary>
	public void Shoot(string id, Vector3 vec,float rate)
	{
		CreateArrow (id,vec,rate);
	}
	/// <summary>
	/// 创建箭
	/// </summary>
	public void CreateArrow(string id, Vector3 vec,float rate)
	{
		// The arrow config is looked up by id; the cooldown check below reads its coolDown.
		ArcheryArrowConfig arrowConfig = Config.get<ArcheryArrowConfig> (id);
		// 箭矢冷却时间
		if (m_CurrentTime - m_LastShootTime < arrowConfig.coolDown) {
			return;
		}

		// 连击散射类型不从对象池取
		bool isScattering = !arrowConfig.script.Equals ("ArcheryArrow");


		// The pool is used only when it has an object for this id and the arrow is not scattering.
		// Scattering arrows always load fresh.
		if (m_ArrowObj.ContainsKey (id) && m_ArrowObj [id].Count > 0 && !isScattering) {
			LoadArrow (m_ArrowObj [id][0],arrowConfig,vec,rate,false);
			// 从对象池移除
			m_ArrowObj [id].RemoveAt (0);
		} else {
			// The load is asynchronous, and the args array order must match the unpacking in
			// OnLoadArrow. The cooldown clock updates only once loading finishes.
			AssetsCachePool.Load(null,Paths.getOtherRes(string.Format("ArcheryView/{0}",arrowConfig.path)),new CallBack<CacheInfoData,object[]> (OnLoadArrow),new object[]{arrowConfig,vec,rate,isScattering});
		}
	}
	/// <summary>
	/// 创建气球
	/// </summary>
	public void CreateBalloon(string id)
	{
		ArcheryBalloonConfig balloonConfig = Config.get<ArcheryBalloonConfig> (id);
		// Pooled balloons are taken from the front of the id's list; otherwise the prefab is
		// loaded and OnLoadBalloon finishes the setup.
		if (m_BalloonObj.ContainsKey (id) && m_BalloonObj [id].Count > 0) {
			LoadBalloon (m_BalloonObj [id][0],balloonConfig);
			// 从对象池移除
			m_BalloonObj [id].RemoveAt (0);
		} else {
			AssetsCachePool.Load(null,Paths.getOtherRes(string.Format("ArcheryView/{0}",balloonConfig.path)),new CallBack<CacheInfoData,object[]> (OnLoadBalloon),new object[]{balloonConfig});
		}
	}

	/// <summary>
	/// 暂停是否暂停所有气球
	/// </summary>
	public void PauseRecoverTime(bool pauseFlag)
	{
		for (int i = 0; i < m_ArrowList.Count; i++) {
			m_ArrowList[i].ResetTime(m_CurrentTime,pauseFlag);
		}

		for (int i = 0; i < m_CurBalloonList.Count; i++) {
			m_CurBalloonList[i].ResetTime(m_CurrentTime,pauseFlag);
		}

		for (int i = 0; i < m_BuffList.Count; i++) {
			m_BuffList [i].PauseTime(m_CurrentTime,pauseFlag);
		}

		// On pause, m_PastTime is frozen, and Update leaves it alone while the flag is off.
		if (pauseFlag) {
			m_PastTime = m_CurrentTime - m_StartTime;
		} else {
			// The shift equals the paused span. Example: with start 10 and a pause at 30, past is
			// 20; resuming at 45 gives shift (45-20)-10 = 15. Start becomes 25, and the fire and
			// last-shot times also move by 15.
			float pauseShift = (m_CurrentTime - m_PastTime) - m_StartTime;
			m_StartTime = m_CurrentTime - m_PastTime;
			m_FireTime += pauseShift;
			m_LastShootTime += pauseShift;
		}

		SetUpdateFlag (!pauseFlag);
	}

	public void ChangeRoleState(ArcheryRoleState state)
	{
		m_ArcheryRole.ChangeState (state);
	}

	void OnLoadArrow(CacheInfoData cache, params object[] args)
	{
		ArcheryArrowConfig arrowConfig = args [0] as ArcheryArrowConfig;

		Vector3 vec = (Vector3)args [1];
		float rate = (float)args [2];
		bool isScattering = (bool)args [3];
		// The loaded asset is cloned, so the cached original is never used directly.
		GameObject go = Instantiate (cache.assetsData.DebugObj) as GameObject;
		LoadArrow (go,arrowConfig,vec,rate,isScattering);
	}

	void LoadArrow(GameObject gameObj, ArcheryArrowConfig arrowConfig, Vector3 vec,float rate,bool isScattering)
	{
		gameObj.SetActive (true);
		gameObj.transform.localPosition = Vector3.zero;
		// Normal arrows are reset to a -45° roll; scattering arrows keep their existing rotation.
		if (!isScattering) {
			gameObj.transform.localRotation = Quaternion.identity;
			gameObj.transform.Rotate (new Vector3(0f,0f,-45f));
		}
		// 读表 绑定脚本
		System.Type t = System.Type.GetType (arrowConfig.script,true,true);
		// The arrow logic class comes from the config's script name. The scene's maxSpeed is
		// passed along with the requested speed rate.
		object instance = System.Activator.CreateInstance (t);
		ArcheryArrow arrow = instance as ArcheryArrow;
		arrow.Init(Inst, arrowRoot,arrowConfig);
		arrow.CreateArrow (gameObj,vec,rate,DB.maxSpeed);
		m_ArrowList.Add (arrow);

		// The shot time is recorded only when the arrow exists, so cooldown runs from the actual
		// load.
		m_LastShootTime = m_CurrentTime;

		m_ArcheryEvent.Dispatch(eEventName.ArcheryShootComplete);
	}

	void OnLoadBalloon(CacheInfoData cache,params object[] args)
	{
		ArcheryBalloonConfig balloonConfig = args[0] as ArcheryBalloonConfig;

		GameObject go = Instantiate (cache.assetsData.DebugObj) as GameObject;
		LoadBalloon (go,balloonConfig);
	}

	void LoadBalloon(GameObject gameObj, ArcheryBalloonConfig balloonConfig)
	{
		gameObj.SetActive (true);
		gameObj.transform.localPosition = Vector3.zero;
		// 读表 绑定脚本
		System.Type t = System.Type.GetType (balloonConfig.script,true,true);
		object instance = System.Activator.CreateInstance (t);
		ArcheryBalloon balloon = instance as ArcheryBalloon;

		// location

		int randomIndex = random.Next(0,balloonConfig.location * 100);
		// Picks a slot in [0, location): with location 5, a roll in 0..499 becomes 0..4.
		// balloonRoot must have at least location entries.
		randomIndex /= 100;
		// The balloon is parented to that slot's root by Init.
		Transform rootTf = balloonRoot [randomIndex];

		balloon.Init(Inst, rootTf, balloonConfig);

		balloon.CreateBalloon (gameObj,balloonConfig.path);

		m_CurBalloonList.Add (balloon);
	}

	void DestroyThis()
	{
		// Live objects are told to destroy themselves before the pooled GameObjects are destroyed
		// and the pools cleared.
		for (int i = 0; i < m_CurBalloonList.Count; i++) {
			m_CurBalloonList[i].DesctroyThis();
		}
		for (int i = 0; i < m_ArrowList.Count; i++) {
			m_ArrowList[i].DesctroyThis();
		}
		for (int i = 0; i < m_BuffList.Count; i++) {
			m_BuffList [i].DestroyThis ();
		}

		foreach(var value in m_ArrowObj) {
			for (int i = 0; i < value.Value.Count; i++) {
				Destroy (value.Value[i]);
			}
		}
		foreach(var value in m_BalloonObj) {
			for (int i = 0; i < value.Value.Count; i++) {
				Destroy (value.Value[i]);
			}
		}
		m_ArrowObj.Clear ();
		m_BalloonObj.Clear ();

		m_CurrentTime = 0f;
		m_ArcheryRole = null;
		// Clearing Inst and disposing the event object comes last, after every object has been
		// torn down.
		Inst = null;
		m_ArcheryEvent.Dispose();
	}

	public void Reset()
	{
		// Reset clears live balloons, arrows and buffs, but keeps the pools, the spawn queues and
		// the event hookups.
		for (int i = 0; i < m_CurBalloonList.Count; i++) {
			m_CurBalloonList[i].Reset();
		}
		m_CurBalloonList.Clear ();
		for (int i = 0; i < m_ArrowList.Count; i++) {
			m_ArrowList[i].Reset();
		}
		m_ArrowList.Clear ();
		for (int i = 0; i < m_BuffList.Count; i++) {
			m_BuffList[i].Reset();
		}
		m_BuffList.Clear();
		m_CurrentTime = 0f;
		m_ArcheryRole = null;
	}
}
