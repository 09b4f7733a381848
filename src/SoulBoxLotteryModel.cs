/*
 * Holds the activity chosen on the main screen and answers the main UI's red dot and visibility
 * queries for it. Setting actData also casts the activity's payload into soulBoxData. Until an
 * activity is set, GetSoulBoxLotteryActData returns null and the queries report 0 or false.
 * SoulBoxLotteryData is that payload type, and SoulBoxLotteryConsum describes a cost.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


//英灵寻访
public class SoulBoxLotteryModel : BaseModel, IIconTips
{
    public static SoulBoxLotteryModel inst
    {
        get
        {
            return Facade.getModuleModel<SoulBoxLotteryController, SoulBoxLotteryModel>();
        }
    }

    public List<LotteryRewardData> rewards = new List<LotteryRewardData>();

    private ActivityData _actData;
    
    public SoulBoxLotteryData soulBoxData;

    public SoulBoxLotteryModel()
    {
       
    }


    public AwardData CreatAward(string sid)
    {
        return new AwardData(sid, 0, 1);
    }

    public ActivityData actData
    {
        get
        {
            return _actData;
        }
        set {
            _actData = value;
            // The payload must be a SoulBoxLotteryData, since the explicit cast throws on any
            // other type, and a null value also throws here.
            soulBoxData = (SoulBoxLotteryData)_actData.obj;
        }
    }


    //小红点
    public int GetIconShowTips(params object[] args)
    {
        var actData = GetSoulBoxLotteryActData();
        if (actData == null) return 0;
        // The key combines the user id and the activity's start time, so each new run of the
        // activity starts unseen. A missing or empty value means the red dot is shown (1).
        string s = PlayerPrefs.GetString("soulBoxLottery_" + UserInfoModel.inst.Uid + "_" + actData.startTime);

        if (s.IsNullOrEmpty())
            return 1;
        else
            return 0;
    }

    public bool IsVisible() {
        bool k = false;
        var actData = GetSoulBoxLotteryActData();
        if (actData == null)
        {
            k = false;
            return k;
        }
        var data = actData.obj as SoulBoxLotteryData;
        // Uses the same thresholds as the main model: both the VIP level and the player level must
        // reach the activity's values.
        k = UserInfoModel.inst.vip < data.vipVisibleLV || UserInfoModel.inst.Lv < data.playerVisibleLV  ? false : true;

        return k;
    }

    public ActivityData GetSoulBoxLotteryActData()
    {
        return actData;
    }

    public bool IsInTime()
    {
        ActivityData actData = GetSoulBoxLotteryActData();
        if (actData == null) return false;

        // The activity counts as in time up to and including start plus operationTime, and only
        // later moments return false.
        DateTime time = STime.ConvertLongDateTime(actData.startTime + actData.operationTime);

        DateTime now = STime.getNowDateTime();

        if (now > time)
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// The payload carried in ActivityData.obj; both models read their visibility thresholds from it.
/// </summary>
public class SoulBoxLotteryData
{

    public int actSID;                       //customActSID 活动类型

    public int vipVisibleLV;

    public int playerVisibleLV;

    public int freeTimes;                    //抽取次数,热点次数，普通次数

    public int hotTimes;

    public int normalTimes;

    public List<AwardData> hotAwards;

    public List<AwardData> normalAwards;

    public SoulBoxLotteryConsum consum;      //消耗信息
    public int consumRMB;

    public int consumGold;

    public int todayTotalCount;              //今日还能抽取的总次数(非mysql)

    public SoulBoxLotteryConsum tenconsum;
    public int tenconsumRMB;
    public int tenconsumGold;
}

public class SoulBoxLotteryConsum
{
    public string sid;

    public int count;
}
