/*
 * Static front for configuration tables held by Config, where tables are named by a string or by
 * the short name of a GameConfigData type and rows are looked up by string id. Most methods
 * forward directly, but get logs an error and returns null for a missing row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏配置表
/// </summary>
public static class GameConfig
{

    /// <summary>
    /// 获取表数量
    /// </summary>
    public static int getCount(string name)
    {
        return Config.getCount(name);
    }

    /// <summary>
    /// 获取表数量
    /// </summary>
    public static int getCount<T>()
        where T : GameConfigData
    {
        return Config.getCount<T>();
    }

    /// <summary>
    /// 是否包含
    /// </summary>
    public static bool contains(string name, string sid)
    {
        return Config.contains(name, sid);
    }

    public static bool contains<T>(string id)
        where T : GameConfigData
    {
        // typeof(T).Name omits the namespace, so the table name must equal the bare class name.
        return contains(typeof(T).Name, id);
    }

    /// <summary>
    /// 获取对象
    /// </summary>
    public static GameConfigData get(string name, string id)
    {
        if (Config.contains(name, id)) return Config.get(name, id) as GameConfigData;
        else
        {
            Log.error(name, "not find config from id ", id);
            return null;
        }
    }

    public static T get<T>(string id)
        where T : GameConfigData
    {
        // A null or empty id returns null without logging, unlike an unknown id, which get(name,
        // id) logs.
        if (string.IsNullOrEmpty(id)) return null;
        return get(typeof(T).Name, id) as T;
    }

    /// <summary>
    /// 获取表所有内容
    /// </summary>
    public static Dictionary<string, ConfigData> getConfig<T>()
        where T : ConfigData
    {
        return Config.getConfig<T>();
    }
    public static Dictionary<string, ConfigData> getConfig(string name)
    {
        return Config.getConfig(name);
    }
}
