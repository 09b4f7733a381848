/*
 * Shows one rival's profile card: head icon, level, name, fighting power, server and vip text,
 * plus one role row per team member. Awake caches each widget by path, Start lays out the grid and
 * wires the close button, and SetData fills the card. For each team entry SetData clones the role
 * template under the grid and hands the copy to LoadRole to fill.
 */
using UnityEngine;

public class HonourWarFinalsRival : BaseViewWidgets
{
    HonourWarRivalInfo mInfo = new HonourWarRivalInfo();
    Transform mTran ; 
    Transform  headPre ;
    FUITexture mHeadIcon;  
    FUILabel mName;
    FUILabel mFight;
    FUILabel mServer;
    FUILabel mLv;
    FUILabel mVip;
    UIGrid mGrid;
    FUIButton mBtnClose;
 
    protected override void Awake() 
    {
        base.Awake(); 
        mTran = this.transform;
        // This template row is only cloned; SetData copies it under mGrid once per team member.
        headPre = find<Transform>(mTran,"Content/roleRoot/template/Role");  
        mHeadIcon = find<FUITexture>(mTran,"Content/head/icon"); 
        mLv = find<FUILabel>(mTran,"Content/head/lv/lab"); 
        mName = find<FUILabel>(mTran,"Content/name"); 
        mFight = find<FUILabel>(mTran,"Content/fighting/lab"); 
        mServer = find<FUILabel>(mTran,"Content/server/lab"); 
        mVip = find<FUILabel>(mTran,"Content/vip/lab"); 
        mGrid = find<UIGrid>(mTran,"Content/roleRoot/grid");  
        mBtnClose = find<FUIButton>(mTran,"Content/btnClose");
    }

    protected override void Start() 
    {
        base.Start();
        mGrid.Reposition();
        mBtnClose.OnClickCallback = OnClickClose;
    }
    public void SetData(HonourWarRivalInfo  info)
    {
        mInfo = info;
        mHeadIcon.load(info.icon);
        mLv.setText(mInfo.lv.ToString());
        mName.setText(mInfo.name);
        mFight.setText(mInfo.fighting.ToString());
        mServer.setText(mInfo.Server);

        mVip.setText(mInfo.vip.ToString());
        // Rows are appended on every call, and a team of size 0 creates no rows.
        for (int i = 0; i < mInfo.teamInfo.size; i++)
        { 
            GameObject role = NGUITools.AddChild(mGrid.gameObject, headPre.gameObject);
            role.transform.localScale = Vector3.one * 0.95f;
            LoadRole(role.transform, mInfo.teamInfo[i]);
        }
    }

    void LoadRole(Transform r, HonourWarRivalRole role)
    { 
        // Activates the cloned row so it shows whatever the template's active state is.
        r.gameObject.SetActive(true);
        // Static role data (icon, position sprite, corner sprite) comes from RoleConfig keyed by
        // sid, while level, quality and star count come from the rival record.
        var roleInfo = GameConfig.get<RoleConfig>(role.sid); 
        Transform hero = r.Find("hero"); 
        FUITexture heroIcon = hero.GetComponent<FUITexture>();
        heroIcon.load(roleInfo.icon);//hero
        find<FUILabel>(hero, "lv").setText(role.lv.ToString()); 
        find<UISprite>(hero, "stage").spriteName = GameUtils.GetRoleStage2SpriteName(role.quality);

        GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(role.quality, false), GameUtils.GetStagePlusByQuality(role.quality, true), false);

        GameObject starPrefab = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = find<UIGrid>(hero, "starBack/starGrid");
        // Old stars are cleared first so the row shows exactly role.star stars; for example, star
        // 3 yields three copies at 0.55 scale, and repositionNow lays them out on the grid's next
        // update.
        Utils.clearChild(starGrid.transform);
        for (int i = 0; i < role.star; i++)
        {
            GameObject star = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            star.SetActive(true);
            star.transform.localPosition = Vector3.zero;
            star.transform.localScale = Vector3.one * 0.55f;
        }
        starGrid.repositionNow = true; 
        UISprite zw = find<UISprite>(r, "zw");
        zw.spriteName = GameUtils.GetRolePosSpriteName(roleInfo);

        UISprite attack = find<UISprite>(r, "attack");
        attack.spriteName = roleInfo.Corner;
    }
    void OnClickClose(GameObject o)
    {
        Close();
    }
}
