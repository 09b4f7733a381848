/*
 * Drives the hero role screen, which a player reaches by obtaining a hero or by tapping a hero
 * portrait. The constructor registers the view type, its show and close events and the model, then
 * subscribes handlers that mostly turn failure codes from the server into small localized tips.
 * When the screen opens, onShow unpacks the synced arguments into HeroRoleModel's shared selection
 * fields before anything reads them, then dispatches MainUIClose and unlocks the UI. Refresh and
 * right-mask events go to the live HeroRoleView when one exists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// HeroRoleController:
/// 有两个进入源头
/// 1:通过(道具，任务，活动，抽将，神器，月卡)获得英雄的时候
/// 2:点击英雄头像的时候
/// </summary>
public class HeroRoleController : BaseController
{
    public HeroRoleController() : base(typeof(HeroRoleView), eEventName.HeroRoleShow, eEventName.HeroRoleClose)
    {
        // HeroRoleModel.inst is resolved through Facade by this controller type together with the
        // model type, and that lookup depends on this registration.
        SetModel<HeroRoleModel>();

        // These subscriptions are made once, in the constructor, so they stay active whether or
        // not the view is open; most of the handlers only show tips.
        GlobalEvent.add(eEventName.RoleRisesStarDef, OnRisesStarDef);
        GlobalEvent.add(eEventName.RoleSkillUpgradeDef, OnUpgradeSkillLvDef);
        GlobalEvent.add(eEventName.RoleSkillUpgradeMax, OnSkillUpgradeMax);
        GlobalEvent.add(eEventName.RoleUpgradeByEatTool, OnRoleUpgradeByEatTool);
        GlobalEvent.add(eEventName.RoleUpgradeByEatToolDef, OnRoleUpgradeDef);
        GlobalEvent.add(eEventName.HeroRoleInfoRefresh, OnHeroRoleInfoRefresh);
        GlobalEvent.add(eEventName.HeroRoleRightMaskShowOrClose, OnHeroRoleRightMaskShowOrClose);
    }

    void onUserInfoInitComplete(params object[] args)
    {
        // For every owned role, the stole bonus and JiBan bonus caches are rebuilt before
        // OnUpdateProp(All) recomputes that role, so the recompute reads fresh bonus values.
        for(int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData  roleData = BagModel.inst.RoleDataList[i];
            ClothModel.Inst.UpdateStoleResponseAddProp(roleData.Sid);
            HeroRoleModel.inst.UpdateJiBanProp(roleData.Sid);
            roleData.OnUpdateProp(Def.ePropType.All);
        }        
    } 

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        // The callback is built and invoked right away with the arguments from
        // SyncUiEvent.GetArgs. The expected layout is [sid or -1, bool show bottom, tab index,
        // index in list, list of RoleConfig], which matches what HeroRoleModel.OpenHeroInfoView
        // dispatches.
        CallBack<object[]> callback = new CallBack<object[]>(delegate(object[] _args)
        {
            // With no arguments, nothing in the model changes and LockUI(false) is not called.
            if (_args.Length != 0)
            {
                string closeSid = _args[0].ToString();
                HeroRoleModel.inst.mRoleConfigSid = closeSid.ToInt();
                bool isShowRoleInfoBottom = false;
                HeroRoleModel.HeroRoleIndex mHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3;
                int roleIndex = 0;
                List<RoleConfig> arrList = HeroRoleModel.inst.GetHasCalledHeros();
                RoleData roleData = null;

                // By default the first hero in GetHasCalledHeros order is selected, which is the
                // highest level, with ties broken by higher fighting value.
                if (arrList != null && arrList.Count > 0)
                {
                    roleData = BagModel.inst.GetRoleDataBySid(arrList[0].Sid);
                }

                // A sid of -1 keeps the default hero, a hidden bottom and the XIAOYUZHOU_3 tab.
                // Any other sid reads the flag from slot 1 and the tab from slot 2, and selects
                // that hero.
                if (closeSid.ToInt() != -1)
                {
                    isShowRoleInfoBottom = (bool)_args[1];
                    mHeroRoleIndex = (HeroRoleModel.HeroRoleIndex)_args[2];
                    roleData = BagModel.inst.GetRoleDataBySid(closeSid);
                }
                HeroRoleModel.inst.mRoleData = roleData;
                HeroRoleModel.inst.IsShowRoleInfoBottom = isShowRoleInfoBottom;
                HeroRoleModel.inst.MHeroRoleIndex = mHeroRoleIndex;
                // Index and list are read from the arguments only when more than three are given.
                // Otherwise the index is 0 and the list is the called-heroes list built above. For
                // example, OpenHeroInfoView passes five arguments, so its index and list are used.
                if (_args.Length > 3)
                {
                    roleIndex = (int)_args[3];
                    arrList = (List<RoleConfig>)_args[4];
                }
                HeroRoleModel.inst.mIndex = roleIndex;
                HeroRoleModel.inst.mRoleList = arrList;

                #region 因为标志位  不能再onShow 事件的时候隐藏掉
                // The outgoing config is saved as the last config before the current one is
                // replaced, which lets the view compare the two.
                HeroRoleModel.inst.m_lastRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
                // When roleIndex is outside arrList, or arrList is null, no current config is set.
                HeroRoleModel.inst.m_currentRoleConfig = (arrList != null && roleIndex >= 0 && roleIndex < arrList.Count) ? arrList[roleIndex] : null;
                //main UI 层级调整   不能放在OnShow 会导致Sound的添加顺序错误
                GlobalEvent.dispatch(eEventName.MainUIClose, args);
                #endregion

                // This unlock runs only after all model fields above are set.
                BaseView.LockUI(false, "", 0);
            }
        });
        callback.Invoke(SyncUiEvent.GetArgs(args));
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }

    private void OnRoleUpgradeDef(params object[] args)
    {
        // The first argument's text is shown as the tip unchanged.
        GlobalEvent.dispatch(eEventName.SmallTipsShow, args[0].ToString(), Vector3.zero);
    }

    private void OnRoleUpgradeByEatTool(params object[] args)
    {
    }

    private void OnSkillUpgradeMax(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("skillUpgradeMax"), Vector3.zero);
    }

    private void OnUpgradeSkillLvDef(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("skillUpgradeDef"), Vector3.zero);
    }

    private void OnHeroRoleInfoRefresh(params object[] args)
    {
        // The lookup returns null when the view is not open, and in that case the refresh is
        // dropped.
        HeroRoleView view = BaseView.getView<HeroRoleView>();
        if (null != view) view.OnHeroRoleInfoRefresh(args);
    }

    private void OnHeroRoleRightMaskShowOrClose(params object[] args)
    {
        if (null != view) GetView<HeroRoleView>().OnHeroRoleRightMaskShowOrClose((bool)args[0]);
    }

    private void OnRisesStar(params object[] args)
    {
    }

    private void OnRisesStarSuc()
    {

    }

    private void OnRisesStarDef(params object[] args)
    {
        // Each known server error code is mapped to a localized tip. Any other code shows nothing.
        switch (args[0].ToString())
        {
            case "prop_error":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarPropError"), Vector3.zero);
                break;
            case "max_star":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarDefMax"), Vector3.zero);
                break;
            case "herosiderror":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarHeroSidError"), Vector3.zero);
                break;
            case "hero_not_exist":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarHeroNotExist"), Vector3.zero);
                break;
        }
    }
}
