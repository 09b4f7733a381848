/*
 * Shows one of three boss stages, which the player switches between with three left-side toggles
 * named "0", "1" and "2". InitData supplies the boss list. Start then picks the first tab, or
 * after a battle picks the stage just fought, or the next stage on a win. Each tab change goes
 * through ClickLeftBtn into RefreshView, which stores the boss in FetterRoadModel.Inst.CurBossData
 * and rebuilds the labels, conditions, stars, awards and skills. ClickFight reads that shared
 * model state to validate the fight and open the role picker, and OnDestroy clears the
 * battle-return flags.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FetterRoadBossView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath="Widgets")]
    public Transform Widgets;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_LevelName;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_PassCondition;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public GameObject UI_PassConditionItem;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public Transform UI_GetStar;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public Transform UI_AwardSv;

    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_QLab;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_BLab;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_WLab;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_FightNum;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUIButton UI_FightBtn;


    [ViewComponentBind(ParentPath = "Content/Main/BossTexPanel/")]
    public FUITexture UI_BossTex;
    [ViewComponentBind(ParentPath = "Content/Main/BossTexPanel/")]
    public FUILabel UI_LockCondition;
    [ViewComponentBind(ParentPath = "Content/Main/BossTexPanel/")]
    public Transform UI_LockConditionTrans;
    [ViewComponentBind(ParentPath = "Content/Main/BossTexPanel/")]
    public GameObject UI_LockConditionItem;

    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_BossName;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public FUILabel UI_BossDesc;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public Transform UI_BossSkillSv;
    [ViewComponentBind(ParentPath = "Content/Main/")]
    public GameObject UI_BossSkillItem;

    [ViewComponentBind(ParentPath = "Content/LeftBtn/")]
    public UIToggle UI_0;
    [ViewComponentBind(ParentPath = "Content/LeftBtn/")]
    public UIToggle UI_1;
    [ViewComponentBind(ParentPath = "Content/LeftBtn/")]
    public UIToggle UI_2;

    [ViewComponentBind(ParentPath = "Content/Main/")]
    public GameObject UI_Getted;


    /// <summary>
    /// Template for award and skill icons, looked up once in Awake and cloned by GetWidgets in
    /// RefreshView.
    /// </summary>
    private Transform commonIten;
    /// <summary>
    /// Indexed 0 to 2 by tab name, so it must hold at least three entries and be set through
    /// InitData before Start runs.
    /// </summary>
    private List<TempBossData> bossDataList;
    /// <summary>
    /// Name of the tab currently shown; null until the first ClickLeftBtn, so the first call always
    /// refreshes.
    /// </summary>
    private string curBossLv;

    protected override void Awake()
    {
        base.Awake();
        commonIten = ViewInfo.DicGet("CommonItem");
    }

    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = delegate(GameObject go)
        {
            Close();
        };
        UI_FightBtn.OnClickCallback = ClickFight;

        if (FetterRoadModel.Inst.BattleJump)// 从战斗跳转回来
        {
            if (FetterRoadModel.Inst.BattleResult == 1)// 赢了  回到下一关
            {
                // On a win, move to the next stage unless the last one ("2") was fought. For
                // example, CurBossLv "0" becomes "1", while "2" stays "2".
                string name = FetterRoadModel.Inst.CurBossLv == UI_2.name ? UI_2.name : (FetterRoadModel.Inst.CurBossLv.ToInt() + 1).ToString();
                ClickLeftBtn(name);
            }
            else// 输了
            {
                ClickLeftBtn(FetterRoadModel.Inst.CurBossLv);
            }
            // ClickLeftBtn has already updated CurBossLv, so exactly one toggle is switched on to
            // match. This runs before the onChange handlers are added below.
            UI_0.value = FetterRoadModel.Inst.CurBossLv == UI_0.name;
            UI_1.value = FetterRoadModel.Inst.CurBossLv == UI_1.name;
            UI_2.value = FetterRoadModel.Inst.CurBossLv == UI_2.name;
        }
        else// 正常的
        {
            ClickLeftBtn(UI_0.name);
        }

        // Handlers are attached only after the initial selection, so the toggle values set above
        // do not refresh the view a second time.
        EventDelegate.Add(UI_0.onChange, delegate() { ClickLeftBtn(UI_0.name); });
        EventDelegate.Add(UI_1.onChange, delegate() { ClickLeftBtn(UI_1.name); });
        EventDelegate.Add(UI_2.onChange, delegate() { ClickLeftBtn(UI_2.name); });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Resetting these makes the next opening of this view take the normal path and start at
        // tab "0".
        FetterRoadModel.Inst.BattleJump = false;
        FetterRoadModel.Inst.BattleResult = 0;
    }

    void ClickLeftBtn(string name)
    {
        // Skips the call when this tab is already shown, for example when a toggle event repeats
        // the current tab.
        if (curBossLv == name)
            return;
        // The model copy lets Start restore this tab after returning from a battle.
        curBossLv = FetterRoadModel.Inst.CurBossLv = name;
        // Any name other than "0", "1" or "2" only updates the stored level and leaves the view as
        // it is.
        switch (name)
        {
            case "0":
                RefreshView(bossDataList[0]);
                break;
            case "1":
                RefreshView(bossDataList[1]);
                break;
            case "2":
                RefreshView(bossDataList[2]);
                break;
        }
    }

    void ClickFight(GameObject arg0)
    {
        // Checked again here because the fight button can still receive clicks while it is drawn
        // as locked.
        if(FetterRoadModel.Inst.CurBossData.BossState == FetterRoadModel.eBossState.None)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_Tips55"));
            return;
        }
        // The remaining count shown in UI_FightNum is MaxFightNum minus FightNum. At zero or
        // below, no fight is started.
        if (FetterRoadModel.Inst.FightNum >= FetterRoadModel.Inst.MaxFightNum)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughChallengeCount2"));
            return;
        }
        var chooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleWigets"], Widgets);
        // The level condition is keyed by the boss id, and its maxNum caps how many roles the
        // picker allows.
        var _levelCondition = GameConfig.get<LevelConditionConfig>(FetterRoadModel.Inst.CurBossData.DB.id);
        chooseRole.InitNecessaryData(Def.SrcType.FetterRoad, new string[] { }, _levelCondition.maxNum, delegate(Transform trans)
        {
            // Closing the picker also asks the level view to refresh its top selection state, if
            // that widget is currently shown.
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject go) { chooseRole.CloseWiget(true);
                var levelView = BaseView.getView<FetterRoadView>().GetShowedWidgets(typeof(FetterRoadLevelView).Name) as FetterRoadLevelView;
                if (levelView != null)
                    levelView.RefreshTopChooseState();
            };
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject args)
            {
                if (chooseRole.GetChooseRole().Count > 0)
                {
                    // When needSids is non-empty, the team needs at least one of the listed ids.
                    // Having any single one of them is enough.
                    if (_levelCondition.needSids.Length > 0)//必须得有一个上阵的唯一墨阵魂
                    {
                        var hasNeededRole = false;
                        for (int i = 0; i < _levelCondition.needSids.Length; i++)
                        {
                            if (chooseRole.GetChooseRole().ContainsKey(_levelCondition.needSids[i]))
                            {
                                hasNeededRole = true;
                                break;
                            }
                        }
                        if (!hasNeededRole)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_Tips52"));
                            return;
                        }
                    }
                    
                    // If CheckChooseOver fails, the player is asked to confirm before the fight
                    // request is sent with the same data.
                    if (chooseRole.CheckChooseOver())
                    {
                        StringBuilder s = new StringBuilder();
                        foreach (var d in chooseRole.GetChooseRole())
                        {
                            s.Append(d.Value.baseData.Sid).Append(",");
                        }
                        // Removes the trailing comma. This is safe because at least one role is
                        // selected. For example, sids 101 and 205 become "101,205".
                        string str = s.ToString().Substring(0, s.Length - 1);
                        // The request carries the main level id at CurMainLevelIndex, the current
                        // level id, the boss id, the chosen sids and the guard roles joined with
                        // commas.
                        Facade.getModule<FetterRoadController>().LevelFight(FetterRoadModel.Inst.AllMainLevelCfg[FetterRoadModel.Inst.CurMainLevelIndex].id, FetterRoadModel.Inst.CurLevelId, FetterRoadModel.Inst.CurBossData.DB.id, str, GameUtils.ListToStr(chooseRole.GuardFighterRoles, ",", "0"));
                    }
                    else
                    {
                        var boxInfo = new MessageBoxInfo();
                        boxInfo.btns = Lang.get("cancelOrSureSpace");
                        boxInfo.content = Lang.get("HeroRoleView_HasHeroNotInTeam");
                        boxInfo.title = "";
                        boxInfo.callback = delegate(int type, object[] argg) {
                            if (type == MessageBoxType.OK)
                            {
                                StringBuilder s = new StringBuilder();
                                foreach (var d in chooseRole.GetChooseRole())
                                {
                                    s.Append(d.Value.baseData.Sid).Append(",");
                                }
                                string str = s.ToString().Substring(0, s.Length - 1);
                                Facade.getModule<FetterRoadController>().LevelFight(FetterRoadModel.Inst.AllMainLevelCfg[FetterRoadModel.Inst.CurMainLevelIndex].id, FetterRoadModel.Inst.CurLevelId, FetterRoadModel.Inst.CurBossData.DB.id, str, GameUtils.ListToStr(chooseRole.GuardFighterRoles, ",", "0")); 
                            }
                        };
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, boxInfo);
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHero"), Vector3.zero);
                }
            };
        });
    }

    void RefreshView(TempBossData data)
    {
        // Stored first because ClickFight and other code read the shown boss from the model.
        FetterRoadModel.Inst.CurBossData = data;
        // Any state above None counts as unlocked: the button is shown normal with its label, and
        // otherwise the lock icon replaces the label.
        if (data.BossState > FetterRoadModel.eBossState.None)
        {
            UI_FightBtn.SetButtonState(UIButtonColor.State.Normal, false);
            UI_FightBtn.transform.Find("Lock").gameObject.SetActive(false);
            UI_FightBtn.transform.Find("Lab").gameObject.SetActive(true);
        }
        else
        {
            UI_FightBtn.SetButtonState(UIButtonColor.State.Disabled, false);
            UI_FightBtn.transform.Find("Lock").gameObject.SetActive(true);
            UI_FightBtn.transform.Find("Lab").gameObject.SetActive(false);
        }

        // Each of the three times shows a fallback text when it is zero or less, and otherwise
        // shows a formatted text with the value.
        if (data.QTime <= 0)
        {
            UI_QLab.setText(Lang.get("FetterRoad_Tips21"));
        }else
        {
            UI_QLab.setText(Lang.get("FetterRoad_Tips16", data.QTime));
        }
        if (data.BTime <= 0)
        {
            UI_BLab.setText(Lang.get("FetterRoad_Tips22"));
        }
        else
        {
            UI_BLab.setText(Lang.get("FetterRoad_Tips17", data.BTime));
        }
        if (data.WTime <= 0)
        {
            UI_WLab.setText(Lang.get("FetterRoad_Tips23"));
        }
        else
        {
            UI_WLab.setText(Lang.get("FetterRoad_Tips18", data.WTime));
        }

        UI_FightNum.setText(Lang.get("FetterRoad_Tips45", FetterRoadModel.Inst.MaxFightNum - FetterRoadModel.Inst.FightNum));

        UI_LevelName.setText(data.DB.name1);
        UI_BossName.setText(data.DB.name);
        UI_BossDesc.setText(data.DB.bossDesc);
        if (data.BossState == FetterRoadModel.eBossState.None)
            UI_BossTex.SetGray(true);
        else
            UI_BossTex.SetGray(false);
        UI_BossTex.load(data.DB.tex);
        // Uses the first two entries of offset as the x and y shift, so offset needs at least two
        // values.
        UI_BossTex.transform.localPosition = Vector3.zero + new Vector3(data.DB.offset[0], data.DB.offset[1], 0);

        UI_PassCondition.setText(Lang.get("FetterRoad_Tips12"));
        // Old condition rows are removed before new ones are added. Rows are placed 35 units
        // apart, starting at -35; with three conditions they sit at -35, -70 and -105.
        GameUtils.TransfClearChilds(UI_PassCondition.transform);
        for (int i = 0; i < data.DB.passConditionDesc.Length; i++)
        {
            var _go = GameUtils.AddChild(UI_PassConditionItem, UI_PassCondition.transform);
            _go.SetActive(true);
            _go.transform.localPosition = new Vector3(0, -35 * (i + 1));
            _go.GetComponent<FUILabel>().setText(data.DB.passConditionDesc[i]);
        }

        // Lock conditions are hidden by default and rebuilt only for a boss whose state is None.
        UI_LockCondition.gameObject.SetActive(false);
        GameUtils.TransfClearChilds(UI_LockConditionTrans);
        if (data.BossState == FetterRoadModel.eBossState.None)
        {
            UI_LockCondition.gameObject.SetActive(true);
            for (int i = 0; i < data.DB.lockCondition.Length; i++)
            {
                var _go = GameUtils.AddChild(UI_LockConditionItem.gameObject, UI_LockConditionTrans);
                _go.SetActive(true);
                // CheckBossIsLocked also receives the row's label. The row is colored red when the
                // call returns false and green when it returns true.
                if (!FetterRoadModel.Inst.CheckBossIsLocked(data.DB.lockCondition[i], _go.GetComponent<FUILabel>()))
                {
                    _go.GetComponent<FUILabel>().color = Color.red;
                }else
                {
                    _go.GetComponent<FUILabel>().color = Color.green;
                }
            }
            // The UITable lays out the newly added rows on its next update.
            UI_LockConditionTrans.GetComponent<UITable>().repositionNow = true;
        }

        // Trims star icons beyond the config count. Missing stars are cloned from the first child,
        // spaced 40 units on x. For example, with one child and star 3, new stars go at x+40 and
        // x+80.
        for (int i = data.DB.star; i < UI_GetStar.childCount; i++)
        {
            UnityEngine.Object.Destroy(UI_GetStar.GetChild(i).gameObject);
        }
        var _star = UI_GetStar.GetChild(0).gameObject;
        for (int i = UI_GetStar.childCount; i < data.DB.star; i++)
        {
            var newStar = GameUtils.AddChild(_star, UI_GetStar);
            newStar.SetActive(true);
            newStar.transform.localPosition = new Vector3(_star.transform.localPosition.x + i * 40, 4);
        }

        // This follows the third boss's WTime rather than the shown boss, so the marker looks the
        // same on every tab.
        if (bossDataList[2].WTime <= 0)
            UI_Getted.SetActive(false);
        else
            UI_Getted.SetActive(true);

        GameUtils.TransfClearChilds(UI_AwardSv);
        for (int i = 0; i < data.DB.awards.Length; i++)
        {
            // Each award is formatted from its config entry and shown at size 0.7 with its count.
            // The click callback is empty.
            var _item = GetWidgets<CommonItem>(commonIten, UI_AwardSv);
            var _itemData = Utils.FormatCfgAward(data.DB.awards[i]);
            ItemUtils.LoadAwardItem(_item, _itemData, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_Size = 0.7f, C_ShowNum = true }, delegate(GameObject g, CommonInfo info) { });
        }
        // The grid lays out the freshly cloned items on its next update.
        UI_AwardSv.GetComponent<UIGrid>().repositionNow = true;

        GameUtils.TransfClearChilds(UI_BossSkillSv);
        for (int i = 0; i < data.DB.bossSkillId.Length; i++)
        {
            // Each boss skill id is looked up in SkillConfig and shown as a skill item with a
            // label and tips.
            var _skillCfg = GameConfig.get<SkillConfig>(data.DB.bossSkillId[i]);
            var _item = GetWidgets<CommonItem>(commonIten, UI_BossSkillSv);
            _item.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo() { S_SkillCfg = _skillCfg, C_Size = 0.8f, S_ShowLabel = true, C_IsClick = true, C_Scroll = true, C_ShowTips = true });
        }
        UI_BossSkillSv.GetComponent<UIGrid>().repositionNow = true;
    }

    public void InitData(List<TempBossData> data)
    {
        // Only stores the reference; nothing is drawn until ClickLeftBtn selects a tab.
        bossDataList = data;
    }
}
