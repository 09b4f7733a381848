/*
 * KlotskiWinView shows the result of a finished level: the step count and the award items from
 * KlotskiModel.inst. The next button either reinitialises the parent fight view or, when every
 * level is passed, refreshes the root view and closes the fight view; after either, it closes
 * itself.
 */
using UnityEngine;

public class KlotskiWinView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mSteps;
    private FUILabel mStepDesc;
    private UIGrid mGrid;
    private FUIButton mNextBtn;
   
    private KlotskiModel mModel = KlotskiModel.inst;
    private Transform mCommonItem;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mSteps = mContent.Find("steps").GetComponent<FUILabel>();
        mGrid = mContent.Find("award").GetComponent<UIGrid>();
        mNextBtn = mContent.Find("nextBtn").GetComponent<FUIButton>();
        mStepDesc = mContent.Find("stepsDesc").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        mNextBtn.OnClickCallback = OnNextClick;
        mStepDesc.setText(Lang.get("Klotski_allSteps"));
        mSteps.setText(mModel.LastSteps.ToString());
        InitAward();
    }

    private void OnNextClick(GameObject go)
    {
        // The casts assume the parent view is a KlotskiFightView and the root view is a
        // KlotskiView; any other type throws an InvalidCastException.
        if (!mModel.IsAllPass)
        {
            ((KlotskiFightView)ParentView).InitData();
        }
        else
        {
            ((KlotskiView)RootView).InitData();
            ((KlotskiFightView)ParentView).Close();
        }
        Close();
    }

    private void InitAward()
    {
        // The item template comes from the root view's transform dictionary; each award spawns one
        // copy under the grid.
        mCommonItem = RootView.ViewInfo.TransfDic["CommonItem"];
        int nCount = mModel.FightAwardList.Count;
        for (int i = 0; i < nCount; i++)
        {
            InitstanceObj(mModel.FightAwardList[i]);
        }
        // AddAwards is called once, with the whole list, after the item widgets are created.
        ItemUtils.AddAwards(mModel.FightAwardList, null);
    }

    private void InitstanceObj(AwardData award)
    {
        CommonItem CommonItem = GetWidgets<CommonItem>(mCommonItem,mGrid.transform);
        ItemUtils.LoadAwardItem(CommonItem, award, new GeneralCommonInfo() { C_IsClick = true, C_ShowTips = true }, (obj, cinfo) =>
        {
            // The grid is repositioned as each item finishes loading, so the layout catches up
            // with items that load late.
            mGrid.Reposition();
        });
    }
}
