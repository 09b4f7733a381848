/// <summary>
/// Sends a daily-draw request for an activity and, on a reply other than "r_err", rebuilds the
/// shared lottery model from it. The callback is kept in one field, so a later OnLottery call
/// replaces an earlier one still waiting.
/// </summary>
public class ActLotteryCardsNet:GameNetBase
{
    private CallBack mCallBack;

    public void OnLottery(int activeId, int count, CallBack cb)
    {
        mCallBack = cb;
        // active_day_draw
        ErlKVMessage erlKV = new ErlKVMessage("/sgame/active_port/active_day_draw");
        erlKV.addValue("active_sid", new ErlInt(activeId));
        erlKV.addValue("number", new ErlInt(count));

        Access(erlKV, ParseData);
    }

    public void ParseData(ErlKVMessage msg)
    {
        // An "r_err" reply leaves the model untouched and the callback uncalled.
        if (msg.Cmd == "r_err") return;

        ActLotteryCardsModel model = ActLotteryCardsModel.inst;
        ErlArray list = msg.getValue("msg") as ErlArray;
        // msg is a three-part array: the cooldown, the main award list, then the other award list.
        model.freeTimesCD = Utils.StrToInt(list.Value[0].getValueString());
        ErlArray ea1 = list.Value[1] as ErlArray;
        model.LotteryAwardList.Clear();
        for (int i = 0; i < ea1.Value.Length; i++)
        {
            AwardData data = new AwardData(ea1.Value[i] as ErlArray);
            model.LotteryAwardList.Add(data);
        }
        ErlArray ea2 = list.Value[2] as ErlArray;
        int len2 = ea2.Value.Length;
        model.LotteryOtherAwardList.Clear();
        for (int i = 0; i < len2; i++)
        {
            AwardData data =new AwardData(ea2.Value[i] as ErlArray);
            model.LotteryOtherAwardList.Add(data);
        }

        if (mCallBack != null) { mCallBack(); }
    }
}
