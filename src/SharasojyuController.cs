/*
 * Connects one game feature's screens and server requests to the global event bus. The constructor
 * registers the model and subscribes one handler per event name. Each handler then does one of two
 * things: it switches a panel on SharasojyuView, or it forwards its arguments to SharasojyuNet or
 * BattleNet. Every handler reads its object array by position and casts each element, so the
 * dispatcher must send elements in the same order and with the same boxed types. Server requests
 * carry a callback supplied by the dispatcher, so results go back to the dispatcher rather than to
 * this controller. Opening the feature first passes an unlock check in onPreShow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The view type and the feature's show and close event names go to the base constructor. Every
/// handler below reaches the view through GetView and the network layers through getNet.
/// </summary>
public class SharasojyuController : BaseController
{
    #region    基础

    /// <summary>
    /// 构造
    /// </summary>
    public SharasojyuController()
        : base(typeof(SharasojyuView), eEventName.SharasojyuShow, eEventName.SharasojyuClose)
    {
        SetModel<SharasojyuModel>();

        // Everything up to the RPC region drives UI only. Most pairs activate a panel on show and
        // hand closing to that panel's own view object, so any close-time cleanup lives in the
        // panel views, not here.
        GlobalEvent.add(eEventName.Sharasojyu_RefreshNotice, RefreshNotice, false);

        GlobalEvent.add(eEventName.Sharasojyu_MainShow, MainShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_MainClose, MainClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_SelectRolePanelShow, SelectRolePanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_SelectRolePanelClose, SelectRolePanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_CheckBattleArrayPanelShow, CheckBattleArrayPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_CheckBattleArrayPanelClose, CheckBattleArrayPanelClose, false);
		
        GlobalEvent.add(eEventName.Sharasojyu_checkPanelShow, checkPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_checkPanelClose, checkPanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_revengePanelShow, revengePanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_revengePanelClose, revengePanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_revengePanelShow, revengePanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_revengePanelClose, revengePanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_MoveBackWorningShow, MoveBackWorningShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_MoveBackWorningClose, MoveBackWorningClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_BattlefieldReportPanelShow, BattlefieldReportPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_BattlefieldReportPanelClose, BattlefieldReportPanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_OfferARewardPanelShow, OfferARewardPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_OfferARewardPanelClose, OfferARewardPanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_RankListPanelShow, RankListPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_RankListPanelClose, RankListPanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_LootPointPanelShow, LootPointPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_LootPointPanelClose, LootPointPanelClose, false);
        GlobalEvent.add(eEventName.Sharasojyu_LootPointPanelRefresh, LootPointPanelRefresh, false);
        GlobalEvent.add(eEventName.Sharasojyu_LootCountTipPanelShow, LootCountTipPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_LootCountTipPanelClose, LootCountTipPanelClose, false);

        GlobalEvent.add(eEventName.Sharasojyu_mainPanelShow, MainPanelShow, false);
        GlobalEvent.add(eEventName.Sharasojyu_mainPanelClose, MainPanelClose, false);
        #region RPC
        // Notice runs once, during construction, before any RPC event is subscribed. It takes no
        // arguments and does not depend on any dispatch.
        Notice();

        // Where a handler passes args[n] through Utils.StrToInt, the dispatcher sends that value
        // as a string. Where a handler casts straight to int, the dispatcher must box an int.
        // Sending the other form throws an InvalidCastException at the cast.
        GlobalEvent.add(eEventName.Sharasojyu_GetProductionInfo, GetProductionInfo, false);
        GlobalEvent.add(eEventName.Sharasojyu_GetResourcePoint, GetResourcePoint, false);
        GlobalEvent.add(eEventName.Sharasojyu_OpenResourcePoint, OpenResourcePoint, false);
        GlobalEvent.add(eEventName.Sharasojyu_ChangeArray, ChangeArray, false);
        GlobalEvent.add(eEventName.Sharasojyu_Gains, Gains, false);
        GlobalEvent.add(eEventName.Sharasojyu_Exp_Gains, ExpGains, false);

        GlobalEvent.add(eEventName.Sharasojyu_GetSnatchTarget, GetSnatchTarget, false);
        GlobalEvent.add(eEventName.Sharasojyu_RefreshSnatchTarget, RefreshSnatchTarget, false);
        GlobalEvent.add(eEventName.Sharasojyu_BuyLootCount, BuyLootCount, false);
        GlobalEvent.add(eEventName.Sharasojyu_BuyRefreshLootCount, BuyRefreshLootCount, false);
        GlobalEvent.add(eEventName.Sharasojyu_SnatchFight, SnatchFight, false);
        GlobalEvent.add(eEventName.Sharasojyu_SnatchResult, SnatchResult, false);

        GlobalEvent.add(eEventName.Sharasojyu_RevengeFight, RevengeFight, false);
        GlobalEvent.add(eEventName.Sharasojyu_RevengeResult, RevengeResult, false);

        GlobalEvent.add(eEventName.Sharasojyu_RewardFight, RewardFight, false);
        GlobalEvent.add(eEventName.Sharasojyu_RewardResult, RewardResult, false);

        GlobalEvent.add(eEventName.Sharasojyu_GetFightMsg, GetFightMsg, false);
        GlobalEvent.add(eEventName.Sharasojyu_GetRewardMsg, GetRewardMsg, false);
        GlobalEvent.add(eEventName.Sharasojyu_GetReleaseMsg, GetReleaseMsg, false);
        GlobalEvent.add(eEventName.Sharasojyu_ReleaseReward, ReleaseReward, false);
        GlobalEvent.add(eEventName.Sharasojyu_GetRoleResource, GetRoleResource, false);

        GlobalEvent.add(eEventName.Sharasojyu_GetRankInfo, GetRankInfo, false);
        GlobalEvent.add(eEventName.Sharasojyu_Verify, GetVerify, false);

        #endregion

        GlobalEvent.add(eEventName.Sharasojyu_GetLootObject, GetLootObject, false);

    }

    private void ExpGains(object[] args)
    {
        // args[0] is a string id converted to int. args[1] is the callback that receives the
        // resulting award list.
        getNet<SharasojyuNet>().OnExpGains(Utils.StrToInt((string)args[0]), (CallBack<List<AwardData>>)args[1]);
    }

    protected override void onPreShow(params object[] args)
    {
        // If the unlock data's Flag is false, its TipStr is shown as a small tip at Vector3.zero
        // and base.onPreShow is skipped, so the view does not open. Only when Flag is true does
        // showing continue through the base class.
        FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sharasojyu, false, null, null);
        if (!data.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { data.TipStr, Vector3.zero });
        }
        else base.onPreShow(args);
    }

    protected virtual void onShow()
    {
        // Nothing is added here; showing is left entirely to the base implementation.
        base.onShow();
    }
    #endregion

    private void RefreshNotice(params object[] args)
    {
        // The null check means a notice refresh that arrives while the view is closed is ignored
        // instead of throwing.
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view)
        {
            view.OnRefreshNotice();
        }
    }

    private void MainShow(params object[] args)
    {
        // The result of GetView is used without a null check, so this handler and MainClose need
        // the view to be open when their events are dispatched.
        GetView<SharasojyuView>().m_Main.SetActive(true);
    }

    private void MainClose(params object[] args)
    {
        GetView<SharasojyuView>().OnMainClose();
    }

    private void SelectRolePanelShow(params object[] paras)
    {
        // The panel is activated first, then the button type from paras[0] is set. paras[0] must
        // be a boxed SelectRolePanelView.StartButtonType.
        GetView<SharasojyuView>().m_SelectRolePanel.SetActive(true);
        GetView<SharasojyuView>().m_SelectRolePanelView.OnSetStartButtonType((SelectRolePanelView.StartButtonType)paras[0]);

        // The two position values are optional. With fewer than three elements both default to 0.
        // A call with the button type plus 1.5f and 2f gives OnInitSelectPanel(1.5, 2). A call
        // with only two elements still gives (0, 0). The values must be boxed floats, because
        // unboxing a boxed double or int as float throws.
        if (paras.Length < 3)
        {
            GetView<SharasojyuView>().m_SelectRolePanelView.OnInitSelectPanel(0, 0);
        }
        else
        {
            GetView<SharasojyuView>().m_SelectRolePanelView.OnInitSelectPanel((float)paras[1], (float)paras[2]);
        }
        // Initialisation for the button type and the refresh of the chosen-hero grid both run
        // after the position setup, in that order.
        GetView<SharasojyuView>().m_SelectRolePanelView.OnSetStartButtonTypeAndInit();
        GetView<SharasojyuView>().m_SelectRolePanelView.OnRefreshChoosenHeroGrid();
    }

    private void SelectRolePanelClose(params object[] paras)
    {
        GetView<SharasojyuView>().m_SelectRolePanelView.OnClose();
    }

    private void CheckBattleArrayPanelShow(params object[] paras)
    {
        GetView<SharasojyuView>().m_checkBattleArrayPanel.SetActive(true);
        // The state from paras[0], a boxed int, is stored before OnRefresh is called, so the
        // refresh draws with the new state.
        GetView<SharasojyuView>().m_CheckBattleArrayPanelView.m_state = (int)paras[0];
        GetView<SharasojyuView>().m_CheckBattleArrayPanelView.OnRefresh();
    }

    private void CheckBattleArrayPanelClose(params object[] args)
    {
        GetView<SharasojyuView>().m_CheckBattleArrayPanelView.OnSetInActive();
    }

    private void checkPanelShow(params object[] paras)
    {

    }

    private void checkPanelClose(params object[] args)
    {

    }

    private void revengePanelShow(params object[] paras)
    {
        // From here on, most view handlers check the view for null and do nothing when it is
        // absent. Show handlers only activate the panel GameObject, and close handlers call the
        // panel view's own close method.
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_revengePanel.SetActive(true);
    }

    private void revengePanelClose(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_RevengePanelView.OnClose();
    }

    private void OfferARewardPanelShow(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_OfferARewardPanel.SetActive(true);
    }

    private void OfferARewardPanelClose(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_OfferARewardPanelView.OnClose();
    }

    private void RankListPanelShow(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_RankListPanel.SetActive(true);
    }

    private void RankListPanelClose(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_RankListPanelView.OnClose();
    }

    private void LootPointPanelShow(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_LootPointPanel.SetActive(true);
    }

    private void LootPointPanelClose(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        // This loot point panel closes through DoClose, not the OnClose used by the other panels.
        if (null != view) view.m_LootPointPanelView.DoClose();
    }

    private void LootPointPanelRefresh(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        // paras[0] must be a boxed int. It is passed to the panel's refresh.
        if (null != view) view.m_LootPointPanelView.OnRefresh((int)paras[0]);
    }

    private void LootCountTipPanelShow(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view)
        {
            // The tip panel is activated before it is refreshed with the int in paras[0], so the
            // refresh runs on an active panel.
            view.m_LootCountTipPanel.SetActive(true);
            view.m_LootCountTipPanelView.OnRefresh((int)paras[0]);
        }
    }

    private void LootCountTipPanelClose(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_LootCountTipPanelView.OnClose();
    }

    private void MoveBackWorningShow(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_MoveBackWorning.SetActive(true);
    }

    private void MoveBackWorningClose(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_MoveBackWorningView.OnClose();
    }

    private void BattlefieldReportPanelShow(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_BattlefieldReportPanel.SetActive(true);
    }

    private void BattlefieldReportPanelClose(params object[] paras)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.m_BattlefieldReportPanelView.OnClose();
    }

    private void MainPanelShow(params object[] args)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        // Unlike the other show and close pairs, the main panel is switched by a single view
        // method that takes a flag, not by activating a GameObject.
        if (null != view) view.SetMainPanelUIShow(true);
    }

    private void MainPanelClose(params object[] args)
    {
        SharasojyuView view = GetView<SharasojyuView>();
        if (null != view) view.SetMainPanelUIShow(false);
    }
    #region RPC
    private void GetProductionInfo(params object[] args)
    {
        // Takes only a callback; no id is sent with this request.
        getNet<SharasojyuNet>().OnGetProductionInfo((CallBack)args[0]);
    }

    private void GetResourcePoint(params object[] args)
    {
        // The resource point id goes to the net layer as the string it arrived as.
        // OpenResourcePoint converts its own id with StrToInt, though dispatchers send a string in
        // both cases.
        getNet<SharasojyuNet>().OnGetResourcePoint((string)args[0], (CallBack<SharasojyuModel.ProductionPointInfoFromServer>)args[1]);
    }

    private void OpenResourcePoint(params object[] args)
    {
        getNet<SharasojyuNet>().OnOpenResourcePoint(Utils.StrToInt((string)args[0]), (CallBack<SharasojyuModel.ProductionPointInfoFromServer>)args[1]);
    }

    private void ChangeArray(params object[] args)
    {
        // args[0] is a string id converted to int, and args[1] must be a boxed int. args[2] is a
        // string passed unchanged. args[3] is a callback that receives both the updated point info
        // and an award list.
        getNet<SharasojyuNet>().OnChangeArray(Utils.StrToInt((string)args[0]), (int)args[1], (string)args[2], (CallBack<SharasojyuModel.ProductionPointInfoFromServer, List<AwardData>>)args[3]);
    }

    private void Gains(params object[] args)
    {
        // Same callback shape as ChangeArray: updated point info plus awards. Only the id is sent.
        getNet<SharasojyuNet>().OnGains(Utils.StrToInt((string)args[0]), (CallBack<SharasojyuModel.ProductionPointInfoFromServer, List<AwardData>>)args[1]);
    }

    private void GetSnatchTarget(params object[] args)
    {
        // Both snatch-target handlers take a string id converted to int and a plain callback with
        // no typed result.
        getNet<SharasojyuNet>().OnGetSnatchTarget(Utils.StrToInt((string)args[0]), (CallBack)args[1]);
    }

    private void RefreshSnatchTarget(params object[] args)
    {
        getNet<SharasojyuNet>().OnRefreshSnatchTarget(Utils.StrToInt((string)args[0]), (CallBack)args[1]);
    }

    private void BuyLootCount(params object[] args)
    {
        getNet<SharasojyuNet>().OnBuyLootCount((CallBack)args[0]);
    }

    private void BuyRefreshLootCount(params object[] args)
    {
        getNet<SharasojyuNet>().OnBuyRefreshLootCount((CallBack)args[0]);
    }

    private void SnatchFight(params object[] args)
    {
        // The fight request converts args[0] to int and passes args[1] to args[4] as strings. Its
        // callback receives an ErlArray.
        getNet<SharasojyuNet>().OnSnatchFight(Utils.StrToInt((string)args[0]), (string)args[1], (string)args[2], (string)args[3], (string)args[4], (CallBack<ErlArray>)args[5]);
    }

    private void SnatchResult(params object[] args)
    {
        // Fight outcomes go through BattleNet, not SharasojyuNet, and report back with
        // GameOverData. args[0] is an ErlByteArray. args[1] and args[5] are strings converted to
        // int, and args[2] to args[4] are strings passed through.
        getNet<BattleNet>().SharasojyuSnatchGameOver((ErlByteArray)args[0], Utils.StrToInt((string)args[1]), (string)args[2], (string)args[3], (string)args[4], Utils.StrToInt((string)args[5]), (CallBack<GameOverData>)args[6]);
    }

    private void RevengeFight(params object[] args)
    {
        // Here the conversion is on args[1], not args[0]. args[0], args[2] and args[3] stay
        // strings, and args[4] is the ErlArray callback.
        getNet<SharasojyuNet>().OnRevengeFight((string)args[0], Utils.StrToInt((string)args[1]), (string)args[2], (string)args[3], (CallBack<ErlArray>)args[4]);
    }

    private void RevengeResult(params object[] args)
    {
        // Same shape as SnatchResult but with one string fewer: args[1] is converted, args[2] and
        // args[3] pass through, and args[4] is the callback.
        getNet<BattleNet>().SharasojyuRevengeGameOver((ErlByteArray)args[0], Utils.StrToInt((string)args[1]), (string)args[2], (string)args[3], (CallBack<GameOverData>)args[4]);
    }

    private void RewardFight(params object[] args)
    {
        // All five request values are passed as strings with no conversion.
        getNet<SharasojyuNet>().OnRewardFight((string)args[0], (string)args[1], (string)args[2], (string)args[3], (string)args[4], (CallBack<ErlArray>)args[5]);
    }

    private void RewardResult(params object[] args)
    {
        // args[1] is the only converted value. args[2] to args[4] are strings, and args[5] is the
        // GameOverData callback.
        getNet<BattleNet>().SharasojyuRewardGameOver((ErlByteArray)args[0], Utils.StrToInt((string)args[1]), (string)args[2], (string)args[3], (string)args[4], (CallBack<GameOverData>)args[5]);
    }

    private void GetFightMsg(params object[] args)
    {
        // args[0] is cast directly to int, so the dispatcher must box an int here, not a string.
        getNet<SharasojyuNet>().OnGetFightMsg((int)args[0], (CallBack)args[1]);
    }

    private void GetRewardMsg(params object[] args)
    {
        getNet<SharasojyuNet>().OnGetRewardMsg((CallBack)args[0]);
    }

    private void GetReleaseMsg(params object[] args)
    {
        getNet<SharasojyuNet>().OnGetReleaseMsg((CallBack)args[0]);
    }

    private void ReleaseReward(params object[] args)
    {
        // Three string values and a plain callback are passed unchanged.
        getNet<SharasojyuNet>().OnReleaseReward((string)args[0], (string)args[1], (string)args[2], (CallBack)args[3]);
    }

    private void GetRoleResource(params object[] args)
    {
        getNet<SharasojyuNet>().OnGetRoleResource((string)args[0], (CallBack)args[1]);
    }

    private void GetRankInfo(params object[] args)
    {
        // As with GetFightMsg, args[0] must already be a boxed int.
        getNet<SharasojyuNet>().OnGetRankInfo((int)args[0], (CallBack)args[1]);
    }

    private void GetVerify(params object[] args)
    {
        // The callback receives an untyped object result.
        getNet<SharasojyuNet>().OnVerify((int)args[0], (CallBack<System.Object>)args[1]);
    }
    private void Notice()
    {
        // Called only from the constructor within this class.
        getNet<SharasojyuNet>().OnNotice();
    }


    private void GetLootObject(params object[] args)
    {
        // Although subscribed apart from the RPC calls, this handler sends no request. It passes a
        // string and a boxed int to the loot point panel view. The view is not null-checked, so it
        // must be open.
        GetView<SharasojyuView>().m_LootPointPanelView.OnGetLootObject((string)args[0], (int)args[1]);
    }
    #endregion
}
