/*
 * Prepares and shows the hero view. Before the view shows, onPreShow reads a tab index and an
 * optional bottom-panel flag from the show arguments and writes them to the shared HeroRoleModel
 * singleton. It then checks the level and function-open state for gated tabs, showing a small tip
 * when a check fails. After the view shows, onShow tells the guide system that the hero bag view
 * has loaded.
 */
using System;
using Lorbebex;
public class HeroBgController : BaseController
{
    /// <summary>
    /// Registers HeroBgView as the view type, opened by the HeroBgShow event and closed by
    /// HeroBgClose.
    /// </summary>
    public HeroBgController() : base(typeof(HeroBgView), eEventName.HeroBgShow, eEventName.HeroBgClose)
    {

    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        GuideDoSomething();
    }
    protected override void onPreShow(params object[] args)
    {
        // Holds all pre-show logic. A return inside it only leaves this delegate, so
        // base.onPreShow below still runs and the index already written to the model stays set.
        CallBack<object[]> setChildListCB = delegate (object[] _args)
        {
            // With no arguments, or a null first argument, the bottom panel is shown. A null first
            // argument also resets the index to HEROROLE_INDEX_JINJIE_0, while no arguments keeps
            // the previous index.
            if (_args != null && _args.Length > 0)
            {
                if (_args[0] == null)
                {
                    HeroRoleModel.inst.IsShowRoleInfoBottom = true;
                    HeroRoleModel.inst.MHeroRoleIndex = HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0;
                }
                else
                {

                    // The index may arrive as a numeric string, which is parsed with
                    // Utils.StrToInt, or as a boxed index value.
                    if (_args[0] is string)
                        HeroRoleModel.inst.MHeroRoleIndex = (HeroRoleModel.HeroRoleIndex)Utils.StrToInt(_args[0].ToString());
                    else
                        HeroRoleModel.inst.MHeroRoleIndex = (HeroRoleModel.HeroRoleIndex)_args[0];

                    // True when the index is 0, HEROROLE_INDEX_JINENG_1 or
                    // HEROROLE_INDEX_XIAOYUZHOU_3, so those tabs show the bottom panel;
                    // HEROROLE_INDEX_SHENGYI_2, for example, hides it.
                    if (!(HeroRoleModel.inst.MHeroRoleIndex != 0 && HeroRoleModel.inst.MHeroRoleIndex != HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1) || HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
                    {
                        HeroRoleModel.inst.IsShowRoleInfoBottom = true;
                    }
                    else
                    {
                        HeroRoleModel.inst.IsShowRoleInfoBottom = false;
                    }

                    // A second argument, which must be a bool, overrides the computed bottom-panel
                    // flag.
                    if (_args.Length > 1)
                    {
                        HeroRoleModel.inst.IsShowRoleInfoBottom = (bool)_args[1];
                    }

                }
            }
            else
            {
                HeroRoleModel.inst.IsShowRoleInfoBottom = true;
            }
            // Each gated tab runs the same two checks. A level below the configured userLv shows
            // opendescribe; otherwise a false Flag shows TipStr. Either tip ends the callback.
            if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1)
            {
                FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SkillPage, false, null, null);
                if (UserInfoModel.inst.Lv < funOpenData.FunOpenConfig.userLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.FunOpenConfig.opendescribe, UnityEngine.Vector3.zero });
                    return;
                }

                if (funOpenData != null && funOpenData.Flag == false)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.TipStr, UnityEngine.Vector3.zero });
                    return;
                }
            }

            // The Liking tab turns the bottom panel on only after passing both checks, overriding
            // any value from a second argument.
            if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_LIKING_5)
            {
                FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Liking, false, null, null);
                if (UserInfoModel.inst.Lv < funOpenData.FunOpenConfig.userLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.FunOpenConfig.opendescribe, UnityEngine.Vector3.zero });
                    return;
                }

                if (funOpenData != null && funOpenData.Flag == false)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.TipStr, UnityEngine.Vector3.zero });
                    return;
                }

                HeroRoleModel.inst.IsShowRoleInfoBottom = true;
            }

            if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
            {
                FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothPage, false, null, null);
                if (UserInfoModel.inst.Lv < funOpenData.FunOpenConfig.userLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.FunOpenConfig.opendescribe, UnityEngine.Vector3.zero });
                    return;
                }

                if(funOpenData != null && funOpenData.Flag == false )
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.TipStr, UnityEngine.Vector3.zero });
                    return;
                }
            }
            if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
            {
                FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.MicrocosmoPage, false, null, null);
                if (UserInfoModel.inst.Lv < funOpenData.FunOpenConfig.userLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.FunOpenConfig.opendescribe, UnityEngine.Vector3.zero });
                    return;
                }

                if (funOpenData != null && funOpenData.Flag == false)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.TipStr, UnityEngine.Vector3.zero });
                    return;
                }
            }
            // This tab turns the bottom panel on before its check. A low level only shows the tip,
            // and Flag is not checked.
            if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4)
            {
                HeroRoleModel.inst.IsShowRoleInfoBottom = true;
                FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.JBPve, false, null, null);
                if (UserInfoModel.inst.Lv < funOpenData.FunOpenConfig.userLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { funOpenData.FunOpenConfig.opendescribe, UnityEngine.Vector3.zero });
                }
            }
        };
        // Runs the callback immediately on the arguments from SyncUiEvent.GetArgs, so the model is
        // updated before the base pre-show step.
        setChildListCB(SyncUiEvent.GetArgs(args));
        base.onPreShow(args);

    }

    void GuideDoSomething()
    {
        // Reports the HeroBagView module as loaded, with a second argument of 0.
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.HeroBagView, 0);
    }
}
