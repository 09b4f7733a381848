/*
 * Buff config row with timing values, an add mode, a property change mode, property name and value
 * string arrays, a mounted skill id with its effect duration, and a script name with string
 * arguments. It only holds data and has no lookup logic of its own.
 */
using UnityEngine;

public class BuffConfig : GameConfigData
{
    public string                   id;
    public string                   name;
    public string                   desc;
    public float                    duration;                   // 持续时间
    public float                    interval;                   // 作用间隔
    public BuffAddType              addType;
    public BuffPropChangeType       propType;
    public string[]                 propName;
    public string[]                 propValue;
	public string					skill;						//挂载技能效果技能id
	public string					effectDuration;				//技能效果持续时间
    public string                   script;
    public string[]                 scriptArgs;
}
