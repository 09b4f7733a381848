/*
 * Handles joining a guild through the server: fetching the guild list, creating a guild, applying,
 * cancelling an application, listing applications and searching by name. Each public request
 * records a JoinSociatyNetType in msgType and a callback in one of two shared fields, then calls
 * Access. Read dispatches on msgType to the matching Parse method. Results go into
 * JoinSociatyModel.inst, whose HadApplySociatyDic decides each SociatyItemData's State and feeds
 * the local application cap. Because the type and the callbacks live in single fields, each reply
 * is read as the answer to the last request sent.
 */
using UnityEngine;
using System;

public class JoinSociatyNet : GameNetBase {
	JoinSociatyNetType msgType;
	/// <summary>
	/// Used by requests whose callback takes no result; mResultCallBack serves the requests that
	/// hand a value back.
	/// </summary>
	CallBack mCallBack;
	CallBack<object> mResultCallBack;

    public void GetSociatyInfo(CallBack callback = null)
	{
		msgType = JoinSociatyNetType.GET_SOCIATY_INFO;
		ErlKVMessage kv = new ErlKVMessage("/sgame/army/get_army_info");
		
		Access(kv);
		mCallBack = callback;
	}
	
	public void CreateSociaty(string name,string declaration,string badgeid, CallBack<object> callback = null)
	{
		mResultCallBack = callback;
		msgType = JoinSociatyNetType.CREATE_SOCIATY;
		ErlKVMessage kv = new ErlKVMessage("/sgame/army/create_army");
		kv.addValue("armyname", new ErlString(name));
		kv.addValue("describle", new ErlString(declaration));
		kv.addValue("style", new ErlString(badgeid));
		
		Access(kv);
	}
	
	public void ApplyJoinSociaty(string uid, CallBack<object> callback = null)
	{
		// Ten or more recorded applications block the request locally: a tip is shown, nothing is
		// sent and the callback is not called.
		if(JoinSociatyModel.inst.HadApplySociatyDic.Count >= 10)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_702"));
			return;
		}
		mResultCallBack = callback;
		msgType = JoinSociatyNetType.APPLY_JOIN_SOCIATY;
		ErlKVMessage kv = new ErlKVMessage("/sgame/army/apply_army");
		kv.addValue("armyuid", new ErlString(uid));

		Access(kv);
	}

	public void CancelApplySociaty(string uid, CallBack callback = null)
	{
		mCallBack = callback;
		msgType = JoinSociatyNetType.CANCEL_APPLY_SOCIATY;
		ErlKVMessage kv = new ErlKVMessage("/sgame/army/cancel_army_apply");
		kv.addValue("armyuid", new ErlString(uid));

		Access(kv);
	}

	public void GetAllApplyInfo(CallBack callback = null)
	{
		mCallBack = callback;
		msgType = JoinSociatyNetType.GET_ALL_APPLY_INFO;
		ErlKVMessage kv = new ErlKVMessage("/sgame/army/get_all_apply_info");

		Access(kv);
	}

	public void FindSociaty(string name,CallBack<object> callback)
	{
		mResultCallBack = callback;
		msgType = JoinSociatyNetType.FIND_SOCIATY;
		ErlKVMessage kv = new ErlKVMessage("/sgame/army/search_army_info");
		kv.addValue("armyname", new ErlString(name));
		
		Access(kv);
	}

    /// <summary>
    /// The base Read runs first for every reply, whatever msgType holds; each handler then reads
    /// the reply's "msg" value.
    /// </summary>
    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        switch(msgType)
        {
            case JoinSociatyNetType.CREATE_SOCIATY:
                ParseCreateSociaty(msg);
                break;
            case JoinSociatyNetType.GET_SOCIATY_INFO:
                InitSociatyInfo(msg);
                break;
            case JoinSociatyNetType.APPLY_JOIN_SOCIATY:
                ParseApplyInfo(msg);
                break;
            case JoinSociatyNetType.CANCEL_APPLY_SOCIATY:
                ParseCancelApplySociaty(msg);
                break;
            case JoinSociatyNetType.GET_ALL_APPLY_INFO:
                ParseAllApplyInfo(msg);
                break;
            case JoinSociatyNetType.FIND_SOCIATY:
                ParseFindSociaty(msg);
                break;
        }
    }

    /// <summary>
    /// A reply of ["ok", x] passes x as a string to the callback, and a one-element array ends here
    /// with no action. Otherwise ["army_create_cd", start] shows a cooldown tip, and any other
    /// reply is ignored.
    /// </summary>
    void ParseCreateSociaty(ErlKVMessage message)
    {
        var array = message.getValue("msg") as ErlArray;
        if(array!=null)
        {
            if (array.Value.Length < 2)
                return;
            if (array.Value[0].getValueString().Equals("ok"))
            {
                if (mResultCallBack != null)
                    mResultCallBack(array.Value[1].getValueString());
                return;
            }
        }
        if(array!=null)
        {
            if (array.Value.Length > 1)
            {
                if (array.Value[0].getValueString().Equals("army_create_cd"))
                {                    
					long startTime = Utils.StrToLong(array.Value [1].getValueString ());
					// The cooldown lasts 24 hours from the server's start time. With start 1000
					// and now 50000, 1000 + 86400 - 50000 = 37400 seconds remain and are formatted
					// for the tip. A negative value means the cooldown has passed, and no tip is
					// shown.
					long time = startTime + 24*3600 - STime.getNowUnixTime();
					if(time < 0)
						return;                     
					string t = Utils.SecondFormat(time,Lang.get("deltatime"));         
                   GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips15",t)); 
                }
            }
        }
    }

    void InitSociatyInfo(ErlKVMessage message)
    {
        var reply = message.getValue("msg") as ErlArray;
        // "0" in the first slot marks success; any other status skips the list, yet the callback
        // below still fires.
        if (reply.Value[0].getValueString().Equals("0"))
        {
            var sociatyList = reply.Value[1] as ErlArray;
            int length = sociatyList.Value.Length;
            for(int i=0;i<length;i++)
            {
                var sociatyInfo = sociatyList.Value[i] as ErlArray;
                
                var data = new SociatyItemData();
                // Guild entries share one 7-field layout: id, name, badge, exp, member count,
                // advertisement, required level. ParseAllApplyInfo and ParseFindSociaty read the
                // same order.
                data.ID = sociatyInfo.Value[0].getValueString();
                data.Name = sociatyInfo.Value[1].getValueString();
                data.BadgeID = sociatyInfo.Value[2].getValueString();
                data.Exp = Utils.StrToInt(sociatyInfo.Value[3].getValueString());
                data.Count = Utils.StrToInt(sociatyInfo.Value[4].getValueString());
                data.Advertisement = sociatyInfo.Value[5].getValueString();
                data.NeedLevel = Utils.StrToInt(sociatyInfo.Value[6].getValueString());
                // State 1 marks guilds already in HadApplySociatyDic, so it reflects whatever
                // application list was loaded before this reply.
                if(JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(data.ID))
                    data.State = 1;
                else
                    data.State = 0;
                // An existing entry is replaced rather than duplicated, and guilds absent from
                // this reply stay in the dictionary.
                if (!JoinSociatyModel.inst.SociatyItemDic.ContainsKey(data.ID))
                    JoinSociatyModel.inst.SociatyItemDic.Add(data.ID, data);
                else
                    JoinSociatyModel.inst.SociatyItemDic[data.ID] = data;
            }
        }  
        if (mCallBack != null)
            mCallBack();
    }

    void ParseApplyInfo(ErlKVMessage message)
    {
        // Replies with any command other than "r_ok" are ignored, and no callback fires.
        if (message.Cmd != "r_ok")
            return;
        // The same "msg" value is read as a string for error codes and as an array for the success
        // and cooldown shapes; at most one of the two casts is non-null.
        var erro_ret = message.getValue("msg") as ErlString;
        var ret = message.getValue("msg");
        ErlArray array;
        if (ret is ErlArray) // 申请公会
        {
            if (message.getValue("msg") is ErlString)
            {
                if (erro_ret.getValueString().Equals("army_already_apply"))
                {
                    return;
                }
            }
            var reply = message.getValue("msg") as ErlArray;
            var result = reply.Value[0].getValueString();
            // A successful application answers ["ok", details], and the second element goes to the
            // callback as an ErlArray.
            if (result.Equals("ok"))
            {
                if (mResultCallBack != null)
                {
                    mResultCallBack(reply.Value[1] as ErlArray);
                }
                return;
            }
        }
        // Both "army_add_ok" and "add_ok" reach the caller as "add_ok"; the other recognised codes
        // below are passed through unchanged.
        if (erro_ret != null && (erro_ret.getValueString().Equals("army_add_ok") || erro_ret.getValueString().Equals("add_ok")))
        {
            if (mResultCallBack != null)
                mResultCallBack("add_ok");
        }
        else if (erro_ret != null && erro_ret.getValueString().Equals("apply_err"))
        {
            if (mResultCallBack != null)
                mResultCallBack("apply_err");
        }
        else if (erro_ret != null && erro_ret.getValueString().Equals("apply_level_err"))
        {
            if (mResultCallBack != null)
                mResultCallBack("apply_level_err");
        }
        else if (erro_ret != null && erro_ret.getValueString().Equals("apply_dissolve_err"))
        {
            if (mResultCallBack != null)
                mResultCallBack("apply_dissolve_err");
        }
        else if (erro_ret != null && erro_ret.getValueString().Equals("apply_limit")) //你已经申请了10个工会
        {
            if (mResultCallBack != null)
                mResultCallBack("apply_limit");
        }
        else if (erro_ret != null && erro_ret.getValueString().Equals("army_number_limit")) //该工会成员人数已达上限
        {
            if (mResultCallBack != null)
                mResultCallBack("army_number_limit");
        }
        else if (erro_ret != null && erro_ret.getValueString().Equals("operate_err"))
        {
            if (mResultCallBack != null)
                mResultCallBack("operate_err");
        }
        else
        {
            // Any other reply is checked for ["apply_cd", start], which shows the same 24-hour
            // countdown tip as guild creation; unmatched replies are dropped without a callback.
            array = message.getValue("msg") as ErlArray;
            if(array!=null)
            {
                if (array.Value.Length > 1)
                {
                    if (array.Value[0].getValueString().Equals("apply_cd"))
                    {
                        long startTime = Utils.StrToLong(array.Value [1].getValueString ());
						long time = startTime + 24*3600 - STime.getNowUnixTime();
                        if(time < 0)
                            return;
                        string t = Utils.SecondFormat(time, Lang.get("deltatime"));
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips18", t));                                
                    }
                }
            }
        }
    }

    void ParseCancelApplySociaty(ErlKVMessage message)
    {
        // Only string replies are handled: "cancel_err" shows a tip, "ok" runs the callback and
        // any other reply does nothing.
        var errorMessage = message.getValue("msg") as ErlString;
        if(errorMessage!=null && errorMessage.getValueString().Equals("cancel_err"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_703"));
        }
        else if(errorMessage!=null && errorMessage.getValueString().Equals("ok"))
        {
            if (mCallBack != null)
                mCallBack();
        }
    }

    void ParseAllApplyInfo(ErlKVMessage message)
    {
        var applyList = message.getValue("msg") as ErlArray;
        int length = applyList.Value.Length;
        // The applied list is rebuilt from scratch, so ApplyJoinSociaty's ten-entry check counts
        // the guilds in this reply, with a duplicate id counted once.
        JoinSociatyModel.inst.HadApplySociatyDic.Clear();
        for(int i=0;i<length;i++)
        {
            
            var sociatyInfo = applyList.Value[i] as ErlArray;
            var data = new SociatyItemData();
            data.ID = sociatyInfo.Value[0].getValueString();
            data.Name = sociatyInfo.Value[1].getValueString();
            data.BadgeID = sociatyInfo.Value[2].getValueString();
            data.Exp = Utils.StrToInt(sociatyInfo.Value[3].getValueString());
            data.Count = Utils.StrToInt(sociatyInfo.Value[4].getValueString());
            data.Advertisement = sociatyInfo.Value[5].getValueString();
            data.NeedLevel = Utils.StrToInt(sociatyInfo.Value[6].getValueString());
            // Every guild in this list is one the player has applied to, hence State 1.
            data.State = 1;
            if(!JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(data.ID))
                JoinSociatyModel.inst.HadApplySociatyDic.Add(data.ID, data);
        }
        if (mCallBack != null)
            mCallBack();
    }

    public void ParseFindSociaty(ErlKVMessage message)
    {
        var erro_ret = message.getValue("msg") as ErlString;
        // "not_find" calls back with null and a non-empty array calls back with the parsed guild;
        // an empty array or any other reply produces no callback.
        if(erro_ret!=null && erro_ret.getValueString().Equals("not_find"))
        {
            if (mResultCallBack != null)
                mResultCallBack(null);
        }
        else
        {
            var sociatyInfo = message.getValue("msg") as ErlArray;
            if(sociatyInfo!=null && sociatyInfo.Value.Length!=0)
            {
                var data = new SociatyItemData();
                data.ID = sociatyInfo.Value[0].getValueString();
                data.Name = sociatyInfo.Value[1].getValueString();
                data.BadgeID = sociatyInfo.Value[2].getValueString();
                data.Exp = Utils.StrToInt(sociatyInfo.Value[3].getValueString());
                data.Count = Utils.StrToInt(sociatyInfo.Value[4].getValueString());
                data.Advertisement = sociatyInfo.Value[5].getValueString();
                data.NeedLevel = Utils.StrToInt(sociatyInfo.Value[6].getValueString());
                // Same State rule as the guild list: 1 if an application to this guild is already
                // recorded.
                if(!JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(data.ID))
                    data.State = 0;
                else
                    data.State = 1;
                if (mResultCallBack != null)
                    mResultCallBack(data);
            }
        }
    }
}
