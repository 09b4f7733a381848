using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Chat state shared by the chat screens: one ChatData per channel, the send cooldowns, the unread
/// flags the main UI flashes, and the requests ChatNet sends. Reached through the static inst accessor.
/// </summary>
public class ChatModel : BaseModel, IIconTips
{
    /// <summary>World, team and private are the server's channel codes 1, 2 and 3; 0 means none chosen. System is -1,
    /// a player's message's chat type, whose head Chat.InitChat lets a tap open.</summary>
    public enum ChatChannel
    {
        CHAT_CHANNEL_WORLD = 1,
        CHAT_CHANNEL_TEAM = 2,
        CHAT_CHANNEL_PRIVATE = 3,
        CHAT_CHANNEL_SYSTEM = -1,
        CHAT_CHANNEL_RECRUIT = 5,
        CHAT_CHANNEL_RECENT,
        CHAT_CHANNEL_BLACK,
        CHAT_CHANNEL_TEAM_WAR,
        CHAT_CHANNEL_LATEST = CHAT_CHANNEL_RECENT, // ChatController opens it; ChatView shows it as the recent contacts
    }

    /// <summary>Message kinds sent with a chat; 1 and 2 are taken by system and notice entries.</summary>
    public enum ChatType
    {
        CHAT_TYPE_ROLE = 0,
    }

    public const int CHAT_SAVE_MAX_COUNT = 50;
    public static string CHAT_AUDIO_SERVER = "";
    public static int RECORD_TIME = 10;
    public static int RECORD_QUALITY = 8;

    public static ChatModel inst
    {
        get { return Facade.getModuleModel<ChatController, ChatModel>(); }
    }

    private ChatData mChatWorld, mChatTeam, mChatPrivate, mChatRecent, mChatSystem, mChatRecruit, mChatTeamWar;

    // Channels are made on first use: the private one loads its cache under the player's uid.
    public ChatData ChatWorld { get { return mChatWorld ?? (mChatWorld = new ChatData(ChatChannel.CHAT_CHANNEL_WORLD)); } }
    public ChatData ChatTeam { get { return mChatTeam ?? (mChatTeam = new ChatData(ChatChannel.CHAT_CHANNEL_TEAM)); } }
    public ChatData ChatPrivate { get { return mChatPrivate ?? (mChatPrivate = new ChatData(ChatChannel.CHAT_CHANNEL_PRIVATE)); } }
    public ChatData ChatRecent { get { return mChatRecent ?? (mChatRecent = new ChatData(ChatChannel.CHAT_CHANNEL_RECENT)); } }
    public ChatData ChatSystem { get { return mChatSystem ?? (mChatSystem = new ChatData(ChatChannel.CHAT_CHANNEL_SYSTEM)); } }
    public ChatData ChatRecruit { get { return mChatRecruit ?? (mChatRecruit = new ChatData(ChatChannel.CHAT_CHANNEL_RECRUIT)); } }
    public ChatData ChatTeamWar { get { return mChatTeamWar ?? (mChatTeamWar = new ChatData(ChatChannel.CHAT_CHANNEL_TEAM_WAR)); } }

    public List<UserData> blackList = new List<UserData>();
    public ChatBaseData ChatUserData = new ChatBaseData();
    public ChatBaseData currentPrivateTarget;
    public ChatChannel CurrentChatChanel;

    public bool CanChat = true;
    public int ChatCount;
    public bool ChatFaceIsOpen;
    public bool isVoiceModel;
    public float beforeAudioVolume = 1f;
    public float currAudioTime;
    public int worldFilterLv;
    public long FinallyChatLockTime;

    public bool ReceiverMsg;
    public bool ReceiverPrivateMsg;
    public bool ReceiverTeamMsg;

    public int ChatUserLvLimit = 10;
    public int ChatWordLimitCunt = 60;

    // Send cooldowns in seconds: the Code*Time values are the full lengths, CodeTime* the
    // remaining time, which runs down with the game's time from when a widget sets it.
    public float CodeWorldTime { get { return 10f; } }
    public float CodeTeamTime { get { return 10f; } }
    public float CodeTeamWarTime { get { return 10f; } }
    float codeEnd, codeEndTeam, codeEndTeamWar;
    public float CodeTime { get { return Mathf.Max(0f, codeEnd - Time.time); } set { codeEnd = Time.time + value; } }
    public float CodeTimeTeam { get { return Mathf.Max(0f, codeEndTeam - Time.time); } set { codeEndTeam = Time.time + value; } }
    public float CodeTimeTeamWar { get { return Mathf.Max(0f, codeEndTeamWar - Time.time); } set { codeEndTeamWar = Time.time + value; } }

    public int WorldIndex { get; private set; }
    public int PriIndex { get; private set; }

    public string PrefixWorldIndex { get { return UserInfoModel.inst.Uid + "_ChatWorldIndex"; } }
    public string PrefixTeamIndex { get { return UserInfoModel.inst.Uid + "_ChatTeamIndex"; } }

    /// <summary>Remembers how many world and private entries were held before a push is read.</summary>
    public void SetIndex()
    {
        WorldIndex = ChatWorld.Count;
        PriIndex = ChatPrivate.Count;
    }

    public void ReqGetInfo(CallBack callBack)
    {
        GameNetBase.getNet<ChatNet>().GetMyInfo(callBack);
    }

    public void ReqGetChatUserInfo(CallBack callBack, string uid)
    {
        GameNetBase.getNet<ChatNet>().GetUserInfo(callBack, uid);
    }

    public void ReqChatAddToBlack(CallBack callBack, string uid)
    {
        GameNetBase.getNet<ChatNet>().AddUserToBlackList(callBack, uid);
    }

    public void ReqChatSengMsg(CallBack callBack, ChatChannel channel, ChatType type, string str, string uid)
    {
        GameNetBase.getNet<ChatNet>().SendChat(callBack, (int)channel, (int)type, str, uid);
    }

    /// <summary>Sends a recorded clip (its upload url) on the current channel; private clips go to the chosen target.</summary>
    public void SendAudioMsg(string url, int time, CallBack callBack)
    {
        ChatChannel channel = CurrentChatChanel;
        string uid = UserInfoModel.inst.Uid;
        if (channel == ChatChannel.CHAT_CHANNEL_PRIVATE || channel == ChatChannel.CHAT_CHANNEL_RECENT || channel == ChatChannel.CHAT_CHANNEL_LATEST)
        {
            if (currentPrivateTarget == null) return;
            channel = ChatChannel.CHAT_CHANNEL_PRIVATE;
            uid = currentPrivateTarget.user.Uid;
        }
        else if (channel != ChatChannel.CHAT_CHANNEL_TEAM)
        {
            channel = ChatChannel.CHAT_CHANNEL_WORLD;
        }
        GameNetBase.getNet<ChatNet>().SendChat(callBack, (int)channel, (int)ChatType.CHAT_TYPE_ROLE, url, uid, time);
    }

    /// <summary>A rolling notice also shows in the world and system lists, with its notice type as chat type.</summary>
    public void RegisterToWoldChat(RollingTipData tip)
    {
        if (tip == null) return;
        // Each list its own entry: a list disposes the entry it drops at its cap.
        foreach (ChatData list in new[] { ChatWorld, ChatSystem })
            list.AddUserToList(new ChatBaseData { time = tip.time, sendTime = Utils.FormatDateTime(Utils.UnixTimeToDateTime(tip.time)), chatContent = tip.tipstr, chatType = tip.type, isLook = true });
    }

    static readonly Regex sFaceCode = new Regex("#(\\d{1,2})");

    /// <summary>Turns the typed face keys ("#7") into the face segments the chat items draw ("{　f:7}").</summary>
    public string DecodeFace(string str)
    {
        if (string.IsNullOrEmpty(str)) return str;
        return sFaceCode.Replace(str, "{　f:$1}");
    }

    /// <summary>True when the text repeats one face three or more times in a row.</summary>
    public bool CheckEmoticon(string str)
    {
        if (string.IsNullOrEmpty(str)) return false;
        string last = null;
        int run = 0;
        int pos = 0;
        foreach (Match m in sFaceCode.Matches(str))
        {
            if (m.Value == last && m.Index == pos) run++;
            else run = 1;
            last = m.Value;
            pos = m.Index + m.Length;
            if (run >= 3) return true;
        }
        return false;
    }

    /// <summary>True when a private message from someone else has not been read.</summary>
    public bool CheckIsHasPrivateChat()
    {
        string me = UserInfoModel.inst.Uid;
        List<ChatBaseData> list = ChatPrivate.ChatList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].user.Uid != me && !list[i].isLook) return true;
        }
        return false;
    }

    /// <summary>True when the world list holds a message from someone else newer than lastChatTime.</summary>
    public bool CheckWorldChatIsLook(long lastChatTime)
    {
        return HasNewer(ChatWorld, lastChatTime);
    }

    public bool CheckTeamChatIsLook(long lastChatTime)
    {
        return HasNewer(ChatTeam, lastChatTime);
    }

    bool HasNewer(ChatData data, long lastChatTime)
    {
        string me = UserInfoModel.inst.Uid;
        List<ChatBaseData> list = data.ChatList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].time > lastChatTime && list[i].user.Uid != me) return true;
        }
        return false;
    }

    public int GetIconShowTips(params object[] args)
    {
        return (ReceiverMsg || ReceiverPrivateMsg || ReceiverTeamMsg) ? 1 : 0;
    }

    public bool IsVisible()
    {
        return false;
    }
}
