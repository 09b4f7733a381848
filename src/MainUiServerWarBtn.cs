/*
 * Main-screen entry button for the server war mode, built on BattleGroundBtnBase. It caches
 * ServerWarModel on Awake, picks the state sprite from the model's current state and reports the
 * model's red point. On a level change, if the function is open and the model has no network data
 * yet, it fetches server war info and then dispatches a red-point update. A click refreshes the
 * info, then logs into the center and switches screens, opens the match screen, or shows a tip.
 */
using UnityEngine;

public class MainUiServerWarBtn : BattleGroundBtnBase
{
    private ServerWarModel mModel;

    protected override void Awake()
    {
        base.Awake();
        mModel = ServerWarModel.inst;
    }

    protected override FunOpenData CheckFunOpen()
    {
        return FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ServerWar);
    }

    protected override string GetStateSpriteName()
    {
        switch (mModel.currentState)
        {
            case ServerWarModel.StateType.enterFor:
                return base.GetStateSpriteNameBy(1);
            case ServerWarModel.StateType.makeWar:
                return base.GetStateSpriteNameBy(2);
            case ServerWarModel.StateType.none:
                return base.GetStateSpriteNameBy(5);
        }
        // States other than these three get no sprite name.
        return string.Empty;
    }

    public override bool GetRedPoint()
    {
        return mModel.CheckRedPoint();
    }

    public override void UserLvChangeOpenFunction()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ServerWar)){
            if (!mModel.isNetInitOk){
                GameNetBase.getNet<ServerWarNet>().GetInfo(delegate{
                    GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint, 6);
                });
            }
        }
    }

    /// <summary>
    /// Blocks repeated center logins while one is in progress; the center-info callback or a 5 s
    /// timeout clears it.
    /// </summary>
    private bool mLoaginCenter = false;

    public override void OnClickCallBack(GameObject go)
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ServerWar)){
            GameNetBase.getNet<ServerWarNet>().GetInfo(delegate{
                if (mModel.currentState == ServerWarModel.StateType.makeWar && mModel.isMatchOk 
                    && mModel.isGotoMainBattle){//在进入比赛阶段
                    if (mLoaginCenter) return;
                    mLoaginCenter = true;
                    ServerWarNet net = GameNetBase.getNet<ServerWarNet>();
                    net.LoginCenter(0, delegate{
                        net.GetCenterInfo(delegate{
                            mLoaginCenter = false;
                            // One SyncUiEvent goes to both the server war show and the main UI
                            // close, so MainUIController.onClose defers its close to that event's
                            // combiner.
                            SyncUiEvent event2 = new SyncUiEvent();
                            GlobalEvent.dispatch(eEventName.ServerWarShow, new object[]{event2});
                            GlobalEvent.dispatch(eEventName.MainUIClose, new object[]{event2});
                            event2.TryFinish();
                        });
                    });
                    SetTimeout.add(5, () => {
                        // The Unity object check skips the reset if the button has been destroyed.
                        if (this){
                            mLoaginCenter = false;
                        }
                    });
                }
                else{
                    if (mModel.currentState != ServerWarModel.StateType.none){
                        SyncUiEvent event3 = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.ServerWarMatchShow, new object[]{event3});
                        GlobalEvent.dispatch(eEventName.MainUIClose, new object[]{event3});
                        event3.TryFinish();
                    }
                    else{
                        // The tip is filled with the month, day and hour of stateOver.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]{Lang.get("serverWar_enterFor_not_open", new object[]{ ServerWarModel.inst.stateOver.Month.ToString(),
                                                                                                                                        ServerWarModel.inst.stateOver.Day.ToString(),
                                                                                                                                        ServerWarModel.inst.stateOver.Hour.ToString()})});
                    }
                }
            });
        }
        else {
            // When the function is not open, the click only shows a tip.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]{Lang.get("serverWar_tips_31"), Vector3.zero });
        }
        
    }
}
