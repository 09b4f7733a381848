/*
 * Sends rank, draw and score award requests for a time-limited activity and parses the replies
 * into TimeLimitSpeciaModel.inst. Each request method stores its kind in mType and a shared
 * callback, then sends through Access. Read checks for an r_ok command before it switches on
 * mType. On any other command the stored callback is dropped, so the caller is not notified. The
 * draw reply has a different layout from TimeLimitLotteryNet: its second value is the number of
 * free draws left, and its two award lists come in the reverse order.
 */
using UnityEngine;

public class TimeSpeciaNet : GameNetBase
{
    private CallBack mCallback = null;

    /// <summary>
    /// Only getRank, lottery and getAward are set by this class's methods and handled in Read.
    /// </summary>
    private enum NetType:int {
        lottery,
        getBaseInfo,
        getRank,
        getAward,
        buyGoods
    }
    /// <summary>
    /// 记录类型
    /// </summary>
    private NetType mType;

    // 请求获取排名
    public void GetPointRank(int actUID, CallBack callback)
    {
        mType = NetType.getRank;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_rank");
        msg.addValue("active_sid", new ErlInt(actUID));
        mCallback = callback;
        Access(msg);
    }

    // 抽奖发包
    public void LotteryToServer(int auid, int num, CallBack callback)
    {
        mType = NetType.lottery;
        mCallback = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/lucky_draw");
        msg.addValue("active_sid", new ErlInt(auid));
        msg.addValue("num", new ErlInt(num));
        Access(msg);
    }

    // 获取阶段性奖励
    public void GetPointAwards(int auid, int sid, CallBack callback)
    {
        mType = NetType.getAward;
        mCallback = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_score_award");
        msg.addValue("active_sid", new ErlInt(auid));
        msg.addValue("sid", new ErlInt(sid));
        Access(msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        if (msg.Cmd != "r_ok")
        {
            // Dropping the callback here means it is never invoked for this request. The next
            // request method stores a new one.
            mCallback = null;
            return;
        }
		switch(mType)
		{
	        case NetType.getRank:
	            ParseRankInfo(msg);
	            break;
	        case NetType.lottery:
	            ParseLottery(msg);
	            break;
            case NetType.getAward:
                ParseGetPointAward(msg);
                break;
		}
    }

    // 获取排行数据
    private void ParseRankInfo(ErlKVMessage msg)
    {
        if (!(msg.getValue("msg") is ErlArray))
            return;
        // The model and the player's Uid are fetched once, before the loop.
        var model = TimeLimitSpeciaModel.inst;
        model.RankInfos.Clear();
        ErlArray o = msg.getValue("msg") as ErlArray;
        int d = o.Value.Length;
        string myUid = UserInfoModel.inst.Uid;
        model.MyRank = 0;
        for (int i = 0; i < d; i++)
        {
            // Entries use index 0 for uid, 1 for name, 2 for icon, 3 for level and 4 for point.
            // Rank is position plus one, and MyRank stays 0 if the player is absent.
            ErlArray e = o.Value[i] as ErlArray;
            TimeSpeciaRankInfo info = new TimeSpeciaRankInfo();
            info.mUID = e.Value[0].getValueString();
            info.mName = e.Value[1].getValueString();
            info.mRank = i + 1;
            info.mPoint = Utils.StrToInt(e.Value[4].getValueString());
            info.mLv = Utils.StrToInt(e.Value[3].getValueString());
            info.mIcon = e.Value[2].getValueString();
            model.RankInfos.Add(info);
            if (info.mUID == myUid)
                model.MyRank = info.mRank;
        }

        if (null != mCallback)
            mCallback();
    }
    
    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="msg"></param>
    private void ParseLottery(ErlKVMessage msg)
    {
        if (!(msg.getValue("msg") is ErlArray))
            return;

        int index = 0;
        ErlArray o = msg.getValue("msg") as ErlArray;
        var model = TimeLimitSpeciaModel.inst;
        model.MyPoint = Utils.StrToInt(o.Value[index++].getValueString());
        // The second value is the number of free draws left, not a cooldown as in the other
        // lottery reply.
        model.LeftFreeLotteryTimes = Utils.StrToInt(o.Value[index++].getValueString());

        //另外得到的奖励
        ErlArray list1 = o.Value[index++] as ErlArray;
        // Each item of the list is itself an array that is passed to AwardData.
        int d = list1.Value.Length;
        model.LotteryOtherAwardList.Clear();
        for (int i = 0; i < d; i++)
        {
            AwardData m = new AwardData(list1.Value[i] as ErlArray);
            model.LotteryOtherAwardList.Add(m);
        }

        //奖励展示
        list1 = o.Value[index++] as ErlArray;
        d = list1.Value.Length;
        model.LotteryAwardList.Clear();
        for (int i = 0; i < d; i++)
        {
            AwardData m = new AwardData(list1.Value[i] as ErlArray);
            model.LotteryAwardList.Add(m);
        }

        if (null != mCallback)
            mCallback();
    }

    private void ParseGetPointAward(ErlKVMessage msg)
    {
        if (!(msg.getValue("msg") is ErlString))
            return;
        ErlString o = (ErlString)msg.getValue("msg");
        // Only the string ok invokes the callback, and any other result is ignored.
        if (o.getValueString() == "ok")
        {
            if (null != mCallback)
                mCallback();
        }
    }

}
