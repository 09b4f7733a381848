/*
 * Sends lucky-draw requests and stores their results in LotteryModel. The draw and info requests
 * are sent without a per-request callback, so their replies go through Read, which relies on
 * mCallType, set by whichever of the two was sent last. The log request is parsed by its own
 * delegate into AwardLogInfo entries.
 */
using System.Collections.Generic;

public class LotteryNet : GameNetBase
{
    private enum CallType
    {
        getInfo,
        callLottery
    }
    private CallType mCallType;
    private CallBack mCall;

    /// <summary>
    /// 从服务器抽奖
    /// </summary>
    public void CallServerLottery(int id,int choose)
    {
        // Marks the pending reply as a draw result, so Read hands it to SetRewardData instead of
        // the wheel data parser.
        mCallType = CallType.callLottery;
        ErlKVMessage msg = new ErlKVMessage("/sgame/lucky_draw/execute");
        msg.addValue("id" , new ErlInt(id));
        msg.addValue("choose" , new ErlInt(choose));

        Access(msg);
    }

    public void GetLogInfo(CallBack<List<AwardLogInfo>> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/lucky_draw/get_log_info");
        // The request is sent with type fixed at 1.
        msg.addValue("type" , new ErlInt(1));

        Access(msg , delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var getValue = kvmsg.getValue("msg");
                    if (getValue is ErlArray)
                    {
                    List<AwardLogInfo> list = new List<AwardLogInfo>();
                    ErlArray rootArr = getValue as ErlArray;
                    for (int i = 0; i < rootArr.Value.Length; i++)
                    {
                        ErlArray logArr = rootArr.Value[i] as ErlArray;
                        AwardLogInfo info = new AwardLogInfo();
                        int index = 0;
                        // Each log entry is read in order as [unix time, name, type, reward], and
                        // index advances once per field.
                        info.time = Utils.UnixTimeToDateTime(logArr.Value[index++].getValueString().ToLong());
                        info.name = logArr.Value[index++].getValueString();
                        info.type = logArr.Value[index++].getValueString().ToInt();
                        ErlArray rewardArr = logArr.Value[index++] as ErlArray;

                        //type确定奖励信息
                        if (info.type == 1)
                        {
                            //比如金币 1金额
                            AwardData ad = new AwardData(rewardArr);
                            // For type 1 the reward array is parsed as AwardData. arg1 is its
                            // display name and arg2 its count.
                            info.arg1 = GameUtils.GetItemAndResourceName(ad);
                            info.arg2 = ad.mCount.ToString();
                        }
                        else if (info.type == 2)
                        {
                            //比如什么道具1个
                            info.arg1 = rewardArr.Value[0].getValueString();
                            // For type 2, arg1 is the raw first value, and arg2 is the name of the
                            // RoleConfig whose key is the second value. Entries of any other type
                            // are still added, with arg1 and arg2 left unset.
                            info.arg2 = GameConfig.get<RoleConfig>(rewardArr.Value[1].getValueString()).name;
                        }

                        list.Add(info);
                    }

                    // call runs only for an r_ok reply whose msg is an array. An empty array gives
                    // an empty list.
                    if (call != null)
                        call(list);
                }
                else
                    Log.error("type err");
            }
        });
    }

    public void GetLotteryInfo(CallBack call)
    {
        mCallType = CallType.getInfo;
        // mCall is kept until the info reply reaches Read, which runs it once and then clears it.
        mCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/lucky_draw/get_info");
        Access(msg);
    }

    /// <summary>
    /// 判断当前的类型，如果是刷新数据就设置转盘信息的值，如果是抽奖的话就是显示奖励，并且重现加载转盘界面信息
    /// </summary>
    /// <param name="msg"></param>
    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);

        if (mCallType == CallType.callLottery)
        {
            // Draw replies go to the model whole. mCall is not touched here, so a pending info
            // callback survives a draw reply.
            LotteryModel.Inst.SetRewardData(msg);
        }
        else
        {
            //获取转盘数据
            ErlArray erlRootArr = msg.getValue("msg") as ErlArray;

            //转盘数据
            LotteryModel.Inst.SetLotteryInfoData(erlRootArr);

            if (mCall != null)
            {
                mCall();
                mCall = null;
            }
        }
    }

    /// <summary>
    /// 正常初始化数据
    /// </summary>
    /// <param name="msg">Data.</param>
    public void InitData(ErlArray msg)
    {
        // Info arriving through another path skips the Read dispatch but goes through the same
        // SetLotteryInfoData parser. A null array leaves the model unchanged.
        if (msg == null)
            return;

        LotteryModel.Inst.SetLotteryInfoData(msg);
    }
}
