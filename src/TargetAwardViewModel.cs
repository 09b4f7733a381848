/*
 * Picks the single guidance reward entry to show from the TargetAwardConfig table and reports what
 * kind of display it is. The constructor caches every config id once, in the order the dictionary
 * enumerates them. The lookup methods walk that cached list and fetch each config again by id.
 * GetTargetAward combines a search by player level with a search by the current award-preview task
 * in TaskSystemModel. CheckTargetAwardType maps the chosen entry's numeric type to
 * TargetAwardType, and callers reach the model through the inst accessor on the module facade.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetAwardViewModel : BaseModel, IIconTips
{
    /// <summary>
    /// Config ids in the order the config dictionary enumerated them; both searches return the
    /// first match in this order, so this order decides which of several matching entries wins.
    /// </summary>
    private List<string> datas;
    public static TargetAwardViewModel inst
    {
        get
        {
            return (Facade.getModuleModel
                <TargetAwardViewController, TargetAwardViewModel>());
        }
    }

    public TargetAwardViewModel()
    {
        datas = new List<string>();
        Dictionary<string, ConfigData> configDic = GameConfig.getConfig<TargetAwardConfig>();
        var enumerator = configDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            datas.Add(((TargetAwardConfig)enumerator.Current.Value).id);
        }
    }

    /// <summary>
    /// 检查展示内容类型<指引，任务，活动>
    /// </summary>
    /// <returns>The target award type.</returns>
    public TargetAwardType CheckTargetAwardType()
    {
        //默认不显示
        TargetAwardType type = TargetAwardType.None;
        //获取当前应该指引的内容
        TargetAwardConfig data = GetTargetAward();
        if (null != data)
        {
            // Type codes 1 to 4 map to role, item, function and VIP; any other code, like a null
            // entry, leaves the result at None.
            switch (data.type)
            {
                case 1:
                    type = TargetAwardType.TargetRole;
                    break;
                case 2:
                    type = TargetAwardType.TargetItem;
                    break;
                case 3:
                    type = TargetAwardType.Fun;
                    break;
                case 4:
                    type = TargetAwardType.VIP;
                    break;
            }
        }
        return type;
    }

    /// <summary>
    /// 获取要指引的内容
    /// </summary>
    /// <returns>The target.</returns>
    public TargetAwardConfig GetTargetAward()
    {
        TargetAwardConfig data = null;
        //角色等级专属指引
        TargetAwardConfig targetDataByUserLv = null;
        //任务、活动等激活型指引
        TargetAwardConfig targetDataByTargetID = null;
        //指引任务获取到的view展示数据
        TaskInfoFromServer _info = TaskSystemModel.s_instance.m_AwardPreViewInfo;

        //通过角色等级获取指引内容
        targetDataByUserLv = GetTargetAwardByUserLv(UserInfoModel.inst.Lv);
        //通过任务或者活动的ID获取指引内容
        if (null != _info)
        {
            //判断当前指引是否是可领取完成状态，如未完成则继续展示
            if (_info.m_gotReward != 1)
            {
                targetDataByTargetID = GetTargetAwardByTargetID(_info.m_ID);
                // The server task info is written onto the returned config object itself, so
                // callers of GetTargetAward can read the preview task from the chosen entry.
                if (null != targetDataByTargetID) targetDataByTargetID.taskInfoFromServer = _info;
            }
        }
        //判断usrLv和targetID的优先级，不同的情况赋值返回
        if(null != targetDataByUserLv && null != targetDataByTargetID)
        {
            // Both ids are parsed as integers and the smaller one wins; ids "12" and "15" pick the
            // level entry, while equal ids pick the task entry.
            if(targetDataByUserLv.id.ToInt() < targetDataByTargetID.id.ToInt())
            {
                data = targetDataByUserLv;
            }
            else
            {
                data = targetDataByTargetID;
            }
        }
        else if (null != targetDataByUserLv)
        {
            data = targetDataByUserLv;
        }
        else if (null != targetDataByTargetID)
        {
            data = targetDataByTargetID;
        }
        return data;
    }

    /// <summary>
    /// 通过玩家的等级获取指引
    /// </summary>
    /// <returns>The target award by user lv.</returns>
    /// <param name="userLv">User lv.</param>
    public TargetAwardConfig GetTargetAwardByUserLv(int userLv)
    {
        TargetAwardConfig data = null;
        int i = 0;
        int c = datas.Count;
        // Returns the first entry whose unlocking function still needs a higher level than userLv;
        // at level 20, an entry unlocking at 25 matches while one unlocking at 20 is skipped, as
        // are entries with no unlock config.
        for (i = 0; i < c; i++)
        {
            //查找玩家等级指引的数据，targetID指引功能的ID
            TargetAwardConfig temp = Config.get<TargetAwardConfig>(datas[i]);
            //获取对应指引功能的玩家等级限制
            FunOpenConfig _funOpen = FunOpenManager.GetInstance().GetUnlockFunOpenConfigByFunID(temp.targetID);
            if (null != _funOpen)
            {
                //满足指引内容的类型，有目标玩家等级的情况下获取，并挂载当前玩家的等级限制数据
                if (_funOpen.userLv > userLv)
                {
                    data = temp;
                    // Attaches the unlock config to the returned entry so the caller has the
                    // required level alongside it.
                    data.funOpenConfig = _funOpen;
                    break;
                }
            }
        }
        return data;
    }

    /// <summary>
    /// 通过活动和任务的ID获取指引
    /// </summary>
    /// <returns>The target award by target I.</returns>
    /// <param name="targetID">Target I.</param>
    public TargetAwardConfig GetTargetAwardByTargetID(string targetID)
    {
        TargetAwardConfig data = null;
        int i = 0;
        int c = datas.Count;
        for (i = 0; i < c; i++)
        {
            TargetAwardConfig temp = Config.get<TargetAwardConfig>(datas[i]);
            // The first entry whose targetID string equals the given task or activity id is
            // returned; null when none matches.
            if (temp.targetID.Equals(targetID))
            {
                data = temp;
                break;
            }
        }
        return data;
    }


    /// <summary>
    /// Reports no tip count: args are ignored and the result is always zero.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        int _tips = 0;
        return _tips;
    }

    /// <summary>
    /// 图标在开启的时候是一直可见的。
    /// </summary>
    /// <returns><c>true</c>, if visible was ised, <c>false</c> otherwise.</returns>
    public bool IsVisible()
    {
        return true;
    }
}
