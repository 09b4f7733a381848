/*
 * Shows a two-tab reward window whose real and weekly panels each build their content view from a
 * prefab the first time they open and keep it afterwards. SetData chooses the tab shown first. A
 * tab click swaps the highlight through ChangeBtnState, then its handler shows its panel and
 * records it in mLaseShowPanel.
 */
using UnityEngine;

public class GalaxyRankAwardView : BaseViewWidgets
{
    Transform mTrans;

    Transform mContent;
    FUIButton mRealRankAwardBtn;
    FUILabel mRealRankNormalLabel;
    FUILabel mRealRankSelectLabel;

    FUIButton mWeekRankAwardBtn;
    FUILabel mWeekRankNormalLabel;
    FUILabel mWeekRankSelectLabel;

    FUIButton mCloseBtn;

    GameObject mRealPanel;
    GameObject mWeekPanel;

    FUILabel mTittle;

    Transform mLastSelectTab;
    GameObject mLaseShowPanel;
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mContent = mTrans.Find("Content");
        mRealRankAwardBtn = mContent.Find("tab/realRankAward").GetComponent<FUIButton>();
        mRealRankNormalLabel = mContent.Find("tab/realRankAward/normalBg/label").GetComponent<FUILabel>();
        mRealRankSelectLabel = mContent.Find("tab/realRankAward/selectBg/label").GetComponent<FUILabel>();
        mWeekRankAwardBtn = mContent.Find("tab/weekRankAward").GetComponent<FUIButton>();
        mWeekRankNormalLabel = mContent.Find("tab/weekRankAward/normalBg/label").GetComponent<FUILabel>();
        mWeekRankSelectLabel = mContent.Find("tab/weekRankAward/selectBg/label").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mRealPanel = mContent.Find("realPanel").gameObject;
        mWeekPanel = mContent.Find("weekPanel").gameObject;
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
    }
    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = delegate(GameObject go) { Close(); };
        mRealRankAwardBtn.OnClickCallback = OnRealClick;
        mWeekRankAwardBtn.OnClickCallback = OnWeekClick;

        string tittle = Lang.get("galaxtRealRankAwardTittle");
        mRealRankNormalLabel.setText(tittle);
        mRealRankSelectLabel.setText(tittle);
        tittle = Lang.get("galaxtWeekRankAwardTittle");
        mWeekRankNormalLabel.setText(tittle);
        mWeekRankSelectLabel.setText(tittle);
    }

    /// <summary>
    /// Only realRank and weekRank select a tab; any other value leaves both tabs unselected.
    /// </summary>
    public void SetData(GalaxyRankAwardType _type)
    {
        if (_type == GalaxyRankAwardType.realRank)
            OnRealClick(mRealRankAwardBtn.gameObject);
        else if (_type == GalaxyRankAwardType.weekRank)
            OnWeekClick(mWeekRankAwardBtn.gameObject);
    }

    void OnRealClick(GameObject go)
    {
        // A click on the already selected tab returns here, leaving panel and title unchanged.
        if (!ChangeBtnState(go.transform))
            return;
        mTittle.setText(Lang.get("galaxtRealRankAwardTittle"));
        mRealPanel.gameObject.SetActive(true);
        // The content view is created only while the panel is empty, so switching tabs back and
        // forth reuses it.
        if (mRealPanel.transform.childCount == 0)
        {
            GetWidgets<GalaxyRealRankAwardView>(RootView.ViewInfo.DicGet("GalaxyRealRankAwardView"), mRealPanel.transform);
        }
        if (mLaseShowPanel != null)
            mLaseShowPanel.SetActive(false);
        // Recording the panel here lets the next tab switch hide it, since ChangeBtnState in this
        // class stores no panel.
        mLaseShowPanel = mRealPanel;
    }
    void OnWeekClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform))
            return;

        mTittle.setText(Lang.get("galaxtWeekRankAwardTittle"));
        mWeekPanel.SetActive(true);
        if (mWeekPanel.transform.childCount == 0)
        {
            GetWidgets<GalaxyWeekRankAwardView>(RootView.ViewInfo.DicGet("GalaxyWeekRankAwardView"), mWeekPanel.transform);
        }
        if (mLaseShowPanel != null)
            mLaseShowPanel.SetActive(false);
        mLaseShowPanel = mWeekPanel;
    }
    /// <summary>
    /// Swaps normal and selected backgrounds between go and the previous tab and hides the previous
    /// panel; returns false with no change when go is already selected.
    /// </summary>
    bool ChangeBtnState(Transform go)
    {
        if (mLastSelectTab != null && mLastSelectTab == go)
            return false;
        go.Find("normalBg").gameObject.SetActive(false);
        go.Find("selectBg").gameObject.SetActive(true);
        if (mLastSelectTab != null)
        {
            mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
            mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
        }
        if (mLaseShowPanel != null)
            mLaseShowPanel.SetActive(false);
        mLastSelectTab = go;
        return true;
    }
}
