/*
 * Controller tying TrialView to the TrialShow/TrialClose events and TrialModel, and forwarding
 * TrialChangePosByIndex events to the view's ChangeBtns.
 */
using UnityEngine;

public class TrialController : BaseController {


    public TrialController() :
        base(typeof(TrialView), eEventName.TrialShow, eEventName.TrialClose)
    {
        // 模块数据类声明
        SetModel<TrialModel>();
        GlobalEvent.add(eEventName.TrialChangePosByIndex, ChangeBtnsPos, false);
    }
    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }

    private void ChangeBtnsPos(params object[] args)
    {
        if (args == null || args.Length <= 0) return;

        // args[0] must be a boxed int for this unboxing cast; the index reaches ChangeBtns only
        // while a TrialView instance exists.
        int index = (int)args[0];
        if (GetView<TrialView>())
            GetView<TrialView>().ChangeBtns(index);
    }

 
}
