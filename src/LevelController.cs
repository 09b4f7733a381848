/*
 * Controls LevelView: global events set the show mode and then all go through onPreShow. If
 * LevelView is already open, the LevelShowInfo argument is forwarded to MoveToLevel. Otherwise the
 * base class opens the view, and onShow decides which level to focus from the arguments or from
 * ExitLevelBackData. Whichever path runs, OpenLevel is cleared first and FunOpenManager receives
 * the next level. Init enables the first unpassed level per chapter style, and a VIP change adds
 * the difference in reset counts to the level data.
 */
using UnityEngine;

/// <summary>
/// 关卡信息控制器
/// </summary>
public class LevelController : BaseController
{
    /// <summary>
    /// Set by each event handler just before onPreShow. onPreShow and onShow read it to set
    /// showDesc or showTeam, and onShow reads it to skip battle-return handling for GoToNext.
    /// </summary>
    private ShowModel show;

    public LevelController()
        : base(typeof(LevelView))
    {
        this.show = ShowModel.LevelMain;
        this.SetModel<LevelModel>();
        GlobalEvent.add(eEventName.LevelShow, OpenLevelMainWindow);
        GlobalEvent.add(eEventName.LevelClose, CloseLevelMainWindow);

        GlobalEvent.add(eEventName.LevelDescShow, OpenLevelDescWindow);
        GlobalEvent.add(eEventName.LevelTeamShow, OpenLevelTeamWindow);
        GlobalEvent.add(eEventName.LevelGoToNext, GoToNext);
        GlobalEvent.add(eEventName.InitData, Init);
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, UpdateLevelDataBuyNum);
    }

    /// <summary>
    /// 获得玩家当前所在关卡的信息
    /// </summary>
    /// <param name="args"></param>
    private void Init(params object[] args)
    {
        // For PT only the first unpassed level found is enabled, in dictionary iteration order,
        // and the search then stops. If every PT level is passed, nothing is enabled.
        bool isBreak = false;
        foreach (var chapterData in LevelModel.inst.ChapterDatas)
        {
            if (chapterData.Value.Style == LevelStyle.PT)
            {
                for (int j = 0; j < chapterData.Value.Levels.Count; j++)
                {
                    if (!chapterData.Value.Levels[j].Pass)
                    {
                        chapterData.Value.Levels[j].Enable = true;
                        isBreak = true;
                        break;
                    }
                }
                if (isBreak)
                {
                    break;
                }
            }
        }

        // JY and EM chapters each have their own stop flag. The first unpassed level of each
        // style is enabled, and the search stops once both have been found.
        bool isBreakJY = false, isBreakEM = false;
        foreach (var chapterData in LevelModel.inst.ChapterDatas)
        {
            if (chapterData.Value.Style == LevelStyle.JY && !isBreakJY)
            {
                for (int j = 0; j < chapterData.Value.Levels.Count; j++)
                {
                    if (!chapterData.Value.Levels[j].Pass)
                    {
                        chapterData.Value.Levels[j].Enable = true;
                        isBreakJY = true;
                        break;
                    }
                }
                if (isBreakJY && isBreakEM)
                {
                    break;
                }
            }
            else if (chapterData.Value.Style == LevelStyle.EM && !isBreakEM)
            {
                for (int j = 0; j < chapterData.Value.Levels.Count; j++)
                {
                    if (!chapterData.Value.Levels[j].Pass)
                    {
                        chapterData.Value.Levels[j].Enable = true;
                        isBreakEM = true; 
                        break;
                    }
                }
                if (isBreakJY && isBreakEM)
                {
                    break;
                }
            }
        }
    }
    public void UpdateLevelDataBuyNum(params object[] args)
    {
        VipConfig currVipConfig = GameConfig.get<VipConfig>(LevelModel.inst.currVipLevel.ToString());
        VipConfig newVipConfig = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
        // Both deltas are new minus current. For example, levelReset 2 at the stored VIP level and
        // 4 at the new one gives add 2. A drop in VIP gives a negative delta.
        int add = (int)(newVipConfig.levelReset - currVipConfig.levelReset);
        int add2 = (int)(newVipConfig.emLevelReset - currVipConfig.emLevelReset);
        // The stored VIP level is updated so the next change is diffed against this one.
        LevelModel.inst.currVipLevel = (byte)UserInfoModel.inst.vip;
        LevelModel.inst.UpdateLevelDataBuyNum(add, add2);
    }

    /// <summary>
    /// 打开关卡入口界面,默认打开关卡主界面
    /// </summary>
    protected void OpenLevelMainWindow(params object[] args)
    {
        show = ShowModel.LevelMain;
        onPreShow(args);
    }

    protected void CloseLevelMainWindow(params object[] args)
    {
        base.onClose(args);
    }

    private void GoToNext(params object[] args)
    {
        show = ShowModel.LevelGoToNext;
        onPreShow(args);
    }

    private void OpenLevelDescWindow(params object[] args)
    {
        show = ShowModel.LevelDesc;
        onPreShow(args);
    }

    private void OpenLevelTeamWindow(params object[] args)
    {
        show = ShowModel.LevelTeam;
        onPreShow(args);
    }

    protected override void onPreShow(params object[] args)
    {
        // Cleared on every request. onShow sets it again only when the view is opened fresh.
        LevelModel.inst.OpenLevel = null;
        if (BaseView.isShow("LevelView"))//界面已经打开
        {
            // The view is already open, so it is not reopened. Only the desc or team flag is
            // applied and the view moves to the level.
            object[] arg = SyncUiEvent.GetArgs(args);
            if (null != arg && arg.Length > 0)
            {
                if (arg[0] is LevelShowInfo)
                {
                    var param = (LevelShowInfo)arg[0];
                    if (show == ShowModel.LevelDesc) param.showDesc = true;
                    else if (show == ShowModel.LevelTeam) param.showTeam = true;
                    (GetView<LevelView>()).MoveToLevel(param);
                }
                else
                {
                    Log.error("关卡事件参数格式不一致请更改为 LevelShowInfo 传递参数");
                }
            }
        }
        else
        {
            base.onPreShow(args);
        }
        // Runs after both paths, so the next level is pushed even when the view was only
        // repositioned.
        FunOpenManager.GetInstance().SetLevelData(LevelModel.inst.GetNextLevel());
    }

    protected override void onShow(params object[] args)
    {
        BaseView.LockUI(this + " -> onShow", false, "", 0f);
        object[] arg = SyncUiEvent.GetArgs(args);
        if (null != arg && arg.Length > 0)
        {
            if (arg[0] is LevelShowInfo)
            {
                LevelShowInfo param = (LevelShowInfo)arg[0];
                // True when the requested level is the one recorded on leaving a battle, which
                // means the player has just come back from it.
                bool flag = LevelModel.inst.ExitLevelBackData != null && !string.IsNullOrEmpty(param.levelId) &&
                                     param.levelId.Equals(LevelModel.inst.ExitLevelBackData.Id);
                if (flag && !string.IsNullOrEmpty(param.levelId) && show != ShowModel.LevelGoToNext)//攻略通关直接进入下一关模式不需要识别为战斗胜利界面
                {
                    // A fresh LevelShowInfo is built from the exit data. Its style comes from the
                    // level's chapter, not from the caller's param.
                    LevelShowInfo temp = new LevelShowInfo();
                    if (show == ShowModel.LevelDesc) temp.showDesc = true; else if (show == ShowModel.LevelTeam) temp.showTeam = true;
                    temp.levelId = LevelModel.inst.ExitLevelBackData.Id;
                    temp.style = LevelModel.inst.GetChapterById(LevelModel.inst.ExitLevelBackData.ChapterId).Style;
                    LevelModel.inst.OpenLevel = temp;
                    LevelModel.inst.AttackPassLevel = true;//通过攻关进来的
                    // The exit data is consumed once, so a later open with the same id takes the
                    // normal path.
                    LevelModel.inst.ExitLevelBackData = null;
                }
                else
                {
                    LevelModel.inst.InSrc = param.inSrc;
                    // Style is stored from the caller before it may be overwritten below. If a
                    // levelId is given, LevelModel.inst.Style keeps the caller's value while
                    // param.style takes the chapter's.
                    LevelModel.inst.Style = param.style;
                    if (show == ShowModel.LevelDesc) param.showDesc = true; else if (show == ShowModel.LevelTeam) param.showTeam = true;
                    if (!string.IsNullOrEmpty(param.levelId))
                    {
                        LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(param.levelId);
                        param.style = LevelModel.inst.GetChapterById(levelData.ChapterId).Style;
                        // AttackPassLevel takes the level's pass state, except in GoToNext mode,
                        // where it is left as it was.
                        if (show != ShowModel.LevelGoToNext) LevelModel.inst.AttackPassLevel = levelData.Pass;
                    }
                    else
                    {
                        // With no level id, the view opens on the next level.
                        param.levelId = LevelModel.inst.GetNextLevel().Id;
                    }
                    LevelModel.inst.OpenLevel = param;
                }
            }
            else
            {
                Log.error("关卡事件参数格式不一致请更改为 LevelShowInfo 传递参数");
            }
        }
        else
        {
            // With no arguments, a pending battle exit still focuses the level just fought, and
            // otherwise OpenLevel stays null.
            if (LevelModel.inst.ExitLevelBackData != null)
            {
                LevelShowInfo temp = new LevelShowInfo();
                if (show == ShowModel.LevelDesc) temp.showDesc = true; else if (show == ShowModel.LevelTeam) temp.showTeam = true;
                temp.levelId = LevelModel.inst.ExitLevelBackData.Id;
                temp.style = LevelModel.inst.GetChapterById(LevelModel.inst.ExitLevelBackData.ChapterId).Style;
                LevelModel.inst.OpenLevel = temp;
                LevelModel.inst.AttackPassLevel = true;//通过攻关进来的
                LevelModel.inst.ExitLevelBackData = null;
            }
        }
        base.onShow(args);

        (GetView<LevelView>()).ShowEvent = eEventName.LevelShow;
        (GetView<LevelView>()).CloseEvent = eEventName.LevelClose;
    }
}
