/*
 * Ranking popup for the Hades invasion, built around one list widget cloned from the hidden
 * RankItem template into the content area. LoadView shows the player's overall rank and total
 * damage. LoadBossRankView reuses the same two labels for a single boss. Both methods find the
 * player's rank by matching the current user id in the given list.
 */
using System;
using UnityEngine;

public class HadesInvasionRankView : BaseViewWidgets
{
    #region 组件名
    public const string PREFAB_PATH = "HadesInvasionView/HadesInvasionRankView";
    FUIButton mClose;
    Transform mContent;
    FUILabel mRank;
    FUILabel mHit;

    UIPanel mPanel;
    ArmyBossRankItemWidgets mRankItem;
    #endregion

    public override void Init()
    {
        base.Init();
        mPanel = GetComponent<UIPanel>();
        mClose = Utils.FindObj<FUIButton>(transform, "Content/Close");
        mContent = Utils.FindObj<Transform>(transform, "Content/Content");
        mRank = Utils.FindObj<FUILabel>(transform, "Content/Rank");
        mHit = Utils.FindObj<FUILabel>(transform, "Content/Hit");
        Transform rankItem = transform.Find("RankItem");
        rankItem.gameObject.SetActive(false);
        mRankItem = GetWidgets<ArmyBossRankItemWidgets>(rankItem,mContent);
        // Draws the list one depth above this panel so it renders in front of it.
        mRankItem.mPanel.depth = mPanel.depth + 1;
    }
    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = arg0 => Close();
    }

    public void LoadView(MyList<RankData> data)
    {
        // rank stays -1 when the player is not in the list, and only a positive rank is shown;
        // otherwise the not-ranked text appears. A null list is treated as empty, which gives the
        // not-ranked text and an empty list.
        int rank = -1;
        if (data == null) data = new MyList<RankData>();
        for (int i = 0; i < data.size; i++)
        {
            if (data[i].userId.Equals(UserInfoModel.inst.Uid))
            {
                rank = data[i].rank;
                break;
            }
        }
        if (rank > 0) mRank.setText(Lang.get("rank_MyRank2", rank.ToString()));
        else mRank.setText(Lang.get("noAddRank"));
        // Total damage comes from HadesInvasionModel and is formatted by Utils.UnitChange with
        // argument 7.
        mHit.setText(Lang.get("HadesInvasion_rank_hit", Utils.UnitChange(HadesInvasionModel.Inst.TotalHurt, 7)));
        mRankItem.InitWidgets(data);
    }
    public void LoadBossRankView(MyList<RankData> data, string bossName) 
    {
        int rank = -1;
        if (data == null) data = new MyList<RankData>();
        for (int i = 0; i < data.size; i++)
        {
            if (data[i].userId.Equals(UserInfoModel.inst.Uid))
            {
                rank = data[i].rank;
                break;
            }
        }
        // Unlike LoadView, this puts the player's rank in mHit and the boss name in mRank.
        if (rank > 0) mHit.setText(Lang.get("rank_MyRank2", rank.ToString()));
        else mHit.setText(Lang.get("noAddRank"));
        mRank.setText(Lang.get("HadesInvasion_boss_name", bossName));
        mRankItem.InitWidgets(data); 
    }
}
