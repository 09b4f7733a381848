/*
 * Shows the point-milestone reward list of the limited-time event and lets the player claim the
 * milestones they have reached. Start registers the scroll view's init and update handlers, fills
 * the labels and looks up the shared CommonItem template. InitData then reloads the scroll with
 * one row per milestone from TimeLimitSpeciaModel. Each row is built or rewritten by InitOneItem,
 * which picks a claimed, claimable or locked state from the model's claimed dictionary and the
 * cached point total. Claiming a milestone sends a request through TimeSpeciaNet. The request's
 * callback records the claim, shows the rewards and switches that row to claimed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限时特惠积分奖励领取显示页
/// </summary>
public class TimeSpeciaPointAwardView : BaseViewWidgets
{
    private Transform mTransform;
    private FUILabel mMyPoint;
    private FUILabel mTips;
    private FUIScrollView mScroll;
    private GameObject mItem;
    /// <summary>
    /// After InitData this field refers to the model's own list, not a copy. Later row callbacks
    /// therefore see any change made to that list.
    /// </summary>
    private List<TimeSpeciaPointAwardInfo> mData = new List<TimeSpeciaPointAwardInfo>();
    private Transform mCommonItem;
    /// <summary>
    /// Player's point total captured in InitData. Rows compare against this snapshot, not the live
    /// model value.
    /// </summary>
    private int mPoint;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mMyPoint = mTransform.Find("myPoint").GetComponent<FUILabel>();
        mTips = mTransform.Find("tips").GetComponent<FUILabel>();
        mScroll = mTransform.Find("scrollRoot/scrollView").GetComponent<FUIScrollView>();
        mItem = mTransform.Find("item").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        // Both handlers are added before InitData reloads the scroll view with the row count.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        mMyPoint.text = Lang.get("TimeSpecial_pointAwardMyPoint", TimeLimitSpeciaModel.inst.MyPoint.ToString());
        mTips.text = Lang.get("TimeSpecial_pointAwardGetPoint");
        // Template for every reward icon. It must be cached before InitData, because building a
        // row reads it in InitCommonItem.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        InitData();
    }

    private void InitData()
    {
        mData = TimeLimitSpeciaModel.inst.PointAwardList;
        mPoint = TimeLimitSpeciaModel.inst.MyPoint;
        mScroll.reLoad(mData.Count);
    }

    /// <summary>
    /// Called for a new row; args[0] is the zero-based row index. The created row is stored in
    /// nodeList at that index.
    /// </summary>
    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        // An index past the list only logs an error and returns, leaving that nodeList slot
        // unassigned.
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }

        var data = mData[index];
        var item = InitOneItem(index + 1, data, mScroll.gameObject, mPoint, null);
        mScroll.nodeList[index] = item;
    }

    /// <summary>
    /// Called when an existing row is reused; args[1] is that row. The row is rewritten in place
    /// for the new index instead of a new child being created.
    /// </summary>
    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }

        var data = mData[index];
        var item = (GameObject)args[1];
        InitOneItem(index + 1, data, mScroll.gameObject, mPoint, item.transform);
    }

    /// <summary>
    /// Builds or rewrites one row; a null obj means a new child is created from the row template.
    /// The state nodes, the reward grid and the click handler are all reset on every call, so a
    /// recycled row carries nothing over from its previous milestone.
    /// </summary>
    private GameObject InitOneItem(int index, TimeSpeciaPointAwardInfo data, GameObject root, int point, Transform obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(root, mItem).transform;

        obj.gameObject.SetActive(true);
        obj.Find("pointBg/point").GetComponent<FUILabel>().text = data.mPoint.ToString();

        GameObject hasget = obj.Find("hasGet").gameObject;
        GameObject get = obj.Find("get").gameObject;
        GameObject notcomp = obj.Find("notComp").gameObject;

        // All three state nodes are hidden first, so exactly one ends up visible below.
        hasget.SetActive(false);
        get.SetActive(false);
        notcomp.SetActive(false);

        // 判断领取奖励状态
        if (TimeLimitSpeciaModel.inst.HasGetAwardsDic.ContainsKey(data.id))
        {
            // A claimed id takes priority over the point comparison.
            obj.Find("hasGet").gameObject.SetActive(true);
        }
        else if (data.mPoint <= point)
        {
            // Reaching the threshold exactly counts. A threshold of 100 with 100 points shows the
            // claim button; with 99 points the row falls through to notComp.
            obj.Find("get").gameObject.SetActive(true);
        }
        else
        {
            obj.Find("notComp").gameObject.SetActive(true);
        }

        UIGrid grid = obj.Find("grid").GetComponent<UIGrid>();
        // Clearing the grid first stops a reused row from stacking icons from its previous
        // milestone.
        Utils.clearChild(grid.transform);
        InitCommonItem(grid, data.mAwardList);

        FUIButton btn = obj.Find("get").GetComponent<FUIButton>();
        // The handler is assigned with =, replacing any earlier one, so a reused row's button
        // claims only the milestone it now shows.
        btn.OnClickCallback = (go) =>
        {
            // This callback is handed to the request. The ContainsKey guard avoids the exception
            // Dictionary.Add throws on a duplicate key.
            CallBack cb = () =>
            {
                if (!TimeLimitSpeciaModel.inst.HasGetAwardsDic.ContainsKey(data.id))
                    TimeLimitSpeciaModel.inst.HasGetAwardsDic.Add(data.id, 0);

                // The reward popup is obtained from the CommonGetAwardView template under this
                // view and is given this milestone's reward list.
                CommonGetAwardView mSureGet = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mTransform);
                mSureGet.ShowAwards(data.mAwardList);
                // Only this row is switched to claimed; the other rows and mPoint stay as they
                // are.
                RefreshOne(obj);
            };

            // The milestone id is held as a string and is converted to int for the request, which
            // is sent together with the event's ActivityUID.
            GameNetBase.getNet<TimeSpeciaNet>().GetPointAwards(TimeLimitSpeciaModel.inst.ActivityUID, Utils.StrToInt(data.id), cb);
        };

        return obj.gameObject;
    }

    /// <summary>
    /// Sets the claimed state directly, without reading the model again.
    /// </summary>
    private void RefreshOne(Transform obj)
    {
        obj.Find("hasGet").gameObject.SetActive(true);
        obj.Find("get").gameObject.SetActive(false);
        obj.Find("notComp").gameObject.SetActive(false);
    }

    /// <summary>
    /// A null list returns before Reposition, leaving the already-cleared grid empty.
    /// </summary>
    private void InitCommonItem(UIGrid grid, List<AwardData> _award)
    {
        if (_award == null) return;
        int count = _award.Count;
        for (int i = 0; i < count; i++)
        {
            AwardData temp = _award[i];
            Transform original = mCommonItem;
            // One CommonItem per award is built from the cached template under the grid. Types
            // without a case still get a widget, but InitCommonItem is not called on it.
            CommonItem mCommon = GetWidgets<CommonItem>(original, grid.transform);
            Def.GoodsResType type = Def.GoodsResType.None;
            switch (temp.mAwardType)
            {
                case AwardType.role_exp:
                    type = Def.GoodsResType.exp;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.mRoleInfo.exp) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.role_money:
                    type = Def.GoodsResType.money;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_gold) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.rmb:
                    type = Def.GoodsResType.rmb;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_money) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.guard_money:
                    type = Def.GoodsResType.coinAthena;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_guard_money) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.arena_money:
                    type = Def.GoodsResType.coinArena;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_arena_money) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.arena_some_money:
                    type = Def.GoodsResType.CoinArenaMore;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_arenaMore_money) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.army_money:
                    type = Def.GoodsResType.coinSociaty;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_armyMoney) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.nebula:
                    type = Def.GoodsResType.starSoul;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.mRoleInfo.starSoul) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.securities:
                    type = Def.GoodsResType.Ticket;
                    mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_ticket) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.prop:
                    mCommon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.mItemData.baseData, temp.mItemData.count) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.stone:
                    mCommon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.m_stoneInfo.baseData, temp.m_stoneInfo.count) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.hero:
                    mCommon.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(temp.m_heroModelInfo.baseData) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.role_vipexp:
                    break;
                case AwardType.hero_exp:
                    break;
                case AwardType.cash_rmb:
                    break;
                case AwardType.give_rmb:
                    break;
                case AwardType.integral:
                    break;
                case AwardType.guard_star:
                    break;
                case AwardType.honor_medal:
                    break;
                case AwardType.single_cross_money:
                    break;
                case AwardType.force_card:
                    break;
                default:
                    break;
            }
        }

        // Lays out the icons once, after all of them have been added.
        grid.Reposition();
    }

}
