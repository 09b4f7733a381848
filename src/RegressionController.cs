
/// <summary>
/// Binds RegressionView to its show and close events, installs RegressionModel and listens for
/// server pushes. On a send_regression message whose action is cash_ok, one per-day array feeds two
/// activities found in RegressionModel: the daily recharge buy list and the cumulative recharge
/// total. An update event is dispatched for each activity that is present, and then the model's
/// claimable state is refreshed. The five o'clock time event only dispatches RegressionActRefresh
/// so that listeners reload.
/// </summary>
public class RegressionController : BaseController
{

    public RegressionController()
        : base(typeof(RegressionView), eEventName.RegressionShow, eEventName.RegressionClose)
    {
        this.SetModel<RegressionModel>();
        ReceiveGlobalInfo();
        GlobalEvent.add(eEventName.TimeToFiveClock, OnRefreshData);
	}

    /// <summary>
    /// 监听服务器数据返回
    /// </summary>
    public void ReceiveGlobalInfo()
    {
        // Registered once, from the constructor. Messages whose first element is not cash_ok are
        // ignored.
        GlobalNet.addEvent("send_regression", (msg, conn) =>
        {
            // Element 0 of the array is the action name. For cash_ok, element 1 is a list of
            // per-day pairs, and the code reads each pair's first value as a day.
            ErlArray array = msg.getValue("msg") as ErlArray;
            string actname = array.Value[0].getValueString();
            RegressionData redata = null;
            RegressionData tedata = null;
            switch (actname)
            {
                case "cash_ok":
                    RegressionModel.inst.RegressionDatas.TryGetValue("active_day_cash", out redata);
                    if (redata != null)
                    {
                        RegressionEveryData data = redata.Obj as RegressionEveryData;
                        // The list is cleared first so that the server's list replaces the local
                        // buy data instead of being appended to it.
                        data.buyData.Clear();
                        ErlArray dayArray_ = array.Value[1] as ErlArray;
                        for (int i = 0; i < dayArray_.Value.Length;)
                        {
                            ErlArray eachArr = dayArray_.Value[i] as ErlArray;
                            int day = (eachArr.Value[0] as ErlInt).Value;
                            int sid = (eachArr.Value[1] as ErlInt).Value;
                            // The entry's 1-based position and its second value are passed in, and
                            // SaveMaxBuyDay is given the entry's own day.
                            if (data.AddToBuyDataList(i + 1, sid))
                            {
                                i++;
                            }
                            data.SaveMaxBuyDay(day);
                        }
                        GlobalEvent.dispatch(eEventName.RegressionRechargeUpdate, redata);
                    }
                

                    RegressionModel.inst.RegressionDatas.TryGetValue("active_total_cash", out tedata);
                    if (tedata != null)
                    {
                        RegressionTotalCashData data = tedata.Obj as RegressionTotalCashData;
                        ErlArray dayArray_ = array.Value[1] as ErlArray;
                        // Sums the second value of every entry. For example, entries [1,30] and
                        // [2,68] give 98, and every tier receives that same total.
                        int currentCash_ = 0;
                        for (int i = 0; i < dayArray_.Value.Length; i++)
                        {
                            ErlArray eachArr = dayArray_.Value[i] as ErlArray;
                            int cash = (eachArr.Value[1] as ErlInt).Value;
                            currentCash_ += cash;
                        }
                        for (int i = 0; i < data.TotalCashDatas.Count; i++)
                        {
                            data.TotalCashDatas[i].currentCash = currentCash_;
                        }
                        GlobalEvent.dispatch(eEventName.RegressionTotalCashUpdate, tedata);
                    }
                    // Runs after both blocks, whether or not either activity was found in the
                    // model.
                    RegressionModel.inst.RefreshRegressionDataGet(false);
                    break;
                default:
                    break;
            }
        });
    }


    /// <summary>
    /// Relays the daily reset tick as a regression refresh event.
    /// </summary>
    private void OnRefreshData(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.RegressionActRefresh);
    }

}
