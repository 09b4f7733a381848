/// <summary>
/// Drives the user title bar view from global events and keeps its data listeners tied to the
/// view's lifetime. The constructor registers the view type with its show and close events and
/// binds it to UserInfoModel. It also subscribes to three events: user-info init completion, which
/// calls InitData, and any view being shown or closed, which opens or closes the title bar.
/// InitData fills the view and adds the data listeners, and onClose removes them. onShow calls
/// InitData only once the user has a positive level.
/// </summary>
public class UserTitleController : BaseController {

    public UserTitleController()
        : base(typeof(UserTitleView), eEventName.UserTitleShow, eEventName.UserTitleClose){
            SetModel<UserInfoModel>();

            GlobalEvent.add(eEventName.UserInfoInitComplete, InitData, true);
            GlobalEvent.add(eEventName.ViewShow, SetActive);
            GlobalEvent.add(eEventName.ViewClose, SetDisActive);
    }

    protected override void onClose(params object[] args)
    {
        base.onClose(args);
        GlobalEvent.remove(eEventName.UserBaseDataRefresh, OnRefreshData);
        GlobalEvent.remove(eEventName.ShowFistReChargeBtn, OnShowFirstReChargeBtn);
        GlobalEvent.remove(eEventName.CloseFirstReChargeBtn, OnCloseFirstReChargeBtn);
    }

    private void OnShowFirstReChargeBtn(object[] args)
    {
        // Both first-recharge button events become one FirstReChargedRefresh event, with true for
        // show and false for close.
        GlobalEvent.dispatch(eEventName.FirstReChargedRefresh, true);
    }

    private void OnCloseFirstReChargeBtn(object[] args)
    {
        GlobalEvent.dispatch(eEventName.FirstReChargedRefresh, false);
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }

    private void SetActive(params object[] args)
    {
        // Events with no payload are ignored; otherwise the first argument is cast to BaseView.
        if (args.Length == 0) return;

        object arg = args[0];

        BaseView view = (BaseView)arg;
        if (null != view && view.ShowEvent != null)
        {
            // Only the main UI's show event opens the title bar; any other view showing leaves it
            // alone.
            if ((eEventName)view.ShowEvent == eEventName.MainUIShow)
            {
                GlobalEvent.dispatch(eEventName.UserTitleShow);
            }
        }
    }


    private void SetDisActive(params object[] args)
    {
        // The title bar stays open while "MainUIView" is still in showViewDic, so closing another
        // view over the main UI does not close it.
        if (BaseView.showViewDic.ContainsKey("MainUIView")) return;
        GlobalEvent.dispatch(eEventName.UserTitleClose, args);
    }

    protected override void onShow(params object[] args) {
        base.onShow(args);
        // At level 0 nothing is filled here; the UserInfoInitComplete subscription in the
        // constructor calls InitData once init completes.
        if (UserInfoModel.inst.Lv > 0)
        {
            InitData();
        }
    }

    private void OnRefreshData(params object[] args)
    {
        UserTitleView titleview = this.GetView<UserTitleView>();
        if (null != titleview) {
            this.GetView<UserTitleView>().InitTitleData();
        }
    }

    private void InitData(params object[] args)
    {
        UserTitleView titleview = this.GetView<UserTitleView>();
        if (null != titleview) {
            titleview.InitTitleData();
        }

        // These three listeners are removed in onClose, so they only live from InitData until the
        // view closes.
        GlobalEvent.add(eEventName.UserBaseDataRefresh, OnRefreshData);// 监听基础数据的刷新
        GlobalEvent.add(eEventName.ShowFistReChargeBtn, OnShowFirstReChargeBtn);// 首冲奖励开启
        GlobalEvent.add(eEventName.CloseFirstReChargeBtn, OnCloseFirstReChargeBtn);// 首冲奖励关闭
    }
}
