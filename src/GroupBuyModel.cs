/*
 * Keeps group-buy activities by id and is reached through the static inst property, which fetches
 * the model registered for GroupBuyController. It also holds a static red-point flag that starts
 * true and is cleared when the detail widget wakes.
 */
using System.Collections.Generic;

public class GroupBuyModel : BaseModel
{
    public static GroupBuyModel inst
    {
        get
        {
            return Facade.getModuleModel<GroupBuyController, GroupBuyModel>();
        }
    }

    public Dictionary<int, GroupBuyActivityData> ActivityDatas;
    public static bool isRedPoint = true;

    /// <summary>
    /// True when at least one activity is in date. An empty dictionary gives false.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            foreach (KeyValuePair<int, GroupBuyActivityData> act in ActivityDatas)
            {
                if (act.Value.IsOpen)
                    return true;
            }
            return false;
        }
    }

    public GroupBuyModel()
    {
        ActivityDatas = new Dictionary<int, GroupBuyActivityData>();
    }

    /// <summary>
    /// Logs an error and returns null for an unknown id, so callers have to check the result.
    /// </summary>
    public GroupBuyActivityData GetActivityData(int activityId)
    {
        if (ActivityDatas.ContainsKey(activityId))
        {
            return ActivityDatas[activityId];
        }
        else
        {
            Log.error("not contain this act");
            return null;
        }
    }
}
