/*
 * Popup that shows a player in a city: avatar, level, name, fight value, army, VIP level, hero
 * lineup and an optional guard hero. Awake finds the widgets under Content; Start reads
 * GuildDefinitelyModel.inst.CityPlayerInfo and builds everything once, so the model must hold that
 * player's data before the popup's first frame. Tapping the Mask closes the view.
 */
using UnityEngine;

public class GDCityPlayerlView : BaseViewWidgets
{
    private Transform mContent;
    private FUITexture mPlayerIcon;
    private FUILabel mPlayerLv;
    private FUILabel mName;
    private FUILabel mHurtDes;
    private FUILabel mHurt;
    private FUILabel mArmyDes;
    private FUILabel mArmy;
    private FUILabel mVip;
    private FUIButton mCloseBtn;
    private GameObject mGuardHero;
    private FUILabel mGuardTittle;

    private GameObject mRoleItem;
    private UIGrid mGrid;
    /// <summary>
    /// Points to the model's CityPlayerInfo from Start; later changes to the model are not redrawn.
    /// </summary>
    private GfCityPlayerInfo mPlayerInfo;
    private string mCityId;
    private string mPlayerUid;


    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mPlayerIcon = mContent.Find("playerIconBg/icon").GetComponent<FUITexture>();
        mPlayerLv = mContent.Find("lvBg/lv").GetComponent<FUILabel>();
        mName = mContent.Find("name").GetComponent<FUILabel>();
        mHurtDes = mContent.Find("hurtDes").GetComponent<FUILabel>();
        mHurt = mContent.Find("hurtDes/hurt").GetComponent<FUILabel>();
        mArmyDes = mContent.Find("armyNameDes").GetComponent<FUILabel>();
        mArmy = mContent.Find("armyNameDes/name").GetComponent<FUILabel>();
        mVip = mContent.Find("vipBg/vip").GetComponent<FUILabel>();
        // The full-screen Mask serves as the close button, so a tap outside the content closes the
        // popup.
        mCloseBtn = transform.Find("Mask").GetComponent<FUIButton>();
        mGuardTittle = mContent.Find("guardTittle").GetComponent<FUILabel>();
        mRoleItem = mContent.Find("roleItem").gameObject;
        mGrid = mContent.Find("grid").GetComponent<UIGrid>();
        mGuardHero = mContent.Find("guard").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mPlayerInfo = GuildDefinitelyModel.inst.CityPlayerInfo;
        mCloseBtn.OnClickCallback = (GameObject go) =>
        {
            Close();
        };
        
        InitData();
    }

    public void SetData(string cityid,string playerUid)
    {
        mCityId = cityid;
        mPlayerUid = playerUid;
    }

    private void InitData()
    {
        InitLabel();
        InitHeros();
    }

    private void InitLabel()
    {
        mHurtDes.setText(Lang.get("GuildFight_guardFight"));
        mArmyDes.setText(Lang.get("GuildFight_army"));
        mGuardTittle.setText(Lang.get("GuildFight_guardContent"));
        // When Style is empty, the icon falls back to iconId.
        if (!string.IsNullOrEmpty(mPlayerInfo.Style))
            mPlayerIcon.load(GameUtils.GetUserIcon(mPlayerInfo.Style));//图片不能用自己的编号了,改为用后台存的
        else
            mPlayerIcon.load(mPlayerInfo.iconId);


        mPlayerLv.setText(mPlayerInfo.lv.ToString());
        mName.setText(mPlayerInfo.name);
        mHurt.setText(mPlayerInfo.fight.ToString());
        mArmy.setText(mPlayerInfo.armyName);
        // A VIP level below 1 hides the whole vipBg parent, not just the label.
        if (mPlayerInfo.vip < 1)
            mVip.transform.parent.gameObject.SetActive(false);
        else
            mVip.setText(mPlayerInfo.vip.ToString());
    }

    private void InitHeros()
    {
        // Heroes with no RoleConfig are skipped and get no grid cell.
        for (int i = 0; i < mPlayerInfo.heros.Count; i++)
        {
            GfHeroData heroData = mPlayerInfo.heros[i];
            RoleConfig heroConfig = GameConfig.get<RoleConfig>(heroData.id);
            if (heroConfig == null) continue;

            GameObject go = NGUITools.AddChild(mGrid.gameObject, mRoleItem);
            go.SetActive(true);
            // Cells are shrunk to 80% to fit the grid.
            go.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            Transform roleTrans = go.transform;

            roleTrans.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(heroConfig);

            Transform heroTrans = roleTrans.Find("hero");
            FUITexture heroIcon = heroTrans.GetComponent<FUITexture>();
            GameUtils.SetSkinIconTex(heroData, heroIcon);

            GameObject starItem = heroTrans.Find("starPrefab").gameObject;
            UIGrid starGrid = heroTrans.Find("starBack/starGrid").GetComponent<UIGrid>();
            // Stars copied from the template are cleared first, then heroData.star new ones are
            // added; a 3-star hero gets three stars at 55% scale.
            Utils.clearChild(starGrid.transform);
            for (int j = 0; j < heroData.star; j++)
            {
                GameObject star = NGUITools.AddChild(starGrid.gameObject, starItem);
                star.SetActive(true);
                star.transform.localPosition = Vector3.zero;
                star.transform.localScale = Vector3.one * 0.55f;
            }
            // Sets the star grid to lay itself out on its next update.
            starGrid.repositionNow = true;
            heroTrans.Find("lv").GetComponent<UILabel>().text = heroData.lv.ToString();
            heroTrans.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(heroData.stage);
            // The plus marks are derived from the stage value twice, once with each flag.
            GameUtils.SetPieceStageShow(heroTrans.Find("StagePlus"), GameUtils.GetStagePlusByQuality(heroData.stage, false), GameUtils.GetStagePlusByQuality(heroData.stage, true), false);
            UISprite attackIcon = roleTrans.Find("attack").GetComponent<UISprite>();
            attackIcon.spriteName = heroConfig.Corner;
        }
        // The guard hero goes last in the same grid; if its config is missing, the cell is still
        // added with the template icon.
        if (!string.IsNullOrEmpty(mPlayerInfo.GuardHero))
        {
            GameObject go = NGUITools.AddChild(mGrid.gameObject, mGuardHero);
            go.SetActive(true);
            RoleConfig rConfig = GameConfig.get<RoleConfig>(mPlayerInfo.GuardHero);
            if (rConfig != null)
                go.transform.Find("icon").GetComponent<FUITexture>().load(rConfig.icon);
        }
        // Lays out every cell added above, guard hero included.
        mGrid.Reposition();
    }
}
