// Enums that src/ callers name and no file declared; members are the ones callers use.
// Values are sequential except where the callers (server ints, config ids, array indexes) imply otherwise.

public enum eFunOpenType
{
	EliteCopy,
	PVE,
	ClothTrial,
	Sharasojyu,
	BossChallenge = 4,
	GuardianAthena,
	Arena = 6, // BuddyBattleInfoView reads FunOpenConfig 6 for its arena check
	VipLottery,
	Trial,
	MysteryShop,
	Maze,
	ServerWar = 11,
	GalaxyBattle,
	HonourWar,
	FirstRecharge,
	Recharge,
	Activity,
	Question,
	PandoraBox,
	SoulBoxLottery,
	Task,
	SevendayLogin,
	WishingWell,
	SevendayActivity,
	TimeLimitLottery,
	Sign,
	Email,
	Friend,
	Notice,
	Rank,
	HOF,
	SpaceTimeBattle,
	CrystalBattle,
	SummitPVPNet,
	Relic,
	TeamServerWar,
	Sociaty,
	GuildFight,
	GuildDefinitely,
	GalaxyRTPVP,
	ThreeWorld,
	Call,
	GeneralStore,
	Chat,
	FeteGod,
	SmallAssistant,
	ZhaoHuanStore,
	armyFeast,
	Artifact,
	GodTrial,
	FighterExam,
	CoatOfArms,
	ArenaMore = 52, // ItemInfo and ArenaMoreModel read FunOpenConfig 52 for its opening
	HadesInvasion,
	GodsAltar,
	SkillPage,
	ClothPage,
	MicrocosmoPage,
	AchievementTask,
	EveryDayTask,
	AchieveMent,
	FetterRoad,
	Liking,
	HeroGuard,
	DailyTaskOneGetAward,
	VipGiftBag,
	KikiActivity,
	NightmareCopy,
	PlotReview,
	StarAward,
	GoldFlip,
	Hero,
	Bag,
	Microcosmo,
	Cloth,
	JBPve,
	HeroUpLevel,
	HeroUpStar,
	AdamWar,
	QualificationsUp,
	ArmeTrial,
	ClothSkill,
	ClothResonance,
	AutoSignIn,
	AutoFightPve,
	SkillJump,
	HeroSpeedAdv,
	RoleAwaken,
	RoleTalent,
	ArenaSD,
	PakageStore,
	BugReport,
	PlayerCall = 92, // PlayerCallController reads FunOpenConfig 92 for its opening day
	ClothPieceUpStar,
	RoleEquipCard = 94, // the card screens read FunOpenConfig 94 for their level
	ClothUpStar,
	ClimbTower,
	UltimaBag = 97, // BagItemView reads FunOpenConfig 97 beside its UltimaBag check
	TimeSummon = 98,
	Advanced,
	QuitFight,
	ClothStrengthen,
	OceanColumns = 102,
	LuckSummon,
}

public enum CdStoreType
{
	None,
	GalaxyBattle,
	HonourWar,
	RTPVP,
	ThreeWorld,
	TeamServerWar,
	Relic,
	SummitPVPNet,
}

public enum eRoleDataEvent
{
	RoleStateChange,
	RoleLvChange,
	RoleExpChange,
	RoleHpChange,
	RoleXpChange,
	RoleSkillDataChange,
	RoleEquipChange,
	RoleFightingUpdate,
	RoleStageChange,
}

public enum BalloonSpecialType
{
	None,
	Supplement,
}

public enum AchievementType
{
	fb_all_star,
	fb_pass1,
	fb_pass2,
	fb_pass30,
	guard_complete,
	arena_win,
	astrogeddon_win,
	astrogeddon_most_rank,
	arena_some_win,
	arena_some_most_rank,
	boss,
	artifact_all_level,
	signal_cross_fight_most_rank,
	awake,
	achievement2,
	achievement1,
	achievement3,
	army_fight,
	army_fight_bleed_rank,
	cross_army_fight_end_1,
	cross_army_fight_end_2,
	cross_army_fight,
	active_year_gift_get,
	active_year_gift_send_rank,
	cross_team_fight_rank,
	bloody_palace_rank,
	cross_arena_grad,
	cross_arena_win,
	cross_time_fight_final_rankin,
	hero_up_star,
	hero_liking_up,
	achievement,
	achievementChild,
	all_achievement,
	arena_most_rank,
	cloth_parts_star,
	fb_pass,
	fighting,
	hero_star,
	heros,
	role_level,
	statue,
	theatre,
	cross_army_fight_bleed_rank,
	hero_starNum,
	HaveStarRole,
}

public enum ArcheryObjType
{
	Arrow,
	Balloon,
	Role,
	Buff,
}

public enum eGuardAthenaEvent
{
	ShowHurtRoleClose,
	EnenyMoveComplete,
	StarUpdate,
	GuardGameOver,
}

/// <summary>The order indexes GoldPointingView's panels: GP, ContinuousGP, ContinuousGPEffect, Charge, VIP.</summary>
public enum eGPType
{
	GP,
	ContinuousGP,
	ContinuousGPEffect,
	Charge,
	VIP,
	end,
}

public enum eWishState
{
	none,
	wishing,
	reach,
	get,
	getted,
}

public enum BuddyBattleShowType
{
	onlyBattle,
	leaveMsg,
	black,
}

public enum ClothPieceMakeType
{
	None,
	CanMake,
	HasMake,
	NoMake_NotGold,
	NoMake_NotItems,
}

public enum CloudFunType
{
	SceneManager,
	LevelView,
	Other,
}

public enum eShareStyle
{
	PlayerInfo,
	RoleInfo,
	WinBattle,
	ArenaRankUp,
	PveChapterPass,
	RoleFirstGet,
	RoleUpStar,
}

public enum AcheiveRootType
{
	adventure = 1,
	developed,
	active,
}

public enum ArcheryRoleState
{
	Idle,
	Shoot,
}

public enum eFunOpenState
{
	Null,
	OpenLv,
	OpenPve,
	OpenGuide,
	OpenServerDay,
}

public enum eShowRoleEvent
{
	MoveToComplete,
}

public enum eSociatyActivity
{
	armyBoss,
}

public enum eLevelEvent
{
	RestNumClose,
}

public enum ePriceType
{
	gold,
	diamond,
}

public enum eSkillType
{
	PassivePropSkill,
}

public enum AnimationType
{
	_gotreward,
	_being,
}

public enum ArcheryShootStatus
{
	Normal,
	CountDown,
	Fire,
	Pause,
	Finish,
	Error,
}

public enum ArcheryTipsType
{
	Good,
	Perfect,
	Number,
}

public enum BIGuideStep
{
	_3rdEditBibleVerse,
}

public enum BuddyBattleNetNetType
{
	getInfo,
	fight,
}

public enum BuddySystemType
{
	GetInfoList,
	Search,
	Apply,
	ApplyHandle,
	ApplyHandleAll,
	Delete,
	Recommend,
	PveOperation,
}

public enum ChooseRoleType
{
	FirstCamp,
	SubCamp,
}

public enum DonateType
{
	ShanTao,
}

public enum GetWayType
{
	Sociaty = 11, // the legion shop, GameUtils.GetOrginInfo's origin 11
}

public enum GuideChooseRoleType
{
	Delate,
	Attack,
	Default,
}

public enum ItemGetStyle
{
	Pass = 1,
}

public enum LotteryViewBtnType
{
	LeftBtn = 1,
	MidBtn,
	RightBtn,
}

public enum TCenterLoginType
{
	TLT_Three = 1,
}

public enum TaskState
{
	DOING,
}

public enum TipsType
{
	none,
	Tips_show_number,
}

public enum eActiveType
{
	active_first_cash_double,
	active_one_cash_double,
}

public enum eAwardType
{
	ArmyRank,
	HurtRank,
}

public enum eCrystalBattleTeamID
{
	One = 1,
	Two,
	Three,
}

public enum eGuideAffType
{
	VIEW_SHOW = 1,
	NO_ONE_BEFORE,
	LEVEL,
	ITEM,
	NEW_ROLE,
	LEVEL_START,
	NEW_SKILL,
	VIEW_DESTROY,
	BEFORE_STAGE,
	ROLE_EXSIT,
	COMPARE,
	COST,
	GUARDATHENA_STAR,
	ONE_BEFORE,
	HAVE_NO_CARD,
	NOT_ALREADY_ALL,
	NOT_CURRENT_ALL,
	NOT_HAVE_ITEM,
	LATEST_PASS,
	STRING_CHECK,
	ROLE_LEVEL,
	ZHANG_PIAN_PASS,
	EQUIPONE,
	ROLECOUNT_EQUAL,
	ROLECOUNT_EQUAL_OR_GRATER,
	LATEST_STAGE,
	HEROINDEX,
	CAN_STOLE_PIECE_MAKEUP,
	IS_TASK_DONE,
	ROLEEQUIPNONEONE,
	ROLESID,
	ROLE_SHUN_NO_ALLSTAGE001,
	CLOTH_PIECE_COUNT_LESS,
	ROLE_5SKILL_LESS_LV2,
}

public enum eGuideTriggerType
{
	LEVEL_UP = 1,
	ITEM_UPDATE,
	LEVEL_PT_OPEN,
	LEVEL_JY_OPEN,
	LEVEL_PASS,
	BATTLE_CD_RECOVER,
	X_MAX,
	BUY_ITEM,
	VIEW_SHOWED,
	TASKSYSTEM_CLAIMBOX,
	GUIDE_FINISH,
	ROLE_UPDATE,
	CHOOSE_ROLE,
	ARENA_UPDATE,
	FIGHT,
	USER_BASEDATA_REFRESH,
	MICROCOSM_FEELREGIONACTIVE,
	STORY_OVER,
	VIEW_DESTROY,
	CLOTH_NOTE_MAKEOVER,
	LOGIN_TYPE,
	CLOTH_CAN_EVOLUTION,
	CLOTH_CAN_UPSTAR,
	BATTLE_ENTRANCE,
	CLOTH_MAKE,
	ROLE_EQUIP_CANGET,
	ROLE_EQUIP_CANCOMPOSITE,
	ROLE_SHUN_UPGRADE_VIEW,
	SELECT_SHUN,
	SELECT_IKKI,
	PLAY_CG,
	TASK_FINISH,
	FUNOPEN_OPEN,
	CLOTH_CAN_STRENGTH,
	MAZE_BOX,
	MAZE_ENEMY,
	FAIL_LEVEL,
	SCORE_POINT_REWARD,
	MAZE_CHOOSE_DIFFICULTY_SHOW,
	CLOTH_PIECE_CAN_MAKE,
	SOCIATY_SHOW_GUIDE,
	SWEEP_OPEN,
	COMBOXEQUIP_CANGET,
	FULLEFFECT,
	FIRST_BATTLE,
	SHARAJOSOUJYU_BUILDINGS_COUNT,
	IS_ROLEID_STAGEID,
	IS_LEVELID_STAGEID,
	CHAPTER_AWARD_CANGET,
	IS_TARGETAWARD_TASK_DONE,
	ROLE_EQUIP_IS_FULL,
	ROLE_EQUIP_LACK,
	ROLE_32_LV,
	SIGN_IN_SEVEN_DAY,
	LEVELOPEN_IDLEVEL,
	SHUN_CAN_UPSTAR,
	BATTLE_ISWIPE,
	SEVENDAY_ISOVER,
	LEARNING_TASK_IF_DONE,
	LEVEL_PASS_BEFORE,
	GET_FIRST_GALAXY_AWARD,
	CLOTH_CHOSE_SUCCESS,
}

public enum eReCharge
{
	PVE = 2, // after a battle (FirstChargeView: 1 the login's popup, 2 after the scene's loading)
}

public enum eRoleAttr
{
	hp,
	hp_max,
	P_ATK,
	HIT,
	M_DEF,
	M_ATK,
	P_ATK_RATING,
	M_HURT_ADD,
	P_HURT_ADD,
	M_PIERCE_RATING,
	P_PIERCE_RATING,
	HP_RECOVERY,
	XP_RECOVERY,
	HURT_FLOAT_TIME,
	MOVE_SPEED,
}

public enum eSupercarnivalTaskType
{
	turntable_practice = 1,
	task_activity,
	hero_training,
	skill_upgrade,
	superpower_training,
	hero_stages_upgrade,
	equipment_improvement,
	godsoul_train,
	zodiac_strengthen,
	zodiac_stage_upgrade,
	stargazing_stage_upgrade,
	fetters_train,
	aerogram_train,
	zodiac_light,
	godsoul_light,
	personalTraining,
	fetters_light,
	level_pass,
	personalGrade,
	heroes_level_upgrade,
	star_sitting,
	exterior_load,
	heroes_stage_upgrade,
	monster_kill,
	skill_train,
	hero_up_star,
	stargazing_upgrade,
	exchange,
	star_sitting_upgrade,
	single_exterior_sushen_quality,
	single_exterior_star,
	hero_level_stage,
	hero_star,
	level_total_challenge,
	elite_total_challenge,
}

public enum eTaskGetReward
{
	wadeIn,
}

public enum eTaskRewardType
{
	eResource = 3,
	eBattle = 6,
	eDiamond = 4,
	eItem = 1,
	eHero = 2,
	eExp = 5,
}

public enum eTestType
{
	diff,
}

public enum eWishPresentGiftTabs
{
	None,
	Wraithstone,
	Stole,
	Crystal,
	Kobelco,
	Materials,
}

public enum mesType
{
	Activity,
	SendShareToServer,
	GetOneActivity,
	WishingWell,
	EveryDayRecharge,
	LoginActivity,
	GetShareGift,
	SelectReward,
	GetAwardInfo,
}

public enum eTaskType
{
	eDailyQuest = 1,
	eAchievementTask = 0,
}

public enum BattleGuardRoleType
{
	BGRT_NoRole,
	BGRT_NoOpen,
	BGRT_Role,
}

public enum CampPosType
{
	SELF_POS,
}

/// <summary>Extra bit of a camp's AIAutoBattleTypes mask, after those of BattleRoleDef.eAIAutoBattle.</summary>
public enum eAIAutoBattleSet : uint
{
	游戏结束延时 = 1024,
}

/// <summary>Friend request state of a rank entry: 0 means a request was already sent (see RankModel).</summary>
public enum FriendState
{
	APPLY = 0,
	ADD = 1,
	FULL = 2,
}

public enum CommonItemType
{
	NULL,
	RESOURCE,
	ITEM,
	CARD,
	ROLE,
	SKILL,
	EXP,
	VIPEXP,
	Buff,
	RESOURCECIRCLE,
	ITEMCIRCLE,
	ROLECIRCLE,
	SKILLCIRCLE,
	SoulCircle,
	RESOURCERECTANG,
}

public enum AwardType
{
	null0,
	add_pve,
	role_money,
	rmb,
	cash_rmb,
	give_rmb,
	role_exp,
	role_vipexp,
	active_securities,
	securities,
	arena_money,
	guard_money,
	arena_some_money,
	single_cross_money,
	cross_team_fight_money,
	single_cross_pvp_money,
	single_cross_choice_fight_money,
	army_money,
	honor_medal,
	nebula,
	multiple,
	stone,
	prop,
	force_card,
	hero,
	yarn_dice,
	battle_money,
	explore_num,
	cross_arena_money,
	hero_exp,
	guard_star,
	active_rotate_party_point,
	active_happy_buy_point,
	up_prop,
	integral,
	guard_role_money,
}

public enum AGType
{
	System,
	Army,
	Buddy,
	All,
}

public enum eSpaceTimeBattleType
{
	Null,
	NotOpen,
	SignUp,
	Preliminary,
	PreliminaryOver,
	Knockout,
	Finals,
	FinalsOverShow,
}

public enum eTeamServerWarState
{
	Rest = -1, // before sign-up: below Enroll (TeamServerWarView), while Prepare stays the unset state and Partition..GroupFight4 stay 2..6 (TeamServerWarGroupFightView)
	Prepare,
	Enroll,
	Partition,
	GroupFight1,
	GroupFight2,
	GroupFight3,
	GroupFight4,
	FinalPlayOff,
	FinalFight1,
	FinalFight2,
	FinalFight3,
	FinalFight4,
	FinalFight5,
	Over,
}

public enum eWishItemType
{
	None,
	First,
	Second,
	Third,
	Fourth,
	Fifth,
}

public enum ArmorType
{
	Null,
	Helm,
	Cuirass,
	Shoulder,
	Armlet,
	Belt,
	Boots,
}

public enum eHandBookType
{
	Hero,
	Cloth,
	Story,
	Compose,
	RoleEquipCard, // HandBookView names a tab's view HandBook<member>View: the cards' is HandBookRoleEquipCardView
	end,
}

public enum EPropType
{
	Common,
	Upgrade1,
	Upgrade2,
	Upgrade3,
	Upgrade4,
	Upgrade5,
	Upgrade6,
	Upgrade7,
	Upgrade8,
	Upgrade9,
	Upgrade10,
	Upgrade11,
	Upgrade12,
	Upgrade13,
	Upgrade14,
}

public enum E_RegressionState
{
	UnReach = 1,
	CanGet = 2,
}

public enum eTaskReward
{
	reward_kind,
	reward_id,
	reward_num,
}

public enum ActivitySevenDayType
{
	Type1 = 1,
	Type2,
	Type3,
	Type4,
	Type5,
	Type6,
	Type7,
	Type8,
	Type9,
	Type10,
	Type11,
	Type12,
	Type13,
	Type14,
	Type15,
	Type16,
	Type17,
	Type18,
	Type19,
	Type20,
	Type21,
	Type22,
	Type23,
	Type24,
	Type25,
	Type26,
	Type27,
	Type28,
	Type29,
	Type30,
	Type31,
	Type32,
	Type33,
	Type34,
	Type35,
	Type36,
	Type37,
}

public enum eFunOpenButtonState
{
	Normal = 1,
	Hide = 2,
	Disable = 3,
}

public enum eOpenLv
{
	ARMY_SYSTEM = eFunOpenType.Sociaty,
}

/// <summary>The single and ten-times draw buttons of the card lottery.</summary>
public enum BtnType
{
    btnOne,
    btnTen,
}

/// <summary>An achievement's child type (AchievementConfig.childType, "子类成就id"): the id of the
/// AchievementChildTypeConfig row that lists it; no code names a member.</summary>
public enum AcheieveChildType
{
    stages = 1,
    arena,
    levels,
    milestones,
}

/// <summary>Prop keys of role star-up prop arrays (the name is the key).</summary>
public enum PropName
{
    MaxHp,
    Attack,
    PArmor,
    MArmor,
}

/// <summary>Button results of the message box callback (the confirming button is 1).</summary>
public enum MesBtn
{
    MBYES = 1,
}

public enum MessageBoxAction
{
    OK = 1,
}

/// <summary>How many roles a reward show lays out.</summary>
public enum ROLE_ARRANGEMENT_TYPE
{
    ONEROLE = 1,
    TWOROLE = 2,
    THREEROLE = 3,
}

// Names the code compares with ints (or with another enum's values), so they are constants.

/// <summary>How a guide step ends (GuideData.finishType): by itself, or by a click on the guide layer.</summary>
public static class FinishType
{
    public const int Auto = 1;
    public const int ClickGuideLayer = 2;
}

/// <summary>Level kinds as LevelData.CType holds them: normal levels are the small ones.</summary>
public static class LevelType
{
    public const Def.eSceneChildType NORMAL = Def.eSceneChildType.small;
    public const Def.eSceneChildType ACT = Def.eSceneChildType.large;
}

/// <summary>Guild fight race state: Open is the application stage.</summary>
public static class RaceStateEnum
{
    public const GFStateType Open = GFStateType.apply;
}

/// <summary>Second argument of the Sharasojyu target request (2 = player targets only, the default).</summary>
public static class SharasojyuGetTargetType
{
    public const int GETREPORTLIST = 1;
}

/// <summary>Lottery log entry kinds (the lottery_log_N texts).</summary>
public static class AwardLogType
{
    public const int NormalAward = 0;
}

/// <summary>Activity reward kinds of the task system request.</summary>
public static class TaskActiveType
{
    public const int Daily = 1;
    public const int Achievement = 0;
}

/// <summary>ThreeWorldModel.NowTimeFightState results: 0 fight time, 1 no fight day, 2 past the week's end, 3 fight day outside the hours.</summary>
public static class MatchType
{
    public const int Active = 0;
    public const int Cancel = 1;
    public const int Effective = 2;
    public const int Start = 3;
}
