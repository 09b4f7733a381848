/*
 * Holds all-server activity records keyed by string, with the instance reached through Facade for
 * ActivityAllServerController.
 */
using System.Collections.Generic;

public class ActivityAllServerModel : BaseModel
{
    public Dictionary<string, AllServerActivityData> AllServerActivityDic = new Dictionary<string, AllServerActivityData>();

    public static ActivityAllServerModel inst
    {
        get { return Facade.getModuleModel<ActivityAllServerController, ActivityAllServerModel>(); }
    }
}
