/*
 * Shows the activation panel for one talent tier's skill. An activated skill gets a plain layout
 * with its name, description and icons. A skill that is not yet activated gets a layout with
 * required items, money cost, a hint and an optional universal stone toggle. SetButtonState asks
 * RoleTalentModel whether the upgrade can go ahead, taking the toggle into account, and greys the
 * button when it cannot. Clicking upgrade sends TalentNet.ActiveTalentSkill. In the server
 * callback the widget deducts costs on the client, marks the skill active, refreshes talent
 * properties, redraws the panel and dispatches TalentPointLevelUpSuccess. Bag updates rebuild the
 * item list and the button state.
 */
using UnityEngine;
using System;
using Lorbebex;
using System.Collections.Generic;

/// <summary>
/// 职业天赋技能激活
/// </summary>
public class TalentSkillActiveWidget : BaseViewWidgets
{
    /// <summary>
    ///  UI表现层根节点
    /// </summary>
    Transform mTrans;
    /// <summary>
    /// 金钱UI节点
    /// </summary>
    Transform mNeedMoney;
    /// <summary>
    /// 未激活表现
    /// </summary>
    Transform mUsualRoot;
    /// <summary>
    /// 激活后表现
    /// </summary>
    Transform mActivedRoot;
    /// <summary>
    /// 操作提醒
    /// </summary>
    FUILabel mHint;
    /// <summary>
    /// 激活后表现技能名称
    /// </summary>
    FUILabel mNameAc;
    /// <summary>
    /// 未激活表现技能名称
    /// </summary>
    FUILabel mNameUs;
    /// <summary>
    /// 激活后表现技能描述
    /// </summary>
    FUILabel mDescAc;
    /// <summary>
    /// 未激活表现技能描述
    /// </summary>
    FUILabel mDescUs;
    /// <summary>
    /// 需要的金钱数量
    /// </summary>
    FUILabel mNeedVal;
    /// <summary>
    /// 激活后表现技能外框
    /// </summary>
    FUITexture mSkillAc;
    /// <summary>
    /// 未激活表现技能外框
    /// </summary>
    FUITexture mSkillUs;
    /// <summary>
    /// 激活后表现背景
    /// </summary>
    FUITexture mBgTexAc;
    /// <summary>
    /// 未激活表现背景
    /// </summary>
    FUITexture mBgTexUs;
    /// <summary>
    /// 金钱
    /// </summary>
    UISprite mMoney;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    FUIButton mExitBtn;
    /// <summary>
    /// 天赋升级按钮
    /// </summary>
    FUIButton mUpgradeBtn;
    /// <summary>
    /// 物品排序控件
    /// </summary>
    UITable mOffset;
    /// <summary>
    /// 普通物品预设
    /// </summary>
    Transform mCommonItem;
    /// <summary>
    /// 圣魂石是否选中
    /// </summary>
    bool mUseUniversalStone;
    /// <summary>
    /// 万能圣魂石使用按钮
    /// </summary>
    FUIButton mUnilStoneBtn;
    /// <summary>
    /// 圣魂石数量
    /// </summary>
    FUILabel mItemNumLab;
    /// <summary>
    /// 圣魂石配置信息
    /// </summary>
    ItemConfig mStoneItemConfig;
    /// <summary>
    /// 技能数据
    /// </summary>
    TalentTierData mTierData;
    /// <summary>
    /// 天赋数据
    /// </summary>
    RoleTalentModel mModel;
    /// <summary>
    /// 升级请求是否已返回
    /// </summary>
    bool mSendNetOk = true;

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Awake()
    {
        // Every node is found by a fixed path under this widget, so renaming a prefab child leaves
        // its lookup empty. mCommonItem comes from RoleTalentView's TransfDic, so that view must
        // already be loaded when this widget wakes.
        base.Awake();
        mTrans = transform;
        mUsualRoot = mTrans.Find("UsualRoot");
        mActivedRoot = mTrans.Find("ActivedRoot");
        mNeedMoney = mUsualRoot.Find("NeedMoney");
        mHint = mUsualRoot.Find("Hint").GetComponent<FUILabel>();
        mNameUs = mUsualRoot.Find("Name").GetComponent<FUILabel>();
        mDescUs = mUsualRoot.Find("Desc").GetComponent<FUILabel>();
        mBgTexUs = mUsualRoot.Find("SkillIcon").GetComponent<FUITexture>();
        mSkillUs = mBgTexUs.transform.GetChild(0).GetComponent<FUITexture>();
        mNameAc = mActivedRoot.Find("Name").GetComponent<FUILabel>();
        mDescAc = mActivedRoot.Find("Desc").GetComponent<FUILabel>();
        mBgTexAc = mActivedRoot.Find("SkillIcon").GetComponent<FUITexture>();
        mSkillAc = mBgTexAc.transform.GetChild(0).GetComponent<FUITexture>();
        mMoney = mNeedMoney.Find("icon").GetComponent<UISprite>();
        mNeedVal = mNeedMoney.Find("num").GetComponent<FUILabel>();
        mExitBtn = mTrans.Find("ExitBtn").GetComponent<FUIButton>();
        mUpgradeBtn = mUsualRoot.Find("UpgradeBtn").GetComponent<FUIButton>();
        mOffset = mUsualRoot.Find("ScrollRect/Offset").GetComponent<UITable>();
        mUnilStoneBtn = find<FUIButton>(mUsualRoot, "useOther");
        mItemNumLab = find<FUILabel>(mUnilStoneBtn.transform, "num");
        mCommonItem = BaseView.getView<RoleTalentView>().ViewInfo.TransfDic["Item"];
        mModel = RoleTalentModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        // The bag listener added here is removed again in OnDestroy.
        mExitBtn.OnClickCallback = ExitThisUiEvent;
        mUpgradeBtn.OnClickCallback = UpgradeOnClickEvent;
        mUnilStoneBtn.OnClickCallback = UseUniversalStoneEvent;
        GlobalEvent.add(eEventName.BagUpdateItem, ChangeItemShow);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.BagUpdateItem, ChangeItemShow);
    }

    /// <summary>
    /// 打开技能界面
    /// </summary>
    /// <param name="data"></param>
    public void OpenTalentSkill(TalentTierData data)
    {
        // Resetting the toggle means the universal stone starts unselected on every open. This
        // includes the redraw done after a successful upgrade.
        mTierData = data;
        mUseUniversalStone = false;
        // Only the unactivated layout builds the item list, cost and stone toggle. The exit button
        // is moved to a different fixed position for each layout.
        if (mTierData.isActivieSkill)
        {
            mUsualRoot.gameObject.SetActive(false);
            mActivedRoot.gameObject.SetActive(true);
            mNameAc.text = data.skillConfig.name;
            mDescAc.text = string.Format("[5F330D]{0}[-]", GetDescStr());
            mBgTexAc.load("RoleTalent/skill_" + mTierData.baseConfig.style);
            mSkillAc.load(mTierData.skillConfig.icon);
            mExitBtn.transform.localPosition = new Vector3(266, 114, 0);
        }
        else
        {
            mUsualRoot.gameObject.SetActive(true);
            mActivedRoot.gameObject.SetActive(false);
            mNameUs.text = data.skillConfig.name;
            mDescUs.text = string.Format("[5F330D]{0}[-]", GetDescStr());
            mBgTexUs.load("RoleTalent/skill_" + mTierData.baseConfig.style);
            mSkillUs.load(mTierData.skillConfig.icon);
            mExitBtn.transform.localPosition = new Vector3(386, 199, 0);

            // SetButtonState runs before InitUseUniversalStone, so it reads the toggle already
            // reset to false above.
            InitNeedItemShow();
            SetButtonState();
            InitUseUniversalStone();
        }
    }

    /// <summary>
    /// 描述文字显示
    /// </summary>
    /// <returns></returns>
    string GetDescStr()
    {
        return mTierData.skillConfig.desc;
    }

    /// <summary>
    /// 初始化需要的道具显示
    /// </summary>
    void InitNeedItemShow()
    {
        // Old item widgets are cleared first, so reopening the panel or a bag update rebuilds the
        // list instead of appending to it.
        Utils.clearChild(mOffset.transform);
        ConfigItem[] infos = mModel.GetNeedExpBy(mTierData.skillConfig.needItems);
        if (infos != null)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                /// 强化材料所需数量
                int need = infos[i].num;
                CommonItem uiItem = GetWidgets<CommonItem>(mCommonItem, mOffset.transform, null);
                ItemConfig cfg = GameConfig.get<ItemConfig>(infos[i].itemID);
                CommonInfo info = new CommonItemInfo(cfg, 0, true){ C_IsClick = true, C_ShowTips = false};
                // need and cfg are new locals on each loop pass. Each item's init callback
                // therefore keeps its own required count and config rather than the values from
                // the last pass.
                uiItem.InitCommonItem(CommonItemType.ITEM, info, delegate(GameObject obj, CommonInfo msg) {
                    SetCommonItemMessage(need, cfg, obj);
                });
            }
            // Reposition runs once, after all items are added, so the UITable lays them out
            // together.
            mOffset.Reposition();
        }
    }

    /// <summary>
    /// 初始化使用万能圣魂石的按钮
    /// </summary>
    void InitUseUniversalStone()
    {
        // The button is shown only when a required item is a saintStone and GetCommonSoulStoneID
        // returns a non-empty id. The loop stops at the first such match. mStoneItemConfig set
        // here is later read by SetOtherStoneCount, SetUniversalStoneMsg and UseMoneyAndItems.
        bool have = false;
        ConfigItem[] infos = mModel.GetNeedExpBy(mTierData.skillConfig.needItems);
        if (infos != null)
        {
            ItemConfig itemConfig;
            for (int i = 0; i < infos.Length; i++)
            {
                itemConfig = GameConfig.get<ItemConfig>(infos[i].itemID);
                if (itemConfig.childType == ItemChildType.saintStone)
                {
                    string versalStoneID = GetCommonSoulStoneID();
                    if (!string.IsNullOrEmpty(versalStoneID))
                    {
                        have = true;
                        mStoneItemConfig = GameConfig.get<ItemConfig>(versalStoneID);
                        break;
                    }
                }
            }
        }
        #region 按钮显示刷新
        if (have)
        {
            SetOtherStoneCount();
            SetUniversalStoneMsg();
            // The bg child is the selected marker and mirrors mUseUniversalStone.
            mUnilStoneBtn.transform.Find("bg").gameObject.SetActive(mUseUniversalStone);
            find<FUILabel>(mUnilStoneBtn.transform, "Label").text = Lang.get("Talent_Hint_21", mStoneItemConfig.name);
        }
        mUnilStoneBtn.gameObject.SetActive(have);
        #endregion
    }

    /// <summary>
    /// 当前主角对应的万能圣魂石id
    /// </summary>
    /// <returns></returns>
    string GetCommonSoulStoneID()
    {
        // The stone id depends on the current hero's Sid. Its AddQualifications count indexes
        // cfg.itemID, so a count of 2 returns itemID[2]. An empty string means the hero has no
        // entry or isCanUse is false.
        string sid = HeroRoleModel.inst.mRoleData.Sid;
        /// 当前主角是否对应了万能圣魂石数据
        if (Config.contains<RoleUniversalDebrisConfig>(sid))
        {
            RoleUniversalDebrisConfig cfg = Config.get<RoleUniversalDebrisConfig>(sid);
            /// 该英雄是否现在需要万能圣魂石
            if (cfg.isCanUse)
            {
                /// 玩家当前进阶次数
                int level = HeroRoleModel.inst.mRoleData.AddQualifications;
                return cfg.itemID[level];
            }
        }
        return string.Empty;
    }

    void SetOtherStoneCount()
    {
        int havecount = 0;
        // A missing bag entry is shown as a count of 0.
        ItemData has = BagModel.inst.GetItemBySid(mStoneItemConfig.id);
        if (has != null) 
            havecount = has.count;
        mItemNumLab.text = Lang.get("Talent_Hint_22", havecount.ToString());
    }

    /// <summary>
    /// 万能圣魂石相关消息
    /// </summary>
    void SetUniversalStoneMsg()
    {
        // The previous icon under the item node is cleared before a new CommonItem is made, so
        // repeated opens keep a single icon. Its count is hidden through C_ShowNum.
        Transform tra = mUnilStoneBtn.transform.Find("item");
        Utils.clearChild(tra);
        CommonItem item = GetWidgets<CommonItem>(mCommonItem, tra, null);
        GeneralCommonInfo msg = new GeneralCommonInfo();
        msg.C_ShowNum = false;
        msg.C_IsClick = true;
        ItemUtils.LoadAwardItem(item, new AwardData(mStoneItemConfig.id, 0, AwardType.prop), msg);
    }

    /// <summary>
    /// 设置按钮的显示信息
    /// </summary>
    /// <param name="needCount"></param>
    /// <param name="cfg"></param>
    /// <param name="obj"></param>
    void SetCommonItemMessage(int needCount, ItemConfig cfg, GameObject obj)
    {
        //init show
        FUILabel label = obj.transform.Find("icon/num").GetComponent<FUILabel>();
        // The label shows owned and needed counts through AdamWar_Tips_1. The owned count is
        // wrapped in 9b1212 when it is short; for example, needing 5 with 3 owned colours the 3.
        label.gameObject.SetActive(true);
        // 道具总数
        int have = mModel.GetItemCount(cfg.id);
        if (needCount > have)
            label.text = Lang.get("AdamWar_Tips_1", string.Format("[9b1212]{0}[-]", have), needCount.ToString());
        else
            label.text = Lang.get("AdamWar_Tips_1", have.ToString(), needCount.ToString());

        // canClick
        FUIButton iconBtn = obj.transform.Find("icon").GetComponent<FUIButton>();
        // The icon's click handler is replaced on each call, so a click opens the composite view
        // with this item's config and needed count.
        iconBtn.OnClickCallback =  delegate(GameObject go) {
            CompositeAndEquipmentViewShow(cfg, needCount);
        };
    }

    /// <summary>
    /// 打开合成界面
    /// </summary>
    /// <param name="itemBaseInfo"></param>
    /// <param name="needCount"></param>
    void CompositeAndEquipmentViewShow(ItemConfig itemBaseInfo, int needCount)
    {
        // Stores the item id, the needed count and the current role's RoleConfig in HeroRoleModel,
        // then dispatches CompositeAndEquipmentViewShow so a listening view can read them. A null
        // config does nothing.
        if (itemBaseInfo != null)
        {
            RoleConfig role = mModel.currentRole.baseData;
            HeroRoleModel.inst.SetMRoleEquipInfo(itemBaseInfo.id, needCount, role, false, -1, null, true);
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
        }
    }

    /// <summary>
    /// 金钱消耗相关处理
    /// </summary>
    void UpdateNeedMoney()
    {
        // 需要多少钱
        ConfigItem need = mModel.GetNeedMoney(mTierData.skillConfig.needCost);

        // When there is no cost config, the money row is hidden. Otherwise the amount is tinted
        // 5f330d when the player holds at least need.num of that type and 9b1212 when not. The
        // icon follows the currency type, and the row is recentred.
        if (need == null)
        {
            mNeedMoney.gameObject.SetActive(false);
        }
        else
        {
            // 玩家持有多少钱
            long havaCount = mModel.GetGoodTypeCount(need.type);
            mNeedVal.text = string.Format("[{0}]{1}[-]", havaCount >= need.num ? "5f330d" : "9b1212",
                        Lang.get("buy_vitality_needCost", need.num.ToString()));
            mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(need.type);
            mNeedMoney.gameObject.SetActive(true);
            ByAlignCenter(mNeedMoney);
        }
    }

    /// <summary>
    /// Lays the children of parentTran side by side, centred on the parent's origin: each x is
    /// minus half the total width plus GetBeforeWidth. With widths 40 and 60 the total is 100,
    /// giving -50+20 = -30 and -50+40+30 = 20. With mandatoryCenterDisplay the parent's own x is
    /// first set to 0. Every child needs a UIWidget.
    /// </summary>
    void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int count = 0;
        float totalwidth = 0;
        UIWidget[] arr = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            arr[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }
        if (mandatoryCenterDisplay)
        {
            Vector3 vec = parentTran.localPosition;
            if (vec.x != 0)
            {
                vec.x = 0;
                parentTran.localPosition = vec;
            }
        }
        while (count < arr.Length)
        {
            totalwidth = totalwidth + arr[count].width;
            count++;
        }
        for (int j = 0; j < arr.Length; j++)
        {
            Vector3 A = arr[j].transform.localPosition;
            A.x = -totalwidth / 2.0f + GetBeforeWidth(arr, j);
            arr[j].transform.localPosition = A;
        }
    }

    /// <summary>
    /// Adds the full widths of all children before index and half the width of the child at index.
    /// The half uses integer division of UIWidget.width, so a width of 45 adds 22.
    /// </summary>
    float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float before = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                before = before + arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                before = before + arr[i].width;
            }
            else
            {
                break;
            }
        }
        return before;
    }

    /// <summary>
    /// 天赋收集状态
    /// </summary>
    void SetButtonState()
    {
        // mUseUniversalStone is passed on, so flipping the toggle can change the result. Only a
        // list containing Normal enables the button. Otherwise the hint takes SuperstratumLv
        // first, then NeedItem, then NeedMoney.
        List<TalentTierState> stateList = mModel.CheckTalentSkillUpgrade(mTierData, mUseUniversalStone);
        if (stateList.Contains(TalentTierState.Normal))
        {
            SetGrey(false);
            mHint.gameObject.SetActive(false);
            // UpdateNeedMoney may hide this row again when the skill has no money cost.
            mNeedMoney.gameObject.SetActive(true);
            UpdateNeedMoney();
        }
        else
        {
            SetGrey(true);
            UpdateNeedMoney();
            mHint.gameObject.SetActive(true);
            if(stateList.Contains(TalentTierState.SuperstratumLv))
            {
                // 玩家的资质等级不满足
                mHint.text = GetHintStr(TalentTierState.SuperstratumLv);
            }
            else if(stateList.Contains(TalentTierState.NeedItem))
            {
                // 所需道具不足
                mHint.text = GetHintStr(TalentTierState.NeedItem);
            }
            else if (stateList.Contains(TalentTierState.NeedMoney))
            {
                // 所需金钱不足
                mHint.text = GetHintStr(TalentTierState.NeedMoney);
            }
        }
    }

    /// <summary>
    /// 获取文字提示
    /// </summary>
    /// <param name="state"></param>
    /// <returns></returns>
    string GetHintStr(TalentTierState state)
    {
        // Any other state returns an empty string.
        switch (state)
        {
            case TalentTierState.NeedMoney: 
                return Lang.get("Talent_Hint_15");
            case TalentTierState.NeedItem: 
                return Lang.get("Talent_Hint_14");
            case TalentTierState.SuperstratumLv:
                return Lang.get("Talent_Hint_9");
        }
        return string.Empty;
    }

    void SetGrey(bool grey)
    {
        UISprite tmpSprite = mUpgradeBtn.GetComponent<UISprite>();
        // SetBttonDisableState is called only when the sprite is not already black for greyed or
        // white for normal. A matching colour is left as it is.
        if (grey)
        {
            if (tmpSprite.color != Color.black)
                mUpgradeBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            if (tmpSprite.color != Color.white)
                mUpgradeBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }
    }

    void ExitThisUiEvent(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Repeats on the client the deduction the server already made: money first, then each required
    /// item. For a saintStone with the toggle on, owned stones are spent first and the universal
    /// stone covers the rest. Needing 10 with 4 owned removes 6 universal and 4 owned. With none
    /// owned, all 10 come from the universal stone. With 10 or more owned, only owned stones are
    /// removed.
    /// </summary>
    void UseMoneyAndItems()
    {
        /// 天赋技能常规升级消耗金钱处理
        ConfigItem need = mModel.GetNeedMoney(mTierData.skillConfig.needCost);
        if (need != null)
            UserInfoModel.inst.UseMoneyByType(need.type, need.num);

        /// 天赋技能常规升级消耗道具处理
        ConfigItem[] infos = mModel.GetNeedExpBy(mTierData.skillConfig.needItems);
        if (infos != null)
        {
            ItemData item;
            ItemConfig itemConfig;
            BagModel bag = BagModel.inst;
            for (int i = 0; i < infos.Length; i++)
            {
                itemConfig = GameConfig.get<ItemConfig>(infos[i].itemID);
                if (itemConfig.childType == ItemChildType.saintStone && mUseUniversalStone)
                {
                    item = bag.GetItemBySid(infos[i].itemID);
                    if (item == null)
                    {
                        bag.RemoveItem(mStoneItemConfig.id, infos[i].num);
                        // The stone count label is refreshed only on the paths that spend
                        // universal stones.
                        SetOtherStoneCount();
                    }
                    else
                    {
                        if (item.count < infos[i].num)
                        {
                            bag.RemoveItem(mStoneItemConfig.id, infos[i].num - item.count);
                            bag.RemoveItem(item.sid, item.count);
                            SetOtherStoneCount();
                        }
                        else
                        {
                            bag.RemoveItem(infos[i].itemID, infos[i].num);
                        }
                    }
                }
                else 
                {
                    bag.RemoveItem(infos[i].itemID, infos[i].num);
                }
            }
        }
    }

    /// <summary>
    /// 天赋技能升级
    /// </summary>
    /// <param name="go"></param>
    void UpgradeOnClickEvent(GameObject go)
    {
        // 升级消息发送
        mSendNetOk = false;
        // mSendNetOk stays false until this callback runs, and UseUniversalStoneEvent ignores
        // clicks in the meantime. This keeps the toggle from changing between the request and the
        // client-side deduction.
        GameNetBase.getNet<TalentNet>().ActiveTalentSkill(mModel.currentRole.Sid, mTierData.baseConfig.layer, delegate()
        {
            // UseMoneyAndItems must run before OpenTalentSkill, because the reopen resets
            // mUseUniversalStone. isActivieSkill is set before the reopen so the activated layout
            // is drawn. The dispatched newSkillId lets TalentStyleWidget pick which tier to
            // animate.
            mSendNetOk = true;
            /// 升级成功后消耗金钱和道具(服务器已经扣了 客户端表现)
            UseMoneyAndItems();
            // 天赋属性加成添加
            mTierData.isActivieSkill = true;
            RoleTalentModel.inst.UpdateTalentProp(mModel.currentRole.Sid);
            mModel.currentRole.OnUpdateProp(Def.ePropType.Talent);

            // UI表现处理刷新
            OpenTalentSkill(mTierData);
            // 成功提升天赋等级后刷新表现
            GlobalEvent.dispatch(eEventName.TalentPointLevelUpSuccess, mTierData.baseConfig.newSkillId);
        });
    }
    /// <summary>
    /// 万能圣魂石使用
    /// </summary>
    /// <param name="go"></param>
    void UseUniversalStoneEvent(GameObject go)
    {
        // While an upgrade request is pending, the toggle is frozen. Otherwise it flips, updates
        // the bg marker and re-checks the button with the new choice.
        if (!mSendNetOk) return;
        /// 万能圣魂石使用改变点击记录状态
        mUseUniversalStone = !mUseUniversalStone;
        mUnilStoneBtn.transform.Find("bg").gameObject.SetActive(mUseUniversalStone);
        SetButtonState();
    }

    /// <summary>
    /// 道具数量改变的通知更新
    /// </summary>
    /// <param name="args"></param>
    void ChangeItemShow(params object[] args)
    {
        // Rebuilding the item list re-reads owned counts, and the button state is then checked
        // again.
        InitNeedItemShow();
        SetButtonState();
    }
}
