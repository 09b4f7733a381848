/*
 * Models galaxy battle participants and results. GalaxyRole is parsed from an ErlArray whose first
 * element "npc" selects the NPC layout (rank, team id, level, teams) over the player layout (name,
 * level, icon, rank, wins). Enemy teams pass through ReadEnemyTeam, which caps each team at the
 * count GalaxyBattleModel allows for the level and clamps hero levels. GalaxyBattleData tracks
 * remaining and bought battle and refresh counts. The RTPVP classes hold score, rank and award
 * snapshots, and PVPServerData reads an ip and a port.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;


public class GalaxyRole
{
    public string Uid;
    public string Name;
    public int Lv;
    public string Icon;
    public string Rank;
    public int WinNum;
    public string Model;
    public int[] HideTeams;
    public List<GalaxyTeamRole>[] Teams;
    public bool IsNpc;
    public string NpcTeamId;
    /// <summary>
    /// Teams stays null here, so TeamHaveRole throws until RefreshTeams has run.
    /// </summary>
    public GalaxyRole()
    {
        HideTeams = new int[0];
    }
    public GalaxyRole(ErlArray arr)
    {
        // Element 0 is a tag; the string "npc" selects the NPC layout of the remaining elements.
        IsNpc = arr.Value[0].getValueString().Equals("npc");

        Uid = arr.Value[1].getValueString();
        
        if (IsNpc)
        {
            //npc
            Rank = arr.Value[2].getValueString();            
            NpcTeamId = arr.Value[3].getValueString();
            Lv = Utils.StrToInt(arr.Value[4].getValueString());

            // When the rank has a config entry, name, icon, wins and level all come from that
            // entry and replace the level read above. Otherwise the name and icon are random, wins
            // are 0 and the server level is kept.
            if( GalaxyBattleModel.inst.NpcRankConfig.ContainsKey(Rank) )
            {                
                GalaxyNpcRankConfig c = GalaxyBattleModel.inst.NpcRankConfig[Rank] as GalaxyNpcRankConfig;
                Name = c.name;
                Icon = c.icon;
                WinNum = Utils.StrToInt(c.winNum);
                Lv = Utils.StrToInt(c.level);
            }
            else
            {

                Name = RandomName();
                Icon = RandomHeroFigure();
                
                WinNum = 0;

            }
            // Teams are read from element 5 using the final Lv, so a config level also sets the
            // hero level cap.
            Teams = ReadEnemyTeam(arr.Value[5] as ErlList, Lv);
            // HideTeams is computed only in the NPC branch; a player built here keeps HideTeams
            // null.
            HideTeams = GetRoleHideTeams(Teams);
            Model = Icon;
        }
        else
        {
            //玩家
            Name = arr.Value[2].getValueString();
            Lv = Utils.StrToInt(arr.Value[3].getValueString());
            Icon = GameUtils.GetUserIconId(arr.Value[4].getValueString());
            Rank = arr.Value[5].getValueString();
            WinNum = Utils.StrToInt(arr.Value[6].getValueString());

            Model = Icon;
        }
    }

    //判断队伍内是否有角色
    public bool TeamHaveRole()
    {
        // Returns true at the first team that has any hero, and false when every team is empty or
        // there are no teams.
        for (int i = 0; i < Teams.Length; i++)
        {
            if (Teams[i].Count > 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Counts non-empty teams and hides the trailing slots. For example, teams [2 heroes, empty, 1
    /// hero] give a count of 2, so slot 3 is hidden even though the empty team is the second one.
    /// </summary>
    private int[] GetRoleHideTeams(List<GalaxyTeamRole>[] teams) {
        int haveNum = 0;
        for (int i = 0; i < teams.Length; i++)
        {
            if (teams[i] != null && teams[i].Count > 0)
                haveNum++;
        }
        int[] hideTeam = null;
        switch (haveNum)
        {
            case 0:
                hideTeam = new int[] { 1, 2, 3 };
                break;
            case 1:
                hideTeam = new int[] { 2, 3 };
                break;
            case 2:
                hideTeam = new int[] { 3 };
                break;
            default:
                hideTeam = new int[] { };
                break;
        }
        return hideTeam;
    }
    private string RandomHeroFigure()
    {
        // Random.Range with integers excludes the upper bound, so the index always falls inside
        // heros.
        ArenaHeroFigure fig = GameConfig.get<ArenaHeroFigure>("1");
        int index = UnityEngine.Random.Range(0, fig.heros.Length);
        return fig.heros[index];
    }
    private string RandomName()
    {
        // Joins one random entry from word list "0" and one from word list "1" with "·".
        WordConfig config = Config.get<WordConfig>("0");
        WordConfig config1 = Config.get<WordConfig>("1");
        int index = UnityEngine.Random.Range(0, config.name.Length);
        string id0 = config.name[index];

        index = UnityEngine.Random.Range(0, config1.name.Length);
        string id1 = config1.name[index];

        string id = id0 + "·" + id1;
        return id;
    }

    /// <summary>
    /// HideTeams is recomputed only for players; NPCs keep the value set at construction.
    /// </summary>
    public void RefreshTeams(ErlList enemyTeamArr)
    {
        Teams = ReadEnemyTeam(enemyTeamArr, this.Lv);
        if (!IsNpc)
            HideTeams = GetRoleHideTeams(Teams);
    }

    //设置阵容包含了宠物信息，pet
    public static List<GalaxyTeamRole>[] ReadEnemyTeam(ErlList enemyTeamArr, int lv)
    {
        List<GalaxyTeamRole>[] teams = new List<GalaxyTeamRole>[enemyTeamArr.Value.Length];
        // The Guard choose-condition setup runs on every call, before the per-level hero cap is
        // queried.
        GalaxyBattleModel.inst.InitChooseConditionConfig(Def.eChooseType.Guard);
        int num = GalaxyBattleModel.inst.GetTeamCanBattleNumByUserLv(lv);
        for (int i = 0; i < enemyTeamArr.Value.Length; i++)
        {
            if (enemyTeamArr.Value.Length == 0)
                continue;
            teams[i] = new List<GalaxyTeamRole>();
            ErlArray teamErlArr = enemyTeamArr.Value[i] as ErlArray;
            for (int j = 0; j < teamErlArr.Value.Length; j++)
            {
                ErlArray heroIdArr = teamErlArr.Value[j] as ErlArray;
                // Heroes beyond the cap are skipped. With a cap of 3 and 5 heroes in a team, only
                // the first 3 are kept.
                if (teams[i].Count < num)
                {
                    GalaxyTeamRole hero = new GalaxyTeamRole
                    {
                        id = heroIdArr.Value[0].getValueString(),
                        star = Utils.StrToInt(heroIdArr.Value[1].getValueString()),
                        level = heroIdArr.Value[2].getValueString(),
                        stage=Utils.StrToInt(heroIdArr.Value[3].getValueString())
                    };
                    // Hero level is clamped to the owner level. With lv 40, a hero at "55" becomes
                    // "40". The level stays a string.
                    if (lv < Utils.StrToInt(hero.level))
                        hero.level = lv.ToString();

                    RoleConfig cfg = GameConfig.get<RoleConfig>(hero.id);
                    hero.icon = cfg.icon;
                    // A star of -1 is replaced by the originalStar of the role config.
                    if (hero.star == -1)
                        hero.star = cfg.originalStar;
                    teams[i].Add(hero);
                }
            }
        }
        return teams;
    }
}

public class GalaxyBattleData
{
    public int WinNum;
    public string RankNum;
    public long NextAwardTime;
    public long EndTotalAwardTime;
    public List<AwardData> TotalAwards;
    public int SurplusBattleNum;
    public long NextPkTime;
    public int BuyBattleNum;
    public int SurplusRefreshNum;
    public int BuyRefreshNum;
    public List<GalaxyRole> Enemys; //对手 由数量
    public DateTime NextAwardDateTime;
    public DateTime EndTotalAwardDateTime;
    public GalaxyBattleData()
    {
        TotalAwards = new List<AwardData>();
        Enemys = new List<GalaxyRole>();
    }
    /// <summary>
    /// Has no lower bound, so repeated calls can take SurplusBattleNum below zero.
    /// </summary>
    public void UseBattleNum()
    {
        SurplusBattleNum--;
    }
    /// <summary>
    /// A bought battle raises both the remaining count and the purchase count.
    /// </summary>
    public void AddBattleNum()
    {
        SurplusBattleNum++;
        BuyBattleNum++;
    }
}

public class GalaxyRealRankData
{
    public string uid;
    public string iconId;
    public string name;
    public int lv;
    public int vip;
    public int winCount;
    public int rank;
}

public class GalaxyWeekRankData
{
    public string uid;
    public string iconId;
    public string name;
    public int lv;
    public int vip;
    public int winCount;
    public int allCount;
    public int rank;
}

public class GalaxyBattleLogData
{
    public bool Result;
    public string FightOrGuard;
    public int OldRank;
    public int NowRank;
    public string Uid;
    public string Name;
    public string Icon;
    public int Level;
    public long Time;
    public string LogId;
    public List<GalaxyTeamRole>[] MyTeams;
    public List<GalaxyTeamRole>[] EnemyTeams;  
}
//----------------relm------------//
public class GalaxyRTPVPNoClearAwardData
{
    public bool Result;
    public int Integral;
    public List<AwardData> Awards;
    public GalaxyRTPVPNoClearAwardData(bool result, int integral, List<AwardData> awardDatas)
    {
        Result = result;
        Integral = integral;
        Awards = awardDatas;
    }
}

public class GalaxyRTPVPPlayTypeData
{
    public string id;
    public long beginTime;
    public long endTime;
    public GalaxyRTPVPPlayTypeData(string sid, long bt, long et)
    {
        id = sid;
        beginTime = bt;
        endTime = et;
    }
}

public class GalaxyRTPVPRankData
{
    public int rank;
    public string uid;
    public string iconId;
    public string name;
    public string serverName;
    public int lv;
    public int vip;
    public int peakPwoer;
    public int fightNum;
    public int winNum;
    public string winpercent;
    public int integral;
}

public class GalaxyRTPVPUserInfoData
{
    public int MyIntegral;
    public int TotalFightNum;
    public int WinNum;
    public int DayFightNum;
    public int MyOldIntegral;
    public GalaxyRTPVPUserInfoData(int integral, int fightNum, int winNum, int dayNum)
    {
        MyIntegral = integral;
        TotalFightNum = fightNum;
        WinNum = winNum;
        DayFightNum = dayNum;
    }
    public void ChangeIntegral(int integral)
    {
        // Keeps the previous score. Going from 1200 to 1250 leaves MyOldIntegral at 1200, so the
        // gain of 50 can be derived.
        MyOldIntegral = MyIntegral;
        MyIntegral = integral;
    }
    public void ChangeDayFightNum(int num)
    {
        DayFightNum = num;
    }
}

public class GalaxyRTPVPWeekAwardData
{
    public int Integral;
    public int FightNum;
    public int WinNum;
    public int LastRank;
    public List<AwardData> Awards;
    public GalaxyRTPVPWeekAwardData(int integral, int fightNum, int winNum, int lastRank, List<AwardData> awardDatas)
    {
        Integral = integral;
        FightNum = fightNum;
        LastRank = lastRank;
        WinNum = winNum;
        Awards = awardDatas;
    }
}
public class PVPServerData
{
    public string ip;
    public int port;
    public PVPServerData(ErlArray arr)
    {
        ip = arr.Value[0].getValueString();
        // The port arrives as a string and is converted through ClassStaticEx.ToInt.
        port = ClassStaticEx.ToInt(arr.Value[1].getValueString());
    }
}
