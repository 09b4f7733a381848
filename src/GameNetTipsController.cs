/// <summary>
/// Registers GameNetTipsView with the base controller and runs onPreShow immediately when InitIndex
/// is -1, otherwise once GameInitComplete fires.
/// </summary>
public class GameNetTipsController : BaseController
{
    public static bool IsGameNetTips = false;

    public GameNetTipsController() : base(typeof(GameNetTipsView))
    {
        if (MainGame.inst.InitIndex == -1)
            onPreShow();
        else
            MainGame.inst.AddEvent(eMainGameEvent.GameInitComplete, onInitComplete, true, false);
    }
    private void onInitComplete(params object[] args)
    {
        onPreShow();
    }
    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
}
