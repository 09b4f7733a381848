/*
 * Controls the JiBan copy view and tracks which of the current JiBan level's pass conditions the
 * player meets during its battle. When a battle is built for a JiBan scene whose level id equals
 * the model's currentFightLevelId, onBattleStart loads the level's passLevelCondition rows,
 * records each row's type code and subscribes to the scene's Hurt and BattleOver events. Those
 * handlers ask JiBanModel.CheckJiBanPassCondition to judge type 2 on a kill, and types 3, 1 and 4
 * on a battle result of 1. CheckConditionFinish then removes each met type, and when none remain
 * it sets the model's passFinalLevel to true. GetBattleFailReason turns the rows still unmet into
 * a localized explanation.
 */
using System;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;
using Lorbebex;

public class JiBanCopyContorller : BaseController
{
    /// <summary>
    /// Each row is one pass condition from the level config. Element 0 is its numeric type code and
    /// the later elements are its parameters, read by the model and by GetConditionDesWordByType.
    /// </summary>
    private string[][] conditions;

	/// <summary>
	/// Types still unmet in the current battle. It stays null until a matching battle is built, and
	/// CheckConditionFinish shrinks it.
	/// </summary>
	private List<JiBanModel.JiBanPassLevelConditonType> conditionTypeIds = null;

	public JiBanCopyContorller() : base(typeof(JiBanMainView), eEventName.JiBanCopyViewShow, eEventName.JiBanCopyViewClose)
	{
		SetModel<JiBanModel>();
		// Every built battle reaches onBattleStart, which ignores battles that are not the JiBan
		// level being fought.
		BattleSceneManager.inst.AddEvent(BattleDef.eEvent.BattleBuilded, onBattleStart);
	}

	private void onBattleStart(params object[] pars)
	{
		// For any other scene type or level id, the fields and subscriptions stay as they are.
		if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.JIBAN && BattleSceneManager.inst.LevelDB.id == GetModel<JiBanModel>().currentFightLevelId)
		{
			LevelConfig config = GameConfig.get<LevelConfig>(GetModel<JiBanModel>().currentFightLevelId);
			conditionTypeIds = new List<JiBanModel.JiBanPassLevelConditonType>();
			conditions = config.passLevelCondition;
			// A level with no conditions counts as passed at once, because CheckConditionFinish
			// would never have a type to remove.
			if (conditions.Length > 0)
			{
				GetModel<JiBanModel>().passFinalLevel = false;
			}
			else
			{
				GetModel<JiBanModel>().passFinalLevel = true;
			}
			for (int i = 0; i < conditions.Length; i++)
			{
				conditionTypeIds.Add((JiBanModel.JiBanPassLevelConditonType)Utils.StrToInt(conditions[i][0]));
			}
			GetModel<JiBanModel>().CountHurtCondition(conditions);
			// The handlers are attached to this battle's scene object, not to the manager.
			BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.BattleOver, OnGameOverEvent);
			BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.Hurt, OnHurtEvent);
		}
	}

	protected override void onPreShow(params object[] args)
	{
		// Below level 15 only a tip is shown, and the base pre-show step is skipped.
		if (UserInfoModel.inst.Lv < 15)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openForLv15"), Vector3.zero);
		}
		else
		{
			base.onPreShow(args);
		}
	}

	protected override void onShow(params object[] args)
	{
		base.onShow(args);
		// Once the init info arrives, JiBanInitInfoGet is broadcast so listeners can refresh.
		getNet<JiBanNet>().RequestJiBanInitInfo(delegate
		{
			GlobalEvent.dispatch(eEventName.JiBanInitInfoGet);
		});
	}

	public void GetJiBanChaperLevelInfo(string chapterId, CallBack<object> onGetLevelInfo)
	{
		getNet<JiBanNet>().RequestJiBanChapterLevelInfo(chapterId, onGetLevelInfo);
	}

	/// <summary>
	/// Returns the index of the first row whose type code equals type, or -1. If two rows share a
	/// type, only the first is ever checked.
	/// </summary>
	private int findConditionId(int type)
	{
		for (int i = 0; i < conditions.Length; i++)
		{
			if (Utils.StrToInt(conditions[i][0]) == type)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// pars[0] is the target and pars[1] is the attacker. Only a hit that leaves the target at 0 Hp
	/// or below is checked against type 2, with both roles' Sids passed to the model.
	/// </summary>
	private void OnHurtEvent(params object[] pars)
	{
		RoleData target = pars[0] as RoleData;
		RoleData attacker = pars[1] as RoleData;
		if (target != null && attacker != null && target.Hp <= 0)
		{
			int conditionIdx = findConditionId(2);
			if (conditionIdx > -1 && GetModel<JiBanModel>().CheckJiBanPassCondition(2, BattleSceneManager.inst.LevelDB.id, conditions[conditionIdx], attacker.Sid, target.Sid))
			{
				CheckConditionFinish(JiBanModel.JiBanPassLevelConditonType.OneKillAnother);
			}
		}
	}

	/// <summary>
	/// Builds display text per type code. Type 1 treats the middle elements as role ids and the
	/// last element as a value: ["1","a","b","50"] gives "A,B" and "50". Type 4 reads pairs of role
	/// id and value, joins one phrase per pair with commas, drops an unpaired trailing element and
	/// skips unknown roles.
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
			string desc = null;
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
						desc = desc + "," + Lang.get("PassLevelCondition" + condition[0], roleConfig.name, condition[i + 1]);
					}
					else
					{
						desc += Lang.get("PassLevelCondition" + condition[0], roleConfig.name, condition[i + 1]);
					}
				}
			}
			return desc;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Starts from the localized prefix and appends, comma-separated, the description of each row
	/// whose type is still in conditionTypeIds. Returns null if no matching battle has loaded
	/// conditions.
	/// </summary>
	public string GetBattleFailReason()
	{
		string reason = Lang.get("tips_failedReson");
		int listedCount = 0;
		if (conditions != null)
		{
			for (int j = 0; j < conditions.Length; j++)
			{
				foreach (JiBanModel.JiBanPassLevelConditonType conditionTypeId in conditionTypeIds)
				{
					if (Utils.StrToInt(conditions[j][0]) == (int)conditionTypeId)
					{
						if (listedCount > 0)
						{
							reason = reason + "," + GetConditionDesWordByType(conditions[j]);
						}
						else
						{
							reason += GetConditionDesWordByType(conditions[j]);
						}
						listedCount++;
					}
				}
			}
			return reason;
		}
		return null;
	}

	private void CheckConditionFinish(JiBanModel.JiBanPassLevelConditonType type)
	{
		// List.Remove drops only the first occurrence of the type.
		if (conditionTypeIds.Contains(type))
		{
			conditionTypeIds.Remove(type);
		}
		Log.l("the conditon count::", conditionTypeIds.Count);
		if (conditionTypeIds.Count == 0)
		{
			GetModel<JiBanModel>().passFinalLevel = true;
		}
	}

	private void OnGameOverEvent(params object[] pars)
	{
		// Only a result value of 1 is evaluated. Any other outcome leaves the conditions
		// untouched, so passFinalLevel keeps its earlier value.
		if (Utils.ObjToInt(pars[0]) != 1)
		{
			return;
		}
		int conditionIdx = findConditionId(3);
		if (conditionIdx > -1 && GetModel<JiBanModel>().CheckJiBanPassCondition(3, BattleSceneManager.inst.LevelDB.id, conditions[conditionIdx]))
		{
			CheckConditionFinish(JiBanModel.JiBanPassLevelConditonType.MaxBatter);
		}
		conditionIdx = findConditionId(1);
		if (conditionIdx > -1)
		{
			Log.error("MaxHpPercentCondition====::" + conditions[conditionIdx][1], conditions[conditionIdx][2]);
			if (GetModel<JiBanModel>().CheckJiBanPassCondition(1, BattleSceneManager.inst.LevelDB.id, conditions[conditionIdx]))
			{
				CheckConditionFinish(JiBanModel.JiBanPassLevelConditonType.MaxHpPercentCondition);
			}
		}
		conditionIdx = findConditionId(4);
		if (conditionIdx > -1 && GetModel<JiBanModel>().CheckJiBanPassCondition(4, BattleSceneManager.inst.LevelDB.id, conditions[conditionIdx]))
		{
			CheckConditionFinish(JiBanModel.JiBanPassLevelConditonType.OneHurtAnother);
		}
	}
}
