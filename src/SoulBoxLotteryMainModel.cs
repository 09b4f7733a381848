/*
 * Holds the set of soul box activities for the main selection screen and derives timing and
 * visibility from them. startTime and endTime read only the first activity in the dictionary.
 * IsInTime and IsVisible scan every activity and succeed as soon as any one qualifies.
 * TransformTimeDHMS builds the countdown text that the view shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;


//英灵寻访主界面
public class SoulBoxLotteryMainModel:BaseModel
{
    public static SoulBoxLotteryMainModel inst
    {
        get
        {
            return Facade.getModuleModel<SoulBoxLotteryMainController, SoulBoxLotteryMainModel>();
        }
    }

    /// <summary>
    /// The main view builds one cell per entry, in the dictionary's enumeration order.
    /// </summary>
    public Dictionary<int, ActivityData> soulBoxActDict = new Dictionary<int, ActivityData>();

    public ActivityData getActivityDataFirst
    {
        get {
            // Linq First throws on an empty dictionary, so both time properties need at least one
            // activity.
            return soulBoxActDict.Values.First();
        }
    }
    

    public DateTime startTime
    {
        get {
            return Utils.UnixTimeToDateTime(getActivityDataFirst.startTime);
        }
    }

    public DateTime endTime
    {
        get
        {
            // The end is the start plus operationTime, so a start of 1000 and an operationTime of
            // 500 give 1500 before conversion.
            return Utils.UnixTimeToDateTime(getActivityDataFirst.startTime + getActivityDataFirst.operationTime);
        }
    }



    public bool IsInTime()
    {
        foreach (KeyValuePair<int, ActivityData> vlaue in soulBoxActDict)
        {
            var actData = vlaue.Value;
            // Null entries are skipped, and the method returns true once any activity's end is at
            // or after now.
            if (actData == null) continue;

            DateTime time = STime.ConvertLongDateTime(actData.startTime + actData.operationTime);

            DateTime now = STime.getNowDateTime();

            if (now <= time)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsVisible()
    {
        foreach (KeyValuePair<int, ActivityData> vlaue in soulBoxActDict)
        {
            bool k = false;
            var actData = vlaue.Value;
            if (actData == null)
            {
                k = false;
                continue;
            }
            var data = actData.obj as SoulBoxLotteryData;
            // An activity is visible only when both the VIP level and the player level reach its
            // thresholds; for example, vipVisibleLV 3 with a VIP level of 2 fails.
            k = UserInfoModel.inst.vip < data.vipVisibleLV || UserInfoModel.inst.Lv < data.playerVisibleLV ? false : true;
            if (k) return true;
        }

        return false;
    }

    public string TransformTimeDHMS(long time)
    {
        // Splits seconds into days, hours, minutes and seconds, so 90061 gives 1, 1, 1, 1. Each
        // part is padded to two digits, so 1 becomes "01", and a day count over 99 keeps all its
        // digits.
        int day = (int)(time / (24 * 60 * 60));
        int hour = (int)((time % (24 * 60 * 60)) / (60 * 60));
        int minute = (int)((time % (24 * 60 * 60)) % (60 * 60) / 60);
        int second = (int)(((time % (24 * 60 * 60)) % (60 * 60)) % 60);


        return Lang.get("soulBoxLottery_daojishi", day.ToString("D2"), hour.ToString("D2"), minute.ToString("D2"), second.ToString("D2"));
    }
}
