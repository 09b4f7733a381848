/*
 * Shows the yarn activity's reward panel with two tabs, a distance-reward list and a ranking list,
 * both taken from MissYarnModel. Awake resolves the child nodes and the model. Start wires the
 * buttons and scroll-view callbacks, then calls InitView, which fetches both lists, hides the tab
 * and panel of any empty list and picks the opening tab. Each scroll view raises Init to build a
 * row from a prefab and UpdateItem to refill a reused row, both indexed into the matching list.
 * The rank tab fills its list once, while the move tab re-sorts and reloads on every visit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class YarnAwardWidget : BaseViewWidgets
{
    /// <summary>
    /// 排名Root
    /// </summary>
    private GameObject mRankRoot;
    /// <summary>
    /// 移动Root
    /// </summary>
    private GameObject mMoveRoot;

    /// <summary>
    /// 排名前置
    /// </summary>
    private Transform mRankPre;
    /// <summary>
    /// 移动前置
    /// </summary>
    private Transform mMovePre;

    private FUILabel mTitleLab;
    private FUILabel mMoveCount;
    private FUILabel mRankDesc;
    private FUILabel mRankState;
    private FUILabel mRankHint;


    private FUIButton mExitBtn;
    private FUIButton mRankBtn;
    private FUIButton mMoveBtn;

    /// <summary>
    /// 排名列表
    /// </summary>
    private FUIScrollView mRankF;
    /// <summary>
    /// 移动列表
    /// </summary>
    private FUIScrollView mMoveF;

    /// <summary>
    /// Replaced by a freshly sorted copy each time the move tab opens, so scroll-view row indexes
    /// refer to the latest order.
    /// </summary>
    private List<MYDistanceData> mMoveList;
    private List<MYRankData> mRankList;
    private MissYarnModel mModel;

    protected override void Awake()
    {
        base.Awake();
        // Paths are fixed to the prefab hierarchy; if a node is renamed, Find returns null and the
        // .gameObject access throws.
        mRankRoot = transform.Find("Panel/RankPanel").gameObject;
        mMoveRoot = transform.Find("Panel/MovePanel").gameObject;
        mRankPre = transform.Find("Prefab/rank");
        mMovePre = transform.Find("Prefab/move");

        mTitleLab = find<FUILabel>(transform, "title/Label");
        mMoveCount = find<FUILabel>(transform, "Panel/MovePanel/valueTitle");
        mRankDesc = find<FUILabel>(transform, "Panel/RankPanel/rank");
        mRankState = find<FUILabel>(transform, "Panel/RankPanel/rankVal");
        mRankHint = find<FUILabel>(transform, "Panel/RankPanel/rankHint");

        mExitBtn = find<FUIButton>(transform, "exitBtn");
        mRankBtn = find<FUIButton>(transform, "tab/rankBtn");
        mMoveBtn = find<FUIButton>(transform, "tab/moveBtn");

        mMoveF = find<FUIScrollView>(transform, "Panel/MovePanel/ScrollRect/View");
        mRankF = find<FUIScrollView>(transform, "Panel/RankPanel/ScrollRect/View");

        mModel = MissYarnModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mRankBtn.OnClickCallback = OnClickRank;
        mMoveBtn.OnClickCallback = OnClickMove;
        mExitBtn.OnClickCallback = OnClickClose;

        // Handlers are registered before InitView so the first reLoad can already raise Init for
        // each row; OnDestroy removes the same four.
        mMoveF.AddEvent(eFUIScrollViewEvent.Init, InitMove);
        mMoveF.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateMove);

        mRankF.AddEvent(eFUIScrollViewEvent.Init, InitRank);
        mRankF.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateRank);

        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        mMoveF.RemoveEvent(eFUIScrollViewEvent.Init, InitMove);
        mMoveF.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateMove);
        mRankF.RemoveEvent(eFUIScrollViewEvent.Init, InitRank);
        mRankF.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateRank);
    }

    /// <summary>
    /// 初始化显示控件
    /// </summary>
    private void InitView()
    {
        // Both lists are read once here; later tab clicks reuse them rather than asking the model
        // again.
        mMoveList = mModel.GetDistance();
        mRankList = mModel.GetRank();
        //设置按钮显示
        SetButtonShow();
        //默认显示
        InitShow();
    }

    /// <summary>
    /// 设置按钮显示
    /// </summary>
    private void SetButtonShow()
    {
        //移动界面
        bool show = mMoveList != null && mMoveList.Count > 0;
        // A tab button and its panel are hidden together when the list is null or empty; the
        // opening tab then switches on only the panel it shows.
        mMoveBtn.gameObject.SetActive(show);
        mMoveRoot.SetActive(show);

        show = mRankList != null && mRankList.Count > 0;
        mRankBtn.gameObject.SetActive(show);
        mRankRoot.SetActive(show);
    }

    /// <summary>
    /// 默认显示
    /// </summary>
    private void InitShow()
    {
        // With both lists filled, the move tab opens only when CheckDistance returns true and the
        // rank tab otherwise; with at most one list filled, move opens when it has entries and
        // rank opens in every other case.
        bool rShow = mRankList != null && mRankList.Count > 0;
        bool mShow = mMoveList != null && mMoveList.Count > 0;
        if (rShow && mShow)
        {
            bool check = false;
            if (mMoveList != null && mMoveList.Count > 0)
            {
                check = mModel.CheckDistance();
                if (check)
                {
                    InitShowMove();
                }
            }

            if (!check && mRankList != null && mRankList.Count > 0)
            {
                OnClickRank(null);
            }
        }
        else
        {
            if (mShow)
                InitShowMove();
            else
                OnClickRank(null);
        }

    }

    /// <summary>
    /// 默认显示位移
    /// </summary>
    public void InitShowMove()
    {
        OnClickMove(null);
    }

    /// <summary>
    /// 奖励领取状态
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private int IsGet(MYDistanceData data)
    {
        // Maps a distance reward to a sort key: -1 already claimed, 0 target above MaxMoveCount, 1
        // claimable; isGet wins even when the target is reached. With MaxMoveCount 250 and target
        // 300 the result is 0.
        if (data.isGet)
            //已领取
            return -1;
        else if (mModel.MaxMoveCount < data.target)
            //不可领取
            return 0;
        else
            //可领取
            return 1;
    }

    #region 按钮点击

    /// <summary>
    /// mInitRank keeps the rank list from being cleared and reloaded on later visits; the move tab
    /// does not check its flag and rebuilds every time.
    /// </summary>
    private bool mInitRank = false;
    private bool mInitMove = false;
    /// <summary>
    /// 点击排名界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickRank(GameObject go)
    {
        //标题
        mTitleLab.text = Lang.get("MissYarn_Hint_28");
        //界面
        mRankRoot.SetActive(true);
        mMoveRoot.SetActive(false);
        //按钮
        BtnChnageBtn(mMoveBtn, false);
        BtnChnageBtn(mRankBtn, true);

        if (!mInitRank)
        {
            //清理
            mRankF.cleanAll();
            //初始化加载
            mRankF.reLoad(mRankList.Count);
            mRankDesc.text = Lang.get("MissYarn_Hint_30", mModel.MaxMoveCount.ToString());
            mRankHint.text = Lang.get("MissYarn_Hint_31");
            // A positive rankCount shows a localized prefix followed by the number, so rankCount 7
            // appends 7; zero or below shows a separate localized text.
            mRankState.text = mModel.rankCount > 0 ? Lang.get("OtherResGalaxyBattleView_tips7") + mModel.rankCount : Lang.get("TimeLimit_curNotInRank");

            mInitRank = true;
        }

    }

    /// <summary>
    /// 点击位移界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickMove(GameObject go)
    {
        //标题
        mTitleLab.text = Lang.get("MissYarn_Hint_27");
        //界面
        mRankRoot.SetActive(false);
        mMoveRoot.SetActive(true);
        //按钮
        BtnChnageBtn(mMoveBtn, true);
        BtnChnageBtn(mRankBtn, false);

        //排序
        var temp = mMoveList.OrderByDescending(child => IsGet(child)).ThenBy(child => child.target);
        mMoveList = new List<MYDistanceData>(temp);

        //清理
        mMoveF.cleanAll();
        //初始化加载
        mMoveF.reLoad(mMoveList.Count);
        //移动总数
        mMoveCount.text = Lang.get("MissYarn_Hint_30", MissYarnModel.inst.MaxMoveCount.ToString());
        mInitMove = true;
    }

    /// <summary>
    /// 按钮切换
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="click"></param>
    private void BtnChnageBtn(FUIButton btn, bool click)
    {
        // Every tab button needs normalBg and selectBg children; click true shows the selected
        // background and hides the normal one.
        GameObject normal = btn.transform.Find("normalBg").gameObject;
        GameObject select = btn.transform.Find("selectBg").gameObject;
        normal.SetActive(!click);
        select.SetActive(click);
    }
    #endregion
    #region 滚动列表
    /// <summary>
    /// Init callback: args[0] is the row index, and the new row is stored in nodeList at that index
    /// so the scroll view can hand it back in UpdateItem. Indexes past the list are logged and
    /// skipped.
    /// </summary>
    private void InitRank(params object[] args)
    {
        var i = (int)args[0];
        if (i >= mRankList.Count)
        {
            Log.error("item错误");
            return;
        }
        var go = UpdateRankMesage(mRankList[i], null);
        mRankF.nodeList[i] = go;
    }

    /// <summary>
    /// UpdateItem callback: args[1] is an existing row GameObject, refilled in place with the entry
    /// at args[0].
    /// </summary>
    private void UpdateRank(params object[] args)
    {
        var i = (int)args[0];
        if (i >= mRankList.Count)
        {
            Log.error("item错误");
            return;
        }
        var go = (GameObject)args[1];
        UpdateRankMesage(mRankList[i], go);
    }

    /// <summary>
    /// 更新排序数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="go"></param>
    /// <returns></returns>
    GameObject UpdateRankMesage(MYRankData data, GameObject go)
    {
        // A null go means a new row is created from mRankPre under the scroll view; otherwise the
        // existing row's YarnRankChildRank component is reused.
        YarnRankChildRank item;
        if (go == null)
        {
            item = GetWidgets<YarnRankChildRank>(mRankPre, mRankF.transform);
            go = item.gameObject;
        }
        else
        {
            item = go.GetComponent<YarnRankChildRank>();
        }
        item.UpdateItem(data);
        return go;
    }

    private void InitMove(params object[] args)
    {
        var i = (int)args[0];
        if (i >= mMoveList.Count)
        {
            Log.error("item错误");
            return;
        }
        var go = UpdateMoveMesage(mMoveList[i]);
        mMoveF.nodeList[i] = go;
    }

    private void UpdateMove(params object[] args)
    {
        var i = (int)args[0];
        if (i >= mMoveList.Count)
        {
            Log.error("item错误");
            return;
        }
        var go = (GameObject)args[1];
        UpdateMoveMesage(mMoveList[i], go);
    }

    /// <summary>
    /// 更新位移数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="go"></param>
    /// <returns></returns>
    GameObject UpdateMoveMesage(MYDistanceData data, GameObject go = null)
    {
        YarnRankChildMove item;
        if (go == null)
        {
            item = GetWidgets<YarnRankChildMove>(mMovePre, mMoveF.transform);
            // Only new move rows get mParent; reused rows already received it when they were first
            // built.
            item.mParent = this;
            go = item.gameObject;
        }
        else
        {
            item = go.GetComponent<YarnRankChildMove>();
        }
        item.UpdateItem(data);
        return go;
    }
    #endregion

    private void OnClickClose(GameObject go)
    {
        ((MissYarnView)RootView).CheckAwardRedPoint(true);
        Close();
    }
}
