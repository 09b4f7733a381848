/*
 * Shows the union ranking as a recycled scroll list and tells the ranking view when it may finish
 * showing. UnionInit stores the list, looks up the content, template and detail objects, and
 * reloads the FUIScrollView with the entry count. The scroll view then calls InitItem to clone a
 * new row from the hidden template, and UpdateItem to rebind a recycled row to another index.
 * Every row's Init gets a handle from one shared AsyncCombiner. UnionInit attaches a completion
 * call to that combiner, which restores this widget's scale and calls RankView.Finish, but only
 * while the union tab is still selected.
 */
using System.Collections.Generic;
using static Def;
using UnityEngine;
using System.Linq;

/// <summary>
/// 战队排行
/// </summary>
public class RankUnionWidgets : BaseViewWidgets
{
    private UIScrollView m_ContentScroll;
    private Transform m_Content;
    private GameObject m_Temple;
    private GameObject m_rankDetail;
    private List<RankUnionData> mRankData = new List<RankUnionData>();
    /// <summary>
    /// Each row's Init receives a handle made here. The completion call added in UnionInit is
    /// attached to this same combiner.
    /// </summary>
    private AsyncCombiner combiner = new AsyncCombiner();
    private FUIScrollView mFUIScroll;

    protected override void Awake()
    {
        base.Awake();
        // The scroll callbacks are registered in Awake so they exist before UnionInit calls
        // reLoad.
        mFUIScroll = transform.Find("Content").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    private void InstObject()
    {
        m_Content = Utils.FindObj<Transform>(transform, "Content");
        m_ContentScroll = Utils.FindObj<UIScrollView>(transform, "Content");
        m_Temple = Utils.FindObj<Transform>(transform, "Temple").gameObject;
        // The template stays hidden; only its clones are shown in the list.
        m_Temple.SetActive(false);
        m_rankDetail = ViewInfo.DicGet("RankUnionDetailInfo").gameObject;
    }

    public void UnionInit(List<RankUnionData> unionData)
    {
        combiner.AddCompletionCall(() =>
        {
            // The tab may have changed before the rows finish. Checking CurRankType stops a stale
            // union list from rescaling itself or finishing the view.
            if (RankModel.inst.CurRankType != Rank.uinion) return;
            transform.localScale = Vector3.one;
            var view = Facade.getModuleView<RankController, RankView>();
            if (view != null) view.Finish();
        });
        mRankData = unionData;
        InstObject();
        // A null list finishes the view at once and returns before reLoad, which would otherwise
        // read Count on null.
        if (mRankData == null)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            return;
        }
        // An empty list creates no rows and so no handles, so the view is finished here. reLoad(0)
        // still runs and clears the scroll.
        if (mRankData.Count == 0)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        }
        mFUIScroll.reLoad(mRankData.Count);
    }

    private void InitItem(params object[] args)
    {
        var index = (int)args[0];
        // An index past the data restores scale and finishes the view before logging, so the view
        // does not wait on a row that will never be built.
        if (index >= mRankData.Count)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            Log.error("item错误");
            return;
        }
        var mData = mRankData[index];
        var go = InitOneItem(mData, index);
        // Storing the node lets the scroll view reuse it later through UpdateItem.
        mFUIScroll.nodeList[index] = go;
    }

    void UpdateItem(params object[] args)
    {
        var index = (int)args[0];
        if (index >= mRankData.Count)
        {
            Log.error("item错误");
            return;
        }
        var mData = mRankData[index];
        var o = (GameObject)args[1];
        var widgets = o.GetComponent<RankUnionInfo>();
        // A recycled row is rebound to new data and takes a fresh handle from the same combiner.
        widgets.Init(mData, m_rankDetail, transform.parent.parent.gameObject, combiner.CreateAsyncHandle());
    }

    /// <summary>
    /// 初始化项
    /// </summary>
    /// <param name="data">对应的数据</param>
    /// <param name="index">列表的下标</param>
    private GameObject InitOneItem(RankUnionData data, int index)
    {
        var widgets = RootView.GetWidgets<RankUnionInfo>(m_Temple.transform, m_Content.transform, null);
        var o = widgets.gameObject;
        o.transform.parent = m_Content.transform;
        o.transform.localScale = Vector3.one;
        o.SetActive(true);
        widgets.Init(data, m_rankDetail, transform.parent.parent.gameObject, combiner.CreateAsyncHandle());
        return o;

    }
}
