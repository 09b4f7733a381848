/// <summary>Current and maximum hp of a guild boss, as the boss hp query returns them.</summary>
public class ArmyBossHpInfo
{
    public long currentHp;
    public long maxHp;
}
