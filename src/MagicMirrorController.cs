/// <summary>
/// Registers MagicMirrorView with its show and close events and attaches a MagicMirrorModel on
/// construction.
/// </summary>
public class MagicMirrorController : BaseController
{
    public MagicMirrorController() : base(typeof(MagicMirrorView)
                                        , eEventName.MagicMirrorShow
                                        , eEventName.MagicMirrorClose) 
    {
        SetModel<MagicMirrorModel>();
    }
}
