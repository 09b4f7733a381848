/*
 * Shows one boss's kill reward as a row. LoadItem fills the name label, the reward icons and the
 * claim or claimed marker from a HadesBossInfo. The claim button sends a request through
 * HadesInvasionNet. When the server replies, the row marks the boss as claimed, shows a pop-up
 * built from the reply, and asks the parent HadesInvasionAwardView to rebuild and reload its boss
 * list. Init takes the icon and pop-up prefabs from the parent view's TransfDic, so the parent
 * must provide "Item" and "GetAward" entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossItem : BaseViewWidgets
{
    private FUILabel mBossName;
    private FUIButton mGet;
    private UIGrid mGrid;
    private GameObject mAlreadyGet;
    private Transform mPropItem;
    private Transform mGetAward;

    /// <summary>
    /// Set by LoadItem and read again when the claim button is clicked, so a reused row always
    /// claims for the boss it last loaded.
    /// </summary>
    private HadesBossInfo mBoss;

    public override void Init()
    {
        base.Init();

        mBossName = find<FUILabel>(transform, "BossName");
        mGet = find<FUIButton>(transform, "get");
        mGrid = find<UIGrid>(transform, "Scroll/grid");
        mAlreadyGet = transform.Find("getted").gameObject;
        mPropItem = ParentView.ViewInfo.TransfDic["Item"];
        mGetAward = ParentView.ViewInfo.TransfDic["GetAward"];
    }

    public void LoadItem(HadesBossInfo boss)
    {
        mBoss = boss;
        // Both markers are reset before being set from the boss's flags, so a row reused by the
        // scroll list keeps nothing from its previous boss.
        mAlreadyGet.SetActive(false);
        mGet.gameObject.SetActive(false);
        mGet.gameObject.SetActive(mBoss.CanGetKillAward);
        mAlreadyGet.SetActive(mBoss.IsGetKillAward);
        mGet.OnClickCallback = OnGetAward;
        mBossName.setText(Lang.get("HadesInvasion_attack_boss_dead", GameConfig.get<HadesInvasionBossConfig>(mBoss.baseData.id).name));
        InitPropList(mGrid, mBoss.baseData.killAwards);
    }

    private void OnGetAward(GameObject g)
    {
        // Looks up the stage by the boss's row, because the request needs the stage id together
        // with the boss position.
        var bossStage = HadesInvasionModel.Inst.GetBossStageInfo(mBoss.row);
        GameNetBase.getNet<HadesInvasionNet>().GetKillBossAward(bossStage.id, mBoss.pos, (ErlArray msg) =>
        {
            mBoss.GetAward();
            mAlreadyGet.SetActive(true);
            mGet.gameObject.SetActive(false);
            List<AwardData> awardData = new List<AwardData>();
            // Each element of the reply is itself an ErlArray that AwardData reads. An empty reply
            // adds nothing and so shows no pop-up.
            for (int i = 0; i < msg.Value.Length; i++)
            {
                awardData.Add(new AwardData(msg.Value[i] as ErlArray));
            }
            if (awardData.Count > 0)
            {
                CommonGetAwardView award = RootView.GetWidgets<CommonGetAwardView>(mGetAward, ParentView.transform);
                award.ShowAwards(awardData);
            }
            var parent = ParentView as HadesInvasionAwardView;
            // The arguments false, false make the parent re-sort and reload the boss list, not the
            // hurt list.
            parent.LoadRed(false, false);
        });
    }

    private void InitPropList(UIGrid grid, string[][] awards)
    {
        // Old icons are removed first because the same row can be loaded again for another boss.
        grid.transform.clearChild();
        for (int i = 0; i < awards.Length; i++)
        {
            InitstanceObj(grid, Utils.FormatCfgAward(awards[i]));
        }
        grid.repositionNow = true;
    }

    private void InitstanceObj(UIGrid grid, AwardData award)
    {
        CommonItem item = GetWidgets<CommonItem>(mPropItem, grid.transform);

        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Size = 0.8f,
            C_Scroll = true,
        }, (GameObject g, CommonInfo info) =>
        {
            // Lays the grid out again each time an icon finishes loading.
            grid.repositionNow = true;
        });
    }
}
