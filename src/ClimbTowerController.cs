/// <summary>
/// Opens the climb-tower view. If the mode is not visible, it returns to the main UI after 0.1
/// seconds. Otherwise it waits for both the tower info reply and the battle scene entry before it
/// shows the view and closes the loading screen.
/// </summary>
public class ClimbTowerController : BaseController
{
    public ClimbTowerController() : base(typeof(ClimbTowerView), eEventName.ClimbTowerShow, eEventName.ClimbTowerClose)
    {
        SetModel<ClimbTowerModel>();
    }

    protected override void onPreShow(params object[] args)
    {
        if (!GetModel<ClimbTowerModel>().IsVisible())
        {
            SetTimeout.add(0.1f,()=>
            {
                GlobalEvent.dispatch(eEventName.MainUIShow);
            });
        }
        else
        {
            SyncUiEvent ev = new SyncUiEvent();

            AsyncCombiner.AsyncHandle asyncSceneLoading = ev.Combiner.CreateAsyncHandle();
            AsyncCombiner.AsyncHandle asyncGetTowerInfo = ev.Combiner.CreateAsyncHandle();
            ev.Combiner.AddCompletionCall(() =>
            {
                SetTimeout.remove(waitEnterTimeout);
                base.onPreShow(args);
                GlobalEvent.dispatch(eEventName.SceneLoadingClose);
            });
            // The completion call removes this timer; if the timer fires first, a tip is shown,
            // all views close and the scene is exited.
            SetTimeout.add(GameConfig.get<ClimbTowerCfg>("WaitTimeout").valInt, waitEnterTimeout);
            ClimbTowerNet.Inst.GetInfo(()=> asyncGetTowerInfo.Finish());
            BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, (object[] args2) => asyncSceneLoading.Finish(), true);
            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(GameConfig.get<ClimbTowerCfg>("LevelID").valStr));
        }
    }

    void waitEnterTimeout()
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WaitTimeout"));
        BaseView.closeAllView();
        BattleSceneManager.inst.ExitScene();
    }

    public enum eShowType
    {
        None,//默认的显示
        TryNextFloorEffect,//闯关成功的动效
    }
}
