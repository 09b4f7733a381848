/// <summary>
/// Registers HelperView with its show and close events and its model. Before each show it sets
/// HelperModel.inst.IsFromBattle from the first argument cast to bool, or false when there are no
/// arguments. When the args carry a SyncUiEvent, that read waits until the event's combiner
/// completes and uses the event's own Args, while base.onPreShow still runs at once.
/// </summary>
public class HelperController : BaseController
{
	public HelperController()
		: base(
                typeof(HelperView),
                eEventName.HelperShow,
                eEventName.HelperClose
        )
	{
        SetModel<HelperModel>();
	}

    protected override void onPreShow(params object[] args)
    {
        object[] _args = null;
        SyncUiEvent syncUiEvent = SyncUiEvent.Get(args);
        if (syncUiEvent != null)
        {
            AsyncCombiner c = syncUiEvent.Combiner;
            c.AddCompletionCall(() =>
            {
                _args = syncUiEvent.Args;
                if (_args != null && _args.Length != 0)
                {
                    HelperModel.inst.IsFromBattle = (bool)_args[0];
                }
                else
                {
                    HelperModel.inst.IsFromBattle = false;
                }
            });
        }
        else
        {
            _args = args;
            if (_args != null && _args.Length != 0)
            {
                HelperModel.inst.IsFromBattle = (bool)_args[0];
            }
            else
            {
                HelperModel.inst.IsFromBattle = false;
            }
        }
        base.onPreShow(args);
    }
}
