/*
 * Runs the arena main screen. It draws the player's model and three opponent models through a
 * camera into a render texture shown in the UI, and it shows the challenge count, the cooldown
 * timer and the purchase prices. Buttons send global events, and the matching "Done" events come
 * back to handlers that update the model and the UI. Start calls InitArenaScene, which subscribes
 * the handlers, reads costs, wires the buttons and spawns the models under an AsyncCombiner.
 * Picking an opponent opens a hero picker, and the fight-data reply then runs ShowFinalDialog and
 * MoveToFinalPos, which loads the battle scene. ArenaModel.Inst.ArenaInfoData is the shared state:
 * Update counts the cooldown down and writes it back there.
 */
using BattleSystem;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text;
using UnityEngine;
using Lorbebex;


/// <summary>
/// 竞技场主UI
/// </summary>
public class ArenaUIView : BaseView
{
	/// <summary>
	/// The player's own model, set in the AddRoleToScene callback; ShowWords uses it as the left
	/// speaker.
	/// </summary>
	ShowRoleEx myRole;
	/// <summary>
	/// Parent in the 3D view that holds StandPosMy, StandPos1 to StandPos3 and FinalPos; models are
	/// found by these child names.
	/// </summary>
	Transform standPosRoot;
	/// <summary>
	/// Maps each opponent model to its index in ArenaInfoData.OppoentsInfo (0 to 2). The player's
	/// model is never added. The map is cleared before a new set of opponents spawns.
	/// </summary>
	Dictionary<ShowRoleEx, int> roles;
	/// <summary>
	/// Renders the role models into the temporary texture created in Awake.
	/// </summary>
	Camera RoleCamera;
	UITexture RoleTex;

	FUITexture playerIcon;//头像icon
	UILabel playerName;//玩家昵称
	FUILabel playerTotalFight;//阵容战斗力
	UILabel leftWaitTimeLabel;//重置挑战次数等待时间
	FUIButton battleReportBtn;//战报
	FUIButton changeCampBtn;//换阵容
	FUIButton returnBtn;//返回
	FUIButton HelpBtn;//帮助
	FUIButton rankBtn;//排行按钮
	FUIButton pointsBtn;//积分按钮
	FUIButton arenaShopBtn;//商店
	FUIButton AddChallengeTimesBtn;//购买挑战次数
	FUIButton ChangeOppoentsBtn;//刷新对手

	Transform oppoentInfoTips;//对手详细信息
	Transform UIStandPosRoot;
	Transform finalPos;

	/// <summary>
	/// Seconds until the next challenge. InitPanel loads it from NextChallengeWaitTime and Update
	/// counts it down.
	/// </summary>
	float waitTimeForNextChallenge;//距离可以重置挑战相隔等待时间
	/// <summary>
	/// True while models walk in. OnChangeOpponentFinish sets it false, so OnRoleMoveFinish treats
	/// the next finished moves as departures.
	/// </summary>
	bool isMoveIn = true;
	/// <summary>
	/// Both counters reach 3, once per opponent model, before the next phase starts.
	/// </summary>
	int moveOutFinishCount = 0;
	int moveInFinishCount = 0;
	private UILabel centerChallengeTimes;//中间的剩余次数
	private UILabel leftChallengeTimes;//左下角剩余次数
	/// <summary>
	/// While true, clicks on the refresh-opponents button do nothing; it clears when all three new
	/// opponents have arrived.
	/// </summary>
	bool isMoveing = false;
	/// <summary>
	/// Set once the fight intro starts; from then on AddRoleWords stops rescheduling itself.
	/// </summary>
	bool isShowSelfWord = false;
	/// <summary>
	/// Replaced by the config value in InitArenaScene.
	/// </summary>
	int maxChallengeTimes = 5;//每天最大挑战次数
	/// <summary>
	/// CaculateCost sets the two buy costs below to -1 when no purchases are left, and the click
	/// handlers read -1 as "none left".
	/// </summary>
	int buyChallengeTimesCost = 20;//下一次购买挑战次数的花费
	int remainBuyChallengeTimes = 20;//剩余的购买挑战次数
	int buyChangeOppoentCost = 5;//换对手的花费
	int buyChangeOppoentTime = 0;//购买换对手剩余次数
	int resetWaitTimeCost = 20;//重置cd的花费
	/// <summary>
	/// Set by HideButtons; from then on Update returns early, so the cooldown stops counting down.
	/// </summary>
	bool hideBottons = false;

	/// <summary>
	/// Holds the picked defence team until ArenaSetTeamDone arrives; only then does OnSetTeamFinish
	/// copy it into defenceTeam.
	/// </summary>
	List<string> tempTeam;//修改阵容的时候，需要暂时存储的阵容数据
	List<string> defenceTeam;//玩家防守队伍
	public GameObject m_redPointPrefab;

	/// <summary>
	/// Set by OnClickRoleBody. ShowOppoentInfo uses it to look up the opponent index, and
	/// ShowFinalDialog keeps this model while it disposes the others.
	/// </summary>
	ShowRoleEx clickRole;//点击的敌对角色
	ArenaOppoentView battelOppoentView;//对手详细信息界面
	/// <summary>
	/// Total daily free refreshes; Update shows it as the denominator of the free-refresh label.
	/// </summary>
	int changeOppoentFreeTimes;//刷新对手免费次数
	// UI
	private UIPanel m_back;
	private GameObject mLoadingContent;
	private FUIProgress mLoadingProgress;
	private FUILabel mLoadingLabel;
	private Transform m_standMyPos;
	private Transform m_userTittle;
	private GameObject m_centerRoot;
	private GameObject m_downLeftRoot;
	private GameObject m_topRightRoot;
	private UIWidget m_downRightRoot;
	// 变换主页的手段，png变换
	private GameObject m_ArenaRankUp;
	private GameObject m_Content;
	private GameObject mArenaShopPoint;
	private GameObject mArenaPointsPoint;
	private Transform m_transform;
	private ArenaPointsRewardView mArenaPointsRewardView;
	/// <summary>
	/// Created anew by each InitArenaScene call. Each AddRoleToScene gets one handle from it, and
	/// Finish runs when all handles are done.
	/// </summary>
	private AsyncCombiner mCombiner;
	protected override void Awake()
	{
		base.Awake();

		// Cached because many lookups below start from it.
		m_transform = transform;

		//Content
		m_Content = m_transform.Find("Content").gameObject;
		//back
		m_back = m_transform.Find("MaskPanel").GetComponent<UIPanel>();
		// Loading bar shown while the battle scene loads; onInitProgress feeds it.
		mLoadingContent = m_transform.Find("LoadingContent").gameObject;
		mLoadingProgress = Utils.FindObj<FUIProgress>(transform, "LoadingContent/FProgress");
		mLoadingLabel = Utils.FindObj<FUILabel>(transform, "LoadingContent/FProgress/Label");
		//myPos
		m_standMyPos = m_transform.Find("CenterRoot/StandPosRoot/StandPosMy");

		// RoleTex shows the render texture of RoleCamera, so the 3D models appear inside the NGUI
		// layout.
		RoleTex = m_transform.Find("RoleTex").GetComponent<UITexture>();
		standPosRoot = m_transform.Find("Arena3DView/StandPosRoot");
		RoleCamera = m_transform.Find("Arena3DView/RoleCamera").GetComponent<Camera>();
		//CenterRoot
		m_centerRoot = m_transform.Find("CenterRoot").gameObject;
		m_downLeftRoot = m_transform.Find("DownLeftRoot").gameObject;
		m_topRightRoot = m_transform.Find("TopRightRoot").gameObject;
		m_downRightRoot = m_transform.Find("DownRightRoot").GetComponent<UIWidget>();

		battleReportBtn = Utils.FindObj<FUIButton>(transform, "DownLeftRoot/BtnResult");
		changeCampBtn = Utils.FindObj<FUIButton>(transform, "DownLeftRoot/BtnDefensiveTeam");
		returnBtn = Utils.FindObj<FUIButton>(transform, "TopRightRoot/BtnReturn");
		HelpBtn = Utils.FindObj<FUIButton>(transform, "TopRightRoot/BtnHelp");
		rankBtn = Utils.FindObj<FUIButton>(transform, "DownLeftRoot/BtnRank");
		pointsBtn = Utils.FindObj<FUIButton>(transform, "DownLeftRoot/BtnPointsReward");
		arenaShopBtn = Utils.FindObj<FUIButton>(transform, "DownLeftRoot/BtnArenaShop");
		ChangeOppoentsBtn = Utils.FindObj<FUIButton>(transform, "DownRightRoot/BtnChangeChallenger");
		AddChallengeTimesBtn = Utils.FindObj<FUIButton>(transform, "DownRightRoot/BtnAddChallengeTimes");
		centerChallengeTimes = Utils.FindObj<UILabel>(transform, "DownRightRoot/CenterChallengeTimes");
		leftChallengeTimes = Utils.FindObj<UILabel>(transform, "DownRightRoot/LeftChallengeTimes");
		leftWaitTimeLabel = Utils.FindObj<UILabel>(transform, "DownRightRoot/leftTime");
		UIStandPosRoot = transform.Find("CenterRoot/StandPosRoot");
		playerTotalFight = Utils.FindObj<FUILabel>(this.m_standMyPos, "InfoRoot/Fight/FightValue");
		m_userTittle = transform.Find("UserTittle");

		// Target slot that MoveToFinalPos uses for the chosen opponent before the battle starts.
		finalPos = standPosRoot.Find("FinalPos");

		// Opponent info boxes start at zero scale; OnRoleMoveFinish scales each one back up when
		// its model arrives.
		HideOrShowUIStandPosRoot(true);

		roles = new Dictionary<ShowRoleEx, int>();
		// Screen-sized temporary texture with an 8-bit depth buffer; OnDestroy releases it. Point
		// filtering keeps one texel per pixel.
		RoleCamera.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 8);
		RoleCamera.targetTexture.filterMode = FilterMode.Point;
		RoleTex.mainTexture = RoleCamera.targetTexture;

		// Free refresh count from the cost config entry keyed "1", the same entry CaculateCost
		// reads for refresh prices.
		changeOppoentFreeTimes = GameConfig.get<ArenaCostConfig>("1").freeTimes;
		// Hidden template; GetRedPoint adds clones of it under each button's "point" child.
		this.m_redPointPrefab = transform.Find("redPoint").gameObject;
		this.m_redPointPrefab.SetActive(false);

		// Template for the rank-up popup that ArenaRankUp instantiates.
		this.m_ArenaRankUp = this.ViewInfo.TransfDic["ArenaRankUp"].gameObject;

		SetManuallyFinish();

		// The whole panel starts invisible; Start sets alpha back to 1, either at once or after
		// loading finishes.
		UIPanel uipPanel = this.gameObject.GetComponent<UIPanel>();
		if (uipPanel)
			uipPanel.AlphaVisible = false;
	}

	protected override void Start()
	{
		// With an AsyncCombiner the panel stays hidden until all async loads report completion, so
		// the view never shows half-loaded.
		if (this.AsyncCombiner != null)
		{
			this.AsyncCombiner.AddCompletionCall(delegate ()
			{
				UIPanel uipPanel = this.gameObject.GetComponent<UIPanel>();
				uipPanel.alpha = 1f;
			});
		}
		else
		{
			UIPanel uipPanel = this.gameObject.GetComponent<UIPanel>();
			uipPanel.alpha = 1f;
		}

		base.Start();
		// Listens for VIP level changes; OnDestroy removes this listener.
		GlobalEvent.add(eEventName.UserInfoVipLevelChange, UpdateCd);

		// The red points must exist before UpdateIcons starts, because the coroutine sets them
		// active on its first tick.
		mArenaPointsPoint = GetRedPoint(pointsBtn.gameObject).gameObject;
		mArenaShopPoint = GetRedPoint(arenaShopBtn.gameObject).gameObject;
		// Checks the red points and the daily reset once per second for as long as the view lives.
		StartCoroutine(UpdateIcons(1f));

		//UserTittle
		GameObject go = NGUITools.AddChild(m_userTittle.gameObject, this.ViewInfo.DicGet("UserTittle").gameObject);
		GameUtils.AddScript<CommonUserTittle>(go);
		// Allows opponent clicks; OnClickRole checks this flag and the picker's back button sets
		// it again.
		ArenaModel.Inst.roleClick = true;
		InitArenaScene();

		// A smaller rank number is better, so last 120 and current 80 means the player moved up
		// and the rank-up popup opens.
		if (ArenaModel.Inst.m_lastRank > ArenaModel.Inst.currentRank)
		{
			ArenaRankUp();
		}

		GuideDoSomething();

		// Schedules one refresh of arena data after the delay from GameUtils.GetNextDaySeconds(5).
		float secondsUpdate = GameUtils.GetNextDaySeconds(5);
		DelayRun(secondsUpdate, () =>
		{
			OnDayUpdate();
		});
	}
	/// <summary>
	/// Requests fresh cooldown data when the VIP level changes and redraws the panel when the reply
	/// arrives.
	/// </summary>
	void UpdateCd(object[] args)
	{
		GameNetBase.getNet<ArenaNet>().GetArenaCDInfo(delegate (object go)
		{
			InitPanel();
		});
	}
	/// <summary>
	/// Fetches arena info again, then rebuilds the scene and repeats the rank-up and guide checks
	/// that Start ran.
	/// </summary>
	void OnDayUpdate()
	{
		CallBack<object> callback = delegate (object obj)
		{
			InitArenaScene();
			if (ArenaModel.Inst.m_lastRank > ArenaModel.Inst.currentRank)
			{
				ArenaRankUp();
			}
			GuideDoSomething();
		};
		GameNetBase.getNet<ArenaNet>().GetArenaInfo(callback);
	}

	protected override void OnShow()
	{
		// Clears the model's reward flag before the base view shows.
		ArenaModel.Inst.isCanReward = 0;
		base.OnShow();
		if (this.ShowArgs != null && this.ShowArgs.Length == 1 && this.ShowArgs[0] != null)
		{
			// The single show argument is unboxed as an int; a value of 1 opens the points reward
			// view directly.
			if ((int)this.ShowArgs[0] == 1)
			{
				this.OnGetPointsRewardShowView();
			}
		}
	}

	protected override void OnDestroy()
	{
		// Releases the texture's GPU data before returning it to Unity's temporary pool.
		RoleCamera.targetTexture.Release();
		RenderTexture.ReleaseTemporary(RoleCamera.targetTexture);
		base.OnDestroy();
		GlobalEvent.remove(eEventName.UserInfoVipLevelChange, UpdateCd);
	}

	/// <summary>
	/// 购买挑战次数提示
	/// </summary>
	void ShowMessageBox()
	{
		ArenaCostConfig arenaCostConfig = GameConfig.get<ArenaCostConfig>("2");
		int maxBuyChallengeTimesCount = arenaCostConfig.GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip);
		Log.l("maxBuyChallengeTimesCount", maxBuyChallengeTimesCount);
		if (ArenaModel.Inst.ArenaInfoData.ChallengeTimes >= maxBuyChallengeTimesCount)
		{
			GlobalEvent.dispatch(eEventName.MessageBoxShow,
			new MessageBoxInfo()
			{
				content = Lang.get("tips_countOver2")
				,
				btns = Lang.get("ScriptLang_138"),
				callback = (type, args1) =>
				{
					if (type == 0)//确定
					{
						GlobalEvent.dispatch(eEventName.MessageBoxClose);
					}
					else
					{
						GlobalEvent.dispatch(eEventName.MessageBoxClose);
					}
				}
			});
		}
	}
	public bool GetIsCanChallege()
	{
		return ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes > 0;
	}
	/// <summary>
	/// Removes the sprite on the button's "point" child and adds a hidden clone of the red-point
	/// template there. Returns the clone's UISprite; callers keep its GameObject.
	/// </summary>
	private UISprite GetRedPoint(GameObject _go)
	{
		//设置PointBg
		GameObject _go_bg = _go.transform.Find("point").gameObject;
		UISprite _spr = _go_bg.GetComponent<UISprite>();
		if (null != _spr)
		{
			Destroy(_spr);
		}
		//设置red点
		GameObject _red = NGUITools.AddChild(_go_bg, this.m_redPointPrefab);
		_red.SetActive(false);
		UISprite _red_spr = null;
		_red_spr = _red.transform.GetComponent<UISprite>();
		return _red_spr;
	}
	IEnumerator UpdateIcons(float _time)
	{
		// Each tick updates the points red dot from CheckPointReward and shows the shop dot only
		// while isOpenArenaShop is false.
		while (true)
		{
			yield return new WaitForSeconds(_time);
			mArenaPointsPoint.SetActive(ArenaModel.Inst.CheckPointReward());
			if (!ArenaModel.Inst.isOpenArenaShop)
				mArenaShopPoint.SetActive(true);
			else
				mArenaShopPoint.SetActive(false);
			// When the model reports the daily reset, its data is reset, the panel is redrawn and
			// a notice opens; confirming the notice also closes an open points reward view.
			if (ArenaModel.Inst.IsFiveToFlush())
			{
				ArenaModel.Inst.ResetArenaInfoData();
				InitPanel();
				GlobalEvent.dispatch(eEventName.MessageBoxShow,
				new MessageBoxInfo()
				{
					zPos = -500,
					maxDepth = true,
					tag = "MessageBox",
					title = Lang.get("ScriptLang_152"),
					btns = Lang.get("sure"),
					callback = (types, args1) =>
				   {
					   if (this.mArenaPointsRewardView != null)
					   {
						   this.mArenaPointsRewardView.Close();
					   }
				   }
				});
			}
		}
	}

	/// <summary>
	/// 重置挑战cd时间
	/// </summary>
	public void ComfirmResetWaitChallengeTime()
	{
		// Needs at least resetWaitTimeCost diamonds to show the dialog. Confirming only sends the
		// event; the cost is deducted in OnResetWaitChallengeTimeFinish after the reply.
		if (UserInfoModel.inst.RMB >= resetWaitTimeCost)
		{
			ShowComfirmWindow(Lang.get("ArenacomfirmResetCdTime"),
			Lang.get("ArenacomfirmResetCdTimeTip"), resetWaitTimeCost,
			() =>
			{
				GlobalEvent.dispatch(eEventName.ArenaResetWaitChallengeTime);
			}, null);

		}
		else
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_diamondNotEnough"), Vector3.zero);
	}


	/// <summary>
	/// Reply to ArenaGetFightData: pars[0] is the battle data for the scene load. The attack picker
	/// is then closed and its attack callback cleared.
	/// </summary>
	void OnGetFightDataBack(params object[] pars)
	{

		ShowFinalDialog(pars[0]);

		if (this.chooseRole != null) chooseRole.CloseWiget(false);
		chooseRole.Close();
		chooseRole.transform.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = null;
	}

	/// <summary>
	/// Attack picker opened by ShowBattleRoleChooseView; OnGetFightDataBack closes it.
	/// </summary>
	ChooseRoleWigets chooseRole;
	/// <summary>
	/// 战斗ui界面出现
	/// </summary>
	/// <param name="info"></param>
	/// 
	string sceneId;
	/// <summary>
	/// Opens the hero picker for an attack, with the guard roles chosen last time preselected. The
	/// callback receives the picker's transform and wires its buttons.
	/// </summary>
	public void ShowBattleRoleChooseView(ArenaOpponentInfo info)
	{
		sceneId = info.sceneId;
		chooseRole = GetWidgets<ChooseRoleWigets>(this.ViewInfo.TransfDic["ChooseRoleView"], this.transform);
		chooseRole.GuardFighterRoles = ArenaModel.Inst.AttackGuardRoles;
		chooseRole.InitData(Def.SrcType.PVP_ATTACK,
		new CallBack<Transform>((trans) =>
		{
			trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = new CallBack<GameObject>((go) =>
			{
				// Leaving the picker allows opponent clicks again.
				ArenaModel.Inst.roleClick =  true;
				chooseRole.CloseWiget(false);
			});
			FUILabel tittle = trans.Find("Content/tittle/Label").GetComponent<FUILabel>();
			// Wraps the existing title in NGUI colour tags.
			tittle.text = "[CDC298]" + tittle.text + "[-]";

			// Needs at least one hero. If CheckChooseOver fails, a confirm box asks first, and
			// choosing 1 there runs the same send path.
			trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = new CallBack<GameObject>((arg0) =>
			{
				ArenaModel.Inst.currentFightRole = info;
				if (chooseRole.GetChooseRole().Count > 0)
				{
					ArenaModel.Inst.AttackGuardRoles = chooseRole.GuardFighterRoles;
					if (chooseRole.CheckChooseOver())
					{
						StringBuilder heroIds = new StringBuilder();
						info.myRoleInfos = new List<ArenaOpponentRoleInfo>();

						foreach (var role in chooseRole.GetChooseRole())
						{
							// Each sid is followed by a comma; the Substring below removes the
							// last one, so "a,b," becomes "a,b". The Count check above guarantees
							// the builder is not empty.
							heroIds.Append(role.Value.baseData.Sid).Append(",");

							ArenaOpponentRoleInfo roleInfo = new ArenaOpponentRoleInfo();
							roleInfo.roleSid = role.Value.Sid;
							roleInfo.level = role.Value.Lv.ToString();
							roleInfo.stage = role.Value.Stage;
							roleInfo.star = role.Value.Star;
							info.myRoleInfos.Add(roleInfo);
						}

						//进入关卡隐藏主ui界面
						GlobalEvent.dispatch(eEventName.MainUIClose);
						string heroid = heroIds.ToString().Substring(0, heroIds.Length - 1);
						ArenaModel.Inst.currentFightOppoentName = info.name;
						ArenaModel.Inst.currentFightOppoentStyle = info.style;
						// Asks for fight data with a fixed string, the opponent's index and the
						// hero list; the reply arrives in OnGetFightDataBack.
						GlobalEvent.dispatch(eEventName.ArenaGetFightData, "33000", info.oppoentIndex, heroid);
					}
					else
					{
						GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
						{
							btns = Lang.get("cancelOrSureSpace"),
							content = Lang.get("buddySystem_noArrayLeft"),
							title = "",
							callback = (type, args) =>
							{
								if (type == 1)
								{
									StringBuilder heroIds = new StringBuilder();
									info.myRoleInfos = new List<ArenaOpponentRoleInfo>();

									foreach (var role in chooseRole.GetChooseRole())
									{
										heroIds.Append(role.Value.baseData.Sid).Append(",");
										ArenaOpponentRoleInfo roleInfo = new ArenaOpponentRoleInfo();
										roleInfo.roleSid = role.Value.Sid;
										roleInfo.level = role.Value.Lv.ToString();
										roleInfo.stage = role.Value.Stage;
										roleInfo.star = role.Value.Star;
										info.myRoleInfos.Add(roleInfo);
									}

									//进入关卡隐藏主ui界面
									GlobalEvent.dispatch(eEventName.MainUIClose);

									string heroid = heroIds.ToString().Substring(0, heroIds.Length - 1);
									ArenaModel.Inst.currentFightOppoentName = info.name;
									ArenaModel.Inst.currentFightOppoentStyle = info.style;
									GlobalEvent.dispatch(eEventName.ArenaGetFightData, "33000", info.oppoentIndex, heroid);
								}
							}
						});
					}
				}
				else
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
			});
		}
		), Def.eSceneType.PVE);
	}

	/// <summary>
	/// Starts the fight intro. It stops chatter, disposes every opponent model except the clicked
	/// one, hides the info boxes and buttons, and moves the clicked model to FinalPos.
	/// </summary>
	public void ShowFinalDialog(object battleData)
	{
		isShowSelfWord = true;
		// The disposed models stay as keys in roles; only OnRoleMoveFinish clears the map.
		foreach (ShowRoleEx role in roles.Keys)
		{
			if (role != null && role != clickRole)
			{
				role.Dispose();
			}
		}

		HideOrShowUIStandPosRoot(true);

		clickRole.transform.parent = finalPos;
		clickRole.transform.localPosition = Vector3.zero;

		HideButtons();

		m_userTittle.gameObject.SetActive(false);
		m_standMyPos.gameObject.SetActive(false);
		
		// The white flash, the model move and the sound are scheduled through SetTimeout with zero
		// delay instead of running in this call.
		SetTimeout.add(0, delegate
		{
			GlobalEvent.dispatch(eEventName.ScreenMaskShow, new ScreenMaskInfo
			{
				durationTime = 0.0f,
				tweenBeginTime = 0.2f,
				tweenEndTime = 1.0f,
				maskColor = Color.white
			});
			MoveToFinalPos(clickRole,sceneId, battleData);
			//显示角色话语

			Audio.PlaySound("EffectUI/common_arena_light", Def.AudioSoundType.UI.GetHashCode());
		});
	}
	/// <summary>
	/// 购买挑战时间
	/// </summary>
	/// <param name="msg"></param>
	/// <param name="tip"></param>
	/// <param name="cost"></param>
	/// <param name="okEvent"></param>
	/// <param name="cancelEvent"></param>
	public void ShowComfirmWindow(String msg, String tip, int cost, CallBack okEvent, CallBack cancelEvent)
	{
		ArenaComfirmView arenaComfirmView = GetWidgets<ArenaComfirmView>(this.ViewInfo.TransfDic["ComfirmBuyChallenges"], this.transform);
		arenaComfirmView.InitComfirmView(msg, tip, cost, Def.GoodsResType.rmb, cancelEvent, okEvent);
	}
	/// <summary>
	/// 隐藏或者显示对手框展示Ui
	/// </summary>
	/// <param name="isHide"></param>
	void HideOrShowUIStandPosRoot(bool isHide)
	{
		if (UIStandPosRoot != null)
		{
			for (int i = 0; i < UIStandPosRoot.childCount; i++)
			{
				if (i == 0) continue;

				Transform child = UIStandPosRoot.GetChild(i);
				if (isHide)
					child.localScale = Vector3.zero;
				else
					child.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Shows the speech lines and the spotlight, then runs nested zero-delay steps. First the mask
	/// fades in over 0.5 s; then the loading bar appears, the mask fades out, the progress and
	/// enter-scene handlers are registered and the scene load starts.
	/// </summary>
	void MoveToFinalPos(ShowRoleEx role,string sceneId, object battleData)
	{
		//左右侵见词
		ShowWords(myRole, role);
		//设置聚光灯
		ShowLight();

		mLoadingContent.transform.Find("Texture").gameObject.SetActive(false);

		SetTimeout.add(0, delegate
		{
			m_back.gameObject.SetActive(true);
			m_back.depth = 1005;
			TweenAlpha tween = TweenAlpha.Begin(m_back.gameObject, 0.5f, 1f);
			tween.from = 0f;
			SetTimeout.add(0, delegate
			{
				mLoadingContent.GetComponent<UIPanel>().depth = 1000;
				mLoadingProgress.gameObject.SetActive(true);
				TweenAlpha tweenin = TweenAlpha.Begin(m_back.gameObject, 0.5f, 0f);
				tweenin.from = 1f;

				BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
				BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene, true);

				// battleData must be an ErlArray; its first element is cast to ErlArray and passed
				// as the scene's data.
				BattleSceneManager.inst.EnterScene(sceneId, (ErlArray)(battleData as ErlArray).Value[0]);
			}, true, true);
		}, true, true);
		
	}

	/// <summary>
	/// Runs when the battle scene has been entered. It clears WaitFullViewTime, calls
	/// BaseView.closeAllView with BattleView's type name and closes the main UI.
	/// </summary>
	void onEnterScene(object[] args)
	{
		WaitFullViewTime = 0;
		BaseView.closeAllView(typeof(BattleView).Name);
		GlobalEvent.dispatch(eEventName.MainUIClose);
	}
	/// <summary>
	/// args holds a language key, the current value and the maximum; for example (key, 3, 10) sets
	/// the bar to 3 of 10 with the translated label.
	/// </summary>
	void onInitProgress(object[] args)
	{
		string label = Lang.get((string)args[0]);
		float v = Utils.ObjToFloat(args[1]);
		float maxValue = Utils.ObjToFloat(args[2]);
		mLoadingProgress.SetMaxValue(maxValue);
		mLoadingProgress.SetValue(v);
		mLoadingLabel.text = label;
	}

	/// <summary>
	/// Turns on the fill animation that Update drives. The background goes two depths below the
	/// role texture and the L and R beams one below, so all three draw behind the models.
	/// </summary>
	private void ShowLight()
	{
		IsOpenLight = true;
		FUITexture playerRoleTex = transform.Find("RoleTex").GetComponent<FUITexture>();
		UISprite playerBG = transform.Find("RoleTex/bg").GetComponent<UISprite>();
		playerBG.gameObject.SetActive(true);
		playerBG.depth = playerRoleTex.depth - 2;
		FUITexture LTexture = transform.Find("RoleTex/L").GetComponent<FUITexture>();
		FUITexture RTexture = transform.Find("RoleTex/R").GetComponent<FUITexture>();
		LTexture.depth = playerRoleTex.depth - 1;
		RTexture.depth = playerRoleTex.depth - 1;
	}

	bool IsOpenLight = false;


	/// <summary>
	/// Fill grows by 3 per second, so going from 0 to 1 takes about a third of a second. The flag
	/// clears once both beams reach 1.
	/// </summary>
	private void OpenLight()
	{
		FUITexture LTexture = transform.Find("RoleTex/L").GetComponent<FUITexture>();
		FUITexture RTexture = transform.Find("RoleTex/R").GetComponent<FUITexture>();
		LTexture.fillAmount += Time.deltaTime * 3;
		RTexture.fillAmount += Time.deltaTime * 3;
		if (LTexture.fillAmount >= 1 && RTexture.fillAmount >= 1)
		{
			IsOpenLight = false;
		}
	}

	/// <summary>
	/// Requests reward data, creates the reward widget only the first time, and fills it when the
	/// reply arrives.
	/// </summary>
	void OnGetPointsRewardShowView()
	{
		Log.l(transform.name);
		GameNetBase.getNet<ArenaNet>().GetArenaPointsRewardInfo(delegate (object obj)
        {
            if (null == this.mArenaPointsRewardView)
            {
                this.mArenaPointsRewardView = GetWidgets<ArenaPointsRewardView>(this.ViewInfo.TransfDic["PointsReward"], this.transform);
            }
            this.mArenaPointsRewardView.InitArenaPointsRewardView(obj as ArenaPointsRewardInfo);
        });
	}

	//发送获取战报信息
	void ShowBattleReport(params object[] pars)
	{
		// pars[0] is the report list. With no entries only a tip shows; otherwise the main UI is
		// hidden before the report view opens.
		List<ArenaBattleReportInfo> battleReport = pars[0] as List<ArenaBattleReportInfo>;
		if (battleReport == null || battleReport.Count == 0)
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_noFightReport"), Vector3.zero);
		else
		{
			ShowHideUI(false);
			var battleReportView = GetWidgets<ArenaBattleReportView>(this.ViewInfo.TransfDic["battleReport"], this.transform);
			battleReportView.InitBattleReportView(battleReport);
		}
	}

	//获取当前cd时间
	public string GetWaitTimeForNextChallenge()
	{
		// Returns null at zero or below. 125.7 s becomes (int)125, so 2 minutes and 5 seconds,
		// "02:05" plus the localized suffix. The cast applies before % and /. Minutes of 10 or
		// more are not padded: 754 s gives "12:34".
		if (waitTimeForNextChallenge <= 0)
			return null;
		int miao = (int)waitTimeForNextChallenge % 60;
		int fen = (int)waitTimeForNextChallenge / 60;
		string laberString = null;
		if (fen < 10)
		{
			laberString += "0" + fen + ":";
		}
		else
			laberString += fen + ":";
		laberString += string.Format("{0:D2}", miao);
		laberString += Lang.get("tips_continueBattle");
		return laberString;
	}
	//没有等待cd状态下刷新ui
	private void SetResetWaitTimeInfo()
	{
		leftWaitTimeLabel.text = GetWaitTimeForNextChallenge();
		ChangeOppoentsBtn.GetComponentInChildren<UILabel>().text = Lang.get("tips_reSetNow");
	}
	/// <summary>
	/// 还有挑战次数时候
	/// </summary>
	private void SetBuyChallengeTimesInfo()
	{
		//满则隐藏剩余次数
		if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == maxChallengeTimes)
		{
			AddChallengeTimesBtn.gameObject.SetActive(false);

			leftChallengeTimes.gameObject.SetActive(false);
			centerChallengeTimes.gameObject.SetActive(true);
			centerChallengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "/" + maxChallengeTimes;
		}
		else if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == 0)
		{
			AddChallengeTimesBtn.gameObject.SetActive(true);

			leftWaitTimeLabel.text = "";

			ChangeOppoentsBtn.GetComponentInChildren<UILabel>().text = Lang.get("tips_buyCount");
			centerChallengeTimes.gameObject.SetActive(true);
			leftChallengeTimes.gameObject.SetActive(false);
			centerChallengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "/" + maxChallengeTimes;

		}
		else
		{
			AddChallengeTimesBtn.gameObject.SetActive(true);
			leftChallengeTimes.gameObject.SetActive(true);
			centerChallengeTimes.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// 刷新cd
	/// </summary>
	protected override void Update()
	{
		// Runs the spotlight fill first, so it keeps animating after HideButtons stops the
		// cooldown logic.
		base.Update();
		if (IsOpenLight)
		{
			OpenLight();
		}

		if (this.hideBottons)
			return;
		if (waitTimeForNextChallenge > 0)
		{
			// The rounded-down remaining time is written back to the model, so InitPanel restarts
			// from it after a redraw.
			waitTimeForNextChallenge -= Time.deltaTime;
			ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime = (int)waitTimeForNextChallenge;
		}

		if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == 0)
		{
			ChangeOppoentsBtn.GetComponentInChildren<UILabel>().text = Lang.get("tips_buyCount");
		}

		// During a cooldown the label shows the countdown. Otherwise the countdown is cleared and,
		// if attempts are left, the button shows free refreshes over the daily free count.
		if (waitTimeForNextChallenge > 0)
		{
			leftWaitTimeLabel.text = GetWaitTimeForNextChallenge();
		}
		else
		{
			// Without a cooldown and with attempts left, the button shows the free refreshes left
			// over the daily free count.
			if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes != 0)
				ChangeOppoentsBtn.GetComponentInChildren<UILabel>().text = ArenaModel.Inst.ArenaInfoData.FreeChangeTimes + "/" + changeOppoentFreeTimes;
			leftWaitTimeLabel.text = null;
		}
	}
	/// <summary>
	/// Whole seconds, truncated toward zero.
	/// </summary>
	public int GetNextChallegeWaitTime()
	{
		return (int)waitTimeForNextChallenge;
	}
	/// <summary>
	/// 检测可领取积分GuidModule
	/// </summary>
	private void GuideDoSomething()
	{
		if (ArenaModel.Inst.CheckPointReward())
		{
			GlobalEvent.dispatch(eEventName.GuideForCanGetPointsReward);
		}

		DelayRun(0.2f, () =>
		{
			GuideModel.inst.OnModulesLoadComplete(GuideEnum.ArenaView);
		});
	}
	/// <summary>
	/// 判断当前可以挑战 设置重置挑战信息
	/// </summary>
	/// <returns></returns>
	public bool CheckCanChallengeAndHint()
	{
		if (!GetIsCanChallege())
		{
			if (buyChallengeTimesCost > 0)
			{
				if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes < maxChallengeTimes)
				{
					if (UserInfoModel.inst.RMB > buyChallengeTimesCost)
					{
						// Purchases left are the VIP limit minus purchases already made; with a
						// limit of 10 and 3 bought, the tip shows 7.
						int maxBuyChallengeTimesCount = GameConfig.get<ArenaCostConfig>("2").GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - ArenaModel.Inst.ArenaInfoData.ChallengeTimes;
						ShowComfirmWindow(Lang.get("ArenacomfirmByChallengeTimes"),
						Lang.get("tips_leftBuyCount", maxBuyChallengeTimesCount.ToString()),
						buyChallengeTimesCost, () =>
						{
							Log.l("ArenacomfirmByChallengeTimes....");
							GlobalEvent.dispatch(eEventName.ArenaAddChallengeTimes);

						}, null);
					}
					else
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_153"), Vector3.zero);
				}
				else
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_battleCountEnough"), Vector3.zero);
				}
			}
			else
			{
				ShowHint();
			}
			return false;
		}
		else
			return true;
	}

	/// <summary>
	/// 显示详细信息
	/// </summary>
	/// <param name="oppoentInfo"></param>
	void ShowOppoentInfo(ArenaOpponentInfo oppoentInfo, int type = 0)
	{
		if (type == 0)
		{
			if (CheckCanChallengeAndHint())
			{
				battelOppoentView = GetWidgets<ArenaOppoentView>(this.ViewInfo.TransfDic["OppoentInfoView"], this.transform);
				battelOppoentView.InitOppoentView(oppoentInfo, roles[clickRole], type);
			}
		}
		else
		{
			battelOppoentView = GetWidgets<ArenaOppoentView>(this.ViewInfo.TransfDic["OppoentInfoView"], this.transform);
			battelOppoentView.InitOppoentView(oppoentInfo, roles[clickRole], type);
		}
	}


	/// <summary>
	/// 显示提示界面
	/// </summary>
	public void ShowHint()
	{
		ShowHintView(Lang.get("ArenaChallengeTimesHint"), () =>
		{
		});
	}

	/// <summary>
	/// 点击其他玩家模型触发
	/// </summary>
	void OnClickRole()
	{
		if (!ArenaModel.Inst.roleClick)
			return;

		UIStandPosRoot.Find("StandPos1/InfoRoot/StandPos1").GetComponent<FUIButton>().OnClickCallback = OnClickRoleBody;
		UIStandPosRoot.Find("StandPos2/InfoRoot/StandPos2").GetComponent<FUIButton>().OnClickCallback = OnClickRoleBody;
		UIStandPosRoot.Find("StandPos3/InfoRoot/StandPos3").GetComponent<FUIButton>().OnClickCallback = OnClickRoleBody;
	}
	//模型相关点击之后显示模型，tips，归位
	void OnClickRoleBody(GameObject pos)
	{
		clickRole = standPosRoot.Find(pos.name).GetComponentInChildren<ShowRoleEx>();
		if (clickRole != null)
		{
			ArenaModel.Inst.clickRoleSid = clickRole.RoleSid;


			if (roles.ContainsKey(clickRole) && roles[clickRole] != -1)
			{
				// Opponents whose rank passes CheckCanSweep open the details as type 1, which
				// skips the attempt check.
				if (ArenaModel.Inst.CheckCanSweep(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[roles[clickRole]].rank.ToInt()))
					this.ShowOppoentInfo(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[roles[clickRole]], 1);
				else
					this.ShowOppoentInfo(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[roles[clickRole]], 0);
			}
		}
	}

	/// <summary>
	/// 添加监听事件
	/// </summary>
	void AddEvent()
	{
		GlobalEvent.add(eEventName.ArenaChangeOppoentDone, OnChangeOpponentFinish);
		GlobalEvent.add(eEventName.ArenaAddChallengeTimesDone, OnAddArenaChallengeTimesFinish);
		GlobalEvent.add(eEventName.ArenaResetWaitChallengeTimeDone, OnResetWaitChallengeTimeFinish);
		GlobalEvent.add(eEventName.ArenaSetTeamDone, OnSetTeamFinish);
		GlobalEvent.add(eEventName.ArenaGetBattleReportDone, ShowBattleReport);
		GlobalEvent.add(eEventName.ArenaGetDefenceTeamDone, OnGetArenaDefenceTeamSucess);
		GlobalEvent.add(eEventName.ArenaGetFightDataDone, OnGetFightDataBack);
	}

	/// <summary>
	/// Sums the Fighting of every defence member and adds the guard total once per member. Heroes
	/// of 1000 and 1500 with guards of 200 and 300 give 2500 + 500 × 2 = 3500. Guard ids that are
	/// empty or "0" are skipped.
	/// </summary>
	void SetDefenceFightValue()
	{
		int roleFight = 0;
		int toatl = 0;
		for (int i = 0; i < defenceTeam.Count; i++)
		{
			RoleData role = BagModel.inst.GetRoleDataBySid(defenceTeam[i]);
			roleFight += role.Fighting;
		}
		ArenaModel arenaModel = ArenaModel.Inst;
		if (arenaModel.DefineceGuardFighterRoles != null)
			for (int i = 0; i < arenaModel.DefineceGuardFighterRoles.Count; i++)
			{
				if (!string.IsNullOrEmpty(arenaModel.DefineceGuardFighterRoles[i]) && !arenaModel.DefineceGuardFighterRoles[i].Equals("0"))
					toatl += HeroGuardModel.Inst.GetOneHeroFight(arenaModel.DefineceGuardFighterRoles[i]);
			}
		playerTotalFight.text = (roleFight + toatl * defenceTeam.Count).ToString();
	}

	void OnGetArenaDefenceTeamSucess(params object[] obj)
	{
		// obj[0] is the list of defence hero sids.
		defenceTeam = obj[0] as List<string>;
		SetDefenceFightValue();
	}

	/// <summary>
	/// Sends the refresh request again.
	/// </summary>
	void OnBuyChangeOppoentsDone(params object[] obj)
	{
		GlobalEvent.dispatch(eEventName.ArenaChangeOppoent);
	}

	void OnSetTeamFinish(params object[] obj)
	{
		// The staged team becomes the defence team only after the server confirms.
		defenceTeam = tempTeam;
		SetDefenceFightValue();
	}

	void OnResetWaitChallengeTimeFinish(params object[] obj)
	{
		// obj[0] is the success flag; on failure nothing changes.
		if ((bool)obj[0])
		{
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, resetWaitTimeCost);
			//改完ui
			ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime = 0;
			waitTimeForNextChallenge = 0;//当前等待等于0
			if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == 0)
			{
				leftWaitTimeLabel.text = "";
				ChangeOppoentsBtn.GetComponentInChildren<UILabel>().text = Lang.get("tips_buyCount");
			}
			else
			{
				if (waitTimeForNextChallenge > 0)
				{
					SetResetWaitTimeInfo();
					if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == maxChallengeTimes)
					{
						AddChallengeTimesBtn.gameObject.SetActive(false);

						leftChallengeTimes.gameObject.SetActive(false);
						centerChallengeTimes.gameObject.SetActive(true);
						centerChallengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "/" + maxChallengeTimes;
					}
					else
					{
						leftChallengeTimes.gameObject.SetActive(true);
						centerChallengeTimes.gameObject.SetActive(false);
					}
				}
				else
				{
					SetBuyChallengeTimesInfo();
				}
			}
		}
	}

	void OnAddArenaChallengeTimesFinish(params object[] obj)
	{
		// On success one purchased and one usable attempt are added locally and the price is
		// deducted before the counters are redrawn.
		if ((bool)obj[0])
		{
			ArenaModel.Inst.ArenaInfoData.ChallengeTimes++;
			ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes++;
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, buyChallengeTimesCost);
			leftChallengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "/" + maxChallengeTimes;
			if (waitTimeForNextChallenge > 0)
			{
				SetResetWaitTimeInfo();
				if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == maxChallengeTimes)
				{
					AddChallengeTimesBtn.gameObject.SetActive(false);

					leftChallengeTimes.gameObject.SetActive(false);
					centerChallengeTimes.gameObject.SetActive(true);
					centerChallengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "/" + maxChallengeTimes;
				}
				else
				{
					leftChallengeTimes.gameObject.SetActive(true);
					centerChallengeTimes.gameObject.SetActive(false);
				}
			}
			else
			{
				SetBuyChallengeTimesInfo();
			}
		}
	}

	void OnChangeOpponentFinish(params object[] obj)
	{
		// With no free refreshes and at least one paid refresh used, the refresh price is deducted
		// locally.
		if (ArenaModel.Inst.ArenaInfoData.FreeChangeTimes == 0 && ArenaModel.Inst.ArenaInfoData.ChangeTimes > 0)
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, buyChangeOppoentCost);

		ArenaInfo data = obj[0] as ArenaInfo;

		// Turns finished moves into departures. CaculateCost runs before InitPanel so the prices
		// match the new counts.
		isMoveIn = false;
		HideOrShowUIStandPosRoot(true);
		isMoveing = true;
		CaculateCost();

		InitPanel();
		foreach (ShowRoleEx role in roles.Keys)
		{
			if (null != role)
			{
				// Models leave toward x = 10, the same offset new opponents enter from in
				// AddRoleToScene; OnRoleMoveFinish disposes each one when it arrives.
				role.MoveTo(10, true, 1f);
			}
		}
	}

	/// <summary>
	/// Purchases left are the VIP limit minus the count already made, and the price comes from the
	/// table for that count. With a limit of 5 and 5 bought, 0 are left and the price becomes -1,
	/// so clicks show the hint instead.
	/// </summary>
	void CaculateCost()
	{
		ArenaCostConfig arenaCostConfig = GameConfig.get<ArenaCostConfig>("2");
		if (arenaCostConfig != null)
		{
			remainBuyChallengeTimes = arenaCostConfig.GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - ArenaModel.Inst.ArenaInfoData.ChallengeTimes;
			if (remainBuyChallengeTimes > 0)
				buyChallengeTimesCost = arenaCostConfig.GetCostByBuyTimes(ArenaModel.Inst.ArenaInfoData.ChallengeTimes);
			else
				buyChallengeTimesCost = -1;
		}
		ArenaCostConfig arenaChangeOppoentCostConfig = GameConfig.get<ArenaCostConfig>("1");
		if (arenaChangeOppoentCostConfig != null)
		{
			buyChangeOppoentTime = arenaChangeOppoentCostConfig.GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - ArenaModel.Inst.ArenaInfoData.ChangeTimes;
			if (buyChangeOppoentTime > 0)
				buyChangeOppoentCost = arenaChangeOppoentCostConfig.GetCostByBuyTimes(ArenaModel.Inst.ArenaInfoData.ChangeTimes);
			else
			{
				buyChangeOppoentCost = -1;
			}
		}
	}


	void InitPanel()
	{
		waitTimeForNextChallenge = ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime;
		// The denominator is freeTimes of the entry keyed "2", the same value InitArenaScene
		// stores in maxChallengeTimes.
		leftChallengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "/" + GameConfig.get<ArenaCostConfig>("2").freeTimes;
		SetMyRankInfo();
		if (waitTimeForNextChallenge > 0)
		{
			SetResetWaitTimeInfo();

			if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == maxChallengeTimes)
			{
				AddChallengeTimesBtn.gameObject.SetActive(false);

				leftChallengeTimes.gameObject.SetActive(false);
				centerChallengeTimes.gameObject.SetActive(true);
				centerChallengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "/" + maxChallengeTimes;
			}
			else
			{
				leftChallengeTimes.gameObject.SetActive(true);
				centerChallengeTimes.gameObject.SetActive(false);
			}
		}
		else
		{
			SetBuyChallengeTimesInfo();
		}
	}

	private void SetMyRankInfo()
	{
		// The rank string is parsed as an int and throws if it is not numeric; ranks above 10000
		// show the no-rank text.
		m_standMyPos.Find("InfoRoot/Rank/RankValue").GetComponent<UILabel>().text = int.Parse(ArenaModel.Inst.ArenaInfoData.myRank) > 10000 ? Lang.get("noRank") : ArenaModel.Inst.ArenaInfoData.myRank;
		m_standMyPos.Find("InfoRoot/Name").GetComponent<UILabel>().text = UserInfoModel.inst.Nickname;
		m_standMyPos.Find("InfoRoot/Level").GetComponent<UILabel>().text = UserInfoModel.inst.Lv.ToString();
	}

	/// <summary>
	/// Subscribes the event handlers, requests the defence team, reads costs, draws the panel,
	/// wires every button and spawns four models. The order matters: prices are set before any
	/// click handler can read them.
	/// </summary>
	public void InitArenaScene()
	{
		mCombiner = new AsyncCombiner();

		mCombiner.AddCompletionCall(new CallBack(Finish));
		AddEvent();
		AddEventListenerTarget(GlobalEvent.inst, eShowRoleEvent.MoveToComplete, OnRoleMoveFinish);
		GlobalEvent.dispatch(eEventName.ArenaGetDefenceTeam);
		// Reset price is the table price for zero purchases in the entry keyed "3".
		resetWaitTimeCost = GameConfig.get<ArenaCostConfig>("3").GetCostByBuyTimes(0);
		maxChallengeTimes = GameConfig.get<ArenaCostConfig>("2").freeTimes;

		InitPanel();
		CaculateCost();
		//helpBtn
		HelpBtn.OnClickCallback = (go) =>
		{
			GetWidgets<ArenaRulesView>(this.ViewInfo.TransfDic["HelpView"], this.transform).InitArenaRulesView();
			ShowHideUI(false);
		};

		arenaShopBtn.OnClickCallback = (go) =>
		{
			// The same SyncUiEvent goes to the store show and to the arena close, and TryFinish
			// runs only after both are sent.
			SyncUiEvent syncEvent = new SyncUiEvent(StoreType.Arena);
			GlobalEvent.dispatch(eEventName.StoreNormalShow, syncEvent);
			GlobalEvent.dispatch(eEventName.ArenaViewClose, syncEvent);
			syncEvent.TryFinish();
		};

		rankBtn.OnClickCallback = (go) =>
		{
			SyncUiEvent syncEvent = new SyncUiEvent(Rank.arena);
			GlobalEvent.dispatch(eEventName.RankShow, syncEvent);
			GlobalEvent.dispatch(eEventName.ArenaViewClose, syncEvent);
			syncEvent.TryFinish();
		};

		pointsBtn.OnClickCallback = (Go) =>
		{
			OnGetPointsRewardShowView();
		};

		OnClickRole();
		returnBtn.OnClickCallback = (go) =>
		{
			SyncUiEvent syncEvent = new SyncUiEvent();
			CloseAndDispatchFullView(new object[] { syncEvent });
			syncEvent.TryFinish();
		};


		// The button changes role with state: with no attempts it buys attempts, outside a
		// cooldown it refreshes opponents (free first, then paid), and during a cooldown it resets
		// the timer.
		ChangeOppoentsBtn.OnClickCallback = (Go) =>
		{
			if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes == 0)
			{
				if (buyChallengeTimesCost > 0)
				{
					if (UserInfoModel.inst.RMB > buyChallengeTimesCost)
					{
						int maxBuyChallengeTimesCount = GameConfig.get<ArenaCostConfig>("2").GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - ArenaModel.Inst.ArenaInfoData.ChallengeTimes;
						ShowComfirmWindow(Lang.get("ArenacomfirmByChallengeTimes"), Lang.get("tips_leftBuyCount", maxBuyChallengeTimesCount.ToString()), buyChallengeTimesCost, () =>
					   {
						   Log.l("ArenacomfirmByChallengeTimes....");
						   GlobalEvent.dispatch(eEventName.ArenaAddChallengeTimes);
					   }, null);
					}
					else
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_153"), Vector3.zero);
				}
				else
				{
					ShowHintView(Lang.get("ArenaChallengeTimesHint"), () =>
					{
					});
				}
			}
			else if (waitTimeForNextChallenge <= 0 && ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes > 0)
			{
				if (isMoveing)
					return;
				if (ArenaModel.Inst.ArenaInfoData.FreeChangeTimes > 0)
				{
					// Stays disabled until all three new opponents have arrived; OnRoleMoveFinish
					// enables it again.
					ChangeOppoentsBtn.GetComponent<BoxCollider>().enabled = false;
					GlobalEvent.dispatch(eEventName.ArenaChangeOppoent);
				}
				else
				{
					if (buyChangeOppoentCost > 0)
					{
						if (UserInfoModel.inst.RMB > buyChangeOppoentCost)
						{
							string msg = Lang.get("tips_leftBuyCount", buyChangeOppoentTime.ToString());
							ShowComfirmWindow(Lang.get("ArenacomfirmBuyChangeOppoent"),
							msg,
							buyChangeOppoentCost,
							() =>
							{
								GlobalEvent.dispatch(eEventName.ArenaChangeOppoent);
							}, null);
						}
						else
							GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_153"), Vector3.zero);
					}
					else
					{
						ShowHintView(Lang.get("ArenaChangeOppoentHint"), () =>
						{
						});
					}
				}
			}
			else if (waitTimeForNextChallenge > 0)
			{
				ComfirmResetWaitChallengeTime();
			}
		};

		AddChallengeTimesBtn.OnClickCallback = (Go) =>
		{
			// Prices are recomputed first so that purchases made since the last calculation count.
			CaculateCost();
			if (buyChallengeTimesCost > 0)
			{
				if (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes < maxChallengeTimes)
				{
					if (UserInfoModel.inst.RMB >= buyChallengeTimesCost)
					{
						string msg = Lang.get("tips_leftBuyCount", remainBuyChallengeTimes.ToString());
						ShowComfirmWindow(Lang.get("ArenacomfirmByChallengeTimes")
						, msg
						, buyChallengeTimesCost,
						() =>
						{
							Log.l("ArenacomfirmByChallengeTimes....");
							GlobalEvent.dispatch(eEventName.ArenaAddChallengeTimes);
						}, null);
					}
					else
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_153"), Vector3.zero);
				}
				else
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_battleCountEnough"), Vector3.zero);
				}
			}
			else
			{
				ShowHintView(Lang.get("ArenaChallengeTimesHint"), () =>
				{
				});
			}
		};

		battleReportBtn.OnClickCallback = (Go) =>
		{
			GlobalEvent.dispatch(eEventName.ArenaGetBattleReport);
		};

		changeCampBtn.OnClickCallback = (Go) =>
		{
			// The defence team reply may not have arrived yet; an empty list lets the picker open
			// anyway.
			if (defenceTeam == null)
			{
				defenceTeam = new List<string>();
				Log.l("the denfence team is null");
			}
			ResetBattleCamp(defenceTeam);
		};

		// Counters are reset before spawning so OnRoleMoveFinish counts only this set's arrivals.
		isMoveIn = true;
		moveInFinishCount = 0;
		moveOutFinishCount = 0;
		string playerStyle = UserInfoModel.inst.Style;
		// The player's model gets index -1, is not a moving opponent and is never stored in roles.
		AddRoleToScene(playerStyle, false, "StandPosMy", -1, mCombiner.CreateAsyncHandle());
		//播放面板
		AddRoleToScene(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[0].style, true, "StandPos1", 0, mCombiner.CreateAsyncHandle());
		AddRoleToScene(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[1].style, true, "StandPos2", 1, mCombiner.CreateAsyncHandle());
		AddRoleToScene(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[2].style, true, "StandPos3", 2, mCombiner.CreateAsyncHandle());
		// Called after all four handles have been created.
		mCombiner.RefreshAsyncHandles();

	}

	/// <summary>
	/// 显示提示界面
	/// </summary>
	private void ShowHintView(string msg, CallBack okClick)
	{
		ArenaHintView arenaHintView = GetWidgets<ArenaHintView>(this.ViewInfo.TransfDic["HintView"], this.transform);
		arenaHintView.InitHintView(msg, okClick);
	}

	/// <summary>
	/// 阵容设置，需要检查每个勇者的状态
	/// </summary>
	void ResetBattleCamp(List<string> roleIdList)
	{
		if (this.ViewInfo.TransfDic["ChangeCamp"] == null)
			Log.error("change camp is null");
		ChooseRoleWigets chooseRole = GetWidgets<ChooseRoleWigets>(this.ViewInfo.TransfDic["ChangeCamp"], this.transform);
		chooseRole.GuardFighterRoles = new List<string>();
		for (int i = 0; i < ArenaModel.Inst.DefineceGuardFighterRoles.Count; i++)
		{
			if (!string.IsNullOrEmpty(ArenaModel.Inst.DefineceGuardFighterRoles[i]) && !ArenaModel.Inst.DefineceGuardFighterRoles[i].Equals("0"))
				chooseRole.GuardFighterRoles.Add(ArenaModel.Inst.DefineceGuardFighterRoles[i]);
		}
		chooseRole.InitData(Def.SrcType.PVP_DEFEND,
		roleIdList.ToArray(),
		new CallBack<Transform>((trans) =>
		{
			if (defenceTeam.Count == 0)
			{
				trans.Find("Content/back").gameObject.SetActive(false);
			}
			else
			{
				trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go) =>
					{
						if (chooseRole.GetChooseRole().Count.Equals(0))
						{
							GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
						}
						else
							chooseRole.CloseWiget(false);
					};
			}
			//tittle
			Transform tittle = trans.Find("Content/tittle/Label");
			tittle.parent.gameObject.SetActive(true);
			tittle.GetComponent<UILabel>().text = Lang.get("ScriptLang_154");
			Transform choosed = trans.Find("Content/attack");
			UILabel choosedLabel = choosed.GetComponentInChildren<UILabel>();
			choosedLabel.text = Lang.get("sure");
			//确认设置阵容
			choosed.GetComponent<FUIButton>().OnClickCallback = (arg0) =>
			{
				if (chooseRole.GetChooseRole().Count > 0)
				{
					ArenaModel.Inst.DefineceGuardFighterRoles = chooseRole.GuardFighterRoles;
					if (chooseRole.CheckChooseOver())
					{
						StringBuilder heroIdStringBuilder = new StringBuilder();
						tempTeam = new List<string>();
						foreach (var v in chooseRole.GetChooseRole())
						{
							tempTeam.Add(v.Value.baseData.Sid);
							heroIdStringBuilder.Append(v.Value.baseData.Sid).Append(",");
							UnityEngine.Debug.Log(v.Value.baseData.Sid);
						}
						// The trailing comma is cut as in the attack path; the Count check above
						// keeps the builder non-empty.
						string heroIds = heroIdStringBuilder.ToString().Substring(0, heroIdStringBuilder.Length - 1);
						GlobalEvent.dispatch(eEventName.ArenaSetTeam, heroIds);
						chooseRole.CloseWiget(false);
					}
					else
					{
						GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
						{
							btns = Lang.get("cancelOrSureSpace"),
							content = Lang.get("buddySystem_noArrayLeft"),
							title = "",
							callback = (type, args) =>
							{
								if (type == 1)
								{
									StringBuilder heroIdStringBuilder = new StringBuilder();
									tempTeam = new List<string>();
									foreach (var role in chooseRole.GetChooseRole())
									{
										tempTeam.Add(role.Value.baseData.Sid);
										heroIdStringBuilder.Append(role.Value.baseData.Sid).Append(",");
									}
									string heroIds = heroIdStringBuilder.ToString().Substring(0, heroIdStringBuilder.Length - 1);
									GlobalEvent.dispatch(eEventName.ArenaSetTeam, heroIds);
									chooseRole.CloseWiget(false);
								}
							}
						});
					}
				}
				else
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
				}
			};
		}
			));
	}

	/// <summary>
	/// Looks up a speech line for the role sid from MainUIModel.
	/// </summary>
	private string GetRandomWords(string sid)
	{
		return MainUIModel.s_instance.GetRoleSayMsg(sid);
	}


	//显示两个角色话语
	void ShowWords(ShowRoleEx myRole, ShowRoleEx enemyRole)
	{
		GameObject myRoleObj = ShowSelfWord(myRole, true);
		if (null != myRoleObj)
		{
			DelayRun(1.5f, () =>
			{
				myRoleObj.SetActive(false);
				ShowEnemyWord(enemyRole);
			});
		}
		else
		{
			ShowEnemyWord(enemyRole);
		}
	}
	// Shows the opponent's line and hides it 1.5 seconds later.
	void ShowEnemyWord(ShowRoleEx enemyRole)
	{
		GameObject enemyRoleObj = ShowSelfWord(enemyRole, false);
		if (enemyRoleObj != null)
		{
			DelayRun(1.5f, () =>
			{
				enemyRoleObj.SetActive(false);
			});
		}
	}
	//随机显示角色话语
	GameObject ShowSelfWord(ShowRoleEx role, bool isLeft)
	{
		GameObject sayGo = null;
		string msg = GetRandomWords(role.RoleSid);
		Log.l(msg.Length);
		if (!string.IsNullOrEmpty(msg))
		{
			GameObject word = transform.Find("RoleTex/" + (isLeft ? "SayLeft" : "SayRight")).gameObject;
			word.SetActive(true);
			FUILabel say = word.transform.Find("Say").GetComponent<FUILabel>();
			say.text = msg;
			sayGo = word;
		}
		return sayGo;
	}

	/// <summary>
	/// Reschedules itself after a random whole number of seconds from 4 to 14 (Random.Range on ints
	/// excludes the upper bound). The loop stops once isShowSelfWord is set or the role is gone.
	/// </summary>
	private void AddRoleWords(ShowRoleEx role)
	{
		if (role != null && !isShowSelfWord)
		{
			CallBack addRoleSayWordFunc = () =>
			{
				if (role != null && !isShowSelfWord)
				{
					AddRoleWords(role);
				}
			};
			SetTimeout.add(UnityEngine.Random.Range(4, 15), addRoleSayWordFunc);
		}
	}

	/// <summary>
	/// Removes the progress handler and every handler AddEvent added.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
		GlobalEvent.remove(eEventName.ArenaChangeOppoentDone, OnChangeOpponentFinish);
		GlobalEvent.remove(eEventName.ArenaAddChallengeTimesDone, OnAddArenaChallengeTimesFinish);
		GlobalEvent.remove(eEventName.ArenaResetWaitChallengeTimeDone, OnResetWaitChallengeTimeFinish);
		GlobalEvent.remove(eEventName.ArenaSetTeamDone, OnSetTeamFinish);
		GlobalEvent.remove(eEventName.ArenaGetBattleReportDone, ShowBattleReport);

		GlobalEvent.remove(eEventName.ArenaGetDefenceTeamDone, OnGetArenaDefenceTeamSucess);
		GlobalEvent.remove(eEventName.ArenaGetFightDataDone, OnGetFightDataBack);
	}

	/// <summary>
	/// Fires for each finished model move. During departures it disposes the model and, after the
	/// third, spawns new opponents. During arrivals it fills the info box and, after the third,
	/// enables the refresh button.
	/// </summary>
	private void OnRoleMoveFinish(params object[] pars)
	{
		ShowRoleEx role = pars[0] as ShowRoleEx;
		if (!isMoveIn)
		{
			role.Dispose();
			moveOutFinishCount++;
			if (moveOutFinishCount == 3)
			{
				isMoveIn = true;
				moveOutFinishCount = 0;
				moveInFinishCount = 0;
				roles.Clear();
				//创建对手
				//播放面板
				AddRoleToScene(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[0].style, true
				, "StandPos1", 0, mCombiner.CreateAsyncHandle());
				AddRoleToScene(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[1].style, true
				, "StandPos2", 1, mCombiner.CreateAsyncHandle());
				AddRoleToScene(ArenaModel.Inst.ArenaInfoData.OppoentsInfo[2].style, true
				, "StandPos3", 2, mCombiner.CreateAsyncHandle());
			}
		}
		else if (role != null)
		{
			Log.l(role.transform.GetChild(0).name + "  start:" + role.transform.GetChild(0).localPosition);

			// The model sits under its stand slot, so the grandparent of its first child is that
			// slot, for example StandPos2; the UI info box has the same name.
			Transform tempRoot = UIStandPosRoot.Find(role.transform.GetChild(0).parent.parent.name);
			tempRoot.localScale = Vector3.one;
			if (tempRoot != null)
			{
				UILabel level = Utils.FindObj<UILabel>(tempRoot, "InfoRoot/Level");
				// roles[role] gives the model's index, so the box shows data for the opponent that
				// model stands for.
				level.text = ArenaModel.Inst.ArenaInfoData.OppoentsInfo[roles[role]].level;
				UILabel name = Utils.FindObj<UILabel>(tempRoot, "InfoRoot/Name");
				name.text = ArenaModel.Inst.ArenaInfoData.OppoentsInfo[roles[role]].name;
				UILabel lowRank = Utils.FindObj<UILabel>(tempRoot, "InfoRoot/Rank/RankValue");
				lowRank.text = ArenaModel.Inst.ArenaInfoData.OppoentsInfo[roles[role]].rank;
				FUILabel fight = Utils.FindObj<FUILabel>(tempRoot, "InfoRoot/Fight/FightValue");
				fight.text = ArenaModel.Inst.ArenaInfoData.OppoentsInfo[roles[role]].fight.ToString();
			}

			moveInFinishCount++;
			AddRoleWords(role);
			if (moveInFinishCount == 3)
			{
				isMoveing = false;
				ChangeOppoentsBtn.SetState(UIButtonColor.State.Normal, true);
				ChangeOppoentsBtn.GetComponent<BoxCollider>().enabled = true;
			}
		}
	}
	/// <summary>
	/// Hides the parent group of each button, not only the button itself.
	/// </summary>
	void HideButtons()
	{
		hideBottons = true;
		rankBtn.transform.parent.gameObject.SetActive(false);
		ChangeOppoentsBtn.transform.parent.gameObject.SetActive(false);
		returnBtn.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clears the stand slot and asks for a model of the given style; the callback finishes the
	/// async handle once loading is done. The player is placed at the origin, while an opponent
	/// starts at x = 10 and walks to 0 over one second.
	/// </summary>
	void AddRoleToScene(string style, bool isOtherPalyer, string standPosStr, int index, AsyncCombiner.AsyncHandle handle)
	{
		Transform standPos = standPosRoot.Find(standPosStr);
		Utils.clearChild(standPos);
		CallBack<ShowRoleEx> cb = (showRole) =>
		{
			if (!isOtherPalyer)
			{
				myRole = showRole;
				AddRoleWords(showRole);
				showRole.transform.localPosition = Vector3.zero;
			}
			else
			{
				isMoveing = true;
				roles.Add(showRole, index);
				showRole.transform.localPosition = new Vector3(10, 0, 0);
				showRole.MoveTo(0, true, 1.0f);
			}
			handle.Finish();
		};
		// The returned object is parented at once, before the callback runs, so the model already
		// sits in its slot when loading ends.
		ShowRoleEx temp = GameUtils.SetSkinRoleModel(style, null, !isOtherPalyer, cb);
		temp.transform.parent = standPos;
		if (isOtherPalyer)
		{
			Vector3 a = temp.transform.localPosition;
			a.y = 0f;
			temp.transform.localPosition = a;
		}
		else
		{
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localScale = Vector3.one;
		}
	}
	public void ArenaRankUp()
	{

		var obj = GetWidgets<ArenaRankUp>(m_ArenaRankUp.transform, m_Content.transform);
		obj.gameObject.SetActive(true);
		var offsetRank = ArenaModel.Inst.m_lastRank - ArenaModel.Inst.currentRank;
		// Points are 400 × (ln last − ln current); from rank 200 to 100 that is 400 × ln 2 ≈
		// 277.26, which is passed to Utils.CeilAndFloorToLong.
		float jifen = (float)(400 * (System.Math.Log(ArenaModel.Inst.m_lastRank) - System.Math.Log(ArenaModel.Inst.currentRank)));
		long addPoints = Utils.CeilAndFloorToLong(jifen);
		obj.OnIniteData(ArenaModel.Inst.m_lastRank, ArenaModel.Inst.currentRank,
		offsetRank, addPoints);

		// Saving the current rank as last rank keeps the popup from showing again for the same
		// climb.
		ArenaModel.Inst.m_lastRank = ArenaModel.Inst.currentRank;
	}
	/// <summary>
	/// The lower-right root is faded with alpha while the other roots are deactivated.
	/// </summary>
	public void ShowHideUI(bool isshow){
		m_centerRoot.SetActive(isshow);
		m_downLeftRoot.SetActive(isshow);
		m_topRightRoot.SetActive(isshow);
		m_downRightRoot.alpha = isshow?1:0;
		RoleTex.gameObject.SetActive(isshow);
	}

}
