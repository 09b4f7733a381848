/*
 * Registers the soul box lottery view and its model with the framework, and keeps the matching
 * main-screen icon in step with that model. The constructor ties the view to its show and close
 * events and subscribes OpenSoulBoxLottery. When that event fires, the handler finds this module's
 * icon in the main UI and refreshes its red dot, its visibility and the layout of the grid that
 * holds it.
 */
using UnityEngine;

public class SoulBoxLotteryController : BaseController
{
    public SoulBoxLotteryController()
        : base(typeof(SoulBoxLotteryView), eEventName.SoulBoxLotteryShow, eEventName.SoulBoxLotteryClose)
    {
        this.SetModel<SoulBoxLotteryModel>();

        GlobalEvent.add(eEventName.OpenSoulBoxLottery, OpenSoulBoxLottery);
    }

    void OpenSoulBoxLottery(params object[] args)
    {
        // Does nothing when the main UI view is not open.
        if (Facade.getModuleView<MainUIController, MainUIView>() != null)
        {
            MainUIView _MainUIView = Facade.getModuleView<MainUIController, MainUIView>();
            for (int i = 0; i < _MainUIView.IconsList.Count; i++)
            {
                // Matches the icon by comparing the string form of its module with the model's
                // name, and the loop stops at the first match.
                if (_MainUIView.IconsList[i].Module.ToString() == "SoulBoxLotteryModel")
                {
                    _MainUIView.IconsList[i].TipsPoint.gameObject.SetActive(_MainUIView.IconsList[i].Module.GetIconShowTips() > 0);
                    _MainUIView.IconsList[i].Btn.gameObject.SetActive(_MainUIView.IconsList[i].Module.IsVisible());
                    if (_MainUIView.IconsList[i].Module.IsVisible())
                        _MainUIView.IconsList[i].Btn.transform.parent.GetComponent<UIGrid>().repositionNow = true;
                    break;
                }
            }
        }
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }

    protected override void onClose(params object[] args)
    {
        base.onClose(args);
    }
    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
}
