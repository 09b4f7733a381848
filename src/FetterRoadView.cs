/*
 * Shows the main-level chapter selected in FetterRoadModel, and the left and right buttons cycle
 * CurMainLevelIndex, the same index GetRank reads. Unlocked chapters open the level widget on
 * click. Start wires the buttons, shows the remaining fights, and reopens the level widget when
 * BattleJump is set. A TimeToFiveClock event starts a delayed GetInfo refresh that closes the
 * view.
 */
using System.Collections.Generic;
using UnityEngine;

public class FetterRoadView : BaseView {
    [ViewComponentBind(AbsolutePath = "UserTitle")]
    public Transform UserTitle;
    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform Widgets;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUITexture UI_Tex;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUITexture UI_Name;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Num;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_LeftBtn;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_RightBtn;
    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_NoOpen;




    FetterRoadModel model;
    protected override void Awake()
    {
        base.Awake();
        // Cached in Awake so that Start, LoadTex and the click handlers all share the singleton.
        model = FetterRoadModel.Inst;
    }
    protected override void Start()
    {
        base.Start();
        UI_Close.OnClickCallback = ClickClose;
        UI_Help.OnClickCallback = ClickHelp;
        UI_LeftBtn.OnClickCallback = ClickLeft;
        UI_RightBtn.OnClickCallback = ClickRight;

        // Remaining attempts are MaxFightNum minus FightNum from the last GetInfo, so 5 and 2 show
        // 3.
        UI_Num.setText(Lang.get("FetterRoad_Tips1", FetterRoadModel.Inst.MaxFightNum - FetterRoadModel.Inst.FightNum));
        LoadTex(model.AllMainLevelCfg[model.CurMainLevelIndex]);
        // When BattleJump is set, the level widget for the current chapter opens straight away.
        if (FetterRoadModel.Inst.BattleJump)
        {
            FetterRoadLevelView view = this.GetWidgets<FetterRoadLevelView>(ViewInfo.DicGet("Level"), Widgets);
            view.InitData(model.LevelData[model.AllMainLevelCfg[model.CurMainLevelIndex].id]);
        }
        CommonUserTittle comUserTittle = this.GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UserTitle);
        comUserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, RefreshTime);
    }
    void RefreshTime(params object[] args)
    {
        // Waits 30 units of DelayRun before refreshing; the view closes and the tip shows only if
        // GetInfo reaches its success callback.
        DelayRun(30, () =>
        {
            GameNetBase.getNet<FetterRoadNet>().GetInfo(() =>
            {
                ClickClose(null);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_Tips57"));
            });
        });
    }

    void LoadTex(FetterRoadMainLevelCfg cfg)
    {
        UI_Tex.load(cfg.tex);
        UI_Name.load(cfg.name);
        UI_Name.MakePixelPerfect();

        // Only state 1 enables the chapter; any other value grays the name, disables the texture
        // button and shows UI_NoOpen.
        if (cfg.state == 1)
        {
            UI_NoOpen.SetActive(false);
            UI_Name.SetGray(false);
            UI_Tex.GetComponent<FUIButton>().SetButtonState(FUIButton.State.Normal, false);

            // The handler captures cfg, so a click opens the level data of the chapter that was
            // loaded when this ran.
            UI_Tex.GetComponent<FUIButton>().OnClickCallback = delegate (GameObject go)
            {
                FetterRoadLevelView view = this.GetWidgets<FetterRoadLevelView>(ViewInfo.DicGet("Level"), Widgets);
                view.InitData(model.LevelData[cfg.id]);
            };
        }
        else
        {
            UI_NoOpen.SetActive(true);
            UI_Name.SetGray(true);
            UI_Tex.GetComponent<FUIButton>().SetButtonState(FUIButton.State.Disabled, true);
        }
    }

    private void ClickRight(GameObject arg0)
    {
        model.CurMainLevelIndex++;
        // Wraps past the end, so with 3 chapters index 2 goes to 0; ClickLeft wraps the other way,
        // from 0 to 2.
        if (model.CurMainLevelIndex > model.AllMainLevelCfg.Count - 1)
            model.CurMainLevelIndex = 0;
        LoadTex(model.AllMainLevelCfg[model.CurMainLevelIndex]);
    }

    private void ClickLeft(GameObject arg0)
    {
        model.CurMainLevelIndex--;
        if (model.CurMainLevelIndex < 0)
            model.CurMainLevelIndex = model.AllMainLevelCfg.Count - 1;
        LoadTex(model.AllMainLevelCfg[model.CurMainLevelIndex]);
    }

    public void ClickClose(GameObject arg0)
    {
        SyncUiEvent evt = new SyncUiEvent();
        CloseAndDispatchFullView(evt);
        // TryFinish is called on the same event after CloseAndDispatchFullView.
        evt.TryFinish();
    }
    

    void ClickHelp(GameObject arg0)
    {
        CommonRuleWidget comW = this.GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("help"), this.transform);
        // The whole FetterRoadHelpCfg table is handed to the rule widget.
        Dictionary<string, ConfigData> dic = Config.getConfig<FetterRoadHelpCfg>();
        comW.SetData(dic);
    }


}
