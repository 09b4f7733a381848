/*
 * Turns game events into new-player guide steps. InitEvents stores the controller, then AddEvent
 * subscribes a listener for each trigger type id. When one of these events fires, the listener
 * looks up the guide stages for its trigger type and walks their steps in order.
 * CheckAllAffConPass and CheckConPass test each step's conditions, and the first step that passes
 * goes to ShowGuide; the listener then returns, so one event shows at most one step. ShowGuide
 * dispatches the step's side events, then runs OnGuide at once or waits for a bound event. OnGuide
 * records the current stage and step in GuideModel and has GuideView display it. Mcontroller and
 * GuideModel.inst.IsGuide are the shared state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 监听事件，并满足条件后触发新手引导
/// </summary>
public class GuideEventManager
{
    /// <summary>
    /// Controller set by InitEvents. Every listener registration and the GuideView lookup in
    /// OnGuide go through it, so InitEvents must run before AddEvent, ShowGuide or OnGuide is
    /// reached.
    /// </summary>
    static GuideController Mcontroller = null;
    /// <summary>
    /// Entry point: keeps the controller, then registers listeners for trigger ids 1 through the
    /// number of rows in GuideTriggerTypeConfig. Each call registers a new set of listeners.
    /// </summary>
    public static void InitEvents(GuideController controller)
    {
        Mcontroller = controller;

        // The bound is inclusive and starts at 1. With 5 config rows, AddEvent receives 1, 2, 3, 4
        // and 5. An id that matches no case below registers nothing.
        for (int i = 1, max = GameConfig.getConfig<GuideTriggerTypeConfig>().Count; i <= max; i++)
        {
            AddEvent(i);
        }
    }

    /// <summary>
    /// Each case subscribes one lambda that captures `type`. The guide list is fetched when the
    /// event fires rather than when the listener is registered, so stages added or finished later
    /// in GuideModel are seen. In most cases the lambda walks stages in list order and their steps
    /// in order, and shows only the first step whose conditions all pass.
    /// </summary>
    static void AddEvent(int type)
    {
        switch (type)
        {
            // The LEVEL_UP, ITEM_UPDATE, LEVEL_PT_OPEN and LEVEL_JY_OPEN cases call
            // CheckAllAffConPass without the event arguments. CheckConPass then gets an empty
            // array: ONE_BEFORE, NO_ONE_BEFORE and STRING_CHECK return false, and LEVEL_START
            // passes.
            case (int)eGuideTriggerType.LEVEL_UP:  //玩家升级
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoLvChange, (args) =>
                {
                    // The list is looked up again on every event, so the result reflects the
                    // model's current state at that moment.
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            // A step passes only if every condition in its affCons list passes. An
                            // empty list passes, because the loop in CheckAllAffConPass runs zero
                            // times and returns true.
                            if (CheckAllAffConPass(data.affCons))
                            {
                                ShowGuide(a_list[i], data);
                                // This return leaves both loops and the lambda. Later steps in
                                // this stage and all later stages are not examined for this event.
                                return;
                            }
                        }
                    }
                });
                break;
            // Same first-passing-step scan as LEVEL_UP, run on each bag item update, again without
            // event arguments.
            case (int)eGuideTriggerType.ITEM_UPDATE:  //道具更新
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.BagUpdateItem, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_UP, fired when a normal level opens. Conditions are checked
            // without the event's arguments.
            case (int)eGuideTriggerType.LEVEL_PT_OPEN:  //开启普通关卡
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.LevelPTOpen, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_UP, fired when an elite level opens. Conditions are checked
            // without the event's arguments.
            case (int)eGuideTriggerType.LEVEL_JY_OPEN:  //开启精英关卡
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.LevelJYOpen, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // From here on, most handlers forward the event arguments. For example, a LEVEL_START
            // condition compares args[0].ToString() with its con[0][0], and an event with no
            // arguments lets that condition pass.
            case (int)eGuideTriggerType.LEVEL_PASS:  //通关
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.LevelPassForGuide, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            // The arguments of LevelPassForGuide reach every condition of the step
                            // through CheckConPass's args.
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Expects args[0] to be the BattleRoleView whose cooldown recovered. The step list is
            // narrowed to steps tied to that role before the full condition check runs.
            case (int)eGuideTriggerType.BATTLE_CD_RECOVER://战斗中大招冷却
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.BattleCDRecover, (args) =>
                {
                    // Returns when there are no arguments, before the cast and the role lookup
                    // below can fail.
                    if (args == null || args.Length == 0) return;
                    // A direct cast: if args[0] is a different non-null type, this throws
                    // InvalidCastException instead of skipping.
                    BattleRoleView view = (BattleRoleView)args[0];
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            for (int m = 0; m < data.affCons.Count; m++)
                            {
                                // A step is checked only when it has a condition of type 5 whose
                                // first value equals this role's Sid. If a step holds two matching
                                // conditions, its full list is checked once for each match before
                                // the scan moves on.
                                if (data.affCons[m].type == 5 && data.affCons[m].con[0][0].Equals(view.RoleDB.Sid))
                                {
                                    if (CheckAllAffConPass(data.affCons, args))
                                    {
                                        ShowGuide(a_list[i], data);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, using the arguments of GuideForXpMaxCanUse.
            case (int)eGuideTriggerType.X_MAX:  //X计数达到最大
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForXpMaxCanUse, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // No listener is registered for this trigger type, so steps configured under it are
            // never shown by this class.
            case (int)eGuideTriggerType.BUY_ITEM:  //购买道具
                break;
            // The class name of the shown view (args[0]) is matched against the step's VIEW_SHOW
            // condition before that step's conditions are checked in full.
            case (int)eGuideTriggerType.VIEW_SHOWED:  //页面显示
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewShow, (args) =>
                {
                    // Reads args[0] without a length check, so the dispatcher must always send the
                    // shown view as the first argument.
                    string viewName = args[0].GetType().Name;
                    // When MainUIView opens while the regression activity is open, its gift has
                    // not been taken and the main view exists, the back-gift view is shown and the
                    // handler returns. No guide step is examined for this event.
                    if (viewName.Equals("MainUIView"))
                        if (RegressionModel.inst.ActOpenOrNot && !RegressionModel.inst.GetBackGift && Facade.getModuleView<MainUIController, MainUIView>())
                        {
                            Facade.getModuleView<MainUIController, MainUIView>().ShowBackGiftView(false);
                            return;
                        }
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            // Only steps that have a VIEW_SHOW condition are candidates. GetAff
                            // returns that condition, or null when the step has none.
                            GuideAffConConfig cfg = GuideModel.inst.GetAff(data.affCons, (int)eGuideAffType.VIEW_SHOW);
                            if (cfg != null)
                            {
                                // Compares with the last entry of con[0]. For {"BagView"} that
                                // entry is "BagView"; for {"BagView","btnUse"} it is "btnUse".
                                if (viewName.Equals(cfg.con[0][cfg.con[0].Length - 1]))
                                {
                                    // Even after the name matches, every condition must pass. The
                                    // VIEW_SHOW case in CheckConPass then checks that the view, or
                                    // its widget, is actually showing.
                                    if (CheckAllAffConPass(data.affCons, args))
                                    {
                                        ShowGuide(a_list[i], data);
                                        return;
                                    }
                                }
                            }

                        }
                    }
                    // Reached only when no step was shown, since each successful path returns
                    // earlier. In that case opening MainUIView still shows the back-gift view,
                    // through the same call as the early branch above.
                    if (viewName.Equals("MainUIView"))
                        if (Facade.getModuleView<MainUIController, MainUIView>())
                        {
                            Facade.getModuleView<MainUIController, MainUIView>().ShowBackGiftView(false);
                        }
                });
                break;
            // Same scan as LEVEL_PASS, driven by task-system reward claims. The claim event's
            // arguments reach the conditions.
            case (int)eGuideTriggerType.TASKSYSTEM_CLAIMBOX://任务系统领取奖励
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.TaskSystemGetReward, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Listens for eGuideEvent.GuideFinish, not an eEventName, so finishing one guide can
            // start a chained one.
            case (int)eGuideTriggerType.GUIDE_FINISH:  //引导完成
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eGuideEvent.GuideFinish, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);

                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            // A step with no conditions is logged as an error, and the return ends
                            // the whole handler. Later steps and stages are skipped for this
                            // event, so an unconditioned step is never shown here, even though an
                            // empty list would pass CheckAllAffConPass.
                            if (data.affCons.Count <= 0) { Log.error(data.belongStageId + data.id, "未设置条件参数"); return; }
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                Log.warning("===============affCons", data.belongStageId + data.id);
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Role bag updates. A NEW_ROLE condition compares args[0].ToString() with its
            // con[0][0], so the first event argument has to be the new role's identifier.
            case (int)eGuideTriggerType.ROLE_UPDATE:  //侍从更新
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.BagUpdateRole, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when a role is chosen, with the choose event's
            // arguments.
            case (int)eGuideTriggerType.CHOOSE_ROLE:  //挑选侍从  
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ChooseRole, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when the arena view shows.
            case (int)eGuideTriggerType.ARENA_UPDATE:  //试练场
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ArenaViewShow, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);

                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Subscribes on BattleSceneManager.inst instead of GlobalEvent. Steps are examined
            // only when the entered scene's LevelDB has type GUIDE; other battles are ignored.
            case (int)eGuideTriggerType.FIGHT://进入战斗场景
                Mcontroller.AddEventListenerTarget(BattleSceneManager.inst, eBattleSceneManagerEvent.EnterScene, (args) =>
                {
                    // LevelDB is read without a null check, so it must already be set when
                    // EnterScene fires.
                    if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GUIDE)
                    {
                        List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                        for (int i = 0; i < a_list.Count; i++)
                        {
                            for (int j = 0; j < a_list[i].guideList.Count; j++)
                            {
                                GuideData data = a_list[i].guideList[j];
                                if (CheckAllAffConPass(data.affCons, args))
                                {
                                    ShowGuide(a_list[i], data);
                                    return;
                                }
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run whenever the player's base data refreshes. This may
            // fire often, and the scan repeats each time until a step is shown.
            case (int)eGuideTriggerType.USER_BASEDATA_REFRESH:  //玩家基础数据变化
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.UserBaseDataRefresh, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when a Microcosm region becomes active.
            case (int)eGuideTriggerType.MICROCOSM_FEELREGIONACTIVE:  //星域区域激活
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.MicrocosmFeelRegionActive, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when a story sequence ends.
            case (int)eGuideTriggerType.STORY_OVER:  //剧情结束
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.StoryOver, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Counterpart of VIEW_SHOWED for destroyed views. Candidates are steps with a
            // NO_ONE_BEFORE condition whose last con[0] entry equals the destroyed view's class
            // name.
            case (int)eGuideTriggerType.VIEW_DESTROY://页面销毁
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewDestroy, (args) =>
                {
                    // Without this guard, args[0] below would throw on an argument-less dispatch.
                    if (args == null || args.Length == 0) return;
                    string viewName = args[0].GetType().Name;
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            GuideAffConConfig cfg = GuideModel.inst.GetAff(data.affCons, (int)eGuideAffType.NO_ONE_BEFORE);
                            if (cfg != null)
                            {
                                if (viewName.Equals(cfg.con[0][cfg.con[0].Length - 1]))
                                {
                                    // NO_ONE_BEFORE inside CheckConPass compares con[0][0] with
                                    // args[0]'s class name again. For a one-entry con[0] this
                                    // repeats the match above; for longer rows the two checks
                                    // compare different entries.
                                    if (CheckAllAffConPass(data.affCons, args))
                                    {
                                        ShowGuide(a_list[i], data);
                                        return;
                                    }
                                }
                            }

                        }
                    }
                });
                break;
            case (int)eGuideTriggerType.CLOTH_NOTE_MAKEOVER:  //装扮升级拼图成功
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ClothViewPieceMakeOver, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Login flow. When a step is shown, a BI step is reported and the handler returns.
            // Otherwise the callback passed as args[0] is run so login can continue.
            case (int)eGuideTriggerType.LOGIN_TYPE:  //登陆新手类型
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForLogin, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                // The BI step is sent only after ShowGuide, and only on the path
                                // where a step passed.
                                SDKHandler.inst.SendBIStep(eBIStep.GUIDE_LEVEL_2);
                                return;
                            }
                        }
                    }
                    // Reached only when no step passed. args[0] is cast directly to CallBack, so a
                    // non-null value of another type throws; a null first argument is skipped.
                    if (args.Length > 0)
                    {
                        CallBack callBack = (CallBack)args[0];
                        if (callBack != null) callBack();
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when an outfit becomes able to evolve.
            case (int)eGuideTriggerType.CLOTH_CAN_EVOLUTION:  //装扮可以进阶
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ClothViewPieceCanEvolution, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when an outfit can gain a star.
            case (int)eGuideTriggerType.CLOTH_CAN_UPSTAR:  //装扮可以升星
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ClothViewCanUpStar, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Also subscribes to EnterScene, but with no scene-type filter. On a GUIDE-type scene,
            // both this listener and the FIGHT listener scan their own lists.
            case (int)eGuideTriggerType.BATTLE_ENTRANCE: //战斗入口
                Mcontroller.AddEventListenerTarget(BattleSceneManager.inst, eBattleSceneManagerEvent.EnterScene, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Logs the event name, then runs the same scan as LEVEL_PASS.
            case (int)eGuideTriggerType.CLOTH_MAKE: //装扮可制作提示
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForCanClothMake, (args) =>
                {
                    Log.warning("GuideForCanClothMake");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when role equipment can be obtained.
            case (int)eGuideTriggerType.ROLE_EQUIP_CANGET: //侍从装备可获取提示
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.RoleEquipCanGet, (args) =>
                {
                    Log.warning("RoleEquipCanGet");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when role equipment can be combined.
            case (int)eGuideTriggerType.ROLE_EQUIP_CANCOMPOSITE: //侍从装备可合成提示
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.RoleEquipCanComposite, (args) =>
                {
                    Log.warning("RoleEquipCanComposite");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, fired from the role upgrade view.
            case (int)eGuideTriggerType.ROLE_SHUN_UPGRADE_VIEW:  //侍从界面，穿戴道具引导。
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForConstraintShunUpgradeView, (args) =>
                {
                    Log.warning("GuideForConstraintShunUpgradeView");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            case (int)eGuideTriggerType.SELECT_SHUN:  //选择瞬。
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForChooseShun, (args) =>
                {
                    Log.warning("GuideForChooseShun");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            case (int)eGuideTriggerType.SELECT_IKKI:  //选择一姬
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForChooseIkki, (args) =>
                {
                    Log.warning("GuideForChooseIkki");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when a CG is about to play.
            case (int)eGuideTriggerType.PLAY_CG:  //播放CG
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForPlayCg, (args) =>
                {
                    Log.warning("GuideForPlayCg");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Only the task whose id text is "41320" continues; completion of any other task
            // returns here. args[0] is read without a length check.
            case (int)eGuideTriggerType.TASK_FINISH:  //任务完成
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForTaskOver, (args) =>
                {
                    Log.warning("GuideForTaskOver");
                    if (!args[0].ToString().Equals("41320")) return;
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);

                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                // The mask is enabled before ShowGuide on this path. OnGuide
                                // enables it again when it reaches the view.
                                GlobalEvent.dispatch(eEventName.GuideForEnableMask, true);
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Only the feature whose id text is "43" continues; other feature-open events return
            // at once.
            case (int)eGuideTriggerType.FUNOPEN_OPEN:  //功能开启
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.FunOpenOpen, (args) =>
                {
                    Log.warning("FunOpenOpen");
                    if (!args[0].ToString().Equals("43")) return;
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when an outfit piece can be strengthened.
            case (int)eGuideTriggerType.CLOTH_CAN_STRENGTH:  //强化拼图可以强化
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ClothViewPieceCanStrength, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run for the maze box prompt.
            case (int)eGuideTriggerType.MAZE_BOX:  //挑战页，新手引导指定宝箱
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForMazeBox, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when a maze enemy appears.
            case (int)eGuideTriggerType.MAZE_ENEMY:  //迷宫中怪物出现
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForMazeEnemy, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when a level is failed.
            case (int)eGuideTriggerType.FAIL_LEVEL:  //失败
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.LevelFaillForGuide, (args) =>
                {
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when a points reward can be claimed.
            case (int)eGuideTriggerType.SCORE_POINT_REWARD:  //是否有最大奖励未领取
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForCanGetPointsReward, (args) =>
                {
                    Log.warning("GuideForCanGetPointsReward");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            case (int)eGuideTriggerType.MAZE_CHOOSE_DIFFICULTY_SHOW:  //迷宫界面介绍
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForMazeChooseDiffShow, (args) =>
                {
                    Log.warning("GuideForMazeChooseDiffShow");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            case (int)eGuideTriggerType.CLOTH_PIECE_CAN_MAKE:  //装扮拼图可制作提示
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.ClothViewPieceCanMake, (args) =>
                {
                    Log.warning("ClothViewPieceCanMake");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when the society system is first shown.
            case (int)eGuideTriggerType.SOCIATY_SHOW_GUIDE:  //社团功能首次开启 普通引导表
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForSociatySystemShow, (args) =>
                {
                    Log.warning("GuideForSociatySystemShow");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS, run when sweep opens.
            case (int)eGuideTriggerType.SWEEP_OPEN:  //扫荡开启
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuideForOpenSweep, (args) =>
                {
                    Log.warning("GuideForOpenSweep");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;
            // Same scan as LEVEL_PASS. This is the last trigger case; ids past it register
            // nothing.
            case (int)eGuideTriggerType.COMBOXEQUIP_CANGET://侍从合体装备可穿
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, eEventName.RoleCompseEquipCanGet, (args) =>
                {
                    Log.warning("RoleCompseEquipCanGet");
                    List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType(type);
                    for (int i = 0; i < a_list.Count; i++)
                    {
                        for (int j = 0; j < a_list[i].guideList.Count; j++)
                        {
                            GuideData data = a_list[i].guideList[j];
                            if (CheckAllAffConPass(data.affCons, args))
                            {
                                ShowGuide(a_list[i], data);
                                return;
                            }
                        }
                    }
                });
                break;



        }
    }

    /// <summary>
    /// Static counter that nothing in this class resets, so its value carries over from battle to
    /// battle for the life of the process.
    /// </summary>
    static int useSkillCount = 0;
    /// <summary>
    /// SkillDone handler. args[0] is the battle event and its OtherArgs[0] is the skill used. Uses
    /// of skill "2" by role "23012" are counted, and the BATTLE_ENTRANCE list is scanned on the
    /// second use only.
    /// </summary>
    static void BattleListener(object[] args)
    {
        // `as` returns null on a type mismatch, so the member accesses on the next lines would
        // throw rather than skip.
        BattleSystem.BattleEventArgs battle = args[0] as BattleSystem.BattleEventArgs;
        BattleSystem.BattleSkillData skillData = battle.OtherArgs[0] as BattleSystem.BattleSkillData;
        if (battle.Role.Data.Sid.Equals("23012") && skillData.DB.id.Equals("2"))
        {
            useSkillCount++;
            // Only the count of exactly 2 proceeds. The first use returns at 1, the second scans
            // at 2, and the third and later uses return at 3 and above.
            if (useSkillCount != 2) return;
            //触发
            List<GuideStageData> a_list = GuideModel.inst.GetGuideListByType((int)eGuideTriggerType.BATTLE_ENTRANCE);
            for (int i = 0; i < a_list.Count; i++)
            {
                for (int j = 0; j < a_list[i].guideList.Count; j++)
                {
                    GuideData data = a_list[i].guideList[j];
                    // The raw battle arguments go to the conditions, so any condition reading
                    // args[0] sees the BattleEventArgs object.
                    if (CheckAllAffConPass(data.affCons, args))
                    {
                        ShowGuide(a_list[i], data);
                        // The listener removes itself only after a step is shown. If nothing
                        // passes on the second use, it stays registered, but the counter has moved
                        // past 2 and it never scans again.
                        BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.SkillDone, BattleListener);
                        return;
                    }
                }
            }




        }
    }

    /// <summary>
    /// Logical AND over the step's conditions, in list order, stopping at the first failure. Order
    /// matters: a later condition with side effects, such as SIGN_IN_SEVEN_DAY's task refresh, runs
    /// only if every earlier one passed.
    /// </summary>
    static bool CheckAllAffConPass(List<GuideAffConConfig> affCons, params object[] args)
    {
        for (int i = 0; i < affCons.Count; i++)
        {
            if (!CheckConPass(affCons[i], args))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 检查引导条件
    /// </summary>
    /// <param name="cfg">触发配置</param>
    /// <param name="args">external parameters</param>
    static bool CheckConPass(GuideAffConConfig cfg, params object[] args)
    {
        // A missing condition entry counts as a failure, which makes the whole step fail.
        if (cfg == null) return false;

        // Defaults to passing. Any cfg.type that matches no case below, like FIRST_BATTLE, never
        // blocks a step.
        bool pass = true;

        // Case labels come from both eGuideAffType and eGuideTriggerType. Each is just an int
        // compared with cfg.type, and two labels with the same value would not compile.
        switch (cfg.type)
        {
            // Passes when the player's level is at least con[0][0]. With con "10", level 9 fails
            // and level 10 passes.
            case (int)eGuideAffType.LEVEL:
                int param1 = int.Parse(cfg.con[0][0]);
                int toCompare1 = UserInfoModel.inst.Lv;
                if (param1 > toCompare1)
                {
                    pass = false;
                }
                break;
            // Each con row is {itemSid, count}. Every row needs an owned item with at least that
            // count, and an item missing from the bag fails at once. With rows {"A","3"} and
            // {"B","1"}, holding A=3 and B=0 fails on B.
            case (int)eGuideAffType.ITEM:
                string[][] itemInfo = cfg.con;
                for (int j = 0, jmax = itemInfo.Length; j < jmax; j++)
                {
                    string itemSid = itemInfo[j][0];
                    string count = itemInfo[j][1];
                    ItemData itemData = BagModel.inst.GetItemBySid(itemSid);
                    if (itemData == null || itemData.count < int.Parse(count))
                    {
                        return false;
                    }
                }
                break;
            // Passes only when args[0].ToString() is non-empty and equals con[0][0]. args[0] is
            // read without a length check, so the event must supply at least one argument.
            case (int)eGuideAffType.NEW_ROLE:
                string param3 = cfg.con[0][0];
                string roleSid = args[0].ToString();
                if (string.IsNullOrEmpty(roleSid) || !roleSid.Equals(param3))
                {
                    pass = false;
                }
                break;
            // Only constrains when arguments exist. With none it passes; otherwise args[0] text
            // must equal con[0][0].
            case (int)eGuideAffType.LEVEL_START:
                if (args.Length > 0)
                {
                    if (!args[0].ToString().Equals(cfg.con[0][0]))
                    {

                        pass = false;
                    }
                }
                break;
            // Needs an active battle scene and the role with Sid con[0][0], or it fails. When the
            // role has at least 3 skills, the skill at index 1 must have no cooldown time left;
            // roles with fewer skills pass.
            case (int)eGuideAffType.NEW_SKILL:
                if (BattleSceneManager.inst.Scene == null) return false;
                List<BattleSystem.BattleRole> roles = BattleSceneManager.inst.Scene.GetRoleBySid(cfg.con[0][0]);
                if (roles != null && roles.Count > 0)
                {
                    if (roles[0].Data.Skills.Length >= 3)
                    {
                        BattleSystem.BattleSkillSys.CDInfo cd = roles[0].Skill.CDGetByPool(roles[0].Data.Skills[1].DB.id);
                        // Remaining time is measured against the scene's clock. Any value above 0
                        // means the skill is still cooling down.
                        double time = cd.GetRemainingTime(BattleSceneManager.inst.Scene.Time);
                        if (time > 0)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                break;
            // Fails while the current value is below the maximum. A value equal to the maximum
            // passes.
            case (int)eGuideTriggerType.FULLEFFECT:
                // Fails without a scene or without the role. As with NEW_SKILL, the value check
                // applies only to roles with at least 3 skills; others pass.
                if (BattleSceneManager.inst.Scene == null) return false;
                List<BattleSystem.BattleRole> roles2 = BattleSceneManager.inst.Scene.GetRoleBySid(cfg.con[0][0]);
                if (roles2 != null && roles2.Count > 0)
                {
                    if (roles2[0].Data.Skills.Length >= 3)
                    {
                        long max = roles2[0].Data[BattleSystem.BattleRoleDef.eRoleProp.CIKI_MAX];
                        long now = roles2[0].Data[BattleSystem.BattleRoleDef.eRoleProp.CIKI_VALUE];
                        if (now < max)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                break;
            // Explicitly passes, the same as an unmatched type.
            case (int)eGuideTriggerType.FIRST_BATTLE: //第一次进入战斗
                break;
            // A one-entry con[0] names a view that must be showing. A two-entry row names a view
            // and a widget that must both be shown. Any other length leaves pass true.
            case (int)eGuideAffType.VIEW_SHOW: //页面打开
                if (cfg.con[0].Length == 1)
                {
                    pass = BaseView.isShow(cfg.con[0][0]);
                }
                else if (cfg.con[0].Length == 2)
                {
                    BaseView view = BaseView.getView(cfg.con[0][0]);
                    if (null == view)
                    {
                        pass = false;
                    }
                    else
                    {
                        string widgetName = cfg.con[0][1];
                        // The widget lookup uses the second entry of con[0]. A null result,
                        // meaning the widget is not shown, fails the condition.
                        BaseViewWidgets widget = view.GetShowedWidgets(widgetName, true);
                        if (widget == null)
                        {
                            pass = false;
                        }
                    }
                }
                break;
            // Compares args[0].ToString() with the view name in con[0][0]. args[0] is read
            // unchecked, so the event must supply it.
            case (int)eGuideAffType.VIEW_DESTROY: //页面销毁
                string param2 = args[0].ToString();
                string viewName = cfg.con[0][0];
                if (!param2.Equals(viewName))
                {
                    pass = false;
                }
                break;
            // Passes exactly when GuideModel reports the guide stage named in con[0][0] as
            // finished.
            case (int)eGuideAffType.BEFORE_STAGE: //任意xx关卡前
                string stage = cfg.con[0][0];
                pass = GuideModel.inst.CheckGuideFinish(stage);
                break;
            // Every Sid in con[0] must resolve to an owned role; the first missing one fails.
            case (int)eGuideAffType.ROLE_EXSIT://指定侍从都存在
                for (int k = 0; k < cfg.con[0].Length; k++)
                {
                    if (BagModel.inst.GetRoleDataBySid(cfg.con[0][k]) == null)
                    {
                        return false;
                    }
                }
                break;
            // Compares args[1], the second argument, with con[0][0]. It passes when args[1] is at
            // least that value: con "5" with args[1]=3 fails, with args[1]=5 passes. The event
            // must supply two arguments.
            case (int)eGuideAffType.COMPARE:
                int index = int.Parse(cfg.con[0][0]);
                int max1 = int.Parse(args[1].ToString());
                if (max1 < index)
                {
                    pass = false;
                }
                break;
            // Each row is {configMoneyType, amount}. Every amount must be affordable, with the
            // type converted through GoodsResTool first. The loop records a shortfall without
            // stopping, so the result matches an early exit.
            case (int)eGuideAffType.COST:
                bool eg = true;
                for (int k = 0; k < cfg.con.Length; k++)
                {
                    int t = int.Parse(cfg.con[k][0]);
                    int num = int.Parse(cfg.con[k][1]);
                    if (num > UserInfoModel.inst.GetMoneyByType(GoodsResTool.ConfingTypeConvertGoodsResType(t)))
                    {
                        eg = false;
                    }
                }
                pass = eg;
                break;
            // Passes when GuardAthenaModel's total stars are at least con[0][0].
            case (int)eGuideAffType.GUARDATHENA_STAR:
                int s = int.Parse(cfg.con[0][0]);
                if (s > GuardAthenaModel.inst.TotalStar)
                {
                    pass = false;
                }
                break;
            // Fails without arguments. Otherwise args[0].ToString() must equal con[0][0].
            case (int)eGuideAffType.ONE_BEFORE:
                string str = cfg.con[0][0];
                if (args.Length == 0)
                {
                    return false;
                }
                if (!str.Equals(args[0].ToString()))
                {
                    pass = false;
                }
                break;
            // Fails without arguments. Otherwise the runtime class name of args[0] must equal
            // con[0][0]; this is how view-destroy triggers identify the view.
            case (int)eGuideAffType.NO_ONE_BEFORE:
                string noOne = cfg.con[0][0];
                if (args.Length == 0)
                {
                    return false;
                }
                if (!noOne.Equals(args[0].GetType().Name))
                {
                    pass = false;
                }
                break;
            // Fails as soon as any listed role is already owned, so it passes only while none of
            // them is in the bag.
            case (int)eGuideAffType.HAVE_NO_CARD:
                for (int k = 0; k < cfg.con[0].Length; k++)
                {
                    RoleData role = BagModel.inst.GetRoleDataBySid(cfg.con[0][k]);
                    if (role != null)
                    {
                        return false;
                    }
                }
                break;
            // Fails if any listed guide stage is already finished, so it passes only while all are
            // still unfinished.
            case (int)eGuideAffType.NOT_ALREADY_ALL:
                for (int k = 0; k < cfg.con[0].Length; k++)
                {
                    if (GuideModel.inst.CheckGuideStageFinish(cfg.con[0][k]))
                    {
                        return false;
                    }
                }
                break;
            // Fails when the guide stage now running is one of those listed. With no current stage
            // it passes.
            case (int)eGuideAffType.NOT_CURRENT_ALL:
                for (int k = 0; k < cfg.con[0].Length; k++)
                {
                    if (GuideModel.inst.CurStageData != null && GuideModel.inst.CurStageData.stageId.Equals(cfg.con[0][k]))
                    {
                        return false;
                    }
                }
                break;
            // Passes only while none of the listed items is in the bag.
            case (int)eGuideAffType.NOT_HAVE_ITEM:
                for (int k = 0; k < cfg.con[0].Length; k++)
                {
                    ItemData item = BagModel.inst.GetItemBySid(cfg.con[0][k]);
                    if (item != null)
                    {
                        return false;
                    }
                }
                break;
            // Passes while the level in con[0][0] has not been passed; it flips to failing once
            // the level is cleared.
            case (int)eGuideAffType.LATEST_PASS://最近通关
                pass = !LevelModel.inst.CheckLevelPass(cfg.con[0][0]);
                break;
            // Same argument test as ONE_BEFORE: no arguments fails, otherwise args[0] text must
            // equal con[0][0].
            case (int)eGuideAffType.STRING_CHECK:
                string sCheck = cfg.con[0][0];
                if (args.Length == 0)
                {
                    return false;
                }
                if (!sCheck.Equals(args[0].ToString()))
                {
                    pass = false;
                }
                break;
            // Each row is {roleSid, minLevel}. Every role must be owned and at least that level.
            // With {"R1","10"}, an owned R1 at level 9 fails.
            case (int)eGuideAffType.ROLE_LEVEL:
                for (int k = 0; k < cfg.con.Length; k++)
                {
                    string rSid = cfg.con[k][0];
                    string lv = cfg.con[k][1];
                    RoleData role = BagModel.inst.GetRoleDataBySid(rSid);
                    if (role == null)
                    {
                        return false;
                    }
                    if (role.Lv < int.Parse(lv))
                    {
                        return false;
                    }
                }
                break;
            // Passes when LevelModel reports chapter con[0][0] as passed.
            case (int)eGuideAffType.ZHANG_PIAN_PASS:
                pass = LevelModel.inst.CheckChaperPass(cfg.con[0][0]);
                break;
            // The role Sid is in con[0][0] and the required equipment in con[1]. The role must own
            // every listed piece. Both the second con row and the role are read without checks, so
            // the config must provide them.
            case (int)eGuideAffType.EQUIPONE:
                string roleSid15 = cfg.con[0][0];
                string[] equips15 = cfg.con[1];
                RoleData role15 = BagModel.inst.GetRoleDataBySid(roleSid15);
                for (int k = 0; k < equips15.Length; k++)
                {
                    if (!role15.equips.Contains(equips15[k]))
                    {
                        pass = false;
                    }
                }
                break;
            // Passes only when the owned role count equals con[0][0] exactly.
            case (int)eGuideAffType.ROLECOUNT_EQUAL:
                string count11 = cfg.con[0][0];
                if (BagModel.inst.RoleDataList.Count != int.Parse(count11))
                {
                    pass = false;
                }
                break;
            // Passes when the owned role count is at least con[0][0]. With "3", owning 2 fails and
            // owning 3 or 4 passes.
            case (int)eGuideAffType.ROLECOUNT_EQUAL_OR_GRATER:
                string count12 = cfg.con[0][0];
                if (BagModel.inst.RoleDataList.Count < int.Parse(count12))
                {
                    pass = false;
                }
                break;
            // Every listed id must equal the last finished stage's id. With one id it passes only
            // when that stage finished last; with two different ids it always fails.
            case (int)eGuideAffType.LATEST_STAGE:
                for (int k = 0; k < cfg.con[0].Length; k++)
                {
                    if (GuideModel.inst.CurOverStageData == null || !GuideModel.inst.CurOverStageData.stageId.Equals(cfg.con[0][k]))
                    {
                        return false;
                    }
                }
                break;
            // Passes only when the current hero role index equals con[0][0].
            case (int)eGuideAffType.HEROINDEX:
                int index1 = (int)HeroRoleModel.inst.MHeroRoleIndex;
                if (index1 != int.Parse(cfg.con[0][0]))
                {
                    return false;
                }
                break;
            case (int)eGuideAffType.CAN_STOLE_PIECE_MAKEUP:
                pass = ClothModel.Inst.CheckRoleStoleIsCanMakeUp(cfg.con[0][0]);
                break;
            case (int)eGuideAffType.IS_TASK_DONE:
                pass = TaskSystemModel.s_instance.OnIsTaskDone(cfg.con[0][0]);
                break;
            // Fails if the role in con[0][0] already wears any equipment listed in con[1]; the
            // role must be owned.
            case (int)eGuideAffType.ROLEEQUIPNONEONE:
                string roleSid31 = cfg.con[0][0];
                string[] equips31 = cfg.con[1];
                RoleData role31 = BagModel.inst.GetRoleDataBySid(roleSid31);
                for (int k = 0; k < equips31.Length; k++)
                {
                    if (role31.equips.Contains(equips31[k]))
                    {
                        return false;
                    }
                }
                break;
            // Passes when the role selected in ClothModel has Sid con[0][0].
            case (int)eGuideAffType.ROLESID:  //新手引导界面中侍从标识
                string roleSid32 = cfg.con[0][0];
                pass = ClothModel.Inst.MRoleData().Sid.Equals(roleSid32);
                break;
            // Passes while the owned role in con[0][0] is at stage 1 or below.
            case (int)eGuideAffType.ROLE_SHUN_NO_ALLSTAGE001:  //侍从阶段不超过1
                string roleSid34 = cfg.con[0][0];
                RoleData role34 = BagModel.inst.GetRoleDataBySid(roleSid34);
                if (role34.Stage > 1)
                {
                    return false;
                }

                break;
            // Fails when the garrison count is above con[0][0]. With "2", counts of 0 to 2 pass
            // and 3 fails.
            case (int)eGuideTriggerType.SHARAJOSOUJYU_BUILDINGS_COUNT:  //沙罗双树守护塔数量条件检测
                int garrisonCount = int.Parse(cfg.con[0][0]);
                if (SharasojyuModel.s_instance.HasGarrisonNum > garrisonCount)
                    return false;

                break;
            // Row is {outfitSid, maxPieces}. It passes when stole data exists and its active part
            // count is at most maxPieces; missing data fails.
            case (int)eGuideAffType.CLOTH_PIECE_COUNT_LESS:  //指定装扮拼图数量少于或等于
                string cSid = cfg.con[0][0];
                int pnum = int.Parse(cfg.con[0][1]);
                StoleData sData = ClothModel.Inst.GetRoleStoleData(cSid);
                if (sData == null || sData.GetActivePartNum() > pnum)
                    return false;
                break;
            // Passes only while every skill of the role in con[0][0] is below level 2.
            case (int)eGuideAffType.ROLE_5SKILL_LESS_LV2:  //指定侍从技能等级小于2级
                RoleData role20 = BagModel.inst.GetRoleDataBySid(cfg.con[0][0]);
                for (int i = 0; i < role20.skillDatas.Length; i++)
                {
                    if (role20.skillDatas[i].Lv >= 2)
                    {
                        return false;
                    }
                }
                break;

            // Compares con[0][0] with HeroRoleModel's role config Sid in text form.
            case (int)eGuideTriggerType.IS_ROLEID_STAGEID:  //侍从章节ID
                string stageid = cfg.con[0][0];
                if (!stageid.Equals(HeroRoleModel.inst.mRoleConfigSid.ToString()))
                    return false;

                break;

            // Takes the level id from LevelModel's current level first, then from the battle
            // scene's LevelDB. An empty id fails, as does an id different from con[0][0].
            case (int)eGuideTriggerType.IS_LEVELID_STAGEID:  //侍从关卡ID
                string levelPID = string.Empty;

                if (LevelModel.inst.CurrentLevelData != null)
                {
                    levelPID = LevelModel.inst.CurrentLevelData.Id;
                }
                else if (BattleSceneManager.inst.LevelDB != null)
                {
                    levelPID = BattleSceneManager.inst.LevelDB.id;
                }


                if (string.IsNullOrEmpty(levelPID) || !cfg.con[0][0].Equals(levelPID))
                    return false;

                break;
            // Passes while the chapter award for con[0][0] has not been collected.
            case (int)eGuideTriggerType.CHAPTER_AWARD_CANGET: //开启章节宝箱
                pass = !LevelModel.inst.CheckChapterAwardGet(cfg.con[0][0]);
                break;
            case (int)eGuideTriggerType.IS_TARGETAWARD_TASK_DONE:  //某个阶段完成了则直接通过

                for (int i = 0; i < cfg.con[0].Length; i++)
                {
                    if (GuideModel.inst.CheckGuideStageFinish(cfg.con[0][i]))
                    {
                        return true;
                    }
                }

                break;
            // For a role at stage 1 or below, this passes only when every slot holds the equipment
            // configured for that stage. The config key is the role Sid followed by the stage
            // zero-filled to width 2. Higher stages fail.
            case (int)eGuideTriggerType.ROLE_EQUIP_IS_FULL: //侍从装备已装满提示
                string roleSid37 = cfg.con[0][0];
                RoleData role37 = BagModel.inst.GetRoleDataBySid(roleSid37);
                //32级之前，不能有空装备位
                if (role37.Stage <= 1)
                {
                    bool isEquiped = true;
                    RoleStageConfig roleStageFirstCfg = GameConfig.get<RoleStageConfig>(role37.Sid + Utils.getNumZeroFill(role37.Stage, 2));
                    for (int i = 0; i < roleStageFirstCfg.equips.Length; i++)
                    {
                        // An empty slot, or one holding anything other than the configured piece,
                        // ends the scan and fails the check.
                        if (string.IsNullOrEmpty(role37.equips[i]) || (!roleStageFirstCfg.equips[i].Equals(role37.equips[i])))
                        {
                            isEquiped = false;
                            break;
                        }
                    }

                    pass = isEquiped;
                }
                else
                {
                    pass = false;
                }
                break;
            // The inverse of ROLE_EQUIP_IS_FULL for stage 1 or below: it passes when at least one
            // slot is empty or differs from the stage config. Higher stages fail here too.
            case (int)eGuideTriggerType.ROLE_EQUIP_LACK: //侍从装备没装满提示
                string roleSid27 = cfg.con[0][0];
                RoleData role27 = BagModel.inst.GetRoleDataBySid(roleSid27);
                //32级之前，不能有空装备位
                if (role27.Stage <= 1)
                {
                    bool isEquiped = false;
                    RoleStageConfig roleStageFirstCfg = GameConfig.get<RoleStageConfig>(role27.Sid + Utils.getNumZeroFill(role27.Stage, 2));
                    for (int i = 0; i < roleStageFirstCfg.equips.Length; i++)
                    {
                        if (string.IsNullOrEmpty(role27.equips[i]) || (!roleStageFirstCfg.equips[i].Equals(role27.equips[i])))
                        {
                            isEquiped = true;
                            break;
                        }
                    }

                    pass = isEquiped;
                }
                else
                {
                    pass = false;
                }
                break;
            // Fails while the role's stage is 1 or below, so it passes only once the role is past
            // stage 1.
            case (int)eGuideTriggerType.ROLE_32_LV: //侍从32级了
                RoleData role28 = BagModel.inst.GetRoleDataBySid(cfg.con[0][0]);
                if (role28.Stage <= 1)
                {
                    return false;
                }
                break;
            // Fails without a target award, without its server task info, or when the reward is
            // marked taken (1). Otherwise it refreshes the task's condition state before reading
            // Done, so this check updates TaskSystemModel as a side effect.
            case (int)eGuideTriggerType.SIGN_IN_SEVEN_DAY://7天签到活动是否开启
                TargetAwardConfig target = TargetAwardViewModel.inst.GetTargetAward();

                if (target == null || target.taskInfoFromServer == null || target.taskInfoFromServer.m_gotReward == 1)
                    return false;
                else
                {
                    TaskSystemModel.s_instance.OnConditionUpdate(target.taskInfoFromServer);
                }
                if (!target.taskInfoFromServer.Done) return false;
                string[][] rewards = target.taskInfoFromServer.m_config.TaskReward;

                // The first reward row must match con[0] in both fields, id and amount, for the
                // check to pass.
                if (rewards[0][0].Equals(cfg.con[0][0]) && rewards[0][1].Equals(cfg.con[0][1]))
                    pass = true;
                else
                    pass = false;
                break;
            // Passes when LevelModel reports the level id in con[0][0] as open.
            case (int)eGuideTriggerType.LEVELOPEN_IDLEVEL:// 判断关卡是否开启
                string roleSid10 = cfg.con[0][0];
                pass = LevelModel.inst.CheckLevelOpen(roleSid10);
                break;
            // Passes when the owned role in con[0][0] can gain a star, as judged by HeroRoleModel.
            case (int)eGuideTriggerType.SHUN_CAN_UPSTAR://侍从可以升星
                string roleSid3 = cfg.con[0][0];
                RoleData role3 = BagModel.inst.GetRoleDataBySid(roleSid3);
                pass = HeroRoleModel.inst.CheckIsCanUpStar(role3);
                break;
            // Config "1" means auto-battle is expected on; anything else means off. args[0] text
            // is parsed with bool.Parse, so it must read True or False in any case. With con "1"
            // and args[0]=true, the check passes.
            case (int)eGuideTriggerType.BATTLE_ISWIPE:// 战斗是否自动战斗
                bool bBOOL = cfg.con[0][0].Equals("1");
                pass = bBOOL == bool.Parse(args[0].ToString());
                break;
            // Config "1" expects the seven-day activity to be over and anything else expects it
            // running. It passes when the expectation matches CheckOver.
            case (int)eGuideTriggerType.SEVENDAY_ISOVER:// 七日活动是否结束 1是已结束 
                bool valueBOOL = cfg.con[0][0].Equals("1");
                pass = valueBOOL == ActivitySevenDayModel.inst.CheckOver();
                break;
            case (int)eGuideTriggerType.LEARNING_TASK_IF_DONE:// 检测某个任务是否完成
                pass = TaskSystemModel.s_instance.OnIsTaskDone(cfg.con[0][0]);
                break;
            case (int)eGuideTriggerType.LEVEL_PASS_BEFORE:// 检测某个关卡是否通关
                pass = LevelModel.inst.CheckLevelPass(cfg.con[0][0]);
                break;
            // The row is {heroId, flag}. Flag "1" expects the first nebula illumination to have
            // happened for that hero; any other flag expects it not to have happened.
            case (int)eGuideTriggerType.GET_FIRST_GALAXY_AWARD:// 拿到第一次星域开启奖励
                bool isTrue = cfg.con[0][1].Equals("1");
                pass = isTrue == MicrocosmModel.inst.CheckHeroFirstNebulaIllume(cfg.con[0][0]);
                break;
            // Passes unless the outfit-piece check for {con[0][0], con[0][1]} returns HasMake.
            case (int)eGuideTriggerType.CLOTH_CHOSE_SUCCESS:// 装扮拼图尚未制作
                pass =!(ClothPieceMakeType.HasMake == ClothModel.Inst.CheckStolePiecesIsCanMakeUp(cfg.con[0][0], cfg.con[0][1]));
                break;
        }

        // Reached by every case that doesn't return early; true unless a case cleared it.
        return pass;
    }

    /// <summary>
    /// Shows a passing step. Its throwEvent rows are dispatched first, in order. A step with no
    /// bindEvent goes straight to OnGuide. Otherwise it is shown at once if GuideModel allows, or
    /// waits until its bound event fires.
    /// </summary>
    static void ShowGuide(GuideStageData stage, GuideData guide)
    {
        if (guide.throwEvent != null && guide.throwEvent.Length > 0)
        {
            for (int i = 0; i < guide.throwEvent.Length; i++)
            {
                // Each throwEvent row is {eventName} or {eventName, argument}. Only the first two
                // columns are used, and any further entries are ignored.
                string eEvent = guide.throwEvent[i][0];
                if (guide.throwEvent[i].Length > 1)
                {
                    string args = guide.throwEvent[i][1];
                    // The single argument is wrapped in a one-element string array, so the
                    // listener receives it as a string.
                    ExecuteEvent(eEvent, new string[] { args });
                }
                else
                {
                    ExecuteEvent(eEvent, null);
                }
            }
        }

        if (string.IsNullOrEmpty(guide.bindEvent))
        {
            Log.warning("~~~~~~~~ShowGuide " + stage.stageId + guide.id);
            OnGuide(stage, guide);
        }
        else
        {
            // Clearing the state cache before OnGuide gives the step a fresh state when it is
            // allowed to show immediately.
            if (GuideModel.inst.CheckGuideShow(stage.stageId + guide.id)) //指定一个引导步骤只触发一次，可以进入存档
            {
                Log.warning("~~~~~~~~CheckGuideShow " + stage.stageId + guide.id);
                GuideModel.inst.ClearGuideStateCache();
                OnGuide(stage, guide);
            }
            else
            {
                Log.warning("===============IsGuide", GuideModel.inst.IsGuide);
                // Enum.Parse is case-sensitive and throws ArgumentException when bindEvent names
                // no eEventName member.
                eEventName bindEventName = (eEventName)System.Enum.Parse(typeof(eEventName), guide.bindEvent);
                // If a step is already waiting (IsGuide) and a listener for this bound event
                // already exists, nothing more is registered, so repeated triggers don't stack
                // listeners.
                if (GuideModel.inst.IsGuide && Mcontroller.CheckHasEvent(GlobalEvent.inst, bindEventName))
                {
                    return;
                }
                // Marks a step as waiting. OnGuide resets the flag when the bound event finally
                // arrives.
                GuideModel.inst.IsGuide = true;
                Mcontroller.AddEventListenerTarget(GlobalEvent.inst, bindEventName, (args) =>
                {
                    Log.warning("~~~~~~~~CheckGuideShowElse " + stage.stageId + guide.id);
                    GuideModel.inst.ClearGuideStateCache();
                    OnGuide(stage, guide);
                }, true);
            }
        }
    }

    /// <summary>
    /// Shows a step through GuideView when guides are enabled. If the view is null or RUN_GUIDE is
    /// off, it returns after clearing IsGuide, and no state is recorded.
    /// </summary>
    static void OnGuide(GuideStageData stage, GuideData guide)
    {
        Log.warning("~~~~~~~~OnGuideMethod " + stage.stageId + guide.id);
        // Cleared first, so a pending bindEvent wait ends even when the view is missing or guides
        // are off.
        GuideModel.inst.IsGuide = false;

        Log.warning("===============OnGuide", GuideModel.inst.IsGuide);
        GuideView view = Mcontroller.GetView<GuideView>();//mGuideView有时为空 Mcontroller报错
        if (null != view)
        {
            if (GuideModel.RUN_GUIDE)
            {
                GlobalEvent.dispatch(eEventName.GuideForEnableMask, true);

                if (GuideModel.inst.CheckShowGuide(stage.stageId, guide.id))
                {
                    // Current stage and step are recorded and cached before display. Conditions
                    // such as NOT_CURRENT_ALL and LATEST_STAGE read this state on later checks.
                    GuideModel.inst.CurStageData = stage;
                    GuideModel.inst.CurGuideData = guide;
                    GuideModel.inst.AddTriggerCache(stage, guide);
                    // At a stage start, the step shows at once, or after delayTime when that is
                    // positive. Otherwise it always waits 0.35 plus delayTime; for example,
                    // delayTime 0.5 waits 0.85.
                    if (GuideModel.inst.CheckStageStart(stage.stageId, guide.id))
                    {
                        if (guide.delayTime > 0)
                        {
                            // The view instance is captured now, so the delayed call shows on this
                            // same GuideView.
                            SetTimeout.add(guide.delayTime, () =>
                            {
                                view.ShowGuide(stage, guide);
                                Log.warning("---------------SetTimeout OnGuide " + stage.stageId + guide.id);
                            }, true, true);
                        }
                        else
                        {
                            view.ShowGuide(stage, guide);
                            Log.warning("~~~~~~~~~~~~~~~~~~~OnGuideStage Start " + stage.stageId + guide.id);
                        }
                    }
                    else
                    {
                        // Every step that does not start a stage gets the fixed 0.35 extra wait on
                        // top of its own delay, even when its own delay is 0.
                        SetTimeout.add(0.35f + guide.delayTime, () =>
                        {
                            view.ShowGuide(stage, guide);
                            Log.warning("####################OnGuide Event " + stage.stageId + guide.id);
                        }, true, true);
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.GuideForEnableMask, false);
                }
            }
        }
    }

    /// <summary>
    /// Turns a configured event name into an eEventName and dispatches it globally. A null args
    /// dispatches with no arguments; otherwise the string array is passed. Enum.Parse throws when
    /// the name matches no member.
    /// </summary>
    static void ExecuteEvent(string eEvent, string[] args)
    {
        eEventName e = (eEventName)System.Enum.Parse(typeof(eEventName), eEvent);
        if (args != null)
        {
            GlobalEvent.dispatch(e, args);
        }
        else
        {
            GlobalEvent.dispatch(e);
        }
    }
}
