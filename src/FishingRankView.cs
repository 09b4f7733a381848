/*
 * A leaderboard popup with two tabs, total (type 1) and luck (type 2), that lists FishingRankInfo
 * rows through a recycling FUIScrollView. InitView or a tab click picks a list from FishingModel,
 * sets type, and reloads the scroll view with that list's row count. The scroll view's Init and
 * UpdateItem events then build or refresh a FIshingRankItem at each index, passing along the
 * current type. The header shows the player's own rank, found by Uid in the current list, and
 * their own total weight or largest fish as read from FishingModel.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishingRankView : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mPrefab;
    private FUIButton mExitBtn;
    //个人排名
    private FUILabel mRankLab;
    //自己钓鱼的数量
    private FUILabel mMyFishCount;
    //标题
    private FUILabel Title;

    private FUIScrollView mFScrollView;
    /// <summary>
    /// The rows for the current tab. Scroll view indices point into this list, so it is replaced
    /// before each reLoad.
    /// </summary>
    private List<FishingRankInfo> mRankInfo;
    //按钮1
    private FUIButton sumBtn;
    //按钮2
    private FUIButton luckBtn;
    //红点显示
    private GameObject sumRed;
    private GameObject luckRed;
    /// <summary>
    /// 1 means the total list and 2 the luck list. The value is passed to every row and also picks
    /// the header format.
    /// </summary>
    private int type;
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform content = mTrans.Find("Content");
        mExitBtn = find<FUIButton>(content, "closeBtn");
        mFScrollView = find<FUIScrollView>(content, "ScrollRect/scroll");
        mRankLab = find<FUILabel>(content, "myRank");
        mMyFishCount = find<FUILabel>(content, "myfishcount");
        mPrefab = content.Find("prefab");
        sumBtn = find<FUIButton>(content, "sumBtn");
        luckBtn = find<FUIButton>(content, "luckBtn");
        sumRed = find(content, "sumBtn/red");
        luckRed = find(content, "luckBtn/red");
        Title = find<FUILabel>(content, "title/Label");
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = (p) => Close();
        sumBtn.OnClickCallback = sumBtnShow;
        luckBtn.OnClickCallback = luckBtnShow;
        GlobalEvent.dispatch(eEventName.EliminateHidePointEffect);
        mFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    /// <summary>
    /// The red child marks the active tab. cleanAll drops the previous tab's rows before reloading
    /// at the new list's count.
    /// </summary>
    void sumBtnShow( GameObject go )
    {
        sumRed.SetActive(true);
        luckRed.SetActive(false);
        type = 1;
        mRankInfo = FishingModel.inst.RankInfos;
        mFScrollView.cleanAll();
        mFScrollView.reLoad(mRankInfo.Count);
        showView(type);
    }

    void luckBtnShow(GameObject go)
    {
        sumRed.SetActive(false);
        luckRed.SetActive(true);
        type = 2;
        mRankInfo = FishingModel.inst.LuckInfos;
        mFScrollView.cleanAll();
        mFScrollView.reLoad(mRankInfo.Count);
        showView(type);
    }

    /// <summary>
    /// The default entry opens on the total tab. Unlike the tab handlers, it calls neither cleanAll
    /// nor the red markers.
    /// </summary>
    public void InitView()
    {
        mRankInfo = FishingModel.inst.RankInfos;
        type = 1;
        mFScrollView.reLoad(mRankInfo.Count);
        showView(type);
    }

    void showView(int type)
    {
        mRankLab.text =  Lang.get("FishQuestion_myRank", GetRank());
        if (type == 1)
        {
            
            Title.text = Lang.get("SumBang");
            mMyFishCount.text = Lang.get("MyFishCountTitle",GetMyfishCount());
        }
        else if( type == 2)
        {
            Title.text = Lang.get("LuckBang");
            mMyFishCount.text = GetMyfishCount();
        }
    }

    /// <summary>
    /// Shows a caller-supplied list and refreshes only the rank header. type, the title and the
    /// own-count label keep their old values.
    /// </summary>
    public void InitView(List<FishingRankInfo> datas)
    {
        mRankInfo = datas;
        mFScrollView.reLoad(mRankInfo.Count);
        mRankLab.text = Lang.get("FishQuestion_myRank", GetRank());
    }

    /// <summary>
    /// Init event: args[0] is the row index, and an index past the list is logged and skipped. A
    /// new row is cloned from the prefab under the scroll view and stored in nodeList at that
    /// index.
    /// </summary>
    void InitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankInfo.Count)
        {
            Log.error("item错误");
            return;
        }

        FIshingRankItem engage=GetWidgets<FIshingRankItem>(mPrefab, mFScrollView.transform);

        engage.gameObject.SetActive(true);
        engage.UpdateRank(mRankInfo[index], type);
        mFScrollView.nodeList[index] = engage.gameObject;
    }

    /// <summary>
    /// Update event: args[1] is an existing row GameObject that is refilled with the data at the
    /// new index instead of being rebuilt.
    /// </summary>
    void UpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankInfo.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject fortress = (GameObject)args[1];
        FIshingRankItem engage = fortress.GetComponent<FIshingRankItem>();
        engage.UpdateRank(mRankInfo[index], type);
    }

    /// <summary>
    /// Searches the current tab's list by the logged-in user's Uid. If there is no entry, a
    /// localized fallback text is used instead of a number.
    /// </summary>
    string GetRank()
    {
        FishingRankInfo myInfo = mRankInfo.Find(k => k.mUID.Equals(UserInfoModel.inst.Uid));
        if (myInfo != null)
            return  myInfo.mRank.ToString();
        return Lang.get("FishQuestion_notOnfishCount");
    }

    /// <summary>
    /// Type 1 returns the total weight, or the not-listed text when it is zero. Any other type
    /// returns the largest fish's name and weight, or a separate fallback text when MaxWeight is
    /// zero.
    /// </summary>
    string GetMyfishCount()
    {
        if (type == 1)
        {
            if (!FishingModel.inst.intergralWeight.Equals(0))
            {
                return FishingModel.inst.intergralWeight.ToString();
            }
            return Lang.get("FishQuestion_notOnfishCount");
        }
        else
        {
            if (!FishingModel.inst.MaxWeight.Equals(0))
            {
                FishingConfig fishConfig = GameConfig.get<FishingConfig>(FishingModel.inst.MaxFishType.ToString());
                return Lang.get("MyFishMaxGetTitle", fishConfig.name, FishingModel.inst.MaxWeight.ToString());
            }

            return Lang.get("MyFishMaxGetTitle_1");
        }
    }

}
