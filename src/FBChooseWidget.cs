/*
 * Builds a grid with one item per god-trial dungeon that is open today, and routes a click on an
 * item into the team screen. Awake finds the child transforms and the award prefab, Start wires
 * the help button and the paging arrows, and OnShow rebuilds the grid each time the widget is
 * shown. Each item shows its title, difficulty marker, recommended level, awards, remaining
 * attempts, a lock when the player's level is too low, and an in-progress marker. A click goes
 * through OpenTeamInfo, which may fetch team data from the server. It then sets GodTrialModel's
 * team detail state and TeamCurFBId before OpenTeamDetailWidget shows the team widget and hides
 * this widget's root.
 */
using System.Linq;
using UnityEngine;

public class FBChooseWidget : BaseViewWidgets
{
    UIGrid grid;
    /// <summary>
    /// Hidden template that is cloned once for each open dungeon; it is never shown itself.
    /// </summary>
    Transform FBItem;
    private FUIButton mLeftBtn;
    private FUIButton mHelpBtn;
    private FUILabel mHelpHint;
    private FUIButton mRightBtn;
    Transform mCommonItemPre;
    protected override void Awake()
    {
        base.Awake();
        FBItem = transform.Find("FBItem");
        // Prefab for the award icons, used by GetWidgets when each item's award table is filled.
        mCommonItemPre = ViewInfo.TransfDic["awardItem"];
        Transform content = transform.Find("Content");
        mLeftBtn = find<FUIButton>(content, "leftBtn");
        mRightBtn = find<FUIButton>(content, "rightBtn");
        grid = find<UIGrid>(content, "FBItemPanel/grid");
        mHelpBtn = find<FUIButton>(content, "help");
        mHelpHint = find<FUILabel>(content, "HelpHint");
    }

    protected override void Start()
    {
        base.Start();
        mHelpBtn.OnClickCallback = delegate (GameObject arg0)
                                    {
                                        // Takes the first entry of configs for the rule text, so
                                        // configs must hold at least one entry or ToList()[0]
                                        // throws.
                                        GodTrialFBConfig config = GodTrialModel.inst.configs.Values.ToList()[0] as GodTrialFBConfig;
                                        string rewardDescription = config.godTrialDec;
                                        GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["commonRule"], transform)
                                            .SetData(Lang.get("Army_boss_ruleTitle"), rewardDescription);
                                    };
        GodTrialFBConfig tempConfig = GodTrialModel.inst.configs.Values.ToList()[0] as GodTrialFBConfig;
        mHelpHint.text = tempConfig.mainHelpHint;
        // Counts all configs, not only those open today; with nine or fewer, both arrows are
        // hidden.
        if(GodTrialModel.inst.configs.Count <= 9)
        {
            mLeftBtn.gameObject.SetActive(false);
            mRightBtn.gameObject.SetActive(false);
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
        LoadFBChooseWidget();
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.FBChooseWidget);

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// 副本刷新,不清除缓存
    /// </summary>
    public void LoadFBChooseWidget()
    {
        // Clears earlier clones first, so repeated OnShow or refresh calls do not stack duplicate
        // items.
        Utils.clearChild(grid.transform);
        foreach (var item in GodTrialModel.inst.configs)
        {
            GodTrialFBConfig config = item.Value as GodTrialFBConfig;
            if (GodTrialModel.inst.IsFbTodayOpen(config))
            {
                GameObject go = NGUITools.AddChild(grid.gameObject, FBItem.gameObject);
                // The clone's name is the config id as a string; OnClickFBItem reads it back as
                // the key into configs.
                go.name = config.id.ToString();
                go.SetActive(true);
                InitFBItem(go, config);
            }
        }
        // Asks UIGrid to lay out the new children on its next update rather than at once.
        grid.repositionNow = true;
    }
    /// <summary>
    /// 副本刷新
    /// </summary>
    public void RefreshFBChooseWidget()
    {
        // Same rebuild as LoadFBChooseWidget, so item states such as remaining count and lock are
        // read again from the model.
        LoadFBChooseWidget();
    }

    private void InitFBItem(GameObject item, GodTrialFBConfig config)
    {
        #region 背景和标题
        FUITexture title = find<FUITexture>(item.transform, "itemTitle");
        title.load(config.icon, () => { title.MakePixelPerfect(); }, true);
        // Turns on the difficulty child chosen by the last digit of the id; for example, id 1003
        // activates "Num3". If no such child exists, Find returns null and this line throws.
        item.transform.Find("itemTitle/diff/Num" + config.id % 10).gameObject.SetActive(true);
        FUITexture item_bg = find<FUITexture>(item.transform, "itemBG");
        item_bg.load(config.BG, () => { item_bg.MakePixelPerfect(); }, true);
        #endregion

        FUILabel Alvl = find<FUILabel>(item.transform, "RecLv");
        Alvl.text = Lang.get("god_trial_recom_lv", config.RecLv);

        // OnClickFBItem takes the name of the button's parent, so itemBG must stay a direct child
        // of the cloned item.
        find<FUIButton>(item.transform, "itemBG").OnClickCallback = OnClickFBItem;

        #region 奖励
        var awardTable = find<UITable>(item, "sortAwardItemPanel/table");
        // Removes any award icons left in the cloned template before the awards are added.
        Utils.clearChild(awardTable.transform);
        for (int i = 0; i < config.awards.Length; i++)
        {
            CommonItem tempItem = GetWidgets<CommonItem>(
                mCommonItemPre, awardTable.transform);
            ItemUtils.LoadAwardItem(tempItem, config.awards[i],
                new GeneralCommonInfo()
                {
                    C_Scroll = true,
                    C_IsClick = true,
                    C_Size = 0.8f,
                    C_ShowNum = false
                }, (go, info) =>
                {
                    // Runs after each award has loaded, so the table is laid out again once that
                    // icon is in place.
                    awardTable.Reposition();
                });
        }
        #endregion

        LoadFBItemState(item, config);
    }

    void LoadFBItemState(GameObject item, GodTrialFBConfig config)
    {
        #region 处理副本占领、开启、解锁、霸主、剩余挑战次数
        Transform itemLock = item.transform.Find("lock");
        FUILabel level = find<FUILabel>(item.transform, "RecLv");
        // Remaining attempts for this dungeon, passed on to ShowRemainHint.
        int remainCount = GodTrialModel.inst.GetFBRemainCount(config.id);

        ShowRemainHint(find<FUILabel>(item.transform, "hint"), remainCount);

        //判断是否通过
        if (UserInfoModel.inst.Lv < config.RecLv)
        {
            level.color = DefColor.FUILABEL_NORMAL_RED;
            level.effectColor = DefColor.FUILABEL_BORDER_NORMAL_RED;
            itemLock.gameObject.SetActive(true);
        }
        else
        {
            level.color = DefColor.FUILABEL_NORMAL;
            level.effectColor = DefColor.FUILABEL_BORDER_NORMAL;
            itemLock.gameObject.SetActive(false);
        }
        #endregion
        // The in-progress marker is shown only when the model says the player has really joined a
        // team for this dungeon.
        item.transform.Find("progressing").gameObject.SetActive(GodTrialModel.inst.IsReallyJoinTeam(config.id));
    }

    /// <summary>
    /// 单个副本Icon点击事件
    /// </summary>
    /// <param name="arg0"></param>
    void OnClickFBItem(GameObject arg0)//弹出队伍详情窗口
    {
        string str = arg0.transform.parent.name;
        // Looks up the config by the clone's name, which LoadFBChooseWidget set to the config id.
        var config = GodTrialModel.inst.configs[str] as GodTrialFBConfig;
        OpenTeamInfo(config);
    }

    /// <summary>
    /// 打开对应副本的队伍信息
    /// </summary>
    /// <param name="config">副本属性配置</param>
    /// <param name="state">（0-副本首页点击副本，1-从副本队伍详情界面中切换副本，2-从组队大厅中点击队伍邀请，3-从副本出战列表中点击邀请</param>
    /// <param name="teamId">组队id</param>
    public void OpenTeamInfo(GodTrialFBConfig config, int state = 0, string teamId = null)
    {
        string str;
        // When CheckState fails, str holds the message that is shown as a tip at the end.
        if(GodTrialModel.inst.CheckState(config.id, out str))
        {
            // State 0: clicked from this list; the path depends on whether the model already holds
            // a team for the dungeon.
            if (state == 0)
            {
                if (GodTrialModel.inst.IsFBHaveTeam(config.id))
                {
                    // Fetches the stored team from the server, and only in the callback decides
                    // between ready-to-fight, joined or recommended.
                    GameNetBase.getNet<GodTrialNet>().GetTeamInfo(config.id, GodTrialModel.inst.mFBDatas[config.id].mTeam.mTeamId, delegate ()
                    {
                        if (GodTrialModel.inst.IsTeamHaveUser(config.id))
                        {
                            if (GodTrialModel.inst.IsReallyJoinTeam(config.id))
                            {
                                GodTrialModel.inst.mTeamDetailState = TeamDetailState.ReadyFight;
                            }
                            else
                            {
                                GodTrialModel.inst.mTeamDetailState = TeamDetailState.JoinTeam;
                            }
                            GodTrialModel.inst.TeamCurFBId = config.id;
                            OpenTeamDetailWidget();
                        }
                        else
                        {
                            // The team no longer contains the player: show a tip, quit it in the
                            // model and fall back to recommended teams.
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_not_have_user"));
                            GodTrialModel.inst.QuitTeam(config.id);
                            GodTrialModel.inst.mTeamDetailState = TeamDetailState.RecomendTeam;
                            GodTrialModel.inst.TeamCurFBId = config.id;
                            OpenTeamDetailWidget();
                        }
                    });
                }
                else
                {                    
                    GodTrialModel.inst.mTeamDetailState = TeamDetailState.RecomendTeam;
                    GodTrialModel.inst.TeamCurFBId = config.id;
                    OpenTeamDetailWidget();
                }
            }
            else if (state == 1)
            {
                // State 1 joins at once in the model without fetching team data first.
                GodTrialModel.inst.JoinTeam(config.id);
                GodTrialModel.inst.TeamCurFBId = config.id;
                OpenTeamDetailWidget();
            }
            else if (state == 2)
            {

                // State 2, an invitation: if a team already exists for this dungeon, only a tip is
                // shown.
                if (GodTrialModel.inst.IsFBHaveTeam(config.id))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_have_join_team"));
                }
                else
                {
                    GameNetBase.getNet<GodTrialNet>().GetTeamInfo(config.id, teamId, delegate ()
                    {
                        if (GodTrialModel.inst.IsTeamHaveUser(config.id))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_this_is_your_team"));
                        }
                        else if(GodTrialModel.inst.mFBDatas[config.id].mTeam.mMembers.Count >= 3)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_enough"));
                            GodTrialModel.inst.mFBDatas[config.id].mTeam = new FBTeamInfo();
                        }
                        else
                        {
                            // TeamCurFBId 0 means no current dungeon. A pending team on another
                            // dungeon that was not really joined is cleared before switching to
                            // this one.
                            if (GodTrialModel.inst.TeamCurFBId != 0 && GodTrialModel.inst.TeamCurFBId != config.id && !GodTrialModel.inst.mFBDatas[GodTrialModel.inst.TeamCurFBId].mTeam.mIsReallyJoinTeam)
                            {
                                GodTrialModel.inst.mFBDatas[GodTrialModel.inst.TeamCurFBId].mTeam = new FBTeamInfo();
                            }
                            GodTrialModel.inst.TeamCurFBId = config.id;
                            GodTrialModel.inst.JoinTeam(config.id);
                            OpenTeamDetailWidget();
                        }
                    });
                }
            }
            else if (state == 3)
            {
                // State 3 always lands on ready-to-fight once the team data has arrived.
                GameNetBase.getNet<GodTrialNet>().GetTeamInfo(config.id, teamId, delegate ()
                    {
                        GodTrialModel.inst.mTeamDetailState = TeamDetailState.ReadyFight;
                        GodTrialModel.inst.TeamCurFBId = config.id;
                        OpenTeamDetailWidget();
                    }
                    );
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, str);
        }
    }

    /// <summary>
    /// 打开队伍详情窗口
    /// </summary>
    private void OpenTeamDetailWidget()
    {
        // Relies on TeamCurFBId, which every caller sets just before calling this method.
        GameNetBase.getNet<GodTrialNet>().GetRecomendTeamInfo(GodTrialModel.inst.TeamCurFBId,delegate ()
        {
            // Reuses an FBTeamWidget that is already shown and refreshes it; otherwise a new one
            // is created under FBTeamWidgetRoot.
            FBTeamWidget CachedWidget = (FBTeamWidget)ParentView.GetShowedWidgets(typeof(FBTeamWidget).Name, true);
            if (CachedWidget == null)
            {
                ParentView.GetWidgets<FBTeamWidget>(
                    "GodTrial/FBTeamWidget", delegate (FBTeamWidget view) { },
                    ParentView.transform.Find("Content/FBTeamWidgetRoot"), false);

            }
            else
            {
                CachedWidget.OnRefreshTeamDetail();
            }
            // Runs on both paths, hiding this widget's root once the team widget is in place.
            ParentView.transform.Find("Content/FBChooseWidgetRoot").gameObject.SetActive(false);
        });        
    }


    /// <summary>The remaining-attempts hint of a copy; zero or negative attempts both show the red "time is over".</summary>
    internal static void ShowRemainHint(FUILabel hint, int remainCount)
    {
        if (remainCount > 0)
        {
            // A positive count is passed into the localized text, for example 2 fills the
            // "god_trial_count_limit" string, and is shown with white colours.
            hint.text = Lang.get("god_trial_count_limit", remainCount);
            hint.color = DefColor.ROLE_NAME_WHITE;
            hint.effectColor = DefColor.FUILABEL_BORDER_NORMAL_WHITE;
        }
        else
        {
            hint.text = Lang.get("god_trial_time_is_over");
            hint.color = DefColor.FUILABEL_NORMAL_RED;
            hint.effectColor = DefColor.FUILABEL_BORDER_NORMAL_RED;
        }
    }
}
