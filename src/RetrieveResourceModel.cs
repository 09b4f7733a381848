/*
 * Holds the resource-recovery state that RetrieveResourceNet fills: start time, grade, multiplier,
 * open flag and the set of claimed types.
 */
using System.Collections.Generic;

public class RetrieveResourceModel : BaseModel
{
    //找回资源时间
    public long time;
    //用户主角经验等级
    public int usergrade;
    //资源找回经验倍数
    public int awardsmultiple;
    //检测服务器是否开启资源找回功能
    public bool isopen;

    public Dictionary<string, string> awardsedtypedic = new Dictionary<string, string>();

    public static RetrieveResourceModel inst { get { return Facade.getModuleModel<RetrieveResourceController, RetrieveResourceModel>(); } }

    //检查玩家是否能找回
    public bool Check()
    {
        // Returns true while fewer than six types have been claimed, counted by the entries in
        // awardsedtypedic.
        if (awardsedtypedic.Count < 6)
        {
            //可以领取
            return true;
        }
        return false;
    }

    public bool IsVisible()
    {
        bool sIsVisible = false;
        long sCurTime = STime.getNowUnixTime();
        // Visible from time inclusive up to time + 86400 exclusive, the same end the controller
        // counts down to.
        if (sCurTime >= time && sCurTime < time + 86400L)
            sIsVisible = true;
        return sIsVisible;
    }
}
