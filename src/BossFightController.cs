/*
 * Controls the boss fight main view: it binds the BossFightModel and listens for two show events
 * that differ only in whether the boss info should open. It also listens for every view show and
 * close to hide or restore the main view's effects around Window-type views. onShow waits for the
 * network's init reply before calling base.onShow, then fills the model and view. It finishes the
 * async handle last, so the show event's combiner waits for the data. Dispose removes each
 * listener the constructor added.
 */
using System.Collections.Generic;

public class BossFightController : BaseController
{
    /// <summary>
    /// Set by the show-event handlers and read inside onShow's network callback, so the callback
    /// uses whichever value was set last.
    /// </summary>
    private bool mIsShowBossInfo = false; 

    public BossFightController()
        : base(typeof(BossFightMainView),
                eEventName.BossFightViewShow, eEventName.BossFightViewClose)
    {
        SetModel<BossFightModel>();

        BattleSceneManager.inst.AddEvent(BattleSystem.BattleDef.eEvent.OVER, OnGameOver);
        GlobalEvent.add(eEventName.BossFightViewShow, OnBossFightViewShow);
        GlobalEvent.add(eEventName.BossFightInfoViewShow, OnBossFightInfoViewShow);

        GlobalEvent.add(eEventName.ViewShow, HideEffect);
        GlobalEvent.add(eEventName.ViewClose, ShowEffect);
    }

    private void HideEffect(params object[] args)
    {
        // The view is unwrapped from the event args. Only Window-type views affect the effects,
        // and nothing happens while the main view does not exist.
        BaseView baseView = SyncUiEvent.GetArgs(args)[0] as BaseView;
        if (baseView.ViewInfo.ViewType == eViewType.Window)
        {
            BossFightMainView tBossFightMainView = GetView<BossFightMainView>();
            if (null != tBossFightMainView)
            {
                tBossFightMainView.HideEffect();
            }
        }
    }

    private void ShowEffect(params object[] args)
    {
        BaseView baseView = SyncUiEvent.GetArgs(args)[0] as BaseView;
        if (baseView.ViewInfo.ViewType == eViewType.Window)
        {
            BossFightMainView tBossFightMainView = GetView<BossFightMainView>();
            if (null != tBossFightMainView)
            {
                tBossFightMainView.ShowEffect();
            }
        }
    }

    private void OnGameOver(params object[] pars)
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.BOSSFIGHT)
        {
            if (Utils.ObjToInt(pars[0]) == 1)
            {
            }
        }
    }
    private void OnBossFightViewShow(params object[] args)
    {
        mIsShowBossInfo = false;
        onPreShow(args);
    }

    private void OnBossFightInfoViewShow(params object[] args)
    {
        mIsShowBossInfo = true;
        onPreShow(args);
    }

    public override void Dispose()
    {
        base.Dispose();
        BattleSceneManager.inst.RemoveEvent(BattleSystem.BattleDef.eEvent.OVER, OnGameOver);
        GlobalEvent.remove(eEventName.BossFightViewShow, OnBossFightViewShow);
        GlobalEvent.remove(eEventName.BossFightInfoViewShow, OnBossFightInfoViewShow);
        GlobalEvent.remove(eEventName.ViewShow, HideEffect);
        GlobalEvent.remove(eEventName.ViewClose, ShowEffect);
    }

    protected override void onShow(params object[] args)
    {
        var myEvent = SyncUiEvent.Get(args);
        AsyncCombiner.AsyncHandle handle = myEvent.Combiner.CreateAsyncHandle();
        // base.onShow runs inside the reply callback, so the view only shows once both values
        // arrive. The old fought-boss list instance is cleared before its reference is replaced
        // with the reply's list.
        getNet<BossFightNet>().RequestBossFightInitInfo(new CallBack<object, object>((object leftTimes, object fightBossList) =>
        {
            base.onShow(args);
            GetModel<BossFightModel>().HasFightBossList.Clear();
            GetModel<BossFightModel>().HasFightBossList = (List<string>)fightBossList;
            GetModel<BossFightModel>().LeftChallegeTimes = Utils.ObjToInt(leftTimes);
            GetView<BossFightMainView>().FreshFightLeftTimes();
            GetView<BossFightMainView>().InitBossFightMainView(mIsShowBossInfo);
            if (handle != null)
            {
                handle.Finish();
            }
        }));
    }
}
