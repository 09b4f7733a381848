/*
 * Drives a small box lottery panel whose data and rules come from a subclass. Init binds child
 * nodes and templates, Start wires the three buttons and pulls mData from GetLotteryData, and
 * OnShow fills labels, the box count and award slots from that data. While mIsStart is set, Update
 * steps a highlight around eight slots and counts each landing on the 1-based BoxTruelyId slot; on
 * the fifth landing it stops and ShowAward opens the award view for that slot.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CommonSmallLottery : BaseViewWidgets
{
    #region 状态定义

    /// <summary>
    /// 1-based slot index of the highlight, cycling 1 to 8; ChangeItemState maps it to child index
    /// minus one.
    /// </summary>
    public int mCurIndex = 1;
    public float mDeltaTime = 0f;
    /// <summary>
    /// Seconds between steps; Update adds mTime2 to it on each step once the target has been passed
    /// four times, so the spin slows down.
    /// </summary>
    public float mCurTime;
    public bool mIsStart = false;
    /// <summary>
    /// Close and begin clicks are ignored while this is false or while a spin runs; ShowAward sets
    /// it back to true.
    /// </summary>
    public bool mIsCanClick = true;
    /// <summary>
    /// Number of times the highlight has landed on the target slot; four starts the slowdown, five
    /// ends the spin.
    /// </summary>
    public int mPassItemCount = 0;

    #endregion

    #region UI绑定

    public const string PREFAB_PATH = "Common/CommonSmallLottery";

    public Transform mContent;
    public Transform mUserTittleRoot;
    public FUIButton mHelpBtn;
    public FUIButton mCloseBtn;

    public FUILabel mHasBoxCount;
    public FUILabel mBoxCount;
    public FUIButton mBeginBtn;
    public FUILabel mBegionLabel;

    public Transform mItemRoot;
    public Transform mCommonItem;
    public Transform mRuleView;

    public Transform mLastSelect;

    #endregion

    #region 常量定义

    public const float mTime1 = 0.05f;
    /// <summary>
    /// Added to mCurTime on every step from the fourth pass on, so each later step waits 0.03 s
    /// longer than the one before.
    /// </summary>
    public const float mTime2 = 0.03f;

    #endregion


    #region 虚函数
    /// <summary>
    /// 获取玩法数据
    /// </summary>
    /// <returns></returns>
    public abstract SmallLotteryData GetLotteryData();

    /// <summary>
    /// 获取玩法规则
    /// </summary>
    /// <returns></returns>
    public abstract Dictionary<string, ConfigData> GetRuleConfig();

    #endregion

    public SmallLotteryData mData;

    public override void Init()
    {
        base.Init();

        mContent = transform.Find("Content");
        mUserTittleRoot = mContent.Find("userTittle");
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mHasBoxCount = mContent.Find("hasBoxCount").GetComponent<FUILabel>();
        mBoxCount = mContent.Find("hasBoxCount/count").GetComponent<FUILabel>();
        mBeginBtn = mContent.Find("beginBtn").GetComponent<FUIButton>();
        mBegionLabel = mBeginBtn.GetComponent<FUILabel>();
        mItemRoot = mContent.Find("itemRoot");
        // Rule and Item are templates looked up in the view info, not children of this transform;
        // GetWidgets instantiates them later.
        mRuleView = ViewInfo.DicGet("Rule");
        mCommonItem = ViewInfo.DicGet("Item");
        CloseCallBack = OnCloseClick;

    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
        mHelpBtn.OnClickCallback = OnHelpClick;
        mBeginBtn.OnClickCallback = OnBeginClick;
        mData = GetLotteryData();
    }

    protected override void OnShow()
    {
        base.OnShow();
        InitLabel();
        InitData();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitData()
    {
        mBoxCount.setText(mData.BoxCount.ToString());
        InitAwards();
        mCurIndex = 1;
    }

    /// <summary>
    /// 初始化奖励数据
    /// </summary>
    private void InitAwards()
    {
        var count = mData.BoxAwardList.Count;
        // When there are more awards than slot children, no slot is filled at all rather than
        // filling only some of them.
        if (count > mItemRoot.childCount)
        {
            return;
        }
        InitAwardItem(mData.BoxAwardList);
    }

    private void InitAwardItem(List<CommonSmallLotteryConfig> award)
    {
        for (var i = 0; i < award.Count; i++)
        {
            var reward = award[i];
            // Award i goes into child i, so award order matches the 1-based slot index used by
            // Update and ShowAward; only the first entry of each award is shown.
            var item = GetWidgets<CommonItem>(mCommonItem, mItemRoot.GetChild(i));
            ItemUtils.LoadCircleAwardItem(item, reward.award[0], new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true });
        }
    }

    protected override void Update()
    {
        base.Update();

        if (!mIsStart)
        {
            return;
        }

        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= mCurTime)
        {
            mCurIndex++;
            // Wraps after slot 8: 7, 8, 1, 2.
            if (mCurIndex > 8)
            {
                mCurIndex = 1;
            }
            if(mCurIndex == mData.BoxTruelyId)
            {
                mPassItemCount++;
            }
            //经过目标道具4次后 逐渐变慢
            if (mPassItemCount >= 4)
            {
                mCurTime += mTime2;
            }
            ChangeItemState(mCurIndex);
            mDeltaTime = 0;
            // Checked after ChangeItemState so the final highlight rests on the target slot before
            // the spin stops.
            if (mPassItemCount >= 5)
            {
                mIsStart = false;
                ShowAward();
            }
        }
    }

    /// <summary>
    /// 显示标签数据
    /// </summary>
    public virtual void InitLabel()
    {
        mBegionLabel.setText(Lang.get("HonourWar_boxStart"));
        mHasBoxCount.setText(Lang.get("Have"));
    }


    /// <summary>
    /// 关闭事件
    /// </summary>
    /// <param name="go"></param>
    public virtual void OnCloseClick(GameObject go)
    {
        if(mIsStart || !mIsCanClick)
        {
            return;
        }
        Close();
    }

    /// <summary>
    /// 打开规则提示
    /// </summary>
    /// <param name="go"></param>
    public virtual void OnHelpClick(GameObject go)
    {
        // The rule widget is built first; it only gets data when the subclass returns a non-null
        // rule config.
        var ruleView = GetWidgets<CommonRuleWidget>(mRuleView, mContent);
        var dicRuleConfig = GetRuleConfig();
        if (dicRuleConfig == null)
        {
            return;
        }
        ruleView.SetData(dicRuleConfig);
    }

    /// <summary>
    /// 开始抽奖点击
    /// </summary>
    /// <param name="go"></param>
    public virtual void OnBeginClick(GameObject go)
    {
        if(mIsStart || !mIsCanClick)
        {
            return;
        }
        if (mData.BoxCount <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips11"));
        }
    }

    /// <summary>
    /// 显示奖励
    /// </summary>
    private void ShowAward()
    {
        // Waits 0.3 s after the spin stops, then takes the award from BoxAwardList at BoxTruelyId
        // minus one, e.g. id 3 reads entry 2, and re-enables clicks.
        DelayRun(0.3f, () =>
        {
            var awardView = RootView.GetWidgets<CommonGetAwardView>(
                RootView.ViewInfo.DicGet("CommonGetAwardView"), mContent);
            var config = mData.BoxAwardList[mData.BoxTruelyId - 1];
            awardView.ShowAwards(config.award);
            mIsCanClick = true;
        });
    }

    /// <summary>
    /// 改变选中状态
    /// </summary>
    /// <param name="index">宝箱选中id</param>
    public void ChangeItemState(int index)
    {
        // Turns on the new slot's select marker, then switches off the previous one and remembers
        // the new slot.
        var item = mItemRoot.GetChild(index - 1);
        item.Find("select").gameObject.SetActive(true);
        if (mLastSelect != null) mLastSelect.Find("select").gameObject.SetActive(false);
        mLastSelect = item;
    }
}
