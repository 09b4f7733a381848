/*
 * Holds quiz state for personal and server-wide play, reached through the inst property, which the
 * controller's model lookup supplies. It formats durations, sorts score awards and gives the
 * red-point count asked for through IIconTips. A timer started in the constructor watches the
 * server-wide start time and dispatches RefreshMainUIRedPoint once when that countdown reaches
 * zero. The plain classes that follow carry question, award, ranking and answer data.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

/// <summary>
/// 答题
/// </summary>
public class QuestionModel : BaseModel, IIconTips
{
    public static QuestionModel inst
    {
        get
        {
            return Facade.getModuleModel<QuestionController, QuestionModel>();
        }
    }

    /// <summary>
    /// 个人题目信息
    /// </summary>
    public PlayerQuestionData singleQuestionData;
    /// <summary>
    /// 全服题目信息
    /// </summary>
    public PlayerQuestionData allSerQuestionData;

    public AnswerData allSerAnswerData;
    public string allSerAnswerStr = "";
    public string singleAnswerStr = "";
    /// <summary>
    /// 全服排行
    /// </summary>
    public List<QuestionAllSerRankData> allSerRank = new List<QuestionAllSerRankData>();

    private bool refreshAllSerQuestionRed = false;

    public QuestionModel()
    {
        StartAllSerQuestionCD();
    }

    /// <summary>
    /// 转换时间 d:h:m:s
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public string TransformTimeDHMS(long time)
    {
        // Example: 90061 gives day 1 with remainder 3661, so h 1, m 1, s 1, shown as "01", "01",
        // "01". The day count is not zero-padded.
        int day = (int)(time / (24 * 60 * 60));
        int h = (int)((time % (24 * 60 * 60)) / (60 * 60));
        int m = (int)((time % (24 * 60 * 60) % (60 * 60)) / 60);
        int s = (int)((time % (24 * 60 * 60) % (60 * 60)) % 60);

        string hStr = h < 10 ? "0" + h : h.ToString();
        string mStr = m < 10 ? "0" + m : m.ToString();
        string sStr = s < 10 ? "0" + s : s.ToString();
        return Lang.get("Question_timeStyleDHMS", day.ToString(), hStr, mStr, sStr);
    }
    /// <summary>
    /// 转换时间h:m:s
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public string TransformTimeHMS(int time)
    {
        // Hours are not capped at 24, so 90061 gives h 25. Example: 3725 gives 01, 02, 05.
        int h = time / (60 * 60);
        int m = (time % (60 * 60)) / 60;
        int s = (time % (60 * 60)) % 60;

        string hStr = h < 10 ? "0" + h : h.ToString();
        string mStr = m < 10 ? "0" + m : m.ToString();
        string sStr = s < 10 ? "0" + s : s.ToString();
        return Lang.get("Question_timeStyleHMS", hStr, mStr, sStr);
    }


    /// <summary>
    /// 排序领奖信息
    /// </summary>
    /// <param name="awardList"></param>
    /// <returns></returns>
    public List<QuestionScoreAward> SortAwards(List<QuestionScoreAward> awardList)
    {
        // Sorts the passed list in place and returns that same list, ordered ascending by state
        // and then by score. List.Sort is unstable, so equal pairs may change order.
        awardList.Sort(SortAward);

        return awardList;
    }
    public int SortAward(QuestionScoreAward q1, QuestionScoreAward q2)
    {
        int key = q1.state.CompareTo(q2.state);

        if (key == 0)
            key = q1.score.CompareTo(q2.score);
        return key;
    }

    /// <summary>
    /// 设置排名
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public string GetMyRank(int rank)
    {
        // A rank of 0 or below shows the not-on-rank text.
        return rank <= 0 ? Lang.get("Question_notOnRank") : rank.ToString();
    }

    /// <summary>
    /// 是否有可领取的奖励
    /// </summary>
    /// <returns></returns>
    public int GetIconShowTips(params object[] args)
    {
        // Returns 0 with no data or with no args, and a null args[0] throws on ToString. "allSer"
        // gives 1 while now is in [beginAnswerTime, end), plus 1 at the first award that is not
        // state 2 and has score reached, so an open quiz with a claimable award gives 2. Any other
        // argument gives 1 while rounds remain, plus 1 if any award is in state 0.
        if (allSerQuestionData == null && singleQuestionData == null)
            return 0;
        int redPoint = 0;

        if (args.Length > 0)
        {
            string param = args[0].ToString();
            if (param == "allSer")
            {
                if (allSerQuestionData != null)
                {
                    redPoint = (allSerQuestionData.beginAnswerTime > STime.getNowUnixTime() || (allSerQuestionData.actData.startTime + allSerQuestionData.actData.operationTime) <= STime.getNowUnixTime()) ? 0 : 1;
                    for (int j = 0; j < allSerQuestionData.scoreAwards.Count; j++)
                    {
                        if (allSerQuestionData.scoreAwards[j].state != 2 && allSerQuestionData.scoreAwards[j].score <= allSerQuestionData.score)
                            return ++redPoint;
                    }

                }
            }
            else
            {
                if (singleQuestionData != null)
                {
                    redPoint = singleQuestionData.round < singleQuestionData.tottalRound ? 1 : 0;
                    for (int i = 0; i < singleQuestionData.scoreAwards.Count; i++)
                    {
                        if (singleQuestionData.scoreAwards[i].state == 0)
                            return ++redPoint; 
                    }
                }
            }
        }
        return redPoint;
    }

    public bool IsVisible()
    {
        return true;
    }


    /// <summary>
    /// 预加载状态
    /// </summary>
    private void StartAllSerQuestionCD()
    {
        // The constructor calls this; the guard stops a second registration of the same callback.
        if (!SetTimeout.contains(UpdateAllSerQuestionCD))
            SetTimeout.add(1, UpdateAllSerQuestionCD, false, true);
    }
        
    private void UpdateAllSerQuestionCD()
    {
        if (inst.allSerQuestionData != null)
        {
            // While the start is in the future the flag is set. On the first tick at or after the
            // start it is cleared and one dispatch is sent, so if the data arrives after the start
            // the flag is never set and nothing is dispatched.
            long dut = (inst.allSerQuestionData.beginAnswerTime - STime.getNowUnixTime());
            if (dut > 0)
                refreshAllSerQuestionRed = true;
            else
            {
                if (refreshAllSerQuestionRed)
                {
                    refreshAllSerQuestionRed = false;
                    GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
                }
            }
        }
    }

}

/// <summary>
/// Used for both personal and server-wide data; GetIconShowTips reads round, tottalRound,
/// beginAnswerTime, actData, score and scoreAwards.
/// </summary>
public class PlayerQuestionData
{
    public QuestionMode mode;
    public int rightCount;
    public int faultCount;
    public int costTimes;
    public int rank;
    public int score;
    //--------------准备--------------
    public int round;
    public int tottalRound;
    public long beginAnswerTime;
    public ActivityData actData;

    public List<QuestionScoreAward> scoreAwards = new List<QuestionScoreAward>();
    public List<QuestionRankAward> rankAwards = new List<QuestionRankAward>();

    //----------------答题中显示--------------
    public List<QuestionData> questionDatas = new List<QuestionData>();
    public int showAnswerTime;
    public int rightScore;
    public int answerTime;
    public int tottalQuestionCount;
    public List<int> answerQuestions = new List<int>();
    public List<int> getScoreAwards = new List<int>();
}

/// <summary>
/// 全服排行
/// </summary>
public  class QuestionAllSerRankData
{
    public string uid;
    public string playerName;
    public int playerLv;
    public int rank;
    public int score;
    public int time;
    public string headIcon;

    public QuestionAllSerRankData()
    {

    }
    public QuestionAllSerRankData(string uid, string name, int lv, int rank, int score, int time, string headIcon)
    {
        this.uid = uid;
        this.playerName = name;
        this.playerLv = lv;
        this.rank = rank;
        this.score = score;
        this.time = time;
        this.headIcon = headIcon;//国家图标
    }
}

/// <summary>
/// 题目信息
/// </summary>
public class QuestionData
{
    public int questionIndex; //题目标号
    public string questionDes; //题目描述
    public string[] answerStrArr = new string[4];
    public int state;
    public long beginAnswerTime;
}

/// <summary>
/// 积分领奖
/// </summary>
public class QuestionScoreAward
{
    public int score;
    public AwardData[] awardDatas;
    /// <summary>
    /// GetIconShowTips treats 2 as not claimable in server-wide mode and 0 as claimable in personal
    /// mode, and SortAward orders awards by this value ascending.
    /// </summary>
    public int state;
}

/// <summary>
/// 排名领奖
/// </summary>
public class QuestionRankAward
{
    public int rank;
    public AwardData[] awardDatas;
}


/// <summary>
/// 答题结果
/// </summary>
public class AnswerData
{
    public int questionIndex;
    public string myAnswer = "";
    public string rightAnswer = "";
}
