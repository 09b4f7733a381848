using System.Collections.Generic;

public class ClothTypeConfig : GameConfigData, IVariableCfg
{
    public string id;
    public string icon;
    public string shortName;
    public string fullName;

    public void ChangeId(string sid)
    {
        id = sid;
    }
}

public class HonourWarRivalInfo
{
    /// <summary>
    /// ID
    /// </summary>
    public string uid;

    /// <summary>
    /// 昵称
    /// </summary>
    public string name;

    /// <summary>
    /// 服务器ID
    /// </summary>
    public string serverId;

    /// <summary>
    /// 实力
    /// </summary>
    public int fighting;

    /// <summary>
    /// 形象[盔甲，武器]
    /// </summary>
    public string showRole;

    /// <summary>
    /// 头像
    /// </summary>
    public string icon;

    /// <summary>
    /// 等级
    /// </summary>
    public int lv;

    /// <summary>
    /// 服务器
    /// </summary>
    private string _server;

    /// <summary>
    /// NPC
    /// </summary>
    public bool isNpc;

    /// <summary>
    /// vip等级
    /// </summary>
    public int vip;

    /// <summary>
    /// 获赞数
    /// </summary>
    public int liking;

    /// <summary>
    /// 状态
    /// </summary>
    public int state;
    
    /// <summary>
    /// 队伍信息
    /// </summary>
    public MyList<HonourWarRivalRole> teamInfo;

    /// <summary>
    /// 守护英雄
    /// </summary>
    public HonourWarRivalRole GuardRole;

    /// <summary>
    /// Looked up from the login server list on first use. If no server matches, it stays null and
    /// the search runs again on the next read.
    /// </summary>
    public string Server
    {
        get
        {
            if (string.IsNullOrEmpty(_server))
            {
                List<SDK_ServerListInfo> listServer = LoginModel.inst.listServer;
                int count = listServer.Count;
                for (int i = 0; i < count; i++)
                {
                    SDK_ServerListInfo info = listServer[i];
                    if (info.sid.Equals(this.serverId))
                    {
                        _server = listServer[i].name;
                        break;
                    }
                }
            }

            return _server;
        }
        set { _server = value; }
    }

}

public class HonourWarRivalRole: Skin
{

    /// <summary>
    /// 系统ID
    /// </summary>
    public string sid;

    /// <summary>
    /// 等级
    /// </summary>
    public int lv;

    /// <summary>
    /// 星级
    /// </summary>
    public int star;
    
    /// <summary>
    /// 品阶
    /// </summary>
    public int quality;
}

public class HonourWarRankInfo
{
    /// <summary>
    /// ID
    /// </summary>
    public string userId;
    /// <summary>
    /// 昵称
    /// </summary>
    public string userName;

    public int lv;

    /// <summary>
    /// 声望
    /// </summary>
    public int point;
    /// <summary>
    /// 头像
    /// </summary>
    public string icon;

    //服务器
    public string serverName;

    //排名
    public int rank;

    /// <summary>
    /// 状态
    /// </summary>
    public int state;
}

public class HonourWarSupportInfo
{
    /// <summary>
    /// 战胜方 0 挑战方胜 1 守擂方胜
    /// </summary>
    public int matchId;
    /// <summary>
    /// 16 8 4
    /// </summary>
    public int stage;
    /// <summary>
    /// servername_uid
    /// </summary>
    public string uid;

    public string name;

    //支持者状态
    public int state;
    /// <summary>
    /// 领取奖励个数
    /// </summary>
    public int awardCount;
    /// <summary>
    /// 奖励数据 {"物品ID",数量}
    /// </summary>
    public List<AwardData> award = new List<AwardData>();
}

public class HonourWarRecordInfo
{
    /// <summary>
    /// 战报ID
    /// </summary>
    public string id;
    /// <summary>
    /// 服务器版本号
    /// </summary>
    public string battleVersion;
    /// <summary>
    /// 玩家1数据
    /// </summary>
    public HonourWarRivalInfo player1;
    /// <summary>
    /// 玩家2数据
    /// </summary>
    public HonourWarRivalInfo player2;
}

public class HWSiftingRecordData
{
    public string uid;
    public string name;
    public string icon;
    public int lv;
    public bool isWin;
    public string server;
    public long time;
    public bool isAttack;
    public int point;
}
