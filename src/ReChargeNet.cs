/*
 * Wraps the cash service's recharge and gift-package requests and turns their replies into
 * ReChargeModel state and on-screen tips. CallReCharge, GetReChargeCount and sendOadertoServer
 * record a call type in mCallType and send through Access with no handler, so their replies arrive
 * in the overridden Read. The first two of these also store a callback in mcall. Read picks its
 * parsing from that one shared field. GetRechargeLimit, GetPakageInfo and CheckBuyCondition
 * instead pass a reply handler to Access and leave mCallType and mcall alone. Because only one
 * call type is held, Read parses a reply by whichever of the first three requests was started
 * last.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReChargeNet : GameNetBase
{
    /// <summary>
    /// Tells Read how to parse the next reply that arrives without its own handler; it is set just
    /// before each such request is sent.
    /// </summary>
    private enum ReChargeCallType
    {
        callReCharge,
        getReChargeCount,
        sendOdertoServer
    }

    CallBack mcall;
    ReChargeCallType mCallType;

    const string reChargeUrlName = "/sgame/cash/test_order";//通知服务器充值
    const string getReChargeCountUrlName = "/sgame/cash/get_first_cash"; //请求成功充值次数
    const string getReChargeLimitUrlName = "/sgame/cash/get_cash_limit"; //100%充值限制

    const string sendOadertoServerUrlName = "/sgame/cash/add_cash_order";//订单发送到后台 

    /// <summary>
    /// Model instance captured when the object is built; GetPakageInfo reads and prunes goods
    /// through this field, while the other methods use ReChargeModel.Inst directly.
    /// </summary>
    ReChargeModel model = ReChargeModel.Inst;

    public ReChargeNet()
    {
        // Only the first-charge count path goes into the base class's ReconnectAutoAccessList; the
        // other paths of this class are not listed.
        ReconnectAutoAccessList = new HashSet<string>()
            {
                "/sgame/cash/get_first_cash",
            };
    }
    public void CallReCharge(string ext, int reChargeRMB, CallBack call)
    {
        this.mcall = call;
        this.mCallType = ReChargeCallType.callReCharge;

        ErlKVMessage msg = new ErlKVMessage(reChargeUrlName);
        // The order id is the value from STime.getNowUnixTime written as a decimal string, so two
        // calls that get the same time value send the same id.
        long orderid = STime.getNowUnixTime();
        msg.addValue("orderid", new ErlString(orderid.ToString()));   //游戏内部生成的一次订单id 字符串 30字符
        // The role name comes from a local PlayerPrefs entry, not from a model.
        string  roleName = PlayerPrefs.GetString("F_TempUserName");//角色名
        msg.addValue("game_platform", new ErlString("1"));  // 平台id
        msg.addValue("game_server", new ErlString("1"));     // 服务器id 字符串
        msg.addValue("userid", new ErlString(roleName));         //角色名
        msg.addValue("rmb", new ErlString(reChargeRMB.ToString()));     // 交易金额
        msg.addValue("amount", new ErlString("1"));         //amount  该交易产生的道具数量，固定送1，根据商品id判断道具类型
        msg.addValue("ext",new ErlString(ext));       // 服务器自定义信息 256字符
        msg.addValue("sig2",new ErlString("3"));       //第二次验证 byte 是   1./sgame/cash/add_cash_order 2./sgame/cash/apply_order_id 		
        // No handler is passed, so the reply is handled in Read under the callReCharge type set
        // above.
        this.Access(msg);
    }

    /// <summary>
    /// 获得玩家充值最大额度
    /// </summary>
    public void GetRechargeLimit()
    {
        ErlKVMessage msg = new ErlKVMessage(getReChargeLimitUrlName);
        // The reply goes straight to ParseGetRechargeLimit; Read, mCallType and mcall are not
        // involved.
        this.Access(msg, (ErlKVMessage m) => this.ParseGetRechargeLimit(m));
    }

    public void GetReChargeCount(CallBack cb = null)
    {
        this.mcall = cb;
        this.mCallType = ReChargeCallType.getReChargeCount;
        ErlKVMessage msg = new ErlKVMessage(getReChargeCountUrlName);
        // The reply comes back to Read, which fills per-goods buy counts and then runs cb once.
        this.Access(msg);
    }

    public void sendOadertoServer(string oder)
    {
        // mcall is not touched here, so Read runs any callback still stored from an earlier
        // CallReCharge or GetReChargeCount; this reply matches neither parsing branch in Read.
        this.mCallType = ReChargeCallType.sendOdertoServer;
        ErlKVMessage msg = new ErlKVMessage(sendOadertoServerUrlName);
        msg.addValue("order", new ErlString(oder));
        this.Access(msg);
    }

    /// <summary>
    /// Expects an array of [goodsId, count] pairs; entries that are not arrays are skipped, and
    /// each pair is checked against every goods_list entry by id. For [["101","2"]], the goods with
    /// id "101" gets setBuyCount("2"), and if its buyCount is then above zero isFirstReCharged
    /// becomes true. The flag is only raised here, never cleared, and a null array does nothing.
    /// </summary>
    public void InitReChargeCount(ErlArray msg)
    {
        if (msg == null) return;
        for (int i = 0; i < msg.Value.Length; i++)
        {
            ErlArray item = msg.Value[i] as ErlArray;

            if (item != null)
            {
                for (int j = 0; j < ReChargeModel.Inst.goods_list.Count; j++)
                {
                    if (ReChargeModel.Inst.goods_list[j].id == item.Value[0].getValueString())
                    {
                        ReChargeModel.Inst.goods_list[j].setBuyCount(item.Value[1].getValueString());
                        if (ReChargeModel.Inst.goods_list[j].buyCount > 0)
                        {
                            ReChargeModel.Inst.isFirstReCharged = true;
                        }
                    }
                }
            }
        }
    }

    public override void Read(ErlKVMessage msg)
    {
        string id = "0";
        int response = 0;

        // base.Read runs only for the count reply; the recharge and order replies skip it.
        if (mCallType == ReChargeCallType.getReChargeCount)
        {
            base.Read(msg);
            ErlArray message = msg.getValue("msg") as ErlArray;
            this.InitReChargeCount(message);
        }
        else if (mCallType == ReChargeCallType.callReCharge)
        {
            // The msg value must be an integer string, since int.Parse throws on anything else.
            id = msg.getValue("msg").getValueString();
            response = int.Parse(id);
            // Success handling and result tips happen only while the player's vip is 18 or lower;
            // above that the reply changes no state and shows nothing, though mcall still runs
            // below.
            if (UserInfoModel.inst.vip <= 18)
            {
                if (response == 1)  //充值成功
                {
                    ReChargeModel.Inst.isFirstReCharged = true;
                    MainUIView mainUI = Facade.getModuleView<MainUIController, MainUIView>();
                    if (null != mainUI) mainUI.OnRefreshFirstChargeBtn();

                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_717"), UnityEngine.Vector3.zero);//充值成功！
                }
                else if (response == 0)     //充值失败
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_718"), UnityEngine.Vector3.zero);//充值失败
                else if (response == -1)    //该交易已被记录
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_719"), UnityEngine.Vector3.zero);//充值失败
                else if (response == -2)    //签名不一致
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_720"), UnityEngine.Vector3.zero);//充值失败
                else if (response == -3)    //充值金额不一致
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_721"), UnityEngine.Vector3.zero);//充值失败
                else if (response == -4)    //服务器不存在
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_722"), UnityEngine.Vector3.zero);//充值失败
                else if (response == -5)    //账户主体不存在																	
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_723"), UnityEngine.Vector3.zero);//充值失败
            }
        }

        // Runs the stored callback for every call type, then clears it so it fires once per reply.
        if (this.mcall != null)
        {
            mcall();
            mcall = null;
        }
    }

    private void ParseGetRechargeLimit(ErlKVMessage msg)
    {
        ErlType value = msg.getValue("msg");
        
        int flag = value.getValueString().ToInt();

        // Any flag other than 1 sets IsCanRecharge to false.
        ReChargeModel.Inst.IsCanRecharge = flag == 1 ? true : false;
    }

    /// <summary>
    /// 请求礼包数据
    /// </summary>
    public void GetPakageInfo(CallBack callBack = null)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cash_buy_goods_port/get_info");
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            // Replies whose Cmd is not r_ok are ignored, and callBack is not run.
            if (kvmsg.Cmd == "r_ok")
            {
                var erlType = kvmsg.getValue("msg");
                
                //如果是错误信息，那么msg是字符,直接弹窗提示就可以
                if (erlType is ErlString)
                {
                    string errtype = erlType.getValueString();
                    {
                        // The error code is appended to a fixed key prefix to pick the tip text;
                        // callBack is not run on this path.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GiftPakageView_NetTips_" + errtype));
                    }
                }
                else
                {
                    // A non-string msg must be an array of tuples, and every tuple must be an
                    // array with at least eight elements; the casts and indexing throw on any
                    // other shape.
                    var tupleList = (ErlArray)erlType;
                    for (int i = 0; i < tupleList.Value.Length; i++)
                    {
                        var tuple = (ErlArray)tupleList.Value[i];
                        string goodsID = tuple.Value[0].getValueString();       //商品id
                        long startTime = tuple.Value[2].getValueString().ToLong();  //开始时间
                        long endTime = tuple.Value[3].getValueString().ToLong();    //结束时间
                        int isEveryDayLimit = tuple.Value[4].getValueString().ToInt();       //是否每日可购买
                        int everyDayLimit = tuple.Value[5].getValueString().ToInt();         //每日限购
                        long totalAmount = tuple.Value[6].getValueString().ToLong();     //总共限购
                        long buyCount = tuple.Value[7].getValueString().ToLong();           //已购数量
                        var conditions = (ErlArray)tuple.Value[1];
                        // Conditions become a set of strings, so duplicate condition ids collapse
                        // into one entry.
                        HashSet<string> set = new HashSet<string>();
                        for (int j = 0; j < conditions.Value.Length; j++)
                        {
                            set.Add(conditions.Value[j].getValueString());
                        }

                        GiftPakageGoods goods = null;


                        
                        // Existing goods are updated in place; when the model has none with this
                        // id, a new GiftPakageGoods object is filled instead.
                        goods = model.GetGoodsWithID(goodsID);
                        if (goods == null) goods = new GiftPakageGoods();
                        goods.SetServerData(goodsID, set, isEveryDayLimit, everyDayLimit, startTime, endTime, totalAmount, buyCount);
                        // SDK data, looked up from the condition set, is attached only when the
                        // game runs with the SDK.
                        if(Main.inst.IsUseSDK) goods.SetSDKData(model.GetDataWithID(set));
                    }

                    //删除没有证明数据的礼包
                    for (int i = model.m_PakageGoods.Count - 1; i >= 0 ; i--)
                    {
                        // Walks backwards so RemoveAt does not shift entries not yet visited. Any
                        // goods lacking server data or SDK data is dropped, so with the SDK off,
                        // every entry whose sdkData was never set is removed.
                        GiftPakageGoods goods = model.m_PakageGoods[i];
                        if (goods.serverData == null || goods.sdkData == null)
                            model.m_PakageGoods.RemoveAt(i);
                    }

                    // Called only after the list has been refreshed and pruned.
                    if(callBack!=null) callBack();
                }
            }
        });
    }

    /// <summary>
    /// 检查购买数据 
    /// </summary>
    /// <param name="goodsID"></param>
    /// <param name="callBack"></param>
    public void CheckBuyCondition(string goodsID, CallBack callBack = null)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cash_buy_goods_port/check");
        // The goods id string is converted to an integer item_sid before sending.
        msg.addValue("item_sid", new ErlInt(goodsID.ToInt()));
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var erlType = kvmsg.getValue("msg");
                string errtype = erlType.getValueString();
                // Only the exact string ok lets the purchase continue through callBack; any other
                // code becomes a tip whose key ends with that code.
                if (errtype != "ok")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GiftPakageView_NetTips_" + errtype));
                }
                else
                {
                    if(callBack!=null) callBack();
                }
            }
        });
    }


}
