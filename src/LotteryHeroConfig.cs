/*
 * Per-hero lottery presentation row: an effect path and name with a delay, a voice path with its
 * own delay, and a skill time.
 */
using UnityEngine;

public class LotteryHeroConfig : GameConfigData
{
    public string id;
    //英雄特效
    public string effectPath;
    public string effectName;
    public float effectDelay;
    //英雄语音
    public string soundPath;
    public float soundDelay;
    //动画
    public float skillTime;
}
