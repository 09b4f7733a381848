/*
 * Holds one statue's id, its fight bonus, and a map from attribute type to value. AddToKeyValue
 * sums repeated keys, so adding 0.1 twice under one key stores 0.2.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatueAttribut
{
    public string sid;                      // 上神ID
    public float fightValue;                // 上神加成（战斗力加成）
    //键值对属性为 属性类型 和 属性值(属性增加比例)
    public Dictionary<string, float> keyValue { get; private set; }

    //构造函数
    public StatueAttribut()
    {
        sid = "";
        fightValue = 0;
        keyValue = new Dictionary<string, float>();
    }
    /// <summary>
    /// The passed dictionary is stored by reference, so AddToKeyValue also changes the caller's
    /// dictionary. If kv is null, AddToKeyValue throws.
    /// </summary>
    public StatueAttribut(string id,float val,Dictionary<string,float> kv)
    {
        sid = id;
        fightValue = val;
        keyValue = kv;
    }

    public void AddToKeyValue(string key, float value)
    {
        if (keyValue.ContainsKey(key))
        {
            keyValue[key] += value;
        }
        else
        {
            keyValue.Add(key, value);
        }
    }
}
