/*
 * Reopens the AdamWar panel on the restored HeroRoleView for tabs JINJIE_0, JINENG_1 and JB_4, and
 * does nothing for SHENGYI_2, XIAOYUZHOU_3 or any other tab. The tab comes from the HeroRole
 * model, and View is cast to HeroRoleView, so the handler has to be attached to that view.
 */
using UnityEngine;
public class RoleInfoAdamWarHistoryHandler : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        switch (Facade.getModuleModel<HeroRoleController, HeroRoleModel>().MHeroRoleIndex)
        {
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0:
                ((HeroRoleView)View).GetAdamWarView();
                break;
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1:
                ((HeroRoleView)View).GetAdamWarView();
                break;          
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2:
                break;
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3:
                break;
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4:
                ((HeroRoleView)View).GetAdamWarView();
                break;
            default:
                break;
        }
    }
}
