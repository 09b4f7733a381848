/*
 * Sends chat, contact and blacklist requests and turns server replies and pushed messages into
 * ChatModel state. Each request sets netType and stores its callback in mCallBack, so only the
 * latest request's reply is routed. Read branches on netType, fills the models and usually calls
 * the callback. Pushed and login-time messages go through ReadChatInfo, which sorts records by
 * channel into the world, team, private and guild fight lists and raises chat events.
 * ResolveChatRecord and ReadGuildFightMsg read the same record layout.
 */
using System;
using System.Collections.Generic;
using Lorbebex;
using UnityEngine;

public class ChatNet : GameNetBase {

    /// <summary>
    /// Shared by all requests, so a newer request replaces the callback of one still waiting.
    /// </summary>
    private CallBack mCallBack;
    private CallBack<int> m_callBack;
    /// <summary>
    /// Selects which branch of Read handles the next reply; every request method overwrites it.
    /// </summary>
    private MyEnum netType;

    /// <summary>
    /// Copied from ChatModel.inst.PriIndex each time ReadChatInfo handles a non-empty batch.
    /// </summary>
    private int mPrivateRecordCount = 0;

    /// <summary>
    /// Copied from ChatModel.inst.WorldIndex in the same way.
    /// </summary>
    private int mWorldRecordCount = 0;

    public ChatNet() {
        // Puts these three request paths in the base class's ReconnectAutoAccessList.
        ReconnectAutoAccessList=new HashSet<string>(){"/sgame/chat","/sgame/chat/add_to_blacklist","/sgame/chat/get_chat_info"};
    }

	/// <summary>
	/// 黑名单请求返回
	/// </summary>
	/// <param name="call"></param>
	public void GetBlackList(CallBack call = null)
	{
		mCallBack = call;
		netType = MyEnum.GetBlackList;
		ErlKVMessage kv = new ErlKVMessage("/sgame/chat/get_user_blacklist");
		Access(kv);
	}

	/// <summary>
	/// 移除黑名单
	/// </summary>
	/// <param name="call"></param>
	public void RemoveBlackList(string uid, CallBack call = null)
	{
		mCallBack = call;
		netType = MyEnum.RemoveBlackList;
		ErlKVMessage kv = new ErlKVMessage("/sgame/chat/move_out_blacklist");
		kv.addValue("uid", new ErlString(uid));
		Access(kv);
	}

    public void SendChat(CallBack callBack, int channel, int type, string str, string uid, int audioTime = 0) {
        netType = MyEnum.SendChat;
        // Kept so an offline reply can copy the sent text and audio length into the local private
        // list.
        m_Content = str;
        m_AudioTime = audioTime;
        ErlKVMessage kv = new ErlKVMessage("/sgame/chat");
        kv.addValue("channel", new ErlInt(channel));
        kv.addValue("type", new ErlInt(type));
        kv.addValue("str", new ErlString(str));
        kv.addValue("uid", new ErlString(uid));
        // voice carries audioTime, which defaults to 0.
        kv.addValue("voice", new ErlInt(audioTime));
        Access(kv);
        mCallBack = callBack;

    }

    public void GetChatInfoByIndex(int channel, int starIndex, int endIndex, CallBack _callback) {
        netType = MyEnum.GetChatByChannelAndIndex;
        ErlKVMessage kv = new ErlKVMessage("/sgame/chat/get_chat_info_index");
        kv.addValue("channel", new ErlInt(channel));
        kv.addValue("head", new ErlInt(starIndex));
        kv.addValue("tail", new ErlInt(endIndex));

        Access(kv);
        mCallBack = _callback;
    }

    public void GetMyInfo(CallBack callBack) {
        netType = MyEnum.GetMyInfo;
        ErlKVMessage kv = new ErlKVMessage("/sgame/chat/get_chat_info");
        Access(kv);
        mCallBack = callBack;

    }

    public void GetUserInfo(CallBack callBack, string uid, int index = 0) {
        netType = MyEnum.GetPlayerInfoByUid;
        ErlKVMessage kv = new ErlKVMessage("/sgame/chat/get_role_info");
        kv.addValue("uid", new ErlString(uid));
        kv.addValue("index", new ErlInt(index));
        Access(kv);
        mCallBack = callBack;
    }

    public void AddUserToBlackList(CallBack callBack, string uid) {
        netType = MyEnum.ToBlack;
        ErlKVMessage kv = new ErlKVMessage("/sgame/chat/add_to_blacklist");
        kv.addValue("uid", new ErlString(uid));
        Access(kv);
        mCallBack = callBack;
    }

    public override void Read(ErlKVMessage msg) {
        base.Read(msg);
        // Codes 1, 2, 3 and offline fall through to the callback and reset m_AudioTime. shutup,
        // the listed error codes and any unknown string return without calling it, and an unknown
        // string is also shown as a tip.
        if (netType == MyEnum.SendChat) {
			string str = msg.getValue("msg").getValueString();
            if (str == null) return;
            if (str.Equals("1")) {
                Log.l("chat_world_ok");
                // A successful world message lowers ChatCount by one.
                ChatModel.inst.ChatCount--;
            }
            else if (str.Equals("2"))
            {
                Log.l("chat_team_ok");
            }
            else if (str.Equals("3"))
            {
                Log.l("chat_private_ok");
            }
            else if (str.Equals("offline"))
            {
                // The recipient is offline, so a local copy of the sent message is added to the
                // private list.
                OnOffline(m_Content, m_AudioTime);
                Log.l("对方不在线，您可以进行留言。");
            }
            else if (str.Equals("shutup")) {
                // Turns chatting off in the model and skips the callback.
                ChatModel.inst.CanChat = false;
                return;
            }
            else if (str.Equals("operation_error"))
            {
                return;
            }
            else if (str.Equals("size_limit"))
            {
                return;
            }
            else if (str.Equals("info_error"))
            {
                return;
            }
            else if (str.Equals("uid_error")) {
                Log.l("玩家id错误");
                return;
            }
            else {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, str, UnityEngine.Vector3.zero);
                return;
            }
            if (mCallBack != null) {
                mCallBack.Invoke();
            }
            m_AudioTime = 0;
        }
        if (netType == MyEnum.GetMyInfo) {
			// The reply is [chat count, recent contacts, records].
			ErlArray arr = (ErlArray)msg.getValue("msg");
			if (arr == null) return;
			// Recent contacts are rebuilt from scratch on each reply.
			ChatModel.inst.ChatRecent.Clear(false);

            ChatModel.inst.ChatCount = Utils.StrToInt(arr.Value[0].getValueString());
            ErlArray arrThree = (ErlArray)(arr.Value[1]);
            for (int j = 0; j < arrThree.Value.Length; j++) {
                ErlArray arrTwo = (ErlArray)arrThree.Value[j];
                ChatBaseData cd = ResolveChatRecent(arrTwo);
                ChatModel.inst.ChatRecent.AddUserToList(cd);
            }
            ErlArray arrTheFour = (ErlArray)(arr.Value[2]);
            for (int j = 0; j < arrTheFour.Value.Length; j++) {
                // Each record is [time, record array]. Only channels 1 (world) and 2 (team) are
                // kept, and team records take TeamPosition from element 9.
                ErlArray arrFive = arrTheFour.Value[j] as ErlArray;
                int time= arrFive.Value[0].getValueString().ToInt();
                ErlArray arrSix = arrFive.Value[1] as ErlArray;
                string index = arrSix.Value[0].getValueString();
                ChatBaseData cd = ResolveChatRecord(arrSix);
                switch (index) {
                    case "1":
                        ChatModel.inst.ChatWorld.AddUserToList(cd);
                        break;
                    case "2":
                        cd.TeamPosition = arrSix.Value[9].getValueString();
                        ChatModel.inst.ChatTeam.AddUserToList(cd);
                        break;
                }
            }
			if (mCallBack != null) {
				mCallBack.Invoke();
			}
        }
        if (netType == MyEnum.GetPlayerInfoByUid) {
            ErlType et = msg.getValue("msg").As<ErlType>();
            ErlArray arr = null;
            // A non-array reply is a message string, which is shown as a tip, and the callback is
            // skipped.
            if (et is ErlArray) {
                arr = (ErlArray)et;
            } else {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, ((ErlString)et).getValueString());
                return;
            }
            if (arr != null) {
				ChatModel.inst.ChatUserData.user.Uid = arr.Value[0].getValueString();
                ChatModel.inst.ChatUserData.user.Nickname = arr.Value[1].getValueString();
                ChatModel.inst.ChatUserData.user.Lv = Utils.StrToInt(arr.Value[2].getValueString());
                ChatModel.inst.ChatUserData.user.Style = arr.Value[3].getValueString();
                // isOnline and isBlack are true when the flag is "0", while isFriend and isApply
                // are true when it is not "0".
                ChatModel.inst.ChatUserData.isOnline = arr.Value[4].getValueString() == "0" ? true : false;
                ChatModel.inst.ChatUserData.isBlack = arr.Value[5].getValueString () == "0" ? true : false;
                ChatModel.inst.ChatUserData.user.vip = Utils.StrToInt(arr.Value[6].getValueString());
                ChatModel.inst.ChatUserData.user.arenaRank = Utils.StrToInt(arr.Value[7].getValueString());
                ChatModel.inst.ChatUserData.isFriend = arr.Value[8].getValueString() == "0" ? false : true;
                ChatModel.inst.ChatUserData.isApply = arr.Value[9].getValueString() == "0" ? false : true;
                ChatModel.inst.ChatUserData.user.Fighting = Utils.StrToInt(arr.Value[10].getValueString());
                ChatModel.inst.ChatUserData.user.unionName = arr.Value[11].getValueString();
                // An empty guild name arrives as "{}" and is stored as an empty string.
                if (ChatModel.inst.ChatUserData.user.unionName.Equals("{}")) ChatModel.inst.ChatUserData.user.unionName = string.Empty;
                ChatModel.inst.ChatUserData.recentLoginTime = Utils.StrToLong(arr.Value[12].getValueString());
                // time records when this profile was fetched, in Unix time from STime.
                ChatModel.inst.ChatUserData.time = STime.getNowUnixTime();
                ChatModel.inst.ChatUserData.sendTime = "";
            }            
            if (mCallBack != null) {
                mCallBack.Invoke();
            }
        }
        if (netType == MyEnum.ToBlack) {
			string str = msg.getValue("msg").getValueString();
            if (str == null) return;
            // The callback runs whether or not the server answered ok; only ok raises
            // ChatAddToBlackListSuc.
            if (str == "ok") {
                Log.l("User_Add_To_Black_List_Ok");
                GlobalEvent.dispatch(eEventName.ChatAddToBlackListSuc);
            }
            else Log.l(str);
            if (mCallBack != null) mCallBack();
        }
		if (netType == MyEnum.GetBlackList)
		{
			ErlArray arr = msg.getValue("msg") as ErlArray;
			if(arr != null)
			{
                // The list is rebuilt only when the reply is an array. Otherwise neither the list
                // nor the callback is touched.
                ChatModel.inst.blackList.Clear();
                for (int j = 0; j < arr.Value.Length; j++)
				{
                    ErlArray data = arr.Value[j] as ErlArray;
                    int index = 0;
                    // Entries are [uid, style, level, nickname, guild], read in order through
                    // index. An empty guild arrives as "[]".
                    string uid = data.Value[index++].getValueString();
                    string style = data.Value[index++].getValueString();
                    int lv = data.Value[index++].getValueString().toInt();
                    string nickName = data.Value[index++].getValueString();
                    string union = data.Value[index++].getValueString();
                    UserData user = new UserData();
                    user.Uid = uid;
                    user.Style = style;
                    user.Lv = lv;
                    user.Nickname = nickName;
                    if (union == "[]") union = "";
                    user.unionName = union;
                    ChatModel.inst.blackList.Add(user);
				}

				if (mCallBack != null) mCallBack();
			}
		}

		if (netType == MyEnum.GetChatByChannelAndIndex)
		{
			// The reply body is not read here; only the callback runs.
			if (mCallBack != null) mCallBack();
		}

		if (netType == MyEnum.RemoveBlackList)
		{
				ErlType msgType = msg.getValue("msg");
				// The callback runs only when the removal returns ok.
				if (msgType.getValueString() == "ok")
				{
					if (mCallBack != null) mCallBack();
				}
		}

    }

    /// <summary>
    /// 读取最近联系人、私聊的结构体
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private ChatBaseData ResolveChatRecent(ErlArray erlArr) {
		// The entry is [uid, style, nickname, level, last message time, online flag, last login
		// time, vip], and online is true when the flag is "0".
		ChatBaseData baseData = new ChatBaseData();
		baseData.user.Uid = erlArr.Value[0].getValueString();
		baseData.user.Style = erlArr.Value[1].getValueString();
		baseData.user.Nickname = erlArr.Value[2].getValueString();
		baseData.user.Lv = Utils.StrToInt(erlArr.Value[3].getValueString());
        baseData.time = Utils.StrToLong(erlArr.Value[4].getValueString());
        baseData.isOnline = erlArr.Value[5].getValueString() == "0" ? true : false;
        baseData.recentLoginTime = Utils.StrToLong(erlArr.Value[6].getValueString());

        baseData.user.vip = Utils.StrToInt(erlArr.Value[7].getValueString());

        // isLook starts true and stays true unless the private list holds an unread message from
        // the same uid.
        baseData.sendTime = "";
        baseData.isLook = true;
        // Every matching private entry overwrites chatContent until the first unread one stops the
        // scan. With two entries for uid A, the first read and the second unread, the content
        // comes from the second and isLook is false.
        for (int i = 0; i < ChatModel.inst.ChatPrivate.Count; i++) {
            if (ChatModel.inst.ChatPrivate.ChatList[i].user.Uid == baseData.user.Uid) {
                baseData.chatContent = ChatModel.inst.ChatPrivate.ChatList[i].chatContent;
                if (!ChatModel.inst.ChatPrivate.ChatList[i].isLook) {
                    baseData.isLook = false;
                    break;
                }
            }
        }
        return baseData;
    }

	/// <summary>
	/// 解析聊天记录
	/// </summary>
	/// <param name="erlArr"></param>
	/// <returns></returns>
    private ChatBaseData ResolveChatRecord(ErlArray erlArr) {
		//index, audio, uid, style, nickname, lv, sendTime, contentStr, final vip, title
		ChatBaseData baseData = new ChatBaseData();
        // Element 0, the channel, is read by the caller. Element 6 feeds both the formatted
        // sendTime and the raw time.
        baseData.audioTime = erlArr.Value[1].getValueString().ToInt();
        baseData.user.Uid = erlArr.Value[2].getValueString();
        baseData.user.Style = erlArr.Value[3].getValueString();
        baseData.user.Nickname = erlArr.Value[4].getValueString();
        baseData.user.Lv = Utils.StrToInt(erlArr.Value[5].getValueString());
        baseData.sendTime = Utils.FormatDateTime(Utils.UnixTimeToDateTime(Utils.StrToLong(erlArr.Value[6].getValueString())));
        baseData.time = Utils.StrToLong(erlArr.Value[6].getValueString());
        baseData.chatContent = erlArr.Value[7].getValueString();

        baseData.user.vip = Utils.StrToInt(erlArr.Value[8].getValueString());

        // A title is read only when the record has at least ten elements.
        if (erlArr.Value.Length > 9)
            baseData.user.Title = Utils.StrToInt(erlArr.Value[9].getValueString());

        return baseData;
    }

    private GfChatData ReadGuildFightMsg(ErlArray erlArr)
    {
        // Reads the same layout as ResolveChatRecord for elements 1 to 8. It keeps the send time
        // as a number and wraps the formatted time in brackets.
        GfChatData data = new GfChatData();

        data.audioTime = erlArr.Value[1].getValueString().ToInt();
        data.Uid = erlArr.Value[2].getValueString();
        data.style = erlArr.Value[3].getValueString();
        data.name = erlArr.Value[4].getValueString();
        data.lv = Utils.StrToInt(erlArr.Value[5].getValueString());

        data.sendTime = Utils.StrToLong(erlArr.Value[6].getValueString());
        string timeStr = Utils.FormatDateTime(Utils.UnixTimeToDateTime(data.sendTime));
        data.time = string.Format("[{0}]", timeStr);

        data.chatStr = erlArr.Value[7].getValueString();
        data.vip = Utils.StrToInt(erlArr.Value[8].getValueString());

        // Here the title sits at element 11 and is read only when the record has at least twelve
        // elements.
        if (erlArr.Value.Length > 11)
            data.title = Utils.StrToInt(erlArr.Value[11].getValueString());//最后附加称号和是否公会会长

        return data;
    }

	public void OnUpDataChatInfo()
	{
		// Registers a handler for chat pushes; each pushed batch goes to ReadChatInfo with push
		// set to true.
		GlobalNet.addEvent("chat",
			(ErlKVMessage msg, Connect _connect) =>
				{
			ErlArray arr = (ErlArray)msg.getValue("msg");

			if (arr == null) return;
			ReadChatInfo(arr.Value, true);
				},false);
	}

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitData(ErlList msg) {
		if (msg != null) {
			// SetIndex runs before the initial batch is read.
			ChatModel.inst.SetIndex();//设置红点标记
			ReadChatInfo(msg.Value);
		}
    }

	/// <summary>
	/// push为true时推送，什么时候都需要显示
	/// </summary>
	/// <param name="msg"></param>
	/// <param name="push"></param>
    private void ReadChatInfo(ErlType[] msg, bool push = false) {
		// An empty batch returns before the record counts are copied.
		if (msg.Length == 0) return;
		mWorldRecordCount = ChatModel.inst.WorldIndex;
		mPrivateRecordCount = ChatModel.inst.PriIndex;
        for (int j = 0; j < msg.Length; j++) {
            ErlArray arr = (ErlArray)msg[j];
            string channel = arr.Value[0].getValueString();
            // Every record is parsed as a chat record first. Channels 1 to 3 use it, and channel 4
            // reads its own copy through ReadGuildFightMsg.
            ChatBaseData cd = ResolveChatRecord(arr);
            switch (channel) {
                case "1":
                    // The record raises ChatWorldRec only when AddUserToList returns false, and
                    // ReceiverMsg is set only for messages from another user.
                    if (!ChatModel.inst.ChatWorld.AddUserToList(cd)) {
                        if(!cd.user.Uid.Equals(UserInfoModel.inst.Uid))
                            ChatModel.inst.ReceiverMsg = true;
						GlobalEvent.dispatch(eEventName.ChatWorldRec, cd);
                    }
                    break;
                case "2":
                    GfChatData gData2 = ReadGuildFightMsg(arr);
                    gData2.chatType = GFChatType.Guild;

                    // Channel 2 feeds both guild models and the team list, and push is passed on
                    // to the guild models.
                    GuildFightModel.inst.AddChat(gData2, push);
                    GuildDefinitelyModel.inst.AddChat(gData2,push);

                    // TeamPosition is at element 10 and is read only when the record has more than
                    // ten elements.
                    if (arr.Value.Length > 10)//V1.62新增
                        cd.TeamPosition = arr.Value[10].getValueString();
                 
                    if (!ChatModel.inst.ChatTeam.AddUserToList(cd)) {
                        if(!cd.user.Uid.Equals(UserInfoModel.inst.Uid))ChatModel.inst.ReceiverTeamMsg = true;
                        GlobalEvent.dispatch(eEventName.ChatTeamRec, cd);
                    }
                    break;
                case "3":
                    // A recent contact with the same uid is updated in place and marked unread
                    // before the private list is checked.
                    for (int i = 0; i < ChatModel.inst.ChatRecent.Count; i++) {
                        if (ChatModel.inst.ChatRecent.ChatList[i].user.Uid == cd.user.Uid) {
                            ChatModel.inst.ChatRecent.ChatList[i].user = cd.user;
                            ChatModel.inst.ChatRecent.ChatList[i].chatContent = cd.chatContent;
                            ChatModel.inst.ChatRecent.ChatList[i].isLook = false;
                            ChatModel.inst.ReceiverPrivateMsg = true;
                            break;
                        }
                    }

                    if (!ChatModel.inst.ChatPrivate.AddUserToList(cd)) {
                        if(!cd.user.Uid.Equals(UserInfoModel.inst.Uid))ChatModel.inst.ReceiverPrivateMsg = true;
						GlobalEvent.dispatch(eEventName.ChatPrivateRec, cd);
                    }
                    break;
                case "4":
                    // Channel 4 goes only to GuildFightModel as a battleground message; unknown
                    // channels are ignored.
                    GfChatData gData = ReadGuildFightMsg(arr);
                    gData.chatType = GFChatType.Battleground;

                    GuildFightModel.inst.AddChat(gData, push);
                    break;

            }
        }

	}

    /// <summary>
    /// Text of the last SendChat, used by OnOffline.
    /// </summary>
    private string m_Content;

    private int m_AudioTime;//语音时间

    private void OnOffline(string m_Content, int audioTime = 0) {
        // Builds the sender's own message from UserInfoModel with the local time. It then shows in
        // the private list and reaches ChatPrivateRec listeners even though the recipient is
        // offline.
        ChatBaseData chatData = new ChatBaseData();
        chatData.user.Uid = UserInfoModel.inst.Uid;
        chatData.user.Style = UserInfoModel.inst.Style;
        chatData.user.Nickname = UserInfoModel.inst.Nickname;
        chatData.user.Lv = UserInfoModel.inst.Lv;
        chatData.sendTime = Utils.FormatDateTime(GetDateTime());
        chatData.time = Utils.GetUnixTime();
        chatData.chatContent = m_Content;
        chatData.audioTime = audioTime;
        chatData.user.vip = UserInfoModel.inst.vip;
        ChatModel.inst.ChatPrivate.AddUserToList(chatData);
		GlobalEvent.dispatch(eEventName.ChatPrivateRec, chatData);
    }

    private DateTime GetDateTime() {
        return STime.getNowDateTime(0);
    }

    /// <summary>
    /// Identifies which request's reply Read should expect.
    /// </summary>
    public enum MyEnum {
        SendChat,
        GetMyInfo,
        GetPlayerInfoByUid,
        ToBlack,
        GetChatByChannelAndIndex,
        GetBlackList,
        RemoveBlackList
    }
}
