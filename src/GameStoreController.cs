///<summary>
///商店标签页控制器
///</summary>
public class GameStoreController : BaseController
{
    /// <summary>
    /// Opens GameStoreView on StoreNormalShow, and calls OnAnotherDay on the store model each time
    /// TimeToFiveClock fires.
    /// </summary>
    public GameStoreController() : base(typeof(GameStoreView), eEventName.StoreNormalShow, eEventName.StoreNormalClose)
    {
        SetModel<GameStoreModel>();
        //时间控制更新
        GlobalEvent.add(eEventName.TimeToFiveClock, onTimeToFiveClock, false);
    }

    private void onTimeToFiveClock(params object[] args)
    {
        GameStoreModel.inst.OnAnotherDay();
    }

    //重写打开方法
    protected override void onPreShow(params object[] args)
    {
        // With no arguments the normal store opens. A first argument that is not a StoreType
        // leaves CurrentStoreType unchanged. The original args, not param, are passed to
        // base.onPreShow.
        object[] param = SyncUiEvent.GetArgs(args);
        if(param.Length==0)
        {
            Log.warning("未指定打开商店类型，默认显示普通商店");
            param=new object[]{ StoreType.Normal };
        }

        if(param[0] is StoreType)
        {
            //设置当前界面显示状态
            GameStoreModel.inst.CurrentStoreType = (StoreType)param[0];
        }

        GameStoreModel.inst.isOpenCommonStore = true;

        //执行原始函数，打开界面
        base.onPreShow(args);
    }
}
