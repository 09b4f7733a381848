/*
 * Shows and upgrades one selected talent point. UpdatePointMessage clears the substitute stone,
 * loads the current and next configs and the required items, then shows either the max-level
 * layout or the usual one and sets the upgrade and downgrade buttons. The usual layout shows the
 * name, level, current and next bonus, required item icons with owned and needed counts, the money
 * cost, the upgrade state with a reason hint, and an optional toggle for a universal substitute
 * stone. An upgrade click sends a request. Its callback raises the local level, deducts items and
 * money from the local models, redraws, refreshes the role's talent props and broadcasts
 * TalentPointLevelUpSuccess to the point slots. Bag updates redraw the item counts, and a
 * downgrade success reloads the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class TalentPointWidget : BaseViewWidgets
{
    #region 初始化
    private Transform mTrans;
    private Transform mUsualRoot;
    private Transform mMaxLvRoot;
    private Transform mNeedMoney;
    /// <summary>
    /// Item template taken from the parent view; the item icons are built from it.
    /// </summary>
    private Transform mCommonItem;
    private FUILabel mHint;
    private FUILabel mName;
    private FUILabel mLevel;
    private FUILabel mCurrVal;
    private FUILabel mNextVal;
    private FUILabel mNeedVal;
    private FUILabel mMaxLvVal;
    private FUILabel mMaxLvName;
    private FUIButton mUpgradeBtn;
    private UISprite mMoneyIcon;
    private UITable mOffset;
    private UIToggle mToggle;
    private Transform mStoneRoot;
    private FUILabel mItemDesc;
    private FUILabel mItemNumLab;

    /// <summary>
    /// Config of the substitute stone item; it is non-null only when SetUseGodStone found one for a
    /// required saint stone.
    /// </summary>
    private ItemConfig mStoneItemConfig;
    private TalentTierData mTierData;
    private TalentPointData mPointData;
    /// <summary>
    /// mPointConfig describes the current level, or level 1 when lv is 0. mNextPointCfg describes
    /// the level to be bought and sets the money cost.
    /// </summary>
    private RoleTalentPointConfig mPointConfig;
    private RoleTalentPointConfig mNextPointCfg;
    private RoleTalentModel mModel;
    /// <summary>
    /// Items needed for the next level, taken from the point's exp config.
    /// </summary>
    private ConfigItem[] mNeedItems;
    private UIGrid mGrid;
    private FUIButton mDowngradeBtn;
    /// <summary>
    /// RoleTalentView must already exist, because the item template is read from it here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mUsualRoot = mTrans.Find("UsualRoot");
        mMaxLvRoot = mTrans.Find("MaxLvRoot");
        mCommonItem = BaseView.getView<RoleTalentView>().ViewInfo.TransfDic["Item"];
        mGrid = this.find<UIGrid>(mTrans, "BtnTables");
        mDowngradeBtn = this.find<FUIButton>(mGrid.transform, "downgradeBtn");

        #region 常规加点状态
        Transform title = mUsualRoot.Find("title");
        mName = title.Find("name").GetComponent<FUILabel>();
        mLevel = title.Find("lv").GetComponent<FUILabel>();

        Transform bg1 = mUsualRoot.Find("bg1");
        mCurrVal = bg1.Find("now").GetComponent<FUILabel>();
        mNextVal  = bg1.Find("next").GetComponent<FUILabel>();

        mMaxLvVal = mMaxLvRoot.Find("num").GetComponent<FUILabel>();
        mMaxLvName = mMaxLvRoot.Find("title").GetComponent<FUILabel>();

        mUpgradeBtn = mGrid.transform.Find("UpgradeBtn").GetComponent<FUIButton>();
        mNeedMoney = mUpgradeBtn.transform.Find("t");
        mNeedVal = mNeedMoney.Find("num").GetComponent<FUILabel>();
        mMoneyIcon = mNeedMoney.Find("icon").GetComponent<UISprite>();
        mHint = mUpgradeBtn.transform.Find("Hint").GetComponent<FUILabel>();
        mOffset = mUsualRoot.Find("ScrollRect/Offset").GetComponent<UITable>();
        mToggle = this.find<UIToggle>(mUsualRoot, "useOther");
        mItemNumLab = this.find<FUILabel>(mToggle.transform, "num");
        mItemDesc = this.find<FUILabel>(mToggle.transform, "Label");
        mStoneRoot = mToggle.transform.Find("item");
        mModel = RoleTalentModel.inst;
        mToggle.value = false;
        #endregion
    }

    protected override void Start()
    {
        base.Start();
        // A change to the toggle only re-evaluates the upgrade button, since the model's state
        // check takes the toggle value into account.
        EventDelegate.Add(mToggle.onChange, UseUniversalStone);
        mUpgradeBtn.OnClickCallback = UpgradeOnClickEvent;
        mDowngradeBtn.OnClickCallback = OnClickLessTanlePointLevel;
        GlobalEvent.add(eEventName.BagUpdateItem, ChangeItemShow, false);
        GlobalEvent.add(eEventName.TalentPointDowngradeSuccess, onDowngradeSuccess, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.BagUpdateItem, ChangeItemShow);
        GlobalEvent.remove(eEventName.TalentPointDowngradeSuccess, onDowngradeSuccess);
    }

    public void UpdatePointMessage(TalentTierData tierData, TalentPointData pointData)
    {
        // The stone config is cleared so that SetUseGodStone starts with no replacement for the
        // new point. GetPointConfig must run before the layout methods read its results.
        mStoneItemConfig = null;
        mTierData = tierData;
        mPointData = pointData;
        GetPointConfig();
        SetShowLayout();
        SetTableBtnActive();
    }

    private void SetShowLayout()
    {
        if (mPointData.isMax)
        {
            SetMaxLvShow();
        }
        else
        {
            mMaxLvRoot.gameObject.SetActive(false);
            mUsualRoot.gameObject.SetActive(true);
            SetUsualLvShow();
            SetUseGodStone();
        }
    }
    #endregion

    /// <summary>
    /// At lv 0 there is no current config, so lv is raised to 1, and both the current and next
    /// configs become the level 1 config. Otherwise, at lv 3 for example, current is level 3 and
    /// next is level 4. At max, mNextPointCfg and mNeedItems keep their earlier values.
    /// </summary>
    private void GetPointConfig()
    {
        int lv = mPointData.lv;
        if (lv == 0)
        {
            lv++;
            mNextPointCfg = mPointData.GetPointConfig(lv);
        }
        else
        {
            if (!mPointData.isMax) mNextPointCfg = mPointData.GetPointConfig(lv + 1);
        }

        mPointConfig = mPointData.GetPointConfig(lv);

        if (!mPointData.isMax)
        {
            RoleTalentPointExpConfig pointExpCfg = mPointData.GetPointExpConfig(mModel.currentRole.Sid, mPointData.lv + 1);

            mNeedItems = mModel.GetNeedExpBy(pointExpCfg.exp);
        }
    }

    #region 领悟石设置等显示
    /// <summary>
    /// Scans the required items. At the first item-type entry that is a saint stone, and for which
    /// the role has a universal item, it sets the substitute config and stops. Every other
    /// item-type entry leaves the config null. The toggle is shown only when a substitute exists.
    /// </summary>
    private void SetUseGodStone()
    {
        bool isShowReplace = mStoneItemConfig != null;

        if (mNeedItems != null)
        {
            for (int i = 0; i < mNeedItems.Length; i++)
            {
                if (mNeedItems[i].type == Def.GoodsResType.item)
                {
                    mStoneItemConfig = GameConfig.get<ItemConfig>(mNeedItems[i].itemID);
                    if (mStoneItemConfig != null && mStoneItemConfig.childType == ItemChildType.saintStone)
                    {
                        string guid = GetCommonSoulStoneID();
                        if (!string.IsNullOrEmpty(guid))
                        {
                            isShowReplace = true;
                            mStoneItemConfig = GameConfig.get<ItemConfig>(guid);
                            break;
                        }
                    }
                    mStoneItemConfig = null;
                }
            }
        }

        // The stone slot is always emptied, so an icon from the previous point does not stay.
        Utils.clearChild(mStoneRoot);
        if (isShowReplace)
        {
            mItemDesc.text = Lang.get("Talent_Hint_21", mStoneItemConfig.name);
            SetOtherStoneCount();
            CommonItem commomItem = this.GetWidgets<CommonItem>(mCommonItem, mStoneRoot, null);
            GeneralCommonInfo info = new GeneralCommonInfo();
            info.C_ShowNum = false;
            info.C_IsClick = true;
            ItemUtils.LoadAwardItem(commomItem, new AwardData(mStoneItemConfig.id, 0, AwardType.prop), info, null);
        }

        mToggle.gameObject.SetActive(isShowReplace);
    }

    private void SetOtherStoneCount()
    {
        int otherCount = 0;
        ItemData otherItemData = BagModel.inst.GetItemBySid(mStoneItemConfig.id);
        if (otherItemData != null) otherCount = otherItemData.count;
        mItemNumLab.text = Lang.get("Talent_Hint_22", otherCount.ToString());
    }

    /// <summary>
    /// Uses the role's sid from HeroRoleModel as the config key. If the config exists and isCanUse
    /// is set, it returns the item id at the role's AddQualifications index; otherwise it returns
    /// an empty string, meaning there is no substitute.
    /// </summary>
    private string GetCommonSoulStoneID()
    {
        string cfgid = HeroRoleModel.inst.mRoleData.Sid;
        if (Config.contains<RoleUniversalDebrisConfig>(cfgid))
        {
            RoleUniversalDebrisConfig roleUniversalDebrisConfig = Config.get<RoleUniversalDebrisConfig>(cfgid);
            if (roleUniversalDebrisConfig.isCanUse)
            {
                int qulifications = HeroRoleModel.inst.mRoleData.AddQualifications;
                return roleUniversalDebrisConfig.itemID[qulifications];
            }
        }
        return string.Empty;
    }

    private void UseUniversalStone()
    {
        SetButtonState();
    }
    #endregion

    #region 最大等级显示
    /// <summary>
    /// addVal is indexed by the role's qualification. The first pair gives the attribute's Lang key
    /// and its value, shown as "&lt;translated name&gt;+&lt;value&gt;".
    /// </summary>
    private void SetMaxLvShow()
    {
        mMaxLvRoot.gameObject.SetActive(true);
        mUsualRoot.gameObject.SetActive(false);

        mMaxLvName.text = mPointConfig.name;

        int qulifications = HeroRoleModel.inst.mRoleData.AddQualifications;
        mMaxLvVal.text = string.Format("{0}+{1}", Lang.get(mPointConfig.addVal[qulifications][0][0]), mPointConfig.addVal[qulifications][0][1]);
    }
    #endregion

    #region 常规加点
    private void SetUsualLvShow()
    {
        mName.text = mPointConfig.name;
        SetLevelShow();
        CurrentNextAddValue();
        InitNeedItemShow();
        SetButtonState();
        UpdateNeedMoney();
    }

    private void SetLevelShow()
    {
        mLevel.text = Lang.get("Talent_Hint_7", mPointData.lv.ToString(), mPointData.MaxLv.ToString());
    }

    /// <summary>
    /// At lv 0 the current value shows the "noLockedFuncation" text. The next value always comes
    /// from the lv + 1 config.
    /// </summary>
    private void CurrentNextAddValue()
    {
        int qulifications = HeroRoleModel.inst.mRoleData.AddQualifications;
        if (mPointData.lv == 0)
            mCurrVal.text = Lang.get("noLockedFuncation");
        else
            mCurrVal.text = string.Format("{0}+{1}", Lang.get(mPointConfig.addVal[qulifications][0][0]), mPointConfig.addVal[qulifications][0][1]);
       
        RoleTalentPointConfig tempConfig = mPointData.GetPointConfig(mPointData.lv + 1);
        mNextVal.text = string.Format("{0}+{1}", Lang.get(tempConfig.addVal[qulifications][0][0]), tempConfig.addVal[qulifications][0][1]);
    }

    /// <summary>
    /// need is copied into a local inside the loop, so each load callback keeps its own required
    /// count. Reposition lays the rebuilt icons out again.
    /// </summary>
    private void InitNeedItemShow()
    {
        Utils.clearChild(mOffset.transform);
        for (int i = 0;i<mNeedItems.Length;i++)
        {
            int need = mNeedItems[i].num;
            CommonItem commonItem = this.GetWidgets<CommonItem>(mCommonItem, mOffset.transform, null);
            ItemUtils.LoadConsumeItem(commonItem, new AwardData(mNeedItems[i].itemID, 0, AwardType.prop),
                 new GeneralCommonInfo() { C_IsClick = true, C_ShowTips = false }, delegate (GameObject obj, CommonInfo msg)
                 {
                     if (msg is CommonItemInfo)
                     {
                         CommonItemInfo info = (CommonItemInfo)msg;
                         SetCommonItemMessage(need, info.I_ItemCfg, obj);
                     }
                 });
        }
        mOffset.Reposition();
    }

    /// <summary>
    /// Fills the count label as owned and needed. When fewer are owned than needed, the owned count
    /// is wrapped in an NGUI color tag. Tapping the icon opens the composite and equipment view
    /// with the needed count.
    /// </summary>
    private void SetCommonItemMessage(int needCount, ItemConfig cfg, GameObject obj)
    {
        FUILabel costLab = obj.transform.Find("icon/num").GetComponent<FUILabel>();
        costLab.gameObject.SetActive(true);
        int count = GetItemCount(cfg.id);
        if (needCount > count)
            costLab.text = Lang.get("AdamWar_Tips_1", string.Format("[9b1212]{0}[-]", count), needCount.ToString());
        else
            costLab.text = Lang.get("AdamWar_Tips_1", count.ToString(), needCount.ToString());

        FUIButton itemBtn = obj.transform.Find("icon").GetComponent<FUIButton>();
        itemBtn.OnClickCallback = delegate (GameObject go)
        {
            CompositeAndEquipmentViewShow(cfg,needCount);
        };
    }

    /// <summary>  背包内没有足够材料  打开合成装备界面</summary>
    private void CompositeAndEquipmentViewShow(ItemConfig itemBaseInfo ,int needCount)
    {
        if (itemBaseInfo != null)
        {
            RoleConfig nowRoleBaseData = mModel.currentRole.baseData;
            HeroRoleModel.inst.SetMRoleEquipInfo(itemBaseInfo.id, needCount, nowRoleBaseData, false, -1, null, true);
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
        }
    }

    /// <summary>
    /// Deducts locally what the upgrade consumed. It runs after lv++ but before GetPointConfig, so
    /// mNeedItems and mNextPointCfg still describe the level just bought.
    /// </summary>
    private void UseItemAndMoney()
    {
        if (mNeedItems != null)
        {
            BagModel bagModel = BagModel.inst;
            for (int i = 0; i < mNeedItems.Length; i++)
            {
                ItemConfig itemCfg = GameConfig.get<ItemConfig>(mNeedItems[i].itemID);
                if ( itemCfg.childType == ItemChildType.saintStone)
                {
                    ItemData data = bagModel.GetItemBySid(mNeedItems[i].itemID);
                    // With the toggle on and too few saint stones owned, the shortfall comes from
                    // the substitute. For example, needing 10 with 4 owned removes 6 substitutes
                    // and the 4 owned. With none owned, all 10 come from the substitute, and with
                    // enough owned the normal removal below runs.
                    if (mToggle.value)
                    {
                        if (data == null)
                        {
                            bagModel.RemoveItem(mStoneItemConfig.id, mNeedItems[i].num);
                            SetOtherStoneCount();
                            continue;
                        }
                        else
                        {
                            if (data.count < mNeedItems[i].num)
                            {
                                bagModel.RemoveItem(mStoneItemConfig.id, mNeedItems[i].num - data.count);
                                bagModel.RemoveItem(data.sid, data.count);
                                SetOtherStoneCount();
                                continue;
                            }
                        }
                    }
                }
                bagModel.RemoveItem(mNeedItems[i].itemID, mNeedItems[i].num);
            }
        }

        // Money is deducted only when the next config's cost maps to an item.
        ConfigItem item = mModel.GetNeedMoney(mNextPointCfg.needCost);
        if (item != null)
        {
            UserInfoModel.inst.UseMoneyByType(item.type, item.num);
        }
    }

    private int GetItemCount(string itemID)
    {
        int needCount = 0;
        ItemData itemData = BagModel.inst.GetItemBySid(itemID);
        if (itemData != null) needCount = itemData.count;
        return needCount;
    }

    /// <summary>
    /// Hides the cost when there is none. Otherwise the color tag depends on whether the owned
    /// amount covers item.num, the icon follows the currency type, and the children are centered.
    /// </summary>
    private void UpdateNeedMoney()
    {
        ConfigItem item = mModel.GetNeedMoney(mNextPointCfg.needCost);
        if (item == null)
        {
            mNeedMoney.gameObject.SetActive(false);
        }
        else
        {
            long count = mModel.GetGoodTypeCount(item.type);
            string hasMoneyRecord = string.Format("[{0}]{1}[-]", count >= item.num ? "5f330d" : "9b1212", Lang.get("buy_vitality_needCost", item.num.ToString()));
            mNeedVal.text = hasMoneyRecord;
            mMoneyIcon.spriteName = GameUtils.GetIconNameByGoodsResType(item.type);
            mNeedMoney.gameObject.SetActive(true);
            ByAlignCenter(mNeedMoney);
        }
    }

    /// <summary>
    /// Places the children in a row centered on the parent's origin. Each x is minus half the total
    /// width, plus the widths before the child, plus half its own width. For example, widths 40 and
    /// 60 give a total of 100, so x is -30 for the first child and 20 for the second. When
    /// mandatoryCenterDisplay is true, the parent's x is also reset to 0.
    /// </summary>
    private void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int i = 0;
        float totalWidth = 0;
        UIWidget[] widgetArr = new UIWidget[parentTran.childCount];
        for (int j = 0; j < parentTran.childCount; j++)
        {
            widgetArr[j] = parentTran.GetChild(j).GetComponent<UIWidget>();
        }

        if (mandatoryCenterDisplay)
        {
            Vector3 tempV3 = parentTran.localPosition;
            if (tempV3.x != 0)
            {
                tempV3.x = 0;
                parentTran.localPosition = tempV3;
            }
        }

        while (i < widgetArr.Length)
        {
            totalWidth += widgetArr[i].width;
            i++;
        }

        for (int w = 0; w < widgetArr.Length; w++)
        {
            Vector3 temp = widgetArr[w].transform.localPosition;
            temp.x = -totalWidth / 2 + GetBeforeWidth(widgetArr, w);
            widgetArr[w].transform.localPosition = temp;
        }
    }

    /// <summary>
    /// Returns the sum of the full widths before the index plus half the width at the index.
    /// </summary>
    private float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float width = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                width += arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                width += arr[i].width;
            }
            else
            {
                break;
            }
        }
        return width;
    }

    /// <summary>
    /// A closed tier only greys the button and leaves the hint as it is. Otherwise the model's
    /// state list decides. Upgrade enables the button and hides the hint. Any other result greys
    /// the button and shows the first matching reason in the order needLv, NeedItem, NeedCost. If
    /// none of these match, the hint keeps its old text.
    /// </summary>
    private void SetButtonState()
    {

        if (!mModel.CheckTalentTierOpen(mModel.currentRole.Sid, mTierData))
        {
            SetGrey(true);
        }
        else
        {
            List<TalentPointState> states = mModel.CheckTalentPointState(mModel.currentRole.Sid, mPointData, mToggle.value);
            if (states.Contains(TalentPointState.Upgrade))
            {
                SetGrey(false);
                mHint.gameObject.SetActive(false);
            }
            else
            {
                SetGrey(true);
                mHint.gameObject.SetActive(true);
                if (states.Contains(TalentPointState.needLv))
                {
                    RoleTalentPointConfig tempNextConfig = mPointData.GetPointConfig(mPointData.lv + 1);
                    mHint.text = GetHintStr(TalentPointState.needLv, tempNextConfig);
                }
                else if (states.Contains(TalentPointState.NeedItem))
                {
                    mHint.text = GetHintStr(TalentPointState.NeedItem, null);
                }
                else if (states.Contains(TalentPointState.NeedCost))
                {
                    mHint.text = GetHintStr(TalentPointState.NeedCost, null);
                }
            }
        }
    }

    private void SetGrey(bool grey)
    {
        // The sprite color shows the current state, so the button state is set again only when it
        // changes.
        UISprite btnSprite = mUpgradeBtn.GetComponent<UISprite>();
        if (grey)
        {
            if (btnSprite.color != Color.black)
                mUpgradeBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            if (btnSprite.color != Color.white)
                mUpgradeBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }
    }

    /// <summary>
    /// Only needLv reads next; the other states accept null.
    /// </summary>
    private string GetHintStr(TalentPointState state, RoleTalentPointConfig next)
    {
        switch (state)
        {
            case TalentPointState.needLv:
                return Lang.get("Talent_Hint_1", next.needLv.ToString());
            case TalentPointState.NeedItem:
                return Lang.get("Talent_Hint_14");
            case TalentPointState.NeedCost:
                return Lang.get("Talent_Hint_15");
        }
        return string.Empty;
    }
    #endregion


    #region 按钮点击事件

    private void UpgradeOnClickEvent(GameObject go)
    {
        // A closed tier only shows a tip; no request is sent.
        if (!mModel.CheckTalentTierOpen(mModel.currentRole.Sid, mTierData))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Talent_Hint_29"));
        }
        else GameNetBase.getNet<TalentNet>().
            TalentPointLevelUp(
            mModel.currentRole.Sid, mTierData.baseConfig.layer, mPointData.sid,
            delegate
            {
                // Raising lv first makes isMax and lv + 1 below refer to the new level. Items and
                // money are then deducted using the old needs, and only after that are the configs
                // reloaded.
                mPointData.lv++;

                UseItemAndMoney();

                GetPointConfig();
                if (mPointData.isMax)
                {
                    SetMaxLvShow();
                }
                else
                {
                    SetLevelShow();
                    UpdateNeedMoney();
                    InitNeedItemShow();
                    SetButtonState();
                    CurrentNextAddValue();
                }

                // The button set can change here, for example to downgrade only once the point
                // reaches max.
                SetTableBtnActive();
                // 更新角色数值
                RoleTalentModel.inst.UpdateTalentProp(mModel.currentRole.Sid);
                // The role's props are recalculated before the broadcast, so listeners see the
                // updated values.
                mModel.currentRole.OnUpdateProp(Def.ePropType.Talent);
                // 通知成功
                GlobalEvent.dispatch(eEventName.TalentPointLevelUpSuccess, mPointData);
            });
    }
    #endregion

    #region 监听

    /// <summary>
    /// Item counts and the button state are redrawn only while the usual layout is showing; the
    /// money cost is not refreshed here.
    /// </summary>
    private void ChangeItemShow(params object[] args)
    {
        if (!mPointData.isMax && mUsualRoot.gameObject.activeSelf)
        {
            InitNeedItemShow();
            SetButtonState();
        }
    }
    private void OnClickLessTanlePointLevel(GameObject go)
    {
        // The downgrade view opens only when lv is above 0 and the model allows downgrading in
        // this tier. At lv 0 nothing happens, and otherwise a tip explains the refusal.
        if (mPointData.lv > 0 && mModel.CheckDowngradeBy(mTierData))
        {
            ((RoleTalentView)RootView).OpenTalentLessView(mTierData, mPointData);
        }
        else
        {
            if (mPointData.lv > 0) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Talent_Hint_28"), Vector3.zero);
        }
    }

    /// <summary>
    /// A maxed point shows only downgrade, a point above 0 shows both buttons, and a point at 0
    /// shows only upgrade. The downgrade button's look is set from the negated CheckDowngradeBy.
    /// The grid repositions the visible buttons.
    /// </summary>
    private void SetTableBtnActive()
    {
        if (mPointData.isMax)
        {
            mUpgradeBtn.gameObject.SetActive(false);
            mDowngradeBtn.gameObject.SetActive(true);
            FunOpenManager.GetInstance().SetButtonState(mDowngradeBtn, !mModel.CheckDowngradeBy(mTierData), true, null);
        }
        else
        {
            if (mPointData.lv > 0)
            {
                mUpgradeBtn.gameObject.SetActive(true);
                mDowngradeBtn.gameObject.SetActive(true);
                FunOpenManager.GetInstance().SetButtonState(mDowngradeBtn, !mModel.CheckDowngradeBy(mTierData), true, null);
            }
            else
            {
                mUpgradeBtn.gameObject.SetActive(true);
                mDowngradeBtn.gameObject.SetActive(false);
            }
        }
        mGrid.Reposition();
    }

    /// <summary>
    /// Reloads the whole panel from the stored data objects on any downgrade success, without
    /// checking which point changed.
    /// </summary>
    private void onDowngradeSuccess(params object[] args)
    {
        UpdatePointMessage(mTierData, mPointData);
    }

    #endregion
}
