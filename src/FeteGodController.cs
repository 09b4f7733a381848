/// <summary>
/// Routes global events to FeteGodView. The constructor registers the view type with its show and
/// close events, attaches FeteGodModel and subscribes the refresh handler for the controller's
/// whole life. The four temple and pendant handlers are subscribed in onPreShow and, like the
/// refresh handler, removed only in Dispose. Each handler fetches the view and forwards the event's
/// arguments, cast to the data type the view method takes.
/// </summary>
public class FeteGodController : BaseController {
    public FeteGodController() : base(typeof(FeteGodView), eEventName.FeteGodViewShow, eEventName.FeteGodViewClose) {
        this.SetModel<FeteGodModel>();

        GlobalEvent.add(eEventName.FeteGodViewRefresh, OnRefresh);
    }

    protected override void onPreShow(params object[] args) {
        base.onPreShow(args);
        AddEvents();
    }

    public override void Dispose() {
        base.Dispose();
              RemoveEvents();
        GlobalEvent.remove(eEventName.FeteGodViewRefresh, OnRefresh);
    }

    private void AddEvents()
    {
        GlobalEvent.add(eEventName.FeteTempleWidgetsShow, OnTempleWidgetsShow);
        GlobalEvent.add(eEventName.FeteTempleWidgetsRefresh, OnTempleWidgetsRefresh);
        GlobalEvent.add(eEventName.FeteStatuePendantWidgetsShow, OnStatuePendantWidgetsShow);
        GlobalEvent.add(eEventName.FeteStatuePendantWidgetsRefresh, OnStatuePendantWidgetsRefresh);
    }

    private void RemoveEvents()
    {        
        GlobalEvent.remove(eEventName.FeteTempleWidgetsShow, OnTempleWidgetsShow);
        GlobalEvent.remove(eEventName.FeteTempleWidgetsRefresh, OnTempleWidgetsRefresh);
        GlobalEvent.remove(eEventName.FeteStatuePendantWidgetsShow, OnStatuePendantWidgetsShow);
        GlobalEvent.remove(eEventName.FeteStatuePendantWidgetsRefresh, OnStatuePendantWidgetsRefresh);
    }

    private void OnRefresh(params object[] args) 
    {
        GetView<FeteGodView>().OnRefresh();
    }

    private void OnTempleWidgetsShow(params object[] args)
    {
        GetView<FeteGodView>().OnTempleWidgetsShow((FeteTempleData)args[0]);
    }

    private void OnTempleWidgetsRefresh(params object[] args)
    {
        GetView<FeteGodView>().OnTempleWidgetsRefresh((FeteTempleData)args[0]);
    }

    private void OnStatuePendantWidgetsShow(params object[] args)
    {
        // Dispatchers of the pendant events must pass the FeteStatueData first and then a second
        // argument; a missing or null second argument throws here, and a wrong first type fails
        // the cast.
        GetView<FeteGodView>().OnStatuePendantWidgetsShow((FeteStatueData)args[0], args[1].ToString());
    }

    private void OnStatuePendantWidgetsRefresh(params object[] args)
    {
        GetView<FeteGodView>().OnStatuePendantWidgetsRefresh((FeteStatueData)args[0], args[1].ToString());
    }
}
