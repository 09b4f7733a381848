/*
 * Fills a grid with one entry per work-award row of a point: the earned amount or a placeholder
 * text, the rate as amount per minutes, and the resource icon.
 */
using UnityEngine;

/// <summary>
/// 队伍信息中的工作收益display widget
/// </summary>
public class RelicWorkAwardView : BaseViewWidgets
{
    public GameObject UI_Item;
    public UIGrid UI_Root;

    protected override void Awake()
    {
        base.Awake();
        UI_Item = find("Item");
        UI_Root = this.find<UIGrid>("Root");
    }

    protected override void OnShow()
    {
        base.OnShow();
    }


    public void InitData(RelicPointData data,bool isShowTotalAward=true)
    {
        Transform parent=UI_Root.transform;

        for (int i = 0; i < data.DB.workAwards.Length; ++i)
        {
            var i1 = i;
            var go = Utils.addChild(UI_Item, parent);
            go.SetActive(true);
            if(isShowTotalAward)
                this.find<FUILabel>(go, "v").text = (data.DB.workAwards[i1][2].ToInt()*(data.WorkTime/data.DB.workAwards[i1][0].ToInt())).ToString();
            else
                this.find<FUILabel>(go, "v").text = Lang.get("Relic_WorkAward");
            
            // The interval is divided by 60 for the "Minute" text, so 300 passes 5. The rate reads
            // as the amount over that many minutes.
            this.find<FUILabel>(go, "time").text = "(" + data.DB.workAwards[i1][2].ToInt() + "/" + Lang.get("Minute", data.DB.workAwards[i1][0].ToInt() / 60)+ ")";
            this.find<FUITexture>(go, "moneyType").load("CoinIcon/"+GameUtils.GetIconNameByGoodsResType((Def.GoodsResType)data.DB.workAwards[i1][1].ToInt()));
        }

        // Asks UIGrid to lay out the new entries on its next update.
        UI_Root.repositionNow = true;

    }

}
