/*
 * Shows one row of the distance reward list with its target, its awards and its claim state.
 * UpdateItem stores the data, sets the target label, then CheckGet picks one of three states and
 * ShowAwards rebuilds the award icons. CheckGet shows the row as claimed, as claimable when the
 * model's MaxMoveCount has reached the target, or as locked. A click checks the same condition
 * again, requests the award, marks the row claimed, refreshes the parent list and shows the
 * received awards.
 */
using System.Collections.Generic;
using UnityEngine;

public class YarnRankChildMove : BaseViewWidgets {
    
    FUILabel mNum;

    FUIButton mBtn;

    FUILabel mHint;

    UIGrid mGrid;
    GameObject mGet;
    /// <summary>
    /// Set from outside; the claim callback calls its InitShowMove, so it must be assigned before
    /// the button can succeed.
    /// </summary>
    public YarnAwardWidget mParent;
    UIScrollView mScrollRect;
    
    MYDistanceData mData;
    
    protected override void Awake()
    {
        base.Awake();
        mNum = find<FUILabel>(transform, "PointsValue/Num");
        mBtn = find<FUIButton>(transform,"GetReward/BtnGetReward");
        mHint = find<FUILabel>(transform, "GetReward/Label");
        mGrid = find<UIGrid>(transform, "ScrollRect/Offset");
        mScrollRect = find<UIScrollView>(transform, "ScrollRect");
        mGet = transform.Find("hasGet").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = OnClickEvent;
    }

    public void UpdateItem(MYDistanceData data)
    {
        mData = data;
        mNum.text = mData.target.ToString();
        CheckGet();
        ShowAwards();
    }

    void CheckGet()
    {
        if (mData.isGet)
        {
            mGet.SetActive(true);
            mBtn.gameObject.SetActive(false);
            mHint.gameObject.SetActive(false);
        }
        else
        {
            // With MaxMoveCount 120 and a target of 100, the row is claimable; at 80 it shows the
            // locked hint instead.
            if (MissYarnModel.inst.MaxMoveCount >= mData.target && !mData.isGet)
            {
                mGet.SetActive(false);
                mBtn.gameObject.SetActive(true);
                mHint.text = Lang.get("get");
                mHint.effectStyle = UILabel.Effect.Outline;
                mHint.gameObject.SetActive(true);
            }
            else
            {
                mGet.SetActive(false);
                mBtn.gameObject.SetActive(false);
                mHint.text = Lang.get("MissYarn_Hint_29");
                mHint.effectStyle = UILabel.Effect.None;
                mHint.gameObject.SetActive(true);
            }
        }
    }

    void ShowAwards()
    {
        // Old icons are cleared first so that a reused row does not keep the previous data's
        // awards.
        Utils.clearChild(mGrid.transform);
        Transform trans = RootView.ViewInfo.TransfDic["item"];
        for (int i = 0; i < mData.getList.Count; i++)
        {
            CommonItem Item = GetWidgets<CommonItem>(trans,mGrid.transform);
            ItemUtils.LoadAwardItem(Item,mData.getList[i],new GeneralCommonInfo(){C_IsClick = true,C_Scroll = true});
        }
        mGrid.Reposition();
        mScrollRect.ResetPosition();
    }
    
    void OnClickEvent(GameObject go)
    {
        // The state is checked again on click, so nothing is sent for a row that is already
        // claimed or still locked.
        if (MissYarnModel.inst.MaxMoveCount >= mData.target && !mData.isGet)
        {
            MissYarnModel model = MissYarnModel.inst;
            GameNetBase.getNet<MissYarnNet>().GetMoveAward(model.baseActData.id,mData.target,delegate (List<AwardData> list) {
                // The row is marked claimed locally before it is redrawn, so CheckGet then shows
                // the claimed state.
                mData.isGet = true;
                CheckGet();
                mParent.InitShowMove();
                ((MissYarnView) RootView).OpenAwardMessageShow(list);
            });
        }         
    }
}
