/*
 * Shows the mail list window. Awake caches widgets and hides the panel, which becomes visible in
 * Start, either at once or when the existing AsyncCombiner completes. OnShow sorts the model and
 * calls EmailViewInit, which either shows the no-mail tip and calls Finish, or reloads the scroll
 * view with one row per listed mail and makes a new combiner whose completion calls Finish. The
 * scroll view's Init and UpdateItem events build or refresh Email rows, each taking a handle from
 * that combiner, and an EmailRefresh event clears the rows and runs EmailViewInit again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EmailView : BaseView
{
    public FUILabel title;
    public FUIButton closeBtn;
    public UISprite mask;
    private Transform m_userTittle;
    public GameObject UI_NoEmailTips;
    private UIScrollView mScrollView;

    private FUITexture m_background;
    private FUIScrollView mFuiScrollView;
    public FUIButton mGetOneBtn;
    private FUILabel mGetOneBtnLabel;
    private Transform mGetAwardPanel;

    protected override void Awake()
    {
        base.Awake();
        closeBtn = Utils.FindObj<FUIButton>(transform, "Content/Close");
        mask = Utils.FindObj<UISprite>(transform, "Mask");
        m_background = Utils.FindObj<FUITexture>(transform, "Content/Bg");
        mScrollView = this.find<UIScrollView>(transform, "Content/Container/list");
        mFuiScrollView = this.find<FUIScrollView>(transform, "Content/Container/list");
        UI_NoEmailTips = this.find("Content/NoEmailTips");
        m_userTittle = this.transform.Find("userTittle");
        m_background.load(@"BgTexture/tex_0");
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;
        mGetOneBtn = this.find<FUIButton>(transform, "Content/GetOneBtn");
        mGetOneBtnLabel = this.find<FUILabel>(transform, "Content/GetOneBtn/Label");
        mGetAwardPanel = ViewInfo.TransfDic["GetAward"];
    }

    protected override void Start()
    {
        base.Start();
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(delegate()
            {
                UIPanel panel1 = gameObject.GetComponent<UIPanel>();
                panel1.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel2 = gameObject.GetComponent<UIPanel>();
            panel2.AlphaVisible = true;
        }

        closeBtn.OnClickCallback = delegate(GameObject g)
        {
            CloseAndDispatchFullView();
        };
        this.GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTittle"), m_userTittle);
        // The list is rebuilt whenever EmailRefresh is dispatched, as EmailWigetsView and
        // OneGetEmailWard do after collecting.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.EmailRefresh, EmailRefreshHandle);
        mGetOneBtn.OnClickCallback = OneGetEmailWard;
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Sorting first puts new mails at the top of the list built next.
        EmailModel.inst.Sort();
        EmailViewInit();
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
    }

    private void InitFuiScrollView(params object[] args)
    {
        int order = (int)args[0];
        // args[0] is the row index into the list re-fetched for each row; false keeps type 1 mails
        // that the pruning call in EmailViewInit left in place.
        EmailData data = EmailModel.inst.GetCheckEmail(false)[order];
        Email item = this.GetWidgets<Email>(ViewInfo.DicGet("EmailItem"), mFuiScrollView.transform);
        // Only the first row gets defaultLoad true.
        LoadEmail(item, data, order == 0);
        mFuiScrollView.nodeList[order] = item.gameObject;
    }

    private void UpdateFuiScrollView(params object[] args)
    {
        int order = (int)args[0];
        GameObject obj = (GameObject)args[1];
        // Passes false, so type 1 mails are not pruned while rows are being updated.
        EmailData data = EmailModel.inst.GetCheckEmail(false)[order];
        Email item = obj.GetComponent<Email>();
        LoadEmail(item, data, order == 0);
    }

    private void InitItemComplete(params object[] args)
    {

        // One extra handle is added and finished straight away, then the list scrolls back to its
        // start.
        mCombiner.CreateAsyncHandle().Finish();
        mScrollView.ResetPosition();
    }

    public void EmailViewInit()
    {
        // The Count check runs before GetCheckEmail, which returns null for an empty store; that
        // call, with checkOld true, also prunes collected or empty type 1 mails before any row
        // reads the list.
        if (EmailModel.inst.emailDic == null || (EmailModel.inst.emailDic.Count <= 0) ||
            EmailModel.inst.GetCheckEmail().Length == 0)
        {
            CloseEmailWidgets();
            UI_NoEmailTips.SetActive(true);
            // With no rows to wait for, Finish is called directly.
            Finish();
        }
        else
        {
            UI_NoEmailTips.SetActive(false);

            mFuiScrollView.cleanAll();
            mFuiScrollView.reLoad(EmailModel.inst.GetCheckEmail().Length);

            // LoadEmail takes its handles from this combiner, and Finish runs once it completes.
            mCombiner = new AsyncCombiner();
            mCombiner.AddCompletionCall(Finish);
        }

    }

    AsyncCombiner mCombiner;

    private void LoadEmail(Email emailView, EmailData data, bool defaultLoad)
    {
        emailView.EmailInit(data, mCombiner.CreateAsyncHandle(), defaultLoad);
    }

    public void EmailRefreshHandle(params object[] args)
    {
        // CurrentEmail is cleared and the old row objects removed before the list is rebuilt.
        EmailModel.inst.CurrentEmail = null;
        Utils.clearChild(mFuiScrollView.transform);
        EmailViewInit();
    }

    private void CloseEmailWidgets()
    {
        // The open detail panel, if any, is found by its clone name and closed.
        Transform EmailWigetsView_trans = transform.Find("EmailInfo/EmailWigetsView(Clone)");
        if (EmailWigetsView_trans != null)
        {
            EmailWigetsView emailWigetsView = EmailWigetsView_trans.GetComponent<EmailWigetsView>();
            if (emailWigetsView != null)
                emailWigetsView.Close();
        }
    }

    private void OneGetEmailWard(GameObject go)
    {
        // Only non-GM mails that are not collected and carry firstData count here.
        if (EmailModel.inst.HaveAwardsToOneGet())
        {
            GameNetBase.getNet<EmailNet>().OneEmailNetGetAward((kvmsg) =>
            {
                // Any reply other than r_ok shows a generic error tip.
                if (kvmsg.Cmd.Equals("r_ok"))
                {
                    ErlArray ea = (ErlArray)kvmsg.getValue("msg");
                    List<AwardData> awardDatas = new List<AwardData>();
                    for (int i = 0; i < ea.Value.Length; i++)
                    {
                        var data = new AwardData((ErlArray)ea.Value[i]);
                        // An exp award is shown as the returned value minus current Exp; e.g. 1500
                        // returned with Exp at 1200 shows 300.
                        if (data.mGoodsType == Def.GoodsResType.exp)
                        {
                            data.mCount -= UserInfoModel.inst.Exp;
                        }
                        awardDatas.Add(data);
                    }
                    CommonGetAwardView commonGetAwardView = GetWidgets<CommonGetAwardView>(mGetAwardPanel, transform);
                    commonGetAwardView.ShowAwards(awardDatas, () =>
                        {
                            // After the award popup closes, the mail list is fetched again and
                            // EmailRefresh rebuilds the view.
                            GameNetBase.getNet<EmailNet>().EmailNetInit(()=>
                                {
                                    GlobalEvent.dispatch(eEventName.EmailRefresh);
                                });
                        });
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "serve error!");
                }
            });
        }
        else
        {
            // With nothing to collect in bulk, the tip differs depending on whether uncollected GM
            // mails with firstData remain.
            if (EmailModel.inst.HaveGMAwardsToGet())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GM_NEED_CHECK_YOURSELF"));
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("one_get_email_award_not_have_hint"));
            }
        }
    }
}
