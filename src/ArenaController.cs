/*
 * Wires arena UI requests to the server and back. The constructor subscribes to global events, and
 * each handler sends a request through ArenaNet. In the callback, each handler dispatches a
 * matching "Done" event that carries the server result. Opponent details and guard role lists come
 * from ArenaModel.Inst, so the model must be filled before those events fire. Showing the view is
 * gated twice: first by the Arena function-open check in onPreShow, then by a successful
 * GetArenaInfo fetch before the base show runs.
 */
using UnityEngine;
using BattleSystem;

public class ArenaController : BaseController
{
    public ArenaController()
        : base(typeof(ArenaUIView), eEventName.ArenaViewShow, eEventName.ArenaViewClose)
    {
        SetModel<ArenaModel>();

        // Each subscription maps one UI request event to a handler below, and each handler answers
        // with the matching ...Done event once the server responds.
        GlobalEvent.add(eEventName.ArenaChangeOppoent, GetOtherOppoent, false);
        GlobalEvent.add(eEventName.ArenaAddChallengeTimes, GetChallengeTimes, false);
        GlobalEvent.add(eEventName.ArenaResetWaitChallengeTime, RequestRestWaitChallengeTime, false);
        GlobalEvent.add(eEventName.ArenaSetTeam, SetArenaTeam, false);
        GlobalEvent.add(eEventName.ArenaGetBattleReport, GetBattleReport, false);
        GlobalEvent.add(eEventName.ArenaGetDefenceTeam, GetArenaDefenceTeam, false);
        GlobalEvent.add(eEventName.ArenaGetPointsReward, GetPointsReward, false);
        GlobalEvent.add(eEventName.ArenaGetFightData, GetFightData, false);
    }

    private void GetFightData(params object[] pars)
    {
        // Needs at least three arguments in pars, because pars[0..2] are read without a length
        // check. The opponent name, style and level are taken from the model at call time, so they
        // must already be set for the chosen opponent. The attack guard roles are joined by
        // GameUtils.ListToStr with a comma separator.
        getNet<ArenaNet>().GetArenaFightData(pars[0].ToString(),
                                            pars[1].ToString(),
                                            pars[2].ToString(), ArenaModel.Inst.currentFightOppoentName, ArenaModel.Inst.currentFightOppoentStyle, ArenaModel.Inst.m_currentFightOpponetLevel,
                                            new CallBack<object>((obj) =>
                                                {
                                                    // startFight is set before the Done event is
                                                    // dispatched, so listeners already see the flag as
                                                    // true.
                                                    ArenaModel.Inst.startFight = true;
                                                    GlobalEvent.dispatch(eEventName.ArenaGetFightDataDone, obj);
                                                }),
                                                GameUtils.ListToStr<string>(ArenaModel.Inst.AttackGuardRoles, ",","0",3));
    }

    private void GetPointsRewardInfo(params object [] pars)
    {
    }

    private void GetPointsReward(params object[] pars)
    {
        // pars[0] is read with "as string", so a non-string argument becomes null. The Done event
        // carries that same pars[0] rather than the server result, and it fires only when the
        // callback value is true. The cast throws if that value is not a bool.
        getNet<ArenaNet>().GetArenaPointsReward(pars[0] as string,
                      new CallBack<object>((obj) =>
                      {
                          if ((bool)obj)
                          {
                              GlobalEvent.dispatch(eEventName.ArenaGetPointsRewardDone, pars[0]);
                          }
                      }
                      ));
    }

    private void GetBattleReport(params object[] pars)
    {
        getNet<ArenaNet>().GetArenaBattleReport(
                         new CallBack<object>((obj) =>
                         {
                             GlobalEvent.dispatch(eEventName.ArenaGetBattleReportDone,obj);
                         })
                        );
    }

    private void RequestRestWaitChallengeTime(params object[] pars)
    {
        getNet<ArenaNet>().RequestResetChallengeLeftTime(
                    new CallBack<object>((obj) =>
                    {
                        GlobalEvent.dispatch(eEventName.ArenaResetWaitChallengeTimeDone,obj);
                    })
            );
    }

    private void GetChallengeTimes(params object[] pars)
    {
        getNet<ArenaNet>().RequestAddArenaChallengeTimes(
                                   new CallBack<object>((obj) =>
                                   {
                                       // A non-bool result and a true result both raise the Done
                                       // event. A false result raises no event and shows the
                                       // view's hint popup instead.
                                       if (obj is bool)
                                       {
                                           if ((bool)obj)
                                           {
                                               GlobalEvent.dispatch(eEventName.ArenaAddChallengeTimesDone, obj);
                                           }
                                           else
                                           {
                                               BaseView.getView<ArenaUIView>().ShowHint();
                                           }
                                       }
                                       else
                                       {
                                           GlobalEvent.dispatch(eEventName.ArenaAddChallengeTimesDone, obj);
                                       }
                                   })
        );
    }

    private void GetArenaDefenceTeam(params object[] pars)
    {
        getNet<ArenaNet>().RequestGetDefenceTeam(
                new CallBack<object>((obj) =>
                {
                    // Two requests run in sequence: the defence team first, then the points-reward
                    // info. The Done event carries the outer team result obj and ignores _obj, so
                    // listeners get the team only after the reward info has returned.
                    CallBack<object> callback = new CallBack<object>((_obj) =>
                    {
                        GlobalEvent.dispatch(eEventName.ArenaGetDefenceTeamDone, obj);
                    });

                    GameNetBase.getNet<ArenaNet>().GetArenaPointsRewardInfo(
                        callback
                     );
                }));
    }

    private void SetArenaTeam(params object[] pars)
    {
        // pars[0] is sent as text together with the defence guard roles from the model, which are
        // joined the same way as the attack roles in GetFightData.
        getNet<ArenaNet>().SetArenaTeam(pars[0].ToString(),
                                       GameUtils.ListToStr<string>(ArenaModel.Inst.DefineceGuardFighterRoles, ",","0",3), new CallBack<object>((obj) =>
                                       {
                                           GlobalEvent.dispatch(eEventName.ArenaSetTeamDone, obj);
                                       }));
    }

    private void GetOtherOppoent(params object[] pars)
    {
        getNet<ArenaNet>().RequestChangeArenaOpponents(
            new CallBack<object>((obj) =>
                {
                    GlobalEvent.dispatch(eEventName.ArenaChangeOppoentDone, obj);
                }));
    }

    protected override void onPreShow(params object[] args)
    {
        BaseView.LockUI("ArenaController -> onPreShow", false, "", 0f);

        // Captures args so the async callback can forward the original arguments to djy.
        var _args = args;
        FunOpenData Data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Arena, false, null, null);
        // A null Data counts as open. Only an explicit false Flag shows the tip, and in that case
        // base.onPreShow is never reached, so the view does not open.
        if (Data != null && !Data.Flag)
        {
          GlobalEvent.dispatch(eEventName.SmallTipsShow, Data.TipStr, Vector3.zero);
        }
        else
        {
            // When a SyncUiEvent comes with the args, a handle from its combiner makes that
            // combiner wait for the arena info. Finish is called even when obj is null, so the
            // combiner still completes after a failed fetch.
            SyncUiEvent uiEvent = SyncUiEvent.Get(args);
            if (uiEvent != null)
            {
                AsyncCombiner.AsyncHandle asyncHandle = uiEvent.Combiner.CreateAsyncHandle();
                getNet<ArenaNet>().GetArenaInfo(new CallBack<object>((obj) =>
                {
                    // A null result skips djy, so the view is not shown.
                    if (obj != null)
                    {
                        djy(_args);
                    }
                    asyncHandle.Finish();
                }));
            }
            else
            {
                getNet<ArenaNet>().GetArenaInfo(new CallBack<object>((obj) =>
                {
                    if (obj != null)
                    {
                        djy(_args);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Forwards the arguments to base.onPreShow; the GetArenaInfo callbacks reach the base show
    /// through this method.
    /// </summary>
    private void djy(object[] args)
    {
        base.onPreShow(args);
    }
}
