/*
 * Fetches a cross-server ranking of the requested type, stores the player's own rank, points and
 * strength on SpaceTimeBattleRanking.inst, and rebuilds a list of ranking rows that it passes to
 * the callback. Two known error strings show a tip, and any other string reply leaves the callback
 * uncalled.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeetOutGameRankingNet : GameNetBase
{
    /// <summary>
    /// The same list instance is cleared and refilled on each reply, so a caller holding an earlier
    /// result sees it replaced.
    /// </summary>
    public List<SpaceTimeBattleWeetOutGameRankingModel> RankingModels = new List<SpaceTimeBattleWeetOutGameRankingModel>();

    public void mGetMess(RankingType type,CallBack<List<SpaceTimeBattleWeetOutGameRankingModel>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/cross_time_fight_port/get_rank");
        kvmsg.addValue("state", new ErlInt(type.GetHashCode()));
        Access(kvmsg, (message) =>
        {
            ErlType msg = message.getValue("msg");
            if (msg is ErlString)
            {

                ErlString ERRET = message.getValue("msg") as ErlString;
                if (ERRET == null)
                {
                    return;
                }


                if (ERRET.getValueString() == "cross_time_fight_not_open")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_HapplyDialIsStace"), Vector3.zero);
                    return;
                }

                if (ERRET.getValueString() == "cross_time_fight_not_rank")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Ranking"), Vector3.zero);
                    return;
                }
            }
            if (msg is ErlArray)
            {
                ErlArray arr = message.getValue("msg") as ErlArray;
                if (arr != null)
                {
                    // fieldIndex walks the fields of one tuple in order and restarts at 0 for each
                    // row.
                    int fieldIndex = 0;
                    if (RankingModels != null)
                        RankingModels.Clear();
                    // msg is [own entry, rows], and the own entry is [rank, points, strength], all
                    // kept as strings.
                    ErlArray arr1 = arr.Value[0] as ErlArray;

                    //排名 My_Ranking
                    SpaceTimeBattleRanking.inst.m_Ranking = arr1.Value[fieldIndex++].getValueString();
                    //积分
                    SpaceTimeBattleRanking.inst.m_MyIntergral = arr1.Value[fieldIndex++].getValueString();
                    //实力 My_Score
                    SpaceTimeBattleRanking.inst.m_MyScore = arr1.Value[fieldIndex++].getValueString();
                    ErlArray arr2 = arr.Value[1] as ErlArray;
                    Dictionary<string, ConfigData> chargeConfig = Config.getConfig<UserConfig>();
                    for (int i = 0; i < arr2.Value.Length; i++)
                    {
                        RankingModels.Add(new SpaceTimeBattleWeetOutGameRankingModel());
                        ErlArray arr3 = arr2.Value[i] as ErlArray;
                        fieldIndex = 0;
                        // Row ids are positions in server order, starting at 1, not values read
                        // from the reply.
                        RankingModels[i].m_id = (i + 1).ToString();
                        RankingModels[i].m_name = arr3.Value[fieldIndex++].getValueString();
                        RankingModels[i].m_server =  arr3.Value[fieldIndex++].getValueString();
                        RankingModels[i].m_HeadPortrait = arr3.Value[fieldIndex++].getValueString();
                        // The fourth field is experience, turned into a level with the user level
                        // config.
                        RankingModels[i].m_grade = GameUtils.expToLv(chargeConfig, ClassStaticEx.ToInt(arr3.Value[fieldIndex++].getValueString())).ToString();
                        // The fifth field is skipped; points and strength follow as the sixth and
                        // seventh.
                        fieldIndex++;
                        RankingModels[i].m_integral = arr3.Value[fieldIndex++].getValueString();
                        RankingModels[i].m_Score = arr3.Value[fieldIndex++].getValueString();
                    }
                    // The callback runs only for array replies.
                    call(RankingModels);
                }
            }
        });
    }
}
