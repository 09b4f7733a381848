/*
 * Replays a press of the upgrade button, passing null as the sender, on the info widget of the
 * sub-panel that matches the model's current tab: JinJie, JiNeng or JiBan. The other tabs do
 * nothing. View is cast to HeroRoleView, and the tab is read from the HeroRole model.
 */
using UnityEngine;
public class RoleInfoUpStarHistoryHandler : ViewHistory.HistoryHandler
{
    public override void Recover(params object[] args)
    {
        switch (Facade.getModuleModel<HeroRoleController, HeroRoleModel>().MHeroRoleIndex)
        {
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0:
                ((HeroRoleView)View).HeroRoleJinJie.HeroRoleInfo.OnSxBtnClick(null);
                break;
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1:
                ((HeroRoleView)View).HeroRoleJiNeng.HeroRoleInfo.OnSxBtnClick(null);
                break;
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2://升级，被动展示的都是升级信息
                break;
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3://升级，被动展示的都是升级信息
                break;
            case HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4:
                ((HeroRoleView)View).HeroRoleJiBan.HeroRoleInfo.OnSxBtnClick(null);
                break;
            default:
                break;
        }
    }
}
