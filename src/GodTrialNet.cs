/*
 * Client-side networking for a team-based trial mode. It sends requests to server routes under
 * divine_test_port, parses the nested ErlArray replies into FBData, FBTeamInfo and FBMember
 * objects, and stores them in GodTrialModel.inst. It also raises GlobalEvent events so the UI can
 * react. Requests often chain: CreateTeam and ReallyJoinTeam follow up with GetTeamInfo, which
 * feeds ReadTeamInfo and ParseMemberInfo, and ParseMemberInfo may send generated NPC data back
 * through SendNpcInfo. ReadInitInfo fills mFBDatas, keyed by fb id, and most later handlers index
 * it directly, so an entry for the fb id should already be there.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

class GodTrialNet : GameNetBase {

	/// <summary>
	/// Subscribes to two server push messages: team chat lines and kick notices.
	/// </summary>
	public GodTrialNet () {
		GlobalNet.addEvent ("divine_team", new CallBack<ErlKVMessage, Connect> (OnReceiveMessage));
		GlobalNet.addEvent ("divine_kick", new CallBack<ErlKVMessage, Connect> (OnReceiveKicked));
	}

	/// <summary>
	/// The "msg" value is an fb id as text. The kick event is dispatched only when that id is a key
	/// in mFBDatas, and since keys are distinct it fires at most once per push.
	/// </summary>
	void OnReceiveKicked (ErlKVMessage kvmsg, Connect arg1) {
		ErlType erlMsg = kvmsg.getValue ("msg");
		string fbIdStr = erlMsg.getValueString ();

		foreach (int fbId in GodTrialModel.inst.mFBDatas.Keys) {
			if (fbId == fbIdStr.ToInt ()) {
				GlobalEvent.dispatch (eEventName.GodTrialKicked, fbIdStr.ToInt ());
			}
		}
	}

	/// <summary>
	/// Reads a flat array positionally, with index advancing after every read. Only type 1 and type
	/// 2 are handled; any other type builds the data object and then drops it.
	/// </summary>
	void OnReceiveMessage (ErlKVMessage arg0, Connect arg1) {
		ErlArray arr = (ErlArray)arg0.getValue ("msg");
		if (arr != null && arg0.Value.Count > 1) {
			ChatBaseData data = new ChatBaseData();
			int index = 0;
			// The field order is type, title, uid, nickname, style, level, vip, team id, text, fb
			// id. Inserting or reordering a read shifts every later field.
			int type = (arr.Value [index++]).getValueString ().ToInt();
			data.user.Title = (arr.Value [index++]).getValueString ().ToInt();
			data.user.Uid = (arr.Value [index++]).getValueString ();
			data.user.Nickname = (arr.Value [index++]).getValueString ();
			data.user.Style = (arr.Value [index++]).getValueString ();
			data.user.Lv = (arr.Value [index++]).getValueString ().ToInt ();
			data.user.vip = (arr.Value [index++]).getValueString ().ToInt ();
			data.teamID = (arr.Value [index++]).getValueString();
			string text = (arr.Value [index++]).getValueString ();
			data.GodTrialFBId = (arr.Value [index++]).getValueString ().ToInt ();
			data.chatContent = Lang.get ("god_trial_join_now", data.user.Nickname, text);
			data.time = STime.getNowUnixTime ();
			DateTime time = STime.getNowDateTime ();
			// Only the minute is zero-padded. For example, 9:05 gives "9:05" and 14:30 gives
			// "14:30".
			data.sendTime = string.Format ("{0}:{1:D2}", time.Hour, time.Minute);

			if (type == 1) {
				// The unread flag is raised only for messages sent by someone other than the local
				// user.
				if (!data.user.Uid.Equals (UserInfoModel.inst.Uid))
					ChatModel.inst.ReceiverMsg = true;
				GlobalEvent.dispatch (eEventName.ReceiveGodTrialMessage, data);
			}else if (type == 2) {
				// The team chat event is dispatched only when AddUserToList returns false; a true
				// result suppresses both the flag and the event.
				if (!ChatModel.inst.ChatTeam.AddUserToList (data)) {
					if (!data.user.Uid.Equals (UserInfoModel.inst.Uid))
						ChatModel.inst.ReceiverMsg = true;
					GlobalEvent.dispatch (eEventName.ChatTeamRec, data);
				}
			}
		}
	}

	/// <summary>
	/// Each element is [fbId, [haveJoinCount, team]]. When team is an ErlArray it holds [teamId,
	/// [hero1, hero2]] and the entry is marked as joined. Any other value leaves the team id null
	/// and not joined. A null argument does nothing.
	/// </summary>
	public void ReadInitInfo(ErlArray arrMsg) {
		if (arrMsg!=null) {
			for(int i=0;i<arrMsg.Value.Length;i++) {
				ErlArray oneFB = (ErlArray)arrMsg.Value[i];

				int fbId = (oneFB.Value [0]).getValueString().ToInt();

				ErlArray dataArr = (ErlArray)oneFB.Value [1];
				
				int haveJoinCount = dataArr.Value[0].getValueString().ToInt();
				FBTeamInfo teamInfo = new FBTeamInfo();
				if (dataArr.Value[1] is ErlArray) {
					ErlArray teamArr = (ErlArray)dataArr.Value[1];

					teamInfo.mTeamId = teamArr.Value[0].getValueString();
					ErlArray heroInfo = (ErlArray)teamArr.Value[1];
					int hero1 = heroInfo.Value[0].getValueString().ToInt();
					int hero2 = heroInfo.Value[1].getValueString().ToInt();
					// The hero ids are added to InTeamHeros without duplicates, so hero1 == hero2
					// == 5 adds 5 once. The list is never cleared here and keeps growing across fb
					// entries.
					if (!GodTrialModel.inst.InTeamHeros.Contains(hero1))
						GodTrialModel.inst.InTeamHeros.Add(hero1);
					if (!GodTrialModel.inst.InTeamHeros.Contains(hero2))
						GodTrialModel.inst.InTeamHeros.Add(hero2);
					teamInfo.mIsReallyJoinTeam = true;
				}else {
					teamInfo.mTeamId = null;
					teamInfo.mIsReallyJoinTeam = false;
				}

				FBData fbData = new FBData();
				fbData.mId = fbId;
				fbData.mHaveJoinCount = haveJoinCount;
				fbData.mTeam = teamInfo;
					
				// Writing through the indexer replaces any earlier entry for the same fb id with a
				// fresh FBData.
				GodTrialModel.inst.mFBDatas[fbId] = fbData;
			}
		}
	}

	/// <summary>
	/// 获取推荐队伍信息
	/// </summary>
	/// <param name="FBId">FBId.</param>
	/// <param name="call">Call.</param>
	public void GetRecomendTeamInfo(int FBId, CallBack call) {
		// The reply is parsed by ReadSuggestTeamInfo, which invokes call only on a successful team
		// list.
		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/get_suggest_team");

		kv.addValue ("fb_id", new ErlInt (FBId));

		Access (kv, (kvmsg) => {
			ReadSuggestTeamInfo(kvmsg, call);
		});
	}

	/// <summary>
	/// Only "r_ok" replies are read. Known error strings are logged or shown as tips and skip the
	/// callback. An ErlArray reply rebuilds the suggestion list.
	/// </summary>
	private void ReadSuggestTeamInfo(ErlKVMessage kvMsg, CallBack call) {

		if (kvMsg.Cmd.Equals ("r_ok")) {
			ErlType erlMsg = kvMsg.getValue ("msg");
			string SMsg = erlMsg.getValueString ();
			if (SMsg.Equals ("fb_id_input_error")) {
				Log.error("fb_id_input_error");
			}
			else if (SMsg.Equals ("condition_limit")) {
				Log.error("condition_limit");
			}
			else if (SMsg.Equals ("times_limit")) {
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_not_enough"));
			}
			else if (SMsg.Equals ("fb_day_error")) {
				Log.error("fb_day_error");
			}
			else if (SMsg.Equals ("clear_time_limit")) {
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
			}
			else if (erlMsg is ErlArray) {
				// Each team entry is [captainName, members, teamId]; note that the team id is at
				// index 2, after the member array.
				ErlArray SArray = (ErlArray)kvMsg.getValue ("msg");
				// The list is cleared first so it holds only teams from this reply.
				GodTrialModel.inst.mSuggestTeam.Clear();
				for (int i = 0; i < SArray.Value.Length; i++) {
					FBTeamInfo fbTeamInfo = new FBTeamInfo();
					ErlArray OneTeamArr = (ErlArray)SArray.Value [i];
					fbTeamInfo.mCaptainName = (OneTeamArr.Value [0]).getValueString ();
					fbTeamInfo.mTeamId = (OneTeamArr.Value [2]).getValueString ();
					ErlArray memberArr = (ErlArray)OneTeamArr.Value [1];
					for (int j = 0; j < memberArr.Value.Length; j++) {
						ErlArray memArr = (ErlArray)memberArr.Value [j];
						FBMember member = new FBMember ();
						member.mPos = (memArr.Value [0]).getValueString ().ToInt ();
						// An "npc" icon marker is replaced by the icon string "1", which is also
						// used for NPCs in ParseNpcInfo and ParseMemberInfo.
						if ((memArr.Value [1]).getValueString().Equals("npc")) {
							member.mIcon = "1";
						}else {
							member.mIcon = (memArr.Value [1]).getValueString ();
						}
						fbTeamInfo.mMembers.Add (member);
					}
					GodTrialModel.inst.mSuggestTeam.Add (fbTeamInfo);
				}
				if (call != null)
					call ();
			}
		}
	}


	/// <summary>
	/// 创建队伍
	/// </summary>
	/// <param name="FbId">Fb identifier.</param>
	/// <param name="hero">Hero.</param>
	/// <param name="call">Call.</param>
	public void CreateTeam(int FbId, string[] hero, CallBack call) {
		// Exactly two hero strings are required; otherwise the request is not sent and call never
		// runs.
		if (hero == null || hero.Length != 2) {
			Log.error ("GodTrialNet CreateTeam 传入hero数组错误");
			return;
		}

		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/create_team");

		kv.addValue ("fb_id", new ErlInt (FbId));
		// The heroes are sent as one comma-joined string, so {"101","205"} becomes "101,205".
		kv.addValue ("array", new ErlString (hero [0] + "," + hero [1]));

		// A string reply is an error code, and no callback follows. An ErlLong reply is the new
		// team id, which is fetched before the model marks the team as really joined.
		Access (kv, delegate(ErlKVMessage kvmsg) {
			if (kvmsg.Cmd.Equals("r_ok")) {
				if (kvmsg.getValue("msg") is ErlString) {
					ErlString erlMsg = (ErlString)kvmsg.getValue("msg");
					string SMsg = erlMsg.getValueString();
					if (SMsg.Equals("team_already_have")) {
						Log.error("create team : team_already_have");
					}
					else if (SMsg.Equals("fb_id_input_error")) {
						Log.error("create team : fb_id_input_error");
					}
					else if (SMsg.Equals("condition_limit")) {
						Log.error("create team : condition_limit");
					}
					else if (SMsg.Equals("clear_time_limit")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
					}
				}
				else if (kvmsg.getValue("msg") is ErlLong) {
					ErlLong erlMsg = (ErlLong)kvmsg.getValue("msg");
					string SMsg = erlMsg.getValueString();
					// The new id is never "0", so GetTeamInfo parses the reply with this id
					// supplied rather than reading it from the payload.
					GetTeamInfo(FbId, SMsg, delegate() {
						GodTrialModel.inst.ReallyJoinTeam(FbId);
						if (call != null)
							call();
					});
				}
			}
		});
	}

	/// <summary>
	/// 发送NPC数据
	/// </summary>
	/// <param name="teamId">Team identifier.</param>
	/// <param name="npcInfo">Npc info.</param>
	/// <param name="call">Call.</param>
	public void SendNpcInfo(string teamId, string npcInfo, CallBack call) {
		// Without a team id nothing is sent. The reply handler below reads nothing from the
		// response.
		if (teamId == null) {
			Log.error ("SendNpcInfo teamId 为空");
			return;
		}

		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/save_npc_info");

		kv.addValue ("team_id", new ErlString (teamId));
		kv.addValue ("npc_info", new ErlString (npcInfo));

		Access (kv, delegate(ErlKVMessage kvmsg) {
		});
	}

	/// <summary>
	/// Reads the ';'-separated "pos,name,level" entries that ParseMemberInfo builds. Each entry
	/// overwrites the same member, so the last one wins. For example, "2,NpcA,13" gives name NpcA,
	/// level 13 and icon "1". The pos field is not read here; callers set mPos themselves.
	/// </summary>
	public FBMember ParseNpcInfo(string npcInfo) {
		FBMember member = new FBMember ();
		string[] npcInfos = npcInfo.Split(';');
		for (int i = 0; i < npcInfos.Length; i++) {
			string[] pieceInfo = npcInfos [i].Split (',');
			member.mName = pieceInfo[1];
			member.mLevel = pieceInfo [2].ToInt();
			member.mIcon = "1";
		}
		return member;
	}

	/// <summary>
	/// A teamId of "0" asks for a team without naming one, and the reply then carries its own team
	/// id. The callback runs only for a parsed team or "no_suitable_team". The other error strings
	/// update the model or show a tip and stop.
	/// </summary>
	public void GetTeamInfo(int FBid, string teamId, CallBack call) {
		if (teamId == null) {
			Log.error ("GetTeamInfo 获取队伍信息队伍id不能为空");
			return;
		}
		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/get_team_info");
		kv.addValue ("fb_id", new ErlInt (FBid));
		kv.addValue ("team_id", new ErlString (teamId));

		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd.Equals("r_ok")) {
				ErlType erlMsg = kvmsg.getValue("msg");
				if(erlMsg is ErlString) {
					ErlString ss = (ErlString)kvmsg.getValue("msg");
					string SMsg = ss.getValueString();
					if(SMsg.Equals("no_suitable_team")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_no_team"));
						// When no team fits, the model creates one locally and the callback still
						// runs.
						GodTrialModel.inst.CreateTeam(FBid);
						if(call!=null) 
							call();
					}
					else if(SMsg.Equals("no_such_team")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_no_such_team"));
						GodTrialModel.inst.QuitTeam(FBid);
						GlobalEvent.dispatch(eEventName.GodTrialQuitTeam, FBid);
					}
					else if(SMsg.Equals("team_already_done")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_already_done"));
						// "team_already_done" replaces the stored team with an empty FBTeamInfo,
						// dropping the id and members.
						GodTrialModel.inst.mFBDatas[FBid].mTeam = new FBTeamInfo();
					}else if(SMsg.Equals("clear_time_limit")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
					}
				}
				else if(erlMsg is ErlArray) {
					ErlArray team = (ErlArray)kvmsg.getValue("msg");
					// String == compares values in C#, so any "0" string takes this path. The
					// reply's first element is then the team id, and the model records a plain
					// join.
					if(teamId == "0") {
						ReadTeamInfo(FBid, team);
						GodTrialModel.inst.JoinTeam(FBid);

					}else {
						ReadTeamInfo(FBid, team, teamId);
					}

					if(call!=null)
						call();
				}
			}
		});
	}

	//读取有队伍的队伍信息
	private void ReadTeamInfo(int fbid, ErlArray arr, string SpecifyTeamId = null) {
		FBTeamInfo teamInfo = new FBTeamInfo();
		int index = 0;
		ErlArray memberFhame, memberRange;
		if (SpecifyTeamId == null) {
			teamInfo.mTeamId = arr.Value[index++].getValueString();
			ErlArray members = (ErlArray) arr.Value[index]; 
			memberFhame = (ErlArray) members.Value[0];
			memberRange = (ErlArray) members.Value[1];
		}else {
			teamInfo.mTeamId = SpecifyTeamId;
			memberFhame = (ErlArray)arr.Value[0];
			memberRange = (ErlArray)arr.Value[1];
		}

		List<FBMember> items = ParseMemberInfo (memberFhame, teamInfo.mTeamId, false);
		items.AddRange (ParseMemberInfo (memberRange, teamInfo.mTeamId, true));
		// Ordering comes from FBMember's own comparison; the positions computed below depend on
		// this sorted order.
		items.Sort ();
		teamInfo.mMembers = items;
		
		for (int i = 0; i < items.Count; i++) {
			// The captain is whichever member has mPos 1; if none does, mCaptainName stays unset.
			if (items[i].mPos == 1) {
				teamInfo.mCaptainName = items[i].mName;
			}
			if (items[i].mID == UserInfoModel.inst.Uid) {
				// mUserPos is 1-based in the sorted list, so the local user at index 2 gets 3.
				// mIsReallyJoinTeam becomes true only if the user's uid appears among the members.
				teamInfo.mUserPos = i + 1;
				teamInfo.mIsReallyJoinTeam = true;
			}
		}

		GodTrialModel.inst.mFBDatas [fbid].mTeam = teamInfo;
	}

	//解释一队成员信息
	private List<FBMember> ParseMemberInfo(ErlArray membersErl, string teamId, bool isComplete) {

		RoleSkinModel roleSkinModel = RoleSkinModel.inst;

		StringBuilder builder = new StringBuilder ();

		List<FBMember> members = new List<FBMember> ();

		for (int i = 0; i < membersErl.Value.Length; i++) {
			FBMember member = new FBMember ();

			ErlArray oneMember = (ErlArray)membersErl.Value [i];
			if (oneMember.Value.Length == 3) {
				//老成员
				if ((oneMember.Value [0]).getValueString().Equals("npc")) {
					//npc成员
					string npcPos = (oneMember.Value [1]).getValueString();
					// A new random name is drawn on every parse of an unnamed NPC. It is then sent
					// back in the same "pos,name,level" format that the other NPC branch reads.
					string npcName = GameUtils.GetRandomRoleName ();
					ErlArray heroS = (ErlArray)oneMember.Value [2];
					for (int j = 0; j < heroS.Value.Length; j++) {
						ErlArray heroInfo = (ErlArray)heroS.Value [j];
						FBHeroInfo hero = new FBHeroInfo ();
						// DataAnalysisBy fills the hero from its first field through the ref
						// argument before level, rank and star are set.
						roleSkinModel.DataAnalysisBy ((heroInfo.Value [0]).getValueString (), ref hero);
						hero.mLevel = (heroInfo.Value [1]).getValueString ().ToInt ();
						hero.mRank = (heroInfo.Value [2]).getValueString ().ToInt ();
						hero.mStar = (heroInfo.Value [3]).getValueString ().ToInt ();
						member.mHeros.Add (hero);
					}

					if (oneMember.Value[0].getValueString().Equals("npc")) {
						//拼装npc数据准备发送到服务器
						if (builder.Length > 0)
							builder.Append (";");
						// Reads the first two heroes, so an unnamed NPC needs at least two.
						// Unity's integer Random.Range excludes its upper bound: heroes at 20 and
						// 25 give a level from 25 to 29.
						int maxLevel = Mathf.Max (member.mHeros [0].mLevel, member.mHeros [1].mLevel);
						int mLevel = UnityEngine.Random.Range (maxLevel, maxLevel + 5);
						builder.Append (npcPos + ",");
						builder.Append (npcName + ",");
						builder.Append (mLevel);

							//为成员赋值
						member.mName = npcName;
						member.mIcon = "1";
						member.mLevel = mLevel;
						member.mPos = npcPos.ToInt ();
					}
				}else {
					string npcInfo = oneMember.Value[0].getValueString();
					// The whole member object is replaced by the parsed one, and mPos from the
					// entry then overrides it.
					member = ParseNpcInfo(npcInfo);
					member.mPos = (oneMember.Value [1]).getValueString ().ToInt ();
					ErlArray heroS = (ErlArray)oneMember.Value [2];
					for (int j = 0; j < heroS.Value.Length; j++) {
						ErlArray heroInfo = (ErlArray)heroS.Value [j];
						FBHeroInfo hero = new FBHeroInfo ();
						roleSkinModel.DataAnalysisBy ((heroInfo.Value [0]).getValueString (), ref hero);
						hero.mLevel = (heroInfo.Value [1]).getValueString ().ToInt ();
						hero.mRank = (heroInfo.Value [2]).getValueString ().ToInt ();
						hero.mStar = (heroInfo.Value [3]).getValueString ().ToInt ();
						member.mHeros.Add (hero);
					}
				}
			}else {
				//新成员
				member.mID = oneMember.Value[0].getValueString();
				ErlArray roleInfo = (ErlArray)oneMember.Value[1];
				member.mName = roleInfo.Value[0].getValueString();
				member.mIcon = roleInfo.Value[1].getValueString();
				member.mLevel = roleInfo.Value[2].getValueString().ToInt();
				member.mPos = oneMember.Value[2].getValueString().ToInt();

				ErlArray heroS = (ErlArray)oneMember.Value [3];
				for (int j = 0; j < heroS.Value.Length; j++) {
					ErlArray heroInfo = (ErlArray)heroS.Value [j];
					FBHeroInfo hero = new FBHeroInfo ();
					roleSkinModel.DataAnalysisBy ((heroInfo.Value [0]).getValueString (), ref hero);
					hero.mLevel = (heroInfo.Value [1]).getValueString ().ToInt ();
					hero.mRank = (heroInfo.Value [2]).getValueString ().ToInt ();
					hero.mStar = (heroInfo.Value [3]).getValueString ().ToInt ();
					member.mHeros.Add (hero);
				}
			}

			// The caller decides isComplete per group: false for the first group, true for the
			// second.
			member.mIsComplete = isComplete;

			members.Add (member);
		}

		// All NPCs named in this call go out in one request joined by ';', such as
		// "2,NameA,27;3,NameB,31", tagged with the given team id.
		if (builder.Length > 0) {
			SendNpcInfo (teamId, builder.ToString(), null);
		}

		return members;
	}

	/// <summary>
	/// 加入队伍
	/// </summary>
	/// <param name="FBid">Fb identifier.</param>
	/// <param name="teamId">队伍id</param>
	/// <param name="heros">选择出战的英雄</param>
	/// <param name="call">回调函数</param>
	public void ReallyJoinTeam(int FBid, string teamId, string[] heros, CallBack call) {
		// Requires a team id and exactly two heroes, sent comma-joined as in CreateTeam.
		if (teamId == null || heros.Length != 2) {
			Log.error ("ReallyJoinTeam 参数错误");
			return;
		}
		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/join_team");

		kv.addValue ("fb_id", new ErlInt (FBid));
		kv.addValue ("team_id", new ErlString (teamId));
		kv.addValue ("array", new ErlString (heros [0] + "," + heros [1]));

		// The reply is always a string. An exact match with teamId means the join worked. Known
		// codes trigger recovery steps. Any other string is taken as the id of the team the server
		// placed the user in.
		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd.Equals("r_ok")) {
				ErlType erlMsg = kvmsg.getValue("msg");
				string SMsg = erlMsg.getValueString();
				if(SMsg.Equals("no_divine_team")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_no_divine_team"));
					// When no team exists, the user creates one with the same two heroes, and the
					// detail state becomes ReadyFight before the callback runs.
					CreateTeam(FBid, heros, delegate() {
						GodTrialModel.inst.mTeamDetailState = TeamDetailState.ReadyFight;
						if(call!=null) {
							call();
						}
					});
				}else if(SMsg.Equals("already_in_team")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_already_in_team"));
					GetTeamInfo(FBid, teamId, delegate() {
						GodTrialModel.inst.ReallyJoinTeam(FBid);
						if(call!=null) {
							call();
						}
					});
				}else if(SMsg.Equals("array_input_error")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_array_input_error"));
					GetTeamInfo(FBid, teamId, delegate() {
						// After "array_input_error" the model records only JoinTeam, not
						// ReallyJoinTeam as in the "already_in_team" case.
						GodTrialModel.inst.JoinTeam(FBid);
						if(call!=null) {
							call();
						}
					});
				}else if(SMsg.Equals("hero_sid_input_error")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("hero_sid_input_error"));
				}else if(SMsg.Equals("hero_sid_repet")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_hero_id_repeat"));
					GetTeamInfo(FBid, teamId, delegate() {
						// The team is refreshed first; fewer than 3 members means it still has
						// room. For example, 2 members leads to JoinTeam, while 3 leads to a
						// second lookup with "0".
						if(GodTrialModel.inst.mFBDatas[FBid].mTeam.mMembers.Count < 3) {
							GodTrialModel.inst.JoinTeam(FBid);
							if(call!=null) {
								call();
							}
						}else {
							// With "0", GetTeamInfo itself calls JoinTeam after parsing, before
							// this callback runs.
							GetTeamInfo(FBid, "0", delegate(){
								GodTrialModel.inst.JoinTeam(FBid);
								if(call!=null) {
									call();
								}
							});
						}
					});
				}else if(SMsg.Equals("clear_time_limit")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
				}else if(teamId == SMsg) {
					GodTrialModel.inst.ReallyJoinTeam(FBid);
					if(call!=null) {
						call();
					}
				}else { 
					//找着id到队伍不是我的队伍
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_enough_another_team"));
					// The stored team is cleared before the new id is fetched, so a failed fetch
					// leaves no stale members from the earlier team.
					GodTrialModel.inst.mFBDatas[FBid].mTeam = new FBTeamInfo();
					GetTeamInfo(FBid, SMsg, delegate() {
						if(GodTrialModel.inst.mFBDatas[FBid].mTeam.mMembers.Count < 3) {
							GodTrialModel.inst.JoinTeam(FBid);
							if(call!=null) {
								call();
							}
						}else {
							// In this fallback only the callback runs here; GetTeamInfo's "0" path
							// records the join.
							GetTeamInfo(FBid, "0", delegate(){
								if(call!=null) {
									call();
								}
							});
						}
					});
				}
			}
		});
	}

	/// <summary>
	/// 离开队伍
	/// </summary>
	/// <param name="FBid">Fb identifier.</param>
	/// <param name="call">Call.</param>
	public void QuitTeam(int FBid, CallBack call) {
		// The reply must be an ErlString, because it is cast directly. Only "ok" updates the model
		// and runs call; every other string only shows a tip.
		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/leave_team");
		kv.addValue ("fb_id", new ErlInt (FBid));

		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd.Equals("r_ok")) {
				ErlString erlMsg = (ErlString)kvmsg.getValue("msg");
				string SMsg = erlMsg.getValueString();
				if(SMsg.Equals("not_in_team")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("not_in_team"));
					return;
				}else if(SMsg.Equals("clear_time_limit")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
				}else if(SMsg.Equals("ok")) {
					//退出成功了
					GodTrialModel.inst.QuitTeam(FBid);
					if(call!=null)
						call();
				}else {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_quit_fail"));
				}
			}
		});
	}

	/// <summary>
	/// 队长踢人
	/// </summary>
	/// <param name="FBid">Fb identifier.</param>
	/// <param name="index">Index.</param>
	/// <param name="call">回调</param>
	public void KickPeople(int FBid, int index, CallBack call) {
		// index is sent unchanged to the server. The callback runs for any string reply that is
		// not one of the listed error codes. A non-string reply does nothing.
		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/kick_member");
		kv.addValue ("fb_id", new ErlInt (FBid));
		kv.addValue ("index", new ErlInt (index));

		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd.Equals("r_ok")) {
				if(kvmsg.getValue("msg") is ErlString) {
					ErlString erlMsg = (ErlString)kvmsg.getValue("msg");
					string SMsg = erlMsg.getValueString();
					if(SMsg.Equals("not_captain")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_not_cap"));
					}else if(SMsg.Equals("already_begin")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("already_begin_two"));
					}else if(SMsg.Equals("not_in_team")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("not_in_team"));
					}else if(SMsg.Equals("already_leave")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("already_leave"));
					}else if(SMsg.Equals("index_input_error")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("index_input_error"));
					}else if(SMsg.Equals("clear_time_limit")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
					}else {
						if(call!=null)
							call();
					}
				}
			}
		});
	}

	/// <summary>
	/// 发布组队公告
	/// </summary>
	/// <param name="FBid">Fb identifier.</param>
	/// <param name="channel">Channel.</param>
	/// <param name="call">回调</param>
	public void HelloWorld(int FBid, int channel, CallBack call) {
		// Posts a team announcement to a channel. Most error codes are shown raw rather than
		// localized. The callback runs on every "r_ok" reply, including error replies.
		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/team_board");
		kv.addValue ("fb_id", new ErlInt (FBid));
		kv.addValue ("channel", new ErlInt (channel));

		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd.Equals("r_ok")) {
				ErlString erlMsg = (ErlString)kvmsg.getValue("msg");
				string SMsg = erlMsg.getValueString();
				if(SMsg.Equals("not_in_army")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, "not_in_army");
				}else if(SMsg.Equals("error_channel")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, "error_channel");
				}else if(SMsg.Equals("not_captain")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, "not_captain");
				}else if(SMsg.Equals("not_in_team")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, "not_in_team");
				}else if(SMsg.Equals("clear_time_limit")) {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
				}

				if(call!=null)
					call();
			}
		});
	}

	/// <summary>
	/// 队长开始战斗
	/// </summary>
	/// <param name="call">Call.</param>
	public void Fight(int FBid, CallBack<ErlArray> call) {
		// A successful reply is [teamInfo, roleInfo]. The team is re-read with the stored team id,
		// so that id must be set: a null id would make ReadTeamInfo expect the layout with a
		// leading id. The second element goes to call as-is.
		ErlKVMessage kv = new ErlKVMessage ("/sgame/divine_test_port/divine_fight");
		kv.addValue ("fb_id", new ErlInt (FBid));

		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd.Equals("r_ok")) {
				ErlType erlMsg = kvmsg.getValue("msg");
				if(erlMsg is ErlString) {
					ErlString ss = (ErlString)kvmsg.getValue("msg");
					string SMsg = ss.getValueString();
					if(SMsg.Equals("clear_time_limit")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_time_limit"));
					}else if(SMsg.Equals("not_in_team")) {
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("not_in_team"));
					}
				}else if(erlMsg is ErlArray) {
					ErlArray arr = (ErlArray)erlMsg;
					ErlArray teamInfo = (ErlArray)arr.Value[0];

					ReadTeamInfo(FBid, teamInfo, GodTrialModel.inst.mFBDatas[FBid].mTeam.mTeamId);

					ErlArray roleInfoArr = (ErlArray)arr.Value[1];

					if(call!=null) 
						call(roleInfoArr);
				}
			}
		});
	}
}
