/*
 * Defines the data objects that item widgets read in their Load methods. CommonInfo holds display
 * flags shared by every kind, such as scale, position, click, scroll, gray, effect and tips, and
 * its subclasses add what an item, skill, role or resource entry needs. GeneralCommonInfo serves
 * as a template: the constructors that take it copy its shared settings through Set and then copy
 * the extra I_ fields by hand. All fields are public, so callers can also fill them after using
 * the parameterless constructors.
 */
using Lorbebex;
using UnityEngine;

public class ItemDropInfo
{
    public SDrop.PathType type;
}

public class GeneralCommonInfo : CommonInfo
{
    public int I_NumSize = 0;
    public bool I_Equiped = false;
    public bool I_Drop = false;
}

public abstract class CommonInfo
{
    /// <summary>
    /// Views apply C_Size as a uniform local scale only when it is above zero, so 0 keeps the
    /// current scale; C_Pos is applied only when it is not Vector3.zero.
    /// </summary>
    public float C_Size = 1;
    public Vector3 C_Pos = Vector3.zero;
    public bool C_IsClick = false;
    public bool C_Scroll = false;
    public bool C_IsGray = false;
    public bool C_ShowEffect = false;
    public float C_EffectSize = 1;
    public string C_EffectPath = "";
    /// <summary>
    /// Tips, background and number display default to on; the properties below just wrap these
    /// fields.
    /// </summary>
    private bool _ShowTips = true;
    private bool _ShowBack = true;
    private bool _ShowNum = true;
    public string C_CustomLabel = null;
    public bool C_Disable = false;
	public ItemDropInfo C_DropInfo = null;
    public AwardData C_Award = null;
    public bool I_FirstPass = false;        // 第一次通关出现 

    public bool C_ShowTips
    {
        set { _ShowTips = value; }
        get { return _ShowTips; }
    }

    public bool C_ShowBack
    {
        set { _ShowBack = value; }
        get { return _ShowBack; }
    }

    public bool C_ShowNum
    {
        set { _ShowNum = value; }
        get { return _ShowNum; }
    }
    public CallBack C_CompleteCall;

    /// <summary>
    /// Copies only fields declared on CommonInfo. GeneralCommonInfo's I_NumSize, I_Equiped and
    /// I_Drop are not copied here, so each subclass constructor takes the ones it needs. Reference
    /// fields such as C_DropInfo, C_Award and C_CompleteCall end up shared with the template.
    /// </summary>
    public void Set(GeneralCommonInfo conInfo)
    {
        this.C_Size = conInfo.C_Size;
        this.C_IsClick = conInfo.C_IsClick;
        this.C_Scroll = conInfo.C_Scroll;
        this.C_IsGray = conInfo.C_IsGray;
        this.C_ShowEffect = conInfo.C_ShowEffect;
        this.C_EffectPath = conInfo.C_EffectPath;
        this.C_ShowTips = conInfo.C_ShowTips;
        this.C_ShowBack = conInfo.C_ShowBack;
        this.C_ShowNum = conInfo.C_ShowNum;
        this.C_CustomLabel = conInfo.C_CustomLabel;
        this.C_Pos = conInfo.C_Pos;
        this.C_Disable = conInfo.C_Disable;
        this.C_DropInfo = conInfo.C_DropInfo;
        this.C_Award = conInfo.C_Award;
        this.I_FirstPass = conInfo.I_FirstPass;
        this.C_EffectSize = conInfo.C_EffectSize;
        this.C_CompleteCall = conInfo.C_CompleteCall;
    }
}

public class CommonItemInfo : CommonInfo
{
    public ItemConfig I_ItemCfg;
    public int I_Num;
    public int I_NumSize = 0;
    public string I_Eq;
    public bool I_Equiped = false;
    public string I_Percent_Num;
    //文本属性设置
    public bool I_showName = false;
    public bool I_Drop = false;
    public bool I_showExpLabel = false;
    public string i_disable_label = null;
    /// <summary>
    /// This field hides CommonInfo.I_FirstPass, so code holding a CommonInfo reference reads the
    /// base field, while code typed as CommonItemInfo reads this one.
    /// </summary>
    public bool I_FirstPass = false;        // 第一次通关出现 
    public string I_NumColor = string.Empty;    // 数量颜色 

    public CommonItemInfo(){ }
    public CommonItemInfo(ItemConfig cfg, int num = 0, string eq = "", bool equiped = false)
    {
        this.I_ItemCfg = cfg;
        this.I_Num = num;
        this.I_Eq = eq;
        this.I_Equiped = equiped;
    }

    public CommonItemInfo(ItemConfig cfg, int num, bool showBg)
    {
        this.I_ItemCfg = cfg;
        this.I_Num = num;
        this.C_ShowBack = showBg;
    }

    public CommonItemInfo(ItemConfig cfg, int num, GeneralCommonInfo conInfo)
    {
        this.Set(conInfo);
        this.I_ItemCfg = cfg;
        this.I_Num = num;
        this.I_Percent_Num = conInfo.C_CustomLabel;
        this.I_Drop = conInfo.I_Drop;
        this.I_Equiped = conInfo.I_Equiped;
        this.I_NumSize = conInfo.I_NumSize;
        // Set already wrote the base I_FirstPass; this assigns the hiding field so both hold the
        // template's value.
        this.I_FirstPass = conInfo.I_FirstPass;
        // When drop info is present, ActivityModel's double-drop check for this item and path type
        // replaces the I_Drop copied from the template above.
        if (C_DropInfo != null)
        {
            this.I_Drop = ActivityModel.inst.DoubleDropCheckItem(this.I_ItemCfg, C_DropInfo.type);
        }
        
    }
}

public class CommonSkillInfo : CommonInfo
{
    public SkillConfig S_SkillCfg;
    public int S_Lv;        // 等级
    public int S_UseCount = -1;
    public bool S_ShowLabel;
    public bool S_EnableCD;
    public bool S_Aawken;

    public CommonSkillInfo() { }
    public CommonSkillInfo(SkillConfig cfg, int lv = 0)
    {
        this.S_SkillCfg = cfg;
        this.S_Lv = lv;
    }

    public CommonSkillInfo(SkillConfig cfg, int lv, GeneralCommonInfo conInfo)
    {
        this.Set(conInfo);
        this.S_SkillCfg = cfg;
        this.S_Lv = lv;
    }

}

public class CommonRoleInfo : CommonInfo
{

    public RoleConfig R_RoleCfg;
    public bool R_showName;
    public bool R_showStar;
    public int R_StarNum;
    public RoleData R_RoleData;

    public CommonRoleInfo() { }
    public CommonRoleInfo(RoleConfig cfg)
    {
        this.R_RoleCfg = cfg;
    }

    public CommonRoleInfo(RoleConfig cfg, GeneralCommonInfo conInfo)
    {
        this.Set(conInfo);
        this.R_RoleCfg = cfg;
        
    }

}


public class CommonResourceInfo : CommonInfo
{

    public Def.GoodsResType Re_Type;
    public int Re_Num;
    public string Re_Percent_Num;
    public bool Re_Drop = false;
    public bool Re_ShowBg = true;
    public int Re_NumSize = 0;
    public string Re_NumColor = string.Empty;       // 数量颜色 
    public string Re_IconPath = string.Empty;          // 图片地址 
    public AwardData Re_Data = null;
    public int Re_Stage = 1;                        // 卡牌星级 


    public CommonResourceInfo() { }
    /// <summary>
    /// num is taken as an object and converted through its string form, so both 50 and "50" give
    /// Re_Num 50.
    /// </summary>
    public CommonResourceInfo(Def.GoodsResType type, object num, bool showBg = true, int stage = 1)
    {
        this.Re_Type = type;
        this.Re_Num = Utils.StrToInt(num.ToString());
        this.Re_ShowBg = showBg;
        this.Re_Stage = stage;
    }

    public CommonResourceInfo(Def.GoodsResType type, object num, AwardData data, bool showBg = true, int stage = 1)
    {
        this.Re_Type = type;
        this.Re_Num = Utils.StrToInt(num.ToString());
        this.Re_ShowBg = showBg;
        this.Re_Stage = stage;
        Re_Data = data;
    }

    /// <summary>
    /// Re_Data is read from C_Award after Set has copied it, and the background is shown here
    /// regardless of the template's C_ShowBack.
    /// </summary>
    public CommonResourceInfo(GeneralCommonInfo conInfo, Def.GoodsResType type, object num)
    {
        this.Set(conInfo);
        Re_Data = C_Award; 
        this.Re_Type = type;
        this.Re_Num = Utils.StrToInt(num.ToString());
        this.Re_ShowBg = true;
        this.Re_Percent_Num = conInfo.C_CustomLabel;

    }

}
