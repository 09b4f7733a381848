/// <summary>
/// Gets its instance from the controller's module registry. It always reports zero icon tips and is
/// always visible.
/// </summary>
public class VIPGiftGuideModel : BaseModel, IIconTips
{
    public static VIPGiftGuideModel s_instance
    {
        get { return Facade.getModuleModel<VIPGiftGuideController, VIPGiftGuideModel>(); }
    }

    public int GetIconShowTips(params object[] args)
    {
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
}
