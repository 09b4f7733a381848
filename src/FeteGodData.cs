/*
 * Wraps one fete area config. The constructor loads it by sid and builds a FeteTempleData for
 * every temple id it lists; each temple in turn loads its statues. Temples can then be found by
 * sid, or by the fete type in their own config. Both searches return the first match, or null if
 * none matches.
 */
using System;
using System.Collections.Generic;

public class FeteGodData
{
    public string Sid;
    /// <summary>
    /// 祭天的石像配置
    /// </summary>
    public FeteAreaConfig BaseData;

    public List<FeteTempleData> BaseTempleDataList;

    public FeteGodData(string id)
    {
        Sid = id;
        BaseData = GameConfig.get<FeteAreaConfig>(Sid);
        BaseTempleDataList = new List<FeteTempleData>();
        // The area config must load and list templeIds before this loop runs.
        for (int i = 0, j = BaseData.templeIds.Length; i < j; i++)
        {
            var data = new FeteTempleData(BaseData.templeIds[i]);
            BaseTempleDataList.Add(data);
        }
    }

    public FeteTempleData GetTempleData(string id)
    {
        FeteTempleData reData = null;
        for (int i = 0, j = BaseTempleDataList.Count; i < j; i++)
        {
            if (BaseTempleDataList[i].Sid.Equals(id))
            {
                reData = BaseTempleDataList[i];
                break;
            }
        }
        return reData;
    }

    public FeteTempleData GetTempleDataByType(Def.eFeteType type)
    {
        FeteTempleData reData = null;
        for (int i = 0, j = BaseTempleDataList.Count; i < j; i++)
        {
            if (BaseTempleDataList[i].BaseData.FeteType.Equals(type))
            {
                reData = BaseTempleDataList[i];
                break;
            }
        }
        return reData;
    }
    
}
