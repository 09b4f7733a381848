/*
 * Fills one legion ranking row with rank, name, activeness, badge and derived level, and opens a
 * detail panel when the row is clicked. Init stores the data and templates that the click needs,
 * and the badge load finishes the caller's combiner handle. The click fetches the legion's rank
 * info and passes it, with the row data, to a RankUnionDetailInfo built from the detail template.
 */
using UnityEngine;

using Lorbebex;

public class RankUnionInfo : BaseViewWidgets
{
    private FUILabel m_Name;
    private FUILabel m_Liveness;
    private FUILabel m_LivenessValue;
    private FUITexture m_Icon;
    private UISprite m_RankIcon;
    private FUILabel m_RankNum;
    private FUIButton m_seltBtn;
    private FUILabel m_lv;

    private string m_armyUid;
    private GameObject m_sociatyRankDetail;
    private GameObject m_rankDetailRoot;
    private RankUnionData m_rankUnionData;

    protected override void Awake()
    {
        base.Awake();
    }

    private void InstObject()
    {
        m_Name = Utils.FindObj<FUILabel>(transform, "Name");
        m_Liveness = Utils.FindObj<FUILabel>(transform, "Liveness");
        m_LivenessValue = Utils.FindObj<FUILabel>(transform, "Liveness/Value");
        m_Icon = Utils.FindObj<FUITexture>(transform, "Head");
        m_RankIcon = Utils.FindObj<UISprite>(transform, "RankIcon");
        m_RankNum = Utils.FindObj<FUILabel>(transform, "RankNum");
        m_seltBtn = GetComponent<FUIButton>();
        m_lv = Utils.FindObj<FUILabel>(transform, "Head/Lv/Lv");

        // Because the binding happens here, every Init call rebinds the row's own button click.
        m_seltBtn.OnClickCallback = OnSelfBtnClick;
    }

    public void Init(RankUnionData rankUnionData, GameObject _rankDetail, GameObject _rankDetailRoot, AsyncCombiner.AsyncHandle handle)
    {
        m_armyUid = rankUnionData.UID;
        m_rankDetailRoot = _rankDetailRoot;
        m_sociatyRankDetail = _rankDetail;
        m_rankUnionData = rankUnionData;

        InstObject();

        RankModel.inst.SetRankPic(rankUnionData.rank, gameObject);
        m_RankNum.text = rankUnionData.rank.ToString();
        m_Name.text = rankUnionData.name;
        m_Liveness.text = Lang.get("Army_activeVal");
        m_LivenessValue.text = rankUnionData.activeness.ToString();
        //军团徽章
        m_Icon.load("SociatySystem/BadgeIcon/" + rankUnionData.icon.ToString(),()=> 
        {
            handle.Finish();
        });
        
        // The level is derived from activeness through SociatyExpConfig, the same table the detail
        // panel uses for its level.
        int lv = SociatySystemModel.s_instance.ExpToLv(GameConfig.getConfig("SociatyExpConfig"), rankUnionData.activeness);

        m_lv.setText(lv.ToString());
    }

    private void OnSelfBtnClick(GameObject go)
    {

        CallBack<ErlArray> action = delegate(ErlArray erlArr)
        {
            // RankUnionDetailInfo.SetData reads index 3 of this array, so shorter replies open no
            // panel.
            if (erlArr.Value.Length > 3)
            {
                RankUnionDetailInfo rankUnionDetail = RootView.GetWidgets<RankUnionDetailInfo>(m_sociatyRankDetail.transform, m_rankDetailRoot.transform);

                rankUnionDetail.SetData(m_rankUnionData, erlArr);
            }

        };
        GameNetBase.getNet<SociatySystemNet>().OnGetArmyRankInfo(m_armyUid, action);
    }
}
