/*
 * Data holders for sign-up times, rankings, chat reports, teams, cities, buffs, city players,
 * heroes and results. GfChatData either takes the current user's profile for a typed message or
 * fills a GFChatConfig format chosen by report type. The two city classes look up their stronghold
 * config from cityId on first read and cache it. GfMyTeamData raises any positive blood below 10
 * to 10.
 */
using System;
using System.Collections.Generic;

public class GfApplyData
{
    public GFStateType state;
    public GFStateType trueState;

    public DateTime endDateTime;//报名结束时间
    public DateTime applyDateTime;//申请军团战时间
    public DateTime beginDataTime;
    public SociatyPositionLevel nowPlayerJob;
    public DateTime matchDateTime;
    public DateTime matchStartDateTime;
    public DateTime prepareDateTime;
    public DateTime clearingDateTime;
    public DateTime warEndTime;
    public long ErollBeginTime;
}

public class GfArmyRankData
{
    public string uid;
    public int rank;
    public string iconId;
    public string name;
    public int lv;
    public int point;
    public int birthCity;
    public string server;
    public int supportCount;   // 军团战支持者个数
    public int supportRank;     //军团战 武神声望 当前排名
}
public class GfChatData
{
    public string Uid;
    public int vip;
    public int title;
    public string name;
    public string time;
    public string style;
    public string guild;
    public int lv;
    public string chatStr;//A攻占了 B
    public GFChatType chatType;
    public string cityID;
    public string winStr;//战报语音
    public long sendTime;
    public string buffID;
    public int audioTime;
    public string server;
    /// <summary>
    /// Picks the format by the numeric type. Capture fills it with guild, name and the stronghold
    /// name for cityID. BattlefieldReport fills it with guild, name and winStr. BufferCapture uses
    /// the format unchanged. Any other type leaves chatStr as it was.
    /// </summary>
    public void SetChatStr(int type)
    {
        GFChatConfig config = GameConfig.get<GFChatConfig>(type.ToString());
        switch (type)
        {
            case (int)GFReportType.Capture:
                chatStr = string.Format(config.format, guild, (name), GameConfig.get<StrongholdsConfig>(cityID).name);
                break;
            case (int)GFReportType.BattlefieldReport:
                chatStr = string.Format(config.format, guild, (name), winStr);
                break;
            case (int)GFReportType.BufferCapture:
                chatStr = config.format;
                break;
        }
    }
    /// <summary>
    /// Most string fields start empty rather than null, but guild and server stay null.
    /// </summary>
    public GfChatData()
    {
        vip = 0;
        Uid = "";
        title = 0;
        name = "";
        time = "";
        style = "";
        lv = 0;
        chatStr = "";
        cityID = "";
        winStr = "";
        buffID = "";
        chatType = GFChatType.BattlefieldReport;
    }
    /// <summary>
    /// Sender details come from UserInfoModel. The time is formatted with two-digit hour and
    /// minute, so 9:05 becomes "[09:05]".
    /// </summary>
    public GfChatData(GFChatType type, string str, int title)
    {
        this.Uid = UserInfoModel.inst.Uid;
        this.style = UserInfoModel.inst.Style;
        this.lv = UserInfoModel.inst.Lv;
        this.name = UserInfoModel.inst.Nickname;
        this.vip = UserInfoModel.inst.vip;
        this.chatStr = str;
        this.title = title;
        this.chatType = type;
        DateTime date = STime.getNowDateTime(0);
        this.time = string.Format("[{0:D2}:{1:D2}]", date.Hour, date.Minute);
    }
}

public class GfHurtRankData
{
    public string uid;
    public int rank;
    public string iconId;
    public int lv;
    public string name;
    public long hurt;  // 伤害数
    public int vip;
    public string armyName;
    public string server;
}

public class GfMyTeamData
{
    public string teamId;
    public string cityId;
    public int maxFightCount;
    public int hasFightCount;
    public int maxRelifeCount;
    public int hasRelifeCount;
    public List<string> heros = new List<string>();
    public bool isAllDie;
    private int _blood = 0;
    public int blood
    {
        get { return _blood; }
        set
        {
            // Values 1 to 9 are stored as 10. For example, 3 gives 10, while 0, negatives and 10
            // or more are stored as given.
            if (value > 0 && value < 10)
                _blood = 10;
            else
                _blood = value;
        }
    }
}

public class GfCityData
{
    private StrongholdsConfig _baseconfig;
    public string cityId;
    public string armyId;
    public int garrisonCount;
    public string armyName;
    public List<GFBuffInfo> buffs = new List<GFBuffInfo>();
    public List<GfCityPlayerInfo> playerList = new List<GfCityPlayerInfo>();
    public string server;
    public long attackCd;
    public long guardCd;
    public StrongholdsConfig baseConfig
    {
        get
        {
            // The cached config is not refreshed if cityId changes later. A null lookup result is
            // retried on the next read.
            if (_baseconfig == null)
                _baseconfig = GameConfig.get<StrongholdsConfig>(cityId);
            return _baseconfig;
        }
        set
        {
            _baseconfig = value;
        }
    }

}
public class GDCityData
{
    private GDStrongholdsConfig _baseconfig;
    public string cityId;
    public string armyId;
    public int garrisonCount;
    public string armyName;
    public List<GFBuffInfo> buffs = new List<GFBuffInfo>();
    public List<GfCityPlayerInfo> playerList = new List<GfCityPlayerInfo>();
    public long attackCd;
    public long guardCd;
    public GDStrongholdsConfig baseConfig
    {
        get
        {
            // Same lazy lookup as GfCityData, but against GDStrongholdsConfig.
            if (_baseconfig == null)
                _baseconfig = GameConfig.get<GDStrongholdsConfig>(cityId);
            return _baseconfig;
        }
        set
        {
            _baseconfig = value;
        }
    }

}
public class GFBuffInfo
{
    public string id;
    public long endTime;
}

public class GfCityPlayerInfo
{
    public string uid;
    public string name;
    public string teamId;
    public string iconId;
    public int lv;
    public int vip;
    public long fight;
    public long hurt;
    public List<GfHeroData> heros = new List<GfHeroData>();
    public string armyName;
    public string Style;
    public string GuardHero;
}

public class GfHeroData : Skin
{
    public string id;
    public int lv;
    public int star;
    public int stage;
    public bool isDead;
}

public class GfResultData
{
    public string GId;
    public int integral;
    public string guildName;
    public GFLineupType lineupType;
    public string cityID;
    public int guildLv;
    public int joinNum;
    public int honorLv;
    public int guildIcon;
    public string server;
    public GfResultData()
    {
        GId = string.Empty;
        integral = 0;
        guildName = string.Empty;
        lineupType = GFLineupType.hadesWarrior;
        cityID = string.Empty;
        guildLv = 0;
        joinNum = 0;
        // honorLv and guildIcon default to 1; the other fields default to zero or empty.
        honorLv = 1;
        guildIcon = 1;
        server = "";
    }

}
