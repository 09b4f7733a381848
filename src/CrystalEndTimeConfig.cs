/*
 * Config record with three integers: battle state, period and continue time.
 */
using UnityEngine;

public class CrystalEndTimeConfig : GameConfigData
{
    public int CurrentBattleState;
    public int Period;
    public int ContinueTime;
}
