using System;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;
using Lorbebex;

/// <summary>
/// All members are const, so their values are compiled into every place that reads them. A change
/// here only takes effect after the callers are rebuilt.
/// </summary>
public static class Def
{

    /// <summary>
    /// 重连到上一个服登录类型
    /// 0:新登录,       1:重连
    /// </summary>
    public const int RECONNECT_SERVER_LOGIN_TYPE = 1;//1:重连


    public const float SCREEN_W = 1280f;
        public const float SCREEN_H = 720f;
        /// <summary>
        /// 720 × 4 / 3 = 960. This is the height at a 4:3 aspect ratio with the same 720 base.
        /// </summary>
        public const float SCREEN_MAX_H = SCREEN_H * 4 / 3;//960

        /// <summary>
        /// This is seconds per frame at 30 fps, about 0.0333, not a frame count.
        /// </summary>
        public const float FRAME_RATE = 1f / 30f;
        public const float BATTLE_DELAY_START = 1;

        /// <summary>
        /// 1280 / 720 ≈ 1.778, the 16:9 aspect ratio used as the reference shape.
        /// </summary>
        public const float DEFAULT_SCREEN_RATE = SCREEN_W / SCREEN_H;

        public const string TAG_DEFAULT = "";//Untagged

        /// <summary>
        /// Each string must exist in the project's tag list. Unity reports an error when asked
        /// about a tag it does not know.
        /// </summary>
        public const string TAG_SCENE_FLOOR = "SceneFloor";
        public const string TAG_SCENE_WALL = "SceneWall";
        public const string TAG_EFFECT_CAMERA = "EffectCamera";
        public const string TAG_EFFECT_CAMERA_ROOT = "EffectCameraRoot";

        public const string TAG_ROLE = "Role";
        public const string TAG_MESSAGEBOX = "MessageBox";

        /// <summary>
        /// 重置竞技场挑战时间
        /// </summary>
        public const string ArenaResetChallengeTimeCostId = "3";

        /// <summary>
        /// 竞技场挑战次数cost id
        /// </summary>
        public const string ArenaChallengeTimesCostId = "2";

        /// <summary>
        /// 竞技场更换对手cost id
        /// </summary>
        public const string ArenaChangeOppoentCostId = "1";

        /// <summary>
        /// 竞技场扫荡开启条件ID
        /// </summary>
        public const string ArenaSweepOpenConditionId = "7";

        /// <summary>
        /// boss战挑战次数消耗id
        /// </summary>
        public const string BossFightChallengeTimeCostId = "4";

        /// <summary>
        /// boss战体力消耗Id
        /// </summary>
        public const string BossFightPhysicalValueCostId = "5";

        /// <summary>
        /// 体力购买上线ID
        /// </summary>
        public const string BuyPhysicalValueLimitId = "6";

        /// <summary>
        /// 体力购买 得到的物理点数
        /// </summary>
        public const string BuyPhysicalPointsId = "7";

        /// <summary>
        /// Boss战，战斗加速倍率获取
        /// </summary>
        public const string BossFightSceneId = "35300";


        /// <summary>
        /// The explicit numbers 1–12 keep each condition's value fixed if members are reordered.
        /// Compare against these numbers, not against declaration position.
        /// </summary>
        public enum ArtifactWinType
        {
            SurviveRole = 1,  //1出场存活≥X%
            RoleHpRate = 2,  //2出场英雄剩余血量≥X%
            BatterCount = 3,  //3战斗回合数<＝X
            PassTime = 4,  //4通关时间<＝X秒
            NotUsedKillSkill = 5,  //5全程禁用必杀技	
            NotUsedSuperSkill = 6,  //6全程禁用超杀技	
            RoleNotDeath = 7,  //7英雄没有死亡过
            DeadNumber = 8,  //8死亡英雄的数量<=N个
            TargetRoleHpRate = 9,  //9指定英雄的血量大于X%
            AliveSecond = 10, //10生存时间≥X秒
            UseSuperSkillCount = 11,  //11全程超杀技释放≥N次
            UseKillSkillCount = 12,   //12全程必杀技释放≥N次                                                
        }
        public enum AudioMusicType
        {
            MainScene, //主界面音乐
            BattleScene, //战斗中音乐
        }
        public enum AudioSoundType
        {
            UI, //界面声音
            Battle//战斗声音
        }

        /// <summary>
        /// end is 3, the number of real members before it. Loops that stop before end never touch
        /// it.
        /// </summary>
        public enum EXPType
        {
            Team,//团队EXP
            Player,//玩家EXP
            Army,//军团EXP
            end,
        }
        /// <summary>
        /// The numbers skip 9, 14 and 17–19, so a loop from None to the last small member would hit
        /// values with no name.
        /// </summary>
        public enum GoodsResType
        {
            None = 0,
            item = 1,
            role = 2,
            money = 3,
            rmb = 4,
            exp = 5,
            coinSociaty = 6,
            coinArena = 7,
            coinAthena = 8,
            starSoul = 10,
            pvePoint = 11,
            Ticket = 12,
            Other = 13,
            /// <summary>竞技场的纪念币</summary>
            CoinArenaMore = 15,
            /// <summary> 玩家VIP经验 </summary>
            vipExp = 16,
            /// <summary>普通祈星币
            /// </summary>
            zhaohuan = 3539,
            /// <summary>限时招募币
            /// </summary>
            Activity_Ticket = 20,

            /// <summary>银河大赛积分
            /// </summary>
            GalaxyCoin = 21,
            /// <summary>
            /// 普通排行奖励
            /// </summary>
            AwardTimes = 22,

            /// <summary>
            /// 荣誉战积分
            /// </summary>
            HonourWarCoin = 23,
            /// <summary>
            /// 骰子碰碰乐积分
            /// </summary>
            YarnDice = 24,

            /// <summary>
            /// 银河大赛Rt积分
            /// </summary>
            GalaxyRTPVP = 25,
            /// <summary>
            /// 三界积分
            /// </summary>
            ThreeWorld = 26,
            /// <summary>
            /// 跨服战积分
            /// </summary>
            TeamServerWar = 27,
            /// <summary>
            /// 遗迹积分
            /// </summary>
            Relic = 28,
            /// <summary>
            /// 遗迹挑战次数
            /// </summary>
            RelicExploreCount = 29,

            /// <summary>
            /// 巅峰赛积分
            /// </summary>
            Summit = 30,
            /// <summary>
            /// 快乐之神积分
            /// </summary>
            HappyGashapon = 31,
            /// <summary>
            /// 我要上巅峰积分
            /// </summary>
            SummitSignUp = 32,
            /// <summary>
            /// 牌力
            /// </summary>
            ForceCard = 33,
            /// <summary>
            /// 符石
            /// </summary>
            Runestone = 34,

            /// <summary>
            /// These values are far outside the 0–34 run above, and zhaohuan = 3539 sits in the
            /// middle of the list. Enum.GetValues returns members sorted by value, not in
            /// declaration order, and casting an int with no member here gives an unnamed value
            /// rather than None.
            /// </summary>
            Spar = 3769,
            CardCoin = 3892,
            ScoreCoin = 3500,
            BuyCoin = 3501,
            CrystalFlyTicket = 3502,
            Refnish = 9,
            Plunder = 14,
            DeamondSandCoin = 17,
            ReinforcementCurrency = 18,
            OrganizePower = 19,
            EndlessTower = 35,
            GolemOil = 36,
        }
        public enum AwardType { prop = 1, card = 2, money = 3, rmb = 4, exp = 5, socialCoin = 6, arena = 7, athena = 8, starSoul = 10, vipExp = 16, zawu = 33, ScoreCoin = 3500, BuyCoin = 3501 }
        public enum GoodsType { ITEM = 1, GOLD = 3, RMB = 4 }
        public enum PROPERTY_AWARD { KEY = 0, NUM = 2 }
        public enum ArtifactPos { near = 1, middle = 2, far = 3, all = 4 }
        public enum ArtifactType { physics = 1, magic = 2, all = 3 }
        public enum HeroEquipType { None = 0, OneKyeEquip = 1, Compose = 4 }
        public enum eCampType { ATK = 0, DEF = 1 }
        /// <summary>
        /// Each value must equal the layer index set in the Unity project. Unity allows layers
        /// 0–31, and a mask for one layer is 1 &lt;&lt; (int)layer, e.g. role = 10 gives 1024.
        /// </summary>
        public enum LAYER
        {
            Default = 0,
            NGUI = 8,
            death = 9,
            role = 10,
            backGround = 11,
            renderTex = 12,
            skillEffect = 13,
            superSkillEffect = 14,
            hide = 15,
            Pve = 16,
        }
        public enum PositionType
        {
            Left = 0,		   //左侧头像
            Center = 1,		   //中间头像
            Right = 2,		   //右侧头像
            other = 3,
        }

        public enum SrcType
        {
            NON = 0,
            PVE = 1,//	剩余的所有PvE来源，ProtoType内没有指定服务器地址签名的
            PVP_DEFEND = 2,//	PvP防守
            PVP_ATTACK = 3,//	PvP攻击
            PVE_NECESSARY_IN_BATTLE = 4,//	必须走http的PvE，一般就是翻牌抽奖之类的数据，抽奖券放在战斗当中对应的，必须等待服务器返回pve者之前把签名发过来的（翻开之前必须拿到签名）
            LOCK_IN_BATTLE = 5,//	剩余的所有必须等待pve返回签名者
            CLOTHTRIAL = 6,
            SHARASOJYU_FIGHT = 7,
            SHARASOJYU_GARRISON = 8,
            MAZE = 9,
            CLOTHFIGHT = 10,
            MUITIARENA = 11,
            BOSS = 12,
            /// <summary>
            /// From here on the values are implicit and count up from BOSS = 12: ARMYBOSS is 13,
            /// ACT_FB 15, Relic 22, SaintiaCopy 28. Inserting a member anywhere above the end
            /// shifts every later number.
            /// </summary>
            ARMYBOSS,
            ARTIFACT_FIGHT,
            ACT_FB,
            HONOUR_WAR,// 荣誉战
            MISSYARN,//碰碰乐
            HADESINVASION,
            EM_FUBEN,
            ClimbTower,//爬塔
            FriendPVP,
            Relic,//遗迹
            SpaceTimeBattle,//时空战场
            ChiefsCome,             //群雄逐鹿
            ArmyTrialLevel,
            ArmySummonBoss,
            FetterRoad,
            SaintiaCopy,
        }
        public enum eBuyCountType
        {
            None,
            /// <summary> "沙罗佳柔" 点击多少次增加一次刷新次数 </summary>
            SHARASOJYU_REFRESHCOUNT,
            /// <summary> "沙罗佳柔" 点击多少次刷新一次 </summary>
            SHARASOJYU_LOOTCOUNT,

        }


        /// <summary>
        /// Null is -1, so default(eChooseTeam) and an unset field are TeamOne (0), not Null.
        /// </summary>
        public enum eChooseTeam
        {
            Null = -1,
            TeamOne = 0,
            TeamTwo = 1,
            TeamThree = 2,
        }

        public enum eChooseType
        {
            Guard = 0,    // 可上阵 
            Battle = 1,      //上阵 
            GuildFight = 2,      //上阵 
        }

        /// <summary>
        /// 任务完成筛选
        /// </summary>
        public enum eFeteType
        {
            None,

            /// <summary> 近 </summary>
            Near,
            /// <summary> 中 </summary>
            Middle,
            /// <summary> 远 </summary>
            Far,

            /// <summary> 物理 </summary>
            Physics,
            /// <summary> 魔法 </summary>
            Magic,

            /// <summary> 全部 </summary>
            All
        }

        /// <summary>
        /// 沙罗佳柔战斗类型
        /// </summary>
        public enum eFightType
        {
            SharasojyuLootFight = 0,           //沙罗佳柔掠夺战斗
            SharasojyuRevengeLootFight = 1,    //沙罗佳柔报复战斗
            SharasojyuRewardLootFight = 2,     //沙罗佳柔悬赏战斗
        }

        public enum eLoadTeamFightType
        {
            GalaxyBattle = 0,                   //银河大赛
            HounourWar = 1,                     //荣誉战斗 
            GalaxyRTPVP = 2,                    //银河RT对战
            ThreeWorldPVP = 3,                  //三界对战
            TeamServerWarGroupFight = 4,        //跨服战小组赛组队对战
            SummitPVPNetMulti = 5,              //巅峰1v1对战
            SpaceTimeBattleF = 6,               //时空战场战斗
        }

        public enum eOutLineType
        {
            Level = 0,
            Lottery = 1,
            Login = 2,
            end = 3,
        }

        /// <summary>
        /// There is no 0 member, so an unset field holds an unnamed value. GalaxyRTPVP = 2 and
        /// ThreeWorldPVP = 3 match eLoadTeamFightType only by coincidence of numbers, since the two
        /// enums are separate types.
        /// </summary>
        public enum ePVPCenterServerLoginType
        {
            GalaxyRTPVP = 2,                       //银河RT对战
            ThreeWorldPVP = 3,                     //三界对战
            GuildDefinitely = 4,                   //公会活动
            ServerWar = 5,                         //跨服战
            Relic = 8,                             // 遗迹大战
            Summit = 9,                             //巅峰赛
            CrystaBattle=14,                       //水晶风暴
        }

        /// <summary>
        /// end is 16, one past All = 15. With members contiguous from 0, end is the member count
        /// and can size arrays indexed by this enum.
        /// </summary>
        public enum ePropType
        {
            Microcosm = 0,      //微观加点
            Stole = 1,          //星魂
            Skill = 2,          //技能
            Star = 3,           //星级
            Stage = 4,          //进阶培养
            Equipment = 5,      //装备
            Fetter = 6,         //羁绊
            FeteGod = 7,        //神格
            Artifact = 8,       //神器
            Liking = 9,         //好感外星人
            AdamWar = 10,       //亚当之樽
            Talent = 11,        //天赋
            Title = 12,         //称号
            Gods = 13,         //领域
            GodsClear = 14,      //清空领域
            All = 15,           //全战力
            end = 16,
        }

        public enum eSceneChildType
        {
            small = 0,
            large = 1,
            boss = 2,
            none = -1,
        }
        ///<summary>
        /// 关卡条件类型
        /// 0:空，  1:通关获得， 2:通过指定回合获得 3：存活英雄个数OR 4:存活英雄个数AND， 5：存活小怪成功OR，
        /// 6：存活小怪失败OR， 7：存活小怪成功AND， 8：存活小怪失败AND， 9：必杀技比情况，
        /// 10：只用小S，  11：In SaintiaCopy 换成 雷XSaintiaCopy在回合数内用的是R小S
        ///</summary>
        public enum eSceneStarGainType
        {
            /// <summary>
            /// No member has the value 0, so default(eSceneStarGainType) has no name. Only 1–9
            /// exist even though the summary lists more kinds.
            /// </summary>
            typeOne = 1,
            typeTwo = 2,
            typeThree = 3,
            typeFour = 4,
            typeFive = 5,
            typeSix = 6,
            typeSeven = 7,
            typeEight = 8,
            typeNine = 9,
        }

        /// <summary>
        /// Values are explicit and skip 2, 14 and 43. Adding members never renumbers existing ones,
        /// so numbers stored or sent elsewhere stay valid.
        /// </summary>
        public enum eSceneType
        {
            None = 0,
            PVE = 1,
            GuardAthena = 3,
            PVP = 4,
            Stroy = 5,
            SHARASOJYU = 6,
            BOSSFIGHT = 7,  //BOSS战
            JIBAN = 8,
            CLOTHTRIAL = 9,    //时装试炼
            GUIDE = 10,
            CLOTHFIGHT = 11,   //时装战场
            MAZE = 12,
            ArenaMore = 13,    //竞技场
            ARMYBOSS = 15,    //一血限定公会boss战
            Galaxy = 16,     // 银河大赛
            GuildFight = 17,// 公会战
            ARTIFACT_FIGHT = 18, //神器试炼 关卡
            ACT_FB = 19,   //限时活动关卡
            HonourWar_Sifting = 20,//荣誉战-筛选赛
            HonourWar_Finals = 21,//荣誉战-决赛
            OceanColumns = 22,  //水晶微积分
            GalaxyRTPVP = 23,   //实时银河PVP
            MissYarn = 24,      //碰碰乐
            ThreeWorldPVP = 25, //三界对战
            GuildDefinitely = 26,   //公会活动
            GodTrial = 27,          //神格试炼
            FighterEx = 28,         //斗士试炼
            HadesInvasion = 29,     //地狱入侵
            EmFuBen = 30,           //琵琶碰
            ServerWar = 31,        //跨服战
            ARCGame = 32,           //异次元游戏
            QualificationUp = 33,   //升级材料副本
            TeamServerWarGroup = 34,     //跨服战小组赛
            TeamServerWarFinal = 35,     //跨服战决赛
            ClimbTower = 36,//爬塔
            Relic = 37,//遗迹决战
            RelicExplore = 38,//遗迹进入减员限时
            SummitPVPNetSolo = 39,//巅峰赛个人赛
            SummitPVPNetMult = 40,//巅峰团队赛
            SpaceTimeBattle = 41,//时空战场
            SpaceTimeBattle2 = 42,//时空战场极地战场
            ArmyTrialLevel = 44,    //军团试炼
            ArmySummonBoss = 45,    //军团召唤
            CrystalBattle = 46,    //水晶战场
            FetterRoad = 47,    //羁绊试炼
            SaintiaCopy = 48,      //圣夏副本
        }
    }
/// <summary>
/// Role constants are const like those in Def and are compiled into their callers.
/// </summary>
public static class DefRole
{
    public const int MAX_EQUIPS = 8;//默认为6，1W王后面要加两个，一个星魂，一个神格

    public const string ANIM_IDLE = "idle";
    public const string ANIM_RUN = "run";
    public const string ANIM_HURT = "hurt";
    public const string ANIM_SKILL = "skill_";//skill_1 skill_2...   BattleSystemAction_1 BattleSystemAction_3
    public const string ANIM_BATTLE_SYSTEM_ACTION = "BattleSystemAction_";     //BattleSystemAction_1 BattleSystemAction_2...   skill_1 skill_3
    public const string ANIM_HAPPY = "happy";
    public const string ANIM_JUMP = "jump";
    public const string ANIM_DROP = "drop";
    public const string ANIM_DEATH = "death";
    public const string ANIM_FAST_FRONT_RUN = "fastFrontRun";
    public const string ANIM_FAST_BACK_RUN = "fastBackRun";
    public const string ANIM_OTHER = "other_";//other_1  other_2   other_3...

    public const int MAX_XP = 1000;
    public const float FAST_MOVE_FORWARD = 1.2f;//正向快跑的倍速
    public const float FAST_MOVE_BACK = 1.2f;//回退跑的倍速         1.01倍速回退时需要绕过角色旁边的怪
    public const float Z_SPACING = 5f;

    public const int HURT_LEAST = 1;

    public const float POS_MAX_Y = 7f;

    /// <summary>
    /// These names must match the shader's property names exactly, including case and the leading
    /// underscore. "_Color" is the conventional Unity main colour property.
    /// </summary>
    public const string SHADER_NAME_LIGHT = "_light";
    public const string SHADER_NAME_NOISE = "_noise";
    public const string SHADER_NAME_COLOR = "_Color";

    public enum eAttackMode
    {
        Free = 0,
        Boss = 1,
        General = 2,
        Building = 3,//甘道夫是双防关系，也因为此类型出现
    }

    public enum eRoleAtkType
    {
        Physical = 1,//物理
        Magic = 2,//魔法
    }
    public enum eRoleGodType
    {
        None = 0,   //空
        Super = 1,  //神格
        SuperPhysical = 2,  //物理神格
        SuperMagic = 3, //法术神格
        NoHurtAction = 4,   //天主副本
        Debuff = 5, //特殊减益神格,周皇专用
    }

    /// <summary>
    /// 位置类型
    /// 1.近1--Near  1
    /// 2.中2--middle 11
    /// 3.远3--far 21
    /// </summary>
    public enum eRolePosType
    {
        Near = 1,
        Middle = 2,
        Far = 3,
    }

   

    /// <summary>
    /// No member is 0, so an unset eRoleSexType holds an unnamed value.
    /// </summary>
    public enum eRoleSexType
    {
        Boy = 1,
        Gril = 2,
        NoNoNoNo = 3,
    }

    public enum eRoleUnitType
    {
        HeroRole = 1,//本方英雄
        Enemy = 2,//敌方英雄
        Building = 3,//建筑
        BOSS = 4,
    }
}
public delegate void DeleFun_Int(int t);
    public enum EquipFromType
    {
        Compse = 0,
        Equip = 1,
        From=2,
        CompseGs = 3,
        CompseGsFrom = 4,
    }

    public enum EverydayActId
    {
        Blessing = 1001,//微信祝福匹配码
        CDKEY = 1002,//官方兑换码ckey
        Foundation = 1003,//应用宝内测福利兑换码
        MonthCard=1004//月卡签到
    }

    public enum ExchangeType
    {
        normal = 0,
        super = 1,
    }
    //购买消费类型
    public enum Expense
    {
        gold = 0,//金币支付
    }

   
/// <summary>
/// Server reply strings are compared with ordinal, case-sensitive equality by ==, so each constant
/// must match the reply exactly.
/// </summary>
public static class FeedbackCmd
{
    /// <summary>
    /// "r_ok" and "ok" are different replies. A check for one does not accept the other.
    /// </summary>
    public const string CMD_R_OK = "r_ok";
    public const string OK = "ok";
    public const string CONDITIONS_LIMIT = "conditions_limit";
    public const string OPERATION_ERROR = "operation_error";
    public const string TIMES_NOT_ENOUGH = "times_not_enough";
    public const string INPUT_ERROR = "input_err";
    public const string UID_ERROR = "uid_error";
    public const string NO_USER = "no_user"; //跨服用到。。

    public const string NOT_PART_SID = "not_part_sid"; //不在同学服
    public const string TIME_ERR = "time_err";//时间不对

    public const string NO_NORMAL = "no_normal";//不正常
    /// <summary>
    /// "web_timeout" and "time_out_web_error" are separate codes for a timeout. A handler for one
    /// does not catch the other.
    /// </summary>
    public const string WEB_TIMEOUT = "web_timeout";//web请求超时
    /// <summary>
    /// Unlike the others, this code is mixed case. "versionerror" would not match.
    /// </summary>
    public const string VERSIONERROR = "VersionError";//协议版本不匹配
    public const string FORMAT_WEB_ERROR = "format_web_error"; //web请求数据格式问题
    public const string TIME_OUT_WEB_ERROR = "time_out_web_error";//web请求超时
}
    /// <summary>
    /// This is a struct, so an unset instance has cfg and mItemOnClick null, stage and star 0, and
    /// size 0. Copies do not share later field changes.
    /// </summary>
    public struct FeelItemInfo
    {
        public FeelRegionConfig cfg;        //数据
        public int stage;                   //阶数
        public int star;                    //星级
        public string lv;                   //等级
        public float size;                  //背景大小
        public bool openStarAnim;           //开启飘字动画
        public CallBack<FeelRegionData, FeelItem> mItemOnClick; //事件
        public bool hideStage;              //关闭阶数显示
    }

    public enum FighterExType
{
    type1 = 1,  //:  '当前血量(对应策划表格填写：体)',
    type2 = 2,  //:  '法术攻击力(对应策划表格填写：法)',
    type3 = 3,  //:  '物理攻击力(对应策划表格填写：物)',
    type4 = 4,  //:  '法术防御强度(对应策划表格填写：魔)',
    type5 = 5,  //:  '物理防御强度(对应策划表格填写：甲)',
    type6 = 6,  //:  '命中率(对应策划表格填写：命)',
    type7 = 7,  //:  '闪避率(对应策划表格填写：闪)',
    type8 = 8,  //:  '暴击率(对应策划表格填写：暴)',
    type9 = 9,  //:  '行动力(对应策划表格填写：速)',
}

    public enum FishingPort
{
    fishing_0, //渔场
    fishing_1,//渔场
    fishing_2,//渔场
    fishing_3,//渔场
}
    /// <summary>
    /// 钓鱼的状态 0失败 1成功
    /// </summary>
    public enum FishingState
{
    /// <summary>
    /// sccess is declared first but the values are explicit, so default(FishingState) is faild (0).
    /// </summary>
    sccess = 1,//成功
    faild = 0, //失败
}

    public enum GDLimitState
{
    notOpen,
    ok,
    limit,
}

    public enum GDState
    {
        none,
        wait,
        getData,
        oneMatch,
        oneFight,
        twoMatch,
        twoFight,
        end,
    }

    /// <summary>
    ///  聊天类型
    /// </summary>
    public enum GFChatType
    {
        BattlefieldReport,
        Battleground,
        Guild,
    }

    /// <summary>
    ///  战报类型: a war report's kind, as the war's logs number it (GFChatConfig id)
    /// </summary>
    public enum GFReportType
    {
        Capture,
        BattlefieldReport,
        BufferCapture,
    }


    public enum GFLineupType
    {
        saintWarrior = 1, //圣殿勇士
        oceanWarrior = 2,//深海战士
        hadesWarrior = 3,//地狱战士
        constellation_4 = 4,
    }

    /// <summary>
    /// none is -1, so a fresh field or default(GFStateType) reads as apply (0), not none.
    /// </summary>
    public enum GFStateType
    {
        none = -1,
        apply = 0,    //申请阶段
        matching = 1,//匹配阶段
        prepare = 2, //备战阶段
        makeWar = 3, //战争开始
        clearing = 4,	//	清算阶段
    }

    public enum GMFunEnum
    {
        arena_some,             ///竞技场至尊排位
        achieves,               ///成就
        activity,               ///活动
        execute,                ///特权
        maze,                   ///迷宫
        arena,                  ///竞技场
        gift,                   ///神之礼物
        month_card,             ///月卡
        awaken,                 ///觉醒
        adam_war,               ///至尊戒指
        artifact,               ///神器
        sns,                    ///关系
        single_cross_pvp,       ///跨服1v1
        force_card,             ///牌力
        divine_test,             ///神格试炼
        fighter_trial,          ///斗士试炼
        hades_invasion,         ///地狱入侵
    }


    /// <summary>
    /// Being a struct, open defaults to false and the strings and baseData to null until filled.
    /// </summary>
    public struct GMFunInfo
    {
        public string gmKey;//GMfunction表格的index
        public string moduleName;//模块名字
        public string closeMsg;//正在开发中
        public bool open;//是否开启
        public GMFunConfig baseData;//基础数据数据
    }

/// <summary>
/// realRank and weekRank are 0 and 1 here but 12 and 13 in Rank. Pass values between the two only
/// by name, never by casting the number.
/// </summary>
public enum GalaxyRankAwardType
    {
        realRank = 0,
        weekRank = 1,
    }
    public struct GalaxyTeamRole
    {
        public string id;
        public string icon;
        public string level;
        public int stage;
        public int star;
    }
 public enum GameStoryItemType
{
    /// <summary> 1、场景事件 </summary>
    StoryScene = 1,
    /// <summary> 2、角色事件 </summary>
    StoryRole = 2,
    /// <summary> 3、摄影机事件 </summary>
    StoryCamera = 3,
    /// <summary> 4、特效事件 </summary>
    StoryEffect = 4,
    /// <summary> 5、声音事件 </summary>
    StoryAudio = 5,
    /// <summary> 6、聊天事件 </summary>
    StoryChat = 6,
    /// <summary> 7、动作事件 </summary>
    StoryAnimation = 7,
    /// <summary> 8、操作事件 </summary>
    StoryInteraction = 8,
}

    /// <summary>
    /// 奖励类型枚举
    /// </summary>
    public enum GetWayItemType
    {
        stone,//招募
        item,//道具
        stoneStar,//星魂
    }

    /// <summary>
    /// This shares its (int, object[]) shape with MessageBoxCallback, RisesStarCallBack and
    /// RoleInfoEquipmentCallBack. They are still distinct delegate types, and one cannot be
    /// assigned to another without wrapping.
    /// </summary>
    public delegate void GetWayInfoCallback(int type, object[] args);

    public struct GiftSkillInfo
    {
        public string Sid;
        public string Name;
        public string Lv;
        public string Desc;
    }

    /// <summary>
    /// 额外抽取消耗抵扣类型
    /// </summary>
    public enum GiftType
    {
        SystemGift = 0,//系统神之礼物
        ArmyGift = 1,//军团神之礼物
        BuddyGift = 2,//灵契神之礼物        //就放到这里吧，放这里反正是不会冲突了
    }
    public enum GoldFeaturesType
    {
        normal=0,//一次
        add=1,//加一次
        multi=2,//多次
    }

    /// <summary>
    /// 进入护教之战传递的参数
    /// </summary>
    public struct GuardAthenaParam
    {
        public string Method;
        public GameOverData OverData;
    }

    public enum GuideEnum
    {
        LotteryView,
        MainView,
        LotteryBtn,
        SummonUpGetRole,
        Level,
        ChapterAward,
        LevelDesc,
        ChooseRoleView,
        ChooseRoleComplete,
        ChooseRole,
        HeroBagView,
        HeroStageView,
        HeroInfoView,
        HeroUpStarView,
        HeroInfoUpgrade,
        HeroInfoJiNengShow,
        MainCompentView,
        MsgBoxView,
        MsgBoxIconView,
        TaskView,
        ArenaView,
        SharasojyuView,
        FeelRegionView,
        StarLifeView,
        TrialView,
        ClothTrialView,
        ClothActiveView,
        TrialDiffChooseView,
        ClothView,
        ClothOneKeyActiveView,
        ClothFightTipView,
        ClothStrengthView,
        GuardAthenaView,
        GameOverView,
        GameOverViewShowInfo,
        GetTaskAwardView,
        LotteryRewardHeroView,
        BattleView,
        TaskAwardGet,
        ShowHero, 
        MessageBox,
        EquipeAllComplete,
        HeroBagClose,
        UpStarView,
        TaskAwardShow,
        HeroRoleInfoComplete,
        JoinSociatyCiew,
        StoreView,
        SociatyTeachView,
        PVPGameOverView,
        GuardAthenaGameOverView,
        ArenaPointsReward,
        ShowItemView,
        GameOver,
        MazeMonsterFight,
        GoddessGiftView,
        TargetAward,
        GetItemView,
        MicrocosmView,
        TargetAwardView,
        GetAwardOkView,
        MazeChooseLevelView,
        MazeFightView,
        ArenaPointsRewardView,
        CompositeAndEquipmentView,
        FeelRegionEvo,
        AchievementView,
        GuardAthenaChooseDiffView,
        GetSelectRewardsView,
        FBChooseWidget,
        ArtifactMainEntryView,
    }


    public enum HelperType
    {
        DayTask = 1,
        UpgradeStar = 2,
        MakeStoleUnit = 3,
        FeelBaofa = 4,
        EquipProp = 5,
        UpLevel = 6,
        StarLifeIllume = 7,
        SharasojyuGet = 8,
        ChaperBox = 9,
        SharasojyuHasIdle = 10,
        StolePartsStrengthen = 11,
        StolePartsAdvanced = 12,
        HeroSkillUp = 13,
        ClothTrilTimes = 14,
        MazeTimes = 15,
        GuardAthena = 16,
        BossFight = 17,
        TaskGrow = 18,
        Lottery = 19,
        StoleStarUp = 20,
        HeroAdvanced = 21,
        FeelQianghua = 22,
        FeelUpStage = 23,
        StolePartsStarUp = 24
    }
    public struct HeroTipsInfo
    {
        public bool IsRole;
        public string Id;
        public RoleConfig RoleCfg;
        public int RoleStar;
    }

    public enum HonourRankType
    {
        AllPointRank = 1,//个人总积分
        TodayPointRank = 2,//今日个人积分排名
        LastPointRank = 3,//昨日个人积分排名
        WJRankKing = 4,//王者菱位！
    }

    public enum HonourWarStage
    {
        None,
        Enroll,
        Sifting,
        /// <summary>
        /// The finals stages run 3 through 8 in bracket order, from 64→32 down to 2→1. A range test
        /// over them relies on that order staying contiguous.
        /// </summary>
        Finals64To32,
        Finals32To16,
        Finals16To8,
        Finals8To4,
        Finals4To2,
        Finals2To1,

        Rest,
        SpaceOfSiftAndFinals,                                   //筛选赛和决赛之间的时间间隔 （int）
        ShowOverlard,                                           //展示昨天的王者和阵容
    }

    /// <summary>
    /// supportType is a plain int, so no enum restricts its range.
    /// </summary>
    public struct HonourWarSupportRecord
    {
        public string targetUid;
        public int supportType;
    }

    /// <summary>
    /// 标识一个Activity拥有提示信息
    /// </summary>
    public interface IActivityItem
    {
        void initData(params object[] args);
        void onRefresh();
    }
    /// <summary>
    /// 对象池重用接口
    /// </summary>
    interface ICacheable
    {
        int MaxCacheCount { get; }
        void Reset();
    }
    /// <summary>
    /// 通知显示接口
    /// </summary>
    public interface IIconTips
    {
        int GetIconShowTips(params object[] args);
        bool IsVisible();
    }
    /// <summary>
    /// An implementer reports the reward kind through goodsResType. Values outside the named
    /// GoodsResType members can still arrive through a cast.
    /// </summary>
    public interface IRewardData
    {
        void Analyze(ErlType data);
        void AddRewardToUser();
        int RewardAmount { get; }
        string GoodResID { get; }
        string GoodResUID { get; }
        bool IsHeroChange { get; }
        Def.GoodsResType goodsResType { get; }
    }

    /// <summary>
    /// IRoleTitleSceneObj 角色字 接口
    /// </summary>
    public interface IRoleTitleSceneObj
    {
        double[] PointOffsetHead { get; }
        Transform Transf { get; }
    }

    //图纸锻造接口
    public interface ISynthesis
    {
        bool isCanSysthesis();
    }
    /// <summary>
    /// Tips input interface
    /// </summary>
    public interface IToolTips
    {
        void SetData(object data);
        /// <summary>
        /// Lowercase gameObject and transform match Component's own properties, so a MonoBehaviour
        /// implementing this interface satisfies them without extra code.
        /// </summary>
        GameObject gameObject { get; }
        Transform transform { get; }
        Def.GoodsResType goodsResType { set; }
    }
    public struct IgnoreBattleViewRemoveEventInfo
    {
        public GameEvent Target;
        /// <summary>
        /// Typed as System.Enum so a value from any enum can be stored. Each value is boxed, and
        /// equality must compare both type and value.
        /// </summary>
        public Enum EventName;
        public GameEventHandler Handler;
    }

    public enum ItemChildType
    {
        /// <summary>
        /// 装备
        /// </summary>
        RoleEquipItem = 1,
        /// <summary>
        /// 装备碎片
        /// </summary>
        equipChip = 2,
        saintStone = 3,
        ExpLiquid = 4,
        sellTool = 5,
        physicalLiquid = 6,
        TreasureBox = 7,
        /// <summary>
        /// 强化矿石
        /// </summary>
        StrengthenMat = 8,
        /// <summary>
        /// 制作图纸
        /// </summary>
        ProduceMat = 9,
        /// <summary>
        /// 激活材料
        /// </summary>
        ActivateMat = 10,
        /// <summary>
        /// 星魂碎片
        /// </summary>
        stoleChip = 11,
        /// <summary>
        /// 通用碎片
        /// </summary>
        UniversalChip = 12,
        BoxOfLevel = 13,
        ItemDebris = 14, //道具碎片
        /// <summary>
        /// Implicit after ItemDebris = 14, so BoxSelectTool is 15, AptitudeChip 16 and
        /// GuardArtifice 17.
        /// </summary>
        BoxSelectTool,
        AptitudeChip,//天资碎片
        GuardArtifice,//神器
    }
    public enum ItemShowType
    {
        All,//全部
        Equip,//装备
        Chips,//碎片
        SoulStone,//碎片
        Stuff,//材料
        Consume,//消耗
        end,
    }
    /// <summary>
    /// ItemType shares the names All, Equip, Stuff and Consume with ItemShowType, but Stuff is 2
    /// here and 4 there. Casting one enum to the other through int mixes them up.
    /// </summary>
    public enum ItemType
    {
        All,//0 全部
        Equip,//1 装备
        Stuff,//2 材料
        Consume,//3 消耗
        StoleConsume,//4 消耗
    }

    public enum JoinSociatyNetType
    {
        GET_SOCIATY_INFO,//已加入公会的信息
        CREATE_SOCIATY,//创建公会
        APPLY_JOIN_SOCIATY,//申请加入公会
        CANCEL_APPLY_SOCIATY,//取消加入申请            （消息格式：Ok/no_apply            ok 表示已取消，no_apply表示不存在 ）
        GET_ALL_APPLY_INFO,//申请列表
        FIND_SOCIATY, //查找
    }

    public enum KlotskiCtrlType
    {
        move,
        win,
        buy_win,
    }

    public enum KlotskiDirType
    {
        none,
        horizontal,
        vertically,
    }

    public enum KlotskiPosType
    {
        none,
        target,
        other,
    }

    /// <summary>
    /// 积分宝箱数据
    /// </summary>
    public struct LapaPointAwardData
    {
        /// <summary>
        /// 宝箱id
        /// </summary>
        public string id;
        /// <summary>
        /// 积分
        /// </summary>
        public int point;
        /// <summary>
        /// 奖励列表
        /// </summary>
        public List<AwardData> award;
    }

    public enum LevelAnimBack
    {
        Second_Back = 21,
        Third_Back = 32,
        Four_Back = 43,
        Five_Back = 54,
    }

    /// <summary>
    /// Each member's number equals its value, Type1 = 1 through Type25 = 25, with no 0 member.
    /// </summary>
    public enum LevelPassType
    {
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
        Type7 = 7,
        Type8 = 8,
        Type9 = 9,
        Type10 = 10,
        Type11 = 11,
        Type12 = 12,
        Type13 = 13,
        Type14 = 14,
        Type15 = 15,
        Type16 = 16,
        Type17 = 17,
        Type18 = 18,
        Type19 = 19,
        Type20 = 20,
        Type21 = 21,
        Type22 = 22,
        Type23 = 23,
        Type24 = 24,
        Type25 = 25,
    }

    /// <summary>
    /// None is 0, so an unset row index is None rather than First.
    /// </summary>
    public enum LevelRowIndex
    {
        None = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Four = 4,
        Five = 5,
    }

    public enum LevelStyle
    {
        PT = 0,
        JY = 1,//精英副本
        EM = 2,//巅峰副本
    }

    public enum LoadingSrc
    {
        ActivityView,
        Room,
    }
    public enum LoadingType
    {
        Min,//小
        Max,//大
    }
    /// <summary>
    /// 抽奖消耗类型
    /// </summary>
    public enum LotteryCostType
    {
        /// <summary>
        /// Only the first value is explicit, so coin is 1 and stoneSpeical is 6. Inserting a member
        /// renumbers everything after it.
        /// </summary>
        coinFreeCount = 0,
        coin,
        stoneFreeCount,
        stone,
        coinItem,
        rmbItem,
        stoneSpeical,
    }
    public enum LotteryCountType
    {
        one,//一次
        ten,//十次
        spcial,//英雄试炼的特殊抽取
    }
    /// <summary>
    /// 抽奖类型
    /// </summary>
    public enum LotteryType
    {
        coin = 0,//铜板
        rmb = 1,//钻石
        special = 2, //英雄试炼的特殊抽取，没有对应的配数据的表格
    }
    public struct MainActivityShow
    {
        public string id;
        public string toId;
        public string icon;
        public string name;
        public bool effect;
    }
    public struct MainBoxShow
    {
        public bool state;//该局部界面是否可见
        public float size;
        public OpenType openType;
        /// <summary>
        /// This enum is nested, so outside code names it MainBoxShow.OpenType. None (0) is the
        /// default.
        /// </summary>
        public enum OpenType
        {
            None,
            LevelView,
        }
    }

    public enum MainUIBannerType
    {
        GalaxyPVPNet,//1v1阵盾
        GuildDefinitely,//公会议会
        GuildFight,//公会战
        ServerWar,//跨服战
        HonourWar,//荣誉战
        TeamServerWar,//跨服战
        ThreeWorld,//三界战slot
        SummitPVPNet,//巅峰之战slot
        SpaceTimeBattle,//时空战场slot
        CrystalBattle,//水晶风暴slot
    }

    /// <summary>
    /// 按照就是墙壁、雕像或者草
    /// </summary>
    public enum MazeBlockType
    {
        Rock,
        Statue,
        Grass,
        end,
    }

    /// <summary>
    /// Members start at 1, so end = 11 is one past Door. Arrays indexed directly by value need end
    /// slots, and slot 0 stays unused.
    /// </summary>
    public enum MazeEventType
    {
        Boss = 1,
        LittleMonster = 2,
        Buff = 3,
        Box = 4,
        BusinessMan = 5,
        NPC = 6,
        BigMonster = 7,
        MagicBox = 8,
        Block = 9,
        Door = 10,        
        end = 11,
    }
    /// <summary>
    /// The signature matches GetWayInfoCallback, but the types are not interchangeable.
    /// </summary>
    public delegate void MessageBoxCallback(int type, object[] args);

    /// <summary>
    /// Being a struct, this is copied on assignment and when passed by value. The object[] and
    /// float[] fields are still shared references, and an unset instance has every string, array
    /// and callback null.
    /// </summary>
    public struct MessageBoxInfo
    {
        /// 附加消息
        public object[] args;
        //按钮名称
        public string btns;
        //消息内容
        public string content;
        public NGUIText.Alignment ContentAlign;
        //消息内容代价替换对象
        public object NeedItems;
        //提示
        public string tip;
        //标题
        public string title;

        public bool maxDepth;

        /// <summary>
        /// Each array is null unless set, so readers need a null check before indexing.
        /// </summary>
        public float[] PositionForContent;
        public float[] PositionForTips;
        public float[] PositionForTittle;
        public float[] PositionForCondition;

        //目标道具数量（2个数字则两种状态都要比较）
        public string conditionNum;
        //目标道具id（2个id则两种状态都要考虑）
        public string conditionItemSid;
        //目标道具类型 
        public Def.GoodsResType conditionIconType;
        //目标道具前置文字 0前；1后
        public string conditionLabel;

        public bool contentIsChangeColor;
        public bool tipIsChangeColor;
        public bool tittleIsChangeColor;

        public bool GodDepth;

        public string ShowSkipTips;

        public MessageBoxCallback skipBtnCall;
       

        //回调函数
        public MessageBoxCallback callback;
        /// <summary>
        /// This is a second callback next to callback, and it returns a bool. The two are separate
        /// fields and may both be null.
        /// </summary>
        public CallbackBool<int, object[]> callbackRt;
 public int DefaultDepth;
    public string tag;//参考messageBoxView.tag，用于批量关闭messageBoxView
    public int zPos;//参考messageBoxView.zPos
    }
    /// <summary>
    /// Buy is fixed at 0. The others follow as 1, 2 and 3 in declaration order.
    /// </summary>
    public enum MessgeType
    {       
        /// <summary>
        /// 购买商品
        /// </summary>
        Buy = 0,
        /// <summary>
        /// 登录奖励领取
        /// </summary>
        LoginAwardGet,
        /// <summary>
        /// 活动领取奖励
        /// </summary>
        ActivityGet,
        /// <summary>
        /// 领取回归礼包
        /// </summary>
        GetBackGift,
    }
    /// <summary>
    /// Target is a reference, so copies of this struct still point at the same GameObject.
    /// </summary>
    public struct MoveOverObj
    {
        public string Sid;
        public GameObject Target;
        public bool Up;
    }

public enum OnclickType
{
    OneOnClick,//15次点击会开一个
    AllOnClick,//点击后全部开启
}

   public enum OpenCommonHeroShowAnimType
    {
        No,//不用动画
        Lottery,//抽卡动画
        loginActive//登录送动画  这个显示的时候自动关闭
    }
    /// <summary>
    /// PVP is 1 and SweepTen follows as 2. There is no 0 member.
    /// </summary>
    public enum OpenConditionFunType
    {
        PVP = 1,
        SweepTen,
    }
    

    public enum PandoraBoxNetType
    {
        getInfo,
        openBox,
        getAward,
    }
   public enum PosType
{
    ALL,
    Q,//强
    Z,//智
    H,//活
}

    /// <summary>
    /// 进阶条件类型
    /// </summary>
    public enum QualificationConditionType
{
    None,
    /// <summary>
    /// 英雄等级大于指定数值
    /// </summary>
    HeroLv,
    /// <summary>
    /// 英雄阶数必须等于指定阶数
    /// </summary>
    Stage,
    /// <summary>
    /// 英雄星级大于指定星级
    /// </summary>
    Star,
    /// <summary>
    /// 微观值为某些英雄好感度的共鸣之和必须大于指定数值
    /// </summary>
    Micro,
    /// <summary>
    /// 星魂等级必须大于指定等级
    /// </summary>
    StoleLv,
    /// <summary>
    /// 等于指定星级
    /// </summary>
    StoleStar,
}

    public enum QuestionMode
    {
        SingleMode = 0,//全服
        AllServerMode = 1,//跨服
    }

  public enum QuestionNetType
{
    answerType,
    getQuestion,	//	R	查询伺服
    getAward,	//	R	领取奖励
    reset,	//	R	重置答题
    getRank,	//	R	查询排行榜
    getMyRank,  //	R	查询自己排行
}

    public enum Rank
    {
        shatch = 1,   //掠夺
        revenge = 2,  //复仇
        reward = 3,   //悬赏
        peak = 4,     //巅峰赛
        team = 5,     //组队php
        arena = 6,   //竞技场
        emigrated = 7,    //好感度
        uinion = 8,   //工会
        dailyPoints = 9,//每日积分排名
        weekPoints = 10,//每周积分排名
        defensive = 11,//反击
        realRank = 12,
        weekRank = 13,
        ArmyBoss = 14,//军团Boss
        ArmyLevel = 15,   //军团关卡
        other = 16,   //一些零碎的排行，比如key为paopao_chipgod的二阶神器跨服挑战
    }

    public enum RankingType
    {
        WeetOut = 2,
        Finle = 5
    }

    public enum RebornType
    {
        stage = 1,
        skill = 2,
        cloth = 3,
        micro = 4,
        roleLv = 5,
        linking  = 6,
    }

    /// <summary>
    /// The object and object[] parameters are untyped, so the handler must know which concrete
    /// types each call passes in.
    /// </summary>
    public delegate void ReceiveFun(Connect c, object obj, object[] args);
    /// <summary>
    /// 充值界面
    /// </summary>
    public enum RechargeViewType
    {
        Diamond,//钻石
        Pakage,//礼包
    }

    public delegate void RisesStarCallBack(int type, object[] args);
    public delegate void RoleInfoEquipmentCallBack(int type, object[] args);

public enum RoleType
{
    Hero,
    Enemy
}

   /// <summary>
   /// In an unset struct, date is DateTime.MinValue and both longs are 0.
   /// </summary>
   public struct RoundTime
{
    public long begintime;
    public long endtime;
    public DateTime date;
}
    /// <summary>
    /// 圣夏活动
    /// </summary>
    public enum SaintiaActivtyType
    {
        None,
        SignIn, //圣夏签到
        Lottery, //圣夏抽奖
        Copy, //圣夏副本
        Title, //称号兑换
        Vote, //投票领礼
    }
    /// <summary>
    /// The times are in seconds. Both callbacks default to null in an unset struct, so invoke them
    /// only after a null check.
    /// </summary>
    public struct ScreenMaskInfo
    {
        /// <summary>持续时间长度 单位秒</summary>
        public float durationTime;
        /// <summary>瞬间颜色变成 中途tween</summary>
        public float tweenBeginTime;
        /// <summary>中途tween 接回原来的颜色</summary>
        public float tweenEndTime;
        /// <summary> 屏幕遮罩颜色</summary>
        public Color maskColor;

        /// <summary>在屏幕遮罩Begin的回调 </summary>
        public CallBack callBackBegin;
        public CallBack callBackEnd;
    }
    /// <summary>
    /// 沙罗掠夺进入的类型
    /// </summary>
    public enum SharasojyuFightEntrance
    {
        NONE,
        REWARD,
    }
public enum ShowModel
{
    LevelMain,//主界面模式
    LevelDesc,//章节描述模式
    LevelTeam,//别的玩家队伍信息模式
    LevelGoToNext,//直接进入下一章模式
}

   public enum SignInItemAreaType
{
    monthItemArea,
    totalItemArea,
    rewardItemArea,
}
   public enum SignInRewardType
{
    normal,
    doubleVipReward,
    totalReward,
}
   public enum SignInState
{
    none,
    signed,     //已签到
    signedNoDoubleReward,//已领取，未领取双倍奖励
    repair,     //补签
    canSign,    //可领取
    preRepair,      //预补签，下个月补签

    noSignAndNoRepair, //没签到，不可补签
}
    /// <summary>
    /// 公会活动内部枚举，如后面要增加的话，需要添加枚举，修改SociatyBan表格
    /// </summary>
    public enum SociatyActivityType
    {
        ShakaActivity = 0,//释迦摩佛
    }

    public enum SociatyPositionLevel
{
    Chief = 1,//会长
    ChiefOfficer = 2,//副会长
    Commander = 3,//长老
    EliteSoldier = 4,//销售精英
    Soldier = 5,//普通成员
    /// <summary>
    /// end takes the implicit value 6, one past Soldier = 5.
    /// </summary>
    end,
}

public enum SoulBoxLotteryCostType
{
    Free,
    ItemEnough,
    ItemNotEnough,
    BuyItemByGoldE,
    BuyItemByGoldNotE,
    BuyItemByRMBE,
    BuyItemByRMBNotE,
    OnlyGoldE,
    OnlyGoldNotE,
    OnlyRMBE,
    OnlyRMBNotE,
}
    /// <summary>
    /// None takes the implicit 0, and the rest are fixed at 1–10.
    /// </summary>
    public enum StatueType
    {
        None,
        Buy = 1,
        LevelUp = 2,
        Max = 3,
        NotGold = 4,
        NotRmb = 5,
        GoLevelUp = 6,//花瓣不够，引导去强化
        GoStarUp = 7,//星级不够，引导去升星
        GoStageUp = 8,//阶数不够，引导去升阶
        NotRole = 9,//角色不存在，不能购买
        NotPalyerLv = 10,//玩家等级不够，不可购买（现在用于后面游戏阶段配置的角色，玩家处于前期的情况）
    }
   
    /// <summary>
    /// 管家中对应每个档位的的ID
    /// </summary>
public enum StewardDataType
{
    /// <summary>
    /// Null is 0, so an unset field reads as Null. The others run 1–18 in declaration order.
    /// </summary>
    Null,
    GoldCall,//铜币召唤
    DiamondCall,//钻石召唤
    SpecialCall,//神格召唤
    ForceCall,//牌力召唤
    EliteFB,//精英副本
    CommonFB,//普通副本
    GoldPointing,//九星铜币点金
    SkillUp,//宝石
    MicrocosmOutburst,//微观爆发
    JJC,//竞技场
    Astrogeddon,//银将
    GuardAthena,//护教之战
    BossChallenge,//BOSS挑战
    Maze,//怪物迷宫
    StoleTest,//星魂升级
    ItsukiSara,//沙罗
    GroupDonate,//军团捐赠
    GroupBoss,//军团boss
}
public enum StoleEvent
{
    StoleLvChange,//星魂等级变化
    StoleExpChange,//星魂经验变化
    StolePartActive,//星魂槽位激活
    StoleStarChange,//星魂星级变化
    StoleMakeDone,//星魂打造成功
}
     /// <summary>
     /// 星魂打造条件协议类型
     /// </summary>
    public enum StoleMakeConditonType
    {
        RoleListInBattle = 1,
        OneKillAnother = 2,
        OneHurtAnother = 3,
        LeftRolesAfterBattle = 4,
        MaxBatter = 5,
    }
    public enum StoreType
    {
        NULL,
        Normal,//黑市
        Mysic,//神秘商人
        Arena,//竞技场
        GuardAthena,//护教之战
        Sociaty,//工会商店
        StoreArenaMore,//竞技场商店
        StoreTimelimit,//限时招募商店
        ZhaoHuan,//招募商店-邪神商店
        StoreHonourWar, //荣誉战 商店
        CardStore,             //牌力商店
    }
/// <summary>
/// None is declared last and equals 4, so default(StoryChatPosition) is LeftChat. "Not specified"
/// has to be set explicitly.
/// </summary>
public enum StoryChatPosition
{
    /// <summary> 角色对话出现在左边 </summary>
    LeftChat,
    /// <summary> 角色对话出现在右边 </summary>
    RightChat,
     /// <summary> 角色对话出现在上边 </summary>
    UpChat,
     /// <summary> 角色对话出现在下边 </summary>
    BottomChat,
    None,//不指定出现位置
}

/// <summary>
/// 完成剧情的条件
/// </summary>
public enum StoryTriggerCondition
{
    /// <summary> 进入关卡 线下 </summary>
    EnterInstance = 1,
    /// <summary> 通过关卡 线下 </summary>
    InstanceOver = 2,
    /// <summary> 当前关卡的BOSS（怪物）血量小于指定值才触发 线上 </summary>
    InstanceHpLess = 3,
    /// <summary> 在前置章节 </summary>
    StartChpaterBeforeInstance = 4,
    /// <summary> 当前关卡的Boss 出场是 线上 </summary>
    BossAppear = 5,
    /// <summary> 当前关卡的BOSS（怪物）死亡 线上 </summary>
    BossDead = 6,
    /// <summary> 触发其他剧情节点 </summary>
    TriggerAnotherStory = 7,
    /// <summary> 每一回合开始前 </summary>
    OneBoutBegin = 8,
    /// <summary> 每一回合完成后  Combo技，大招，小招，普通攻击结束</summary>
    OneBoutDone = 9,
    /// <summary> 一个队伍完成一个波次  Combo技，大招，小招，普通攻击， 结局显示 才触发</summary>
    OneTeamDone = 10,
    /// <summary> 开始关卡前描述信息 特殊之处，这个条件的打开是无视关卡的</summary>
    LevelDescription = 11,
    /// <summary> 战场退出到选关卡列表 </summary>
    ExitBattleAndEnterChooseLevel = 12,
    ///<summary> 使用必杀技这个事件</summary>
    UseKillSkill = 13,
    ///<summary> 关卡通关后</summary>
    AfterAwakenSkill = 14,
}

//    关卡前情及通关后情节的类型
/// <summary>
/// 剧情类型
/// </summary>
public enum StoryTriggerType
{
    /// <summary>
    /// 每个章节前的情景对白（通过上一章节）
    /// </summary>
    prefaceChapter = 0,
    /// <summary>
    /// 每个章节通关后的情景对白 （通过最后关卡）
    /// </summary>
    finishChapter,
    /// <summary>
    /// 每个关卡进入前，战斗开始前,点随机文字描述，点击为关闭（通过进入关卡）
    /// </summary>
    prefaceLevel,
    /// <summary>
    /// 每个关卡开始（未开始战斗）
    /// </summary>
    enterLevel,
    /// <summary>
    /// 每个关卡通过后，战斗结束前，（通过最后关卡）
    /// </summary>
    finishLevel,
}

    public enum SummitPVPAwardType
    {
        SPvpAT_Attack,      //击败对手时获得
        SPvpAT_Today,       //当日可获得积分奖励
        SPvpAT_Dan,         //段位结算奖励

    }

    /// <summary>
    /// 天赋点类型，需要什么
    /// </summary>
    public enum TalentPointState
    {
        needLv,//玩家等级
        Upgrade,//升级状态
        MaxLv,    //    达到最大等级
        NeedRole,    //    英雄不满足需求
        NeedItem,//缺少物品
        NeedCost,//需要C点Gold不足,的状态获取角色ID
    }
