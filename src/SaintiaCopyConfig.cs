/// <summary>
/// One level row of the copy activity; every value is a string except levelNPCs, the role ids of
/// that level's NPCs.
/// </summary>
public class SaintiaCopyConfig : GameConfigData
{
    public string id;
    public string levelId;
    public string levelName;
    public string bossId;
    public string levelBossName;
    public string RoleTexPatch;
    public string RoleBGPatch;
    public string levelConsumeIndex;
    public string levelBossBgColorType;
    public string levelBgColorType;
    public string[] levelNPCs;
}
