/*
 * Shows the player's battle teams. Start adds one row per entry of the model's MyTeamDataList,
 * with hero cards, the team's guard hero if it has one, revive and attack counts as remaining over
 * maximum, and a revive button shown only when the whole team is dead. Awake finds the templates
 * under Content, and they are cloned with NGUITools.AddChild. A successful revive re-fetches army
 * info, refreshes the root GuildFightMainView and closes this widget.
 */
using UnityEngine;

public class GuildFightMyTeamView : BaseViewWidgets
{
    private Transform mContent;
    private FUIButton mCLoseBtn;
    private FUIButton mHelpBtn;

    private UIScrollView mScroll;
    private UIGrid mGrid;
    private GameObject mItem;
    private GameObject mRoleItem;

    private GameObject mGuardHero;
    
    private GuildFightModel mModel;
    private string mCityid;

    /// <summary>
    /// Finds children by fixed paths, so renaming a node in the prefab breaks lookups here and in
    /// InitTeam.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //--窗体样式
        mContent = transform.Find("Content");
        mCLoseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();

        mScroll = mContent.Find("scroll").GetComponent<UIScrollView>();
        mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
        mItem = mContent.Find("item").gameObject;
        mRoleItem = mContent.Find("roleItem").gameObject;

        mGuardHero = mContent.Find("guard").gameObject;

        mModel = GuildFightModel.inst;
    }
    protected override void Start()
    {
        base.Start();
        //--界面控件
        mCLoseBtn.OnClickCallback = OnCloseClick;        
        mHelpBtn.OnClickCallback = OnHelpClick;

        // Adds rows without removing any, so it is meant to run once per opening of the widget.
        InitData();
    }

    /// <summary>
    /// Rows follow MyTeamDataList order, so the row index also selects the team label and the
    /// GuardHeros slot. The grid is repositioned once, after all rows exist.
    /// </summary>
    private void InitData()
    {
        int length = mModel.MyTeamDataList.Count;
        for (int i = 0; i < length; i++)
        {            
            InitTeam(i,mModel.MyTeamDataList[i]);            
        }
        mGrid.Reposition(); 
    }

    private void InitTeam(int index, GfMyTeamData data)
    {       
        GameObject go = NGUITools.AddChild(mGrid.gameObject, mItem);
        go.SetActive(true);
        Transform trans = go.transform;

        UISprite bg = trans.Find("teamBg").GetComponent<UISprite>();
        // The first row gets the red background and every other row gets green.
        if (index == 0)
            bg.spriteName = "bottom_red";
        else
            bg.spriteName = "bottom_green";

        // The label key is built from index+1, so row 0 reads GuildFight_teamName1.
        trans.Find("teamBg/team").GetComponent<FUILabel>().setText(Lang.get("GuildFight_teamName" + (index + 1)));
        
        UIGrid grid = trans.Find("grid").GetComponent<UIGrid>();

        InitHeros(data,grid.gameObject);
        
        // GuardHeros has one slot per team (the apply config's lineup).
        if (!string.IsNullOrEmpty(mModel.GuardHeros[index]) && !mModel.GuardHeros[index].Equals("0")) {
            // The guard card goes into the same grid after the hero cards, so it appears last.
            GameObject heroGo = NGUITools.AddChild(grid.gameObject, mGuardHero);
            heroGo.SetActive(true);
            RoleConfig roleconfig = GameConfig.get<RoleConfig>(mModel.GuardHeros[index]);
            if (roleconfig != null)
                heroGo.transform.Find("icon").GetComponent<FUITexture>().load(roleconfig.icon);
        }

        grid.Reposition();

        //重生次数
        FUILabel relifeTime = trans.Find("relifeTime").GetComponent<FUILabel>();
        //攻打次数
        FUILabel attackTime = trans.Find("attackTime").GetComponent<FUILabel>();

        FUIButton reliveBtn = trans.Find("attackBtn").GetComponent<FUIButton>();
        
        // The revive button is shown only when the whole team is dead.
        if (data.isAllDie)
            reliveBtn.gameObject.SetActive(true);
        else
            reliveBtn.gameObject.SetActive(false);

        FUILabel attackLabel = trans.Find("attackBtn/Label").GetComponent<FUILabel>();

        //重生次数
        relifeTime.setText(Lang.get("GuildFight_relifeName", (data.maxRelifeCount - data.hasRelifeCount).ToString(),data.maxRelifeCount.ToString()));
        //攻打次数
        attackTime.setText(Lang.get("GuildFight_attackName", (data.maxFightCount - data.hasFightCount).ToString(), data.maxFightCount.ToString()));
        
        attackLabel.setText(Lang.get("GuildFight_Apply_Btn4"));

        // When no revives are left, it shows a tip and sends nothing. Otherwise it revives the
        // team, then re-fetches army info before refreshing and closing. This makes sure the main
        // view redraws from updated data.
        reliveBtn.OnClickCallback = (btn) => 
        {
            if (data.maxRelifeCount <= data.hasRelifeCount) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips2"));
                return;
            }
            GameNetBase.getNet<GuildFightNet>().OnRelifeTeam(data.teamId, () =>
            {                    
                GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(()=> {
                    (RootView as GuildFightMainView).Refresh();
                    Close();
                });                
            });
        };
    }

    private void InitHeros(GfMyTeamData gdata, GameObject parent)
    {
        // Sids missing from the bag, or without baseData, are skipped, so a row can show fewer
        // cards than the team holds.
        for (int i = 0; i < gdata.heros.Count; i++)
        {
            RoleData roleData = BagModel.inst.GetRoleDataBySid(gdata.heros[i]);
            if (roleData == null) continue;
            var config = roleData.baseData;
            if (config == null) continue;

            GameObject go = NGUITools.AddChild(parent, mRoleItem);
            go.SetActive(true);
            Transform trans = go.transform;            

            trans.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			trans.Find ("zw").GetComponent<UISprite> ().spriteName = GameUtils.GetRolePosSpriteName(config);

            //英雄
            Transform herotf = trans.Find("hero");
            FUITexture heroTexture = herotf.GetComponent<FUITexture>();            
            heroTexture.load(config.icon);
            // Tints heroes black for a team that is all dead, and white otherwise.
            if (gdata.isAllDie)
                heroTexture.color = Color.black;
            else
                heroTexture.color = Color.white;
            //星级
            GameObject starPrefab = herotf.Find("starPrefab").gameObject;
            UIGrid starGrid = herotf.Find("starBack/starGrid").GetComponent<UIGrid>();
            // Clears any stars copied with the template before adding one per star level.
            Utils.clearChild(starGrid.transform);
            for (int j = 0; j < roleData.Star; j++)
            {
                GameObject go1 = NGUITools.AddChild(starGrid.gameObject, starPrefab);
                go1.SetActive(true);
                go1.transform.localPosition = Vector3.zero;
                go1.transform.localScale = Vector3.one * 0.55f;
            }
            starGrid.repositionNow = true;
            //等级
            herotf.Find("lv").GetComponent<UILabel>().text = roleData.Lv.ToString();
            //文明
            herotf.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(roleData.Stage);
            GameUtils.SetPieceStageShow(herotf.Find("StagePlus"), GameUtils.GetStagePlusByQuality(roleData.Stage, false), GameUtils.GetStagePlusByQuality(roleData.Stage, true), false);

            //战法
            UISprite attack = trans.Find("attack").GetComponent<UISprite>();            
            attack.spriteName = config.Corner;
        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnHelpClick(GameObject go)
    {
        CommonRuleWidget rule = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), RootView.transform);
        rule.SetData(Lang.get("GuildFight_ruleTittle2"), GameConfig.getConfig<GFRuleTeamConfig>());
    }
}
