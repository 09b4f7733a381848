using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using static Def;
using Lorbebex;
using BattleSystem;

public partial class BattleView : BaseView
{

	/// <summary>
	/// The check uses Unity's overloaded bool conversion, which is false once this component has
	/// been destroyed, so a late call leaves the enemy voice object and the model flag untouched.
	/// </summary>
	void StopAudioEnemy() {
		if (this) {
			mEnmyVoice.SetActive(false);
			ThreeWorldModel.inst.isBattleVoiceEnemy = false;
		}
	}

	/// <summary>
	/// Three World PVP sends the give-up request at once. Every other scene first shows a
	/// confirmation box. Only a callback result of 1 sends the Summit give-up request, and any
	/// other result does nothing.
	/// </summary>
	void OnClickGiveUp(GameObject go) {
		Log.l("认输");
		if (m_sceneType == Def.eSceneType.ThreeWorldPVP) {
			GameNetBase.getNet<ThreeWorldNet>().GiveUp();
		} else {
			GlobalEvent.dispatch(
				eEventName.MessageBoxShow,new MessageBoxInfo() {
					content = Lang.get("GiveUpTips"),
					btns = Lang.get("cancelOrSureSpace"),
					maxDepth = true,
					callback = (int t, object[] args) => {
						if (t == 1) {
							SummitPVPNet.Inst.GiveUp( null);
						}
					}
				}
			);
		}
	}


	/// <summary>
	/// Only Three World PVP reacts. The UI is locked for the configured "battle" value plus 4, so a
	/// value of 6 gives a lock of 10. The game-over request is then sent, and OnTwGameOver releases
	/// the lock.
	/// </summary>
	void OnTeamGameOver(object[] args)
	{
		if (m_sceneType != Def.eSceneType.ThreeWorldPVP)
			return;
		// The config value is parsed to an int first, so any fractional part is dropped before the
		// 4 is added.
		float dl = ClassStaticEx.ToInt(GameConfig.get<ThreeWorldConfig>( "battle").val);
		BaseView.LockUI(this + "-> OnTeamGameOver",true,"", dl + 4f);
		GameNetBase.getNet<ThreeWorldNet>().BattleGameOver();
	}
	void OnTwGameOver(object[] args)
	{
		BaseView.LockUI(this + "-> OnTwGameOver", false);
	}

	/// <summary>
	/// This releases the lock that OnShow sets while it waits for the fight. Zeroing the deadline
	/// makes RefreshWaitStartFightTime stop updating the countdown label.
	/// </summary>
	void OnBeginBattleFightStart(object[] args)
	{
		BaseView.LockUI(this + "-> OnBeginBattleFightStart", false);
		WaitStartFightTime = 0;
		if (mWaitStart != null) mWaitStart.gameObject.SetActive(false);
	}
									
	
	
	/// <summary>
	/// This builds the icon row from role data rather than from live views. The camp is chosen by
	/// MineCamp: camp 0 reads MyRoles and any other value reads EnemyRoles. Only the roles at
	/// [0][0] of that array are used.
	/// </summary>
	public void InitThreeWorldRoleIcon()
	{
		Utils.clearChild(m_itemUITable.transform);
		BattleBoxItemList.Clear();
		
		List<BattleRoleData> tmpAll = new List<BattleRoleData>();
		BattleRoleData[][][] tmp = (BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? BattleSceneManager.inst.Scene.MyRoles : BattleSceneManager.inst.Scene.EnemyRoles);
		for (int i = 0; i < tmp[0][0].Length; i++) tmpAll.Add(tmp[0][0][i]);
		
		// Roles with a higher LineUpDisplay come first, and ties are ordered by ascending type.
		// InitRoleIcon uses the same ordering.
		tmpAll = tmpAll.OrderByDescending(data=>data.DB.LineUpDisplay).ThenBy(data => data.DB.type).ToList();
		foreach(var item in tmpAll){
			BattleRoleView roleview = BattleSceneManager.inst.GetRoleViewByUid(item.Uid);
			// Operator precedence makes this (roleview exists and is a story role) OR (unit is a
			// guard machine). Guard machines are skipped even when no view exists, while a missing
			// view alone does not skip the entry.
			if( roleview != null && roleview.m_RoleType.Equals( (int)BattleRole.eRoleType.role ) || item.DB.RoleUnitType == BattleRoleDef.eRoleUnitType.guard_machine) {
				continue;
			}
			GameObject battleHero = NGUITools.AddChild(m_itemUITable, m_BattleBoxPrefab);
			battleHero.name = item.Sid;
			battleHero.SetActive(true);
			BattleBoxItem boxItem = battleHero.AddComponent<BattleBoxItem>();
			// Every box gets index 0 here, unlike InitRoleIcon, which numbers its boxes. When no
			// view exists, InitInfo fills the box from the data instead.
			boxItem.OnInit(roleview, 0);
			if (roleview == null) boxItem.InitInfo(item);
			BattleBoxItemList.Add(boxItem);
		}
	}

	/// <summary>
	/// Win count index 0 feeds the "Current" label and index 1 feeds the other player's label. The
	/// bout number is turned into a localized key, so bout 2 reads "num_2".
	/// </summary>
	public void UpdateSummitPVPNetTitleInfo()
	{
		find<FUILabel>("Content/Tittle/ThreeWorld/Current/WinNum").text = Lang.get("galaxyWinNum", SummitPVPNetModel.Inst.BattleCurWinCount[0]);
		find<FUILabel>("Content/Tittle/ThreeWorld/OtherPalyer/WinNum").text = Lang.get("galaxyWinNum", SummitPVPNetModel.Inst.BattleCurWinCount[1]);
		find<FUILabel>("Content/Tittle/ThreeWorld/Team").text = Lang.get("CurBout", Lang.get("num_" + SummitPVPNetModel.Inst.BattleCurBout));
	}
	
	#region FIGHTSTART
	void OnReceiveGiveUp(object[] args)
	{
		BaseView.LockUI(this + "-> OnReceiveGiveUp", false);
		GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVPGiveUp"), Vector3.zero);
	}
	
	/// <summary>
	/// The order matters here. Buttons and listeners are wired first. The auto-fight state is then
	/// reset and reloaded, guide and team-start hooks run, and network PVP scenes lock the UI until
	/// the fight begins. Last, an optional per-scene title widget is attached.
	/// </summary>
	protected override void OnShow()
	{
		base.OnShow();
		//显示护卫
		m_isShowGuard = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HeroGuard);
		m_autoButton.OnClickCallback = onClickAutoBattle;
		GuardButtonSprite.OnClickCallback = OnGuardShowClicked;
		GlobalEvent.dispatchAsync( eEventName.TaskSystemClose );
		TaskSystemView taskView = Facade.getModuleView<TaskSystemController,TaskSystemView>();
		if(taskView != null)
			taskView.gameObject.SetActive(false);
		if (m_sceneType == Def.eSceneType.GuardAthena) {
			if (!BattleBackModel.inst.IsLogBattle) {//回放时不要技能条
				AthenaSkillView athenaView = GetWidgets<AthenaSkillView>(ViewInfo.TransfDic["athenaView"],transform.Find("Content/GuardAthena/Skill"));
				athenaView.ShowSkill (2, 130, true);
			}
			if (!Audio.currentMusicName.Equals(BattleSceneManager.inst.LevelDB.music))
				Audio.PlayMusic(BattleSceneManager.inst.LevelDB.music);
		}
		// CompanyIndex is zero-based, so the first wave shows as 1 out of EnemyRoles.Length waves.
		if ( m_BattleCount ) SetBattleCountLabel(BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1, BattleSceneManager.inst.Scene.EnemyRoles.Length);
		// These network PVP scenes do not build hero icons here. Every other scene type calls
		// InitRoleIcon.
		if ( m_sceneType == Def.eSceneType.HonourWar_Finals ||
			 m_sceneType == Def.eSceneType.ThreeWorldPVP ||
			 m_sceneType == Def.eSceneType.SummitPVPNetMult ||
			 m_sceneType == Def.eSceneType.SummitPVPNetSolo ) {
		} else {
			InitRoleIcon();
		}
		if (null != m_goldCount) m_goldCount.setText("0");
		if (null != m_boxCount) m_boxCount.setText("0");
		if(null != m_pauseButton)
			m_pauseButton.OnClickCallback = onClickPause;
		AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.ON_CURRENT_COMPANY_OVER, onBatter, false);
		AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.ON_COMPANY_TIMEOUT, onBatterTimeout, false);
		GlobalEvent.add (eEventName.BattleDropItem, onDropItem,false);
		UI_SkipSuperSkillBtn.OnClickCallback = onClickSuperSkill;
		if(m_autoButton.gameObject.activeSelf)
		{
			// This inner test repeats the activeSelf check. For PVP, RelicExplore and Relic levels
			// it shows the button's "lock" child.
			if(m_autoButton.gameObject.activeSelf && ((BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVP || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.RelicExplore) || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.Relic))
			{
				m_autoButton.GetComponent<UISprite>().color = new Color(255, 255, 255, 255);
				m_autoButton.transform.Find("lock").gameObject.SetActive(true);
			}
		}
		
		// The flag is cleared first and then restored from ReadIsAutoFight. SetAutoBattle then
		// applies the loaded value to the button.
		BattleModel.inst.autoFight = false;
		// PVE and EmFuBen show the lock overlay only while the AutoFightPve function is still
		// closed. The PVP-style scenes below always show it. Only PVE parses the award array.
		if(m_sceneType == Def.eSceneType.PVE)
		{
			if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AutoFightPve))
			{
				m_autoButton.gameObject.SetActive(true);
				m_autoButtonLock.SetActive(true);
			}
			ParserAwardErlArray(BattleModel.inst.AwardErlArray);
		}else if(m_sceneType == Def.eSceneType.EmFuBen)
		{
			if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AutoFightPve))
			{
				m_autoButton.gameObject.SetActive(true);
				m_autoButtonLock.SetActive(true);
			}
		}else if(m_sceneType == Def.eSceneType.PVP || 
			m_sceneType == Def.eSceneType.SHARASOJYU || 
			m_sceneType == Def.eSceneType.Galaxy || 
			m_sceneType == Def.eSceneType.HonourWar_Sifting || 
			m_sceneType == Def.eSceneType.ServerWar ||
			m_sceneType == Def.eSceneType.TeamServerWarGroup ||
			m_sceneType == Def.eSceneType.TeamServerWarFinal ||
			m_sceneType == Def.eSceneType.SpaceTimeBattle2 ||
			m_sceneType == Def.eSceneType.CrystalBattle)
		{
			m_autoButton.gameObject.SetActive(true);
			m_autoButtonLock.SetActive(true);
		}
		BattleModel.inst.ReadIsAutoFight();
		SetAutoBattle();
		
		GlobalEvent.add (eEventName.GuideForHideExitBattleBtn, HideExitBtn, false);//隐藏战中退出按键
		HideAutoBtn(); //隐藏挂机按钮
		
		AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.ON_BE_HIT, onBeHit, false);
		GuideDoSomething();  //新手引导
		TeamStart(new object[0]);

		// The static list is rebuilt on every show. It holds each BattleShowRole config id whose
		// level the player has already passed.
		BossShowView.LevelIDList.Clear ();
		Dictionary<string, ConfigData> dicBattleShowRole = Config.getConfig<BattleShowRoleConfig> ();		
		foreach (var v in dicBattleShowRole.Values) {
			var levelId = ((BattleShowRoleConfig)v).id;
			if(LevelModel.inst.CheckLevelPass(levelId)){
				BossShowView.LevelIDList.Add(levelId);
			}			
		}
		
		// On a fresh entry, not a reconnect, the UI is locked for 10 if fight loading has not
		// begun yet. At the same time a countdown deadline is set 10 seconds ahead. The enter
		// event is dispatched in both cases.
		if ( BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP ) {
			if (!ThreeWorldModel.inst.IsReconnectEnter) {
				if ( !BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight) {
					BaseView.LockUI(this + "-> OnShow|Def.eSceneType.ThreeWorldPVP", true, "", 10f);
					WaitStartFightTime = STime.getNowUnixTime() + 10;
				}
				GlobalEvent.dispatch(eEventName.TwOnEnterBattleSceneStart);
			}
		}
		// The Summit scenes follow the same lock and countdown rule, but they have no reconnect
		// check.
		if ( BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetMult || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetSolo) {
			Log.l( BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight,"OnShow|Def.eSceneType.Summit" );
			if ( !BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight) {
				BaseView.LockUI(this + "-> OnShow|Def.eSceneType.Summit", true, "", 10f);
				WaitStartFightTime = STime.getNowUnixTime() + 10;
			}
			GlobalEvent.dispatch(eEventName.TwOnEnterBattleSceneStart);
		}

		// A widget type named "BattleView" plus the scene type name is looked up, for example
		// BattleViewPVP. If that type exists, the prefab "BattleView/<name>" is loaded under the
		// title node and bound to that type.
		string name = BattleSceneManager.inst.LevelDB.type.ToString();
		var type = Runtime.GetType("BattleView" + name, false);
		if (type != null)
			Loader.getOtherRes("BattleView/" + name, find<Transform>("Content/Tittle"), delegate(GameObject go){
				ToWidgets(type, go.transform);
			});
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		CheckShowBoss();
	}
	#endregion
	
	#region GUIDE
	/// <summary>
	/// 新手引导，战斗内引导
	/// </summary>
	void GuideDoSomething()
	{
		GuideModel.inst.OnModulesLoadComplete(GuideEnum.BattleView, -1);
	}

	/// <summary>
	/// 新手引导，战斗光圈
	/// </summary>
	void GuideBattleEvent(){
		// This runs every frame through Update. In a GUIDE level, any attacker-camp role on the
		// floor with XP at or above XP_MAX dispatches the guide event. Setting IsDis stops later
		// frames from checking again, but within one pass every qualifying role still dispatches.
		if (BattleSceneManager.inst != null) {
			if(BattleSceneManager.inst.LevelDB != null){
				if(BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GUIDE){
					if(!IsDis){
						var dic = BattleSceneManager.inst.RolesDic[(int)BattleSystem.BattleDef.CampType.Attacker];
						foreach(var v in dic){
							var view = v.Value;
							bool tmpNoManual = view.BattleRole.Data[BattleRoleDef.eRoleProp.XP] >= view.BattleRole.Data[BattleRoleDef.eRoleProp.XP_MAX];
							if(view.IsInFloor && tmpNoManual){
								GlobalEvent.dispatch(eEventName.GuideForXpMaxCanUse);
								IsDis = true;
							}
						}
					}
				}
			}
		}
	}
	#endregion

	#region ROLEICON
	/// <summary>
	/// 添加Hero头像
	/// </summary>
	public void InitRoleIcon()
	{
		Utils.clearChild(m_itemUITable.transform);
		BattleBoxItemList.Clear();
		List<BattleRoleView> tmpAll = new List<BattleRoleView>();

		Dictionary<string, BattleRoleView>.ValueCollection tmp = BattleSceneManager.inst.RolesDic[0].Values;
		
		//总决赛 服务器战 时空战
		if(((m_sceneType == Def.eSceneType.ServerWar || m_sceneType == Def.eSceneType.SHARASOJYU || 
		     m_sceneType == Def.eSceneType.SpaceTimeBattle) &&
		    BattleBackModel.inst.IsLogBattle && !BattleBackModel.inst.IsAttacker) ||
		   (m_sceneType == Def.eSceneType.SpaceTimeBattle2 && SpaceTimeBattleModel.Inst.IsChangeDirection && BattleBackModel.inst.IsLogBattle))
		{
			tmp = BattleSceneManager.inst.RolesDic[(int)BattleSystem.BattleDef.CampType.Defender].Values;
		}
		
		foreach(var item0 in tmp){
			tmpAll.Add(item0);
		}
		tmpAll = tmpAll.OrderByDescending(roleView=>roleView.BattleRole.Data.DB.LineUpDisplay).ThenBy(roleView => roleView.BattleRole.Data.DB.type).ToList();
		int boxCount = 0;
		foreach(var item in tmpAll){
			// Story roles and guard machines get no icon. Because boxCount only counts roles that
			// get a box, the indices passed to OnInit stay contiguous from 0.
			if( item.m_RoleType.Equals( (int)BattleRole.eRoleType.role ) || item.BattleRole.Data.DB.RoleUnitType == BattleRoleDef.eRoleUnitType.guard_machine) {
				continue;
			}
			boxCount ++;
			GameObject battleHero = NGUITools.AddChild(m_itemUITable, m_BattleBoxPrefab);
			battleHero.name = item.RoleDB.Sid;
			battleHero.SetActive(true);
			BattleBoxItem boxItem = battleHero.AddComponent<BattleBoxItem>();
			boxItem.OnInit(item, boxCount - 1);
			boxItem.SetIsFexNotUseSuper(mIsFifhterEx);
			BattleBoxItemList.Add(boxItem);
		}
		//超过五个头像时整体左移
		if (boxCount > 5) m_itemUITable.transform.localPosition = new Vector3(-91f,0,0);
		m_itemUITable.GetComponent<UIGrid>().repositionNow = true;
	}

	void ClearRoleIcon()
	{
		// Each child is closed but not destroyed. The list is cleared afterwards, so the boxes are
		// no longer tracked for effects.
		for (int i=0; i<m_itemUITable.transform.childCount; i++){
			Transform trans = m_itemUITable.transform.GetChild (i);
			trans.GetComponent<BattleBoxItem> ().Close ();
		}
		BattleBoxItemList.Clear();
	}
	#endregion
	
	#region UPDATE
	void HideAutoBtn()
	{
		// The button is hidden only for the level with this exact id.
		if(BattleSceneManager.inst.LevelDB.id.Equals("99998"))
		{
			if(m_autoButton)
			{
				m_autoButton.gameObject.SetActive(false);
			}
		}
	}
	
	void HideExitBtn(params object[] args)
	{
		if(m_pauseButton)
		{
			m_pauseButton.gameObject.SetActive(false);
		}
	}
	#endregion
	
	/// <summary>
	/// The award list is always cleared first, so a null array leaves it empty. For role money,
	/// both AwardGold and AllAwardGold are set to the count, and a later money entry overwrites an
	/// earlier one.
	/// </summary>
	void ParserAwardErlArray(ErlArray _awardArray)
	{
		BattleModel.inst.AwardDataList.Clear();
		if(null != _awardArray)
		{
			int dataLength = _awardArray.Value.Length;
			for(int index = 0; index < dataLength; index++)
			{
				AwardData data = new AwardData(_awardArray.Value[index] as ErlArray);
				if(data.mAwardType.Equals(AwardType.role_money))
				{
					BattleModel.inst.AwardGold = (int)data.mCount;
					BattleModel.inst.AllAwardGold = (int)data.mCount;
				}else if(data.mAwardType == AwardType.prop){
					int dropCount = data.mItemData.count;
					// A prop with count 3 becomes three separate entries of count 1. Each entry is
					// parsed again from the same ErlArray, so each is its own object.
					if(dropCount > 1){
						//把掉落的6个物品再拆分成1个一组的形式添加到奖励列表中。设置掉落权重的时候按1权重设置就不会出现掉一堆东西。
						for(int ii = 0;ii < dropCount;ii++){
							AwardData dataOne = new AwardData(_awardArray.Value[index] as ErlArray);
							dataOne.mItemData.count = 1;
							BattleModel.inst.AwardDataList.Add(dataOne);
						}
					}else{
						BattleModel.inst.AwardDataList.Add(data);
					}
				}else{
					BattleModel.inst.AwardDataList.Add(data);
				}
			}
			// The list is sorted only after every entry has been added, split items included.
			BattleModel.inst.OnOrderByDropValue();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// This releases the wait lock that OnShow may have left on for the network PVP scenes.
		if(m_sceneType == Def.eSceneType.ThreeWorldPVP || m_sceneType == Def.eSceneType.SummitPVPNetMult || m_sceneType == Def.eSceneType.SummitPVPNetSolo)
			BaseView.LockUI(this + "-> OnTwGameOver", false);
		GlobalEvent.remove (eEventName.BattleDropItem, onDropItem	);
		if (BattleSceneManager.inst.Scene != null) {
			BattleSceneManager.inst.Scene.RemoveEvent (BattleDef.eEvent.ON_COMPANY_START,SceneCompanyStart);
			BattleSceneManager.inst.Scene.RemoveEvent (BattleDef.eEvent.ON_SUBSTITUTE_ROLE,OnSubstituteRole);
			//星球战结束时不处理，切换场景时处理
			if (m_sceneType == Def.eSceneType.Galaxy || m_sceneType == Def.eSceneType.HonourWar_Sifting || 
			    m_sceneType == Def.eSceneType.TeamServerWarGroup || m_sceneType == Def.eSceneType.TeamServerWarFinal || m_sceneType == Def.eSceneType.SpaceTimeBattle2)
				BattleSceneManager.inst.Scene.RemoveEvent (BattleDef.eEvent.ON_COMPANY_END,OnCompanyEnd);
		}
		GlobalEvent.remove (eEventName.GuideForHideExitBattleBtn, HideExitBtn);
	}
	
	protected override void Update()
	{
		base.Update();


		//新手引导
		GuideBattleEvent ();
		
		//做个战斗中无自动战斗的标记
		if (!BattleModel.inst.m_UsedAutoFight) {
			// The flag is sticky: once auto-fight is seen on in any frame, it stays true for the
			// rest of the battle.
			BattleModel.inst.m_UsedAutoFight = BattleModel.inst.autoFight;
		}
		//刷新boss战血量
		if(null != m_bossData && null != UI_BossHP)
		{
			// The bar value is clamped at 0 so overkill damage does not push it negative. The text
			// label shows the raw HP and HP_MAX.
			float value = m_battleBossRoleData.Data[BattleRoleDef.eRoleProp.HP];
			UI_BossHP.SetValue(value < 0 ? 0 : value);
			UI_BossHP.UI_Text.text = GameUtils.GetFormatLong(m_battleBossRoleData.Data[BattleRoleDef.eRoleProp.HP]) + "/" + GameUtils.GetFormatLong(m_battleBossRoleData.Data[BattleRoleDef.eRoleProp.HP_MAX]);
			if (m_bossName != null) m_bossName.setText(m_bossData.name);
		}
		
		if(null != m_hurt)
		{
			m_hurt.setText(BattleSceneManager.inst.campHurtData[0].ToString());
		}
		LoadBattleHp(false);
		
		RefreshGalaxyTitleData();
		
		//刷新时间
		if(UI_TimeLabel && BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
		{
			UI_TimeLabel.text = Utils.SecondFormat(BattleSceneManager.inst.Scene.SceneScript.RemainingTime, "m:s") ?? "";
			if (mIsFifhterEx) {
				// Elapsed time is the total from gameOverEvent[0][1] minus the remaining time. For
				// example, 90 minus 70 gives 20. Once that passes mFighterExNoSuperTime, the reset
				// runs on every frame after.
				if( BattleSceneManager.inst.Scene.SceneScript.Scene.DB.gameOverEvent[0][1] - BattleSceneManager.inst.Scene.SceneScript.RemainingTime > mFighterExNoSuperTime ) ResetFighterExSuperSkill() ;
			}
		}
		RefreshWaitStartFightTime();
	}

	/// <summary>
	/// The countdown only runs in net PVP levels with a deadline set. With a deadline 10 seconds
	/// ahead, the label counts 10 down to 0 and is hidden once the difference goes negative.
	/// </summary>
	void RefreshWaitStartFightTime() {
		if (BattleSceneManager.inst.LevelDB != null && BattleSceneManager.inst.LevelDB.IsNetPVPScene) {
			if (WaitStartFightTime > 0 && mWaitStart != null) {
				long diffTime = WaitStartFightTime - STime.getNowUnixTime();
				mWaitStart.gameObject.SetActive(diffTime >= 0);
				if (diffTime <0) return;
				mWaitStart.setText(Lang.get("galaxyRTPVP_wait_start_fight",diffTime.ToString()));
			}
		}
	}

	#region AudioSpeed
	/// <summary>
	/// The boss bar is hidden during a story only when a boss bar is in use, and onStoryOver
	/// restores it under the same condition.
	/// </summary>
	void onStoryStart(params object[] args) {
		if(m_BossBarShow){
			UI_BossBar.SetActive(false);
		}
	}

	void onStoryOver(params object[] args) {
		if(m_BossBarShow){
			UI_BossBar.SetActive(true);
		}
	}
	#endregion
	/// <summary>
	/// Clearing CurrentRole and destroying both effect objects on every box lets PlaySkillGuideTips
	/// mark a role again in the new company.
	/// </summary>
	void SceneCompanyStart(params object[] args) {
		CurrentRole = null;
		for (int i=0; i<BattleBoxItemList.Count; i++) {
			BattleBoxItemList[i].StopRunEffect();
			if (null != BattleBoxItemList[i].UI_SuperSkillEffect) {
				GameObject.DestroyImmediate (BattleBoxItemList[i].UI_SuperSkillEffect.gameObject);
				BattleBoxItemList[i].UI_SuperSkillEffect = null;
			}
			if (null != BattleBoxItemList[i].UI_killSkillEffect){
				GameObject.DestroyImmediate (BattleBoxItemList[i].UI_killSkillEffect.gameObject);
				BattleBoxItemList[i].UI_killSkillEffect = null;
			}
		}
	}

	/// <summary>
	/// Boxes are scanned from last to first. The first one with an inactive super-skill effect is
	/// activated and recorded in CurrentRole. The kill-skill effects are checked only if no super
	/// effect was chosen, so at most one box is marked per call, and none if a role is already
	/// marked.
	/// </summary>
	public void PlaySkillGuideTips() {
		//下场伙伴
		for (int i=BattleBoxItemList.Count -1; i>=0; i--) {
			if (CurrentRole == null) {
				if (null != BattleBoxItemList[i].UI_SuperSkillEffect && !BattleBoxItemList[i].UI_SuperSkillEffect.activeSelf){
					BattleBoxItemList[i].UI_SuperSkillEffect.SetActive(true);
					//下场伙伴
					CurrentRole = BattleBoxItemList[i].m_RoleView.RoleDB;
					BattleBoxItemList[i].RunEffect();
				}				
			}
		}
		//下场伙伴必杀
		if (CurrentRole != null) return;
		for (int i=BattleBoxItemList.Count -1; i>=0; i--) {
			if (CurrentRole == null) {
				if (null != BattleBoxItemList[i].UI_killSkillEffect && !BattleBoxItemList[i].UI_killSkillEffect.activeSelf){
					BattleBoxItemList[i].UI_killSkillEffect.SetActive(true);
					//下场伙伴
					CurrentRole = BattleBoxItemList[i].m_RoleView.RoleDB;
					BattleBoxItemList[i].RunEffect();
				}				
			}
		}
	}

}
