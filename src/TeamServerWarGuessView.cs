/*
 * Shows the support popup for one final match, with a card for each side giving its odds, costs,
 * two bet buttons and the team's players. Odds come from the model's SupportRate in thousandths,
 * and costs from support config entry "1". A bet is checked against the remaining support count
 * and sent with type 0 or type 1, and type 1 needs a confirmation first. On success the model and
 * local currency are updated, the parent view is refreshed and the popup closes.
 */
using UnityEngine;

public class TeamServerWarGuessView : BaseViewWidgets
{
    private Transform mContent;

    private FUILabel mTittle;
    private GameObject mItem;
    private GameObject mTeamItem;
    private FUILabel mTips;
    private FUIButton mCloseBtn;
    private GameObject mLeftRoot;
    private GameObject mRightRoot;

    private TeamServerWarModel mModel;
    private TeamServerWarGroupRecordData mData;
    /// <summary>
    /// Set at the end of Start, so SetData only builds items once the widgets and static labels
    /// exist.
    /// </summary>
    private bool mStarted;

    protected override void Awake()
    {
        base.Awake();

        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mItem = mContent.Find("item").gameObject;
        mTeamItem = mContent.Find("teamItem").gameObject;
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mLeftRoot = mContent.Find("left").gameObject;
        mRightRoot = mContent.Find("right").gameObject;
        mModel = TeamServerWarModel.Inst;
    }

    protected override void Start()
    {
        base.Start();

        mCloseBtn.OnClickCallback = OnCloseClick;
        InitStatic();

        

        // InitAllItem is called here, and in SetData only once Start has run, and each call adds
        // another pair of items. It reads mData, so SetData must have run before Start.
        mStarted = true;
        InitAllItem();
    }

    /// <summary>
    /// If Start has already run, the items are built here; otherwise Start builds them from the
    /// stored data.
    /// </summary>
    public void SetData(TeamServerWarGroupRecordData data)
    {
        mData = data;
        if (mStarted)
            InitAllItem();
    }

    private void InitStatic()
    {
        mTittle.setText(Lang.get("HonourWar_supportLabel"));
        mTips.setText(Lang.get("TeamServerWar_SupportTips"));
    }

    /// <summary>
    /// Left uses SupportRate[0] and right uses SupportRate[1], each divided by 1000, e.g. 1850
    /// becomes 1.85 in the odds text.
    /// </summary>
    private void InitAllItem()
    {
        GameObject leftItem = NGUITools.AddChild(mLeftRoot, mItem);
        leftItem.SetActive(true);
        InitOneItem(mData.TeamLeft, leftItem.transform, mModel.SupportRate[0] / 1000f);
        GameObject rightItem = NGUITools.AddChild(mRightRoot, mItem);
        rightItem.SetActive(true);
        InitOneItem(mData.TeamRight, rightItem.transform, mModel.SupportRate[1] / 1000f);
    }

    private void InitOneItem(TeamServerWarTeamData data, Transform tran, float rate)
    {
        tran.Find("rate").GetComponent<FUILabel>().setText(Lang.get("HonourWar_odds", rate));
        // Both sides read the same config entry "1" for the gold and rmb costs shown and charged.
        var cfg = GameConfig.get<TeamServerWarSupportCfg>("1");
        tran.Find("coin/cost").GetComponent<FUILabel>().setText(cfg.goldCost.ToString());
        tran.Find("rmb/cost").GetComponent<FUILabel>().setText(cfg.rmbCost.ToString());
        FUIButton supportBtn = tran.Find("supportBtn").GetComponent<FUIButton>();
        FUIButton supportMoreBtn = tran.Find("ferventlySupportBtn").GetComponent<FUIButton>();
        supportBtn.OnClickCallback = (go2) =>
        {
            OnSupportClick(data);
        };
        // The fervent bet first goes through a confirmation prompt for rmbCost and is only sent if
        // that prompt calls back.
        supportMoreBtn.OnClickCallback = (go1) =>
        {
            GameUtils.RmbConsumeDoubleTips(cfg.rmbCost, () =>
            {
                OnFerventlySupportClick(data);
            });
        }; 

        var root = tran.Find("teamRoot");
        // A team card is cloned into teamRoot on each call.
        GameObject teamItem = NGUITools.AddChild(root.gameObject, mTeamItem);
        teamItem.SetActive(true);
        InitOneTeam(data, teamItem.transform);
    }

    /// <summary>
    /// Same reuse pattern as the record view: fill existing heads, clone extras and hide surplus
    /// ones.
    /// </summary>
    private void InitOneTeam(TeamServerWarTeamData data, Transform tran)
    {
        GameObject headObj = tran.Find("headItem").gameObject;
        UIGrid headGrid = tran.Find("grid").GetComponent<UIGrid>();
        int surplusCount = headGrid.transform.childCount;
        tran.Find("teamName").GetComponent<FUILabel>().setText(data.TeamName);
        tran.Find("server").GetComponent<FUILabel>().setText(data.ServerName);

        int needCount = data.TeamPlayer.Count;
        int showEd = 0;
        for (int i = 0; i < needCount; i++)
        {
            Transform teamtran;
            if (i < surplusCount)
                teamtran = headGrid.transform.GetChild(i);
            else
                teamtran = NGUITools.AddChild(headGrid.gameObject, headObj).transform;
            teamtran.gameObject.SetActive(true);

            teamtran.Find("name").GetComponent<FUILabel>().setText(data.TeamPlayer[i].Name);
            teamtran.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.TeamPlayer[i].Icon));
            showEd = i + 1;
        }
        for (int i = showEd; i < surplusCount; i++)
            headGrid.transform.GetChild(i).gameObject.SetActive(false);

        var btn = tran.GetComponent<FUIButton>();
        btn.OnClickCallback = (go) =>
        {
            // The heroes are requested for the state before the model's current state, with record
            // id 0, and the detail view opens only after the response.
            GameNetBase.getNet<TeamServerWarNet>().GetFinalHeros((int)mModel.State - 1, data, 0, () =>
            {
                GetWidgets<TeamServerWarFinalTeamView>("TeamServerWarView/FinalFight/TeamServerWarFinalTeamView", (v) =>
                {
                    v.SetData(data);
                }, mContent, false);
            });
        };
        headGrid.Reposition();
    }

    private void OnSupportClick(TeamServerWarTeamData data)
    {
        // The remaining count is checked on the client before any request; at zero, a tip is shown
        // instead.
        if(mModel.FinalLeftSupportTimes <= 0 )
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips22"));
            return;
        }

        // Bet type 0 is the normal support and is charged goldCost as money when it succeeds.
        GameNetBase.getNet<TeamServerWarNet>().SetSupportBet(0, data.TeamUid, () =>
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_guessTips3"));
            // Count, currency and supported teams are changed locally, and only after the server
            // callback.
            mModel.FinalLeftSupportTimes--;
            TeamServerWarSupportCfg cfg = GameConfig.get<TeamServerWarSupportCfg>("1");
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, cfg.goldCost);
            // The team is added only if it is not already recorded, so a second bet on it does not
            // throw on a duplicate key. The parent must be a TeamServerWarFinalFightView, or the
            // cast that follows throws.
            if (!mModel.HadSupportTeam.ContainsKey(data.TeamUid))
                mModel.HadSupportTeam.Add(data.TeamUid, 0);
            ((TeamServerWarFinalFightView)ParentView).SupportRefreshData();
            Close();
        });
    }

    private void OnFerventlySupportClick(TeamServerWarTeamData data)
    {
        if (mModel.FinalLeftSupportTimes <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips22"));
            return;
        }

        // Bet type 1 is the fervent support and is charged rmbCost as rmb when it succeeds.
        GameNetBase.getNet<TeamServerWarNet>().SetSupportBet(1, data.TeamUid, () =>
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_guessTips4"));
            mModel.FinalLeftSupportTimes--;
            TeamServerWarSupportCfg cfg = GameConfig.get<TeamServerWarSupportCfg>("1");
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cfg.rmbCost);

            if (!mModel.HadSupportTeam.ContainsKey(data.TeamUid))
                mModel.HadSupportTeam.Add(data.TeamUid, 0);

            ((TeamServerWarFinalFightView)ParentView).SupportRefreshData();
            Close();
        });
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }
}
