using UnityEngine;
/// <summary>
/// 充值
/// </summary>
public class ReChargeHaple : GameConfigData
{
    public string mType;
    public string[] mDesc;
}
