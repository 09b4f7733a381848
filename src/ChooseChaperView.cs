/*
 * Shows a chapter picker in a recycling FUIScrollView. LoadChapers places the panel near a target,
 * picks a starting index, stores the data and close callback, and reloads the scroll view. The
 * view then raises Init and UpdateItem events, which create or refill item objects through
 * LoadChaper. Open chapters show stars and move the parent LevelView, and locked ones are greyed
 * and show a reason. Clicking the mask or an open chapter runs the close callback, then closes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ChooseChaperView : BaseViewWidgets {
    Transform mContent;
    FUIScrollView mFuiScrollView;
    GameObject mMask;
    GameObject mChaperItem;
    FUILabel star;
    LevelView mLevelView;
    
    List<ChapterData> mChapersDatas;
    CallBack mCloseCall;
    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        mFuiScrollView = find<FUIScrollView>(mContent, "Chapers");
        mChaperItem = mContent.Find("ChaperItem").gameObject;
        mMask = transform.Find("Mask").gameObject;
        // This cast throws InvalidCastException if the parent view is not a LevelView.
        mLevelView = (LevelView)ParentView;
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(mMask).onClick = (GameObject go) => 
        {
            CloseBtn();
        };
    }

    void CloseBtn() 
    {
        if (mCloseCall != null)
            mCloseCall();
        Close();
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
    }

    /// <summary>
    /// args[0] is the node slot and args[1] the data index. Nodes whose index is past the end of
    /// the data are created but not activated or filled here.
    /// </summary>
    void InitFuiScrollView(params object[] args)
    {
        int centerIndex = (int)args[0];
        int endIndex = (int)args[1];
        GameObject go = NGUITools.AddChild(mFuiScrollView.gameObject, mChaperItem);
        mFuiScrollView.nodeList[centerIndex] = go;
        if (endIndex < mChapersDatas.Count) 
        {
            go.SetActive(true);
            ChapterData chapter = mChapersDatas[endIndex];
            LoadChaper(go, chapter);
        }
    }

    /// <summary>
    /// Refills a recycled node: args[0] indexes the chapter data, args[1] is the node object.
    /// </summary>
    void UpdateFuiScrollView(params object[] args)
    {
        int centerIndex = (int)args[0];
        GameObject go = (GameObject)args[1];
        go.SetActive(true);
        ChapterData chapter = mChapersDatas[centerIndex];
        LoadChaper(go, chapter);
    }

    public void LoadChapers(Transform target,List<ChapterData> datas,CallBack closeCall)
    {
        mContent.position = target.position;
        // Matches the target's world position, then shifts 147 units left and 104 down in local
        // space.
        mContent.localPosition = new Vector3(mContent.localPosition.x - 147, mContent.localPosition.y - 104, mContent.localPosition.z);
        // With 10 chapters, index 0 gives -1, index 1 gives 0, index 5 gives 3, and index 8 gives
        // 6.
        int showIndex = LevelModel.inst.CurrentChapterData.BaseData.index;
        if (showIndex < 2)
            showIndex--;
        else if (showIndex > datas.Count - 3)
            showIndex = datas.Count - 4;
        else
            showIndex -= 2;
        mChapersDatas = datas;
        mCloseCall = closeCall;
        mFuiScrollView.reLoad(datas.Count,showIndex);
    }

    void LoadChaper(GameObject go,ChapterData chapter)
    {
        FUIButton fbutton = go.GetComponent<FUIButton>();
        FUITexture fText = go.GetComponent<FUITexture>();
        FUILabel fStar = find<FUILabel>(go, "star");
        FUILabel fName = find<FUILabel>(go, "Name");
        fText.load(chapter.BaseData.icon);
        fName.setText(chapter.Name);
        string msg = string.Empty;
        // The reason text returned in msg is captured for the locked chapter's tap tip.
        if (!LevelModel.inst.CheckChaperOpen(chapter.Id,out msg))
        {
            fStar.gameObject.SetActive(false);
            fbutton.SetBttonDisableState(UIButtonColor.State.Disabled);
            fText.SetGray(true);
            fbutton.OnClickCallback = (GameObject go2) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,msg);
            };
        }
        else 
        {
            fStar.gameObject.SetActive(true);
            int haveStar = LevelModel.inst.GetChapterGainTotalStar(chapter.Id);
            int maxStar = LevelModel.inst.GetChapterMaxTotalStar(chapter.Id);
            fStar.text = haveStar + "/" + maxStar;
            fbutton.SetBttonDisableState(UIButtonColor.State.Normal);
            fText.SetGray(false);
            // CloseBtn runs the close callback and closes before the parent LevelView moves to the
            // chosen chapter.
            fbutton.OnClickCallback = (GameObject go2) =>
            {
                Log.l("就是打");
                CloseBtn();
                mLevelView.MoveToChaper(chapter);
            };
        }
    }
}
