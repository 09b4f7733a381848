/*
 * Holds client-side records for rewards and chat. BaseRewardData reads one server reward array in
 * Analyze, which dispatches on its type string to a parser that fills the amount, resource id,
 * display name and icon; AddRewardToUser then applies that reward to the user and bag models.
 * ChatBaseData carries one chat message with its sender, reads its read state from ChatModel's
 * private chat list, and flattens its public fields to text and back through reflection.
 * BattleGroundData tests whether a time lies in its start–end window.
 */
using System;
using UnityEngine;

/// <summary>
/// Analyze must run before the getters or AddRewardToUser are meaningful; the Analyze methods are
/// virtual so subclasses can change how each type is parsed.
/// </summary>
public class BaseRewardData : IRewardData
{
    protected int mRewardAmount;
    protected string mGoodResID;
    protected string mGoodResUID;
    protected Def.GoodsResType mGoodResType;
    /// <summary>
    /// True only for change and stone rewards, where a hero was replaced by an item; reset to false
    /// at the start of each Analyze.
    /// </summary>
    protected bool mIsHeroChange;
    protected string mHeroName;
    protected string mHeroIcon;
    protected string mNormalIcon;
    protected string mNormalName;
    protected string mChangeHeroSID;
    public string m_qualityName;

    public ItemConfig itemConfig;

    // 构造函数...
    public BaseRewardData()
    {
    }

    /// <summary>
    /// Expects an ErlArray whose element 0 names the type. hero goes to AnalyzeHeroData, change and
    /// stone to AnalyzeRoleConvertItem, rmb and money to their own parsers, and prop, goods and
    /// equipment to AnalyzeItemData through IsItemRewardData. Any other name only logs a warning
    /// and keeps earlier field values.
    /// </summary>
    public virtual void Analyze(ErlType data)
    {
        ErlArray tdata = data as ErlArray;
        mIsHeroChange = false;
        string type = tdata.Value[0].getValueString();
        if (type == "hero")
        {
            AnalyzeHeroData(tdata);
        }
        else if (type == "change" || type == "stone")
        {
            AnalyzeRoleConvertItem(tdata);
        }
        else if (type == "rmb")
        {
            AnalyzeRmbData(tdata);
        }
        else if (type == "money")
        {
            AnalyzeMoneyData(tdata);
        }
        else if (IsItemRewardData(type))
        {
            AnalyzeItemData(tdata);
        }
        else
        {
            Log.warning("未知的奖励类型...");
        }
    }

    /// <summary>
    /// Overridable so a subclass can route more type names to the item parser.
    /// </summary>
    protected virtual bool IsItemRewardData(string rewardType)
    {
        if (rewardType == "prop" || rewardType == "goods" || rewardType == "equipment")
            return true;
        return false;
    }

    protected virtual void AnalyzeItemData(ErlArray data)
    {
        // Layout is [type, item id, amount]; the item's name and icon come from its ItemConfig.
        mGoodResID = data.Value[1].getValueString();
        mRewardAmount = Utils.StrToInt(data.Value[2].getValueString());
        itemConfig = Config.get<ItemConfig>(mGoodResID);
        mNormalName = itemConfig.name;
        mNormalIcon = itemConfig.icon;
        mGoodResType = Def.GoodsResType.item;
    }

    protected virtual void AnalyzeHeroData(ErlArray data)
    {
        // Layout is [hero, role sid, amount]; the role's name and icon fill both the hero and the
        // normal display fields.
        mGoodResID = data.Value[1].getValueString();
        mRewardAmount = Utils.StrToInt(data.Value[2].getValueString());
        var cfg = Config.get<RoleConfig>(mGoodResID);
        mHeroName = mNormalName = cfg.name;
        mHeroIcon = mNormalIcon = cfg.icon;

        mGoodResType = Def.GoodsResType.role;

        m_qualityName = "btn_86x86_orange";
    }

    protected virtual void AnalyzeRoleConvertItem(ErlArray data)
    {
        mIsHeroChange = true;
        // Layout is [type, replaced hero sid, item id, amount]. The hero fields show the replaced
        // hero, while the normal fields and resource id describe the item actually granted, which
        // is why the goods type is item.
        mChangeHeroSID = data.Value[1].getValueString();
        mGoodResID = data.Value[2].getValueString();
        mRewardAmount = Utils.StrToInt(data.Value[3].getValueString());
        // 替代了的英雄...
        var cfg = Config.get<RoleConfig>(mChangeHeroSID);
        mHeroIcon = cfg.icon;
        mHeroName = cfg.name;
        // 得到物品...
        itemConfig = Config.get<ItemConfig>(mGoodResID);
        mNormalName = itemConfig.name;
        mNormalIcon = itemConfig.icon;

        mGoodResType = Def.GoodsResType.item;

        m_qualityName = "btn_86x86_orange";
    }

    protected virtual void AnalyzeRmbData(ErlArray data)
    {
        mNormalName = Lang.get("ScriptLang_658");//"元宝";
        // Layout is [rmb, amount]; the icon comes from the goods type with an empty id.
        mRewardAmount = Utils.StrToInt(data.Value[1].getValueString());
        mGoodResType = Def.GoodsResType.rmb;
        mNormalIcon = GameUtils.GetIconPathByGoodsResType(mGoodResType, "");
    }

    protected virtual void AnalyzeMoneyData(ErlArray data)
    {
        mNormalName = Lang.get("ScriptLang_659");//"银两";
        mGoodResType = Def.GoodsResType.money;
        mRewardAmount = Utils.StrToInt(data.Value[1].getValueString());
        mNormalIcon = GameUtils.GetIconPathByGoodsResType(mGoodResType, "");
    }

    /// <summary>
    /// Change and stone rewards were typed as item, so they add the item, not the hero. A hero
    /// reward adds the role by sid once and does not use mRewardAmount.
    /// </summary>
    public virtual void AddRewardToUser()
    {
        if (mGoodResType == Def.GoodsResType.role)
        {
            BagModel.inst.AddRoleBySid(mGoodResID, 0);
        }
        else if (mGoodResType == Def.GoodsResType.rmb)
        {
            // ChangeRmb takes the new total, so the amount is added to the current RMB first, e.g.
            // 100 held plus 30 gives 130.
            UserInfoModel.inst.ChangeRmb(UserInfoModel.inst.RMB + mRewardAmount);
        }
        else if (mGoodResType == Def.GoodsResType.money)
        {
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, mRewardAmount);
        }
        else if (mGoodResType == Def.GoodsResType.item)
        {
            BagModel.inst.AddItem(mGoodResID, mRewardAmount);
        }
    }

    public int RewardAmount
    {
        get { return mRewardAmount; }
        set { mRewardAmount = value; }
    }

    public string GoodResID
    {
        get { return mGoodResID; }
    }

    public string GoodResUID
    {
        get { return mGoodResUID; }
    }

    public bool IsHeroChange
    {
        get { return mIsHeroChange; }
    }

    public Def.GoodsResType goodsResType
    {
        get { return mGoodResType; }
    }

    public string HeroName
    {
        get { return mHeroName; }
    }

    public string HeroIcon
    {
        get { return mHeroIcon; }
    }

    public string ChangeHeroSID
    {
        get { return mChangeHeroSID; }
    }

    public string NormalName
    {
        get { return mNormalName; }
    }

    public string NormalIcon
    {
        get { return mNormalIcon; }
    }

    public bool IsHero
    {
        // True for plain hero rewards and for hero-replaced-by-item rewards.
        get { return ((mGoodResType == Def.GoodsResType.role) || mIsHeroChange); }
    }
}
/// <summary>
/// 客户端聊天频道
/// </summary>
public class ChatBaseData
{
    public string sendTime;
    public long recentLoginTime;
    public long time;
    [ObjFormatAttribute(IsComplexObj = true)]
    public UserData user = new UserData();
    //当前记录位置（消息天数记录）
    public int cursor;
    public int audioTime;
    //聊天内容
    public string chatContent;
    //类型 -1普通聊天  0-首次未回复  1-首次已回复
    public int chatType = -1;
    public string PriKey = "";
    private bool _isLook = false;
    public bool isBlack;
    public bool isOnline;
    public bool isFriend;
    public bool isApply;
    /// <summary>
    /// 职位名称
    /// </summary>
    private string _teamPosition = "";
    public string TeamPosition
    {
        get
        {
            string temp = "";
            // An empty position or a value below 1 gives an empty name; otherwise the number goes
            // to SociatySystemModel's OnGetPositionName.
            if ("".Equals(_teamPosition) || _teamPosition.ToInt() < 1)
            {
                temp = "";
            }
            else
            {
                temp = SociatySystemModel.s_instance.OnGetPositionName(_teamPosition.ToInt());
            }
            return temp;
        }
        set { _teamPosition = value; }
    }
    public string Key
    {
        // Built from the sender's Uid followed by time, and used by isLook to find this message in
        // the private chat list.
        get { return user.Uid + time; }
    }

    /// <summary>
    /// For a message present in the private chat list, one no newer than the last lock time counts
    /// as read; a newer one is read only once it was marked read.
    /// </summary>
    public bool isLook
    {
        get
        {
            // Scans the private chat list on every read; a message not found there returns its
            // stored flag.
            for (int i = 0, max = ChatModel.inst.ChatPrivate.ChatList.Count; i < max; i++)
            {
                if (ChatModel.inst.ChatPrivate.ChatList[i].Key == Key)
                {
                    if (ChatModel.inst.FinallyChatLockTime < time)
                    {
                        return _isLook;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return _isLook;
        }
        set { _isLook = value; }
    }
    public string teamID;
    public int GodTrialFBId = 0;
    public int type = 0;
    public int ArmyFeastID = 0;//前20，盟宴id；
    public int ArmyTrialBossID = 0;//后20，盟战BOSSid；
    public void Dispose()
    {
        if (user != null)
        {
            user = null;
        }
    }

    /// <summary>
    /// Writes every public instance field as name`value and joins the pairs with splitStr. Values
    /// use their default string form, so the user object becomes its ToString text; private fields
    /// and properties such as _isLook and TeamPosition are left out.
    /// </summary>
    public string Encode(char splitStr = '~')
    {
        System.Reflection.FieldInfo[] fields;
        fields = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        string[] str = new string[fields.Length];

        for (int i = 0; i < fields.Length; i++)
            str[i] = fields[i].Name + "`" + fields[i].GetValue(this);

        return string.Join(splitStr.ToString(), str);
    }
    /// <summary>
    /// Reverses Encode by splitting on splitStr and then on the backquote, and setting fields by
    /// name. Only string, int and long fields are restored; others, such as the bool flags and
    /// user, log an error and keep their defaults, and unknown names are skipped.
    /// </summary>
    public static ChatBaseData Decode(string str, char splitStr = '~')
    {
        ChatBaseData data = new ChatBaseData();
        Type type = data.GetType();
        string[] strs = str.Split(splitStr);
        for (int i = 0; i < strs.Length; i++)
        {
            string[] element = strs[i].Split('`');
            System.Reflection.FieldInfo field = type.GetField(element[0]);
            if (field != null)
            {

                TypeCode code = System.Type.GetTypeCode(field.FieldType);
                if (code == TypeCode.String)
                    field.SetValue(data, (element[1]).ToString());
                else if (code == TypeCode.Int32)
                    field.SetValue(data, element[1].ToInt());
                else if (code == TypeCode.Int64)
                    field.SetValue(data, element[1].ToLong());
                else
                    Log.error("Not Support", element[0], element[1]);
            }
        }
        return data;
    }

    /// <summary>
    /// Copies the sender profile into the existing user object, along with the relationship flags
    /// and both times; chat content, type and cursor are not copied.
    /// </summary>
    public void CopyData(ChatBaseData _data)
    {
        user.Uid = _data.user.Uid;
        user.Nickname = _data.user.Nickname;
        user.Lv = _data.user.Lv;
        user.Style = _data.user.Style;
        user.vip = _data.user.vip;
        user.arenaRank = _data.user.arenaRank;
        user.Fighting = _data.user.Fighting;
        user.unionName = _data.user.unionName;
        isOnline = _data.isOnline;
        isBlack = _data.isBlack;
        isFriend = _data.isFriend;
        isApply = _data.isApply;
        recentLoginTime = _data.recentLoginTime;
        time = _data.time;
    }
}
public class BattleGroundData
{
    public int type;
    public DateTime start;
    public DateTime end;
    public bool isStateOk;

    public bool CheckTimeIsOk(DateTime time)
    {
        // Half-open window: start is included and end is not, e.g. with start 10:00 and end 12:00,
        // 12:00 returns false.
        if (start <= time && time < end)
            return true;
        return false;
    }
}
