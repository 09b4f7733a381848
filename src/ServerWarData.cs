/// <summary>
/// 参战的队伍信息
/// </summary>
public class ServerWarUser
{

    public string uid;
    public string nameStr;
    public string iconStr;
    public string serverStr;
    public string teamId;
    public int vip;
    public ServerWarModel.CliqueType type;
    public int rank;
    public int level;
    public long fightValue;
    public long hurt;

    public System.Collections.Generic.List<ServerWarHeroData> heroDatas;
    /// <summary>
    /// uid and teamId start empty rather than null, so the Equals calls in ServerWarCityData's
    /// remove methods work on default users.
    /// </summary>
    public ServerWarUser()
    {
        uid = string.Empty;
        teamId = string.Empty;
        nameStr = string.Empty;
        iconStr = string.Empty;
        serverStr = string.Empty;
        type = ServerWarModel.CliqueType.heaven;
        vip = 0;
        hurt = 0;
        rank = 0;
        level = 0;
        fightValue = 0;
        heroDatas = new System.Collections.Generic.List<ServerWarHeroData>();
    }
    public ServerWarUser Clone()
    {
        ServerWarUser user = new ServerWarUser();
        user.uid = uid;
        user.teamId = teamId;
        user.nameStr = nameStr;
        user.iconStr = iconStr;
        user.serverStr = serverStr;
        user.type = type;
        user.vip = vip;
        user.hurt = hurt;
        user.rank = rank;
        user.level = level;
        user.fightValue = fightValue;
        // The hero list is shared, not copied, so changes to the clone's list also show in the
        // original.
        user.heroDatas = heroDatas;
        return user;
    }
}
/// <summary>
/// 我的队伍信息
/// </summary>
public class ServerWarTeamData : GfMyTeamData
{
    public int index;
    public System.Collections.Generic.List<ServerWarHeroData> heroDatas = new System.Collections.Generic.List<ServerWarHeroData>();
    public System.DateTime reLifeTime;
    public bool AllHeroIsDead()
    {
        // A team with blood at 0 or below counts as dead whatever its heroes' state. Otherwise
        // every hero must be dead, and an empty hero list also returns true.
        if (blood <=0)
            return true;

        for (int i = 0; i < heroDatas.Count; i++)
        {
            if (!heroDatas[i].isDead)
                return false;        
        }

        return true;
    }
    public bool HeroIsDead(string heroId)
    {
        for (int i = 0;i < heroDatas.Count;i++)
        {
            if (heroDatas[i].id == heroId)
                return heroDatas[i].isDead;
        }

        // An id not found in the team is reported as dead.
        return true;
    }
    public void FuhuoTeam(bool use)
    {
        SetAllRoleDead(false);
        // Revival happens whether or not a count is spent. The count drops only when use is true,
        // and it never drops below zero.
        if (use && hasRelifeCount > 0)
            hasRelifeCount--;
    }
    public void SetAllRoleDead(bool isDead = true)
    {
        if(isDead)
        {
            blood = 0;
            // A dead team is moved to the player's main city sid.
            cityId = ServerWarModel.inst.GetMyMainCitySid();
        }
        else
        {
            blood = 1000;
        }
        int hp = isDead ? 0 : 1000;
        for(int i = 0;i < heroDatas.Count;i ++)
        {
            // Assigning through the hp setter also updates each hero's isDead flag.
            heroDatas[i].hp = hp;
        }
    }
    /// <summary>
    /// 获取全部英雄当前血量
    /// </summary>
    public int GetCurrentHeroHp()
    {
        int hp = 0;
        for(int i = 0;i < heroDatas.Count;i ++)
        {
            // Dead heroes are skipped, so the sum covers only living heroes.
            if (!heroDatas[i].isDead)
                hp += heroDatas[i].hp;
        }

        return hp;
    }
    /// <summary>
    /// 获取全部英雄的最大血量
    /// </summary>
    public int GetAllHeroMaxHp()
    {
        if (heroDatas.Count > 0)
            return heroDatas.Count * 1000;
        else
            return 1;
    }
}

/// <summary>
/// 英雄数据
/// </summary>
public class ServerWarHeroData : GfHeroData
{
	public long fightValue;
	public string teamId;
	
	private int mHp = 0;
	public int hp
	{
		get { return mHp; }
		set
		{
			mHp = value;
			// isDead is recomputed on every assignment, with 0 or any negative value meaning dead.
			isDead = (mHp <= 0);
		}
	}
}

public class ServerWarBuffData
{
    public ServerWarBuffData(string id)
    {
        sid = id;
        baseData = GameConfig.get<ServerWarBuffConfig>(sid);
    }
    /// <summary>
    /// This constructor leaves sid and baseData null.
    /// </summary>
    public ServerWarBuffData() { }
    public string sid;
    public ServerWarBuffConfig baseData;
    public bool isActive = false;
    public System.DateTime overTime;
    public string killerName;
}

public class ServerWarRankData : MYRankData
{
    public string serverName;
    public string forceName;
    public string type;
    public bool isGet = false;   //是否领过该奖励
}

public class ServerWarCityData
{
    /// <summary>
    /// This constructor leaves City null, and IsNeighborCity needs City to be set.
    /// </summary>
    public ServerWarCityData() { }
    public ServerWarCityData(string id) {
        this.id = id;
        City = GameConfig.get<ServerWarCityConfig>(id);
    }

    public string id;
    public string type;
    public int teamCount;
    public int attackCd;
    public int guardCd;
    public ServerWarCityConfig City;
    public bool IsBoss = false;
    public string bossSid = string.Empty;
    public System.Collections.Generic.List<ServerWarBuffData> buffs = new System.Collections.Generic.List<ServerWarBuffData>();
    public System.Collections.Generic.List<ServerWarUser> users = new System.Collections.Generic.List<ServerWarUser>();

    public bool IsNeighborCity(string citySid)
    {
        if (City.neighbor.Length > 0)
        {
            for (int i = 0; i < City.neighbor.Length; i++)
            {
                // Compares exactly against each configured neighbor sid in turn.
                if (City.neighbor[i].Equals(citySid))
                    return true;
            }
        }

        return false;
    }
    public void AddToUser(ServerWarUser user)
    {
        if (user != null) 
            users.Add(user);

        // teamCount rises even when user is null, so it can exceed users.Count.
        teamCount++;
    }
    /// <summary>
    /// 自己的队伍撤退
    /// </summary>
    /// <param name="teamId"></param>
    /// <returns></returns>
    public ServerWarUser RemoveMyTeam(string teamId)
    {
        // Uses the current player's uid.
        return RemoveTeamBy(UserInfoModel.inst.Uid,teamId);
    }
    public ServerWarUser RemoveTeamBy(string uid,string teamId)
    {
        ServerWarUser user = null;
        if(users.Count > 0)
        {
            for(int i = 0;i < users.Count;i ++)
            {
                if (users[i].uid.Equals(uid) && users[i].teamId.Equals(teamId))
                {
                    // Only the first match is removed, and a clone of it is returned. When nothing
                    // matches, the result is null, yet teamCount still falls by one (never below
                    // zero).
                    user = users[i].Clone();
                    users.RemoveAt(i);
                    break;
                }
            }
        }
        if (teamCount > 0)
            teamCount--;

        return user;
    }
    public bool TryRemoveTeamBy(string uid, string teamId)
    {
        if (users.Count > 0)
        {
            for (int i = 0; i < users.Count; i++)
            {
                if (users[i].uid.Equals(uid) && users[i].teamId.Equals(teamId))
                {
                    // Unlike RemoveTeamBy, teamCount falls only when a matching user is actually
                    // removed.
                    if (teamCount > 0)
                        teamCount--;
                    users.RemoveAt(i);
                    return true;
                }
            }
        }

        return false;
    }

}

public class ServerWarBossData
{
    public ServerWarBossData(string id) {
        this.id = id;
        baseData = GameConfig.get<ServerWarBossConfig>(id);
    }

    public string buffId;
    public string cityId;
    public int hpPermillage;
    public string id;
    public bool isFight = false;
    public long time;
    public ServerWarBossConfig baseData;
    public long maxHp;
    public long currentHp;
}

public class ServerWarChatData
{
    public string Uid;
    public int vip;
    public string ReportType;
    public string name;
    public string time;
    public string style;
    public string type;
    public int lv;
    public string chatStr;
	public ServerWarModel.ChatType chatType;
    public string cityID;
    public string winStr;
    public long sendTime;
    public string buffID;
    public string server;
    public int audioTime = 0;//语音留言时长
}

/// <summary>
/// 攻击热度奖励
/// </summary>
public class SwHurtAwardData
{
	public string id;
	public bool isGet;
	public ServerWarHurtAwardConfig baseData;
    public SwHurtAwardData(ServerWarHurtAwardConfig cfg)
    {
        id = cfg.id;
        isGet = false;
        baseData = cfg;
        getList = new System.Collections.Generic.List<AwardData>();
        for(int i = 0;i < baseData.awards.Length;i ++)
        {
            // Each configured award is converted once, at construction.
            getList.Add(ItemUtils.Convert(baseData.awards[i]));
        }
    }
    public System.Collections.Generic.List<AwardData> getList { get; private set; }
}

public class ServerWarLogData
{
    public string result;
    public string state;
    public string logSid;
    public string nameStr;
    public string iconStr;
    public string serverStr;
    public int lv;
    public System.DateTime time;
    public bool isLook = false;

    public System.Collections.Generic.List<ServerWarHeroData> AttackTeamHeros = new System.Collections.Generic.List<ServerWarHeroData>();
    public System.Collections.Generic.List<ServerWarHeroData> GuardTeamHeros = new System.Collections.Generic.List<ServerWarHeroData>();
}
