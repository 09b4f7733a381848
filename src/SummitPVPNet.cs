/*
 * Client network layer for a cross-server PvP mode: requests go either to the default game server
 * or to a center server whose address GetInfo stores in CenterIp and CenterPort, and replies are
 * parsed from Erlang-term arrays into SummitPVPNetModel, other models and global events. The usual
 * path is GetInfo, then ConnectCenterServer, which opens the connection and calls
 * LoginCenterServer, which on success calls GetRunInfo. Matching, banning and role-selection
 * pushes then arrive in OnReceiveGlobalMsg. In battle, ExecuteCmd sends commands and
 * OnReceiveFrameSync hands the server's frames to PVPNetMng. After a reconnect, GetRunInfo calls
 * GetBattleCmd, whose reply replays the missed frames through ImmediateSyncFrame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;
using eBattleCmdHead = BattleSystem.BattleDef.eBattleCmdHead;
using eBattleCmdBody = BattleSystem.BattleDef.eBattleCmdBody;
using BattleCmdDataItem = BattleSystem.BattleDef.BattleCmdDataItem;
using eAIAutoBattle = BattleSystem.BattleRoleDef.eAIAutoBattle;

	
public class SummitPVPNet : GameNetBase
{
	/// <summary>
	/// Created lazily by ConnectCenterServer and disposed and set to null by CloseCenterServer.
	/// </summary>
	public SummitNetHandler NetHandler;

	/// <summary>
	/// Set true only after the center server answers "ok" to a login. It is reset whenever a new
	/// center connection has to be opened or the connection is closed, so the next
	/// LoginCenterServer sends the login packet again.
	/// </summary>
	public bool IsLogined = false;
	/// <summary>
	/// Filled from the "ok" branch of GetInfo. Every center-server request passes these to Access,
	/// so GetInfo must have succeeded before any of them is sent.
	/// </summary>
	public string CenterIp;
	public int CenterPort;

	public static SummitPVPNet Inst
	{
		get
		{
			return getNet<SummitPVPNet>();
		}
	}

	/// <summary>
	/// Registers two push handlers: "center_cross_arena" for match and battle-flow notices, and
	/// "center_cross_arena_cmd" for per-frame battle commands.
	/// </summary>
	public SummitPVPNet()
	{
		GlobalNet.addEvent("center_cross_arena", OnReceiveGlobalMsg);

		GlobalNet.addEvent("center_cross_arena_cmd", OnReceiveFrameSync);
	}

	private void OnReceiveGlobalMsg(ErlKVMessage msg, Connect conn)
	{
		// Each push is a two-element array: element 0 is a string tag that picks the case below,
		// and element 1 is that case's payload array. Tags not listed are ignored.
		ErlArray arr = msg.getValue("msg") as ErlArray;
		string arrType = arr.Value[0].getValueString();
		ErlArray data = arr.Value[1] as ErlArray;

		switch (arrType)
		{
			// 匹配中
			case "queue_ok":
				{
					// Payload layout: uid, deadline, selected role ids, win count, then the
					// opponent array. The opponent's Dan is derived from the win count in
					// GetTargetData.
					string uid = data.Value[0].getValueString();
					long overTime = data.Value[1].getValueString().ToLong();
					string[] selectedRoles = Array.ConvertAll(((ErlArray)data.Value[2]).Value, o => o.getValueString());
					int winCount = data.Value[3].getValueString().ToInt();
					SummitMatchedTargetData targetData = GetTargetData((ErlArray)data.Value[4], winCount);
					GlobalEvent.dispatch(eEventName.SummitMatchedOK, uid, overTime, selectedRoles, targetData);
				}
				break;
			// 匹配到对手
			case "banhero":
				{
					string uid = data.Value[0].getValueString();
					long overTime = data.Value[1].getValueString().ToLong();
					string[] roles = Array.ConvertAll(((ErlArray)data.Value[2]).Value, o => o.getValueString());
					GlobalEvent.dispatch(eEventName.SummitBanRole, uid, overTime, roles);
				}
				break;

			// 禁用完成
			case "banhero_ok":
				{
					string uid = data.Value[0].getValueString();
					long overTime = data.Value[1].getValueString().ToLong();
					string[] roles = Array.ConvertAll(((ErlArray)data.Value[2]).Value, o => o.getValueString());
					GlobalEvent.dispatch(eEventName.SummitBanRoleOver, uid, overTime, roles);
				}
				break;

			// 禁用数据
			case "array_ok":
				{
					ErlArray ownerRoles = data.Value[0] as ErlArray;
					ErlArray targetRoles = data.Value[1] as ErlArray;
					GlobalEvent.dispatch(eEventName.SummitSelecteFightRoleOver, ownerRoles, targetRoles);
				}
				break;
			// 选择角色数据
			case "array":
				{
					string uid = data.Value[0].getValueString();
					long overTime = data.Value[1].getValueString().ToLong();
					ErlArray datas = (ErlArray)data.Value[2];
					// The grid's column count comes from the first row. If the server sends no
					// rows, roles stays null and null is dispatched.
					string[,] roles = null;
					for (int i = 0; i < datas.Value.Length; i++)
					{
						ErlArray arrTemp = (ErlArray)datas.Value[i];
						if (roles == null) roles = new string[datas.Value.Length, arrTemp.Value.Length];
						for (int j = 0; j < arrTemp.Value.Length; j++)
						{
							roles[i, j] = arrTemp.Value[j].getValueString();
						}
					}
					GlobalEvent.dispatch(eEventName.SummitSelecteFightRole, uid, overTime, roles);
				}
				break;

			// 战斗结束，数据出错，请重新连接服务器
			case "fight_over_error":
				{
					// Battle state is cleared before the box is shown. Only the confirm callback
					// leaves the scene, after closing all full views and setting
					// MainUIController's two static fields so that SummitPVPNetShow is the event
					// recorded there.
					BattleSceneManager.inst.PVPNetMng.Clear();
					GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
					{
						content = Lang.get("ScriptLang_24"),
						btns = Lang.get("sureSpace"),
						callback = delegate (int t, object[] args)
						{
							GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_netdown_battle_error"));
							BaseView.CloseAllFullView();
							MainUIController.onDispatchEventNoShowMainUI = true;
							MainUIController.onShowedDispatchEvent = eEventName.SummitPVPNetShow;
							BattleSceneManager.inst.ExitScene();
						}
					});
				}
				break;
			case "fight_next":
				// The payload is the next bout index followed by the camp reported for the battle
				// that just ended, both parsed as ints.
				OnNextBattle(data.Value[0].getValueString().ToInt(), data.Value[1].getValueString().ToInt());
				break;
			case "fight_over":
				GetGameOverData();
				break;
			case "fight_start":
				{
					// A uid of "0" is the case in which GetTargetData calls SetNPC. For it, an
					// auto-battle command is sent with arguments "1," followed by the TW_NET_LOSS
					// value, under role uid "0".
					if (SummitPVPNetModel.Inst.TargetData.Uid == "0")
					{
						ExecuteCmd("0", eBattleCmdHead.AI_OPT, eBattleCmdBody.AUTO_BATTLE, "1," + (int)eAIAutoBattle.TW_NET_LOSS);
					}
					if (SummitPVPNetModel.Inst.IsAutoFight)
					{
						// The one-second delay gives BattleView time to open. If the view is not
						// shown when the timer fires, auto battle is not toggled.
						SetTimeout.add(1f, () =>
						{
							if (BaseView.isShow<BattleView>()) BaseView.getView<BattleView>().onClickAutoBattle(null);
						});
					}
					GlobalEvent.dispatch(eEventName.TwOnBeginBattleFightStart);
				}
				break;
		}
	}

	private void OnReceiveFrameSync(ErlKVMessage pack, Connect conn)
	{
		// Each action is either a packed command or a bare uid string. Packed commands are
		// collected and handed to SyncFrame together. A uid string is turned into an auto-battle
		// command and executed on the scene at once, so it never reaches the synced list.
		int frame = pack.getValue("frame").getValueString().ToInt();
		ErlArray actionsArr = (pack.getValue("actions") as ErlArray);
		List<BattleCmdDataItem> actions = new List<BattleCmdDataItem>();
		for (int i = 0; i < actionsArr.Value.Length; i++)
		{
			ErlType o = actionsArr.Value[i];
			if (o is ErlByteArray)
			{
				// Read order must match ExecuteCmd's write order: int head, int body, role uid
				// string, args string.
				ByteBuffer bf = (o as ErlByteArray).Value;
				actions.Add(new BattleCmdDataItem()
				{
					CmdHead = (eBattleCmdHead)bf.readInt(),
					CmdBody = (eBattleCmdBody)bf.readInt(),
					RoleUid = bf.readString(),
					Args = bf.readString()
				});
			}
			else if (o is ErlString)
			{
				string uidTemp = o.getValueString();
				string campTemp;
				// The camp is chosen relative to this client. For example, with MineCamp 1, this
				// player's own uid maps to "1" and any other uid maps to "0".
				if (uidTemp == UserInfoModel.inst.Uid)
				{
					campTemp = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? "0" : "1";
				}
				else
				{
					campTemp = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? "1" : "0";
				}
				BattleSceneManager.inst.Scene.ExecuteCmd(new BattleCmdDataItem()
				{
					Args = campTemp + "," + (int)eAIAutoBattle.PVP_LEAVE,
					CmdHead = eBattleCmdHead.AI_OPT,
					CmdBody = eBattleCmdBody.AUTO_BATTLE,
				});
			}
		}
		BattleSceneManager.inst.PVPNetMng.SyncFrame(frame, actions.ToArray());
	}

	/// <summary>
	/// Packs one battle command into a byte buffer and sends it to the center server. Its layout is
	/// the one OnReceiveFrameSync and getCmdDic decode.
	/// </summary>
	public void ExecuteCmd(string roleUid, eBattleCmdHead head, eBattleCmdBody body, string args, CallBack<ErlKVMessage> call = null)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/fight_cmd");

		ByteBuffer bf = new ByteBuffer();
		bf.writeInt((int)head);
		bf.writeInt((int)body);
		bf.writeString(roleUid);
		bf.writeString(args);

		pack.addValue("actions", new ErlByteArray(bf));
		// For the two skill bodies, the first comma-separated field of args is also sent as an int
		// skill_id. For example, args "1203,5" sends 1203.
		if (body == eBattleCmdBody.ROLE_ACC_USE_SKILL || body == eBattleCmdBody.ROLE_PASSIVE_SKILL)
			pack.addValue("skill_id", new ErlInt((args).Split(',')[0].ToInt()));

		Access(pack, call, CenterIp, CenterPort);
	}

	public void BattleGameOver(int gameOver, CallBack<ErlKVMessage> call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/over");
		// Reports the battle result as the string form of BattleSceneManager.GameOverCamp, along
		// with the battle version and a record hash from BattleNet.
		pack.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp + ""));

		pack.addValue("battle_version", new ErlString(BattleNet.GetBattleVersion()));
		pack.addValue("md5", new ErlString(BattleNet.GetBattleRecordMd5()));

		Access(pack, call, CenterIp, CenterPort);
	}

	public void GetBattleCmd(int currentFrame)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/get_fight_cmd");

		// The server replays commands from this frame onward. The reply is always routed to
		// onReceiveGetBattleCmd.
		pack.addValue("frame", new ErlInt(currentFrame));

		Access(pack, (ErlKVMessage rMsg) => onReceiveGetBattleCmd(rMsg), CenterIp, CenterPort);
	}

	/// <summary>
	/// Completes the reconnect started in GetRunInfo. If the reply holds data, the missed frames
	/// are applied at once. Whether or not it does, the scene is unpaused and frame sync resumes,
	/// which ends the pause set by GetRunInfo or by the loading callback there.
	/// </summary>
	void onReceiveGetBattleCmd(ErlKVMessage msg)
	{
		ErlArray data = msg.getValue("msg") as ErlArray;
		if (data != null)
		{
			// uids is ordered by camp, so an index in it equals a camp number. getCmdDic relies on
			// this when it maps a uid string to "0" or "1".
			string[] uids = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? new string[] { UserInfoModel.inst.Uid, SummitPVPNetModel.Inst.TargetData.Uid } : new string[] { SummitPVPNetModel.Inst.TargetData.Uid, UserInfoModel.inst.Uid };
			int frame = data.Value[0].getValueString().ToInt();
			Dictionary<int, BattleCmdDataItem[]> datas = getCmdDic((ErlArray)data.Value[1], uids);
			BattleSceneManager.inst.PVPNetMng.ImmediateSyncFrame(frame, datas);
		}

		BattleSceneManager.inst.Pause(false, true);
		BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = false;

		// The UI lock is only released once the scene has advanced past frame 0.
		if (BattleSceneManager.inst.Scene.Frame > 0)
		{
			BaseView.LockUI(this + "-> OnShow", false);
		}
		GlobalEvent.dispatch(eEventName.SummitPVPNetBattleReconnect);
	}

	/// <summary>
	/// Builds a map from frame number to the commands of that frame. A frame that appears twice
	/// keeps only its last entry.
	/// </summary>
	Dictionary<int, BattleCmdDataItem[]> getCmdDic(ErlArray arr, string[] uids)
	{
		Dictionary<int, BattleCmdDataItem[]> dic = new Dictionary<int, BattleCmdDataItem[]>();
		for (int i = 0; i < arr.Value.Length; i++)
		{
			ErlArray eArr = arr.Value[i] as ErlArray;
			int frame = (eArr.Value[0]).getValueString().ToInt();
			ErlArray cmdArr = eArr.Value[1] as ErlArray;
			dic[frame] = new BattleCmdDataItem[cmdArr.Value.Length];
			for (int j = 0; j < cmdArr.Value.Length; j++)
			{
				// An element that is neither a byte array nor a string leaves this command with
				// default fields.
				BattleCmdDataItem cmd = new BattleCmdDataItem { };
				if (cmdArr.Value[j] is ErlByteArray)
				{
					ByteBuffer bf = (cmdArr.Value[j] as ErlByteArray).Value;
					cmd.CmdHead = (eBattleCmdHead)bf.readInt();
					cmd.CmdBody = (eBattleCmdBody)bf.readInt();
					cmd.RoleUid = bf.readString();
					cmd.Args = bf.readString();
				}
				else if (cmdArr.Value[j] is ErlString)
				{
					string uid = cmdArr.Value[j].getValueString();
					// Any uid other than uids[0] is treated as camp "1". For example, with uids
					// {me, them}, "them" becomes "1,<TW_NET_LOSS>". Unlike the live frame sync,
					// which uses PVP_LEAVE, the replay path uses TW_NET_LOSS.
					string camp = uid == uids[0] ? "0" : "1";
					cmd.CmdHead = eBattleCmdHead.AI_OPT;
					cmd.CmdBody = eBattleCmdBody.AUTO_BATTLE;
					cmd.Args = camp + "," + (int)eAIAutoBattle.TW_NET_LOSS;
				}

				dic[frame][j] = cmd;
			}
		}
		return dic;
	}

	/// <summary>
	/// Handles the "fight_next" push between bouts. It resets the net battle manager, records the
	/// bout index and per-camp wins in the model, and shows the team result view. Loading the next
	/// bout happens only when that view calls NextCall.
	/// </summary>
	void OnNextBattle(int nextFightIndex, int gameOverCamp)
	{
		// MineCamp is read before Clear() in case Clear resets it.
		int mineCamp = BattleSceneManager.inst.PVPNetMng.MineCamp;
		BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = false;
		BattleSceneManager.inst.PVPNetMng.Clear();

		SummitPVPNetModel model = SummitPVPNetModel.Inst;
		model.BattleCurBout =nextFightIndex;
		model.BattleCurWinCount[gameOverCamp != 0 ? 0 : 1]++;

		if (gameOverCamp != -1 && gameOverCamp != 0)
			GalaxyTeamOverModel.inst.OwnerWinNum++;

		TeamOverInfo info = new TeamOverInfo()

		{
			Result = gameOverCamp != mineCamp,
			Team = model.BattleCurBout - 1,
			NextCall = delegate ()
			{
				// Leaves the current battle scene with false, clears cached scene objects and
				// pauses frame sync until EnterBattleLoadSuccess clears the pause. It then shows
				// the loading screen built by SummitPVPNetUtils.
				BattleSceneManager.inst.ExitScene(false);
				SceneCacheObject.clear();

				BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = true;
				SyncUiEvent loadingUiEvent = new SyncUiEvent(SummitPVPNetUtils.GetBattleLoading());
				GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, loadingUiEvent);
				loadingUiEvent.TryFinish();
			}
		};

		GlobalEvent.dispatch(eEventName.GalaxyTeamOverShow, info);
	}

	public void GetGameOverData(CallBack call = null)
	{
		// Used for the "fight_over" push. It asks the game server, not the center server, for the
		// final result.
		BattleSceneManager.inst.PVPNetMng.Clear();

		GlobalEvent.dispatch(eEventName.MessageBoxClose);

		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/fight_result");

		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlArray data = sMsg.getValue("msg") as ErlArray;
			if (data == null)
			{
				// When the reply is not an array, its text is shown directly as a tip and no
				// result screen opens.
				GlobalEvent.dispatch(eEventName.SmallTipsShow, sMsg.getValue("msg").getValueString());
				return;
			}

			// Layout: [result, [wins, defeats], awards]. A result of 1 adds a win and 0 adds a
			// defeat to the model. Any other value changes neither count.
			ErlArray areaData = (ErlArray)data.Value[1];
			GameOverData overData = new GameOverData();
			int result = data.Value[0].getValueString().ToInt();
			overData.WinNum = areaData.Value[0].getValueString().ToInt();
			overData.DefeatNum = areaData.Value[1].getValueString().ToInt();
			overData.Result = result;
			overData.SetAwards((ErlArray)data.Value[2]);
			GameOverModel.inst.m_overData = overData;
			GlobalEvent.dispatch(eEventName.GameOverShow);
			if (overData.Result == 1)
				SummitPVPNetModel.Inst.AddWinCount();
			else if (overData.Result == 0)
				SummitPVPNetModel.Inst.AddDefeatCount();
		});
	}

	public void GiveUp(CallBack call = null)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/giveup");
		Access(pack, (ErlKVMessage sMsg) =>
		{
			if (call != null) call();
		}, CenterIp, CenterPort);
	}

	public void EnterBattleLoadSuccess(CallBack<ErlKVMessage> call)
	{
		// Frame sync is resumed before the request is sent, not when the server answers.
		BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = false;
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/load");
		Access(pack, call, CenterIp, CenterPort);
	}

	public void GetInfo(CallBack call = null)
	{
		// Nothing is requested, and call is not invoked, while the mode's function is closed.
		if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SummitPVPNet)) return;
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/get_info");
		Access(pack, (ErlKVMessage rMsg) =>
		{
			ErlArray arr = rMsg.getValue("msg") as ErlArray;
			if (arr == null) return;

			SummitPVPNetModel model = SummitPVPNetModel.Inst;
			ErlArray eData = arr.Value[1] as ErlArray;
			// idx walks the payload in a fixed order shared with the server. Inserting or removing
			// a read shifts every field after it.
			int idx = 0;
			model.BeginTime = eData.Value[idx++].getValueString().ToLong();

			// "ok" means the season is running and the full payload is parsed, including the
			// center server address. "cross_arena_not_time" gets a shorter payload, and its
			// EndTime is derived as BeginTime plus the PvPTimeEnd config value.
			if (arr.Value[0].getValueString() == "ok")
			{
				model.EndTime = eData.Value[idx++].getValueString().ToLong();
				model.Servers = Array.ConvertAll(((ErlArray)eData.Value[idx++]).Value, o => o.getValueString());
				ErlArray tempIpArr1 = eData.Value[idx++] as ErlArray;
				CenterIp = tempIpArr1.Value[0].getValueString();
				CenterPort = tempIpArr1.Value[1].getValueString().ToInt();

				model.CurPlayMode = GameConfig.get<SummitPlayModeCfg>(eData.Value[idx++].getValueString());
				model.PropUpRoles = new HashSet<string>(Array.ConvertAll(((ErlArray)eData.Value[idx++]).Value, o => o.getValueString()));

				tempIpArr1 = eData.Value[idx++] as ErlArray; // selectedRoles
				// The array is sized from the ChooseFightRoleNum config rather than from the
				// server list. Slots the server does not fill stay null.
				model.CurFightRoles = new SummitChooseRoleData[Config.get<SummitSysCfg>("ChooseFightRoleNum").Num];
				for (int i = 0; i < tempIpArr1.Value.Length; i++)
				{
					ErlArray arrTemp = tempIpArr1.Value[i] as ErlArray;
					model.CurFightRoles[i] = new SummitChooseRoleData() { Sid = arrTemp.Value[0].getValueString(), Skill = arrTemp.Value[1].getValueString() };
				}

				// Add is used, so a role id repeated by the server throws instead of overwriting.
				model.SkillLvDic = new Dictionary<string, int>();
				tempIpArr1 = eData.Value[idx++] as ErlArray;
				for (int i = 0; i < tempIpArr1.Value.Length; i++)
				{
					ErlArray arrTemp = tempIpArr1.Value[i] as ErlArray;
					model.SkillLvDic.Add(arrTemp.Value[0].getValueString(), arrTemp.Value[1].getValueString().ToInt());
				}

				model.BattleCount = eData.Value[idx++].getValueString().ToInt();
				model.BattleWinCount = eData.Value[idx++].getValueString().ToInt();
				model.BattleDefeatCount = eData.Value[idx++].getValueString().ToInt();
				model.CurFightChooseRoles = Array.ConvertAll(((ErlArray)eData.Value[idx++]).Value, o => o.getValueString());
				model.RemainingRestartCount = eData.Value[idx++].getValueString().ToInt(); //剩余重置次数
				if (model.IsAlreadyGetSignUpReward)
					model.IsAlreadyGetSignUpReward = eData.Value[idx++].getValueString() == "1";
				else
					idx++;
				// An element of the award pair is read at index 2, and 0 is passed for the second
				// constructor argument.
				tempIpArr1 = (ErlArray)eData.Value[idx++];
				if (tempIpArr1 != null && tempIpArr1.Value.Length > 0)
					model.NoClearAward = new GalaxyRTPVPNoClearAwardData(tempIpArr1.Value[0].getValueString() == "1", 0, AwardData.ParseServerAwards((ErlArray)tempIpArr1.Value[2]));
				model.GetDayRewards = new HashSet<string>(Array.ConvertAll(((ErlArray)eData.Value[idx++]).Value, o => o.getValueString()));

				model.TodayBattleCount = eData.Value[idx++].getValueString().ToInt(); //今日可战斗次数
			}
			else if (arr.Value[0].getValueString() == "cross_arena_not_time")
			{
				model.EndTime = model.BeginTime + Config.get<SummitSysCfg>("PvPTimeEnd").Num;
				// Unlike the "ok" branch, which uses GameConfig, this branch looks up the play
				// mode through Config.get. Clearing the role arrays leaves no chosen roles outside
				// the season.
				model.CurPlayMode = Config.get<SummitPlayModeCfg>(eData.Value[idx++].getValueString());
				model.GetDayRewards = new HashSet<string>(Array.ConvertAll(((ErlArray)eData.Value[idx++]).Value, o => o.getValueString()));
				model.TodayBattleCount = eData.Value[idx++].getValueString().ToInt(); //今日可战斗次数
				model.CurFightChooseRoles = new string[0];
				model.CurFightRoles = new SummitChooseRoleData[0];
			}

			if (call != null) call();
		});
	}

	public void SignUp(CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/add_cross_arena");
		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlArray arr = sMsg.getValue("msg") as ErlArray;
			if (arr == null) return;

			// The reply carries the newly drawn candidate roles and a cost that is deducted
			// through ItemUtils.ConsumeAwards.
			SummitPVPNetModel.Inst.CurFightChooseRoles = Array.ConvertAll(((ErlArray)arr.Value[0]).Value, o => o.getValueString());

			ItemUtils.ConsumeAwards(arr.Value[1] as ErlArray);

			if (call != null) call();
		});
	}

	public void ChooseFightRole(int index, CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/select_hero");
		// The client index is zero-based and the server expects one-based. For example, index 0 is
		// sent as 1.
		pack.addValue("index", new ErlInt(index + 1));
		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlArray arr = sMsg.getValue("msg") as ErlArray;
			if (arr == null) return;

			// The whole reply array replaces the candidate role list.
			SummitPVPNetModel.Inst.CurFightChooseRoles = Array.ConvertAll(arr.Value, o => o.getValueString());

			if (call != null) call();
		});
	}

	public void ChooseFightRoleSkill(string roleId, string skillId, CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/add_hero_skill");
		pack.addValue("hero", new ErlInt(roleId.ToInt()));
		pack.addValue("skill", new ErlInt(skillId.ToInt()));
		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlString arr = sMsg.getValue("msg") as ErlString;
			// The callback runs only on "ok". Any other reply is dropped silently.
			if (arr.getValueString() == "ok" && call != null) call();
		});
	}

	public void SkillUp(string skillId, CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/skill_up");
		pack.addValue("skill", new ErlInt(skillId.ToInt()));
		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlArray arr = (sMsg.getValue("msg") as ErlArray);
			if (arr == null) return;
			// The reply is a cost list. It is deducted, then call is invoked unconditionally.
			ItemUtils.ConsumeAwards(arr);
			call();
		});
	}

	public void Restart(CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/up_heros");
		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlArray arr = sMsg.getValue("msg") as ErlArray;
			if (arr == null) return;

			SummitPVPNetModel model = SummitPVPNetModel.Inst;
			// Same reply shape as SignUp: a new candidate list followed by the cost paid.
			model.CurFightChooseRoles = Array.ConvertAll(((ErlArray)arr.Value[0]).Value, o => o.getValueString());
			ItemUtils.ConsumeAwards((ErlArray)arr.Value[1]);

			call();
		});
	}

	public void Matched(CallBack call)
	{
		// Joining the queue goes through the game server. Leaving it (MatchedExit) and all later
		// match steps go to the center server.
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/join_queue");

		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlString arr = sMsg.getValue("msg") as ErlString;
			if (arr.getValueString() == "ok" && call != null) call();
		});
	}

	public void MatchedExit(CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/exit_match");

		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlString arr = sMsg.getValue("msg") as ErlString;
			if (arr.getValueString() == "ok" && call != null) call();
		}, CenterIp, CenterPort);
	}

	public void MatchedBanRoles(string[] roles, CallBack call = null)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/select_npc");
		// Roles are joined with commas, so {"11","12"} is sent as "11,12". The same endpoint is
		// used by MatchedFightRoles, which receives an already joined string. Here the callback
		// runs whatever the reply.
		pack.addValue("array", new ErlString(string.Join(",", roles)));

		Access(pack, (ErlKVMessage sMsg) =>
		{
			if (call != null) call();
		}, CenterIp, CenterPort);
	}

	public void MatchedFightRoles(string roles, CallBack call = null)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/select_npc");
		pack.addValue("array", new ErlString(roles));
		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlString arr = sMsg.getValue("msg") as ErlString;
			if (arr.getValueString() == "ok" && call != null) call();
		}, CenterIp, CenterPort);
	}

	public void MatchedTimeout(CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/time_out");

		Access(pack, (ErlKVMessage sMsg) =>
		{
			// The reply is read as a plain ErlType, so any reply whose string form is "ok" passes.
			ErlType arr = sMsg.getValue("msg");
			if (arr.getValueString() == "ok" && call != null) call();
		}, CenterIp, CenterPort);
	}

	/// <summary>
	/// 天下第一商店获取数据
	/// </summary>
	/// <param name="call"></param>
	public void SummitShopGetData(CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/shop_cross_arena/get");
		Access(pack, (ErlKVMessage sMsg) =>
		{
			CountdownStoreModel model = CountdownStoreModel.instance;
			// The list is cleared before parsing, so a reply that is not an ErlList leaves the
			// shop empty. call still runs in that case.
			model.ClearList(); //清除旧的数据
			if (sMsg.getValue("msg") is ErlList)
			{
				ErlArray eStore = null;
				ErlList eStores = sMsg.getValue("msg") as ErlList;
				for (int i = 0; i < eStores.Value.Length; i++)
				{
					eStore = eStores.Value[i] as ErlArray;
					// Each entry is [id, expiry timestamp, count]. The stored time is the seconds
					// remaining. For example, an expiry of 1000 with now at 940 stores 60.
					model.SeverSet(eStore.Value[0].getValueString().ToInt(), (int)(eStore.Value[1].getValueString().ToLong() - STime.getNowUnixTime()), eStore.Value[2].getValueString().ToInt());
				}
			}
			call();
		});
	}

	/// <summary>
	/// 天下第一商店物品购买
	/// </summary>
	/// <param name="storeId"></param>
	/// <param name="callback"></param>
	public void SummitShopBuy(string storeId, CallBack callback)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/shop_cross_arena/buy");
		pack.addValue("goods_id", new ErlInt(storeId.ToInt()));
		Access(pack, (ErlKVMessage sMsg) =>
		{
			if (sMsg.getValue("msg") is ErlString)
			{
				if (((ErlString)sMsg.getValue("msg")).getValueString() == "ok")
				{
					if (callback != null) callback.Invoke();
				}
			}
		});
	}

	public void SummitRankGet(CallBack callback)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/get_rank");

		Access(pack, (ErlKVMessage sMsg) =>
		{
			SummitPVPNetModel model = SummitPVPNetModel.Inst;
			// The old list is cleared first. If the reply is not an array, the list stays empty,
			// myRank keeps its previous value, and callback still runs.
			model.RankList.Clear();

			ErlType erlTemp = sMsg.getValue("msg");
			if (erlTemp is ErlArray)
			{
				ErlArray arr = erlTemp as ErlArray;
				model.myRank = arr.Value[0].getValueString().ToInt();

				ErlArray datas = (ErlArray)arr.Value[1];
				// i caches the entry count and idx restarts at 0 for each entry. rank is the
				// 1-based position in the server's list, not a value sent by the server.
				for (int i = datas.Value.Length, idx = 0, j = 0; j < i; j++)
				{
					idx = 0;
					ErlArray data = (ErlArray)datas.Value[j];
					SummitPVPRankData rankData = new SummitPVPRankData();
					rankData.uid = data.Value[idx++].getValueString();
					rankData.serverName = data.Value[idx++].getValueString();
					rankData.name = data.Value[idx++].getValueString();
					rankData.iconId = data.Value[idx++].getValueString();
					long temp1 = Utils.StrToLong(data.Value[idx++].getValueString());
					// The server sends experience, and the level is computed from it with the user
					// level config.
					rankData.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), temp1);
					rankData.winCount = Utils.StrToInt(data.Value[idx++].getValueString());
					rankData.allCount = Utils.StrToInt(data.Value[idx++].getValueString());
					rankData.rank = j + 1;
					model.RankList.Add(rankData);
				}
			}
			callback();
		});
	}

	public void SummitGetAward(int id, CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame/cross_arena_port/get_award");
		pack.addValue("award_id", new ErlInt(id));
		Access(pack, (ErlKVMessage sMsg) =>
		{
			CountdownStoreModel cModel = CountdownStoreModel.instance;
			cModel.ClearList(); //清除旧的数据
			// Only "ok" invokes call. The five known error codes each show their own localized
			// tip, and any other code shows nothing.
			string msgTemp = (sMsg.getValue("msg") as ErlString).getValueString();
			if (msgTemp == "ok")
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_awardSuccess"));
				call();
			}
			else
			{
				if (msgTemp == "cross_arena_not_time")
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_cross_arena_not_time"));
				}

				else if (msgTemp == "cross_arena_not_open")
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_cross_arena_not_open"));
				}

				else if (msgTemp == "cross_arena_not_award")
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_cross_arena_not_award"));
				}

				else if (msgTemp == "cross_arena_not_times")
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_cross_arena_not_times"));
				}
				else if (msgTemp == "cross_arena_is_award")
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_cross_arena_is_award"));
				}
			}
		});
	}

	/*中央服务器相关*/

	/// <summary>
	/// 1.开始匹配连接服务器
	/// 2.跨服战中连接服务器
	/// </summary>
	/// <param name="call"></param>
	/// <param name="failCall"></param>
	/// <param name="connType">1:开始匹配,9:跨服战中 </param>
	public void ConnectCenterServer(CallBack call, CallBack failCall, int connType)
	{
		// Reconnect and loading flags are reset before connecting, so a later GetRunInfo reply of
		// type "3" sets them fresh.
		SummitPVPNetModel.Inst.IsReconnectEnter = false;
		BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = false;
		// Login is deferred into a handle. A new connection runs it through ConnectManager's
		// getInstance, and an already open one runs it at once.
		CallBackHandle callBackHandle = new CallBackHandle(delegate { LoginCenterServer(call, failCall, connType); });
		if (NetHandler == null)
			NetHandler = new SummitNetHandler();
		if (ConnectManager.manager().getConnectStatus(CenterIp, CenterPort) != ConnectManager.STATUS_OPEN)
		{
			IsLogined = false;
			// 创建连接
			ConnectManager.manager().getInstance(CenterIp, CenterPort, callBackHandle);
		}
		else
		{
			callBackHandle();
		}
	}

	/// <summary>
	/// loginType is sent as login_type, while type is always 9. A rejected login closes the center
	/// connection before failCall runs. Success, or an earlier login on this connection, continues
	/// to GetRunInfo.
	/// </summary>
	public void LoginCenterServer(CallBack call, CallBack failCall, int loginType)
	{
		if (!IsLogined)
		{
			ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_login/login");
			pack.addValue("role_uid", new ErlString(UserInfoModel.inst.Uid));
			pack.addValue("type", new ErlInt(9));
			pack.addValue("login_type", new ErlInt(loginType));//1:匹配,9:战中
			pack.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));

			Access(pack, (ErlKVMessage sMsg) =>
			{
				string loginState = sMsg.getValue("msg").getValueString();
				if (loginState == "ok")
				{
					IsLogined = true;
					GetRunInfo(call);
				}
				else
				{
					CloseCenterServer();
					failCall();
				}
			}, CenterIp, CenterPort);
		}
		else
		{
			IsLogined = true;
			GetRunInfo(call);
		}
	}
	
	/// <summary>
	/// Variant that always sends login_type 1 and goes through ConnectManager.sendMessage with
	/// Receive, rather than through Access. It does not update IsLogined.
	/// </summary>
	public void LoginCenterServer(CallBack<ErlKVMessage> call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_login/login");
		pack.addValue("role_uid", new ErlString(UserInfoModel.inst.Uid));
		pack.addValue("type", new ErlInt(9));
		pack.addValue("login_type", new ErlInt(1));//1:匹配,9:战中
		pack.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
		ConnectManager.manager().sendMessage(this, CenterIp, CenterPort, pack, Receive, call);
	}

	/// <summary>
	/// Asks the center server for the player's current match state and routes it. "3" re-enters a
	/// battle, "0" and "1" hand the raw data to the matching view's Reconnect, and no data means no
	/// active match.
	/// </summary>
	public void GetRunInfo(CallBack call)
	{
		ErlKVMessage pack = new ErlKVMessage("/sgame_center/center_cross_arena_port/get_run_info");
		Access(pack, (ErlKVMessage sMsg) =>
		{
			ErlArray data = sMsg.getValue("msg") as ErlArray;
			if (data == null)
			{
				// With no match data while a battle scene exists, the battle cannot continue. It
				// shows an error tip, closes the center connection and leaves the scene.
				if (BattleSceneManager.inst.Scene != null)
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_netdown_battle_error"));
					CloseCenterServer();
					MainUIController.onDispatchEventNoShowMainUI = true;
					MainUIController.onShowedDispatchEvent = eEventName.SummitPVPNetShow;
					BattleSceneManager.inst.ExitScene();
				}
				else if (call != null)
				{
					call();
				}
				return;
			}
			SummitPVPNetModel model = SummitPVPNetModel.Inst;
			string checkType = data.Value[0].getValueString();
			// The winCount is 0 here, so the stored Dan is whatever GetWinToDan returns for 0
			// wins.
			model.TargetData = GetTargetData((ErlArray)data.Value[1], 0);

			string[] uids = Array.ConvertAll(((ErlArray)data.Value[2]).Value, o => o.getValueString());
			// The camp is the position of this player's uid in the server's list. For example,
			// uids {other, me} gives MineCamp 1.
			BattleSceneManager.inst.PVPNetMng.MineCamp = UserInfoModel.inst.Uid == uids[0] ? 0 : 1;
			// 3：重新进入
			if (checkType == "3")
			{
				model.IsReconnectEnter = true;
				// Frame sync stays paused until onReceiveGetBattleCmd finishes the replay.
				BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = true;
				if (model.CurPlayMode.RowNum == 2)
				{
					if (BattleSceneManager.inst.Scene != null)
					{
						// Integer division of ServerFrame by 3 gives the frame requested. For
						// example, a ServerFrame of 301 requests frame 100.
						GetBattleCmd(BattleSceneManager.inst.PVPNetMng.ServerFrame / 3);
					}
					else
					{
						if (model.IsReconnectEnter)
							GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVPReconnect"));
						ErlArray array = data.Value[4] as ErlArray;
						SceneLoadingController.dispatch(eEventName.SceneLoading, null, array);
					}
				}
				else
				{
					// 战斗数据
					model.BattleLoadingDatas = new TeamFightUser[2] { new TeamFightUser(), new TeamFightUser() };
					// The loop assumes data.Value[3] holds one entry per side. The local player's
					// entry uses the local profile and the other uses TargetData's name, style and
					// level.
					for (int i = 0; i < model.BattleLoadingDatas.Length; i++)
					{
						ErlArray data1 = (((ErlArray)data.Value[3]).Value[i] as ErlArray);
						model.BattleLoadingDatas[i] = new TeamFightUser();
						if (data1.Value[0].getValueString() == UserInfoModel.inst.Uid)
							model.BattleLoadingDatas[i].InitSummitPvpNetMulti(data1, UserInfoModel.inst.Nickname, UserInfoModel.inst.Style, UserInfoModel.inst.Lv);
						else
							model.BattleLoadingDatas[i].InitSummitPvpNetMulti(data1, model.TargetData.Name, model.TargetData.Style, model.TargetData.Lv);
					}
					// 已完成的前两场战斗
					ErlArray duelArr = data.Value[4] as ErlArray;
					model.BattleDatas = Array.ConvertAll(duelArr.Value, o => (ErlArray)o);
					// 当前进度
					int curBout = data.Value[5].getValueString().ToInt();
					// 当前胜利次数
					ErlArray curWin = data.Value[6] as ErlArray;
					model.BattleCurWinCount[0] = curWin.Value[0].getValueString().ToInt();
					model.BattleCurWinCount[1] = curWin.Value[1].getValueString().ToInt();
					model.BattleLoadingDatas[0].WinNum = model.BattleCurWinCount[0];
					model.BattleLoadingDatas[1].WinNum = model.BattleCurWinCount[1];
					// 如果之前打开过战斗则退出战斗
					if (BattleSceneManager.inst.Scene != null && curBout > model.BattleCurBout)
					{
						BattleSceneManager.inst.PVPNetMng.Clear();
						BattleSceneManager.inst.ExitScene(false);
						SceneCacheObject.clear();
					}

					// The bout is at least 1. For example, a server value of 0 becomes 1.
					model.BattleCurBout=FMath.Max(1, curBout);

					if (BattleSceneManager.inst.Scene != null)
					{
						GetBattleCmd(BattleSceneManager.inst.PVPNetMng.ServerFrame / 3);
					}
					else
					{
						TeamFightLoadingInfo info = SummitPVPNetUtils.GetBattleLoading();
						// After loading, the scene is paused and the replay starts from frame 0.
						// onReceiveGetBattleCmd later unpauses it.
						info.LoadCompleteCall = delegate ()
						{
							BattleSceneManager.inst.Pause(true, true);
							GetBattleCmd(0);
							if (model.IsReconnectEnter)
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVPReconnect"));
						};
						SyncUiEvent loadingUiEvent = new SyncUiEvent(info);
						GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, loadingUiEvent);
						loadingUiEvent.TryFinish();
					}
				}
			}
			// 0：禁用数据返回  1：选人数据返回
			else if (checkType == "0")
			{
				BaseView.getView<SummitPVPNetView>().ChildView<SummitMatchedView>(v => v.Reconnect(data));
			}
			else if (checkType == "1")
			{
				BaseView.getView<SummitPVPNetView>().ChildView<SummitMatchedFightRoleView>(v => v.Reconnect(data));
			}

			// Reached for every branch with data, including "3" and checkType values not handled
			// above.
			if (call != null) call();
		}, CenterIp, CenterPort);
	}

	public void CloseCenterServer()
	{
		Log.l("SummitPVPNet CloseCenterServer");
		IsLogined = false;
		// Closing also drops the login flag, so ConnectCenterServer must run again before center
		// requests are sent.
		ConnectManager.manager().closeConnect(CenterIp, CenterPort);
		if (NetHandler != null)
		{
			NetHandler.Dispose();
			NetHandler = null;
		}
	}

	/// <summary>
	/// Builds the opponent from [uid, server, name, style, exp]. For uid "0", SetNPC is called and
	/// only the uid is read. For other uids, the level is computed from the experience value with
	/// the user level config.
	/// </summary>
	public SummitMatchedTargetData GetTargetData(ErlArray eData, int winCount)
	{
		SummitMatchedTargetData data = new SummitMatchedTargetData();
		data.Dan = SummitPVPNetModel.Inst.GetWinToDan(winCount);
		data.Uid = eData.Value[0].getValueString();

		if (data.Uid == "0")
		{
			data.SetNPC();
		}
		else
		{
			data.Server = eData.Value[1].getValueString();
			data.Name = eData.Value[2].getValueString();
			data.Style = eData.Value[3].getValueString();
			data.Lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), eData.Value[4].getValueString().ToInt());
		}
		return data;
	}
}
