/*
 * Shows the point rewards for one level tier at a time, with left and right buttons that page
 * through every TeamServerWarLevelCfg entry and wrap at both ends. SetCurAward turns the page
 * index into a config id and gathers the point-award configs in that level's inclusive id range
 * into mData, caching the list per id. The scroll view is then reloaded with mData.Count rows, and
 * its Init and UpdateItem callbacks fill each row through InitOneItem, which lays out the row's
 * award items in a grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TeamServerWarGroupLevelAwardView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;
    private GameObject mAwardItem;
    private FUIScrollView mScroll;
    private FUILabel mMyLevelTip;
    private UISprite mMyLevel;
    private FUILabel mLevelTip1;
    private FUILabel mLevelTip2;
    private FUILabel mAwardTip;
    private FUILabel mTodayPoint;
    private FUIButton mCloseBtn;
    private FUIButton mLeftBtn;
    private FUIButton mRightBtn;

    /// <summary>
    /// Rows of the page being shown; on each page change this is replaced by a cached list or a
    /// newly built one.
    /// </summary>
    private List<TeamServerWarPointAwardCfg> mData = new List<TeamServerWarPointAwardCfg>();
    TeamServerWarLevelCfg[] mLevelCon;
    /// <summary>
    /// Zero-based page index; the config id is mIndex + 1.
    /// </summary>
    int mIndex;

    Transform mCommonItem;
    int mConfigCount;
    /// <summary>
    /// Per-level cache of award lists keyed by the level id string, so revisiting a page reuses the
    /// list built the first time.
    /// </summary>
    private Dictionary<string, List<TeamServerWarPointAwardCfg>> mDic = new Dictionary<string, List<TeamServerWarPointAwardCfg>>();
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mAwardItem = mContent.Find("itemRoot/awardItem").gameObject;
        mScroll = mContent.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
        mMyLevelTip = mContent.Find("tips/rankTip/myLevel").GetComponent<FUILabel>();
        mMyLevel = mContent.Find("tips/rankTip/myLevel/level").GetComponent<UISprite>();
        mLevelTip1 = mContent.Find("tips/rankTip/tips1/tips").GetComponent<FUILabel>();
        mLevelTip2 = mContent.Find("tips/rankTip/tips2/tips").GetComponent<FUILabel>();
        mAwardTip = mContent.Find("tips/rankTip/tittle").GetComponent<FUILabel>();
        mTodayPoint = mContent.Find("tips/rankTip/point").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mLeftBtn = mContent.Find("leftBtn").GetComponent<FUIButton>();
        mRightBtn = mContent.Find("rightBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        // Events are registered and mCommonItem is fetched before InitData, because the reload it
        // triggers calls back into OnInitItem and InitCommonItem.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        mLeftBtn.OnClickCallback = OnLeftBtnClick;
        mRightBtn.OnClickCallback = OnRightBtnClick;
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        // Number of level configs, used as the wrap-around bound for paging.
        mConfigCount = GameConfig.getCount<TeamServerWarLevelCfg>();
        InitData();
    }

    private void InitData()
    {
        InitStatic();
        mIndex = 0;
        SetCurAward();
        mScroll.reLoad(mData.Count);
    }

    private void InitStatic()
    {
        mTittle.setText(Lang.get("galaxyRTPVP_gradeInfo"));
        mMyLevelTip.setText(Lang.get("galaxyRTPVP_currentGradeLv1"));
        mTodayPoint.setText(Lang.get("TeamServerWar_TodayPoint",TeamServerWarModel.Inst.MyTodayPoint.ToString()));
        mLevelTip2.setText(Lang.get("TeamServerWar_PointAwardTips4"));
    }

    private void OnInitItem(params object[] args)
    {

        int index = (int)args[0];

        // Indexes at or past mData.Count are logged and skipped.
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject item = InitOneItem(mData[index],null);
        // The new row is stored in the scroll's node list at its index, so later updates can pass
        // it back for reuse.
        mScroll.nodeList[index] = item;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = args[1] as GameObject;
        TeamServerWarPointAwardCfg data = mData[index];
        InitOneItem(data, go);
    }

    private GameObject InitOneItem(TeamServerWarPointAwardCfg data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mAwardItem);
        obj.gameObject.SetActive(true);
        Transform trans = obj.transform;
        trans.Find("point").GetComponent<FUILabel>().setText(data.point.ToString());
        UIGrid grid = trans.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, data.rwardArr);
        return obj;
    }

    private void OnCloseBtnClick(GameObject go)
    {
        Close();
    }

    private void OnLeftBtnClick(GameObject go)
    {
        mIndex--;
        // Wraps to the last page; for example, with 5 configs, left from index 0 goes to index 4,
        // which is id "5".
        if (mIndex < 0) mIndex = mConfigCount - 1;
        SetCurAward();
        // The scroll is emptied before reloading because the new page can have a different row
        // count.
        mScroll.cleanAll();
        mScroll.reLoad(mData.Count);
    }

    private void OnRightBtnClick(GameObject go)
    {
        mIndex++;
        if (mIndex == mConfigCount) mIndex = 0;
        SetCurAward();
        mScroll.cleanAll();
        mScroll.reLoad(mData.Count);
    }

    private void SetCurAward()
    {
        string id = (mIndex + 1).ToString();
        TeamServerWarLevelCfg cfg = GameConfig.get<TeamServerWarLevelCfg>(id);
        // A missing config keeps mData and every label from the previous page.
        if (cfg == null) return;
        mLevelTip1.setText(Lang.get("TeamServerWar_PointAwardTips5", cfg.needPoint));
        mMyLevel.spriteName = cfg.icon;
        mAwardTip.setText(Lang.get("GuildFight_levelAwardTip", cfg.name));
        if (mDic.ContainsKey(id))
        {
            mData = mDic[id];
            return;
        }
        int minId = Utils.StrToInt(cfg.awardMinID);
        int maxId = Utils.StrToInt(cfg.awardMaxID);
        List<TeamServerWarPointAwardCfg> list = new List<TeamServerWarPointAwardCfg>();
        // The id range is inclusive; for example, awardMinID 3 and awardMaxID 5 give three rows,
        // ids 3, 4 and 5.
        for (int i = minId; i <= maxId; i++)
        {
            TeamServerWarPointAwardCfg con = GameConfig.get<TeamServerWarPointAwardCfg>(i.ToString());
            list.Add(con);
        }
        mDic.Add(id, list);
        mData = list;
    }

    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Cleared first because reused rows still hold the previous page's items.
        Utils.clearChild(grid.transform);
        int num = _award.Length;

        for (int i = 0; i < num; i++)
        {
            CommonItem commonItemObj = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItemObj, _award[i], new GeneralCommonInfo { C_IsClick = true, C_Scroll = true, C_ShowTips = true },
                (go, info) => {
                    // Items load asynchronously, so the grid is repositioned as each one finishes.
                    grid.Reposition();
                });
        }
    }

}
