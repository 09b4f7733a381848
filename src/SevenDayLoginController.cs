
/// <summary>
/// Shows the seven-day login view, and first fetches fresh login info when the view opens during
/// hour 5 and no fetch has happened yet that day.
/// </summary>
public class SevenDayLoginController : BaseController
{
    // Calendar day of the last 5 o'clock fetch.
    private System.DateTime refreshDate;

    public SevenDayLoginController()
        : base(typeof (SevenDayLoginView), eEventName.SevendayLoginShow, eEventName.SevendayLoginClose)
    {
        SetModel<SevenDayLoginModel>();
    }

    protected override void onPreShow(params object[] args)
    {
        // For example, a first open at 05:10 fetches, reopening at 05:30 the same day does not,
        // and an open at 06:00 or later clears the flag without fetching. refreshDate starts at
        // DateTime.MinValue, so the first open never matches it.
        if (!SevenDayLoginModel.inst.FiveClockRefresh || STime.getNowDateTime(0).Date != refreshDate)
        {
            if (STime.getNowDateTime(0).Hour == 5)
            {
                GameNetBase.getNet<SevenDayLoginNet>().GetInfo(() =>
                {
                    SevenDayLoginModel.inst.FiveClockRefresh = true;
                    refreshDate = STime.getNowDateTime(0).Date;
                    base.onPreShow(args);
                });
            }
            else
            {
                base.onPreShow(args);
            }
        }
        else
        {
            if (STime.getNowDateTime(0).Hour > 5)
                SevenDayLoginModel.inst.FiveClockRefresh = false;
            base.onPreShow(args);
        }
    }
}
