/*
 * Registers MissYarnModel for MissYarnView and passes the first value of each "active_saorigo"
 * network event to that model's tips.
 */
using System.Collections.Generic;
public class MissYarnController : BaseController
{
    public MissYarnController() : base(typeof(MissYarnView),
     eEventName.MissYarnShow, eEventName.MissYarnClose)
    {
        SetModel<MissYarnModel>();

        AddActiveSaorigo();
    }


    private void AddActiveSaorigo()
    {
        GlobalNet.addEvent("active_saorigo", (k,v)=>
        {
            // Reads the first payload value as an ErlType and adds its string.
            MissYarnModel.inst.AddToToTips(((ErlType)k.Value[0]).getValueString());
        }, false);
    }
}
