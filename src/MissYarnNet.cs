/*
 * Sends the board-game activity's requests to the server and writes the replies into the shared
 * MissYarnModel singleton. ReadInfo parses a two-part info tuple into reward tables, dice purchase
 * and recovery data and the player's current state, then raises MissYarnTimeUpdate. Each request
 * method stores its callback in a field and sends a message through Access; most of them also add
 * the model's pathCount_Net as "after". Each reply handler acts only on an "r_ok" reply, updates
 * the model or builds a result, then invokes the stored callback once and clears it. Question
 * edits the model.triggerAward that TriggerEvent built, so a Questions event must come first.
 */
using System;
using System.Collections.Generic;

public class MissYarnNet : GameNetBase
{
	/// <summary>
	/// Shared by TriggerEvent, Question, UseSkill and BuyDice, so a second such request sent before
	/// the first reply replaces the earlier callback.
	/// </summary>
	private CallBack mCallBack;
	private CallBack mRankCallBack;
	private CallBack mMapCallBack;
	private CallBack<int> mCallBackInt;
	private CallBack<ErlArray> mFightCall;
	/// <summary>
	/// Shared by BuyBox and GetMoveAward; it receives the parsed reward list, and BuyBox may pass
	/// null.
	/// </summary>
	private CallBack<List<AwardData>> mBuyCall;

	/// <summary>
	/// 更新基础信息
	/// </summary>
	public void ReadInfo (ErlArray root, ActivityData act)
	{
		// root.Value[0] holds the configuration sections at indexes 8 to 12; root.Value[1] holds
		// the player's state and is read further down.
		ErlArray array = root.Value [0] as ErlArray;
		MissYarnModel model = MissYarnModel.inst;
		// Each section is cleared before it is parsed, so a repeated ReadInfo replaces data rather
		// than appending, and a section whose slot is not a list stays empty.
		model.ClearDistance ();
		if (array.Value [8] is ErlList) 
		{
			ErlList distanceList = array.Value [8] as ErlList;
			for (int i = 0; i < distanceList.Value.Length; i++) 
			{
				ErlArray detail = distanceList.Value [i] as ErlArray;
				MYDistanceData distanceData = new MYDistanceData ();
				// Each entry has the shape {target, [award, ...]}, and detail is reused to walk
				// the award array.
				distanceData.target=detail.Value [0].getValueString().ToInt ();
				detail=detail.Value[1] as ErlArray;

				for (int j = 0; j < detail.Value.Length; j++)
				{
					distanceData.getList.Add(new AwardData(detail.Value [j] as ErlArray));
				}
				model.AddToDistance(distanceData);
			}
		}

		model.CleraRank ();
		if (array.Value [9] is ErlList) 
		{
			int smallRank=0;
			ErlList rankList = array.Value [9] as ErlList;
			for (int i = 0; i < rankList.Value.Length; i++) 
			{
				ErlArray detail = rankList.Value [i] as ErlArray;
				MYRankData rankData = new MYRankData ();
				rankData.rank=detail.Value [0].getValueString().ToInt();

				// Builds a range label from the previous threshold, assuming the entries arrive in
				// ascending order; for ranks 1, 3 and 10 the labels are "1", "2~3" and "4~10".
				if(rankData.rank-smallRank>1)
					rankData.rankStr=string.Format("{0}~{1}",smallRank+1,rankData.rank);
				else
					rankData.rankStr=rankData.rank.ToString();
				smallRank=rankData.rank;

				detail=detail.Value[1] as ErlArray;
				for (int j = 0; j < detail.Value.Length; j++)
				{
					rankData.getList.Add(new AwardData(detail.Value [j] as ErlArray));
				}
				
				model.AddToRank(rankData);
			}
		}

		model.maxBuyDic.Clear ();
		if (array.Value [10] is ErlArray) 
		{
			ErlArray diceArray = array.Value[10] as ErlArray;
			for (int i = 0; i < diceArray.Value.Length; i++) 
			{
				ErlArray da = diceArray.Value[i] as ErlArray;
				// Dictionary.Add throws if the same key appears twice in this section.
				model.maxBuyDic.Add(da.Value[0].getValueString().ToInt(),da.Value[1].getValueString().ToInt());
			}
		}

		model.ClearBuyDice ();
		if (model.buyMaxCount > 0) 
		{
			// Read only when model.buyMaxCount is positive; each price entry becomes one purchase
			// item worth one die.
			ErlArray list = array.Value [11] as ErlArray;
			for (int i = 0; i < list.Value.Length; i++) 
			{
				MYBuyDiceData data = new MYBuyDiceData();
				data.rmbCount=list.Value[i].getValueString().ToInt();
				data.diceCount=1;
				model.AddToBuyDice(data);
			}
		}

		model.RecoveryDiceClear ();
		if (array.Value [12] is ErlList) 
		{
			ErlList recoveryDiceList = array.Value [12] as ErlList;
			// Trigger values are anchored to today's midnight, taken from STime.getNowDateTime(0),
			// when they are passed to SetTriggerTime.
			System.DateTime dtNow = STime.getNowDateTime (0);
			System.DateTime dtZero=new System.DateTime(dtNow.Year,dtNow.Month,dtNow.Day,0,0,0);
			for (int i = 0; i < recoveryDiceList.Value.Length; i++) 
			{
				ErlArray detail = recoveryDiceList.Value [i] as ErlArray;
				MYRecoveryDiceData rdata=new MYRecoveryDiceData();
				rdata.SetTriggerTime(detail.Value[0].getValueString().ToInt(),dtZero);
				rdata.diceCount=detail.Value[1].getValueString().ToInt();
				model.AddToRecoveryDice(rdata);
			}
		}

		// The second part has the shape {rankCount, state}, where state holds indexes 0 to 8.
		array = root.Value [1] as ErlArray;
		model.rankCount = array.Value [0].getValueString().ToInt ();
		//数据
		array = array.Value [1] as ErlArray;
		model.diceCount = array.Value [0].getValueString().ToInt ();
		//活动开始时间戳
		long start = array.Value [1].getValueString().ToLong ();
		//恢复次数信息
		if (model.GetRecoveryDiceCount () > 0) 
		{
			// Runs only when recovery entries were loaded from section 12 above, so that section
			// has to be parsed before this check.
			System.DateTime time = Utils.UnixTimeToDateTime(start);
			model.CheckRecoveryDiceState(time);
		}
		model.skillCount = array.Value [2].getValueString().ToInt ();
		model.buyCount = array.Value [3].getValueString().ToInt ();


		model.moveCount = array.Value [4].getValueString().ToInt ();
		model.MaxMoveCount = array.Value [5].getValueString().ToInt ();
		//超级buff
		model.ClearBuff ();
		if (array.Value [6] is ErlList) 
		{
			ErlList superBuff = array.Value[6] as ErlList;
			for (int i = 0; i < superBuff.Value.Length; i++) 
			{
				MYBuffData data=new MYBuffData();
				ErlArray da = superBuff.Value [i] as ErlArray;
				data.buffType = (MYEventData.EventType)da.Value[0].getValueString().ToInt();
				data.num = da.Value[1].getValueString().ToInt();
				model.AddToBuff(data);
			}
		}

		// A zero or negative value maps to EventType.None rather than being cast.
		int triggerType = array.Value [7].getValueString().ToInt ();
		if (triggerType > 0)
			model.lastTriggerType = (MYEventData.EventType)triggerType;
		else
			model.lastTriggerType = MYEventData.EventType.None;

		// Each value is handed to CheckBuyDice after the purchase items have been rebuilt above.
		ErlArray buyArray=array.Value[8] as ErlArray;
		for(int i=0;i<buyArray.Value.Length;i++)
		{
			model.CheckBuyDice(buyArray.Value[i].getValueString().ToInt());
		}

		//活动信息
		model.SetActivity (act);
		// Dispatched only after the activity is set, so listeners see a fully updated model.
		GlobalEvent.dispatch (eEventName.MissYarnTimeUpdate);
        
	}
		
	/// <summary>
	/// 获取路图信息
	/// </summary>
	public void GetMap(int actSid,CallBack callback)
	{
		mMapCallBack = callback;
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/get_saori_info");
		message.addValue ("active_sid", new ErlInt (actSid));
		// Sends the model's current pathCount_Net; every other request except GetMoveAward sends
		// it too.
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, GetMapCallBack);
	}
	private void GetMapCallBack (ErlKVMessage msg)
	{
		// Any reply other than r_ok leaves the model untouched and keeps mMapCallBack stored.
		if (msg.Cmd.Equals ("r_ok")) 
		{
			MissYarnModel model=MissYarnModel.inst;
			//路图信息
			model.ClearEvent();
			// Saves the previous MaxMoveCount before the path events are rebuilt from
			// msg.Value[1].
			model.OldMaxMoveCount=model.MaxMoveCount;
			ErlArray array = msg.Value [1] as ErlArray;
			for(int i=0;i<array.Value.Length;i++)
			{
				MYEventData data=new MYEventData(array.Value[i] as ErlArray);
				model.AddToEvent(data);
			}

			if (mMapCallBack != null) 
			{
				mMapCallBack ();
				mMapCallBack = null;
			}
		}
	}

	/// <summary>
	/// 玩家掷骰子
	/// </summary>
	public void Play(int actSid,CallBack<int> callback)
	{
		mCallBackInt=callback;
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/roll_saori_go");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, PlayCallBack);
	}
	private void PlayCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			// The roll result must arrive as an ErlByte; any other type is dropped and the
			// callback stays stored.
			if (msg.Value [1] is ErlByte) 
			{
				if (mCallBackInt != null) 
				{
					ErlByte array=(ErlByte)msg.Value[1];
					mCallBackInt(array.Value);
					mCallBackInt = null;
				}
			}
		}
	}

	/// <summary>
	/// 触发事件
	/// </summary>
	public void TriggerEvent(int actSid,CallBack callBack)
	{
		mCallBack = callBack;
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/event_saori_go_act");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, TriggerEventCallBack);
	}
	private void TriggerEventCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			if (msg.Value [1] is ErlArray) 
			{
				MissYarnModel model=MissYarnModel.inst;
				ErlArray array = msg.Value [1] as ErlArray;
				// The reply has the shape {type, payload, extra}, and the payload layout depends
				// on the type.
				MYEventData.EventType type=(MYEventData.EventType)array.Value[0].getValueString().ToInt();
				MYEventData data=new MYEventData(type);
				ErlArray childArray;
				switch(type)
				{
				case MYEventData.EventType.None:{}break;
				case MYEventData.EventType.TriggerFight:{}break;
				case MYEventData.EventType.Questions:{
						childArray=array.Value[1] as ErlArray;
						ErlArray qa=childArray.Value[0] as ErlArray;
						MYQuesData question=new MYQuesData();
						// The server's answer index is 1-based and is stored 0-based; for example,
						// a 2 becomes 1.
						question.trueIndex=qa.Value[1].getValueString().ToInt()-1;
						// qa now has the shape {question text, answer1, answer2, ...}, so the
						// answers start at index 1.
						qa=qa.Value[0] as ErlArray;
						//问题
						question.question=qa.Value[0].getValueString();
						//回答
						for(int i=1;i<qa.Value.Length;i++)
						{
							question.answerList.Add(qa.Value[i].getValueString());
						}

						qa=childArray.Value[1] as ErlArray;
						data.allQuesCount=qa.Value[0].getValueString().ToInt();
						data.correctQuesCount=qa.Value[1].getValueString().ToInt();
						data.errorQuesCount=qa.Value[2].getValueString().ToInt();
						// keyValue[1] takes the third reply element; QuestionCallBack later
						// overwrites it when the reply carries a single byte.
						data.keyValue=new int[2];
						data.keyValue[0]=1;
						data.keyValue[1]=array.Value[2].getValueString().ToInt();
						data.question=question;
					}break;
				case MYEventData.EventType.SaintsAid:
				// These events add a buff with num 1 to the model and give the event data no
				// awards.
				case MYEventData.EventType.EnemyAttack:{
						MYBuffData buff=new MYBuffData();
						buff.buffType=type;
						buff.num=1;
						model.AddToBuff(buff);
					}break;
					
				case MYEventData.EventType.Lucky:
				case MYEventData.EventType.BadLuck:
				case MYEventData.EventType.FierceDog:
				case MYEventData.EventType.DeliciousLunch:{
						data.keyValue=new int[1];
						// These four types carry one number in the payload, stored as keyValue[0].
						data.keyValue[0]=array.Value[1].getValueString().ToInt();
					}break;
					
				case MYEventData.EventType.PayChest:{
						//付费宝箱
						MYBoxData box=new MYBoxData();
						// The payload has the shape {buyCount, {maxBuyCount, [{old, new,
						// [awards]}, ...]}}, and the prices are summed; entries (100, 80) and (50,
						// 40) give oldRmb 150 and newRmb 120.
						childArray=array.Value[1] as ErlArray;
						box.buyCount=childArray.Value[0].getValueString().ToInt();
						childArray=childArray.Value[1] as ErlArray;
						box.maxBuyCount=childArray.Value[0].getValueString().ToInt();
						ErlList list;
						ErlList outList=childArray.Value[1] as ErlList;
						for(int i=0;i<outList.Value.Length;i++)
						{
							childArray=outList.Value[i] as ErlArray;
							box.oldRmb+=childArray.Value[0].getValueString().ToInt();
							box.newRmb+=childArray.Value[1].getValueString().ToInt();

							list=childArray.Value[2] as ErlList;
							for(int j=0;j<list.Value.Length;j++)
							{
								box.buyList.Add(new AwardData(list.Value[j] as ErlArray));
							}
						}
						model.boxAward=box;
					}break;
					
				case MYEventData.EventType.RandomAward:
					case MYEventData.EventType.FixAward:{
						//奖励
						childArray=array.Value [1] as ErlArray;
						// The dice count becomes a YarnDice award only when it is positive, and
						// the item awards follow it.
						int diceCount=childArray.Value[0].getValueString().ToInt();
						if(diceCount>0)
						{
							data.AddToAward(new AwardData(Def.GoodsResType.YarnDice,diceCount));
						}
						
						childArray=childArray.Value[1] as ErlArray;
						for(int i=0;i<childArray.Value.Length;i++)
						{
							data.AddToAward(new AwardData(childArray.Value[i] as ErlArray));
						}
					}break;
				}
				// Replaced for every event type, including None and TriggerFight, which leave the
				// data without awards.
				model.triggerAward=data;
				if (mCallBack != null) 
				{
					mCallBack ();
					mCallBack = null;
				}
			}
		}
	}

    /// <summary>
    /// 战斗结果协议发送
    /// </summary>
    public void OnFight(int actSid, string fightRole, CallBack<ErlArray> callBack)
    {
        mFightCall = callBack;
        // Uses the same route as TriggerEvent with an extra "array" string; the reply array goes
        // unparsed to mFightCall and the model is not changed.
        ErlKVMessage message = new ErlKVMessage("/sgame/active_saorigo_port/event_saori_go_act");
        message.addValue("active_sid", new ErlInt(actSid));
        message.addValue("array", new ErlString(fightRole));
        message.addValue("after", new ErlInt(MissYarnModel.inst.pathCount_Net));
        Access(message, OnFightCallBack);
    }
    private void OnFightCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (msg.Value[1] is ErlArray)
            {
                ErlArray array = msg.Value[1] as ErlArray;
                if (mFightCall != null)
                {
                    mFightCall(array);
                    mFightCall = null;
                }
            }
        }
    }

	/// <summary>
	/// 发送答案
	/// </summary>
	public void Question(int actSid,int index,CallBack callback)
	{
		mCallBack = callback;
		// Shares its route with BuyBox; "answer" carries the chosen index here, while BuyBox sends
		// "num".
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/event_saori_go_react");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("answer", new ErlInt (index));
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, QuestionCallBack);
	}
	private void QuestionCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			MissYarnModel model=MissYarnModel.inst;
			ErlArray array = msg.Value [1] as ErlArray;
			//正确与错误都会发来这
			ErlArray array1 = array.Value [1] as ErlArray;
			
			// Clears the awards on the event built by TriggerEvent, so this handler needs keyValue
			// of length two and a set question from a Questions event.
			model.triggerAward.ClearAward();
			ErlArray childArray = array1.Value [0] as ErlArray;
			if (childArray.Value.Length != 0) 
			{
				for(int i=0;i<childArray.Value.Length;i++)
				{
					model.triggerAward.AddToAward(new AwardData(childArray.Value[i] as ErlArray));
				}
			}
			
			if (array1.Value [1] is ErlByte) 
			{
				// A byte replaces the value that TriggerEventCallBack stored from the third
				// element.
				model.triggerAward.keyValue[1]=array1.Value[1].getValueString().ToInt();
			}
			else if(array1.Value [1] is ErlArray){
				MYQuesData question=model.triggerAward.question;
				childArray=array1.Value [1] as ErlArray;
				// The next question overwrites the current MYQuesData in place, with the same
				// 1-based to 0-based conversion.
				question.trueIndex=childArray.Value[1].getValueString().ToInt()-1;
				//问题
				childArray=childArray.Value[0] as ErlArray;
				question.question=childArray.Value[0].getValueString();
				question.answerList.Clear();
				for(int i=1;i<childArray.Value.Length;i++)
				{
					question.answerList.Add(childArray.Value[i].getValueString());
				}
			}
			
			if (mCallBack != null) 
			{
				mCallBack ();
				mCallBack = null;
			}
		}
	}

	/// <summary>
	/// 购买礼物
	/// </summary>
	public void BuyBox(int actSid,int cout,CallBack<List<AwardData>> callback)
	{
		mBuyCall = callback;
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/event_saori_go_react");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("num", new ErlInt (cout));
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, BuyBoxCallBack);
	}
	private void BuyBoxCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			if (msg.Value [1] is ErlArray) 
			{
				List<AwardData> list=new List<AwardData>();
				ErlArray array = msg.Value [1] as ErlArray;
				// An array reply carries its awards at index 1 of the nested array; a plain "ok"
				// calls back with null; anything else keeps the callback stored.
				if(array.Value[1] is ErlArray)
				{
					array=array.Value[1] as ErlArray;
					array=array.Value[1] as ErlArray;
					for(int i=0;i<array.Value.Length;i++)
					{
						list.Add(new AwardData(array.Value[i] as ErlArray));
					}
					
					if (mBuyCall != null) 
					{
						mBuyCall (list);
						mBuyCall = null;
					}
				}
				else if(array.Value[1].getValueString().Equals("ok"))
				{
					if (mBuyCall != null) 
					{
						mBuyCall (null);
						mBuyCall = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// 使用骰子
	/// </summary>
	public void UseSkill(int actSid,int type,int count,CallBack callBack)
	{
		mCallBack = callBack;
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/skill_saori_go");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("type", new ErlInt (type));
		message.addValue ("move", new ErlInt (count));
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, UseSkillCallBack);
	}
	private void UseSkillCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			ErlType error=msg.Value [1] as ErlType;
			// The callback runs only on an "ok" reply, and this handler does not update the model.
			if(error.getValueString().Equals("ok"))
			{
				if (mCallBack != null) 
				{
					mCallBack ();
					mCallBack = null;
				}
			}
		}
	}
	/// <summary>
	/// 联动榜
	/// </summary>
	public void GetRank(int actSid,CallBack callBack)
	{
		mRankCallBack = callBack;
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/get_rank_saori_go");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, GetRankCallBack);
	}
	private void GetRankCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			MissYarnModel model=MissYarnModel.inst;
			// The top list is rebuilt on each r_ok reply, and model.rankCount is refreshed as
			// well.
			model.CleraSmallRank();
			ErlArray array = msg.Value[1] as ErlArray;
			//玩家名次
			model.rankCount=array.Value[0].getValueString().ToInt();
			//名次信息
			ErlArray childArray;
			if(array.Value[1] is ErlList)
			{
				ErlList list=array.Value[1] as ErlList;
				for(int i=0;i<list.Value.Length;i++)
				{
					MYRankData rData=new MYRankData();
					childArray=list.Value[i] as ErlArray;
					// The rank comes from the list position rather than from the server, so the
					// third entry gets rank 3.
					rData.rank=i+1;
					rData.Uid=childArray.Value[0].getValueString();
					rData.name=childArray.Value[1].getValueString();
					rData.icon=childArray.Value[2].getValueString();
					rData.lv=StringKit.toInt(childArray.Value[3].getValueString());
					rData.vip=StringKit.toInt(childArray.Value[4].getValueString());
					rData.count=StringKit.toInt(childArray.Value[5].getValueString());
					model.AddToSmallRank(rData);
				}
			}
			
			if (mRankCallBack != null) 
			{
				mRankCallBack ();
				mRankCallBack = null;
			}
		}
	}

	/// <summary>
	/// 货币换骰子
	/// </summary>
	public void BuyDice(int actSid,int num,CallBack callBack)
	{
		mCallBack = callBack;
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/buy_dice_saori_go");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("num", new ErlInt (num));
		message.addValue ("after", new ErlInt (MissYarnModel.inst.pathCount_Net));
		Access (message, BuyDiceCallBack);
	}
	private void BuyDiceCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			ErlType error=msg.Value [1] as ErlType;
			// The dice and currency counts are not changed here; the caller is only notified on
			// "ok".
			if(error.getValueString().Equals("ok"))
			{
				if (mCallBack != null) 
				{
					mCallBack ();
					mCallBack = null;
				}
			}
		}
	}
	/// <summary>
	/// 领取移动第N格奖励
	/// </summary>
	public void GetMoveAward(int actSid,int num,CallBack<List<AwardData>> callBack)
	{
		mBuyCall = callBack;
		// Unlike the other requests, this one sends no "after" value.
		ErlKVMessage message = new ErlKVMessage ("/sgame/active_saorigo_port/range_award_saori_go");
		message.addValue ("active_sid", new ErlInt (actSid));
		message.addValue ("index", new ErlInt (num));
		Access (message, GetMoveAwardCallBack);
	}
	private void GetMoveAwardCallBack (ErlKVMessage msg)
	{
		if (msg.Cmd.Equals ("r_ok")) 
		{
			ErlArray array = msg.Value [1] as ErlArray;
			// The as-cast gives null for a reply that is not an array, so this test skips such
			// replies and keeps the callback.
			if(array is ErlArray)
			{
				array=msg.Value [1] as ErlArray;
				List<AwardData> list=new List<AwardData>();
				for(int i=0;i<array.Value.Length;i++)
				{
					list.Add(new AwardData(array.Value[i] as ErlArray));
				}
				if (mBuyCall != null) 
				{
					mBuyCall (list);
					mBuyCall = null;
				}
			}
		}
	}
}
