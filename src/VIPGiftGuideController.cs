/// <summary>
/// Registers VIPGiftGuideView with its show and close events and attaches VIPGiftGuideModel.
/// </summary>
public class VIPGiftGuideController : BaseController
{

    public VIPGiftGuideController()
        : base(typeof(VIPGiftGuideView), 
            eEventName.VIPGiftGuideShow,
            eEventName.VIPGiftGuideClose)
    {
        SetModel<VIPGiftGuideModel>();
    }
}
