/*
 * One row of an arena ranking list, filled from an ArenaMoreRankInfo. Awake caches the child
 * widgets by path and hooks up the click on the row background. InitItemInfo stores the data and
 * rank type, then writes the labels, the icon and the medal. Clicking another player's row passes
 * the stored data and type to RankModel; InitItemInfo must run before any click, since the handler
 * reads m_RankData.
 */
using UnityEngine;

public class ArenaMoreRankItem : MonoBehaviour
{
    private Transform m_Transform;
    private FUILabel m_Name;
    private FUILabel fightInfo;
    private FUILabel pointsType;
    private FUILabel pointsValue;
    private FUITexture m_Icon;
    private FUIButton m_IconBtn;
    private FUILabel m_Lv;
    private UISprite m_Rank;
    private FUILabel mRankLabel;
    private Transform m_RankCon;
    private UIGrid m_RankGrid;
    private ArenaMoreRankInfo m_RankData;
    /// <summary>
    /// The rank type chooses the points caption and is passed along on click.
    /// </summary>
    private ArenaMoreModel.RankType rankType;
    private FUIButton showDetailBtn;

    void Awake()
    {
        m_Transform = this.gameObject.transform;
        m_Name = Utils.FindObj<FUILabel>(m_Transform, "Name");
        fightInfo = Utils.FindObj<FUILabel>(m_Transform, "fightRecord/Value");

        pointsType = Utils.FindObj<FUILabel>(m_Transform, "points");
        pointsValue = Utils.FindObj<FUILabel>(m_Transform, "points/Value");
        m_Icon = Utils.FindObj<FUITexture>(m_Transform, "Head");
        m_IconBtn = Utils.FindObj<FUIButton>(m_Transform, "Head");
        m_Lv = Utils.FindObj<FUILabel>(m_Transform, "Head/Lv/Lv");
        m_Rank = Utils.FindObj<UISprite>(m_Transform, "RankMedal");
        mRankLabel = Utils.FindObj<FUILabel>(m_Transform, "rank");
        m_RankCon = Utils.FindObj<Transform>(m_Transform, "RankCon");
        m_RankGrid = Utils.FindObj<UIGrid>(m_Transform, "RankCon");
        showDetailBtn = Utils.FindObj<FUIButton>(m_Transform, "bg");
        // The whole background acts as the click target for the row.
        showDetailBtn.OnClickCallback = OnClickIcon;
    }

    private void OnClickIcon(GameObject go)
    {
        // Rows are compared by uid, so clicking the player's own row does nothing.
        if (!m_RankData.uid.Equals(UserInfoModel.inst.Uid))
            RankModel.inst.GetReplaceRankPlayerState(m_RankData, rankType);
    }

    public void InitItemInfo(ArenaMoreRankInfo info, ArenaMoreModel.RankType type)
    {
        m_RankData = info;
        rankType = type;
        m_Name.text = m_RankData.name;
        // The win and loss counts are formatted into the Arena_zhanjis string.
        fightInfo.text = Lang.get("Arena_zhanjis", m_RankData.fightWinInfo, m_RankData.fightFailInfo);
        // For any type other than these three, the caption keeps its previous text.
        switch (rankType)
        {
            case ArenaMoreModel.RankType.CurrentRank: pointsType.text = Lang.get("Arena_currentWeekPoints"); break;
            case ArenaMoreModel.RankType.DailyRank: pointsType.text = Lang.get("Arena_DailyPoints"); break;
            case ArenaMoreModel.RankType.OldRank: pointsType.text = Lang.get("Arena_OldWeekPoints"); break;
        }
        pointsValue.text = m_RankData.points;
        // iconId and rank are strings read with int.Parse, which throws on non-numeric text.
        ArenaMoreModel.Inst.SetIcon(int.Parse(m_RankData.iconId), m_Icon);
        m_Lv.text = m_RankData.level.ToString();
        SetRankPic(int.Parse(m_RankData.rank), m_Rank, m_RankCon, m_RankGrid);
    }

    private void SetRankPic(int rank, UISprite m_Rank, Transform m_RankCon, UIGrid m_RankGrid)
    {
        // Ranks 1, 2 and 3 get gold, silver and bronze medals. Rank 5 hides the medal, while rank
        // 0 or below shows it without changing its sprite.
        if (rank <= 3)
        {
            if (!m_Rank.gameObject.activeSelf) m_Rank.gameObject.SetActive(true);
            switch (rank)
            {
                case 1: m_Rank.spriteName = "medal_gold"; break;
                case 2: m_Rank.spriteName = "medal_silver"; break;
                case 3: m_Rank.spriteName = "medal_bronze"; break;
            }
        }
        else
        {
            m_Rank.gameObject.SetActive(false);
        }
        // The number is shown for every rank, including the medal ranks.
        mRankLabel.text = rank.ToString();
    }

}
