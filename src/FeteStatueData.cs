/*
 * Runtime state of one statue in a temple. The constructor loads the statue and role configs and
 * builds the part and pendant entries, all at quality 0 and inactive. SetPartData and
 * SetPendantData update an entry's quality and active flag by sid, and return null when no entry
 * matches. SetPartData also raises the statue's IsActive once any part is activated, and never
 * clears it. The lookup methods accept either an entry object or a value whose ToString gives the
 * sid. IsHasRole asks the bag whether the player owns the statue's role.
 */
using System;
using System.Collections.Generic;

public class FeteStatueData
{
    public string TempleSid;
    public string Sid;
    public bool IsReFlag;
    /// <summary>
    /// 代表一尊神像的配置
    /// </summary>
    public FeteStatueConfig BaseData;
    public RoleConfig BaseRoleData;
    public List<FeteStatuePartData> BasePartDataList;
    public List<FeteStatuePendantData> BasePendantDataList;

    /// <summary>
    /// Only SetPartData sets this, and only to true; nothing here resets it.
    /// </summary>
    public bool IsActive = false;

    public FeteStatueData(string templeId, string id, bool isReFlag=false)
    {
        TempleSid = templeId;
        Sid = id;
        // True for statues built from a temple's reStatueIds list.
        IsReFlag = isReFlag;
        BaseData = GameConfig.get<FeteStatueConfig>(Sid);
        // BaseData must load here, because its roleId, partIds and pendantIds are read without
        // checks.
        BaseRoleData = GameConfig.get<RoleConfig>(BaseData.roleId);
        BasePartDataList = new List<FeteStatuePartData>();
        BasePendantDataList = new List<FeteStatuePendantData>();
        for (int i = 0, j = BaseData.partIds.Length; i < j; i++)
        {
            var data = new FeteStatuePartData(BaseData.partIds[i], 0, false);
            BasePartDataList.Add(data);
        }

        for (int i = 0, j = BaseData.pendantIds.Length; i < j; i++)
        {
            var data = new FeteStatuePendantData(BaseData.pendantIds[i], 0, false);
            BasePendantDataList.Add(data);
        }
    }

    public FeteStatuePartData SetPartData(string id, int quality = 0, bool isActive = false)
    {
        // Activating one part marks the statue active; deactivating a part leaves the flag as it
        // is.
        if (isActive && !IsActive)
            IsActive = true;
        var data = GetPartData(id);
        if (data != null)
        {
            data.Quality = quality;
            data.IsActive = isActive;
        }
        return data;
    }

    public FeteStatuePendantData SetPendantData(string id, int quality = 0, bool isActive = false)
    {
        var data = GetPartAccWidthID(id);
        if (data != null)
        {
            data.Quality = quality;
            data.IsActive = isActive;
        }
        return data;
    }

    public FeteStatuePartData GetPartData(object statuePart)
    {
        FeteStatuePartData data = null;
        // An entry passed in is returned as it is. Anything else is matched by its ToString
        // against the part sids, so a null argument throws.
        if (statuePart is FeteStatuePartData)
        {
            data = (FeteStatuePartData)statuePart;
        }
        if (data != null)
            return data;

        for (int i = 0, j = BasePartDataList.Count; i < j; i++)
        {
            if (BasePartDataList[i].Sid.Equals(statuePart.ToString()))
            {
                data = BasePartDataList[i];
                break;
            }
        }
        return data;
    }

    public FeteStatuePendantData GetPendantData(object statuePendant)
    {
        FeteStatuePendantData data = null;
        if (statuePendant is FeteStatuePendantData)
        {
            data = (FeteStatuePendantData)statuePendant;
        }
        if (data != null)
            return data;
        data = GetPartAccWidthID(statuePendant.ToString());
             
        return data;
    }

    public FeteStatuePendantData GetPartAccWidthID(string accId)
    {
        FeteStatuePendantData data = null;
        for (int i = 0; i < BasePendantDataList.Count; i++)
        {
            if (BasePendantDataList[i].Sid.Equals(accId))
            {
                data = BasePendantDataList[i];
                break;
            }
        }
        return data;
    }

    public bool IsHasRole
    {
        get
        {
            if (BagModel.inst.GetRoleDataBySid(BaseData.roleId) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
