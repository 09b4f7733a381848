/*
 * Shows a pop-up for one player in a guild-fight city: level, name, VIP, guard-fight value, army
 * name, the player's heroes and an optional guard hero. Awake only finds the child widgets by
 * path. Start reads GuildFightModel.inst.CityPlayerInfo into mPlayerInfo, makes the mask close the
 * view, and then fills the labels and the hero grid. Because of this, the model must already hold
 * this player's info when Start runs. SetData only stores the two ids.
 */
using UnityEngine;

public class GuildFightCityPlayerlView : BaseViewWidgets {
    Transform mContent;
    FUITexture mPlayerIcon;
    FUILabel mPlayerLv;
    FUILabel mName;
    FUILabel mHurtDes;
    FUILabel mHurt;
    FUILabel mArmyDes;
    FUILabel mArmy;
    FUILabel mVip;
    FUIButton mCloseBtn;

    GameObject mGuardHero;
    FUILabel mGuardTittle;
    GameObject mRoleItem;
    UIGrid mGrid;

    string mCityId;
    string mPlayerUid;
    GfCityPlayerInfo mPlayerInfo;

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

        // The close button is the "Mask" node under the root, not a child of Content.
        mCloseBtn = transform.Find("Mask").GetComponent<FUIButton>();

        mGuardHero = mContent.Find("guard").gameObject;
        mGuardTittle = mContent.Find("guardTittle").GetComponent<FUILabel>();
        mRoleItem = mContent.Find("roleItem").gameObject;
        mGrid = mContent.Find("grid").GetComponent<UIGrid>();
    }

    protected override void Start()
    {
        base.Start();

        // Read once here. Later changes to the model do not reach this view unless the view is
        // rebuilt.
        mPlayerInfo = GuildFightModel.inst.CityPlayerInfo; 

        mCloseBtn.OnClickCallback = delegate (GameObject go) 
        {
            Close();
        };

        InitData();
    }

    public void SetData(string cityid, string playerUid)
    {
        mCityId = cityid;
        mPlayerUid = playerUid;
    }

    void InitData()
    {
        InitLabel();
        InitHeros();
    }

    void InitLabel()
    {
        mHurtDes.setText(Lang.get("GuildFight_guardFight"));
        mArmyDes.setText(Lang.get("GuildFight_army"));
        mGuardTittle.setText(Lang.get("GuildFight_guardContent"));

        // A non-empty Style is turned into an icon through GameUtils.GetUserIcon. Otherwise iconId
        // is loaded as it is.
        if(!string.IsNullOrEmpty(mPlayerInfo.Style))
            mPlayerIcon.load(GameUtils.GetUserIcon(mPlayerInfo.Style));
        else
            mPlayerIcon.load(mPlayerInfo.iconId);

        mPlayerLv.setText(mPlayerInfo.lv.ToString());
        mName.setText(mPlayerInfo.name);
        mHurt.setText(mPlayerInfo.fight.ToString());
        mArmy.setText(mPlayerInfo.armyName);

        // Any VIP value below 1 hides the label's parent background, so the whole VIP badge
        // disappears, not just its text.
        if (mPlayerInfo.vip < 1)
            mVip.transform.parent.gameObject.SetActive(false);
        else
            mVip.setText(mPlayerInfo.vip.ToString());
    }

    void InitHeros()
    {
        // Each hero becomes a copy of the mRoleItem template under mGrid. Heroes whose id has no
        // RoleConfig are skipped, so the grid can hold fewer items than heros.Count.
        for (int i = 0; i < mPlayerInfo.heros.Count; i++)
        {
            GfHeroData _data = mPlayerInfo.heros[i];

            RoleConfig _roleCfg = GameConfig.get<RoleConfig>(_data.id);
            if (_roleCfg == null)
                continue;

            GameObject _item = NGUITools.AddChild(mGrid.gameObject, mRoleItem);
            _item.SetActive(true);
            _item.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

            Transform _itemTrans = _item.transform;

            var _posBg = _itemTrans.Find("zw").GetComponent<UISprite>();
            _posBg.spriteName = GameUtils.GetRolePosSpriteName(_roleCfg);

            Transform _hero = _itemTrans.Find("hero");
            FUITexture _icon = _hero.GetComponent<FUITexture>();
            GameUtils.SetSkinIconTex(_data, _icon);

            GameObject _starPrefab = _hero.Find("starPrefab").gameObject;
            var _starGrid = _hero.Find("starBack/starGrid").GetComponent<UIGrid>();
            // The star grid is cleared first so that only the stars added below remain. For
            // example, star = 3 adds three copies of starPrefab, each at 0.55 scale.
            Utils.clearChild(_starGrid.transform);

            for (int s = 0; s < _data.star; s++)
            {
                GameObject _star = NGUITools.AddChild(_starGrid.gameObject, _starPrefab);
                _star.SetActive(true);
                _star.transform.localPosition = Vector3.zero;
                _star.transform.localScale = Vector3.one * 0.55f;

            }
            // repositionNow makes the star grid lay itself out on its next update instead of right
            // away.
            _starGrid.repositionNow = true;

            _hero.Find("lv").GetComponent<UILabel>().text = _data.lv.ToString();
            _hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(_data.stage);
            // The stage-plus display gets two lookups from the same stage value. The second lookup
            // passes true.
            GameUtils.SetPieceStageShow(_hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(_data.stage), GameUtils.GetStagePlusByQuality(_data.stage, true), false);
            var _job = _itemTrans.Find("attack").GetComponent<UISprite>();
            _job.spriteName = _roleCfg.Corner;
        }

        // The guard hero is added after the regular heroes, so it ends up last in the grid. Its
        // slot is created even when GuardHero has no RoleConfig, and in that case its icon is
        // simply not loaded.
        if (!string.IsNullOrEmpty(mPlayerInfo.GuardHero))
        {
            GameObject _guardHeroObj = NGUITools.AddChild(mGrid.gameObject, mGuardHero);
            _guardHeroObj.SetActive(true);
            RoleConfig _roleCfg = GameConfig.get<RoleConfig>(mPlayerInfo.GuardHero);
            if(_roleCfg != null)
                _guardHeroObj.transform.Find("icon").GetComponent<FUITexture>().load(_roleCfg.icon);
        }

        // A single Reposition after all children are added lays out the heroes and the guard slot
        // together.
        mGrid.Reposition();
    }
}
