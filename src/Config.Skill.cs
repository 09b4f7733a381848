/*
 * Skill config row covering cooldowns, force and fight values, use and skill types, camera look
 * type, effect names, hurt tables, distances, direction, bullet settings, condition distances,
 * filter tables, and an optional script with arguments. It adds no lookup logic. ToString prints
 * the id and name followed by the base object's text, for logging.
 */
using UnityEngine;

using System.Xml.Serialization;

public class SkillConfig : GameConfigData
{
    public string id;
    public string name;
    public string desc;
    public string openConditionDesc;
    public string icon;
    public float[] cd;

    public int forceValue;
    public int fighting;
    public float fightK;
    public int[] xpAdd;

    public eSkillUseType useType;
    public eSkillType type;
    public eSkillCameraLookType cameraType;
    public string effectBanner;

    public string effectRelease;
    public DefRole.eRoleGodType useGod;
    public string effectUse;

    public string[] effectHit;

    public float[] additionalValue;

    public eSkillHurtType hurtType;
    public string[][] hurt;            // defaultValue | upValue

    public float[] distance;

    public eSkillDir dir;

    public string bulletEffect;
    public int bulletType;
    public float bulletSpeed;
    public float bulletDistance;

    public float[] conditionDistance;

    /// <summary>
    /// The filter rows are jagged float arrays, so each row may have a different length.
    /// </summary>
    public float[][] filter;

    public string script;
    public string[] scriptArgs;

    public int skillOpenStage;

    public string AwakeningSkillIcon;

    public override string ToString()
    {
        return "id:" + id + "-----name:" + name + "------Obj:" + base.ToString();
    }
}
