/*
 * Tracks each hero's skins and picks the art, model and icon a hero should show. It falls back to
 * the hero's RoleConfig values when skinSwitch is off, the hero has no RoleSkinData, or its
 * roleActiveSkin flag is false. RoleSkinModel keeps one RoleSkinData per hero in mAllSkins, filled
 * through ClearSkins and AddToSkins, plus a skin-to-icon map built from IconConfig when the model
 * is created. Each RoleSkinData holds every configured RoleSkinConfig of its hero, the skin ids
 * the player owns and the skin in use, and its getters return empty strings unless that skin is
 * owned. The DataAnalysisBy overloads split a string that is either a hero sid or a skin sid into
 * HeroSid and SkinSid on the various hero records.
 */
using static Def;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleSkinModel : BaseModel
{
    /// <summary>
    /// Resolved through Facade for RoleSkinController on every access; this class keeps no static
    /// instance of its own.
    /// </summary>
    public static RoleSkinModel inst
    {
        get
        {
            return Facade.getModuleModel<RoleSkinController, RoleSkinModel>();
        }
    }

    #region public数据;皮肤系统开关 暂用于屏蔽皮肤系统用
    /// <summary>
    /// 皮肤系统开关
    /// </summary>
    public bool skinSwitch = true;
    #endregion
    /// <summary>
    /// One RoleSkinData per hero; nothing stops two entries with the same roleSid, and
    /// GetSkinWithSid then always returns the earlier one.
    /// </summary>
    private List<RoleSkinData> mAllSkins = new List<RoleSkinData>();
    /// <summary>
    /// Skin sid to head icon path, taken from IconConfig rows whose skinSid is non-empty;
    /// RoleSkinData.GetCurrentHead reads it through inst.
    /// </summary>
    internal Dictionary<string, string> SkinToIcon = new Dictionary<string, string>();
    /// <summary>
    /// Hero currently open in the skin view; ActiveSkinBy and IsUseSkinBy dereference it, so it
    /// must be assigned before they are called.
    /// </summary>
    public RoleSkinData Current;
    /// <summary>
    /// Fills SkinToIcon from IconConfig and empties the hero list. Dictionary.Add throws on a
    /// repeated key, so any skinSid met twice by these callbacks ends the load with an exception.
    /// </summary>
    public RoleSkinModel()
    {
        //数据初始化
        Config.FindConfig<IconConfig>(delegate (string id, Config.PreparseInfo info)
        {
            // Rows whose skinSid is empty belong to no skin and are skipped.
            string skins = info.GetContentValue("skinSid");
            //过滤
            if (skins.Length > 0)
                SkinToIcon.Add(skins, info.GetContentValue("icon"));
            return false;
        }, delegate(string sid, IconConfig val, bool isOk)
        {
            if (val.skinSid.Length > 0)
                SkinToIcon.Add(val.skinSid, val.icon);
        });
        ClearSkins();
    }

    #region 数据初始化
    /// <summary>
    /// Appends without replacing an existing entry; call ClearSkins first when rebuilding the list.
    /// </summary>
    public void AddToSkins(RoleSkinData data)
    {
        mAllSkins.Add(data);
    }
    public void ClearSkins()
    {
        mAllSkins.Clear();
    }
    #endregion

    #region 获取roleSkinData
    /// <summary>
    /// 通过roleSid获取roleskindata
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public RoleSkinData GetSkinWithSid(string roleSid)
    {
        // Null or empty sids return null without scanning; otherwise the first entry with a
        // matching roleSid, or null.
        if (!string.IsNullOrEmpty(roleSid))
        {
            return mAllSkins.Find(s => s.roleSid.Equals(roleSid));
        }
        return null;
    }
    /// <summary>
    /// 查看一个role增加皮肤功能是否开启
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public bool CheckRoleOpen(string roleSid)
    {
        // True only when the switch is on, the hero has skin data and its config lists more than
        // one skin, e.g. a hero with skins [a] gives false and [a, b] gives true.
        if (skinSwitch)
        {
            RoleSkinData skin = this.GetSkinWithSid(roleSid);
            if (skin != null)
                return skin.roleActiveSkin;
        }
        return false;
    }
    /// <summary>
    /// 激活某个skin
    /// </summary>
    public bool ActiveSkinBy(string skinSid)
    {
        // Only tests whether the Current hero owns skinSid; no state is changed.
        if (Current.ContainsSkin(skinSid))
            return true;
        return false;
    }
    /// <summary>
    /// 是不是使用的当前皮肤
    /// </summary>
    /// <param name="skinSid"></param>
    /// <returns></returns>
    public bool IsUseSkinBy(string skinSid)
    {
        // Exact string match against the Current hero's skin in use; an empty currentSkinSid
        // matches only an empty skinSid.
        if (Current.currentSkinSid.Equals(skinSid))
            return true;
        return false;
    }
    #region 上阵卡牌资源
    /// <summary>
    /// 英雄上阵卡牌资源疆判断
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public string GetBagCardPath(string roleSid, string strPath)
    {
        // Skin bag art is used only for heroes with more than one skin, otherwise the caller's
        // strPath comes back unchanged. The skin path is empty when the skin in use is not owned.
        if (skinSwitch)
        {
            RoleSkinData skin = this.GetSkinWithSid(roleSid);
            if (skin != null && skin.roleActiveSkin)
                return skin.GetCurrentBagIcon();
        }
        return strPath;
    }
    #endregion

    #region 英雄秀图资源
    /// <summary>
    /// 获取higherarchy中英雄图片
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public string GetRoleShowIcon(RoleConfig role)
    {
        // Same fallback as GetBagCardPath, with role.iconShow as the default; role must be
        // non-null.
        if (skinSwitch)
        {
            RoleSkinData skin = this.GetSkinWithSid(role.Sid);
            if (skin != null && skin.roleActiveSkin)
                return skin.GetCurrentRoleShow();
        }
        return role.iconShow;
    }
    /// <summary>
    /// 为英雄秀重新调整位置等
    /// </summary>
    /// <param name="role"></param>
    /// <param name="target"></param>
    public void SetRoleShowIconOffset(RoleConfig role, FUITexture target)
    {
        // A null target does nothing. With a skin applied, the skin's offset and parent scale are
        // set; otherwise RoleConfig positions the texture itself.
        if (target != null)
        {
            if (skinSwitch)
            {
                RoleSkinData skin = this.GetSkinWithSid(role.Sid);
                if (skin != null && skin.roleActiveSkin)
                    skin.SetCurrentRoleShowOffset(target);
                else
                    role.OnMakeTransformPerfect(target, true);
            }
            else
            {
                role.OnMakeTransformPerfect(target, true);
            }
        }
    }
    #endregion

    #region 英雄头像
    /// <summary>
    /// 获取英雄头像资源
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public string GetRoleHeadPath(RoleConfig role)
    {
        // An active hero whose skin in use is unowned or missing from SkinToIcon yields an empty
        // string, not role.icon.
        if (skinSwitch)
        {
            RoleSkinData skin = this.GetSkinWithSid(role.Sid);
            if (skin != null && skin.roleActiveSkin)
                return skin.GetCurrentHead();
        }
        return role.icon;
    }
    #endregion   

    #region 英雄模型
    /// <summary>
    /// 获取英雄模型资源资源
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public string GetRoleModelResName(RoleConfig role)
    {
        // As with the other getters, an active hero whose skin in use is unowned yields an empty
        // string rather than role.modelResName.
        if (skinSwitch)
        {
            RoleSkinData skin = this.GetSkinWithSid(role.Sid);
            if (skin != null && skin.roleActiveSkin)
                return skin.GetCurrentRoleModel();
        }
        return role.modelResName;
    }
    #endregion
    #endregion

    #region 通过sid取相应皮肤
    /// <summary>
    /// 皮肤激活条件判断使用
    /// </summary>
    /// <param name="cost"></param>
    /// <returns></returns>
    public bool CheckCosts(string[][] cost)
    {
        // Null or empty cost lists count as not affordable; otherwise every row must pass, e.g.
        // with a gold row the player can pay and an item row needing 5 of an item the bag holds 3
        // of, the loop returns false at the second row.
        if (cost != null && cost.Length > 0)
        {
            for (int i = 0; i < cost.Length; i++)
            {
                if (!this.CheckCost(cost[i]))
                    return false;
            }
            return true;
        }
        return false;
    }

    public bool CheckCost(string[] cost)
    {
        // ConfigItem supplies type, itemID and num from the row; types not listed below reach
        // default and count as affordable.
        ConfigItem cfgItem = new ConfigItem(cost);

        switch (cfgItem.type)
        {
            case GoodsResType.item:         //道具
            case GoodsResType.zhaohuan:
                // Both item kinds are checked against the bag; a missing item fails even when num
                // is zero.
                ItemData item = BagModel.inst.GetItemBySid(cfgItem.itemID);
                if (item == null || item.count < cfgItem.num)
                    return false;
                break;
            case GoodsResType.money:        //金币
                // Each currency case fails only when the balance is below num; an equal balance
                // passes.
                if (UserInfoModel.inst.Gold < cfgItem.num)
                    return false;
                break;
            case GoodsResType.rmb:          //元宝
                if (UserInfoModel.inst.RMB < cfgItem.num)
                    return false;
                break;
            case GoodsResType.coinSociaty:  //工会贡献
                if (UserInfoModel.inst.CoinSociaty < cfgItem.num)
                    return false;
                break;
            case GoodsResType.coinArena:    //竞技场荣誉
                if (UserInfoModel.inst.CoinArena < cfgItem.num)
                    return false;
                break;
            case GoodsResType.coinAthena:
                if (UserInfoModel.inst.CoinAthena < cfgItem.num)
                    return false;
                break;
            case GoodsResType.starSoul:      //聚星魂
                if (UserInfoModel.inst.StarSoul < cfgItem.num)
                    return false;
                break;
            case GoodsResType.CoinArenaMore:      //竞技场2
                if (UserInfoModel.inst.CoinArenaMore < cfgItem.num)
                    return false;
                break;
            case GoodsResType.GalaxyCoin:
                if (UserInfoModel.inst.GalaxyCoin < cfgItem.num)
                    return false;
                break;
            case GoodsResType.HonourWarCoin:
                if (UserInfoModel.inst.CoinHonourWar < cfgItem.num)
                    return false;
                break;
            case GoodsResType.TeamServerWar:
                if (UserInfoModel.inst.TeamServerWarCoin < cfgItem.num)
                    return false;
                break;
            case GoodsResType.GalaxyRTPVP:
                if (UserInfoModel.inst.GalaxyRTPVPCoin < cfgItem.num)
                    return false;
                break;
            case GoodsResType.ThreeWorld:
                if (UserInfoModel.inst.ThreeWorldMoney < cfgItem.num)
                    return false;
                break;
            default:
                break;
        }
        return true;
    }
    #endregion

    #region 头像是否可用
    /// <summary>
    /// Heads with a negative stage are always usable. A costed skin's head needs that hero to own
    /// the skin; a free skin, or a head with no skin config, needs the hero owned with Stage
    /// strictly above config.stage, e.g. stage 2 passes at Stage 3 and fails at Stage 2.
    /// </summary>
    public bool CheckCanUseHead(IconConfig config)
    {
        if (config.stage < 0)
        { return true; }
        else
        {
            RoleSkinConfig roleSkinConfig = inst.GetRoleSkinBySid(config.skinSid);
            if (roleSkinConfig != null)
            {
                if (roleSkinConfig.cost.Length > 0)
                {
                    RoleSkinData skinData = GetSkinWithSid(config.roleId);
                    if (skinData != null && skinData.ContainsSkin(config.skinSid))
                    { return true; }
                }
                else
                {
                    RoleData roleData = BagModel.inst.GetRoleDataBySid(config.roleId);
                    if (roleData != null && (roleData.Stage > config.stage))
                    { return true; }
                }
            }
            else
            {
                RoleData roleData = BagModel.inst.GetRoleDataBySid(config.roleId);
                if (roleData != null && (roleData.Stage > config.stage))
                { return true; }
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 通过skinSid获取对应skin类型
    /// </summary>
    public int GetStyleWithSkinSid(string skinSid)
    {
        // Non-skin sids, including null or empty, give style 1; a skin sid is converted whole by
        // ClassStaticEx.ToInt, and skinSwitch is not consulted.
        int style = 1;
        if (isSkinSidBy(skinSid))
        {
            style = ClassStaticEx.ToInt(skinSid);
        }
        return style;
    }
    /// <summary>
    /// 通过skin查询
    /// </summary>
    /// <param name="skinSid"></param>
    /// <returns></returns>
    public RoleSkinConfig GetRoleSkinBySid(string skinSid)
    {
        // The contains check lets unknown sids return null instead of reaching GameConfig.get.
        if (string.IsNullOrEmpty(skinSid))
            return null;
        if (GameConfig.contains<RoleSkinConfig>(skinSid))
            return GameConfig.get<RoleSkinConfig>(skinSid);
        return null;
    }
    /// <summary>
    /// 获取英雄当前时时在使用皮肤
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public string GetMySkinSidBy(string roleSid)
    {
        // Empty when the switch is off or the hero has no data. A multi-skin hero gives its skin
        // in use; a single-skin hero gives its first owned skin, which may also be empty after a
        // logged warning.
        if (skinSwitch)
        {
            RoleSkinData data = GetSkinWithSid(roleSid);
            if (data != null)
            {
                if (data.roleActiveSkin)
                {
                    return data.currentSkinSid;
                }
                else
                { return data.GetFisetSkinSid(); }
            }
        }
        return string.Empty;
    }
    /// <summary>
    ///  获取当前目标英雄在我手里的皮肤  没有则返回roleSid
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public string GetMySkinByRoleSid(string roleSid)
    {
        // Same as GetMySkinSidBy, but the empty outcomes become roleSid; an active hero's
        // currentSkinSid is still returned even when it is empty.
        if (skinSwitch)
        {
            RoleSkinData data = GetSkinWithSid(roleSid);
            if (data != null)
            {
                if (data.roleActiveSkin)
                {
                    return data.currentSkinSid;
                }
                else
                { string first = data.GetFisetSkinSid(); if (first != string.Empty) return first; }
            }
        }
        return roleSid;
    }
    /// <summary>
    /// 判断一个skin是否是激活的
    /// </summary>
    public bool CheckSkinActiveBy(string skinSid)
    {
        // Needs a config with active above zero; a skin with no cost then passes, while a costed
        // skin needs its hero to have several skins and to own it. skinSwitch is not consulted.
        if (!string.IsNullOrEmpty(skinSid))
        {
            RoleSkinConfig config = GetRoleSkinBySid(skinSid);
            if ((config != null) && (config.active > 0))
            {
                if (config.cost.Length <= 0)
                    return true;
                RoleSkinData skinData = GetSkinWithSid(config.roleSid);
                if (skinData != null && (skinData.roleActiveSkin))
                {
                    if (skinData.ContainsSkin(skinSid))
                        return true;
                }
            }
        }
        return false;
    }
    #region 数据解析
    /// <summary>
    /// 针对服务器传来的roleSid处理
    /// </summary>
    /// <param name="skinSid"></param>
    /// <returns></returns>
    public string GetRoleSidBy(string skinSid)
    {
        // With the switch off a skin sid is not recognised and falls to the RoleConfig check,
        // which returns empty unless the string is also a hero sid.
        if (this.isSkinSid(skinSid))
        {
            return GameConfig.get<RoleSkinConfig>(skinSid).roleSid;
        }
        else if (GameConfig.contains<RoleConfig>(skinSid))
        {
            return skinSid;
        }
        return string.Empty;
    }
    /// <summary>
    /// 在BattleView计算各种数值需要使用battleRoleSID&#64;皮肤SID
    /// </summary>
    /// <param name="skinSid"></param>
    /// <returns></returns>
    public string BattleViewGetRoleModelName(string skinSid)
    {
        // Uses isSkinSidBy, so skin models are returned even with skinSwitch off. Any other string
        // is treated as a hero sid and looked up in RoleConfig without a contains check.
        if (isSkinSidBy(skinSid))
        {
            RoleSkinConfig skin = GetRoleSkinBySid(skinSid);
            if (skin != null)
                return skin.modelName;
        }
        else
        {
            string skinRoleSid = DataAnalysisBy(skinSid);
            return GameConfig.get<RoleConfig>(skinRoleSid).modelResName;
        }
        return string.Empty;
    }
    public string GetRoleShowWithSid(string skinSid)
    {
        RoleSkinConfig skinConfig = this.GetRoleSkinBySid(skinSid);
        if (skinConfig != null)
            return skinConfig.roleShow;
        return string.Empty;
    }
    /// <summary>
    /// Places target at the skin's offset and scales its parent to the screen shape: 1.433 at 4:3,
    /// otherwise 1.433 times (4/3) divided by the aspect ratio, e.g. 1920x1080 gives 1.333/1.778 =
    /// 0.75 and a scale of about 1.075. Unknown skin sids leave target untouched.
    /// </summary>
    public void SetRoleShowOffset(FUITexture target, string skinSid)
    {
        RoleSkinConfig skinConfig = this.GetRoleSkinBySid(skinSid);
        if (skinConfig != null)
        {
            target.transform.localPosition = skinConfig.RoleShowOffset;
            Transform parent = target.transform.parent;
            if (parent != null)
            {
                //有些机型很奇葩啊   适配测试
                float width = UnityEngine.Screen.width;
                float height = UnityEngine.Screen.height;
                // At exactly 4:3 the factor below would be 1, so both branches give 1.433.
                if ((width / height).Equals((4 / 3f)))
                {
                    parent.localScale = (Vector3.one) * (1.433f);
                }
                else
                {
                    float widthFactor = (4 / 3f) / (width / height);
                    parent.localScale = (Vector3.one) * (1.433f * widthFactor);
                }
            }
        }
    }
    /// <summary>
    /// Skin sid test gated by skinSwitch; isSkinSidBy is the same test without the switch.
    /// </summary>
    public bool isSkinSid(string str)
    {
        if (skinSwitch)
        {
            return isSkinSidBy(str);
        }
        return false;
    }
    /// <summary>
    /// True only for non-empty strings that key a RoleSkinConfig.
    /// </summary>
    public bool isSkinSidBy(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            if (GameConfig.contains<RoleSkinConfig>(str))
                return true;
        }
        return false;
    }
    /// <summary>
    /// 通过skinSid获取RoleSid  如果是roleSid也返回RoleSid
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string DataAnalysisBy(string str)
    {
        // Ignores skinSwitch, so a skin sid always maps to its hero; any other string, even one
        // naming no hero, comes back as given.
        if (isSkinSidBy(str))
        {
            return GameConfig.get<RoleSkinConfig>(str).roleSid;
        }
        else
        {
            return str;
        }
    }
    #region 数据解析部分   包装类
    /// <summary>
    /// 将记录着英雄sid ，或者 皮肤id&sid数据解析为含有皮肤数据的英雄
    /// </summary>
    public void DataAnalysisBy(string str, ref TeamFightRole role)
    {
        // When skinSwitch is off a skin sid takes the else branch: HeroSid still resolves to the
        // skin's hero through DataAnalysisBy, but SkinSid is left empty.
        if (isSkinSid(str))
        {
            //兼容skinSid数据库
            role.SkinSid = str;
            role.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            role.id = role.HeroSid;
        }
        else
        {
            role.HeroSid = DataAnalysisBy(str);
            role.id = role.HeroSid;
            role.SkinSid = string.Empty;
        }
    }
    /// <summary>
    /// HeroSid is copied from role.Sid in both branches; str only decides whether SkinSid is set.
    /// </summary>
    public void DataAnalysisBy(string str, ref RoleData role)
    {
        if (isSkinSid(str))
        {
            //兼容skinSid数据库
            role.SkinSid = str;
            role.HeroSid = role.Sid;
        }
        else
        {
            role.HeroSid = role.Sid;
            role.SkinSid = string.Empty;
        }
    }
    /// <summary>
    /// This and the following overloads follow the TeamFightRole pattern and differ only in which
    /// field receives the hero sid.
    /// </summary>
    public void DataAnalysisBy(string str, ref FBHeroInfo temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            temp.mID = temp.HeroSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.mID = temp.HeroSid;
            temp.SkinSid = string.Empty;
        }
    }
    public void DataAnalysisBy(string str, ref GfHeroData temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            temp.id = temp.HeroSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.id = temp.HeroSid;
            temp.SkinSid = string.Empty;
        }
    }
    public void DataAnalysisBy(string str, ref ServerWarHeroData temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            temp.id = temp.HeroSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.id = temp.HeroSid;
            temp.SkinSid = string.Empty;
        }
    }
    public void DataAnalysisBy(string str, ref HonourWarRivalRole temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            temp.sid = temp.HeroSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.sid = temp.HeroSid;
            temp.SkinSid = string.Empty;
        }
    }
    public void DataAnalysisBy(string str, ref SharasojyuModel.HeroItemInfo temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            temp.m_SID = temp.HeroSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.m_SID = temp.HeroSid;
            temp.SkinSid = string.Empty;
        }
    }
    public void DataAnalysisBy(string str, ref ArenaOpponentRoleInfo temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            temp.roleSid = temp.HeroSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.roleSid = temp.HeroSid;
            temp.SkinSid = string.Empty;
        }
    }
    public void DataAnalysisBy(string str, ref ArenaMoreOpponentRoleInfo temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
            temp.roleSid = temp.HeroSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.roleSid = temp.HeroSid;
            temp.SkinSid = string.Empty;
        }
    }
    /// <summary>
    /// Only HeroSid and SkinSid are written on this record.
    /// </summary>
    public void DataAnalysisBy(string str, ref TeamFightGuardData temp)
    {
        if (isSkinSid(str))
        {
            temp.SkinSid = str;
            temp.HeroSid = GameConfig.get<RoleSkinConfig>(str).roleSid;
        }
        else
        {
            temp.HeroSid = DataAnalysisBy(str);
            temp.SkinSid = string.Empty;
        }
    }
    #endregion
    /// <summary>
    /// 通过skinSid得到Skin的头像
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string GetSkinIconPathBy(string str, bool isMy)
    {
        // Null or empty input is returned as is, and a string containing '/' is taken as a ready
        // path.
        if (!string.IsNullOrEmpty(str))
        {
            if (str.Contains("/"))
                return str;
            //皮肤系统开关
            else if (skinSwitch)
            {
                // A skin sid's icon comes from the IconConfig row keyed by that same sid.
                if (this.isSkinSid(str))
                {
                    return GameConfig.get<IconConfig>(str).icon;
                }
                else
                {
                    // For the player's own hero the skin in use, or the first owned skin, picks
                    // the icon; for anyone else the role icon is used.
                    if (isMy)
                    {
                        // A hero without an owned skin yields an empty sid and falls back to the
                        // role icon.
                        string mySkinSid = GetMySkinSidBy(str);
                        if (string.IsNullOrEmpty(mySkinSid))
                            return GameConfig.get<RoleConfig>(str).icon;
                        return GameConfig.get<IconConfig>(mySkinSid).icon;
                    }
                    else
                    {
                        return GameConfig.get<RoleConfig>(str).icon;
                    }
                }
            }
            else
            {
                // With the switch off a skin sid is mapped to its hero first, so only role icons
                // are returned.
                string skinRoleSid = DataAnalysisBy(str);
                return GameConfig.get<RoleConfig>(skinRoleSid).icon;
            }
        }
        return str;
    }
    #endregion

    public double GetFixProp(string sid, string propKey)
    {
       RoleSkinData skinData = GetSkinWithSid(sid);
       if (skinData != null)
       {
            for (int i = 0; i < skinData.skinConfigs.Count; i++)
            {
                if (skinData.skinConfigs[i].id == skinData.currentSkinSid)
                {
                    for (int j = 0; j < skinData.skinConfigs[i].prop.Length; j++)
                    {
                        if (skinData.skinConfigs[i].prop[j][0].Equals(propKey))
                        {
                            return ClassStaticEx.ToDouble(skinData.skinConfigs[i].prop[j][1]);
                        }
                    }
                }
            }
       }
       return 0;
    }
}
public class RoleSkinData
{
    public string roleSid;
    /// <summary>
    /// Set only in InitRoleSkinFile: true when the hero's config lists more than one skin.
    /// </summary>
    public bool roleActiveSkin { get; private set; }
    //针对当前roleSid时时刷新的值,roleData& 战斗用
    public string currentSkinSid { get; set; }
    /// <summary>
    /// Every skin listed for the hero, owned or not, in config order; the skin view indexes into
    /// it.
    /// </summary>
    public List<RoleSkinConfig> skinConfigs;
    /// <summary>
    /// Owned skin ids in the order added; the first entry is what GetFisetSkinSid returns.
    /// </summary>
    private List<string> mRoleSkins;
    /// <summary>
    /// After loading, the skin in use starts as the first default skin, or empty when the hero has
    /// none.
    /// </summary>
    public RoleSkinData(string roleSid)
    {
        this.roleSid = roleSid;
        roleActiveSkin = false;
        mRoleSkins = new List<string>();
        skinConfigs = new List<RoleSkinConfig>();
        this.InitRoleSkinFile();
        if (mRoleSkins.Count > 0)
            currentSkinSid = mRoleSkins[0];
        else
            currentSkinSid = string.Empty;
    }
    /// <summary>
    /// roleSid and every listed skin id must exist in GameConfig. A skin with no cost and a
    /// non-zero active value counts as a default and is owned from the start; every listed skin
    /// goes into skinConfigs.
    /// </summary>
    private void InitRoleSkinFile()
    {
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(roleSid);
        if (roleConfig.skin != null && roleConfig.skin.Length > 0)
        {
            roleActiveSkin = roleConfig.skin.Length > 1;
            RoleSkinConfig skin;
            for (int i = 0; i < roleConfig.skin.Length; i++)
            {
                skin = GameConfig.get<RoleSkinConfig>(roleConfig.skin[i]);
                //是否是一个默认皮肤
                if (skin.cost.Length <= 0 && skin.active != 0)
                    mRoleSkins.Add(skin.id);

                skinConfigs.Add(skin);
            }
        }
    }
    /// <summary>
    /// 获取当前选中的皮肤
    /// </summary>
    /// <returns></returns>
    public RoleSkinConfig GetCurrentSkin()
    {
        // Null when the skin in use is not owned, which makes the getters below return empty
        // strings.
        if (ContainsSkin(currentSkinSid))
        {
            return GetSkinWithSid(currentSkinSid);
        }
        return null;
    }
    /// <summary>
    /// 通过skinSid查找键
    /// </summary>
    /// <param name="skinSid"></param>
    /// <returns></returns>
    public RoleSkinConfig GetSkinWithSid(string skinSid)
    {
        if (!string.IsNullOrEmpty(skinSid))
        {
            // Searches the configured skins of this hero for the given skin sid.
            return skinConfigs.Find(s => s.id.Equals(skinSid));
        }
        return null;
    }
    #region 当前卡牌显示资源
    /// <summary>
    /// 获取当前已选中的头像
    /// </summary>
    /// <returns></returns>
    public string GetCurrentHead()
    {
        string head = string.Empty;
        RoleSkinConfig roleSkin = this.GetCurrentSkin();
        if (roleSkin == null) return head;
        if(roleSkin.id != null) RoleSkinModel.inst.SkinToIcon.TryGetValue(roleSkin.id, out head);
        // TryGetValue leaves head null on a miss, so the coalesce turns that into an empty string.
        return head ?? string.Empty;
    }
    /// <summary>
    /// 获取当前已选中英雄背包中卡牌图标
    /// </summary>
    /// <returns></returns>
    public string GetCurrentBagIcon()
    {
        RoleSkinConfig roleSkin = this.GetCurrentSkin();
        if (roleSkin != null)
            return roleSkin.bagShow;
        return string.Empty;
    }
    /// <summary>
    /// 获取当前皮肤中英雄秀的图标
    /// </summary>
    /// <returns></returns>
    public string GetCurrentRoleShow()
    {
        RoleSkinConfig roleSkin = this.GetCurrentSkin();
        if (roleSkin != null)
            return roleSkin.roleShow;
        return string.Empty;
    }
    /// <summary>
    /// 在游戏中为当前英雄秀设置移动等
    /// </summary>
    /// <param name="target"></param>
    public void SetCurrentRoleShowOffset(FUITexture target)
    {
        // Uses this hero's own skin list and the same 4:3 scaling as
        // RoleSkinModel.SetRoleShowOffset; an unknown currentSkinSid leaves target unchanged.
        this.SetRoleShowOffset(target, currentSkinSid);
    }
    /// <summary>
    /// 获取当前皮肤中英雄模型
    /// </summary>
    /// <returns></returns>
    public string GetCurrentRoleModel()
    {
        RoleSkinConfig roleSkin = this.GetCurrentSkin();
        if (roleSkin != null)
            return roleSkin.modelName;
        return string.Empty;
    }
    #endregion
    #region 通过sid取相应数据
    //如果没有取到就默认为当前选中项
    /// <summary>
    /// 模型资源文件
    /// </summary>
    /// <param name="skinSid"></param>
    /// <returns></returns>
    public string GetRoleModelWithSid(string skinSid)
    {
        // Looks only among this hero's skins; another hero's skin sid gives an empty string.
        RoleSkinConfig skinConfig = this.GetSkinWithSid(skinSid);
        if (skinConfig != null)
            return skinConfig.modelName;
        return string.Empty;
    }
    public string GetRoleShowWithSid(string skinSid)
    {
        RoleSkinConfig skinConfig = this.GetSkinWithSid(skinSid);
        if (skinConfig != null)
            return skinConfig.roleShow;
        return string.Empty;
    }
    public void SetRoleShowOffset(FUITexture target, string skinSid)
    {
        RoleSkinConfig skinConfig = this.GetSkinWithSid(skinSid);
        if (skinConfig != null)
        {
            target.transform.localPosition = skinConfig.RoleShowOffset;
            Transform parent = target.transform.parent;
            if (parent != null)
            {
                //有些机型很奇葩啊   适配测试
                float width = UnityEngine.Screen.width;
                float height = UnityEngine.Screen.height;
                if ((width / height).Equals((4 / 3f)))
                {
                    parent.localScale = (Vector3.one) * (1.433f);
                }
                else
                {
                    float widthFactor = (4 / 3f) / (width / height);
                    parent.localScale = (Vector3.one) * (1.433f * widthFactor);
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// 读完本地表之后都会调用此方法
    /// </summary>
    public void ClearSkins()
    {
        // Removes default skins too, so ContainsSkin is false for everything until AddToSkin
        // refills the list; currentSkinSid is left as it was.
        mRoleSkins.Clear();
    }
    /// <summary>
    /// 得到当前拥有的皮肤
    /// </summary>
    /// <param name="id"></param>
    public void AddToSkin(string id)
    {
        // Null, empty and already owned ids are ignored, so the list holds no duplicates.
        if (!string.IsNullOrEmpty(id) && !mRoleSkins.Contains(id))
        {
            mRoleSkins.Add(id);
        }
    }
    public bool ContainsSkin(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            return mRoleSkins.Contains(id);
        }
        return false;
    }
    /// <summary>
    /// 为某个英雄设置一个默认使用皮肤并返回
    /// </summary>
    public string GetFisetSkinSid()
    {
        // Only reads the list; currentSkinSid is not changed.
        if (mRoleSkins.Count > 0)
        {
            return mRoleSkins[0];
        }
        else
        {
            Log.l("警告：=================================>>英雄：" + roleSid + "  没有默认皮肤");
            return string.Empty;
        }
    }
}
