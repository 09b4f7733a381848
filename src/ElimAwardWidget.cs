/*
 * Shows the ranking reward table for the elimination activity, one row per reward config, each
 * with a rank label, an optional medal and a row of reward items. Awake dispatches
 * EliminateHidePointEffect and OnDestroy dispatches EliminateRevertPointEffect, so the two events
 * pair over the widget's lifetime. InitView must be given the config list after Awake has found
 * the grid and row template.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ElimAwardWidget : BaseViewWidgets
{
    public Transform rankItem;
    public FUILabel mMyRank;
    public UIGrid mGrid;

    protected override void Awake()
    {
        base.Awake();
        mMyRank = this.find<FUILabel>(transform, "MyRank");
        mGrid = this.find<UIGrid>(transform, "Scroll/Grid");
        rankItem = transform.Find("Prefab/rank");
        GlobalEvent.dispatch(eEventName.EliminateHidePointEffect);
    }

    protected override void Start()
    {
        base.Start();
        this.find<FUIButton>(transform,"exitBtn").OnClickCallback = delegate (GameObject gameObject) { Close(); };
    }
     
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.dispatch(eEventName.EliminateRevertPointEffect);
    }

    public void InitView(List<ElimRankAwardsCfg> awards)
    {
        // Rows are loaded for awards.Count entries, and the grid is repositioned only when a new
        // row was added.
        GameUtils.LoadItems(mGrid.transform, rankItem, awards.Count, delegate (GameObject obj, int i, bool isAddNew)
        {
            LoadItem(obj, awards[i]);
            if (isAddNew) mGrid.repositionNow = true;
        });
    }

    public void LoadItem(GameObject obj, ElimRankAwardsCfg cfg)
    {
        FUILabel rank = this.find<FUILabel>(obj.transform, "rank");
        UISprite medal = this.find<UISprite>(obj.transform, "medal");
        // A single-rank entry shows its number, with a gold, silver or bronze medal for ranks 1 to
        // 3 and none otherwise. A range such as min 4 and max 10 shows "4~10" and no medal.
        if (cfg.rankRangeMin == cfg.rankRangeMax)
        {
            if (cfg.rankRangeMax == 1) { medal.spriteName = "medal_gold"; }
            else if (cfg.rankRangeMax == 2) { medal.spriteName = "medal_silver"; }
            else if (cfg.rankRangeMax == 3) { medal.spriteName = "medal_bronze"; }
            else medal.gameObject.SetActive(false);
            rank.text = cfg.rankRangeMax.ToString();
        }
        else
        {
            rank.text = cfg.rankRangeMin + "~" + cfg.rankRangeMax;
            medal.gameObject.SetActive(false);
        }
        
        for (int i = 0; i < cfg.datas.Count; i++)
        {
            UIGrid rankGrid = this.find<UIGrid>(obj.transform, "ScrollRect/Offset");
            // One reward widget is created under the row's offset grid for each data entry, and
            // that grid is repositioned as each item finishes loading.
            CommonItem item = this.GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], rankGrid.transform);
            ItemUtils.LoadAwardItem(item, cfg.datas[i], new GeneralCommonInfo()
            {
                C_Scroll = true,
                C_IsClick = true,
                C_Size = 1f,
                C_ShowNum = true,
            }, delegate (GameObject go, CommonInfo info)
            {
                rankGrid.repositionNow = true;
            });
        }
    }
}
