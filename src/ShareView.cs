/*
 * Builds a share screen for game results and posts a screenshot of it to a platform SDK. Start
 * reads ShowArgs[0] as an eShareStyle and fills and shows the matching panel from the game models
 * and configs: player team, single hero, arena rank, PVE chapter pass, newly obtained hero or hero
 * star-up. Fields set while filling a panel are read again when the share message is built. When
 * the friend button is clicked, OnClickFriend builds the message for the same style and calls
 * CutSelfView. That method captures the panel's widget area, saves it as a PNG and hands the file
 * path to shareToSdk before the view closes. Render textures taken for role cameras are released
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// One view serves every share style. Awake caches the widgets of all panels, and Start turns on
/// just the panel for the requested style. State set during Start (teamFighting, shareHeroInfo,
/// shareGetHeroConfig, shareGetHeroStar, shareUpStarConfig, mRisesStarInfo) is read later in
/// OnClickFriend to format the message, so the show step must run before a share.
/// </summary>
public class ShareView : BaseView
{

    #region pre-----------
    private FUIButton btnClose;
    private FUIButton btnCircle;
    private FUIButton btnFriend;
    private FUILabel title;
    /// <summary>
    /// Local position given to the shared button row in the single-hero style only. The other
    /// styles leave the row where the prefab puts it.
    /// </summary>
    private Vector3 btnsPosInHeroInfo = new Vector3(0f, -13, 0f);
    /// <summary>
    /// Y positions for the team models in LoadRole. Entry k goes to the k-th model in the order
    /// their loads finished, not the order of the team list.
    /// </summary>
    private float[] transPos = new float[]{25,-1,-36,-1,25};
    #endregion
    #region playerInfo的信息------------
    private FUITexture roleTexture;
    private FUILabel playerInfoFightValue;
    private FUITexture playerInfoBg;
    private UIGrid roleGrid;
    private GameObject labRoot;
    private Camera roleCamera;
    private Transform mTrans;
    /// <summary>
    /// Last picture captured by CutSelfView. Kept so OnDestroy can destroy the texture.
    /// </summary>
    private Texture2D screenShot;
    private GameObject playerInfoPanel;
    private GameObject roleRoot;
    /// <summary>
    /// Sum of Fighting for the owned team members loaded in LoadRole. The PlayerInfo share message
    /// uses it.
    /// </summary>
    private long teamFighting;
    /// <summary>
    /// Model transforms in the order their async loads completed. Filled by the load callbacks in
    /// LoadRole.
    /// </summary>
    private Transform[] trans;
    #endregion
    #region roleInfo的信息-------------------
    private GameObject heroInfoPanel;
    private Transform heroFightValue;
    private FUILabel heroFightValueNum;
    private Transform heroStar;
    private FUILabel heroName;
    private FUILabel heroLv;
    private FUILabel heroInfoName;
    private FUILabel heroExp;
    private Transform heroInfoStar;
    private FUITexture heroHeadIcon;
    private UISprite heroHeadIconKuang;
    private FUILabel heroDes;
    private UIGrid mGrid;
    private FUILabel mProp;
    private FUITexture heroInfoBg;
    private FUITexture heroTexture;
    private Transform btns;
    private GameObject titleObj;
    /// <summary>
    /// The hero shown in RoleInfo style. Its name, star, stage and level feed the RoleInfo share
    /// message.
    /// </summary>
    private RoleData shareHeroInfo; 
    #endregion

    #region Arena-------------------
    private FUILabel rankValue;
    private FUILabel fightValue;
    private FUITexture selfTex;
    private FUITexture otherTex;
    private GameObject selfDialog;
    private GameObject otherDialog;
    private GameObject arenaPanel;
    private GameObject selfRoleRoot;
    private GameObject otherRoleRoot;
    private FUITexture rankBg;
    #endregion

    #region 获得新英雄
    /// <summary>   获得新英雄 </summary>
    private GameObject getNewHeroPanel;
    /// <summary>   新英雄，技能的星星 </summary>
    private GameObject m_skillStar;
    /// <summary>   新英雄技能tableStar </summary>
    private UITable m_tatleSillStar;
    /// <summary>   第一界面 </summary>
    private GameObject mHeroShowOne;
    /// <summary>   //xx缩略图 </summary>
    private FUITexture mMicrocosm;
    /// <summary>      英雄名字</summary>
    private FUILabel mHeroName;
    /// <summary>   资质文字 </summary>
    private FUILabel AptitudeLab;
    /// <summary>   技能描述 </summary>
    private FUILabel mHeroDesc;
    /// <summary>   技能父物体的transform </summary>
    private Transform mSkillParent;
    /// <summary>  技能 </summary>
    private FUITexture[] mHeroSkills;
    /// <summary>   英雄icon </summary>
    private FUITexture heroIcon;                                        
    /// <summary>         背景设置     </summary>
    private FUITexture heroBg;
    /// <summary>   第二个截图界面 </summary>
    private UIWidget cutScreenWidget;
    /// <summary>   分享的得到的英雄 </summary>
    private RoleConfig shareGetHeroConfig;
    /// <summary>   分享得到的英雄的星 </summary>
    private int shareGetHeroStar;                                
    #endregion 

    #region 升星
    /// <summary>   升星面板 </summary
    public GameObject _upStarPanel;
    /// <summary>   角色缩略图 </summary>
    public FUITexture roleIcon;
    /// <summary>   属性面板 </summary>
    public UIGrid downContentTemp;
    /// <summary>   newAtts/MortalModel/UI/OpenStar/attribute  </summary>
    public GameObject attribute;
    /// <summary>   newAtts/MortalModel/UI/OpenStar/star  </summary>
    public GameObject flystar;
    /// <summary>   newAtts/MortalModel/UI/OpenStar/endStar  </summary>
    public Transform endStar;
    //背景图
    FUITexture m_backGround;
    /// <summary>界面的上半部分，包括人物IcON</summary>
    Transform mTransform;
    /// <summary>分享好友</summary>
    private FUIButton m_btnContinu;
    /// <summary>星星父物体</summary>
    private UITable m_starTable;
    /// <summary>出现新技能</summary>
    public GameObject m_newSkill;
    /// <summary>隐藏技能</summary>
    public GameObject m_NewSkill;
    /// <summary>技能名称</summary>
    public FUILabel m_skillTitleLabel;                              
    /// <summary>技能图标</summary>
    public FUITexture m_skillIcon;                                  
    /// <summary>技能描述</summary>
    public FUILabel m_skillDescription;                             
    /// <summary>   升星武将信息 </summary>
    RisesStarInfo mRisesStarInfo;
    /// <summary>   升星武将的配置  </summary>
    private RoleConfig shareUpStarConfig;
    /// <summary>
    /// Widget whose area is captured when sharing the star-up panel.
    /// </summary>
    private UIWidget _shareCutWidget;
    #endregion

    #region pve 通关
    /// <summary>   PVE关卡通关面板 </summary>
    private FUITexture m_pveBg;
    /// <summary>   PVE关卡名称 </summary>
    private FUILabel m_pveChapterName;
    /// <summary>   PVE关卡通关面板 </summary>
    private GameObject m_pveRoot;
    #endregion

    /// <summary>
    /// Every lookup uses a fixed path under the Content child of the prefab. A renamed or moved
    /// node makes Find return null, and the chained GetComponent or gameObject then throws here,
    /// before any panel is shown.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        // The Content transform is the parent for all the lookups below.
        Transform t = transform.Find("Content");
        playerInfoPanel = t.Find("playerInfoPanel").gameObject;
        btnClose = t.Find("btns/btnClose").GetComponent<FUIButton>();
        btnCircle = t.Find("btns/btnCircle").GetComponent<FUIButton>();
        btnFriend = t.Find("btns/btnFriend").GetComponent<FUIButton>();
        titleObj = t.Find("title").gameObject;
        title = t.Find("title/lab").GetComponent<FUILabel>();
        roleRoot = t.Find("roleRoot").gameObject;
        roleGrid = t.Find("roleRoot/grid").GetComponent<UIGrid>();
        roleCamera = t.Find("roleRoot/camera").GetComponent<Camera>();
        roleTexture = t.Find("roleTexture").GetComponent<FUITexture>();
        labRoot = t.Find("labRoot").gameObject;
        playerInfoFightValue = t.Find("playerInfoPanel/fighting/fightValue").GetComponent<FUILabel>();
        playerInfoBg = t.Find("playerInfoPanel/texture").GetComponent<FUITexture>();
        heroInfoPanel = t.Find("heroInfoPanel").gameObject;
        heroFightValue = t.Find("heroInfoPanel/Content/ZdlContent");
        // find is a helper on this view that looks up a label named Num under the fight-value
        // node.
        heroFightValueNum = this.find<FUILabel>(heroFightValue, "Num");
        heroStar = t.Find("heroInfoPanel/Content/Stars");
        heroName = t.Find("heroInfoPanel/Content/Name").GetComponent<FUILabel>();
        heroLv = t.Find("heroInfoPanel/Content/Lv/DjNum").GetComponent<FUILabel>();
        heroInfoName = t.Find("heroInfoPanel/infos/Content/Title/Name").GetComponent<FUILabel>();
        heroExp = t.Find("heroInfoPanel/infos/Content/Title/Jy").GetComponent<FUILabel>();
        heroInfoStar = t.Find("heroInfoPanel/infos/Content/Tx/StarContet");
        heroHeadIcon = t.Find("heroInfoPanel/infos/Content/Tx/Texture").GetComponent<FUITexture>();
        heroHeadIconKuang = t.Find("heroInfoPanel/infos/Content/Tx/Wai").GetComponent<UISprite>();
        heroDes = t.Find("heroInfoPanel/infos/Content/Rwjs/Js").GetComponent<FUILabel>();
        mGrid = t.Find("heroInfoPanel/infos/Content/Sxcz/Sx/Scroll/Grid").GetComponent<UIGrid>();
        mProp = t.Find("heroInfoPanel/infos/Content/Sxcz/Sx/Prop").GetComponent<FUILabel>();
        heroInfoBg = t.Find("heroInfoPanel/Bg").GetComponent<FUITexture>();
        heroTexture = t.Find("heroInfoPanel/heroTexture").GetComponent<FUITexture>();
        btns = t.Find("btns");
        arenaPanel = t.Find("arenaPanel").gameObject;
        rankValue = t.Find("arenaPanel/rank/value").GetComponent<FUILabel>();
        fightValue = t.Find("arenaPanel/fight/value").GetComponent<FUILabel>();
        selfTex = t.Find("arenaPanel/selfTexture").GetComponent<FUITexture>();
        otherTex = t.Find("arenaPanel/otherTexture").GetComponent<FUITexture>();
        selfDialog = t.Find("arenaPanel/selfDialog").gameObject;
        otherDialog = t.Find("arenaPanel/otherDialog").gameObject;
        selfRoleRoot = t.Find("arenaPanel/selfRoleRoot").gameObject;
        otherRoleRoot = t.Find("arenaPanel/otherRoleRoot").gameObject;
        rankBg = t.Find("arenaPanel/texture").GetComponent<FUITexture>();

        #region 获得新英雄
        // Controls for the newly-obtained-hero panel. ShowGetNewHeroPanel fills them when the
        // style is RoleFirstGet.
        getNewHeroPanel = t.Find("GetNewHeroPanel").gameObject;
        m_skillStar = t.Find("GetNewHeroPanel/HeroShowOne/Star/star").gameObject;
        m_tatleSillStar = t.Find("GetNewHeroPanel/HeroShowOne/Star/starTable").GetComponent<UITable>();
        mHeroShowOne = t.Find("GetNewHeroPanel/HeroShowOne").gameObject;
        mMicrocosm = t.Find("GetNewHeroPanel/HeroShowOne/Micro").GetComponent<FUITexture>();
        mHeroName = t.Find("GetNewHeroPanel/HeroShowOne/Name").GetComponent<FUILabel>();
        AptitudeLab = t.Find("GetNewHeroPanel/HeroShowOne/Aptitude/AptitudeBg/Hint/AptitudeLab").GetComponent<FUILabel>();
        mHeroDesc = t.Find("GetNewHeroPanel/HeroShowOne/Desc").GetComponent<FUILabel>();
        mSkillParent = t.Find("GetNewHeroPanel/HeroShowOne/Skills");
        heroBg = t.Find("GetNewHeroPanel/bg").GetComponent<FUITexture>();
        cutScreenWidget = t.Find("GetNewHeroPanel/bgWidget").GetComponent<UIWidget>();
        heroIcon = t.Find("GetNewHeroPanel/HeroShowOne/heroIcon").GetComponent<FUITexture>();
        // The prefab holds five skill slots named skill_1 to skill_5. The loop runs i from 1 to 5
        // and stores each at index i-1.
        mHeroSkills = new FUITexture[5];
        for (int i = 1; i < 6; i++)
        {
            mHeroSkills[i - 1] = mSkillParent.Find("skill_" + i).GetComponent<FUITexture>();
        }
        #endregion

        /* 升星*/
        _upStarPanel = t.Find("HeroUpStarPanel").gameObject;
        // FindObj looks the widget up by path and returns the component directly.
        _shareCutWidget = t.FindObj<UIWidget>("HeroUpStarPanel/bgWidget");
        m_backGround = t.Find("HeroUpStarPanel/BackGround").GetComponent<FUITexture>();
        roleIcon = t.Find("HeroUpStarPanel/RoleRoot/Role").GetComponent<FUITexture>();
        m_starTable = t.Find("HeroUpStarPanel/endStar/starTable").GetComponent<UITable>();
        downContentTemp = t.Find("HeroUpStarPanel/DownContent/DownContentTemp").GetComponent<UIGrid>();
        attribute = t.Find("HeroUpStarPanel/DownContent/attribute").gameObject;
        // This row is a template only. ShowHeroUpStarPanel instantiates and activates one copy per
        // changed attribute.
        attribute.SetActive(false);
        flystar = t.Find("HeroUpStarPanel/endStar/star").gameObject;
        // Template for the star icons. Copies are added under m_starTable, one per star level.
        flystar.SetActive(false);
        endStar = t.Find("HeroUpStarPanel/endStar");
        m_newSkill = t.Find("HeroUpStarPanel/NewSkillContent/newSkill").gameObject;
        m_NewSkill = t.Find("HeroUpStarPanel/NewSkillContent/NewSkill").gameObject;
        // Kept hidden. Only the newSkill node is filled with the first new skill's data.
        m_NewSkill.SetActive(false);
        m_skillTitleLabel = t.Find("HeroUpStarPanel/NewSkillContent/newSkill/title/skillTitleLabel").GetComponent<FUILabel>();
        m_skillIcon = t.Find("HeroUpStarPanel/NewSkillContent/newSkill/skillIconBack/skillIcon").GetComponent<FUITexture>();
        m_skillDescription = t.Find("HeroUpStarPanel/NewSkillContent/newSkill/skillDescription").GetComponent<FUILabel>();

        #region PVE 通关
        // Widgets for the PVE chapter-pass panel, filled by ShowPveLevelPassInfo.
        m_pveBg = t.Find("PvePanel/bg").GetComponent<FUITexture>();
        m_pveChapterName = t.Find("PvePanel/chapterName").GetComponent<FUILabel>();
        m_pveRoot = t.Find("PvePanel").gameObject;

        #endregion


        // Only the close and friend buttons do anything. The circle button is wired to an empty
        // handler.
        btnClose.OnClickCallback = new CallBack<GameObject>(OnCloseClick);
        btnCircle.OnClickCallback = new CallBack<GameObject>(OnClickCircle);
        btnFriend.OnClickCallback = new CallBack<GameObject>(OnClickFriend);
        // CloseCallBack is pointed at the same handler as the close button, so both paths end in
        // Close().
        CloseCallBack = (GameObject obj) =>
        {
            OnCloseClick(obj);
        };
    }

    /// <summary>
    /// Expects ShowArgs[0] to be an eShareStyle. RoleFirstGet also needs a string sid in
    /// ShowArgs[1] and an int star count in ShowArgs[2]. RoleUpStar needs a RisesStarInfo in
    /// ShowArgs[1]. A wrong type makes the cast throw. WinBattle fills nothing, so no panel is
    /// turned on. base.Start runs after the panel is filled.
    /// </summary>
    protected override void Start()
    {
        eShareStyle style = (eShareStyle)ShowArgs[0];
        if (eShareStyle.PlayerInfo == style)
        {
            playerInfoBg.load("BgTexture/beijing");
            title.text = Lang.get("sharePlayerInfoTittle");
            playerInfoPanel.SetActive(true);
            roleRoot.SetActive(true);
            LoadRole();
        }
        else if (eShareStyle.RoleInfo == style)
        {
            // Stored so OnClickFriend can format the hero share message from the same data that
            // was displayed.
            shareHeroInfo = HeroRoleModel.inst.mRoleData;
            ShowHeroInfoPanel(HeroRoleModel.inst.mRoleData);
        }
        else if (eShareStyle.WinBattle == style)
        {
            
        }
        else if (eShareStyle.ArenaRankUp == style)
        {
            rankBg.load("BgTexture/arena");
            ShowArenaPanel();
        }
        else if (eShareStyle.PveChapterPass == style)
        {
            ShowPveLevelPassInfo();
        }
        else if (eShareStyle.RoleFirstGet == style)
        {
            // A star count of 0 or less is passed through, and ShowGetNewHeroPanel replaces it
            // with the config's original star.
            ShowGetNewHeroPanel((string)ShowArgs[1], (int)ShowArgs[2]);
        }
        else if (eShareStyle.RoleUpStar == style)
        {
            // Must be set before ShowHeroUpStarPanel, which reads it for stars, the new skill and
            // attribute rows.
            mRisesStarInfo = (RisesStarInfo)ShowArgs[1];
            ShowHeroUpStarPanel();
        }
        base.Start();
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    #region 获得新英雄
    /// <summary>   显示获得新英雄的面板 </summary>
    /// <param name='id'>
    ///  英雄的Sid
    /// </param>
    /// <param name='star'>
    ///  星星数目
    /// </param>
    private void ShowGetNewHeroPanel(string id, int star)
    {
        // If there is no RoleConfig for the sid, the method logs and returns. The panel stays
        // hidden and shareGetHeroConfig stays null.
        RoleConfig config = Config.get<RoleConfig>(id);
        if (config == null)
        {
            Log.error("id is null");
            return;
        }
        heroBg.load(config.bgIcon);
        // The fallback applies to any non-positive count. Passing 0 shows config.originalStar
        // stars, and that same number goes into the share message.
        if (star <= 0) star = config.originalStar;
        shareGetHeroConfig = config;
        shareGetHeroStar = star;
        // Reuses star objects already under the table and only adds copies past that count, so the
        // panel can be filled again without stacking stars.
        CreateStars(m_tatleSillStar, m_skillStar, star);
        //加载英雄ICON，使英雄头像适配设备
        heroIcon.load(config.iconShow, () =>
        {
            // The load completes asynchronously. The Unity null check skips sizing if the view was
            // destroyed before the texture arrived.
            if (heroIcon)
            {
                heroIcon.MakePixelPerfect();
            }
        });

        //加载文字缩略图并使其自适应适配设备
        mMicrocosm.load("MicrocosmIcon/" + id, () =>
        {
            if (mMicrocosm)
            {
                mMicrocosm.MakePixelPerfect();
                // The 1.45 enlargement is set after the image is sized to its native pixels, in
                // the same load callback.
                mMicrocosm.transform.localScale = new Vector3(1.45f, 1.45f, 1f);
            }
        });

        //设置英雄名称
        mHeroName.text = config.xzName + "." + config.name;
        // The hero name is shown as xzName and name joined by a dot.
        AptitudeLab.text = config.Aptitude;

        //加载技能图标
        for (int i = 0; i < mHeroSkills.Length; i++)
        {
            // Icon paths join the sid and a 1-based slot number. For example, sid "1001" gives
            // "SkillIcon/10011" through "SkillIcon/10015".
            mHeroSkills[i].load("SkillIcon/" + id + (i + 1));
        }


        // The split is on the two-character sequence backslash-n as stored in the config text, not
        // on a real newline. Empty pieces are dropped, so "a\\n\\nb" gives two lines, "a" and "b".
        string[] str = config.descEx.Split(new string[] { "\\n" }, StringSplitOptions.RemoveEmptyEntries);

        // A UITextList is added on first use. It is cleared before adding lines so lines from an
        // earlier fill do not remain.
        UITextList mTextList = mHeroDesc.GetComponent<UITextList>();
        if (null == mTextList)
        {
            mTextList = mHeroDesc.gameObject.AddComponent<UITextList>();
        }
        mTextList.Clear();
        for (int i = 0; i < str.Length; i++)
        {
            mTextList.Add(str[i]);
        }



        getNewHeroPanel.gameObject.SetActive(true);
    }

    #endregion

    #region 升星

    /// <summary>   显示升星面板 </summary>
    private void ShowHeroUpStarPanel()
    {
        m_backGround.load("BgTexture/tex_0");
        // The hero comes from HeroRoleModel's current role, not from mRisesStarInfo. If that
        // config is missing, the icon is not loaded and shareUpStarConfig becomes null.
        RoleConfig mConfig = GameConfig.get<RoleConfig>(HeroRoleModel.inst.m_currentRoleConfig.Sid);
        if (mConfig != null)
            roleIcon.load(mConfig.iconShow, () =>
            {
                if (roleIcon)
                    roleIcon.MakePixelPerfect();
            });
        //查找到升星武将的配置
        shareUpStarConfig = mConfig;
        //根据升星次数显示升清显示
        for (int i = 0; i < mRisesStarInfo.cStarLevel + 1; i++)
        {
            // Adds cStarLevel + 1 stars, so cStarLevel 2 shows three stars. The share message
            // reports the same cStarLevel + 1 value.
            GameObject starObject = NGUITools.AddChild(m_starTable.gameObject, flystar);
            starObject.SetActive(true);
            starObject.GetComponent<UISprite>().enabled = true;
        }
        // Lays out the new stars in the table.
        m_starTable.Reposition();

        //确定新开部技能显示内容   
        if (mRisesStarInfo.m_newSkills.Length != 0)
        {
            // Only the first new skill is shown. With an empty list the skill labels keep their
            // prefab content.
            m_skillTitleLabel.setText(mRisesStarInfo.m_newSkills[0].baseData.name);
            m_skillIcon.load(mRisesStarInfo.m_newSkills[0].baseData.icon);
            m_skillDescription.setText(mRisesStarInfo.m_newSkills[0].baseData.desc);
        }

        //确定刷新武将属性
        int attrCount = mRisesStarInfo.attrRisesCount;
        // attrCount drives the loop, so attrName, cAttrNum, nAttrNum and addHowMuch must each hold
        // at least attrCount entries.
        for (int i = 0; i < attrCount; i++)
        {
            GameObject go = Instantiate(attribute);
            go.gameObject.SetActive(true);
            // Setting transform.parent keeps world position. Local position and scale are then
            // reset so each row sits in the grid like the template.
            go.transform.parent = downContentTemp.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            //刷新升星显示的信息
            InitRisesStarInfo(go, mRisesStarInfo.attrName[i], mRisesStarInfo.cAttrNum[i], mRisesStarInfo.nAttrNum[i], mRisesStarInfo.addHowMuch[i]);
            downContentTemp.Reposition();
        }
        // This repositions once more after the loop, which also covers the case where attrCount is
        // 0.
        downContentTemp.Reposition();
        _upStarPanel.SetActive(true);
    }

    private void InitRisesStarInfo(GameObject info, string attrName, string cAttrNum, string nAttrNum, string addHowMuch)
    {
        // The increase shown is recomputed as next minus current, formatted with two decimals. For
        // example, current "120" and next "150.5" give the label "120 +30.50", written as two NGUI
        // color spans.
        string addHowMuch_ = (Utils.StrToFloat(nAttrNum) - Utils.StrToFloat(cAttrNum)).ToString("f2");
        InitInfoData(info, "currentLabel", attrName + ":");
        InitInfoData(info, "currentLabel/Label", "[D2BF9A]" + cAttrNum + "[-]" + "[38C03E]" + " +" + addHowMuch_ + "[-]");
        InitInfoData(info, "nextLabel", nAttrNum);
    }

    /// <summary>   初始化升星显示信息 </summary>
    private void InitInfoData(GameObject info, string path, string text)
    {
        // Looks up a child label by a path relative to the row. If the child or its label is
        // missing, it logs instead of throwing and leaves that row's text unchanged.
        Transform t = info.transform.Find(path); FUILabel fuiLabel = t != null ? t.GetComponent<FUILabel>() : null;
        if (t != null && fuiLabel != null)
            fuiLabel.text = text;
        else
        {
            Log.l("findCurrentLabel OR currentLabelObj is null!");
        }
    }

    #endregion

    #region 竞技场分享

    private void ShowArenaPanel()
    {
        title.text = Lang.get("arean_tittle");
        // The current rank is shown as plain text.
        int rank = ArenaModel.Inst.currentRank;
        rankValue.text = rank.ToString();

        SetArenaFightValue();

        // A shareRank of 0 means no dialog. Any other rank is looked up as a string key in
        // ShareArenaRankConfig, and a missing entry also leaves both dialogs hidden.
        if (ArenaModel.Inst.shareRank != 0)
        {
            ShareArenaRankConfig config =
                    GameConfig.get<ShareArenaRankConfig>(ArenaModel.Inst.shareRank.ToString());
            if (config != null)
            {
                SetArenaDialog(config);
            }

        }
        string selfSid = UserInfoModel.inst.Style;
        // Style values below 1000 are treated as IconConfig keys and mapped to that icon's roleId.
        // Larger values are used directly as the role sid.
        if (Utils.StrToInt(selfSid) < 1000)
            selfSid = GameConfig.get<IconConfig>(selfSid).roleId;

        LoadModelForArena(selfSid, selfTex);

        // The opponent model appears only when a clicked opponent sid is set, and it plays the
        // "death" animation instead of "idle".
        if (!ArenaModel.Inst.clickRoleSid.IsNullOrEmpty())
            LoadModelForArena(ArenaModel.Inst.clickRoleSid, otherTex, "death");

        arenaPanel.SetActive(true);
    }

    #endregion

    #region PVE 通关

    void ShowPveLevelPassInfo()
    {
        m_pveRoot.SetActive(true);
        ChapterConfig chapterConfig = GameConfig.get<ChapterConfig>(BattleSceneManager.inst.LevelDB.chapterId);
        if (chapterConfig != null)
            m_pveChapterName.text = chapterConfig.name;
        // The background is a texture already stored on ShareModel, not loaded by path.
        m_pveBg.mainTexture = ShareModel.inst.m_pveTexture;

        // Height is fixed at 640 and width keeps the texture's aspect ratio. For example, 1280x720
        // gives 640*1280/720 = 1137.8, truncated to 1137.
        m_pveBg.height = 640;
        float width = (float)(640 * m_pveBg.mainTexture.width) / m_pveBg.mainTexture.height;
        m_pveBg.width = (int)width;
    }
    #endregion

    private void SetArenaFightValue()
    {
        int fight = 0;

        // The attack team is read from a per-user PlayerPrefs string of comma-separated sids.
        string rolesSids = PlayerPrefs.GetString(
            UserInfoModel.inst.Uid + "_battleRolesSids_PVP_ATTACK");
        string[] roleSids = rolesSids.Split(',');
        int arrLength = roleSids.Length;
        for (int i = 0; i < arrLength; i++)
        {
            // Sids with no RoleData in the bag add nothing to the total.
            RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSids[i]);
            if (roleData != null)
                fight += roleData.Fighting;
        }

        fightValue.setText(fight.ToString());
    }

    private void SetArenaDialog(ShareArenaRankConfig sarConfig)
    {
        string selfDialogTmp = sarConfig.selfDialog;
        string otherDialogTmp = sarConfig.otherDialog;

        // Each speech bubble is turned on only when its configured text is non-empty. The text
        // goes into the bubble's child label named dialog.
        if (!selfDialogTmp.IsNullOrEmpty())
        {
            selfDialog.transform.Find("dialog").GetComponent<FUILabel>().text = selfDialogTmp;
            selfDialog.SetActive(true);
        }

        if (!otherDialogTmp.IsNullOrEmpty())
        {
            otherDialog.transform.Find("dialog").GetComponent<FUILabel>().text = otherDialogTmp;
            otherDialog.SetActive(true);
        }

        arenaPanel.SetActive(true);
    }

    private void ShowHeroInfoPanel(RoleData roleData)
    {
        // Moves the button row to the single-hero layout before the hero data is filled.
        btns.localPosition = btnsPosInHeroInfo;
        heroInfoBg.load(roleData.baseData.bgIcon);
        // The async load sizes the big portrait to native pixels only if the view still exists.
        heroTexture.load(roleData.baseData.iconShow,
             () =>
             {
                 if (heroTexture)
                     heroTexture.MakePixelPerfect();
             });
        title.text = Lang.get("share_roleInfo_title");
        titleObj.SetActive(true);

        SetHeroInfoName(roleData);

        heroLv.text = roleData.Lv.ToString();
        //战斗力部分
        heroFightValueNum.text = (roleData != null ? roleData.Fighting : 0).ToString();
        SetHeroInfoStarsShow(roleData);
        SetHeroInfoExp(roleData);
        heroHeadIcon.load(roleData.baseData.icon);
        // The frame sprite around the head icon is chosen from the hero's sid.
        heroHeadIconKuang.spriteName = GameUtils.GetRoleStageBgSpriteName(roleData.baseData.Sid);
        heroDes.text = roleData.baseData.descEx;
        SetHeroInfoProp(roleData);
        heroInfoPanel.SetActive(true);
    }

    private void SetHeroInfoProp(RoleData roleData)
    {
        // showProp lists the RoleData property names to show, in display order.
        RoleConfig rc = Config.getConfig("RoleConfig")[roleData.baseData.Sid] as RoleConfig;
        RoleStarConfig rsc = GameConfig.get<RoleStarConfig>(roleData.Sid + roleData.Star);
        for (int i = 0; i < rc.showProp.Length; i++)
        {
            string propName = Lang.get(rc.showProp[i]);
            // Each name is read from RoleData by reflection. Every showProp entry must name a
            // public property of RoleData, otherwise GetProperty gives null and the GetValue call
            // throws.
            string propValue = roleData.GetType().GetProperty(rc.showProp[i]).GetValue(roleData, null).ToString();
            int value = propValue.ToInt();
            // Stats whose integer value is below 1 get no row.
            if (value < 1) continue;

            float addValue = 0;
            if (roleData.equips != null)
            {
                for (int j = 0; j < roleData.equips.Length; j++)
                {
                    // Empty equip slots are skipped. Each filled slot adds its item's bonus for
                    // the same stat name.
                    if (roleData.equips[j] == null) continue;

                    ItemConfig ic = Config.getConfig("ItemConfig")[roleData.equips[j]] as ItemConfig;
                    string addValueStr = GameUtils.getArrPropValue(ic.propValue, rc.showProp[i]);
                    addValue += Utils.StrToInt(addValueStr);
                }
            }

            string str = "";
            if (addValue > 0)
            {
                // The total includes equipment, so the base is the total minus the bonus. For
                // example, total 500 with items giving 80 shows 420 followed by a colored "+80".
                float orgValue = Utils.StrToFloat(propValue);
                float curValue = orgValue - addValue;
                str = "[5F330D]" + propName + "：" + curValue + "[-]";
                str += "[" + GameUtils.ColorToString(new Color(95 / 255.0f, 193 / 255.0f, 85 / 255.0f)) + "]+" + addValue + "[-]";
            }
            else
            {
                str = "[5F330D]" + propName + "：" + propValue + "[-]";
            }
            // Each row is a clone of the hidden mProp label, named after its stat. repositionNow
            // makes the grid lay the rows out on its next update.
            GameObject mP = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
            mP.name = rc.showProp[i];
            mP.SetActive(true);
            mP.GetComponent<FUILabel>().text = str;
        }

        mGrid.repositionNow = true;
    }

    private void SetHeroInfoName(RoleData roleData)
    {
        // The display name comes from RoleConfig by the hero's base sid.
        string roleName = GameConfig.get<RoleConfig>(roleData.baseData.Sid).name;
        //设置武将头像颜色
        if (roleData.GetCurrentStageAddValue() > 0)
        {
            heroName.text = "[" + GameUtils.ColorToString(GameUtils.GetRoleStageTextColor(roleData)) + "]" +
                roleName + "+" + roleData.GetCurrentStageAddValue() + "[-]";

            heroInfoName.text = "[" + GameUtils.ColorToString(GameUtils.GetRoleStageTextColor(roleData)) + "]" +
                 roleName + "+" + roleData.GetCurrentStageAddValue() + "[-]";
        }
        else
        {
            heroName.text = "[" + GameUtils.ColorToString(GameUtils.GetRoleStageTextColor(roleData)) + "]" +
                roleName + "[-]";

            if (roleData.Stage == 1)
                heroInfoName.text = "[8d5c3b]" + roleName + "[-] ";
            else
                heroInfoName.text = "[" + GameUtils.ColorToString(GameUtils.GetRoleStageTextColor(roleData)) + "]" + roleName + "[-]";
        }
    }

    private void SetHeroInfoStarsShow(RoleData roleData)
    {
        // 星级
        int star = roleData.Star;
        // heroStar has children S0 to S4 and is 0-based: for star 3, S0 to S2 get the lit sprite
        // and S3 and S4 the grey one.
        for (int i = 0; i < 5; i++)
        {
            UISprite sp = heroStar.FindObj<UISprite>("S" + i.ToString());
            if (i < star)
                sp.spriteName = "star_new";
            else
                sp.spriteName = "star_new_grey";
        }

        // heroInfoStar is 1-based. Children S1 to S<star> are turned on, and the loop never turns
        // any off.
        for (int i = 1; i <= star; i++)
        {
            heroInfoStar.Find("S" + i).gameObject.SetActive(true);
        }
    }

    private void SetHeroInfoExp(RoleData roleData)
    {
        float maxExp, currentExp;
        // At level 1 the raw experience is shown over the level-1 requirement.
        if (roleData.Lv <= 1)
        {
            maxExp = roleData.GetLvNeedExp(roleData.Lv) * 1f;
            currentExp = roleData.Exp * 1f;
        }
        else
        {
            // GetLvNeedExp is treated as a running total, so progress within the level is the
            // difference. For example, need(4)=300, need(5)=500, Lv 5 and Exp 380 show 80/200.
            maxExp = roleData.GetLvNeedExp(roleData.Lv) - roleData.GetLvNeedExp(roleData.Lv - 1);
            currentExp = roleData.Exp - roleData.GetLvNeedExp(roleData.Lv - 1);
            // At max level the current value is clamped so it never shows above the maximum.
            if (roleData.Lv == roleData.MaxLv)
            {
                if (currentExp >= maxExp)
                {
                    currentExp = maxExp;
                }
            }
        }
        heroExp.text = Lang.get("teamExp") + currentExp + "/" + maxExp;
    }

    private void LoadRole()
    {
        // The team is a comma-separated list of role sids. An empty list returns at once, leaving
        // the camera off and the fight value unchanged.
        string battleRoles = UserInfoModel.inst.LevelMainBattleRoles;
        if (string.IsNullOrEmpty(battleRoles)) return;
        string[] idArr = battleRoles.Split(',');
        Dictionary<string, ConfigData> roleConfig = Config.getConfig("RoleConfig");
        var labPre = mTrans.Find("Content/label").gameObject;
        int fighting = 0;
        int count = 0;
        // Each finished model load calls this. The grid layout, the render texture, the fight
        // total and the Y positions are set up once the count reaches the number of team members,
        // so a load that never calls back keeps them from being set.
        CallBack call = () => 
        {
            count++;
            if (count >= idArr.Length)
            {
                roleGrid.Reposition();
                roleCamera.gameObject.SetActive(true);
                // A temporary render texture matching roleTexture's size is used, with a 16-bit
                // depth buffer and point filtering. The camera draws the 3D models into it, and
                // the UI texture shows it.
                roleCamera.targetTexture = RenderTexture.GetTemporary(roleTexture.width, roleTexture.height, 16);
                roleCamera.targetTexture.filterMode = FilterMode.Point;
                roleTexture.mainTexture = roleCamera.targetTexture;
                playerInfoFightValue.text = fighting.ToString();
                for (int k = 0; k < trans.Length; k++)
                {
                    trans[k].localPosition = new Vector3(trans[k].localPosition.x, transPos[k], trans[k].localPosition.z);
                }
            }
        };
        // Sized to the team count. The index guard below stops writes past the end.
        trans = new Transform[idArr.Length];
        int index = 0;
        for (int i = 0; i < idArr.Length; i++)
        {
            // The dictionary indexer throws if a sid has no RoleConfig. config is declared inside
            // the loop, so each callback captures its own hero.
            RoleConfig config = roleConfig[idArr[i]] as RoleConfig;
            ShowRoleEx.Create(config, roleGrid.transform, (ex) =>
            {
                Transform _t = ex.transform;
                if (index < idArr.Length) trans[index++] = _t;
                // Models are scaled by 100 to fit the UI space. The label's 0.01 scale below
                // cancels this, since 100 × 0.01 = 1.
                _t.localScale = new Vector3(100f, 100f, 100f);
                _t.localEulerAngles = new Vector3(0, 0, 0);
                FUILabel roleLab = Instantiate(labPre).GetComponent<FUILabel>();
                roleLab.gameObject.SetActive(true);
                roleLab.transform.parent = ex.transform;
                roleLab.transform.localPosition = new Vector3(-0.4f, 0.8f, 0);
                roleLab.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				// Owned heroes show their own name and stage styling, and only they add to the
				// fight total. Heroes not in the bag show the config name.
				RoleData roleData = BagModel.inst.GetRoleDataBySid(config.Sid);
				if (roleData !=null) 
				{
					roleLab.setText (roleData.GetName ());
					GameUtils.SetFUILabelPropByStage1 (roleData.Stage, roleLab);
				} else {
					roleLab.setText (config.name);
				}

                if (roleData != null) fighting += roleData.Fighting;
                teamFighting = fighting;
                call();
            });
        }
        // This runs right after the loads are started. Loads that finish later update teamFighting
        // in their callback, so it ends with the full total.
        teamFighting = fighting;
    }

    private void LoadModelForArena(string sid, FUITexture tex, string animStr = "idle")
    {
        // An unknown sid loads nothing, and that side's root stays inactive.
        RoleConfig config = GameConfig.get<RoleConfig>(sid);
        if (config != null)
        {
            Vector3 roleAngles;
            GameObject parentRoot;
            if (tex == selfTex)
            {
                roleAngles = new Vector3(0f, 0f, 0f);
                parentRoot = selfRoleRoot;
            }
            else
            {
                // The opponent is turned 180 degrees around Y so the two models face each other.
                roleAngles = new Vector3(0f, -180f, 0f);
                parentRoot = otherRoleRoot;
            }
            parentRoot.SetActive(true);
            // Each side has its own camera child under its root, so the two models render into
            // separate textures.
            Camera _roleCamera = parentRoot.transform.Find("camera").GetComponent<Camera>();
            ShowRoleEx.Create(config, parentRoot.transform, (ex) =>
            {
                var _t = ex.transform;
                _t.localPosition = Vector3.zero;
                _t.localScale = new Vector3(100f, 100f, 100f);
                _t.localEulerAngles = roleAngles;
                _roleCamera.gameObject.SetActive(true);
                // Each arena side gets its own temporary render texture; OnDestroy releases both.
                _roleCamera.targetTexture = RenderTexture.GetTemporary(tex.width, tex.height, 16);
                _roleCamera.targetTexture.filterMode = FilterMode.Point;
                tex.mainTexture = _roleCamera.targetTexture;

                ex.Play(animStr);
            });
        }
    }

    private void OnClickFriend(GameObject obj)
    {
        // The style is read again from ShowArgs, so each branch shares the panel that Start
        // filled. WinBattle has no branch and does nothing.
        eShareStyle style = (eShareStyle)ShowArgs[0];
        if (eShareStyle.PlayerInfo == style)
        {
            // The message is sent only after the capture coroutine has written the PNG. Its
            // callback passes the file path, and the view closes right after the send.
            CutSelfView((Texture2D pic, string path) =>
            {
                //分享
                shareToSdk(0,
             Lang.get("share_msg_Title"),
             Lang.get("share_msg_PlayerInfo",
             UserInfoModel.inst.Nickname, UserInfoModel.inst.Uid, UserInfoModel.inst.ServerName, teamFighting.ToString()),
             path);
                Close();
            }, eShareStyle.PlayerInfo);
        }
        else if (eShareStyle.RoleInfo == style)
        {
            // Uses the hero stored in Start, so the text matches the panel even if the model's
            // current hero changes meanwhile.
            CutSelfView((Texture2D pic, string path) =>
                        {
                            //分享
                shareToSdk(0,
             Lang.get("share_msg_Title"),
             Lang.get("share_msg_HeroInfo",
             UserInfoModel.inst.Nickname, UserInfoModel.inst.Uid, UserInfoModel.inst.ServerName,
            shareHeroInfo.baseData.name, shareHeroInfo.Star.ToString(), GameUtils.getStageStr(shareHeroInfo.Stage), shareHeroInfo.Lv.ToString()),
             path);
                            Close();
                        }, eShareStyle.RoleInfo);
        }
        else if (eShareStyle.ArenaRankUp == style)
        {
            CutSelfView((Texture2D pic, string path) =>
            {
                shareToSdk(0,
                Lang.get("share_msg_Title"),
                Lang.get("share_nsg_ArenaRankUp"),
                path);
                Close();
            },eShareStyle.ArenaRankUp);
        }
        else if (eShareStyle.PveChapterPass == style)
        {
            CutSelfView((Texture2D pic, string path) =>
            {
                //分享
                shareToSdk(0,
             Lang.get("share_msg_Title"),
             Lang.get("share_msg_PveLevelPass"),                
             path);
                Close();
            }, eShareStyle.PveChapterPass);
        }
        else if (eShareStyle.RoleFirstGet == style)
        {
            // The star count and name are the ones ShowGetNewHeroPanel stored, after the fallback
            // to the original star.
            this.CutSelfView((Texture2D pic, string path) =>
            {
                shareToSdk(0,
                    Lang.get("share_msg_Title"),
                    Lang.get("share_msg_GetNewHero",
                        UserInfoModel.inst.Nickname,
                        UserInfoModel.inst.Uid,
                        UserInfoModel.inst.ServerName,
                        shareGetHeroStar.ToString(),
                        shareGetHeroConfig.name), path);
                Close();
            }, eShareStyle.RoleFirstGet);
        }
        else if (eShareStyle.RoleUpStar  == style)
        {
            // The star number is cStarLevel + 1, the same count the star table shows.
            this.CutSelfView((Texture2D pic, string path) =>
            {
                shareToSdk(0,
                    Lang.get("share_msg_Title"),
                    Lang.get("share_msg_UpHeroStar",
                        UserInfoModel.inst.Nickname,
                        UserInfoModel.inst.Uid,
                        UserInfoModel.inst.ServerName,
                       shareUpStarConfig.name,(mRisesStarInfo.cStarLevel+1).ToString()), path);
                Close();
            }, eShareStyle.RoleUpStar);
        }
    }
    /// <summary>
    /// 分享到微信
    /// </summary>
    /// <param name="num">0 微信好友 1:微信朋友圈</param>
    /// <param name="title">标题</param>
    /// <param name="message"></param>
    /// <param name="path"></param>
    public void shareToSdk(int num = 0, string title = "毛爷爷", string message = "大毛爷爷", string path = "")
    {
        // The four values go to the SDK as one object array under the "sharePlatform" message, in
        // the order num, title, message, path.
        SDKHandler.inst.SendMsg("sharePlatform", new object[] { num, title, message, path });
        // The event is dispatched right after SendMsg returns, whatever the platform's share
        // result.
        GlobalEvent.dispatch(eEventName.ActivitySendShareToServer);
    }


    private void OnClickCircle(GameObject obj)
    {
    }

    private void CutSelfView(CallBack<Texture2D, string> _callback, eShareStyle style)
    {
        // Each style captures its own background widget. A style with no match leaves w null and
        // nothing is captured.
        UIWidget w = null;
        if (style == eShareStyle.PlayerInfo)
            w = mTrans.Find("Content/playerInfoPanel/bgs/bg1").GetComponent<UIWidget>();
        else if (style == eShareStyle.RoleInfo)
            w = mTrans.Find("Content/heroInfoPanel/bg").GetComponent<UIWidget>();
        else if (style == eShareStyle.ArenaRankUp)
            w = mTrans.Find("Content/arenaPanel/bgs/bg1").GetComponent<UIWidget>();
        else if (style == eShareStyle.PveChapterPass)  //PVE通关
            w = mTrans.Find("Content/PvePanel/bgWidget").GetComponent<UIWidget>();
        else if (style == eShareStyle.RoleFirstGet)
        {
            w = cutScreenWidget;
        }
        else if (style == eShareStyle.RoleUpStar)
            w = _shareCutWidget;

        if (w == null) return;

        UIRoot uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
        // The widget's center in screen pixels is taken from the camera under the UI Root, and the
        // capture uses it.
        Vector3 center = uiRoot.GetComponentInChildren<Camera>().WorldToScreenPoint(w.transform.position);
        // The buttons are hidden so they do not appear in the picture, and shown again once the
        // file is written.
        ShowShareBtn(false);
        StartCoroutine(Utils.CutScreenByFit(w, center, (pic) =>
        {
            var path = GameUtils.getScreenShotPath();
            // Wider pictures are scaled down to 960 pixels wide, keeping the ratio. For example,
            // 1920x1080 gives ratio 0.5 and 960x540.
            if (pic.width > 960)
            {
                var ratio = 960 / (float)pic.width;
                int wP = pic.width;
                int hP = pic.height;
                int wG = (int)(wP * ratio);
                int hG = (int)(hP * ratio);
                TextureScale.Bilinear(pic, wG, hG);
            }
            screenShot = pic;

            // The file gets the PNG bytes of what TexShareWH returns for the picture. The callback
            // then gets a null texture and only the path.
            File.WriteAllBytes(path, GameUtils.TexShareWH(pic).EncodeToPNG());
            if (_callback != null) _callback(null, path);
            ShowShareBtn(true);
        }, uiRoot, BaseView.NGUIRoot));
    }

    private void ShowShareBtn(bool isShow)
    {
        // Only the friend and close buttons are toggled. The circle button keeps its state.
        btnFriend.gameObject.SetActive(isShow);
        btnClose.gameObject.SetActive(isShow);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Texture2D is a UnityEngine.Object, so it is freed with Destroy rather than left to the
        // garbage collector.
        if (this.screenShot != null) GameObject.Destroy(screenShot);
        // The team-snapshot and arena render textures are released here. roleCamera is used only in the
        // PlayerInfo style, so in other styles its target texture stays null.
        if (roleCamera.targetTexture != null) RenderTexture.ReleaseTemporary(roleCamera.targetTexture);
        // Both arena roots are checked in every style. A side whose model never loaded has a null
        // target texture and is skipped.
        foreach (GameObject root in new GameObject[] { selfRoleRoot, otherRoleRoot })
        {
            Camera arenaCamera = root.transform.Find("camera").GetComponent<Camera>();
            if (arenaCamera.targetTexture != null) RenderTexture.ReleaseTemporary(arenaCamera.targetTexture);
        }
    }

    //批量生成星星
    private void CreateStars(UITable table, GameObject star, int starCount)
    {
        // The child count is read before any stars are added. The hiding loop therefore covers
        // only stars that existed before, and the new copies stay active.
        int childCount = table.transform.childCount;
        for (int i = 0; i < starCount; i++)
        {
            GameObject obj;
            // Existing children are reused first. For example, with 3 children and starCount 5,
            // three are reused and two are added. With starCount 2, two are shown and the third is
            // hidden.
            if (i >= childCount)
            {
                obj = NGUITools.AddChild(table.gameObject, star);
            }
            else
            {
                obj = table.transform.GetChild(i).gameObject;
            }
            obj.gameObject.SetActive(true);
        }
        for (int i = starCount; i < childCount; ++i)
        {
            table.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Sets repositionNow so the table lays out the shown stars on its next update.
        table.repositionNow = true;
    }
}
