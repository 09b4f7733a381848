/*
 * Turns server replies, given as nested ErlArray tuples, into the records that the space-time
 * battle screens and SpaceTimeBattleModel work with. HeroData reads one hero tuple. TeamData and
 * PlayerData build lists of HeroData from nested tuples, and PlayerData also converts experience
 * values into levels through the config tables. The other classes are plain holders filled
 * elsewhere, grouping PlayerData or MatchPlayerData for matches, bets, winners and logs. Each
 * constructor reads its fields by position, so the read order must match the order the server
 * sends.
 */
using System.Collections.Generic;

//位置数据结构
public struct HeroData
{
    public string strId;
    public string skilID;
    public int stage;
    /// <summary>
    /// Raw experience; GetTeamData in SpaceTimeBattleModel turns it into a level through
    /// RoleExpConfig.
    /// </summary>
    public long heroEx;
    public int star;
    public int heroPower;

    /// <summary>
    /// Reads six fields in order: id, skilID, stage, experience, star and power. Numeric fields
    /// arrive as strings and are converted with ClassStaticEx, so the tuple must hold at least six
    /// elements.
    /// </summary>
    public HeroData(ErlArray heroinfo)
    {
        int i = 0;
        strId = heroinfo.Value[i++].getValueString();
        skilID = heroinfo.Value[i++].getValueString();
        stage = ClassStaticEx.ToInt(heroinfo.Value[i++].getValueString());
        heroEx = ClassStaticEx.ToLong(heroinfo.Value[i++].getValueString());
        star = ClassStaticEx.ToInt(heroinfo.Value[i++].getValueString());
        heroPower = ClassStaticEx.ToInt(heroinfo.Value[i++].getValueString());
    }
}

//战斗数据结构
public class TeamData
{
    public List<HeroData> AttackHeroList = new List<HeroData>();
    /// <summary>
    /// Only the two-argument constructor sets this; otherwise it stays a default struct with null
    /// strings and zero numbers.
    /// </summary>
    public HeroData GuardHero;

    /// <summary>
    /// Each element of attackHeroList is expected to be a hero tuple; the `as` cast gives null for
    /// anything else.
    /// </summary>
    public TeamData(ErlArray attackHeroList)
    {
        for (int i = 0; i < attackHeroList.Value.Length; i++)
        {
            ErlArray hero = attackHeroList.Value[i] as ErlArray;
            HeroData heroData = new HeroData(hero);
            AttackHeroList.Add(heroData);
        }
    }

    public TeamData(ErlArray attackHeroList, ErlArray guard)
    {
        for (int i = 0; i < attackHeroList.Value.Length; i++)
        {
            ErlArray hero = attackHeroList.Value[i] as ErlArray;
            HeroData heroData = new HeroData(hero);
            AttackHeroList.Add(heroData);
        }
        // The guard is one flat hero tuple, not a list of heroes.
        GuardHero = new HeroData(guard);
    }
}

//每天的比赛总表
public class SingleMatchData
{
    public PlayerData AttackData;
    public PlayerData DefensiveData;
    public int VideoId;
    public string FightVersion;
    public long MatchTime;
}

public class MatchPlayerData
{
    public string strId;

    public string playerName;
    public string serverName;
    public string playerHead;
    public int playerEx;
    public long vipEx;

    /// <summary>
    /// The id is passed in separately, so the tuple order here (name, server, head, experience,
    /// VIP) differs from PlayerData's. A null or empty tuple leaves every field except strId at its
    /// default. Level experience becomes a level via UserConfig, while vipEx keeps the raw value.
    /// </summary>
    public MatchPlayerData(string strid, ErlArray attackData)
    {
        strId = strid;
        if (attackData != null && attackData.Value.Length > 0)
        {
            int i = 0;
            playerName = attackData.Value[i++].getValueString();
            serverName = attackData.Value[i++].getValueString();
            playerHead = attackData.Value[i++].getValueString();
            playerEx = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToLong(attackData.Value[i++].getValueString()));
            vipEx = ClassStaticEx.ToLong(attackData.Value[i++].getValueString());
        }
    }
}

//赛事表
public class MatchTarget
{
    public MatchPlayerData playerData;
    public long FightStartTime;
    public int FightEndTime;
}

//每天的胜利玩家
public class SpaceTBWinner
{
    public MatchPlayerData Playerdata;
    public List<List<HeroData>> AttackTeamList = new List<List<HeroData>>();
    public List<HeroData> GuardLsit = new List<HeroData>();
    public int Power;
}

public class SpaceTBBetting
{
    public PlayerData AttackData;
    public PlayerData DefensiveData;

    public string BettingId;
    public int BettingState; //0为正常，1为失败   
    public int GetState; //0为没有领取，1为领取
    public int VideoId;
    public string FightVersion;
}

public class PlayerData
{
    public string strId;
    public string serverName;
    public string playerName;
    public string playerHead;
    public int playerEx;
    public int vipEx;
    /// <summary>
    /// Score is parsed to an int, but power is kept as the raw string.
    /// </summary>
    public int score;
    public string power;

    public List<List<HeroData>> AttackTeams = new List<List<HeroData>>();
    /// <summary>
    /// Keyed by guard slot position, so an empty slot leaves a gap in the keys instead of shifting
    /// later guards.
    /// </summary>
    public Dictionary<int, HeroData> GuardTeams = new Dictionary<int, HeroData>();

    public int FightNum;
    public int FailNum;

    public PlayerData() { }

    /// <summary>
    /// Fields are read in this order: id, server, name, head, level experience, VIP experience,
    /// score, power, a teams tuple, fight count and fail count. Both experience values are
    /// converted to levels, using UserConfig and VipConfig respectively.
    /// </summary>
    public PlayerData(ErlArray attackData)
    {
        if (attackData != null && attackData.Value.Length > 0)
        {
            int i = 0;
            strId = attackData.Value[i++].getValueString();
            serverName = attackData.Value[i++].getValueString();
            playerName = attackData.Value[i++].getValueString();
            playerHead = attackData.Value[i++].getValueString();
            playerEx = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToLong(attackData.Value[i++].getValueString()));
            vipEx = GameUtils.expToLv(Config.getConfig<VipConfig>(), ClassStaticEx.ToLong(attackData.Value[i++].getValueString()));
            score = ClassStaticEx.ToInt(attackData.Value[i++].getValueString());
            power = attackData.Value[i++].getValueString();

            // The teams tuple holds the attack teams at index 0 and the guards at index 1.
            ErlArray InTeams = attackData.Value[i++] as ErlArray;
            ErlArray AttackInTeams = InTeams.Value[0] as ErlArray;
            for (int j = 0; j < AttackInTeams.Value.Length; j++)
            {
                ErlArray parent = AttackInTeams.Value[j] as ErlArray;
                List<HeroData> hList = new List<HeroData>();
                // A team arrives either as a list of hero tuples or as one flat hero tuple of
                // scalars. The first non-tuple element means the parent itself is the hero, so it
                // is parsed once and the loop stops. For example, a parent of [id, skin, stage,
                // ...] yields a one-hero team.
                for (int k = 0; k < parent.Value.Length; k++)
                {
                    ErlArray heroinfo = parent.Value[k] as ErlArray;
                    if (heroinfo != null)
                        hList.Add(new HeroData(heroinfo));
                    else
                    {
                        hList.Add(new HeroData(parent));
                        break;
                    }
                }
                AttackTeams.Add(hList);
            }

            // A non-tuple guard entry leaves GuardTeams empty. Slots whose tuple is empty are
            // skipped, so guards [[], hero] produce only key 1.
            ErlArray guard = InTeams.Value[1] as ErlArray;
            if (guard != null)
            {
                for (int j = 0; j < guard.Value.Length; j++)
                {
                    ErlArray hero = guard.Value[j] as ErlArray;
                    if (hero != null && hero.Value.Length>0)
                    {
                        HeroData heroData = new HeroData(guard.Value[j] as ErlArray);
                        GuardTeams.Add(j, heroData);
                    }
                }
            }

            FightNum = ClassStaticEx.ToInt(attackData.Value[i++].getValueString());
            FailNum = ClassStaticEx.ToInt(attackData.Value[i++].getValueString());

            // This has a side effect on the shared model. During the preliminaries, parsing the
            // local player's own record with a fail count exactly equal to OutLine marks that
            // player as eliminated.
            if (SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.Preliminary && strId == UserInfoModel.inst.Uid && FailNum == SpaceTimeBattleModel.Inst.OutLine)
            {
                SpaceTimeBattleModel.Inst.IsOut = true;
                SpaceTimeBattleModel.Inst.OutFlag = true;
            }                
        }
    }
}

public class LogArray
{
    public string Uid;
    public List<List<HeroData>> AttackTeams = new List<List<HeroData>>();
    public Dictionary<int, HeroData> GuardTeams = new Dictionary<int, HeroData>();
}
