/*
 * Holds the player's notification switches and a few preference flags, loading them from
 * PlayerPrefs in the constructor and writing each change straight back. pveState and powerState
 * use 2 for on and 1 for off; 0 only appears when nothing was saved and is replaced by a default.
 * The toggle methods flip a state and call SetAllNotifi. SetAllNotifi clears pending notifications
 * through SDKHandler and schedules again only those whose switches are on, plus a login reminder.
 * The instance is reached through inst, which asks Facade for the model under GameSetController.
 */
using System;
using UnityEngine;

public class GameSetModel : BaseModel
{
    public static GameSetModel inst
    {
        get { return Facade.getModuleModel<GameSetController, GameSetModel>(); }
    }
    
    
    public const string NAME_TIPSRMBCONSUME = "GameSetRmbConsumeName";

    public GameSetModel()
    {
        // GetInt returns 0 for an absent key, so 0 is treated as unset and replaced by 1.
        mCurMainBgMusic = PlayerPrefs.GetInt("GameMainMusic");

        if (mCurMainBgMusic == 0)
            mCurMainBgMusic = 1;
        pveState = PlayerPrefs.GetInt("player_notifi_pveState");
        powerState = PlayerPrefs.GetInt("player_notifi_powerState");

        // Unset defaults are meal-time pushes on (2) and power pushes off (1). Both are saved
        // immediately, so later reads find a real value.
        if (pveState == 0)
        {
            pveState = 2;
            PlayerPrefs.SetInt("player_notifi_pveState", pveState);
        }

        if (powerState == 0)
        {
            powerState = 1;
            PlayerPrefs.SetInt("player_notifi_powerState", powerState);
        }

        // The consume tip defaults to on, because the fallback passed to GetInt is 1.
        IsTipsRmbConsume = PlayerPrefs.GetInt(NAME_TIPSRMBCONSUME, 1)==1;

        // Starts with only the three-day login reminder; the fuller set is scheduled later through
        // SetAllNotifi.
        SetLoginNotify();
    }

    public bool IsTipsRmbConsume = false;


    /// <summary>
    /// 0 means not loaded yet; the getter fills it on first read from a key built from the current
    /// user id.
    /// </summary>
    private int mIgnoreEffect = 0;
    public int ignoreEffectState
    {
        get
        {
            // A missing key defaults to 2 and is saved. A stored 0 keeps the cache at 0, so
            // PlayerPrefs is read again on each access.
            if (mIgnoreEffect.Equals(0))
            {
                string k = string.Format("player_useEffect_{0}", UserInfoModel.inst.Uid);

                if (PlayerPrefs.HasKey(k))
                {
                    mIgnoreEffect = PlayerPrefs.GetInt(k);
                }
                else
                {
                    mIgnoreEffect = 2;
                    PlayerPrefs.SetInt(k, mIgnoreEffect);
                }
            }

            return mIgnoreEffect;
        }
        set
        {
            mIgnoreEffect = value;
            PlayerPrefs.SetInt(string.Format("player_useEffect_{0}", UserInfoModel.inst.Uid), mIgnoreEffect);
        }
    }

    /// <summary>
    /// True for any state other than 2, so the default of 2 means effects are not ignored.
    /// </summary>
    public bool isIgnoreEffect
    {
        get
        {
            return !ignoreEffectState.Equals(2);
        }
    }

    public int pveState;
    public int powerState;

    public int mCurMainBgMusic = 0;

    public void SetPveNotifi()
    {
        // Flips between 2 (on) and 1 (off); any other value, such as 0, becomes 2.
        pveState = pveState == 2 ? 1 : 2;

        PlayerPrefs.SetInt("player_notifi_pveState", pveState);

        // Both outcomes rebuild the schedule. Switching on adds the meal pushes, and switching off
        // drops them because SetAllNotifi clears first.
        if (pveState == 2)
        {
            SetAllNotifi();
        }
        else if (pveState == 1)
        {
            SetAllNotifi();
        }
    }

    /// <summary>
    /// 重置推送
    /// </summary>
    public void ResetPveNotifi()
    {
        if (pveState == 2)
        {
            SetAllNotifi();
        }
    }


    public void SetTipsRmbConsume(bool v)
    {
        // Nothing is written when the value is unchanged; otherwise it is stored as 1 or 0 under
        // NAME_TIPSRMBCONSUME.
        if(IsTipsRmbConsume==v)
        {
            return;
        }
        IsTipsRmbConsume = v;
        PlayerPrefs.SetInt(NAME_TIPSRMBCONSUME, inst.IsTipsRmbConsume ? 1 : 0);
    }


    public void SetPowerNotifi()
    {
        powerState = powerState == 2 ? 1 : 2;

        PlayerPrefs.SetInt("player_notifi_powerState", powerState);

        // Switching on rebuilds only when OnAllPEVTime reports remaining time above zero; at zero
        // the existing schedule is left as it was.
        if (powerState == 2)
        {
            if (UserInfoModel.inst.OnAllPEVTime() > 0)
            {
                SetAllNotifi();
            }
        }


        else if (powerState == 1)
        {
            SetAllNotifi();
        }
    }

    /// <summary>
    /// 重置推送
    /// </summary>
    public void ResetPowerNotifi()
    {
        if (powerState == 2)
        {
            SetAllNotifi();
        }
    }

    public void SetAllNotifi()
    {
        // Everything is cleared first, so each call replaces the schedule instead of adding to it.
        SDKHandler.inst.SendClearAllNotif();

        if (pveState == 2)
        {
            SetBlessPush();
        }

        if (powerState == 2)
        {
            if (UserInfoModel.inst.OnAllPEVTime() > 0)
            {
                SDKHandler.inst.SendPushNotif(Lang.get("pushNotifPvePoint"), UserInfoModel.inst.OnAllPEVTime(), 0);
            }

        }

        // The login reminder is scheduled whatever the switches say, 86400 * 3 = 259200 seconds
        // ahead.
        SDKHandler.inst.SendPushNotif(Lang.get("pushNotifLogin"), 86400 * 3, 0);
    }

    public void SetLoginNotify()
    {
        SDKHandler.inst.SendClearAllNotif();
        SDKHandler.inst.SendPushNotif(Lang.get("pushNotifLogin"), 86400 * 3, 0);
    }

    /// <summary>
    /// Schedules one push for each of 12:00, 18:00 and 21:00, each at its next occurrence. Example
    /// at 15:00, where hour = 54000: t2 = 64800 - 54000 = 10800 (3 h) and t3 = 75600 - 54000 =
    /// 21600 (6 h). Noon has passed, so t1 = 86400 - 54000 + 43200 = 75600 (21 h).
    /// </summary>
    void SetBlessPush()
    {
        //分别在12:00 ,18:00, 21:00
        //判断当前时间，得到剩余时间
        long aimTime1 = 12 * 3600;
        long aimTime2 = 18 * 3600;
        long aimTime3 = 21 * 3600;
        
        var time = STime.getNowDateTime(0);

        //计算距离下次各时间的时间
        long t1 = 0;
        long t2 = 0;
        long t3 = 0;

        // hour holds seconds since midnight, the same unit as the three targets.
        long hour = (long)time.TimeOfDay.TotalSeconds;

        // An exact target time falls into the later branch, so at 12:00 sharp the noon push goes
        // to the next day.
        if (hour < aimTime1)//当前时间小于12点
        {
            t1 = aimTime1 - hour;
            t2 = aimTime2 - hour;
            t3 = aimTime3 - hour;
        }
        else if (hour >= aimTime1 && hour < aimTime2)//当前大于12小于18
        {
            t2 = aimTime2 - hour;
            t3 = aimTime3 - hour;
            t1 = 86400L - hour + aimTime1;
        }
        else if (hour >= aimTime2 && hour < aimTime3)//当前时间大于18小于21
        {
            t3 = aimTime3 - hour;
            t1 = 86400L - hour + aimTime1;
            t2 = 86400L - hour + aimTime2;
        }
        else if (hour >= aimTime3) //当前时间大于21
        {
            t1 = 86400L - hour + aimTime1;
            t2 = 86400L - hour + aimTime2;
            t3 = 86400L - hour + aimTime3;
        }

        // Each delay is at most 86400 seconds, so the int casts keep the value.
        SDKHandler.inst.SendPushNotif(Lang.get("pushNotifBlessing_wucan"), (int)t1, 0);
        SDKHandler.inst.SendPushNotif(Lang.get("pushNotifBlessing_wancan"), (int)t2, 0);
        SDKHandler.inst.SendPushNotif(Lang.get("pushNotifBlessing_yexiao"), (int)t3, 0);
    }
}
