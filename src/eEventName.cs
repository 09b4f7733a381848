/// <summary>
/// Declares an int-backed enumeration of named identifiers in which NULL is fixed at 0 and every
/// later member takes the previous member's value plus one, so each value follows purely from
/// declaration order. The members are laid out in feature blocks separated by blank lines and
/// header comments. Many blocks pair a Show member with a Close member, followed by Refresh, Update
/// or result members. Because no member other than NULL has an explicit value, adding, removing or
/// reordering any member renumbers everything below it. Code that stores, sends or compares the raw
/// int values must therefore be built from the same declaration.
/// </summary>
public enum eEventName : int{
/// <summary>
/// Being 0, NULL is also the value held by default(eEventName), by an unassigned field of this type
/// and by a freshly allocated array element. Casting an int that matches no member still succeeds
/// and yields an unnamed value, so Enum.IsDefined is how to test a number that comes from outside.
/// </summary>
NULL=0              , 
/// <summary>
/// Counting on from NULL = 0 gives GameAppPause = 1, ViewDestroy = 2, ViewClose = 3 and ViewShow =
/// 4, and this opening group ends at DragOver = 12.
/// </summary>
GameAppPause        , 
ViewDestroy         , 
ViewClose           , 
/// <summary>
/// ViewShow = 4 comes directly after ViewClose = 3, so the close-style member is first here. The
/// Show-then-Close order seen in later blocks is a naming habit that the enum does not enforce.
/// </summary>
ViewShow            , 
ViewStart           , 
ViewAwake           , 
ViewVisible         , 
ViewLoad            , 
/// <summary>
/// Success = 9 is a bare, unprefixed name. It is a separate value from feature-specific result
/// members further down, such as GodsAltarUpSuccess or SnowmanDevoteSuccess.
/// </summary>
Success             , 
Click               , 
Drop                , 
/// <summary>
/// The uneven padding before the commas on these lines has no effect on the values; only the order
/// of the names counts.
/// </summary>
DragOver            ,


/// <summary>
/// CloudViewShow = 13, one past DragOver = 12. The two blank lines above leave no gap, because
/// blank lines, comments and whitespace never skip a number in implicit enum values.
/// </summary>
CloudViewShow,
CloudViewClose,
CloudOpen,
CloudCloseComplete,

/// <summary>
/// UseExpErrorHaHa = 17, one more than CloudCloseComplete = 16. Lookups by text, such as Enum.Parse
/// without ignoreCase, are case-sensitive and must use each name exactly as written.
/// </summary>
UseExpErrorHaHa,

/// <summary>
/// These three red-point members take 18, 19 and 20, each one more than the line before.
/// </summary>
RefreshMainUIRedPoint,
RefreshHeroRoleViewRedPoint,
RefreshSociatyActRedPoint,

/// <summary>
/// TimeToTwelveClock = 21 and TimeToFiveClock = 22. The clock words are part of the identifiers
/// only and have nothing to do with the numeric values, which come from position.
/// </summary>
TimeToTwelveClock, 
TimeToFiveClock,

CoolDown,
GlobalActivityOpen,

/// <summary>
/// InitData = 25, counted on from CoolDown = 23 and GlobalActivityOpen = 24.
/// </summary>
InitData,

StolelPracticeShow,
StolelPracticeClose,
StolelPracticeClick,

/// <summary>
/// GameNetReconnect = 29, following StolelPracticeClick = 28. The blank-line groupings in this
/// region mean nothing to the compiler.
/// </summary>
GameNetReconnect,

RefreshDataAndView,
/// <summary>
/// GameOverShow = 31 and GameOverClose = 32 are adjacent, so here the Close value is the Show value
/// plus one. That holds only while nothing is inserted between them.
/// </summary>
GameOverShow,
GameOverClose,
GetGameOverDataSuccess,

KillSkillUse,
SuperSkillUse,

UpdateResNoticeShow,
UpdateResNoticeClose,

/// <summary>
/// MainUIShow = 38, MainUIClose = 39 and MainUIRefreshData = 40. This layout of a pair followed by
/// a refresh member recurs in several later blocks.
/// </summary>
MainUIShow,
MainUIClose,
MainUIRefreshData,

ActDuplicateShow,
ActDuplicateClose,
/// <summary>
/// ActDuplicateDataRefesh = 43 and ActDuplicateDataRefeshEnd = 44 are two independent values. The
/// End member is reached only by its own name, not derived from the other.
/// </summary>
ActDuplicateDataRefesh,
ActDuplicateDataRefeshEnd,
ActDuplicateDiffShow,

CoatOfArmsShow,
CoatOfArmsClose,

MainCompentUIShow,
MainCompentUIClose,
MainCompentBoxOpen,

/// <summary>
/// PuzzleShow = 51, and the puzzle block runs on to PuzzleRefreshActivity = 54.
/// </summary>
PuzzleShow,
PuzzleClose,
PuzzleUpdate,
PuzzleRefreshActivity,

OceanColumnsViewShow,												// 神秘海域界面显示
OceanColumnsFightViewShow,                                          // 神秘海域副本界面显示
OceanColumnsFightViewClose,                                         // 神秘海域副本界面关闭
/// <summary>
/// OceanColumnsViewClose = 58 while OceanColumnsViewShow = 55, because the fight-view pair (56 and
/// 57) is declared between them. A Close member can therefore not be derived from its Show member
/// by adding one.
/// </summary>
OceanColumnsViewClose,												// 神秘海域界面关闭
OceanColumnsRoleOver,                                               // 神秘海域角色死亡或撤离
OceanColumnsRefresh,                                                // 神秘海域界面刷新

// 加入公会
JoinSociatyViewShow,												// 加入公会界面显示
/// <summary>
/// JoinSociatyViewShow, the unnumbered line above, is 61, which makes this member 62. Since
/// hand-counting grows long from here, (int)eEventName.X gives any exact value at run time.
/// </summary>
JoinSociatyViewClose,												// 加入公会界面关闭
JoinSociatyGetInfo,													// 获得加入公会信息
CreateSociaty,														// 创建公会
ApplyJoinSociaty,													// 申请加入公会
CancelApplySociaty,													// 取消申请加入公会
JoinSociatyGetAllApply,												// 获得一键加入公会
FindSociaty,														// 查找公会
TechDonate,															// 科技捐献
/// <summary>
/// This guild-joining block runs from 61 for JoinSociatyViewShow to 70 for SociatyCancelReleaseEnd;
/// the Chinese notes beside it are plain comments and affect no value.
/// </summary>
SociatyCancelReleaseEnd,											// 取消公会解散成功

/// <summary>
/// SociatySystemShow = 71 starts a run of fifteen SociatySystem-prefixed members, ending at
/// SociatySystemPositionChanged = 85.
/// </summary>
SociatySystemShow,
SociatySystemClose,
SociatySystemApplyInfo,
SociatySystemOperateAplly,
SociatySystemAddMemters,
SociatySystemReMoveMemter,
SociatySystemRefreshMainView,
SociatySystemGetRecuitment,
SociatySystemChangeRecruitInfo,
SociatySystemGetArmySkills,
SociatySystemSetAddSkill,
SociatySystemRefreshAddSkill,
SociatySystemMemberDataRefresh,
SociatySystemBeQuit,
SociatySystemPositionChanged,

UserSociatyCoinChange,
/// <summary>
/// SociatySystemGuildDefinitelyWin = 87, while GuildDefinitelyViewShow further down is 160. A word
/// shared between two names links nothing in the enum.
/// </summary>
SociatySystemGuildDefinitelyWin,                                    // 一定获胜的公会

// 神秘 军团BOSS           
ArmyBossViewShow,                                                   // 界面显示
ArmyBossViewClose,                                                  // 界面关闭
ArmyBossViewRefresh,                                                // 界面刷新

RefreshArmyBossData,                                                // 刷新神秘数据

ArmyRefreshRootView,
/// <summary>
/// TimeToArmyBossRefresh = 93. The ArmyBoss members of this block span 88 to 93, with
/// ArenaChooseShow next at 94.
/// </summary>
TimeToArmyBossRefresh,

//arena
ArenaChooseShow,
ArenaChooseClose,
ArenaMoreViewShow,
ArenaMoreViewClose,
UpdateWaitTime,
                                                      
TimeLimitLotteryViewShow,
/// <summary>
/// TimeLimitLotteryViewClose is the member whose value is 100, one past TimeLimitLotteryViewShow =
/// 99.
/// </summary>
TimeLimitLotteryViewClose,
TimeLimitRefreshPointAward,

//                                                    //< 权限系统限时抽卡
TimeLimitSpeciaViewShow,                                            //<时限特权界面显示
TimeLimitSpeciaViewClose,                                           //<时限特权界面关闭

//                                                    //<英雄重生界面
ReBornViewShow,                                                     //<从新显示界面
ReBornViewClose,                                                    //<关闭界面

//                                                    //<英雄界面
RoleAwakeningViewShow,
RoleAwakeningViewClose,

//                                                    //<国战
ServerWarMatchShow,                                                 //<显示战场匹配界面
/// <summary>
/// ServerWarMatchClose = 109, one past ServerWarMatchShow on the unnumbered line above. It opens an
/// unbroken run of 23 ServerWar members.
/// </summary>
ServerWarMatchClose,                                                //<关闭战场匹配界面
ServerWarShow,                                                      //<显示国战主界面
ServerWarClose,                                                     //<关闭国战主界面
ServerWarNewChatMessage,                                            //<收到新消息
ServerWarNewChatRedPoint,
ServerWarMyTeamHpChange,                                            //<我方队伍血量改变
ServerWarCityOccupy,                                                //<别人占领城池
ServerWarUpdateAllCityTeamMsg,                                      //<这是国战所有消息返回最后的派发
ServerWarCityTeamChange,                                            //<某座城池里阵容有了变化
ServerWarMyMatchSuccess,                                            //<我方成功匹配国战
ServerWarStateChange,                                               //<切换查看其他队伍和我的队伍的状态
ServerWarChangeUi,                                                  //<最小化最大化轮流切换
ServerWarTipsMessage,                                               //<派发攻击个死亡的tips飘窗
ServerWarZhanBaoRedPoint,                                           //<是否显示刷新战报红点
ServerWarHurtValueChange,                                           //<最小化界面刷新输出排名列表
ServerWarBossChange,                                                //<boss血量改变
ServerWarBossKilled,                                                //<一方杀死BOSS
ServerWarReportPMD,                                                 //<派发产生跑马灯消息
ServerWarClearPMD,                                                  //<清除当前播放的跑马灯
ServerWarBuffChange,                                                //<buff个数改变
ServerWarBuffEffect,                                                //<使用buff派发到英雄身上
/// <summary>
/// ServerWarGetCenterInfo = 130, closing the ServerWar run that starts at ServerWarMatchShow = 108.
/// </summary>
ServerWarGetCenterInfo,                                      //<获取国战中心界面主要数据刷新

HadesInvasionShow,                                                  // 哈迪斯显示
/// <summary>
/// HadesInvasionShow = 131 and HadesInvasionClose = 132. The world-chat member below follows at 133
/// despite the blank line and header between them.
/// </summary>
HadesInvasionClose,                                                 // 哈迪斯

// 世界聊天
WorldChatFilterLvSet,                                               // 世界聊天过滤等级设置

EliminateShow,                                                      // 消除活动显示
EliminateClose,                                                     // 消除活动关闭
EliminateGetInfo,                                                   // 获得消除活动信息
EliminateRefreshActivity,						                    // 消除活动中的数据被改变
EliminateHidePointEffect,                                           // 隐藏积分提升特效
/// <summary>
/// The Eliminate members run from 134 to 139. EliminateHidePointEffect and
/// EliminateRevertPointEffect are the consecutive values 138 and 139.
/// </summary>
EliminateRevertPointEffect,                                         // 开启积分提升特效

// 活動团队购买                                               
GroupBuyShow,                                                       // 集团采购活动显示
GroupBuyClose,                                                      // 集团采购活动关闭
GroupBuyRefresh,                                                    // 集团采购活动
GroupBuyGetInfo,                                                    // 集团采购活动获得

ClimbTowerShow,
ClimbTowerClose,
ClimbTowerChangeFunOpen,

/// <summary>
/// MainUIBannerUpdate = 147 sits alone between blank lines, far from MainUIShow = 38. Members with
/// related names need not have close values.
/// </summary>
MainUIBannerUpdate,

// 迷你游戏                                                    //< 铜爵屋，迷你游戏
ARCGameGetInfo,                                                     //< 游戏获得铜爵信息

//BigBang                                                       //< 富贵迷宫
MazeShow,
MazeClose,
MazeEvent,

//皮肤                                                              //皮肤
RoleSkinShow,
RoleSkinClose,
RoleChangeSkinMessage,

// 战斗界面
BattleUIShow,                                                       //<显示
BattleUIClose,                                                      //<关闭
BattleUIShowComplete,                                               //<打开完成
BattleCDRecover,                                                    //<战斗CD恢复
/// <summary>
/// BattleXPMax = 159 ends the battle-UI block that begins with BattleUIShow = 155. BattleDropItem,
/// declared later, is 178 and not part of this run.
/// </summary>
BattleXPMax,                                                        //<战斗
//gd
//                                                    //<关键城战侧边界面
GuildDefinitelyViewShow,
/// <summary>
/// GuildDefinitelyViewClose = 161, one past GuildDefinitelyViewShow = 160 on the unnumbered line
/// above.
/// </summary>
GuildDefinitelyViewClose,
GuildDefinitelyFightViewShow,
GuildDefinitelyFightViewClose,
GuildDefinitelySetTimeOut,
GuildDefinitelyRefresh,

GDChatWidgetsShow,
GDApplyShow,
GetGDInfo,

GDCityOccupy,
GDNewChat,
GDDeleteArmy,
GDGetPointAward,
GDFightOver,
GDUpdateSupportState,
GDAddWatching,
GDFightIsOver,
/// <summary>
/// GuildDissolveState = 177 ends the GD run that starts at GDCityOccupy = 169. The comment glued to
/// its comma is ignored by the compiler.
/// </summary>
GuildDissolveState,//军团解散的状态

BattleDropItem,

/// <summary>
/// TwEnemyEscapeHaHa = 179. Tw-prefixed members are spread across the enum, with TwMoneyChange and
/// the time-space block's Tw members declared much later under larger values.
/// </summary>
TwEnemyEscapeHaHa,
//                                                    //<雅典娜守护
GuardAthenaIn,                                                       //<进入雅典娜界面
GuardAthenaInitComplete,                                             //<守护资源加载完毕
GuardAthenaClose,                                                   //<退出界面
GuardAthenaGoddessGiftShow,                                          //<女神守卫圣衣的抽取
GuardAthenaGoddessEffectShow,                                        //<女神守护圣衣全显示的光效

NumberTipsShow,
NumberTipsClose,

RoleTitleShow,
RoleTitleClose,

BindingFaceBookState,                                               //<绑定FaceBook的状态
MessageBoxShow,
MessageBoxClose,
MessageBoxIconShow,
MessageBoxIconClose,

MessageBoxReBornShow,
MessageBoxReBornClose,

SkillBannerViewShow,
SkillBannerViewClose,

LoginShow,
LoginClose,
LoginLoadingTextureLoaded,                                          //<登录界面中图片加在成功之后派发
/// <summary>
/// Login = 201, between LoginLoadingTextureLoaded = 200 and CreateRole = 202. Bare names like this
/// are ordinary members with values like any other.
/// </summary>
Login,
CreateRole,

SceneLoading,                                                       // 场景加载中
SceneLoadingClose,                                                  // 场景加载中关闭
ScreenMaskShow,
ScreenMaskClose,

RoleInfoShow,                                                       // 角色信息界面显示
RoleInfoClose,                                                      // 角色信息界面关闭

Level,
LevelShow,
LevelShowComplete,
LevelChapterChange,
AwardPreViewDone,
LevelGoToNext,
/// <summary>
/// LevelClose is Level plus six: Level, LevelShow, LevelShowComplete, LevelChapterChange,
/// AwardPreViewDone and LevelGoToNext fill the values in between.
/// </summary>
LevelClose,

LevelDescShow,
LevelDescClose,
LevelDescShowComplete,

LevelTeamShow,
GetDuplicateInfo,
LevelSweep,
ChapterAwardsViewClose,
EMExtraGiftViewClose,
LevelPTOpen,
LevelJYOpen,

// 新手

LevelDescOpenForGuide,                                               //新手引导显示关卡介绍
/// <summary>
/// LevelPassForGuide and LevelFaillForGuide follow LevelDescOpenForGuide one by one. The blank
/// lines and header above that member still leave it exactly one past LevelJYOpen.
/// </summary>
LevelPassForGuide,                                                    //<1-1通关
LevelFaillForGuide,                                                   //<1-1通关未通过

ChooseRole,

MicrocosmShow,
MicrocosmClose,
MicrocosmFeelRegionActive,
MicrocosmDataRefresh,
MicrocosmFeelRefresh,

MicrocosmFeelOpen,
MicrocosmStarLifeOpen,
MicrocosmRefresh,
MicrocosmFeelRegionRefresh,

FeelRegionUpStage,
FeelRegionEvolution,
FeelRegionUpStar,
FeelRegionRefresh,

StartStory,
ContinueStory,
ChangeRoleAttribute,
StoryOver,
StoryFastForward,

GameOverForStoryCanShow,
/// <summary>
/// PvPOver is GameOverForStoryCanShow plus one. It has no value in common with the GameOver pair
/// near the top, which holds 31 and 32.
/// </summary>
PvPOver,

StoryFinalTexShow,
StoryFinalTexClose,

StoryShowTextureShow,
StoryShowTextureClose,

ScreenWordShow,
ScreenWordClose,

StoryChatShow,
StoryChatClose,

StoryRePlayShow,
StoryRePlayClose,

StoryObjectCreated,

StoleViewShow,
StoleViewClose,

UserHonourWarCoinChange,                ///> 荣誉货币改变

TwMoneyChange,              ///--时空战场的改变事件
/// <summary>
/// UserTeamServerWarCoinChange is TwMoneyChange plus one, and TwMoneyChange is
/// UserHonourWarCoinChange plus one. The triple-slash text on those lines does not change any
/// value.
/// </summary>
UserTeamServerWarCoinChange,

//////技能点数改变
SkillPointChange,

GetWayViewShow,
GetWayViewClose,
RisesStageViewShow,
RisesStageViewClose,

ClothUpSucessViewShow,
ClothUpSucessViewClose,
RisesStarViewShow,
RisesStarViewClose,

SmallTipsShow,
SmallTipsClose,
AwardTipsShow,
AwardTipsClose,
FightTipsShow,
FightTipsClose,
TextTipsShow,
/// <summary>
/// The four tips pairs from SmallTipsShow to TextTipsClose alternate Show and Close, so in each of
/// them Close is Show plus one. TextTipsClose is SmallTipsShow plus seven.
/// </summary>
TextTipsClose,

UserInfoShow,
UserInfoClose,
UserInfoInitComplete,
UserInfoIconRefresh,
UserInfoNameRefresh,
UserInfoIdWinClose,
UserInfoChangeNameView,
UserInfoChangeName,
UserInfoChangeNameSuc,
/// <summary>
/// UserInfoChangeName, UserInfoChangeNameSuc and UserInfoChangeNameDef are consecutive, and the
/// icon trio below repeats the same pattern. In both, Def is the request value plus two.
/// </summary>
UserInfoChangeNameDef,
UserInfoChangeIcon,
UserInfoChangeIconSuc,
UserInfoChangeIconDef,
UserInfoExpChange,
UserInfoLvChange,
UserInfoVipExpChange,
UserInfoVipLevelChange,
UserPVEPointChange,
// GameMessage
GameMessageShow,
GameMessageClose,


/// <summary>
/// MainUiBackGroundChange writes "Ui" where MainUIShow and MainUIClose write "UI". Because
/// identifiers are case-sensitive, each spelling is a separate name and must be matched exactly in
/// any text lookup.
/// </summary>
MainUiBackGroundChange,
// 货币改变
UserRmbChange,
UserGoldCoinChange,
UserArenaCoinChange,
UserArenaCoinMoreChange,
UserGalaxyCoinChange,
UserAthenaCoinChange,
/// <summary>
/// The currency-change members from UserRmbChange to UserGalaxyRTPVPCoinChange are seven
/// consecutive values. Currency members declared elsewhere, such as UserSociatyCoinChange or
/// UserHonourWarCoinChange, lie outside this run.
/// </summary>
UserGalaxyRTPVPCoinChange,

BattleRoleViewEffectCreate,

// area2upgrade
RoleRisesStar,
RoleRisesStarSuc,
RoleDetailInfoRefresh,
/// <summary>
/// RoleRisesStarDef is RoleRisesStar plus three, because RoleRisesStarSuc and RoleDetailInfoRefresh
/// come between them.
/// </summary>
RoleRisesStarDef,

CompositeAndEquipmentViewShow,
CompositeAndEquipmentViewClose,
CompositeAndEquipmentViewRefresh,
CompositeWidgetClose,

RoleEquipInfoShow,
RoleEquipInfoRefresh,
RoleEquipInfoClose,

RoleUpgradeByEatTool,                                               // 角色状态页面 使用药丸升级
RoleUpgradeByEatToolSuc,


RoleDescShow,
RoleDescClose,
/// <summary>
/// The Suc and Def results of RoleUpgradeByEatTool are not adjacent. RoleDescShow and RoleDescClose
/// sit between them, so RoleUpgradeByEatToolDef is RoleUpgradeByEatToolSuc plus three.
/// </summary>
RoleUpgradeByEatToolDef,
RoleEquip,
RoleEquipChangeState,
RoleSkillUpgradeDef,
RoleSkillUpgradeMax,

RoleInfoUpgradeRefresh,
RoleInfoMaxExp,                                                     // 道具满了
RoleInfoUpgradeTips,                                                // 角色状态页面，自动升级单条消息

// area
UserTitleShow,
UserTitleClose,
UserBaseDataRefresh,

BagRoleUIOpen,
BagRoleUIClose,
BagItemUIOpen,
BagItemUIClose,
BagItemInfoUIOpen,
BagAddRole,
BagRemoveRole,
BagUpdateRole,
BagUpdateItem,
/// <summary>
/// The Bag block holds ten consecutive values, so BagInitComplete is BagRoleUIOpen plus nine.
/// </summary>
BagInitComplete,

CoinGetPathViewShow,
CoinGetPathViewClose,

TestDebugShow,
TestDebugClose,

RoleEquipCanGet,
RoleCompseEquipCanGet,
RoleEquipCanComposite,
ItemComposite,
ItemCompositeDone,

CloseHeadIconWin,                                                   // 关闭头像头像更换界面

// 功能开启
LevelUpShow,
LevelUpClose,

FunOpenShow,
FunOpenClose,
FunOpenOpen,

BattleBackShow,
BattleBackClose,

JibanTipsShow,
JibanTipsClose,

GoldPointingShow,
GoldPointingClose,
GoldCallBack,

JiBanInitInfoGet,
JiBanCopyViewShow,
/// <summary>
/// JiBanInitInfoGet and the JiBanCopyView pair use a capital B, while the JibanTips pair above uses
/// a lower-case one. Name-based lookups must match each spelling as written.
/// </summary>
JiBanCopyViewClose,

TaskSystemShow,
TaskSystemClose,
TaskSystemGetReward,
TaskSystemTip,

BossFightViewShow,
BossFightViewClose,
BossFightInfoViewShow,
BossFightNumChange,

BuddySystemShow,                                                    //打开好友系统
BuddySystemClose,                                                   //关闭好友系统
BuddyApplyHandle,                                                   //处理申请请求
BuddyApplyHandleAll,                                                //一键处理好友申请
BuddyDelete,                                                        //删除好友
BuddyAllDelete,                                                     //批量删除好友
BuddyPveOperation,                                                  //好友pve操作
BuddyRelation,                                                      //好友关系
BuddyAgree,

HandBookShow,
HandBookClose,

SharasojyuFightingOverShow,
SharasojyuFightingOverClose,
Sharasojyu_MainFightViewShow,
Sharasojyu_MainFightViewClose,
SharasojyuShow,
SharasojyuClose,
SharasojyuLvUp,
SharasojyuExpAdd,
SharasojyuExpFull,
Sharasojyu_RefreshNotice,
Sharasojyu_MainShow,
Sharasojyu_MainClose,
Sharasojyu_SelectRolePanelShow,
Sharasojyu_SelectRolePanelClose,
Sharasojyu_RefreshChoosenHero,
Sharasojyu_CheckBattleArrayPanelShow,
Sharasojyu_CheckBattleArrayPanelClose,
Sharasojyu_checkPanelShow,
Sharasojyu_checkPanelClose,
Sharasojyu_BattlefieldReportPanelShow,
Sharasojyu_BattlefieldReportPanelClose,
Sharasojyu_mainPanelShow,
Sharasojyu_mainPanelClose,
Sharasojyu_revengeViewShow,
Sharasojyu_revengePanelShow,
Sharasojyu_revengePanelClose,
Sharasojyu_OfferARewardPanelShow,
Sharasojyu_OfferARewardPanelClose,
Sharasojyu_MoveBackWorningShow,
Sharasojyu_MoveBackWorningClose,
Sharasojyu_RankListPanelShow,
Sharasojyu_RankListPanelClose,
Sharasojyu_LootPointPanelShow,
Sharasojyu_LootPointPanelClose,
Sharasojyu_LootPointPanelRefresh,
Sharasojyu_LootCountTipPanelShow,
Sharasojyu_LootCountTipPanelClose,
Sharasojyu_GetProductionInfo,
Sharasojyu_GetResourcePoint,
Sharasojyu_OpenResourcePoint,
Sharasojyu_ChangeArray,
Sharasojyu_Gains,
Sharasojyu_Exp_Gains,
Sharasojyu_GetSnatchTarget,
Sharasojyu_RefreshSnatchTarget,
Sharasojyu_BuyLootCount,
Sharasojyu_BuyRefreshLootCount,
Sharasojyu_AddLootCount,
Sharasojyu_SnatchFight,
Sharasojyu_SnatchResult,
Sharasojyu_AutoGetSnatchTarget,
Sharasojyu_RevengeFight,
Sharasojyu_RevengeResult,
Sharasojyu_RewardFight,
Sharasojyu_RewardResult,
Sharasojyu_GetFightMsg,
Sharasojyu_GetRewardMsg,
Sharasojyu_GetReleaseMsg,
Sharasojyu_ReleaseReward,
Sharasojyu_GetRoleResource,
Sharasojyu_GetRankInfo,
Sharasojyu_Verify,
/// <summary>
/// The Sharasojyu run from SharasojyuFightingOverShow to this line is 63 consecutive members, so
/// Sharasojyu_GetLootObject is SharasojyuFightingOverShow plus 62. Names with and without the
/// underscore after the prefix are separate identifiers.
/// </summary>
Sharasojyu_GetLootObject,
/// <summary>
/// SelectRoleFightChange follows the Sharasojyu run without a blank line, so it is
/// SharasojyuFightingOverShow plus 63.
/// </summary>
SelectRoleFightChange,

ClothTrialShow,
ClothTrialClose,
ClothTrialCheckPanelShow,
ClothTrialCheckPanelClose,
ClothTrialBuyCountTipPanelShow,
ClothTrialBuyCountTipPanelClose,
ClothTrialFight,
ClothTrialResult,
ClothTrialBuyTimes,

GameRecordsBegin,
GameRecordsEnd,
GameRecordsOpen,

LoginDeclarationShow,
LoginDeclarationClose,

MissYarnShow,                                                       //大秘宝开
MissYarnTipsShow,                                                   //大秘宝飘字
MissYarmMapUpdate,                                                  //地图刷新
MissYarnTriggerEvent,                                               //触发大秘宝某个事件
MissYarnTitleTips,                                                  //提示清空背包
MissYarnClose,                                                      //大秘宝关闭
MissYarnTimeUpdate,                                                   //时间刷新消息

LotteryShow,
LotteryClose,
LotteryRewardClose,
LotterySendToServer,
LotteryServerBack,
LotteryPreAnimationBack,
LotteryShowHeroReward,
LotteryHeroRewardClose,
LotteryInfoBack,
LotteryCoin,

SoulBoxLotteryShow,                                                 //伽玛魔盒抽卡界面打开s
SoulBoxLotteryClose,                                                //伽玛魔盒抽卡界面关闭
UpdateSoulBoxLottery,                                               //刷界面
OpenSoulBoxLottery,                                                 //刷新界面上次抽卡结果
SoulTimesNotEnough,                                                 //灵魂元素不足
SoulBoxLotteryMainShow,                                             //伽玛魔盒主界面打开
/// <summary>
/// SoulBoxLotteryMainShow and SoulBoxLotteryMainClose are a separate pair from SoulBoxLotteryShow
/// and SoulBoxLotteryClose. Four members lie between the first Close and the Main pair.
/// </summary>
SoulBoxLotteryMainClose,                                            //伽玛魔盒主界面关闭

// 滚动公告
RollingTipsShow,
AddRollingTip,
RollingInit,
RollingTipsClose,
RollingTipsEnable,
RollingTipsInitData,

ActivityShow,
ActivityMainRefresh,
ActivityClose,
ActivityRefresh,
ActivityChoose,
ActivityServerUpdate,
ActivitySevendayShow,
ActivitySevendayClose,
ActivitySevendayRefresh,
SevendayLoginShow,
SevendayLoginClose,
RefareshLoadSevenDayLogin,
ActRankRefresh,

RegressionShow,
RegressionClose,
RegressionRechargeUpdate,
RegressionTotalCashUpdate,
RegressionActRefresh,
RegressionTimeOverRefresh,

NewFunOpenShow,
NewFunOpenClose,

BackGiftShow,
BackGiftClose,
ActivityDataInited,

LotteryActInfoRefresh,
LotteryAddRollingMsg,
CollectRefresh,
ExchangeRefresh,
ConsumeBuyRefresh,
ActivitySendShareToServer,
TotalCashRefresh,
TotalCashRateRefresh,
TotalConsumeRefresh,

// recharge
ReChargeShow,
ReChargeClose,
CallReCharge,
DiamondUnEnough,

FirstChargeShow,
FirstChargeClose,
CloseFirstReChargeBtn,
ShowFistReChargeBtn,

ReChargeSucess,
ReChargeRefresh,
FirstReChargedRefresh,

VIPGiftGuideShow,
VIPGiftGuideClose,
//战力调试界面
FightDataView,                                                      //战力调试界面

EmailViewShow,
EmailViewClose,
EmailInitData,
EmailRefresh,
AddGlod,
AddDiamond,
EmailNew,

SignInShow,                                                         //打开签到界面
SignInClose,                                                        //关闭签到界面
SignInCallServer,                                                   //向服务器发送抽奖消息
SignInCloseReward,                                                  //抽奖后点击关闭按钮
SignInGetInfoBack,                                                  //获取服务器返回
CallSignInBack,                                                     //点击签到后刷新剩余签到次数

ArenaViewShow,
ArenaViewClose,
ArenaChangeOppoent,
ArenaChangeOppoentDone,                                             // 修改对手成功
ArenaAddChallengeTimes,
ArenaAddChallengeTimesDone,                                         // 增加挑战次数成功
ArenaResetWaitChallengeTime,
ArenaResetWaitChallengeTimeDone,                                    // 清除等待时间成功
ArenaSetTeam,
ArenaSetTeamDone,                                                   // 确定防守阵容成功
ArenaGetBattleReport,
ArenaGetBattleReportDone,                                           // 获取战报成功
ArenaGetDefenceTeam,
ArenaGetDefenceTeamDone,                                            // 获取防守阵容
ArenaGetPointsReward,                                               // 排名奖励领取
ArenaGetPointsRewardDone,
ArenaGetPointsRewardInfo,                                           // 获取排名奖励信息
ArenaGetPointsRewardInfoDone,
ArenaGetFightData,
ArenaGetFightDataDone,
/// <summary>
/// From ArenaChangeOppoent to ArenaGetFightData, each request member is followed directly by its
/// Done member, so within this block Done equals request plus one. ArenaRankChange ends the block.
/// </summary>
ArenaRankChange,                                                    // 排名发生改变

StoreNormalShow,
StoreNormalClose,
StoreNormalBuySuc,
StoreNormalBuyDef,
StoreRefresh,

StoreOutViewShow,
StoreOutViewClose,
BuyStoreNormalGoods,

// 服务器消息
StoreNormalGetRefresh,                                              // 商店购买 刷新
StoreGoodsChangeState,                                              // 商品状态改变
StoreMysticalLeave,
StoreMysticalClose,
StoreMysticalIconShow,
StoreEnoughLevel,                                                   // 神秘商人开启等级不够
StoreMysticalVip,                                                   // 神秘商人开启VIP不够




/// <summary>
/// ChatShow is StoreMysticalVip plus one; the four blank lines above do not open a gap.
/// </summary>
ChatShow,
ChatClose,
ChatPrivateRec,
ChatPrivateRead,
ChatWorldRec,
ChatWorldRead,
ChatTeamRec,
ChatTeamRead,
ChatFaceViewShow,
ChatFaceViewClose,
ChatFaceOnClick,
ChatUserInfoShow,
ChatUserInfoClose,
ChatAddToBlackListSuc,                                              //成功添加到黑名单里
ChatPrivateToPeron,                                                 //私聊向自己飘信息

RecordAudioSucces,                                                  //录音成功
ChatStartPlayAudio,                                                 //开始播放语音
RecordVoiceBegin,
RecordVoiceEnd,
ChatAudioAnimStop,                                                  //动画停止后发消息出去
/// <summary>
/// VoiceMsgSendResponse ends the chat block. The audio members between ChatPrivateToPeron and this
/// line are six consecutive values.
/// </summary>
VoiceMsgSendResponse,

//买Pve
BuyPveShow,
BuyPveClose,

// Pve界面
BuyPveOverShow,
BuyPveOverClose,

GameSetShow,
GameSetClose,
GameSetInit,

RankShow,
RankClose,
RankAddFriendShow,
RankAddFriendClose,
RankArenaInfoShow,
RankArenaInfoClose,
RankReplaceShow,
RankReplaceClose,

ArenaFight,                                                         // 竞技场战斗
ArenaWin,                                                           // 竞技场胜利

TrialShow,
TrialClose,

PandoraBoxShow,                                                     //潘多拉之魂界面打开
PandoraBoxClose,                                                    //潘多拉之魂界面关闭
UpdatePandoraBox,                                                   //刷新界面
TrialChangePosByIndex,                                              //通过Index交换对应的位置

NoticeShow,
NoticeClose,
NoticeInfo,
NoticeRefresh,

PauseShow,
PauseClose,
ChooswRoleWigetsClose,
OpShow,
/// <summary>
/// OpShow and OpClose follow PauseShow, PauseClose and ChooswRoleWigetsClose with no blank line, so
/// OpClose is PauseShow plus four.
/// </summary>
OpClose,

MoviesViewShow,
MoviesViewClose,

HeroBgShow,
HeroBgClose,
HeroCallEvent,                                                      //召唤英雄事件
HeroRoleInfoRefresh,
HeroRoleRightMaskShowOrClose,
HeroShowRolePropEffect,
HeroRoleShow,
HeroRoleClose,

// 天赋
RoleTalentShow,
RoleTalentClose,
TalentPointLevelUpSuccess,
TalentPointDowngradeSuccess,

HeroTipsShow,
HeroTipsClose,

ClothViewPieceCanMake,
ClothViewPieceMakeOver,
ClothViewCanUpStar,
ClothViewPieceCanEvolution,
ClothViewPieceCanStrength,

ClothViewPieceChange,
ClothViewDownStar,

// ui相关

HelperShow,
HelperClose,

GuideForXpMaxCanUse,                                                //<大招可用消息，监听该消息出现预制体
GuideForLogin,
GuideForFightStart,                                                 //<第一场战斗开始
GuideForShowMain,                                                   //<引导出现
GuideForGameStart,                                                  //<轮到引导操作
GuideForGameStop,                                                   //<引导结束
GuideForOpenSweep,                                                  //<打开扫荡界面
GuideForEnableMask,                                                 //<引导界面显示
GuideForOpenMainBox,                                                //<进入点开宝箱步骤
GuideForGetHero,
GuideForPruseBattleScene,                                           //<返回界面步骤
GuideForHideLevel,                                                  //<关闭关卡界面
GuideForClearHistory,                                               //<清除清空缓存
GuideForShowChangeNameView,                                         //<派发打开改名界面
GuideForShowGameOverView,                                           //<弹出结算界面
GuideForExitScene,                                                  //<遥控enter键退出
GuideForSociatySystemShow,                                          //<加入公会打开请求数据后
GuideForMazeBox,                                                    //<迷宫开宝箱
GuideForMazeEnemy,                                                  //<迷宫打第一个怪，没破防
GuideForMazeChooseDiffShow,                                         //<迷宫难度界面出现
GuideForCanGetPointsReward,                                         //<竞技场可以领取排名奖励
GuideForClearCacheTeam,                                             //<清除组队缓存，关卡
GuideForClearCacheTeamPvP,                                          //<清除组队缓存,PVP
GuideForClearCacheTeamSHARASOJYU,                                   //<清除组队缓存,沙扎鲁佐
GuideForResetCacheTeamCLOTHFIGHT,                                   //<重置组队缓存,圣衣战斗
GuideForCanClothMake,                                               //<可以合成圣衣碎片了
GuideForCanUpHeroSkill,                                             //<可以升级技能
/// <summary>
/// The GuideFor members run unbroken from GuideForXpMaxCanUse to GuideForOpenBox, so
/// GuideForOpenBox is GuideForXpMaxCanUse plus 27.
/// </summary>
GuideForOpenBox,                                                    //<可以打开宝箱

//                                                    //<监听的引导的消息
GuideForTaskTop,                                                    //顶部右边显示
/// <summary>
/// GuideForLotteryBtnShow is GuideForOpenBox plus two. GuideForTaskTop, on the unnumbered line
/// above, takes the value in between despite the comment-only lines before it.
/// </summary>
GuideForLotteryBtnShow,                                             //<抽卡按钮显示出来
GuideForLotteryViewComplete,                                        //<抽卡界面完全显示
GuideForMainViewComplete,                                           //<开场界面完全显示
GuideForLevelComplete,                                              //<关卡界面完全显示
GuideForChapterAwardComplete,                                       //<点击章节条目后显示的奖励条目完全显示出来
GuideForLevelDescComplete,                                          //<演员配置界面显示出来
GuideForChooseRoleViewComplete,                                     //<关卡历程界面完全显示出来
GuideForChooseRoleComplete,                                         //<选择关卡中选中小怪
GuideForHeroBagViewComplete,                                        //<英雄背包界面完全显示
GuideForHeroInfoViewComplete,                                       //<英雄属性界面完全显示
GuideForHeroUpStarViewComplete,
GuideForMainCompentViewComplete,                                    //<打开宝箱界面完全显示
GuideForMsgBoxViewComplete,                                         //<二次确认框完全显示
GuideForMsgBoxIconViewComplete,                                     //<一次弹出的大图标的弹窗完全显示
GuideForTaskViewComplete,                                           //<任务界面完全显示
GuideForArenaViewComplete,                                          //<竞技场界面完全显示
GuideForSharasojyuViewComplete,                                     //<萨沙洛佐界面完全显示
GuideForFeelRegionViewComplete,                                     //<英雄属性界面完全显示
GuideForStarLifeViewComplete,                                       //<命星晋级界面完全显示
GuideForTrialViewComplete,                                          //<养成界面完全说显示
GuideForClothTrialViewComplete,                                     //<圣衣试炼界面完全显示
GuideForClothActiveViewComplete,                                    //<圣衣激活界面完全显示
GuideForClothTrialDiffChooseViewComplete,                           //<圣衣试炼难度选择界面完全显示
GuideForClothViewComplete,                                          //<圣衣强化升级界面完全显示
GuideForClothOneKeyActiveViewComplete,                              //<圣衣一键激活界面完全显示
GuideForClothFightTipViewComplete,                                  //<圣衣升级提示界面完全显示
GuideForClothStrengthViewComplete,                                  //<圣衣强化界面完全显示
GuideForGuardAthenaViewComplete,                                    //<守护雅典娜抽取界面完全显示
GuideForGameOverViewComplete,                                       //<双倍领取界面完全显示
GuideForGameOverShowInfoComplete,                                   //<双倍领取界面卡片展示完全播放
GuideForRoleInfoUpgradeComplete,                                    //<升级界面完全播放
GuideForRoleJiNengComplete,                                         //<技能界面完全播放
GuideForHeroStageViewComplete,                                      //<获得英雄界面完全播放
/// <summary>
/// GuideSetMainCompentViewComplete lacks the For found in its neighbours, yet it is just the next
/// value in this run. Code that collects members by the GuideFor prefix would not find it.
/// </summary>
GuideSetMainCompentViewComplete,                                    //<开宝箱界面完全播放
GuideForMazeChooseLevelViewComplete,                                //<迷宫选择关卡界面完全播放
GuideForMazeFightViewComplete,                                      //<迷宫战斗界面完全播放
GuideForBattleViewComplete,                                         //<战斗完全播放
GuideForCompositeAndEquipmentViewComplete,                          //<装备界面完全播放
GuideForSociatyTeachViewComplete,                                   //<军团教学界面完全播放
GuideForFeelRegionEvohViewComplete,                                 //<英雄进阶界面完全播放
GuideForAchievementViewComplete,                                    //<成就界面完全播放
GuideForGuardAthenaChooseDiffViewComplete,                          //<守护雅典娜难度选择界面完全播放
GuideForFBChooseWidgetComplete,                                     //<多人选择界面完全播放
GuideForArtifactMainEntryViewComplete,                              //<神器入口界面完全播放
GuideForArenaPointsRewardViewComplete,                              //<竞技场排名奖励界面完全播放

//                                                    //<禁用按钮
GuideForDisableHeroBgScrollView,                                    //<禁用背包英雄列表
GuideForDisableChooseScrollView,                                    //<禁用开场界面英雄列表
GuideForDisableClothTrialDiffChooseScrollView,                      //<禁用圣衣试炼难度选择界面列表
GuideForDisableTrialFingerSwipe,                                    //<禁用圣衣试炼界面滑动
GuideForCloseLevelDesAndSweepView,                                  //<关闭介绍和扫荡界面
GuideForHideExitBattleBtn,                                          //<隐藏退出战斗按钮
GuideForConstraintShunUpgradeView,                                  //<单个属性引导
GuideForConstraintIkkiUpgradeView,                                  //<组合属性引导
GuideForChooseShun,                                                 //<单个属性引导-随便选
GuideForChooseIkki,                                                 //<组合属性引导-随便选
GuideForPlayCg,                                                     //<统一所有npc剧情
GuideForTaskOver,                                                   //<教程任务完成
GuideForTargetAwardView,                                            //<目标奖励
GuideForGetAwardOkView,                                             //<恭喜获得
GuideForMazeChooseLevelDisabelGrid,                                 //<迷你冰冻最右四格
/// <summary>
/// GuideForMazeChooseDiffDisabelGrid ends the guide members. FightTestViewShow, after the blank
/// line, is its value plus one.
/// </summary>
GuideForMazeChooseDiffDisabelGrid,                                  //<迷宫难度选择封锁

FightTestViewShow,
FightTestViewClose,

LoadingCommShow,
LoadingCommClose,

QuestionViewShow,
QuestionViewClose,

UpdateExchangeCommView,

ShareShow,
ShareClose,

TargetAwardViewShow,
TargetAwardViewClose,
TargetAwardRefresh,

FeteGodViewShow,
FeteGodViewClose,
FeteGodViewRefresh,

FeteTempleWidgetsShow,
FeteTempleWidgetsRefresh,

FeteStatuePendantWidgetsShow,
FeteStatuePendantWidgetsRefresh,

MainUIFightReresh,                                                  //<通知刷新MainUi战力
PandoraGetSoul,                                                     //<通知领取潘多拉之魂分享获得的魂

WishingWellShow,                                                    //<许愿神井打开
WishingWellTips,                                                    //<飘字
WishingWellColse,                                                   //<许愿神井关闭

EveryDayRechargeUpdate,//每日充值更新

LoginActivityShow,
LoginActivityClose,
LoginActivityRefaresh,
LoginActivityRedPoint,

GalaxyBattleShow,
GalaxyBattleClose,
GalaxyLoadingShow,
GalaxyLoadingClose,
GalaxyTeamOverShow,
GalaxyTeamOverClose,
TeamFightLoadingShow,
TeamFightLoadingClose,

GalaxyRankChange,//积分变更

KikiPrankShow,
KikiPrankClose,
KikiPrankOpenRefresh,

//溟星召唤界面
ArtifactMainEntryShow,                                              //<神器主入口界面显示
ArtifactMainEntryClose,                                             //<神器主入口界面关闭
ArtifactShow,                                                       //<神器界面显示
ArtifactClose,                                                      //<神器界面关闭
ArtifactDataChange,
// countdown store
CountdownStoreShow,                                                 // 商店页面 显示
CountdownStoreClose,                                                // 商店页面 关闭
CountdownStoreMoneyColor,
/// <summary>
/// GuildFightViewShow comes directly after CountdownStoreMoneyColor with no blank line. Layout
/// alone does not mark where one feature's members stop.
/// </summary>
GuildFightViewShow,                                                  //<公会战侧边界面
GuildFightViewClose,
GuildFightChatWidgetsShow,
GuildFightApplyShow,
GetGuildFightInfo,
GuildFightCityOccupy,
GuildFightNewChat,
GuildFightDeleteArmy,
AdamWarLevelUpSuccess,//亚当之力突破

OnceRechargeRefresh,

//21 -- 荣耀战场
HonourWarShow,                                                       //<荣耀战场
HonourWarClose,
HonourWarShowSiftingEmbattle,
HonourWarStageRefresh,                                               //<本天关卡改变
HonourWarBoxCounyRefresh,                                            //<抽胜场宝箱数改变
HonourWarNextDayRefresh,                                             //<下一天关卡改变
HonourWarPointRefresh,                                               // 当前积分改变
HonourWarRedPointRefresh,                                            // 当前关卡红点
HonourWarSetTimeOut,
HonourWarMainRedRefresh,                                             //主界面上优势仲裁膜拜备战三个按钮上的红点

//狂欢嘉年华
SuperCarnivalShow,
SuperCarnivalSuccess,                                              //<收集进度改变
SuperCarnivalClose,
SuperCarnivalUpdateTask,                                           //任务进度改变，刷新一下标题页上面的任务进度显示
SuperCarnivalMainUiShow,

//时空战场
ThreeWorldShow,
ThreeWorldClose,
TwSelectHero,
TwSelectRoleOk,
TwChangeMySelectRole,                                               //<用于刷新阵容预览
TwMatchStateIsOk,                                                     //<匹配完毕
TwGotoSelectRoleWidget,
TwSelectRoleSucess,//选角色成功
TwBattlePlayVoice,//播放语音

TwBattleViewShow,
TwBattleViewClose,
TwBattleOver,
TwOnEnterBattleSceneStart,
TwOnBeginBattleFightStart,
TwGiveUp,
TwUpdateMainViewMessage,

//启灵测评
FighterExamShow,
FightExFiveClockUpdate,
FightExFiveClock,
FightExDragUpdate,
FighterExamClose,

//镜魔宿
MagicMirrorShow,
MagicMirrorClose,
MagicMirrorDragStart,
MagicMirrorWarning,
/// <summary>
/// The digits in MagicMirror12Update are part of the name. Its value is MagicMirrorWarning plus
/// one.
/// </summary>
MagicMirror12Update,

//雪三仙界面
SnowmanShow,
SnowmanClose,
SnowmanTipsMessage,
SnowmanDevoteSuccess,
SnowmanChildUpdateParent,
SnowmanMainUiShow,

//2015周年雪三仙
AnniversarySnowmanShow,
AnniversarySnowmanClose,
AnniversarySnowmanTipsMessage,
AnniversarySnowmanDevoteSuccess,
AnniversarySnowmanChildUpdateParent,
/// <summary>
/// The anniversary snowman block mirrors the six Snowman members in the same order. Each
/// AnniversarySnowman member is therefore its Snowman counterpart plus six; for example, this one
/// is SnowmanMainUiShow plus six.
/// </summary>
AnniversarySnowmanMainUiShow,

//成就
AchieveViewShow,
AchieveViewClose,
AchievePveFightWin,                                                 //<duplicate胜利
AchieveAthenaPass,                                                 //通过雅典娜关卡
AchieveArenaWin,//竞技场胜利
AchieveGalaxyWin,//星魂战胜利
AchieveArenaMoreWin,//群雄并起胜利
AchieveBossKill,//boss战胜利
AchieveArtifactLv,//神器升级
AchieveFeteGod,//众神祭祀
AchieveRoleUpStar,//英雄晋升
AchieveStoleUpStar,
AchieveRoleAwaken,//英雄觉醒
AchieveGetRole,
AchieveComplete,//成就达成
TitleViewShow,                                                      //<称号界面显示
TitleViewClose,                                                     //<称号界面关闭
TitleChange,                                                        //<称号改变
AwardTitle,                                                         //<服务器通过成就返回

// FettersMatch
GalaxyRTPVPBattleShow,
GalaxyRTPVPBattleClose,

GalaxyRTPVPShow,
GalaxyRTPVPClose,
OnMatchOpponentSuccess,
OnEnterBattleSceneStart,
/// <summary>
/// OnEnterBattleSceneStart and OnBeginBattleFightStart are values distinct from
/// TwOnEnterBattleSceneStart and TwOnBeginBattleFightStart declared earlier, despite the shared
/// endings.
/// </summary>
OnBeginBattleFightStart,

GalaxyRTPVPOnExitMatch,

GalaxyRTPVPOpponentReady,
GalaxyRTPVPBattleNext,
GalaxyRTPVPBattleOver,
GalaxyRTPVPBattleOnEmoji,
GalaxyRTPVPBattleOnGiveUp,
GalaxyRTPVPInfoChange,

/////////////////////////////众神试炼相关的事件
GodTrialShow,										// 众神试炼界面显示
GodTrialClose,										// 众神试炼界面关闭
ReceiveGodTrialMessage,								// 接收聊天消息
ReceiveGodTrialMessageRefreshInterface,				// 接收聊天消息刷新界面
JoinGodTrialTeam,									// 加入组队
GodTrialMsgClick,									// 查看玩家信息
GodTrialKicked,										// 被踢出队伍
GodTrialKickedRefreshInterface,						// 被踢出队伍刷新界面
GodTrialFiveRefresh,								// 刷新是否可以开始战斗
GodTrialQuitTeam,									// 退出组队

UpdateMainUiBattleGroundRedPoint,

GodsAltarShow,//女神祭坛
GodsAltarClose,
GodsAltarUpSuccess,

//年货送礼
YearGiftShow,
YearGiftClose,
YearGiftReceiveMsg,
YearGiftReceiveArmyGift,
YearGiftDelArmyGift,
YearGiftReceiveBuddyGift,
YearGiftReceiveRollingTips,
YearGiftSendGiftSuc,
YearGiftGetInfo,
YearGiftRefreshEffect,
YearGiftRefreshAwardRed,
YearGiftRefreshActivity,

//年宝幸运购
ActLotteryCardsShow,
ActLotteryCardsClose,

KlotskiViewShow,
KlotskiViewClose,
/// <summary>
/// The four Klotski members below each have a blank line and a comment above them, yet they still
/// number on from KlotskiStepsChange without gaps; KlotskiAllStepsChange is this value plus four.
/// </summary>
KlotskiStepsChange,

// 游戏的胜利或失败
KlotskiGameOver,

//检查是否可以一键通关
KlotskiOneKeyPassTip,

//界面关闭
KlotskiOnCloes,

//服务器回传步骤
KlotskiAllStepsChange,

/// 组队

TeamServerWarShow,                                          //队际战界面打开
TeamServerWarClose,                                         //队际战界面关闭
TeamServerWarInviteWorldUpdate ,                            //邀请玩家更新
TeamServerWarStateChange,                                   //队际战状态变化
TeamServerWarBeInvite,                                      //被邀请
TeamServerWarCancelInvite,                                  //被邀请人拒绝
TeamServerWarUpdateMyTeam,                                 //刷新我的队伍
/// <summary>
/// ChatTeamWarRec is a separate value from ChatTeamRec in the chat block; only the names look
/// alike.
/// </summary>
ChatTeamWarRec,                                             //收到队际战排队信息
/// 组队

// 周年庆送礼
AnniversaryGiftShow,
AnniversaryGiftClose,
AnniversaryGiftReceiveMsg,
AnniversaryGiftReceiveArmyGift,
AnniversaryGiftDelArmyGift,
AnniversaryGiftReceiveBuddyGift,
AnniversaryGiftReceiveRollingTips,
AnniversaryGiftSendGiftSuc,
AnniversaryGiftGetInfo,
AnniversaryGiftRefreshEffect,
AnniversaryGiftRefreshModule,
AnniversaryGiftRefreshAwardRed,
/// <summary>
/// The AnniversaryGift run has 13 members against YearGift's 12, because
/// AnniversaryGiftRefreshModule is extra. Up to RefreshEffect the two runs share one offset;
/// RefreshAwardRed and RefreshActivity are one further apart.
/// </summary>
AnniversaryGiftRefreshActivity,

HappyRefresh,

// 扭蛋
HappyGashaponShow,
HappyGashaponClose,
HappyGashaponChange,
HappyGashaponGetInfo,

//system massege

MessageBoxDiamondShow,                                              //钻石兑换提示界面打开
MessageBoxDiamondClose,                                             //钻石兑换提示界面关闭

// HOF大厅
HOFViewShow,                                                         //大厅打开
HOFViewClose,                                                        //大厅关闭

// 特卖
TopicLotteryRefresh,
TopicLotteryGetInfo,
TopicLotteryViewShow,
TopicLotteryViewClose,
//降服心魔
SpinPartyViewShow,                                                  //<盘盘乐界面打开
SpinPartyViewClose,                                                 //<盘盘乐界面关闭
ScoreCoinChange,                                                    //<积分
SpinPartyRefresh,                                                   //<刷新盘盘乐界面
SpinPartyGetInfo,      

// 稀有物会                      
HappyBuyViewShow,
HappyBuyViewClose,
HappyBuyCoinChange,
HappyBuyRefresh,
HappyBuyGetInfo,
HappyBuyPush,
HappyBuyIntegralChange,

// 周年庆活动
AnniversaryShow,
AnniversaryClose,
AnniversaryExchangeUpdate,
AnniversaryMainRefresh,
AnniversaryMoodsKingShow,
AnniversaryMoodsKingClose,
AnniversaryMoodsKingMainRefresh,
AnniversaryMoodsKingThemeRefresh,

PlayerCallShow,
PlayerCallClose,
PlayerCallRefresh,

LapaViewShow,
LapaViewClose,
LapaRollingAdd,

GuardActived,//激活守护

//夺宝
RelicShow,//夺宝界面
RelicClose,
RelicMoneyUpdate,
RelicRedUpdate,
RelicBeLoot,
RelicRoomReset,
RelicExploreUpdate,
RelicBuy,
//巅峰对决
SummitPVPNetShow,//巅峰对决界面
/// <summary>
/// SummitPVPnetClose writes "net" in lower case while SummitPVPNetShow above uses "Net". Each must
/// be written as declared in any text lookup.
/// </summary>
SummitPVPnetClose,
SummitMoneyUpdate,
SummitMatchedOK,
SummitMatchedOver,
SummitBanRole,
SummitBanRoleOver,
SummitSelecteFightRole,
SummitSelecteFightRoleOver,
SummitPVPNetBattleReconnect,
/// <summary>
/// RoleEquipCardShow follows SummitPVPNetBattleReconnect with no blank line, and the wish-tree and
/// time-space members below continue the same unbroken numbering.
/// </summary>
RoleEquipCardShow,//装备宝箱打开
RoleEquipCardClose,//装备宝箱关闭
RoleEquipCoinChange,
WishTreeViewShow,                                                   //<许愿树打开
WishTreeViewClose,                                                  //<许愿树关闭
WishTreeRefresh,                                                    //<刷新许愿树界面
WishTreeGetInfo,
WishTreeRefreshMyWishData,
WishTreeUpdate,                                                    //<产生了新的愿望，需刷新界面
SpaceTimeBattleShow,//时空战场
SpaceTimeBattleClose,
SpaceTimeBattleTypeChage,//可以进行挑选英雄
RetrieverResourceShow,//资源回收
RetrieverResourceClose,
RetrieverResourceOver,//一系列操作成功后
//倒计时5分钟
RetrieverResourceTiming,
//远征召唤
ArmyTrialViewShow,//远征召唤
ArmyTrialViewClose,
ArmySummonBossReport,                                               // 疾风战报
ArmyOnSummonBoss,                                                   // 召唤疾风
ArmySummonGetAward,                                                 // 领取击破奖励
RefreshSummonTimes,                                                 // 刷新召唤次数
JumpToMainView,                                                     // 跳转到类型
/// <summary>
/// ArmyBossStatusChange is ArmyTrialViewShow plus seven, closing that block before the feast
/// members.
/// </summary>
ArmyBossStatusChange,

ArmyFeastViewShow,
ArmyFeastViewClose,
ArmyFeastViewRefresh,
ArmyFeastViewRefreshAward,
ArmyFeastViewFeastCall,
ArmyFeastViewFeastOver,
ArmyFeastViewAwardRefresh,

//水晶思域主界面
CrystalSignShow,
CrystalSignClose,
//战场
CrystalBattleShow,
CrystalBattleClose,

CsPlayerMove,                                                       //玩家移动
CsPlayerMoveAndCreate,                                              //玩家移动之后，需创建人物
CsUpdateTeam,                                                       //更改队伍
CsIntoBattle,                                                       //进入战场
CsBrightArea,                                                       //点亮区域
CsDelteEvent,                                                       //移除事件
CsAddEvent,                                                         //添加事件
CsOutBattle,                                                        //离开战场
CsEventArmy,                                                        //某方战场
CsChat,                                                             //聊天
CsDeleteMark,                                                       //删除山坳
CsAddMark,                                                          //添加山坳
CsAttacked,                                                         //队伍攻打
CsRefreshHp, 
CsUpdateState,                                                      //队伍状态变换
CsLoadMap,
CsSetProgress,

CsLoadMapOver,
CsSignOk,

CrystalTickesChange,//门票改变
CrystalOpenBuyFlyView,

CrystalBuyBuffSuccess,
CsNetDisconnect,
CsViewReShow,
/// <summary>
/// CsSnapCloseView ends the crystal block. The blank lines around CsLoadMapOver and
/// CrystalTickesChange leave its numbering unbroken.
/// </summary>
CsSnapCloseView,

LimitorceSummonViewShow,                                            //<限时召唤打开
LimitorceSummonViewClose,

GoldFlipViewShow,
GoldFlipViewClose,

//射箭游戏
ArcheryInitData,                                                    //初始化数据
ArcheryRefreshView,                                                 //刷新面板信息
ArcheryViewShow,                                                    //打开面板              
ArcheryViewClose,                                                   //关闭面板
ArcheryTipsShow,                                                    //打开提示面板
ArcheryRefreshRed,                                                  //刷新红点
ArcheryErrorShow,                                                   //提示报错
ArcheryActivityEnd,                                                 //提示活动结束，返回活动界面
DisposeArcheryObj,                                                  //回收箭矢目标对象


ArrowHitTarget,                                                     // 播放射击到靶子的动画
ArrowDestroy,                                                       // 删除箭头
ArcheryShoot,
ArcheryShootComplete,

ArcheryBuffInit,                                                    // 初始化buff脚本
ArcheryFireInit,                                                    // 初始化火焰脚本
ArcheryFireEnd,                                                     // 结束燃烧
ArcheryArrowCountChange,                                            // 箭矢阶段数

ArcheryBuffChangeDuration,                                          // 队伍内某人的buff时间变化

// 钓鱼
FishingViewShow,                                                    //钓鱼游戏打开
FishingViewClose,                                                   //钓鱼游戏关闭
FishingGetInfo,
FishingRefres,
/// <summary>
/// fishingIspoen starts with a lower-case letter but is an ordinary member. Its value is
/// FishingRefres plus one.
/// </summary>
fishingIspoen,

//沙卡技
SakaChangeCountRefresh,

FetterRoadViewShow,                                                 //神器之路界面显示
FetterRoadViewClose,                                                //神器之路界面关闭

JinJieRefreshView,
SetJinJieData,
ShowSweepView,
//活动 阿雷斯的进阶
AdvanceViewShow,//进阶界面显示
AdvanceViewClose,//进阶界面关闭
ShowSubSweep,
RefreshEquipFormation,//主界面装备扫荡按钮界面状态改变

//圣颂活动
LuckSummonViewShow,                                                 //圣颂活动界面显示
LuckSummonViewClose,                                                 //圣颂活动界面关闭
LuckViewUpShow,                                                 //圣颂活动界面升阶显示

ReportSuccess,//显示战斗战报

SaintStewardViewShow,                                               //<圣管家界面显示
SaintStewardViewClose,                                              //<圣管家界面关闭
SaintStewardTipsViewClose,                                          //<圣管家贵族行囊关闭

OpenPakageInfoView,                                                 //<购买之后打开精英贵族界面
BuyPakageSuccess,                                                   //<购买之后页面刷新

OnClickMsg,                                                         //<点击特定的获取途径名称
GetReward,                                                          //<领取对应的奖励
OnClickGetAllReward,                                                //<点击一键领取按钮

NewYearActsViewShow,//新春活动
NewYearActsViewClose,
NewYearSubActsRefresh,//刷新子活动
NewYearActsRed,//红点
JumpStoreViewShow,//跳转商店
OpenAchievement,

SaintiaActivityViewShow,//神话
SaintiaActivityViewClose,
SaintiaLotteryRollChange,
SaintiaActivityRedPointShow,
SaintiaLotteryShow,
SaintiaLotteryClose,

SaintiaCopyViewShow,
SaintiaCopyViewClose,
/// <summary>
/// As the last member, SaintiaCopyDiffShow holds the largest value in the enum. Members appended
/// after it get new numbers without shifting any existing one, while an insertion anywhere above
/// renumbers everything that follows. The trailing comma is allowed by C# and adds no member.
/// </summary>
SaintiaCopyDiffShow,



}
