/*
 * Keeps the client's battleground red-point state in step with the server. The constructor
 * registers a handler for the server's "red_point" push. For the guild-fight path it re-reads
 * red-point data, then asks for army info and refreshes the guild fight view if one exists.
 * Requests go to "/sgame/role/get_red_point" with an "index" string. Replies whose cmd is "r_ok"
 * and whose payload is an array are parsed into GuildFightModel or GuildDefinitelyModel before the
 * caller's callback runs.
 */
using System;
using UnityEngine;

public class BattleGroundNet : GameNetBase
{
	public BattleGroundNet():base()
	{			
		GlobalNet.addEvent("red_point",new CallBack<ErlKVMessage, Connect>(
		(msg,con)=>
		{		
			Log.l("主界面 战场红点推送~~~~~~~");
			// The pushed value is a string parsed to an integer: 1 takes the guild fight path, 2
			// the sociaty PvP path, and any other value does nothing.
			int type = msg.getValue("msg").getValueString().ToInt();
			if(type == 1)
			{
				// An empty guild ID or the literal "{}" both count as having no guild, so no
				// request is sent.
				if(string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyID)|| SociatySystemModel.s_instance.m_sociatyID.Equals("{}"))
				{
					Log.error("没得军团，推个求哦~");
					return;
				}
				GuildFightRedPoint(new CallBack
				(
					()=>
					{
						GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(new CallBack(()=>
						{
							GuildFightMainView guildfightView = BaseView.getView<GuildFightMainView>();
						    if (guildfightView != null) guildfightView.Refresh();
						}));
						// This is dispatched inside the red-point callback right after the
						// army-info request is issued, not from that request's own callback.
						GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint,1);
					}
				)
				);
			}
			if(type == 2)
			{
				if(string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyID)|| SociatySystemModel.s_instance.m_sociatyID.Equals("{}"))
				{
					Log.error("没得军团，推个求哦~");
					return;
				}
				SociatyPvPRedPoint(new CallBack
				(
					()=>
					{
						GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint,2);
					}
				)
				);
			}
		}), false);
	}

	//获得战场所有红点信息
	public void GetAllInfo(CallBack callBack)
	{
		ErlKVMessage message = new ErlKVMessage("/sgame/role/get_red_point");
		// "1,2" asks for both entries in one request; each reply element is an array whose first
		// value names its type.
		message.addValue("index",new ErlString("1,2"));
		Access(message,(ErlKVMessage erl) => GetAllInfoCallBack(erl,callBack));
	}
	void GetAllInfoCallBack(ErlKVMessage msg,CallBack callBack)
	{
		string cmd = msg.Cmd;
		// If cmd is not "r_ok" or the payload is not an array, the callback is never invoked.
		if (cmd.Equals("r_ok"))
		{
			ErlType val = msg.getValue("msg");
			if(val is ErlArray)
			{
				ErlArray erl = val as ErlArray;
				for(int i = 0;i<erl.Value.Length;i++)
				{
					ErlArray errInfo = erl.Value[i] as ErlArray;
					string typeStr =  errInfo.Value[0].getValueString();
					// Type strings other than "1" and "2" are skipped.
					switch(typeStr)
					{
						case "1":
						ReadGuildFightRedPoint(errInfo);
							break;
						case "2":
						ReadSociatyPvP(errInfo);
							break;
					}
				}
				if(callBack!=null) callBack.Invoke();
			}
		}
	}

	//帮会战红点
	public void GuildFightRedPoint(CallBack callBack)
	{
		ErlKVMessage message = new ErlKVMessage("/sgame/role/get_red_point");
		message.addValue("index",new ErlString("1"));
		Access(message,(ErlKVMessage erl) => GuildFightRedPointCallBack(erl,callBack));
	}
	void GuildFightRedPointCallBack(ErlKVMessage msg,CallBack callBack)
	{		
		string cmd = msg.Cmd;
		if (cmd.Equals("r_ok"))
		{
			ErlType val = msg.getValue("msg");
			if(val is ErlArray)
			{
				ErlArray erl = val as ErlArray;
				// Only the first element is read because a single index was requested.
				erl = erl.Value[0] as ErlArray;
				ReadGuildFightRedPoint(erl);
				if(callBack!=null) callBack.Invoke();
			}
		}
	}
	void ReadGuildFightRedPoint(ErlArray root)
	{
		GuildFightModel data = GuildFightModel.inst;
		// A plain "no_army" value replaces the info array when the player has no army.
		if(root.Value[1].getValueString().Equals("no_army"))
		{
			data.battleGround.type = 0;//无军团
			data.InitNetOk = false;
			data.isOpenGuildFight = false;
		}
		else
		{
			data.InitNetOk = true;
			ErlArray erl;
			ErlArray gfarmyinfo = root.Value[1] as ErlArray;
			// A one-element array means no fight is running; otherwise element 0 is the fight
			// kind, element 1 a start/end pair of Unix times, and element 2 a state where "0"
			// means open.
			if(gfarmyinfo.Value.Length ==1)
			{
				data.battleGround.type = 0;//无军团战
				data.isOpenGuildFight = false;
			}
			else
			{
				data.isOpenGuildFight = true;
				string t = gfarmyinfo.Value[0].getValueString();
				if(t.Equals("1"))//搏击
				{
					data.battleGround.isStateOk= gfarmyinfo.Value[2].getValueString().Equals("0");
					erl = gfarmyinfo.Value[1] as ErlArray;
					data.battleGround.start = Utils.UnixTimeToDateTime(erl.Value[0].getValueString().ToLong());
					data.battleGround.end = Utils.UnixTimeToDateTime(erl.Value[1].getValueString().ToLong());
					data.battleGround.type = 1;
				}
				else if(t.Equals("2"))//争霸
				{
					data.battleGround.type = 2;
					// Cleared first, so a reply without state or score data leaves these
					// collections empty.
					data.MyTeamDataList.Clear();
					data.HadGetAwardIdDic.Clear();
					data.ArmyRankList.Clear();
					erl = gfarmyinfo.Value[1] as ErlArray;		
					data.battleGround.start = Utils.UnixTimeToDateTime(erl.Value[0].getValueString().ToLong());
					data.battleGround.end = Utils.UnixTimeToDateTime(erl.Value[1].getValueString().ToLong());
					// Element 3, the score table, is read only when present.
					if(gfarmyinfo.Value.Length>3)
					{
						t = gfarmyinfo.Value[2].getValueString();
						//开启
						data.battleGround.isStateOk = (t.Equals("0"));
						if(data.battleGround.isStateOk)
						{
							//读积分表
							erl = gfarmyinfo.Value[3] as ErlArray;
							GfArmyRankData myData = new GfArmyRankData();
							// The own entry takes the local guild ID, because the reply carries
							// only the points.
							myData.uid = SociatySystemModel.s_instance.m_sociatyID;
							myData.point = erl.Value[0].getValueString().ToInt();
							data.ArmyRankList.Add(myData);
							//读奖励
							if(erl.Value[1] is ErlList)
							{
								ErlList awardlist = erl.Value[1] as ErlList;
								for(int i = 0;i<awardlist.Value.Length;i++)
								{
									// Award ids are stored as keys with value 0; only the keys
									// matter here.
									data.HadGetAwardIdDic.Add(awardlist.Value[i].getValueString(), 0);
								}
							}
						}
					}
				}
			}
		}
	}

	//军团争霸红点
	public void SociatyPvPRedPoint(CallBack callBack)
	{
	}
	void SociatyPvPRedPointCallBack(ErlKVMessage msg,CallBack callBack)
	{		
		string cmd = msg.Cmd;
		if (cmd.Equals("r_ok"))
		{
			ErlType val = msg.getValue("msg");
			if(val is ErlArray)
			{
				ErlArray erl = val as ErlArray;
				ReadSociatyPvP(erl.Value[0] as ErlArray);
				if(callBack!=null) callBack.Invoke();
			}
		}
	}
	void ReadSociatyPvP(ErlArray root)
	{
		// A null root, such as an element that was not an array, resets the flag to 0; otherwise
		// the first value of element 1 becomes the flag.
		if(root!=null)
		{
			ErlArray erl = root.Value[1] as ErlArray;
			GuildDefinitelyModel.inst.isMainUiRedPoint = erl.Value[0].getValueString().ToInt();			
		}
		else
		{
			GuildDefinitelyModel.inst.isMainUiRedPoint = 0;
		}
	}
}
