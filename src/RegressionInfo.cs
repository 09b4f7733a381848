/*
 * Builds the reward plans of a return event from config and tracks each reward's state. The
 * RegressionInfo constructor takes a RegressionConfig and a plan type, "preferential" or
 * "day_gift". For each id list it looks up a RegressionItemConfig, wraps it in a
 * RegressionItemData and sets its State. It stores each item in a group list keyed "1" to "8" and
 * also in one flat map by Id. GroupDatasByType later rebuilds the group lists of one type from
 * that flat map. RegressionItemData and RegressionPrivilegeInfo read live values from
 * RegressionModel.inst and UserInfoModel.inst each time their properties are read.
 */
using System.Collections.Generic;

/// <summary>
/// 大回归奖励方案Model
/// </summary>
public class RegressionInfo
{
	/// <summary>
	/// Group lists keyed "1" to "4" for day gifts and "5" to "8" for preferential offers; each list
	/// keeps the order of its config id array until GroupDatasByType replaces it.
	/// </summary>
	public Dictionary<string, List<RegressionItemData>> AllRegressionDatas = new Dictionary<string, List<RegressionItemData>>();
	/// <summary>
	/// Flat lookup by item Id, shared by all groups; Dictionary.Add throws ArgumentException if the
	/// same Id shows up twice, even across two different id lists of one plan type.
	/// </summary>
	public Dictionary<string, RegressionItemData> regressionDatas = new Dictionary<string, RegressionItemData>();
	public RegressionInfo(RegressionConfig regressionConfig,string type)
	{
		// Any other type string matches no case, so both dictionaries stay empty.
		switch (type)
		{
		    // Preferential offers start as CanGet no matter how many days the player has logged
		    // in; whether they can really be bought is decided later by CanGetOrBuy.
		    case "preferential":
		    List<RegressionItemData> arenaPreferentialList = new List<RegressionItemData>();
		    for(int i = 0; i < regressionConfig.ArenaPreferentialIds.Length; i++)
		    {
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.ArenaPreferentialIds[i]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.State = (int)E_RegressionState.CanGet;
		        arenaPreferentialList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("5", arenaPreferentialList);
		    List<RegressionItemData> athenaPreferentialList = new List<RegressionItemData>();
		    for(int i = 0; i < regressionConfig.AthenaPreferentialIds.Length; i++)
		    {
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.AthenaPreferentialIds[i]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.State = (int)E_RegressionState.CanGet;
		        athenaPreferentialList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("6", athenaPreferentialList);
		    List<RegressionItemData> materialPreferentialList = new List<RegressionItemData>();
		    for(int i = 0; i < regressionConfig.MaterialPreferentialIds.Length; i++)
		    {
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.MaterialPreferentialIds[i]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.State = (int)E_RegressionState.CanGet;
		        materialPreferentialList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("7", materialPreferentialList);
		    List<RegressionItemData> signInPreferentialList = new List<RegressionItemData>();
		    for(int i = 0; i < regressionConfig.SignInPreferentialIds.Length; i++)
		    {
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.SignInPreferentialIds[i]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.State = (int)E_RegressionState.CanGet;
		        signInPreferentialList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("8", signInPreferentialList);

		        break;
		    case "day_gift":
		    List<RegressionItemData> expList = new List<RegressionItemData>();
		    for (int i = 0; i < regressionConfig.ExpIds.Length; i++)
		    {
		        // Each ExpIds entry is a string array: element 0 is the day number and element 1
		        // is the item config id.
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.ExpIds[i][1]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.Days = StringKit.toInt(regressionConfig.ExpIds[i][0]);
		        // The State is fixed from LoginDays at construction time. For example, Days 3 with
		        // LoginDays 2 gives UnReach, and Days 2 with LoginDays 2 gives CanGet.
		        if (regressionItemData.Days > RegressionModel.inst.LoginDays)
		        {
		            regressionItemData.State =(int) E_RegressionState.UnReach;
		        }
		        else
		        {
		            regressionItemData.State = (int) E_RegressionState.CanGet;
		        }
		        expList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("1", expList);

		    // Resource, material and hero rewards below follow the same day-gated pattern as the
		    // experience list, under keys "2", "3" and "4".
		    List<RegressionItemData> resourceList = new List<RegressionItemData>();
		    for (int i = 0; i < regressionConfig.ResourceIds.Length; i++)
		    {
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.ResourceIds[i][1]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.Days = StringKit.toInt(regressionConfig.ResourceIds[i][0]);
		        if (regressionItemData.Days > RegressionModel.inst.LoginDays)
		        {
		            regressionItemData.State = (int) E_RegressionState.UnReach;
		        }
		        else
		        {
		            regressionItemData.State = (int) E_RegressionState.CanGet;
		        }
		        resourceList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("2", resourceList);
		        
		    List<RegressionItemData> materialList = new List<RegressionItemData>();
		    for (int i = 0; i < regressionConfig.MaterialIds.Length; i++)
		    {
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.MaterialIds[i][1]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.Days = StringKit.toInt(regressionConfig.MaterialIds[i][0]);
		        if (regressionItemData.Days > RegressionModel.inst.LoginDays)
		        {
		            regressionItemData.State = (int) E_RegressionState.UnReach;
		        }
		        else
		        {
		            regressionItemData.State = (int) E_RegressionState.CanGet;
		        }
		        materialList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("3", materialList);

		    List<RegressionItemData> heroList = new List<RegressionItemData>();
		    for (int i = 0; i < regressionConfig.RoleIds.Length; i++)
		    {
		        RegressionItemConfig itemConfig = GameConfig.get<RegressionItemConfig>(regressionConfig.RoleIds[i][1]);
		        RegressionItemData regressionItemData = new RegressionItemData(itemConfig);
		        regressionItemData.Days = StringKit.toInt(regressionConfig.RoleIds[i][0]);
		        if (regressionItemData.Days > RegressionModel.inst.LoginDays)
		        {
		            regressionItemData.State =(int)E_RegressionState.UnReach;
		        }
		        else
		        {
		            regressionItemData.State = (int) E_RegressionState.CanGet;
		        }
		        heroList.Add(regressionItemData);
		        regressionDatas.Add(regressionItemData.Id, regressionItemData);
		    }
		    AllRegressionDatas.Add("4", heroList);
		        break;
		}
	}
    /// <summary>
    /// 按奖励方案类型对奖励Data进行分组
    /// </summary>
    public void GroupDatasByType(string type)
    {
        // Fresh lists are built on each call, so a regroup replaces the old lists rather than
        // appending to them.
        List<RegressionItemData> dayExpList = new List<RegressionItemData>();
        List<RegressionItemData> dayResourceList = new List<RegressionItemData>();
        List<RegressionItemData> dayMaterialList = new List<RegressionItemData>();
        List<RegressionItemData> dayHeroList = new List<RegressionItemData>();
        List<RegressionItemData> arenaPreferentialList = new List<RegressionItemData>();
        List<RegressionItemData> athenaPreferentialList = new List<RegressionItemData>();
        List<RegressionItemData> materialPreferentialList = new List<RegressionItemData>();
        List<RegressionItemData> singInPreferentialList = new List<RegressionItemData>();

        // Items are grouped by their own RegressionType from config, not by which id list produced
        // them. An item whose RegressionType is outside "1" to "8" is left out of every list.
        // Within a list, the order follows the dictionary's enumeration.
        foreach (var kv in regressionDatas)
        {
            var itemData = kv.Value;
            switch (itemData.RegressionType)
            {
                case "1":
                    dayExpList.Add(itemData);
                    break;
                case "2":
                    dayResourceList.Add(itemData);
                    break;
                case "3":
                    dayMaterialList.Add(itemData);
                    break;
                case "4":
                    dayHeroList.Add(itemData);
                    break;
                case "5":
                    arenaPreferentialList.Add(itemData);
                    break;
                case "6":
                    athenaPreferentialList.Add(itemData);
                    break;
                case "7":
                    materialPreferentialList.Add(itemData);
                    break;
                case "8":
                    singInPreferentialList.Add(itemData);
                    break;
            }
        }
        // Only the four keys of the requested type are replaced. Items of the other type are
        // collected but thrown away, and an unknown type changes nothing.
        if (type == "preferential")
        {
            AllRegressionDatas["5"] = arenaPreferentialList;
            AllRegressionDatas["6"] = athenaPreferentialList;
            AllRegressionDatas["7"] = materialPreferentialList;
            AllRegressionDatas["8"] = singInPreferentialList;
        }
        else if (type == "day_gift")
        {
            AllRegressionDatas["1"] = dayExpList;
            AllRegressionDatas["2"] = dayResourceList;
            AllRegressionDatas["3"] = dayMaterialList;
            AllRegressionDatas["4"] = dayHeroList;
        }
    }
}
/// <summary>
/// One reward entry: either a claim gated by login day or a priced offer, with its awards parsed
/// from config.
/// </summary>
public class RegressionItemData
{
	//天数领取
	public int Days;
    public string Id;
    public int OldPrice;
    public int NowPrice;
    public string Type;
    public int MaxTimes;
    public List<AwardData> Awards = new List<AwardData>();
    public int State;
    public int BoughtTimes;
    public int ChooseNum;
    /// <summary>
    /// Items with Type "1" are claimable only when State holds the raw value 2. Every other Type is
    /// a purchase. For example, MaxTimes 3, BoughtTimes 2, RMB 100 and NowPrice 60 gives true, and
    /// one more purchase makes it false.
    /// </summary>
    public bool CanGetOrBuy
    {
        get
        {
            if (Type == "1")
            {
                return State == 2;
            }
            else
            {
                return BoughtTimes < MaxTimes && UserInfoModel.inst.RMB >= NowPrice;
            }
        }
    }

    /// <summary>
    /// Group key "1" to "8" that GroupDatasByType uses to sort this item.
    /// </summary>
    public string RegressionType;

    public RegressionItemData(RegressionItemConfig itemConfig)
    {
        Id = itemConfig.Id;
        OldPrice = itemConfig.OldPrice;
        NowPrice = itemConfig.NowPrice;
        Type = itemConfig.Type;
        RegressionType = itemConfig.RegressionType;
        ChooseNum = itemConfig.chooseNum;
        // A config MaxTimes of zero or below falls back to RegressionModel.inst.OfflineTime,
        // truncated to int.
        MaxTimes = itemConfig.MaxTimes > 0 ? itemConfig.MaxTimes : (int)RegressionModel.inst.OfflineTime;
        // When chooseNum is positive, each award row holds a choice id at index 0 followed by
        // three award fields, so each row needs at least four elements. Otherwise the whole row is
        // passed to FormatCfgAward unchanged.
        if (itemConfig.chooseNum > 0)
        {
            for (int j = 0; j < itemConfig.Awards.Length; j++)
            {
                string[] strArr = { itemConfig.Awards[j][1], itemConfig.Awards[j][2], itemConfig.Awards[j][3] };
                AwardData award = Utils.FormatCfgAward(strArr);
                award.ChooseId = itemConfig.Awards[j][0];
                Awards.Add(award);
            }
        }
        else
        {
            for (int j = 0; j < itemConfig.Awards.Length; j++)
            {
                AwardData award = Utils.FormatCfgAward(itemConfig.Awards[j]);
                Awards.Add(award);
            }
        }
    }
}

/// <summary>
/// Per-day privilege values, each looked up from the current BackDays when read.
/// </summary>
public class RegressionPrivilegeInfo
{
    /// <summary>
    /// Free Shaka change counts indexed by return day; the last element is used for every later
    /// day.
    /// </summary>
    public int[] FreeCountForShaka;
    public int[] AthenaCount;
    public int[][] ShakaCostArr;
    public string Content;
    public bool ShakaEnabel=false;
    public bool AthenaEnabel=false;
    /// <summary>
    /// Uses day BackDays at index BackDays - 1 while BackDays is below the array length, and the
    /// last element otherwise. With a length of 3, BackDays 1 reads [0], 2 reads [1], and both 3
    /// and 5 read [2].
    /// </summary>
    public int FreeChangeCountForShaka
    {
        get
        {
            if (RegressionModel.inst.BackDays < FreeCountForShaka.Length)
            {
                return FreeCountForShaka[RegressionModel.inst.BackDays - 1];
            }
            else
            {
                return FreeCountForShaka[FreeCountForShaka.Length - 1];
            }
        }
    }
    /// <summary>
    /// Same day lookup as FreeChangeCountForShaka, applied to the sweep counts.
    /// </summary>
    public int AthenaSweepCount
    {
        get
        {
            if (RegressionModel.inst.BackDays < AthenaCount.Length)
            {
                return AthenaCount[RegressionModel.inst.BackDays - 1];
            }
            else
            {
                return AthenaCount[AthenaCount.Length - 1];
            }
        }
    }
    /// <summary>
    /// Returns the whole cost row for the current day, using the same indexing rule as the counts
    /// above.
    /// </summary>
    public int[] ShakaCostArrByDay
    {
        get
        {
            if (RegressionModel.inst.BackDays < ShakaCostArr.Length)
            {
                return ShakaCostArr[RegressionModel.inst.BackDays - 1];
            }
            else
            {
                return ShakaCostArr[ShakaCostArr.Length - 1];
            }
        }
    }
    /// <summary>
    /// Assigns the config's array references without copying them, so both objects share the same
    /// arrays. Both enable flags keep their default of false here.
    /// </summary>
    public RegressionPrivilegeInfo(RegressionPrivilegeConfig privilege)
    {
        FreeCountForShaka = privilege.FreeTimes;
        AthenaCount = privilege.SweepCount;
        ShakaCostArr = privilege.CostNum;
        Content = privilege.Content;
    }
}
