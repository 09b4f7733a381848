/*
 * Holds the seven-day login state keyed by string id and answers questions about it: whether the
 * activity has ended, which days can still be claimed, what the main screen should show and how
 * many claims are pending. The controller and icon tips read it through inst, and RefreshData
 * marks an entry as claimed.
 */
using System;
using System.Collections.Generic;

public class SevenDayLoginModel : BaseModel, IIconTips
{
    public static SevenDayLoginModel inst
    {
        // Resolves the model registered for SevenDayLoginController through Facade.
        get { return Facade.getModuleModel<SevenDayLoginController, SevenDayLoginModel>(); }
    }

    /// <summary>
    /// SevenDayLoginController sets this after its hour-5 fetch and clears it once the hour is past
    /// 5.
    /// </summary>
    public bool FiveClockRefresh = false;
    public Dictionary<string, SevenDayLoginData> sLoginDic = new Dictionary<string, SevenDayLoginData>();

    public int GetCount = 9;
    public string soulStone = "soulStone";

    public long KeeppingSeconds = 709200000000;

    public void Init()
    {
        // Info is requested only while the activity is still running, and the empty callback does
        // nothing with the result.
        if (!OnIsActivityOver())
        {
            GameNetBase.getNet<SevenDayLoginNet>().GetInfo(() =>
            {
            });
        }
    }


    public bool OnIsActivityOver()
    {
        DateTime t = Utils.UnixTimeToDateTime(UserInfoModel.inst.FirstLoginTime);
        // The start point is the first-login time rolled back to midnight of that day, plus
        // KeeppingSeconds. For example, a first login at 10:30:15 is moved back by 37815 seconds.
        long timeBegin = UserInfoModel.inst.FirstLoginTime + inst.KeeppingSeconds -
                         (t.Hour*60*60 + t.Minute*60 + t.Second);

        var currTime = STime.getNowUnixTime();
        var timeOver = currTime - timeBegin;
        // The activity counts as over only once the current time is strictly past that point;
        // equality still counts as running.
        return timeOver > 0;
    }

    public bool OnGetRewardDay(int day)
    {
        // Keys are day numbers as strings, and a missing day counts as not claimed.
        if (sLoginDic.ContainsKey(day.ToString()))
        {
            return sLoginDic[day.ToString()].isGet;
        }
        return false;
    }

    public SevenDayLoginData RefreshData(string id)
    {
        // The id must exist, because the Dictionary indexer throws KeyNotFoundException otherwise.
        sLoginDic[id].isGet = true;
        sLoginDic[id].enable = false;
        return sLoginDic[id];
    }

    public SevenDayLoginData GetNextHaveRole(out string roleId)
    {
        roleId = "";
        if (!(sLoginDic.Count > 0))
        {
            return null;
        }
        else
        {
            // Returns the first unclaimed entry, in enumeration order, that has an award of type
            // 2, and sets roleId to that award's id.
            foreach (KeyValuePair<string, SevenDayLoginData> kvp in sLoginDic)
            {
                if (!kvp.Value.isGet)
                {
                    for (int i = 0; i < kvp.Value.baseData.award.Length; i++)
                    {
                        string type = kvp.Value.baseData.award[i][0];
                        if (int.Parse(type) == 2)
                        {
                            roleId = kvp.Value.baseData.award[i][1];
                            return kvp.Value;
                        }
                    }
                }
            }
            // If no unclaimed entry has such an award, roleId is taken from the last type-2 award
            // of the last entry in enumeration order, and null is returned.
            SevenDayLoginData[] sevenDayLoginDatas = new SevenDayLoginData[sLoginDic.Count];
            sLoginDic.Values.CopyTo(sevenDayLoginDatas, 0);
            SevenDayLoginData sevenDayLoginData = sevenDayLoginDatas[sevenDayLoginDatas.Length - 1];
            for (int i = 0; i < sevenDayLoginData.baseData.award.Length; i++)
            {
                string type = sevenDayLoginData.baseData.award[i][0];
                if (int.Parse(type) == 2)
                {
                    roleId = sevenDayLoginData.baseData.award[i][1];
                }
            }
            return null;
        }
    }

    public string UIMainShowIcon()
    {
        string s = string.Empty;
        // Returns null when there is no data. Otherwise it returns the mainShow of the first
        // unclaimed entry, or soulStone when every entry is claimed or that mainShow is empty.
        if (sLoginDic == null || !(sLoginDic.Count > 0))
        {
            return null;
        }
        else
        {
            foreach (KeyValuePair<string, SevenDayLoginData> kvp in sLoginDic)
            {
                var data = kvp.Value;
                if (!(data.isGet))
                {
                    s = data.baseData.mainShow;
                    break;
                }
            }
            if (string.IsNullOrEmpty(s)) s = "soulStone";
            return s;
        }
    }

    public string OnTheLastHeroSid()
    {
        Dictionary<string, ConfigData> dic = Config.getConfig<SevenDayLoginConfig>();
        // Scanning from the end returns showAward[1] of the last config entry, in enumeration
        // order, whose showAward[0] is "2".
        int count = dic.Count;
        ConfigData[] configDatas = new ConfigData[count];
        dic.Values.CopyTo(configDatas, 0);
        // Loop checks every config entry down to index 0; falls back to
        // "1047".
        for (int i = count - 1; i >= 0; i--)
        {
            SevenDayLoginConfig sevenDayLoginConfig = (SevenDayLoginConfig) configDatas[i];
            if (sevenDayLoginConfig.showAward[0].Equals("2"))
            {
                return sevenDayLoginConfig.showAward[1];
            }
        }
        return "1047";
    }

    /// <summary>
    /// 检查当前某天能否领取奖励
    /// </summary>
    /// <returns><c>true</c> if this instance is can get reward by day the specified day; otherwise, <c>false</c>.</returns>
    public bool CheckIsCanGetRewardByDay(int day)
    {
        bool result = false;
        foreach (var item in sLoginDic)
        {
            // A day matches on baseData.index, and the entry must be both unclaimed and enabled.
            if (item.Value.baseData.index == day &&
                !item.Value.isGet && item.Value.enable)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// 检查七日登录是否还能领取
    /// </summary>
    public bool CheckIsCanGetRewardByDay()
    {
        bool result = false;
        foreach (var item in sLoginDic)
        {
            // True when any entry is unclaimed and enabled, whatever its day.
            if (!item.Value.isGet && item.Value.enable)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    public int GetIconShowTips(params object[] args)
    {
        int count = 0;
        foreach (KeyValuePair<string, SevenDayLoginData> kvp in sLoginDic)
        {
            // Counts the same unclaimed and enabled entries that the overload without a day checks
            // for.
            if (!(kvp.Value.isGet) && kvp.Value.enable)
            {
                count++;
            }
        }
        return count;
    }

    public bool IsVisible()
    {
        // Always visible, regardless of OnIsActivityOver.
        return true;
    }
}
