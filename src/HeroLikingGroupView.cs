/*
 * Shows every liking group as a HeroLikingGroupItem and displays the combined liking coefficient
 * of all owned heroes. OnRefresh rebuilds the list each time it is called, and the close button
 * closes the view.
 */
using UnityEngine;

public class HeroLikingGroupView : BaseViewWidgets
{
    private Transform mTrans;
    private FUIButton mBtnClose;
    private FUILabel mNum;
    private UIGrid mGrid;
    private Transform mItemTemp;

    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;

        string contentPath = "Content" + "/";

        mBtnClose = Utils.FindObj<FUIButton>(mTrans, contentPath + "BtnClose");
        mNum = Utils.FindObj<FUILabel>(mTrans, contentPath + "Top/Num");
        mGrid = Utils.FindObj<UIGrid>(mTrans, contentPath + "Scroll View/Grid");
        mItemTemp = ViewInfo.TransfDic["item"];
    }

    protected override void Start()
    {
        base.Start();
        mBtnClose.OnClickCallback = OnBtnCloseClick;
    }

    public void OnRefresh(string roleSid)
    {
        // The total is 0 while the liking feature is not open.
        mNum.text = HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString();
        Utils.clearChild(mGrid.transform);

        // Groups follow the order of the model's LikingGroupIds. One item is created from the
        // "item" template per id, and each item then fills its own heads.
        int mlen = HeroLikingModel.Inst.LikingGroupIds.Count;
        for (int i = 0; i < mlen; i++)
        {
            LikingConfig cfg = GameConfig.get<LikingConfig>(HeroLikingModel.Inst.LikingGroupIds[i]);

            HeroLikingGroupItem groupItem = GetWidgets<HeroLikingGroupItem>(mItemTemp, mGrid.transform);
            groupItem.OnRefresh(cfg.id);
        }

        mGrid.repositionNow = true;
    }

    private void OnBtnCloseClick(GameObject obj)
    {
        Close();
    }
}
