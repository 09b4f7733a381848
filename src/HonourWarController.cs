/*
 * Runs the honour war feature's network flow and scheduling, with the state kept in
 * HonourWarModel.inst. The constructor ties the controller to its view and show/close events and
 * subscribes to global events for the daily refresh, a next-day timeout armed on InitData, and
 * HonourWarSetTimeOut. Each server request goes through HonourWarNet, and the callback writes
 * results into the model before the caller's callback runs. GetInitInfo is the shared refetch:
 * opening the view, the daily refresh and enrolment all pass through it, and it can hold back the
 * callback by showing a tip instead.
 */
using System.Collections.Generic;
using Lorbebex;
using UnityEngine;
using BattleSystem;

public class HonourWarController : BaseController
{
    public HonourWarController()
        : base(typeof(HonourWarView), eEventName.HonourWarShow, eEventName.HonourWarClose)
    {
        SetModel<HonourWarModel>();
        GlobalEvent.add(eEventName.HonourWarNextDayRefresh, NextDayRefresh);
        GameNetBase.getNet<HonourWarNet>().SetRefreshGlobal();
        GameNetBase.getNet<HonourWarNet>().SetSiftingRecordGlobal();
        // Each InitData event schedules a timeout at GetNextDaySeconds(0), and its callback sets
        // IsGlolalMsg before running the same refresh as the daily event.
        GlobalEvent.add(eEventName.InitData, oo => SetTimeout.add(GameUtils.GetNextDaySeconds(0), () =>
        {
            HonourWarModel.inst.IsGlolalMsg = true;
            OnRefreshTimeOut();
        }, true, true));
        GlobalEvent.add(eEventName.HonourWarSetTimeOut, SetTime, true);
    }

    protected override void onPreShow(params object[] args)
    {
        // Showing the view waits until the init info arrives; if GetInitInfo takes its tip branch,
        // base.onPreShow never runs and the view stays closed.
        GetInitInfo(() => base.onPreShow(args));
    }

    private void NextDayRefresh(params object[] args)
    {
        OnRefreshTimeOut();
    }

    /// <summary>
    /// 战场信息
    /// </summary>
    /// <param name="_call"></param>
    public void GetInitInfo(CallBack _call)
    {
        GameNetBase.getNet<HonourWarNet>().GetInitInfo(o =>
        {
            // The tip replaces the callback only when all three hold: not enrolled, the begin time
            // still ahead, and the stage is Enroll. For example, an unenrolled player one hour
            // before the begin time gets the localized open-time tip, and _call is skipped.
            if (!HonourWarModel.inst.IsEnroll && HonourWarModel.inst.beginTime > STime.getNowUnixTime() &&
                HonourWarModel.inst.currentStage == HonourWarStage.Enroll)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,
                    STime.ConvertLongDateTime(HonourWarModel.inst.beginTime)
                        .ToString(Lang.get("HonourWar_OpenTimeTips")));
            }
            else if (_call != null) _call();
        });
    }

    public void SetNextStageRefreshTime()
    {
    }

    private void OnRefreshTimeOut()
    {
        // The model is refetched first, so listeners of HonourWarStageRefresh read the updated
        // stage and times.
        GetInitInfo(() => GlobalEvent.dispatch(eEventName.HonourWarStageRefresh));
    }

    /// <summary>
    /// 报名
    /// </summary>
    /// <param name="teams"></param>
    /// <param name="_call"></param>
    public void DoEnroll(List<string>[] teams, CallBack _call)
    {
        GameNetBase.getNet<HonourWarNet>().DoEnroll(teams, HonourWarModel.inst.GuardArtificeTeamSirfting, result =>
        {
            // Only a boolean true result updates the model; any other result leaves guardTeam and
            // IsEnroll unchanged, and _call never runs.
            if (result is bool && (bool)result)
            {
                HonourWarModel.inst.guardTeam = teams;
                HonourWarModel.inst.IsEnroll = true;
                // IsEnroll is already true by this point, so the tip branch in GetInitInfo cannot
                // fire, and _call runs once the refetch returns.
                GetInitInfo(_call);
            }
        });
    }

    /// <summary>
    /// 修改防守阵容
    /// </summary>
    /// <param name="teams"></param>
    /// <param name="_call"></param>
    public void SetGuardTeam(List<string>[] teams, CallBack _call)
    {
        GameNetBase.getNet<HonourWarNet>().SetGuardTeam(teams, result =>
        {
            // Same true-only rule as enrolment, but the callback runs directly with no refetch.
            if (result is bool && (bool)result)
            {
                HonourWarModel.inst.guardTeam = teams;
                if (_call != null) _call();
            }
        });
    }

    /// <summary>
    /// 海选战
    /// </summary>
    /// <param name="call"></param>
    public void SiftingFight(CallBack<TeamFightLoadingInfo> call = null)
    {
        var model = HonourWarModel.inst;
        // Rival, attack team and rival index all come from the model; any result that is not a
        // TeamFightLoadingInfo ends the request silently.
        GameNetBase.getNet<HonourWarNet>().SiftingFight(model.siftingRival, model.attackTeam,
            model.siftingRivalIndex, result =>
            {
                var loadingInfo = result as TeamFightLoadingInfo;
                if (loadingInfo == null) return;
                // The caller's callback sees the loading info before the count is lowered and
                // before ShowCompleteCall is set.
                if (call != null) call(loadingInfo);
                // The local challenge count drops by one on every loading-info response, without
                // waiting for a refetch.
                model.remainChallengeCount--;
                // Once the loading screen finishes, both the honour war view and the main UI are
                // closed.
                loadingInfo.ShowCompleteCall = () =>
                {
                    GlobalEvent.dispatch(eEventName.HonourWarClose);
                    GlobalEvent.dispatch(eEventName.MainUIClose);
                };
                // The chosen attack team and the rival's guard are saved before the loading screen
                // is requested.
                HonourWarModel.inst.SaveChallengeTeam();
                HonourWarModel.inst.SaveChallengeGuard();
                BattleSceneManager.inst.CacheMng.CacheCompanyIndex = 0;
                // The loading info is wrapped in a SyncUiEvent, dispatched to open the loading
                // screen, then TryFinish is called on the same event.
                var uiEvent = new SyncUiEvent(loadingInfo);
                GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, uiEvent);
                uiEvent.TryFinish();
            });
    }

    /// <summary>
    /// 终极对决战斗回放
    /// </summary>
    /// <param name="battleId"></param>
    public void GetFinalsBattleLog(string battleId, CallBack _call = null)
    {
        GameNetBase.getNet<HonourWarNet>().OnGetBattleLog(battleId, result =>
        {
            // Only an ErlKVMessage result opens the replay, with the battle id and the finals
            // scene type.
            if (result is ErlKVMessage)
            {
                var uiEvent = new SyncUiEvent(new BattleLogInfo
                {
                    logId = battleId,
                    type = Def.eSceneType.HonourWar_Finals,
                    logMsg = result as ErlKVMessage
                });
                GlobalEvent.dispatch(eEventName.BattleBackShow, uiEvent);
                uiEvent.TryFinish();
            }
        });
    }

    private void SetTime(params object[] args)
    {
        var model = HonourWarModel.inst; ;
        // In the Sifting stage, two timeouts at next-day offsets 5 and 21 each raise the main
        // red-dot refresh, but only if the honour war view is not open when they fire.
        if (model.currentStage == HonourWarStage.Sifting)
        {
            SetTimeout.add(GameUtils.GetNextDaySeconds(5), () =>
            {
                if (Facade.getModuleView<HonourWarController, HonourWarView>() == null)
                {
                    model.IsRedRefresh = true;
                    GlobalEvent.dispatch(eEventName.HonourWarMainRedRefresh);
                }
            }, true, true);

            SetTimeout.add(GameUtils.GetNextDaySeconds(21), () =>
            {
                if (Facade.getModuleView<HonourWarController, HonourWarView>() == null)
                {
                    model.IsRedRefresh = true;
                    GlobalEvent.dispatch(eEventName.HonourWarMainRedRefresh);
                }
            }, true, true);
        }
        // The stages are compared by their numeric values, so any stage from Finals64To32 up to
        // Finals2To1 inclusive gets timeouts at offsets 5 and 12, with the same rule about the
        // open view.
        if (model.currentStage.GetHashCode() >= HonourWarStage.Finals64To32.GetHashCode() && model.currentStage.GetHashCode() <= HonourWarStage.Finals2To1.GetHashCode())
        {
            SetTimeout.add(GameUtils.GetNextDaySeconds(5), () =>
            {
                if (Facade.getModuleView<HonourWarController, HonourWarView>() == null)
                {
                    model.IsRedRefresh = true;
                    GlobalEvent.dispatch(eEventName.HonourWarMainRedRefresh);
                }
            }, true, true);

            SetTimeout.add(GameUtils.GetNextDaySeconds(12), () =>
            {
                if (Facade.getModuleView<HonourWarController, HonourWarView>() == null)
                {
                    model.IsRedRefresh = true;
                    GlobalEvent.dispatch(eEventName.HonourWarMainRedRefresh);
                }
            }, true, true);
        }
    }
}
