/*
 * Shows the rewards of a maze sweep and offers reset or continue. SetData stores the awards and
 * the maze type config and fills the view at once, so Awake must have resolved the children first.
 * Reset makes the model's current maze the one for the given config before asking MazeView to
 * reset it. Continue calls MazeView.OnSweepContinue.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 迷宫扫荡界面
/// </summary>
public class MazeSweepView : BaseViewWidgets{
    // 容器
    private Transform mContent;
    private Transform mEffectRoot;
    /// <summary>
    /// 奖励提示
    /// </summary>
    private FUILabel mAwardTips;
    /// <summary>
    /// 奖励网格
    /// </summary>
    private UIGrid mAwardGrid;
    /// <summary>
    /// 重置按钮
    /// </summary>
    private FUIButton mResetBtn;
    private FUILabel mResetLabel;
    /// <summary>
    /// 继续按钮
    /// </summary>
    private FUIButton mContinueBtn;

    /// <summary>
    /// 单个道具
    /// </summary>
    private Transform mCommonItem;
    /// <summary>
    /// 数据
    /// </summary>
    private List<AwardData> mData = new List<AwardData>();

    private MazeTypeConfig mCon;
    protected override void Awake() {
        base.Awake();
        mContent = transform.Find("Content");
        mEffectRoot = mContent.Find("effectRoot");
        mAwardTips = mContent.Find("award/tips").GetComponent<FUILabel>();
        mAwardGrid = mContent.Find("award/scroll/grid").GetComponent<UIGrid>();
        mResetBtn = mContent.Find("resetBtn").GetComponent<FUIButton>();
        mResetLabel = mContent.Find("resetBtn/label").GetComponent<FUILabel>();
        mContinueBtn = mContent.Find("continueBtn").GetComponent<FUIButton>();
    }

    protected override void Start() {
        base.Start();
        mResetBtn.OnClickCallback = OnResetClick;
        mContinueBtn.OnClickCallback = OnContinueClick;
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(List<AwardData> data, MazeTypeConfig con) {
        // The list is kept by reference, not copied.
        this.mData = data;
        mCon = con;
        InitData();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData() {
        mResetLabel.setText(Lang.get("MazeView_tips14"));
        mAwardTips.setText(Lang.get("Maze_sweepTips1"));
        // The item template is looked up here, so it is only available once InitData has run.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");

        // Loads the victory effect under effectRoot. Once loaded, its panel depth is set to 610; a
        // null result is ignored.
        Loader.getUIEffect("RoleUpStage/Victory", mEffectRoot, (obj) =>
        {
            if (obj != null)
            {
                obj.transform.Find("Victory(Clone)/GameObject").GetComponent<UIPanel>().depth = 610;
            }
        });

        InitAward();
    }

    /// <summary>
    /// 初始化奖励
    /// </summary>
    private void InitAward() {
        int length = mData.Count;
        Transform parent = mAwardGrid.transform;
        for (int i = 0; i < length; i++) {
            // Adds one CommonItem per award under the grid. Each item's load callback repositions
            // the grid, so the layout settles after the last item loads.
            CommonItem go = GetWidgets<CommonItem>(mCommonItem, parent);
            ItemUtils.LoadAwardItem(go, mData[i], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_ShowTips = true },
                (GameObject obj, CommonInfo info) => {
                    mAwardGrid.Reposition();
                });
        }
        // Called after the items are built, with the same award list and null as the second
        // argument.
        ItemUtils.AddAwards(mData, null);
    }

    /// <summary>
    /// 重置挑战
    /// </summary>
    /// <param name="go"></param>
    private void OnResetClick(GameObject go) {
        // When the config's SID differs from the current maze, the model's current maze is
        // switched to today's info for that SID. If there is none, TryGetValue leaves curBInfo
        // null, and that null is stored.
        if (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid != mCon.SID) {
            MazeBaseInfo curBInfo;
            MazeModel.s_instance.m_TodayMazeInfoDic.TryGetValue(mCon.SID,out curBInfo);
            MazeModel.s_instance.m_CurrentMazeBaseInfo = curBInfo;
        }
        // MazeView is fetched through Facade and given the config SID, with null as the first
        // argument.
        Facade.getModuleView<MazeController, MazeView>().OnResetBtn(null, mCon.SID);
    }


    /// <summary>
    /// 继续挑战
    /// </summary>
    /// <param name="go"></param>
    private void OnContinueClick(GameObject go) {
        var view = Facade.getModuleView<MazeController, MazeView>();
        // Does nothing when no MazeView is available.
        if (view != null) view.OnSweepContinue();
    }
}
