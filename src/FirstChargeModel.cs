/*
 * First-charge model found through Facade. It always reports zero icon tips and always reports
 * visible.
 */
using UnityEngine;

public class FirstChargeModel : BaseModel ,IIconTips{

    public static FirstChargeModel s_instance
    {
        get
        {
            return Facade.getModuleModel<FirstChargeController, FirstChargeModel>();   
        }
    }

    public int GetIconShowTips(params object[] args) {
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
}
