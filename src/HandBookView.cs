/*
 * Drives a paged catalog window with hero, cloth and story sections, plus further sections whose
 * content views are created on demand. Awake looks up every widget by its hierarchy path and fills
 * m_functionButtons and m_panels, both indexed by eHandBookType. OnShow then wires the click
 * callbacks. Each section button, filter tab or page button writes its state and then calls
 * OnRefreshData. That state is HandBookModel.s_instance.CurrentType, a filter field or a page
 * counter. OnRefreshData shows one panel, recomputes the page count and fills the visible items.
 * The detail panels for a single hero or cloth read the clicked entry from HandBookModel and step
 * through the current filtered list with wrap-around.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class HandBookView : BaseView
{
	/// <summary>
	/// Hero filter. OnRefreshData also casts the value to int for GetAllRoleDataInBag, so that call
	/// depends on the order AllHero=0, Front=1, Middle=2, Back=3.
	/// </summary>
	private enum eShowHeroType
	{
		AllHero,
		Front,	// 前排
		Middle,	// 中排
		Back	// 后排
	}

	private enum eShowClothType
	{
		AllCloth,
		BronzeCloth,
		SilverCloth,
		GoldCloth,
		SurpliceCloth,
        LingCloth,
        DeityCloth,
        GhostCloth,
        SolarCloth
	}

	private List<FUIButton> m_heroTabButtonList = new List<FUIButton>();
    /// <summary>
    /// Talent tier configs for the clicked hero. InstTanentManage rebuilds the list each time the
    /// talent panel opens, and the scroll view handlers index into it by item position.
    /// </summary>
    private List<RoleTalentTierConfig> talentList = new List<RoleTalentTierConfig>();
	private eShowHeroType m_showHeroType = eShowHeroType.AllHero;
	/// <summary>
	/// The hero list the grid currently shows. It is assigned only in OnRefreshData's hero case and
	/// read by the detail panel's ahead/back handlers.
	/// </summary>
	private List<RoleConfig> m_currentRoleConfigList = null;

	private List<FUIButton> m_clothTabButtonList = new List<FUIButton>();
	/// <summary>
	/// ClothTypeConfig id of the selected cloth tab, held as an int. OnClickTab sets it from the
	/// tab object's name, and 0 belongs to the first tab that InitView adds.
	/// </summary>
	private int m_showClothType = 0;
	/// <summary>
	/// The cloth list the grid currently shows. The cloth detail panel's ahead/back handlers step
	/// through it.
	/// </summary>
	private List<StoleConfig> m_currentClothConfigList = null;

	private List<FUIButton> m_storyTabButtonList = new List<FUIButton>();
	private enum eShowStoryType
	{
		AllStory,
		SanctuaryStory,
		SaviorStory,
		SeaStory
	}

	private eShowStoryType m_showStoryType = eShowStoryType.AllStory;

	#region FindControl 
	public FUIButton m_heroButton;
	public FUILabel m_heroTittleLabel;
	public FUIButton m_heroTabButtonAllHero;
	public FUIButton m_heroTabButtonFront;
	public FUIButton m_heroTabButtonMiddle;
	public FUIButton m_heroTabButtonBack;
	public FUIButton m_heroAheadButton;
	public FUIButton m_heroBackButton;
	public FUILabel m_heroOwnCount;
	public FUILabel m_heroProgressLeft;
	public FUILabel m_heroProgress;
	public GameObject m_heroUIGrid;
	public GameObject m_skillUIGrid;
	public GameObject m_heroItemResource;
	public GameObject m_skillItemPrefab;

	public GameObject m_showHeroInfoPanel;
	public FUIButton m_showHeroInfoClose;
	public FUIButton m_showHeroInfoAheadButton;
	public FUIButton m_showHeroInfoBackButton;
	public FUITexture m_showHeroInfoHeroBackTexture;
	public FUITexture m_showHeroInfoMicroTexture;
	public GameObject m_showHeroInfoHeroMask;
	public FUILabel m_showHeroInfoHeroName;
	public FUITexture m_showHeroInfoHeroTexture;

	public UITextList m_showHeroInfoTextList;
    private FUILabel mAptitudeLab;
    private FUIButton HOFBtn;


    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel")]
    public FUIButton UI_Talent;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel")]
    public FUIButton UI_Awakening;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel")]
    public UIPanel UI_AwakePanel;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel/AwakePanel")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel")]
    public UIPanel UI_TalentPanel;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel/TalentPanel")]
    public FUIButton UI_TClose;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel/TalentPanel")]
    public GameObject UI_TalentItem;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel/TalentPanel")]
    public FUIScrollView UI_ScrollView;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel/AwakePanel")]
    public FUITexture UI_Texture;
    [ViewComponentBind(ParentPath = "Content/heroPanel/showHeroInfoPanel/AwakePanel/Scroll View")]
    public FUILabel UI_Label;
	private FUITexture m_showHeroIconBg;
	private FUITexture m_showHeroBg;

	public FUIButton m_clothButton;
	public FUIButton m_clothTabButtonAllCloth;
	public FUIButton m_clothTabButtonBronzeCloth;
	public FUIButton m_clothTabButtonSilverCloth;
    public FUIButton m_clothTabButtonLingCloth;
	public FUIButton m_clothTabButtonGoldCloth;
	public FUIButton m_clothTabButtonSurpliceCloth;
	public FUIButton m_clothAheadButton;
	public FUIButton m_clothBackButton;
	public FUILabel m_clothOwnCount;
	public FUILabel m_clothProgressLeft;
	public FUILabel m_clothProgress;
	public UIGrid m_clothUIGrid;
	public Transform m_clothItemResource;

	public GameObject m_showClothInfoPanel;
	public FUIButton m_showClothInfoClose;
	public FUIButton m_showClothInfoAheadButton;
	public FUIButton m_showClothInfoBackButton;
	public FUITexture m_showClothInfoClothBackTexture;
	public GameObject m_showClothInfoClothMask;
	public FUILabel m_showClothInfoClothName;
	public FUITexture m_showClothInfoClothTexture;
	private FUITexture m_clothAlphaTexture;
	private FUITexture m_clothIconBg;
	private FUITexture m_clothBg;

	public UITextList m_showClothInfoTextList;
	public UILabel m_showClothInfoClothBaseInfo;

	private GameObject mShuXingContent;
	/// <summary>
	/// Fills mShuXingContent for the cloth being shown. It is created once in Awake and reused for
	/// every cloth.
	/// </summary>
	private HandBookClothInfo mHandBookClothInfo;

	public FUIButton m_storyButton;
	public FUILabel m_storyTittleLabel;
	public FUIButton m_storyTabButtonAllStory;
	public FUIButton m_storyTabButtonSanctuaryStory;
	public FUIButton m_storyTabButtonSaviorStory;
	public FUIButton m_storyTabButtonSeaStory;
	public FUIButton m_storyAheadButton;
	public FUIButton m_storyBackButton;
	public FUILabel m_storyProgress;
	public GameObject m_showVideoPanel;
	public GameObject m_leftPage;
	public GameObject m_rightPage;
    public FUIButton UI_PageLeftBtn;
    public FUIButton UI_PageRightBtn;

    /// <summary>
    /// Both arrays are indexed by (int)eHandBookType and sized by its end member. Awake fills the
    /// hero, cloth and story slots explicitly, and its loop from Compose onward fills the rest.
    /// </summary>
    public GameObject[] m_panels = new GameObject[(int)eHandBookType.end];
	public FUIButton[] m_functionButtons = new FUIButton[(int)eHandBookType.end];

    public UIGrid UI_LeftTabs;

    public FUIButton m_return;

	public GameObject m_mask;
	public FUITexture m_backGround;
	public FUILabel m_TittleLabel;
	private GameObject m_tittleParent;

	/// <summary>
	/// The currently highlighted buttons. The Set...State methods use them to restore the previous
	/// button's normal look, and to do nothing when the same button is clicked again.
	/// </summary>
	private GameObject m_lastFunBtn = null;
	private GameObject m_lastHeroLabelBtn = null;
	private GameObject m_lastClothLabelBtn = null;
    private Transform m_Transform;
    #endregion

	#region 英雄图鉴详细窗口控件
	/// <summary>
	/// Set from the closeRoot argument of OnRefreshHeroInfoPanelData. When true, the detail close
	/// button shuts the whole window and the detail ahead/back buttons stay hidden.
	/// </summary>
	private bool isCloseRoot = false;

	// 初始化
	private GameObject[] initial_stars = new GameObject[5];
	private FUILabel initial_name;
	private FUILabel initial_aptitude;
	private UISprite initial_pos;
	private UISprite initial_profession;

	private FUIButton initial_getSoulStoneBtn;
	private FUILabel initial_soulStoneCount;
	private UISlider initial_soulStoneSlider;

	private UIScrollView initial_infoScrollView;

	private FUILabel initial_skillDesc;

	private UIGrid initial_porpGrid;
	/// <summary>
	/// Cleared when a hero detail refresh starts, and set again when the MicrocosmIcon texture
	/// finishes loading. The detail ahead/back handlers ignore clicks while it is false.
	/// </summary>
	private bool m_canChangeTexture = true;
	/// <summary>
	/// Maps a property name to its fixed value from the hero's RoleStageConfig entry.
	/// SetOriginalValList rebuilds it for every hero shown.
	/// </summary>
	private Dictionary<string,double> originalDic = new Dictionary<string,double>();
	/// <summary>
	/// Template row cloned once for each property line in initial_porpGrid.
	/// </summary>
	private GameObject propTmp;

	private FUILabel initial_collectDesc1;
	private FUILabel initial_collectDesc2;
	private FUILabel initial_collectDesc3;

	private FUILabel initial_heroDesc;
	#endregion

	#region 英雄图鉴展示
	// 显示
	private const int m_heroPageMaxNum = 12;
	/// <summary>
	/// Twelve reusable hero slots. They are created on the first hero refresh and afterwards only
	/// re-filled.
	/// </summary>
	private GameObject[] m_heroItemArray = new GameObject[m_heroPageMaxNum];
	/// <summary>
	/// Both values start at 1, and page numbers are 1-based. OnRefreshData recomputes the maximum
	/// and either clamps or resets the current page.
	/// </summary>
	private int[] m_heroPage = new int[] { 1, 1 };	// 当前页，最大页
	#endregion 英雄图鉴展示


	#region 斗篷图鉴展示
	private const int m_clothPageMaxNum = 12;
	private GameObject[] m_clothItemArray = new GameObject[m_clothPageMaxNum];
	/// <summary>
	/// The same {current, max} pair as m_heroPage, used for the cloth grid.
	/// </summary>
	private int[] m_clothPage = new int[] { 1, 1 };

    public UIGrid mTabsGrid;
    public Transform mTabItem;
    public UIScrollView mScrollView;
	#endregion 斗篷图鉴展示

	#region 剧情图鉴展示
	/// <summary>
	/// Current and last story page. Each story page shows two entries, one on the left page object
	/// and one on the right.
	/// </summary>
	private int[] m_storyPage = new int[] { 1, 1 };
	#endregion 剧情图鉴展示

    protected override void Awake()
    {
        // Looks up every fixed widget by path under this transform. If a node is renamed or moved,
        // Find returns null and the chained GetComponent call throws, so these paths must match
        // the prefab.
        base.Awake();

		m_Transform = transform;

        UI_LeftTabs = find<UIGrid>("Content/LeftTabs");

		m_return = m_Transform.Find("Content/Return").GetComponent<FUIButton>();

		m_mask = m_Transform.Find("Mask").gameObject;
		m_backGround = m_Transform.Find("Content/backGround").GetComponent<FUITexture>();
		m_TittleLabel = m_Transform.Find("Content/backGround/TittleLabel").GetComponent<FUILabel>();
		m_tittleParent = m_Transform.Find("Content/backGround/Tittle").gameObject;

		#region 英雄图鉴控件查找
		m_heroButton = m_Transform.Find("Content/fuctionButtons/heroButton").GetComponent<FUIButton>();
		m_functionButtons[(int)eHandBookType.Hero] = m_heroButton;
		m_panels[(int)eHandBookType.Hero] = m_Transform.Find("Content/heroPanel").gameObject;
		m_heroTittleLabel = m_Transform.Find("Content/heroPanel/heroTittleLabel").GetComponent<FUILabel>();
		m_heroTabButtonAllHero = m_Transform.Find("Content/heroPanel/tabs/allHero").GetComponent<FUIButton>();
		m_heroTabButtonFront = m_Transform.Find("Content/heroPanel/tabs/frontHero").GetComponent<FUIButton>();
		m_heroTabButtonMiddle = m_Transform.Find("Content/heroPanel/tabs/middleHero").GetComponent<FUIButton>();
		m_heroTabButtonBack = m_Transform.Find("Content/heroPanel/tabs/backHero").GetComponent<FUIButton>();
		m_heroAheadButton = m_Transform.Find("Content/heroPanel/heroAheadButton").GetComponent<FUIButton>();
		m_heroBackButton = m_Transform.Find("Content/heroPanel/heroBackButton").GetComponent<FUIButton>();
		m_heroOwnCount = m_Transform.Find("Content/heroPanel/heroOwnCount").GetComponent<FUILabel>();
		m_heroProgressLeft = m_Transform.Find("Content/heroPanel/heroProgressLeft").GetComponent<FUILabel>();
		m_heroProgress = m_Transform.Find("Content/heroPanel/heroProgress").GetComponent<FUILabel>();
		m_heroUIGrid = m_Transform.Find("Content/heroPanel/heroSortItem/heroUIGrid").gameObject;
		m_heroItemResource = m_Transform.Find("Content/heroPanel/heroItem").gameObject;
		// The hero item is only a template that is cloned into the grid, so it is kept inactive.
		m_heroItemResource.SetActive(false);

		#region 单独英雄图鉴详细界面
		m_showHeroInfoPanel = m_Transform.Find("Content/heroPanel/showHeroInfoPanel").gameObject;
		HOFBtn = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/HOF").GetComponent<FUIButton>();
		// Both detail panels and the video panel start hidden. They are opened later by item
		// clicks.
		m_showHeroInfoPanel.SetActive(false);
		m_skillUIGrid = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/skill/skillUIGrid").gameObject;
		// Skill icons are cloned from the shared CommonItem entry in ViewInfo.TransfDic, not from
		// this window's own hierarchy.
		m_skillItemPrefab = ViewInfo.TransfDic["CommonItem"].gameObject;
		m_showHeroInfoClose = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/backGrond/showHeroInfoClose").GetComponent<FUIButton>();
		m_showHeroInfoAheadButton = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/showHeroInfoAheadButton").GetComponent<FUIButton>();
		m_showHeroInfoBackButton = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/showHeroInfoBackButton").GetComponent<FUIButton>();
		m_showHeroInfoHeroBackTexture = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/showHeroInfoHeroBackTexture").GetComponent<FUITexture>();
		m_showHeroBg = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/backGrond").GetComponent<FUITexture>();
		m_showHeroIconBg = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/showHeroInfoHeroBackTexture/Bg").GetComponent<FUITexture>();
		m_showHeroInfoMicroTexture = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/showHeroInfoHeroBackTexture/Texture").GetComponent<FUITexture>();
		m_showHeroInfoHeroMask = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/showHeroInfoHeroMask").gameObject;
		m_showHeroInfoHeroTexture = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/showHeroInfoHeroTextureRoot/showHeroInfoHeroTexture").GetComponent<FUITexture>();
		m_showHeroInfoHeroName = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/Info/Name").GetComponent<FUILabel>();
		m_showHeroInfoTextList = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/Info/infoArea").GetComponent<UITextList>();

        mAptitudeLab = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/Info/Hint/AptitudeLab").GetComponent<FUILabel>(); 
		#endregion

		#region 初始化单独英雄图鉴界面
		initial_name = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/Name").GetComponent<FUILabel>();
		initial_aptitude = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/Zw/Hint/AptitudeLab").GetComponent<FUILabel>();
		initial_pos = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/Zw/Icon").GetComponent<UISprite>();
		initial_profession = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/Zw/Corner").GetComponent<UISprite>();
		initial_getSoulStoneBtn = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/SxBtn").GetComponent<FUIButton>();
		initial_soulStoneCount = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/HsContent/Slider/Label").GetComponent<FUILabel>();
		initial_soulStoneSlider = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/HsContent/Slider1").GetComponent<UISlider>();
		for (int i = 0; i < 5; ++i)
		{
			initial_stars[i] = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/Content/Stars/S" + i).gameObject;
		}
		initial_infoScrollView = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos").GetComponent<UIScrollView>();
		initial_skillDesc = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/skill/des").GetComponent<FUILabel>();
		initial_porpGrid = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/prop/propGrid/Grid").GetComponent<UIGrid>();
		propTmp = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/prop/tmp").gameObject;
		initial_collectDesc1 = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/collect/desc1").GetComponent<FUILabel>();
		initial_collectDesc2 = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/collect/desc2").GetComponent<FUILabel>();
		initial_collectDesc3 = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/collect/desc3").GetComponent<FUILabel>();
		initial_heroDesc = m_Transform.Find("Content/heroPanel/showHeroInfoPanel/roleInfo/infos/desc/desc1").GetComponent<FUILabel>();
		#endregion

		#endregion

		#region 斗篷图鉴界面查找
		m_clothButton = m_Transform.Find("Content/fuctionButtons/clothButton").GetComponent<FUIButton>();
		m_functionButtons[(int)eHandBookType.Cloth] = m_clothButton;
		m_panels[(int)eHandBookType.Cloth] = m_Transform.Find("Content/clothPanel").gameObject;
        // The cloth type tabs are built at runtime from mTabItem in InitView, so only the scroll
        // grid and the template are found here. AddLeftTab also clones mTabItem.
        mScrollView = find<UIScrollView>(m_Transform, "Content/clothPanel/tabs/Scroll");
        mTabsGrid = find<UIGrid>(mScrollView.transform, "Grid");
        mTabItem = transform.Find("Template/tabItem");
		m_clothTabButtonAllCloth = m_Transform.Find("Content/clothPanel/tabs/allCloth").GetComponent<FUIButton>();
		m_clothTabButtonBronzeCloth = m_Transform.Find("Content/clothPanel/tabs/bronzeCloth").GetComponent<FUIButton>();
		m_clothTabButtonSilverCloth = m_Transform.Find("Content/clothPanel/tabs/silverCloth").GetComponent<FUIButton>();
		m_clothTabButtonLingCloth = m_Transform.Find("Content/clothPanel/tabs/lingCloth").GetComponent<FUIButton>();
		m_clothTabButtonGoldCloth = m_Transform.Find("Content/clothPanel/tabs/goldCloth").GetComponent<FUIButton>();
		m_clothTabButtonSurpliceCloth = m_Transform.Find("Content/clothPanel/tabs/surpliceCloth").GetComponent<FUIButton>();
		m_clothAheadButton = m_Transform.Find("Content/clothPanel/clothAheadButton").GetComponent<FUIButton>();
		m_clothBackButton = m_Transform.Find("Content/clothPanel/clothBackButton").GetComponent<FUIButton>();
		m_clothOwnCount = m_Transform.Find("Content/clothPanel/clothOwnCount").GetComponent<FUILabel>();
		m_clothProgressLeft = m_Transform.Find("Content/clothPanel/clothProgressLeft").GetComponent<FUILabel>();
		m_clothProgress = m_Transform.Find("Content/clothPanel/clothProgress").GetComponent<FUILabel>();
		m_clothUIGrid = find<UIGrid>(m_Transform, "Content/clothPanel/clothSortItem/clothUIGrid");
		// Cloth item template, kept inactive. GameUtils.LoadItems clones it into m_clothUIGrid.
		m_clothItemResource = m_Transform.Find("Template/clothItem");
		m_clothItemResource.gameObject.SetActive(false);
		#region 单件斗篷图鉴界面查找
		m_showClothInfoPanel = m_Transform.Find("Content/clothPanel/showClothInfoPanel").gameObject;
		m_showClothInfoPanel.SetActive(false);
		m_showClothInfoClose = m_Transform.Find("Content/clothPanel/showClothInfoPanel/backGrond/showClothInfoClose").GetComponent<FUIButton>();
		m_showClothInfoAheadButton = m_Transform.Find("Content/clothPanel/showClothInfoPanel/showClothInfoAheadButton").GetComponent<FUIButton>();
		m_showClothInfoBackButton = m_Transform.Find("Content/clothPanel/showClothInfoPanel/showClothInfoBackButton").GetComponent<FUIButton>();
		m_showClothInfoClothBackTexture = m_Transform.Find("Content/clothPanel/showClothInfoPanel/showClothInfoClothBackTexture").GetComponent<FUITexture>();
		m_showClothInfoClothMask = m_Transform.Find("Content/clothPanel/showClothInfoPanel/showClothInfoClothMask").gameObject;
		m_showClothInfoClothName = m_Transform.Find("Content/clothPanel/showClothInfoPanel/showClothInfoClothName").GetComponent<FUILabel>();

		
		m_showClothInfoClothTexture = m_Transform.Find("Content/clothPanel/showClothInfoPanel/StolePart/showClothInfoClothTexture").GetComponent<FUITexture>();
		m_clothAlphaTexture = m_Transform.Find("Content/clothPanel/showClothInfoPanel/StolePart/showClothInfoClothTextureAlpha").GetComponent<FUITexture>();
		m_clothBg = m_Transform.Find("Content/clothPanel/showClothInfoPanel/showClothInfoClothBackTexture").GetComponent<FUITexture>();
		m_clothIconBg = m_Transform.Find("Content/clothPanel/showClothInfoPanel/StolePart/bg").GetComponent<FUITexture>();

		m_showClothInfoTextList = m_Transform.Find("Content/clothPanel/showClothInfoPanel/infoArea").GetComponent<UITextList>();
		m_showClothInfoClothBaseInfo = m_Transform.Find("Content/clothPanel/showClothInfoPanel/infoArea/showClothInfoClothBaseInfo").GetComponent<FUILabel>();

		mShuXingContent = m_Transform.Find("Content/clothPanel/showClothInfoPanel/ShuXingContent").gameObject;
		mHandBookClothInfo = new HandBookClothInfo();
		#endregion
		#endregion

		#region 剧情图鉴界面查找
		m_storyButton = m_Transform.Find("Content/fuctionButtons/storyButton").GetComponent<FUIButton>();
		m_functionButtons[(int)eHandBookType.Story] = m_storyButton;
		m_panels[(int)eHandBookType.Story] = m_Transform.Find("Content/storyPanel").gameObject;
		m_storyTittleLabel = m_Transform.Find("Content/storyPanel/storyTittleLabel").GetComponent<FUILabel>();
		m_storyAheadButton = m_Transform.Find("Content/storyPanel/storyAheadButton").GetComponent<FUIButton>();
		m_storyBackButton = m_Transform.Find("Content/storyPanel/storyBackButton").GetComponent<FUIButton>();
		m_storyProgress = m_Transform.Find("Content/storyPanel/storyProgress").GetComponent<FUILabel>();
		m_storyTabButtonAllStory = m_Transform.Find("Content/storyPanel/tabs/allStory").GetComponent<FUIButton>();
		m_storyTabButtonSanctuaryStory = m_Transform.Find("Content/storyPanel/tabs/sanctuaryStory").GetComponent<FUIButton>();
		m_storyTabButtonSaviorStory = m_Transform.Find("Content/storyPanel/tabs/saviorStory").GetComponent<FUIButton>();
		m_storyTabButtonSeaStory = m_Transform.Find("Content/storyPanel/tabs/seaStory").GetComponent<FUIButton>();
		m_showVideoPanel = m_Transform.Find("Content/storyPanel/showVideoPanel").gameObject;
		m_showVideoPanel.SetActive(false);
		m_leftPage = m_Transform.Find("Content/storyPanel/pages/leftPage").gameObject;
		m_rightPage = m_Transform.Find("Content/storyPanel/pages/rightPage").gameObject;
		#endregion

        // Sections from Compose up to end have no fixed fields. Each button is found by the enum
        // member's name, and its panel by the button name plus "Panel"; for example, Compose gives
        // Content/fuctionButtons/Compose and Content/ComposePanel.
        for (int i = (int)eHandBookType.Compose; i < m_functionButtons.Length; ++i)
        {
            m_functionButtons[i] = find<FUIButton>("Content/fuctionButtons/" + ((eHandBookType)i).ToString());
            m_functionButtons[i].OnClickCallback = OnClickRightTab;

            m_panels[i] = find("Content/" + m_functionButtons[i].name + "Panel");
        }

        // Hides the Compose button when RoleEquipCardModel reports the feature closed, or when the
        // player's level is below the userLv of the FunOpenConfig entry "94".
        if (!RoleEquipCardModel.Inst.isopen() || GameConfig.get<FunOpenConfig>("94").userLv > UserInfoModel.inst.Lv)
        {
            if (m_functionButtons[(int)eHandBookType.Compose] != null)
                m_functionButtons[(int)eHandBookType.Compose].gameObject.SetActive(false);
        }

        // Must come after the lookups above, because it toggles HOFBtn and UI_Talent.
        isButtureOrFasle();
    }

    /// <summary>
    /// Shared handler for the section buttons found by enum name. The clicked object's name parses
    /// back to its eHandBookType because Awake looked each button up by that same name.
    /// </summary>
    void OnClickRightTab(GameObject go)
    {
        HandBookModel.s_instance.CurrentType = FUtils.EnumParse<eHandBookType>(go.name);
        OnRefreshData(HandBookModel.s_instance.CurrentType);
    }

	protected override void OnShow ()
	{
		// Wires all click callbacks, adds the user title widget and builds the cloth tabs through
		// InitView. Panels are filled later, when a section button or a tab calls OnRefreshData.
		base.OnShow();

		m_return.OnClickCallback = OnCloseWindow;

		#region 图鉴界面初始化
		m_heroButton.OnClickCallback = HeroButton;
		m_clothButton.OnClickCallback = ClothButton;
		m_storyButton.OnClickCallback = StoryButton;

		// Clones the UserTittle prefab under the title node and attaches CommonUserTittle to it.
		GameObject obj = NGUITools.AddChild(m_tittleParent, ViewInfo.DicGet("UserTittle").gameObject);
		GameUtils.AddScript<CommonUserTittle>(obj);

		#endregion

		#region 英雄图鉴界面初始化
		//英雄图鉴单个界面上的返回按钮
		m_showHeroInfoClose.OnClickCallback = delegate(GameObject _go)
		{
			// OnRefreshHeroInfoPanelData hid the grid's page buttons, so closing re-evaluates them
			// from m_heroPage. A detail panel opened with closeRoot closes the whole window
			// instead.
			m_showHeroInfoPanel.SetActive(false);
			if (false == isCloseRoot)
			{
				CheckIsShowLeftAndRightBtnByHero();
			}
			else
			{
				// 直接把一级 二级 三级窗口都关了
				CloseAndDispatchFullView();
			}
		};
		m_heroTabButtonAllHero.OnClickCallback = delegate(GameObject _go)
		{
			// Each filter tab highlights itself, stores the filter and refreshes. changePage is
			// not passed, so the hero grid goes back to page 1.
			SetHeroLabelBtnState(_go);
			m_showHeroType = eShowHeroType.AllHero;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};
		m_heroTabButtonFront.OnClickCallback = delegate(GameObject _go)
		{
			SetHeroLabelBtnState(_go);
			m_showHeroType = eShowHeroType.Front;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};
		m_heroTabButtonMiddle.OnClickCallback = delegate(GameObject _go)
		{
			SetHeroLabelBtnState(_go);
			m_showHeroType = eShowHeroType.Middle;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};
		m_heroTabButtonBack.OnClickCallback = delegate(GameObject _go)
		{
			SetHeroLabelBtnState(_go);
			m_showHeroType = eShowHeroType.Back;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};
		m_heroTabButtonList.Add(m_heroTabButtonAllHero);
		m_heroTabButtonList.Add(m_heroTabButtonFront);
		m_heroTabButtonList.Add(m_heroTabButtonMiddle);
		m_heroTabButtonList.Add(m_heroTabButtonBack);

		m_showHeroInfoAheadButton.OnClickCallback = ShowHeroInfoAheadButton;
		m_showHeroInfoBackButton.OnClickCallback = ShowHeroInfoBackButton;

		m_heroAheadButton.OnClickCallback = HeroAheadButton;
		m_heroBackButton.OnClickCallback = HeroBackButton;

		// Passes the clicked hero's Sid to HOFModel with isOther set, raises HOFViewShow and
		// closes this window.
		HOFBtn.OnClickCallback = (go) =>
        {
            HOFModel.inst.isOther = true;
            HOFModel.inst.sid = HandBookModel.s_instance.m_currentClickedHero.Sid;
            GlobalEvent.dispatch(eEventName.HOFViewShow);
            Close();
        };

        // One handler serves both buttons and branches on the object name, which must be "Talent"
        // or "Awakening".
        UI_Talent.OnClickCallback = TalentANDAwakenibg;
        UI_Awakening.OnClickCallback = TalentANDAwakenibg;
        UI_Close.OnClickCallback = go => ClosePanel(UI_AwakePanel.gameObject);
        UI_TClose.OnClickCallback = go => ClosePanel(UI_TalentPanel.gameObject);

		// InitView also highlights m_heroTabButtonAllHero. The call after it therefore finds that
		// tab already selected and returns early.
		InitView();
		SetHeroLabelBtnState(m_heroTabButtonAllHero.gameObject);


		#endregion

		#region 斗篷图鉴界面初始化

		m_showClothInfoClose.OnClickCallback = delegate(GameObject _go)
		{
			// Closing the cloth detail brings back the grid's page buttons, which
			// OnRefreshClothInfoPanelData hid.
			m_showClothInfoPanel.SetActive(false);
			CheckIsShowLeftAndRightBtnByCloth();
		};

		m_showClothInfoAheadButton.OnClickCallback = ShowClothInfoAheadButton;
		m_showClothInfoBackButton.OnClickCallback = ShowClothInfoBackButton;

		m_clothAheadButton.OnClickCallback = ClothAheadButton;
		m_clothBackButton.OnClickCallback = ClothBackButton;

		#endregion

		#region 剧情图鉴界面初始化
		m_storyTabButtonAllStory.OnClickCallback = delegate(GameObject _go)
		{
			// Story tabs use GameUtils.SetButtonState over m_storyTabButtonList rather than the
			// label helpers. A filter change keeps m_storyPage[0], which the story refresh clamps
			// into the new range.
			GameUtils.SetButtonState(m_storyTabButtonAllStory.name, "tab_blue", "tab_red", m_backGround.depth, m_storyTabButtonList);
			m_showStoryType = eShowStoryType.AllStory;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};

		m_storyTabButtonSanctuaryStory.OnClickCallback = delegate(GameObject _go)
		{
			GameUtils.SetButtonState(m_storyTabButtonSanctuaryStory.name, "tab_blue", "tab_red", m_backGround.depth, m_storyTabButtonList);
			m_showStoryType = eShowStoryType.SanctuaryStory;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};

		m_storyTabButtonSaviorStory.OnClickCallback = delegate(GameObject _go)
		{
			GameUtils.SetButtonState(m_storyTabButtonSaviorStory.name, "tab_blue", "tab_red", m_backGround.depth, m_storyTabButtonList);
			m_showStoryType = eShowStoryType.SaviorStory;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};

		m_storyTabButtonSeaStory.OnClickCallback = delegate(GameObject _go)
		{
			GameUtils.SetButtonState(m_storyTabButtonSeaStory.name, "tab_blue", "tab_red", m_backGround.depth, m_storyTabButtonList);
			m_showStoryType = eShowStoryType.SeaStory;
			OnRefreshData(HandBookModel.s_instance.CurrentType);
		};

		m_storyTabButtonList.Add(m_storyTabButtonAllStory);
		m_storyTabButtonList.Add(m_storyTabButtonSanctuaryStory);
		m_storyTabButtonList.Add(m_storyTabButtonSaviorStory);
		m_storyTabButtonList.Add(m_storyTabButtonSeaStory);

		// The story page buttons are wired without changePage because the story case clamps the
		// page on every refresh.
		m_storyAheadButton.OnClickCallback = StoryAheadButton;
		m_storyBackButton.OnClickCallback = StoryBackButton;

		// OnRefreshData fetches these StoryItem components to show one entry per page object. It
		// passes null when there is no entry.
		m_leftPage.AddComponent<StoryItem>();
		m_rightPage.AddComponent<StoryItem>();

		#endregion 剧情图鉴界面初始化
	}

	public void OnCloseWindow(GameObject _go)
	{
		// Closes through CloseAndDispatchFullView with a new SyncUiEvent, then calls TryFinish on
		// that event.
		SyncUiEvent syncUiEvent = new SyncUiEvent();
		CloseAndDispatchFullView(syncUiEvent);
		syncUiEvent.TryFinish();
	}

    void isButtureOrFasle()
    {
         // Shows HOFBtn and UI_Talent only when FunOpenManager reports eFunOpenType.HOF and
         // eFunOpenType.RoleTalent as open.
         HOFBtn.gameObject.SetActive(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HOF));
        UI_Talent.gameObject.SetActive(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.RoleTalent));
    }

	private void HeroButton(GameObject _go)
	{
		// The section buttons set CurrentType before refreshing. OnRefreshData picks the visible
		// panel from CurrentType and the content from its argument, so the two must agree.
		HandBookModel.s_instance.CurrentType = eHandBookType.Hero;
		OnRefreshData(HandBookModel.s_instance.CurrentType);
	}

	private void ClothButton(GameObject _go)
	{
		HandBookModel.s_instance.CurrentType = eHandBookType.Cloth;
        OnRefreshData(HandBookModel.s_instance.CurrentType);
	}

	private void StoryButton(GameObject _go)
	{
		HandBookModel.s_instance.CurrentType = eHandBookType.Story;
        OnRefreshData(HandBookModel.s_instance.CurrentType);
	}

	#region 英雄图鉴界面功能函数

	/// <summary>
	/// 英雄图鉴详细界面显示
	/// </summary>
	public void OnRefreshHeroInfoPanelData(RoleConfig _config, bool closeRoot = false)
	{
        // The awakening button reads HandBookModel.m_currentClickedHero rather than _config, so
        // callers set that field first; the ahead/back handlers do so before calling.
        UI_Awakening.gameObject.SetActive(HeroRoleModel.inst.CheckRoleAwakenEnable(HandBookModel.s_instance.m_currentClickedHero.Sid));
		SetHeroInitialInfo(_config);
		// Blocks detail paging until the MicrocosmIcon load below calls back.
		m_canChangeTexture = false;
		isCloseRoot = closeRoot;
		// 默认情况下 英雄图鉴界面上的向前向后翻页按钮应该都是隐藏的
		m_heroAheadButton.gameObject.SetActive(false);
		m_heroBackButton.gameObject.SetActive(false);
		
		// 默认情况下 英雄图鉴详细界面上的向前向后翻页按钮应该都是显示的
		m_showHeroInfoAheadButton.gameObject.SetActive(!isCloseRoot);
		m_showHeroInfoBackButton.gameObject.SetActive(!isCloseRoot);

		// A background reloads only when the wanted texture name differs from the one already
		// applied. Paging between heroes that share a background therefore skips the load.
		if (null == m_showHeroIconBg.mainTexture || _config.decorationIcon != m_showHeroIconBg.mainTexture.name)
			m_showHeroIconBg.load(_config.decorationIcon);

		if (null == m_showHeroBg.mainTexture || _config.bgIcon != m_showHeroBg.mainTexture.name)
			m_showHeroBg.load(_config.bgIcon);

		m_showHeroInfoMicroTexture.load("MicrocosmIcon/" + _config.Sid, delegate()
		{
			m_canChangeTexture = true;
		}, true);
		m_showHeroInfoHeroName.text = _config.xzName + "." + _config.name;
		mAptitudeLab.text = _config.Aptitude;

		m_showHeroInfoTextList.Clear();
		// The separator is the two characters backslash and n, not a newline character. Config
		// text marks its line breaks with that sequence, and empty pieces between two separators
		// are dropped.
		string[] temp = new string[] { "\\n" };
		string[] texts = _config.desc.Split(temp, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < texts.Length; i++)
		{
			m_showHeroInfoTextList.Add(texts[i]);
		}

		// The skill icons are cleared and rebuilt on every refresh.
		UIGrid grid = Utils.FindObj<UIGrid>(m_skillUIGrid.transform, "Grid");
		Utils.clearChild(grid.transform);
		// The loop starts at 1, so skills[0][0] gets no icon; a row of four ids gives three icons.
		for (int i = 1; i < _config.skills[0].Length; i++)
		{
            // A copy of i, so each lambda captures its own index; the loop variable of a for
            // statement is shared by every iteration.
            int j = i;

			CommonItem commonItem = GetWidgets<CommonItem>(m_skillItemPrefab.transform, grid.transform);
			// The index is also stored in Data so that the init callback can map the item back to
			// its skill id.
			commonItem.Data = j;
			RoleData mRoleData = BagModel.inst.GetRoleDataBySid(_config.Sid);
			commonItem.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo()
			{
				S_SkillCfg = GameConfig.get<SkillConfig>(_config.skills[0][j]),			//技能静态配置数据组S_SkillCfg
				C_IsClick = true,								//是否能够响应点击（显示TIPS之类
				C_Size = 0.7f,										//默认一排个数
				S_ShowLabel = false,									//是否显示文本信息（技能等级
				C_Scroll = true,									//隐藏ScrollView组件
				S_Aawken = mRoleData != null && HeroRoleModel.inst.RoleCanShowAwakenOrNot(mRoleData.Sid) ? true : false
			}, delegate(GameObject go)
			{
				// Renames the button to the skill id, so the press handler can look the skill up
				// from the pressed object's name.
				FUIButton uibtn = commonItem.transform.GetComponentInChildren<FUIButton>();
				if (null != uibtn)
				{
					int index = (int)commonItem.Data;
					uibtn.name = _config.skills[0][index];
                    // A press first sets HeroRoleModel.inst.mRoleData to this hero's owned data,
                    // which is null when the hero is not owned, and then shows the skill tip. A
                    // release hides the tip.
                    uibtn.onPressCallBack = delegate(GameObject _go, bool _flag)
                     {
                         SkillConfig skillConfig = Config.getConfig("SkillConfig")[_go.name] as SkillConfig;

                         if (skillConfig == null)
                         {
                             Log.error("error: 没有这个技能");
                         }
                         else if (_flag)
                         {
                             HeroRoleModel.inst.mRoleData = mRoleData;
                             ToolTipsManager.Instance.ShowSkillTips(_go, skillConfig);
                         }
                         else
                         {
                             ToolTipsManager.Instance.HideSkillTips();
                         }
                     };
				}
			});
		}

		grid.Reposition();
		m_skillUIGrid.GetComponent<UIScrollView>().ResetPosition();
		// The hero art is sized to its pixels and then offset for the skin. Both steps need the
		// loaded texture, so they run in the load callback.
		CallBack callback = delegate()
		{
			m_showHeroInfoHeroTexture.MakePixelPerfect();
			RoleSkinModel.inst.SetRoleShowIconOffset(_config, m_showHeroInfoHeroTexture);
		};
		m_showHeroInfoHeroTexture.load(RoleSkinModel.inst.GetRoleShowIcon(_config), callback, true);

		// Updates the page label. The grid page buttons stay hidden until the detail panel closes.
		HeroProgress();
	}
	/// <summary>
	/// Fills the initial-info side of the detail panel: stars, fragment progress, growth and base
	/// properties, description and the three collect texts.
	/// </summary>
	private void SetHeroInitialInfo(RoleConfig _config)
	{
		// Opens the composite/equipment view for the item this hero needs next. For an owned hero
		// that is the item of the RoleStarConfig entry keyed from its Sid and current Star;
		// otherwise it is the summon stone.
		initial_getSoulStoneBtn.OnClickCallback = o =>
		{
			RoleData data = BagModel.inst.GetRoleDataBySid(_config.Sid);
			ItemConfig itemConfig;
			int needCount = 0;
			if (data != null)
			{
				RoleStarConfig nextRoleStarConfig = Config.getConfig("RoleStarConfig")[data.Sid + data.Star] as RoleStarConfig;
				itemConfig = Config.get<ItemConfig>(nextRoleStarConfig.tId);
				needCount = nextRoleStarConfig.count;
			}
			else
			{
				RoleSummonConfig roleSummonConfig = Config.get<RoleSummonConfig>(_config.Sid);
				itemConfig = Config.get<ItemConfig>(roleSummonConfig.stoneId);
				needCount = roleSummonConfig.needChips;
			}
			HeroRoleModel.inst.SetMRoleEquipInfo(itemConfig.id, needCount, _config);
			GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
		};
		initial_name.text = _config.name;
		initial_aptitude.text = _config.Aptitude;
		initial_pos.spriteName = GameUtils.GetRolePosSpriteName(_config);
		initial_profession.spriteName = _config.Corner;

		// Resets all five stars, then lights originalStar of them from the left.
		for (int i = 0; i < initial_stars.Length; ++i)
		{
			initial_stars[i].SetActive(false);
		}
		for (int i = 0; i < _config.originalStar; ++i)
		{
			initial_stars[i].SetActive(true);
		}
		RoleData tmpRoleData = BagModel.inst.GetRoleDataBySid(_config.Sid);

		int itemCount = 0;
		int itemMaxCount = 0;

		// Uses the same item choice as the button above. Owned heroes show progress toward the
		// next star and the others toward summoning, and a missing bag item counts as 0.
		if (tmpRoleData != null)
		{
			RoleStarConfig nextRoleStarConfig = Config.getConfig("RoleStarConfig")[tmpRoleData.Sid + tmpRoleData.Star] as RoleStarConfig;
			ItemData mItemData = BagModel.inst.GetItemBySid(nextRoleStarConfig.tId);
			if (null != mItemData)
				itemCount = mItemData.count;
			itemMaxCount = nextRoleStarConfig.count;
		}
		else
		{
			RoleSummonConfig roleSummonConfig = GameConfig.get<RoleSummonConfig>(_config.Sid);
			ItemData mItemData = BagModel.inst.GetItemBySid(roleSummonConfig.stoneId);
			if (mItemData != null)
			{
				itemCount = mItemData.count;
			}
			itemMaxCount = roleSummonConfig.needChips;
		}
	
		initial_soulStoneCount.text = itemCount + "/" + itemMaxCount;
		// Casting to float keeps the fraction: 30 of 50 gives 0.6, where integer division would
		// give 0.
		initial_soulStoneSlider.value = itemCount / (float)itemMaxCount;

		initial_infoScrollView.ResetPosition();		

		initial_skillDesc.text = Lang.get("heroSkillDescTittle") + _config.descEx;

		Utils.clearChild(initial_porpGrid.transform);

		// The four growth lines come from upProp[0] of the star config at the hero's originalStar.
		RoleStarConfig roleStarConfig = GameConfig.get<RoleStarConfig>(_config.Sid + _config.originalStar);

		string value = GameUtils.getArrPropValue(roleStarConfig.upProp[0], PropName.MaxHp.ToString());
		GameObject aaa = NGUITools.AddChild(initial_porpGrid.gameObject, propTmp);
		aaa.SetActive(true);
		// "[FFBD1F]" and "[-]" are NGUI color markup: the first tints the line and the second ends
		// the tint.
		aaa.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroHPGrowUp") + value + "[-]";

		value = GameUtils.getArrPropValue(roleStarConfig.upProp[0], PropName.Attack.ToString());
		GameObject bbb = NGUITools.AddChild(initial_porpGrid.gameObject, propTmp);
		bbb.SetActive(true);
		bbb.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroAttkGrowUp") + value + "[-]";

		value = GameUtils.getArrPropValue(roleStarConfig.upProp[0], PropName.PArmor.ToString());
		GameObject ccc = NGUITools.AddChild(initial_porpGrid.gameObject, propTmp);
		ccc.SetActive(true);
		ccc.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroPhysicalDefGrowUp") + value + "[-]";

		value = GameUtils.getArrPropValue(roleStarConfig.upProp[0], PropName.MArmor.ToString());
		GameObject ddd = NGUITools.AddChild(initial_porpGrid.gameObject, propTmp);
		ddd.SetActive(true);
		ddd.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroNianLiGrowUp") + value + "[-]";

		// The base values come from originalDic, and a shown property missing from it counts as 0.
		SetOriginalValList(_config);
		for (int i = 0; i < _config.showProp.Length; ++i)
		{
			string name = Lang.get(_config.showProp[i]);
			double fixProp = 0;
			if (originalDic.ContainsKey(_config.showProp[i]))
			{
				fixProp = originalDic[_config.showProp[i]];
			}
			// The value is turned into a whole number by CeilAndFloorToLong, and properties below
			// 1 get no row.
			long propVal = Utils.CeilAndFloorToLong(fixProp);
			if (propVal < 1)
			{
				continue;
			}
			else
			{
				string text = name + "：" + propVal;
				GameObject obj = NGUITools.AddChild(initial_porpGrid.gameObject, propTmp);
				obj.SetActive(true);
				obj.GetComponent<FUILabel>().text = text;
			}
		}
		// Makes the grid reposition on its next update, after all rows have been added.
		initial_porpGrid.repositionNow = true;

		initial_heroDesc.text = _config.desc;

		// The RoleJiBanConfig entry must hold at least three desc strings.
		RoleJiBanConfig roleJiBanConfig = Config.get<RoleJiBanConfig>(_config.Sid);
		initial_collectDesc1.text = roleJiBanConfig.desc[0];
		initial_collectDesc2.text = roleJiBanConfig.desc[1];
		initial_collectDesc3.text = roleJiBanConfig.desc[2];
	}

	/// <summary>
	/// Rebuilds originalDic from the RoleStageConfig entry keyed by Sid plus originalStage passed
	/// through getNumZeroFill with width 2. With no such entry the dictionary stays empty, and
	/// every shown property reads as 0.
	/// </summary>
	private void SetOriginalValList(RoleConfig _config)
	{
		originalDic.Clear();
		string finalKey = _config.Sid + Utils.getNumZeroFill(_config.originalStage, 2);
		if (GameConfig.contains<RoleStageConfig>(finalKey))
		{
			string[][] mPropAry = Config.get<RoleStageConfig>(finalKey).propValue;

			for (int index = 0; index < mPropAry.Length; ++index)
			{
				string[] mPropInfo = mPropAry[index];
				string propName = mPropInfo[0];
				double propValue = PropAddUtils.GetFixProp(mPropInfo);

				// Dictionary.Add throws on a duplicate key, so each property name may appear only
				// once per entry.
				originalDic.Add(propName, propValue);
			}
		}
	}

	/// <summary>
	/// Steps to the next hero in the shown filter list, wrapping from the last to the first; with 5
	/// heroes, index 4 becomes 0. An index of -1, meaning the hero is not in the list, also lands
	/// on 0.
	/// </summary>
	private void ShowHeroInfoAheadButton(GameObject _go)
	{
		if (false == m_canChangeTexture)
		{
			return;
		}
		int _value = m_currentRoleConfigList.IndexOf(HandBookModel.s_instance.m_currentClickedHero);
		_value++;
		_value %= m_currentRoleConfigList.Count;
		HandBookModel.s_instance.m_currentClickedHero = m_currentRoleConfigList[_value];
		OnRefreshHeroInfoPanelData(HandBookModel.s_instance.m_currentClickedHero);
	}

	/// <summary>
	/// Steps back with wrap-around. Adding Count before the modulo keeps the result non-negative;
	/// with 5 heroes, index 0 goes to -1 and then (-1+5)%5 = 4.
	/// </summary>
	private void ShowHeroInfoBackButton(GameObject _go)
	{
		if (false == m_canChangeTexture)
		{
			return;
		}
		int _value = m_currentRoleConfigList.IndexOf(HandBookModel.s_instance.m_currentClickedHero);
		_value--;
		_value = (_value + m_currentRoleConfigList.Count) % m_currentRoleConfigList.Count;
		HandBookModel.s_instance.m_currentClickedHero = m_currentRoleConfigList[_value];
		OnRefreshHeroInfoPanelData(HandBookModel.s_instance.m_currentClickedHero);
	}

	/// <summary>
	/// Writes "current/max", for example "2/3", and hides the left label.
	/// </summary>
	private void HeroProgress()
	{
		m_heroProgressLeft.gameObject.SetActive(false);
		m_heroProgress.text = m_heroPage[0] + "/" + m_heroPage[1];
	}

	private void HeroAheadButton(GameObject _go)
	{
		Log.l("向前翻页");
		// Ahead moves to the next page. Refreshing with changePage clamps the new value into
		// 1..max instead of resetting it to page 1.
		m_heroPage[0]++;		// 页数增加
		OnRefreshData(HandBookModel.s_instance.CurrentType, true);
	}

	private void HeroBackButton(GameObject _go)
	{
		Log.l("向后翻页");
		m_heroPage[0]--;		// 页数减少
		OnRefreshData(HandBookModel.s_instance.CurrentType, true);
	}
	#endregion

	#region 斗篷图鉴界面功能函数
	private void ShowClothInfoAheadButton(GameObject _go)
	{
		// The same wrap-around stepping as the hero detail, applied to m_currentClothConfigList
		// and m_currentClickedCloth.
		int index = m_currentClothConfigList.IndexOf(HandBookModel.s_instance.m_currentClickedCloth);
		index += 1;
		index = index % m_currentClothConfigList.Count;
		HandBookModel.s_instance.m_currentClickedCloth = m_currentClothConfigList[index];
		OnRefreshClothInfoPanelData(HandBookModel.s_instance.m_currentClickedCloth);
	}

	private void ShowClothInfoBackButton(GameObject _go)
	{
		int index = m_currentClothConfigList.IndexOf(HandBookModel.s_instance.m_currentClickedCloth);
		index -= 1;
		index = (index + m_currentClothConfigList.Count) % m_currentClothConfigList.Count;
		HandBookModel.s_instance.m_currentClickedCloth = m_currentClothConfigList[index];
		OnRefreshClothInfoPanelData(HandBookModel.s_instance.m_currentClickedCloth);
	}

	private void ClothAheadButton(GameObject _go)
	{
		Log.l("向前翻页");
		// Same paging as the hero grid, applied to m_clothPage.
		m_clothPage[0]++;		// 页数增加
		OnRefreshData(HandBookModel.s_instance.CurrentType, true);
	}

	private void ClothBackButton(GameObject _go)
	{
		Log.l("向后翻页");
		m_clothPage[0]--;		// 页数减少
		OnRefreshData(HandBookModel.s_instance.CurrentType, true);
	}

	/// <summary>
    /// 斗篷图鉴详细界面显示
	/// </summary>
	public void OnRefreshClothInfoPanelData(StoleConfig config)
	{
		// 默认情况下 英雄图鉴界面上的向前向后翻页按钮应该都是隐藏的
		m_clothAheadButton.gameObject.SetActive(false);
		m_clothBackButton.gameObject.SetActive(false);

        // The displayed name comes from the StoleConfig keyed by config.roleId when one exists,
        // and from config otherwise. The backgrounds come from the RoleConfig with that same id,
        // so that entry must exist.
        StoleConfig stoleCfg = GameConfig.get<StoleConfig>(config.roleId);
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(config.roleId);
        if (stoleCfg != null)
            m_showClothInfoClothName.setText(stoleCfg.name);
        else
            m_showClothInfoClothName.setText(config.name);

		m_showClothInfoTextList.Clear();
		string[] temp = new string[] { "\\n" };
		// PropertyDes uses the same literal backslash-n separator as the hero descriptions.
		string[] texts = config.PropertyDes.Split(temp, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < texts.Length; i++)
		{
			m_showClothInfoTextList.Add(texts[i]);
		}

		// Fills the attribute area for this cloth's roleId.
		mHandBookClothInfo.UpdateData(mShuXingContent.transform, config.roleId);

		// Loads the main image first. Once it arrives it is set to 512x512, and only then does the
		// alpha layer load the same icon and take the same size, so both layers end up matching.
		CallBack callback2 = delegate()
		{
			CalculateStoleSize(m_showClothInfoClothTexture);
			CallBack callback = delegate()
			{
				CalculateStoleSize(m_clothAlphaTexture);
			};
			m_clothAlphaTexture.load(config.icon, callback, true);
		};
		m_showClothInfoClothTexture.load(config.icon, callback2, true);
       
		m_clothBg.load(roleCfg.bgIcon);
		m_clothIconBg.load(roleCfg.decorationIcon);
	}

    /// <summary>
    /// Forces a widget to a fixed size, 512x512 unless other values are passed.
    /// </summary>
    void CalculateStoleSize(UIWidget widget, int wid = 512, int hei = 512)
    {
        widget.width = wid;
        widget.height = hei;
    }

	private void ClothProgress()
	{
		m_clothProgressLeft.gameObject.SetActive(false);
		m_clothProgress.text = m_clothPage[0] + "/" + m_clothPage[1];
	}

	#endregion

	#region 剧情图鉴界面功能函数

	private void StoryAheadButton(GameObject _go)
	{
		Log.l("向前翻页");
		// Refreshes without changePage; the story case clamps the page into range on every refresh
		// anyway.
		m_storyPage[0]++;		// 页数增加
		OnRefreshData(HandBookModel.s_instance.CurrentType);
	}

	private void StoryBackButton(GameObject _go)
	{
		Log.l("向后翻页");
		m_storyPage[0]--;		// 页数减少
		OnRefreshData(HandBookModel.s_instance.CurrentType);
	}

	public void OnRefreshStoryInfoPanelData(RoleConfig _config)
	{
	}

	private void StoryProgress()
	{
		// Shows the clamped value, so the label stays within 1..max even if m_storyPage[0] has not
		// been clamped yet.
		int temp = m_storyPage[0];
		temp = Mathf.Clamp(temp, 1, m_storyPage[1]);
		m_storyProgress.text = temp + "/" + m_storyPage[1];
	}

	#endregion 剧情图鉴界面功能函数


	#region (公用)
    /// <summary>
    /// 界面信息刷新
    /// </summary>
    /// <param name="_type"></param>
	public void OnRefreshData(eHandBookType _type, bool changePage = false)
	{
		// Hides every panel and shows the one for CurrentType. The switch below works on _type, so
		// callers set CurrentType to the same section first.
		for (int i = 0; i < (int)eHandBookType.end; ++i)
		{
			m_panels[i].SetActive(false);
		}
		m_panels[(int)HandBookModel.s_instance.CurrentType].SetActive(true);

		SetFunctionBtnsState(_type);

		GameObject curPanel = m_panels[(int)HandBookModel.s_instance.CurrentType];
		curPanel.SetActive(true);

        // Sections from Compose onward get their view created once. The view type is looked up by
        // name, so Compose creates HandBookComposeView from HandBook/ChildViews/HandBookCompose
        // under its panel. The panel is then renamed with a leading "!" so later refreshes skip
        // creation.
        if ((int)_type >= (int)eHandBookType.Compose)
        {
            if (curPanel.name[0] != '!')
            {
                string name = _type.ToString();
                GetWidgets(Runtime.GetType("HandBook" + name + "View"), "HandBook/ChildViews/HandBook" + name, null, curPanel.transform, true);

                curPanel.name = "!" + curPanel.name;
            }
        }

		switch (_type)
		{
			#region 英雄图鉴设置
			case eHandBookType.Hero:
				m_TittleLabel.setText(Lang.get("HandBookView_tips15"));

				int heroCount = 0;
				List<RoleConfig> temp = null;
				GameObject itemTemp = null;
				m_heroUIGrid.GetComponent<UIGrid>().enabled = true;
				switch (m_showHeroType)
				{
					case eShowHeroType.AllHero:
						temp = HandBookModel.s_instance.m_allRoleConfigList;
						break;
					case eShowHeroType.Front:
						temp = HandBookModel.s_instance.m_frontRoleConfigList;
						break;
					case eShowHeroType.Middle:
						temp = HandBookModel.s_instance.m_middleRoleConfigList;
						break;
					case eShowHeroType.Back:
						temp = HandBookModel.s_instance.m_backRoleConfigList;
						break;
					default:
						break;
				}
				// Stored so that the detail ahead/back buttons walk the same filtered list that
				// the grid shows.
				m_currentRoleConfigList = temp;
				heroCount = temp.Count;

				// The page count is heroCount/12 rounded up, with a minimum of 1. So 0 to 12
				// heroes give 1 page, 24 give 2 and 25 give 3.
				if (heroCount / m_heroPageMaxNum == 0)
				{
					m_heroPage[1] = 1;
				}

				if (heroCount / m_heroPageMaxNum > 0 && heroCount % m_heroPageMaxNum > 0)
				{
					m_heroPage[1] = heroCount / m_heroPageMaxNum + 1;
				}

				if (heroCount / m_heroPageMaxNum > 0 && heroCount % m_heroPageMaxNum == 0)
				{
					m_heroPage[1] = heroCount / m_heroPageMaxNum;
				}

				if (1 == m_heroPage[1])
				{
					m_heroPage[0] = 1;
				}

				// Page buttons pass changePage and keep the stepped page, clamped into range. Any
				// other refresh, such as a filter change, goes back to page 1.
				if (changePage)
					m_heroPage[0] = Mathf.Clamp(m_heroPage[0], 1, m_heroPage[1]);
				else
					m_heroPage[0] = 1;

				// Slots are created only once; a null last slot shows that creation has not
				// completed. Any leftovers are destroyed before all 12 are rebuilt and named "1"
				// to "12".
				int tempInt2 = m_heroItemArray.Length;
				if (null == m_heroItemArray[tempInt2 - 1])
				{
					for (int i = 0; i < tempInt2; ++i)
					{
						if (null != m_heroItemArray[i])
						{
							Destroy(m_heroItemArray[i]);
							m_heroItemArray[i] = null;
						}
						itemTemp = NGUITools.AddChild(m_heroUIGrid, m_heroItemResource);
						itemTemp.SetActive(true);
						itemTemp.name = (i + 1).ToString();
						itemTemp.AddComponent<HandBookHeroItem>();
						m_heroItemArray[i] = itemTemp;
					}
				}

				// Each slot is hidden first and shown again when the current page has an entry for
				// it. Slot i on page p shows entry i + (p-1)*12; with 25 heroes on page 3, 25 - 24
				// = 1, so only slot 0 shows, with entry 24.
				for (int i = 0; i < tempInt2; ++i)
				{
					HandBookHeroItem handBookHeroItem = null;
					m_heroItemArray[i].SetActive(false);

					// With one page, slot i shows entry i directly.
					if (heroCount <= m_heroPageMaxNum)
					{
						if (i < heroCount)
						{
							m_heroItemArray[i].SetActive(true);
							handBookHeroItem = m_heroItemArray[i].GetComponent<HandBookHeroItem>();
							handBookHeroItem.OnRefreshData(temp[i]);
						}
					}
					else
					{
						if (i < heroCount - (m_heroPage[0] - 1) * m_heroPageMaxNum)
						{
							m_heroItemArray[i].SetActive(true);
							handBookHeroItem = m_heroItemArray[i].GetComponent<HandBookHeroItem>();
							handBookHeroItem.OnRefreshData(temp[i + (m_heroPage[0] - 1) * m_heroPageMaxNum]);
						}
					}
				}
				HeroProgress();
				CheckIsShowLeftAndRightBtnByHero();
				m_heroOwnCount.gameObject.SetActive(true);
				string heroName = "";
				switch (m_showHeroType)
				{
					case eShowHeroType.AllHero:
						heroName = Lang.get("AllHero");
						break;
					case eShowHeroType.Front:
						heroName = Lang.get("FrontHero");
						break;
					case eShowHeroType.Middle:
						heroName = Lang.get("MiddleHero");
						break;
					case eShowHeroType.Back:
						heroName = Lang.get("BackHero");
						break;
				}
				// The owned count passes the filter as an int, so it relies on the order of
				// eShowHeroType.
				m_heroOwnCount.text = heroName + BagModel.inst.GetAllRoleDataInBag((int)m_showHeroType).Count.ToString();
				break;
			#endregion
			#region 斗篷图鉴设置
			case eHandBookType.Cloth:
				m_TittleLabel.setText(Lang.get("ScriptLang_297"));

				m_clothUIGrid.GetComponent<UIGrid>().enabled = true;
				// The model returns the list for the selected type id; id 0 belongs to the first
				// tab InitView adds.
				m_currentClothConfigList = HandBookModel.s_instance.GetTheTypeStoleConfigs(m_showClothType);

                // The same page math as for heroes, with 12 items per page.
                int totalCount = m_currentClothConfigList.Count;
				if (totalCount / m_clothPageMaxNum == 0)
				{
					m_clothPage[1] = 1;
				}

				if (totalCount / m_clothPageMaxNum > 0 && totalCount % m_clothPageMaxNum > 0)
				{
					m_clothPage[1] = totalCount / m_clothPageMaxNum + 1;
				}

				if (totalCount / m_clothPageMaxNum > 0 && totalCount % m_clothPageMaxNum == 0)
				{
					m_clothPage[1] = totalCount / m_clothPageMaxNum;
				}

				if (1 == m_clothPage[1])
				{
					m_clothPage[0] = 1;
				}

				if (changePage)
					m_clothPage[0] = Mathf.Clamp(m_clothPage[0], 1, m_clothPage[1]);		// 防止页数溢出
				else
					m_clothPage[0] = 1;

                // The number of items on the current page, capped at 12; 30 cloths on page 3 give
                // 30 - 24 = 6.
                int curPageCount = totalCount - (m_clothPage[0] - 1) * m_clothPageMaxNum;
                if (curPageCount > m_clothPageMaxNum)
                    curPageCount = m_clothPageMaxNum;

				// The callback fills only positions below curPageCount, mapping position i to
				// entry i + (page-1)*12. It adds ClothItem the first time an object is used, and a
				// newly added object makes the grid reposition.
				GameUtils.LoadItems(m_clothUIGrid.transform, m_clothItemResource, curPageCount, delegate(GameObject obj, int i, bool isAddNew)
				{
					ClothItem item = obj.GetComponent<ClothItem>();
					if (i < curPageCount)
					{
						obj.SetActive(true);
						if (item == null)
							item = obj.AddComponent<ClothItem>();

						int tempInt = i + (m_clothPage[0] - 1) * m_clothPageMaxNum;
						item.OnRefreshData(m_currentClothConfigList[tempInt]);
					}

					if (isAddNew)
					{
						m_clothUIGrid.GetComponent<UIGrid>().repositionNow = true;
					}
				});

				ClothProgress();
				CheckIsShowLeftAndRightBtnByCloth();
				m_clothOwnCount.gameObject.SetActive(true);
                string tempName;
                // Tab 0 uses a fixed label; the other tabs format own_cloth with the type's
                // fullName.
                if (m_showClothType == 0)
                    tempName = Lang.get("ScriptLang_298");
                else
                {
                    string showName = GameConfig.get<ClothTypeConfig>(m_showClothType.ToString()).fullName;
                    tempName = Lang.get("own_cloth",showName);
                }

				m_clothOwnCount.text = tempName + ClothModel.Inst.GetAllFinishedStole(m_showClothType).Count;
				break;
			#endregion
			#region 剧情图鉴设置
			case eHandBookType.Story:
				m_TittleLabel.setText(Lang.get("tips_dramaHandBook"));

				List<StoryConfig> temp1 = null;
				switch (m_showStoryType)
				{
					case eShowStoryType.AllStory:
						Log.l("全部剧情");
						temp1 = HandBookModel.s_instance.m_allStoryConfigList;
						break;
					case eShowStoryType.SanctuaryStory:
						Log.l("圣域剧情");
						temp1 = HandBookModel.s_instance.m_SanctuaryStoryConfigList;
						break;
					case eShowStoryType.SaviorStory:
						Log.l("冥域剧情");
						temp1 = HandBookModel.s_instance.m_SaviorStoryConfigList;
						break;
					case eShowStoryType.SeaStory:
						Log.l("海域剧情");
						temp1 = HandBookModel.s_instance.m_SeaStoryConfigList;
						break;
				}
				// Two entries per page, so the page count is storyCount/2 rounded up, with a
				// minimum of 1; 5 stories give 3 pages.
				int storyCount = temp1.Count;
				if (storyCount / 2 == 0)
				{
					m_storyPage[1] = 1;
				}
				if (storyCount / 2 > 0 && storyCount % 2 > 0)
				{
					m_storyPage[1] = storyCount / 2 + 1;
				}
				if (storyCount / 2 > 0 && storyCount % 2 == 0)
				{
					m_storyPage[1] = storyCount / 2;
				}
				if (1 == m_storyPage[1])
				{
					m_storyPage[0] = 1;
				}
				// Unlike heroes and cloths, the current story page is always clamped and never
				// reset to 1.
				m_storyPage[0] = Mathf.Clamp(m_storyPage[0], 1, m_storyPage[1]);
				StoryItem tempObj = m_leftPage.GetComponent<StoryItem>();
				if (null != tempObj)
				{
					// Page p shows entries 2p-2 on the left and 2p-1 on the right. Example: page 3
					// shows indices 4 and 5. An empty list still yields one page, and its left
					// page gets null.
					tempObj.OnRefresh(temp1.Count > 0 ? temp1[m_storyPage[0] * 2 - 2] : null);
				}
				tempObj = m_rightPage.GetComponent<StoryItem>();
				if (null != tempObj)
				{
					// With an odd count the last page has only a left entry, so its right page
					// gets null. With 5 stories, page 3 shows entry 4 on the left and nothing on
					// the right.
					if (1 == temp1.Count % 2)
					{	// 最后一个为奇数时
						if (m_storyPage[0] == m_storyPage[1])
						{
							tempObj.OnRefresh(null);
						}
						else
						{
							tempObj.OnRefresh(temp1[m_storyPage[0] * 2 - 1]);
						}
					}
					else
					{
						// With an even, non-zero count every page has two entries; an empty list
						// gives null.
						tempObj.OnRefresh(temp1.Count > 0 ? temp1[m_storyPage[0] * 2 - 1] : null);
					}
				}
				StoryProgress();
				// Same rule as the hero and cloth grids: no buttons on a single page, only ahead
				// on the first, only back on the last, and both in between.
				if (m_storyPage[0] == 1 && m_storyPage[1] == 1)
				{
					m_storyAheadButton.gameObject.SetActive(false);
					m_storyBackButton.gameObject.SetActive(false);
				}
				else
				{
					if (m_storyPage[0] == 1)
					{		// 首页翻
						m_storyAheadButton.gameObject.SetActive(true);
						m_storyBackButton.gameObject.SetActive(false);
					}
					else
					{
						if (m_storyPage[0] == m_storyPage[1])
						{		// 末位翻
							m_storyAheadButton.gameObject.SetActive(false);
							m_storyBackButton.gameObject.SetActive(true);
						}
						else
						{
							m_storyAheadButton.gameObject.SetActive(true);
							m_storyBackButton.gameObject.SetActive(true);
						}
					}
				}
				break;
			#endregion
			// Compose and RoleEquipCard only set the title here; their content comes from the
			// child view created above.
			case eHandBookType.Compose:
				m_TittleLabel.setText(Lang.get("HandBookView_compose"));
				break;
			case eHandBookType.RoleEquipCard:
				m_TittleLabel.setText(Lang.get("HandBookView_roleEquipCard"));
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Shows the ahead button unless on the last page and the back button unless on the first, and
	/// hides both when there is a single page. It reads only m_heroPage, so it gives correct
	/// results after OnRefreshData has set the pages.
	/// </summary>
	private void CheckIsShowLeftAndRightBtnByHero()
	{
		if (m_heroPage[0] == 1 && m_heroPage[1] == 1)
		{
			m_heroAheadButton.gameObject.SetActive(false);
			m_heroBackButton.gameObject.SetActive(false);
		}
		else
		{
			if (m_heroPage[0] == 1)
			{		// 首页翻
				m_heroAheadButton.gameObject.SetActive(true);
				m_heroBackButton.gameObject.SetActive(false);
			}
			else
			{
				if (m_heroPage[0] == m_heroPage[1])
				{		// 末位翻
					m_heroAheadButton.gameObject.SetActive(false);
					m_heroBackButton.gameObject.SetActive(true);
				}
				else
				{
                    m_heroAheadButton.gameObject.SetActive(true);
                    m_heroBackButton.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// The same rule applied to the cloth grid through m_clothPage.
	/// </summary>
	private void CheckIsShowLeftAndRightBtnByCloth()
	{
		if (m_clothPage[0] == 1 && m_clothPage[1] == 1)
		{
			m_clothAheadButton.gameObject.SetActive(false);
			m_clothBackButton.gameObject.SetActive(false);
		}
		else
		{
			if (m_clothPage[0] == 1)
			{		// 首页翻
				m_clothAheadButton.gameObject.SetActive(true);
				m_clothBackButton.gameObject.SetActive(false);
			}
			else
			{
				if (m_clothPage[0] == m_clothPage[1])
				{		// 末位翻
					m_clothAheadButton.gameObject.SetActive(false);
					m_clothBackButton.gameObject.SetActive(true);
				}
				else
				{
                    m_clothAheadButton.gameObject.SetActive(true);
                    m_clothBackButton.gameObject.SetActive(true);
				}
			}
		}
	}

	private void SetFunctionBtnsState(eHandBookType _type)
	{
		// Highlights the button for CurrentType and restores the previously highlighted one. The
		// selected tab sits at x 0 and an unselected one moves back to x 40.
		GameObject currBtn = m_functionButtons[(int)HandBookModel.s_instance.CurrentType].gameObject;
		if (m_lastFunBtn == currBtn)
			return;

		if (currBtn != null)
		{
			currBtn.GetComponent<UISprite>().spriteName = "tab_red";
			currBtn.GetComponent<FUIButton>().normalSprite = "tab_red";
			currBtn.transform.Find("LabelNormal").gameObject.SetActive(false);
			currBtn.transform.Find("LabelSelect").gameObject.SetActive(true);

			Vector3 pos = currBtn.transform.localPosition;
			currBtn.transform.localPosition = new Vector3(0, pos.y, pos.z);
		}

		if (m_lastFunBtn != null)
		{
			m_lastFunBtn.GetComponent<FUIButton>().normalSprite = "tab_blue";
			m_lastFunBtn.transform.Find("LabelNormal").gameObject.SetActive(true);
			m_lastFunBtn.transform.Find("LabelSelect").gameObject.SetActive(false);

			Vector3 pos = m_lastFunBtn.transform.localPosition;
			m_lastFunBtn.transform.localPosition = new Vector3(40, pos.y, pos.z);
		}

		m_lastFunBtn = currBtn;
	}

	private void SetHeroLabelBtnState(GameObject obj)
	{
		if (m_lastHeroLabelBtn == obj)
			return;

		if (obj != null)
		{
			obj.GetComponent<UISprite>().spriteName = "label_red";
			obj.GetComponent<FUIButton>().normalSprite = "label_red";
		}

		if (m_lastHeroLabelBtn != null)
		{
			m_lastHeroLabelBtn.GetComponent<UISprite>().spriteName = "label_blue";
			m_lastHeroLabelBtn.GetComponent<FUIButton>().normalSprite = "label_blue";
		}

		m_lastHeroLabelBtn = obj;
	}

	private void SetClothLabelBtnState(GameObject obj)
	{
		if (m_lastClothLabelBtn == obj)
			return;

		if (obj != null)
		{
			obj.GetComponent<UISprite>().spriteName = "label_red";
			obj.GetComponent<FUIButton>().normalSprite = "label_red";
		}

		if (m_lastClothLabelBtn != null)
		{
			m_lastClothLabelBtn.GetComponent<UISprite>().spriteName = "label_blue";
			m_lastClothLabelBtn.GetComponent<FUIButton>().normalSprite = "label_blue";
		}

		m_lastClothLabelBtn = obj;
	}

	public void OnClickTab(GameObject obj)
	{
		// The tab object's name is the ClothTypeConfig id set by SetClothTypeData, such as "0" for
		// the first tab, and it becomes m_showClothType. The refresh passes no changePage, so the
		// cloth grid returns to page 1.
		int n = ClassStaticEx.ToInt(obj.name);
		SetClothLabelBtnState(obj);
		m_showClothType = n;
		OnRefreshData(HandBookModel.s_instance.CurrentType);
	}

	public static string NumberToChinese(string numberStr)
	{
		// Replaces each ASCII digit with the matching Chinese numeral character and leaves every
		// other character as it is; "305" gives "三零五".
		string s = "0123456789";
		string t = "零一二三四五六七八九";
		char[] chs = numberStr.ToCharArray();
		for (int i = 0; i < chs.Length; i++)
		{
			int n = s.IndexOf(chs[i]);
			if (n != -1)
			{
				chs[i] = t.ToCharArray()[n];
			}
		}
		s = null;
		t = null;

		return new string(chs);
	}
	#endregion

    #region 斗篷界面
    public void InitView()
    {
        // Rebuilds the cloth type tabs: first a tab with id "0", then one for each
        // ClothTypeConfig, in the order the dictionary enumerates them.
        Dictionary<string, ConfigData> configs = Config.getConfig<ClothTypeConfig>();

        GameObject temp = null;
        GameUtils.TransfClearChilds(mTabsGrid.transform);

        // 添加所有类型
        temp = NGUITools.AddChild(mTabsGrid.gameObject, mTabItem.gameObject);
        temp.SetActive(true);
        SetClothTypeData(temp, "0");

        foreach (ClothTypeConfig item in configs.Values)
        {
            temp = NGUITools.AddChild(mTabsGrid.gameObject, mTabItem.gameObject);
            temp.SetActive(true);
            SetClothTypeData(temp, item.id);
        }

        mTabsGrid.repositionNow = true;

    
        // Resets the highlights to m_heroTabButtonAllHero and to the first child of the cloth tab
        // grid.
        SetHeroLabelBtnState(m_heroTabButtonAllHero.gameObject);
        SetClothLabelBtnState(mTabsGrid.GetChild(0).gameObject);
    }

    void SetClothTypeData(GameObject go, string id)
    {
        // Names the tab after its id, so OnClickTab can read the type back from the clicked
        // object.
        go.name = id.ToString();
        FUILabel label = find<FUILabel>(go.transform, "Label");
        if (id.Equals("0"))
            label.text = Lang.get("AwardTipsView_tips18");
        else
            label.text = GameConfig.get<ClothTypeConfig>(id).shortName;

        FUIButton tabBtn = go.GetComponent<FUIButton>();
        tabBtn.OnClickCallback = OnClickTab;
    }

    #endregion

    #region Talent与Awakening
    private void TalentANDAwakenibg(GameObject go)
    {
        if (go.name == "Talent")
        {
            // Fills talentList first, because the scroll view's Init and UpdateItem handlers index
            // into it. The view is then cleared and reloaded with one item per tier.
            InstTanentManage();
            UI_TalentPanel.gameObject.SetActive(true);
            UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InstManages);
            UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateManage);
            UI_ScrollView.cleanAll();
            UI_ScrollView.reLoad(talentList.Count);
        }
        else if (go.name == "Awakening")
        {
            // Awakening shows its own panel after the config checks in ShowAwakePanel.
            ShowAwakePanel();
        }
    }
    void InstTanentManage()
    {
        // Builds one RoleTalentTierConfig for each entry of the clicked hero's talentTier, looked
        // up by its Sid combined with the tier string.
        talentList.Clear();
        HandBookModel model = HandBookModel.s_instance;
        string[] arrTalentTier = model.m_currentClickedHero.talentTier;
        for (int i = 0; i < arrTalentTier.Length; i++)
        {
            RoleTalentTierConfig cfg = GameConfig.get<RoleTalentTierConfig>(model.m_currentClickedHero.Sid+arrTalentTier[i]);
            talentList.Add(cfg);
        }
    }

    void InstManages(params object[] args)
    {
        // Init handler. args[0] is the item index: it creates an item from UI_TalentItem, fills it
        // and records it in nodeList at that index. Indices at or past talentList.Count are
        // ignored.
        if (args == null) return;
        int curData = (int)args[0];

        if (curData >= talentList.Count) return;
       
        GameObject go = NGUITools.AddChild(UI_ScrollView.gameObject, UI_TalentItem);
		go.SetActive(true);
        SetTalentItem(go, talentList[curData]);
        UI_ScrollView.nodeList[curData] = go;


        UI_ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    void UpdateManage(params object[] args)
    {
        // UpdateItem handler. args[1] is an item object that already exists, and it is refilled
        // for the index in args[0].
        if (args == null) return;
        int curData = (int)args[0];
        if (curData >= talentList.Count) return;
        GameObject go = (GameObject)args[1];
        SetTalentItem(go, talentList[curData]);
    }

    void SetTalentItem(GameObject go,RoleTalentTierConfig Tantle_cfg)
    {
        // Fills one talent row: the layer text, plus the name and icon from the tier's
        // TalentSkillConfig, and the description with its bracketed markup removed.
        Transform t = go.transform;
        FUILabel layer = find<FUILabel>(t, "Label");         //天赋层数
        FUILabel desc = find<FUILabel>(t, "back_content/Scroll View/Label");             //天赋描述
        FUILabel talentName = find<FUILabel>(t, "back_content/Label");         //天赋名称
		FUITexture icon = find<FUITexture>(t, "back_content/Texture");			//天赋图标
        
        TalentSkillConfig Talent_cfg = GameConfig.get<TalentSkillConfig>(Tantle_cfg.newSkillId);
        
        layer.text = Lang.get("Talent_Hint_23", Tantle_cfg.layer);
        talentName.text = Talent_cfg.name;

        //处理字符串
        string pattern = @"\[.*?\]";
        // The pattern is non-greedy, so each [...] group is removed separately; "Deal
        // [FF0000]10[-] damage" becomes "Deal 10 damage".
        string result = Regex.Replace(Talent_cfg.desc, pattern, "");
        desc.text = string.Format(result);

        // The description's collider grows by 26 in height and its center moves down by 10 for
        // each extra block of 16 characters.
        BoxCollider boxcolliter = desc.GetComponent<BoxCollider>();
        int number = 16;
        boxcolliter.size = new Vector2(boxcolliter.size.x, boxcolliter.size.y);
        boxcolliter.center = new Vector2(boxcolliter.center.x, boxcolliter.center.y);

        // The loop bound is re-read on every pass while number grows by 16. With 70 characters,
        // pass 0 sees 70/16 = 4 and pass 1 sees 70/32 = 2; pass 2 sees 70/48 = 1 and stops, so the
        // collider grows twice.
        for (int i = 0; i < desc.text.Length / number; i++)
        {
            if (desc.text.Length > number)
            {
                boxcolliter.size = new Vector2(boxcolliter.size.x, boxcolliter.size.y + 26);
                boxcolliter.center = new Vector2(boxcolliter.center.x, boxcolliter.center.y - 10);
                number += 16;
            }
        }
        icon.load(Talent_cfg.icon);
    
    }
    //觉醒面板
    void ShowAwakePanel()
    {
        // A missing config or an Enable of "0" shows the Talent_Hint_33 tip instead of opening the
        // panel.
        RoleAwakeningSkillConfig cfg = GameConfig.get<RoleAwakeningSkillConfig>(HandBookModel.s_instance.m_currentClickedHero.Sid);
        if (cfg == null || cfg.Enable == "0")
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Talent_Hint_33"), Vector3.zero);
            return;
        }

        UI_AwakePanel.gameObject.SetActive(true);
        string skillId = "";


        // Type "1" shows the skill in SkillId, and Type "2" shows the one in AwakenEffectSkill.
        if (cfg.Type == "1")
        {
            //1:可以触发觉醒技能
            skillId = cfg.SkillId;
        }
        else if (cfg.Type == "2")
        {
            //2:可以触发觉醒技能效果
            skillId = cfg.AwakenEffectSkill;
        }

        SkillConfig skill = GameConfig.get<SkillConfig>(skillId);
        UI_Texture.load(skill.AwakeningSkillIcon);
        // Removes a fixed heading, followed by the literal two characters backslash and n, from
        // the skill description before display.
        string desc = skill.desc.Replace("觉醒效果:\\n", "");
        UI_Label.setText(desc);
    }

    void ClosePanel(GameObject go)
    {
        go.SetActive(false);
    }
    #endregion


    #region  Left Tabs

    public void ClearLeftTab()
    {
        // Removes every tab under UI_LeftTabs.
        GameUtils.TransfClearChilds(UI_LeftTabs.transform);
    }

    public FUIButton AddLeftTab(string name, bool isNowRepos)
    {
        // Clones mTabItem under UI_LeftTabs and sets its label. isNowRepos repositions the grid at
        // once; with false, the grid is left unpositioned until something repositions it later.
        GameObject go = GameUtils.AddChild(mTabItem.gameObject, UI_LeftTabs.transform);
        FUIButton fbtn = go.GetComponent<FUIButton>();

        fbtn.UI_Label.text = name;

        if (isNowRepos)
        {
            UI_LeftTabs.Reposition();
        }

        return fbtn;
    }


    public void SelectLeftTab(int index)
    {
		// Marks the tab at index red and every other tab blue. An index outside 0..count-1 leaves
		// every tab blue.
		int count = UI_LeftTabs.transform.childCount;
		for (int i = 0; i < count; ++i)
		{
			Transform t = UI_LeftTabs.GetChild(i);
			t.GetComponent<UISprite>().spriteName = t.GetComponent<FUIButton>().normalSprite = i == index ? "label_red" : "label_blue";
		}
    }
    #endregion
}
