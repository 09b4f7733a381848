/*
 * Schedules the first info request of the player call event and keeps the model's points in step
 * with server pushes. On InitData it registers the call_back push handler and, if the event is not
 * open yet, sets a timeout for when it should open. updateTime then requests info once the model
 * reports the event open, and drops its own timeout.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCallController : BaseController
{
	public PlayerCallController() : base(typeof(PlayerCallView), eEventName.PlayerCallShow, eEventName.PlayerCallClose)
    {
        SetModel<PlayerCallModel>();
        GlobalEvent.add(eEventName.InitData, new GameEventHandler(InitData), false);
    }

    public void InitData(params object[] args)
    {
        InitRollTips();
        if(!PlayerCallModel.inst.IsOpen)
        {
            Dictionary<string, ConfigData> _dictionary = Config.getConfig<PlayerCallFunConfig>();
            string _beginTime = ((PlayerCallFunConfig)_dictionary["1"]).beginTime;
            string _endTime = ((PlayerCallFunConfig)_dictionary["1"]).endTime;
            long _beginUtil = _beginTime.ToLong();
            long _endUtil = _endTime.ToLong();
            long _utilNow = STime.getNowUnixTime();
            int fid = 92;
            FunOpenConfig _functionConfig = Config.get<FunOpenConfig>(fid.ToString());
            long _functionOpenTime = STime.GetUnixTime(_functionConfig.serverDay + 1, 0);

            // A timeout is scheduled only while the event has not ended and its function opens
            // before the end.
            if(_functionOpenTime < _endUtil && _utilNow < _endUtil)
            {
                float setTime = 0;

                // The wait runs to whichever is later, event begin or function open, plus 5
                // seconds. For example, begin 1000, open 800 and now 900 give 100 + 5 = 105.
                if (_functionOpenTime < _beginUtil)
                {
                    setTime = _beginUtil - _utilNow;
                }
                else
                {
                    setTime = _functionOpenTime - _utilNow;
                }

                setTime = setTime + 5;

                SetTimeout.add(setTime, updateTime, true);
            }
        }
    }

    public void InitRollTips()
    {
        GlobalNet.addEvent("call_back", (k, v) =>
        {
            ErlType _erlType = k.getValue("msg");
            int _jfNum = _erlType.getValueString().ToInt();
            PlayerCallModel.inst.playerCall.jfNum = _jfNum;
            GlobalEvent.dispatch(eEventName.PlayerCallRefresh);
        });
    }

    void updateTime()
    {
        if(PlayerCallModel.inst.IsOpen)
        {
            GameNetBase.getNet<PlayerCallNet>().Info();
            SetTimeout.remove(updateTime);
        }
    }
}
