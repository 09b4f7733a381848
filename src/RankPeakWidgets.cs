/*
 * Shows the peak ranking as rows in a recycling FUIScrollView, keeping the widget scaled almost to
 * zero until the list is ready. PeakInit stores the rows, registers a completion call on the
 * AsyncCombiner and reloads the scroll view with the row count. The view then calls InitItem to
 * clone the hidden template for a new slot, or UpdateItem to refill a reused one. Each row's user
 * head takes a handle from the combiner, and the completion call restores full scale and finishes
 * RankView. Init must run before any rows are built, because it supplies the Head passed to every
 * user head.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Lorbebex;

public class RankPeakWidgets : BaseViewWidgets
{
    private UIScrollView m_ContentScroll;

    private Transform m_Content;
    private GameObject m_Temple;

    private FUIScrollView mFUIScroll;
    private List<RankData> mRankData = new List<RankData>();

    AsyncCombiner combiner = new AsyncCombiner();
    private Transform Head;
	
    protected override void Awake ()
    {
        base.Awake ();
        mFUIScroll = transform.Find("Content").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);

        SetManuallyFinish();
        // Near-zero scale hides the widget while rows and heads load; every path that finishes the
        // view resets it to Vector3.one.
        transform.localScale = new Vector3(0.000001f, 0.000001f,0.000001f);
    }

    public override void Init ()
    {
        base.Init ();
        Head = RootView.ViewInfo.TransfDic["UserHead"];
    }

    private void InstObject ()
    {
        m_Content = Utils.FindObj<Transform> (transform, "Content");
        m_ContentScroll = Utils.FindObj<UIScrollView> (transform, "Content");
        m_Temple = Utils.FindObj<Transform> (transform, "Temple").gameObject;
        m_Temple.SetActive (false);
    }

    public void PeakInit(List<RankData> PeakData)
    {
        // This is registered first, before reLoad can create rows that take handles from the
        // combiner.
        combiner.AddCompletionCall(() =>
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        });

        mRankData = PeakData;
        InstObject();

        // Null or empty data produces no rows and no head handles, so the widget is revealed and
        // the view is finished here directly. For an empty list, reLoad still runs with a count of
        // zero.
        if (mRankData == null)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        }
        else
        {
            if (mRankData.Count == 0)
            {
                transform.localScale = Vector3.one;
                Facade.getModuleView<RankController, RankView>().Finish();
            }

            mFUIScroll.reLoad(mRankData.Count);
        }
    }

    private void InitItem(params object[] args)
    {
        // An index past the data, for example 5 when there are 5 rows, reveals and finishes the
        // view so the panel does not stay hidden. It then logs and skips the slot.
        int index = (int)args[0];
        if (index >= mRankData.Count)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            Log.error("item错误");
            return;
        }

        RankData item = mRankData[index];
        GameObject obj = InitOneItem(item, index);
        mFUIScroll.nodeList[index] = obj;
    }
    private void UpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankData.Count)
        {
            Log.error("item错误");
            return;
        }

        RankData item = mRankData[index];
        GameObject obj = (GameObject)args[1];
        RankPeakInfo team = null;
        team = obj.GetComponent<RankPeakInfo>();
        team.Init(item, index);

        Transform IconObj = obj.transform.Find("Head");

        obj.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject obj1)
                {
                    team.OnClickIcon(null);
                };

        // The previous row's head is removed before the new one is added, so a reused slot never
        // holds two heads.
        Utils.clearChildImmediate(IconObj);
        CommonUserHead user = GetWidgets<CommonUserHead>(Head,IconObj);
        user.ShowUserHead(new UserInfo(item.userIcon) { C_lv = item.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(item.userIcon.ToString()) }, team.OnClickIcon, combiner.CreateAsyncHandle());
    }
    private GameObject InitOneItem(RankData data,int index)
    {
        GameObject obj = GameObject.Instantiate(m_Temple);
        obj.transform.parent = m_Content.transform;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        // Lets a drag that starts on a row scroll the list.
        obj.GetComponent<UIDragScrollView>().scrollView = m_ContentScroll;
        RankPeakInfo peak = obj.AddComponent<RankPeakInfo>();
        peak.Init(data, index);
        obj.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject obj1)
                {
                    peak.OnClickIcon(null);
                };
        CommonUserHead user = GetWidgets<CommonUserHead>(Head, obj.transform.Find("Head"));
        user.ShowUserHead(new UserInfo(data.userIcon) { C_lv = data.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(data.userIcon.ToString()) }, peak.OnClickIcon , combiner.CreateAsyncHandle());
        return obj;
    }

}
