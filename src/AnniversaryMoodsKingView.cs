/*
 * Shows the anniversary vote screen. Awake finds the titles, buttons and widget root. Start wires
 * help and close, starts the countdown to the activity end and opens the theme list. Choosing a
 * theme fetches its ticket data before the root's content is replaced by the detail widget. Rank
 * and award lists share one scroll widget prefab and are parented to the view itself rather than
 * the widget root.
 */
using UnityEngine;


public class AnniversaryMoodsKingView :BaseView
{
    private AnniversaryMoodsKingModel model;
    public Transform mWidgetRootTran;
    public Transform mUserTitleTran;
    public FUIButton mHelpBtn;
    public FUIButton mCloseBtn;
    public FUIButton mLeftBtn;
    public FUIButton mRightBtn;
    public FUITexture mTitleTexture;
    public FUITexture mDetailTitleTexture;
    //计时倒计时
    private MissYarnRestTime mOver;
    protected override void Awake()
    {
        base.Awake();
        model = AnniversaryMoodsKingModel.inst;
        mWidgetRootTran = transform.Find("WidgetsRoot");
        mUserTitleTran = transform.Find("Content/Common/UserTitle");
        mHelpBtn = find<FUIButton>(transform, "Content/Common/help");
        mCloseBtn = find<FUIButton>(transform, "Content/Common/closeBtn");
        mLeftBtn = find<FUIButton>(transform, "Left");
        mRightBtn = find<FUIButton>(transform, "Right");
        mTitleTexture = find<FUITexture>(transform, "Content/Common/tittle/name");
        mDetailTitleTexture = find<FUITexture>(transform, "Content/Common/tittle/detailName");
    }

    protected override void Start()
    {
        base.Start();
        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mUserTitleTran);
        mHelpBtn.OnClickCallback = go =>
        {
            var widget = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["Help"], mWidgetRootTran);
            var source = Config.getConfig<AnniversaryMoodsKingRuleConfig>();
            widget.SetData(source);
        };

        mCloseBtn.OnClickCallback = go =>
        {
            CloseAndDispatchFullView();
        };
        //设置活动倒计时
        SetSurplusTime();

        ShowVoteThemeWidget();
    }

    public void AdjustTitle(string themeId = null)
    {
        // With no theme id the general title shows. With an id, that theme's detailTitle texture
        // loads and is resized to pixel size once the load finishes.
        if(themeId == null)
        {
            mTitleTexture.gameObject.SetActive(true);
            mDetailTitleTexture.gameObject.SetActive(false);
        }
        else
        {
            mTitleTexture.gameObject.SetActive(false);
            mDetailTitleTexture.gameObject.SetActive(true);
            AnniversaryMoodsKingConfig cfg = GameConfig.get<AnniversaryMoodsKingConfig>(themeId);
            mDetailTitleTexture.load(cfg.detailTitle, () => {
                mDetailTitleTexture.MakePixelPerfect();
            });
        }
        
    }

    public void ShowVoteThemeWidget()
    {
        GetWidgets<MoodsVoteTypeWidget>("AnniversaryMoodsKing/MoodsVoteTypeWidget", widget => 
        {
            widget.InitView();
        }, mWidgetRootTran);
    }

    public void ShowVoteDetailWidget(MoodsThemeInfo info)
    {
        // The root is cleared inside the network callback, so the theme list stays visible until
        // the ticket data arrives.
        GameNetBase.getNet<AnniversaryMoodsKingNet>().GetCurThemeAllHeroTicket(info.id, () => 
        {
            Utils.clearChild(mWidgetRootTran);
            GetWidgets<MoodsVoteDetailWidget>("AnniversaryMoodsKing/MoodsVoteDetailWidget", widget => 
            {
                widget.InitView(info);
            }, mWidgetRootTran);
        });
    }

    public void ShowRankWidget()
    {
        // The rank list comes from the network; the award view below passes the model's
        // gradeAwardsCfg to the same widget instead.
        GameNetBase.getNet<AnniversaryMoodsKingNet>().GetRank(list => 
        {
            GetWidgets<MoodsKingScrollInfoWidget>("AnniversaryMoodsKing/MoodsKingRankWidget", 
                widget => { widget.InitView(list); }, transform);
        });
    }

    public void ShowAwardWidget()
    {
        GetWidgets<MoodsKingScrollInfoWidget>("AnniversaryMoodsKing/MoodsKingRankWidget", 
            widget => { widget.InitView(model.gradeAwardsCfg); }, transform);
    }

    //获取奖励
    public void ShowCommonGetAward(System.Collections.Generic.List<AwardData> awards, CallBack call)
    {
        CommonGetAwardView view = this.GetWidgets<CommonGetAwardView>(this.ViewInfo.TransfDic["GAwards"], mWidgetRootTran);
        // Awards are shown only if the widget was created.
        if(view != null)
            view.ShowAwards(awards, call);
        
    }

    //设置倒计时
    private void SetSurplusTime()
    {
        // Counts the seconds left until endTime; zero or less closes the view at once. Otherwise
        // one MissYarnRestTime component is added and reused on later calls, ticking each second
        // and calling CloseShow when time runs out.
        double durtion = (model.endTime - STime.getNowDateTime()).TotalSeconds;
        if(durtion <= 0)
        {
            CloseShow();
        }
        else
        {
            if (mOver == null)
            {
                mOver = gameObject.AddComponent<MissYarnRestTime>();
            }
            mOver.CheckRest(durtion, new CallBack<long>(SurplusTimeCallBack), CloseShow, 1);
        }   
    }
    //时间到关闭界面
    private void CloseShow()
    {
        CloseAndDispatchFullView();
    }
    //更新时间
    private void SurplusTimeCallBack(long time)
    {

    }

    private string GetFormat(long v)
    {
        // Pads to at least two digits: 5 becomes "05" and 123 stays "123".
        return string.Format("{0:D2}",v);
    }

   
}
