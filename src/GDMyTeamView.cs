/*
 * Popup listing each of the player's teams from MyTeamDataList, in list order. Each row gets a
 * colored header, hero cards built from the player's bag, an optional guard hero from GuardHeros
 * at the same index, and remaining revive and attack counts. The row's revive button sends
 * OnRelifeTeam, then reloads the main info, refreshes the root fight view and closes this popup.
 */
using System;
using UnityEngine;

public class GDMyTeamView : BaseViewWidgets
{
    private Transform mContent;
    private FUIButton mCLoseBtn;

    private FUIButton mHelpBtn;
    private UIScrollView mScroll;
    private UIGrid mGrid;

    private GameObject mItem;
    private GameObject mRoleItem;
    private GameObject mGuardHero;

    private GuildDefinitelyModel mModel;
    private string mCityid;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mCLoseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mScroll = mContent.Find("scroll").GetComponent<UIScrollView>();
        mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
        mItem = mContent.Find("item").gameObject;
        mRoleItem = mContent.Find("roleItem").gameObject;
        mGuardHero = mContent.Find("guard").gameObject;
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mCLoseBtn.OnClickCallback = OnCloseClick;
        mHelpBtn.OnClickCallback = OnHelpClick;
        InitData();
    }

    private void InitData()
    { 
        // The index i is also used for GuardHeros, so that list needs an entry for every team.
        for (int i = 0, imax = mModel.MyTeamDataList.Count; i < imax; i++)
        {
            InitTeam(i, mModel.MyTeamDataList[i]);
        }
        mGrid.Reposition();
    }
    private void InitTeam(int index, GfMyTeamData data)
    {
       GameObject go = NGUITools.AddChild(mGrid.gameObject, mItem);
        go.SetActive(true);
        Transform teamTrans = go.transform;

        UISprite teamBg = teamTrans.Find("teamBg").GetComponent<UISprite>();
        if (index == 0)//第一队是结盟队，标记为红色
            teamBg.spriteName = "bottom_red";
        else
            teamBg.spriteName = "bottom_green";

        // The language key uses the 1-based team number: index 0 reads "GuildFight_teamName1".
        teamTrans.Find("teamBg/team").GetComponent<FUILabel>().setText(Lang.get("GuildFight_teamName"+(index+1)));
        UIGrid heroGrid = teamTrans.Find("grid").GetComponent<UIGrid>();
        InitHeros(data, heroGrid.gameObject);
        heroGrid.Reposition();

        // A null, empty or "0" entry is taken as no guard hero, and no cell is added.
        if (!string.IsNullOrEmpty(mModel.GuardHeros[index])&&!mModel.GuardHeros[index].Equals("0"))
        {
            GameObject guardHero = NGUITools.AddChild(heroGrid.gameObject, mGuardHero);
            guardHero.SetActive(true);
            RoleConfig rConfig = GameConfig.get<RoleConfig>(mModel.GuardHeros[index]);
            if (rConfig != null)
                guardHero.transform.Find("icon").GetComponent<FUITexture>().load(rConfig.icon);
        }

        FUILabel relifeTime = teamTrans.Find("relifeTime").GetComponent<FUILabel>();
        FUILabel attackTime = teamTrans.Find("attackTime").GetComponent<FUILabel>();
        FUIButton relifeBtn = teamTrans.Find("attackBtn").GetComponent<FUIButton>();
        // The button starts hidden; its handler below runs only if the button is shown.
        relifeBtn.gameObject.SetActive(false);
        FUILabel btnlab = teamTrans.Find("attackBtn/Label").GetComponent<FUILabel>();


        // Both counters show remaining over maximum; max 3 with 1 used reads "2" and "3".
        relifeTime.setText(Lang.get("GuildDefinitely_relifeName",(data.maxRelifeCount-data.hasRelifeCount).ToString(),data.maxRelifeCount.ToString()));
        attackTime.setText(Lang.get("GuildFight_attackName", (data.maxFightCount - data.hasFightCount).ToString(), data.maxFightCount.ToString()));
        btnlab.setText(Lang.get("GuildFight_Apply_Btn4"));
        relifeBtn.OnClickCallback = (GameObject btn) =>
        {
            // The closure captures this team's data and checks the revive count at click time;
            // with no revives left it shows a small tip instead.
            if (data.maxRelifeCount > data.hasRelifeCount)
            {
                GameNetBase.getNet<GuildDefinitelyNet>().OnRelifeTeam(data.teamId, () =>
                    {
                        // After the revive succeeds, the main info is reloaded before the root
                        // view refreshes, so it redraws with new data; RootView is cast to
                        // GuildDefinitelyFightView here.
                        GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(() =>
                        {
                            (RootView as GuildDefinitelyFightView).Refresh();
                            Close();
                        });
                    });
            }
            else
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips2"));
                    
        };
    }

    private void InitHeros(GfMyTeamData gdata, GameObject parent)
    {
        for (int i = 0; i < gdata.heros.Count; i++)
        {
            // Team heroes are stored as ids and resolved through the bag; ids missing from the bag
            // or lacking a base config are skipped.
            RoleData roleData =  BagModel.inst.GetRoleDataBySid(gdata.heros[i]);
            if (roleData == null) continue;
            RoleConfig heroConfig = roleData.baseData;
            if (heroConfig == null) continue;

            GameObject go = NGUITools.AddChild(parent, mRoleItem);
            go.SetActive(true);
            Transform roleTrans = go.transform;
            roleTrans.localScale = new Vector3(0.8f,0.8f,0.8f);
            roleTrans.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(heroConfig);

            Transform heroTrans = roleTrans.Find("hero");
            FUITexture heroIcon = heroTrans.GetComponent<FUITexture>();
            heroIcon.load(RoleSkinModel.inst.GetRoleHeadPath(heroConfig));

            GameObject starItem = heroTrans.Find("starPrefab").gameObject;
            UIGrid starGrid = heroTrans.Find("starBack/starGrid").GetComponent<UIGrid>();
            Utils.clearChild(starGrid.transform);
            for (int j = 0; j < roleData.Star; j++)
            {
                GameObject star = NGUITools.AddChild(starGrid.gameObject, starItem);
                star.SetActive(true);
                star.transform.localPosition = Vector3.zero;
                star.transform.localScale = Vector3.one * 0.55f;
            }
            starGrid.repositionNow = true;
            // Unlike the player popup, the level shown here is the role's DisplayLv from the bag.
            heroTrans.Find("lv").GetComponent<UILabel>().text = roleData.DisplayLv.ToString();
            heroTrans.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(roleData.Stage);
            GameUtils.SetPieceStageShow(heroTrans.Find("StagePlus"), GameUtils.GetStagePlusByQuality(roleData.Stage, false), GameUtils.GetStagePlusByQuality(roleData.Stage, true), false);
            UISprite attackIcon = roleTrans.Find("attack").GetComponent<UISprite>();
            attackIcon.spriteName = heroConfig.Corner;
        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnHelpClick(GameObject go)
    {
        // Opens the shared rule widget under the root view and fills it with the team rules
        // config.
        var helpWdt = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), RootView.transform);
        helpWdt.SetData(Config.getConfig<GDRuleTeamConfig>());
    }
}
