/*
 * Shows the guild-fight point reward list and lets the player claim rows whose point threshold
 * they have reached. Start wires the close button and the scroll view's Init and UpdateItem
 * events, then InitData reads the player's points from the GuildFightModel singleton, copies every
 * GFPointAwardConfig into mData and reloads the scroll with that count. Both scroll callbacks
 * index into mData and go through InitOneItem, which fills the threshold, the reward icons and one
 * of three claim states. A claim sends a network request with a callback that opens the reward
 * popup, and only that popup's own callback records the id in HadGetAwardIdDic and flips the row
 * to claimed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 公会战积分奖励界面
/// </summary>
public class GuildFightPointAwardView : BaseViewWidgets
{
    Transform mContent;
    FUILabel mTittle;
    FUILabel mPointDesc;
    FUILabel mPoint;
    FUIScrollView mScroll;
    GameObject mAwardItem;
    FUIButton mCloseBtn;

    GuildFightModel mModel;
    /// <summary>
    /// Row i of the scroll is element i of this list; rows follow the order in which the config
    /// dictionary yields its values, with no sorting.
    /// </summary>
    List<GFPointAwardConfig> mData = new List<GFPointAwardConfig>();
    /// <summary>
    /// Snapshot of the player's points taken once in InitData; every row compares its threshold
    /// against this value, not a live read from the model.
    /// </summary>
    int mArmyPoint;

    /// <summary>
    /// Template for the reward icons, looked up in InitData before reLoad so it is set before any
    /// row is built.
    /// </summary>
    Transform mCommonItem;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("title/title").GetComponent<FUILabel>();
        mPointDesc = mContent.Find("desc").GetComponent<FUILabel>();
        mPoint = mContent.Find("armyPoint").GetComponent<FUILabel>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mAwardItem = mContent.Find("item").gameObject;
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();

        mModel = GuildFightModel.inst;
    }

	// Use this for initialization
	protected override void Start () {
        base.Start();
        // The event handlers are registered before InitData so they are already in place when
        // InitData calls reLoad.
        mCloseBtn.OnClickCallback = go => { this.Close(); };
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        InitData();
	}

    void InitData()
    {
        InitLabel();
        mArmyPoint = mModel.GetMyPoint();
        mPoint.setText(mArmyPoint.ToString());
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        
        Dictionary<string, ConfigData> dics = GameConfig.getConfig<GFPointAwardConfig>();
        // The dictionary values are copied to an array and then to a list so rows can be reached
        // by integer index.
        GFPointAwardConfig[] array = new GFPointAwardConfig[dics.Count];
        dics.Values.CopyTo(array, 0);
        mData = new List<GFPointAwardConfig>(array);

        mScroll.reLoad(mData.Count);
    }

    void InitLabel()
    {
        mTittle.setText(Lang.get("GuildFight_awardPointTittle"));
        mPointDesc.setText(Lang.get("GuildFight_curArmyPoint"));
    }

    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        // An index past the data is logged and skipped, and nodeList is left untouched for it.
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        GFPointAwardConfig data = mData[index];
        GameObject obj = InitOneItem(data, null);
        // The new row is stored in nodeList under its index, so the scroll view can track it and
        // pass it back later through UpdateItem.
        mScroll.nodeList[index] = obj;
    }

    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        // The reused row arrives in args[1]; if it is not a GameObject, the as-cast gives null and
        // InitOneItem creates a fresh row instead.
        GameObject obj = args[1] as GameObject;
        GFPointAwardConfig data = mData[index];
        InitOneItem(data, obj);
    }

    GameObject InitOneItem(GFPointAwardConfig data, GameObject obj)
    {
        // A null obj means a new row, which is cloned from the mAwardItem template under the
        // scroll and then explicitly activated.
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mAwardItem);
        obj.SetActive(true);
        Transform oTra = obj.transform;

        FUILabel num = oTra.Find("points/num").GetComponent<FUILabel>();
        num.setText(data.point.ToString());

        UIGrid grid = oTra.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, data.awardArr);

        GameObject hasGet = oTra.Find("hasGet").gameObject;
        FUIButton getBtn = oTra.Find("getBtn").GetComponent<FUIButton>();
        FUILabel lab = oTra.Find("getBtn/label").GetComponent<FUILabel>();
        FUILabel noGet = oTra.Find("noGet").GetComponent<FUILabel>();

        // All three state widgets are hidden first, so a reused row never keeps the state of the
        // data it showed before.
        hasGet.SetActive(false);
        getBtn.gameObject.SetActive(false);
        noGet.gameObject.SetActive(false);

        // Only the keys of HadGetAwardIdDic matter here; a present id means the reward was already
        // claimed.
        if (mModel.HadGetAwardIdDic.ContainsKey(data.id))
        {
            hasGet.SetActive(true);
        }
        else
        {
            // Example: with mArmyPoint 500, a row needing 500 shows the claim button, while a row
            // needing 501 shows the not-reached label.
            if (mArmyPoint >= data.point)
            {
                getBtn.gameObject.SetActive(true);
                lab.setText(Lang.get("GuildFight_getAward"));
                // The click handler is reassigned on every fill, so a reused row's button claims
                // the current data.id and not the id it held before.
                getBtn.OnClickCallback = go =>
                {
                    CallBack cb = () =>
                    {
                        CommonGetAwardView cga = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), RootView.transform);
                        cga.ShowAwards(data.awardArr, new CallBack(() =>
                        {
                            // The id is stored with a dummy value of 0, and the row widgets
                            // captured by the closure switch to the claimed state.
                            mModel.HadGetAwardIdDic.Add(data.id, 0);
                            hasGet.SetActive(true);
                            noGet.gameObject.SetActive(false);
                            getBtn.gameObject.SetActive(false);
                        }));
                    };
                    // At click time nothing changes on screen; the popup and the claimed state are
                    // reached only when cb is invoked.
                    GameNetBase.getNet<GuildFightNet>().OnGetAward(data.id, cb);
                };
            }
            else
            {
                noGet.gameObject.SetActive(true);
                noGet.setText(Lang.get("GuildFight_notGet"));
            }
        }
        return obj;
    }

    /// <summary>
    /// Rebuilds a grid of reward icons: existing children are cleared, then one CommonItem is
    /// created per award entry, where [0] is the resource type, [1] the config id for items and
    /// roles, and [2] the amount.
    /// </summary>
    void InitCommonItem(UIGrid grid, int[][] _award)
    {
        Utils.clearChild(grid.transform);
        int len = _award.Length;
        for (int i = 0; i < len; i++)
        {
            Def.GoodsResType type = (Def.GoodsResType)_award[i][0];
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            switch (type)
            {
                case Def.GoodsResType.exp:
                    // Plain resources need only the type and the amount; the callback marks the
                    // grid for repositioning once the icon reports back.
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.money:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.CoinArenaMore:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.GalaxyCoin:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.rmb:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinAthena:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinArena:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinSociaty:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.starSoul:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.Ticket:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.item:
                    // For items, [1] is used as the ItemConfig key and [2] as the count.
                    ItemConfig ic = GameConfig.get<ItemConfig>(_award[i][1].ToString());
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(ic, _award[i][2], "") { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.role:
                    RoleConfig cfg = GameConfig.get<RoleConfig>(_award[i][1].ToString());
                    int star = cfg.originalStar;
                    // A role entry with a fourth value uses it as the star count, e.g. {role, id,
                    // 1, 5} shows 5 stars; otherwise the RoleConfig default star is used and an
                    // error is logged.
                    if (_award[i].Length == 4)
                    {
                        star = _award[i][3];
                    }
                    else
                    {
                        Log.error("英雄星级未配置取得是RoleConfig中的默认星级");
                    }
                    item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(cfg) { C_IsClick = true, C_Scroll = true, R_showStar = true, R_StarNum = star, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
            }
        }
        // The grid is laid out once after all the icons have been added.
        grid.Reposition();
    }
}
