/*
 * One temple. The constructor loads the temple config by sid and builds a FeteStatueData for each
 * id in statueIds, then for each id in reStatueIds flagged as re-statues. It passes its own sid to
 * each as the statue's temple. The lookups by statue sid and by role id search only the main
 * statue list and return the first match or null. IsHasAnyOneRole asks the bag about each role in
 * the config's roleArr and is true once any one is owned.
 */
using System;
using System.Collections.Generic;

public class FeteTempleData
{
    public string Sid;
    /// <summary>
    /// 代表一个祭天庙宇的配置
    /// </summary>
    public FeteTempleConfig BaseData;
    /// <summary>
    /// 石像列表（6个）
    /// </summary>
    public List<FeteStatueData> BaseStatueDataList;
    /// <summary>
    /// 石像列表（6个）
    /// </summary>
    public List<FeteStatueData> BaseReStatueDataList;

    public FeteTempleData(string id)
    {
        Sid = id;
        BaseData = GameConfig.get<FeteTempleConfig>(Sid);
        BaseStatueDataList = new List<FeteStatueData>();
        BaseReStatueDataList = new List<FeteStatueData>();
        // BaseData must load, because statueIds and reStatueIds are read without a null check.
        for (int i = 0, j = BaseData.statueIds.Length; i < j; i++)
        {
            var data = new FeteStatueData(Sid, BaseData.statueIds[i]);
            BaseStatueDataList.Add(data);
        }

        for (int i = 0, j = BaseData.reStatueIds.Length; i < j; i++)
        {
            var data = new FeteStatueData(Sid, BaseData.reStatueIds[i], true);
            BaseReStatueDataList.Add(data);
        }
    }

    /// <summary>
    /// 找个某尊神像的数据
    /// </summary>
    /// <param name="id"></param>
    public FeteStatueData GetStatueData(string id)
    {
        for (int i = 0; i < BaseStatueDataList.Count; i++)
        {
            if (BaseStatueDataList[i].Sid.Equals(id))
            {
                return BaseStatueDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据具体英雄找到对应的激活神像
    /// </summary>
    public FeteStatueData GetStatueDataByRoleId(string roleId)
    {
        FeteStatueData data = null;
        for (int i = 0, j = BaseStatueDataList.Count; i < j; i++)
        {
            // Matches the role id stored in each statue's config, not a role the player owns.
            if (BaseStatueDataList[i].BaseData.roleId.Equals(roleId))
            {
                data = BaseStatueDataList[i];
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// 该庙至少有一个神位被英雄占领了 
    /// </summary>
    public bool IsHasAnyOneRole
    {
        get
        {
            bool flag = false;
            // Checks the temple config's roleArr, not the statues' roles; an empty array gives
            // false.
            for (int i = 0, j = BaseData.roleArr.Length; i < j; i++)
            {
                RoleData data = BagModel.inst.GetRoleDataBySid(BaseData.roleArr[i]);
                if (data != null)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
    }

}
