/*
 * Tip popup for a role or an item. Load fills the icon, then the name, stars or counts and
 * description, then the skill row. The item branch still reads info.RoleCfg for aptitude,
 * description and skills, so RoleCfg must be set for items too. Clicking the mask runs the close
 * button's callback. OnShow lifts the panels above a visible CommonGetAwardView.
 */
using UnityEngine;

public class FighterExTipsView : BaseViewWidgets
{
    /* common */
    private Transform mIcon;
    private FUIButton mClose;
    private Transform mRoleInfo;
    private Transform mNoRoleInfo;
    private FUILabel mDesc;
    private UIGrid mSkillGrid;
    private GameObject mMask;
    /* common */

    private GameObject mStarPrefab;
    private Transform mItem;
    private UIPanel mPlanel;

    protected override void Awake()
    {
        base.Awake();
        mMask = transform.Find("Mask").gameObject;
        mPlanel = this.GetComponent<UIPanel>();
        mStarPrefab = transform.Find("Temp/Star").gameObject;

        mIcon = transform.Find("Content/Icon");
        mRoleInfo = transform.Find("Content/Role");
        mNoRoleInfo = transform.Find("Content/NoRole");
        
        mClose = find<FUIButton>(transform, "Content/Close");
        mDesc = find<FUILabel>(transform, "Content/DescBg/Desc");
        mSkillGrid = find<UIGrid>(transform, "Content/SkillView/Grid");

        mRoleInfo.gameObject.SetActive(false);
        mNoRoleInfo.gameObject.SetActive(false);

        // Common item template, cloned for the icon and each skill.
        mItem = ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();

        mClose.OnClickCallback = (go) => Close();
        UIEventListener.Get(mMask).onClick = (go) =>
        {
            Log.l("close ui");
            mClose.OnClickCallback.Invoke(mClose.gameObject);
        };
    }

    protected override void OnShow()
    {
        base.OnShow();

        if (BaseView.CheckWigetShow<CommonGetAwardView>())
        {
            mPlanel.depth = 131070;
            // GetComponentsInChildren also returns this panel, so it is skipped. The children get
            // depths above it in order; with two child panels they become 131071 and 131072.
            UIPanel[] panels = mPlanel.GetComponentsInChildren<UIPanel>();
            if (panels != null)
            {
                int offset = 1;
                for (int i = 0; i < panels.Length; ++i)
                {
                    if (panels[i] == mPlanel) continue;
                    panels[i].depth = mPlanel.depth + offset++;
                }
            }
        }
    }

    void LoadIcon(HeroTipsInfo info)
    {
        if (info.IsRole)
        {
            CommonItem com = GetWidgets<CommonItem>(mItem, mIcon);
            com.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo { R_RoleCfg = info.RoleCfg, C_Size = 1.2f });
        }
        else
        {
            CommonItem com = GetWidgets<CommonItem>(mItem, mIcon);
            com.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo { I_ItemCfg = GameConfig.get<ItemConfig>(info.Id), C_Size = 1f });
        }
    }

    public void Load(HeroTipsInfo info, int fightValue)
    {
        LoadIcon(info);
        LoadInfo(info, fightValue);
        LoadSkill(info.RoleCfg);
    }

    void LoadInfo(HeroTipsInfo info, int roleFightValue)
    {
        if (info.IsRole)
        {
            mRoleInfo.gameObject.SetActive(true);
            FUILabel name = find<FUILabel>(mRoleInfo, "Name");
            UIGrid grid = find<UIGrid>(mRoleInfo, "StarGrid");
            FUILabel zizhi = find<FUILabel>(mRoleInfo, "Zizhi");

            // A positive stage bonus is added to the name, as in "name+2". The label style comes
            // from the original stage.
            int stage = GameUtils.GetStagePlusByQuality(info.RoleCfg.originalStage,true);
            if (stage > 0) name.setText(info.RoleCfg.name+"+"+ stage);
            else name.setText(info.RoleCfg.name);
            GameUtils.SetFUILabelPropByStage1(info.RoleCfg.originalStage, name, true);

            zizhi.setText(Lang.get("fighterExam_fightValue", roleFightValue.ToString()));

            // The role's own star count is used when positive; otherwise the config's original
            // star count. One star prefab is added to the grid per star.
            int star = info.RoleStar > 0 ? info.RoleStar : info.RoleCfg.originalStar;
            for (int i = 0; i < star; ++i)
            {
                NGUITools.AddChild(grid.gameObject, mStarPrefab);
            }

            grid.repositionNow = true;
        }
        else
        {
            mNoRoleInfo.gameObject.SetActive(true);

            ItemConfig iCfg = GameConfig.get<ItemConfig>(info.Id);
            ItemData it = BagModel.inst.GetItemBySid(info.Id);

            FUILabel name = find<FUILabel>(mNoRoleInfo, "Name");
            FUILabel have = find<FUILabel>(mNoRoleInfo, "Have");
            FUILabel cost = find<FUILabel>(mNoRoleInfo, "Cost");
            FUILabel lv = find<FUILabel>(mNoRoleInfo, "Lv");
            FUILabel zizhi = find<FUILabel>(mNoRoleInfo, "Zizhi");

            name.setText(iCfg.name);
            // Shows "0" owned when the bag has no entry for the item. The cost is read from price
            // index 1.
            have.setText(Lang.get("hero_tips_have", it != null ? it.count.ToString() : "0"));
            cost.setText(Lang.get("hero_tips_cost", iCfg.price[1].ToString()));
            lv.setText("Lv." + iCfg.limitLv);
            zizhi.setText(Lang.get("hero_tips_zizhi_label", info.RoleCfg.Aptitude));
        }

        mDesc.setText(info.RoleCfg.descEx);
    }

    void LoadSkill(RoleConfig roleConfig)
    {
        // The skill row is picked by the owned role's AddQualifications, or row 0 when the role is
        // not in the bag. Entry 0 of the row is skipped, so the skills start at index 1.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
        int t = 0;
        if (roleData != null)
            t = roleData.AddQualifications;

        for (int i = 1; i < roleConfig.skills[t].Length; ++i)
        {
            SkillConfig sCfg = GameConfig.get<SkillConfig>(roleConfig.skills[t][i]);

            CommonItem com = GetWidgets<CommonItem>(mItem.transform, mSkillGrid.transform);
            com.InitCommonItem(CommonItemType.SKILL, 
                new CommonSkillInfo 
                {
                    S_SkillCfg = sCfg,
                    C_Size = 0.8f,
                    S_ShowLabel = true,
                    C_IsClick = true,
                    C_Scroll = true,
                    C_ShowTips = true,
                });
        }

        mSkillGrid.repositionNow = true;
    }
}
