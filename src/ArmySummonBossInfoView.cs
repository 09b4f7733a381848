/*
 * Shows the detail panel for one summoned army boss: name, description, icon, HP, countdown,
 * kill-award list and a fight report feed. It also starts a battle through a role picker.
 * InitSummonBossInfo stores the boss id in the model, renders once through RefreshView, then
 * subscribes to the scroll and global status events. RefreshView always reloads the boss by the
 * model's CurrentBossViewId, so timer refreshes, status-change refreshes and the first render all
 * draw the same boss. A once-per-second UpdateTime tick drives the countdown and, during a battle,
 * refetches army info, hurt rank and fight log every REFRESHTIME ticks. That refetch is held back
 * while the hurt rank panel sets isLockRefresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class ArmySummonBossInfoView : BaseViewWidgets
{
	/// <summary>
	/// Number of one-second UpdateTime ticks between server refreshes while a battle is running.
	/// </summary>
	private const int REFRESHTIME = 20;
	#region  Properties

	#endregion

	#region  Unity lifecircle
	[ViewComponentBind(AbsolutePath = "Content/Close")]
	public FUIButton UI_CloseBtn;
	[ViewComponentBind(AbsolutePath = "Content/BossIcon")]
	public FUIButton UI_FightingBtn;
	[ViewComponentBind(AbsolutePath = "Content/KillAward")]
	public FUIButton UI_KillAwardBtn;
	[ViewComponentBind(AbsolutePath = "Content/HurtRank")]
	public FUIButton UI_HurtRankBtn;
	[ViewComponentBind(AbsolutePath = "Content/FightAdd")]
	public FUIButton UI_FightAddBtn;
	[ViewComponentBind(AbsolutePath = "Content/BossIcon")]
	public FUITexture UI_BossIcon;
	[ViewComponentBind(AbsolutePath = "Content/BossName")]
	public FUILabel UI_BossName;
	[ViewComponentBind(AbsolutePath = "Content/BossDesc/ScorllView/Desc")]
	public FUILabel UI_BossDesc;
	[ViewComponentBind(AbsolutePath = "Content/FightReport/ScrollView/Grid")]
	public UIGrid UI_ReportGrid;
	[ViewComponentBind(AbsolutePath = "Content/FightReport/BG")]
	public BoxCollider UI_ReportBGBtn;
	[ViewComponentBind(AbsolutePath = "Content/FightReport/BG")]
	public UISprite UI_ReportBG;
	[ViewComponentBind(AbsolutePath = "Content/FightReport/ScrollView/MsgPrefab")]
	public GameObject UI_MsgPrefab;
	[ViewComponentBind(AbsolutePath = "Content/BossHpInfo/Progress")]
	public FUIProgress UI_HpProgress;
	[ViewComponentBind(AbsolutePath = "Content/BossHpInfo/Desc")]
	public FUILabel UI_HpDesc;
	[ViewComponentBind(AbsolutePath = "Content/BossHpInfo/HpDesc")]
	public FUILabel UI_HpPercentDesc;
	[ViewComponentBind(AbsolutePath = "Content/SurplusTime/Desc")]
	public FUILabel UI_BossStatus;
	[ViewComponentBind(AbsolutePath = "Content/SurplusTime/SurplusTime")]
	public FUILabel UI_SurplusTime;
	[ViewComponentBind(AbsolutePath = "Content/BossDesc/ScrollRoot/ScrollView")]
	public FUIScrollView UI_FScrollView;
	[ViewComponentBind(AbsolutePath = "Content/BossDesc/ScrollRoot/ScrollView")]
	public UIScrollView UI_ScrollView;
	[ViewComponentBind(AbsolutePath = "Content/BossDesc/ScrollRoot/ScrollView")]
	public Transform UI_KillAwardRoot;
	[ViewComponentBind(AbsolutePath = "Content/FightReport/BG")]
	public FUIButton UI_BigBGBtn;
	[ViewComponentBind(AbsolutePath = "Widgets")]
	public Transform UI_WidgetsRoot;

	private GameObject hurtRankObj;
	private GameObject killAwardObj;
	private GameObject mChooseRolePre;
	private ChooseRoleWigets chooseRoleView;
	private ArmySummonBossView rootView;
	private ArmySummonBossInfo currentBossInfo;
	/// <summary>
	/// Local copy of the boss's award list that backs the award scroll view; RefreshScrollView
	/// clears and refills it.
	/// </summary>
	private List<AwardData> fightAwardList;

	/// <summary>
	/// Whether the report panel is expanded; UI_BigBGBtn flips it.
	/// </summary>
	private bool isBigBGState = false;
	/// <summary>
	/// Set by UpdateTime on a tick inside the battle window. Only Init and OnDestroy clear it.
	/// Later ticks and OnclickFighting use it to tell that a battle seen in this view has since
	/// ended.
	/// </summary>
	private bool isFighting = false;

	public override void Init()
	{
		base.Init();
		fightAwardList = new List<AwardData>();
		UI_CloseBtn.OnClickCallback = (GameObject Go) =>
		{
			Close();
		};

		isBigBGState = false;
		isFighting = false;
		// Compact report panel. The collider is resized with the sprite so the click area matches
		// what is drawn.
		UI_ReportBG.height = 75;
		UI_ReportBGBtn.size = new Vector3(300, 75, 1);
		UI_ReportBG.transform.localPosition = new Vector3(0, 110, 0);
		UI_BigBGBtn.OnClickCallback = (go) =>
		{
			isBigBGState = !isBigBGState;
			if (!isBigBGState)
			{
				UI_ReportBG.height = 75;
				UI_ReportBGBtn.size = new Vector3(300, 75, 1);
				UI_ReportBG.transform.localPosition = new Vector3(0, 110, 0);
			}
			else
			{
				UI_ReportBG.height = 300;
				UI_ReportBGBtn.size = new Vector3(300, 300, 1);
				UI_ReportBG.transform.localPosition = new Vector3(0, 0, 0);
			}
		};

		// Starts the once-per-second UpdateTime loop immediately. Each tick returns early until
		// currentBossInfo is set.
		InvokeRepeating("UpdateTime", 0, 1);
	}

	protected override void OnDestroy()
	{
		// Removes the handlers that InitSummonBossInfo added.
		UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
		UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
		GlobalEvent.remove(eEventName.ArmyBossStatusChange, RefreshBossStatus);

		isFighting = false;
		base.OnDestroy();
	}
	#endregion
	/// <summary>
	/// Tick counter for UpdateTime; it is reset to 0 each time a refresh is sent.
	/// </summary>
	int second = 0;
	/// <summary>
	/// Set when the hurt rank panel opens; that panel's close button clears it. While set,
	/// UpdateTime skips its periodic refresh.
	/// </summary>
	public bool isLockRefresh = false;
	// 刷新 UI
	public void InitSummonBossInfo(string itemID, ArmySummonBossView rootView)
	{
		if (string.IsNullOrEmpty(itemID))
		{
			return;
		}
		// Stored in the model because RefreshView reloads the boss by CurrentBossViewId rather
		// than taking an id.
		ArmySummonBossModel.Instance.CurrentBossViewId = itemID;
		currentBossInfo = null;
		currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithID(itemID);
		if (currentBossInfo == null)
			return;
		this.rootView = rootView;
		RefreshView();
		// Subscriptions happen only after a successful first render. An empty or unknown id
		// returns earlier, so no handlers are added.
		UI_FScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
		UI_FScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
		GlobalEvent.add(eEventName.ArmyBossStatusChange, RefreshBossStatus);
	}

	private void RefreshView()
	{
		// Reloads from the model so that refreshes from the timer or the status event show the
		// latest data.
		currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithID(ArmySummonBossModel.Instance.CurrentBossViewId);
		if (currentBossInfo == null)
			return;
		mChooseRolePre = rootView.ViewInfo.TransfDic["ChooseRole"].gameObject;
		killAwardObj = rootView.ViewInfo.TransfDic["KillAwardView"].gameObject;
		hurtRankObj = rootView.ViewInfo.TransfDic["HurtRankView"].gameObject;
		UI_KillAwardBtn.OnClickCallback = (go) =>
		{
			var rank = GetWidgets<ArmySummonBossKillAwardView>(killAwardObj.transform, UI_WidgetsRoot);
			rank.gameObject.SetActive(true);
			rank.InitKillAwardView(currentBossInfo.baseData.index, rootView);
		};
		UI_HurtRankBtn.OnClickCallback = (go) =>
		{
			// The rank data is fetched first. The panel opens only in the callback, and the
			// periodic refresh is then locked until the panel is closed.
			ArmySummonBossModel.Instance.GetHurtRank(() =>
			{
				var rank = GetWidgets<ArmyBossHurtRankView>(hurtRankObj.transform, UI_WidgetsRoot);
				rank.gameObject.SetActive(true);
				rank.RefresView(currentBossInfo, this);
				isLockRefresh = true;
			});
		};
		UI_FightAddBtn.OnClickCallback = (go) =>
		{
			var view = BaseView.getView<ArmyTrialView>();
			var wieget = view.ViewInfo.DicGet("ArmyTrialBuffView");
			view.GetWidgets<ArmyTrialBuffView>(wieget, UI_WidgetsRoot);
		};
		string stage = string.Empty;
		// The stage suffix appears only during a fight. Otherwise stage stays empty and only the
		// name is shown.
		if (currentBossInfo.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
		{
			stage = string.Format(Lang.get("ArmyTrial_BossStage", currentBossInfo.baseData.stage));
			UI_BossName.text = string.Format("{0}({1})", currentBossInfo.baseData.name, stage);
		}
		else
		{
			UI_BossName.text = string.Format("{0}{1}", currentBossInfo.baseData.name, stage);

		}

		UI_BossDesc.setText(currentBossInfo.baseData.desc);
		UI_BossIcon.load(currentBossInfo.baseData.icon);
		// Summon, Defeat and Failure use one text. Fighting leaves the label as it is; while a
		// countdown runs, UpdateTime hides this label and shows the timer instead.
		switch (currentBossInfo.currentStatus)
		{
			case ArmySummonBossInfo.SummonBossStatus.Summon:
				UI_BossStatus.text = Lang.get("ArmyTrial_BossInfoStatus_Summon");
				break;
			case ArmySummonBossInfo.SummonBossStatus.Defeat:
				UI_BossStatus.text = Lang.get("ArmyTrial_BossInfoStatus_Summon");
				break;
			case ArmySummonBossInfo.SummonBossStatus.Failure:
				UI_BossStatus.text = Lang.get("ArmyTrial_BossInfoStatus_Summon");
				break;
			case ArmySummonBossInfo.SummonBossStatus.Fighting:
				break;
			default:
				break;
		}
		SetHp(currentBossInfo);
		var mArmySummonBossItemTips = BaseView.getView<ArmyTrialView>().TipsView;
		if (mArmySummonBossItemTips != null)
			mArmySummonBossItemTips.gameObject.SetActive(false);

		// The grid is emptied before the log request, so RefreshReportMessage starts from zero
		// rows.
		Utils.clearChild(UI_ReportGrid.transform);
		GameNetBase.getNet<ArmySummonBossNet>().GetFightLog(() =>
		{
			RefreshReportMessage();
		});
		RefreshScrollView();
		UI_FightingBtn.OnClickCallback = OnclickFighting;
	}
	
	/// <summary>
	/// The bar maximum is always maxHp. Only in the Fighting state does it show live hp. In other
	/// states it shows maxHp/maxHp, whatever hp holds.
	/// </summary>
	private void SetHp(ArmySummonBossInfo bossInfo)
	{
		UI_HpProgress.SetMaxValue(bossInfo.currentBattleInfo.maxHp);
		if (currentBossInfo.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
		{
			UI_HpProgress.SetValue(bossInfo.currentBattleInfo.hp);
			UI_HpDesc.text = string.Format("{0}/{1}", Utils.UnitChange((long)bossInfo.currentBattleInfo.hp, 7), Utils.UnitChange((long)bossInfo.currentBattleInfo.maxHp, 7));
		}
		else
		{
			UI_HpProgress.SetValue(bossInfo.currentBattleInfo.maxHp);
			UI_HpDesc.text = string.Format("{0}/{1}", Utils.UnitChange((long)bossInfo.currentBattleInfo.maxHp, 7), Utils.UnitChange((long)bossInfo.currentBattleInfo.maxHp, 7));
		}

		// At hp 0 or below the percent label loses its outline effect.
		if (bossInfo.currentBattleInfo.hp <= 0)
			UI_HpPercentDesc.effectStyle = UILabel.Effect.None;
		UI_HpPercentDesc.setText(bossInfo.HpPercentStr);
	}

	/// <summary>
	/// In the Fighting state this opens the role picker and wires its back and attack buttons. The
	/// attack handler checks, in order: remaining attempts, challenge timeout, boss status, a
	/// non-empty selection, then whether the selection is complete. Timeout or a changed status
	/// shows a tip, broadcasts ArmyBossStatusChange and closes both views.
	/// </summary>
	private void OnclickFighting(GameObject gameObj)
	{
		if (currentBossInfo.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
		{
			var chooseRole = GetWidgets<ChooseRoleWigets>(mChooseRolePre.transform, UI_WidgetsRoot);
			chooseRoleView = chooseRole;
			chooseRole.InitData(currentBossInfo, Def.SrcType.ArmySummonBoss, trans =>
			{
				trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback =  (obj) =>
				{
					chooseRole.CloseWiget(true);
				};
				trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (arg0) =>
				{
					if (ArmySummonBossModel.Instance.SurplusCount <= 0)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips02"));
						return;
					}
					if (currentBossInfo.currentBattleInfo.IsChallengeOver)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_time_out"));
						GlobalEvent.dispatch(eEventName.ArmyBossStatusChange);
						chooseRole.Close();
						Close();
						return;
					}
					if (currentBossInfo.currentStatus != ArmySummonBossInfo.SummonBossStatus.Fighting)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips04"));
						GlobalEvent.dispatch(eEventName.ArmyBossStatusChange);
						chooseRole.Close();
						Close();
						return;
					}
					if (chooseRole.GetChooseRole().Count > 0)
					{
						if (chooseRole.CheckChooseOver())
						{
							GetFightData(chooseRole);
						}
						else
						{
							// An incomplete selection asks for confirmation. Only button type 1
							// goes on to the fight.
							GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
							{
								btns = Lang.get("cancelOrSureSpace"),
								content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
								title = "",
								callback = (type, args) =>
								{
									if (type == 1)
									{
										GetFightData(chooseRole);
									}
								}
							});
						}
					}
					else
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHero"), Vector3.zero);
					}
				};
			});

		}
		else
		{

			// Not fighting now. If this view saw the battle running earlier, the click is treated
			// as a timeout and the view closes; otherwise it does nothing.
			if (isFighting)
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_time_out"));
				GlobalEvent.dispatch(eEventName.ArmyBossStatusChange);
				Close();
			}
		}
	}
	
	/// <summary>
	/// Joins the selected roles' Sid values with commas. For example, "a" and "b" give "a,b," and
	/// the Substring drops the last comma to leave "a,b". Both callers get here only after
	/// GetChooseRole().Count &gt; 0, so there is always a comma to drop.
	/// </summary>
	private void GetFightData(ChooseRoleWigets chooseRole)
	{
		StringBuilder sids = new StringBuilder();
		foreach (KeyValuePair<string, RoleData> role in chooseRole.GetChooseRole())
		{
			sids.Append(role.Value.baseData.Sid).Append(",");
		}
		string rolesSids = sids.ToString().Substring(0, sids.Length - 1);
		Fight(rolesSids);
	}

	private void Fight(string rolesSids)
	{
		ArmySummonBossModel.Instance.Fight(currentBossInfo.baseData.index.ToString(),
		currentBossInfo.baseData.stage, rolesSids, (battleData) =>

		{
			// The battle data from the server goes to scene loading to enter the fight.
			SceneLoadingController.dispatch(eEventName.SceneLoading, null, battleData);
		});
	}

	/// <summary>
	/// Expects args[0] as boss index and args[1] as stage, both ints. Dispatches with fewer
	/// arguments, such as those in OnclickFighting, are ignored here.
	/// </summary>
	private void RefreshBossStatus(params object[] args)
	{
		if (args.Length < 2)
			return;
		StartCoroutine(DelayRefresh(1, (int)args[0], (int)args[1]));
	}

	/// <summary>
	/// Waits the given seconds, then refreshes army info and the boss's details before redrawing.
	/// RefreshView draws the boss in CurrentBossViewId, not necessarily the index and stage looked
	/// up here.
	/// </summary>
	private IEnumerator DelayRefresh(int seconds, int index, int stage)
	{
		yield return new WaitForSeconds(seconds);
		GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false, () =>
		{
			ArmySummonBossInfo bossInfo = ArmySummonBossModel.Instance.GetBossInfoWithIndexStage(index, stage);

			if (bossInfo != null)
			{
				ArmySummonBossModel.Instance.GetBossInfo(bossInfo.id, bossInfo.baseData.index, bossInfo.baseData.stage, () =>
				{
					RefreshView();
				});
			}
		});
	}

	/// <summary>
	/// Creates an award node for the slot in args[0] from the parent view's CommonItem template and
	/// records it in nodeList. It then resets the scroll position.
	/// </summary>
	private void InitFuiScrollView(params object[] args)
	{
		int index = (int)args[0];

		CommonItem itemComponent = null;
		itemComponent = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["CommonItem"], UI_KillAwardRoot);
		ItemUtils.LoadAwardItem(itemComponent, fightAwardList[index], new GeneralCommonInfo()
		{
			C_IsClick = true,
			C_Scroll = true,
			C_Size = 0.8f,
		}, (go, info) =>
		{
		});
		GameObject gameObj = itemComponent.gameObject;
		gameObj.SetActive(true);
		UI_FScrollView.nodeList[index] = gameObj;
		UI_FScrollView.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// args[1] is not read here. A CommonItem is obtained again from the parent view for args[0],
	/// loaded with that award and stored in nodeList.
	/// </summary>
	private void UpdateFuiScrollView(params object[] args)
	{
		int index = (int)args[0];
		CommonItem itemComponent = null;
		itemComponent = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["CommonItem"], UI_KillAwardRoot);
		ItemUtils.LoadAwardItem(itemComponent, fightAwardList[index], new GeneralCommonInfo()
		{
			C_IsClick = true,
			C_Scroll = true,
			C_Size = 0.8f,
		}, (go, info) =>
		{
		});
		GameObject gameObj = itemComponent.gameObject;
		gameObj.SetActive(true);
		UI_FScrollView.nodeList[index] = gameObj;
	}

	/// <summary>
	/// Existing nodes are cleared only when nodeList exists. The award list is copied from the boss
	/// info, and its count drives reLoad.
	/// </summary>
	private void RefreshScrollView()
	{
		if (UI_FScrollView.nodeList != null)
		{
			UI_FScrollView.cleanAll();
		}
		fightAwardList.Clear();
		fightAwardList.AddRange(currentBossInfo.fightAwardList);
		UI_FScrollView.reLoad(fightAwardList.Count);
	}

	private void RefreshReportMessage(params object[] args)
	{
		int childCount = UI_ReportGrid.transform.childCount;
		if (ArmySummonBossModel.Instance.m_ReportMessage.Count <= 0)
		{
			return;
		}
		// Nothing is added when the grid already has at least as many rows as there are messages.
		if (childCount >= ArmySummonBossModel.Instance.m_ReportMessage.Count)
		{
			return;
		}
		// Rows are appended only while the grid holds fewer than 6 children. Each pass adds every
		// valid message, so from an empty grid with 9 valid messages all 9 are added.
		if (childCount < 6)
		{
			int len = ArmySummonBossModel.Instance.m_ReportMessage.Count;
			for (int i = 0; i < len; i++)
			{
				var message = ArmySummonBossModel.Instance.m_ReportMessage[i];
				// Messages without a positive index and stage are skipped. Because of this the row
				// count can stay below the message count.
				if (message.Index <= 0 || message.Stage <= 0)
				{
					continue;
				}
				GameObject gameObj = NGUITools.AddChild(UI_ReportGrid.gameObject, UI_MsgPrefab);
				gameObj.SetActive(true);
				SetMessage(gameObj, message);
			}
		}
		UI_ReportGrid.repositionNow = true;
	}

	/// <summary>
	/// Builds the row text as formatted time, attacker name, the "Attack" text, the boss name, a
	/// comma and the damage text. Names use NGUI colour tags.
	/// </summary>
	private void SetMessage(GameObject gameObj, ReportMessageInfo message)
	{

		StringBuilder msg = new StringBuilder(4);
		msg.Append(Utils.FormatDateTime(Utils.UnixTimeToDateTime(message.Time)));
		msg.Append(" ");
		msg.Append(string.Format("[FFAF00]{0}[-]", message.Name));
		msg.Append(Lang.get("Attack"));
		string BossName = string.Empty;

		List<string> ids = new List<string>();
		ids = ArmySummonBossModel.Instance.GetBossID(message.Index, message.Stage);
		// If no boss id matches the message's index and stage, the method returns before setting
		// the label, so the row keeps the prefab's text.
		if (ids == null || ids.Count <= 0)
		{
			return;
		}
		// Only the first matching id is used for the boss name.
		string id = ids[0];
		if (!string.IsNullOrEmpty(id))
		{
			BossName = ArmySummonBossModel.Instance.m_SummonBossDic[id].baseData.name;
		}
		msg.Append(string.Format("[FFAF00]{0}[-]", BossName));
		msg.Append(",");
		msg.Append(string.Format("[FFAF00]{0}[-]", BossName));
		msg.Append(string.Format(Lang.get("ArmyTrial_SummonBoss_ReportMessage", Utils.UnitChange((long)message.HurtValue, 7))));
		gameObj.transform.Find("Message").GetComponent<FUILabel>().text = msg.ToString();
	}

	private void UpdateTime()
	{
		if (currentBossInfo == null)
			return;
		long currentTime = STime.getNowUnixTime();

		if (currentBossInfo.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
		{

			// Counts ticks only when now is strictly after the start time and no later than the
			// end time.
			if (currentTime > currentBossInfo.currentBattleInfo.startBattleTime && currentBossInfo.currentBattleInfo.endBattleTime >= currentTime)
			{
				isFighting = true;
				second++;
				// Every REFRESHTIME ticks, unless locked, the chained requests run in order: army
				// info, then hurt rank, then fight log, then redraw.
				if(second >= REFRESHTIME && !isLockRefresh)
				{
					second = 0;
					GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false, () =>
					{
						ArmySummonBossModel.Instance.GetHurtRank(() =>
						{
							GameNetBase.getNet<ArmySummonBossNet>().GetFightLog(() =>
							{
								RefreshView();
							});
						});
					});
				}
				
			}
		}

		// The countdown shows only while the end time is in the future and the boss still has HP;
		// otherwise the status label shows.
		if (currentTime < currentBossInfo.currentBattleInfo.endBattleTime && currentBossInfo.currentBattleInfo.hp > 0)
		{
			int surplusTime = STime.getRemainingTime(currentBossInfo.currentBattleInfo.endBattleTime);
			UI_SurplusTime.gameObject.SetActive(true);
			UI_BossStatus.gameObject.SetActive(false);
			UI_SurplusTime.text = Utils.SecondFormat(surplusTime,Lang.get("ChiefsCome_RemainingTime"));
		}
		else
		{
			UI_SurplusTime.gameObject.SetActive(false);
			UI_BossStatus.gameObject.SetActive(true);
		}
		// Once the end time passes after a battle was seen, the root view is asked to refresh.
		// isFighting is not cleared here, so this repeats on every later tick.
		if (currentTime >= currentBossInfo.currentBattleInfo.endBattleTime && isFighting)
		{
			GlobalEvent.dispatch(eEventName.ArmyRefreshRootView);
		}
	}

	#region  Methods

	#endregion

	#region  Event Handler

	#endregion
}
