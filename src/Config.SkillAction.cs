/*
 * Skill action row holding an action id, hurt intervals, duration, displacement vectors, shake
 * vector and time, and use, hit and release sound names. It also holds a flag for blending hit
 * sounds with hurt.
 */
using UnityEngine;

using System.Xml.Serialization;

public class SkillActionConfig : GameConfigData
{
    public string id;
	public int actionName;					//动作名称
    public float[] hurtInterval;            // 伤害间隔
    public float duration;                  // 持续时间
    public Vector3[] additionForce;         // 位移距离
    public Vector3 shake;					// 震动参数
    public float shakeTime;                 // 震动时长
    public string soundUse;                 //释放音效
    public string soundHit;                 //击中音效
    public string soundRelease;             //释放音效
    public bool soundHitHurtBlend;          // hurt 完全融合成一次释放
}
