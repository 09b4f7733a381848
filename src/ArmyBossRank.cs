/*
 * Ranking popup for either one boss or the sum of all bosses. Awake hides the panel through
 * AlphaVisible and calls SetManuallyFinish, and Start shows the panel again once the AsyncCombiner
 * completes, or at once when there is none. Init finds the local player's rank by Uid, fills the
 * shared rank item widget and places the header labels for the chosen type.
 */
using UnityEngine;

public class ArmyBossRank : BaseViewWidgets
{
    public enum Rank
    {
        UnitBossRank, //单个boss
        SumBossRank //所有Boss
    }

    private FUIButton m_Close;
    private Transform m_Content;
    private FUILabel m_mRak;//我的排名
    private FUILabel m_bossName;
    private Rank mRankType;
    private ArmyBossRankItemWidgets rankItem;

    protected override void Awake()
    {
        base.Awake();
        m_Close = Utils.FindObj<FUIButton>(transform, "Content/Close");
        m_Content = Utils.FindObj<Transform>(transform, "Content/Content");
        m_mRak = Utils.FindObj<FUILabel>(transform, "Content/mRank");
        m_bossName = Utils.FindObj<FUILabel>(transform, "Content/bossName");

        // The view's finish is then signalled manually through the public Finish below.
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (panel)
            panel.AlphaVisible = false;

        rankItem = this.GetWidgets<ArmyBossRankItemWidgets>(this.ViewInfo.TransfDic["RankItem"], m_Content);
    }

    /// <summary>
    /// Hides the base Finish with a public one so other code can call it.
    /// </summary>
    public new void Finish()
    {
        base.Finish();
    }

    protected override void Start()
    {
        if (AsyncCombiner != null)
        {
            // The panel stays invisible until the combiner's pending work completes, which avoids
            // showing a half-built list.
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel temp1 = gameObject.GetComponent<UIPanel>();
                temp1.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel temp2 = gameObject.GetComponent<UIPanel>();
            temp2.AlphaVisible = true;
        }

        base.Start();
        m_Close.OnClickCallback = OnClickClose;
        
    }

    public void Init(Rank _type, MyList<RankData> _data,string bossName = null)
    {
        // Stays 0 when the player is not in the data or the data is null, and 0 is then shown as
        // the rank.
        int myRank = 0;
        if (_data == null)
            _data = new MyList<RankData>();
        for (int i = 0; i < _data.size; i++)
        {
            if (_data[i].userId.Equals(UserInfoModel.inst.Uid))
            {
                myRank = _data[i].rank;
                break;
            }
        }

        m_mRak.setText(Lang.get("rank_MyRank") + myRank);

        if (_type == Rank.SumBossRank)
        {
            rankItem.InitWidgets(_data);
            // The sum view places the rank label on the left and right-aligns the player's total
            // damage on the right.
            m_mRak.transform.localPosition = new Vector3(-348, 187f, 0);
            m_bossName.pivot = UIWidget.Pivot.Right;
            m_bossName.setText(Lang.get("Army_Boss_myHurt") + ArmyBossModel.inst.globleSumDamage);
            m_bossName.transform.localPosition = new Vector3(380, 187f, 0);
        }
        else if (_type == Rank.UnitBossRank)
        {
            rankItem.InitWidgets(_data);
            // The single-boss view shows the boss name and moves the rank label to the right.
            m_bossName.setText("BOSS：" + bossName);
            m_mRak.transform.localPosition = new Vector3(284, 187f, 0);
        }
       
    }

    private void OnClickClose(GameObject obj)
    {
        Close();
    }
}
