/*
 * Controller for the yearly gift feature, bound to YearGiftView through its show and close events
 * and owning YearGiftModel. Global events drive it. Gift messages are routed to the model by type,
 * and bag initialization copies the guild name into the model. Activity info schedules timers that
 * announce when system gifts start and stop.
 */
using System.Collections.Generic;
using UnityEngine;

class YearGiftController : BaseController
{
    public YearGiftController()
        : base(typeof(YearGiftView), eEventName.YearGiftShow, eEventName.YearGiftClose)
    {
        this.SetModel<YearGiftModel>();
        GlobalEvent.add(eEventName.YearGiftReceiveMsg,OnReceiveGift);
        GlobalEvent.add(eEventName.YearGiftGetInfo, OnGetInfo);
        GlobalEvent.add(eEventName.BagInitComplete,OnRecordArmy);
    }

    void OnReceiveGift(object[] args)
    {
        // args[0] holds the message type. args[1] holds the gift data, the int passed to
        // DelArmyGift, or the tip text, and args[2] carries the tip's awards. Unlisted types are
        // ignored.
        switch ((YearGiftNet.YGMsgType)args[0])
        {
            case YearGiftNet.YGMsgType.ReceiveArmyGift:
                {
                    RedGiftData rgData = (RedGiftData)args[1];
                    YearGiftModel.inst.ReceiveArmyGift(rgData);
                }
                break;
            case YearGiftNet.YGMsgType.ReceiveBuddyGift:
                {
                    RedGiftData rgData = (RedGiftData)args[1];
                    YearGiftModel.inst.ReceiveBuddyGift(rgData);
                }
                break;
            case YearGiftNet.YGMsgType.ArmyGiftOver:
                {
                    YearGiftModel.inst.DelArmyGift((int)args[1]);
                }
                break;
            case YearGiftNet.YGMsgType.RollingTips:
                {
                    YearGiftModel.inst.ReceiveRollingTips((string)args[1], (List<AwardData>)args[2]);
                }
                break;
        }
    }

    void OnRecordArmy(object[] args)
    {
        YearGiftModel.inst.armyName = SociatySystemModel.s_instance.m_sociatyName;
    }

    void OnGetInfo(params object[] args)
    {
        SetTimer();
        GlobalEvent.dispatch(eEventName.YearGiftRefreshActivity);
    }
    /// <summary>
    /// 设置定时刷新系统红包时间
    /// </summary>
    public void SetTimer()
    {
        // Returns early without activity data or system gift config, leaving IsSetTimer false so
        // that a later call can still schedule the timers.
        YearGiftModel m = YearGiftModel.inst;
        if (m.activityData == null)
            return;
        if (m.systemGiftCfg == null)
            return;
        if (m.IsSetTimer)//如果已经设置，就退出；为了避免断线重连的情况下服务器会再发一次活动开始的时间戳
            return;
        long iStart = m.activityData.startTime;

        long nowTime = STime.getNowUnixTime();
        for (int i = 0; i < m.systemGiftCfg.Count; i++)
        {
            YGSystemRedGiftCfgData data = m.systemGiftCfg[i];
            if (data == null)
                continue;
            //开始刷新系统红包
            double end = data.startTime + iStart - nowTime;
            if (end > 0)
                SetTimeout.add((float)end, OnTimeToRefreshEffect, true, true);

            //结束刷新系统红包
            end = data.startTime + iStart + data.time - nowTime;
            if (end > 0)
                SetTimeout.add((float)end, OnTimeToRefreshEffect, true, true);
        }
        m.IsSetTimer = true;
    }

    /// <summary>
    /// 定时刷新系统特效
    /// </summary>
    void OnTimeToRefreshEffect()
    {
        GlobalEvent.dispatch(eEventName.YearGiftRefreshEffect);
    }

}
