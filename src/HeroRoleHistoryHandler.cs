/*
 * Restores hero screens when view history is unwound. Each handler's Recover rebuilds the hero
 * role view by dispatching HeroRoleShow with a role sid, the bottom-info flag, a tab index, the
 * role's position among called heroes and the called-hero list. It then uses the saved Datas array
 * to reopen whatever popup or panel sat on top. Several handlers dispatch LevelClose first. The
 * Microcosm variants take the sid from Datas[0], fix the tab to XIAOYUZHOU_3 and wrap the
 * arguments in a SyncUiEvent that is finished right after dispatch. Some also store arguments in
 * MicrocosmModel or delay a follow-up event by 0.2 s.
 */
using UnityEngine;
using System;

public class CompositeAndEquipmentViewHistoryHandler_HeroRole : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.LevelClose);
        // HeroRoleShow arguments, in order: role sid, bottom-info flag, current tab, the role's
        // index in the called-hero list, and that list. All of them come from the model's current
        // role, so mRoleData must be set before Recover runs.
        GlobalEvent.dispatch(eEventName.HeroRoleShow
                                 , HeroRoleModel.inst.mRoleData.Sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.inst.MHeroRoleIndex
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros()
                                 );
        // Datas[0] is not read here. Index 1 holds the item sid as text and index 2 the type,
        // converted with ToInt.
        if(Datas.Length>0)
        {
            string sid = Datas[1].ToString();
            int type = Datas[2].ToString().ToInt();
            // The equipment popup is reopened only when a HeroRoleView exists after the show
            // dispatch. The leading true is passed through to CompositeAndEquipmentViewShow
            // unchanged.
            HeroRoleView heroRoleView = BaseView.getView<HeroRoleView>();
            if (null != heroRoleView)
            {
                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow, true, sid, type);
            }
        }
    }
}

/// <summary>
/// Restores the hero view on the model's current tab, then optionally reopens the AdamWar panel
/// instead of an item popup.
/// </summary>
public class CompositeAndCoinViewHistoryHandler_HeroRole : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.LevelClose);
        GlobalEvent.dispatch(eEventName.HeroRoleShow
                                 , HeroRoleModel.inst.mRoleData.Sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.inst.MHeroRoleIndex
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros()
                                 );
       if(Datas.Length > 0)
        {
            // Datas[0] is read with bool.Parse, so it must be "True" or "False" (any letter case);
            // other text throws FormatException. The panel is reopened only when the value is true
            // and a HeroRoleView exists.
            if (bool.Parse(Datas[0].ToString()))
            {   
                HeroRoleView heroRoleView = BaseView.getView<HeroRoleView>();
                if (null != heroRoleView)
                {
                    heroRoleView.GetAdamWarView();
                }
            }
        }
        
    }
}

/// <summary>
/// Same steps as the HeroRole equipment handler, except CompositeAndEquipmentViewShow is dispatched
/// without checking for a HeroRoleView.
/// </summary>
public class CompositeAndEquipmentViewHistoryHandler_HeroRoleJiBan : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.LevelClose);
        GlobalEvent.dispatch(eEventName.HeroRoleShow
                                 , HeroRoleModel.inst.mRoleData.Sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.inst.MHeroRoleIndex
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros()
                                 );
        if (Datas.Length != 0)
        {
            string sid = Datas[1].ToString();
            int type = Datas[2].ToString().ToInt();
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow, true, sid, type);
        }
    }
}

public class CompositeAndEquipmentViewHistoryHandler_HeroCloth : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        // While the cloth trial view is open, nothing is closed. Otherwise LevelClose is sent only
        // if the level view exists, unlike the handlers above, which send it unconditionally.
        if (Facade.getModuleView<ClothTrialController, ClothTrialView>() != null)
        {
            //不返回
        }
        else if (Facade.getModuleView<LevelController, LevelView>() != null)
        {
            GlobalEvent.dispatch(eEventName.LevelClose);
        }

        // This handler checks mRoleData before use. It fixes the tab to SHENGYI_2 instead of the
        // model's current tab and passes the whole Datas array as a seventh HeroRoleShow argument.
        if (HeroRoleModel.inst.mRoleData != null)
        {
            GlobalEvent.dispatch(eEventName.HeroRoleShow
                                 , HeroRoleModel.inst.mRoleData.Sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros()
                                 , Datas);
        }
    }
}

/// <summary>
/// Its body matches CompositeAndEquipmentViewHistoryHandler_HeroCloth: a conditional LevelClose,
/// then HeroRoleShow on tab SHENGYI_2 with Datas attached.
/// </summary>
public class CompositeAndCoinViewHistoryHandler_HeroCloth : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        if (Facade.getModuleView<ClothTrialController, ClothTrialView>() != null)
        {
            //不返回
        }
        else if (Facade.getModuleView<LevelController, LevelView>() != null)
        {
            GlobalEvent.dispatch(eEventName.LevelClose);
        }

        if (HeroRoleModel.inst.mRoleData != null)
        {
            GlobalEvent.dispatch(eEventName.HeroRoleShow
                                 , HeroRoleModel.inst.mRoleData.Sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros()
                                 , Datas);
        }
    }
}

public class GetWayViewHistoryHandler_HeroUpStar : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {       
        if (Facade.getModuleView<LevelController, LevelView>() != null)
        {
           System.Enum level = Facade.getModuleView<LevelController, LevelView>().ShowEvent;
        }

        GlobalEvent.dispatch(eEventName.LevelClose);
        GlobalEvent.dispatch(eEventName.HeroRoleShow
                                 , HeroRoleModel.inst.mRoleData.Sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.inst.MHeroRoleIndex
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros()
                                 );
        
        // Datas[1] must be a RoleConfig and Datas[2] an ItemConfig, or the casts throw. Both are
        // copied to locals that the deferred callback captures.
        if(Datas.Length > 0)
        {
            var heroUpStarRoleConfig = (RoleConfig)Datas[1];
            var heroUpStarItemConfig = (ItemConfig)Datas[2];
            // GetWayViewShow is scheduled 0.2 s after HeroRoleShow has been dispatched, so the
            // get-way popup opens after the hero view has been requested.
            SetTimeout.add(0.2f,new CallBack(() => 
            {
                GlobalEvent.dispatch(eEventName.GetWayViewShow, heroUpStarRoleConfig, heroUpStarItemConfig, GetWayItemType.stone, -1, false,true);
            }),true,true);
        }
    }
}

public class GetStardustViewHistoryHandler_MicToSharasojyu : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        // The role comes from Datas[0] rather than the model's current role. Its called-hero index
        // is looked up for that saved sid, and the event is dispatched directly, without a
        // SyncUiEvent.
        if (Datas.Length > 0)
        {
            string sid = Datas[0].ToString();
            GlobalEvent.dispatch(eEventName.HeroRoleShow
                                 , sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros()
                                 );
        }
        
    }
}

public class GetStardustViewHistoryHandler_MicStarLifeToSharasojyu : ViewHistory.HistoryHandler
{

    public override void Recover(params object[] args)
    {
        if (Datas.Length > 0)
        {
            string sid = Datas[0].ToString();
            NebulaData nebulaData = (NebulaData)Datas[1];
            // Before the show event, OpenStarLifeArgs is replaced with a new two-slot array [sid,
            // nebulaData]. Datas[1] must be a NebulaData.
            MicrocosmModel.inst.OpenStarLifeArgs = new System.Object[2];
            MicrocosmModel.inst.OpenStarLifeArgs[0] = sid;
            MicrocosmModel.inst.OpenStarLifeArgs[1] = nebulaData;
            // The five show arguments go inside one SyncUiEvent, which is dispatched as the only
            // payload. TryFinish is called once dispatch has returned.
            SyncUiEvent sync = new SyncUiEvent(new object[] { sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros() });
            GlobalEvent.dispatch(eEventName.HeroRoleShow, sync);
            sync.TryFinish();
        }
    }
}

public class GetStardustViewHistoryHandler_FeelToSharasojyu : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        if (Datas.Length > 0)
        {
            string sid = Datas[0].ToString();
            // Datas[1] must be a FeelRegionData. It is captured by the delayed callback below.
            FeelRegionData fData = (FeelRegionData)Datas[1];
            SyncUiEvent sync = new SyncUiEvent(new object[] { sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros() });
            GlobalEvent.dispatch(eEventName.HeroRoleShow, sync);
            sync.TryFinish();
            // MicrocosmFeelOpen is queued 0.2 s later, so it runs after the synchronous show
            // dispatch and TryFinish.
            SetTimeout.add(0.2f, new CallBack(() =>
            {
                GlobalEvent.dispatch(eEventName.MicrocosmFeelOpen, sid, fData);
            }), true, true);
        }
    }
}

public class GetStardustViewHistoryHandler_MicToLevel : ViewHistory.HistoryHandler
{

    /// <summary>
    /// Same SyncUiEvent show as the Sharasojyu variants, with no model state stored and no
    /// follow-up event.
    /// </summary>
    public override void Recover(params object[] args)
    {
        if (Datas.Length > 0)
        {
            string sid = Datas[0].ToString();
            SyncUiEvent sync = new SyncUiEvent(new object[] { sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros() });
            GlobalEvent.dispatch(eEventName.HeroRoleShow, sync);
            sync.TryFinish();
        }
    }
}

public class GetStardustViewHistoryHandler_MicStarLifeToLevel : ViewHistory.HistoryHandler
{

    public override void Recover(params object[] args)
    {
        if (Datas.Length > 0)
        {
            string sid = Datas[0].ToString();
            // From here the body matches GetStardustViewHistoryHandler_MicStarLifeToSharasojyu: it
            // sets OpenStarLifeArgs, then performs the synchronous show.
            NebulaData nebulaData = (NebulaData)Datas[1];
            MicrocosmModel.inst.OpenStarLifeArgs = new System.Object[2];
            MicrocosmModel.inst.OpenStarLifeArgs[0] = sid;
            MicrocosmModel.inst.OpenStarLifeArgs[1] = nebulaData;
            SyncUiEvent sync = new SyncUiEvent(new object[] { sid
                                 , HeroRoleModel.inst.IsShowRoleInfoBottom
                                 , HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3
                                 , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(sid)
                                 , HeroRoleModel.inst.GetHasCalledHeros() });
            GlobalEvent.dispatch(eEventName.HeroRoleShow, sync);
            sync.TryFinish();
        }
    }
}

public class GetStardustViewHistoryHandler_MicFeelRegionEvolution : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        // Uses the model's current role and tab and appends Datas as a seventh argument. The
        // equipment popup is then requested with no arguments, and Datas length is not checked.
        GlobalEvent.dispatch(eEventName.HeroRoleShow
                              , HeroRoleModel.inst.mRoleData.Sid
                              , HeroRoleModel.inst.IsShowRoleInfoBottom
                              , HeroRoleModel.inst.MHeroRoleIndex
                              , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                              , HeroRoleModel.inst.GetHasCalledHeros()
                              , Datas
                              );
        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
    }
}

public class GetStardustViewHistoryHandler_CoinInfo_MicFeelRegionEvolution : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        // Same HeroRoleShow call as the previous handler, but without reopening the equipment
        // popup.
        GlobalEvent.dispatch(eEventName.HeroRoleShow
                              , HeroRoleModel.inst.mRoleData.Sid
                              , HeroRoleModel.inst.IsShowRoleInfoBottom
                              , HeroRoleModel.inst.MHeroRoleIndex
                              , HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(HeroRoleModel.inst.mRoleData.Sid)
                              , HeroRoleModel.inst.GetHasCalledHeros()
                              , Datas
                              );
    }
}

//背包物品的弹框类
public class BagItemInfoViewHistoryHandler_FunToBagItemInfo : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        // Datas[0] holds the bag item id as text. The item is shown only if the bag module's view
        // currently exists; otherwise nothing happens.
        if (Datas.Length > 0)
        {
            string bagId = Datas[0].ToString();
            BagItemView bagItemView = Facade.getModuleView<BagItemController, BagItemView>();
            if (bagItemView != null)
                bagItemView.SetItemShow(bagId);
        }
    }
}
