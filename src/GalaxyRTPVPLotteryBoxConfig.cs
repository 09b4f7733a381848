//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Inherits id and award with no extra fields.
/// </summary>
public class GalaxyRTPVPLotteryBoxConfig : CommonSmallLotteryConfig
{    
}
