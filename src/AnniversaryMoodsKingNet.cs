/*
 * Turns this activity's server payload, a tree of nested ErlArrays, into the shared
 * AnniversaryMoodsKingModel singleton, and sends the rank, grade-award, theme-vote-query and vote
 * requests. ReadInfo has to run first: it sets actSid, which every request sends, and startTime,
 * which ParseMoodsThemeInfos uses to turn theme offsets into times. It builds the theme dictionary
 * before ParseThemeHeroInfo fills in hero counts. Each request callback acts only when the reply
 * command is "r_ok", treats an ErlString body as an error or tip key, and treats an ErlArray body
 * as data.
 */
using System;

using System.Collections.Generic;

using UnityEngine;



internal class AnniversaryMoodsKingNet : GameNetBase
{
    /// <summary>
    /// Returns silently if either argument is null. activityArr.Value[1] is laid out as
    /// [[globalCfg], [personalArr, heroArr]], where globalCfg is [rankAwards, gradeAwards, themes,
    /// voteItemId] and personalArr is [totalVoteNum, claimedGrades]. A shorter array or a
    /// non-ErlArray element throws on the index or the cast.
    /// </summary>
    public void ReadInfo(ErlArray activityArr, ActivityData activtiyData)
    {
        if (null == activityArr || null == activtiyData) return;
        AnniversaryMoodsKingModel model = AnniversaryMoodsKingModel.inst;
        model.actSid = activtiyData.id;
        model.startTime = Utils.UnixTimeToDateTime(activtiyData.startTime);
        // The end time is the start time plus operationTime in seconds; for example, an
        // operationTime of 86400 gives an end exactly one day after the start.
        model.endTime = model.startTime.AddSeconds(activtiyData.operationTime);
        model.activityData = activtiyData;
        ErlArray apiRetArray = (ErlArray)activityArr.Value[1];
        // 解析全局配置

        ErlArray globalCfg = (ErlArray)((ErlArray)apiRetArray.Value[0]).Value[0];
        {
            ErlArray rankAwardsArr = (ErlArray)globalCfg.Value[0];
            model.rankAwardsCfg = ParseRankAwardsCfg(rankAwardsArr);

            ErlArray gradeAwardsArr = (ErlArray)globalCfg.Value[1];
            model.gradeAwardsCfg = ParseGradeAwardsCfgs(gradeAwardsArr);

            ErlArray themeArr = (ErlArray)globalCfg.Value[2];
            // ParseMoodsThemeInfos reads model.startTime, so startTime must already be assigned
            // above before this call.
            model.themeInfos = ParseMoodsThemeInfos(themeArr);

            model.voteItemId = globalCfg.Value[3].getValueString();
        }

        // 解析玩家数据
        ErlArray personalInfo = (ErlArray)apiRetArray.Value[1];
        {
            ErlArray personalArr = (ErlArray)personalInfo.Value[0];

            model.totalVoteNum = personalArr.Value[0].getValueString().ToInt();

            // Holds the grade values the player has already claimed, in server order.
            model.hadGetGradeList = ParseHaveGetGradeAwards((ErlArray)(personalArr.Value[1]));

            ErlArray heroArr = (ErlArray)personalInfo.Value[1];
            // Must come after themeInfos is built, because it only updates counts for themes and
            // heroes already present there.
            ParseThemeHeroInfo(ref model.themeInfos, heroArr);
        }

        // Dispatched only after every model field is filled, so listeners read a complete model.
        GlobalEvent.dispatch(eEventName.AnniversaryMoodsKingMainRefresh);
        GlobalEvent.dispatch(eEventName.AnniversaryMainRefresh);
    }

    /// <summary>
    /// 解析配置的武将信息
    /// </summary>
    void ParseThemeHeroInfo(ref Dictionary<string, MoodsThemeInfo> themeInfos, ErlArray arr)
    {
        // Each element is [themeSid, [[heroId, count], ...]]. An unknown theme is logged and
        // skipped. Hero ids missing from that theme's configured list are ignored, so this only
        // overwrites counts and never adds or removes heroes.
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray heroArr = (ErlArray)arr.Value[i];
            string themeSid = heroArr.Value[0].getValueString();
            if (themeInfos.ContainsKey(themeSid))
            {
                ErlArray herosArr = (ErlArray)heroArr.Value[1];
                for (int j = 0; j < herosArr.Value.Length; j++)
                {
                    ErlArray singleHeroArr = (ErlArray)herosArr.Value[j];
                    string heroId = singleHeroArr.Value[0].getValueString();
                    int curNum = singleHeroArr.Value[1].getValueString().ToInt();
                    if (themeInfos[themeSid].HerosDic.ContainsKey(heroId))
                    {
                        themeInfos[themeSid].HerosDic[heroId] = curNum;
                    }
                }
            }
            else Log.error("err");
        }
    }

    /// <summary>
    /// Keeps the server's order, with one ElimRankAwardsCfg per tier.
    /// </summary>
    public List<ElimRankAwardsCfg> ParseRankAwardsCfg(ErlArray arr)
    {
        List<ElimRankAwardsCfg> retValue = new List<ElimRankAwardsCfg>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            retValue.Add(ParseRankAwardCfg((ErlArray)arr.Value[i]));
        }
        return retValue;
    }

    /// <summary>
    /// Expects [min, max, awards]; for example, [1, 3, [...]] means ranks 1 through 3 share those
    /// awards.
    /// </summary>
    public ElimRankAwardsCfg ParseRankAwardCfg(ErlArray arr)
    {
        ElimRankAwardsCfg retValue = new ElimRankAwardsCfg();
        retValue.rankRangeMin = arr.Value[0].getValueString().ToInt();
        retValue.rankRangeMax = arr.Value[1].getValueString().ToInt();
        ErlArray awardsArr = (ErlArray)arr.Value[2];
        List<AwardData> getDatas = ParseAwardsToList(awardsArr);
        retValue.datas = getDatas;
        return retValue;
    }

    /// <summary>
    /// Each element is passed to the AwardData constructor as an ErlArray; an empty array gives an
    /// empty list.
    /// </summary>
    public List<AwardData> ParseAwardsToList(ErlArray arr)
    {
        List<AwardData> getDatas = new List<AwardData>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            getDatas.Add(new AwardData((ErlArray)arr.Value[i]));
        }
        return getDatas;
    }

    public List<ElimGradeAwardsCfg> ParseGradeAwardsCfgs(ErlArray arr)
    {
        List<ElimGradeAwardsCfg> retValues = new List<ElimGradeAwardsCfg>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            retValues.Add(ParseGradeAwardCfg((ErlArray)arr.Value[i]));
        }
        return retValues;
    }

    /// <summary>
    /// Expects [grade, awards]; index++ moves through the fields in that fixed order.
    /// </summary>
    public ElimGradeAwardsCfg ParseGradeAwardCfg(ErlArray arr)
    {
        ElimGradeAwardsCfg retValue = new ElimGradeAwardsCfg();
        int index = 0;
        retValue.grade = arr.Value[index++].getValueString().ToInt();
        retValue.awards = ParseAwardsToList((ErlArray)arr.Value[index++]);
        return retValue;
    }

    /// <summary>
    /// Each theme entry is [id, startOffset, endOffset, [heroIds]], with offsets in seconds from
    /// the activity start. For example, a start of 10:00 and an offset of 3600 gives 11:00. Every
    /// hero starts at 0 votes. A duplicate theme id or hero id makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, MoodsThemeInfo> ParseMoodsThemeInfos(ErlArray array)
    {

        Dictionary<string, MoodsThemeInfo> retValue = new Dictionary<string, MoodsThemeInfo>();

        for (int i = 0; i < array.Value.Length; i++)
        {
            MoodsThemeInfo themeInfo = new MoodsThemeInfo();
            ErlArray themeInfoArr = (ErlArray)array.Value[i];
            int index = 0;
            themeInfo.id = themeInfoArr.Value[index++].getValueString();
            // Uses the model's activity start time, so this method depends on ReadInfo having set
            // it first.
            DateTime serTime = AnniversaryMoodsKingModel.inst.startTime;
            long ssss = themeInfoArr.Value[index++].getValueString().ToLong();
            themeInfo.startTime = serTime.AddSeconds(ssss);
            long nnn = themeInfoArr.Value[index++].getValueString().ToLong();
            themeInfo.endTime = serTime.AddSeconds(nnn);

            ErlArray heroArr = (ErlArray)themeInfoArr.Value[index++];
            Dictionary<string, int> herosDic = new Dictionary<string, int>();
            for (int j = 0; j < heroArr.Value.Length; j++)
            {
                string hid = heroArr.Value[j].getValueString();
                herosDic.Add(hid, 0);
            }
            themeInfo.HerosDic = herosDic;
            retValue.Add(themeInfo.id, themeInfo);
        }
        return retValue;
    }

    /// <summary>
    /// 解析已领取的分数奖励
    /// </summary>
    public List<int> ParseHaveGetGradeAwards(ErlArray arr)
    {
        List<int> retValue = new List<int>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            int grade = arr.Value[i].getValueString().ToInt();
            retValue.Add(grade);
        }
        return retValue;
    }

    /// <summary>
    /// 投票排行数据
    /// </summary>
    public void GetRank(CallBack<List<MoodsKingRankInfo>> call)
    {
        // Asks the server for the vote ranking. call gets the parsed list only when the reply body
        // is an array. A string body is logged, and call is not invoked.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_rank");
        msg.addValue("active_sid", new ErlInt(AnniversaryMoodsKingModel.inst.actSid));
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgData = kvmsg.getValue("msg");
                if (msgData is ErlString)
                {
                    string tips = msgData.getValueString();
                    Log.error(tips);
                }
                else if (msgData is ErlArray)
                {
                    if (null != call)
                        call(ParseRank((ErlArray)msgData));
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    /// <summary>
    /// Each row is [uid, nickName, icon, lv, vip, ticket], with vip kept as a string. The result
    /// keeps the server's order, which is taken as rank order.
    /// </summary>
    public List<MoodsKingRankInfo> ParseRank(ErlArray arr)
    {
        ErlArray rankArr = arr;
        List<MoodsKingRankInfo> retValue = new List<MoodsKingRankInfo>();
        for (int i = 0; i < rankArr.Value.Length; i++)
        {
            ErlArray singleArr = (ErlArray)rankArr.Value[i];

            MoodsKingRankInfo mkrInfo = new MoodsKingRankInfo();
            int index = 0;
            mkrInfo.uid = singleArr.Value[index++].getValueString();
            mkrInfo.nickName = singleArr.Value[index++].getValueString();
            mkrInfo.icon = singleArr.Value[index++].getValueString();
            mkrInfo.lv = singleArr.Value[index++].getValueString().ToInt();
            mkrInfo.vip = singleArr.Value[index++].getValueString();
            mkrInfo.ticket = singleArr.Value[index++].getValueString().ToInt();

            retValue.Add(mkrInfo);
        }
        return retValue;
    }

    /// <summary>
    /// 领取分数奖励
    /// </summary>
    public void GetGradeAward(int grade, CallBack<List<AwardData>> call)
    {
        // The grade value is sent as "score". call receives the granted awards. This method does
        // not add the grade to the model's hadGetGradeList.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        msg.addValue("active_sid", new ErlInt(AnniversaryMoodsKingModel.inst.actSid));
        msg.addValue("score", new ErlInt(grade));
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgData = kvmsg.getValue("msg");
                if (msgData is ErlString)
                {
                    string tips = msgData.getValueString();
                    Log.error(tips);
                }
                else if (msgData is ErlArray)
                {
                    if (null != call)
                        call(ParseAwardsToList((ErlArray)msgData));                    
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    /// <summary>
    /// 指定主题下，获取已经获得投票的武将详细信息（包括已经获得的票数）
    /// </summary>
    /// <param name="themeId"></param>
    public void GetCurThemeAllHeroTicket(string themeId, CallBack call)
    {
        // operation 2 is a query. The reply "final_not_open" shows a localized tip, and any other
        // string is logged.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/popular_king");
        msg.addValue("active_sid", new ErlInt(AnniversaryMoodsKingModel.inst.actSid));
        msg.addValue("type", new ErlString(themeId));
        msg.addValue("operation", new ErlInt(2));

        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgData = kvmsg.getValue("msg");
                if (msgData is ErlString)
                {
                    string tips = msgData.getValueString();
                    if (tips.Equals("final_not_open"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_vote_ready"));
                    }
                    else
                        Log.error(tips);
                }
                else if (msgData is ErlArray)
                {
                    // Replaces the theme's hero counts in the model before call runs, so the
                    // callback sees the fresh data.
                    ParseTheThemeHeroInfo(ref AnniversaryMoodsKingModel.inst.themeInfos, themeId, (ErlArray)msgData);
                    if (null != call)
                        call();
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    /// <summary>
    /// Clears the theme's hero dictionary and then adds every returned [sid, count] pair. Unlike
    /// ParseThemeHeroInfo, the server's set replaces the configured heroes instead of being merged.
    /// A duplicate sid throws.
    /// </summary>
    void ParseTheThemeHeroInfo(ref Dictionary<string, MoodsThemeInfo> themeInfos, string themeId, ErlArray vote)
    {
        if (themeInfos.ContainsKey(themeId))
        {
            themeInfos[themeId].HerosDic.Clear();
            for (int i = 0; i < vote.Value.Length; i++)
            {
                ErlArray singleArr = (ErlArray)vote.Value[i];
                string sid = singleArr.Value[0].getValueString();
                int num = singleArr.Value[1].getValueString().ToInt();
                themeInfos[themeId].HerosDic.Add(sid, num);
            }
        }
        else
        {
            Log.error("no this theme");
        }
    }

    /// <summary>
    /// 投票数量
    /// </summary>
    /// <param name="sid">武将sid</param>
    /// <param name="num">数量</param>
    public void VoteTicket(string themeId, string sid, int num, CallBack call)
    {
        // operation 1 casts num votes for hero sid in the theme. A "no_hero" reply shows a tip,
        // and other strings are logged.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/popular_king");
        msg.addValue("active_sid", new ErlInt(AnniversaryMoodsKingModel.inst.actSid));
        msg.addValue("type", new ErlString(themeId));
        msg.addValue("operation", new ErlInt(1));
        msg.addValue("herosid", new ErlString(sid));
        msg.addValue("num", new ErlInt(num));

        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgData = kvmsg.getValue("msg");
                if (msgData is ErlString)
                {
                    string tips = msgData.getValueString();

                    if (tips.Equals("no_hero"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_no_hero"));
                    }
                    else
                        Log.error(tips);
                }
                else if (msgData is ErlArray)
                {
                    ErlArray arr = (ErlArray)msgData;
                    // A successful reply is ["ok", total]. The total overwrites the model's
                    // totalVoteNum before call runs. Any other first element is logged, and call
                    // is not invoked.
                    if(arr.Value[0].getValueString().Equals("ok"))
                    {
                        int totalNum = arr.Value[1].getValueString().ToInt();
                        AnniversaryMoodsKingModel.inst.totalVoteNum = totalNum;
                        if (null != call)
                            call();
                    }
                    else
                        Log.error("err");
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }


}
