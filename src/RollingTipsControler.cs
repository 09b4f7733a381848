
/// <summary>
/// Ties RollingTipsView to its show and close events and creates RollingTipsModel. On InitData it
/// starts RollingTipsNet. Each AddRollingTip event stores args[0] in the model and, if the view
/// exists, asks it for the next tip.
/// </summary>
public class RollingTipsControler : BaseController
{
    public RollingTipsControler()
        : base(typeof(RollingTipsView), eEventName.RollingTipsShow, eEventName.RollingTipsClose)
    {
        SetModel<RollingTipsModel>();
        GlobalEvent.add(eEventName.InitData, RollingTipInit);
        GlobalEvent.add(eEventName.AddRollingTip, AddRollingTip);
    }

    void RollingTipInit(params object[] args)
    {
        getNet<RollingTipsNet>().OnReciveNewTip();
        getNet<RollingTipsNet>().InitTeachData();
    }
    void AddRollingTip(params object[] args)
    {
        RollingTipsModel.inst.AddTip((RollingTipData)args[0]);
        if (null != view)
            ((RollingTipsView)(object)view).nexttip();
    }
}
