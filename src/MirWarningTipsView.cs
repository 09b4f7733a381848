/*
 * Shows a warning popup whose title, text and button label come from Lang keys, and closes it when
 * the button is clicked. Awake looks up the widgets, and Start sets the text and the click
 * handler.
 */
using UnityEngine;

public class MirWarningTipsView : BaseViewWidgets
{
    Transform mContent;
    FUILabel mTittle;
    FUILabel mDesc;
    FUILabel mBtnLabel;
    FUIButton mSureBtn;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittle").GetComponent<FUILabel>();
        mDesc = mContent.Find("desc").GetComponent<FUILabel>();
        mBtnLabel = mContent.Find("sureBtn/label").GetComponent<FUILabel>();
        mSureBtn = mContent.Find("sureBtn").GetComponent<FUIButton>();
    }


    protected override void Start()
    {
        base.Start();
        mSureBtn.OnClickCallback = OnSureClick;
        InitData();
    }

    void InitData()
    {
        mTittle.setText(Lang.get("Ocean_warningTittle"));
        mBtnLabel.setText(Lang.get("ShakaEpiphanySure"));
        mDesc.setText(Lang.get("magicMirror_warning"));
    }

    void OnSureClick(GameObject go)
    {
        Close();
    }
}
