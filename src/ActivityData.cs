using System;
using UnityEngine;

/// <summary>
/// 活动数据
/// </summary>
public class ActivityData
{
    //活动序号
    public int id;

    //活动类型 类型为wedo的直接发协议接收返回
    public string type;

    //活动中文描述
    public string name;

    //开始时间
    public long startTime;

    //结束执行时间
    public long operationTime;

    //活动剩余时间
    public long restTime;

    //活动剩余时间 DateTime 格式
    public DateTime restDateTime;

    //领取活动奖励剩余时间
    public long getTime;

    //领取活动结果剩余时间
    public long getResultTime;

    //活动描述
    public string desc;

    //奖励是否领取
    public bool isGet;

    //其他数据
    public object obj;

    //活动是否过期
    public bool isPastDue;

    //活动是否开启
    public bool isOpen;


    private ActivityConfig _baseData;

    /// <summary>
    /// 基础数据
    /// </summary>
    public ActivityConfig baseData
    {
        get
        {
            // Loaded on first read from ActivityConfig by id and then cached; a null result is
            // fetched again on the next read.
            if (_baseData == null)
                _baseData = GameConfig.get<ActivityConfig>(id.ToString());
            return _baseData;
        }
        set
        {
            _baseData = value;
        }
    }

    /// <summary>
    /// 获取角色头像
    /// </summary>
    public String tipIcon;

    /// <summary>
    /// 获取活动展示头像
    /// </summary>
    public String headIcon;

     //活动展示角色sid
     public string gmRoleId;
     //活动展示角色星级
    public int gmRoleStar;
    //活动展示角色描述
    public string gmRoleDesc;
    //活动展示角色名称
    public string gmRoleName;

     //排序字段
    public  int  sort;


    public int refId;

    public string GetRoleIcon()
    {
        // An empty gmRoleId falls back to the config hero icon; an unknown role gives an empty
        // icon path.
        String sid = string.IsNullOrEmpty(gmRoleId) ? baseData.heroIcon : gmRoleId;
        RoleConfig config = GameConfig.get<RoleConfig>(sid);
        return config != null ? config.iconShow : "";
    }

    public void MakeHroIconPerfect(FUITexture texture)
    {
        // Like GetRoleIcon, a missing role config here is skipped without a transform adjustment.
        texture.MakePixelPerfect();
        String sid = string.IsNullOrEmpty(gmRoleId) ? baseData.heroIcon : gmRoleId;
        RoleConfig config = GameConfig.get<RoleConfig>(sid);
        if (config != null)
            config.OnMakeTransformPerfect(texture, false);
    }
}
