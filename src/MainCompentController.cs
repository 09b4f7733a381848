/// <summary>
/// Controller for the main component UI: it binds MainCompentView to its show and close events,
/// installs MainCompentModel, and before showing copies box size, state and open type from a
/// MainBoxShow argument into the model.
/// </summary>
public class MainCompentController : BaseController  
{

    public MainCompentController():base(typeof(MainCompentView),eEventName.MainCompentUIShow,eEventName.MainCompentUIClose)
    {
        SetModel<MainCompentModel>();
    }

    protected override void onPreShow(params object[] args)
    {   
        if (args != null && args.Length > 0)
        {
            if (args[0] is MainBoxShow)
            {
                MainBoxShow box = (MainBoxShow)args[0];
                MainCompentModel.inst.BoxSize = box.size;
                MainCompentModel.inst.BoxState = box.state;
                MainCompentModel.inst.BoxOpenType = box.openType;
            }
            else if (args[0] is SyncUiEvent)
            {
                // A MainBoxShow can also arrive wrapped as the first argument of a SyncUiEvent;
                // this branch unwraps it and copies the same three values.
                if (((SyncUiEvent)args[0]).Args != null && ((SyncUiEvent)args[0]).Args.Length > 0)
                {
                    if (((SyncUiEvent)args[0]).Args[0] is MainBoxShow)
                    {
                        MainBoxShow box = (MainBoxShow)((SyncUiEvent)args[0]).Args[0];
                        MainCompentModel.inst.BoxSize = box.size;
                        MainCompentModel.inst.BoxState = box.state;
                        MainCompentModel.inst.BoxOpenType = box.openType;
                    }
                }
            }
        }
        base.onPreShow(args);
    }
}
