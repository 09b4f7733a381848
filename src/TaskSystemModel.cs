/// <summary>
/// Holds the client-side task state: server task records keyed by task ID string, daily and
/// achievement activity counts with their claimed milestone lists, and tip counters. Server lists
/// enter through OnParseData/OnTryAdd and OnUpdateTaskInfo. OnTaskSystemConditionUpdate then
/// recomputes each record's progress from local game state via OnConditionUpdate, recounts
/// claimable rewards and tip counts, refreshes the open TaskSystemView and dispatches
/// TaskSystemTip. GetIconShowTips reads those counters together with the TaskActiveConfig
/// milestones to decide whether the task icon shows a tip. StartCD begins a timed check against a
/// daily refresh moment; once that moment passes, ResetTaskData re-requests the task list and the
/// next moment is recomputed.
/// </summary>
public class TaskSystemModel : BaseModel,IIconTips
{
    	//活动模式     默认模式
    	public int m_model = 0;

		//每日活动完成次数
		public int m_dailyActiveCount;

		//活动完成每日步骤
		public System.Collections.Generic.List<int> m_dailyActiveList = new System.Collections.Generic.List<int>();

		//成就完成次数
		public int m_achievementActiveCount;

		//完成成就步骤
		public System.Collections.Generic.List<int> m_achievementActiveList = new System.Collections.Generic.List<int>();

		// 当前成就进度
		public int m_m_achievementActiveStage = 1;

		// 奖励预览信息
		public TaskInfoFromServer m_AwardPreViewInfo = null;

		// 每日任务tip显示条数
		public int m_dailyQuestTipCount;

        // 成就任务tip显示条数
		public int m_achievementTaskTipCount;

		public System.Collections.Generic.List<string> m_iconkeyList = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Number of finished tasks whose reward can be claimed; it is set to zero and rebuilt on
        /// each OnTaskSystemConditionUpdate pass, and only counts achievement or daily tasks whose
        /// function is open.
        /// </summary>
        private int m_canGetReward = 0;

        /// <summary>
        /// Task records keyed by task ID as a string; the same key form is expected by OnTryAdd,
        /// OnUpdateTaskInfo and OnIsTaskDone(string).
        /// </summary>
        private System.Collections.Generic.Dictionary<string, TaskInfoFromServer> m_taskInfoFromServerDic = new System.Collections.Generic.Dictionary<string, TaskInfoFromServer>();

        public TaskInfoFromServer m_CurrentAwardPreViewInfo = null;

		public bool IsDayTask = false;

        public int m_jumpViewCount = 0;

        /// <summary>
        /// Unix time in seconds at which CDTime next triggers ResetTaskData; it is set by
        /// InitRefreshTime.
        /// </summary>
        private long NextRefreshTime;

        public TaskSystemModel()
        {
            
        }

        /// <summary>
        /// Resolved through Facade on every access rather than cached, so it always returns
        /// whatever model instance the TaskSystemController module currently holds.
        /// </summary>
        public static TaskSystemModel s_instance {
		    get {
			    return Facade.getModuleModel<TaskSystemController, TaskSystemModel> ();
		    }
	    }

        //条件判断
        public bool OnCheckCanGo(TaskSystemConfig m_TaskSystemConfig)
        {
            // A missing config cannot be navigated to, while a config with no TaskGoTo entries has
            // no target to gate and counts as reachable.
            if (null==m_TaskSystemConfig) return false;
            if (null == m_TaskSystemConfig.TaskGoTo || m_TaskSystemConfig.TaskGoTo.Length.Equals(0)) return true;

            // Enum.Parse throws ArgumentException when TaskGoTo[0] is not the name of an
            // eEventName member, so every first entry must be a valid event name.
            eEventName eventName = (eEventName)System.Enum.Parse(typeof(eEventName), m_TaskSystemConfig.TaskGoTo[0]);
            //Function open check
            FunOpenData data = null;
            // Maps the target event to its feature-unlock record; events not listed leave data
            // null, and they pass this gate.
            if (eventName == eEventName.ArenaViewShow) data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Arena);
            else if (eventName == eEventName.BossFightViewShow)data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.BossChallenge);
            else if (eventName==eEventName.GuardAthenaIn)data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena);
            else if (eventName == eEventName.GalaxyBattleShow)data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GalaxyBattle);
            else if (eventName == eEventName.ClothTrialShow) data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothTrial);
            else if (eventName == eEventName.ArenaMoreViewShow) data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ArenaMore);
            else if (eventName == eEventName.ThreeWorldShow) data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ThreeWorld);
            else if (eventName == eEventName.HonourWarShow) data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);
            else if (eventName == eEventName.ArtifactShow) data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Artifact);
            else if (eventName == eEventName.SociatySystemShow)
            {
                // A guild state of 1 blocks the guild target before its unlock flag is even looked
                // up.
                if (SociatySystemModel.s_instance.m_sociatyState.Equals(1))  return false;
                data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sociaty);
            }
            else if (eventName == eEventName.SharasojyuShow)data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sharasojyu);
            // Only an unlock record that exists with Flag false blocks navigation here.
            if (null != data && !data.Flag) return false;

            System.Object obj = null;
            // A second TaskGoTo entry is a parameter for the target, checked against level, guild
            // or hero-page state below.
            if (m_TaskSystemConfig.TaskGoTo.Length > 1)
            {
                if (m_TaskSystemConfig.TaskGoTo[0].Equals("LevelShow"))
                {
                    // For LevelShow, only the "JY" parameter carries an extra chapter check; the
                    // error text it returns is not used.
                    if (m_TaskSystemConfig.TaskGoTo[1].Equals("JY"))
                    {
                        string _err = string.Empty;
                        if (!LevelModel.inst.CheckJYChaper(out _err)) return false;
                    }
                }else if (m_TaskSystemConfig.TaskGoTo[0].Equals("LevelDescShow"))
                {
                    // For LevelDescShow, the second entry is a level ID that must already be open.
                    obj = m_TaskSystemConfig.TaskGoTo[1];
                    if (!LevelModel.inst.CheckLevelOpen((string)obj)) return false;
                }
                else if (m_TaskSystemConfig.TaskGoTo[0].Equals("SociatySystemShow"))
                {
                    // The guild target with a parameter also requires the player to have a guild
                    // name.
                    if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName)) return false;
                }
				else if (m_TaskSystemConfig.TaskGoTo[0].Equals("HeroBgShow"))
				{
					// For HeroBgShow, the parameter is a hero page index; each of the three
					// indices tested below is gated by its own page unlock flag.
					obj = Utils.ObjToInt(m_TaskSystemConfig.TaskGoTo[1]);
					if((HeroRoleModel.HeroRoleIndex)obj == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1)
					{
						FunOpenData opendata = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SkillPage);
						if(!opendata.Flag)return false;
					}

					if((HeroRoleModel.HeroRoleIndex)obj == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
					{
						FunOpenData opendata = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothPage);
						if(!opendata.Flag)return false;
					}

					if((HeroRoleModel.HeroRoleIndex)obj == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
					{
						FunOpenData opendata = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.MicrocosmoPage);
						if(!opendata.Flag)return false;
					}
				}
            }
            // Reached when no gate failed, including targets with a parameter that matches none of
            // the checks above.
            return true;
        }

        //数据解析
        public void OnParseData(System.Collections.Generic.List<TaskInfoFromServer> _list)
        {
            // A null list is ignored; records whose ID is already stored keep the stored object,
            // because OnTryAdd never overwrites.
            if (null != _list)
            {
                for(int i = 0, max = _list.Count;i<max;i++)
                    OnTryAdd(_list[i].m_ID.ToString(), _list[i]);
            }
        }

        //任务信息更新
        public void OnUpdateTaskInfo(TaskInfoFromServer _info)
        {
            TaskInfoFromServer obj = null;
            // An existing record keeps its instance and only takes the new m_progress; an unknown
            // ID adds the incoming object itself.
            if (m_taskInfoFromServerDic.TryGetValue(_info.m_ID.ToString(), out obj))
            {
                
                obj.m_progress = _info.m_progress;
            }
            else
            {
                m_taskInfoFromServerDic.Add(_info.m_ID, _info);
            }
        }

        //数据初始化
        public System.Collections.Generic.Dictionary<string, TaskInfoFromServer> OnTryAdd(string _key, TaskInfoFromServer _object)
        {
            TaskInfoFromServer obj = null;
            // First insert wins: a duplicate key leaves the stored value unchanged with no error.
            if (!m_taskInfoFromServerDic.TryGetValue(_key, out obj))
            {
                m_taskInfoFromServerDic.Add(_key, _object);
            }

            // Returns the live dictionary rather than a copy, so changes made by callers affect
            // the model.
            return m_taskInfoFromServerDic;
        }

        public System.Collections.Generic.Dictionary<string, TaskInfoFromServer> TaskInfoFromServerDic
        {
            get { return m_taskInfoFromServerDic; }
            // Replacing the dictionary swaps the storage that all lookup and update methods read.
            set { m_taskInfoFromServerDic = value; }
        }

        public int CanGetReward
        {
            get { return m_canGetReward; }
            set { m_canGetReward = value; }
        }

        //每日任务和每日成就
        public System.Collections.Generic.Dictionary<string, TaskSystemConfig> OnDailyOrAchievementDic(eTaskType _type)
        {
            System.Collections.Generic.Dictionary<string, ConfigData> configs = Config.getConfig<TaskSystemConfig>();
            System.Collections.Generic.Dictionary<string, TaskSystemConfig> data = new System.Collections.Generic.Dictionary<string, TaskSystemConfig>();

            // Any task type other than daily or achievement yields an empty dictionary.
            if (_type == eTaskType.eDailyQuest || _type == eTaskType.eAchievementTask)
            {
                foreach (TaskSystemConfig info in configs.Values)
                {
                    TaskSystemConfig config = info;
                    // The config's integer TaskType is compared with the hash code of the enum
                    // value.
                    if (config.TaskType.Equals(_type.GetHashCode()))
                    {
                        // Dictionary.Add throws if two configs share an ID string.
                        data.Add(config.ID.ToString(), info);
                    }
                }
            }

            return data;
        }

        public System.Collections.Generic.Dictionary<string, TaskInfoFromServer> OnDailyOrAchievementInfoDic(eTaskType _type)
        {
            System.Collections.Generic.Dictionary<string, TaskInfoFromServer> taskinfoDic = new System.Collections.Generic.Dictionary<string, TaskInfoFromServer>();
            foreach (TaskInfoFromServer info in TaskInfoFromServerDic.Values)
            {
                // Keeps records of the requested type when the player's VIP level is at least
                // VIPLevelSee; for example, VIP 2 hides a task with VIPLevelSee 3 and shows one
                // with VIPLevelSee 2.
                if (info.m_config.TaskType == (int)_type&&!(UserInfoModel.inst.vip<info.m_config.VIPLevelSee))
                {
                    // Keyed by the config ID; Add throws if two records carry the same config ID.
                    taskinfoDic.Add(info.m_config.ID, info);
                }
            }

            return taskinfoDic;
        }

        //检查进度
        public string OnCheckProgress(string _sid)
        {
            string progress = "0";
            TaskSystemConfig dataitem = GameConfig.get<TaskSystemConfig>(_sid);
            // Progress is "1" when the level named by TaskCondition[1] counts as passed, otherwise
            // "0"; TaskCondition[0] is not read here.
            progress = LevelModel.inst.OnLevelPass(dataitem.TaskCondition[1]) ? "1" : "0";
            return progress;
        }

        //条件检查
        public void OnConditionUpdate(TaskInfoFromServer _info)
        {
            string progressvalue = _info.m_progress;
            // The stored progress string is parsed so the counting cases can add to it; cases that
            // recount from scratch overwrite it instead.
            int intvalue = Utils.StrToInt(progressvalue);
            TaskSystemConfig configitem = _info.m_config;

            string taskID = configitem.ID;

            // TaskCondition[0] selects how progress is measured, and TaskCondition[1] is its
            // parameter (a level ID, a stage or a star threshold); codes with no case leave
            // progress as it was.
            switch (configitem.TaskCondition[0])
            {
                case "0":
                    break;
                case "1":
                    // A null chapter means the level is not found in a chapter; the break then
                    // keeps the stored progress.
                    string chapterNo = LevelModel.inst.GetLevelInChapter(configitem.TaskCondition[1]);
                    if (chapterNo == null)
                        break;
                    // Only a passed level in a chapter of style "PT" counts, and each such call
                    // adds one to the stored value, e.g. "0" becomes "1".
                    if (LevelModel.inst.CheckLevelPass(configitem.TaskCondition[1]) && GameConfig.get<ChapterConfig>(chapterNo).style.Equals("PT"))
                    {
                        intvalue++;
                        progressvalue = intvalue.ToString();
                    }
                    break;
                case "2":
                    // Progress is the number of roles returned by GetAllRoleDataInBag(0).
                    progressvalue = BagModel.inst.GetAllRoleDataInBag(0).Count.ToString();
                    break;
                case "3":
                    int curRoleStageNum = 0;
                    foreach (RoleData info in BagModel.inst.RoleDataList)
                    {
                        // Counts roles whose Stage meets the threshold in TaskCondition[1]; with
                        // threshold 3 and stages 2, 3 and 5 the progress is "2".
                        if (info.Stage >= Utils.StrToInt(configitem.TaskCondition[1]))
                            curRoleStageNum++;
                    }
                    progressvalue = curRoleStageNum.ToString();
                    break;
                case "4":
                    string chapterNo1 = LevelModel.inst.GetLevelInChapter(configitem.TaskCondition[1]);
                    if (chapterNo1 == null)
                        break;
                    // For a passed level in a "JY" chapter, a task that has a following task
                    // (NextTaskID > 0) adds one to its progress.
                    if (LevelModel.inst.CheckLevelPass(configitem.TaskCondition[1])
                        && GameConfig.get<ChapterConfig>(chapterNo1).style.Equals("JY")
                        && GameConfig.get<TaskSystemConfig>(taskID).NextTaskID > 0)
                    {
                        intvalue++;
                        progressvalue = intvalue.ToString();
                    }
                    else if (LevelModel.inst.CheckLevelPass(configitem.TaskCondition[1])
                        && GameConfig.get<ChapterConfig>(chapterNo1).style.Equals("JY"))
                    {
                        // A final task in the chain is only lifted to at least 1: progress 0
                        // becomes 1, while 3 stays 3.
                        if (intvalue <= 0) intvalue++;
                        progressvalue = intvalue.ToString();
                    }
                    break;
                case "5":
                    // Progress is the player level itself, so tasks of this kind track the current
                    // level rather than a count.
                    progressvalue = UserInfoModel.inst.Lv.ToString();
                    break;
                case "6":
                    progressvalue = UserInfoModel.inst.vip.ToString();
                    break;
                case "7":
                    int curRoleStarNum = 0;
                    foreach (RoleData info in BagModel.inst.RoleDataSidDic.Values)
                    {
                        // Same threshold count as stages above, but on Star and over
                        // RoleDataSidDic values rather than RoleDataList.
                        if (info.Star >= Utils.StrToInt(configitem.TaskCondition[1]))
                            curRoleStarNum++;
                    }
                    progressvalue = curRoleStarNum.ToString();
                    break;
                case "8":
                    int curheroNum = 0;
					// The set holds every TaskCondition entry, including the code at index 0, and
					// any role whose Sid matches one of them adds one.
					System.Collections.Generic.HashSet<string> tmpSet = new System.Collections.Generic.HashSet<string>(configitem.TaskCondition);
					foreach (RoleData info in BagModel.inst.RoleDataList)
                    {
						if (tmpSet.Contains(info.Sid))
							curheroNum++;
                    }
                    progressvalue = curheroNum.ToString();
                    break;
            }

            // Written back into the shared record, so later Done checks and views see the
            // recomputed value.
            _info.m_progress = progressvalue;
        }

        //任务系统检查
        public void OnTaskSystemConditionUpdate()
        {
            string progressvalue = string.Empty;
            // Counters are zeroed first so each pass recounts from the current records instead of
            // adding to the last pass.
            m_canGetReward = 0;
            m_dailyQuestTipCount = 0;
            m_achievementTaskTipCount = 0;

            int max = m_taskInfoFromServerDic.Count;
            TaskInfoFromServer[] tmpinfolist = new TaskInfoFromServer[max];
            // The loop walks a snapshot array of the records rather than enumerating the
            // dictionary itself.
            m_taskInfoFromServerDic.Values.CopyTo(tmpinfolist, 0);
            for (int i = 0; i < max; i++)
            {
                TaskInfoFromServer item = tmpinfolist[i];
                // Progress is refreshed before the done check so the check sees up-to-date
                // progress.
                OnConditionUpdate(item);

                if (OnIsTaskDone(item))
                {
                    eTaskType tasktype = (eTaskType)item.m_config.TaskType;

                    if(tasktype==eTaskType.eAchievementTask)
                    {
                        // A finished achievement task only counts as claimable once the
                        // achievement feature is open; daily tasks use the daily-task unlock
                        // below.
                        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchievementTask))
                        {
                            m_canGetReward++;
                        }
                    }

                    if(tasktype==eTaskType.eDailyQuest)
                    {
                        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask))
                        {
                            m_canGetReward++;
                        }
                    }

                    // The tip split goes by TaskCondition[0], not by task type: condition code 0
                    // feeds the daily tip count, any other code feeds the achievement count,
                    // whether or not the feature is open.
                    if(Utils.StrToInt(item.m_config.TaskCondition[0]) == 0)
                    {
                        m_dailyQuestTipCount++;
                        
                    }
                    else
                    {
                        m_achievementTaskTipCount++;
                    }  
                }
            }

            // The view is refreshed only when it exists; the TaskSystemTip event is dispatched
            // either way so icon tips can update.
            TaskSystemView tmpView = Facade.getModuleView<TaskSystemController, TaskSystemView>();

            if (null != tmpView)
            {
                tmpView.OnRefreshData();
            }

            GlobalEvent.dispatch(eEventName.TaskSystemTip);
        }

        //获取可领取任务数量
        public int OnCanGetReward()
        {
            return m_canGetReward;
        }

        //判断任务是否完成
        public bool OnIsTaskDone(string _sid)
        {
            // A missing key returns false at once; otherwise the records are scanned for one whose
            // config ID equals the key and is Done.
            if (!m_taskInfoFromServerDic.ContainsKey(_sid)) return false;
            int max = m_taskInfoFromServerDic.Count;
            TaskInfoFromServer[] tmpinfolist = new TaskInfoFromServer[max];
            m_taskInfoFromServerDic.Values.CopyTo(tmpinfolist, 0);
            for (int i = 0; i < max; i++)
            {
                if (tmpinfolist[i].m_config.ID.Equals(_sid) && tmpinfolist[i].Done)
                {
                    return true;
                }
            }
            return false;
        }

        //任务是否完成
        public bool OnIsTaskDone(TaskInfoFromServer _info)
        {
            return _info.Done;
        }

        //判断每日任务是否完成
        public bool OnIsDailyTaskDone()
        {
            // True when no daily record is still open, which also holds when no daily records are
            // stored at all.
            return DailyTaskRemainCount.Equals(0);
        }

        //获取每日任务剩余次数
        public int DailyTaskRemainCount
        {
            get {
                int count = 0;

                int max = m_taskInfoFromServerDic.Count;
                TaskInfoFromServer[] tmpinfolist = new TaskInfoFromServer[max];
                m_taskInfoFromServerDic.Values.CopyTo(tmpinfolist, 0);
                for (int i = 0; i < max; i++)
                {
                    // Counts records whose TaskType is 1 and that are not Done; records of other
                    // types never add to the count.
                    if (tmpinfolist[i].m_config.TaskType.Equals(1) && !tmpinfolist[i].Done)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        //是否有活动已经完成
        public bool OnHasTaskActiveStep(int _type, int _step)
        {
            bool flag = false;
            System.Collections.Generic.List<int> actiontmplist = null;

            // Type 1 reads the claimed daily milestones and type 0 the claimed achievement
            // milestones.
            if (_type.Equals(1))
            {
                actiontmplist = m_dailyActiveList;
            }
            else if (_type.Equals(0))
            {
                actiontmplist = m_achievementActiveList;
            }

            // Step numbers follow the TaskActiveConfig keys: 1 to 4 for daily, 100 upward for
            // achievement.
            if (actiontmplist.Contains(_step))
            {
                return true;
            }

            return flag;
        }

        //获取成就当前成就活动值
        public int OnGetAchievementStage(int _count)
        {
            int a = 1;
            // Walks TaskActiveConfig keys "100" to "115" and returns the 1-based position of the
            // first milestone whose ConditionCount is still above m_achievementActiveCount; the
            // _count argument is not read.
            for (int i = 0, max = 16; i < max; i++)
            {
                TaskActiveConfig item = Config.getConfig("TaskActiveConfig")[(100 + i).ToString()] as TaskActiveConfig;

                a = i + 1;
                if (m_achievementActiveCount < item.ConditionCount)
                {
                    return a;
                }
            }
            // Reached when every one of the 16 milestones is met, so the result is 16.
            return a;
        }

        //获取每日当前成就活动值
        public int OnGetDailyStage(int _count)
        {
            int a = 1;
            // Same walk over daily keys "1" to "4": if the daily count is below milestone "3" but
            // reaches "1" and "2", the result is 3; with all four met it is 4.
            for (int i = 0, max = 4; i < max; i++)
            {
                TaskActiveConfig item = Config.getConfig("TaskActiveConfig")[(1 + i).ToString()] as TaskActiveConfig;

                a = i + 1;
                if (m_dailyActiveCount < item.ConditionCount)
                {
                    return a;
                }
            }
            return a;
        }

        //获取当前活动成就值
        public int OnGetCurrentStage(int _type)
        {
            int currentStage = 1;
            System.Collections.Generic.List<int> actiontmplist = null;

            if(_type.Equals(1))
            {
                actiontmplist = m_dailyActiveList;
                // The next daily milestone key is one past the claimed count, e.g. two claimed
                // daily steps give 3.
                currentStage = actiontmplist.Count + 1;
            }
            else
            {
                actiontmplist = m_achievementActiveList;
                // Achievement keys start at 100, so two claimed achievement steps give 102; any
                // type other than 1 takes this branch.
                currentStage = actiontmplist.Count + 100;
            }

            return currentStage;
        }

        public int GetIconShowTips(params object[] args)
        {
            int ret = 0;

            // Claimable rewards only count while the task feature is open; otherwise the milestone
            // checks below decide alone.
            bool flag = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Task);
            if (flag)
                ret = CanGetReward;

            //若没有成就任务可做
            if (ret == 0)
            {
                // Checks daily milestones "1" to "4" for one that the daily count reaches but that
                // has not been claimed.
                for (int i = 1; i < 5; i++)
                {
                    TaskActiveConfig item = Config.getConfig("TaskActiveConfig")[i.ToString()] as TaskActiveConfig;
                    if (s_instance.m_dailyActiveCount >= item.ConditionCount && s_instance.OnHasTaskActiveStep(1, i) == false)
                    {
                        ret = 1;
                        break;
                    }
                }
            }

            if(ret==0)
            {
                int current = s_instance.OnGetCurrentStage(0);
                // Only the next unclaimed achievement milestone is checked; a null config, as past
                // the last key, means no tip from this branch.
                TaskActiveConfig item = Config.get<TaskActiveConfig>(current.ToString());
                if (null != item && s_instance.m_achievementActiveCount >= item.ConditionCount && s_instance.OnHasTaskActiveStep(0, current) == false)
                    ret = 1;
            }
            // Either the claimable-reward count or 1 when an unclaimed milestone is ready, else 0.
            return ret;
        }

        public bool IsVisible()
        {
            return true;
        }

        public void ResetTaskData()
        {
            // The reset is done through a fresh task list request; the callback acts only when
            // TaskSystemView is open, so the daily tip count and message box are left alone while
            // it is closed.
            GameNetBase.getNet<TaskSystemNet>().OnGetTaskList(() =>
            {
                if(BaseView.getView<TaskSystemView>() != null)
                {
                    BaseView.getView<TaskSystemView>().OnRefreshData();
                    s_instance.m_dailyQuestTipCount = 0;
                    BaseView.getView<TaskSystemView>().listenTip();

                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                    {
                        content = Lang.get("ScriptLang_519"),
                        btns = Lang.get("sure")
                    });
                }
            });  
        }

        private void InitRefreshTime()
        {
            // sec is seconds since midnight of that date; 18000 seconds is 5 hours, the daily
            // refresh moment used below.
            System.DateTime now = STime.getNowDateTime(0);
            long sec = now.Hour * 3600 + now.Minute * 60 + now.Second;

            // Past the refresh moment the next one is the following day: at 06:00 sec is 21600 and
            // addsec is 86400 - 3600 = 82800, landing on 05:00 the next day.
            if (sec > 18000)
            {
                long addsec = 86400 - (sec - 18000);
                
                NextRefreshTime = STime.getNowUnixTime() + addsec;
            }
            else if (sec < 18000)
            {
                
                // Before the refresh moment it waits the remainder: at 03:00 sec is 10800 and the
                // wait is 7200 seconds.
                NextRefreshTime = STime.getNowUnixTime() + (18000 - sec);
            }
            else
                NextRefreshTime = STime.getNowUnixTime() + 24 * 3600;
            
        }

        public void StartCD()
        {
            // Removing CDTime first keeps a repeated StartCD call from registering it twice.
            SetTimeout.remove(CDTime);
            InitRefreshTime();
            // CDTime is registered with a 3f interval; it does nothing until NextRefreshTime
            // passes, so the check only works while SetTimeout keeps calling it.
            SetTimeout.add(3f, CDTime, false, true);
        }

        private void CDTime()
        {
            
            if (STime.getNowUnixTime() >= NextRefreshTime)
            {
                Log.l("刷新");
                ResetTaskData();
                // The refresh time is recomputed right after the reset so the next reset waits for
                // the next refresh moment instead of firing on every call.
                InitRefreshTime();
            }
        }
    }
