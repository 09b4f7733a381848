/*
 * Shows a tip panel for either a hero or an item, described by a HeroTipsInfo passed as the first
 * show argument. Awake caches child nodes and hides both detail sections. OnShow checks the
 * argument, lifts panel depths when a CommonGetAwardView is showing, then fills the icon, the hero
 * or item details and the skill list. Both branches read the description, aptitude and skills from
 * RoleCfg, so the info needs a role config even for items.
 */
using UnityEngine;

public class HeroTipsView : BaseView
{
    private Transform mIcon;
    private FUIButton mClose;
    private Transform mRoleInfo;
    private Transform mNoRoleInfo;
    private FUILabel mDesc;
    private UIGrid mSkillGrid;
    private GameObject mStarPrefab;
    private Transform mItem;
    private UIPanel mPlanel;

    protected override void Awake()
    {
        base.Awake();
        mPlanel = GetComponent<UIPanel>();
        mStarPrefab = transform.Find("Temp/Star").gameObject;
        mIcon = transform.Find("Content/Icon");
        mRoleInfo = transform.Find("Content/Role");
        mNoRoleInfo = transform.Find("Content/NoRole");
        mClose = find<FUIButton>(transform, "Content/Close");
        mDesc = find<FUILabel>(transform, "Content/DescBg/Desc");
        mSkillGrid = find<UIGrid>(transform, "Content/SkillView/Grid");
        // Both sections start hidden; LoadInfo turns on exactly one of them depending on IsRole.
        mRoleInfo.gameObject.SetActive(false);
        mNoRoleInfo.gameObject.SetActive(false);
        // Template used by GetWidgets for the icon and for every skill entry.
        mItem = ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = (arg0) => Close();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Without arguments the view logs and closes at once.
        if (ShowArgs.Length == 0)
        {
            Log.error("需要参数");
            Close();
            return;
        }
        if (CheckWigetShow<CommonGetAwardView>())
        {
            // GetComponentsInChildren also returns this panel, hence the skip below. Nested panels
            // get consecutive depths above it: with three nested panels they become 131071, 131072
            // and 131073, keeping them in their order above the award view.
            mPlanel.depth = 131070;
            var widgets = mPlanel.GetComponentsInChildren<UIPanel>();
            if (widgets != null)
            {
                int offset = 1;
                for (int index = 0; index < widgets.Length; index++)
                {
                    if (widgets[index] == mPlanel) continue;
                    widgets[index].depth = mPlanel.depth + offset++;
                }
            }
        }
        // Any other argument type is only logged; the view stays open with nothing filled in.
        if (ShowArgs[0] is HeroTipsInfo)
        {
            HeroTipsInfo info = (HeroTipsInfo)ShowArgs[0];
            LoadIcon(info);
            LoadInfo(info);
            LoadSkill(info.RoleCfg);
        }
        else
        {
            Log.error("参数需为 HeroTipsInfo");
        }
    }

    private void LoadIcon(HeroTipsInfo info)
    {
        if (info.IsRole)
        {
            var role = this.GetWidgets<CommonItem>(mItem, mIcon);
            // Heroes are drawn at 1.2 scale. Items are drawn at 1.0 and take their config from
            // ItemConfig looked up by info.Id.
            role.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo() { R_RoleCfg = info.RoleCfg, C_Size = 1.2f });
        }
        else
        {
            var item = this.GetWidgets<CommonItem>(mItem, mIcon);
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = GameConfig.get<ItemConfig>(info.Id), C_Size = 1f });
        }
    }

    private void LoadInfo(HeroTipsInfo info)
    {
        if (info.IsRole)
        {
            mRoleInfo.gameObject.SetActive(true);
            //名字
            FUILabel roleName = find<FUILabel>(mRoleInfo, "Name");
            //星级
            UIGrid starGrid = find<UIGrid>(mRoleInfo, "StarGrid");
            //资质
            FUILabel zizhi = find<FUILabel>(mRoleInfo, "Zizhi");
            roleName.setText( info.RoleCfg.name);
            // A RoleStar of zero or less falls back to the config value; e.g. RoleStar 0 with
            // originalStar 3 adds three star children.
            int star = info.RoleStar > 0 ? info.RoleStar : info.RoleCfg.originalStar;
            zizhi.setText(Lang.get("hero_tips_zizhi_label", info.RoleCfg.Aptitude));
            for (int i = 0; i < star; i++)
            {
                NGUITools.AddChild(starGrid.gameObject, mStarPrefab);
            }
            // Asks the grid to lay out the newly added stars.
            starGrid.repositionNow = true;
        }
        else
        {
            mNoRoleInfo.gameObject.SetActive(true);
            ItemConfig itemCfg = GameConfig.get<ItemConfig>(info.Id);
            // Null when the bag holds none of this item, which the have label shows as "0".
            ItemData itemData = BagModel.inst.GetItemBySid(info.Id);
            FUILabel name = find<FUILabel>(mNoRoleInfo, "Name");
            FUILabel have = find<FUILabel>(mNoRoleInfo, "Have");
            FUILabel cost = find<FUILabel>(mNoRoleInfo, "Cost");
            FUILabel lv = find<FUILabel>(mNoRoleInfo, "Lv");
            FUILabel zizhi = find<FUILabel>(mNoRoleInfo, "Zizhi");
            name.setText( itemCfg.name);
            have.setText( Lang.get("hero_tips_have", itemData != null ? itemData.count.ToString() : "0"));
            // The cost label shows the second element of the price array.
            cost.setText(Lang.get("hero_tips_cost", itemCfg.price[1].ToString()));
            // A limit level of zero or less clears the level label instead of showing "Lv.0".
            if (itemCfg.limitLv <= 0)
            {
                lv.setText("");
            }
            else
            {
                lv.setText("Lv." + itemCfg.limitLv);
            }
            zizhi.setText(Lang.get("hero_tips_zizhi_label", info.RoleCfg.Aptitude));
        }
        mDesc.setText( info.RoleCfg.descEx);
    }

    private void LoadSkill(RoleConfig roleConfig)
    {
        // Starts at 1, so the first id in skills[0] is skipped; a row of four ids yields three
        // skill entries.
        for (int i = 1; i < roleConfig.skills[0].Length; i++)
        {
            SkillConfig skillCfg = GameConfig.get<SkillConfig>(roleConfig.skills[0][i]);
            var skill = this.GetWidgets<CommonItem>(mItem.transform, mSkillGrid.transform);
            // Each skill entry is clickable, scrollable, shows its label and opens tips.
            skill.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo() { S_SkillCfg = skillCfg, C_Size = 0.8f, S_ShowLabel = true, C_IsClick = true, C_Scroll = true,C_ShowTips=true });
        }
        mSkillGrid.repositionNow = true;
    }
}
