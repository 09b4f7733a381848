/*
 * Client side of the army boss feature: each public method builds an ErlKVMessage for one server
 * route, sends it with Access and records in MyType which request was made last. Most replies are
 * handled in Read, which branches on MyType. Read turns error strings into localized tip events,
 * writes parsed data into ArmyBossModel.inst and hands a result to the single stored callback
 * mCallBack. GetInitInfo and GetAllAward instead pass their own reply handler to Access and parse
 * the reply there. Because MyType and mCallBack each hold one value, Read interprets a reply
 * according to the request method that ran most recently.
 */
using System;
using System.Collections.Generic;

public class ArmyBossNet : GameNetBase
{
	/// <summary>
	/// Request kinds; Read picks its parsing branch from the value held in MyType.
	/// </summary>
	enum MyEnum
	{
		GetBossList,
		GetInitInfo,
		GetBossHp,
		Fight,
		GetAward,
		GetRankInfo,
		GetAllAward,
	}
	
	/// <summary>
	/// Callback of the request being waited on. Depending on MyType it receives a bool, an
	/// ArmyBossHpInfo, an ErlArray or a rank list, and Read clears it after any case that ends with
	/// break.
	/// </summary>
	private CallBack<object> mCallBack;
	
	private MyEnum MyType;
	
	/// <summary>
	/// Asks for the event end time and the boss list. Read clears bossIdDic, refills it through
	/// ReadBossList, and reports true only when the reply was an array.
	/// </summary>
	public void GetBossList(CallBack<object> _call)
	{
		ErlKVMessage message = new ErlKVMessage ("/sgame/army_boss_port/get_time_info");
		Access (message);
		mCallBack = _call;
		MyType = MyEnum.GetBossList;
	}

	public void GetInitInfo(CallBack<object> _call)
	{
		ErlKVMessage message = new ErlKVMessage ("/sgame/army_boss_port/get_info");
		
		// The reply is handled here rather than in Read, so this request stores no mCallBack.
		// _call gets true only when msg is an array that ReadInitInfo has parsed, and false for a
		// string such as "not_army".
		Access (message, (ErlKVMessage kvMsg) =>
		{
			bool result = false;
			ErlType msg = kvMsg.getValue("msg");
			if(msg is ErlString)
			{
				if(msg.getValueString().Equals("not_army"))
				{
				}
				else if(msg.getValueString().Equals("open_fun_condition"))
				{
				}
			}else if(msg is ErlArray)
			{
				ErlArray arr = (ErlArray)kvMsg.getValue("msg");
				
				ReadInitInfo(arr);
				
				result = true;
			}
			
			_call(result);
		});
		
		MyType = MyEnum.GetInitInfo;
	}
	
	/// <summary>
	/// index is sent as the boss id. The answer reaches the callback as an ArmyBossHpInfo, while
	/// error replies only raise tips and never call it.
	/// </summary>
	public void GetBossHp(int index, CallBack<object> _call)
	{
		ErlKVMessage message = new ErlKVMessage ("/sgame/army_boss_port/get_boss_hp");
		message.addValue ("id", new ErlInt (index));
		Access (message);
		mCallBack = _call;
		
		MyType = MyEnum.GetBossHp;
	}
	
	/// <summary>
	/// roles is passed through unchanged as one string under "array"; on success the callback
	/// receives the raw reply array.
	/// </summary>
	public void Fight(int bossIndex, string roles, CallBack<object> _call)
	{	
		ErlKVMessage message = new ErlKVMessage ("/sgame/army_boss_port/fight");
		message.addValue ("id", new ErlInt (bossIndex));
		message.addValue ("array", new ErlString (roles));
		Access (message);
		mCallBack = _call;
		
		MyType = MyEnum.Fight;
	}
	
	/// <summary>
	/// type is forwarded to the award route untouched; the callback gets true only when the reply
	/// is "ok".
	/// </summary>
	public void GetAward(int bossIndex, int type, CallBack<object> _call)
	{
		ErlKVMessage message = new ErlKVMessage ("/sgame/army_boss_port/award");
		message.addValue ("id", new ErlInt (bossIndex));
		message.addValue ("type", new ErlInt (type));
		
		Access (message);
		mCallBack = _call;
		
		MyType = MyEnum.GetAward;
	}
	
	/// <summary>
	/// Parses each element of the reply array into an AwardData and returns the list. Nothing is
	/// called when Cmd is not "r_ok", when msg is not an array, or when call is null.
	/// </summary>
	public void GetAllAward(int type, CallBack<List<AwardData>> call)
	{
		ErlKVMessage message = new ErlKVMessage("/sgame/army_boss_port/award_all");
		message.addValue("type", new ErlInt(type));
		Access(message,(ErlKVMessage kvmsg)=>{
			if(kvmsg.Cmd == "r_ok")
			{
				if(kvmsg.getValue("msg") is ErlArray)
				{
					if(call!=null)
					{
						ErlArray erlArray = kvmsg.getValue("msg") as ErlArray ;
						List<AwardData> ls = new List<AwardData>();
						for(int i=0; i<erlArray.Value.Length; i++)
						{
							AwardData data = new AwardData((ErlArray)erlArray.Value[i]);
							ls.Add(data);
						}
						call.Invoke(ls);
					}
				}
			}
		});
		MyType = MyEnum.GetAllAward;
	}
	
	/// <summary>
	/// The rank list comes back through ReadRankInfo, which calls the callback even when the reply
	/// holds no list.
	/// </summary>
	public void GetRankInfo(int bossIndex, CallBack<object> _call)
	{
		ErlKVMessage message = new ErlKVMessage ("/sgame/army_boss_port/rank");
		message.addValue ("id", new ErlInt (bossIndex));
		Access (message);
		mCallBack = _call;
		MyType = MyEnum.GetRankInfo;
	}
	
	/// <summary>
	/// Reads the "msg" value once, both as a typed value and in its string form, then branches on
	/// MyType. String checks such as "not_army" use eStr, while array branches cast eMsg.
	/// </summary>
	public override void Read(ErlKVMessage msg)
	{
		base.Read(msg);

		ErlType eMsg = msg.getValue("msg");
		string eStr = eMsg.getValueString();
		bool succeed = false;
		switch (MyType) {
		case MyEnum.GetBossList:

			if(eMsg is ErlString)
			{
				if(eStr.Equals("not_army"))
				{
				}
				else if(eStr.Equals("open_fun_condition"))
				{
				}
			}else if(eMsg is ErlArray)
			{
				ErlArray arr = (ErlArray)eMsg;
				ArmyBossModel.inst.bossIdDic.Clear();
				ReadBossList(arr);
				succeed = true;
			}
			
			if(mCallBack!=null)
				mCallBack (succeed);
			break;
		case MyEnum.GetBossHp:
			
			if(eMsg is ErlString)
			{
				if(eStr.Equals("not_army"))
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_not_army"));
				}
				else if(eStr.Equals("open_fun_condition"))
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_open_fun_condition"));
				}
			}else if(eMsg is ErlArray)
			{
				ErlArray arr = (ErlArray)eMsg;
				// A first element equal to the time-limit code means the second element is a
				// number of seconds. That number is formatted by Utils.SecondFormat with the
				// "h:m:s" pattern and inserted into the tip text.
				if(arr.Value[0].getValueString().Equals("army_boss_error_add_army_time"))
				{
					long time = arr.Value[1].getValueString().ToLong();
					string sTime = Utils.SecondFormat(time, "h:m:s");
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_open_fun_condition2", sTime));
				}
				else
				{
					ArmyBossHpInfo hpInfo = new ArmyBossHpInfo();

					// Element 0 is the current HP and element 1 the maximum, both parsed as long.
					hpInfo.currentHp = arr.Value[0].getValueString().ToLong();
					hpInfo.maxHp = arr.Value[1].getValueString().ToLong();

					if(mCallBack!=null)
						mCallBack (hpInfo);
				}
			}
			
			break;
		case MyEnum.Fight:
			
			// kill_boss and not_time return straight away, so the callback is not invoked for them
			// and the reset at the end of Read is not reached.
			if(eStr.Equals("kill_boss"))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_bossIsDie"));
				return;
			}
			else if(eStr.Equals("not_time"))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_not_time"));
				return;
			}
			else
			{
				// Any other reply is treated as an array. The same time-limit code as in GetBossHp
				// raises a tip and returns; otherwise the whole array goes to the callback.
				ErlArray arr = (ErlArray)eMsg;
				if(arr.Value[0].getValueString().Equals("army_boss_error_add_army_time"))
				{
					long time = arr.Value[1].getValueString().ToLong();
					string sTime = Utils.SecondFormat(time, "h:m:s");
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_open_fun_condition2", sTime));
					return;
				}
				
				if (mCallBack != null)
					mCallBack (eMsg as ErlArray);
			}
			break;
		case MyEnum.GetAward:
			
			// Each known failure code maps to its own localized tip. Whatever the reply, the
			// callback then receives succeed, which is true only for "ok".
			if(eStr.Equals("ok"))
				succeed = true;
			else if(eStr.Equals("open_fun_condition"))
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_open_fun_condition"));
			else if(eStr.Equals("not_kill_boss"))
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_not_kill_boss"));
			else if(eStr.Equals("already_award"))
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_already_award"));
			else if(eStr.Equals("Army_boss_not_bleed"))
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_not_bleed"));
			else if(eStr.Equals("error_award_id"))
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_error_award_id"));
			else if(eStr.Equals("mail_award"))
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_mail_award"));
			
			mCallBack (succeed);
			
			break;
		case MyEnum.GetRankInfo:
			
			if(eStr.Equals("not_army"))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_not_army"));
			}else if(eStr.Equals("open_fun_condition"))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_open_fun_condition"));
			}
			
			// A reply that is not an ErlList, including the two error strings above, gives the
			// callback an empty rank list.
			if(eMsg is ErlList)
				ReadRankInfo((ErlList)eMsg);
			else
				ReadRankInfo(null);
			break;
		}
		
		// Reached after every case that ends in break, so a callback is dropped once its reply is
		// handled and a later Read without a new request finds no callback.
		mCallBack = null;
	}
	
	/// <summary>
	/// Each list entry is an array of user id, name, damage, icon and experience. The level is
	/// derived from experience using UserConfig, and rank is the 1-based position in the server's
	/// order, so the third entry gets rank 3.
	/// </summary>
	private void ReadRankInfo(ErlList _list)
	{
		MyList<RankData> dh = new MyList<RankData>();
		
		if(_list != null)
		{
			var config = Config.getConfig<UserConfig>();
			for(int i = 0; i < _list.Value.Length; i ++)
			{
				ErlArray arr = _list.Value[i] as ErlArray;
				RankData rd = new RankData();
				rd.userId = arr.Value[0].getValueString();
				rd.userName = arr.Value[1].getValueString();
				rd.hurt = Utils.StrToLong(arr.Value[2].getValueString());
				rd.userIcon = Utils.StrToInt(arr.Value[3].getValueString());
				rd.userLv = GameUtils.expToLv(config, Utils.StrToLong(arr.Value[4].getValueString()));
				rd.rank = i + 1;
				dh.Add(rd);
			}
		}
		if(mCallBack!=null)
			mCallBack (dh);
	}
	
	/// <summary>
	/// Element 0 is the end time. Element 1 holds [id, value] pairs stored in bossIdDic by integer
	/// id; writing through the indexer lets a repeated id overwrite the earlier one. The caller
	/// clears the dictionary first.
	/// </summary>
	private void ReadBossList(ErlArray data)
	{
		ArmyBossModel.inst.endTime = Utils.StrToLong(data.Value[0].getValueString());
		ErlArray bossList = data.Value[1]as ErlArray;
		
		if(bossList!=null && bossList.Value.Length!=0)
		{
			for (int i = 0; i < bossList.Value.Length; i++) {
				ErlArray boss = bossList.Value[i] as ErlArray;
				ArmyBossModel.inst.bossIdDic[Utils.StrToInt(boss.Value[0].getValueString())] = boss.Value[1].getValueString();
			}
		}
	}
	
	/// <summary>
	/// Relies on a fixed positional layout of at least 21 elements: counts and damage totals, two
	/// army records, global damage and rank, then several collections. Each collection is cleared
	/// before it is refilled, so a reply replaces the model state rather than merging into it.
	/// </summary>
	private void ReadInitInfo(ErlArray data)
	{
		ArmyBossModel.inst.remainCount = Utils.StrToInt(data.Value[0].getValueString());
		ArmyBossModel.inst.localSumDamage = Utils.StrToLong(data.Value[1].getValueString());
		ArmyBossArmyInfo tempArmy = default(ArmyBossArmyInfo);
		// Elements 2 to 6 describe the player's own army: name, head, experience, kill count and
		// damage.
		tempArmy.name = data.Value[2].getValueString();
		tempArmy.head = data.Value[3].getValueString();
		tempArmy.exp = Utils.StrToLong(data.Value[4].getValueString());
		tempArmy.killCount = Utils.StrToInt(data.Value[5].getValueString());
		tempArmy.damage = Utils.StrToLong(data.Value[6].getValueString());
		ArmyBossModel.inst.meArmy = tempArmy;
		
		// Reset before reuse so the rival record starts from default values. Elements 7 to 11
		// follow the same order as the own army, and a rival name of "[]" is stored as an empty
		// string.
		tempArmy = default(ArmyBossArmyInfo);
		tempArmy.name = data.Value[7].getValueString();
		if (tempArmy.name.Equals("[]"))
			tempArmy.name = string.Empty;
		tempArmy.head = data.Value[8].getValueString();
		tempArmy.exp = Utils.StrToLong(data.Value[9].getValueString());
		tempArmy.killCount = Utils.StrToInt(data.Value[10].getValueString());
		tempArmy.damage = Utils.StrToLong(data.Value[11].getValueString());
		ArmyBossModel.inst.rivalArmy = tempArmy;
		
		ArmyBossModel.inst.globleSumDamage = Utils.StrToLong(data.Value[12].getValueString());
		ArmyBossModel.inst.rank = Utils.StrToInt(data.Value[13].getValueString());
		
		ArmyBossModel.inst.bossHpDic.Clear();
		// Element 14 holds [boss id, hp] pairs; if it is not an array or is empty, the dictionary
		// stays empty after the clear.
		ErlArray temparr = data.Value[14]as ErlArray;
		if(temparr!=null && temparr.Value.Length!=0)
		{
			for (int i = 0; i < temparr.Value.Length; i++) {
				ErlArray erl = temparr.Value[i] as ErlArray;
				ArmyBossModel.inst.bossHpDic[Utils.StrToInt(erl.Value[0].getValueString())] = Utils.StrToInt(erl.Value[1].getValueString());
			}
		}
		
		ArmyBossModel.inst.alreadyGetKillAwardDic.Clear();
		// Elements 15, 16 and 17 list awards already taken: [id, value] pairs, integer ids and
		// string ids respectively.
		temparr = data.Value[15]as ErlArray;
		if(temparr!=null && temparr.Value.Length!=0)
		{
			for (int i = 0; i < temparr.Value.Length; i++) {
				ErlArray erl = temparr.Value[i] as ErlArray;
				ArmyBossModel.inst.alreadyGetKillAwardDic.Add(Utils.StrToInt(erl.Value[0].getValueString()), Utils.StrToInt(erl.Value[1].getValueString()));
			}
		}
		
		ArmyBossModel.inst.alreadyGetFirstKillAwardList.Clear();
		temparr = data.Value[16]as ErlArray;
		if(temparr!=null && temparr.Value.Length!=0)
		{
			for (int i = 0; i < temparr.Value.Length; i++) {
				ArmyBossModel.inst.alreadyGetFirstKillAwardList.Add(Utils.StrToInt(temparr.Value[i].getValueString()));
			}
		}
		
		ArmyBossModel.inst.alreadyGetDamageAwardList.Clear();
		temparr = data.Value[17]as ErlArray;
		if(temparr!=null && temparr.Value.Length!=0)
		{
			for (int i = 0; i < temparr.Value.Length; i++) {
				ArmyBossModel.inst.alreadyGetDamageAwardList.Add(temparr.Value[i].getValueString());
			}
		}
		
		ArmyBossModel.inst.damageMsgInfoList.Clear();
		ErlList damageList = null;
		// Element 18 is read only when it is an ErlList. Each entry is time, player name, boss
		// index and damage, and entries are handed to AddDamageMsg one at a time.
		if ((data.Value[18] is ErlList))
			damageList = data.Value[18] as ErlList;
		if(damageList!=null && damageList.Value.Length!=0)
		{
			for (int j = 0; j < damageList.Value.Length; j++) {
				ErlArray erla = damageList.Value[j] as ErlArray;
				ArmyBossDamageMsg msg = new ArmyBossDamageMsg();
				msg.time = Utils.StrToLong(erla.Value[0].getValueString());
				msg.playerName = erla.Value[1].getValueString();
				msg.bossIndex = Utils.StrToInt(erla.Value[2].getValueString());
				msg.damage = Utils.StrToLong(erla.Value[3].getValueString());
				ArmyBossModel.inst.AddDamageMsg(msg);
			}
		}

		ArmyBossModel.inst.maxBattleCount = Utils.StrToInt(data.Value[19].getValueString());
		ArmyBossModel.inst.roleBattleRecordDic.Clear();
		// Unless it is an ErlNullList, element 20 maps a role key to an integer count; element 19
		// before it is the maximum battle count.
		if (!(data.Value[20] is ErlNullList)) {
			ErlList recordList = data.Value[20] as ErlList;
			for (int k = 0; k < recordList.Value.Length; k++) {
				ErlArray erl = recordList.Value[k] as ErlArray;
				ArmyBossModel.inst.roleBattleRecordDic[erl.Value[0].getValueString()] = Utils.StrToInt(erl.Value[1].getValueString());
			}
		}
	}
}
