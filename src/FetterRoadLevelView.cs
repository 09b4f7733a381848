/*
 * Shows the levels of one main stage as a horizontally scrolling list whose item nodes are reused,
 * with four toggles that filter it by level state. Buttons page the list left and right, and
 * others open the help, rank and star award panels. InitData stores the full list and registers
 * the scroll view's item callbacks. Start then wires the buttons and picks a filter, and
 * ChooseLevel builds the filtered list that InitItem and UpdateItem index into. State kept in
 * FetterRoadModel lets the view reopen on the last filter, level and scroll offset when BattleJump
 * is set: clicking a level saves its id and offset, and Start and InitItemComplete restore them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FetterRoadLevelView : BaseViewWidgets
{
    [ViewComponentBind (AbsolutePath = "Widgets")]
    public Transform Widgets;
    [ViewComponentBind (AbsolutePath = "UserTitle")]
    public Transform UserTitle;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;
    [ViewComponentBind(ParentPath = "Content/Title/Sprite/")]
    public UISprite UI_Sprite;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_LeftBtn;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_RightBtn;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_FightNum;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_RankAward;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_StarAward;
    [ViewComponentBind(ParentPath = "Content/LevelRoot/")]
    public FUIScrollView UI_LevelSv;
    [ViewComponentBind(ParentPath = "Content/LevelRoot/")]
    public GameObject UI_LevelItem;
    [ViewComponentBind(ParentPath = "Content/Top/")]
    public UIToggle UI_All;
    [ViewComponentBind(ParentPath = "Content/Top/")]
    public UIToggle UI_Locked;
    [ViewComponentBind(ParentPath = "Content/Top/")]
    public UIToggle UI_NoLock;
    [ViewComponentBind(ParentPath = "Content/Top/")]
    public UIToggle UI_NoPass;

    /// <summary>
    /// Full level list passed to InitData; the page buttons check its count and every filter in
    /// ChooseLevel reads from it.
    /// </summary>
    private List<TempLevelData> levelData;
    /// <summary>
    /// List currently shown by the scroll view; InitItem and UpdateItem index it by item index, so
    /// it must be the list whose count was last passed to reLoad.
    /// </summary>
    private List<TempLevelData> tempData;
    /// <summary>
    /// Name of the active filter toggle. It is null until the first ChooseLevel call, which lets
    /// that first call past its early-return check.
    /// </summary>
    private string curChooseLevel;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = (GameObject go) =>
        {
            this.Close();
        };
        UI_Help.OnClickCallback = (GameObject go) =>
        {
            // Opens the rule widget under this view and fills it with the whole help config table.
            CommonRuleWidget widget = this.GetWidgets<CommonRuleWidget>(this.ViewInfo.DicGet("help"), transform, null);
            Dictionary<string, ConfigData> helpData = Config.getConfig<FetterRoadHelpCfg>();
            widget.SetData(helpData);
        };

        UI_LeftBtn.OnClickCallback = ClickLeftBtn;
        UI_RightBtn.OnClickCallback = ClickRightBtn;
        UI_RankAward.OnClickCallback = ClickRankAward;
        UI_StarAward.OnClickCallback = ClickStarAward;
        SetAwardRedEnable();
        //显示上次进度
        if (FetterRoadModel.Inst.BattleJump)
        {
            // Restores the filter stored in the model, then syncs the toggles; the onChange
            // handlers are attached only further down, so setting toggle values here does not call
            // ChooseLevel again.
            ChooseLevel(FetterRoadModel.Inst.CurLevelType);
            RefreshTopChooseState();
            //Widgets中显示BossView
            FetterRoadBossView view = this.GetWidgets<FetterRoadBossView>(this.ViewInfo.DicGet("BossView"), Widgets);
            // Reopens the boss panel for the level saved when it was clicked, which expects
            // CurLevelId to match an entry in levelData.
            view.InitData(levelData.Find(b => b.DB.id == FetterRoadModel.Inst.CurLevelId).BossData);
        }
        else
            ChooseLevel(UI_All.name);

        // Each toggle passes its own GameObject name, so those names must equal the case labels in
        // ChooseLevel.
        EventDelegate.Add(UI_All.onChange, () =>
        {
            this.ChooseLevel(UI_All.name);
        });

        EventDelegate.Add(UI_Locked.onChange, () =>
        {
            this.ChooseLevel(UI_Locked.name);
        });

        EventDelegate.Add(UI_NoLock.onChange, () =>
        {
            this.ChooseLevel(UI_NoLock.name);
        });

        EventDelegate.Add(UI_NoPass.onChange, () =>
        {
            this.ChooseLevel(UI_NoPass.name);
        });

        // Shows the remaining attempts: with MaxFightNum 5 and FightNum 2 the label gets 3.
        this.UI_FightNum.setText(Lang.get("FetterRoad_Tips1", FetterRoadModel.Inst.MaxFightNum - FetterRoadModel.Inst.FightNum));

        //userTitle
        CommonUserTittle commonUser = this.GetWidgets<CommonUserTittle>(this.ViewInfo.TransfDic["UserTitle"], UserTitle);
        commonUser.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
    }

    public void SetAwardRedEnable()
    {
        UI_StarAward.transform.Find("Red").gameObject.SetActive(FetterRoadModel.Inst.AwardRedIsShow());
    }

    public void RefreshTopChooseState()
    {
        // Only the toggle whose name equals curChooseLevel is switched on; with an unmatched name
        // all four end up off.
        UI_All.value = curChooseLevel == UI_All.name;
        UI_Locked.value = curChooseLevel == UI_Locked.name;
        UI_NoLock.value = curChooseLevel == UI_NoLock.name;
        UI_NoPass.value = curChooseLevel == UI_NoPass.name;
    }


    void UpdateItem(params object[] args)
    {
        // Called by the scroll view to refill a reused node: args[0] is the index into tempData,
        // args[1] is the existing node.
        var index = (int)args[0];
        GameObject go = (GameObject)args[1];

        SetLevelInfo(go.transform, tempData[index]);
    }

    void InitItem(params object[] args)
    {
        var index = (int)args[0];
        // Clones the template item under the scroll view, activates the copy and records it in
        // nodeList at its index so later UpdateItem calls can reuse it.
        GameObject go = GameUtils.AddChild(UI_LevelItem, UI_LevelSv.transform);
        go.SetActive(true);
        UI_LevelSv.nodeList[index] = go;

        SetLevelInfo(go.transform, tempData[index]);
    }

    void ClickStarAward(GameObject go)
    {
        FetterRoadStarAwardView view = this.GetWidgets<FetterRoadStarAwardView>(this.ViewInfo.DicGet("StarAward"), Widgets);
    }

    void ClickRankAward(GameObject go)
    {
        // The rank panel is created only inside the GetRank callback, so it appears once the
        // request answers and is filled with its three results.
        GameNetBase.getNet<FetterRoadNet>().GetRank((float[] data1, List<RankData> data2, List<RankData> data3) =>
        {
            FetterRoadRankAwardView view = this.GetWidgets<FetterRoadRankAwardView>(this.ViewInfo.DicGet("RankAward"), Widgets);
            view.InitData(data1, data2, data3);
        });
    }

    void ClickRightBtn(GameObject go)
    {
        // Paging needs at least four levels in the full levelData list, whichever filter is
        // active.
        if (levelData.Count < 4)
            return;
        UIScrollView scrollView = UI_LevelSv.GetComponent<UIScrollView>();

        Vector3 pos = scrollView.transform.localPosition;
        //最大偏移值
        float maxOffest = UI_LevelSv.nodeWidth * UI_LevelSv.offestArr.Length - UI_LevelSv.nodeWidth * 0.5f - scrollView.panel.finalClipRegion.z * 0.5f;
        // Moves one clip width to the left, clamped at -maxOffest. With nodeWidth 200, ten
        // offestArr entries and a clip width of 800, the bound is 2000 - 100 - 400 = 1500, so from
        // -350 the steps go to -1150 and then stop at -1500.
        pos.x = Mathf.Max(-maxOffest, pos.x - scrollView.panel.finalClipRegion.z);
        SpringPanel.Begin(UI_LevelSv.gameObject, pos, 8);
    }

    void ClickLeftBtn(GameObject go)
    {
        if (levelData.Count < 4)
            return;
        UIScrollView scrollView = UI_LevelSv.GetComponent<UIScrollView>();
        Vector3 pos = scrollView.transform.localPosition;
        //最大偏移值
        float maxOffest = UI_LevelSv.nodeWidth * UI_LevelSv.offestArr.Length - (UI_LevelSv.nodeWidth * UI_LevelSv.offestArr.Length - UI_LevelSv.nodeWidth * 0.5f - scrollView.panel.finalClipRegion.z * 0.5f) - scrollView.panel.finalClipRegion.z;
        // This bound reduces to nodeWidth / 2 minus half the clip width; with the numbers above it
        // is 100 - 400 = -300, so presses go from -1500 to -700 and then stop at -300.
        pos.x = Mathf.Min(maxOffest, pos.x + scrollView.panel.finalClipRegion.z);
        SpringPanel.Begin(UI_LevelSv.gameObject, pos, 8);
    }

    void ChooseLevel(string name)
    {
        // Choosing the active filter again does nothing and keeps both the list and the scroll
        // position.
        if (curChooseLevel == name)
            return;

        // The name is stored and the list cleared before the switch, so an unknown name leaves the
        // scroll view empty with no reload.
        FetterRoadModel.Inst.CurLevelType = curChooseLevel = name;
        UI_LevelSv.cleanAll();
        // Every filter change resets the content to x = -350, the start the page buttons move
        // from.
        UI_LevelSv.transform.localPosition = new Vector3(-350, 0, 0);
        switch (name)
        {
            case "All":
                tempData = levelData;
                break;
            // "Locked" keeps entries whose LevelState is anything but None, and "NoLock" keeps
            // exactly those with None, so together the two split levelData.
            case "Locked":
                var lockNewList = new List<TempLevelData>();
                for (int i = 0; i < levelData.Count; i++)
                {
                    if (levelData[i].LevelState != FetterRoadModel.eBossState.None)
                        lockNewList.Add(levelData[i]);
                }
                tempData = lockNewList;
                break;
            case "NoLock":
                var nolockNewList = new List<TempLevelData>();
                for (int i = 0; i < levelData.Count; i++)
                {
                    if (levelData[i].LevelState == FetterRoadModel.eBossState.None)
                        nolockNewList.Add(levelData[i]);
                }
                tempData = nolockNewList;
                break;
            // "NoPass" keeps every entry not in the Passed state, including those in None.
            case "NoPass":
                var noPassNewList = new List<TempLevelData>();
                for (int i = 0; i < levelData.Count; i++)
                {
                    if (levelData[i].LevelState != FetterRoadModel.eBossState.Passed)
                        noPassNewList.Add(levelData[i]);
                }
                tempData = noPassNewList;
                break;
            default:
                return;
        }
        // reLoad with the filtered count makes the scroll view call InitItem or UpdateItem for the
        // indices it shows.
        UI_LevelSv.reLoad(tempData.Count);
    }


    void SetLevelInfo(Transform trans, TempLevelData data)
    {
        // Fills one level node for both new and reused nodes, so every field is set on each call
        // rather than only when it changes.
        FUITexture tex = trans.Find("TexPanel/Tex").GetComponent<FUITexture>();
        // The gray check below looks only at the first boss, so BossData must hold at least one
        // entry.
        tex.load(data.DB.tex);
        //没解锁置灰
        if (data.BossData[0].BossState == FetterRoadModel.eBossState.None)
            tex.SetGray(true);
        else
            tex.SetGray(false);
        // Scale and picture offset are applied to the template item's values, so reused nodes
        // end up the same as new ones.
        trans.transform.localScale = UI_LevelItem.transform.localScale * data.DB.size;
        // The first two entries of DB.offset shift the picture in x and y from the template's
        // picture position.
        trans.Find("TexPanel/Tex").transform.localPosition = UI_LevelItem.transform.Find("TexPanel/Tex").localPosition + new Vector3(data.DB.offset[0], data.DB.offset[1],0);

        trans.Find("Name").GetComponent<FUILabel>().setText(data.DB.name);
        trans.Find("JinDu").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips7", data.Lv));

        // Each of the three time labels switches to its own fixed text when the value is zero or
        // negative, and formats the number otherwise.
        if (data.QTime <= 0f)
            trans.Find("Quan").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips900"));
        else
            trans.Find("Quan").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips9", data.QTime));

        if (data.BTime <= 0f)
            trans.Find("Ben").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips1000"));
        else
            trans.Find("Ben").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips10", data.BTime));

        if (data.WTime <= 0f)
            trans.Find("Wo").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips1100"));
        else
            trans.Find("Wo").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips11", data.WTime));

        //当前获得星数
        int curS = 0;
        // Adds the star value of each boss whose id is in PassLevelId; with stars 1, 2 and 3 and
        // the first two bosses passed, the label shows 3.
        for (int i = 0; i < data.BossData.Count; i++)
        {
            if (FetterRoadModel.Inst.PassLevelId.Contains(data.BossData[i].DB.id))
                curS += data.BossData[i].DB.star;
        }

        trans.Find("CurStar").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips8", curS));

        // Assigning OnClickCallback replaces the handler of a reused node, so a click always uses
        // the data of the node's current index.
        trans.Find("Bg").GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
        {
            FetterRoadModel.Inst.CurLevelId = data.DB.id;

            // Saving the id and the current scroll position lets Start and InitItemComplete
            // restore this level and offset when BattleJump is set.
            FetterRoadModel.Inst.CurLevelOffset = UI_LevelSv.transform.localPosition;
   
            //Widgets中显示BossView
            FetterRoadBossView view = this.GetWidgets<FetterRoadBossView>(this.ViewInfo.DicGet("BossView"), Widgets);
            view.InitData(data.BossData);
        };
    }

    public void InitData(List<TempLevelData> list)
    {
        // Both lists start as the same instance, and the scroll view handlers are registered here,
        // so this must run before the first ChooseLevel in Start. The title sprite name is "title"
        // plus the main level id, so id 3 gives "title3".
        tempData = this.levelData = list;

        //主关卡和对应的头衔
        UI_Sprite.spriteName = "title" + FetterRoadModel.Inst.AllMainLevelCfg[FetterRoadModel.Inst.CurMainLevelIndex].id;

        UI_LevelSv.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        UI_LevelSv.AddEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
        UI_LevelSv.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    private void InitItemComplete(params object[] args)
    {
        // Runs once the scroll view has created its items; after a battle jump it springs back to
        // the saved offset with strength 20, so it settles faster than the page buttons' strength
        // of 8.
        if (FetterRoadModel.Inst.BattleJump)
        {
            SpringPanel.Begin(UI_LevelSv.gameObject, FetterRoadModel.Inst.CurLevelOffset, 20);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removes the three handlers that InitData added, so the scroll view no longer calls into
        // this destroyed view.
        UI_LevelSv.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        UI_LevelSv.RemoveEvent(eFUIScrollViewEvent.InitComplete, InitItemComplete);
        UI_LevelSv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }
}
