/*
 * Drives a hero's liking (affection) panel. Awake looks up every widget and hides the panel, Start
 * reveals it and wires the buttons, and each OnRefresh call rebuilds the display from the role's
 * LikingData. That display covers the stage icon, the level bar, the gift items, the row of heroes
 * in the liking group and the current and next-level property tips. Sub-views for the head, prop
 * and group panels, and the role info widget, are loaded lazily on first use and refreshed on
 * later calls. A global skin-change event is subscribed in Awake and removed in OnDestroy, and it
 * keeps the group row's head icons in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好感度模块
/// </summary>
public class HeroLikingView : BaseViewWidgets
{
    #region 组件变量声明
    // 背景 
    private Transform mTrans;
    private Transform mTop;
    private UISprite mTopIcon;
    private FUIButton mTopIconBtn;
    private FUILabel mTopName;
    private Transform mTopTips;
    private FUILabel mTopTipsName;
    private FUILabel mTopTipsNext;

    private Transform mLiking;
    private FUILabel mLikingLv;
    private FUIProgress mLikingExp;

    private Transform mUpperHand;
    private FUILabel mUpperHandNum;
    private FUIButton mNumDescBtn;
    private GameObject mValueDescTips;

    private FUIButton mBtnProp;

    private Transform mItemContent;
    private UIGrid mItemGrid;
    private Transform mItemGiftTemp;

    private Transform mGroup;
    private Transform mHeroItemTemp;
    private FUIButton mBtnName;
    private FUIButton mBtnGroupR;
    private FUIButton mBtnGroupL;
    private FUIButton mBtnRoleR;
    private FUIButton mBtnRoleL;
    private UIScrollView mGroupScroll;
    private UIGrid mGroupGrid;
    private Transform mPropTips;
    private FUILabel mPropTipsLabelTemp;
    private UIGrid mPropTipsCurrentProp;
    private UIGrid mPropTipsNextProp;

    // 威望，role信息带 @model读取
    private Transform RoleInfo;
    /// <summary>
    /// Created on the first ShowRoleInfo call and reused afterwards.
    /// </summary>
    public HeroRoleInfo HeroRoleInfo;
    private Transform RoleInfoContainer;

    #endregion

    #region 面板查看变量声明【禁止修改】

    private HeroLikingPropView mHeroLikingPropView;
    private HeroLikingGroupView mHeroLikingGroupView;
    private HeroLikingHeadView mHeroLikingHeadView;

    #endregion

    #region 业务逻辑变量声明

    private RoleData mRoleData;

    /// <summary>
    /// Group number currently shown in the group row, kept in the range 1..MaxGroupNum by
    /// OnRefreshGroup; the left and right group buttons step it by one.
    /// </summary>
    private int mLikingGroupNumIndex;
    /// <summary>
    /// Loaded on the first press of the description help button and cached, so the tip text is
    /// filled only once.
    /// </summary>
    private LikingDescConfig mDescCfg;

    // 特效
    private Transform mRoleEffect;
    private MeshRenderer mRoleEffectZi;
    private Material mMaterialLikingClose;
    private Material mMaterialLiking;
    private GameObject mMaxHint;

    /// <summary>
    /// The two local x positions the group scroll view springs between. mPosX2 is moved further
    /// left by OnRefresh when a group has more than ten members; otherwise it keeps its last value.
    /// </summary>
    private float mPosX1 = -302f;
    private float mPosX2 = -387f;
    /// <summary>
    /// Which of the two positions MoveDiff targets: 0 for mPosX1, 1 for mPosX2.
    /// </summary>
    private int mDiffSpringIndex;

    /// <summary>
    /// Number of LikingExpConfig entries; GetIsMaxLv treats a level at or above this count as the
    /// top level.
    /// </summary>
    private int mMaxLevel;
    #endregion

    #region 初始化
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        // 背景
        string path = "Content/";
        mTop = Utils.FindObj<Transform>(mTrans, path + "Top");
        mTopIcon = Utils.FindObj<UISprite>(mTop, "Icon");
        mTopIconBtn = Utils.FindObj<FUIButton>(mTop, "Icon");
        mTopName = Utils.FindObj<FUILabel>(mTop, "Name");
        mTopTips = Utils.FindObj<Transform>(mTop, "Tips");
        mTopTipsName = Utils.FindObj<FUILabel>(mTopTips, "Name");
        mTopTipsNext = Utils.FindObj<FUILabel>(mTopTips, "Next");

        mLiking = Utils.FindObj<Transform>(mTrans, path + "Liking");
        mLikingLv = Utils.FindObj<FUILabel>(mLiking, "Lv");
        mLikingExp = Utils.FindObj<FUIProgress>(mLiking, "Exp");

        mUpperHand = Utils.FindObj<Transform>(mTrans, path + "UpperHand");
        mUpperHandNum = Utils.FindObj<FUILabel>(mUpperHand, "Num");
        mNumDescBtn = Utils.FindObj<FUIButton>(mUpperHandNum.transform, "HelpBtn");
        mBtnProp = Utils.FindObj<FUIButton>(mTrans, path + "BtnProp");
        mValueDescTips = mTrans.Find(path + "ValueDescTips").gameObject;

        mItemContent = Utils.FindObj<Transform>(mTrans, path + "ItemContent");
        mItemGrid = Utils.FindObj<UIGrid>(mItemContent, "Scroll View/Grid");
        mItemGiftTemp = Utils.FindObj<Transform>(mItemContent, "GiftTemp");

        mGroup = Utils.FindObj<Transform>(mTrans, path + "Group");
        mHeroItemTemp = Utils.FindObj<Transform>(mGroup, "heroItem");
        mBtnName = Utils.FindObj<FUIButton>(mGroup, "BtnName");
        mBtnGroupR = Utils.FindObj<FUIButton>(mGroup, "BtnGroupR");
        mBtnGroupL = Utils.FindObj<FUIButton>(mGroup, "BtnGroupL");
        mBtnRoleR = Utils.FindObj<FUIButton>(mGroup, "BtnRoleR");
        mBtnRoleL = Utils.FindObj<FUIButton>(mGroup, "BtnRoleL");
        mGroupScroll = Utils.FindObj<UIScrollView>(mGroup, "Scroll View");
        mGroupGrid = Utils.FindObj<UIGrid>(mGroup, "Scroll View/Grid");

        mPropTips = Utils.FindObj<Transform>(mTrans, path + "PropTips");
        mPropTipsLabelTemp = Utils.FindObj<FUILabel>(mPropTips, "LabelTemp");
        mPropTipsCurrentProp = Utils.FindObj<UIGrid>(mPropTips, "CurrentProp/Grid");
        mPropTipsNextProp = Utils.FindObj<UIGrid>(mPropTips, "NextProp/Grid");

        mRoleEffect = Utils.FindObj<Transform>(mTrans, path + "RoleEffect");
        mRoleEffectZi = Utils.FindObj<MeshRenderer>(mRoleEffect, "Bg/Dengjitisheng/Dengjitisheng/zi");


        // Container the role info widget is parented under when ShowRoleInfo first creates it.
        RoleInfoContainer = find("Bottom").transform;

        this.RoleInfo = ViewInfo.TransfDic["roleInfo"];

        var dic = mTrans.GetComponent<InspectorDictionaryEx>();
        // Two materials held in the view's inspector dictionary; OnShowRoleEffect copies one or
        // the other onto the effect's text mesh.
        mMaterialLiking = (Material)dic.DicGet("Liking").Obj;
        mMaterialLikingClose = (Material)dic.DicGet("LikingClose").Obj;
        mMaxHint = mLiking.Find("MaxHint").gameObject;

        mRoleEffect.gameObject.SetActive(false);

        // With 30 config entries, for example, a role whose level is 30 or more counts as maxed.
        mMaxLevel = Config.getConfig<LikingExpConfig>().Count;


        // Paired with the Finish call at the end of OnRefresh.
        SetManuallyFinish();

       
        var panel= this.gameObject.GetComponent<UIPanel>();
        
        // The panel stays invisible from here until Start turns alpha back on, so the half-built
        // view is not shown.
        panel.AlphaVisible = false;



        GlobalEvent.add(eEventName.RoleChangeSkinMessage, onRoleChangeSkinMessage);
    }

   
    
    protected override void Start()
    {
        base.Start();

        // When sub-loads are pending through AsyncCombiner, the panel is revealed only once they
        // all complete; otherwise it is revealed at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel pnl = this.gameObject.GetComponent<UIPanel>();
                pnl.AlphaVisible = true;
            });

        }
        else
        {
            UIPanel pnl = this.gameObject.GetComponent<UIPanel>();
            pnl.AlphaVisible = true;
        }

        // Press callbacks receive the pressed state, so the two tip panels and the value
        // description show only while the finger or mouse is held down.
        mTopIconBtn.onPressCallBack = OnTopIconBtnPress;
        mBtnProp.onPressCallBack = OnBtnPropPress;
        mBtnName.OnClickCallback = OnBtnNameClick;
        mBtnGroupL.OnClickCallback = OnBtnGroupLClick;
        mBtnGroupR.OnClickCallback = OnBtnGroupRClick;

        mBtnRoleL.OnClickCallback = OnBtnRoleLClick;
        mBtnRoleR.OnClickCallback = OnBtnRoleRClick;
        mNumDescBtn.onPressCallBack = ValueGetPathDescClick;
    }
    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Matches the subscription made in Awake, so the handler is no longer called once this
        // view is gone.
        GlobalEvent.remove(eEventName.RoleChangeSkinMessage, onRoleChangeSkinMessage);
    }

    /// <summary>
    /// 加载角色信息界面(威望)
    /// </summary>
    private void ShowRoleInfo(Def.ePropType ePropType)
    {
        if (null == HeroRoleInfo)
        {
            // Created lazily; every later call only pushes the new property type into the existing
            // widget.
            HeroRoleInfo = GetWidgets<HeroRoleInfo>(this.RoleInfo, RoleInfoContainer, null);
        }
        HeroRoleInfo.UpdateData(ePropType);
    }

    /// <summary>
    /// Called each time a role is shown. With isRefresh false the gift list and group row are
    /// rebuilt from scratch; with true the existing gift children are reinitialised in place and
    /// the group row is left as it is. roleSid must resolve in BagModel, because every following
    /// line reads mRoleData.
    /// </summary>
    public void OnRefresh(string roleSid, bool isRefresh = false, Def.ePropType ePropType = Def.ePropType.end)
    {
        this.mRoleData = BagModel.inst.GetRoleDataBySid(roleSid);

        ShowRoleInfo(ePropType);

        // The top icon sprite name is the stage limit appended to "liking", and the button reuses
        // that sprite so its normal state matches the icon.
        this.mTopIcon.spriteName = "liking" + this.mRoleData.LikingData.BaseLikingExpConfig.stageLimit;
        // 设置图片大小
        this.mTopIcon.MakePixelPerfect();
        // 设置按钮图片大小
        this.mTopIconBtn.normalSprite = this.mTopIcon.spriteName;

        this.mTopName.text = HeroLikingModel.Inst.GetLikingGroupNameByRoleSid(roleSid);
        this.mTopTipsName.text = this.mTopName.text;
        this.mTopTipsNext.text = Lang.get("Liking_NextClose", this.mRoleData.LikingData.BaseLikingStageConfig.nextLv.ToString());
        this.mUpperHandNum.text = this.mRoleData.LikingData.Exp.ToString();
        // 好感度
        this.mLikingLv.text = "Lv." + this.mRoleData.LikingData.BaseLikingExpConfig.stageLv;
        // The bar shows progress inside the current level only. With thresholds of 100 for the
        // previous level and 250 for the current one and Exp 160, the bar's max is 150 and its
        // value 60.
        int curExp = GameUtils.lvToExp(Config.getConfig("LikingExpConfig"), this.mRoleData.LikingData.BaseLikingExpConfig.lv.ToInt() - 1);
        int nextExp = GameUtils.lvToExp(Config.getConfig("LikingExpConfig"), this.mRoleData.LikingData.BaseLikingExpConfig.lv.ToInt());
        float progress = (this.mRoleData.LikingData.Exp - (float)curExp) / (nextExp - (float)curExp);
        this.mLikingExp.SetMaxValue(nextExp - curExp);
        this.mLikingExp.SetMinValue(0);
        this.mLikingExp.SetValue(this.mRoleData.LikingData.Exp - (float)curExp);

        // 隐藏可看区数值
        this.mBtnRoleL.gameObject.SetActive(this.mRoleData.LikingData.BaseData.group.Length > 10);
        // Only groups with more than ten members need the scroll arrows. For 13 members the
        // remainder is 1.5, rounded up to 2, so mPosX2 becomes -302 - 170 = -472.
        this.mBtnRoleR.gameObject.SetActive(this.mRoleData.LikingData.BaseData.group.Length > 10);
        double mRemainder = (this.mRoleData.LikingData.BaseData.group.Length - 10) / 2.0;
        if (this.mRoleData.LikingData.BaseData.group.Length > 10)
            mPosX2 = mPosX1 + -85f * (int)System.Math.Ceiling(mRemainder);

        // 各个好感度道具情况
        // 角色好感赠予百分数
        this.mUpperHandNum.text = HeroLikingModel.Inst.GetCoefficientValueByRoleSid(roleSid).ToString();
        // 加载道具
        int i = 0, len = this.mRoleData.LikingData.BaseData.items.Length;
        // A full rebuild creates one gift item per configured item sid and names it by that sid.
        // Items the bag does not hold get a placeholder ItemData with count 0, so they still
        // appear.
        if (isRefresh == false)
        {
            this.mItemGrid.transform.clearChild();
            for (; i < len; ++i)
            {
                var mItemData = GameConfig.get<ItemConfig>(this.mRoleData.LikingData.BaseData.items[i]);
                var mPackData = BagModel.inst.GetItemBySid(this.mRoleData.LikingData.BaseData.items[i]);
                if (null == mPackData)
                    mPackData = new ItemData(this.mRoleData.LikingData.BaseData.items[i]) { sid = this.mRoleData.LikingData.BaseData.items[i], count = 0 };

                var mItemGo = NGUITools.AddChild(this.mItemGrid.gameObject, this.mItemGiftTemp.gameObject);
                mItemGo.SetActive(true);
                mItemGo.transform.localScale = 0.9f * Vector3.one;
                mItemGo.name = mPackData.sid;
                var mLikingGiftItem = GameUtils.GetScript<HeroLikingGiftItem>(mItemGo.transform);

                mLikingGiftItem.InitTool(mPackData, mRoleData, mItemGrid, this);
            }
            this.mItemGrid.repositionNow = true;

        }
        else
        {
            // The in-place path reads the grid children by index and looks items up by child name.
            // It therefore depends on an earlier full rebuild having made one child per item, in
            // the same order.
            for (; i < len; ++i)
            {
                var mItemGo = this.mItemGrid.GetChild(i).gameObject;
                mItemGo.transform.localScale = 0.9f * Vector3.one;

                var mItemData = GameConfig.get<ItemConfig>(mItemGo.name);
                var mPackData = BagModel.inst.GetItemBySid(mItemGo.name);
                if (null == mPackData)
                    mPackData = new ItemData(mItemGo.name) { sid = mItemGo.name, count = 0 };
                var mLikingGiftItem = GameUtils.GetScript<HeroLikingGiftItem>(mItemGo.transform);
                mLikingGiftItem.InitTool(mPackData, mRoleData, mItemGrid, this);
            }
        }


        // The group row is built from the role's own liking group id. SetMax runs after the bar
        // was set above, so at the top level it overrides those values.
        OnRefreshGroup(this.mRoleData.LikingData.BaseData.id.ToInt(), isRefresh);
        OnRefreshPropTips();
        SetMax();
        Finish();
    }

    /// <summary>
    /// 加载整组配置
    /// </summary>
    private void OnRefreshGroup(int groupIndex, bool isRefresh = false)
    {
        if (isRefresh == false)
        {
            // Wraps the index into 1..MaxGroupNum. With 5 groups, 0 gives 5, 6 gives 1 and 5 gives
            // 5, so the left and right buttons cycle through the groups.
            int sid = (groupIndex + HeroLikingModel.Inst.MaxGroupNum) % HeroLikingModel.Inst.MaxGroupNum;
            if (sid == 0)
                sid = HeroLikingModel.Inst.MaxGroupNum;
            string LikingConfigSid = sid.ToString();
            this.mLikingGroupNumIndex = sid;
            var mLikingConfig = GameConfig.get<LikingConfig>(LikingConfigSid);
            Utils.FindObj<FUILabel>(this.mBtnName.transform, "Label").text = mLikingConfig.name;

            // Heroes that isRelease rejects against this need config are skipped, so the row can
            // hold fewer items than the group lists.
            var mNeedConfig = GameConfig.get<RoleNeedConfig>("1");
            int i = 0, len = mLikingConfig.group.Length;
            mGroupGrid.transform.clearChild();
            for (; i < len; ++i)
            {
                if (HeroLikingModel.Inst.isRelease(mNeedConfig, mLikingConfig.group[i]) == false)
                    continue;
                var mHeroItemTempGo = NGUITools.AddChild(this.mGroupGrid.gameObject, this.mHeroItemTemp.gameObject);
                mHeroItemTempGo.SetActive(true);
                var mRoleConfig = GameConfig.get<RoleConfig>(mLikingConfig.group[i]);
                // 取代text原本图片
                mHeroItemTempGo.transform.GetComponent<FUITexture>().load(mRoleConfig.icon);
                // Each item is named by its role sid. The click handler and
                // onRoleChangeSkinMessage both find roles through that name.
                mHeroItemTempGo.name = mRoleConfig.Sid;
                // Heroes the player does not own are drawn in the disabled button state, but they
                // stay clickable through the handler below.
                if (BagModel.inst.GetRoleDataBySid(mRoleConfig.Sid) == null)
                    FunOpenManager.GetInstance().SetBtn(mHeroItemTempGo, eFunOpenButtonState.Disable, "");
                else
                    FunOpenManager.GetInstance().SetBtn(mHeroItemTempGo, eFunOpenButtonState.Normal, "");
                mHeroItemTempGo.transform.Find("stageLeft").gameObject.SetActive(false);
                mHeroItemTempGo.transform.Find("stageRight").gameObject.SetActive(false);
                // The glow marks the role this panel is currently showing.
                mHeroItemTempGo.transform.Find("Guang").gameObject.SetActive(mRoleData.Sid.Equals(mRoleConfig.Sid));
                //给角色按钮添加点击事件--在各个英雄之间切换
                var mHItemBtn = mHeroItemTempGo.transform.GetComponent<FUIButton>();
                mHItemBtn.OnClickCheckFunOpenCallback = null;
                mHItemBtn.OnClickCallback = (GameObject obj) =>
                {
                    string curSid = obj.name;
                    RoleData mChangeRoleData = BagModel.inst.GetRoleDataBySid(curSid);
                    // An owned hero switches the hero view to that hero. An unowned one opens the
                    // composite view for its soul stone, and the click ends with a log line if no
                    // item config exists for the stone.
                    if (null != mChangeRoleData)
                    {
                        var mHeroRoleView = Facade.getModuleView<HeroRoleController, HeroRoleView>();
                        if (mHeroRoleView != null)
                        {
                            mHeroRoleView.GoIntoAnyoneHeroCloth(curSid);
                        }
                    }
                    else
                    {
                        var mItemConfig = GameConfig.get<ItemConfig>(GameConfig.get<RoleSummonConfig>(curSid).stoneId);
                        if (mItemConfig == null)
                        {
                            Log.l("the soul stone " + GameConfig.get<RoleSummonConfig>(curSid).stoneId + " not exist.");
                            return;
                        }
                        HeroRoleModel.inst.SetMRoleEquipInfo(mItemConfig.id, 1,
                            GameConfig.get<RoleConfig>(curSid), false, -1, null, true);
                        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
                    }

                };
            }
            this.mGroupGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// 加载属性增加
    /// </summary>
    private void OnRefreshPropTips()
    {
        // 1.1属性
        var mCurTipsCurrentProp = mPropTipsCurrentProp.transform;
        // The current-level list shows every visible property with its configured display value,
        // column 1 of propPercentValue.
        mCurTipsCurrentProp.clearChild();
        int i = 0, len = this.mRoleData.LikingData.BaseLikingExpConfig.propPercentValue.Length;
        string propName = "";
        string propValue = "";
        for (; i < len; ++i)
        {
            propName = this.mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][0];
            propValue = this.mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][1];

            //在表中配置是否显示
            if (GameUtils.IsShowProp(propName))
            {
                var mItemGo = NGUITools.AddChild(this.mPropTipsCurrentProp.gameObject, this.mPropTipsLabelTemp.gameObject);
                mItemGo.SetActive(true);
                mItemGo.name = propName;
                mItemGo.transform.GetComponent<FUILabel>().text = "[EFDF9E]" + Lang.get(propName) + ": +[-][15F202]" +
                propValue + "[-]";
            }
        }
        this.mPropTipsCurrentProp.repositionNow = true;
        var mCurTipsNexttProp = mPropTipsNextProp.transform;
        mCurTipsNexttProp.clearChild();

        // When there is no next-level config the next list stays cleared and empty.
        var mNextData = HeroLikingModel.Inst.GetNextLvLikingExpConfigByRoleSid(this.mRoleData.Sid);
        if (mNextData != null)
        {
            //2.1增加信息
            i = 0;
            // Walks the next level's entries by index. Where the current level has an entry at the
            // same index, that entry's name is used and its increase is computed; extra entries
            // found only in the next level are shown with their raw value.
            for (int l = mNextData.propPercentValue.Length; i < l; ++i)
            {
                string propPentVal = "";
                if (this.mRoleData.LikingData.BaseLikingExpConfig.propPercentValue.Length > i)
                {
                    propName = this.mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][0];
                    propValue = this.mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][1];
                    propPentVal = GetPropValueInLikingExpConfig(propName, GameUtils.getArrPropValue(this.mRoleData.LikingData.BaseLikingExpConfig.propPercentValue, propName, 2)
                        , mNextData);
                }
                else
                {
                    propName = mNextData.propPercentValue[i][0];
                    propPentVal = mNextData.propPercentValue[i][1];
                }
                string str = "";

                //在表中配置是否显示
                if (GameUtils.IsShowProp(propName))
                {
                    // An empty value means no increase was found, so nothing is added for that
                    // property.
                    if (!String.IsNullOrEmpty(propPentVal))
                    {
                        var mItemGo = NGUITools.AddChild(this.mPropTipsNextProp.gameObject, this.mPropTipsLabelTemp.gameObject);
                        mItemGo.SetActive(true);
                        mItemGo.name = propName;
                        str = "[EFDF9E]" + Lang.get(propName) + ": +[-]";
                        str += "[15F202]" + propPentVal + "[-]";
                        mItemGo.transform.GetComponent<FUILabel>().text = str;
                    }
                }

            }
        }
        this.mPropTipsNextProp.repositionNow = true;

    }

    /// <summary>
    /// 根据自己的下一级经验值配置和升级后的属性值算出加成百分比
    /// </summary>
    private string GetPropValueInLikingExpConfig(string propName, float propValue, LikingExpConfig data)
    {
        String showVal = string.Empty;
        // Looks up propName in the given config and takes the value at index 2 of its row. Both
        // numbers are rounded to two decimals through "F2" strings before and after subtracting,
        // so float noise does not show. For example, 0.15 and 0.10 give 0.05, shown as roughly 5%.
        for (int i = 0, l = data.propPercentValue.Length; i < l; ++i)
        {
            if (propName.Equals(data.propPercentValue[i][0]))
            {
                //输出时要注意精度问题  float小数点默认显示位数为10位   .ToString("F2")可以把小数点显示位数定义为2位
                float val = ((GameUtils.getArrPropValue(data.propPercentValue, propName, 2).ToString("F2").ToFloat() - propValue.ToString("F2").ToFloat()).ToString("F2")).ToFloat();

                // The result stays empty when the property is missing or did not increase;
                // OnRefreshPropTips skips empty results.
                if (val > 0)
                    showVal = (val * 100) + "%";
                break;
            }
        }
        return showVal;
    }

    /// <summary>
    /// 显示可赠予道具
    /// </summary>
    public void OnShowLikingHeadView()
    {
        // The first call loads the widget asynchronously and refreshes it in the load callback;
        // later calls refresh the cached instance directly.
        if (null == mHeroLikingHeadView)
        {
            CallBack<HeroLikingHeadView> callBack = (cs) =>
                {
                    mHeroLikingHeadView = cs;
                    mHeroLikingHeadView.OnRefresh(mRoleData.Sid);
                };
            GetWidgets<HeroLikingHeadView>("HeroRoleWidgets/Liking/HeroLikingHeadView", callBack, mTrans, false);
        }
        else
        {
            mHeroLikingHeadView.OnRefresh(mRoleData.Sid);
        }
    }

    //显示好感升级属性区分
    public void OnShowRoleEffect(LikingExpConfig oldCfg, bool isLikingUpLevel = true)
    {
        // Level-up and stage-close effects share one mesh and differ only in the material
        // properties copied onto it.
        if (isLikingUpLevel)
            mRoleEffectZi.materials[0].CopyPropertiesFromMaterial(mMaterialLiking);
        else
            mRoleEffectZi.materials[0].CopyPropertiesFromMaterial(mMaterialLikingClose);

        // Turning the effect off and then on restarts it even if it was still active from an
        // earlier call.
        mRoleEffect.gameObject.SetActive(false);
        mRoleEffect.gameObject.SetActive(true);

        Dictionary<string, string> oldCfgDic = new Dictionary<string, string>();
        Dictionary<string, string> curCfgDic = new Dictionary<string, string>();

        //1.经验,之前的经验
        for (int i = 0; i < oldCfg.propPercentValue.Length; i++)
        {
            if (GameUtils.IsShowProp(oldCfg.propPercentValue[i][0]))
            {
                // Dictionary.Add throws on a duplicate key, so each visible property name can
                // appear only once per config.
                oldCfgDic.Add(oldCfg.propPercentValue[i][0], oldCfg.propPercentValue[i][1]);
            }
        }

        List<string> fiflterProp = new List<string>();

        //2.当前经验
        int curPropCfgLength = mRoleData.LikingData.BaseLikingExpConfig.propPercentValue.Length;
        for (int i = 0; i < curPropCfgLength; i++)
        {
            if (GameUtils.IsShowProp(mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][0]))
            {
                curCfgDic.Add(mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][0], mRoleData.LikingData.BaseLikingExpConfig.propPercentValue[i][1]);
            }
        }

        //3.判断条件
        foreach (KeyValuePair<string, string> item in curCfgDic)
        {
            float curValue = 0;
            float oldValue = 0;
            // Values are read as the number before the first '%'. With an old "3%" and a current
            // "5%" the tip reads "+2%" for that property. A property that was not in the old
            // config is shown with its whole current value.
            if (oldCfgDic.ContainsKey(item.Key))
            {
                curValue = item.Value.Split('%')[0].toFloat();
                oldValue = oldCfgDic[item.Key].Split('%')[0].toFloat();

                if (curValue > oldValue)
                {
                    string targetText = Lang.get(item.Key) + "+" + (curValue - oldValue) + "%";
                    targetText = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + "]" + targetText + "[-]";
                    fiflterProp.Add(targetText);
                }
            }
            else
            {
                string targetText = Lang.get(item.Key) + "+" + item.Value;
                targetText = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + "]" + targetText + "[-]";
                fiflterProp.Add(targetText);
            }
        }

        // After DelayRun's delay of 1, the fighting-power change is shown, the effect is hidden,
        // and the property gain tips follow if there are any.
        DelayRun(1, () =>
        {
            GlobalEvent.dispatch(eEventName.FightTipsShow, mRoleData.ChangeFighting, new Vector3(-310, 0f));
            if (null != mRoleEffect)
                mRoleEffect.gameObject.SetActive(false);
            if (fiflterProp != null && fiflterProp.Count > 0)
                GlobalEvent.dispatch(eEventName.TextTipsShow, fiflterProp, new Vector3(-370, -60f), new Vector2(1f, 1f), new Vector3(9f, 8f, 9f), 20);
        });



    }

    public bool GetIsMaxLv()
    {
        var mCurMaxLv = mMaxLevel <= mRoleData.LikingData.BaseLikingExpConfig.lv.ToInt();
        return mCurMaxLv;
    }
    #region 事件

    /// <summary>
    /// 角色按钮动作
    /// </summary>
    private void OnTopIconBtnPress(GameObject obj, bool isPressed)
    {
        // The stage tip is visible only while the icon is held down.
        mTopTips.gameObject.SetActive(isPressed);
    }

    /// <summary>
    /// 点击打开道具界面
    /// </summary>
    private void OnBtnPropClick(GameObject obj)
    {
        // Same lazy load-then-refresh pattern as OnShowLikingHeadView, for the prop view.
        if (null == mHeroLikingPropView)
        {
            CallBack<HeroLikingPropView> callBack = (cs) =>
                {
                    mHeroLikingPropView = cs;
                    mHeroLikingPropView.OnRefresh(mRoleData.Sid);
                };
            GetWidgets<HeroLikingPropView>("HeroRoleWidgets/Liking/HeroLikingPropView", callBack, mTrans, false);
        }
        else
        {
            mHeroLikingPropView.OnRefresh(mRoleData.Sid);
        }
    }

    private void OnBtnPropPress(GameObject obj, bool isPressed)
    {
        mPropTips.gameObject.SetActive(isPressed);
    }

    /// <summary>
    /// 点击打开好感组界面
    /// </summary>
    private void OnBtnNameClick(GameObject obj)
    {
        // Same lazy pattern for the group view. Later clicks only refresh it with the current
        // role.
        if (null == this.mHeroLikingGroupView)
        {
            CallBack<HeroLikingGroupView> callBack = (cs) =>
                {
                    this.mHeroLikingGroupView = cs;
                    this.mHeroLikingGroupView.OnRefresh(this.mRoleData.Sid);
                };
            this.GetWidgets<HeroLikingGroupView>("HeroRoleWidgets/Liking/HeroLikingGroupView", callBack, this.mTrans, false);
        }
        else
        {
            this.mHeroLikingGroupView.OnRefresh(this.mRoleData.Sid);
        }
    }

    private void OnBtnGroupLClick(GameObject obj)
    {
        // OnRefreshGroup wraps the index, so stepping left from group 1 shows the last group.
        OnRefreshGroup(mLikingGroupNumIndex - 1);
    }

    private void OnBtnGroupRClick(GameObject obj)
    {
        OnRefreshGroup(mLikingGroupNumIndex + 1);
    }

    private void OnBtnRoleLClick(GameObject obj)
    {
        // Left aims at mPosX1. If the scroll view is already at or right of mPosX1 the index
        // becomes 0 and nothing moves. Otherwise the index is set to 1 and (1 - 1 + 2) % 2 turns
        // it into 0.
        if (this.mGroupScroll.transform.localPosition.x > this.mPosX2 && this.mGroupScroll.transform.localPosition.x < this.mPosX1)
        {
            this.mDiffSpringIndex = 1;
        }
        else if (this.mGroupScroll.transform.localPosition.x <= this.mPosX2)
        {
            this.mDiffSpringIndex = 1;
        }
        else if (this.mGroupScroll.transform.localPosition.x >= this.mPosX1)
        {
            this.mDiffSpringIndex = 0;
        }
        if (this.mDiffSpringIndex == 0)
            return;
        this.mDiffSpringIndex = (this.mDiffSpringIndex - 1 + 2) % 2;
        MoveDiff();
    }

    private void OnBtnRoleRClick(GameObject obj)
    {
        // Right aims at mPosX2. If the scroll view is already at or left of mPosX2 the index
        // becomes 1 and nothing moves. Otherwise the index starts at 0 and (0 + 1 + 2) % 2 turns
        // it into 1.
        if (this.mGroupScroll.transform.localPosition.x > this.mPosX2 && this.mGroupScroll.transform.localPosition.x < this.mPosX1)
        {
            this.mDiffSpringIndex = 0;
        }
        else if (this.mGroupScroll.transform.localPosition.x <= this.mPosX2)
        {
            this.mDiffSpringIndex = 1;
        }
        else if (this.mGroupScroll.transform.localPosition.x >= this.mPosX1)
        {
            this.mDiffSpringIndex = 0;
        }
        if (this.mDiffSpringIndex == 1)
            return;
        this.mDiffSpringIndex = (this.mDiffSpringIndex + 1 + 2) % 2;
        MoveDiff();
    }

    private void MoveDiff()
    {
        // Keeps the current y and springs only x to the chosen position, at strength 8.
        var center = new Vector3(0f, mGroupScroll.transform.localPosition.y);
        switch (mDiffSpringIndex)
        {
            case 0:
                center.x = mPosX1;
                break;
            case 1:
                center.x = mPosX2;
                break;
        }
        SpringPanel.Begin(mGroupScroll.gameObject, center, 8f);
    }


    /// <summary>
    /// 赠送好感期望点击
    /// </summary>
    private void ValueGetPathDescClick(GameObject go, bool b)
    {
        if(null==mDescCfg)
        {
            // Only the first entry of LikingDescConfig is used; the loop breaks after the first
            // assignment.
            Dictionary<string, ConfigData> dic = Config.getConfig("LikingDescConfig");
            foreach (KeyValuePair<string, ConfigData> pair in dic)
            {
                try
                {
                    mDescCfg = pair.Value as LikingDescConfig;
                    break;
                }
                catch
                {
                    Log.error("好感度报错");
                }
            }
           mValueDescTips.transform.Find("Bg/TitleLab").GetComponent<UILabel>().text = mDescCfg.title;
           UILabel valLab = mValueDescTips.transform.Find("Bg/ValueLab").GetComponent<UILabel>();
           valLab.text = "";
           string[] desc = mDescCfg.desc;
           for (int i = 0; i < desc.Length; i++)
           {
               // Each description line is followed by "\r\n", so the label shows one entry per
               // line.
               valLab.text += desc[i] + "\r\n";
           }
        }
        
        // Visibility follows the press state on every press, including the first one.
        mValueDescTips.SetActive(b);
    }

    //set滚动条以及最大文字提示
    public void SetMax()
    {
        bool isIsMaxLv = GetIsMaxLv();
        if (isIsMaxLv)
        {
            // At the top level the bar is pinned full at 1 of 1 and its text hidden. The icon
            // button and its collider are disabled, so the stage tip can no longer be pressed
            // open.
            mLikingExp.SetMaxValue(1);
            mLikingExp.SetValue(1);
            mLikingExp.UI_Text.gameObject.SetActive(!isIsMaxLv);
            mTopIconBtn.enabled = false;
            mTopIconBtn.GetComponent<Collider>().enabled = false;
        }
        else
        {
            // Recomputes the same in-level progress as OnRefresh, because the max-level branch
            // overwrote the bar's value, and turns the top icon back on that it turned off.
            mLikingExp.UI_Text.gameObject.SetActive(!isIsMaxLv);
            mTopIconBtn.enabled = true;
            mTopIconBtn.GetComponent<Collider>().enabled = true;

            int curExpV = GameUtils.lvToExp(Config.getConfig("LikingExpConfig"), this.mRoleData.LikingData.BaseLikingExpConfig.lv.ToInt() - 1);
            int nextExpV = GameUtils.lvToExp(Config.getConfig("LikingExpConfig"), this.mRoleData.LikingData.BaseLikingExpConfig.lv.ToInt());

            this.mLikingExp.SetMaxValue(nextExpV - curExpV);
            this.mLikingExp.SetMinValue(0);
            this.mLikingExp.SetValue(this.mRoleData.LikingData.Exp - (float)curExpV);
            

        }

        // The max hint shows only at the top level.
        this.mMaxHint.SetActive(isIsMaxLv);
    }
    #endregion
    #region 同步
    //同步角色转职
    private void onRoleChangeSkinMessage(params object[] args)
    {
        // args[0] is expected to be a role sid string. An empty argument list is ignored.
        if (args.Length.Equals(0) == true) return;

        string curRoleSid = (string)args[0];
        var mChildCount = mGroupGrid.transform.childCount;
        if (mChildCount > 0)
        {
            Transform mChildTm;
            var mTransTmp = this.mGroupGrid.transform;
            for (int i = 0; i < mChildCount; ++i)
            {
                mChildTm = mTransTmp.GetChild(i);
                // Matches the group item named by that sid in OnRefreshGroup and reloads its head
                // texture from the role's current skin. The loop stops at the first match, and
                // nothing happens if the role is not in the row.
                if (mChildTm.name.Equals(curRoleSid))
                {
                    var mRoleDataTmp = GameConfig.get<RoleConfig>(curRoleSid);
                    mChildTm.GetComponent<FUITexture>().load(RoleSkinModel.inst.GetRoleHeadPath(mRoleDataTmp));
                    break;
                }
            }
        }


    }

    #endregion

}
