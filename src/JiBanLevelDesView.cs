/*
 * Builds the detail panel for one JiBan level and starts its fight. InitLevelDesView reads the
 * LevelConfig and fills three areas from template children found in Awake: numbered condition
 * lines, enemy icons with an enlarged boss icon, and the first award's icon. The fight button
 * opens the role chooser. If the level's inBattleRoleIds has more than one entry, element 0 is the
 * hero count and the rest are required role ids passed to the chooser; otherwise a plain PVE
 * chooser is used. Confirming a team sends the chosen roles' Sids to JiBanNet, starts scene
 * loading and records the chapter and level in the JiBanModel that JiBanCopyContorller uses to
 * recognize the battle.
 */
using System.Collections.Generic;
using UnityEngine;

public class JiBanLevelDesView : BaseViewWidgets
{
	private UILabel levelTitle;

	private FUIButton closeBtn;

	private FUIButton challengeBtn;

	private Transform conditionRoot;

	/// <summary>
	/// Template cloned once for each condition line. It is found as a direct child, while the roots
	/// are found through Utils.FindObj paths.
	/// </summary>
	private Transform conditonTemplate;

	/// <summary>
	/// Template cloned for every listed enemy and once more for the boss.
	/// </summary>
	private Transform enemyTemplate;

	private Transform enemyRoot;

	private FUITexture rewardItem;

	protected override void Awake()
	{
		base.Awake();

        closeBtn = Utils.FindObj<FUIButton>(base.transform, "CloseBtn");
		challengeBtn = Utils.FindObj<FUIButton>(base.transform, "FightBtn");
		levelTitle = Utils.FindObj<UILabel>(base.transform, "LevelName");
		conditonTemplate = base.transform.Find("Condition");
		conditionRoot = Utils.FindObj<Transform>(base.transform, "ConditonRoot");
		enemyTemplate = base.transform.Find("enemyItem");
		enemyRoot = Utils.FindObj<Transform>(base.transform, "EnemyRoot/Grid");
		rewardItem = Utils.FindObj<FUITexture>(base.transform, "RewardRoot/RewardItem");
	}

	/// <summary>
	/// Element 0 of inBattleRoleIds is the hero count, so names come from elements 1 through
	/// Length-2, joined with commas. The last role's name goes in as a separate argument with
	/// maxLv. For example, ["3","a","b","c"] gives "A,B", "C" and maxLv. With exactly two entries,
	/// roleNames stays null.
	/// </summary>
	private string GetRoleLimitCondition(LevelConfig levelInfo)
	{
		string roleNames = null;
		for (int i = 1; i < levelInfo.inBattleRoleIds.Length - 1; i++)
		{
			if (i > 1)
			{
				roleNames = roleNames + "," + GameConfig.get<RoleConfig>(levelInfo.inBattleRoleIds[i]).name;
			}
			else
			{
				roleNames += GameConfig.get<RoleConfig>(levelInfo.inBattleRoleIds[i]).name;
			}
		}
		RoleConfig roleConfig = GameConfig.get<RoleConfig>(levelInfo.inBattleRoleIds[levelInfo.inBattleRoleIds.Length - 1]);
		string name = roleConfig.name;
		return Lang.get("PassLevelCondition0", roleNames, name, levelInfo.maxLv.ToString());
	}

	/// <summary>
	/// Uses the same per-type formatting as the controller's method of this name. Type 1 uses the
	/// middle role names plus the last value, type 2 two role names, type 3 one value, and type 4
	/// comma-joined role and value pairs. Other codes give null.
	/// </summary>
	private string GetConditionDesWordByType(string[] condition)
	{
		if (condition == null || condition.Length == 0)
		{
			return null;
		}
		switch (condition[0])
		{
		case "1":
		{
			string roleNames = null;
			for (int j = 1; j < condition.Length - 1; j++)
			{
				if (j > 1)
				{
					roleNames = roleNames + "," + GameConfig.get<RoleConfig>(condition[j]).name;
				}
				else
				{
					roleNames += GameConfig.get<RoleConfig>(condition[j]).name;
				}
			}
			return Lang.get("PassLevelCondition" + condition[0], roleNames, condition[condition.Length - 1]);
		}
		case "2":
			return Lang.get("PassLevelCondition" + condition[0], GameConfig.get<RoleConfig>(condition[1]).name, GameConfig.get<RoleConfig>(condition[2]).name);
		case "3":
			return Lang.get("PassLevelCondition" + condition[0], condition[1]);
		case "4":
		{
			string conditionText = null;
			for (int i = 1; i < condition.Length; i += 2)
			{
				if (i + 1 >= condition.Length)
				{
					break;
				}
				RoleConfig roleConfig = GameConfig.get<RoleConfig>(condition[i]);
				if (roleConfig != null)
				{
					if (i > 1)
					{
						conditionText = conditionText + "," + Lang.get("PassLevelCondition" + condition[0], roleConfig.name, condition[i + 1]);
					}
					else
					{
						conditionText += Lang.get("PassLevelCondition" + condition[0], roleConfig.name, condition[i + 1]);
					}
				}
			}
			return conditionText;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// The clone is named by its index but labelled with index + 1, so slot 0 reads "1.". It is
	/// activated explicitly after being parented under conditionRoot.
	/// </summary>
	private void CreateConditionItem(string text, int index)
	{
		Transform conditionItem = UnityEngine.Object.Instantiate(conditonTemplate);
		if (!(conditionItem == null))
		{
			conditionItem.name = index.ToString();
			Utils.setParent(conditionItem, conditionRoot);
			conditionItem.gameObject.SetActive(true);
			conditionItem.GetComponent<UILabel>().text = index + 1 + "." + text;
		}
	}

	private void AddConditionItem(LevelConfig levelInfo)
	{
		// Slot 0 holds the hero-limit line when the level requires heroes, so the pass conditions
		// then start at index 1.
		int offset = 0;
		// More than one entry means at least one required role besides the count, so the
		// hero-limit line is shown.
		if (levelInfo.inBattleRoleIds != null && levelInfo.inBattleRoleIds.Length > 1)
		{
			CreateConditionItem(GetRoleLimitCondition(levelInfo), 0);
			offset = 1;
		}
		for (int i = 0; i < levelInfo.passLevelCondition.Length; i++)
		{
			string conditionDesWordByType = GetConditionDesWordByType(levelInfo.passLevelCondition[i]);
			// Rows that give no text are skipped, but numbering still uses i + offset, so a
			// skipped row leaves a gap in the shown numbers.
			if (!string.IsNullOrEmpty(conditionDesWordByType))
			{
				CreateConditionItem(conditionDesWordByType, i + offset);
			}
		}
		// Asks the table to lay out the new children.
		conditionRoot.GetComponent<UITable>().repositionNow = true;
	}

	/// <summary>
	/// One clone per showEnemys id, named by a running index. The boss clone then takes the next
	/// index, so its name comes after every enemy's.
	/// </summary>
	private void AddEnemyCamp(LevelConfig levelInfo)
	{
		int enemyIndex = 0;
		string[] showEnemys = levelInfo.showEnemys;
		foreach (string enemyId in showEnemys)
		{
			Transform enemyObj = UnityEngine.Object.Instantiate(enemyTemplate);
			if (!(enemyObj == null))
			{
				enemyObj.gameObject.SetActive(true);
				enemyObj.name = enemyIndex.ToString();
				Utils.setParent(enemyObj, enemyRoot);
				RoleConfig roleInfo = GameConfig.get<RoleConfig>(enemyId);
				enemyObj.GetComponent<FUITexture>().load(roleInfo.icon, null, true);
				// Regular enemy icons are set to 70 by 70, while the boss keeps the template size
				// and is scaled by 1.2.
				enemyObj.GetComponent<FUITexture>().width = 70;
				enemyObj.GetComponent<FUITexture>().height = 70;
                Transform starRoot = Utils.FindObj<Transform>(enemyObj, "StarRoot");
				SetRoleStar(starRoot, roleInfo.originalStar);
				UISprite stageSprite = Utils.FindObj<UISprite>(enemyObj, "stage");
				// The stage sprite comes from BagModel's role data for the role's Sid.
				stageSprite.spriteName = GameUtils.GetRoleStageSpriteName(BagModel.inst.GetRoleDataBySid(roleInfo.Sid));
				// Press shows the role tip and release hides it. The last argument is false here
				// and true for the boss.
				enemyObj.GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool state)
				{
					if (state)
					{
						ToolTipsManager.Instance.ShowRoleTips(enemyObj.gameObject, null, roleInfo, false);
					}
					else
					{
						ToolTipsManager.Instance.HideRoleTips();
					}
				};
			}
			enemyIndex++;
		}
		Transform bossObj = UnityEngine.Object.Instantiate(enemyTemplate);
		if (!(bossObj == null))
		{
			bossObj.gameObject.SetActive(true);
			bossObj.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			bossObj.name = enemyIndex.ToString();
			RoleConfig bossRoleInfo = GameConfig.get<RoleConfig>(levelInfo.showBoss);
			Utils.setParent(bossObj, enemyRoot);
			bossObj.GetComponent<FUITexture>().load(bossRoleInfo.icon, null, true);
            Transform bossStarRoot = Utils.FindObj<Transform>(bossObj, "StarRoot");
			Transform bossMark = Utils.FindObj<Transform>(bossObj, "boss");
			bossMark.gameObject.SetActive(true);
			SetRoleStar(bossStarRoot, bossRoleInfo.originalStar);
			UISprite bossStageSprite = Utils.FindObj<UISprite>(bossObj, "stage");
			bossStageSprite.spriteName = GameUtils.GetRoleStageSpriteName(BagModel.inst.GetRoleDataBySid(bossRoleInfo.Sid));
			bossStageSprite.MakePixelPerfect();
			bossObj.GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool state)
			{
				if (state)
				{
					ToolTipsManager.Instance.ShowRoleTips(bossObj.gameObject, null, bossRoleInfo, true);
				}
				else
				{
					ToolTipsManager.Instance.HideRoleTips();
				}
			};
		}
		enemyRoot.GetComponent<UITable>().repositionNow = true;
	}

	/// <summary>
	/// Activates the child named by the star count, so 3 activates "3". A count of zero or less
	/// shows nothing, and other star children are left as they are.
	/// </summary>
	private void SetRoleStar(Transform starRoot, int starCount)
	{
		if (starCount > 0)
		{
			starRoot.Find(starCount.ToString()).gameObject.SetActive(true);
		}
	}

	private void AddPassLevelReward(LevelConfig levelInfo)
	{
		// Only the first award is shown, and its count label is fixed at "1".
		if (levelInfo.awards != null && levelInfo.awards.Length != 0)
		{
			ItemConfig itemConfig = GameConfig.get<ItemConfig>(levelInfo.awards[0]);
			if (itemConfig != null)
			{
				rewardItem.load(itemConfig.icon, null, true);
				rewardItem.GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool state)
				{
					if (state)
					{
						ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, go, levelInfo.awards[0]);
					}
					else
					{
						ToolTipsManager.Instance.HideItemTips();
					}
				};
				rewardItem.GetComponentInChildren<UILabel>().text = "1";
			}
		}
	}

	/// <summary>
	/// Entry point for the panel. Each call appends new clones without clearing earlier ones, and
	/// it rebinds the close and fight buttons.
	/// </summary>
	public void InitLevelDesView(string levelId)
	{
		LevelConfig levelInfo = GameConfig.get<LevelConfig>(levelId);
		AddConditionItem(levelInfo);
		AddEnemyCamp(levelInfo);
		AddPassLevelReward(levelInfo);
		closeBtn.OnClickCallback = delegate
		{
			Close();
		};
		challengeBtn.OnClickCallback = delegate
		{
			ShowBattleRoleChooseView(levelInfo.chapterId, levelId);
		};
	}

	public void ShowBattleRoleChooseView(string chapterId, string levelId)
	{
		// The chooser is created under this view's parent, not inside this panel.
		ChooseRoleWigets chooseRole = RootView.GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleView"], base.transform.parent);
		LevelData currentLevelData = LevelModel.inst.CurrentLevelData;
		// Required-role levels need at least one id besides the count at element 0.
		if (GameConfig.get<LevelConfig>(levelId).inBattleRoleIds != null && GameConfig.get<LevelConfig>(levelId).inBattleRoleIds.Length > 1)
		{
			List<string> necessaryRoleIds = new List<string>();
			string[] inBattleRoleIds = GameConfig.get<LevelConfig>(levelId).inBattleRoleIds;
			for (int i = 1; i < inBattleRoleIds.Length; i++)
			{
				necessaryRoleIds.Add(inBattleRoleIds[i]);
			}
			// int.Parse throws if element 0 is not an integer.
			int heroCnt = int.Parse(inBattleRoleIds[0]);
			chooseRole.InitNecessaryData(Def.SrcType.PVE_NECESSARY_IN_BATTLE, necessaryRoleIds.ToArray(), heroCnt, delegate(Transform trans)
			{
				trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate
				{
					chooseRole.CloseWiget();
				};
				trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = delegate
				{
					// An empty team only gets a tip. A team that fails CheckChooseOver gets a
					// confirm box, and its button value 1 sends the same request.
					if (chooseRole.GetChooseRole().Count > 0)
					{
						if (chooseRole.CheckChooseOver())
						{
							System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
							foreach (KeyValuePair<string, RoleData> item in chooseRole.GetChooseRole())
							{
								stringBuilder.Append(item.Value.baseData.Sid).Append(",");
							}
							// The Sids are joined with a trailing comma that Substring then drops,
							// so "11,12," becomes "11,12". The Count check above guarantees at
							// least one Sid.
							string roleIds = stringBuilder.ToString().Substring(0, stringBuilder.Length - 1);
							GameNetBase.getNet<JiBanNet>().RequestJiBanFightData(chapterId, levelId, roleIds, delegate(object data)
							{
								// The close-views callback is registered before SceneLoading is
								// dispatched.
								SceneLoadingModel.inst.OnSetLoadingCallBack(delegate
								{
									GlobalEvent.dispatch(eEventName.JiBanCopyViewClose);
									GlobalEvent.dispatch(eEventName.MainUIClose);
									GlobalEvent.dispatch(eEventName.UserTitleClose);
								});
								SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(levelId), data);
								// These ids let the controller's onBattleStart match the built
								// battle's level id. In this branch they are set only after the
								// fight data reply arrives.
								Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightChapterId = chapterId;
								Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightLevelId = levelId;
							});
						}
						else
						{
							GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
							{
								btns = Lang.get("cancelOrSureSpace"),
								content = Lang.get("buddySystem_noArrayLeft"),
								title = "",
								callback = delegate(int type, object[] args)
								{
									if (type == 1)
									{
										System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
										foreach (KeyValuePair<string, RoleData> item in chooseRole.GetChooseRole())
										{
											stringBuilder.Append(item.Value.baseData.Sid).Append(",");
										}
										string roleIds = stringBuilder.ToString().Substring(0, stringBuilder.Length - 1);
										GameNetBase.getNet<JiBanNet>().RequestJiBanFightData(chapterId, levelId, roleIds, delegate(object data)
										{
											SceneLoadingModel.inst.OnSetLoadingCallBack(delegate
											{
												GlobalEvent.dispatch(eEventName.JiBanCopyViewClose);
												GlobalEvent.dispatch(eEventName.MainUIClose);
												GlobalEvent.dispatch(eEventName.UserTitleClose);
											});
											SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(levelId), data);
											Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightChapterId = chapterId;
											Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightLevelId = levelId;
										});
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
			});
		}
		else
		{
			// Levels without required roles use the standard chooser with the PVE source and scene
			// type.
			chooseRole.InitData(Def.SrcType.PVE, delegate(Transform trans)
			{
				trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate
				{
					chooseRole.CloseWiget();
				};
				trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = delegate
				{
					if (chooseRole.GetChooseRole().Count > 0)
					{
						if (chooseRole.CheckChooseOver())
						{
							System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
							foreach (KeyValuePair<string, RoleData> item in chooseRole.GetChooseRole())
							{
								stringBuilder.Append(item.Value.baseData.Sid).Append(",");
							}
							string roleIds = stringBuilder.ToString().Substring(0, stringBuilder.Length - 1);
							GameNetBase.getNet<JiBanNet>().RequestJiBanFightData(chapterId, levelId, roleIds, delegate(object data)
							{
								SceneLoadingModel.inst.OnSetLoadingCallBack(delegate
								{
									GlobalEvent.dispatch(eEventName.JiBanCopyViewClose);
									GlobalEvent.dispatch(eEventName.MainUIClose);
									GlobalEvent.dispatch(eEventName.UserTitleClose);
								});
								SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(levelId), data);
							});
							// Here the chapter and level ids are set right after the request is
							// sent, before its reply arrives.
							Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightChapterId = chapterId;
							Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightLevelId = levelId;
						}
						else
						{
							GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
							{
								btns = Lang.get("cancelOrSureSpace"),
								content = Lang.get("buddySystem_noArrayLeft"),
								title = "",
								callback = delegate(int type, object[] args)
								{
									if (type == 1)
									{
										System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
										foreach (KeyValuePair<string, RoleData> item in chooseRole.GetChooseRole())
										{
											stringBuilder.Append(item.Value.baseData.Sid).Append(",");
										}
										string roleIds = stringBuilder.ToString().Substring(0, stringBuilder.Length - 1);
										// In this confirm path the ids are set before the request
										// is sent.
										Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightChapterId = chapterId;
										Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightLevelId = levelId;
										GameNetBase.getNet<JiBanNet>().RequestJiBanFightData(chapterId, levelId, roleIds, delegate(object data)
										{
											SceneLoadingModel.inst.OnSetLoadingCallBack(delegate
											{
												GlobalEvent.dispatch(eEventName.JiBanCopyViewClose);
												GlobalEvent.dispatch(eEventName.MainUIClose);
												GlobalEvent.dispatch(eEventName.UserTitleClose);
											});
											SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(levelId), data);
										});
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
			}, Def.eSceneType.PVE);
		}
	}
}
