/*
 * Sends the requests of a time-limited lottery activity to the server and parses each reply into
 * TimeLimitLotteryModel.inst before calling back. Each public request method stores its request
 * kind in mType and its callback in a field, then sends a message through Access. Read later
 * switches on mType to choose the parser. Because mType and the callbacks are single fields, a
 * reply is read according to whichever request was sent last. Exchange alone uses a callback that
 * receives the raw reply message.
 */
using UnityEngine;

public class TimeLimitLotteryNet : GameNetBase
{
    private enum NetType:int {
        lottery,
        getBaseInfo,
        getRank,
        getAward,
        buyGoods
    }

    /// <summary>
    /// Records which request was sent most recently. Read relies on it to interpret the reply,
    /// because the reply's own content is not checked to find its kind.
    /// </summary>
    private NetType mType;
    private CallBack mCallBack = null;
    /// <summary>
    /// Used only by Exchange, whose caller reads the reply itself instead of having a model filled.
    /// </summary>
    private CallBack<ErlKVMessage> mCallBackErl = null;

    // 获取初始化信息
    public void GetBaseInfo(CallBack callback)
    {
        mType = NetType.getBaseInfo;
        mCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/lucky_draw/get_info");
        Access(msg);
    }

    // 抽奖发包
    public void LotteryToServer(int auid, int num, CallBack callback)
    {
        mType = NetType.lottery;
        mCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/lucky_draw");
        msg.addValue("active_sid", new ErlInt(auid));
        msg.addValue("num", new ErlInt(num));
        Access(msg);
    }

    // 请求获取排名
    public void GetRankInfo(int auid, CallBack callback)
    {
        mType = NetType.getRank;
        mCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_rank");
        msg.addValue("active_sid", new ErlInt(auid));
        Access(msg);
    }

    // 获取阶段性奖励
    public void GetPointAwards(int auid, int sid, CallBack callback)
    {
        mType = NetType.getAward;
        mCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_score_award");
        msg.addValue("active_sid", new ErlInt(auid));
        msg.addValue("sid", new ErlInt(sid));
        Access(msg);
    }

    // 兑换
    public void Exchange(int aid, int sid, int num, CallBack<ErlKVMessage> callback)
    {
        mType = NetType.buyGoods;
        mCallBackErl = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/exchange");
        msg.addValue("active_sid", new ErlInt(aid));
        msg.addValue("sid", new ErlInt(sid));
        msg.addValue("num", new ErlInt(num));
        Access(msg);
    }

    public override void Read (ErlKVMessage msg)
    {
        // The base class handles the message first, and then the stored request kind picks the
        // parser.
        base.Read (msg);
		switch(mType)
		{
	        case NetType.lottery:
	            ParseLottery(msg);
	            break;
            case NetType.getBaseInfo:
                ParseGetBaseInfo(msg);
                break;
	        case NetType.getRank:
	            ParseRankInfo(msg);
	            break;
            case NetType.getAward:
                ParseGetPointAward(msg);
                break;
            case NetType.buyGoods:
                ParseBuyGoods(msg);
                break;
		}
    }

    private void ParseLottery(ErlKVMessage msg)
    {
        // A reply whose msg value is not an array is ignored, and the callback is not called.
        if (!(msg.getValue("msg") is ErlArray))
            return;
        int index = 0;
        ErlArray o = msg.getValue("msg") as ErlArray;
        // The array is read by position through index: point total, free draw cooldown, the
        // displayed awards, then the extra awards.
        TimeLimitLotteryModel.inst.MyPoint = Utils.StrToInt(o.Value[index++].getValueString());
        // 免费抽奖CD时间
        TimeLimitLotteryModel.inst.FreeLotteryCdTime = (o.Value[index++].getValueString().ToLong() + 2);

        //奖励展示
        ErlArray awardArr = o.Value[index++] as ErlArray;
        int d = awardArr.Value.Length;
        // Each award list is cleared before it is refilled, so it holds only the latest draw's
        // awards.
        TimeLimitLotteryModel.inst.LotteryAwardList.Clear();
        for (int i = 0; i < d; i++)
        {
            AwardData m = new AwardData(awardArr.Value[i] as ErlArray);
            TimeLimitLotteryModel.inst.LotteryAwardList.Add(m);
        }

        //另外得到的奖励
        awardArr = o.Value[index++] as ErlArray;
        d = awardArr.Value.Length;
        TimeLimitLotteryModel.inst.LotteryOtherAwardList.Clear();
        for (int i = 0; i < d; i++)
        {
            AwardData m = new AwardData(awardArr.Value[i] as ErlArray);
            TimeLimitLotteryModel.inst.LotteryOtherAwardList.Add(m);
        }

        if (null != mCallBack)
            mCallBack ();
    }

    private void ParseRankInfo(ErlKVMessage msg)
    {
        if (!(msg.getValue("msg") is ErlArray))
            return;
        TimeLimitLotteryModel.inst.RankInfos.Clear();
        ErlArray o = msg.getValue("msg") as ErlArray;
        int d = o.Value.Length;
        // MyRank stays 0 when the player's Uid is not among the entries.
        TimeLimitLotteryModel.inst.MyRank = 0;
        for (int i = 0; i < d; i++)
        {
            // Each entry is an array of uid, name, icon, level and point at indices 0 to 4. Rank
            // comes from position in the reply, so the third entry gets rank 3.
            ErlArray e = o.Value[i] as ErlArray;
            TimeLimitRankInfo info = new TimeLimitRankInfo();
            info.mUID = e.Value[0].getValueString();
            info.mName = e.Value[1].getValueString();
            info.mRank = i + 1;
            info.mPoint = Utils.StrToInt(e.Value[4].getValueString());
            info.mLv = Utils.StrToInt(e.Value[3].getValueString());
            info.mIcon = e.Value[2].getValueString();
            TimeLimitLotteryModel.inst.RankInfos.Add(info);
            if (info.mUID == UserInfoModel.inst.Uid)
                TimeLimitLotteryModel.inst.MyRank = info.mRank;
        }

        if (null != mCallBack)
            mCallBack();
    }

    private void ParseGetPointAward(ErlKVMessage msg)
    {
        if (!(msg.getValue("msg") is ErlString))
            return;
        ErlString o = (ErlString)msg.getValue("msg");
        // Only the string ok triggers the callback, and any other result ends without notifying
        // the caller.
        if (o.getValueString() == "ok")
        {
            if (null != mCallBack)
                mCallBack();
        }
    }

    private void ParseBuyGoods(ErlKVMessage msg)
    {
        // The whole reply goes to the caller unparsed.
        if (null != mCallBackErl)
            mCallBackErl(msg);
    }

    private void ParseGetBaseInfo(ErlKVMessage msg)
    {
        // No data is read from the reply here, so the callback only signals that the reply
        // arrived.
        if (null != mCallBack)
            mCallBack();
    }

}
