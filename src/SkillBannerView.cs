/*
 * Hosts the skill banner. Awake caches the banner container and turns on the mask. OnShow reads
 * the BattleRoleView from ShowArgs[0], picks the blue or yellow banner prefab by BirthCamp, and
 * initializes the spawned item with that role.
 */
using UnityEngine;

public class SkillBannerView : BaseView
{
    public Transform UI_BannerContainer;
    public Transform UI_Mask;

    protected override void Awake()
    {
        base.Awake();
        UI_BannerContainer = ViewInfo.DicGet("BannerContainer");
        UI_Mask = ViewInfo.DicGet("Mask");
        UI_Mask.gameObject.SetActive(true);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // ShowArgs[0] must be a BattleRoleView; otherwise `as` yields null and the next line
        // throws.
        BattleRoleView _battleRoleView = ShowArgs[0] as BattleRoleView;
        int _camp = _battleRoleView.BattleRole.BirthCamp;
        if (0 == _camp)
        {
            //0:蓝色,1:黄色
            this.GetWidgets<SkillBannerItem>("SkillBanner/SkillBannerItem/SkillBannerItem", (SkillBannerItem item) => {
                item.Init(ShowArgs[0] as BattleRoleView);
            }, UI_BannerContainer, false);
        }
        else
        {
            this.GetWidgets<SkillBannerItem>("SkillBanner/SkillBannerItem/SkillBannerItem_yellow", (SkillBannerItem item) => {
                item.Init(ShowArgs[0] as BattleRoleView);
            }, UI_BannerContainer, false);
        }
    }
}
