/*
 * Registers the ocean columns view and model with the controller base and refills the challenge
 * count each day.
 */
using UnityEngine;

public class OceanColumnsController : BaseController
{
    public OceanColumnsController()
        : base(typeof(OceanColumnsView), eEventName.OceanColumnsViewShow, eEventName.OceanColumnsViewClose)
    {
        SetModel<OceanColumnsModel>();
		GlobalEvent.add(eEventName.InitData, OnInitData, true);
    }

	//! 初始化数据
	void OnInitData(params object[] args)
	{
		// On InitData a timer with the delay from GetNextDaySeconds(0) refills MyLeftPlayTimes
		// from MyMaxPlayTimes and broadcasts OceanColumnsRefresh so views redraw.
		SetTimeout.add(GameUtils.GetNextDaySeconds(0), () =>
			{
				OceanColumnsModel.inst.MyLeftPlayTimes = OceanColumnsModel.inst.MyMaxPlayTimes;
                GlobalEvent.dispatch(eEventName.OceanColumnsRefresh);
            }, true, true);
	}
}
