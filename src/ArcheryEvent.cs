using UnityEngine;

/// <summary>
/// 弓箭事件类型
/// </summary>
public enum eArcheryEventName
{
    /// <summary> 此处添加事件名 </summary>
    ArcheryViewShow,
    /// <summary>
    /// ArcheryViewShow and ArcheryViewClose are handed to BaseController by ArcheryController.
    /// </summary>
    ArcheryViewClose,

    ArcheryInitData,
    ArcheryRefreshView,
    ArcheryActivityEnd,
    ArcheryUpdateReward,


    ArcheryStageStart,
    ArcheryStageEnd,
    ArcheryOpenBox,
    ArcheryUpdateScore,
    ArcheryUpdateCombo,

    ArcheryUpdateBalloon,
    ArcheryFireArrow,
    ArcheryHitBalloon,

    ArcheryFireBuff,
    ArcheryShootBuff,

    ArcheryShowRate,
    ArcheryGetIntegral,
    ArcherSendRankingResp,
    ArcheryRankingView,
    ArcheryUpdateBuff,
    ArcheryShowBalloonGift,
    ArcheryShootBuffAni,
    ArcheryBuffInit,
    /// <summary>
    /// Payload is the new total duration as a float.
    /// </summary>
    ArcheryBuffChangeDuration,
    ArcheryBuffPause,
    /// <summary>
    /// Payload is an ArcheryObjType followed by the object being removed.
    /// </summary>
    DisposeArcheryObj,
    DisposeArcheryBuff,
    ArcheryLockBalloon,
    ArcheryBuffDef01,
    ArcheryBuffDef02,
    ArcheryBuffDef03,
    ArcheryChangeArrow,
    ArcheryShootDab,
    ArcheryAwardDab,
}
public class ArcheryEventArgs : IGameEventArgs
{
    public object[] args;

    /// <summary>
    /// 是否需要取消默认动作
    /// </summary>
    public bool IsCancelDefaultAction
    {
        get;
        set;
    }

    /// <summary>
    /// cancel defaults to false, leaving the default action in place.
    /// </summary>
    public static ArcheryEventArgs create(object[] arguments, bool cancel = false)
    {
        ArcheryEventArgs ae = new ArcheryEventArgs();
        ae.IsCancelDefaultAction = cancel;
        ae.args = arguments;
        return ae;
    }
}
