/*
 * Sends the quiz activity's requests to the server and writes the replies into QuestionModel.inst,
 * either into the single-server data or the all-server data. Each public request method stores the
 * pending request kind in type and the callback in callBack, and sometimes the mode in
 * questionMode. It then builds an ErlKVMessage for its path and hands it to Access. Read branches
 * on type to parse the reply and call callBack, and because these fields hold one pending request,
 * a second request sent before the first reply overwrites them. ParseSingleModeInfo and
 * ParseAllSerModeInfo take arrays the caller already has and rebuild the whole PlayerQuestionData
 * for their mode.
 */
using System;
using UnityEngine;

/// <summary>
/// 答题副本
/// </summary>
public class QuestionNet : GameNetBase
{
    /// <summary>
    /// Kind of the pending request; every request method sets it and Read uses it to choose how the
    /// reply is parsed.
    /// </summary>
    private QuestionNetType type;
    /// <summary>
    /// Callback of the pending request. Read invokes it after parsing, except that for getAward and
    /// reset it runs only on an "ok" reply, and for getRank only inside ParseRankInfo when the
    /// reply is an array.
    /// </summary>
    private CallBack callBack;
    /// <summary>
    /// Selects which model slot, all-server or single, ParseAnswer and ParseGetQuestionInfo write
    /// into; only BeginAnswer and GetQuestionInfo set it, so other requests leave the previous
    /// value in place.
    /// </summary>
    private QuestionMode questionMode;
    /// <summary>
    /// 提交答案
    /// </summary>
    /// <param name="actID">活动ID</param>
    /// <param name="questionID">题目ID</param>
    /// <param name="answer">答案（A、B、C、D）</param>
    /// <param name="call">返回</param>
    public void BeginAnswer(int actID, int questionID, string answer, QuestionMode mode, CallBack call = null)
    {
        callBack = call;
        questionMode = mode;
        // The letter is mapped to the server's numeric code: A gives 1, B 2, C 3 and D 4. Any
        // other string, including lowercase letters or null, stays 0 and is still sent.
        int answerType = 0;
        if (answer == "A")
            answerType = 1;
        else if (answer == "B")
            answerType = 2;
        else if (answer == "C")
            answerType = 3;
        else if (answer == "D")
            answerType = 4;

       
        // type must be set before Access so that Read parses the reply as an answer result.
        type = QuestionNetType.answerType;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/active_answer");
        _msg.addValue("active_sid", new ErlInt(actID));
        _msg.addValue("id", new ErlInt(questionID));
        _msg.addValue("answer", new ErlInt(answerType));
        Access(_msg);
    }

    /// <summary>
    /// 获取答题情况信息
    /// </summary>
    /// <param name="actID"></param>
    /// <param name="call"></param>
    public void GetQuestionInfo(int actID, QuestionMode mode, CallBack call = null)
    {
        questionMode = mode;
        callBack = call;
        type = QuestionNetType.getQuestion;
        // Only the activity id is sent; ParseGetQuestionInfo parses the reply into the slot chosen
        // by mode.
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/answer_format_answer");
        _msg.addValue("active_sid", new ErlInt(actID));
        Access(_msg);
    }

    /// <summary>
    /// 领取答题副本奖励
    /// </summary>
    /// <param name="actID"></param>
    /// <param name="score"></param>
    /// <param name="call"></param>
    public void GetAward(int actID, int score, CallBack call = null)
    {
        callBack = call;
        type = QuestionNetType.getAward;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/answer_get_award");
        _msg.addValue("active_sid", new ErlInt(actID));
        // score is sent as the point value whose reward is claimed; Read only checks that the
        // reply is "ok" and writes nothing to the model.
        _msg.addValue("point", new ErlInt(score));
        Access(_msg);
    }

    /// <summary>
    /// 重置题库
    /// </summary>
    /// <param name="actID"></param>
    /// <param name="call"></param>
    public void Reset(int actID, CallBack call = null)
    {
        callBack = call;
        type = QuestionNetType.reset;
        // As with GetAward, success is signalled only by an "ok" reply and the model is not
        // touched here.
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/answer_updata_pool");
        _msg.addValue("active_sid", new ErlInt(actID));
        Access(_msg);
    }

    /// <summary>
    /// 更新排行
    /// </summary>
    /// <param name="actID"></param>
    /// <param name="call"></param>
    public void GetRank(int actID, CallBack call = null)
    {
        callBack = call;
        type = QuestionNetType.getRank;
        // ParseRankInfo parses the reply list and also invokes callBack.
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/get_rank");
        _msg.addValue("active_sid", new ErlInt(actID));
        Access(_msg);
    }

    /// <summary>
    /// 更新自己的排名
    /// </summary>
    /// <param name="actID"></param>
    /// <param name="call"></param>
    public void GetMyRank(int actID, CallBack call = null)
    {
        callBack = call;
        type = QuestionNetType.getMyRank;
        // The reply is a single value read as the player's rank and stored in the all-server data,
        // whatever mode was last used.
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/get_ranking");
        _msg.addValue("active_sid", new ErlInt(actID));
        Access(_msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        // Base processing runs first; the branches below rely on type, which still holds the kind
        // of the last request sent.
        base.Read(msg);
        if (type == QuestionNetType.answerType)
        {
            //回答问题
            ParseAnswer(msg);
            // callBack runs even when ParseAnswer found no array and only showed a tip, so callers
            // cannot assume the model was updated.
            if (callBack != null)
                callBack();
        }
        else if (type == QuestionNetType.getQuestion)
        {
            //获取题目信息
            ParseGetQuestionInfo(msg);
            // Invoked even when the reply was not an array and ParseGetQuestionInfo wrote nothing.
            if (callBack != null)
                callBack();
        }
        else if (type == QuestionNetType.getAward)
        {
            ErlType erlType = msg.getValue("msg");
            string ret = erlType.getValueString();
            // Any reply other than "ok" is ignored: the callback does not fire and no tip is
            // shown.
            if (ret == "ok")
            {
                if (callBack != null)
                    callBack();
            }
        }
        else if (type == QuestionNetType.reset)
        {
            ErlType erlType = msg.getValue("msg");
            string ret = erlType.getValueString();
            if (ret == "ok")
            {
                if (callBack != null)
                    callBack();
            }
        }
        else if (type == QuestionNetType.getRank)
        {
            //更新排名
            ParseRankInfo(msg);
        }
        else if (type == QuestionNetType.getMyRank)
        {
            ErlType erlType = msg.getValue("msg");
            // StringKit.toInt converts the reply string, which is written directly into
            // allSerQuestionData.rank.
            int rank = StringKit.toInt(erlType.getValueString());
  
            QuestionModel.inst.allSerQuestionData.rank = rank;

            if (callBack != null)
                callBack();
        }
    }

    /// <summary>
    /// 解析跨服排行信息
    /// </summary>
    /// <param name="msg"></param>
    void ParseRankInfo(ErlKVMessage msg)
    {
        // A non-array reply returns before anything is cleared, so the previous ranking stays and
        // callBack is not invoked.
        if (!(msg.getValue("msg") is ErlArray))
            //数据不对
            return;

        // The list is rebuilt from scratch on each reply, so no entry from an earlier reply
        // remains.
        QuestionModel.inst.allSerRank.Clear();

        ErlArray mArry = msg.getValue("msg") as ErlArray;
        // Reply layout is [myRank, [entry, ...]]. Element 0 is stored as the rank, but the
        // assignment a few steps below replaces it.
        QuestionModel.inst.allSerQuestionData.rank = StringKit.toInt(mArry.Value[0].getValueString());
        ErlArray rankArry = mArry.Value[1] as ErlArray;

        int iMax = rankArry.Value.Length;
        // Own rank is reset to 0 and set again only if the player's uid appears among the entries,
        // so a player outside the list ends with rank 0.
        if (QuestionModel.inst.allSerQuestionData != null)
            QuestionModel.inst.allSerQuestionData.rank = 0;

        for (int i = 0; i < iMax; i++)
        {
            //uid, name, head url, lv, 对数，时间，排名
            int index = 0;
            // Each entry is read by position with a running index: uid, name, head icon, level,
            // score, time.
            ErlArray data = rankArry.Value[i] as ErlArray;

            QuestionAllSerRankData rank = new QuestionAllSerRankData();
            rank.uid = data.Value[index++].getValueString();
            rank.playerName = data.Value[index++].getValueString();
            rank.headIcon = data.Value[index++].getValueString();
            rank.playerLv = StringKit.toInt(data.Value[index++].getValueString());
            rank.score = StringKit.toInt(data.Value[index++].getValueString());
            rank.time = StringKit.toInt(data.Value[index++].getValueString());
            // Rank comes from the list position, not from the reply, so the server's order defines
            // the ranking: the third entry gets rank 3.
            rank.rank = i + 1;

            QuestionModel.inst.allSerRank.Add(rank);
            // Matched by string equality against UserInfoModel.inst.Uid.
            if (rank.uid == UserInfoModel.inst.Uid && QuestionModel.inst.allSerQuestionData != null)
                QuestionModel.inst.allSerQuestionData.rank = rank.rank;
        }


        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// 获取题库信息
    /// </summary>
    /// msg: [当前第几题, 总题数, 开始答题时间, [[题目序号，题目开始时间，[题目描述，问题1，问题2，..]]], 展示答案时间, 本次答题时间]，
    /// <param name="msg"></param>
    void ParseGetQuestionInfo(ErlKVMessage msg)
    {
        // Reply layout is [round, total rounds, start time, [[index, start time, [description,
        // option, ...]], ...], show-answer time, answer time]. A non-array reply leaves the model
        // untouched.
        ErlArray mArry = msg.getValue("msg") as ErlArray;
        if (mArry != null)
        {
            // [1,5,0,
            // 		[[1,1415352031,
            // 			["County, city, State, Country",
            // 			"Country, City, State, County",
            // 			"State, County, City, Country",
            // 			"State, Country, Country, City"]]],5,10]
            
            PlayerQuestionData questionData = new PlayerQuestionData();
            questionData.round = StringKit.toInt(mArry.Value[0].getValueString());
            questionData.tottalRound = StringKit.toInt(mArry.Value[1].getValueString());
            questionData.beginAnswerTime = StringKit.toInt(mArry.Value[2].getValueString());

            ErlArray questionArry = mArry.Value[3] as ErlArray;
            for (int i = 0; i < questionArry.Value.Length; i++)
            {
                QuestionData qData = new QuestionData();

                ErlArray arry = questionArry.Value[i] as ErlArray;

                int index = StringKit.toInt(arry.Value[0].getValueString());
                long beginAnswerTime = StringKit.toLong(arry.Value[1].getValueString());// set开始记录时间

                ErlArray contentArry = arry.Value[2] as ErlArray;

                string des = contentArry.Value[0].getValueString();
                // Element 0 of the content array is the description and the rest are options, so a
                // content array of 5 strings yields one description and 4 options.
                string[] ansers = new string[contentArry.Value.Length - 1];
                for (int j = 0; j < ansers.Length; j++)
                {
                    ansers[j] = contentArry.Value[j + 1].getValueString();
                }

                qData.questionIndex = index;
                qData.questionDes = des;
                qData.answerStrArr = ansers;
                // Each freshly parsed question starts with state 0.
                qData.state = 0;
                qData.beginAnswerTime = beginAnswerTime;
                questionData.questionDatas.Add(qData);
            }

            questionData.showAnswerTime = StringKit.toInt(mArry.Value[4].getValueString());
            questionData.answerTime = StringKit.toInt(mArry.Value[5].getValueString());

            // Fields are copied one by one into the existing mode data instead of replacing the
            // object, so score, counts, awards and rank already stored there survive. Only
            // questionDatas is swapped for the new list.
            if (questionMode == QuestionMode.AllServerMode)
            {
                QuestionModel.inst.allSerQuestionData.round = questionData.round;
                QuestionModel.inst.allSerQuestionData.tottalRound = questionData.tottalRound;
                QuestionModel.inst.allSerQuestionData.beginAnswerTime = questionData.beginAnswerTime;
                QuestionModel.inst.allSerQuestionData.questionDatas = questionData.questionDatas;
                QuestionModel.inst.allSerQuestionData.showAnswerTime = questionData.showAnswerTime;
                QuestionModel.inst.allSerQuestionData.answerTime = questionData.answerTime;
            }
            else
            {
                QuestionModel.inst.singleQuestionData.round = questionData.round;
                QuestionModel.inst.singleQuestionData.tottalRound = questionData.tottalRound;
                QuestionModel.inst.singleQuestionData.beginAnswerTime = questionData.beginAnswerTime;
                QuestionModel.inst.singleQuestionData.questionDatas = questionData.questionDatas;
                QuestionModel.inst.singleQuestionData.showAnswerTime = questionData.showAnswerTime;
                QuestionModel.inst.singleQuestionData.answerTime = questionData.answerTime;
            }
        }
    }

    /// <summary>
    /// 解析答案，题目
    /// </summary>
    /// <param name="msg"></param>
    void ParseAnswer(ErlKVMessage msg)
    {
        // Reply layout, as the comment below gives: [total right, total wrong, right answer code,
        // score, time spent].
        ErlArray mArry = msg.getValue("msg") as ErlArray;
        if (mArry != null)
        {
            // [5,0,2,0,120]
            // msg：[题库总回答正确数，题库总回答错误数，正确答案，获得积分数，题目答题耗时]
            int rightCount = StringKit.toInt(mArry.Value[0].getValueString());
            int faultCount = StringKit.toInt(mArry.Value[1].getValueString());
            string rightanswer = mArry.Value[2].getValueString();
            int score = StringKit.toInt(mArry.Value[3].getValueString());
            int _costTimes= StringKit.toInt(mArry.Value[4].getValueString());

            string answerStr = "";
            // Codes 1, 2 and 3 map to A, B and C; every other value, such as 4 or an empty string,
            // becomes D.
            if (rightanswer == "1")
                answerStr = "A";
            else if (rightanswer == "2")
                answerStr = "B";
            else if (rightanswer == "3")
                answerStr = "C";
            else
                answerStr = "D";

            // All-server mode also stores the letter in allSerAnswerData when it exists and
            // records costTimes; single mode stores only the counts, score and answer letter.
            if (questionMode == QuestionMode.AllServerMode)
            {
                if (QuestionModel.inst.allSerAnswerData != null)
                    QuestionModel.inst.allSerAnswerData.rightAnswer = answerStr;
                QuestionModel.inst.allSerQuestionData.rightCount = rightCount;
                QuestionModel.inst.allSerQuestionData.faultCount = faultCount;
                // score is replaced by the reply's value rather than added to.
                QuestionModel.inst.allSerQuestionData.score = score;
                QuestionModel.inst.allSerAnswerStr = answerStr;
                QuestionModel.inst.allSerQuestionData.costTimes = _costTimes;
            }
            else
            {
                QuestionModel.inst.singleQuestionData.rightCount = rightCount;
                QuestionModel.inst.singleQuestionData.faultCount = faultCount;
                QuestionModel.inst.singleQuestionData.score = score;

                QuestionModel.inst.singleAnswerStr = answerStr;
            }
        }
        else
        {
            //提示
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Question_invalid"),Vector3.zero);
        }
    }


    /// <summary>
    /// Builds a fresh PlayerQuestionData for single-server mode and installs it as
    /// QuestionModel.inst.singleQuestionData. questionData is read by position: 0 the current round
    /// block, 1 right count, 2 wrong count, 3 score, 4 answered question ids, 5 claimed score-award
    /// thresholds, 6 time spent, 7 total questions answered. From awaradData, element 1 gives the
    /// right-answer score and element 3 the score-award list of [threshold, [item, ...]].
    /// </summary>
    public void ParseSingleModeInfo(ActivityData actData, ErlArray awaradData, ErlArray questionData)
    {
        PlayerQuestionData saveData = new PlayerQuestionData();
        saveData.actData = actData;
        saveData.mode = QuestionMode.SingleMode; // 单服模式
        //已领积分奖励
        ErlArray getScoreAwards = questionData.Value[5] as ErlArray;
        // The claimed thresholds and the score must both be read before the award loop, which
        // derives each award's state from them.
        saveData.getScoreAwards.Clear();
        for (int i = 0; i < getScoreAwards.Value.Length; i++)
        {
            saveData.getScoreAwards.Add(StringKit.toInt(getScoreAwards.Value[i].getValueString()));
        }

        //当前积分
        saveData.score = StringKit.toInt(questionData.Value[3].getValueString());


        //解析奖励信息
        //answer_format_awards[50:59],[0,[],[]],[[1,[]],[1,0,[]]]
        //积分奖励： [积分，[奖品]]
        saveData.rightScore = StringKit.toInt(awaradData.Value[1].getValueString());

        //总奖励等级
        int level = StringKit.toInt(awaradData.Value[2].getValueString());
        ErlArray arry = awaradData.Value[3] as ErlArray;
        for (int i = 0; i < arry.Value.Length; i++)
        {
            //[0,1]
            ErlArray scoreAward = arry.Value[i] as ErlArray;
            int score = StringKit.toInt(scoreAward.Value[0].getValueString());
            ErlArray rewardAwards = scoreAward.Value[1] as ErlArray;
            AwardData[] datas = new AwardData[rewardAwards.Value.Length];
            for (int j = 0; j < rewardAwards.Value.Length; j++)
            {
                AwardData data = new AwardData(rewardAwards.Value[j] as ErlArray);
                datas[j] = data;
            }

            QuestionScoreAward awardData = new QuestionScoreAward();
            awardData.score = score;
            awardData.awardDatas = datas;
            // State 2 means claimed, 0 claimable and 1 not yet reached. With score 60, claimed
            // list [50] and thresholds 50, 80 and 40, the states become 2, 1 and 0.
            if (saveData.getScoreAwards.Contains(score))
                awardData.state = 2;//已领取
            else
            {
                if (saveData.score >= score)
                    awardData.state = 0;//可领取
                else
                    awardData.state = 1;//不可领取
            }
            saveData.scoreAwards.Add(awardData);
        }
        // The finished list goes to QuestionModel.SortAwards only after every entry has its state.
        QuestionModel.inst.SortAwards(saveData.scoreAwards);


        //当前开始答题
        ErlArray curArry = questionData.Value[0] as ErlArray;


        //[1,5,0,
        // 	   [[1,1415352031,
        // 		 ["County, city, State, Country",
        // 		 "Country, City, State, County",
        // 		 "State, County, City, Country",
        // 		 "State, Country, Country, City"]]],5,10]



        saveData.round = StringKit.toInt(curArry.Value[0].getValueString());
        saveData.tottalRound = StringKit.toInt(curArry.Value[1].getValueString());
        saveData.beginAnswerTime = StringKit.toInt(curArry.Value[2].getValueString());

        ErlArray curQuestionArry = curArry.Value[3] as ErlArray;
        // Same question parsing as ParseGetQuestionInfo: element 0 of each content array is the
        // description and the rest are options.
        for (int i = 0; i < curQuestionArry.Value.Length; i++)
        {
            QuestionData qData = new QuestionData();

            ErlArray arry1 = curQuestionArry.Value[i] as ErlArray;

            int index = StringKit.toInt(arry1.Value[0].getValueString());
            long beginAnswerTime = StringKit.toLong(arry1.Value[1].getValueString());// set开始记录时间

            ErlArray contentArry = arry1.Value[2] as ErlArray;

            string des = contentArry.Value[0].getValueString();
            string[] ansers = new string[contentArry.Value.Length - 1];
            for (int j = 0; j < ansers.Length; j++)
            {
                ansers[j] = contentArry.Value[j + 1].getValueString();
            }

            qData.questionIndex = index;
            qData.questionDes = des;
            qData.answerStrArr = ansers;
            qData.state = 0;
            qData.beginAnswerTime = beginAnswerTime;
            saveData.questionDatas.Add(qData);
        }

        saveData.showAnswerTime = StringKit.toInt(curArry.Value[4].getValueString());
        saveData.answerTime = StringKit.toInt(curArry.Value[5].getValueString());



        //[0,0,1,[],0]
        saveData.rightCount = StringKit.toInt(questionData.Value[1].getValueString());
        saveData.faultCount = StringKit.toInt(questionData.Value[2].getValueString());
        ErlArray tempArry = questionData.Value[4] as ErlArray;
        saveData.answerQuestions.Clear();
        for (int i = 0; i < tempArry.Value.Length; i++)
        {
            saveData.answerQuestions.Add(StringKit.toInt(tempArry.Value[i].getValueString()));
        }
        saveData.costTimes = StringKit.toInt(questionData.Value[6].getValueString());

        
        saveData.tottalQuestionCount = StringKit.toInt(questionData.Value[7].getValueString());
        
        // The whole single-mode object is replaced, unlike ParseGetQuestionInfo, which updates
        // fields in place.
        QuestionModel.inst.singleQuestionData = saveData;

    }
    
    /// <summary>
    /// All-server counterpart of ParseSingleModeInfo with the same positional layout. It also reads
    /// rank awards from awaradData element 4 and installs the result as
    /// QuestionModel.inst.allSerQuestionData.
    /// </summary>
    public void ParseAllSerModeInfo(ActivityData actData, ErlArray awaradData, ErlArray questionData)
    {
        PlayerQuestionData saveData = new PlayerQuestionData();
        saveData.actData = actData;
        saveData.mode = QuestionMode.AllServerMode; // 全服模式
        //已领积分奖励
        ErlArray getScoreAwards = questionData.Value[5] as ErlArray;
        saveData.getScoreAwards.Clear();
        for (int i = 0; i < getScoreAwards.Value.Length; i++)
        {
            saveData.getScoreAwards.Add(StringKit.toInt(getScoreAwards.Value[i].getValueString()));
        }

        //当前积分
        saveData.score = StringKit.toInt(questionData.Value[3].getValueString());

        //解析奖励信息
        //answer_format_awards[50:59],[0,[],[]],[[1,[]],[1,0,[]]]
        //积分奖励： [积分，[奖品]]
        saveData.rightScore = StringKit.toInt(awaradData.Value[1].getValueString());
        int level = StringKit.toInt(awaradData.Value[2].getValueString());
        ErlArray arry = awaradData.Value[3] as ErlArray;
        for (int i = 0; i < arry.Value.Length; i++)
        {
            //[0,1]
            ErlArray scoreAward = arry.Value[i] as ErlArray;
            int score = StringKit.toInt(scoreAward.Value[0].getValueString());
            ErlArray rewardAwards = scoreAward.Value[1] as ErlArray;
            AwardData[] datas = new AwardData[rewardAwards.Value.Length];
            for (int j = 0; j < rewardAwards.Value.Length; j++)
            {
                AwardData data = new AwardData(rewardAwards.Value[j] as ErlArray);
                datas[j] = data;
            }

            QuestionScoreAward awardData = new QuestionScoreAward();
            awardData.score = score;
            awardData.awardDatas = datas;
            if (saveData.getScoreAwards.Contains(score))
                awardData.state = 2;//已领取
            else
            {
                if (saveData.score >= score)
                    awardData.state = 0;//可领取
                else
                    awardData.state = 1;//不可领取
            }
            saveData.scoreAwards.Add(awardData);
        }
        QuestionModel.inst.SortAwards(saveData.scoreAwards);

        //排名奖励
        ErlArray rankAwards = awaradData.Value[4] as ErlArray;
        for (int i = 0; i < rankAwards.Value.Length; i++)
        {
            ErlArray rankArry = rankAwards.Value[i] as ErlArray;
            int startLevel = StringKit.toInt(rankArry.Value[0].getValueString());
            int endLevel = StringKit.toInt(rankArry.Value[1].getValueString());
            ErlArray rankAwardArry = rankArry.Value[2] as ErlArray;
            AwardData[] datas = new AwardData[rankAwardArry.Value.Length];
            for (int j = 0; j < rankAwardArry.Value.Length; j++)
            {
                AwardData data = new AwardData(rankAwardArry.Value[j] as ErlArray);
                datas[j] = data;
            }
            // Each [start, end, [items]] range expands into one entry per rank, all sharing the
            // same AwardData array. For example, [1, 3, items] gives ranks 1, 2 and 3, and a range
            // whose start is above its end adds nothing.
            for (int j = startLevel; j <= endLevel; j++)
            {
                QuestionRankAward award = new QuestionRankAward();
                award.rank = j;
                award.awardDatas = datas;
                saveData.rankAwards.Add(award);
            }
        }

        //当前开始答题
        ErlArray curArry = questionData.Value[0] as ErlArray;


        //[1,5,0,
        // 	   [[1,1415352031,
        // 		 ["County, city, State, Country",
        // 		 "Country, City, State, County",
        // 		 "State, County, City, Country",
        // 		 "State, Country, Country, City"]]],5,10]



        saveData.round = StringKit.toInt(curArry.Value[0].getValueString());
        saveData.tottalRound = StringKit.toInt(curArry.Value[1].getValueString());
        saveData.beginAnswerTime = StringKit.toLong(curArry.Value[2].getValueString());

        ErlArray curQuestionArry = curArry.Value[3] as ErlArray;
        for (int i = 0; i < curQuestionArry.Value.Length; i++)
        {
            QuestionData qData = new QuestionData();

            ErlArray arry1 = curQuestionArry.Value[i] as ErlArray;

            int index = StringKit.toInt(arry1.Value[0].getValueString());
            long beginAnswerTime = StringKit.toLong(arry1.Value[1].getValueString());// set开始记录时间

            ErlArray contentArry = arry1.Value[2] as ErlArray;

            string des = contentArry.Value[0].getValueString();
            string[] ansers = new string[contentArry.Value.Length - 1];
            for (int j = 0; j < ansers.Length; j++)
            {
                ansers[j] = contentArry.Value[j + 1].getValueString();
            }

            qData.questionIndex = index;
            qData.questionDes = des;
            qData.answerStrArr = ansers;
            qData.beginAnswerTime = beginAnswerTime;
            saveData.questionDatas.Add(qData);
        }

        saveData.showAnswerTime = StringKit.toInt(curArry.Value[4].getValueString());
        saveData.answerTime = StringKit.toInt(curArry.Value[5].getValueString());

        //[0,0,1,[],0]
        saveData.rightCount = StringKit.toInt(questionData.Value[1].getValueString());
        saveData.faultCount = StringKit.toInt(questionData.Value[2].getValueString());
        ErlArray tempArry = questionData.Value[4] as ErlArray;
        saveData.answerQuestions.Clear();
        for (int i = 0; i < tempArry.Value.Length; i++)
        {
            saveData.answerQuestions.Add(StringKit.toInt(tempArry.Value[i].getValueString()));
        }
        saveData.costTimes = StringKit.toInt(questionData.Value[6].getValueString());

        //答完的题目总数
        saveData.tottalQuestionCount = StringKit.toInt(questionData.Value[7].getValueString());

        // The all-server object is replaced wholesale, so a rank stored earlier by GetMyRank or
        // ParseRankInfo is not carried over into the new object.
        QuestionModel.inst.allSerQuestionData = saveData;
    }
}
