/*
 * Fills one row of the boss treasure-box award list. SetData resolves the boss's name, icon and
 * model index, then picks the row's button state and its award list from ArmyBossModel. Minit
 * looks up the child widgets once, and later SetData calls reuse them. Button clicks go back to
 * the owning ArmyBossTreasureBoxAward, whose GetReward receives the claim result after its
 * currentIndex is set to this row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyBossAwardBoxItem : MonoBehaviour
{
  
    private bool isInit; 
    private GameObject lackLab;
    private FUITexture BossTex;    
    private FUILabel bossname;
    private GameObject alreadyGet;
    private FUIButton getBtn;
    private FUILabel getLabel;
    private UIGrid awardGrid;
    private GameObject Item;

    private ArmyBossTreasureBoxAward parentview;

    /// <summary>
    /// Model index of this row's boss, taken from BossIdToIndexDic. It keys every ArmyBossModel
    /// lookup and every request sent from this row.
    /// </summary>
    private int realIndex;

    private void Minit()
    {
        // Guard so repeated SetData calls on a reused row skip the Transform.Find lookups.
        if (isInit) return;
        lackLab = transform.Find("NoKill").gameObject;
        BossTex = transform.Find("Boos").GetComponent<FUITexture>();
        bossname= transform.Find("Boos/name").GetComponent<FUILabel>();
        alreadyGet = transform.Find("alreadyGet").gameObject;
        getBtn = transform.Find("getBtn").GetComponent<FUIButton>();
        getLabel = transform.Find("getBtn/lab").GetComponent<FUILabel>();
        awardGrid = transform.Find("sv/grid").GetComponent<UIGrid>();
        Item = transform.Find("CommonItem").gameObject;
        isInit=true;
    }


    private void BtnLabShow(string strid)
    {
        
        // States are checked in priority order. A recorded claim wins over the boss HP, so a dead
        // boss whose award was taken shows the claimed mark instead of the claim button.
        if (ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(realIndex))
        {
            getBtn.gameObject.SetActive(false);
            lackLab.gameObject.SetActive(false);
            alreadyGet.SetActive(true);
        }
        else if (ArmyBossModel.inst.bossHpDic.ContainsKey(realIndex) && ArmyBossModel.inst.bossHpDic[realIndex] == 0)
        {//可领取 
            lackLab.gameObject.SetActive(false);
            alreadyGet.SetActive(false);
            getBtn.gameObject.SetActive(true);
            getBtn.OnClickCallback = OnClistBoxAward;
            getLabel.text = Lang.get("collectGetbtn");
        }
        else
        {//不可领取
            alreadyGet.SetActive(false);
            // GoKillId is shared through the model across rows. The first unclaimed, unkilled row
            // bound while it is empty stores its boss id and gets the go-kill button. Rows for
            // other bosses then show the lack label, and a rebind of the same boss keeps the
            // button. In this file GoKillId is written only when it is empty.
            if (string.IsNullOrEmpty(ArmyBossModel.inst.GoKillId))
            {
                lackLab.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(true);
                getBtn.OnClickCallback= GoKillBoss;
                getLabel.text = Lang.get("Army_Boss_gotokill");
                ArmyBossModel.inst.GoKillId = strid;
            }
            else if (ArmyBossModel.inst.GoKillId != strid)
            {
                lackLab.gameObject.SetActive(true);
                getBtn.gameObject.SetActive(false);
            }
            else
            {
                lackLab.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(true);
                getBtn.OnClickCallback = GoKillBoss;
                getLabel.text = Lang.get("Army_Boss_gotokill");
            }
        }
    }

    public void SetData(ArmyBossInfoConfig item,ArmyBossTreasureBoxAward view)
    {
        Minit();
        gameObject.SetActive(true);
        this.parentview=view;
        string strid = item.id;
        RoleConfig cfg = GameConfig.get<RoleConfig>(item.id);
        bossname.setText(cfg.name);
        BossTex.load(cfg.icon);
        realIndex = ArmyBossModel.inst.BossIdToIndexDic[item.id];
        BtnLabShow(item.id);
        // First-kill awards show while the index is absent from alreadyGetFirstKillAwardList. They
        // still show after the index is added, as long as its kill-award entry is 0, the value
        // GetKillAward records for a first-kill claim. Example: index 3 with no list entry shows
        // firstAwards; in the list with entry 0 it still shows firstAwards; entry 1 switches to
        // killAwards.
        bool isfirstget = !ArmyBossModel.inst.alreadyGetFirstKillAwardList.Contains(realIndex);
        if(!isfirstget) isfirstget=ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(realIndex) && ArmyBossModel.inst.alreadyGetKillAwardDic[realIndex] == 0;
        InitPropList(isfirstget ? item.firstAwards : item.killAwards);
    }
    //前往击杀boss
    private void GoKillBoss(GameObject arg0)
    {
        parentview.GotoKillBoss(realIndex);
    }
    //领取宝箱
    private void OnClistBoxAward(GameObject arg0)
    {
        // currentIndex is set before the request so the parent's GetReward callback can tell which
        // row the claim belongs to.
        parentview.currentIndex = realIndex;
        Facade.getModule<ArmyBossController>().GetKillAward(realIndex, parentview.GetReward);
    }
    //道具
    private void InitPropList(string[][] _awards)
    {
        List<Transform> childList = awardGrid.GetChildList();
        // Surplus cells from an earlier, longer award list are hidden rather than destroyed, so
        // the grid can reuse them later.
        if (childList != null && childList.Count > _awards.Length)
        {
            for (int i = _awards.Length; i < childList.Count; i++)
                childList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < _awards.Length; i++)
        {
            Transform child = awardGrid.GetChild(i);
            GameObject obj = null;
            // A null child means the grid holds fewer cells than awards, so a new cell is cloned
            // from the row's CommonItem template under the grid.
            if (child == null) obj = NGUITools.AddChild(awardGrid.gameObject, Item);
            else obj = child.gameObject;
            obj.SetActive(true);
            InitstanceObj(obj, Utils.FormatCfgAward(_awards[i]), 1f);
        }
        // Reposition lays out the cells once all of them are activated and filled.
        awardGrid.Reposition();
    }

    private void InitstanceObj(GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null)
    {
        CommonItem item = GameUtils.GetScript<CommonItem>(temp.transform);
        ItemUtils.LoadAwardItem(item, award,
            new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Size = size,
                C_Scroll = true
            },
            (go, info) =>
            {
                // The optional handle lets a caller wait for the item's asynchronous load. The
                // calls in this file pass none.
                if (handle != null) handle.Finish();
            });
    }
}
