/*
 * Holds the client-side state of the player call-back activity: tab page entries, the caller's and
 * returning player's scores and reward tiers, friend lists and the activity dates. InitData must
 * run before PlayerCallView builds its tabs, because the tabs are looked up by the same type keys.
 * The red point and open checks read PlayerPrefs, config and the current server time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerCallModel : BaseModel
{
    public static PlayerCallModel inst { get { return Facade.getModuleModel<PlayerCallController, PlayerCallModel>(); } }
    public System.DateTime beginTime;
    public System.DateTime endTime;
    public bool IsBack;

    public PlayerCallData playerCall;
    public PlayerReturnData playerReturn;

    public Dictionary<string, PlayerCallPage> pageDatas;
    public List<PlayerCallFriend> callFriend = new List<PlayerCallFriend>();
    public List<PlayerCallFriend> callFinishFriend = new List<PlayerCallFriend>();


    /// <summary>
    /// Recreates the page table and both data objects, so the award clears that follow act on the
    /// fresh lists, while the two friend lists are emptied in place.
    /// </summary>
    public void InitData()
    {
        pageDatas = new Dictionary<string, PlayerCallPage>();

        PlayerCallPage page = new PlayerCallPage();
        page.type = "PlayerCall_call";
        page.headIcon = "Activity/8";
        pageDatas.Add(page.type, page);

        PlayerCallPage page2 = new PlayerCallPage();
        page2.type = "PlayerCall_return";
        page2.headIcon = "Activity/2";
        pageDatas.Add(page2.type, page2);

        playerCall = new PlayerCallData();
        playerReturn = new PlayerReturnData();

        callFriend.Clear();
        playerCall.award.Clear();
        playerReturn.award.Clear();
        callFinishFriend.Clear();
    }

    /// <summary>
    /// Returns true on the first read of each calendar day and stores the current time under a
    /// per-user key; later reads that day report whether either side has a claimable tier. Any read
    /// may write PlayerPrefs.
    /// </summary>
    public bool isRedPoint
    {
        get
        {
            string key = UserInfoModel.inst.Uid + "_PlayerCall";
            string time = PlayerPrefs.GetString(key, "null");

            if (time == "null")
            {
                PlayerPrefs.SetString(key, STime.getNowDateTime(0).ToString());
                return true;
            }
            // Parses the text written by DateTime.ToString above, with both sides using the
            // current culture.
            DateTime lastTime = System.DateTime.Parse(time);
            DateTime now = STime.getNowDateTime(0);
            // Only the date parts count, so a time stored at 23:59 and read at 00:01 the next day
            // counts as a new day.
            if (lastTime.Year != now.Year || lastTime.Month != now.Month || lastTime.Day != now.Day)
            {
                PlayerPrefs.SetString(key, STime.getNowDateTime(0).ToString());
                return true;
            }
            else
                return playerCall.isGet || playerReturn.isGet;
        }
    }


    /// <summary>
    /// Open only if the function unlock passes and now lies within the Unix-time window of config
    /// row "1", with both bounds inclusive; the window is computed locally and is not stored in the
    /// beginTime and endTime fields.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PlayerCall))
                return false;
            var mConfig = Config.getConfig<PlayerCallFunConfig>();
            string startTime = ((PlayerCallFunConfig)mConfig["1"]).beginTime;
            string endTime = ((PlayerCallFunConfig)mConfig["1"]).endTime;

            DateTime beginTime = Utils.UnixTimeToDateTime(Utils.StrToLong(startTime));
            DateTime endTimeDT = Utils.UnixTimeToDateTime(Utils.StrToLong(endTime));

            DateTime now = STime.getNowDateTime(0);
            if (now < beginTime)
            {
                return false;
            }
            if (now > endTimeDT)
            {
                return false;
            }
            return true;
        }
    }
}

public class PlayerCallBaseData
{
    public int jfNum;
}

public class PlayerCallData : PlayerCallBaseData
{
    public List<long> callList = new List<long>();        //召唤过的
    public List<CallAward> award = new List<CallAward>();

    /// <summary>
    /// True when any tier is unclaimed and its threshold is reached; e.g. jfNum 50 with tiers 30
    /// (claimed), 50 and 80 is true because of the 50 tier.
    /// </summary>
    public bool isGet
    {
        get
        {
            for (int i = 0; i < award.Count; i++)
            {
                if (!award[i].isGet && award[i].jfNum <= jfNum)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

public class PlayerReturnData : PlayerCallBaseData
{
    /// <summary>
    /// Holds "0" when no caller is bound, which PlayerReturnWidget uses to decide whether to show
    /// the bind input.
    /// </summary>
    public string callPlayerId;
    public string callPlayerName;

    public List<CallAward> award = new List<CallAward>();

    public bool isGet
    {
        get
        {
            for (int i = 0; i < award.Count; i++)
            {
                if (!award[i].isGet && award[i].jfNum <= jfNum)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

public class CallAward
{
    public int jfNum;
    public List<AwardData> awards = new List<AwardData>();
    public bool isGet = false;
}

public class PlayerCallFriend
{
    public string id;       //好友id
    public string name;     //好友名字
    public int lvl;         //等级
    public string headIcon; //头像
    public string jtName;   //军团名字
    public string time;     //登录时间
}
