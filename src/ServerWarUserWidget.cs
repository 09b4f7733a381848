/*
 * Popup for one player: icon, level, name, fight value, side name or the NPC text, a VIP badge
 * shown only from VIP 1 upward, and a grid of that player's heroes with position, stars, level,
 * stage and corner. When the model holds an EnemyGuardHero, a guard item is appended after the
 * heroes. UpdateView fills the labels and then the grid; tapping the Mask closes the popup.
 */
using UnityEngine;
using System;

/// <summary>
/// 显示玩家的队伍和详细信息
/// </summary>
public class ServerWarUserWidget : BaseViewWidgets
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
    private GameObject mGuardItem;
    private FUILabel mGuardTittle;
    private GameObject mRoleItem;
    private UIGrid mGrid;
    private ServerWarUser mPlayer;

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
        // The Mask sits outside Content, so tapping anywhere around the panel closes it.
        mCloseBtn = transform.Find("Mask").GetComponent<FUIButton>();
        mGuardTittle = mContent.Find("guardTittle").GetComponent<FUILabel>();
        mRoleItem = mContent.Find("roleItem").gameObject;
        mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
        mGuardItem = mContent.Find("guard").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
    }

    public void UpdateView(ServerWarUser user)
    {
        mPlayer = user;
        InitLabel();
        InitHeros();
    }

    private void InitLabel()
    {
        mHurtDes.setText(Lang.get("GuildFight_guardFight"));
        mArmyDes.setText(Lang.get("serverWar_tips_23"));
        mGuardTittle.setText(Lang.get("GuildFight_guardContent"));
        mPlayerIcon.load(GameUtils.GetUserIcon(mPlayer.iconStr));
        mPlayerLv.setText(mPlayer.level.ToString());
        mName.setText(mPlayer.nameStr);
        mHurt.setText(mPlayer.fightValue.ToString());

        // The "npc" uid shows a fixed text instead of looking up a side name.
        if (mPlayer.uid.Equals("npc"))
            mArmy.setText(Lang.get("noLockedFuncation"));
        else
            mArmy.setText(ServerWarModel.inst.GetCliqueTypeName(mPlayer.type));

        // Below VIP 1 the whole badge, meaning the label's parent, is hidden rather than showing
        // 0.
        if (mPlayer.vip < 1)
            mVip.transform.parent.gameObject.SetActive(false);
        else
            mVip.setText(mPlayer.vip.ToString());
    }

    private void InitHeros()
    {
        // Adds one cell per hero whose id has a RoleConfig; heroes with unknown ids are skipped
        // without a cell.
        for (int i = 0; i < mPlayer.heroDatas.Count; i++)
        {
            ServerWarHeroData data = mPlayer.heroDatas[i];
            RoleConfig config = GameConfig.get<RoleConfig>(data.id);
            if (config == null)
            {
                continue;
            }
            GameObject obj = NGUITools.AddChild(mGrid.gameObject, mRoleItem);
            obj.SetActive(true);
            // Cells are scaled to 80% on x and y and left at 1 on z.
            obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            Transform objT = obj.transform;
            objT.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(config);
            Transform hero = objT.Find("hero");
            FUITexture icon = hero.GetComponent<FUITexture>();
            GameUtils.SetSkinIconTex(data, icon);

            GameObject starPre = hero.Find("starPrefab").gameObject;
            UIGrid grid = hero.Find("starBack/starGrid").GetComponent<UIGrid>();
            // Clears the cloned star grid before adding stars, so a hero with star 3 ends up with
            // exactly 3 stars at 0.55 scale.
            Utils.clearChild(grid.transform);
            for (int j = 0; j < data.star; j++)
            {
                GameObject star = NGUITools.AddChild(grid.gameObject, starPre);
                star.SetActive(true);
                star.transform.localPosition = Vector3.zero;
                star.transform.localScale = Vector3.one * 0.55f;
            }
            // repositionNow asks the grid to lay out the newly added stars.
            grid.repositionNow = true;
            hero.Find("lv").GetComponent<UILabel>().text = data.lv.ToString();
            hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(data.stage);

            // The stage value is mapped twice through GetStagePlusByQuality, once with true as the
            // second argument, and both results are passed on.
            GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(data.stage), GameUtils.GetStagePlusByQuality(data.stage, true), false);
            UISprite corner = objT.Find("attack").GetComponent<UISprite>();
            corner.spriteName = config.Corner;
        }
        // The guard item is added even when no config is found for the hero; it then keeps its
        // template icon.
        if (!string.IsNullOrEmpty(ServerWarModel.inst.EnemyGuardHero))
        {
            RoleConfig config = GameConfig.get<RoleConfig>(ServerWarModel.inst.EnemyGuardHero);
            GameObject guard = NGUITools.AddChild(mGrid.gameObject, mGuardItem);
            guard.SetActive(true);
            if (config != null)
                guard.transform.Find("icon").GetComponent<FUITexture>().load(config.icon);
        }
        // Lays out hero cells and the guard item together, in the order they were added.
        mGrid.Reposition();
    }
}
