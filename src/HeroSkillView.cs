/*
 * Lists a hero's skills as scrollable items. It also shows the player's gold, the current and
 * maximum skill points with their regeneration countdown, and a VIP tip about skill point limits.
 * UpdateData is the entry point: it reads the role from HeroRoleModel, resolves the skill configs
 * for the role's AddQualifications row, sorts the role's skill data by sid and rebuilds one
 * HeroSkillItem per usable config. ShowSkillDesc pins a description panel to a target transform.
 * While that target is set, Update keeps the panel beside it and redraws the skill point text
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HeroSkillView : BaseViewWidgets
{
    private Transform                   mTrans;
    private UIScrollView                mScrollView;
    private Vector3                     mScrollViewPos;
    private UIGrid                      mGrid;
    private RoleData                    mRoleData;
    private int                         mProductOrder;
    private FUIButton                   mBtnAdd;
    private FUIButton                   mHelpBtn;
    private FUILabel                    mGoldLabel;
    private FUILabel                    SkillPoint;
    private FUILabel                    RevertTime;
    private GameObject                  mItem;
    private GameObject                  mSkill;
    private GameObject                  mVipBuySkillPointTips;

	//技能描述文本组件
    private Transform                   mSkillDescTrans;
    private FUILabel                    mSkillSecName;
    private FUILabel                    mSkillSecLv;
    private FUILabel                    mSkillDes;
    private FUILabel                    mSkillDesExtra;
    private FUILabel                    AwakeSkillDesc; //觉醒技描述
    private FUILabel                    mTalentDesc;    //天赋技描述

    /// <summary>
    /// Initial local position of the scroll view. InstSkill restores it, together with a zero clip
    /// offset, so each rebuilt list starts from its first scroll position.
    /// </summary>
    private Vector3                     mInitPanelPos;
    /// <summary>
    /// Transform the description panel follows. Null means the panel is hidden and SetSkillDescPos
    /// does nothing.
    /// </summary>
    private Transform                   SkillTarget;

    protected override void Awake()
    {
        base.Awake();
        mTrans                  = this.transform;
        mScrollView             = find<UIScrollView>(mTrans, "Scroll View");
        mScrollViewPos          = mScrollView.transform.localPosition;
        mGrid                   = find<UIGrid>(mScrollView.transform, "Grid");

        mBtnAdd                 = find<FUIButton>(mTrans, "GoldContent/BtnAdd");
        mHelpBtn                    = find<FUIButton>(mTrans, "GoldContent/HelpBtn");
        mGoldLabel                  = find<FUILabel>(mTrans, "GoldContent/Label");
        SkillPoint              = find<FUILabel>(mTrans, "SkillPoint/point/val");
        RevertTime              = find<FUILabel>(mTrans, "SkillPoint/time/val");
        mSkillDescTrans         = mTrans.Find("SkillDesc");
        mSkillSecName           = find<FUILabel>(mSkillDescTrans, "Name");
        mSkillSecLv             = find<FUILabel>(mSkillDescTrans, "Lv");
        mSkillDes               = find<FUILabel>(mSkillDescTrans, "Des");
        mSkillDesExtra          = find<FUILabel>(mSkillDescTrans, "DesExtra");
        AwakeSkillDesc          = find<FUILabel>(mSkillDescTrans, "AwakeDes");
        mSkillDescTrans.gameObject.SetActive(false);

        mTalentDesc             = find<FUILabel>(mSkillDescTrans, "TalentDes");
        mInitPanelPos           = mScrollView.transform.localPosition;

        mItem                   = ViewInfo.TransfDic[ "SkillItem" ].gameObject;
        mSkill                  = ViewInfo.TransfDic[ "Skill" ].gameObject;
        mVipBuySkillPointTips   = mTrans.Find("GoldContent/VipTips").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mBtnAdd.OnClickCallback = OnClickAddGold;
        GlobalEvent.add(eEventName.AddGlod, OnRefreshSkillGold);

        InitSkillPoint();
        SetTipsMsg();
        // The press callback receives true on press and false on release, so the VIP tip is
        // visible only while the help button is held. The text is rebuilt on each change in case
        // the VIP level has moved.
        mHelpBtn.onPressCallBack = delegate(GameObject obj, bool press)
        {
            mVipBuySkillPointTips.SetActive(press);
            SetTipsMsg();
        };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unity's bool conversion is false once the object is destroyed, so items are disposed
        // only while the view still exists. The event listener is removed either way.
        if (this)
            ClearItems();
        GlobalEvent.remove(eEventName.AddGlod, OnRefreshSkillGold);
    }

    protected override void Update()
    {
        base.Update();
        // Skill points and the countdown are redrawn every frame, so the countdown ticks without a
        // separate timer.
        InitSkillPoint();

        SetSkillDescPos();
    }

    private void SetSkillDescPos()
    {
        // Copies the target's world position first and then shifts 400 units left in local space.
        // The order matters because assigning position overwrites any earlier local offset.
        // Because Update runs this every frame, the panel stays beside the item while the list
        // scrolls.
        if (null != SkillTarget)
        {
            mSkillDescTrans.position = SkillTarget.position;
            mSkillDescTrans.localPosition -= new Vector3(400f, 0f);
        }
    }

    public void HideSkillDesc()
    {
        SkillTarget = null;
        mSkillDescTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the description panel and pins it beside the pressed skill item (see SetSkillDescPos).
    /// </summary>
    public void ShowSkillDesc(Transform target, string name, int lv, string desc, string descExtra, string awakeDesc, string talentDesc)
    {
        mSkillSecName.setText(name);
        mSkillSecLv.setText("Lv." + lv);
        mSkillDes.setText(desc);
        mSkillDesExtra.setText(descExtra);
        AwakeSkillDesc.setText(awakeDesc);
        mTalentDesc.setText(talentDesc);
        // The target is set before activation so that the SetSkillDescPos call below places the
        // panel in the same frame.
        SkillTarget = target;
        mSkillDescTrans.gameObject.SetActive(true);
        SetSkillDescPos();
    }

    /// <summary>
    /// 初始化技能点数
    /// </summary>
    private void InitSkillPoint()
    {
        // Both the maximum and the cooldown come from the VIP config for skill points. For
        // example, 12 points with a maximum of 20 shows "12/20".
        VipConfig vipcfg = UserInfoModel.inst.GetSkillPointVipInfo();
        SkillPoint.setText(UserInfoModel.inst.SkillPoint + "/" + vipcfg.MaxSkillPoint);
        RevertTime.setText(Utils.SecondFormatTohhmmss(UserInfoModel.inst.GetCDTime(vipcfg), "h:m:s"));
    }

    private void OnRefreshSkillGold(params object[] args)
    {
        // Unity's overloaded comparison makes this false after the view is destroyed, which guards
        // against a gold event that arrives late.
        if ( null != this )
        {
	        SetGold();
        }
    }

    private void SetGold()
    {
		mGoldLabel.text = Utils.UnitChange( UserInfoModel.inst.Gold, 7 );
	}

    private void OnClickAddGold(GameObject arg0)
    {
        GlobalEvent.dispatch(eEventName.GoldPointingShow);	//直接弹出换金指引
    }

    /// <summary>
    /// Gold is refreshed on every call. A Skill property change returns early and keeps the
    /// existing items; the default end value and every other type rebuild the whole list from
    /// HeroRoleModel's current role.
    /// </summary>
    public void UpdateData( Def.ePropType ePropType = Def.ePropType.end )
    {
        SetGold();
        if ( ePropType == Def.ePropType.Skill )
            return;

        mRoleData   = HeroRoleModel.inst.mRoleData;
        var SkillInfo = RoleSkillInfoList();
        
        InstSkill(SkillInfo);
    }

    private void InstSkill(List<SkillConfig> list)
    {
        Utils.clearChild(mGrid.transform);
        // Sorting the role's skill data by sid here fixes the order that GetOpenSkillIndex
        // reports, so each item's index refers to the sorted array.
        sort();
        mScrollView.DisableSpring();
        mScrollView.transform.localPosition = mInitPanelPos;
        mScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        for (int i = 0; i < list.Count; i++)
        {
            SkillConfig config = list[i];
            // Configs with useType 0 get no item, but the offset below uses the list index, so
            // skipped configs still count. With item indices 0 and 2, the second item starts at y
            // = -260.
            if (config.useType != 0)
            {
                HeroSkillItem item = GetWidgets<HeroSkillItem>(mItem.transform, mGrid.transform);
                item.gameObject.SetActive(true);
                item.name = config.id;
                item.transform.localPosition = new Vector3(0, ((i) * -130), 0);
                item.transform.localScale = Vector3.one;
                item.UpdateData(
                    mSkill.transform,
                    config,
                    Expense.gold,
                    GetOpenSkillIndex(list[i].id), 
                    CheckOpenSkill(list[i].id));
            }
        }
        mGrid.Reposition();
    }

    /// <summary>
    /// True only when the role owns a skill with this sid and its Stage has reached that skill's
    /// skillOpenStage. Stage 3 against an open stage of 4 gives false, and a skill the role does
    /// not own also gives false.
    /// </summary>
    private bool CheckOpenSkill(string sid)
    {
        SkillData[] skills = mRoleData.skillDatas;
        if (skills != null)
        {
            for (int i = 0; i < skills.Length; i++)
            {
                if (skills[i].sid == sid)
                {
                    if (mRoleData.Stage >= skills[i].baseData.skillOpenStage)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the sid's position in the sorted skillDatas array. An unknown sid or a null array
    /// yields 0, which looks the same as the first entry.
    /// </summary>
    private int GetOpenSkillIndex(string sid)
    {
        SkillData[] skills = mRoleData.skillDatas;
        if (skills != null)
        {
            for (int i = 0; i < skills.Length; i++)
            {
                if (skills[i].sid == sid)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Each item is disposed before its GameObject is destroyed. Destroy is deferred to the end of
    /// the frame, so childCount stays stable while this loop runs.
    /// </summary>
    private void ClearItems()
    {
        for (int i = 0; i < mGrid.transform.childCount; i++)
        {
        	HeroSkillItem item = mGrid.transform.GetChild( i ).GetComponent< HeroSkillItem >();
     		item.Dispose();
            GameObject.Destroy( item.gameObject );
        }
    }

    private void sort()
    {
        var temp = new List<SkillData>();
        for (int i = 0; i < mRoleData.skillDatas.Length; i++)
            temp.Add(mRoleData.skillDatas[i]);
        // The role's own array is replaced with a copy ordered by sid, so every later reader of
        // skillDatas sees the sorted order.
        mRoleData.skillDatas = temp.OrderBy(ss => ss.sid).ToArray();
    }

    /// <summary>
    /// The skill id row is picked from baseData.skills by AddQualifications, and each id is
    /// resolved through Config, keeping the row's order.
    /// </summary>
    private List<SkillConfig> RoleSkillInfoList()
    {
    	var list = new List<SkillConfig>();
    	var role = mRoleData;
        for (int i = 0; i < role.baseData.skills[role.AddQualifications].Length; i++)
        {
            list.Add(Config.get<SkillConfig>( role.baseData.skills[ role.AddQualifications ][ i ] ) );
        }
        return list;
    }

    private void SetTipsMsg()
    {
        int Vip = UserInfoModel.inst.vip;
        VipConfig info = GameConfig.get<VipConfig>(Vip.ToString());
        Transform tips = mVipBuySkillPointTips.transform;
        tips.Find("TitleLab").GetComponent<FUILabel>().text = Lang.get("ScriptLang_325", Vip.ToString());
        // Times over 60 seconds use the minute text with integer division, so 150 becomes 2.
        // Exactly 60 or less uses the seconds text.
        if (info.SkillPointTime > 60)
            tips.Find("ValueLab").GetComponent<FUILabel>().text = Lang.get("minuteTip", info.MaxSkillPoint.ToString(), (info.SkillPointTime /60).ToString());
        else
            tips.Find("ValueLab").GetComponent<FUILabel>().text = Lang.get("seceondTip", info.MaxSkillPoint.ToString(), info.SkillPointTime.ToString());
    }
}
