using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - IkkiNoDeathBuffEffect
/// </summary>
public class IkkiNoDeathBuffEffect : EffectScript
{
    
}
