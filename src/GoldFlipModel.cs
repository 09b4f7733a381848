/*
 * Holds the client-side state of a gold card-flip activity and derives UI decisions from it.
 * GoldFlipNet.RetInfo first fills the card slots, cost data, points and reward tiers.
 * ReadAndNewStor later refreshes cards and points from a server reply and then runs the stored
 * callback. The card and reward dictionaries are keyed 0..Count-1 and read with indexed loops, so
 * every key in that range must exist. cBandData is a string snapshot of the slots that ChangeAward
 * uses to reshuffle the face-down cards.
 */
using System.Collections.Generic;
public class GoldFlipModel : BaseModel
{
    public static GoldFlipModel Inst
    {
        get
        {
            // Looked up through Facade for the GoldFlipController module on every access.
            return Facade.getModuleModel<GoldFlipController, GoldFlipModel>();
        }
    }

    //选框数据位置
    public Dictionary<int, BandData> allBanData = new Dictionary<int, BandData>();
    //剩余选项数据位置
    public Dictionary<int, BandData> spaceDataDic = new Dictionary<int, BandData>();
    //活动数据
    public ActivityData ActData;
    //消耗数据
    public CastProp _castProp;



    //剩余翻牌次数
    public int awardMun = 0;
    //当前积分
    public string integral = string.Empty;
    //每次翻牌增加的积分
    public string add_integral = string.Empty;
    //积分数据
    public Dictionary<int, IntegalRewardData> IntegralRewardDic = new Dictionary<int, IntegalRewardData>();
    //通用积分数据
    public List<CommonPointRewardData> PointRewardData = new List<CommonPointRewardData>();
    //二次翻开的数据限制
    public bool isExitCost = false;

    /// <summary>
    /// Run by ReadAndNewStor after an "r_ok" reply; GoldFlipNet.BinginGO stores it here.
    /// </summary>
    public CallBack call;

    //是否结束
    public bool isback = false;

    /// <summary>
    /// 是否达到指定个数的金币翻牌
    /// </summary>
    /// <returns></returns>
    public bool isAchieveNum(int num)
    {
        // Counts face-up cards (isback false) of the normal feature type and returns as soon as
        // the count reaches num; add and multi cards never count. With num 2 and slots [face-up
        // normal, face-down, face-up normal], it returns true at the third slot. An empty
        // dictionary always yields false, even for num 0.
        int count = 0;
        for (int i = 0; i < allBanData.Count; i++)
        {
            if (!allBanData[i].isback)
            {
                switch (allBanData[i].type)
                {
                    case GoldFeaturesType.normal:
                        count++;
                        break;
                    default:
                        break;
                }
            }
            if (count >= num)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Rewards from the latest flip reply, written by GoldFlipNet.ReadGetAwake; each entry is {type
    /// code, 0, amount} as built with GetGoldType.
    /// </summary>
    public int[][] Awake;
    /// <summary>
    /// 当前活动开启状态
    /// </summary>
    /// <returns></returns>
    public bool isOpen()
    {
        if (ActData != null)
        {
            // Open only strictly between startTime and startTime + operationTime, compared with
            // the current Unix time; both ends are excluded.
            long expiredTimestamp = ActData.startTime + ActData.operationTime;
            if (ActData.startTime < STime.getNowUnixTime() && expiredTimestamp > STime.getNowUnixTime())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Per-slot snapshot of {index, amount, feature type name}, created by RetInfo and refilled by
    /// ReadAndNewStor; it is null until RetInfo has run, so ReadAndNewStor and ChangeAward need
    /// that call first.
    /// </summary>
    public List<string[]> cBandData;
    /// <summary>
    /// 红点提示
    /// </summary>
    public bool ChakeRed()
    {
        //当前已替换的卡牌数超过最大替换数量时 返回
        if (_castProp.Remainingnum >= _castProp.costnum)
        {
            // Reached when Remainingnum is at least costnum; _castProp is created by RetInfo and
            // must exist before this check.
            return true;
        }
        //可以购买翻拍卡牌数量>0时，返回
        if (_castProp.canBuynum > 0)
        {
            return true;
        }
        // With neither cost condition met, the badge depends only on whether a reward tier can be
        // claimed.
        return IntegralRed();
    }

    public bool IntegralRed()
    {
        for (int i = 0; i < IntegralRewardDic.Count; i++)
        {
            // A tier is claimable when the current points, parsed from the integral string, reach
            // its CanGetLimit and it is not yet collected.
            if (integral.ToInt() >= IntegralRewardDic[i].CanGetLimit && !IntegralRewardDic[i].isGet)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 更新奖励界面
    /// </summary>
    public void UpdataAwade()
    {
        for (int i = 0; i < allBanData.Count; i++)
        {
            // Only slots whose selection frame is visible are reset: the frame is hidden and the
            // award cleared.
            if (allBanData[i].select_frame.gameObject.activeSelf)
            {
                allBanData[i].select_frame.gameObject.SetActive(false);

                allBanData[i].award = null;
            }
        }
        // Points are kept as strings and added numerically: integral "120" with add_integral "10"
        // becomes "130".
        integral = (integral.ToInt() + add_integral.ToInt()).ToString();
        isExitCost = false;

    }

    /// <summary>
    /// 读取或更新数据
    /// </summary>
    /// <param name="msg"></param>
    public void ReadAndNewStor(ErlKVMessage msg)
    {
        if (msg.Cmd == "r_ok")
        {
            // The snapshot is rebuilt from the reply; cards whose position has no slot in
            // allBanData are skipped and add no entry.
            cBandData.Clear();

            ErlType erlType = msg.getValue("msg");

            if (erlType is ErlArray)
            {
                ErlArray array = msg.getValue("msg") as ErlArray;
                // Reply layout: element 0 is the card list, element 1 the new points total.
                var list = array.Value[0] as ErlList;
                for (int i = 0; i < list.Value.Length; i++)
                {
                    var Data1 = list.Value[i] as ErlArray;
                    if (allBanData.ContainsKey(i))
                    {
                        allBanData[i]._index = Data1.Value[0].getValueString().ToInt();
                        var Data2 = Data1.Value[1] as ErlArray;
                        // Award layout is {type code from GetGoldType, 0, amount}; the middle
                        // field holds a prop id in reward tiers and is 0 here.
                        allBanData[i].award = new int[] { GetGoldType(Data2.Value[0].getValueString()), 0, Data2.Value[1].getValueString().ToInt() };
                        allBanData[i].type = mGetType(Data2.Value[2].getValueString());
                        allBanData[i].bandatanum = Data2.Value[1].getValueString().ToInt();
                        // A back flag of "0" marks the card as face down; any other value makes it
                        // face up.
                        allBanData[i].isback = Data1.Value[2].getValueString().Equals("0");

                        cBandData.Add(new string[] { allBanData[i]._index.ToString(), Data2.Value[1].getValueString(), allBanData[i].type.ToString() });
                    }
                }
                integral = array.Value[1].getValueString();
            }
            // Runs for every "r_ok" reply, even when the payload is not an array and nothing was
            // updated.
            if (call != null) call();
        }
    }

    public static int[] GetIndexRandomNum(int minValue, int maxValue)//选出minValue  和 maxValue  之间 n个不同的 随机整数
    {
        // Produces a random ordering of every integer from minValue up to but excluding maxValue
        // with a Fisher-Yates draw: each pick takes a random remaining slot and moves the last
        // remaining value into it. For (0, 3) temp starts {0,1,2}; drawing a=1 yields 1 and temp
        // shrinks to {0,2}, and so on until all three are used. Equal bounds give an empty array.
        System.Random ran = new System.Random();
        int random = UnityEngine.Mathf.Abs(maxValue - minValue);
        int n = random;
        int[] temp = new int[random];
        int[] last = new int[random];
        int tempindex = 0;
        for (int i = minValue; i < maxValue; i++)
        {
            temp[tempindex] = i;
            tempindex++;
        }
        for (int i = 0; i < random; i++)
        {
            int a = ran.Next(0, n);
            last[i] = temp[a];
            temp[a] = temp[n - 1];
            n--;
        }
        return last;
    }
    /// <summary>
    /// 更换数据
    /// </summary>
    public void ChangeAward()
    {
        // Revealed cards (isback false) drop their matching entry from cBandData, so the entries
        // left describe the face-down cards.
        int count = 0;
        for (int i = 0; i < allBanData.Count; i++)
        {
            if (!allBanData[i].isback)
            {
                int idx = cBandData.FindIndex((string[] item) => { return item[0].Equals(allBanData[i]._index.ToString()); });
                if (idx != -1)
                {
                    cBandData.RemoveAt(idx);
                }
                count++;
            }
        }
        // ints is a random permutation of 0..n-1, where n is the face-down count; with 4 slots and
        // 1 revealed it orders {0,1,2}. Each face-down slot then takes amount and type from a
        // distinct remaining entry, shuffling the hidden contents among those slots.
        int[] ints = GetIndexRandomNum(0, allBanData.Count - count);
        int i_index = 0;
        for (int i = 0; i < allBanData.Count; i++)
        {
            if (allBanData[i].isback)
            {
                // Only amount and type change; the slot's _index and award stay as they were.
                allBanData[i].bandatanum = cBandData[ints[i_index]][1].ToInt();
                allBanData[i].type = mGetType(cBandData[ints[i_index]][2]);
                i_index++;
            }
        }
    }

    public int GetGoldType(string _type)
    {
        // Maps server currency names to type codes: role_money 3, rmb 4, prop 1; any other name
        // gives 0.
        int Type = 0;
        switch (_type)
        {
            case "role_money":
                Type = 3;
                break;
            case "rmb":
                Type = 4;
                break;

            case "prop":
                Type = 1;
                break;
            default:
                break;
        }
        return Type;
    }

    public GoldFeaturesType mGetType(string type)
    {
        // Empty and unrecognised strings both map to normal.
        GoldFeaturesType Type = GoldFeaturesType.normal;
        switch (type)
        {
            case "":
                Type = GoldFeaturesType.normal;
                break;
            case "add":
                Type = GoldFeaturesType.add;
                break;
            case "multi":
                Type = GoldFeaturesType.multi;
                break;

            default:
                break;
        }
        return Type;
    }


    public List<CommonPointRewardData> GetCommonData()
    {
        // The same PointRewardData list is cleared and refilled, so a list returned by an earlier
        // call changes too.
        PointRewardData.Clear();
        for (int i = 0; i < IntegralRewardDic.Count; i++)
        {
            CommonPointRewardData Data = new CommonPointRewardData();
            Data._index = i;
            Data._ranking_mask_bg = "info_bg";
            Data._status_label = new string[] { Lang.get("ScriptLang_149") };
            Data._status_sprite = new string[] { "label_weilingqu", "label_yilingqu" };
            Data._isGet = IntegralRewardDic[i].isGet;
            Data._award = IntegralRewardDic[i].reward;
            Data._ranking_num = IntegralRewardDic[i].CanGetLimit;
            if (!Data._isGet)
            {
                // Only uncollected tiers get isCanGet computed; collected tiers keep the value a
                // new object starts with.
                Data.isCanGet = integral.ToInt() >= IntegralRewardDic[i].CanGetLimit;
            }
            PointRewardData.Add(Data);

        }
        return PointRewardData;
    }


    // 模块关闭
    public void mClose()
    {

    }
}

public class BandData
{
    int index;
    public int _index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }
    /// <summary>
    /// Card amount, parsed from the second field of the card's content array.
    /// </summary>
    public int bandatanum;
    public UnityEngine.Vector3 vec3;
    //卡牌状态
    public bool isback;


    public int[] award;
    //金币特征
    public GoldFeaturesType type;

    /// <summary>
    /// 金币特征对象
    /// </summary>
    public UISprite goldtype;
    /// <summary>
    /// 选中框体
    /// </summary>
    public UISprite select_frame;
    /// <summary>
    /// 金币数量
    /// </summary>
    public UILabel goldenum;

    /// <summary>
    /// 增加积分和牌背后数量
    /// </summary>
    public UILabel luckycoin;

    /// <summary>
    /// 反级组件
    /// </summary>
    public UnityEngine.GameObject backbg;

    /// <summary>
    /// 正面组件
    /// </summary>
    public UnityEngine.GameObject positivebg;

    /// <summary>
    /// 此预制体本身
    /// </summary>
    public UnityEngine.GameObject thisObg;

    /// <summary>
    /// 当前数据所在位置
    /// </summary>
    public int pos_index;

    /// <summary>
    /// 卡牌翻转操作
    /// </summary>
    public void BandDataOnclick()
    {
        // Shows the back when isback is true and the front otherwise, so exactly one of the two is
        // active.
        backbg.SetActive(isback);
        positivebg.SetActive(!isback);
    }

    public void SetGoldSprite(int num)
    {
        if (type == GoldFeaturesType.normal)
        {
            // Normal cards use the sprite "Gold" + t, where t is the interval that config entry
            // "1" gives for this amount, and show the amount as text.
            int t = Config.get<GoldFlipGoldTypeConfig>("1").Get_Interval(num);
            goldtype.gameObject.SetActive(true);
            goldenum.gameObject.SetActive(true);
            luckycoin.gameObject.SetActive(false);
            goldtype.spriteName = "Gold" + t;
            goldenum.text = num.ToString();
        }
        else
        {
            goldtype.gameObject.SetActive(false);
            goldenum.gameObject.SetActive(false);
            luckycoin.gameObject.SetActive(true);
            switch (type)
            {
                case GoldFeaturesType.add:
                    // Add cards show the localized text followed by the amount wrapped in label
                    // color markup; every other non-normal type uses the multiple format string
                    // with num as its argument.
                    luckycoin.text = Lang.get("Gold_Luck_Coin_Add") + "[FF5E3E]" + num + "[-]";
                    break;
                default:
                    luckycoin.text = Lang.get("Gold_Luck_Coin_Multiple", num);
                    break;
            }
        }
    }
}

/// <summary>
/// 类型定义
/// </summary>
//2022-01-04 10:08:19.689[gold_swap,gold_swap,2,3]
public class CastProp
{
    /// <summary>
    /// Filled by GoldFlipNet.RetInfo in this order from the cost array; ChakeRed treats
    /// Remainingnum &gt;= costnum as a reason to show the badge.
    /// </summary>
    public string type;
    public string id;
    public int costnum;
    public int Remainingnum;

    //消耗道具
    public int casttype;
    //消耗道具数
    public int castProp = 0;
    //可购买数量
    public int canBuynum;
}

//积分奖励
public class IntegalRewardData
{
    /// <summary>
    /// 可领取积分
    /// </summary>
    public int CanGetLimit;

    /// <summary>
    /// 奖品
    /// </summary>
    public int[][] reward;

    /// <summary>
    /// 是否已领取
    /// </summary>
    public bool isGet = false;


    /// <summary>
    /// CanGetLimit is the points threshold compared with integral; isGet comes from a server flag
    /// equal to "1".
    /// </summary>
    public IntegalRewardData(int _Limit, int[][] _reward, bool _isGet)
    {
        CanGetLimit = _Limit;
        reward = _reward;
        isGet = _isGet;
    }

}
