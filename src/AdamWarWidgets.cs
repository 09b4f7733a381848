/*
 * Drives one row of the AdamWar panel: it shows a skill's name, level, icon and the costs of its
 * next level, and checks those costs when the up button is pressed. On server success it deducts
 * the costs locally and plays a level-up effect. The row holds no prefabs or stone logic of its
 * own; every stone id, bag count, tip and the network call goes through mParentView, which must be
 * set before InitWidgets runs. InitWidgets fetches the cost list from HeroRoleModel, and
 * IsMaxLevel then shows either the max-level text or the rebuilt cost slots. Gold and diamond
 * events, the parent's toggle and the parent's level-ups all refresh the cost labels through
 * UpdateNeedExpNumber.
 */
using System;
using UnityEngine;

public class AdamWarWidgets : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mNeedRoot;
    private GameObject mLockObj;
    private FUILabel mName;
    private FUILabel mLevel;
    private FUILabel mMaxLv;
    private FUITexture mIcon;
    private FUILabel mItemCount;
    private FUILabel mResoCount;
    private FUIButton mDescBtn;
    private FUIButton mSendBtn;
    private AdamWarData mData;
    public AdamWarView mParentView;
    /// <summary>
    /// Costs of the next level from AdamWarNeedExpBy; when null, no cost slots are built and the
    /// soul stone need counts as 0.
    /// </summary>
    private ConfigItem[] mConfigItemArr;
    private DynamicGameObject mEffect;

    /// <summary>
    /// These three forward to the parent view's prefabs, so they need mParentView to be set first.
    /// </summary>
    private Transform commonItemPre
    {
        get { return mParentView.mCommonItem; }
    }

    private GameObject needResPrefab
    {
        get { return mParentView.mNeedResPrefab; }
    }

    private GameObject needItemPrefab
    {
        get { return mParentView.mNeedItemPrefab; }
    }

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mNeedRoot = mTrans.Find("needRoot");
        mLockObj = mTrans.Find("Lock").gameObject;
        mName = mTrans.Find("Name").GetComponent<FUILabel>();
        mLevel = mTrans.Find("Lv").GetComponent<FUILabel>();
        mMaxLv = mTrans.Find("IsMaxLv").GetComponent<FUILabel>();
        mIcon = mTrans.Find("icon").GetComponent<FUITexture>();
        mSendBtn = mTrans.Find("BtnUp").GetComponent<FUIButton>();
        mDescBtn = GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        // Pressing shows the parent's tips panel for this entry and releasing hides it.
        mDescBtn.onPressCallBack = delegate(GameObject go, bool bo)
        {
            ShowTips(bo);
        };
        mSendBtn.OnClickCallback = SendtoLevelUpClickEvent;

        // Gold and diamond changes recolour the cost labels; the matching removals in OnDestroy
        // keep the global events from reaching a destroyed row.
        GlobalEvent.add(eEventName.AddGlod, UpdateResNumber);
        GlobalEvent.add(eEventName.AddDiamond, UpdateResNumber);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.AddGlod, UpdateResNumber);
        GlobalEvent.remove(eEventName.AddDiamond, UpdateResNumber);
    }

    public void InitWidgets(AdamWarData data)
    {
        mData = data;
        // Costs come from the skill's current level; LevelUpSuccessCallBack re-reads them after a level-up.
        mConfigItemArr = HeroRoleModel.inst.AdamWarNeedExpBy(mData);
        // 显示名称
        mName.text = mData.baseConfig.name;
        //是否满级
        IsMaxLevel();
        //显示图标
        SetSkillIcon();
    }

    /// <summary>
    /// At max level the cost slots are hidden, red max-level text appears and the up button is
    /// greyed; otherwise the button is restored and the slots are rebuilt. The level label is
    /// written in both cases.
    /// </summary>
    private void IsMaxLevel()
    {
        if (mData.isMaxLv)
        {
            mNeedRoot.gameObject.SetActive(false);
            mMaxLv.gameObject.SetActive(true);
            mMaxLv.text = string.Format("[{0}]{1}[-]", "af1915", Lang.get("isMaxLevel"));
            SetGrey(true, mSendBtn);
        }
        else
        {
            mNeedRoot.gameObject.SetActive(true);
            mMaxLv.gameObject.SetActive(false);
            SetGrey(false, mSendBtn);
            NeedResourceShow();
        }
        mLevel.text = Lang.get("lv") + mData.level;
    }

    private void SetGrey(bool grey, FUIButton btn)
    {
        if (grey)
        {
            UISprite spr = btn.GetComponent<UISprite>();
            // The disabled state is applied only if the button has a UISprite whose colour is not
            // black; re-enabling has no such check.
            if (spr && spr.color != Color.black)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            }
        }
        else
        {
            btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }
    }

    private void SetSkillIcon()
    {
        mIcon.load(mData.baseConfig.icon);
    }

    /**需求代币显示*/

    private void NeedResourceShow()
    {
        // Reuses the fixed slots under needRoot: each is cleared, slot i gets cost i and surplus
        // slots are hidden, e.g. 3 slots and 2 costs hides the third. Costs beyond the slot count
        // are not shown.
        if (mConfigItemArr != null)
        {
            Transform target;
            int targetCount = mNeedRoot.childCount;
            for (int i = 0; i < targetCount; i++)
            {
                target = mNeedRoot.GetChild(i);
                if (target.childCount > 0) Utils.clearChild(target);
                if (i < mConfigItemArr.Length)
                {
                    // Bag items get an item icon with owned/required counts; any other type is
                    // shown as a currency slot.
                    if (mConfigItemArr[i].type.Equals(Def.GoodsResType.item))
                        InitCommonItem(mConfigItemArr[i], target);
                    else
                        InitResourceItem(mConfigItemArr[i], target);
                    target.gameObject.SetActive(true);
                }
                else
                {
                    target.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 初始化普通物品资源
    /// </summary>
    /// <param name="item">Item.</param>
    private void InitCommonItem(ConfigItem item, Transform parent)
    {
        GameObject obj = NGUITools.AddChild(parent.gameObject, needItemPrefab);
        Transform mtrans = obj.transform;
        obj.SetActive(true);
        ItemConfig config = GameConfig.get<ItemConfig>(item.itemID);
        CommonItem commItem = GetWidgets<CommonItem>(commonItemPre, mtrans);
        commItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(config));
        commItem.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        // The label uses af1915 when the total needed role soul stones exceed the owned count, and
        // 5f330d otherwise. The owned count includes the common stone while the parent's toggle is
        // on, e.g. need 10, own 6 plus 5 common with the toggle on gives 11 and 5f330d.
        int need = GetNeedSoulStoneCount();
        int nsCount = GetItemCountBySid(item.itemID);
        mItemCount = mtrans.Find("Label").GetComponent<FUILabel>();
        mItemCount.text = string.Format("[{0}]{1}[-]", need > nsCount ? "af1915" : "5f330d",
        Lang.get("AdamWar_Tips_1", nsCount.ToString(), item.num.ToString()));
    }

    /// <summary>
    /// 初始化资源
    /// </summary>
    /// <param name="item">Item.</param>
    private void InitResourceItem(ConfigItem item, Transform parent)
    {
        GameObject obj = NGUITools.AddChild(parent.gameObject, needResPrefab);
        Transform mtrans = obj.transform;
        obj.SetActive(true);
        UISprite icon = mtrans.GetComponent<UISprite>();
        // The icon comes from the currency type; the label shows only the required amount, in
        // af1915 when the owned balance is below it.
        icon.spriteName = GameUtils.GetIconNameByGoodsResType(item.type);
        long cont = GetGoodTypeCount(item.type);
        mResoCount = mtrans.Find("Label").GetComponent<FUILabel>();
        mResoCount.text = string.Format("[{0}]{1}[-]", cont < item.num ? "af1915" : "5f330d", item.num.ToString());
    }

    /// <summary>
    /// The role's own soul stone is counted through the parent, so it includes the common stone
    /// while the toggle is on; every other item is a plain bag count.
    /// </summary>
    private int GetItemCountBySid(string itemID)
    {
        int count = 0;
        string tid = GetTrueSoulStoneID();
        if (itemID.Equals(tid))
            count = GetHaveSoulStoneCount();
        else
            count = GetItemCount(itemID);
        return count;
    }

    /// <summary>
    /// Sums num over every item cost whose id is the role's soul stone, e.g. two such entries of 5
    /// and 3 give 8; 0 if there are none.
    /// </summary>
    private int GetNeedSoulStoneCount()
    {
        int need = 0;
        string sid = GetTrueSoulStoneID();
        if (mConfigItemArr != null)
        {
            ConfigItem tmp;
            for (int i = 0; i < mConfigItemArr.Length; i++)
            {
                tmp = mConfigItemArr[i];
                if (tmp.type.Equals(Def.GoodsResType.item) && tmp.itemID.Equals(sid)) need += tmp.num;
            }
        }
        return need;
    }

    /// <summary>
    /// Returns the first non-item cost or null; the level-up check looks at this one currency only.
    /// </summary>
    private ConfigItem GetNeedResource()
    {
        if (mConfigItemArr != null)
        {
            ConfigItem tmp;
            for (int i = 0; i < mConfigItemArr.Length; i++)
            {
                tmp = mConfigItemArr[i];
                if (!(tmp.type.Equals(Def.GoodsResType.item)))
                    return mConfigItemArr[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Types without a case report 0.
    /// </summary>
    private long GetGoodTypeCount(Def.GoodsResType type)
    {
        long count = 0;
        switch (type)
        {
            case Def.GoodsResType.money:
                count = UserInfoModel.inst.Gold;// 金币
                break;
            case Def.GoodsResType.rmb:
                count = UserInfoModel.inst.RMB;// 魔钻
                break;
            case Def.GoodsResType.coinSociaty:
                count = UserInfoModel.inst.CoinSociaty;//社团点
                break;
            case Def.GoodsResType.coinArena:
                count = UserInfoModel.inst.CoinArena;//竞技场
                break;
            case Def.GoodsResType.coinAthena:
                count = UserInfoModel.inst.CoinAthena;//女神徽章
                break;
            case Def.GoodsResType.starSoul:
                count = UserInfoModel.inst.StarSoul;//星魂
                break;
            case Def.GoodsResType.pvePoint:
                count = UserInfoModel.inst.PvePoint;//PVE积分
                break;
            case Def.GoodsResType.CoinArenaMore:
                count = UserInfoModel.inst.CoinArenaMore;
                break;
            case Def.GoodsResType.GalaxyCoin:
                count = UserInfoModel.inst.GalaxyCoin;
                break;
        }
        return count;
    }

    /// <summary>
    /// Items here use the plain bag count, without the common stone.
    /// </summary>
    private bool AdequateResources(ConfigItem item)// 检测当前可使用的资源是否满足
    {
        long count = 0;
        bool result = false;
        if (item.type.Equals(Def.GoodsResType.item))
            count = GetItemCount(item.itemID);
        else
            count = GetGoodTypeCount(item.type);
        result = count >= item.num;
        return result;
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: max level, then role soul stones against
    /// their summed need, then the first currency cost. Money opens the coin source path, rmb
    /// offers a recharge box and other currencies show a generic tip. The request is sent only when
    /// every check passes.
    /// </summary>
    private void SendtoLevelUpClickEvent(GameObject go)
    {
        if (mData.isMaxLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("AdamWar_Tops_5"), Vector3.zero);
            return;
        }

        int haveCount = GetHaveSoulStoneCount();
        int req = GetNeedSoulStoneCount();
        if (haveCount < req)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroStoneNotEnough"), Vector3.zero);
            return;
        }

        ConfigItem resource = GetNeedResource();
        bool result = resource == null || AdequateResources(resource);
        if (!result)
        {
            if (resource.type.Equals(Def.GoodsResType.money))
            {
                GameUtils.ShowCoinGetPath(true);
            }
            else if (resource.type.Equals(Def.GoodsResType.rmb))
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrRecharge"),
                    content = Lang.get("rechargeTips"),
                    title = Lang.get("storeNotEnoughRMB"),
                    callback = (type, arg) =>
                    {
                        // OK opens recharge only if that function is open; otherwise a tip says it
                        // is not.
                        if (type == MessageBoxType.OK)
                        {
                            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            }
                            else
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                        }
                    },
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumeNotEnough"), Vector3.zero);
            }
            return;
        }
        SendLevelToNet();
    }

    /// <summary>
    /// Runs from the parent's success handler after the level was raised and mirrors the spend in
    /// the local bag and wallet. Each item cost is taken from that item first and any shortfall
    /// from the common soul stone, e.g. need 10 with 4 owned removes 4 of the item and 6 common;
    /// with none owned, all 10 come from the common stone.
    /// </summary>
    private void LevelUpSuccessCallBack()
    {
        int valueCount;
        string itemID;
        ConfigItem item;
        int needCount = GetNeedSoulStoneCount();
        for (int i = 0; i < mConfigItemArr.Length; i++)
        {
            item = mConfigItemArr[i];
            if (item.type.Equals(Def.GoodsResType.item))
            {
                valueCount = GetItemCount(item.itemID);
                if (valueCount <= 0)
                {
                    itemID = GetCommontSoulStoneID();
                    BagModel.inst.AddItem(itemID, -item.num);
                }
                else if (valueCount < item.num)
                {
                    itemID = item.itemID;
                    BagModel.inst.AddItem(itemID, -valueCount);

                    itemID = GetCommontSoulStoneID();
                    BagModel.inst.AddItem(itemID, -(item.num - valueCount));
                }
                else
                {
                    itemID = item.itemID;
                    BagModel.inst.AddItem(itemID, -item.num);
                }
            }
            else
            {
                UserInfoModel.inst.UseMoneyByType(item.type, item.num);
            }
        }
        // Refreshes the costs, max-level state and cost colours from the level just raised by the view.
        mConfigItemArr = HeroRoleModel.inst.AdamWarNeedExpBy(mData);
        IsMaxLevel();
        EffectShow();
    }

    /// <summary>
    /// The first call loads the effect asynchronously under the icon, adds a ShaderQueue tied to
    /// the icon with offset -1 and schedules EffectClose after 2 s. Later calls cancel a pending
    /// close on a visible effect, switch it off and on again to replay it, and schedule a new 2 s
    /// close.
    /// </summary>
    private void EffectShow()
    {
        if (null == mEffect)
        {
            Loader.getUIEffect("LevelUp_skill/LevelUp_skill", mIcon.transform, delegate(DynamicGameObject go)
            {
                mEffect = go;
                go.name = "LevelUp_skill";
                ShaderQueue sq = go.gameObject.AddComponent<ShaderQueue>();
                sq.Target = mIcon;
                sq.Offset = -1;
                sq.IsAll = true;
            });
            SetTimeout.add(2.0f, EffectClose, true);
        }
        else
        {
            if (mEffect.gameObject.activeSelf)
            {
                if (SetTimeout.contains(EffectClose))
                    SetTimeout.remove(EffectClose);
                mEffect.gameObject.SetActive(false);
            }
            mEffect.gameObject.SetActive(true);
            SetTimeout.add(2.0f, EffectClose, true);
        }

    }

    private void EffectClose()
    {
        // The Unity check skips the call when the row was destroyed before the timeout fired.
        if (this) mEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rewrites the labels with current counts using the same colour rules as the slot builders; at
    /// max level nothing changes. Item costs write to mItemCount and currency costs to mResoCount,
    /// the labels last built by InitCommonItem and InitResourceItem.
    /// </summary>
    public void UpdateNeedExpNumber()
    {
        if (!mData.isMaxLv)
        {
            long count;
            ConfigItem res;
            int reqCount = GetNeedSoulStoneCount();
            string soulStoneId = GetTrueSoulStoneID();
            for (int i = 0; i < mConfigItemArr.Length; i++)
            {
                if (mData.isMaxLv) continue;
                res = mConfigItemArr[i];
                if (res.type.Equals(Def.GoodsResType.item))
                {
                    count = GetItemCountBySid(res.itemID);
                    mItemCount.text = string.Format("[{0}]{1}[-]", reqCount > count ? "af1915" : "5f330d",
                    Lang.get("AdamWar_Tips_1", count.ToString(), res.num.ToString()));
                }
                else
                {
                    count = GetGoodTypeCount(res.type);
                    mResoCount.text = string.Format("[{0}]{1}[-]", count < res.num ? "af1915" : "5f330d", res.num.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Matches the global event handler signature; the payload is ignored.
    /// </summary>
    private void UpdateResNumber(params object[] msg)
    {
        UpdateNeedExpNumber();
    }

    /// <summary>
    /// These forward to the parent view, which owns the stone ids, bag counts, tips and the network
    /// call.
    /// </summary>
    private string GetTrueSoulStoneID()
    {
        return mParentView.GetCurrentRoleSoulStoneID();
    }

    private string GetCommontSoulStoneID()
    {
        return mParentView.GetCommonSoulStoneID();
    }

    private int GetHaveSoulStoneCount()
    {
        return mParentView.GetSoulStoneCount();
    }

    private void SendLevelToNet()
    {
        mParentView.SendLevelToNet(mData, LevelUpSuccessCallBack);
    }

    private int GetItemCount(string itemID)
    {
        return mParentView.GetItemCount(itemID);
    }

    private void ShowTips(bool pass)
    {
        // Passes the row's local y as the height the parent uses to place the tips panel.
        mParentView.ShowTips(mData, pass, mTrans.localPosition.y);
    }
}
