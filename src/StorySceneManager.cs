/*
 * Runs a story-mode copy of the current battle scene: Awake builds the per-camp role dictionaries
 * and depth grid, then Init clones BattleSceneManager's scene, clears its roles and subscribes to
 * its events. Role add and remove events keep RolesDic and mDepthList in step. Each Update moves
 * the camera, reorders depths and advances the scene unless paused or the game-over view is open.
 * Close-up events register entries keyed by skill id and hold the camera at permission 99 until
 * the last entry is removed, and ExitSoryScene disposes roles and the scene.
 */
using System;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

public class StorySceneManager : SceneManager
{
	public static StorySceneManager inst;
	public Dictionary<string, BattleRoleView>[] RolesDic; // 服务器的数据结构是 0：红色阵营，1：蓝色阵营... 0,1 恰好是数组索引，因此沿用该设计
	/// <summary>
	/// CurrentRolesDic returns this set instead of RolesDic while the scene has a SuperSkillScene.
	/// </summary>
	public Dictionary<string, BattleRoleView>[] SuperSkillRolesDic;
	public Dictionary<string, BattleRoleView>[] CooperationRolesDic;
	/// <summary>
	/// Indexed [camp, RolePosType]; a list is created only when the first role of that pair
	/// arrives, so entries may be null.
	/// </summary>
	protected List<BattleRoleView>[,] mDepthList;
	public float EnterSceneTime { get; private set; }

	public float InitBattleSceneTime { get; private set; }

	public BattleScene Scene;
	public LevelConfig LevelDB;
	public BattleMaxBatterInfo[] MaxBatter;

	public bool SET_UpdateDepth = true;
	public bool SET_UpdateCamera = true;

	public bool IsPause { get; private set; }
	/// <summary>
	/// Update does nothing while this is zero; Init and Pause(false) set it to Time.time.
	/// </summary>
	protected float mLastFrameUpdateTime = 0;
	public int LastCompanyIndex = 0;

	private const float CAMERA_BOUND_OFFSET = 4.3f;

	/// <summary>
	/// Active close-ups keyed by skill id; the camera's LeastPermissions goes back to 0 only when
	/// this empties.
	/// </summary>
	private Dictionary<string, SkillCloseUpInfo> m_skillCloseUpInfoDic;

	public class SkillCloseUpInfo
	{
		public string m_roleSid = "";
		public string m_skillSid = "";

		public SkillCloseUpInfo(string _roleSid, string _skillSid)
		{
			m_roleSid = _roleSid;
			m_skillSid = _skillSid;
		}
	}

	/// <summary>
	/// -1 until the first GameOver event; onGameOver uses it as a once-only guard.
	/// </summary>
	public int GameOverCamp { get; private set; }

	public Dictionary<string, BattleRoleView>[] CurrentRolesDic
	{
		get { return Scene.SuperSkillScene == null ? RolesDic : SuperSkillRolesDic; }
	}

	protected override void Awake()
	{
		base.Awake();
		RolesDic = new[]
		{
			new Dictionary<string, BattleRoleView>(),
			new Dictionary<string, BattleRoleView>()
		};
		SuperSkillRolesDic = new[]
		{
			new Dictionary<string, BattleRoleView>(),
			new Dictionary<string, BattleRoleView>()
		};
		CooperationRolesDic = new[]
		{
			new Dictionary<string, BattleRoleView>(),
			new Dictionary<string, BattleRoleView>()
		};
		// Two camps by five position types, matching the RolePosType index.
		mDepthList = new List<BattleRoleView>[2, 5];
		m_skillCloseUpInfoDic = new Dictionary<string, SkillCloseUpInfo>();
		Init();

		inst = this;

		GlobalEvent.inst.AddEvent(eYKNetEvent.ConnectSuccessComplete, onConnectSuccess, false, true);
	}

	private void onConnectSuccess(object[] args)
	{
		// Restores normal speed after reconnect only when BattleSceneManager's PauseCount is at
		// most 2.
		if(BattleSceneManager.inst.PauseCount <= 2)
			Time.timeScale = 1;
	}

	private void OnDestroy()
	{
		GlobalEvent.inst.RemoveEvent(eYKNetEvent.ConnectSuccessComplete, onConnectSuccess);
	}

	public void Init()
	{
		LevelDB = BattleSceneManager.inst.LevelDB;

		Scene = BattleSceneManager.inst.Scene.Clone(true);
		// The cloned scene is retagged as a story company scene and emptied of roles; views are
		// then created only through its AddRole events.
		Scene.SceneType = BattleDef.eBattleSceneType.StoryCompany;

		Scene.RolesDic[0].Clear();
		Scene.RolesDic[1].Clear();
		Scene.AllRoles.Clear();

		SceneEditorData sceneData = GetLoadedScene(s_CurrentScene).GetComponent<SceneEditorData>();
		// Passes each BattleSceneData object's SceneEditorData and its Script_Path string to
		// GameUtils.AddScript.
		for(int i = 0; i < sceneData.GetGameObjs(eSceneDataGameObjName.BattleSceneData).Length; i++)
		{
			var span = sceneData.GetGameObjs(eSceneDataGameObjName.BattleSceneData)[i].GetComponent<SceneEditorData>();
			GameUtils.AddScript(span, span.GetString(eSceneDataStringName.Script_Path));
		}


		if(Scene == null)
		{
			// With no scene the camera is left unbounded on both axes.
			MainCamera.SetBoundsX(float.MinValue, float.MaxValue);
			MainCamera.SetBoundsY(float.MinValue, float.MaxValue);
			StartCoroutine(cacheComplete());
		}
		else
		{
			SetSceneBounds();

			// Setting the frame time here is what lets Update start running the scene.
			mLastFrameUpdateTime = Time.time;
			EnterSceneTime = Time.time;
			Scene.AddEvent(BattleDef.eEvent.AddRole, onAddRole);
			Scene.AddEvent(BattleDef.eEvent.RemoveRole, onDisposeRole);
			Scene.AddEvent(BattleDef.eEvent.HitEnemy, onHitEnemy);
			Scene.AddEvent(BattleDef.eEvent.UseSkill, onUseSkill);
			Scene.AddEvent(BattleDef.eEvent.CloseUpView, onCloseUpView);
			Scene.AddEvent(BattleDef.eEvent.SkillActionEnd, onSkillActionEnd);
			Scene.AddEvent(BattleDef.eEvent.SkillActionBreak, onSkillActionEnd);
			Scene.AddEvent(BattleDef.eEvent.GameOver, onGameOver);
			Scene.AddEvent(BattleDef.eEvent.CompanyEnd, onCompanyEnd);

			// Reset here so onGameOver accepts the next GameOver event.
			GameOverCamp = -1;
		}
	}

	private System.Collections.IEnumerator cacheComplete()
	{
		yield return 0;
	}

	private void onBattleErrorLog(object[] args)
	{
		Log.error(args);
	}
	
	private void onAddRole(object[] args)
	{
		BattleEventArgs e = args[0] as BattleEventArgs;
		BattleRoleView rv = BattleRoleView.create(e.Role);
		// A duplicate uid replaces the earlier view in the dictionary; the old view is removed
		// from the depth list and disposed.
		if(RolesDic[e.Role.BirthCamp].ContainsKey(e.Role.Data.Uid))
		{
			Debug.LogError("Already exist the role with the uid:  " + e.Role.Data.Uid);
			BattleRoleView oldView = RolesDic[e.Role.BirthCamp][e.Role.Data.Uid];
			RolesDic[e.Role.BirthCamp].Remove(e.Role.Data.Uid);
			List<BattleRoleView> oldList = mDepthList[e.Role.BirthCamp, oldView.BattleRole.Data.DB.RolePosType];
			if(oldList != null)
				oldList.Remove(oldView);
			oldView.Dispose();
		}
		RolesDic[e.Role.BirthCamp].Add(e.Role.Data.Uid, rv);

		int posType = e.Role.Data.DB.RolePosType;
		if(mDepthList[e.Role.BirthCamp, posType] == null)
			mDepthList[e.Role.BirthCamp, posType] = new List<BattleRoleView>();
		mDepthList[e.Role.BirthCamp, posType].Add(rv);
	}

	private void onDisposeRole(object[] args)
	{
		BattleEventArgs e = args[0] as BattleEventArgs;
		if(RolesDic[e.Role.BirthCamp].ContainsKey(e.Role.Data.Uid))
		{
			BattleRoleView role = RolesDic[e.Role.BirthCamp][e.Role.Data.Uid];
			// The depth list for this camp and position type exists because onAddRole creates it
			// for every registered uid.
			mDepthList[e.Role.BirthCamp, e.Role.Data.DB.RolePosType].Remove(role);

			// 增加容错，在角色身上抛出Role.Dispose(),转换到这里来
			RolesDic[e.Role.BirthCamp].Remove(e.Role.Data.Uid);
			role.Dispose();
		}
	}
	
	private void onHitEnemy(object[] args)
	{
		BattleEventArgs e = args[0] as BattleEventArgs;
		BattleRole target = e.OtherArgs[0] as BattleRole;
		BattleRoleDef.HurtData hurtData = e.OtherArgs[2] as BattleRoleDef.HurtData;
	}


	private void onCompanyEnd(object[] args)
	{
		GlobalEvent.dispatch(eEventName.ScreenMaskShow,
			new ScreenMaskInfo() { durationTime = 0, maskColor = DefColor.BLACK, tweenBeginTime = 1, tweenEndTime = 1 });

	}
	
	private void onGameOver(object[] args)
	{
		if(GameOverCamp != -1)
			return;

		Resources.UnloadUnusedAssets();

		m_skillCloseUpInfoDic.Clear();
		// The camp is read from the first of the event's OtherArgs and forwarded to listeners of
		// this manager's GameOver event.
		GameOverCamp = (int)(((BattleEventArgs)args[0]).OtherArgs)[0];
		Log.l("GameOver", GameOverCamp);
		DispatchEvent(eBattleSceneManagerEvent.GameOver, GameOverCamp);
	}

	private void onUseSkill(object[] args)
	{
		BattleEventArgs e = args[0] as BattleEventArgs;
		BattleSkillData skill = e.OtherArgs[0] as BattleSkillData;
		BattleRole maker = e.Role;
		// Only super skills hide the main camera; onSkillActionEnd shows it again for the same
		// skill type.
		if(skill.DB.useType == eBattleSkillUseType.SuperSkill)
		{
			MainCamera.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Both SkillActionEnd and SkillActionBreak land here, so a broken action also clears its
	/// close-up entry and restores the camera.
	/// </summary>
	private void onSkillActionEnd(object[] args)
	{
		if(args == null)
			return;
		BattleEventArgs e = args[0] as BattleEventArgs;
		BattleSkillData skill = e.OtherArgs[0] as BattleSkillData;
		BattleRole maker = e.Role;
		if(skill != null)
		{
			if(m_skillCloseUpInfoDic.ContainsKey(skill.DB.id))
			{
				m_skillCloseUpInfoDic.Remove(skill.DB.id);
				// Camera permission drops back to 0 only when no close-up remains active.
				if(m_skillCloseUpInfoDic.Count.Equals(0))
				{
					MainCamera.LeastPermissions = 0;
				}
			}
		}

		if(skill != null && skill.DB.useType == eBattleSkillUseType.SuperSkill)
		{
			MainCamera.gameObject.SetActive(true);
		}
	}

	private void onCloseUpView(object[] args)
	{
		if(GameStoryManager.s_instance.IsPlayStory)
			return;
		if(args.Length.Equals(0))
		{
			Log.error("Arguments can not be null.");
			return;
		}

		// The argument is a '+'-joined string: role sid, skill sid, a mode flag and an optional
		// fourth field. For example "r1+s2+0" starts a close-up sized from the skill's
		// adjustCameraSize, "r1+s2+0+5.5" starts one sized 5.5, and "r1+s2+1" ends it.
		string[] temp = ((string)args[0]).Split('+');
		// Fewer than three fields is rejected.
		if(temp.Length < 2 || temp.Length < 3)
		{
			Log.error("Arguments foramt error.");
			return;
		}
		SkillCloseUpInfo closeUpInfo = new SkillCloseUpInfo(temp[0], temp[1]);
		// A repeated start for the same skill keeps the first entry.
		if(!m_skillCloseUpInfoDic.ContainsKey(closeUpInfo.m_skillSid))
		{
			m_skillCloseUpInfoDic.Add(closeUpInfo.m_skillSid, closeUpInfo);
		}
		var roleSid = closeUpInfo.m_roleSid;
		if(temp[2].Equals("0"))
		{
			#region 使用特写需要改变物件
			if(temp.Length.Equals(3))
			{
				List<BattleRoleView> targets = GetRoleViewBySid(roleSid, 0);
				// If the role is not in camp 0, the entry is dropped again and the camera is left
				// alone.
				if(targets.Count.Equals(0))
				{
					if(m_skillCloseUpInfoDic.ContainsKey(closeUpInfo.m_skillSid))
					{
						m_skillCloseUpInfoDic.Remove(closeUpInfo.m_skillSid);
					}
					return;
				}
				var skillDb = Config.get<BattleSkillConfig>(closeUpInfo.m_skillSid);
				if(skillDb.adjustCameraSize.Length > 0)
				{
					// Size is applied only when adjustCameraSize begins with 1 and has a second
					// value, which becomes the camera size.
					if(skillDb.adjustCameraSize [0] == 1 && skillDb.adjustCameraSize.Length > 1)
					{
						MainCamera.LeastPermissions = 99;
						// 保障镜头位置为原本位置
						if(GetRoleViewBySid(roleSid , -1).Count > 0)
						{
							MainCamera.LookTargetFront(GetRoleViewBySid(roleSid , -1)[0].transform , 999);
						}
						MainCamera.SetSize(skillDb.adjustCameraSize[1] , true, 9999);
					}
				}
			}
			#endregion
			else if(temp.Length.Equals(4))
			{
				// The fourth field gives the camera size directly; the look target is searched in
				// both camps here.
				float distance = Utils.StrToFloat(temp[3].ToString());
				MainCamera.LeastPermissions = 99;
				// 保障镜头位置为原本位置
				List<BattleRoleView> views = GetRoleViewBySid(roleSid , -1);
				if(views.Count > 0)
				{
					MainCamera.LookTargetFront(views[0].transform , 999);
				}
				MainCamera.SetSize(distance , true, 9999);
			}
		}  
		else if(temp[2].Equals("1"))
		{
			// Mode 1 ends the close-up; any other mode value only leaves the entry registered.
			m_skillCloseUpInfoDic.Remove(closeUpInfo.m_skillSid);
			if(m_skillCloseUpInfoDic.Count.Equals(0))
			{
				MainCamera.LeastPermissions = 0;
			}
		}
	}
	
	private void onBattleLog(object[] args)
	{
		Log.l(args);
	}
	
	protected void updateDepth()
	{
		// Depth is recomputed every frame during the first 2 scene seconds, then only on frames
		// divisible by 10; with no scene it runs every frame, and clearing SET_UpdateDepth stops
		// it.
		if(!SET_UpdateDepth || Scene != null && Scene.Time > 2 && Time.frameCount % 10 != 0)
			return;

		for(int i = 0; i < mDepthList.GetLength(0); i++)
		{
			for(int j = 0, count = mDepthList.GetLength(1); j < count; j++)
			{
				if(mDepthList[i, j] == null)
					continue;

				int roleCount = mDepthList[i, j].Count;
				int median = roleCount >> 1;

				// Higher HP sorts first. The comparer returns 0 for equal HP.
				mDepthList[i, j].Sort((BattleRoleView a, BattleRoleView b) =>
				{
					return b.BattleRole.Data[BattleRoleDef.eRoleProp.HP].CompareTo(a.BattleRole.Data[BattleRoleDef.eRoleProp.HP]);
				});
				if(roleCount > 1)
				{
					for(int k = 0; k < roleCount; k++)
					{
						BattleRoleView brv = mDepthList[i, j][k];
						// The highest-HP role gets the largest offset: with three roles, offsets
						// are 0.6, 0.4 and 0.2.
						brv.ViewPosOffset = (roleCount - k) * 0.2f;

						// Both camp branches compute the same depth. With three roles the first
						// two swap so the top-HP role takes the middle depth: at position type 2,
						// k 0, 1, 2 give v 1, 0, 2 and depths -7, -2, -12.
						if(i == 1)
						{
							int v = k;
							if(roleCount == 3)
							{
								if(k == 0)
									v = 1;
								else if(k == 1)
									v = 0;
							}
							brv.Depth = -(v * 5 + j);
						}
						else
						{
							int v = k;
							if(roleCount == 3)
							{
								if(k == 0)
									v = 1;
								else if(k == 1)
									v = 0;
							}
							brv.Depth = -(v * 5 + j);
						}
					}
				}
				else if(mDepthList[i, j].Count > 0)
				{
					// A single role gets depth -j, the same as v 0.
					mDepthList[i, j][0].Depth = -j;
				}
			}
		}
	}
	
	protected void updateCamera()
	{
		if(!SET_UpdateCamera)
			return;

		// Each array holds one view per camp, compared over every camp-0 and camp-1 pair; minRole
		// is replaced by views lying farther from the other camp's pick and maxRole by views lying
		// nearer.
		BattleRoleView[] minRole = new BattleRoleView[2], maxRole = new BattleRoleView[2];
		float upperZ = 0;
		foreach(BattleRoleView v0 in RolesDic[0].Values)
		{
			// upperZ is the highest role y above the scene's lower height bound, floored at 0;
			// every camp-1 role is rechecked once per camp-0 role.
			float tempZ = (float)(v0.BattleRole.Pos.y - Scene.DB.height[0]);
			if(tempZ > upperZ)
				upperZ = tempZ;
			foreach(BattleRoleView v1 in RolesDic[1].Values)
			{
				tempZ = (float)(v1.BattleRole.Pos.y - Scene.DB.height[0]);
				if(tempZ > upperZ)
					upperZ = tempZ;
				
				if(minRole[0] == null || Utils.distance(v0.transform, minRole[1].transform) > Utils.distance(minRole[0].transform, minRole[1].transform))
					minRole[0] = v0;
				if(minRole[1] == null || Utils.distance(minRole[0].transform, v1.transform) > Utils.distance(minRole[0].transform, minRole[1].transform))
					minRole[1] = v1;
				
				if(maxRole[0] == null || Utils.distance(v0.transform, maxRole[1].transform) < Utils.distance(maxRole[0].transform, maxRole[1].transform))
					maxRole[0] = v0;
				if(maxRole[1] == null || Utils.distance(maxRole[0].transform, v1.transform) < Utils.distance(maxRole[0].transform, maxRole[1].transform))
					maxRole[1] = v1;
			}
		}
		// Picks are only set inside the inner loop, so an empty camp on either side leaves the
		// camera untouched.
		if(minRole[0] == null)
		{
			return;
		}
		if(minRole[1] == null)
		{
			MainCamera.LookTarget(minRole[0].transform);
			return;
		}
		if(null == MainCamera)
		{
			return;
		}
		// The pair distance picks the framing: above CameraMaxWidth less 1 the camera follows one
		// view, above CameraMinWidth less 4 it frames the minRole pair, otherwise the maxRole
		// pair. With max width 20, a distance of 19.5 follows maxRole[0].
		if(Utils.distance(minRole[0].transform, minRole[1].transform) + 1.0f > MainCamera.CameraMaxWidth)
		{
			MainCamera.LookTarget(maxRole[0].transform);
		}
		else if(Utils.distance(minRole[0].transform, minRole[1].transform) + 4.0f > MainCamera.CameraMinWidth)
		{
			MainCamera.LookTarget(minRole[0].transform, minRole[1].transform);
		}
		else
		{
			MainCamera.LookTarget(maxRole[0].transform, maxRole[1].transform);
		}

		// Any role more than 3.3 above the lower height bound sets camera size 99.
		if(upperZ > 3.3f)
			MainCamera.SetSize(99, false);
	}
	
	protected override void Update()
	{
		base.Update();

		if(IsPause || mLastFrameUpdateTime == 0)
			return;
		
		updateCamera();
		updateDepth();

		// Once game over is set, the scene only advances while GameOverController has no view.
		if(Scene != null && (GameOverCamp == -1 || Facade.getModule<GameOverController>().GetView() == null))
		{
			Scene.Update(Time.deltaTime);
		}
		mLastFrameUpdateTime = Time.time;
	}

	public List<BattleRoleView> GetRoleViewBySid(string sid, int camp = -1, bool AutoSuperScene = true)
	{
		List<BattleRoleView> roles = new List<BattleRoleView>();
		
		CallBack<Dictionary<string, BattleRoleView>> func = (Dictionary<string, BattleRoleView> dic) =>
		{
			foreach(BattleRoleView view in dic.Values)
			{
				if(view.BattleRole.Data.Sid.Equals(sid))
					roles.Add(view);
			}
		};
		
		// AutoSuperScene picks CurrentRolesDic, which swaps to SuperSkillRolesDic during a super
		// skill; camp -1 searches both camps and returns matches in camp order.
		Dictionary<string, BattleRoleView>[] rolesDic = AutoSuperScene ? CurrentRolesDic : RolesDic;
		if(camp == -1)
		{
			for(int i = 0; i < RolesDic.Length; i++)
				func(rolesDic[i]);
		}
		else
			func(rolesDic[camp]);
		
		return roles;
	}

	public BattleRoleView GetRoleViewByUid(string _uid, int camp = -1, bool AutoSuperScene = true)
	{
		Dictionary<string, BattleRoleView>[] rolesDic = AutoSuperScene ? CurrentRolesDic : RolesDic;
		BattleRoleView target = null;

		if(camp == -1)
		{
			// With camp -1 the first camp holding the uid wins; the result is null if none does.
			for(int i = 0; i < rolesDic.Length; i++)
				if(rolesDic[i].TryGetValue(_uid, out target))
					break;
		}
		else
			rolesDic[camp].TryGetValue(_uid, out target);
		return target;
	}

	public void Pause(bool v)
	{
		IsPause = v;
		// Pausing also stops Unity time; resuming resets the frame time so Update runs again.
		Time.timeScale = v ? 0 : 1;
		if(!v)
		{
			mLastFrameUpdateTime = Time.time;
		}
	}
	
	public void SetSceneBounds()
	{
		// left bounds
		float camMinX = Scene.DB.width[0] + CAMERA_BOUND_OFFSET;
		// right bounds
		float camMaxX = Scene.DB.width[1] - CAMERA_BOUND_OFFSET;
		if(camMinX > camMaxX)       //当相机边界缩小到左右边界重合后，视为固定点。
		{
			// Example: width 0 to 6 gives 4.3 and 1.7, and both become 3, the midpoint.
			camMinX = Mathf.Lerp(camMinX, camMaxX, 0.5f);
			camMaxX = camMinX;
		}
		MainCamera.SetBoundsX(camMinX, camMaxX);
		
		// top bounds
		float camMinZ = Scene.DB.height[0];
		// bottom bounds
		float camMaxZ = Scene.DB.height[1];

		if(camMinZ > camMaxZ)       //当相机边界缩小到上下边界重合后，视为固定点。
		{
			camMinZ = Mathf.Lerp(camMinZ, camMaxZ, 0.5f);
			camMaxZ = camMinZ;
		}
		MainCamera.SetBoundsY(camMinZ, camMaxZ);
	}

	public void DisposeBattleScene()
	{
		if(Scene != null)
		{
			Scene.Dispose();
			Scene = null;
		}
	}

	public void EnterScene(string sceneId)
	{
	}

	public void EnterScene(string sceneId, string myRolesStr, string enemyRolesStr, string enemyBirthPoint, int randomSeed)
	{

	}

	/// <summary>
	/// 退出剧情战斗界面
	/// </summary>
	/// <param name="openMain">是否打开主界面</param>
	public void ExitSoryScene(bool openMain = true)
	{
		m_skillCloseUpInfoDic.Clear();
		if(Scene != null) Scene.GameOverDefeatCamp = int.MaxValue;

		for(int i = 0; i < RolesDic.Length; i++)
		{
			// Views are copied first so the loop does not enumerate RolesDic while roles are
			// disposed; RolesDic is cleared afterwards.
			BattleRoleView[] subRoles = new BattleRoleView[RolesDic[i].Count];
			RolesDic[i].Values.CopyTo(subRoles, 0);
			for(int j = 0; j < subRoles.Length; j++)
				subRoles[j].BattleRole.Dispose();
		}

		SET_UpdateDepth = true;
		SET_UpdateCamera = true;

		DisposeBattleScene();

		LevelDB = null;
		RolesDic[0].Clear();
		RolesDic[1].Clear();

		ClearEffect();
	}

	public void ClearEffect()
	{
		// Removes every child of the object named EffectManager, if one exists.
		GameObject manager = GameObject.Find("EffectManager");
		if(manager != null)
			Utils.clearChild(manager.transform);
	}
}
