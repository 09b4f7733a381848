/// <summary>Camp index of a battle's per-camp logs (BattleSceneManager.RoleBattleLog): 0 is the player's side.</summary>
public static class BoutType
{
    public const int MyBout = 0;
}
