/*
 * Shows a scrollable list of point-threshold rewards and lets the player claim those their current
 * points reach. Start wires the close button and the scroll's init and update events, then
 * InitData reads the player's points, copies every GDPointAwardConfig into mData, sorts it and
 * reloads the scroll. The scroll then calls OnInitItem for new rows and OnUpdateItem for recycled
 * ones, and both fill a row through InitOneItem. A claim marks the id in the model, re-sorts mData
 * and rebuilds the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GDPointAwardView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;
    private FUILabel mPointDesc;
    private FUILabel mPoint;
    private FUIScrollView mScroll;
    private GameObject mAwardItem;
    private FUIButton mCloseBtn;
    /// <summary>
    /// Rows in display order; each scroll index maps straight to an entry here, so re-sorting must
    /// always be followed by a scroll reload.
    /// </summary>
    private List<GDPointAwardConfig> mData = new List<GDPointAwardConfig>();
    private GuildDefinitelyModel mModel;
    /// <summary>
    /// Read once in InitData; Get and InitOneItem both compare thresholds against this cached value
    /// rather than asking the model again.
    /// </summary>
    private int mArmyPoint;
    /// <summary>
    /// Template for each reward icon, looked up in InitData before any row is built.
    /// </summary>
    private Transform mCommonItem;

	protected override void Awake()
    {
        base.Awake();

        // Child paths must match the prefab hierarchy; if Find returns null, the GetComponent call
        // on it throws.
        mContent        = transform.Find("Content");
        mTittle         = mContent.Find("title/title").GetComponent<FUILabel>();
        mPointDesc      = mContent.Find("desc").GetComponent<FUILabel>();
        mPoint          = mContent.Find("armyPoint").GetComponent<FUILabel>();
        mScroll         = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mAwardItem      = mContent.Find("item").gameObject;
        mCloseBtn       = mContent.Find("closeBtn").GetComponent<FUIButton>();

        mModel = GuildDefinitelyModel.inst;
    }
    
    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = delegate (GameObject go)
        {
            Close();
        };

        // Registered before InitData, whose reLoad fills the rows through these handlers.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        InitData();
    }

    private void InitData()
    {
        InitLabel();

        mArmyPoint = mModel.GetMyPoint();

        mPoint.setText(mArmyPoint.ToString());

        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");

        var dic = Config.getConfig<GDPointAwardConfig>();
        // The dictionary's values are copied into an array so mData is a separate list that Sort
        // can replace freely.
        var array = new GDPointAwardConfig[dic.Count];
        dic.Values.CopyTo(array, 0);

        mData = new List<GDPointAwardConfig>(array);

        Sort();

        // Clears rows already built, so reLoad starts again from index 0 with mData.Count rows.
        mScroll.cleanAll();
        mScroll.reLoad(mData.Count);
    }

    private void Sort()
    {
        if(mData.Count > 0)
        {
            var sortData = mData.OrderByDescending(chid => Get(chid)).ThenBy(chid => chid.id);
            mData = sortData.ToList();
        }
    }

    private int Get(GDPointAwardConfig data)
    {
        // The claimed check comes first, so a claimed reward never ranks as reachable even when
        // the points suffice.
        if (mModel.HadGetAwardIdDic.ContainsKey(data.id)) return -1;
        if (mArmyPoint >= data.point) return 1;

        return 0;
    }

    private void InitLabel()
    {
        mTittle.setText(Lang.get("GuildFight_awardPointTittle"));
        mPointDesc.setText(Lang.get("GuildFight_curArmyPoint"));
    }

    private void OnInitItem(params object[] args)
    {
        // args[0] is the row index; the node returned for it is stored in nodeList at that same
        // index.
        int index = (int)args[0];

        // Guards against the scroll asking for more rows than mData holds; the row is then left
        // unset.
        if(index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }

        var item = mData[index];
        var itemNode = InitOneItem(item);

        mScroll.nodeList[index] = itemNode;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];

        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }

        // args[1] is the recycled row object, refilled in place instead of creating a new one.
        var item = args[1] as GameObject;
        var data = mData[index];

        InitOneItem(data, item);
    }

    private GameObject InitOneItem(GDPointAwardConfig data, GameObject obj = null)
    {
        if (obj == null) obj = NGUITools.AddChild(mScroll.gameObject, mAwardItem);

        obj.SetActive(true);

        var trans = obj.transform;

        var mPoints = trans.Find("points/num").GetComponent<FUILabel>();
        mPoints.setText(data.point.ToString());

        var mGrid = trans.Find("grid").GetComponent<UIGrid>();

        InitCommonItem(mGrid, data.awardArr);

        var mHasGet = trans.Find("hasGet").gameObject;
        var mGetBtnObj = trans.Find("getBtn");
        var mGetBtn = mGetBtnObj.GetComponent<FUIButton>();
        var mGetBtnLabel = trans.Find("getBtn/label").GetComponent<FUILabel>();
        var mNoGet = trans.Find("noGet").GetComponent<FUILabel>();

        // All three state nodes are hidden first because a recycled row may still show the
        // previous entry's state; each branch below turns exactly one back on.
        mHasGet.SetActive(false);
        mGetBtnObj.gameObject.SetActive(false);
        mNoGet.gameObject.SetActive(false);

        if (mModel.HadGetAwardIdDic.ContainsKey(data.id))
        {
            mHasGet.SetActive(true);
        }
        else
        {
            if(mArmyPoint >= data.point)
            {
                mGetBtnObj.gameObject.SetActive(true);
                mGetBtnLabel.setText(Lang.get("GuildFight_getAward"));

                // The button is wired only for reachable rewards. OnGetAward receives callBack,
                // which opens the award popup, and only the popup's own callback records the id
                // and rebuilds the list.
                mGetBtn.OnClickCallback = delegate (GameObject go)
                {
                    CallBack callBack = () =>
                    {
                        var view = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), RootView.transform);  

                        view.ShowAwards(data.awardArr, () =>
                        {
                            // Guarded so the id is added once; recording it makes Get return -1,
                            // so the Sort below moves this row to the end.
                            if (!mModel.HadGetAwardIdDic.ContainsKey(data.id)) mModel.HadGetAwardIdDic.Add(data.id, 0);

                            GlobalEvent.dispatch(eEventName.GDGetPointAward);

                            Sort();

                            mScroll.cleanAll();
                            mScroll.reLoad(mData.Count);
                        });
                    };
                    GameNetBase.getNet<GuildDefinitelyNet>().OnGetAward(data.id, callBack);
                };
            }
            else
            {
                mNoGet.gameObject.SetActive(true);
                mNoGet.setText(Lang.get("GuildFight_notGet"));
            }
        }

        return obj;
    }

    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Old icons are removed first, since recycled rows keep the previous entry's children.
        Utils.clearChild(grid.transform);

        int count = _award.Length;
        for (int i = 0; i < count; i++)
        {
            CommonItem commonItem = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, _award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true
            }, (GameObject go, CommonInfo info) =>
            {
                // An icon may finish loading after the immediate Reposition below, so each
                // completion flags the grid to lay out again.
                grid.repositionNow = true;
            });
        }

        grid.Reposition();
    }
}
