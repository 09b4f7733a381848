/// <summary>
/// Ties ClothTrialView to its show and close events and to ClothTrialModel, and forwards the fight
/// and result events to the network layer. Opening is refused below player level 20. Otherwise the
/// first synced argument, if present, becomes the current chapter, and without it the role
/// equipment info is cleared. The buy-count panel events are registered only in onShow.
/// </summary>
public class ClothTrialController : BaseController
{
    public ClothTrialController() : base(typeof(ClothTrialView), eEventName.ClothTrialShow, eEventName.ClothTrialClose)
    {

        this.SetModel<ClothTrialModel>();
        GlobalEvent.add(eEventName.ClothTrialFight, Fight, false);
        GlobalEvent.add(eEventName.ClothTrialResult, Result, false);
    }

    protected override void onPreShow(params object[] args)
    {
        if (UserInfoModel.inst.Lv < 20)
        {
            // The 20 in this message is written out separately from the check above it and sits
            // between two language strings.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { title = Lang.get("tips_tips"), content = Lang.get("ScriptLang_219")+20+Lang.get("ScriptLang_220"), btns = "Ok" });
        }
        else
        {
            object[] objectargs = SyncUiEvent.GetArgs(args);
            if (objectargs != null && objectargs.Length > 0 && objectargs[0] != null)
            {
                ClothTrialModel.s_instance.m_currentChapterID = objectargs[0].ToString();
            }
            else
                HeroRoleModel.inst.ClearMRoleEquipInfo();
            base.onPreShow(args);
        }
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        GlobalEvent.add(eEventName.ClothTrialBuyCountTipPanelShow, BuyCountTipPanelShow, false);
        GlobalEvent.add(eEventName.ClothTrialBuyCountTipPanelClose, BuyCountTipPanelClose, false);
    }

    private void BuyCountTipPanelShow(params object[] args)
    {
        GetView<ClothTrialView>().m_BuyCountTipPanel.SetActive(true);
    }

    private void BuyCountTipPanelClose(params object[] args)
    {
        GetView<ClothTrialView>().m_CTBuyCountTipPanelView.OnClose();
    }

    private void Fight(params object[] args)
    {
        // The argument order is fixed (two ints, two strings, a callback); any other order or type
        // makes a cast throw InvalidCastException.
        getNet<ClothTrialNet>().OnFight((int)args[0],(int)args[1],(string)args[2], (string)args[3],(CallBack<object>)args[4]);
    }

    private void Result(params object[] args)
    {
        getNet<BattleNet>().ClothGameOver((int)args[0], (int)args[1], (ErlByteArray)args[2], (CallBack<GameOverData>)args[3]);
    }
}
