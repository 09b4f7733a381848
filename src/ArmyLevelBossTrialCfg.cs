/// <summary>
/// Holds one boss-trial level row. The level view reads its icon, type, level text, background
/// number and level id, and formats each outAwards entry as an award.
/// </summary>
public class ArmyLevelBossTrialCfg : GameConfigData
{
    public string id; 
    public string bossId;
    public string bossType;
    public string bossIcon;
    public string desc;
    public string bossDesc;
    public string levelId;
    public string levelIcon;
    public string levelName;
    public string levelBossName;
    public string condition;
    public string bossIndex;
    public string levelDesc;
    public string levelBg;
    public string[][] outAwards;
    public string[][] fightAwards;
}
