/*
 * Builds a scrolling list of point-threshold rewards from TimeLimitLotteryModel and lets the
 * player claim the ones their points reach. Start fills the point labels, takes the CommonItem
 * template from the root view, then runs InitData as a coroutine, which clears the grid and clones
 * one row per PointAwardList entry. Each row shows a claimed, claimable or not-reached state, and
 * InitCommonItem builds its reward icons. Pressing a row's claim button asks the server for the
 * reward; the reply marks the id as claimed in the model, opens the award popup and switches that
 * row to claimed through RefreshOne.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoodsResType = Def.GoodsResType;

public class TimeLimitAwardView : BaseViewWidgets
{
    private Transform mTransform;

    private FUILabel mMyPoint;//我的积分

    private FUILabel mTips;//领取积分奖励

    private UIScrollView mScrollView;

    private UIGrid mGrid;

    private GameObject mItem;

    private Transform mCommonItem;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mMyPoint = mTransform.Find("myPoint").GetComponent<FUILabel>();
        mTips = mTransform.Find("tips").GetComponent<FUILabel>();
        mScrollView = mTransform.Find("scrollView").GetComponent<UIScrollView>();
        mGrid = mTransform.Find("scrollView/grid").GetComponent<UIGrid>();
        // mItem is the row template; InitOneItem clones it with NGUITools.AddChild and activates
        // each copy.
        mItem = mTransform.Find("item").gameObject;
        
    }

    protected override void Start()
    {
        base.Start();

        mMyPoint.text = Lang.get("ScriptLang_521") + TimeLimitLotteryModel.inst.MyPoint;

        mTips.text = Lang.get("TimeSpecial_pointAwardGetPoint");

        // This must be set before InitData runs, since InitCommonItem clones this template for
        // every reward icon.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");

        StartCoroutine(InitData());
    }

    IEnumerator InitData()
    {
        // Clearing immediately makes the grid's child positions match the list positions, which
        // RefreshOne relies on.
        Utils.clearChildImmediate(mGrid.transform);

        List<TimeLimitPointAwardInfo> dic = TimeLimitLotteryModel.inst.PointAwardList;

        GameObject root = mGrid.gameObject;

        int point = TimeLimitLotteryModel.inst.MyPoint;

        // index is the 1-based position of the row just created; with 12 awards the loop yields
        // after rows 5 and 10, so the rows are built over three frames instead of one.
        for (int i = 0, index = 0, len = dic.Count; i < len; i++)
        {
            TimeLimitPointAwardInfo data = dic[i];

            InitOneItem(++index, data, root, point);
            mGrid.Reposition();

            if (index % 5 == 0)
            {

                mGrid.Reposition();

                // Returning a value that is not a YieldInstruction makes Unity resume the
                // coroutine on the next frame.
                yield return 1;
            }
        }
        mGrid.Reposition();

        yield break;
    }

    void InitOneItem(int index, TimeLimitPointAwardInfo data, GameObject root, int point)
    {
        Transform trans = NGUITools.AddChild(root, mItem).transform;
        trans.gameObject.SetActive(true);

        trans.Find("pointBg/point").GetComponent<FUILabel>().text = data.mPoint.ToString();
        // Row state is chosen in priority order: already claimed, then reachable, then not yet
        // reached. With 300 points, an unclaimed 200-point award shows get and a 500-point award
        // shows notComp.
        if (TimeLimitLotteryModel.inst.HasGetAwardsDic.ContainsKey(data.id))
        {
            trans.Find("hasGet").gameObject.SetActive(true);
        }
        else if(data.mPoint <= point)
        {
            trans.Find("get").gameObject.SetActive(true);
        }
        else
        {
            trans.Find("notComp").gameObject.SetActive(true);
        }
        UIGrid grid = trans.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, data.mAwardList);

        // The handler is attached even when the get node is hidden; it can only be pressed while
        // that node is active.
        FUIButton btn = trans.Find("get").GetComponent<FUIButton>();
        btn.OnClickCallback = (go) =>
        {

            CallBack callBack = delegate
            {
                // This is guarded because Dictionary.Add throws on a duplicate key.
                if (!TimeLimitLotteryModel.inst.HasGetAwardsDic.ContainsKey(data.id))
                    TimeLimitLotteryModel.inst.HasGetAwardsDic.Add(data.id, 0);

                CommonGetAwardView view = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mTransform, null);
                view.ShowAwards(data.mAwardList, null);

                // index is captured from the build loop, so it still names this row's child slot
                // when the server reply arrives later.
                RefreshOne(index);
            };

            GameNetBase.getNet<TimeLimitLotteryNet>().GetPointAwards(TimeLimitLotteryModel.inst.ActivityUID, Utils.StrToInt(data.id),callBack);
        };
    }

    void RefreshOne(int index)
    {
        // Indices outside 1..childCount, such as after the grid was rebuilt with fewer rows, are
        // ignored.
        if (index <= 0 || index > mGrid.transform.childCount) return;

        Transform one = mGrid.transform.GetChild(index - 1);

        one.Find("hasGet").gameObject.SetActive(true);
        one.Find("get").gameObject.SetActive(false);
        one.Find("notComp").gameObject.SetActive(false);
    }

    void InitCommonItem(UIGrid grid, List<AwardData> _award)
    {
        if (_award == null) return;

        int len = _award.Count;
        for (int i = 0; i < len; i++)
        {
            AwardData item = _award[i];
            CommonItem cItem = GetWidgets<CommonItem>(mCommonItem, grid.transform, null);

            GoodsResType type = GoodsResType.None;
            // Currency-like awards map to a GoodsResType and their matching amount field and
            // display as RESOURCE; prop and stone awards show as ITEM with their count, and hero
            // awards as ROLE. For the listed other types and any unknown one, the CommonItem is
            // still created but gets no InitCommonItem call.
            switch (item.mAwardType)
            {
                case AwardType.role_exp:
                    type = GoodsResType.exp;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.mRoleInfo.exp, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.role_money:
                    type = GoodsResType.money;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.m_gold, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.rmb:
                    type = GoodsResType.rmb;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.m_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.guard_money:
                    type = GoodsResType.coinAthena;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.m_guard_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.arena_money:
                    type = GoodsResType.coinArena;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.m_arena_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.arena_some_money:
                    type = GoodsResType.CoinArenaMore;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.m_arenaMore_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.army_money:
                    type = GoodsResType.coinSociaty;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.m_armyMoney, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.nebula:
                    type = GoodsResType.starSoul;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.mRoleInfo.starSoul, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.securities:
                    type = GoodsResType.Ticket;
                    cItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, item.m_ticket, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.prop:
                    cItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(item.mItemData.baseData, item.mItemData.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.stone:
                    cItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(item.m_stoneInfo.baseData, item.m_stoneInfo.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.hero:
                    cItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(item.m_heroModelInfo.baseData) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.role_vipexp:
                case AwardType.hero_exp:
                case AwardType.cash_rmb:
                case AwardType.give_rmb:
                case AwardType.integral:
                case AwardType.guard_star:
                case AwardType.honor_medal:
                case AwardType.single_cross_money:
                case AwardType.force_card:
                default:
                    break;
            }
        }
        // The grid is laid out once, after all of a row's icons are added.
        grid.Reposition();
    }
}
