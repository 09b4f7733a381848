/*
 * Lists every rank tier of the three-world mode. Start wires the close button and then builds the
 * view. InitAllRank splits the "rank" config value on '+' into tier ids, clones the Grade prefab
 * once per id, and fills each row's icon and name from its level config. It then scans the ids
 * from the last one back to the first. The first tier id lower than the current level id gets an
 * expanded row, with one GradeLv entry per id in its have list. The entry that matches the current
 * level is highlighted.
 */
using System;
using UnityEngine;

public class TwRankInfoWidget : BaseViewWidgets
{
    //当前名称段位 Prefab找到对应的图片和名称第一级别 
    //当前名称段位 Prefab找到对应的图片和名称第二级, 和第二级图片资源文件或存储条件文本.
    protected override void Start()
    {
        base.Start();
        find<FUIButton>(transform, "Content/closeBtn").OnClickCallback = (GameObject go) => Close();
        InitView();
    }

    void InitView()
    {
        InitData();
        InitAllRank();
    }

    void InitData()
    {
        var m = ThreeWorldModel.inst;
    }

    void InitAllRank()
    {
        var pre = transform.Find("Content/Pre/Grade").gameObject;
        var grid = find<UIGrid>(transform, "Content/Scroll/Grid");
        // Empty pieces are dropped, so a doubled or trailing '+' adds no row. Each remaining id is
        // later used as a config key and compared with ToInt.
        var all = GameConfig.get<ThreeWorldConfig>("rank").val.Split(new char[]{'+'}, StringSplitOptions.RemoveEmptyEntries);
        for(int i = 0; i < all.Length; i ++)
        {
            var go = NGUITools.AddChild(grid.gameObject, pre);
            LoadMainMessage(go.transform, all[i]);
        }
        var t = grid.transform;
        var m = ThreeWorldModel.inst;
        var sid = m.GetNowLevel().id.ToInt();
        // The comparison is strict. Example: tiers 100, 200, 300 and current level 250 expand the
        // 200 row. A current level of exactly 200 expands the 100 row instead. If no tier is below
        // the current level, no row is expanded.
        for(int i = all.Length - 1; i > -1 ; i --)
        { 
            if (sid > all[i].ToInt())
            {
                // Child i is taken as the row for all[i], matching the order in which rows were
                // added above.
                if (t.childCount > i)
                {
                    LoadBigMessage(t.GetChild(i), GameConfig.get<ThreeWorldLevelConfig>(all[i]), sid.ToString());
                }
                break;
            }                   
        }

        // Reposition runs after the expanded row has built its inner table, so the grid layout
        // includes the extra height.
        grid.Reposition();
    }

    void LoadMainMessage(Transform t, string id)
    {        
        var lvCfg = GameConfig.get<ThreeWorldLevelConfig>(id);
        var icon = t.GetComponent<FUITexture>();
        icon.load(lvCfg.icon);
        var fName = find<FUILabel>(t, "Name");
        fName.text = lvCfg.name;
    }

    void LoadBigMessage(Transform t, ThreeWorldLevelConfig cfg, string sid)
    {
        GameObject child;
        var table = find<UITable>(t, "Table");
        // Each id in cfg.have becomes one GradeLv entry. The sid passed down marks which entry is
        // the player's current level.
        var pre = transform.Find("Content/Pre/GradeLv").gameObject;
        for(int i = 0; i < cfg.have.Length; i ++)       
        {
            child = NGUITools.AddChild(table.gameObject, pre);
            LoadSmallMessage(child.transform, GameConfig.get<ThreeWorldLevelConfig>(cfg.have[i]), sid);
        }
        table.Reposition();
        // LineInfo is switched on only for the one expanded row.
        t.Find("LineInfo").gameObject.SetActive(true);
    } 

    void LoadSmallMessage(Transform t, ThreeWorldLevelConfig cfg, string id)
    {
        var icon = t.GetComponent<FUITexture>();
        icon.load(cfg.icon);
        var fName = find<FUILabel>(t, "Name");
         
        // The current level's entry gets the Light marker and a red NGUI color tag around its
        // nickName. Every other entry uses the brown tag.
        if(id.Equals(cfg.id))
        {
            t.Find("Light").gameObject.SetActive(true);
            fName.text = string.Format("[9b1212]{0}[-]", cfg.nickName);
        }else
        {
            fName.text = string.Format("[5F330D]{0}[-]", cfg.nickName);
        }
        
    }

}
