/*
 * Builds the enrolment panel. Awake caches its child widgets; Start then chooses the server list
 * root, the button and the overlord display from IsFirstPhase, the overlord and the current stage,
 * and finally applies the enrolled state. Either button forwards true to the callback set by
 * InitEnroll, so clicks do nothing until InitEnroll has been called. SetEnrollBtn can be called
 * again later to switch the button between enrolled and not enrolled.
 */
using Lorbebex;
using UnityEngine;

public class HonourWarEnroll : BaseViewWidgets
{
    Transform mTran;
    UIScrollView mSv;
    FUILabel mLabPre;
    FUIButton mBtnEnroll;
    FUIButton mBtnEnrollNext;
    FUILabel mBtnEnrollLabel;
    Transform mServerRoot;
    FUILabel mTimeDes;
    FUITexture mOverlordWing;
    Transform mOverLoardWinnerViewRoot;
    GameObject mOverLoad;
    HWLastWinnerView mWinnerView;
    Transform mRoleRoot;

    CallBack<bool> mEnrollCall;

    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        mBtnEnroll = find<FUIButton>(mTran, "btn_enroll");
        mBtnEnrollLabel = find<FUILabel>(mTran, "btn_enroll/lab");
        mBtnEnrollNext = find<FUIButton>(mTran, "btn_enrollNext");
        mOverlordWing = find<FUITexture>(mTran, "overlord/head");
        mOverLoad = mTran.Find("overlord").gameObject;
        mOverLoardWinnerViewRoot = mTran.Find("overlord/viewRoot");
        mRoleRoot = find<Transform>(mTran, "roleRoot");
        mTimeDes = find<FUILabel>(mTran, "timeDes");
    }

    protected override void Start()
    {
        base.Start();
        // The first phase uses the "Server" root and later phases use "ServerLeft"; the other root
        // is hidden.
        mServerRoot = find<Transform>(mTran, HonourWarModel.inst.IsFirstPhase ? "Server" : "ServerLeft");
        mServerRoot.gameObject.SetActive(true);
        if (HonourWarModel.inst.IsFirstPhase)
            mTran.Find("ServerLeft").gameObject.SetActive(false);
        else
            mTran.Find("Server").gameObject.SetActive(false);
        find<FUITexture>(mServerRoot, "title").load("TimeLimitLottery/lebel_bg");
        ShowServerList();
        // The first phase, or a missing overlord, shows the round enroll button. Otherwise the
        // next button shows along with the overlord panel, whose last-winner view is refreshed
        // with SetData if already held, or loaded and stored through the callback.
        if (HonourWarModel.inst.IsFirstPhase || HonourWarModel.inst.overlord == null)
        {
            mBtnEnroll.gameObject.SetActive(true);
            mBtnEnroll.GetComponent<FUITexture>().load("BigButton/btn_yuan_up");
            mBtnEnrollNext.gameObject.SetActive(false);
            mOverLoad.SetActive(false);
        }
        else
        {
            mBtnEnroll.gameObject.SetActive(false);
            mBtnEnrollNext.gameObject.SetActive(true);
            mOverLoad.SetActive(true);
            mOverlordWing.load("HonourWarView/bg2");
            if (mWinnerView != null) mWinnerView.SetData();
            else GetWidgets<HWLastWinnerView>("HonourWarView/HWLastWinnerView", view => { mWinnerView = view; },
                mOverLoardWinnerViewRoot, false);
        }

        // The ShowOverlard stage overrides the choice above and hides both the server list and the
        // next button.
        if (HonourWarModel.inst.currentStage == HonourWarStage.ShowOverlard)
        {
            mServerRoot.gameObject.SetActive(false);
            mBtnEnrollNext.gameObject.SetActive(false);
        }

        // Both buttons share one handler, so the callback cannot tell them apart.
        mBtnEnroll.OnClickCallback = mBtnEnrollNext.OnClickCallback = OnClickEnroll;

        var teams = HonourWarModel.inst.guardTeam;
        SetEnrollBtn(HonourWarModel.inst.IsEnroll);
    }

    public void InitEnroll(CallBack<bool> _call)
    {
        mEnrollCall = _call;
    }

    void ShowServerList()
    {
        var serverData = HonourWarModel.inst.serverGroup;
        // A null serverGroup leaves the list empty, and mSv and mLabPre are then never looked up.
        if (serverData == null) return;
        mSv = find<UIScrollView>(mServerRoot, "sv");
        mLabPre = find<FUILabel>(mServerRoot, "labPre");
        // The rows run downward 50 units apart from y = 148: index 0 sits at 148 and index 2 at
        // 48.
        int first = 148;
        for (int i = 0; i < serverData.Length; i++)
        {
            GameObject obj = NGUITools.AddChild(mSv.gameObject, mLabPre.gameObject);
            obj.SetActive(true);
            obj.transform.localPosition = new Vector3(0, first - i * 50);
            obj.GetComponent<FUILabel>().setText(serverData[i]);
        }
    }

    void OnClickEnroll(GameObject o)
    {
        if (mEnrollCall != null) mEnrollCall(true);
    }

    /// <summary>
    /// 设置按钮状态 true 为已经报名， 关闭报名按钮
    /// </summary>
    /// <param name="isDisabled"></param>
    public void SetEnrollBtn(bool isDisabled)
    {
        // This picks whichever button is active. If neither is, for example in ShowOverlard with
        // an overlord present, only the stage text at the end is applied.
        var btnEnroll = mBtnEnroll.gameObject.activeInHierarchy ? mBtnEnroll : mBtnEnrollNext;
        if (btnEnroll.gameObject.activeInHierarchy)
        {
            // In the enrolled state, the end time is shown with the localized format, the labels
            // of both buttons change, and the button is disabled with its gradient and effect
            // removed.
            if (isDisabled)
            {
                mTimeDes.setText(STime.ConvertLongDateTime(HonourWarModel.inst.endTime)
                    .ToString(Lang.get("HonourWar_HadEnrollTime")));
                mBtnEnrollLabel.setText(Lang.get("HonourWar_netTips2"));
                if (mBtnEnrollNext.UI_Label != null)
                    mBtnEnrollNext.UI_Label.setText(Lang.get("HonourWar_netTips2"));
                btnEnroll.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnEnroll.UI_Label.applyGradient = false;
                btnEnroll.UI_Label.effectStyle = UILabel.Effect.None;
            }
            else
            {
                mBtnEnrollLabel.setText(Lang.get("HonourWar_enroll"));
                btnEnroll.SetBttonDisableState(UIButtonColor.State.Normal, false);
                btnEnroll.UI_Label.color = Color.white;
                btnEnroll.UI_Label.applyGradient = false;
                // The sifting hint appears only for players who have not enrolled during Sifting.
                if (HonourWarModel.inst.currentStage == HonourWarStage.Sifting)
                    mTimeDes.setText(Lang.get("HonourWar_SiftingButNotEnroll"));
            }
        }

        // This runs last, so in ShowOverlard its text replaces anything set above.
        if (HonourWarModel.inst.currentStage == HonourWarStage.ShowOverlard)
        {
            mTimeDes.setText(STime.ConvertLongDateTime(HonourWarModel.inst.endTime)
                .ToString(Lang.get("HonourWar_HadEnrollTime1")));
        }
    }
}
