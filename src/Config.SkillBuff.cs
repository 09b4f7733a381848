/*
 * Lists buff ids added on use, on release, on enemy hit, and to hit enemies.
 */
using System.Xml.Serialization;

public class SkillBuffConfig : GameConfigData
{
    public string id;
    public string[] useAdd;
    public string[] releaseAdd;
    public string[] hitEnemyAdd;
    public string[] hitAddToEnemy;
}
