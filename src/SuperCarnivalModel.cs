/*
 * Holds the carnival activity state: the start and end times, the tasks grouped by day and task
 * type, and the rules that decide whether each task can be claimed. DataClassification must run
 * first to build dayList. CheckAllTaskState then promotes task states from live player data, and
 * the red-point checks read those states. GetIconShowTips chains both steps for the entry icon.
 * CheckNewActicity and CheckCloseActicity arm one-shot timers at the activity start and end, and
 * these raise SuperCarnivalMainUiShow so open views refresh.
 */
using System;
using System.Collections.Generic;

public class SuperCarnivalModel : BaseModel, IIconTips
{
    /// <summary>
    /// Task states as stored in SCTaskData.state. The checks below compare against the literals 1
    /// and 2 rather than these names.
    /// </summary>
    public const int STATE_DO = 0, STATE_CAN_GET = 1, STATE_GETTED = 2;
    /// <summary>
    /// 活动数据
    /// </summary>
    public ActivityData activityData { get; set; }

    public DateTime endDateTime { get; set; }
    public DateTime startDateTime { get; set; }

    public int day
    {
        // One-based day index, with the elapsed days truncated. For example, 30 hours after
        // startDateTime gives TotalDays 1.25, which becomes 1 and then day 2. Just before the
        // start, the small negative value truncates to 0, so the result is still 1.
        get { return (int) (STime.getNowDateTime(0) - startDateTime).TotalDays + 1; }
    }

    /// <summary>
    /// 每日数据
    /// </summary>
    public List<SCDayData> dayList { get; private set; }

    public string mainLabelName { get; set; }
    public string mainIconName { get; set; }

    public static SuperCarnivalModel inst
    {
        get { return Facade.getModuleModel<SuperCarnivalController, SuperCarnivalModel>(); }
    }

    public List<int> GetAwardList = new List<int>();

    public int MaxSorce;

    public int titleType;
    public const string anniversaryTitle = "Anniversary/AnniversaryTitle";

    public SuperCarnivalModel()
    {
        dayList = new List<SCDayData>();
        mainLabelName = GameConfig.get<SuperCarnivalConfig>("1").mainName;
        mainIconName = GameConfig.get<SuperCarnivalConfig>("1").mainIcon;
    }

    /// <summary>
    /// A day shows a red point if any of its task types has a claimable task, or if its package
    /// task is claimable.
    /// </summary>
    public bool CheckDayRedPoint(SCDayData data)
    {
        for (int i = 0; i < data.mainTaskList.Count; i++)
        {
            if (CheckMainTaskRedPoint(data.mainTaskList[i]))
                return true;
        }

        if (CkeckTaskRedPoint(data.package))
            return true;

        return false;
    }

    public bool CheckMainTaskRedPoint(SCMainTaskData data)
    {
        for (int i = 0; i < data.taskList.Count; i++)
        {
            if (CkeckTaskRedPoint(data.taskList[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// A null task, such as a day with no package, counts as not claimable.
    /// </summary>
    public bool CkeckTaskRedPoint(SCTaskData data)
    {
        return data != null && data.state == 1;
    }

    public List<AwardData> GetNowAward()
    {
        return ActivitySevenDayModel.inst.Awards;
    }

    /// <summary>
    /// 检查条件，满足条件：ok,不满足：出现弹窗，等
    /// </summary>
    /// <param name="needs"></param>
    /// <param name="showTips"></param>
    /// <returns></returns>
    public bool CheckNeedOk(string[][] needs, bool showTips = true)
    {
        // The entries are checked in order. With showTips on, the first unmet entry shows a tip
        // and returns false. With showTips off, an unmet entry does not stop the loop, so the
        // result is true if any checked entry passed. Entry types other than 1, 3 and 4 are
        // skipped, and an empty array returns false.
        bool ok = false;
        for (int i = 0; i < needs.Length; i++)
        {
            string[] item = needs[i];
            // Each entry is read as [kind, item sid, amount]. Kind 3 checks gold, kind 4 checks
            // RMB, and kind 1 checks the count of a bag item.
            switch (Utils.StrToInt(item[0]))
            {
                case 3:
                    if (UserInfoModel.inst.Gold >= Utils.StrToLong(item[2]))
                    {
                        ok = true;
                    }
                    else
                    {
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"));
                            return false;
                        }
                    }
                    break;
                case 4:
                    if (UserInfoModel.inst.RMB >= Utils.StrToLong(item[2]))
                    {
                        ok = true;
                    }
                    else
                    {
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                            return false;
                        }
                    }
                    break;
                case 1:
                    ItemData itemVo = BagModel.inst.GetItemBySid(item[1]);
                    if (itemVo != null && itemVo.count >= Utils.StrToInt(item[2]))
                    {
                        ok = true;
                    }
                    else
                    {
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarPropError"));
                            return false;
                        }
                    }
                    break;
            }
        }
        return ok;
    }

    /// <summary>
    /// Rebuilds dayList from a flat task list. Each task is grouped under its baseData.day. A task
    /// with smallType "13" becomes that day's package, and a later one on the same day replaces an
    /// earlier one. Every other task joins the SCMainTaskData for its baseData.type, which is
    /// created on first use.
    /// </summary>
    public void DataClassification(List<SCTaskData> list)
    {
        dayList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            int day = list[i].baseData.day;
            int id = list[i].id.toInt();

            var temDay = dayList.Find(k => k.day == day);

            if (temDay == null)
            {
                temDay = new SCDayData();
                temDay.day = day;
                // A day's package config is set up only when the day is first created, not for
                // each later task on that day.
                temDay.InitPackageConfig();
                dayList.Add(temDay);
            }

            if (list[i].baseData.smallType.Equals("13") &&
                list[i].baseData.day.Equals(day))
            {
                temDay.package = list[i];
            }

            else
            {
                var temMainTask =
                    temDay.mainTaskList.Find(s => s.type.Equals(list[i].baseData.type));

                if (temMainTask == null)
                {
                    temMainTask = new SCMainTaskData(list[i].baseData.type);
                    temDay.mainTaskList.Add(temMainTask);
                }

                temMainTask.taskList.Add(list[i]);
            }
           
        }

        // Days are sorted ascending. GetIconShowTips depends on this order to stop at the first
        // future day.
        dayList.Sort((x, y) => { return x.day.CompareTo(y.day); });

        for (int i = 0; i < dayList.Count; i++)
        {
            // Task types are sorted by their numeric value, so for example "10" comes after "9"
            // rather than after "1".
            dayList[i].mainTaskList.Sort((x, y) => { return x.type.ToInt().CompareTo(y.type.ToInt()); });
        }
    }

    private void InitPackageData()
    {
        Dictionary<string, ConfigData> dic = Config.getConfig<SuperCarnivalTaskConfig>();
        SuperCarnivalTaskConfig[] configs = new SuperCarnivalTaskConfig[dic.Count];
        dic.Values.CopyTo(configs, 0);

        List<SuperCarnivalTaskConfig> datas = new List<SuperCarnivalTaskConfig>();
        datas.AddRange(configs);

        for (int i = 0; i < dayList.Count; i++)
        {
            if (dayList[i].package == null)
            {
                dayList[i].package = new SCTaskData();
                dayList[i].package.state = 0;
                var vo =
                    datas.Find(k => k.smallType.Equals("13")
                                    && k.day.Equals(datas[i].day));
                dayList[i].package.id = vo.id;
                dayList[i].package.InitPackageConfig(vo);
            }
        }
    }

    /// <summary>
    /// 检查任务状态
    /// </summary>
    /// <param name="task"></param>
    /// <returns></returns>
    public int CheckTaskState(SCTaskData task)
    {
        // A task with no config returns 0 and leaves its stored state as it is.
        if (task.baseData == null)
        {
            Log.error("活动配置为空");
            return 0;
        }

        // A claimed task stays claimed and is never re-evaluated.
        if (task.state == 2)
            return 2;

        // smallType is parsed as an ActivitySevenDayType name. Each case can only raise the state
        // to 1. If the condition is not met, the current state is kept, so a task already at 1
        // stays at 1.
        switch ((ActivitySevenDayType) Enum.Parse(typeof (ActivitySevenDayType), task.baseData.smallType))
        {
            case ActivitySevenDayType.Type1:
            case ActivitySevenDayType.Type3:
            case ActivitySevenDayType.Type10:
            case ActivitySevenDayType.Type11:
            case ActivitySevenDayType.Type15:
            case ActivitySevenDayType.Type21:
            case ActivitySevenDayType.Type22:
            case ActivitySevenDayType.Type23:
            case ActivitySevenDayType.Type24:
            case ActivitySevenDayType.Type25:
            case ActivitySevenDayType.Type26:
            case ActivitySevenDayType.Type27:
            case ActivitySevenDayType.Type28:
            case ActivitySevenDayType.Type29:
            case ActivitySevenDayType.Type30:
            case ActivitySevenDayType.Type31:
            case ActivitySevenDayType.Type32:
            case ActivitySevenDayType.Type33:
            case ActivitySevenDayType.Type34:
            case ActivitySevenDayType.Type35:
                // Progress count types: the task is claimable once num reaches needNum[0], for
                // example num 5 against need 5.
                task.state = task.num >= task.baseData.needNum[0] ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type9:
                // This type is reversed: it is met while num is at or below needNum[0].
                task.state = task.num <= task.baseData.needNum[0] ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type12:
                // An exchange is available while the times used stay below the limit, as in SuperCarnivalItem.
                task.state = task.num < task.baseData.needNum[0] ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type2:
                task.state = LevelModel.inst.CheckLevelPass(task.baseData.needNum[0].ToString()) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type4:
                task.state = UserInfoModel.inst.Lv >= task.baseData.needNum[0] ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type5:
                task.state = HeroRoleModel.inst.CheckHasEnughRoleByLevel(task.baseData.needNum[0], task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type6:
                task.state = MicrocosmModel.inst.CheckHeroIllumeCount(task.baseData.needNum[0], task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type7:
                task.state = ClothModel.Inst.GetActiveCount() >= task.baseData.needNum[0] ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type8:
                task.state = HeroRoleModel.inst.CheckHeroStageCount(task.baseData.needNum[0], task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type13:
                // Type13 keeps its state as stored, because no local condition is checked here.
                break;
            case ActivitySevenDayType.Type14:
                task.state = task.num >= task.baseData.needNum[0] ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type16:
                task.state = MicrocosmModel.inst.CheckHeroFeelUpstageCount(task.baseData.needNum[0], task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type17:
                task.state = ClothModel.Inst.CheckClothPieceQualityCount(task.baseData.needNum[0], task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type18:
                task.state = ClothModel.Inst.CheckClothStarCount(task.baseData.needNum[0], task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type19:
                task.state = HeroRoleModel.inst.CheckRoleIsUpToLvByRoleSid(task.baseData.needNum[0].ToString(), task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type20:
                task.state = HeroRoleModel.inst.CheckHeroStarCount(task.baseData.needNum[0], task.baseData.needNum[1]) ? 1 : task.state;
                break;
            case ActivitySevenDayType.Type36:
            case ActivitySevenDayType.Type37:
                // These two types compare num against the second need value, not the first.
                task.state = task.baseData.needNum[1] <= task.num ? 1 : task.state;
                break;
        }
        return task.state;
    }

    /// <summary>
    /// Re-evaluates every task in every task type of every day and stores the result. Package tasks
    /// are not part of the mainTaskList loop, so they are left as stored.
    /// </summary>
    public void CheckAllTaskState()
    {
        for (int i = 0; i < dayList.Count; i++)
        {
            var day = dayList[i];
            for (int j = 0; j < day.mainTaskList.Count; j++)
            {
                var mainTask = day.mainTaskList[j];
                for (int k = 0; k < mainTask.taskList.Count; k++)
                {
                    mainTask.taskList[k].state = CheckTaskState(mainTask.taskList[k]);
                }
            }
        }
    }

    /// <summary>
    /// Sets the progress count of the first task whose id matches sid. The state is not recomputed
    /// here, so CheckAllTaskState or CheckTaskState must run afterwards for red points to reflect
    /// the change. An unknown sid changes nothing.
    /// </summary>
    public void NetRefreshTask(string sid, int num = 0)
    {
        SCTaskData task = null;
        for (int i = 0; i < dayList.Count; i++)
        {
            var day = dayList[i];
            for (int j = 0; j < day.mainTaskList.Count; j++)
            {
                var mainTask = day.mainTaskList[j];
                task = mainTask.taskList.Find(msg => msg.id.Equals(sid));
                if (task != null)
                {
                    task.num = num;
                    // This break only leaves the task-type loop. The check after it ends the
                    // search across days.
                    break;
                }
            }

            if (task != null)
                return;
            
        }
    }

    #region IIconTips 实现

    /// <summary>
    /// Returns 1 while the activity is running and any day up to today has a claimable task. All
    /// task states are refreshed first. For example, on day 3 with days 1 to 7, only days 1 to 3
    /// are checked.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        if (IsVisible())
        {
            CheckAllTaskState();
            int day = this.day;
            for (int i = 0; i < dayList.Count; i++)
            {
                if (day >= dayList[i].day)
                {
                    if (CheckDayRedPoint(dayList[i]))
                        return 1;
                }
                else
                {
                    // dayList is sorted ascending, so every later entry is also a future day.
                    break;
                }
            }
        }
        return 0;
    }

    #endregion

    /// <summary>
    /// 是否在活动时间内
    /// </summary>
    /// <returns></returns>
    public bool IsVisible()
    {
        DateTime now = STime.getNowDateTime(0);
        // The window includes the start time and excludes the end time.
        if (now >= startDateTime && now < endDateTime)
            return true;

        return false;
    }

    /// <summary>
    /// 关闭界面定时刷新时间，防止活动开启，界面未刷新
    /// </summary>
    public void CheckNewActicity()
    {
        bool isVisible = IsVisible();


        // Before the start, or after the end, a single timer is armed to fetch activity data at
        // startDateTime. Once the end has passed, wait is negative, so nothing is scheduled.
        if (!isVisible)
        {
            if (!SetTimeout.contains(GetSuperCarnivalNet))
            {
                DateTime now = STime.getNowDateTime(0);
                float wait = (float) (startDateTime - now).TotalSeconds;

                if (wait > 0)
                    SetTimeout.add(wait, GetSuperCarnivalNet, true);
            }
        }
    }

    /// <summary>
    ///  活动结束关闭界面定时刷新时间
    /// </summary>
    public void CheckCloseActicity()
    {
        bool isVisible = IsVisible();

        if (isVisible)
        {
            DateTime now = STime.getNowDateTime(0);
            if (endDateTime >= now)
            {
                // The contains check keeps repeated calls from stacking several close timers.
                if (!SetTimeout.contains(GetGetSuperCarnivalClose))
                {
                    float wait = (float) (endDateTime - now).TotalSeconds;
                    if (wait > 0)
                        SetTimeout.add(wait, GetGetSuperCarnivalClose, true);
                }
            }
        }
    }

    private void GetGetSuperCarnivalClose()
    {
        GlobalEvent.dispatch(eEventName.SuperCarnivalMainUiShow);
    }

    /// <summary>
    /// Requests fresh activity data and only raises the show event after the reply has arrived.
    /// </summary>
    private void GetSuperCarnivalNet()
    {
        GameNetBase.getNet<ActivitySevenDayNet>().GetInfo(() =>
        {
            GlobalEvent.dispatch(eEventName.SuperCarnivalMainUiShow);
        });
    }


}
