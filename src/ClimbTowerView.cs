/*
 * Runs the main tower screen. Start fades in the panel, has a role camera render the enemy models
 * into a temporary texture, wires the buttons, and starts a countdown. It then either plays the
 * next-floor camera tweens or calls RefreshData. RefreshData copies ClimbTowerModel into the
 * labels, award and skill grids, button states, enemy models and progress markers. Fight opens a
 * role picker and enters the battle scene after the server replies. Reset asks for confirmation,
 * then refetches info and refreshes. Clicks on the 3D models are raycast in Update to open role
 * tips.
 */
using System.Collections.Generic;
using System;
using Lorbebex;
using UnityEngine;

public class ClimbTowerView : BaseView
{
	public FUIButton UI_Close;
	public FUIButton UI_Help;
	public FUILabel UI_FloorName;
	public FUILabel UI_FloorNumber;
	public FUILabel UI_Time;
	public UIGrid UI_Awards;
	public UIGrid UI_Skills;
	public FUIButton UI_Rank;
	public FUIButton UI_Reset;
	public FUIButton UI_Fight;
	public FUILabel UI_FightNum;
	public FUITexture UI_RoundIcon;
	public GameObject UI_Round;
	public FUILabel UI_RoundLv;
	public FUILabel UI_RoundNumber;
	public FUILabel UI_RoundName;
	public FUILabel UI_RoundFightValue;
	public Transform UI_ProgressPointTemplate;
	public Transform UI_ProgressPointsRoot;
	public FUIProgress UI_Progress;
	public Transform UI_RoleModels;
	public FUITexture UI_RoleTex;
	public Camera UI_RoleCamera;
	public GameObject UI_FloorPassedEffect;

	private ViewTimer mTimer;
	/// <summary>
	/// Holds the seconds left until the model's EndTime. Each RefreshData sets it from the clock,
	/// and each timer event lowers it by one, never below zero.
	/// </summary>
	private long mRemainingTime;
	private ClimbTowerModel mModel;
	/// <summary>
	/// Copy of the model's IsAllPass, taken in RefreshData. While true, fight and reset are
	/// refused, and RefreshRoles shows the passed effect instead of the enemies.
	/// </summary>
	private bool mIsFloorPassed;

	protected override void Awake ()
	{
		base.Awake ();
		UI_Close = find<FUIButton>("Content/Top/Close");
		UI_Help = find<FUIButton>("Content/Top/Help");
		UI_FloorName = find<FUILabel> ("Content/Top/FloorInfo/Name");
		UI_FloorNumber = find<FUILabel> ("Content/Top/FloorInfo/Number");
		UI_Time = find<FUILabel> ("Content/Top/Time");
		UI_Awards = find<UIGrid> ("Content/FloorInfo/Awards");
		UI_ProgressPointTemplate = find<Transform> ("Content/Bottom/Progress/PointTemplate");
		UI_ProgressPointsRoot = find<Transform> ("Content/Bottom/Progress/Points");
		UI_Progress = find<FUIProgress> ("Content/Bottom/Progress");
		UI_Skills = find<UIGrid> ("Content/FloorInfo/Skills");
		UI_Rank = find<FUIButton> ("Content/Bottom/Rank");
		UI_Reset = find<FUIButton> ("Content/Bottom/Reset");
		UI_Fight = find<FUIButton> ("Content/Bottom/Fight");
		UI_FightNum = find<FUILabel> ("Content/Bottom/Fight/Num");
		UI_RoundNumber = find<FUILabel> ("Content/RoundInfo/Number");
		UI_RoundName = find<FUILabel> ("Content/RoundInfo/Name");
		UI_RoundFightValue = find<FUILabel> ("Content/RoundInfo/FightValue");
		UI_RoundIcon = find<FUITexture> ("Content/RoundInfo/UserIcon/icon");
		UI_RoundLv = find<FUILabel> ("Content/RoundInfo/UserIcon/lv");
		UI_Round = find ("Content/RoundInfo");
		UI_RoleModels = find<Transform> ("Content/Roles/Models");
		UI_RoleTex = find<FUITexture> ("Content/Roles/Texture");
		UI_RoleCamera = find<Camera>("Content/Roles/Camera");
		UI_FloorPassedEffect = find("Content/FloorPassedEffect");
	}

	protected override void Start ()
	{
		base.Start ();
		// The panel's alpha is set to 1 only after the combiner's pending work completes. With no
		// combiner the panel is shown at once.
		if (AsyncCombiner != null) {
			AsyncCombiner.AddCompletionCall(delegate {
				UIPanel UIComponent = gameObject.GetComponent<UIPanel>();
				UIComponent.alpha = 1;
			});
		}
		else {
			UIPanel UIComponent = gameObject.GetComponent<UIPanel>();
			UIComponent.alpha = 1;
		}
		mModel = ClimbTowerModel.Inst;
		// The role camera renders the enemy models into a screen-sized temporary texture shown on
		// UI_RoleTex. OnDestroy returns that texture with ReleaseTemporary.
		UI_RoleCamera.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height);
		UI_RoleTex.mainTexture = UI_RoleCamera.targetTexture;
		UI_Close.OnClickCallback = onClickClose;
		UI_Help.OnClickCallback = onClickHelp;
		UI_Fight.OnClickCallback = onClickFight;
		UI_Reset.OnClickCallback = onClickReset;
		UI_Rank.OnClickCallback = onClickRank;
		// Made before the first RefreshData, whose countdown disposes it once the event has ended.
		mTimer = new ViewTimer (this);
		mTimer.AddEvent (ViewTimer.eEventName.OnTimer, onTimerTrigger);
		if (ShowArgs != null && ShowArgs.Length > 0 && ShowArgs [0] is ClimbTowerController.eShowType) {
			var showType = (ClimbTowerController.eShowType)ShowArgs [0];
			// The next-floor animation plays only when the view was opened with TryNextFloorEffect
			// and the current level index is 0. Any other argument, or none, refreshes directly.
			if (showType == ClimbTowerController.eShowType.TryNextFloorEffect && mModel.CurLevelIndex == 0)
				nextFloorAmin ();
			else
				RefreshData ();
		} else {
			RefreshData ();
		}
		BattleSceneManager.inst.MainCamera.SetSize (4);
		// When the global TimeToFiveClock event fires, tower info is fetched again, with
		// RefreshData as the callback.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, (e) => {
			ClimbTowerNet.Inst.GetInfo(RefreshData);
		});
	}

	protected override void OnDestroy ()
	{
		RenderTexture.ReleaseTemporary(UI_RoleCamera.targetTexture);
		// onTimerTrigger disposes the timer when time runs out, so it is disposed here only while
		// it still has a Target.
		if (mTimer.Target != null)
			mTimer.Dispose ();
		base.OnDestroy ();
	}

	protected override void Update ()
	{
		base.Update ();
		// A left click that is not over the UI becomes a ray from the role camera, cast up to 100
		// units. If the hit collider's parent carries ShowRoleEx, that role's tips open.
		if (Input.GetMouseButtonDown(0) && !UICamera.isOverUI) {
			RaycastHit hit;
			var mousePos = UI_RoleCamera.ScreenToWorldPoint (Input.mousePosition);
			var screenPos = UI_RoleCamera.WorldToScreenPoint (mousePos);
			var ray = UI_RoleCamera.ScreenPointToRay (screenPos);
			if (Physics.Raycast(ray, out hit, 100)) {
				var showRole = hit.collider.transform.parent.GetComponent<ShowRoleEx>();
				if (showRole != null)
					onClickRole(showRole);
			}
		}
	}

	void onTimerTrigger(object[] args)
	{
		// Counts down by one and clamps at zero. RefreshData also calls this with null args, so
		// the label updates at once.
		mRemainingTime = FMath.Max (0, mRemainingTime - 1);
		// At zero the timer is disposed, hero tips are closed, and a message box appears. Its
		// button closes the view and leaves the scene.
		if (mRemainingTime <= 0) {
			mTimer.Dispose ();
			GlobalEvent.dispatch (eEventName.HeroTipsClose);
			GlobalEvent.dispatch (eEventName.MessageBoxShow, new MessageBoxInfo {
				content = Lang.get("Lapa_timeOver"),
				btns = Lang.get("sureSpace"),
				callback = (type, args2) => {
					onClickClose(null);
				}
			});
		}
		else {
			// Splits the seconds into days, hours, minutes and seconds, so 90061 gives 1, 1, 1 and
			// 1.
			UI_Time.text = Lang.get("ClimbTowerTime", mRemainingTime / 86400, mRemainingTime / 3600 % 24, mRemainingTime / 60 % 60, mRemainingTime % 60);
		}
	}

	void onClickClose(GameObject go)
	{
		// Closing goes through the scene-loading event, which receives CloseAndExitScene as its
		// callback.
		SceneLoadingController.dispatch (eEventName.SceneLoading, eSceneLoadingType.ExitScene, (CallBack)CloseAndExitScene);
	}

	void onClickHelp(GameObject go)
	{
		var commonRuleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["Help"], transform);
		commonRuleWidget.SetData(Config.getConfig<ClimbTowerHelpCfg>());
	}

	void onClickFight(GameObject go)
	{
		// The picker opens only when fights remain and the floor is not passed. Otherwise a tip is
		// shown and the method returns.
		if (mModel.FightCount >= mModel.FightMaxCount) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ClimbTower_FightDisabledTips"));
			return;
		}
		if (mIsFloorPassed) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_95"));
			return;
		}
		// The role picker is cloned from the ChooseRole template. Each role item gets a
		// remaining-fight badge through onRoleItemInited, and clicking a locked role shows a tip.
		var widgets = GetWidgets<ChooseRoleWigets>(ViewInfo.DicGet("ChooseRole"), transform);
		var panel = widgets.allScorllView.panel;
		panel.clipSoftness = Vector2.zero;
		widgets.RoleItemInitCallback = onRoleItemInited;
		widgets.lockClickCallback = (r) => {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ClimbTower_ChooseRoleTips"));
		};
		// With no condition config for the current level, the choice is free. Otherwise the
		// required list is aliveSids followed by needSids, capped by maxNum; for example [a] and
		// [b, c] give [a, b, c].
		var levelCfg = GameConfig.get<LevelConditionConfig> (mModel.CurLevelDB.id);
		if (levelCfg == null)
			widgets.InitData (Def.SrcType.ClimbTower, onChooseRoleWidgetsInitComplete, Def.eSceneType.ClimbTower);
		else {
			var needRoles = new string[levelCfg.aliveSids.Length + levelCfg.needSids.Length];
			Array.Copy (levelCfg.aliveSids, 0, needRoles, 0, levelCfg.aliveSids.Length);
			Array.Copy (levelCfg.needSids, 0, needRoles, levelCfg.aliveSids.Length, levelCfg.needSids.Length);
			widgets.InitNecessaryData (Def.SrcType.ClimbTower, needRoles, levelCfg.maxNum, onChooseRoleWidgetsInitComplete);
		}
		// Roles whose fight count has reached RoleFightMaxCount are added to the picker's lock
		// list. The ContainsKey check skips roles that are already locked.
		foreach (var item in mModel.RoleFightCountDic) {
			if ((mModel.RoleFightMaxCount - item.Value) <= 0 && !widgets.lockInBattleRoleDic.ContainsKey(item.Key))
				widgets.lockInBattleRoleDic.Add(item.Key, item.Key);
		}
	}

	void onRoleItemInited(RecordRole roleItem)
	{
		// A role item may already carry the badge. If not, one is cloned from the template and
		// given the name this lookup searches for.
		var fightCountT = roleItem.transform.Find ("ChooseRoleFightCount");
		if (fightCountT == null) {
			fightCountT = GameObject.Instantiate(ViewInfo.DicGet("ChooseRoleFightCount"));
			fightCountT.name = "ChooseRoleFightCount";
		}
		// Either way the badge is parented to the item and shows that role's remaining fights.
		fightCountT.SetParent (roleItem.transform, false);
		find<FUILabel> (fightCountT, "v").text = mModel.GetRoleRemainingFightCount (roleItem.id).ToString ();
	}

	void onChooseRoleWidgetsInitComplete(Transform transf)
	{
		var widgets = transf.GetComponent<ChooseRoleWigets>();
		// Back closes the picker. Attack needs at least one chosen role and a passing
		// CheckChooseRoleCondition. It then attacks at once, or, if CheckChooseOver fails, only
		// after the player confirms with OK.
		transf.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go2) => widgets.CloseWiget(true);
		transf.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (go2) => {
			Dictionary<string, RoleData> roles = widgets.GetChooseRole();
			if (roles.Count > 0) {
				if (widgets.CheckChooseRoleCondition(true)) {
					if (widgets.CheckChooseOver()) {
						onChooseRoleAttack(widgets);
					}
					else {
						GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo(){ btns = Lang.get("cancelOrSureSpace"), content = Lang.get("HeroRoleView_HasHeroNotInTeam"), callback = (t,args)=>{
							if (t == MessageBoxType.OK)
								onChooseRoleAttack(widgets);
						}});
					}
				}
				else
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
			}
			else
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
		};
	}

	void onChooseRoleAttack(ChooseRoleWigets widgets)
	{
		// The chosen role ids are taken from the dictionary keys and sent to the server as one
		// comma-separated string.
		var roles = new string[widgets.GetChooseRole().Count];
		widgets.GetChooseRole().Keys.CopyTo(roles, 0);
		ClimbTowerNet.Inst.Fight (ePack => {
			// The reply's first element is the battle data. The level DB is set on the battle
			// manager before the scene is built from that data.
			var proto = (ErlArray)ePack.Value [0];
			SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.CacheProg, true);
			BattleSceneManager.inst.LevelDB = mModel.CurLevelDB;
			BattleSceneManager.inst.InitBattleScene(proto, true, false);
			// Only after the battle scene is entered is the battle UI shown, this view closed and
			// the chosen roles' fight counts consumed in the model.
			BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, args => {
				GlobalEvent.dispatchAsync(eEventName.BattleUIShow);
				Close();
				mModel.ConsumeFightCount(roles);
			}, true);
		}, string.Join(",", roles));
	}

	void onClickReset(GameObject go)
	{
		// Reset is refused at the reset limit, on a passed floor, or when no role has fought yet.
		if (mModel.ResetCount >= mModel.ResetMaxCount) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("collect_conditionTipsover"));
			return;
		}
		if (mIsFloorPassed) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ClimbTower_ResetTips2"));
			return;
		}
		if (mModel.RoleFightCountDic.Count <= 0) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ClimbTower_ResetTips3"));
			return;
		}
		GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo {
			content = Lang.get("ClimbTower_ResetTips"),
			btns = Lang.get("cancelOrSureSpace"),
			callback = (type, args) => {
				if (type != MessageBoxType.OK)
					return;
				// After OK the steps run in order: reset, fetch info, then refresh, so the view is
				// rebuilt from the state the server returns.
				ClimbTowerNet.Inst.Reset(() => {
					ClimbTowerNet.Inst.GetInfo(()=> {
						RefreshData();
					});
				});
			}
		});
	}

	void onClickRank(GameObject go)
	{
		GetWidgets<ClimbTowerRankView>(ViewInfo.DicGet("Rank"), transform);
	}

	void onClickRole(ShowRoleEx role)
	{
		// The clicked model's sid selects both the role config shown in the tips and the tower NPC
		// config that supplies the fight value.
		var npcCfg = GameConfig.get<ClimbTowerNpcCfg>(role.RoleSid);
		var tipsInfo = new HeroTipsInfo();
		tipsInfo.Id = role.RoleSid;
		tipsInfo.IsRole = true;
		tipsInfo.RoleCfg = GameConfig.get<RoleConfig>(role.RoleSid);
		var view = GetWidgets<FighterExTipsView>(ViewInfo.DicGet("RoleTips"), transform);
		view.Load(tipsInfo, npcCfg.FightValue);
	}

	void CloseAndExitScene()
	{
		BattleSceneManager.inst.ExitScene(false);
		CloseAndDispatchFullView();
	}

	void RefreshRoles()
	{
		// The round number is shown one-based.
		UI_RoundNumber.text = Lang.get ("RoundNumber", mModel.CurLevelIndex + 1);
		UI_RoundName.text = mModel.CurLevelDB.name;
		int totalFightValue = 0;
		// Models from the previous refresh are disposed first, so only the current level's enemies
		// remain.
		var oldEnemysModel = UI_RoleModels.GetComponentsInChildren<ShowRoleEx>();
		for (int i = 0; i < oldEnemysModel.Length; i++) {
			oldEnemysModel [i].Dispose ();
		}
		if (!mIsFloorPassed) {
			// UI_RoleModels holds one layout per enemy count. Three enemies use child 2, and that
			// child's children 0 to 2 are their slots.
			var parent = UI_RoleModels.GetChild (mModel.CurLevelDB.showEnemys.Length - 1);
			for (int i = 0; i < mModel.CurLevelDB.showEnemys.Length; i++) {
				var cfg = GameConfig.get<ClimbTowerNpcCfg> (mModel.CurLevelDB.showEnemys [i]);
				// The NPC config's id selects the role config used to build the model.
				var roleCfg = GameConfig.get<RoleConfig> (cfg.id);
				totalFightValue += cfg.FightValue;
				var showRole = ShowRoleEx.Create(roleCfg, parent.GetChild(i), showRole2 => {
					showRole2.MoveTo(0, false, 1.0f, false);
				});
				// Each model starts at local x -10 in its slot, and its creation callback then
				// calls MoveTo with 0.
				showRole.transform.localPosition = new Vector3(-10, 0, 0);
			}
			// The icon and level come from the first listed enemy, while the fight value is the
			// sum over all enemies.
			UI_RoundIcon.load(GameConfig.get<RoleConfig>(mModel.CurLevelDB.showEnemys[0]).icon);
			UI_RoundLv.text = GameConfig.get<ClimbTowerNpcCfg>(mModel.CurLevelDB.showEnemys[0]).Lv.ToString();
			UI_RoundFightValue.text = totalFightValue.ToString();
		}
		else {
			// On a passed floor no enemies are created. Instead the round info is hidden and the
			// passed effect is shown.
			UI_Round.SetActive(false);
			UI_FloorPassedEffect.SetActive(true);
		}
	}

	void RefreshProgress()
	{
		// The bar's max is the level count minus one, so its value equals the current level index.
		// With 5 levels at index 2, the value 2 is half of max 4.
		UI_Progress.SetMaxValue(mModel.CurFloorDB.Levels.Length - 1);
		UI_Progress.SetValue(mModel.CurLevelIndex);
		// Old markers are removed, then one marker per level is cloned from the template.
		GameUtils.TransfClearChilds(UI_ProgressPointsRoot);
		for (int i = 0; i < mModel.CurFloorDB.Levels.Length; i++) {
			var point = GetWidgets<ClimbTowerProgressPoint>(UI_ProgressPointTemplate, UI_ProgressPointsRoot);
			point.InitData(i, mModel.CurFloorDB.Levels[i]);
			// Markers are spread evenly across the background width. With 5 levels and a width of
			// 400, they sit at x 0, 100, 200, 300 and 400.
			point.transform.localPosition = new Vector3(1.0f * i / (mModel.CurFloorDB.Levels.Length - 1) * UI_Progress.UI_Background.width, 0, 0);
		}
	}

	void RefreshData()
	{
		var data = ClimbTowerModel.Inst;
		mIsFloorPassed = mModel.IsAllPass;
		// The remaining seconds are the model's end time minus the current unix time.
		mRemainingTime = data.EndTime - STime.getNowUnixTime();
		UI_FloorName.text = mModel.CurFloorDB.Name;
		// The label shows fights left: the maximum minus those used.
		UI_FightNum.text = (mModel.FightMaxCount - mModel.FightCount).ToString();
		// The award and skill grids are cleared and rebuilt on every refresh. Skills come from the
		// current level's row of the floor's Skills table.
		GameUtils.TransfClearChilds(UI_Awards.transform);
		GameUtils.TransfClearChilds(UI_Skills.transform);
		for (int i = 0; i < mModel.CurFloorDB.Awards.Length; i++) {
			var item = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), UI_Awards.transform);
			ItemUtils.LoadAwardItem(item, mModel.CurFloorDB.Awards[i], new GeneralCommonInfo {
				C_IsClick = true,
				C_Scroll = true,
				C_Size = 0.85f
			});
		}
		for (int i = 0; i < mModel.CurFloorDB.Skills[mModel.CurLevelIndex].Length; i++) {
			var skill = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), UI_Skills.transform);
			skill.Data = i;
			skill.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo {
				S_SkillCfg = GameConfig.get<SkillConfig>(mModel.CurFloorDB.Skills[mModel.CurLevelIndex][i]),
				C_IsClick = true,
				C_Size = 0.85f,
				S_ShowLabel = false,
				C_Scroll = true,
				C_ShowTips = true
			});
		}
		// Each refresh shows a button disabled at its limit and normal again once counts allow it.
		if (mIsFloorPassed) {
			UI_Fight.SetBttonDisableState(UIButtonColor.State.Disabled, false);
			UI_Reset.SetBttonDisableState(UIButtonColor.State.Disabled, false);
		}
		else {
			if (mModel.FightCount >= mModel.FightMaxCount)
				UI_Fight.SetBttonDisableState(UIButtonColor.State.Disabled, false);
			else
				UI_Fight.SetBttonDisableState(UIButtonColor.State.Normal, false);
			if (mModel.ResetCount >= mModel.ResetMaxCount)
				UI_Reset.SetBttonDisableState(UIButtonColor.State.Disabled, false);
			else
				UI_Reset.SetBttonDisableState(UIButtonColor.State.Normal, false);
		}
		// The grids are told to lay out again because their children were just replaced.
		UI_Skills.repositionNow = true;
		UI_Awards.repositionNow = true;
		RefreshRoles();
		RefreshProgress();
		// Updates the countdown label right away rather than waiting for the first timer event.
		onTimerTrigger(null);
	}

	/// <summary>
	/// ContextMenu lets this be run from the component's menu in the Unity editor.
	/// </summary>
	[ContextMenu("nextFloorAmin")]
	void nextFloorAmin()
	{
		// Past level index 1 there is no animation. Otherwise every UITweener on the current scene
		// camera is enabled. When the first one finishes, it is reset and disabled, and it calls
		// RefreshData.
		if (mModel.CurLevelIndex > 1) {
			RefreshData();
		}
		else {
			var tweens = SceneManager.s_SceneCameraDic[SceneManager.s_CurrentScene].GetComponents<UITweener>();
			if (tweens.Length == 0) Log.error("not found tween in climb tower scene");
			for (int i = 0; i < tweens.Length; i++) {
				if (i == 0) {
					tweens[0].AddOnFinished(delegate {
						tweens[0].ResetToBeginning();
						tweens[0].enabled = false;
						RefreshData();
					});
				}
				tweens[i].enabled = true;
			}
		}
	}
}
