/*
 * Hosts a Klotski level in play. On start it wires its buttons, listens for game-over,
 * one-key-pass and step events, and builds one KlotskiFightItemView per item in the model's
 * current map. The items report progress back through global events: KlotskiGameOver carries 1 to
 * open the win view, 0 to show the warning panel and 2 to close. A delay timer sets the model's
 * IsTwelve flag, which the items check while dragging, and destruction clears it again.
 */
#region using

using UnityEngine;

#endregion

public class KlotskiFightView : BaseViewWidgets
{
    #region 变量
    private Transform mContent;

    private Transform mItemsRoot;
    /// <summary>
    /// Template objects for horizontal and vertical blocks; each item view is created from one of
    /// them under mItemsRoot.
    /// </summary>
    private GameObject mItemH;
    private GameObject mItemV;

    private FUIButton mCloseBtn;
    private FUIButton mHelpBtn;

    private FUILabel mStepsLabel;
    private FUILabel mStepDesc;
    private FUILabel mLevelLabel;
    private FUILabel mLevelDesc;

    private GameObject mOnekeyPassRoot;
    private FUIButton mOneKeyPassBtn;
    private FUILabel mOneKeyPassLabel;
    private FUILabel mOneKeyPassCost;

    private FUILabel mLevel;

    private GameObject mWarningRoot;
    private FUILabel mWarningTips;
    private FUIButton mWarningBtn;
    private FUILabel mWarningLabel;
    private FUILabel mWarningTittle;

    private KlotskiModel mModel;
    #endregion

    #region 重写
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");

        mItemsRoot = mContent.Find("root");
        mItemH = mContent.Find("itemRoot/itemH").gameObject;
        mItemV = mContent.Find("itemRoot/itemV").gameObject;

        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();

        mStepsLabel = mContent.Find("recordBg/stepsDesc/step").GetComponent<FUILabel>();
        mStepDesc = mContent.Find("recordBg/stepsDesc").GetComponent<FUILabel>();
        mLevelLabel = mContent.Find("recordBg/levelDesc/step").GetComponent<FUILabel>();
        mLevelDesc = mContent.Find("recordBg/levelDesc").GetComponent<FUILabel>();

        mOnekeyPassRoot = mContent.Find("oneKeyPassRoot").gameObject;
        mOneKeyPassBtn = mContent.Find("oneKeyPassRoot/oneKeyPassBtn").GetComponent<FUIButton>();
        mOneKeyPassLabel = mContent.Find("oneKeyPassRoot/oneKeyPassBtn/label").GetComponent<FUILabel>();
        mOneKeyPassCost = mContent.Find("oneKeyPassRoot/rmb/label").GetComponent<FUILabel>();

        mLevel = mContent.Find("level").GetComponent<FUILabel>();

        mWarningRoot = mContent.Find("warningTipRoot").gameObject;
        mWarningTips = mWarningRoot.transform.Find("tips").GetComponent<FUILabel>();
        mWarningBtn = mWarningRoot.transform.Find("sureBtn").GetComponent<FUIButton>();
        mWarningLabel = mWarningBtn.transform.Find("label").GetComponent<FUILabel>();
        mWarningTittle = mWarningRoot.transform.Find("tittle").GetComponent<FUILabel>();

        mModel = KlotskiModel.inst;
    }
    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = OnCloseClick;
        mOneKeyPassBtn.OnClickCallback = OnOneKeyPassClick;
        mHelpBtn.OnClickCallback = OnHelpBtnClick;
        mWarningBtn.OnClickCallback = OnWarningSureBtnClick;

        // The delay comes from GameUtils.GetNextDaySeconds(24). When it ends, IsTwelve is set, and
        // any block being dragged then shows the over-day message.
        long sceondTime = GameUtils.GetNextDaySeconds(24);
        DelayRun(sceondTime, () =>
            {
                OnTimeToTwelve();
            });

        // These listeners are how item views reach this view, since the items hold no reference to
        // it.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.KlotskiGameOver, OnGameOver);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.KlotskiOneKeyPassTip, OnShowOneKeyPass);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.KlotskiStepsChange, OnStepChange);

        InitData();
        BaseView.LockUI(this + " -> Start", false);
    }
    #endregion

    #region 方法
    /// <summary>
    /// Shows the one-key-pass panel right away if the saved step count has already reached
    /// passSteps. This covers a level reopened after the tip event was raised earlier.
    /// </summary>
    public void InitData()
    {
        if (mModel.CurMapData.con.passSteps <= mModel.CurSteps)
            mOnekeyPassRoot.SetActive(true);
        else
            mOnekeyPassRoot.SetActive(false);

        mStepDesc.setText(Lang.get("Klotski_curSteps"));
        // CurLevel counts from zero, so level 0 is shown as 1.
        mLevel.setText(Lang.get("Klotski_levelCount",GameUtils.NumConvertChinese(mModel.CurLevel + 1)));
        mOneKeyPassLabel.setText(Lang.get("Klotski_oneKeyPass"));
        mOneKeyPassCost.setText(mModel.CurMapData.con.costOfPass.ToString());
        mLevelDesc.setText(Lang.get("Klotski_curLevel"));
        // The level text from mLevel is copied into the record label, so both show the same
        // string.
        mLevelLabel.setText(mLevel.text);
        mStepsLabel.setText(mModel.CurAllSteps.ToString());

        InitAllItem();
    }
    /// <summary>
    /// Hands null to the root KlotskiView's InitData before this widget closes. The warning button
    /// and game-over state 2 close through the same steps.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        ((KlotskiView)RootView).InitData(null);
        Close();
    }
    void OnHelpBtnClick(GameObject go)
    {
    }
    void OnWarningSureBtnClick(GameObject go)
    {
        ((KlotskiView)RootView).InitData(null);
        Close();
    }
    void OnOneKeyPassClick(GameObject go)
    {
        // Locks the UI while the widget loads. The lock is released in the load callback under the
        // same key string, and the key must match for the release to pair with this lock.
        BaseView.LockUI(this + " -> OnOneKeyPassClick", true);
        RootView.GetWidgets<KlotskiOneKeyPassView>("KlotskiView/KlotskiOneKeyPassView", (view) =>
        {
            view.ParentView = this;
            BaseView.LockUI(this + " -> OnOneKeyPassClick", false);
        }, mContent, false); ;
    }
    /// <summary>
    /// Removes every existing child under mItemsRoot first, so calling this again rebuilds the
    /// board instead of stacking duplicate blocks.
    /// </summary>
    void InitAllItem()
    {
        Utils.clearChild(mItemsRoot);

        int count = mModel.CurMapData.itemList.Count;
        for (int i = 0; i < count; i++)
        {
            InitOneItem(mModel.CurMapData.itemList[i]);
        }
    }
    void InitOneItem(KlotskiItemData data)
    {
        KlotskiFightItemView view = null;
        if (data.con.directionType == KlotskiDirType.horizontal)
        {
            // The prefab is chosen by the item's direction type, horizontal or vertical.
            view = GetWidgets<KlotskiFightItemView>(mItemH.transform, mItemsRoot);
        }
        else if (data.con.directionType == KlotskiDirType.vertically)
        {
            view = GetWidgets<KlotskiFightItemView>(mItemV.transform, mItemsRoot);
        }

        view.SetData(data);
    }
    #endregion

    #region 消息
    /// <summary>
    /// args[0] must be an int: 1 opens the win view, 0 shows the warning panel with tips from
    /// KlotskiConfig "1", 2 closes the view, and any other value does nothing.
    /// </summary>
    void OnGameOver(params object[] args)
    {
        int state = (int)args[0];
        if (state == 1)
        {
            BaseView.LockUI(this + " -> OnGameOver", true);
            RootView.GetWidgets<KlotskiWinView>("KlotskiView/KlotskiWinView", (view) =>
            {
                view.ParentView = this;
                BaseView.LockUI(this + " -> OnGameOver", false);
            }, mContent, false); ;
        }
        else if(state == 0)
        {
            mWarningRoot.SetActive(true);
            mWarningLabel.setText(Lang.get("Klotski_sure"));
            mWarningTittle.setText(Lang.get("Ocean_warningTittle"));
            KlotskiConfig con = GameConfig.get<KlotskiConfig>("1");
            if (null != con)
                mWarningTips.setText(con.warningTips);
        }
        else if(state == 2)
        {
            OnCloseClick(null);
        }
    }
    void OnShowOneKeyPass(params object[] args)
    {
        mOnekeyPassRoot.SetActive(true);
    }
    /// <summary>
    /// Shows CurAllSteps, not CurSteps, then forwards the change as KlotskiAllStepsChange.
    /// </summary>
    void OnStepChange(params object[] args)
    {
        mStepsLabel.setText(mModel.CurAllSteps.ToString());
        GlobalEvent.dispatch(eEventName.KlotskiAllStepsChange); 
    }
    void OnTimeToTwelve(params object[] args)
    {
        mModel.IsTwelve = true;
    }
    #endregion

    #region 一些方法
    /// <summary>
    /// Clears IsTwelve so the flag does not carry over into the next time the view is opened.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        mModel.IsTwelve = false;
    }
    #endregion
}
