/*
 * Wraps the cloak ("cloth") server requests: making, strengthening, evolving and starring parts,
 * make conditions, activation and level fights. It also reads a role's cloak data into ClothModel.
 * Most request methods set requestType and one callback field before Access. The Read override
 * then switches on requestType to decode "msg" and pick which callback to fire, so a reply is read
 * according to the last request sent. One-key evolution instead hands its own handler to Access,
 * and PraseRoleStoleData parses data given by the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoleNet : GameNetBase
{
	public StoleNet()
	{
		// The fight route is made the only entry of ReconnectAutoAccessList.
		StoleNet expr_11 = this;

		HashSet<string> hashSet = new HashSet<string>();
		hashSet.Add("/sgame/cloth/fight");
		expr_11.ReconnectAutoAccessList = hashSet;
	}

	public void RequestStolePartAutoEvolution(string clothsid, string sid, string num, StoleOneKeyData data, CallBack<ErlKVMessage> onEvolutionBack)
	{
		// Stored in the shared call field, which AtuoEvolution forwards the raw reply to, so a
		// second one-key request replaces a pending callback.
		call = onEvolutionBack;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/one_key_up_cloth_part");
		msg.addValue("clothsid", new ErlInt(clothsid.toInt()));
		msg.addValue("sid", new ErlInt(sid.toInt()));
		msg.addValue("num", new ErlInt(num.toInt()));

		// Each item adds "sid,count," with a trailing comma; items A×2 and B×5 give "A,2,B,5,".
		// The key is omitted when there are no items.
		string propsid = "";
		for (int i = 0; i < data.lvItems.Count; i++)
		{
			propsid = propsid + data.lvItems[i].mItemData.sid + "," + data.lvItems[i].mCount + "," ;
		}

		if (!string.IsNullOrEmpty(propsid)) msg.addValue("propsid", new ErlString(propsid));

		Access(msg, AtuoEvolution);
	}

	private void AtuoEvolution(ErlKVMessage msg)
	{
		call(msg);
	}

	public override void Read(ErlKVMessage msg)
	{
		base.Read(msg);

		ErlType content = msg.getValue("msg");

		// Cases 1 to 4 and 9 fire callBack only when msg is the string "ok"; any other value is
		// dropped silently.
		switch (this.requestType)
		{
		case 1://make cloth
			switch (content.getValueString())
			{
			case "ok":
				if (this.callBack != null)
					this.callBack();
				break;
			}
			break;
		case 2://strengthen cloth
			switch (content.getValueString())
			{
			case "ok":
				if (this.callBack != null)
					this.callBack();
				break;
			}
			break;
		case 3://evolution cloth
			switch (content.getValueString())
			{
			case "ok":
				if (this.callBack != null)
					this.callBack();
				break;
			}
			break;
		case 4://starup cloth
			switch (content.getValueString())
			{
			case "ok":
				if (this.callBack != null)
					this.callBack();
				break;
			}
			break;
		case 5://cloth make condition
			// Expects a name followed by a list of condition id and flag pairs, where flag "1"
			// becomes true. Condition ids must be unique, since Dictionary.Add throws on a
			// repeated key.
			ErlArray arr = content as ErlArray;
			if (arr != null && arr.Value.Length > 0)
			{
				string name = arr.Value[0].getValueString();
				ErlArray list = arr.Value[1] as ErlArray;
				Dictionary<string, bool> dic = new Dictionary<string, bool> ();
				foreach (ErlType ieType in list.Value)
				{
					ErlArray temp = ieType as ErlArray;
					dic.Add (temp.Value[0].getValueString (), temp.Value[1].getValueString () == "1");
				}
				if (this.callBackObj != null)
					this.callBackObj(dic);
			}
			else
			{
				// An empty or non-array reply shows a tip instead of calling back.
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_737"), Vector3.zero);
			}
			break;
		case 6://cloth active
			// "not_part_sid" shows a tip. Otherwise each part sid whose result field is "ok" goes
			// into keys, and the others are left out.
			if (content.getValueString().Equals("not_part_sid"))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("StoleNotPartSid"), Vector3.zero);
			}
			else
			{
				ErlArray partList = (ErlArray)content;
				int i = 0;
				int length = partList.Value.Length;
				List<string> keys = new List<string>();
				for (i = 0; i < length; i++)
				{
					ErlArray pInfo = partList.Value[i] as ErlArray;
					if (pInfo.Value[1].getValueString().Equals("ok"))
					{
						keys.Add(pInfo.Value[0].getValueString());
					}
				}

				if (this.callBackObj != null)
					this.callBackObj(keys);
			}
			break;
		case 8://level dekaron
			// enterCallback is cleared after one reply, so it fires at most once per fight
			// request. A non-array reply shows a tip with the message JSON appended.
			if (this.enterCallback != null)
			{
				if (msg.getValue("msg") is ErlArray)
				{
					this.enterCallback(msg.getValue("msg") as ErlArray);
				}
				else
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_691") + msg.toJsonString(), Vector3.zero);
				}
				this.enterCallback = null;
			}
			break;
		case 9:
			switch (content.getValueString())
			{
			case "ok":
				if (this.callBack != null)
					this.callBack();
				break;
			}
			break;
		case 10:
			// An array reply is a list of awards passed to callAwardBack; a plain "ok" goes to
			// callBack instead.
			if (content is ErlArray)
			{
				ErlArray reward = content as ErlArray;
				List<AwardData> rewardList = new List<AwardData>();
				for (int i = 0; i < reward.Value.Length; i++)
				{
					rewardList.Add(new AwardData(reward.Value[i] as ErlArray));
				}
				if (this.callAwardBack != null)
					this.callAwardBack(rewardList);
			}
			else
			{
				switch (content.getValueString())
				{
				case "ok":
					if (this.callBack != null)
						this.callBack();
					break;
				}
			}
			break;
		}
	}

	//创建披风
	public void RequestMakeStole(string stoleId, string roleSid, CallBack onMakeStoleBack)
	{
		requestType = 1;

		callBack = onMakeStoleBack;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/make_cloth");
		msg.addValue("sid", new ErlInt(Utils.StrToInt(stoleId)));
		msg.addValue("herosid", new ErlInt(Utils.StrToInt(roleSid)));

		Access(msg);
	}
	//强化披风
	public void RequestStrengthenStole(string stoleId, string stolePartId, string toolsInfo, CallBack onStrenghenBack)
	{
		requestType = 2;

		callBack = onStrenghenBack;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/intensify_cloth_part");
		msg.addValue("clothsid", new ErlInt(Utils.StrToInt(stoleId)));
		msg.addValue("sid", new ErlInt(Utils.StrToInt(stolePartId)));
		msg.addValue("propsid", new ErlString(toolsInfo));
		Access(msg);
	}
	//进化披风
	public void RequestStolePartEvolution(string stoleId, string stolePartId, CallBack onEvolutionBack)
	{
		requestType = 3;
		
		callBack = onEvolutionBack;
		
		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/up_cloth_part");
		msg.addValue("clothsid", new ErlInt(Utils.StrToInt(stoleId)));
		msg.addValue("sid", new ErlInt(Utils.StrToInt(stolePartId)));
		Access(msg);
	}
	//升星
	public void RequestStoleUpStar(string stoleId, CallBack onUpStarBack)
	{
		requestType = 4;

		callBack = onUpStarBack;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/up_cloth_star");
		msg.addValue("clothsid", new ErlInt(Utils.StrToInt(stoleId)));
		Access(msg);
	}

	public void RequestStoleMakeConditionState(string stoleId, CallBack<object> onGetConditionStateBack)
	{
		requestType = 5;

		callBackObj = onGetConditionStateBack;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/get_make_cloth_task");
		msg.addValue("clothsid", new ErlInt(Utils.StrToInt(stoleId)));
		Access(msg);
	}

	public void RequestStolePartActive(string stoleId, string stolePartId, CallBack<object> onFinishActive)
	{
		requestType = 6;

		callBackObj = onFinishActive;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/activate_cloth");
		msg.addValue("clothsid", new ErlInt(Utils.StrToInt(stoleId)));
		msg.addValue("sid", new ErlString(stolePartId));
		Access(msg);
	}

	public void SendConditionFinish(string herosid, string conditionId)
	{
		// requestType 7 sets no callback, and Read has no case 7, so its reply triggers nothing
		// here.
		requestType = 7;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/task_success");
		msg.addValue("herosid", new ErlString(herosid));
		msg.addValue("sid", new ErlInt(Utils.StrToInt(conditionId)));
		Access(msg);
	}

	public void RequestStoleLevelDekaron(string clothID , string levelID,string battleTeam , CallBack<ErlArray> onCallBack)
	{
		requestType = 8;

		enterCallback = onCallBack;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/fight");
		// These ids are sent as strings, unlike the ErlInt ids of the other requests.
		msg.addValue("array", new ErlString( battleTeam));
		msg.addValue("clothsid", new ErlString( clothID));
		msg.addValue("taskid", new ErlString( levelID));
		Access(msg);
	}

	public void RequestStolePartUpStar(string stoleId, string stolePartId , CallBack onCallBack)
	{
		requestType = 9;

		callBack = onCallBack;

		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/up_cloth_part_star");
		msg.addValue("clothsid", new ErlInt(Utils.StrToInt(stoleId)));
		msg.addValue("sid", new ErlInt(Utils.StrToInt(stolePartId)));
		Access(msg);
	}

	public void RequestStolePartDownStar(string stoleId, string stolePartId , CallBack<List<AwardData>> onCallBack)
	{
		requestType = 10;
		
		callAwardBack = onCallBack;
		
		ErlKVMessage msg = new ErlKVMessage("/sgame/cloth/down_part_star");
		msg.addValue("herosid", new ErlInt(Utils.StrToInt(stoleId)));
		msg.addValue("sid", new ErlInt(Utils.StrToInt(stolePartId)));
		Access(msg);
	}


	//	{<<"1075">>,{{<<"DJR_DOU">>,1,1,1},{<<"DJR_YONG_1">>,2,1,2},{<<"DJR_JIA">>,3,1,3},{<<"DJR_ZHUANG">>,4,1,4},{<<"DJR_ZHUANG_1">>,5,1,5},{<<"DJR_YAO">>,6,1,6},{<<"DJR_HU">>,7,1,7},{<<"DJR_WAN">>,8,1,8},{<<"DJR_XIE">>,9,1,9}}}}
	public void PraseRoleStoleData(string roleId, ErlArray data , CallBack _callBack = null)
	{
		// data[0] is the cloak level; a negative value means not made, giving level 0 and IsMakeUp
		// false. For example, -1 gives level 0 not made, and 3 gives level 3 made. Null or empty
		// data stores a plain level 0 entry. Either way the role's props are recomputed and the
		// callback runs.
		if (data != null &&  data.Value.Length > 0)
		{
			int stoleLevel = Utils.StrToInt(data.Value[0].getValueString());
			int level;
			if (stoleLevel < 0)
			{
				level = 0;
			}
			else
			{
				level = stoleLevel;
			}
			StoleData stoleData = new StoleData(roleId, level);
			stoleData.IsMakeUp = stoleLevel >= 0;

			ErlArray tempArr = data.Value[1] as ErlArray;
			if (tempArr != null)
			{
				for (int i = 0; i < tempArr.Value.Length; i++)
				{
					// Each piece is sid, level, star and part level; null entries are skipped.
					ErlArray stolePiece = tempArr.Value[i] as ErlArray;
					if (stolePiece != null)
					{
						string _sid = stolePiece.Value[0].getValueString();
						int _level = Utils.StrToInt(stolePiece.Value[1].getValueString());
						int _star = Utils.StrToInt(stolePiece.Value[2].getValueString());
						int _partLevel = Utils.StrToInt(stolePiece.Value[3].getValueString());
						// A part level above 10000 is reset to 1; for example, 10001 becomes 1.
						if (_partLevel > 10000)
						{
							_partLevel = 1;
						}
						stoleData.AddStolePiece(new StolePiece(stoleData.baseData.roleId, _sid, _level, _star, _partLevel));
					}
				}
			}
			ClothModel.Inst.AddRoleStoleData(stoleData);
		}
		else
		{
			StoleData stoleData = new StoleData(roleId, 0);
			ClothModel.Inst.AddRoleStoleData(stoleData);
		}
		ClothModel.Inst.UpdateClothAllProp(roleId);

		if (_callBack != null)
		{
			_callBack();
		}
	}

	/// <summary>
	/// Shared by requests 1 to 4 and 9 and by the "ok" branch of case 10.
	/// </summary>
	private CallBack callBack;

	private CallBack<object> callBackObj;

	private CallBack<ErlArray> enterCallback;

	private int requestType = 0;

	private CallBack<List<AwardData>> callAwardBack;
	private CallBack<ErlKVMessage> call;
}
