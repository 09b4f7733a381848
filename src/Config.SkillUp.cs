/*
 * Skill upgrade row with description values, cooldown, xp and additional arrays, hurt tables, gold
 * costs, buff settings and level limits.
 */
using System.Xml.Serialization;

public class SkillUpConfig : GameConfigData
{
    public string id;
    public string desc;

    public float[] descValue;

    public float[] cd;
    public float[] xpAdd;
    public float[] additionalValue;

    public string[][] hurt;
    public int[] consumeGold;
    public float fighting;

    public string[] buffsId;
    public float[] buffDuration;
    public string[][] buffPropValue;
    public int[] lvLimit;
}
