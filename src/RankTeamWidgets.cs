/*
 * Shows the team ranking in a recycling FUIScrollView and hides the widget at near-zero scale
 * until loading completes. TeamInit stores the rows, adds a completion call to the AsyncCombiner
 * and reloads the view with the row count. The view calls InitItem to clone the hidden template
 * for fresh slots and UpdateItem to re-initialise recycled ones. Each user head draws a combiner
 * handle, and the completion call restores scale and finishes RankView. The Head template comes
 * from Init, so Init has to run before TeamInit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Lorbebex;

public class RankTeamWidgets : BaseViewWidgets
{
    private UIScrollView m_ContentScroll;

    private Transform m_Content;
    private GameObject m_Temple;

    private FUIScrollView mFUIScroll;
    private List<RankData> mRankData=new List<RankData>();

    /// <summary>
    /// Hands out one handle per user-head request; its completion call reveals the widget.
    /// </summary>
    AsyncCombiner combiner = new AsyncCombiner();
    private Transform Head;
	
    protected override void Awake ()
    {
        base.Awake ();
        mFUIScroll = transform.Find("Content").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);

        SetManuallyFinish();
        // The widget stays invisible at this scale until a finishing path sets it back to
        // Vector3.one.
        transform.localScale = new Vector3(0.000001f, 0.000001f, 0.000001f);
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

    private void InitItem(params object[] args)
    {
        int index = (int)args[0];
        // An index at or beyond the row count, such as 3 for 3 rows, still reveals and finishes
        // the view so it cannot stay hidden. It then logs and leaves the slot empty.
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
        GameObject obj =(GameObject)args[1];
        RankTeamInfo team = null;
        team = obj.GetComponent<RankTeamInfo>();
        team.Init(item, index);

        Transform IconObj = obj.transform.Find("Head");

        // Clearing the old head first keeps a recycled slot from collecting one head per reuse.
        Utils.clearChildImmediate(IconObj);
        CommonUserHead user = GetWidgets<CommonUserHead>(Head, IconObj);


        obj.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject obj1)
        {
            team.OnClickIcon(null);
        };
        user.ShowUserHead(new UserInfo(item.userIcon) { C_lv = item.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(item.userIcon.ToString()) }, team.OnClickIcon, combiner.CreateAsyncHandle());
    }
    private GameObject InitOneItem(RankData data,int index)
    {
        GameObject obj = GameObject.Instantiate(m_Temple);
        obj.transform.parent = m_Content.transform;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        // Drags on a row scroll the list.
        obj.GetComponent<UIDragScrollView>().scrollView = m_ContentScroll;
        RankTeamInfo team = obj.AddComponent<RankTeamInfo>();
        team.Init(data, index);
        obj.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject obj1)
                {
                    team.OnClickIcon(null);
                };
        CommonUserHead user = GetWidgets<CommonUserHead>(Head, obj.transform.Find("Head"));
        user.ShowUserHead(new UserInfo(data.userIcon) { C_lv = data.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(data.userIcon.ToString()) }, team.OnClickIcon, combiner.CreateAsyncHandle());
        return obj;
    }

	public void TeamInit (List<RankData> teamData)
    {
        // This is added before reLoad so it is in place before any row takes a handle.
        combiner.AddCompletionCall(() => 
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        });
        mRankData = teamData;
        InstObject ();


        // With null or empty data no heads are requested, so the view is revealed and finished
        // here. An empty list still calls reLoad with zero.
        if (mRankData==null)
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
}
