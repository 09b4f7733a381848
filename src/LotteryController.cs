/*
 * Runs the lottery flow between its view, its model and the server. Listeners are added in onShow
 * and removed in onClose, so events are handled only while the lottery is shown. A draw request
 * arrives as LotterySendToServer. OnCheckLotteryCondition stores the draw type, count and cost
 * source in fields, checks free draws, cooldowns, items and balances, and then calls SendToServer,
 * sometimes after a gem confirmation. When the server replies, OnLotteryServerBack uses the same
 * stored fields to deduct the cost locally and starts the reward pre-animation. Closing the reward
 * view adds each reward to the user and empties the model's reward list.
 */
using UnityEngine;
using System.Collections.Generic;


public class LotteryController : BaseController
{
    /// <summary>
    /// The three fields below are written per request and read later by SendToServer and by
    /// OnLotteryServerBack. A new request before the reply arrives would overwrite what the reply
    /// deducts.
    /// </summary>
    private LotteryType mLotteryType;
    private LotteryCountType mLotteryCountType;
    private LotteryCostType mLotteryCostType;

    /// <summary>
    /// Passes the view type and the show and close events to the base; SetModel registers
    /// LotteryModel so GetModel&lt;LotteryModel&gt;() works.
    /// </summary>
    public LotteryController()
        :base(typeof(LotteryView), eEventName.LotteryShow, eEventName.LotteryClose)
    {
        SetModel<LotteryModel>();
    }

    /// <summary>
    /// Called from onShow; each listener here has a matching removal in RemoveEvent.
    /// </summary>
    private void AddEvent()
    {
        GlobalEvent.add(eEventName.LotteryRewardClose, OnCloseLotteryReward);
        GlobalEvent.add(eEventName.LotterySendToServer, OnCheckLotteryCondition);
        GlobalEvent.add(eEventName.LotteryPreAnimationBack, OnLotteryPreAnimationBack);
        GlobalEvent.add(eEventName.LotteryServerBack, OnLotteryServerBack);
        GlobalEvent.add(eEventName.LotteryShowHeroReward, OnShowRewardHeroView);
        GlobalEvent.add(eEventName.LotteryHeroRewardClose, OnCloseRewardHeroView);

        GlobalEvent.add(eEventName.UserBaseDataRefresh, OnUserBaseDataChange);
        GlobalEvent.add(eEventName.BagUpdateItem, OnBagItemRefresh);

        GlobalEvent.add(eEventName.UserInfoLvChange, OnCheckVipLotteryOpen);
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, OnCheckVipLotteryOpen);
    }


    /// <summary>
    /// Removes every listener added in AddEvent, the two level-change listeners included.
    /// </summary>
    private void RemoveEvent()
    {
        GlobalEvent.remove(eEventName.LotteryRewardClose, OnCloseLotteryReward);
        GlobalEvent.remove(eEventName.LotterySendToServer, OnCheckLotteryCondition);
        GlobalEvent.remove(eEventName.LotteryPreAnimationBack, OnLotteryPreAnimationBack);
        GlobalEvent.remove(eEventName.LotteryServerBack, OnLotteryServerBack);
        GlobalEvent.remove(eEventName.LotteryShowHeroReward, OnShowRewardHeroView);
        GlobalEvent.remove(eEventName.LotteryHeroRewardClose, OnCloseRewardHeroView);

        GlobalEvent.remove(eEventName.UserBaseDataRefresh, OnUserBaseDataChange);
        GlobalEvent.remove(eEventName.BagUpdateItem, OnBagItemRefresh); 

        GlobalEvent.remove(eEventName.UserInfoLvChange, OnCheckVipLotteryOpen);
        GlobalEvent.remove(eEventName.UserInfoVipLevelChange, OnCheckVipLotteryOpen);
    }

    private void OnBagItemRefresh(object[] args)
    {
        if (args == null || args.Length == 0) return;
        ItemData info = (ItemData)args[0];
        if (info == null) return;
        if (info.sid == LotteryModel.goldLotteryConfig.itemId.ToString() || info.sid == LotteryModel.rmbLotteryConfig.itemId.ToString())
        {
        }
    }

    private void OnUserBaseDataChange(object[] args)
    {
        // The view is checked first, so a money refresh with no view present does nothing.
        if (GetView<LotteryView>()) GetView<LotteryView>().OnRefeshMoney();
    }

    void OnShowRewardHeroView(object[] args)
    {
        // args[0] must be a LotteryRewardData or the cast throws.
        GetView<LotteryView>().ShowHeroRewardView((LotteryRewardData)args[0]);
    }

    /// <summary>
    /// Both a level change and a VIP level change can unlock the VIP lottery, so both rerun the
    /// same check.
    /// </summary>
    private void OnCheckVipLotteryOpen(params object[] args)
    {
        LotteryModel.Inst.CheckVipLotteryOpen();
    }

    void OnCloseRewardHeroView(object[] args)
    {
        GetView<LotteryView>().CloseHeroRewardView();
    }

    //从服务器获取抽卡数据
    private void InitLotteryData(object[] args)
    {
        getNet<LotteryNet>().GetLotteryInfo(null);
    }

    //抽取卡牌回包
    private void OnLotteryServerBack(object[] args)
    {
        // Deducts locally what the request spent, chosen by the cost source stored at request
        // time. A count type of 0 selects onceCost and any other selects tenCost; for a coin draw
        // that also sends LotteryCoin with 1 or 10.
        switch (mLotteryCostType)
        {
            case LotteryCostType.rmbItem:
                BagModel.inst.RemoveItem(LotteryModel.rmbLotteryConfig.itemId.ToString(), 1);
                break;
            case LotteryCostType.coinItem:
                BagModel.inst.RemoveItem(LotteryModel.goldLotteryConfig.itemId.ToString(), 1);
                break;
            case LotteryCostType.coin:
                int coinCost = mLotteryCountType == 0 ? LotteryModel.goldLotteryConfig.onceCost : LotteryModel.goldLotteryConfig.tenCost;
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, coinCost);
                int count = mLotteryCountType == 0 ? 1 : 10;
                GlobalEvent.dispatch(eEventName.LotteryCoin, count);
                break;
            case LotteryCostType.stone:
                int stoneCost = mLotteryCountType == 0 ? LotteryModel.rmbLotteryConfig.onceCost : LotteryModel.rmbLotteryConfig.tenCost;
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, stoneCost);
                break;
            // A single special draw uses a free draw first and otherwise pays onceCost; a ten draw
            // always pays.
            case LotteryCostType.stoneSpeical:
                int specialCost = mLotteryCountType == 0 ? LotteryModel.vipLotteryConfig.onceCost : LotteryModel.vipLotteryConfig.tenCost;
                if (mLotteryCountType == LotteryCountType.one)
                {
                    if (GetModel<LotteryModel>().specialFreeCount > 0)
                        GetModel<LotteryModel>().specialFreeCount--;
                    else
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, specialCost);
                }
                else
                {
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, specialCost);
                }
                LotteryModel.Inst.lotteryViewCloseTime = Time.time;
                break;
            // A free coin draw restarts the cooldown from the config and increments the used count
            // that OnCheckLotteryCondition subtracts from freeCount.
            case LotteryCostType.coinFreeCount:
                GetModel<LotteryModel>().coinCDtime = LotteryModel.goldLotteryConfig.cdTime;
                GetModel<LotteryModel>().coinFreeUseCount++;
                GetModel<LotteryModel>().lotteryViewCloseTime = Time.time;
                GlobalEvent.dispatch(eEventName.LotteryCoin, 1);
                break;
            // A free stone draw restarts the stone cooldown and uses up one free draw.
            case LotteryCostType.stoneFreeCount:
                GetModel<LotteryModel>().stoneCDTime = LotteryModel.rmbLotteryConfig.cdTime;
                LotteryModel.Inst.lotteryViewCloseTime = Time.time;
                GetModel<LotteryModel>().rmbFreeCount--; 
                break;
            default:
                break;
        }
        
        // Runs after the deduction so that OnRefeshMoney shows the reduced balances.
        GetView<LotteryView>().PlayRewardPreAnimation(mLotteryType, mLotteryCountType, mLotteryCostType);
        GetView<LotteryView>().OnRefeshMoney();
    }

    private void OnLotteryPreAnimationBack(object[] args)
    {
    }

    //发送服务器抽卡
    private void SendToServer()
    {
        // Server draw id: a type of 0 maps to the coin id and any other type to the stone id, and
        // special then overrides this with the VIP id. The count sent is 2 for ten, and 1 for one
        // or spcial. For example, a ten coin draw sends (lotteryCoinId, 2).
        int lotteryTpye = mLotteryType == 0 ? LotteryModel.lotteryCoinId : LotteryModel.lotteryStoneId;
        lotteryTpye = mLotteryType == LotteryType.special ? LotteryModel.lotteryVipId : lotteryTpye;
        int typeCount = mLotteryCountType == LotteryCountType.ten ? 2 : 1;
        typeCount = mLotteryCountType == LotteryCountType.spcial ? 1 : typeCount;
        getNet<LotteryNet>().CallServerLottery(lotteryTpye, typeCount);
    }

    //发送抽取请求
    private void OnCheckLotteryCondition(object[] args)
    {
        // args must be, in this order, LotteryType, LotteryCountType and LotteryCostType.
        mLotteryType = (LotteryType)args[0];
        mLotteryCountType = (LotteryCountType)args[1];
        mLotteryCostType = (LotteryCostType)args[2];

        UserInfoModel userInfo = UserInfoModel.inst;
        //判断金币抽取条件
        if (mLotteryType == LotteryType.coin)
        {
            int coinNum = mLotteryCountType == 0 ? LotteryModel.goldLotteryConfig.onceCost : LotteryModel.goldLotteryConfig.tenCost;
            // Free draws left is the config allowance minus draws used; with an allowance of 5 and
            // 5 used, this is 0 and the paid branch runs.
            int freeCount = LotteryModel.goldLotteryConfig.freeCount - LotteryModel.Inst.coinFreeUseCount;

            if (mLotteryCountType == LotteryCountType.one)
            {
                // A paid single coin draw spends gold first, then the coin ticket, and otherwise
                // opens the coin get path.
                if (freeCount <= 0)
                {
                    if (userInfo.Gold >= coinNum)
                    {
                        SendToServer();
                    }
                    else
                    {
                        if (LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.coinItem))
                        {
                            SendToServer();
                        }
                        else
                        {
                            showGoldBuyPanel();
                        }
                    }
                }
                else
                {
                    // Free draws remain but the cooldown is running. The order is reversed here:
                    // the ticket is used first, then gold. With no cooldown the draw is free and
                    // goes straight to the server.
                    if (LotteryModel.Inst.coinCDtime > 0)
                    {
                        if (LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.coinItem))
                        {
                            SendToServer();
                        }
                        else
                        {
                            if (userInfo.Gold >= coinNum)
                            {
                                SendToServer();
                            }
                            else
                            {
                                showGoldBuyPanel();
                            }
                        }
                    }
                    else
                    {
                        SendToServer();
                    }
                }
            }
            else if (mLotteryCountType == LotteryCountType.ten)
            {
                // A ten coin draw can be paid only with gold; no ticket is checked.
                if (userInfo.Gold >= coinNum)
                    SendToServer();
                else
                    showGoldBuyPanel();
            }
        }
        //判断钻石抽取（普通）条件
        else if (mLotteryType == LotteryType.rmb)
        {
            // coinNum holds the gem cost here, despite its name.
            int coinNum = mLotteryCountType == 0 ? LotteryModel.rmbLotteryConfig.onceCost : LotteryModel.rmbLotteryConfig.tenCost;
            if (mLotteryCountType == LotteryCountType.one)
            {
                // During the cooldown gems are checked first, then the ticket. This path sends
                // with no gem confirmation.
                if (LotteryModel.Inst.stoneCDTime > 0)
                {
                    if (userInfo.RMB >= coinNum)
                    {
                        SendToServer();
                    }
                    else
                    {
                        if (LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.rmbItem) && mLotteryCountType == LotteryCountType.one)
                        {
                            SendToServer();
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.DiamondUnEnough, eEventName.NULL);
                        }
                    }
                }
                else
                {
                    // Outside the cooldown, any free draw left sends at once; after that the
                    // ticket is tried before gems.
                    if (LotteryModel.Inst.rmbFreeCount <= 0)
                    {
                        if (LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.rmbItem))
                        {
                            SendToServer();
                        }
                        else
                        {
                             // With no free draw and no item, gems are spent after the double
                             // confirmation when the gem balance is enough.
                             if (userInfo.RMB >= coinNum)
                             {
                                 GameUtils.RmbConsumeDoubleTips(coinNum, () =>
                                 {
                                    SendToServer();
                                 });
                             }
                             else
                                 GlobalEvent.dispatch(eEventName.DiamondUnEnough, eEventName.NULL);
                        }
                    }
                    else
                    {
                        SendToServer();
                    }
                   
                   
                }
            }
            else
            {
                // A ten gem draw is always confirmed through RmbConsumeDoubleTips before sending.
                if (userInfo.RMB >= coinNum)
                {
                    GameUtils.RmbConsumeDoubleTips(coinNum, () =>
                    {
                        SendToServer();
                    });
                }
                else
                    GlobalEvent.dispatch(eEventName.DiamondUnEnough, eEventName.NULL);
            }

        }//判断钻石抽取（VIP）条件 
        else
        {
            // This branch handles every type other than coin and rmb as the VIP draw.
            int coinNum = mLotteryCountType == 0 ? LotteryModel.vipLotteryConfig.onceCost : LotteryModel.vipLotteryConfig.tenCost;
            if (mLotteryCountType == LotteryCountType.one)
            {
                // While VIP free draws remain, a single draw sends with no balance check; the
                // reply handler then uses up the free draw.
                if (LotteryModel.Inst.specialFreeCount <= 0)
                {
                    if (userInfo.RMB >= coinNum)
                    {
                        GameUtils.RmbConsumeDoubleTips(coinNum, () =>
                        {
                            SendToServer();
                            
                        });
                    }
                    else
                        GlobalEvent.dispatch(eEventName.DiamondUnEnough, eEventName.NULL);
                }
                else
                {
                    SendToServer();
                }
            }
            else
            {
                if (userInfo.RMB >= coinNum)
                {
                    GameUtils.RmbConsumeDoubleTips(coinNum, () => 
                    {
                        SendToServer();
                    });
                }
                else
                    GlobalEvent.dispatch(eEventName.DiamondUnEnough, eEventName.NULL);
            }
        }
    }
    private void showGoldBuyPanel()
    {
        GameUtils.ShowCoinGetPath(true);
    }

    //取消显示获得卡牌
    private void OnCloseLotteryReward(object[] args)
    {
        //伙伴重复添加道具
        GetView<LotteryView>().HideRewardView();
        // A null list returns after the view is hidden. Otherwise each reward is applied, and
        // owned heroes then refresh all their properties.
        List<LotteryRewardData> list = GetModel<LotteryModel>().lotteryRewardList;
        if (null == list) return;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].AddRewardToUser();
            if (list[i].goodsResType == Def.GoodsResType.role)
            {
                string sid = list[i].GoodResID;
                if (BagModel.inst.GetRoleDataBySid(sid) != null)
                    BagModel.inst.GetRoleDataBySid(sid).OnUpdateProp(Def.ePropType.All);
            }
        }
        // Clearing prevents the same rewards from being added again on the next close.
        list.Clear();
    }

    protected override void onShow(params object[] args)
    {
        // Listeners are added before the base show so events raised during showing are handled.
        AddEvent();
        base.onShow(args);
    }

    protected override void onClose(params object[] args)
    {
        RemoveEvent();
        base.onClose(args);
    }

    protected override void onPreShow(params object[] args)
    {
        // Only a first argument that parses to 3 triggers the VIP lottery gate. When the VIP
        // lottery's open flag is false, a tip is shown and the method returns before
        // base.onPreShow.
        object[] sendAtgs = SyncUiEvent.GetArgs(args);
        if (sendAtgs != null)
        {
            if (sendAtgs.Length > 0)
            {
                if (sendAtgs[0] != null)
                {
                    int funType = Utils.StrToInt(sendAtgs[0].ToString());
                    if (funType == 3)
                    {
                        FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.VipLottery);
                        if (data != null && data.Flag == false)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);
                            return;
                        }
                    }
                }
            }
        }
        base.onPreShow(args);
    }
}
