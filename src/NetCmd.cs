/// <summary>
/// Holds every server request path and push-event name in one place. Values starting with "/sgame/"
/// go to the game server and values starting with "/sgame_center/" go to the central server. Bare
/// words with no leading slash are names of events the server pushes to the client. Because these
/// are const, the compiler copies each value into every caller, so a changed value only takes
/// effect in code that is rebuilt against this class. Several names share one value (for example
/// "/sgame/active_port/get_rank" and "/sgame/active_port/get_kiki_score_award"). Renaming such a
/// value changes every feature that uses it.
/// </summary>
public static class NetCmd
{
    /// <summary>
    /// SGame验证
    /// </summary>
    public const string SGAME_TRUST = "/sgame/trust";

    /// <summary>
    /// 任意服第一次登录
    /// </summary>
    public const string LOGIN_CENTER_SERVER = "/sgame_center/center_login/login";

    /// <summary>
    /// 第二次登录
    /// </summary>
    public const string LOGIN = "/sgame/user_login";

    /// <summary>
    /// 创建角色
    /// </summary>
    public const string CREATE_ROLE = "/sgame/create_role";

    /// <summary>
    /// 新的服务器时间
    /// </summary>
    public const string GET_LOGIN_COUNT = "/sgame/get_time";

    /// <summary>
    /// 登录
    /// </summary>
    public const string LOGIN_TRUST = "/sgame/trust";

    /// <summary>
    /// 英雄信息获取
    /// </summary>
    public const string GET_HERO_INFO = "/sgame/hero/get_hero_info";

    /// <summary>
    /// 个人信息获取
    /// </summary>
    public const string USER_INFO_GETINFO = "/sgame/role/get_user";

    /// <summary>
    /// 个人信息获取
    /// </summary>
    public const string USER_INFO_GETINFO_DATA = "/sgame/role/get_user_info";

    /// <summary>
    /// 摇色子次数查询
    /// </summary>
    public const string USER_FUN_COUNT = "/sgame/role/get_fun_times";

    /// <summary>
    /// 修改名称
    /// </summary>
    public const string USER_INFO_RENAME = "/sgame/role/update_name";

    /// <summary>
    /// 使用体力药水
    /// </summary>
    public const string USER_INFO_USE_PHYSICAL_WATER = "/sgame/storage/use";

    /// <summary>
    /// 购买体力药水
    /// </summary>
    public const string USER_INFO_BUY_PHYSICAL_VALUE = "/sgame/storage/buy_pve";

    /// <summary>
    /// 使用称号经验道具
    /// </summary>
    public const string USER_ROLE_BUY_EXP_ITEM = "/sgame/appoint_buy/appoint_buy";

    /// <summary>
    /// 偷师操作
    /// </summary>
    public const string STOLE_PRACTICE_PUSH = "/sgame/active_port/seiya_fist_record";

    /// <summary>
    /// 阵容排序
    /// </summary>
    public const string SET_DUPLICATE_ARRAY = "/sgame/duplicate/set_duplicate_array";

    /// <summary>
    /// 阵容排序
    /// </summary>
    public const string GET_DUPLICATE_ARRAY = "/sgame/duplicate/get_duplicate_array";

    /// <summary>
    /// 清空阵容
    /// </summary>
    public const string CLEAR_DUPLICATE_ARRAY = "/sgame/duplicate/delete_duplicate_array";

    /// <summary>
    /// 切换勇士图标
    /// </summary>
    public const string USER_INFO_CHANGEICON = "/sgame/role/update_style";

    /// <summary>
    /// 圣衣成长
    /// </summary>
    public const string STOLE_MAKEUP = "/sgame/cloth/make_cloth";

    /// <summary>
    /// 圣衣部位激活
    /// </summary>
    public const string STOLE_PART_ACTIVATE = "/sgame/cloth/activate_cloth";

    /// <summary>
    /// 圣衣部位一键进阶
    /// </summary>
    public const string STOLE_PART_AtuoEVOLUTION = "/sgame/cloth/one_key_up_cloth_part";

    /// <summary>
    /// 圣衣条件完成判定
    /// </summary>
    public const string STOLE_CONDITON_FINISH = "/sgame/cloth/task_success";

    /// <summary>
    /// 圣衣部位强化
    /// </summary>
    public const string STOLE_PART_STRENGTHEN = "/sgame/cloth/intensify_cloth_part";

    /// <summary>
    /// 圣衣部位进阶
    /// </summary>
	public const string STOLE_PART_EVOLUTION = "/sgame/cloth/up_cloth_part";

    /// <summary>
    /// 圣衣部位升星
    /// </summary>
    public const string STOLE_PART_UPSTAR = "/sgame/cloth/up_cloth_part_star";

    /// <summary>
    /// 圣衣部位降星
    /// </summary>
    public const string STOLE_PART_DOWNSTAR = "/sgame/cloth/down_part_star";

    /// <summary>
    /// 圣衣升星
    /// </summary>
    public const string STOLE_UP_STAR = "/sgame/cloth/up_cloth_star";

    /// <summary>
    /// 圣衣激活条件状态
    /// </summary>
    public const string STOLE_CONDITION_STATE = "/sgame/cloth/get_make_cloth_task";

    /// <summary>
    /// 英雄升星
    /// </summary>
    public const string USER_INFO_RISESSTAR = "/sgame/hero/up_star";

    /// <summary>
    /// 英雄主动技能等级提升
    /// </summary>
    public const string USER_INFO_SKILLUPGRADE = "/sgame/hero/skills_up";

    /// <summary>
    /// 英雄升级品质
    /// </summary>
    public const string USER_INFO_UPQUALITY = "/sgame/hero/up_quality";

    /// <summary>
    /// 活动副本信息获取
    /// </summary>
    public const string ACT_DUPLICATE_ALL = "/sgame/fb_active/all";

    /// <summary>
    /// 活动副本战斗
    /// </summary>
    public const string ACT_DUPLICATE_FIGHT = "/sgame/fb_active/fight";

    /// <summary>
    /// 一键升级品质
    /// </summary>
    public const string UP_QUALITY_ALL = "/sgame/hero/up_quality_all";

    /// <summary>
    /// 角色升级
    /// </summary>   
    public const string USER_INFO_ONEKEYROLEUPGRADE = "";

    /// <summary>
    /// 副本信息获取
    /// </summary>
    public const string SCENE_GETALL = "/sgame/duplicate/get_duplicate_info";

    /// <summary>
    /// 进入关卡
    /// </summary>
    public const string SCENE_ENTER = "/sgame/duplicate/fight";

    /// <summary>
    /// 通关副本
    /// </summary>
    public const string SCENE_GAMEOVER = "/sgame/fight/result";

    /// <summary>
    /// 扫荡副本
    /// </summary>
    public const string SCENE_SWEEP = "/sgame/duplicate/sweep";

    /// <summary>
    /// 获取关卡奖励
    /// </summary>
    public const string SCENE_GAIN_STAR_AWARD = "/sgame/duplicate/star_award";

    /// <summary>
    /// 获取关卡奖励信息
    /// </summary>
    public const string SCENE_STAR_AWARD = "/sgame/duplicate/get_star_award";

    /// <summary>
    /// 重置副本进度
    /// </summary>
    public const string SCENE_RESET = "/sgame/duplicate/reset_num";
    /// <summary>
    /// 进入圣衣关卡
    /// </summary>
    public const string SCENE_CLOTH_ENTER = "/sgame/cloth/fight";

    /// <summary>
    /// 获取极恶奖励
    /// </summary>
    public const string SCENE_EXTRA_AWARD = "/sgame/duplicate/get_nightmare_award";

    /// <summary>
    /// 获取极恶奖
    /// </summary>
    public const string SCENE_GAIN_EXTRA_AWARD = "/sgame/duplicate/nightmare_award";

    /// <summary>
    /// 开启宇宙星云
    /// </summary>
    public const string MICRICOSM_OPEN_STAR_LIFE = "/sgame/universe/activate_nebula_effect";

    /// <summary>
    /// 小宇宙 开启星域属性
    /// </summary>
    public const string MICRICOSM_OPEN_FEEL_REGION_PROPERTY = "/sgame/universe/activate_realm_effect";

    /// <summary>
    /// 进化星域属性
    /// </summary>
    public const string MICRICOSM_EVO_FEEL_REGION_PROPERTY = "/sgame/universe/activate_realm_level";

    /// <summary>
    /// 进化星域品质
    /// </summary>
    public const string FEEL_UPSTAGE = "/sgame/universe/activate_realm_quality";

    /// <summary>
    /// 一次性激活星域
    /// </summary>
    public const string FEEL_OUTBURST = "/sgame/universe/activate_realm";

    /// <summary>
    /// 星域星级降级
    /// </summary>
    public const string FELL_LOWER_STAR = "/sgame/universe/activate_realm_down";

    /// <summary>
    /// 小宇宙星域一键进阶
    /// </summary>
    public const string FEEL_AUTOUPSTAGE = "/sgame/universe/one_key_up_realm_part";


    /// <summary>
    /// 获取购买PVE次数以及TA次数
    /// </summary>
    public const string GET_BUY_PVE = "/sgame/storage/get_buy_pve";

    /// <summary>
    /// 购买PVETA次数
    /// </summary>
    public const string BUY_PVE = "/sgame/storage/buy_pve";

    /// <summary>
    /// 打开自选宝箱
    /// </summary>
    public const string USER_INFO_OPEN_SELECT_BOX = "/sgame/storage/open_select_box";

    /// <summary>
    /// 获取购买技能点次数
    /// </summary>
    public const string GET_BUY_SKILL_POINT = "/sgame/storage/get_buy_skill_point";

    /// <summary>
    /// 购买技能点
    /// </summary>
    public const string BUY_SKILL_POINT = "/sgame/storage/buy_skill_point";

    /// <summary>
    /// 物品出售
    /// </summary>
    public const string ITEM_SELL = "/sgame/storage/sell_prop";

    /// <summary>
    /// 仓库信息
    /// </summary>
    public const string GET_BACK_PACK_INFO = "/sgame/storage/get";

    /// <summary>
    /// 仓库筛选
    /// </summary>
    public const string GET_BACK_PACK_SUMMON = "/sgame/storage/summon";

    /// <summary>
    /// 仓库界面购买合成
    /// </summary>
    public const string ITEM_COMPOSITE = "/sgame/equipment/equip_compound";

    /// <summary>
    /// 物品使用
    /// </summary>
    public const string ITEM_USE = "/sgame/storage/use";

    /// <summary>
    /// 装备一键装备
    /// </summary>
    public const string HEROROLE_ONEEQUIP = "/sgame/equipment/equipment_all";

    /// <summary>
    /// 一键合成
    /// </summary>
    public const string HEROROLE_ONECOMPOUND = "/sgame/equipment/equipment_all_compound";

    /// <summary>
    /// 查看服务器信息，其中pve关卡用邀请码分享
    /// </summary>
    public const string GET_SERVER_ROLE_PVE = "role_pve";

    /// <summary>
    /// 合成剩余次数
    /// </summary>
    public const string GET_GP_COUNT = "/sgame/alchemy/get_alchemy_times";

    /// <summary>
    /// 获取爆率N个
    /// </summary>
    public const string GET_GP_CRIT_N = "/sgame/alchemy/alchemys";

    /// <summary>
    /// 获取任务列表
    /// </summary>
    public const string TASK_SYSTEM_GET_TASKLIST = "/sgame/achieve/get_achieves";

    /// <summary>
    /// 任务更新
    /// </summary>
    public const string TASK_SYSTEM_UPDATE_TASKINFO = "achieve";

    /// <summary>
    /// 获取任务成就奖励
    /// </summary>
    public const string TASK_SYSTEM_GET_REWARD = "/sgame/achieve/complete_achieve";

    /// <summary>
    /// 获取成就活跃度奖励
    /// </summary>
    public const string TASK_SYSTEM_GET_ACTIVE_REWARD = "/sgame/achieve/liveness_award";

    /// <summary>
    /// 分析成就活跃度
    /// </summary>
    public const string TASK_SYSTEM_ANALYSE_ACTIVE = "/sgame/achieve/get_liveness";

    /// <summary>
    /// 好友信息查询
    /// </summary>
    public const string BUDDY_GET_INFO_LIST = "/sgame/relations/get_relations";

    /// <summary>
    /// 好友信息更新
    /// </summary>
    public const string BUDDY_GLOBLE_RECIEVE = "relations";

    /// <summary>
    /// 同意好友申请推送
    /// </summary>
    public const string BUDDY_GLOBLE_AGREE = "agree_friend";

    /// <summary>
    /// 搜索的好友信息
    /// </summary>
    public const string BUDDY_SEARCH = "/sgame/relations/search";

    /// <summary>
    /// 请求添加好友
    /// </summary>
    public const string BUDDY_APPLY = "/sgame/relations/apply";

    /// <summary>
    /// 加好友请求处理
    /// </summary>
    public const string BUDDY_APPLY_HANDLE = "/sgame/relations/apply_handle";

    /// <summary>
    /// 全部同意加好友
    /// </summary>
    public const string BUDDY_APPLY_HANDLE_ALL = "/sgame/relations/apply_handle_all";

    /// <summary>
    /// 删除好友
    /// </summary>
    public const string BUDDY_DELETE = "/sgame/relations/delete";

    /// <summary>
    /// 删除全部好友
    /// </summary>
    public const string BUDDY_DELETE_ALL = "/sgame/relations/delete_all";

    /// <summary>
    /// 系统推荐
    /// </summary>
    public const string BUDDY_RECOMMEND = "/sgame/relations/recommend";

    /// <summary>
    /// 好友助战PVE关卡
    /// </summary>
    public const string BUDDY_PVE_OPERATION = "/sgame/relations/pve_operation";

    /// <summary>
    /// 圣域的制造
    /// </summary>
    public const string SHARASOJYU_GET_PRODUCTION_INFO = "/sgame/shara/get_shara_all_info";

    /// <summary>
    /// 获取圣域工作地点信息
    /// </summary>
    public const string SHARASOJYU_GET_RESOURCE_POINT = "/sgame/doubletree/get_resource_point";

    /// <summary>
    /// 开启工作地点
    /// </summary>
    public const string SHARASOJYU_OPEN_RESOURCE_POINT = "/sgame/shara/open_resource";

    /// <summary>
    /// 分配英雄前往工作地点
    /// </summary>
    public const string SHARASOJYU_SET_WORK = "/sgame/doubletree/set_work";

    /// <summary>
    /// 调用英雄放弃工作
    /// </summary>
    public const string SHARASOJYU_SET_FREE = "/sgame/doubletree/set_free";

    /// <summary>
    /// 圣域的制造调整阵型
    /// </summary>
    public const string SHARASOJYU_CHANGE_ARRAY = "/sgame/shara/modify_heros";

    /// <summary>
    /// 圣域的制造收获
    /// </summary>
    public const string SHARASOJYU_GAINS = "/sgame/shara/resource_gain";

    /// <summary>
    /// 英雄经验超过20的收获
    /// </summary>
    public const string SHARASOJYU_EXP_GAINS = "/sgame/shara/hero_exp_gain";

    /// <summary>
    /// 获取掠夺目标信息
    /// </summary>
    public const string SHARASOJYU_GET_SNATCH_TARGET = "/sgame/shara/get_snatch_enemy";

    /// <summary>
    /// 刷新掠夺目标信息
    /// </summary>
    public const string SHARASOJYU_REFRESH_SNATCH_TARGET = "/sgame/shara/rush_snatch_enemy";

    /// <summary>
    /// 购买掠夺次数
    /// </summary>
    public const string SHARASOJYU_BUY_LOOT_COUNT = "/sgame/shara/buy_snatch_resource";

    /// <summary>
    /// 购买刷新掠夺目标
    /// </summary>
    public const string SHARASOJYU_BUY_REFRESH_LOOT_COUNT = "/sgame/shara/buy_rush_snatch_enemy";

    /// <summary>
    /// 掠夺战斗
    /// </summary>
    public const string SHARASOJYU_SNTCH_FIGHT = "/sgame/shara/snatch_resource";

    /// <summary>
    /// 掠夺战斗胜利 资源/经验溢出
    /// </summary>
    public const string SHARASOJYU_REWARD_RESOURCE = "/sgame/shara/reward_resource";

    /// <summary>
    /// 掠夺战斗胜利 NPC资源/经验溢出
    /// </summary>
    public const string SHARASOJYU_REWARD_RESOURCE_NPC = "/sgame/shara/reward_npc";

    /// <summary>
    /// 复仇战斗
    /// </summary>
    public const string SHARASOJYU_REVENGE_FIGHT = "/sgame/shara/shara_revenge";

    /// <summary>
    /// 派遣战斗
    /// </summary>
    public const string SHARASOJYU_REWARD_FIGHT = "/sgame/doubletree/reward_fight";

    /// <summary>
    /// 战斗信息
    /// </summary>
    public const string SHARASOJYU_GET_FIGHT_MSG = "/sgame/shara/get_fighting_info";

    /// <summary>
    /// 派遣战斗奖励信息
    /// </summary>
    public const string SHARASOJYU_GET_REWARD_MSG = "/sgame/doubletree/get_reward_msg";

    /// <summary>
    /// 获取发布悬赏信息
    /// </summary>
    public const string SHARASOJYU_GET_RELEASE_MSG = "/sgame/shara/get_reaward_rank";

    /// <summary>
    /// 发布悬赏
    /// </summary>
    public const string SHARASOJYU_RELEASE_REWARD = "/sgame/shara/reaward_rank";

    /// <summary>
    /// 获取玩家圣域资源，掠夺次数，复仇次数
    /// </summary>
    public const string SHARASOJYU_GET_ROLE_RESOURCE = "/sgame/shara/get_target_info";

    /// <summary>
    /// 获取玩家排名
    /// </summary>
    public const string SHARASOJYU_GET_RANK = "/sgame/rank/get_rank";

    /// <summary>
    /// 圣域推送
    /// </summary>
    public const string SHARASOJYU_NOTICE = "shara";

    /// <summary>
    /// 验证目标被锁定
    /// </summary>
    public const string SHARASOJYU_VERIFY = "/sgame/doubletree/lock_snatch_target";

    /// <summary>
    /// 圣衣试炼信息
    /// </summary>
    public const string CLOTH_TRIAL_GET_CHALLENGE_INFO = "/sgame/cloth_challenge/get_challenge_info";

    /// <summary>
    /// 圣衣试炼奖励
    /// </summary>
    public const string CLOTH_TRIAL_FIGHT = "/sgame/cloth_challenge/fight";

    /// <summary>
    /// 购买次数
    /// </summary>
    public const string CLOTH_TRIAL_BUY_TIMES = "/sgame/cloth_challenge/buy_times";

    /// <summary>
    /// 羁绊章节信息
    /// </summary>
    public const string JIBAN_CHAPTER_LEVEL_INFO = "/sgame/fetter_duplicate/get_fetter_duplicate_info";

    /// <summary>
    /// 羁绊副本信息
    /// </summary>
    public const string JIBAN_CHAPTER_INFO = "/sgame/fetter_duplicate/get_fetter_info";

    /// <summary>
    /// 进入羁绊副本
    /// </summary>
    public const string JIBAN_FIGHT = "/sgame/fetter_duplicate/fight";

    /// <summary>
    /// 激活技能
    /// </summary>
    public const string JIBAN_ACTIVATE_SKILL = "/sgame/fetter_duplicate/activate_combin_skill";

    /// <summary>
    /// 海灵神柱战斗结束
    /// </summary>
    public const string OCEANCOLUMNS_FIGHT_OVER = "/sgame/active_port/sea_pillar";

    /// <summary>
    /// 海灵神柱获取次数
    /// </summary>
    public const string OCEANCOLUMNS_FIGHT_JOIN = "/sgame/active_port/get_could_jion";


    /// <summary>
    /// 摩羯座圣斗士
    /// </summary>
    public const string YARN_GET_MAP = "/sgame/active_saorigo_port/get_saori_info";

    /// <summary>
    /// 摩羯座圣斗士玩转色子
    /// </summary>
    public const string YARN_PALY_DICE = "/sgame/active_saorigo_port/roll_saori_go";

    /// <summary>
    /// 摩羯座圣斗士事件
    /// </summary>
    public const string YARN_TRIGGETR_EVENT = "/sgame/active_saorigo_port/event_saori_go_act";

    /// <summary>
    /// 摩羯座圣斗士再来一次事件
    /// </summary>
    public const string YARN_TRIGGETR_EVENT_AGAIN = "/sgame/active_saorigo_port/event_saori_go_react";

    /// <summary>
    /// 摩羯座圣斗士技能
    /// </summary>
    public const string YARN_USE_SKILL = "/sgame/active_saorigo_port/skill_saori_go";

    /// <summary>
    /// 摩羯座圣斗士距离奖励
    /// </summary>
    public const string YARN_GET_DISTANCE_AWARD = "/sgame/active_saorigo_port/range_award_saori_go";

    /// <summary>
    /// 摩羯座圣斗士排行
    /// </summary>
    public const string YARN_GET_RANK = "/sgame/active_saorigo_port/get_rank_saori_go";

    /// <summary>
    /// 购买次数
    /// </summary>
    public const string YARN_BUY_DICE = "/sgame/active_saorigo_port/buy_dice_saori_go";

    /// <summary>
    /// 天赋点添加
    /// </summary>
    public const string TANLENT_POINT_LEVELUP = "/sgame/hero_talent_port/up_talent";

    /// <summary>
    /// 天赋点技能主动激活
    /// </summary>
    public const string TANLENT_SKILL_ACTIVE = "/sgame/hero_talent_port/talent_skill_activate";

    /// <summary>
    /// 天赋点降低
    /// </summary>
    public const string TANLENT_POINT_DOWNGRADE = "/sgame/hero_talent_port/down_talent";

    /// <summary>
    /// 乱世英雄消除
    /// </summary>
    public const string ACTIVE_ELIMINATE_OPERATION = "/sgame/active_port/active_eliminate";

    /// <summary>
    /// 乱世英雄排名
    /// </summary>
    public const string ACTIVE_ELIMINATE_RANK = "/sgame/active_port/get_rank";

    /// <summary>
    /// 排名奖励
    /// </summary>
    public const string ACTIVE_ELIMINATE_GRADE_AWARD = "/sgame/active_port/get_kiki_score_award";

    /// <summary>
    /// 血腥塔信息
    /// </summary>
    public const string CLIMBTOWER_GETINFO = "/sgame/bloody_palace/get_info";

    /// <summary>
    /// 战斗
    /// </summary>
    public const string CLIMBTOWER_FIGHT = "/sgame/bloody_palace/fight";

    /// <summary>
    /// 排行榜
    /// </summary>
    public const string CLIMBTOWER_GETRANK = "/sgame/bloody_palace/get_rank";

    /// <summary>
    /// 更改难度
    /// </summary>
    public const string CLIMBTOWER_RESET = "/sgame/bloody_palace/reset";

    /// <summary>
    /// The three aptitude paths belong to one group under "/sgame/hero_aptitude_port/". Keep the
    /// prefix the same if one of them moves.
    /// </summary>
    public const string APTITUDE_UP_FIGHT = "/sgame/hero_aptitude_port/fight";
    /// <summary>
    /// Uses the same port prefix as the fight path above. Only the last segment tells the actions
    /// apart.
    /// </summary>
    public const string APTITUDE_UP_UP = "/sgame/hero_aptitude_port/up_aptitude";
    /// <summary>
    /// Same prefix as the other aptitude paths. This one is the request for the return-resource
    /// preview.
    /// </summary>
    public const string APTITUDE_UP_RESOURCE = "/sgame/hero_aptitude_port/show_return_resource";

    /// <summary>
    /// Request path for the mail list. The bare name below is the matching push event.
    /// </summary>
    public const string EMAIL_GETDATA = "/sgame/mail/get_mails";
    /// <summary>
    /// Push-event name, not a path: it has no leading slash. Mail requests go through the
    /// "/sgame/mail/" paths instead.
    /// </summary>
    public const string EMAIL_NEW = "mail";

    /// <summary>
    /// Recharge path under "/sgame/cash/". The other cash paths nearby share this prefix.
    /// </summary>
    public const string RECHARGE = "/sgame/cash/http_incr_cash";


    /// <summary>
    /// Cash-group path that asks for the first-recharge record.
    /// </summary>
    public const string GET_RECHARGE_COUNT = "/sgame/cash/get_first_cash";



    /// <summary>
    /// Cash-group path that sends order details to the server.
    /// </summary>
    public const string SEND_ORDER_INFO = "/sgame/cash/add_cash_order";



    /// <summary>
    /// Cash-group path kept apart from the order path above by its last segment only. Choosing the
    /// wrong one of the two sends an order to the other handler.
    /// </summary>
    public const string SEND_ORDER_INFO_TEST = "/sgame/cash/test_order";

    /// <summary>
    /// 领取IOS充值额度
    /// </summary>
    public const string GET_CASH_LIMIT = "/sgame/cash/get_cash_limit";

    /// <summary>
    /// 全局全息公告推送
    /// </summary>
    public const string GLOBAL_UPDATE = "update";

    /// <summary>
    /// GM推送关闭游戏
    /// </summary>
    public const string SEND_GM_CLOSE = "send_gm_close";

    /// <summary>
    /// 拉取抽奖信息
    /// </summary>
    public const string GET_LOTTERY_INFO = "/sgame/lucky_draw/get_info";

    /// <summary>
    /// 抽话费券
    /// </summary>
    public const string CALL_LOTTERY = "/sgame/lucky_draw/execute";

    /// <summary>
    /// 抽奖记录
    /// </summary>
    public const string LOTTERY_LOG = "/sgame/lucky_draw/get_log_info";

    /// <summary>
    /// 领取附件
    /// </summary>
    public const string EMAIL_GETAWARD = "/sgame/mail/take";

    /// <summary>
    /// Mail read request. It shares the "/sgame/mail/" prefix with the take and take_all paths.
    /// </summary>
    public const string EMAIL_READMAIL = "/sgame/mail/read";

    /// <summary>
    /// Boss挑战 领取奖励
    /// </summary>
    public const string BOSS_FINGHT_REWARD_CHALLENGE = "/sgame/challenge_boss/award_challenge_boss";

    /// <summary>
    /// Boss挑战 扫荡清空伤害值
    /// </summary>
    public const string BOSS_FINGHT_SWEEP = "/sgame/challenge_boss/sweep";
    /// <summary>
    /// Boss挑战
    /// </summary>
    public const string BOSS_FINGHT_INFO = "/sgame/challenge_boss/get_challenge_boss_info";

    /// <summary>
    /// Boss战斗
    /// </summary>
    public const string BOSS_FIGHT_DATA = "/sgame/challenge_boss/fight";

    /// <summary>
    /// 竞技场详情
    /// </summary>
    public const string ARENA_GETINFO = "/sgame/arena/get_arena_info";

    /// <summary>
    /// 竞技场战斗
    /// </summary>
    public const string ARENA_FIGHT = "/sgame/arena/fight";

    /// <summary>
    /// 竞技场冷却时间
    /// </summary>
    public const string ARENA_CD_INFO = "/sgame/arena/get_cool_time";

    /// <summary>
    /// 竞技场 设置阵容
    /// </summary>
    public const string ARENA_SET_TEAM = "/sgame/arena/set_arena_array";

    /// <summary>
	/// 竞技场 更换对手
	/// </summary>
	public const string ARENA_CHANGEOPPOENT = "/sgame/arena/change_targets";

    /// <summary>
    /// 竞技场增加挑战次数
    /// </summary>
    public const string ARENA_ADDCHALLENGETIMES = "/sgame/arena/buy_pk_times";

    /// <summary>
    /// 竞技场 查看对手阵容
    /// </summary>
    public const string ARENA_GET_ROLESINFO = "/sgame/arena/show_array";

    /// <summary>
    /// 竞技场 清空冷却时间
    /// </summary>
    public const string ARENA_CLEAR_WAIT_TIME = "/sgame/arena/clear_cd";

    /// <summary>
    /// 竞技场 积分奖励 (查)
    /// </summary>
    public const string ARENA_GET_POINTS_REWARD_INFO = "/sgame/arena/get_integral_award_info";

    /// <summary>
    /// 竞技场 积分奖励 (发奖)
    /// </summary>
    public const string ARENA_GET_POINTS_REWARD = "/sgame/arena/integral_award";

    /// <summary>
    /// 竞技场 获取战斗记录
    /// </summary>
    public const string ARENA_GET_BATTLE_LOG = "/sgame/arena/get_arena_log";

    /// <summary>
    /// 竞技场一键领取
    /// </summary>
    public const string ARENA_ONE_GET_AWARD = "/sgame/arena/all_integral_award";

    /// <summary>
    /// 竞技场 扫荡 
    /// </summary>
    public const string ARENA_SWEEP = "/sgame/arena/sweep";

    /// <summary>
    /// 签到
    /// </summary>
    public const string SIGNIN = "/sgame/checkin/checkin";

    /// <summary>
    /// 补签
    /// </summary>
    public const string REPAIR_SIGNIN = "/sgame/checkin/fill_checkin";

    /// <summary>
    /// 领取累计签到奖励
    /// </summary>
    public const string GET_TOTAL_REWARD = "/sgame/checkin/take_amass_award";

    /// <summary>
    /// 领取vip额外奖励
    /// </summary>
    public const string GET_VIP_REWARD = "/sgame/checkin/get_vip_award";

    /// <summary>
    /// Check-in info request. It sits in the same "/sgame/checkin/" group as the sign-in, fill and
    /// award paths above.
    /// </summary>
    public const string GET_SIGNIN_INFO = "/sgame/checkin/get_checkin_info";

    /// <summary>
    /// 竞技场战斗记录
    /// </summary>
    public const string ARENA_GET_LOG = "/sgame/arena/get_arena_fight_log";

    /// <summary>
    /// 圣域战斗记录
    /// </summary>
    public const string SHARA_GET_LOG = "/sgame/shara/get_shara_fight_log";

    //------------------------雅典娜女神------------------------------------------
    /// <summary>
    /// 获取雅典娜守卫战信息
    /// </summary>
    public const string GET_GUARD_ATHENA_INFO = "/sgame/guard/get_guard_info";

    /// <summary>
    /// 获取雅典娜守卫战挑战记录
    /// </summary>
    public const string GET_GUARD_ATHENA_RECORD = "/sgame/guard/get_guard_record";

    /// <summary>
    /// 进入雅典娜守卫战
    /// </summary>
    public const string GUARD_ATHENA_FIGHT = "/sgame/guard/fight";

    /// <summary>
    /// 雅典娜守卫战
    /// </summary>
    public const string GUARD_ATHENA_GAMEOVER = "/sgame/guard/result";

    /// <summary>
    /// 获取宝箱
    /// </summary>
    public const string GUARD_ATHENA_BOX = "/sgame/guard/box";

    /// <summary>
    /// 发送购买守护者能力请求
    /// </summary>
    public const string GUARD_ATHENA_ABILITY = "/sgame/guard/buy_ability";

    /// <summary>
    /// 重置守卫战
    /// </summary>
    public const string GUARD_ATHENA_CLEAR = "/sgame/guard/clear";

    /// <summary>
    /// 雅典娜守卫战,跳过宝箱
    /// </summary>
    public const string GUARD_ATHENA_SKIPBOX = "/sgame/guard/skip_box";

    /// <summary>
    /// 雅典娜守卫战,跳过每日奖励
    /// </summary>
    public const string GUARD_ATHENA_SKIPGIFTS = "/sgame/guard/skip_gift";

    /// <summary>
    /// 发送雅典娜守卫战扫荡信息
    /// </summary>
    public const string GUARD_ATHENA_SWEEP = "/sgame/guard/sweep";

    /// <summary>
    /// 发送守卫战打开宝箱,可多选
    /// </summary>
    public const string GUARD_ATHENA_OPEN_BOXS = "/sgame/guard/open_boxs";

    /// <summary>
    /// 发送守卫战  扫荡状态 1 扫荡 2取消扫荡
    /// </summary>
    public const string GUARD_ATHENA_SET_SWEEP_STATE = "/sgame/guard/set_sweep_state";
    //----------------神坛---------------------------------
    /// <summary>
    /// 获取神坛信息
    /// </summary>
    public const string GODS_ALTAR_GET_INFO = "/sgame/altar/get_altar_info";

    /// <summary>
    /// 神坛升级
    /// </summary>
    public const string GODS_ALTAR_UPGRADE = "/sgame/altar/up_level";

    /// <summary>
    /// 神坛提升英雄
    /// </summary>
    public const string GODS_ALTAR_UPDATE_HERO = "/sgame/altar/up_hero";

    /// <summary>
    /// 激活星格
    /// </summary>
    public const string GODS_ALTAR_ACTIVATION = "/sgame/altar/active_hero_star";


    /// <summary>
    /// 发送新手引导 请求指定引导
    /// </summary>
    public const string GUIDE_GET_INFO = "/sgame/guide/get_guide";

    /// <summary>
    /// 发送新手引导 完成指定引导
    /// </summary>
    public const string GUIDE_FINISH = "/sgame/guide/finish_guide";

    /// <summary>
    /// 通知后台新手引导
    /// </summary>
    public const string GUIDE_BI_FINISH = "/sgame/guide/bi_finish_guide";

    /// <summary>
    /// 乱4战
    /// </summary>
    public const string GET_ARENAMORE_INFO = "/sgame/arena_some/get_info";

    /// <summary>
    /// 报名乱4战
    /// </summary>
    public const string JOIN_ARENAMORE = "/sgame/arena_some/enrollment";

    /// <summary>
    /// 进入乱4战战斗
    /// </summary>
    public const string ENTER_ARENAMORE_FIGHT = "/sgame/arena_some/fight";

    /// <summary>
    /// 消除乱4战冷却时间
    /// </summary>
    public const string RESET_ARENAMORE_CD = "/sgame/arena_some/clear_cd";

    /// <summary>
    /// 刷新乱4战目标
    /// </summary>
    public const string REFRESH_ARENAMORE_TAGETS = "/sgame/arena_some/update_target";

    /// <summary>
    /// 改乱4战阵型
    /// </summary>
    public const string CHAGE_ARENAMORE_TEAM = "/sgame/arena_some/modify_heros";

    /// <summary>
    /// 获取乱4战挑战目标的信息
    /// </summary>
    public const string GET_ARENAMORE_TARGETINFO = "/sgame/arena_some/get_target";

    /// <summary>
    /// 获取乱4战历史排名
    /// </summary>
    public const string GET_ARENAMORE_HISTORYRANK = "/sgame/arena_some/get_past_rank";

    /// <summary>
    /// 获取乱4战积分奖励
    /// </summary>
    public const string GET_ARENAMORE_AWARD = "/sgame/arena_some/get_award";

    /// <summary>
    /// 获取战报记录
    /// </summary>
    public const string GET_ARENAMORE_RECORD = "/sgame/arena_some/get_fight_log";

    /// <summary>
    /// 获得购买乱4战挑战次数
    /// </summary>
    public const string GET_ARENA_BUY = "/sgame/arena_some/buy_fight_times";

    /// <summary>
    /// 获取对手阵容信息
    /// </summary>
    public const string GET_ARENA_TARGETINFO = "/sgame/arena_some/get_fight_log_target";

    /// <summary>
    /// 乱4战购买目标刷新次数
    /// </summary>
    public const string GET_ARENAMORE_BUYREFRESHTIME = "/sgame/arena_some/buy_update_times";

    /// <summary>
    /// 退出当前乱4战
    /// </summary>
    public const string EXIT_ARENAMORE_FIGHT = "/sgame/arena_some/fight_exit";

    /// <summary>
    /// 领取钻石宝箱奖励
    /// </summary>
    public const string BUY_ARENAMORE_BOX_AWARD = "/sgame/arena_some/open_box_award";

    /// <summary>
    /// Push-event name (no leading slash) for the multi-arena mode. The "/sgame/arena_some/" paths
    /// are the matching requests.
    /// </summary>
    public const string ARENAMORE_OPEN = "send_arena_some";

    /// <summary>
    /// 初始化乱4战商店
    /// </summary>
    public const string MULTIARNA_SHOP_INIT = "/sgame/arena_some/extract";

    /// <summary>
    /// 乱4战购买道具
    /// </summary>
    public const string MULTIARNA_SHOP_BUY = "/sgame/arena_some/buy";


    /// <summary>
    /// 乱4战商店刷新
    /// </summary>
    public const string MULTIARNA_SHOP_REFRESH = "/sgame/arena_some/rush_shop";


    /// <summary>
    /// 初始化普通商店
    /// </summary>
    public const string STORENORMAL_INIT = "/sgame/shop/extract";

    /// <summary>
    ///普通商店购买道具
    /// </summary>
    public const string STORENORMAL_BUY = "/sgame/shop/buy";

    /// <summary>
    /// 普通商店商店刷新
    /// </summary>
    public const string STORENORMAL_REFRESH = "/sgame/shop/rush_shop";

    /// <summary>
    /// 神秘商店初始化
    /// </summary>
    public const string STOREMYSTICAL_INIT = "/sgame/shop_mystic/get";

    /// <summary>
    /// 神秘商店商店时间获取
    /// </summary>
    public const string STOREMYSTICAL_TIME = "/sgame/mystic_shop/get_remaining_time";

    /// <summary>
    /// 神秘商店购买
    /// </summary>
    public const string STOREMYSTICAL_BUY = "/sgame/shop_mystic/buy";

    /// <summary>
    /// 神秘商店刷新
    /// </summary>
    public const string STOREMYSTICAL_REFRESH = "/sgame/shop_mystic/rush_shop";

    /// <summary>
    /// 竞技场商店初始化
    /// </summary>
    public const string STOREARENA_INIT = "/sgame/shop_arena/get";

    /// <summary>
    /// 竞技场商店购买
    /// </summary>
    public const string STOREARENA_BUY = "/sgame/shop_arena/buy";


    /// <summary>
    /// 竞技场商店刷新
    /// </summary>
    public const string SOTREARENA_REFRESH = "/sgame/shop_arena/rush_shop";



    /// <summary>
    /// 女神卫士商店初始化
    /// </summary>
    public const string STOREATHENA_INIT = "/sgame/shop_guard/get";

    /// <summary>
    /// 女神卫士商店购买
    /// </summary>
    public const string STOREATHENA_BUY = "/sgame/shop_guard/buy";

    /// <summary>
    /// 女神卫士商店刷新
    /// </summary>
    public const string SOTREATHENA_REFRESH = "/sgame/shop_guard/rush_shop";


    /// <summary>
    /// 获取军团技能最低等级
    /// </summary>
    public const string STORE_SOCIATY_SKILL_MIN = "/sgame/army/get_army_skill_mins";


    /// <summary>
    /// 军团商店初始化
    /// </summary>
    public const string STORE_SOCIATY_INIT = "/sgame/shop_army/get";

    /// <summary>
    /// 军团商店购买
    /// </summary>
    public const string STORE_SOCIATY_BUY = "/sgame/shop_army/buy";

    /// <summary>
    /// 军团商店刷新
    /// </summary>
    public const string SOTRE_SOCIATY_REFRESH = "/sgame/shop_army/rush_shop";

    /// <summary>
    /// Push-event name (no leading slash), not a request path. It is listed beside the guild shop
    /// entries but its value names a cross-army-fight privilege award.
    /// </summary>
    public const string STORE_SOCIATY_SKILL_MIN_REFRESHED = "cross_army_fight_privilege_award";



    #region BOSS战

    /// <summary>
    /// 获取Boss战boss列表
    /// </summary>
    public const string ARMY_BOSS_BOSS_LIST = "/sgame/army_boss_port/get_time_info";

    /// <summary>
    /// 获取Boss战信息
    /// </summary>
    public const string ARMY_BOSS_INFO = "/sgame/army_boss_port/get_info";

    /// <summary>
    /// 获取Boss剩余血量
    /// </summary>
    public const string ARMY_BOSS_GET_HP = "/sgame/army_boss_port/get_boss_hp";

    /// <summary>
    /// 进入Boss战
    /// </summary>
    public const string ARMY_BOSS_FIGHT = "/sgame/army_boss_port/fight";

    /// <summary>
    /// 领取Boss战奖励
    /// </summary>
    public const string ARMY_BOSS_AWARD = "/sgame/army_boss_port/award";

    /// <summary>
    /// 获取Boss战排名
    /// </summary>
    public const string ARMY_BOSS_GET_RANK = "/sgame/army_boss_port/rank";

    /// <summary>
    /// Boss战播报
    /// </summary>
    public const string ARMY_BOSS_LISTENING = "army_boss";


    /// <summary>
    /// 一键领取
    /// </summary>
    public const string ARMY_BOSS_ALLAWARD = "/sgame/army_boss_port/award_all";

    #endregion

    #region 圣斗士活动

    /// <summary>
    /// 获取神官商店信息
    /// </summary>
    public const string STORE_SAINT_ARENA_INIT = "/sgame/arena_some_shop/get";

    /// <summary>
    /// 神官商店购买
    /// </summary>
    public const string STORE_SAINT_ARENA_BUY = "/sgame/arena_some_shop/buy";

    /// <summary>
    /// 神官商店刷新
    /// </summary>
    public const string SOTRE_SAINT_ARENA_REFRESH = "/sgame/arena_some_shop/rush_shop";

    /// <summary>
    /// 神略商店获取
    /// </summary>
    public const string SOTRE_ZHAOHUAN_GET = "/sgame/shop_summon/get";

    /// <summary>
    /// 神略商店购买
    /// </summary>
    public const string SOTRE_ZHAOHUAN_BUY = "/sgame/shop_summon/buy";
    #endregion

    #region 神之审判

    /// <summary>
    /// 获取神之审判队伍建议阵容
    /// </summary>
    public const string GOD_TRIAL_GET_SUGGEST_TEAM = "/sgame/divine_test_port/get_suggest_team";

    /// <summary>
    /// 创建队伍
    /// </summary>
    public const string GOD_TRIAL_CREATE_TEAM = "/sgame/divine_test_port/create_team";

    /// <summary>
    /// 获取队伍信息
    /// </summary>
    public const string GOD_TRIAL_GET_TEAM_INFO = "/sgame/divine_test_port/get_team_info";

    /// <summary>
    /// 加入队伍 
    /// </summary>
    public const string GOD_TRIAL_REALYY_JION_TEAM = "/sgame/divine_test_port/join_team";

    /// <summary>
    /// 退出队伍
    /// </summary>
    public const string GOD_TRIAL_QUIT_TEAM = "/sgame/divine_test_port/leave_team";

    /// <summary>
    /// 踢人
    /// </summary>
    public const string GOD_TRIAL_KICK_PEOPLE = "/sgame/divine_test_port/kick_member";

    /// <summary>
    /// 战意宣言
    /// </summary>
    public const string GOD_TRIAL_HELLO_WORLD = "/sgame/divine_test_port/team_board";

    /// <summary>
    /// 神之审判战斗  
    /// </summary>
    public const string GOD_TRIAL_FIGHT = "/sgame/divine_test_port/divine_fight";

    /// <summary>
    /// 保存宝物碎片
    /// </summary>
    public const string GOD_TRIAL_SAVE_NPC_INFO = "/sgame/divine_test_port/save_npc_info";


    /// <summary>
    /// 队伍信息推送
    /// </summary>
    public const string GOD_TRIAL_DIVINE_TEAM = "divine_team";

    /// <summary>
    /// 被T
    /// </summary>
    public const string GOD_TRIAL_DIVINE_KICK = "divine_kick";

    #endregion




    /// <summary>
    /// 团购购买物品
    /// </summary>
    public const string GROUP_BUY_BUY = "/sgame/active_port/group_buy";




    /// <summary>
    /// 找回资源 - 信息
    /// </summary>
    public const string FIND_RESOURCES_GET_INFO = "/sgame/resource_recovery/get_resource_recovery_info";

    /// <summary>
    /// 找回资源 - 领资源
    /// </summary>
    public const string FIND_RESOURCES_GET_AWARDS = "/sgame/resource_recovery/get_resource_recovery_award";

    /// <summary>
    /// 开服金翻牌 - 获取翻牌信息
    /// </summary>
    public const string GOLD_FIIP_BING_GO = "/sgame/active_port/active_get_money_box_info";

    /// <summary>
    /// 开服金翻牌 - 翻牌
    /// </summary>
    public const string GOLD_FLIP_FLOP = "/sgame/active_port/active_open_money_box";

    /// <summary>
    /// 开服金翻牌 - 获取积分奖励
    /// </summary>
    public const string GOLD_FLIP_GET_SCORE = "/sgame/active_port/active_money_box_get_score";

    /// <summary>
    /// 开服金翻牌 - 购买物品
    /// </summary>
    public const string GOLD_FLIP_BUY_PORP = "/sgame/active_port/active_money_box_buy_prop";
    /// <summary>
    /// 聊天
    /// </summary>
    public const string CHAT_SEND = "/sgame/chat";
    /// <summary>
    /// 聊天
    /// </summary>
    public const string CHAT_GET_INFO = "chat";
    /// <summary>
    /// 获取自己的聊天
    /// </summary>
    public const string CHAT_GET_MY_INFO = "/sgame/chat/get_chat_info";
    /// <summary>
    /// 根据index获取聊天
    /// </summary>
    public const string CHAT_GET_INFO_BY_INDEX = "/sgame/chat/get_chat_info_index";
    /// <summary>
    /// 根据uid和index获取聊天
    /// </summary>
    public const string CHAT_GET_USER_INFO = "/sgame/chat/get_role_info";
    /// <summary>
    /// 添加用户到黑名单
    /// </summary>
    public const string CHAT_ADD_TO_BLACKLIST = "/sgame/chat/add_to_blacklist";
    /// <summary>
    /// 黑名单列表
    /// </summary>
    public const string GET_BLACKLIST = "/sgame/chat/get_user_blacklist";
    /// <summary>
    /// 移出黑名单
    /// </summary>
    public const string REMOVE_BLACKLIST = "/sgame/chat/move_out_blacklist";
    /// <summary>
    /// 聊天语音服务器端口-Android
    /// </summary>
    public const string CHAT_AUDIO_SERVER_ANDROID = "/sgame_center/center_chat/center_chat_port_android";
    /// <summary>
    /// 聊天语音服务器端口-Android新端口
    /// </summary>
    public const string CHAT_AUDIO_SERVER_ANDROID_NEW = "/sgame_center/center_chat/center_chat_port_android1";
    /// <summary>
    /// 聊天语音服务器端口-iOS
    /// </summary>
    public const string CHAT_AUDIO_SERVER_IOS = "/sgame_center/center_chat/center_chat_port_ios";
    /// <summary>
    /// 聊天语音服务器端口-iOS新端口
    /// </summary>
    public const string CHAT_AUDIO_SERVER_IOS_NEW = "/sgame_center/center_chat/center_chat_port_ios1";
    /// <summary>
    /// 排行--名人堂
    /// </summary>
    public const string HALL_OF_FAME = "/sgame/cross_hero_rank/get_rank";
    /// <summary>
    /// 排行--排名查询
    /// </summary>
    public const string RANK_GET_INFO = "/sgame/rank/get_rank";
    /// <summary>
    /// 查看排行玩家详细信息
    /// </summary>
    public const string RANK_GET_ROLE_INFO = "/sgame/rank/get_rank_role_info";
    /// <summary>
    /// 查看竞技场的排行玩家阵容信息
    /// </summary>
    public const string RANK_GET_DEFENSIVE = "/sgame/rank/show_arena_array";
    /// <summary>
    /// 获取玩家副本信息
    /// </summary>
    public const string RANK_GET_DUPLICATE = "/sgame/rank/get_duplicate_rank_by_roleuid";
    /// <summary>
    /// 公告
    /// </summary>
    public const string NOTICE_GET_INFO = "/sgame/sys_notice";
    /// <summary>
    /// 活动 列表
    /// </summary>
    public const string ACTIVITY_GET_INFO = "/sgame/activity/front_class_format";
    /// <summary>
    /// 活动 详情
    /// </summary>
    public const string ACTIVITY_DETAIL_INFO = "/sgame/activity/front_details_format";
    /// <summary>
    /// 活动完成领取
    /// </summary>
    public const string ACTIVITY_AWARD_INFO = "/sgame/activity/award_activity";
    /// <summary>
    /// 获取所有活动
    /// </summary>
    public const string ACTIVITY_ALL_ACTIVITY = "/sgame/activity/front_all_activity";
    /// <summary>
    /// 获取限时活动
    /// </summary>
    public const string ACTIVITY_ALL_SERVER_ACTIVITY = "/sgame/server_active_port/get_all_active";

    /// <summary>
    /// 七日登录
    /// </summary>
    public const string SEVEN_GETTASKS = "/sgame/task/get_tasks";

    /// <summary>
    /// 七日登录领取
    /// </summary>
    public const string SEVEN_COMPLETE = "/sgame/task/complete";

    /// <summary>
    /// 七日登录兑换
    /// </summary>
    public const string SEVEN_EXCHANGE = "/sgame/task/exchange";

    /// <summary>
    /// 七日登录推送
    /// </summary>
    public const string SEVEN_UPDATE = "task";

    /// <summary>
    /// 获取主线剧情进度
    /// </summary>
    public const string GAME_STORY_GET_PROGRESS = "/sgame/role/get_theatre_port";

    /// <summary>
    /// 设置主线剧情进度
    /// </summary>
    public const string GAME_STORY_SET_PROGRESS = "/sgame/role/set_theatre_port";

    /// <summary>
    /// 创建军团
    /// </summary>
    public const string JOINSOCIATY_CREATE_ARMY = "/sgame/army/create_army";
    /// <summary>
    /// 获取全部申请
    /// </summary>
    public const string JOINSOCIATY_GET_ALL_APPLY_INFO = "/sgame/army/get_all_apply_info";
    /// <summary>
    /// 查找军团
    /// </summary>
    public const string JOINSOCIATY_SERCH_SOCIATY_INFO = "/sgame/army/search_army_info";
    /// <summary>
    /// 获取军团信息
    /// </summary>
    public const string JOINSOCIATY_GET_INFO = "/sgame/army/get_army_info";
    /// <summary>
    /// 申请加入军团
    /// </summary>
    public const string JOINSOCIATY_APPLY = "/sgame/army/apply_army";
    /// <summary>
    /// 取消申请
    /// </summary>
    public const string JOINSOCIATY_CANCEL_APPLY = "/sgame/army/cancel_army_apply";

    /// <summary>
    /// 我的职位改变
    /// </summary>
    public const string SOCIATYSYSTEM_MY_POSITION_CHANGED = "change_position";
    /// <summary>
    /// 获取世界招募信息
    /// </summary>
    public const string SOCIATYSYSTEM_RECIEVE_WORLD_RECRUIT = "army_release_advertises";
    /// <summary>
    /// 被踢出军团
    /// </summary>
    public const string SOCIATYSYSTEM_BE_QUIT = "bequit";
    /// <summary>
    /// 加人请求改变
    /// </summary>
    public const string SOCIATYSYSTEM_APPLY_LISTEN = "apply_operate";

    /// <summary>
    /// 获取排行信息
    /// </summary>
    public const string SOCIATYSYSTEM_RANK_ARMY_INFO = "/sgame/army/get_army_rank_info";
    /// <summary>
    /// 获取军团信息
    /// </summary>
    public const string SOCIATYSYSTEM_GET_INFO = "/sgame/army/get_army_info";
    /// <summary>
    /// 退出军团
    /// </summary>
    public const string SOCIATYSYSTEM_QUIT = "/sgame/army/quit_army";
    /// <summary>
    /// 踢出者
    /// </summary>
    public const string SOCIATYSYSTEM_KICK_OUT = "/sgame/army/bequit_army";
    /// <summary>
    /// 取消申请
    /// </summary>
    public const string SOCIATYSYSTEM_CANCEL_APPLY = "/sgame/army/cancel_army_apply";
    /// <summary>
    /// 处理申请
    /// </summary>
    public const string SOCIATYSYSTEM_OPERATE_APPLY = "/sgame/army/operate_apply";
    /// <summary>
    /// 捐赠技能
    /// </summary>
    public const string SOCIATYSYSTEM_DONATE_SKILL = "/sgame/army/donate_skill";
    /// <summary>
    /// 军团祭天
    /// </summary>
    public const string SOCIATYSYSTEM_ADD_SKILL = "/sgame/army/set_add_skill";
    /// <summary>
    /// 禅让团长
    /// </summary>
    public const string SOCIATYSYSTEM_CHANGE_LEADER = "/sgame/army/change_army_one";
    /// <summary>
    /// 调整成员职位
    /// </summary>
    public const string SOCIATYSYSTEM_SET_SOMEONE_POSITION = "/sgame/army/change_someone_position";
    /// <summary>
    /// 解散军团
    /// </summary>
    public const string SOCIATYSYSTEM_RELEASE = "/sgame/army/release_army";
    /// <summary>
    /// 取消解散
    /// </summary>
    public const string SOCIATYSYSTEM_CANCEL_RELEASE = "/sgame/army/cancel_release";
    /// <summary>
    /// 修改招募信息
    /// </summary>
    public const string SOCIATYSYSTEM_CHANGE_RECRUITMENT_INFO = "/sgame/army/modify_army_advertising";
    /// <summary>
    /// 修改军团名
    /// </summary>
    public const string SOCIATYSYSTEM_CHANGE_SOCIATY_NAME = "/sgame/army/modify_army_name";
    /// <summary>
    /// 修改军团宣告
    /// </summary>
    public const string SOCIATYSYSTEM_CHANGE_SOCIATY_INFO = "/sgame/army/modify_army_info";
    /// <summary>
    /// 获取申请信息
    /// </summary>
    public const string SOCIATYSYSTEM_GET_APPLY_INFO = "/sgame/army/get_apply_info";
    /// <summary>
    /// 获取推荐信息
    /// </summary>
    public const string SOCIATYSYSTEM_GET_RECRUITMENT_INFO = "/sgame/army/get_advertising";
    /// <summary>
    /// 获取军团技能信息
    /// </summary>
    public const string SOCIATYSYSTEM_GET_ARMY_SKILLS = "/sgame/army/get_army_skills";
    /// <summary>
    /// 获取角色军团信息
    /// </summary>
    public const string SOCIATYSYSTEM_GET_ROLE_INFO = "/sgame/army/get_role_army_info";
    /// <summary>
    /// 军团商店购买
    /// </summary>
    public const string SOCIATYSYSTEM_SHOP_BUY = "/sgame/army/buy";
    /// <summary>
    /// 军团商店信息
    /// </summary>
    public const string SOCIATYSYSTEM_SHOP_GET_INFO = "/sgame/army/extract";
    /// <summary>
    /// 军团商店刷新
    /// </summary>
    public const string SOCIATYSYSTEM_SHOP_FRESH = "/sgame/army/rush_shop";
    /// <summary>
    /// 世界招募
    /// </summary>
    public const string SOCIATYSYSTEM_WORLD_RECRUIT = "/sgame/army/release_advertises";


    //胜利密令
    public const string MAZE_GET_TODAY_MAZE = "/sgame/maze/get_today_maze";
    /// <summary>
    /// Maze group: every entry from here to the sweep path shares the "/sgame/maze/" prefix.
    /// </summary>
    public const string MAZE_GET_TYPE_MAZE = "/sgame/maze/get_type_maze";
    /// <summary>
    /// Maze join request.
    /// </summary>
    public const string MAZE_JOIN_MAZE = "/sgame/maze/join_maze";
    /// <summary>
    /// Maze move request.
    /// </summary>
    public const string MAZE_MOVE = "/sgame/maze/move";
    /// <summary>
    /// Maze event request.
    /// </summary>
    public const string MAZE_EVENT = "/sgame/maze/event";
    /// <summary>
    /// Maze reset request. The buy_reset path below is a separate request.
    /// </summary>
    public const string MAZE_RESET = "/sgame/maze/reset_maze";
    /// <summary>
    /// Paid maze reset. Its value differs from the plain reset only in the last segment.
    /// </summary>
    public const string MAZE_BUY_RESET = "/sgame/maze/buy_reset";
    /// <summary>
    /// Maze finish request.
    /// </summary>
    public const string MAZE_FINISH_TYPE = "/sgame/maze/finish_maze";
    /// <summary>
    /// Request for the finished-maze record.
    /// </summary>
    public const string MAZE_GET_FINISH = "/sgame/maze/get_finish_maze";
    /// <summary>
    /// Single maze sweep. The sweep_all path in the keeper region is a different request.
    /// </summary>
    public const string MAZE_SWEEP = "/sgame/maze/sweep";


    //压力测试
    public const string FIGTN_TEST = "/sgame/fight/test_fight";


    //运营活动

    /// <summary>
    /// 初始化所有的运营活动数据
    /// </summary>
    public const string ACTIVITY_INITDATA = "/sgame/active_port/get_actives";

    /// <summary>
    /// 分享信息
    /// </summary>
    public const string ACTIVITY_GET_SHARE = "/sgame/active_port/get_share";

    /// <summary>
    /// 发送分享信息
    /// </summary>
    public const string ACTIVITY_SEND_SHARE = "/sgame/active_port/game_share";

    /// <summary>
    /// 获取其他频道的主页面信息
    /// </summary>
    public const string GET_ACTIVE_PVE_INFO = "/sgame/active_pve_port/get_active_pve_info";

    /// <summary>
    /// 打开子页面: 协议里面的其他频道的id
    /// </summary>
    public const string GET_ACTIVE_PVE = "/sgame/active_pve_port/get_active_pve";
    /// <summary>
    /// 兑换礼品码
    /// </summary>
    public const string GET_GIFT_CODE = "/sgame/gift_code/award_gift_code";

    /// <summary>
    /// 兑换活动兑换
    /// </summary>
    public const string ACTIVE_EXCHANGE = "/sgame/active_port/exchange";

    /// <summary>
    /// 获取排行榜信息
    /// </summary>
    public const string GET_ROLE_RANK = "/sgame/rank/get_role_rank";

    /// <summary>
    /// 获取成长礼金
    /// </summary>
    public const string GET_GROWTH_PORT = "/sgame/active_growth_port/get";

    /// <summary>
    /// 购买成长礼金
    /// </summary>
    public const string BUY_GROWTH_PORT = "/sgame/active_growth_port/buy";

    /// <summary>
    /// 领取成长礼金
    /// </summary>
    public const string GET_GROWTH_AWARD = "/sgame/active_growth_port/active_growth_award";

    /// <summary>
    /// 获取福利坛
    /// </summary>
    public const string GET_WELFARE_GROWTH = "/sgame/active_port/get_welfare_growth";

    /// <summary>
    /// 购买月卡
    /// </summary>
    public const string GET_MONTH = "/sgame/month_card_port/get_month";

    /// <summary>
    /// 领取月签到
    /// </summary>
    public const string GET_DAILY_AWARD = "/sgame/month_card_port/get_daily_award";

    /// <summary>
    /// 领取限时惊喜兑换
    /// </summary>
    public const string CONSUME_BUY = "/sgame/active_port/buy";

    /// <summary>
    /// 领取豪华
    /// </summary>
    public const string GET_COLLECT = "/sgame/active_port/get";

    /// <summary>
    /// 获取劳动节物品
    /// </summary>
    public const string COLLECT_PROP = "/sgame/active_port/collect_prop";

    /// <summary>
    /// 消耗劳动节物品
    /// </summary>
    public const string CONSUME_PROP = "/sgame/active_port/consume_prop";

    /// <summary>
    /// 许愿
    /// </summary>
    public const string ACTIVITY_WISHING = "/sgame/active_port/wishing";

    /// <summary>
    /// 领取许愿奖励
    /// </summary>
    public const string ACTIVITY_GET_WISHING_AWARD = "/sgame/active_port/get_wishing_award";

    /// <summary>
    /// 七日登录信息
    /// </summary>
    public const string GET_SEVENDAY_LOGIN = "/sgame/active_open_checkin_port/get";

    /// <summary>
    /// 领取七日登录
    /// </summary>
    public const string CHECKIN_SEVENDAY_LOGIN = "/sgame/active_open_checkin_port/checkin";

    /// <summary>
    /// 领取七日登录任务阶段奖励信息
    /// </summary>
    public const string CHECKIN_PROGRESS_AWARD = "/sgame/task/progress_award";

    /// <summary>
    /// 公告推送
    /// </summary>
    public const string ACTIVITY_GLOBAL_MSG = "send_active_limit_ld_msg";

    /// <summary>
    /// 活动兑换
    /// </summary>
    public const string TIMELIMIT_LOTTERY = "/sgame/active_port/lucky_draw";


    /// <summary>
    /// 兑换排行
    /// </summary>
    public const string TIMELIMIT_GET_RANK = "/sgame/active_port/get_rank";

    /// <summary>
    /// 领取积分奖励
    /// </summary>
    public const string TIMELIMIT_GET_AWARD = "/sgame/active_port/get_score_award";

    /// <summary>
    /// 获取商店
    /// </summary>
    public const string STORE_TIME_LIMIT_INIT = "/sgame/shop_score/get";

    /// <summary>
    /// 商店购买
    /// </summary>
    public const string STORE_TIME_LIMIT_BUY = "/sgame/shop_score/buy";

    /// <summary>
    /// 商店刷新
    /// </summary>
    public const string STORE_TIME_LIMIT_RUSH = "/sgame/shop_score/rush_shop";

    /// <summary>
    /// 时空特避兑换排行
    /// </summary>
    public const string TIMESPECIA_GET_RANK = "/sgame/active_port/get_rank";

    /// <summary>
    /// 时空特避抽奖
    /// </summary>
    public const string TIMESPECIA_LOTTERY = "/sgame/active_port/lucky_draw";


    /// <summary>
    /// 领取积分奖励
    /// </summary>
    public const string TIMESPECIA_GET_POINT_AWARD = "/sgame/active_port/get_score_award";

    /// <summary>
    /// 七天特惠购买
    /// </summary>
    public const string DISCOUNT_SEVENDAY_BUY = "/sgame/active_port/seven_day_discount_buy";

    /// <summary>
    /// 七天特惠购买任务信息
    /// </summary>
    public const string DISCOUNT_SEVENDAY_GETINFO = "/sgame/discount_bag/get_discount_bag_info";

    /// <summary>
    /// 七天特惠购买任务领取奖励
    /// </summary>
    public const string DISCOUNT_SEVENDAYFUN_BUY = "/sgame/discount_bag/award_discount_bag";

    /// <summary>
    /// 超级召唤
    /// </summary>
    public const string SUPER_DRAW = "/sgame/active_port/super_draw";

    /// <summary>
    /// 超级池兑换
    /// </summary>
    public const string SUPER_DRAW_EXCHANGE = "/sgame/active_port/super_draw_exchange";

    /// <summary>
    /// 获取超池所获得的全部奖励
    /// </summary>
    public const string GET_POOL_SECURITIES = "/sgame/active_port/get_pool_securities";

    /// <summary>
    /// 领取召唤次数奖励
    /// </summary>
    public const string GET_SUPER_DRAW_COUNT_AWARD = "/sgame/active_port/get_super_draw_times_award";

    /// <summary>
    /// 活动消费推送状态
    /// </summary>
    public const string RECIEVE_USER_COST = "send_active_msg";

    /// <summary>
    /// 活动推送
    /// </summary>
    public const string ACTIVITY_ADDACTIVITY = "send_active";

    /// <summary>
    /// 获取角色资源
    /// </summary>
    public const string GET_ROLE_ROSOURCE = "/sgame/role/get_role_resource";

    /// <summary>
    /// 获取角色pve
    /// </summary>
    public const string GET_ROLE_PVE = "/sgame/role/get_role_pve";

    /// <summary>
    /// 跑马灯
    /// </summary>
    public const string ROLLTIP_NEW = "broadcast";


    /// <summary>
    /// 领取
    /// </summary>
    public const string REGRESSION_GETAWARD = "";

    /// <summary>
    /// 购买特权卡
    /// </summary>
    public const string REGRESSION_BUY = "/sgame/reback/buy";

    /// <summary>
    /// Check-in path for the return-player group under "/sgame/reback/".
    /// </summary>
    public const string REGRESSION_CHECKIN = "/sgame/reback/checkin";

    /// <summary>
    /// 领奖
    /// </summary>
    public const string REGRESSION_BACKGIFT = "/sgame/reback/box";

    /// <summary>
    /// 领取消费
    /// </summary>
    public const string REGRESSION_ACTIVITY = "/sgame/reback/active";

    /// <summary>
    /// 回归大礼推送
    /// </summary>
    public const string SEND_REGRESSION = "send_regression";

    /// <summary>
    /// 获取圣殿祭祀信息
    /// </summary>
    public const string FETE_GET_INFO = "/sgame/sacrifice/get_sacrifice_info";

    /// <summary>
    /// 购买圣斗士神衣部件
    /// </summary>
    public const string FETE_BUY_PART = "/sgame/sacrifice/buy_statue_parts";

    /// <summary>
    /// 购买圣斗士星座挂坠
    /// </summary>
    public const string FETE_BUY_PENDANT = "/sgame/sacrifice/buy_statue_strap";

    //英雄重生
    public const string REBORN_HERO = "/sgame/reborn/hero_reborn";

    /// <summary>
    /// VIP礼包购买
    /// </summary>
    public const string VIP_GIFT_BUY = "/sgame/vip/vip_buy";

    /// <summary>
    /// 获取VIP购买状态
    /// </summary>
    public const string GET_VIP_GIFT_BUY = "/sgame/vip/vip_buy/get";

    /// <summary>
    /// 许愿池
    /// </summary>
    public const string GET_WISHWELL_DATA = "/sgame/active_port/active_wish";

    /// <summary>
    /// 圣衣试炼
    /// </summary>
    public const string CLOTH_SWEEP = "/sgame/cloth_challenge/sweep";

    /// <summary>
    /// 英雄殿重生
    /// </summary>
    public const string REBIRTH = "/sgame/recycle";

    /// <summary>
    /// 获取玩家战力
    /// </summary>
    public const string GET_PLAYER_FIGHT_VALUE = "/sgame/rank/get_role_rank_power";

    /// <summary>
    /// 问答活动 开始答题
    /// </summary>
    public const string QUESTION_BEGINANSWER = "/sgame/active_port/active_answer";

    /// <summary>
    /// 问答活动 获取问题信息
    /// </summary>
    public const string QUESTION_GETQUESTIONINFO = "/sgame/active_port/answer_format_answer";

    /// <summary>
    /// 问答活动领取奖励
    /// </summary>
    public const string QUESTION_GETAWARD = "/sgame/active_port/answer_get_award";

    /// <summary>
    /// 问答活动重置题目
    /// </summary>
    public const string QUESTION_RESET = "/sgame/active_port/answer_updata_pool";

    /// <summary>
    /// 问答活动 获取排行榜
    /// </summary>
    public const string QUESTION_GETRANK = "/sgame/active_port/get_rank";

    /// <summary>
    /// 问答活动 获取自己的排名
    /// </summary>
    public const string QUESTION_GETMYRANK = "/sgame/active_port/get_ranking";

    #region 觉醒圣斗士

    /// <summary>
    /// 切磋信息
    /// </summary>
    public const string FRIENDPVP_GETINFO = "/sgame/relations/get_friend_pvp";

    /// <summary>
    /// 战斗
    /// </summary>
    public const string FRIENDPVP_FIGHT = "/sgame/relations/fight";
    #endregion

    #region 玄言沙昆

    /// <summary>
    /// 处女座活动信息获取
    /// </summary>
    public const string GET_SHAKA_INFO = "/sgame/shaka_insight_port/play";

    /// <summary>
    /// 调整珠子顺序
    /// </summary>
    public const string CHANGE_SHAKA_INFO = "/sgame/shaka_insight_port/change";

    /// <summary>
    /// 购买一串珠子
    /// </summary>
    public const string START_SHAKA_GAME = "/sgame/shaka_insight_port/create_beads";

    /// <summary>
    /// 领取匹配珠子的奖励
    /// </summary>
    public const string GET_SHAKA_AWARD = "/sgame/shaka_insight_port/award";

    /// <summary>
    /// 领取宝箱奖励
    /// </summary>
    public const string GET_SHAKA_BOXAWARD = "/sgame/shaka_insight_port/award_box";

    /// <summary>
    /// 购买所有的珠子
    /// </summary>
    public const string GET_SHAKA_ALLGAME = "/sgame/shaka_insight_port/create_all_beads";

    /// <summary>
    /// 刷新按钮
    /// </summary>
    public const string GET_SHAKA_CHANGEDEADS = "/sgame/shaka_insight_port/change2";

    /// <summary>
    /// 获预兆珠奖励
    /// </summary>
    public const string GET_SHAKA_GETAWARD = "/sgame/shaka_insight_port/all_award";

    #endregion

    /// <summary>
    /// 英雄觉醒
    /// </summary>
    #region
    public const string ROLE_AWAKENING = "/sgame/hero/awaken";
    #endregion

    /// <summary>
    /// 登陆活动
    /// </summary>
    #region
    public const string GET_LOGIN_ACTIVITY = "/sgame/active_port/checkin";
    #endregion

    /// <summary>
    /// 单个子活动
    /// </summary>
    #region
    public const string GET_ACTIVITY_FOR_ONE = "/sgame/active_port/get_actives_designted";
    #endregion

    /// <summary>
    /// 转盘选一类物品活动
    /// </summary>
    #region
    public const string SELCET_ITEM_REWARD = "/sgame/active_port/get_choose";
    #endregion

    /// <summary>
    /// 荣誉勋章商店初始化
    /// </summary>
    public const string GET_COUNTDOWN_STORE_INFO = "/sgame/shop_honor_medal/get";
    /// <summary>
    /// 荣誉勋章商店购买道具
    /// </summary>
    public const string COUNTDOWN_STORE_BUY = "/sgame/shop_honor_medal/buy";

    /// <summary>
    /// 潘多拉宝盒活动信息
    /// </summary>
    public const string GET_PANDORABOX_INFO = "/sgame/active_port/get_pandora_info";
    /// <summary>
    /// 打开房门(消耗钥匙)
    /// </summary>
    public const string OPEN_PANDORABOX = "/sgame/active_port/open_pandora";
    /// <summary>
    /// 领取一个物品
    /// </summary>
    public const string GET_PANDORABOX_AWARD = "/sgame/active_port/get_pandora_award";
    /// <summary>
    /// KiKi抽奖活动
    /// </summary>
    public const string KIKI_CALLSERVERRESULT = "/sgame/active_port/get_kiki_award";
    //领取积分奖励
    public const string KIKI_GETPOINTSAWARD = "/sgame/active_port/get_kiki_score_award";
    //购买游玩次数
    public const string KIKI_BUYPALYTIMES = "/sgame/active_port/buy_kiki_prop";

    /// <summary>
    /// 获取震撼星神战信息
    /// </summary>
    public const string GET_GALAXY_INFO = "/sgame/astrogeddon/get_info";
    /// <summary>
    /// 震撼星神战--保存阵容
    /// </summary>
    public const string GALAXY_UPDATE_TEAM = "/sgame/astrogeddon/update_team";
    /// <summary>
    /// 震撼星神战--获取对手阵容
    /// </summary>
    public const string GALAXY_SHOW_ROLE = "/sgame/astrogeddon/show_role";
    /// <summary>
    /// 震撼星神战--刷新目标
    /// </summary>
    public const string GALAXY_REFRESH_ENEMY = "/sgame/astrogeddon/refresh_enemy";
    /// <summary>
    /// 震撼星神战--购买挑战次数
    /// </summary>
    public const string GALAXY_BUY_PK_COUNT = "/sgame/astrogeddon/buy_pk_count";
    /// <summary>
    /// 震撼星神战--去除冷却时间
    /// </summary>
    public const string GALAXY_CLEAR_CD = "/sgame/astrogeddon/clear_cd";
    /// <summary>
    /// 震撼星神战--开始战斗
    /// </summary>
    public const string GALAXY_FIGHT = "/sgame/astrogeddon/fight";
    /// <summary>
    /// 落点变化推送关键字
    /// </summary>
    public const string CHANGE_RANK_EVENT = "astrogeddon";
    /// <summary>
    /// 震撼星神获取奖励排行
    /// </summary>
    public const string GALAXY_GET_CHANGE_INFO = "/sgame/astrogeddon/get_award_info";

    /// <summary>
    /// 录像观看
    /// </summary>
    public const string NEW_VEDIO_LOOK = "/sgame/battle_log/show";


    /// <summary>
    /// 震撼星神战--战斗记录
    /// </summary>
    public const string GALAXY_CONBAT_LOG = "/sgame/astrogeddon/show_logs";
    /// <summary>
    /// 领取排行榜
    /// </summary>
    public const string GALAXY_RANK_AWARD = "/sgame/astrogeddon/time_award";

    /// <summary>
    /// 战神殿---战斗
    /// </summary>
    public const string ARTIFACT_FIGHT = "/sgame/artifact_port/fight";

    /// <summary>
    /// 战神殿---升阶
    /// </summary>
    public const string ARTIFACT_UPQUALITY = "/sgame/artifact_port/up_quality";


    /// <summary>
    /// 战神殿---觉醒
    /// </summary>
    public const string ARTIFACT_AWAKEN = "/sgame/artifact_port/awaken";

    #region 军团争夺


    /// <summary>
    /// 军团信息获取
    /// </summary>
    public const string GUILD_FIGHT_GET_ARMY_INFO = "/sgame/army_fight_port/get_info";

    /// <summary>
    /// 获取城市信息
    /// </summary>
    public const string GUILD_FIGHT_GET_CITY_INFO = "/sgame/army_fight_port/get_city_info";

    /// <summary>
    /// 驻军团报名
    /// </summary>
    public const string GUILD_FIGHT_APPLY = "/sgame/army_fight_port/enrollment";

    /// <summary>
    /// 调取对手阵容
    /// </summary>
    public const string GUILD_FIGHT_GET_RIVAL_INFO = "/sgame/army_fight_port/get_rival_array_info";

    /// <summary>
    /// 获取自己阵容
    /// </summary>
    public const string GUILD_FIGHT_LINEUP_GET = "/sgame/army_fight_port/get_role_array_info";

    /// <summary>
    /// 增加上阵英雄 
    /// </summary>
    public const string GUILD_FIGHT_LINEUP_ADD = "/sgame/army_fight_port/add_array";

    /// <summary>
    /// 调整城市阵容
    /// </summary>
    public const string GUILD_FIGHT_GUARD_CITY = "/sgame/army_fight_port/set_city_array";

    /// <summary>
    /// 成员排行
    /// </summary>
    public const string GUILD_FIGHT_RANK_INFO = "/sgame/army_fight_port/get_rank";

    /// <summary>
    /// 进攻
    /// </summary>
    public const string GUILD_FIGHT_FIGHT = "/sgame/army_fight_port/fight";

    /// <summary>
    /// 队伍重生
    /// </summary>
    public const string GUILD_FIGHT_RELIFE_TEAM = "/sgame/army_fight_port/array_resurgence";

    /// <summary>
    /// 获取系统聊天信息
    /// </summary>
    public const string GUILD_FIGHT_SYSTEM_CHAT = "/sgame/army_fight_port/get_log";

    /// <summary>
    /// 获取已经参赛的军团信息
    /// </summary>
    public const string GUILD_FIGHT_APPLY_ARMYS = "/sgame/army_fight_port/get_enrollment_info";

    /// <summary>
    /// 根据消费情况来进入军团战
    /// </summary>
    public const string GUILD_FIGHT_GO_MAIN = "/sgame/army_fight_port/go_into_fight";

    /// <summary>
    /// 军团战城战报事件推送
    /// </summary>
    public const string GUILD_FIGHT_CITY_OCCUPY = "army_fight";

    /// <summary>
    /// 领取军团战奖励
    /// </summary>
    public const string GUILD_FIGHT_GET_AWARD = "/sgame/army_fight_port/get_award";

    /// <summary>
    /// 从城市队伍中撤出英雄
    /// </summary>
    public const string GUILD_FIGHT_REVOKE_TEAM = "/sgame/army_fight_port/delete_city_array";

    /// <summary>
    /// Has the same value, "army_fight", as GUILD_FIGHT_CITY_OCCUPY above. A listener on either
    /// constant receives the same push event, so changing one value splits the two.
    /// </summary>
    public const string GUILD_FIGHT_ARMY_CHAT = "army_fight";
    #endregion

    #region 超级嘉年华
    /// <summary>
    /// 获取超级嘉年华信息
    /// </summary>
    public const string SUPER_CARNIVAL_INFO = "/sgame/active_task/get_tasks";
    /// <summary>
    /// 领取超级嘉年华任务奖励
    /// </summary>
    public const string SUPER_CARNIVAL_GET = "/sgame/active_task/complete";
    /// <summary>
    /// 超级嘉年华兑换
    /// </summary>
    public const string SUPER_CARNIVAL_EXCHANGE = "/sgame/active_task/exchange";
    /// <summary>
    /// 超级嘉年华最终奖励
    /// </summary>
    public const string SUPER_CARNIVAL_FINALLY = "/sgame/active_task/progress_award";

    /// <summary>
    /// 超级嘉年华任务文本
    /// </summary>
    public const string SUPER_CARNIVAL_TASK = "active_task";

    /// <summary>
    /// 超级嘉年华任务时间文本
    /// </summary>
    public const string SUPER_CARNIVAL_TASK_TIME = "active_task_time";
    #endregion

    /// <summary>
    /// 圣衣升级
    /// </summary>
    #region
    public const string ADAM_WAR_LEVELUP = "/sgame/hero/adam_war";
    #endregion

    #region 绑定FACEBOOK信息
    /// <summary>
    /// 获取绑定信息
    /// </summary>
    public const string FACEBOOK_INFO = "/sgame/sns/get_sns_info";

    /// <summary>
    /// 绑定操作
    /// </summary>
    public const string FACEBOOK_BINDING = "/sgame/sns/bind";

    /// <summary>
    /// 领取绑定奖励
    /// </summary>
    public const string FACEBOOK_GET_AWARD = "/sgame/sns/get_bind_award";
    #endregion

    #region 泰罗交锋
    /// <summary>
    /// 战斗加协议键值
    /// </summary>
    public const string TW_GET_CMD = "/sgame_center/single_cross_choice_fight/get_fight_cmd";

    /// <summary>
    /// 网络错误的消息
    /// </summary>
    public const string TW_WEB_ERROR = "single_cross_choice_fight_msg_over_error";

    /// <summary>
    /// 战斗开始消息事件名
    /// </summary>
    public const string TW_MSG_START = "single_cross_choice_fight_msg_start";
    /// <summary>
    /// 战斗加协议键值
    /// </summary>
    public const string TW_GET_OTHER_CMD = "/sgame_center/single_cross_choice_fight/get_other_fight_cmd";

    /// <summary>
    /// 匹配成功消息事件名
    /// </summary>
    public const string TW_MATCH_OK = "single_cross_choice_fight_msg_match";

    /// <summary>
    /// 泰罗交锋的信息
    /// </summary>
    public const string TW_GET_INFO = "/sgame/single_cross_choice_fight/get_info";
    /// <summary>
    /// 泰罗交锋的排行信息
    /// </summary>
    public const string TW_GET_RANK_INFO = "/sgame/single_cross_choice_fight/get_rank";


    /// <summary>
    /// 得到挑战成功的回调
    /// </summary>
    public const string TW_GET_FIGHT_RETURN = "/sgame/single_cross_choice_fight/fight_return";

    /// <summary>
    /// 领取积分排行榜的奖励
    /// </summary>
    public const string TW_GET_WEEK_RANK_AWARD = "/sgame/single_cross_choice_fight/get_week_rank_award";

    /// <summary>
    /// 更新队伍
    /// </summary>
    public const string TW_SET_TEAM = "/sgame/single_cross_choice_fight/set_array"; 

    /// <summary>
    /// 匹配
    /// </summary>
    public const string TW_MATCH_OPPONENT = "/sgame/single_cross_choice_fight/join_queue";
    /// <summary>
    /// 泰罗训练匹配
    /// </summary>
    public const string TW_MATCH_TRY = "/sgame/single_cross_choice_fight/exercise";

    /// <summary>
    /// 退出训练匹配
    /// </summary>
    public const string TW_MATCH_TRY_EXIT = "/sgame_center/center_single_cross_choice_fight_port/exit_exercise";
    /// <summary>
    /// 退出匹配
    /// </summary>
    public const string TW_EXIT_MATCH_OPPONENT = "/sgame/single_cross_choice_fight/exit_queue";
    /// <summary>
    /// 退出匹配消息事件名称
    /// </summary>
    public const string TW_EXIT_MATCH = "single_cross_choice_fight_msg_exit_match";

    /// <summary>
    /// 得到商城的相关信息
    /// </summary>
    public const string TW_GET_STORE = "/sgame/shop_single_cross_choice_fight/get";

    /// <summary>
    /// 购买相关内容
    /// </summary>
    public const string TW_BUY_STORE = "/sgame/shop_single_cross_choice_fight/buy";

    /// <summary>
    /// 告诉对面去选择英雄
    /// </summary>
    public const string TW_GOTO_SELECT_ROLE = "/sgame_center/single_cross_choice_fight/choice_ready";

    /// <summary>
    /// 去选择英雄事件的名称
    /// </summary>
    public const string TW_GO_TO_SELECT_ROLE = "single_cross_choice_fight_msg_choice_ready";

    /// <summary>
    /// 选择完英雄供用户发网络数据
    /// </summary>
    public const string TW_SELECT_ROLE_OK = "/sgame_center/single_cross_choice_fight/choice";

    /// <summary>
    /// 选择英雄推送
    /// </summary>
    public const string TW_NET_SEND_ROLE = "single_cross_choice_fight_msg_choice";

    /// <summary>
    /// 收到服务器发的消息同步
    /// </summary>
    public const string TW_NET_SERVER_FRAME_SYNC = "choice_fight_cmd";

    /// <summary>
    /// 检查敌人是否逃跑
    /// </summary>
    public const string TW_CHECK_ENMY_IS_OK = "/sgame_center/center_single_cross_choice_fight_port/target_escape";

    /// <summary>
    /// 保存VOICE
    /// </summary>
    public const string TW_SAVE_VOICE = "/sgame/center_single_cross_choice_fight_port/declaration";

    /// <summary>
    /// 领取每日奖励
    /// </summary>
    public const string TW_GET_EVERYDAY_AWARD = "/sgame/center_single_cross_choice_fight_port/get_daily_award";

    /// <summary>
    /// 对方逃跑了，我获得信息并推送一下更新界面
    /// </summary>
    public const string TW_UPDATE_INFO = "single_cross_choice_fight_msg_escape";


    /// <summary>
    /// Has the same value as LOGIN_CENTER_SERVER. This mode logs in to the central server through
    /// the same path as the first login.
    /// </summary>
    public const string TW_LOGIN_PVP= "/sgame_center/center_login/login"; 
    #endregion

    #region 泰罗交锋战中新增
    /// <summary>
    /// pvp --登陆房间以后获取对方信息
    /// </summary>
    public const string TW_GET_RUN_INFO = "/sgame_center/single_cross_choice_fight/get_run_info";

    /// <summary>
    ///  pvp --开始准备战斗
    /// </summary>
    public const string TW_ENTER_BATTLE_READY = "/sgame_center/single_cross_choice_fight/ready";

    /// <summary>
    /// pvp --所有成员准备 开始战斗
    /// </summary>
    public const string TW_ENTER_BATTLE_OK = "single_cross_choice_fight_msg_fight";

    /// <summary>
    /// pvp--再次挑战
    /// </summary>
    public const string TW_NEXT_BATTLE = "single_cross_choice_fight_msg_next";

    /// <summary>
    /// pvp--战斗结束事件名
    /// </summary>
    public const string TW_OVER = "single_cross_choice_fight_msg_over";

    /// <summary>
    /// pvp--战斗结束发送服务器信息
    /// </summary>
    public const string TW_SERVER_GAME_OVER = "/sgame_center/single_cross_choice_fight/over";

    /// <summary>
    /// pvp--发送服务器端口指令事件
    /// </summary>
    public const string TW_SERVER_CMD = "/sgame_center/single_cross_choice_fight/fight_cmd";

    /// <summary>
    /// pvp---进入战斗资源加载完毕
    /// </summary>
    public const string TW_ENTER_BATTLE_LOAD_OK = "/sgame_center/single_cross_choice_fight/load";

    /// <summary>
    /// pvp--服务器端口告诉客户端开始战斗命令
    /// </summary>
    public const string TW_ENTER_BATTLE_START = "/sgame_center/single_cross_choice_fight/start";


    /// <summary>
    /// pvp--退出匹配队列
    /// </summary>
    public const string TW_EXIT_CENTER_MATCH_OPPONENT = "/sgame_center/center_single_cross_choice_fight_port/exit_queue";

    /// <summary>
    /// pvp--退出准备中的战斗
    /// </summary>
    public const string TW_EXIT_CENTER_READY_FIGHT = "/sgame_center/single_cross_choice_fight/exit_ready";

    /// <summary>
    /// pvp--战斗中认输
    /// </summary>
    public const string TW_GIVEUP = "/sgame_center/single_cross_choice_fight/giveup";

    /// <summary>
    /// pvp 认输事件键值
    /// </summary>
    public const string TW_RECEIVE_GIVEUP = "single_cross_choice_fight_msg_giveup";

    /// <summary>
    /// pvp 发送表情
    /// </summary>
    public const string TW_SEND_EMOJI = "/sgame_center/single_cross_choice_fight/send_emoji";

    /// <summary>
    /// pvp 收到说话信息
    /// </summary>
    public const string TW_RECEIVE_EMOJI = "single_cross_choice_fight_msg_emoji";

    /// <summary>
    /// pvp 收到ready事件
    /// </summary>
    public const string TW_RECEIVE_READY = "single_cross_choice_fight_msg_ready";

    /// <summary>
    /// 得到训练的NPC
    /// </summary>
    public const string TW_TRY_GET_NPC = "/sgame_center/center_single_cross_choice_fight_port/exercise_npc";
    #endregion

    #region 银河擂台对战
    /// <summary>
    /// 加协议消息键值
    /// </summary>
    public const string GALAXYRTPVP_GET_CMD = "/sgame_center/single_cross_pvp/get_fight_cmd";

    /// <summary>
    /// 网络错误的消息
    /// </summary>
    public const string GALAXYRTPVP_WEB_ERROR = "single_cross_pvp_msg_over_error";

    /// <summary>
    /// 战斗开始消息事件名
    /// </summary>
    public const string GALAXYRTPVP_MSG_START = "single_cross_pvp_msg_start";
    /// <summary>
    /// 战斗加协议键值
    /// </summary>
    public const string GALAXYRTPVP_GET_OTHER_CMD = "/sgame_center/single_cross_pvp/get_other_fight_cmd";

    /// <summary>
    /// 匹配成功消息事件名
    /// </summary>
    public const string GALAXYRTPVP_MATCH_OK = "single_cross_pvp_msg_match";

    /// <summary>
    /// 银河擂台的信息
    /// </summary>
    public const string GALAXYRTPVP_GET_INFO = "/sgame/single_cross_pvp/get_info";
    /// <summary>
    /// 银河擂台的排行信息
    /// </summary>
    public const string GALAXYRTPVP_GET_RANK_INFO = "/sgame/single_cross_pvp/get_rank";

    /// <summary>
    /// 得到挑战成功的回调
    /// </summary>
    public const string GALAXYRTPVP_GET_FIGHT_RETURN = "/sgame/single_cross_pvp/fight_return";

    /// <summary>
    /// 领取积分排行榜的奖励
    /// </summary>
    public const string GALAXYRTPVP_GET_WEEK_RANK_AWARD = "/sgame/single_cross_pvp/get_week_rank_award";

    /// <summary>
    /// 更新队伍
    /// </summary>
    public const string GALAXYRTPVP_SET_TEAM = "/sgame/single_cross_pvp/set_array";

    /// <summary>
    /// 匹配
    /// </summary>
    public const string GALAXYRTPVP_MATCH_OPPONENT = "/sgame/single_cross_pvp/join_queue";

    /// <summary>
    /// 退出匹配
    /// </summary>
    public const string GALAXYRTPVP_EXIT_MATCH_OPPONENT = "/sgame/single_cross_pvp/exit_queue";
    /// <summary>
    /// 退出匹配消息事件名称
    /// </summary>
    public const string GALAXYRTPVP_EXIT_MATCH = "single_cross_pvp_msg_exit_match";

    /// <summary>
    /// 得到商城的相关信息
    /// </summary>
    public const string GALAXYRTPVP_GET_STORE = "/sgame/shop_single_cross_pvp/get";

    /// <summary>
    /// 购买相关内容
    /// </summary>
    public const string GALAXYRTPVP_BUY_STORE = "/sgame/shop_single_cross_pvp/buy";

    /// <summary>
    /// 保存自己说的话
    /// </summary>
    public const string GALAXYRTPVP_SET_VOICE = "/sgame/single_cross_pvp/update_declaration";

    /// <summary>
    /// 战斗加协议键值
    /// </summary>
    public const string GALAXYRTPVP_ALL_FIGHT_CMD = "/sgame_center/single_cross_pvp/get_fight_cmd";


    /// <summary>
    /// Has the same value as LOGIN_CENTER_SERVER and TW_LOGIN_PVP. All three modes share one
    /// central login path.
    /// </summary>
    public const string GALAXYRTPVP_LOGIN_PVP = "/sgame_center/center_login/login";


    /// <summary>
    /// pvp --登陆房间以后获取对方信息
    /// </summary>
    public const string GALAXYRTPVP_GET_RUN_INFO = "/sgame_center/single_cross_pvp/get_run_info";

    /// <summary>
    ///  pvp --开始准备战斗
    /// </summary>
    public const string GALAXYRTPVP_ENTER_BATTLE_READY = "/sgame_center/single_cross_pvp/ready";

    /// <summary>
    /// pvp --所有成员准备 开始战斗
    /// </summary>
    public const string GALAXYRTPVP_ENTER_BATTLE_OK = "single_cross_pvp_msg_fight";

    /// <summary>
    /// pvp--再次挑战
    /// </summary>
    public const string GALAXYRTPVP_NEXT_BATTLE = "single_cross_pvp_msg_next";

    /// <summary>
    /// pvp--战斗结束事件名
    /// </summary>
    public const string GALAXYRTPVP_OVER = "single_cross_pvp_msg_over";

    /// <summary>
    /// pvp--战斗区分协议事件
    /// </summary>
    public const string GALAXYRTPVP_SERVER_FRAME_SYNC = "center_single_cross_pvp_cmd";

    /// <summary>
    /// pvp--战斗结束发送服务器信息
    /// </summary>
    public const string GALAXYRTPVP_SERVER_GAME_OVER = "/sgame_center/single_cross_pvp/over";

    /// <summary>
    /// pvp--发送服务器端口指令事件
    /// </summary>
    public const string GALAXYRTPVP_SERVER_CMD = "/sgame_center/single_cross_pvp/fight_cmd";

    /// <summary>
    /// pvp---进入战斗资源加载完毕
    /// </summary>
    public const string GALAXYRTPVP_ENTER_BATTLE_LOAD_OK = "/sgame_center/single_cross_pvp/load";

    /// <summary>
    /// pvp--服务器端口告诉客户端开始战斗命令
    /// </summary>
    public const string GALAXYRTPVP_ENTER_BATTLE_START = "/sgame_center/single_cross_pvp/start";


    /// <summary>
    /// pvp--退出匹配队列
    /// </summary>
    public const string GALAXYRTPVP_EXIT_CENTER_MATCH_OPPONENT = "/sgame_center/center_single_cross_pvp_port/exit_queue";

    /// <summary>
    /// pvp--退出准备中的战斗
    /// </summary>
    public const string GALAXYRTPVP_EXIT_CENTER_READY_FIGHT = "/sgame_center/single_cross_pvp/exit_ready";

    /// <summary>
    /// pvp--战斗中认输
    /// </summary>
    public const string GALAXYRTPVP_GIVEUP = "/sgame_center/single_cross_pvp/giveup";

    /// <summary>
    /// pvp 认输事件键值
    /// </summary>
    public const string GALAXYRTPVP_RECEIVE_GIVEUP = "single_cross_pvp_msg_giveup";

    /// <summary>
    /// pvp 发送表情
    /// </summary>
    public const string GALAXYRTPVP_SEND_EMOJI = "/sgame_center/single_cross_pvp/send_emoji";

    /// <summary>
    /// pvp 收到说话信息
    /// </summary>
    public const string GALAXYRTPVP_RECEIVE_EMOJI = "single_cross_pvp_msg_emoji";

    /// <summary>
    /// pvp 收到ready事件
    /// </summary>
    public const string GALAXYRTPVP_RECEIVE_READY = "single_cross_pvp_msg_ready";

    #endregion

    #region 战神英雄试用服

    /// <summary>
    /// 获取战神英雄试用服信息
    /// </summary>
    public const string FIGHTER_EX_GET_ROLE = "/sgame/fighter_trial_port/get_character";

    /// <summary>
    /// 开放指定英雄
    /// </summary>
    public const string FIGHTER_EX_SELECT_ROLE = "/sgame/fighter_trial_port/select_character";

    /// <summary>
    /// 刷新英雄
    /// </summary>
    public const string FIGHTER_EX_REFRESH_ROLE = "/sgame/fighter_trial_port/refresh_character";

    /// <summary>
    /// 进入战斗
    /// </summary>
    public const string FIGHTER_EX_FIGHT = "/sgame/fighter_trial_port/fight";

    /// <summary>
    /// 领取档次奖励
    /// </summary>
    public const string FIGHTER_EX_GET_AWARD = "/sgame/fighter_trial_port/get_final_award";

    /// <summary>
    /// 扫荡
    /// </summary>
    public const string FIGHTER_EX_SWEEP = "/sgame/fighter_trial_port/sweep";
    #endregion

    /// <summary>
    /// 七夕
    /// </summary>
    public const string MAGIC_MIRROR_PLAY = "/sgame/active_port/magic_mirror";

    #region 开服雪人
    /// <summary>
    /// 请求雪人活动的信息
    /// </summary>
    public const string SNOWMAN_GET_COUNT = "/sgame/active_port/get_active_info";

    /// <summary>
    /// 堆雪人
    /// </summary>
    public const string SNOWMAN_ADD_ITEM = "/sgame/active_port/consume_snowman_prop";
    #endregion 

    /// <summary>
    /// 周年庆堆雪人
    /// </summary>
    public const string ANNIVERSARY_SNOWMAN_ADD_ITEM = "/sgame/active_port/anniversary_cake";

    #region 成就系统
    /// <summary>
    /// 获取成就系统数据
    /// </summary>
    public const string ACHIEVEMENT_GET_INFO = "/sgame/achievement/get_achievement";

    /// <summary>
    /// 领取成就系统大奖
    /// </summary>
    public const string ACHIEVEMENT_GET_AWARD = "/sgame/achievement/complete_achievement";

    /// <summary>
    /// 设置成就称号
    /// </summary>
    public const string ACHIEVEMENT_SET_TITTLE = "/sgame/achievement/set_title";
    #endregion

    #region 扭蛋
    /// <summary>
    /// 移动一步
    /// </summary>
    public const string KLOTSKI_MOVE = "/sgame/active_port/klotski";

    /// <summary>
    /// 排名奖励
    /// </summary>
    public const string KLOTSKI_Rank = "/sgame/active_port/get_rank";
    #endregion

    #region 年兽大闯关
    /// <summary>
    /// 领取阶段奖励
    /// </summary>
    public const string ACTIVE_YEAR_FIGHT_GET_AWARD = "/sgame/active_port/active_year_fight_get_award";

    /// <summary>
    /// 赠送礼包
    /// </summary>
    public const string ACTIVE_YEAR_FIGHT_SEND_GIFT = "/sgame/active_port/active_year_fight_send_gift";

    /// <summary>
    /// 获取礼包
    /// </summary>
    public const string ACTIVE_YEAR_FIGHT_GET_GIFT = "/sgame/active_port/active_year_fight_get_gift";

    /// <summary>
    /// 赠送记录
    /// </summary>
    public const string ACTIVE_YEAR_FIGHT_GET_LOG = "/sgame/active_port/active_year_fight_get_log";

    /// <summary>
    /// 获取排名
    /// </summary>
    public const string ACTIVE_YEAR_FIGHT_GET_RANK = "/sgame/active_port/get_rank";

    /// <summary>
    /// 返回礼包数据
    /// </summary>
    public const string ACTIVE_YEAR_SEND_ACTIVE_YEAR_GIFT_MSG = "send_active_year_gift_msg";
    #endregion

    #region 英雄皮肤
    /// <summary>
    /// 英雄皮肤
    /// </summary>
    public const string ROLE_SKIN = "/sgame/hero/hero_skin";
    #endregion

    #region 荣耀战争
    /// <summary>
    /// 报名
    /// </summary>
    public const string HONOUR_WAR_ENROLL = "/sgame/single_cross_fight_port/enrollment";
    /// <summary>
    /// 海选战斗
    /// </summary>
    public const string HONOUR_WAR_SIFTING_FIGHT = "/sgame/single_cross_fight_port/fight";
    /// <summary>
    /// 获取排行榜
    /// </summary>
    public const string HONOUR_WAR_GET_RANK = "/sgame/single_cross_fight_port/get_rank";
    /// <summary>
    /// 荣耀战争初始化
    /// </summary>
    public const string HONOUR_WAR_INIT_INFO = "/sgame/single_cross_fight_port/get_info";
    /// <summary>
    /// 刷新守卫阵容
    /// </summary>
    public const string HONOUR_WAR_GUARD_TEAM = "/sgame/single_cross_fight_port/update_role_info";
    /// <summary>
    /// 买玩家
    /// </summary>
    public const string HONOUR_WAR_SET_BET = "/sgame/single_cross_fight_port/set_bet";
    /// <summary>
    /// 获取玩家买的信息
    /// </summary>
    public const string HONOUR_WAR_GET_BET_INFO = "/sgame/single_cross_fight_port/get_bet";
    /// <summary>
    /// 领取买奖励
    /// </summary>
    public const string HONOUR_WAR_GET_BET_AWARD = "/sgame/single_cross_fight_port/get_bet_award";
    /// <summary>
    /// 竞猜信息
    /// </summary>
    public const string HONOUR_WAR_GUESS = "/sgame/single_cross_fight_port/guess";
    /// <summary>
    /// 获取竞猜信息
    /// </summary>
    public const string HONOUR_WAR_GET_GUESS_INFO = "/sgame/single_cross_fight_port/get_guess";
    /// <summary>
    /// 领取竞猜奖励
    /// </summary>
    public const string HONOUR_WAR_GET_GUESS_AWARD = "/sgame/single_cross_fight_port/get_guess_award";
    /// <summary>
    /// 领取宝箱
    /// </summary>
    public const string HONOUR_WAR_GET_OPEN_BOX = "/sgame/single_cross_fight_port/open_box";
    /// <summary>
    /// 购买次数
    /// </summary>
    public const string HONOUR_WAR_BUY_TIMES = "/sgame/single_cross_fight_port/buy_times";
    /// <summary>
    /// 换对手
    /// </summary>
    public const string HONOUR_WAR_UPDATE_TARGET = "/sgame/single_cross_fight_port/update_target";
    /// <summary>
    /// 领取昨天排行榜奖励
    /// </summary>
    public const string HONOUR_WAR_GET_LASTRANK_AWARD = "/sgame/single_cross_fight_port/get_day_rank_award";
    /// <summary>
    /// 观看录像
    /// </summary>
    public const string HONOUR_WAR_GET_BATTLE_LOG = "/sgame/single_cross_fight_port/get_battle_log";
    /// <summary>
    /// 获取Log
    /// </summary>
    public const string HONOUR_WAR_GET_LOG = "/sgame/single_cross_fight_port/get_log";
    /// <summary>
    /// 获取log英雄
    /// </summary>
    public const string HONOUR_WAR_GET_LOG_HEROS = "/sgame/single_cross_fight_port/get_log_array";
    /// <summary>
    /// 获取赔率
    /// </summary>
    public const string HONOUR_WAR_GET_RATE = "/sgame/single_cross_fight_port/get_odds";
    /// <summary>
    /// 商城购买
    /// </summary>
    public const string HONOUR_WAR_SHOP_BUY = "/sgame/shop_single_cross_fight/buy";
    /// <summary>
    /// 商店获取
    /// </summary>
    public const string HONOUR_WAR_SHOP_GET = "/sgame/shop_single_cross_fight/get";

    /// <summary>
    /// 广播 服务器发来的状态
    /// </summary>
    public const string HONOUR_WAR_BLOBAL = "single_cross_state";

    /// <summary>
    /// 广播 有人赢了
    /// </summary>
    public const string HONOUR_WAR_SFRECORD_BLOBAL = "single_cross_fight_point";

    /// <summary>
    /// 得到海选的录像
    /// </summary>
    public const string HONOUR_WAR_SIFTING_RECORD = "/sgame/single_cross_fight_port/get_fight_log_info";
    #endregion

    /// <summary>
    /// 获取红点
    /// </summary>
    public const string MAIN_UI_BATTLE_GROUND = "/sgame/role/get_red_point";

    #region 军团决战
    /// <summary>
    /// 军团信息获取
    /// </summary>
    public const string GUILD_DEFINITELY_GET_ARMY_INFO = "/sgame/army_definitely_port/get_info";

    /// <summary>
    /// 获取城市信息
    /// </summary>
    public const string GUILD_DEFINITELY_GET_CITY_INFO = "/sgame_center/center_cross_army_fight_port/get_city_info";

    /// <summary>
    /// 驻军团报名
    /// </summary>
    public const string GUILD_DEFINITELY_APPLY = "/sgame/army_definitely_port/enrollment";

    /// <summary>
    /// 调取对手阵容
    /// </summary>
    public const string GUILD_DEFINITELY_GET_RIVAL_INFO = "/sgame_center/center_cross_army_fight_port/get_rival_array_info";

    /// <summary>
    /// 获取自己阵容
    /// </summary>
    public const string GUILD_DEFINITELY_LINEUP_GET = "/sgame_center/center_cross_army_fight_port/get_role_array_info";

    /// <summary>
    /// 增加上阵英雄 
    /// </summary>
    public const string GUILD_DEFINITELY_LINEUP_ADD = "/sgame_center/center_cross_army_fight_port/add_array";

    /// <summary>
    /// 调整城市阵容
    /// </summary>
    public const string GUILD_DEFINITELY_GUARD_CITY = "/sgame_center/center_cross_army_fight_port/set_city_array";

    /// <summary>
    /// 成员排行
    /// </summary>
    public const string GUILD_DEFINITELY_RANK_INFO = "/sgame_center/center_cross_army_fight_port/get_rank";

    /// <summary>
    /// 进攻
    /// </summary>
    public const string GUILD_DEFINITELY_FIGHT = "/sgame_center/center_cross_army_fight_port/fight";

    /// <summary>
    /// 队伍重生
    /// </summary>
    public const string GUILD_DEFINITELY_RELIFE_TEAM = "/sgame_center/center_cross_army_fight_port/array_resurgence";

    /// <summary>
    /// 获取系统聊天信息
    /// </summary>
    public const string GUILD_DEFINITELY_SYSTEM_CHAT = "/sgame_center/center_cross_army_fight_port/get_chat";

    /// <summary>
    /// 获取已经参赛的军团信息
    /// </summary>
    public const string GUILD_DEFINITELY_APPLY_ARMYS = "/sgame/army_definitely_port/get_enrollment_info";

    /// <summary>
    /// 参加聊天信息
    /// </summary>
    public const string GUILD_DEFINITELY_SEND_CHAT = "/sgame_center/center_cross_army_fight_port/fight_chat";

    /// <summary>
    /// 获得战报
    /// </summary>
    public const string GUILD_DEFINITELY_GET_BATTLE = "/sgame_center/center_cross_army_fight_port/get_log";

    /// <summary>
    /// 根据消费情况来进入军团战
    /// </summary>
    public const string GUILD_DEFINITELY_GO_MAIN = "/sgame/army_definitely_port/go_into_fight";

    /// <summary>
    /// 军团战城战报事件推送
    /// </summary>
    public const string GUILD_DEFINITELY_CITY_OCCUPY = "cross_army_fight_msg";

    /// <summary>
    /// 领取军团战奖励
    /// </summary>
    public const string GUILD_DEFINITELY_GET_AWARD = "/sgame_center/center_cross_army_fight_port/get_award";

    /// <summary>
    /// 从城市队伍中撤出英雄
    /// </summary>
    public const string GUILD_DEFINITELY_REVOKE_TEAM = "/sgame_center/center_cross_army_fight_port/delete_city_array";

    /// <summary>
    /// Has the same value, "cross_army_fight_msg", as GUILD_DEFINITELY_CITY_OCCUPY above. A
    /// listener on either constant receives the same push event.
    /// </summary>
    public const string GUILD_DEFINITELY_ARMY_CHAT = "cross_army_fight_msg";

    /// <summary>
    /// 获取旧的信息 1
    /// </summary>
    public const string GUILD_DEFINITELY_ARMY_GET_STATE_INFO  = "/sgame/cross_army_fight_port/get_info";

    /// <summary>
    /// 获取军团战的排行信息
    /// </summary>
    public const string GUILD_DEFINITELY_ARMY_GET_MAIN_INFO = "/sgame_center/center_cross_army_fight_port/get_info";

    /// <summary>
    /// 更新军团守护地的信息
    /// </summary>
    public const string GUILD_DEFINITELY_ARMY_SET_TEAM = "/sgame/cross_army_fight_port/set_array";

    /// <summary>
    /// 获取军团旧的信息
    /// </summary>
    public const string GUILD_DEFINITELY_ARMY_GET_OLD_RANK = "/sgame/cross_army_fight_port/get_old_info";

    /// <summary>
    /// 正在观看
    /// </summary>
    public const string GUILD_DEFINITELY_ARMY_LOOK = "/sgame_center/center_cross_army_fight_port/get_watching_info";

    /// <summary>
    /// 正在观看
    /// </summary>
    public const string GUILD_DEFINITELY_ARMY_LOOK_WATHING = "/sgame/cross_army_fight_port/watching";


    #endregion

    /// <summary>
    /// Takes every mail attachment at once. EMAIL_GETAWARD ("/sgame/mail/take") takes a single one.
    /// </summary>
    public const string ONE_EMAIL_GETAWARD = "/sgame/mail/take_all";

    #region 成就系统
    /// <summary>
    /// 领取全部任务奖励
    /// </summary>
    public const string TASK_SYSTEM_ONE_BTN_GET_REWARD = "/sgame/achieve/complete_all_achieve";
    #endregion

    #region 幸运扭蛋
    /// <summary>
    /// 新计时转盘
    /// </summary>
    public const string NEW_TIME_SUMMON = "/sgame/active_port/active_day_draw";
    #endregion

    #region 限时召唤战衣
    /// <summary>
    /// 得到战衣的信息获取
    /// </summary>
    public const string COAT_GET_INFO = "/sgame/brand/get_brand_info";
    /// <summary>
    /// 买一件战衣
    /// </summary>
    public const string OPEN_COAT = "/sgame/brand/open_brand";
    /// <summary>
    /// 提升战衣
    /// </summary>
    public const string UP_COAT = "/sgame/brand/up_brand";
    #endregion

    #region 荣耀冠军赛
    /// <summary>
    /// 得到荣耀冠军赛的信息获取
    /// </summary>
    public const string SERVER_WAR_GET_INFO = "/sgame/cross_honor_fight_port/get_info";
    /// <summary>
    /// 荣耀冠军报名
    /// </summary>
    public const string SERVER_WAR_MATCH = "/sgame/cross_honor_fight_port/enrollment";
    /// <summary>
    /// 服务器发送信息来组装信息
    /// </summary>
    public const string SERVER_WAR_CENTER_GET_INFO = "/sgame_center/center_cross_honor_fight_port/get_info";

    /// <summary>
    /// 获取城池信息
    /// </summary>
    public const string SERVER_WAR_CENTER_GET_CITY_INFO = "/sgame_center/center_cross_honor_fight_port/get_city_info";

    /// <summary>
    /// 获取队伍的信息
    /// </summary>
    public const string SERVER_WAR_CENTER_GET_TEAM_INFO = "/sgame_center/center_cross_honor_fight_port/get_array_info";

    /// <summary>
    /// 进攻
    /// </summary>
    public const string SERVER_WAR_CENTER_FIGHT = "/sgame_center/center_cross_honor_fight_port/fight";

    /// <summary>
    /// 移动队伍
    /// </summary>
    public const string SERVER_WAR_CENTER_MOVE_TEAM = "/sgame_center/center_cross_honor_fight_port/move_city_array";


    /// <summary>
    /// 荣耀冠军积分排行
    /// </summary>
    public const string SERVER_WAR_CENTER_HURT_RANK = "/sgame_center/center_cross_honor_fight_port/get_rank";

    /// <summary>
    /// 荣耀冠军积分奖励
    /// </summary>
    public const string SERVER_WAR_CENTER_HURT_AWARD = "/sgame_center/center_cross_honor_fight_port/get_award";

    /// <summary>
    /// 荣耀冠军赛战报
    /// </summary>
    public const string SERVER_WAR_CENTER_LOG = "/sgame_center/center_cross_honor_fight_port/get_log";

    /// <summary>
    /// 荣耀冠军赛 参赛聊天信息
    /// </summary>
    public const string SERVER_WAR_CENTER_SEND_CHAT = "/sgame_center/center_cross_honor_fight_port/fight_chat";

    /// <summary>
    /// 荣耀冠军赛 服务端事件响应
    /// </summary>
    public const string SERVER_WAR_CENTER_NET = "cross_honor_fight_msg";

    /// <summary>
    /// 获取聊天信息
    /// </summary>
    public const string SERVER_WAR_CENTER_GET_CHAT = "/sgame_center/center_cross_honor_fight_port/get_chat";

    //发送复活
    public const string SERVER_WAR_CENTER_GET_FH = "/sgame_center/center_cross_honor_fight_port/revive_array";
    #endregion

    #region 冥王入侵
    /// <summary>
    /// 得到冥王入侵活动的信息
    /// </summary>
    public const string HADES_GET_INFO = "/sgame/hades_invasion/get_info";

    /// <summary>
    /// 冥王入侵活动的战斗
    /// </summary>
    public const string HADES_FIGHT = "/sgame/hades_invasion/fight";

    /// <summary>
    /// 领取冥王入侵伤害奖励
    /// </summary>
    public const string HADES_HARM_AWARD = "/sgame/hades_invasion/harm_award";

    /// <summary>
    /// 领取冥王入侵击杀奖励
    /// </summary>
    public const string HADES_BOSS_AWARD = "/sgame/hades_invasion/boss_award";

    /// <summary>
    /// 得到冥王入侵的排行榜
    /// </summary>
    public const string HADES_GET_RANK = "/sgame/hades_invasion/get_rank";

    /// <summary>
    /// 得到冥王入侵击杀人的信息
    /// </summary>
    public const string HADES_GET_BOSS_HIT_RANK = "/sgame/hades_invasion/get_boss_rank";

    /// <summary>
    /// 推送
    /// </summary>
    public const string HADES_INVASION_HARM = "hades_invasion_harm";
    #endregion

    #region 人气之王的协议
    /// <summary>
    /// 排行榜
    /// </summary>
    public const string MOODS_KING_RANK = "/sgame/active_port/get_rank";

    /// <summary>
    /// 充值金额
    /// </summary>
    public const string MOODS_KING_GET_AWARD = "/sgame/active_port/get_kiki_score_award";

    /// <summary>
    /// 充值M币转换成票数
    /// </summary>
    public const string MOODS_KING_GET_CUR_THEME_ALL_TICKET = "/sgame/active_port/popular_king";
    #endregion

    #region 跨服组队
    /// <summary>
    /// 跨服的聊天接口的协议
    /// </summary>
    public const string TEAMSERVERWAR_CROSS_GET_CHAT = "/sgame/cross_team_fight_port/get_chat";

    /// <summary>
    /// 跨服的聊天接口的协议
    /// </summary>
    public const string TEAMSERVERWAR_CROSS_SEND_CHAT = "/sgame/cross_team_fight_port/set_chat";

    /// <summary>
    /// 跨服的推送信息
    /// </summary>
    public const string TEAMSERVERWAR_CROSS_TEAM_MSG = "cross_team_msg";

    /// <summary>
    /// 组队信息的推送
    /// </summary>
    public const string TEAMSERVERWAR_PLEASE_ROLE = "/sgame/cross_team_fight_port/please_role";

    /// <summary>
    /// 获取跨服组队信息
    /// </summary>
    public const string TEAMSERVERWAR_GETINFO = "/sgame/cross_team_fight_port/get_info";

    /// <summary>
    /// 跨服组队更新自己的阵容
    /// </summary>
    public const string TEAMSERVERWAR_UPDATE_TEAM = "/sgame/cross_team_fight_port/update_arrays";

    /// <summary>
    /// 得到玩家的买的信息
    /// </summary>
    public const string TEAMSERVERWAR_GET_BET = "/sgame/cross_team_fight_port/get_bet";

    /// <summary>
    /// 报名参加
    /// </summary>
    public const string TEAMSERVERWAR_ENROLL = "/sgame/cross_team_fight_port/enrollment";

    /// <summary>
    /// 得到队伍列表
    /// </summary>
    public const string TEAMSERVERWAR_GETTEAMLIST = "/sgame/cross_team_fight_port/get_team";

    /// <summary>
    /// 加入一个队伍
    /// </summary>
    public const string TEAMSERVERWAR_TEAMJOIN = "/sgame/cross_team_fight_port/add_team";

    /// <summary>
    /// 退出一个队伍
    /// </summary>
    public const string TEAMSERVERWAR_TEAMEXIT = "/sgame/cross_team_fight_port/exit_team";

    /// <summary>
    /// 自己创建一个队伍
    /// </summary>
    public const string TEAMSERVERWAR_TEAMCREATE = "/sgame/cross_team_fight_port/creat_team";
    /// <summary>
    /// 自己是队长的修改阵容
    /// </summary>
    public const string TEAMSERVERWAR_TEAMMODIFY = "/sgame/cross_team_fight_port/update_arrays";

    /// <summary>
    /// 自己是队长的刷新推荐阵容
    /// </summary>
    public const string TEAMSERVERWAR_TEAMREFRESH = "/sgame/cross_team_fight_port/update_recommend";

    /// <summary>
    /// 获取自己的邀请列表的阵容
    /// </summary>
    public const string TEAMSERVERWAR_GETINVITELIST = "/sgame/cross_team_fight_port/get_please";
    #endregion

    #region 全服扭蛋机

    /// <summary>
    /// 扭蛋机
    /// </summary>
    public const string HAPPY_GASHAPON = "/sgame/active_port/active_happy_egg";

    /// <summary>
    /// 扭蛋机日志
    /// </summary>
    public const string HAPPY_GASHAPON_LOG = "/sgame/active_port/active_happy_egg_log";
    #endregion

    #region 跨服组队 新增协议
    /// <summary>
    /// 获取跨服组队 排行榜 的奖励
    /// </summary>
    public const string TEAMSERVERWAR_GET_DAY_AWARD = "/sgame/cross_team_fight_port/get_point_award";

    /// <summary>
    /// 获取跨服组队 累计榜 的奖励
    /// </summary>
    public const string TEAMSERVERWAR_GET_BOX_AWARD = "/sgame/cross_team_fight_port/get_day_award";

    /// <summary>
    /// 跨服组队 兑换商城初始化
    /// </summary>
    public const string TEAMSERVERWAR_GET_SHOP_INFO = "/sgame/shop_shop_cross_team_fight/get";
    /// <summary>
    /// 跨服组队 兑换商城 购买道具
    /// </summary>
    public const string TEAMSERVERWAR_BUY_SHOP_ITEM = "/sgame/shop_shop_cross_team_fight/buy";

    /// <summary>
    /// 跨服组队 战斗录像
    /// </summary>
    public const string TEAMSERVERWAR_GET_LOG = "/sgame/cross_team_fight_port/get_log";

    /// <summary>
    /// 跨服组队积分排行
    /// </summary>
    public const string TEAMSERVERWAR_GET_RANK = "/sgame/cross_team_fight_port/get_rank";

    /// <summary>
    /// 状态变化
    /// </summary>
    public const string TEAMSERVERWAR_STATE_CHANGE = "cross_team_state";

    /// <summary>
    /// 获取跨服组队赔率
    /// </summary>
    public const string TEAMSERVERWAR_GET_RATE = "/sgame/cross_team_fight_port/get_odds";

    /// <summary>
    /// 跨服组队 竞猜
    /// </summary>
    public const string TEAMSERVERWAR_SET_BET = "/sgame/cross_team_fight_port/set_bet";

    /// <summary>
    /// 跨服组队 领取竞猜
    /// </summary>
    public const string TEAMSERVERWAR_GET_BET_AWARD = "/sgame/cross_team_fight_port/get_bet_award";
    #endregion

    /// <summary>
    /// 萌新礼包--领奖
    /// </summary>
    public const string LAPA_GET_AWARD = "/sgame/active_port/get_kiki_score_award";

    /// <summary>
    /// 萌新礼包 -- 抽奖
    /// </summary>
    public const string LAPA_LOTTERY = "/sgame/active_port/active_lucky_fruit";

    #region 周年庆年兽大闯关
    /// <summary>
    /// 赠送礼包
    /// </summary>
    public const string ACTIVE_ANNIVERSARY_FIGHT_SEND_GIFT = "/sgame/active_port/active_anniversary_fight_send_gift";

    /// <summary>
    /// 获取礼包
    /// </summary>
    public const string ACTIVE_ANNIVERSARY_FIGHT_GET_GIFT = "/sgame/active_port/active_anniversary_fight_get_gift";

    /// <summary>
    /// 返回礼包数据
    /// </summary>
    public const string ACTIVE_ANNIVERSARY_SEND_ACTIVE_YEAR_GIFT_MSG = "send_active_anniversary_gift_msg";
    #endregion

    #region 周年庆全民PK
    /// <summary>
    /// 拼图投票
    /// </summary>
    public const string PUZZLE_Com = "/sgame/active_port/active_puzzle";
    #endregion


    #region 星域争夺
    /// <summary>
    /// 星域争夺获取信息
    /// </summary>
    public const string RELIC_GET_INFO = "/sgame/cross_battle_port/get_info";

    /// <summary>
    /// 星域争夺创建小队
    /// </summary>
    public const string RELIC_CREATE_TEAM = "/sgame/cross_battle_port/create_team";

    /// <summary>
    /// 星域争夺购买抢夺次数
    /// </summary>
    public const string RELIC_BUY_LOOT_COUNT = "/sgame/cross_battle_port/buy_fight_times";

    /// <summary>
    /// 星域争夺购买换一批伙伴次数
    /// </summary>
    public const string RELIC_BUY_REFRESH_COUNT = "/sgame/cross_battle_port/buy_refresh_times";

    /// <summary>
    /// 星域争夺领取工作伙伴
    /// </summary>
    public const string RELIC_GET_WORK_AWARDS = "/sgame/cross_battle_port/gain_resource";

    /// <summary>
    /// 星域争夺 掠夺奖励
    /// </summary>
    public const string RELIC_LOOT_AWARD = "/sgame/cross_battle_port/fight_award";

    /// <summary>
    /// 探索
    /// </summary>
    public const string RELIC_EXPLORE = "/sgame/cross_battle_port/action_explore";

    /// <summary>
    /// 调整小队阵型
    /// </summary>
    public const string RELIC_ADJUST = "/sgame/cross_battle_port/exchange_team";

    /// <summary>
    /// 星域争夺商店初始化
    /// </summary>
    public const string RELIC_SHOP_GET = "/sgame/shop_cross_battle/get";
    /// <summary>
    /// 星域争夺兑换购买道具
    /// </summary>
    public const string RELIC_SHOP_BUY = "/sgame/shop_cross_battle/buy";

    /// <summary>
    /// 获取红点
    /// </summary>
    public const string RELIC_GET_RED = "/sgame/cross_battle_port/get_red_point";
    /// <summary>
    /// 兑换掠夺的星石奖励
    /// </summary>
    public const string RELIC_EXCHANGE_AWARDS = "/sgame/cross_battle_port/exchange_resource";
    /// <summary>
    /// 获取跨服星域争夺基本信息
    /// </summary>
    public const string RELIC_CENTER_GET_INFO = "/sgame_center/center_cross_battle/get_player_info";
    /// <summary>
    /// 获取跨服服务器列表
    /// </summary>
    public const string RELIC_CENTER_GET_SERVERLIST = "/sgame_center/center_cross_battle/get_server_list";
    /// <summary>
    /// 星域争夺获取战场信息
    /// </summary>
    public const string RELIC_CENTER_GET_ROOM_INFO = "/sgame_center/center_cross_battle/get_battle";
    /// <summary>
    /// 星域争夺换一批目标
    /// </summary>
    public const string RELIC_CENTER_REFRESH_TARGET = "/sgame_center/center_cross_battle/refresh_targers";
    /// <summary>
    /// 星域争夺获取战斗日志
    /// </summary>
    public const string RELIC_CENTER_GET_BATTLE_LOG = "/sgame_center/center_cross_battle/get_battle_log";
    /// <summary>
    /// 星域争夺查看战斗日志
    /// </summary>
    public const string RELIC_CENTER_GO_BATTLE_LOG = "/sgame_center/center_cross_battle/show_video";
    /// <summary>
    /// 星域争夺获取资源日志
    /// </summary>
    public const string RELIC_CENTER_GET_ASSETS_LOG = "/sgame_center/center_cross_battle/get_battle_res_log";
    /// <summary>
    /// 星域争夺挑战
    /// </summary>
    public const string RELIC_CENTER_LOOT = "/sgame_center/center_cross_battle/fight";

    /// <summary>
    /// 星域争夺探索信息
    /// </summary>
    public const string RELIC_CENTER_GET_EXPLORE_INFO = "/sgame_center/center_cross_battle/explore";

    /// <summary>
    /// 星域争夺取消探索
    /// </summary>
    public const string RELIC_CENTER_CANCEL_EXPLORE = "/sgame_center/center_cross_battle/delete_explore";
    #endregion

    /// <summary>
    /// 召回魂魄--获取召回玩家信息
    /// </summary>
    public const string PlayerCall_Info = "/sgame/call_back/get_call_back_info";
    /// <summary>
    /// 召回魂魄--分享
    /// </summary>
    public const string PlayerCall_call_friend = "/sgame/call_back/call_friend";
    /// <summary>
    /// 召回魂魄--虚拟绑定
    /// </summary>
    public const string PlayerCall_bind_friend = "/sgame/call_back/bind_friend";
    /// <summary>
    /// 召回魂魄---领取奖励
    /// </summary>
    public const string PlayerCall_get_award = "/sgame/call_back/get_award";



    /// <summary>
    /// 再战圣域--进入剧情回放关卡的协议
    /// </summary>
    public const string STORY_REPLAY_SCENE_ENTER = "/sgame/role/get_theatre_play";

    /// <summary>
    /// 王者之战--得到王者之战的信息
    /// </summary>
    public const string SUMMIT_GETINFO = "/sgame/cross_arena_port/get_info";

    /// <summary>
    /// 王者之战--报名
    /// </summary>
    public const string SUMMIT_SIGNUP = "/sgame/cross_arena_port/add_cross_arena";

    /// <summary>
    /// 王者之战--选择英雄保存
    /// </summary>
    public const string SUMMIT_CHOOSEROLE = "/sgame/cross_arena_port/select_hero";

    /// <summary>
    /// 王者之战--选择技能的保存
    /// </summary>
    public const string SUMMIT_CHOOSESKILL = "/sgame/cross_arena_port/add_hero_skill";

    /// <summary>
    /// 王者之战技能升级
    /// </summary>
    public const string SUMMIT_SKILLUP = "/sgame/cross_arena_port/skill_up";

    /// <summary>
    /// 英雄升级保存
    /// </summary>
    public const string SUMMIT_RESTART = "/sgame/cross_arena_port/up_heros";

    /// <summary>
    /// 匹配队列
    /// </summary>
    public const string SUMMIT_MATCHED = "/sgame/cross_arena_port/join_queue";

    /// <summary>
    /// 退出匹配
    /// </summary>
    public const string SUMMIT_MATCHED_EXIT = "/sgame_center/center_cross_arena_port/exit_match";


    /// <summary>
    /// 客户端选择完成告诉服务器
    /// </summary>
    public const string SUMMIT_MATCHED_SETROLE = "/sgame_center/center_cross_arena_port/select_npc";

    /// <summary>
    /// 客户端选择超时告诉服务器
    /// </summary>
    public const string SUMMIT_MATCHED_TIMEOUT = "/sgame_center/center_cross_arena_port/time_out";

    /// <summary>
    /// 战斗结果获取
    /// </summary>
    public const string SUMMIT_BATTLE_OVER_INFO = "/sgame/cross_arena_port/fight_result";

    /// <summary>
    /// 王者之战排行
    /// </summary>
    public const string SUMMIT_GETRANK = "/sgame/cross_arena_port/get_rank";

    /// <summary>
    /// 战斗--认输
    /// </summary>
    public const string SUMMIT_BATTLE_GIVEUP = "/sgame_center/center_cross_arena_port/giveup";

    /// <summary>
    /// 战斗加资源--第一阶段进入和准备完毕
    /// </summary>
    public const string SUMMIT_CENTER_BATTLE_ROLE = "/sgame_center/center_cross_arena_port/select_npc";

    /// <summary>
    /// 战斗加载资源完毕，发回服务器
    /// </summary>
    public const string SUMMIT_CENTER_BATTLE_LOADED = "/sgame_center/center_cross_arena_port/load";

    /// <summary>
    /// 战斗中加载了20秒的加载
    /// </summary>
    public const string SUMMIT_CENTER_BATTLE_LOAD_TIMEOUT = "/sgame_center/center_cross_arena_port/time_out";

    /// <summary>
    ///战斗 发送指令
    /// </summary>
    public const string SUMMIT_CENTER_BATTLE_EXECUTE_CMD = "/sgame_center/center_cross_arena_port/fight_cmd";

    /// <summary>
    ///战斗 获取指令
    /// </summary>
    public const string SUMMIT_CENTER_BATTLE_GET_CMD = "/sgame_center/center_cross_arena_port/get_fight_cmd";

    /// <summary>
    ///战斗结束
    /// </summary>
    public const string SUMMIT_CENTER_BATTLE_OVER = "/sgame_center/center_cross_arena_port/over";

    /// <summary>
    ///运行状态
    /// </summary>
    public const string SUMMIT_CENTER_GET_RUN_INFO = "/sgame_center/center_cross_arena_port/get_run_info";

    /// <summary>
    /// 跨服巅峰竞技 -- 商店初始化
    /// </summary>
    public const string SUMMIT_ShopInit = "/sgame/shop_cross_arena/get";

    /// <summary>
    /// 跨服巅峰竞技 兑换商城 购买道具
    /// </summary>
    public const string SUMMIT_ShopBuy = "/sgame/shop_cross_arena/buy";

    /// <summary>
    /// 跨服巅峰竞技 排行及里程碑奖励进度
    /// </summary>
    public const string SUMMIT_Rank = "/sgame/cross_arena_port/get_rank";

    /// <summary>
    /// 跨服巅峰竞技 领取里程碑奖励
    /// </summary>
    public const string SUMMIT_GetAward = "/sgame/cross_arena_port/get_award";

    #region 圣域装备
    /// <summary>
    /// 获得所有卡片
    /// </summary>
    public const string ROLEEQUIPCARD_GET_ALL_CARD = "/sgame/force_card_port/get_force_card_info";

    /// <summary>
    /// 获得指定英雄卡片
    /// </summary>
    public const string ROLEEQUIPCARD_GET_HERO_CARD = "/sgame/force_card_port/get_force_card_hero_info";

    /// <summary>
    /// 英雄穿戴
    /// </summary>
    public const string ROLEEQUIPCARD_ADD = "/sgame/force_card_port/add";

    /// <summary>
    /// 英雄脱卸
    /// </summary>
    public const string ROLEEQUIPCARD_REMOVE = "/sgame/force_card_port/move";

    /// <summary>
    /// 合成
    /// </summary>
    public const string ROLEEQUIPCARD_COMPOSITE = "/sgame/force_card_port/compose";

    /// <summary>
    /// 升星
    /// </summary>
    public const string ROLEEQUIPCARD_UPSTAR = "/sgame/force_card_port/up_star";

    /// <summary>
    /// 升级
    /// </summary>
    public const string ROLEEQUIPCARD_ADDEXP = "/sgame/force_card_port/add_exp";

    /// <summary>
    /// 重生
    /// </summary>
    public const string ROLEEQUIPCARD_REBIRTH = "/sgame/force_card_port/reborn";

    /// <summary>
    /// 分解
    /// </summary>
    public const string ROLEEQUIPCARD_RESOLVE = "/sgame/force_card_port/decompose";

    /// <summary>
    /// 获取抽奖信息
    /// </summary>
    public const string ROLEEQUIPCARD_LOTTERYINFO = "/sgame/lucky_draw/get_force_card_info";

    /// <summary>
    /// 抽奖押注
    /// </summary>
    public const string ROLEEQUIPCARD_LOTTERYROLL = "/sgame/appoint_buy/appoint_buy";

    /// <summary>
    /// 抽卡
    /// </summary>
    public const string ROLEEQUIPCARD_LOTTERY = "/sgame/lucky_draw/execute";

    /// <summary>
    /// 装备神器商店 -- 商店初始化
    /// </summary>
    public const string ROLEEQUIPCARD_SHOP = "/sgame/shop_force_card/get";

    /// <summary>
    /// 装备神器商店购买
    /// </summary>
    public const string ROLEEQUIPCARD_SHOP_BUY = "/sgame/shop_force_card/buy";

    /// <summary>
    /// 获取当前卡片数量
    /// </summary>
    public const string ROLEEQUIPCARD_GETCARDNUM = "/sgame/force_card_port/get_force_card_num";
    #endregion

    /// <summary>
    /// 主题抽奖
    /// </summary>
    public const string TOPICLOTTERY = "/sgame/active_port/lucky_draw";

    /// <summary>
    /// 领取主题抽奖奖励
    /// </summary>
    public const string TOPICLOTTERY_GETAWARD = "/sgame/active_port/get_kiki_score_award";


    #region 许愿树
    /// <summary>
    /// 许个心愿
    /// </summary>
    public const string WISHTREE_SETWISH = "/sgame/active_port/set_want";

    /// <summary>
    /// 赠送许愿物
    /// </summary>
    public const string WISHTREE_SENDWISH = "/sgame/active_port/give_want";

    /// <summary>
    /// 许愿丰收
    /// </summary>
    public const string WISHTREE_GETWISH = "/sgame/active_port/want_award";
    /// <summary>
    /// 领取许愿奖励
    /// </summary>
    public const string WISHTREE_GETWISHAWARD = "/sgame/active_port/get_want_award";

    /// <summary>
    /// 重新选择心愿物
    /// </summary>
    public const string WISHTREE_REFRESHWISHLIST = "/sgame/active_port/get_type_want";

    /// <summary>
    /// 合计许愿获得积分
    /// </summary>
    public const string WISHTREE_REFRESHALLWISHVAL = "/sgame/active_port/get_want_all_score";
    #endregion

    /// <summary>
    /// 许愿池奖励
    /// </summary>
    public const string WISHREE_GET_AWARD = "send_active_msg";

    #region 时空特避
    /// <summary>
    /// 得到跨服时空特避的信息
    /// </summary>
    public const string SPACETB_GETINFO = "/sgame/cross_time_fight_port/get_info";

    /// <summary>
    /// 跨服时空特避报名
    /// </summary>
    public const string SPACETB_SIGNUP = "/sgame/cross_time_fight_port/enrollment";

    /// <summary>
    ///跨服时空特避--荣耀大转盘抽奖
    /// </summary>
    public const string HAPPLE_DIAL = "/sgame/cross_time_fight_port/get_award";

    /// <summary>
    ///跨服时空特避--获取竞猜信息
    /// </summary>
    public const string HAPPLY_QUIZED_DATA = "/sgame/cross_time_fight_port/get_bet";

    /// <summary>
    /// 跨服时空特避--参与竞猜
    /// </summary>
    public const string HAPPLY_QUIZ_BET = "/sgame/cross_time_fight_port/set_bet";

    /// <summary>
    ///跨服时空特避--领取竞猜奖励
    /// </summary>
    public const string GET_AWARDS = "/sgame/cross_time_fight_port/get_bet_award";

    /// <summary>
    /// 跨服时空特避--荣耀积分排行榜
    /// </summary>
    public const string GET_RANKING_LIST = "/sgame/cross_time_fight_port/get_rank";

    /// <summary>
    /// 跨服时空特避--战斗录像
    /// </summary>
    public const string GET_SPACETB_VIDEO = "/sgame/cross_time_fight_port/get_video";

    /// <summary>
    /// 跨服时空特避--匹配记录
    /// </summary>
    public const string REFRESH_SPACETB_MATCH = "/sgame/cross_time_fight_port/get_log";

    /// <summary>
    /// 跨服时空特避--更换英雄
    /// </summary>
    public const string CHANGE_THE_ARRAY = "/sgame/cross_time_fight_port/set_array";

    /// <summary>
    /// 跨服时空特避状态变化
    /// </summary>
    public const string CHANGE_THE_STBTYPE = "cross_time_msg";

    /// <summary>
    /// 跨服时空特避复制玩家录像战报接口
    /// </summary>
    public const string GET_LOG_ARRAY = "/sgame/cross_time_fight_port/get_log_array";

    /// <summary>
    /// 跨服时空特避测试战斗
    /// </summary>
    public const string SPACETB_FIGHT_TEST = "/sgame/cross_time_fight_port/fight_test";
    #endregion

    #region 捕鱼派对
    /// <summary>
    /// 捕鱼派对--开始
    /// </summary>
    public const string FISHING_START = "/sgame/active_port/active_fishing_start";

    /// <summary>
    /// 捕鱼派对--结束
    /// </summary>
    public const string FISHING_FINISH = "/sgame/active_port/active_fishing_result";

    /// <summary>
    /// 捕鱼派对--领取积分奖励
    /// </summary>
    public const string FISHING_Award = "/sgame/active_port/active_fishing_award_by_score";

    /// <summary>
    /// 捕鱼派对--购买次数
    /// </summary>
    public const string FISHING_BUY_TIME = "/sgame/active_port/active_fishing_buy_time";

    /// <summary>
    /// 捕鱼派对--排行
    /// </summary>
    public const string FISHING_RANK = "/sgame/active_port/get_rank";
    #endregion

    #region 转转派对
    /// <summary>
    /// 转转派对--信息
    /// </summary>
    public const string SPINPARTY_SPINBOARD = "/sgame/active_port/active_rotate_party_open_chech";

    /// <summary>
    /// 转转派对--日志
    /// </summary>
    public const string SPINPARTY_LOG = "/sgame/active_port/active_rotate_party_get_log";

    /// <summary>
    /// 转转派对--购买次数
    /// </summary>
    public const string SPINPARTY_BUYSTEP = "/sgame/active_port/active_rotate_party_buy_open_times";

    /// <summary>
    /// 转转派对--重置地图
    /// </summary>
    public const string SPINPARTY_RESET = "/sgame/active_port/active_rotate_party_updata_pool";

    /// <summary>
    /// 转转派对--商店
    /// </summary>
    public const string SPINPARTY_GETSHOP = "/sgame/active_port/active_rotate_party_get_shop";

    /// <summary>
    /// 转转派对--商店购买
    /// </summary>
    public const string SPINPARTY_SHOPBUY = "/sgame/active_port/active_rotate_party_buy";
    #endregion

    #region 军团试炼
    /// <summary>
    /// 军团试炼--军团排行
    /// </summary>
    public const string ARMYTRIAL_SUMRANK = "/sgame/army_duplicate_port/get_prop_rank_info";

    /// <summary>
    /// 军团试炼--挑战小怪
    /// </summary>
    public const string ARMYTRIAL_LEVELFIGHT = "/sgame/army_duplicate_port/fight";

    /// <summary>
    /// 军团试炼--信息
    /// </summary>
    public const string ARMYTRIAL_GETINFO = "/sgame/army_duplicate_port/get_info";

    /// <summary>
    /// 军团试炼-- 获取boss血量
    /// </summary>
    public const string ARMYTRIAL_BOSSHP = "/sgame/army_duplicate_port/get_duplicate_boss_hp";

    /// <summary>
    /// 军团试炼--获得助威Buff
    /// </summary>
    public const string ARMYTRIAL_FIGHTADDGET = "/sgame/army_call_port/get_buff_info";

    /// <summary>
    /// 军团试炼--战斗加助威
    /// </summary>
    public const string ARMYTRIAL_FIGHTADD = "/sgame/army_call_port/add_buff";

    /// <summary>
    /// 军团试炼--加助威
    /// </summary>
    public const string ARMYTRIAL_BUFFINFO = "/sgame/army_call_port/add_buff";

    /// <summary>
    /// 军团试炼--军团信息
    /// </summary>
    public const string ARMYTRIAL_ARMYINFO = "/sgame/army_call_port/get_info";

    /// <summary>
    /// 军团试炼--boss详细信息
    /// </summary>
    public const string ARMYTRIAL_BOSSINFO = "/sgame/army_call_port/get_call_boss_info";

    /// <summary>
    /// 军团试炼--boss击杀奖励
    /// </summary>
    public const string ARMYTRIAL_KILLAWARD = "/sgame/army_call_port/get_award";

    /// <summary>
    /// 军团试炼--战斗boss
    /// </summary>
    public const string ARMYTRIAL_SUMMONBOSSFIGHT = "/sgame/army_call_port/fight";

    /// <summary>
    /// 军团试炼--召唤boss
    /// </summary>
    public const string ARMYTRIAL_SUMMONBOSS = "/sgame/army_call_port/call_boss";

    /// <summary>
    /// 军团试炼--获得伤害排行
    /// </summary>
    public const string ARMYTRIAL_GETHURTRANK = "/sgame/army_call_port/get_rank";

    /// <summary>
    /// 军团试炼--战斗报告
    /// </summary>
    public const string ARMYTRIAL_FIGHTREPORT = "army_call_boss_msg";

    /// <summary>
    /// 军团试炼--boss推送
    /// </summary>
    public const string ARMYTRIAL_CALLBOSSPUSH = "army_call_boss";

    /// <summary>
    /// 军团试炼-- boss预览
    /// </summary>
    public const string ARMYTRIAL_PREVIEWBOSSINFO = "/sgame/army_call_port/get_not_call_boss_info";

    /// <summary>
    /// 军团试炼--领取剩下体力值
    /// </summary>
    public const string ARMYTRIAL_GETPROP = "/sgame/army_call_port/get_prop";

    /// <summary>
    /// 军团试炼--刷新战报
    /// </summary>
    public const string ARMYTRIAL_FIGHTLOG = "/sgame/army_call_port/get_fight_log";

    /// <summary>
    /// 军团试炼--boss死了
    /// </summary>
    public const string ARMYTRIAL_BOSSDEAD = "army_call_boss_kill";
    #endregion 

    #region 军团盛宴
    /// <summary>
    /// 军团盛宴军团信息
    /// </summary>
    public const string ARMYFEAST_GETINFO = "/sgame/army_banquet_port/get_info";

    /// <summary>
    /// 军团盛宴个人信息
    /// </summary>
    public const string ARMYFEAST_GETAWARDINFO = "/sgame/army_banquet_port/get_award_info";

    /// <summary>
    /// 军团盛宴领取奖励
    /// </summary>
    public const string ARMYFEAST_GETAWARD = "/sgame/army_banquet_port/get_award";

    /// <summary>
    /// 军团盛宴邀请
    /// </summary>
    public const string ARMYFEAST_INVITE = "/sgame/army_banquet_port/invite";

    /// <summary>
    /// 军团盛宴开启
    /// </summary>
    public const string ARMYFEAST_OPEN = "/sgame/army_banquet_port/open";

    /// <summary>
    /// 军团盛宴加入
    /// </summary>
    public const string ARMYFEAST_JOIN = "/sgame/army_banquet_port/join";

    /// <summary>
    /// 得到所有的人
    /// </summary>
    public const string ARMYFEAST_GETOTHERROLE = "/sgame/army_banquet_port/get_role_online";

    /// <summary>
    /// 盛宴结束
    /// </summary>
    public const string ARMYFEAST_FEASTOVER = "/sgame/army_banquet_port/end_info";

    /// <summary>
    /// 盛宴开启
    /// </summary>
    public const string ARMYFEAST_MSG_OPEN = "army_banquet_open_msg";

    /// <summary>
    /// 盛宴开始
    /// </summary>
    public const string ARMYFEAST_MSG_START = "army_banquet_end_msg";

    /// <summary>
    /// 成员参加
    /// </summary>
    public const string ARMYFEAST_MSG_JOIN = "army_banquet_join_msg";

    /// <summary>
    /// 盛宴被邀请
    /// </summary>
    public const string ARMYFEAST_MSG_CALL = "army_banquet_invite_msg";

    /// <summary>
    /// 盛宴关闭
    /// </summary>
    public const string ARMYFEAST_MSG_OVER = "army_banquet_close_msg";

    /// <summary>
    /// 获得奖励
    /// </summary>
    public const string ARMYFEAST_MSG_AWARD = "army_banquet_award_msg";
    #endregion

    #region 圣斗士争夺战
    /// <summary>
    /// 得到跨服圣斗士争夺战的信息
    /// </summary>
    public const string CRYSTALBATTLE_GETINFO = "/sgame/cross_crystal_battle_port/get_info";

    /// <summary>
    /// 跨服圣域争夺战报名
    /// </summary>
    public const string CRYSTALBATTLE_SIGNUP = "/sgame/cross_crystal_battle_port/enrollment";

    /// <summary>
    /// 跨服圣域争夺战进入战场
    /// </summary>
    public const string CRYSTALBATTLE_INTOBATTLE = "/sgame/cross_crystal_battle_port/into_battle";

    /// <summary>
    /// 跨服圣斗士争夺战事件
    /// </summary>
    public const string CRYSTALBATTLE_EVENT = "/sgame/cross_crystal_battle_port/event";

    /// <summary>
    /// 跨服圣域争夺战战斗
    /// </summary>
    public const string CRYSTALBATTLE_FIGHT = "/sgame/cross_crystal_battle_port/fight";

    /// <summary>
    /// 跨服圣域争夺战购买天界之梯
    /// </summary>
    public const string CRYSTALBATTLE_BUYFLY = "/sgame/cross_crystal_battle_port/buy_fly";

    /// <summary>
    /// 天界之梯
    /// </summary>
    public const string CRYSTALBATTLE_FLY = "/sgame/cross_crystal_battle_port/fly";

    /// <summary>
    /// 购买鼓舞
    /// </summary>
    public const string CRYSTALBATTLE_BUYINSPIRE = "/sgame/cross_crystal_battle_port/buy_inspire";

    /// <summary>
    /// 跨服圣域争夺所有对手
    /// </summary>
    public const string CRYSTALBATTLE_ALLSIGNARMY = "/sgame/cross_crystal_battle_port/get_enrollment_info";

    /// <summary>
    /// 跨服圣域争夺战移动
    /// </summary>
    public const string CRYSTALBATTLE_MOVE = "/sgame_center/center_cross_crystal_battle_scene_port/move";

    /// <summary>
    /// 跨服圣域争夺战战斗日志
    /// </summary>
    public const string CRYSTALBATTLE_BATTLELOG = "/sgame_center/center_cross_crystal_battle_scene_port/get_battle_log";

    /// <summary>
    /// 跨服圣域争夺战场景信息
    /// </summary>
    public const string CRYSTALBATTLE_CENTERINFO = "/sgame_center/center_cross_crystal_battle_scene_port/get_info";

    /// <summary>
    /// 跨服圣域争夺战英雄排行信息
    /// </summary>
    public const string CRYSTALBATTLE_CENTERRANK = "/sgame_center/center_cross_crystal_battle_scene_port/get_rank";

    /// <summary>
    /// 跨服圣域争夺战聊天信息
    /// </summary>
    public const string CRYSTALBATTLE_CENTERCHAT = "/sgame_center/center_cross_crystal_battle_scene_port/get_chat";

    /// <summary>
    /// 跨服圣域争夺战--发信息
    /// </summary>
    public const string CRYSTALBATTLE_CHAT = "/sgame_center/center_cross_crystal_battle_scene_port/chat";

    /// <summary>
    /// 跨服圣域争夺战聊天标记
    /// </summary>
    public const string CRYSTALBATTLE_CENTERSIGN = "/sgame_center/center_cross_crystal_battle_scene_port/sign";

    /// <summary>
    /// 跨服圣域争夺战 自己的战報
    /// </summary>
    public const string CRYSTALBATTLE_GETLOG = "/sgame_center/center_cross_crystal_battle_scene_port/get_log";

    /// <summary>
    /// 跨服圣域争夺战  --获取事件的信息
    /// </summary>
    public const string CRYSTALBATTLE_GETEVENTINFO = "/sgame_center/center_cross_crystal_battle_scene_port/get_event_info";

    /// <summary>
    /// 跨服圣域争夺战  --阵容血量
    /// </summary>
    public const string CRYSTALBATTLE_GETTEAMHPINFO = "/sgame_center/center_cross_crystal_battle_scene_port/get_array_hp_info";

    /// <summary>
    /// 跨服圣域争夺战  --标记
    /// </summary>
    public const string CRYSTALBATTLE_GETMARKINFO = "/sgame_center/center_cross_crystal_battle_scene_port/get_sign";

    /// <summary>
    /// 跨服圣域争夺战推送
    /// </summary>
    public const string CRYSTALBATTLE_BROADCAST = "cross_crystal_battle_msg";

    /// <summary>
    /// --任务奖励
    /// </summary>
    public const string CRYSTALBATTLE_TASKAWARD = "/sgame/cross_crystal_battle_port/task_award";
    #endregion

    #region 限时神器召唤
    /// <summary>
    /// 限时神器召唤排行
    /// </summary>
    public const string LIMITORCE_RANK = "/sgame/active_port/active_force_card_get_rank";

    /// <summary>
    /// 限时神器召唤日志
    /// </summary>
    public const string LIMITORCE_GETLOG = "/sgame/active_port/active_force_card_get_log";

    /// <summary>
    /// 限时神器召唤奖励
    /// </summary>
    public const string LIMITORCE_AWARD = "/sgame/active_port/get_kiki_score_award";

    /// <summary>
    /// 限时神器召唤幸运礼包
    /// </summary>
    public const string LIMITORCE_LUCKY_DRAW = "/sgame/active_port/lucky_draw";
    #endregion

    #region 超值礼包
    /// <summary>
    /// 超值礼包--买
    /// </summary>
    public const string HAPPYBUY_BUY = "/sgame/active_port/active_happy_buy_gift_buy";

    /// <summary>
    /// 超值礼包--刷新
    /// </summary>
    public const string HAPPYBUY_REFRESH = "/sgame/active_port/active_happy_buy_get_info";

    /// <summary>
    /// 超值礼包--日志
    /// </summary>
    public const string HAPPYBUY_LOG = "/sgame/active_port/active_happy_buy_get_log";

    /// <summary>
    /// 超值礼包--商店
    /// </summary>
    public const string HAPPYBUY_SHOP = "/sgame/active_port/active_happy_buy_get_shop";

    /// <summary>
    /// 超值礼包--商店买
    /// </summary>
    public const string HAPPYBUY_SHOPBUY = "/sgame/active_port/active_happy_buy_shop_buy";

    /// <summary>
    /// 超值礼包--积分推送
    /// </summary>
    public const string HAPPYBUY_INTEGRAL = "send_active_happy_buy";
    #endregion

    /// <summary>
    /// Archery group: the start and result paths below are separate requests under
    /// "/sgame/active_port/".
    /// </summary>
    public const string ARCHERY_BATTLESTART = "/sgame/active_port/active_archery_start";

    /// <summary>
    /// Archery result request. Its last segment is just "archery", not an "_end" form.
    /// </summary>
    public const string ARCHERY_BATTLEEND = "/sgame/active_port/archery";

    /// <summary>
    /// Archery score-award request.
    /// </summary>
    public const string ARCHERY_GETSCOREREWARD = "/sgame/active_port/get_archery_score_award";
    /// <summary>
    /// Request to buy archery play times.
    /// </summary>
    public const string ARCHERY_BUYPLAYCOUNT = "/sgame/active_port/buy_archery_times";

    
    /// <summary>
    /// Has the same value as the other "/sgame/active_port/get_rank" entries. Which ranking comes
    /// back is not set by this path.
    /// </summary>
    public const string ARCHERY_GETSCORERANK = "/sgame/active_port/get_rank";


    /// <summary>
    /// Archery request for the activity's start and end times.
    /// </summary>
    public const string ARCHERY_CONNECTVERTIFY = "/sgame/active_port/get_start_end_time";

    #region 圣衣羁绊战场
    /// <summary>
    /// 圣衣羁绊战场--信息
    /// </summary>
    public const string FETTERROAD_GETINFO = "/sgame/practice_port/get_info";

    /// <summary>
    /// 圣衣羁绊战场--排行
    /// </summary>
    public const string FETTERROAD_GETRANK = "/sgame/practice_port/get_rank";

    /// <summary>
    /// 圣衣羁绊战场--战斗
    /// </summary>
    public const string FETTERROAD_FIGHT = "/sgame/practice_port/fight";

    /// <summary>
    /// 圣衣羁绊战场--奖励
    /// </summary>
    public const string FETTERROAD_GETAWARD = "/sgame/practice_port/get_star_award";
    #endregion

    #region 转转有礼
    /// <summary>
    /// 转转有礼--抽奖
    /// </summary>
    public const string LUCK_LUCKY_DRAW = "/sgame/active_port/lucky_draw";

    /// <summary>
    /// 转转有礼--日志
    /// </summary>
    public const string LUCK_GET_LOGINFO = "/sgame/lucky_draw/get_log_info";
    #endregion

    /// <summary>
    /// bug反馈 -- 次数
    /// </summary>
    public const string BUGREPORT_GETTIMES = "/sgame/fight_feedback/get_feedback_times";

    /// <summary>
    /// bug反馈 -- 提交
    /// </summary>
    public const string BUGREPORT_SUBMIT = "/sgame/fight_feedback/feedback_uploading";

    #region 管家服务
    /// <summary>
    /// 银河星神战
    /// </summary>
    public const string ASTROGEDDON_SWEEP = "/sgame/astrogeddon/sweep";

    /// <summary>
    /// 竞技场扫荡
    /// </summary>
    public const string HOUSE_KEEPER_SWEEP = "/sgame/arena/house_keeper_sweep";

    /// <summary>
    /// 英雄技能升级
    /// </summary>
    public const string HERO_HOUSE_KEEPER_SKILL_UP = "/sgame/hero/house_keeper_skill_up";

    /// <summary>
    /// 宇宙星域
    /// </summary>
    public const string UNIVERSE_HOUSE_HOUSE_UNIVERSE = "/sgame/universe/house_keeper_universe_up";

    /// <summary>
    /// 圣域收获
    /// </summary>
    public const string HOUSW_KEEPER_GAIN = "/sgame/shara/house_keeper_resource_gain";

    /// <summary>
    /// Boss挑战扫荡
    /// </summary>
    public const string HOUSE_KEEPER_SWEEP_BOSS = "/sgame/challenge_boss/house_keeper_sweep";

    /// <summary>
    /// 军团神殿技能捐赠(管家服务)
    /// </summary>
    public const string ARMY_HOUSE_KEEPER_SKILL = "/sgame/army/house_keeper_donate_skill";

    /// <summary>
    /// 军团boss(管家服务)
    /// </summary>
    public const string ARMY_BOOS_SWEEP = "/sgame/army_boss_port/house_keeper_fight_sweep";


    /// <summary>
    /// 副本扫荡
    /// </summary>
    public const string DUPLICATE_HOUSE_KEEPER_SWEEP = "/sgame/duplicate/house_keeper_sweep";

    /// <summary>
    /// Keeper-service maze sweep. It is a separate path from MAZE_SWEEP ("/sgame/maze/sweep").
    /// </summary>
    public const string MAZE_SWEEP_ALL = "/sgame/maze/sweep_all";

    /// <summary>
    /// Keeper-service sweep under "/sgame/guard/". It shares the guard prefix with the guard sweep
    /// paths above.
    /// </summary>
    public const string SweepCloth = "/sgame/guard/house_keeper_sweep";



    #endregion

    /// <summary>
    /// 符石召唤
    /// </summary>
    public const string RUNESTONE_SUMMON = "/sgame/lucky_draw/execute";

    /// <summary>
    /// Role-group request returning a card flag. Its value does not match the name.
    /// </summary>
    public const string JUMP_STORE_VIEW = "/sgame/role/get_ld_card_bool";

    #region 七天特惠礼包
    /// <summary>
    /// 得到七天特惠礼包的信息
    /// </summary>
    public const string GIFTPAKAGE_GETINFO = "/sgame/cash_buy_goods_port/get_info";


    /// <summary>
    /// 七天特惠礼包的交互请求
    /// </summary>
    public const string GIFTPAKAGE_CHECKCONDITION = "/sgame/cash_buy_goods_port/check";

    /// <summary>
    /// 七天特惠礼包充值成功
    /// </summary>
    public const string GIFTPAKAGE_BUYGOODSSUCCESS = "cash_buy_goods_ok";
    #endregion

    /// <summary>
    /// 超级召唤
    /// </summary>
    public const string SAINTIAACTIVITY_LOTTERYDRAW = "/sgame/active_port/super_draw";

    /// <summary>
    /// SAINTIACOPY_FB_FIGHT --副本战斗
    /// </summary>
    public const string SAINTIACOPY_FB_FIGHT = "/sgame/active_port/active_fb_fight";

    /// <summary>
    /// 圣斗士芳心投票模块
    /// </summary>
    public const string SAINTIAACTIVITY_VOTE = "/sgame/active_port/active_hero_guess_vote";

    /// <summary>
    /// 芳心投票之王排行榜
    /// </summary>
    public const string SAINTIAACTIVITY_VOTERANKINFO = "/sgame/active_port/active_hero_guess_get_rank";

    /// <summary>
    /// 奖励步骤
    /// </summary>
    public const string SAINTIAACTIVITY_VOTEAWARD = "/sgame/active_port/active_hero_guess_award";

    #region 英雄神殿装备系统

    /// <summary>
    /// 神装经验提升
    /// </summary>
    public static string HEROGUARD_ADDEXP = "/sgame/altar_guard_port/add_altar_guard_exp";

    /// <summary>
    /// 神装升阶
    /// </summary>
    public static string HEROGUARD_UP_STAGE = "/sgame/altar_guard_port/up_altar_guard_quality";

    /// <summary>
    /// 英雄装备
    /// </summary>
    public static string HEROGUARD_EQUIP_ARTIFICE = "/sgame/altar_guard_port/altar_guard_equipment";

    #endregion
}
