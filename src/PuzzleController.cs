/// <summary>
/// Registers the puzzle view and model under their show and close events, and turns each
/// ARCGameGetInfo event into a PuzzleRefreshActivity dispatch.
/// </summary>
public class PuzzleController : BaseController 
{
	public PuzzleController():base(typeof(PuzzleView), eEventName.PuzzleShow, eEventName.PuzzleClose)
	{
        SetModel<PuzzleModel>();
        GlobalEvent.add(eEventName.ARCGameGetInfo, OnReceiveGetInfo);
	}

    void OnReceiveGetInfo(object[] args)
    {
        GlobalEvent.dispatch(eEventName.PuzzleRefreshActivity);
    }
}
