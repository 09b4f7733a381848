/*
 * Holds battle state shared by the battle controller and view: lineups, enemy spawn points,
 * cooperation skills, power counters, the auto-fight flag and reward bookkeeping. The drop methods
 * share one battle's rewards among enemies as they die. OnOrderByDropValue sorts the item pool,
 * OnGetDropItemList hands out items by death order, and OnGetWeightValue with OnGetDropGold split
 * gold by each enemy's share of dropValue. Items are marked when handed out, so each goes out at
 * most once, and the gold counters shrink as gold is paid. ReadIsAutoFight restores the auto-fight
 * flag from PlayerPrefs for the current user.
 */
using static Def;
using BattleSystem;
using System.Collections.Generic;
using Lorbebex;
using System.Linq;
using System;
using UnityEngine;

public class BattleModel : BaseModel
{
    public static bool HoldOn = false;
    //**************record*************

    /// <summary>
    /// 我方阵容
    /// </summary>
    public List<RoleData> MyRoles;
    /// <summary>
    /// 敌方阵容
    /// </summary>
    public RoleData[][][] EnemyRoles;

    /// <summary>
    /// 敌方出生点
    /// </summary>
    public int[][] EnemyTeamBirthPoint;

    /// <summary>
    /// 合体技
    /// </summary>
    public CooperationSkillConfig[] cooperationSkills;

    /// <summary>
    /// 当前战斗的能量
    /// </summary>
    public int m_allPowerCount = 0;
    /// <summary>
    /// 最大能量
    /// </summary>
    public const int MaxPowerCount = 3;

    ///<summary>
    /// 三个技能所消耗能量的数量
    /// </summary>
    public int[] m_skillCostPowerCountArray = new int[3];

    /// <summary>
    /// 当前进度条的比例
    /// </summary>
    public float m_currentPowerPercent;

    public bool autoFight = false;
    public bool m_UsedAutoFight = false;
    public static BattleModel inst { get { return Facade.getModuleModel<BattleController, BattleModel>(); } }

    /// <summary>
    /// BattleController increments this on each show and sets it to 0 on scene exit.
    /// </summary>
    public int BattleViewTimes = 0;

    #region Award


    /// <summary>
    /// 本次战斗，玩家所能获得的总掉落列表
    /// </summary>
    public ErlArray AwardErlArray;
    /// <summary>
    /// 需要处理的数据类型
    /// </summary>
    public List<AwardData> AwardDataList = new List<AwardData>();
    /// <summary>
    /// 目前已获得的道具列表的下标
    /// </summary>
    public int AlreadyGetPropCount = 0;

    /// <summary>
    /// 本次战斗，玩家所能抢到的金币
    /// </summary>
    public int AwardGold = 0;
    /// <summary>
    /// 目前已经给予的金币数量
    /// </summary>
    public int AlreadyGetGoldCount = 0;
    /// <summary>
    /// 保存一段时间内所有怪物的金币总数
    /// </summary>
    public int AllAwardGold = 0;
    #endregion

    #region DropList
    /// <summary>
    /// 按掉落值类型进行最后掉落
    /// </summary>
    public void OnOrderByDropValue()
    {
        // Highest dropValue comes first, so the small indices that early deaths produce in
        // OnGetDropItemList reach the most valuable items.
        AwardDataList = AwardDataList.OrderByDescending(v => v.mItemData.baseData.dropValue).ToList();
    }

    /// <summary>
    /// 获取顺序下标（主要是y用来判断掉落数量等级）
    /// </summary>
    /// <param name="_enemyList"></param>
    /// <param name="_sid"></param>
    /// <returns></returns>
    public int OnGetOrderIndex(List<BattleRoleData> _enemyList, string _sid)
    {
        // Returns 0 both for the top-ranked enemy and for a sid that is not found.
        int result = 0;
        List<RoleConfig> enemyAll = new List<RoleConfig>();
        foreach (var item in _enemyList)
        {
            if (item != null)
            {
                // Null entries are skipped, so the rank counts only non-null enemies.
                var tab = Config.get<RoleConfig>(item.Sid);
                enemyAll.Add(tab);
            }
        }
        //按掉落值类型进行排布
        enemyAll = enemyAll.OrderByDescending(v => v.dropValue).ToList();
        // OrderByDescending is stable, so enemies with equal dropValue keep their list order, and
        // the first one matching _sid is used.
        for (int i = 0; i < enemyAll.Count; i++)
        {
            if (enemyAll[i].Sid.Equals(_sid))
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 获取随机掉落的装备或碎片
    /// </summary>
    /// <param name="_origionIndex">怪物死亡顺序</param>
    /// <param name="_isTheLast">是否是最后一个怪物</param>
    /// <returns></returns>
    public List<AwardData> OnGetDropItemList(bool _isTheLast, int _origionIndex)
    {
        // The index grows faster than the death order. For example, order 3 gives 3 times 1.3,
        // which is 3.9, then times a random 0.8 to 1.2, which is 3.12 to 4.68, truncated to 3 or
        // 4. Order 0 always gives 0.
        int getIndex = (int)(_origionIndex * (1 + 0.1f * _origionIndex) * UnityEngine.Random.Range(0.8f, 1.2f));
        List<AwardData> list = new List<AwardData>();
        if (_isTheLast)
        {//最后一个怪物，吐出全部道具
            // The last enemy collects every unmarked item, whatever getIndex is.
            foreach (var item in AwardDataList)
            {
                if (!item.Marked)
                {
                    item.Marked = true;
                    list.Add(item);
                }
            }
        }
        else
        {//通常只吐出一个道具
         //如果下标超出范围，则不生效
            if (getIndex > AwardDataList.Count - 1)
            {
                return list;
            }
            //如果该下标已经被挖，

            //则不生效
            if (AwardDataList[getIndex].Marked)
            {
                return list;
            }
            // Any other enemy gives at most one item. An out-of-range or already marked index
            // returns an empty list without trying another index, so skipped items come out only
            // with the last enemy.
            AwardDataList[getIndex].Marked = true;
            list.Add(AwardDataList[getIndex]);
        }
        return list;
    }

    /// <summary>
    /// 获取当前怪物掉落金币的比例数，非最后一个怪物才有效
    /// </summary>
    /// <param name="_list">怪物获得掉落值类型的权限总值</param>
    /// <param name="_sid">当前怪物序列</param>
    /// <returns></returns>
    public float OnGetWeightValue(List<BattleRoleData> _list, string _sid)
    {
        float result = 0;
        float valueTotal = 0;
        RoleConfig currentConfig;
        foreach (var item in _list)
        {
            if (item != null)
            {
                var tab = Config.get<RoleConfig>(item.Sid);
                valueTotal += tab.dropValue;
            }
        }
        currentConfig = Config.get<RoleConfig>(_sid);
        if (valueTotal.Equals(0))
        { //所以怪物的掉落类型都为0
            // When every enemy has dropValue 0, each one gets a fixed 5 percent.
            return 0.05f;
        }
        else
        {
            // Multiplying by 10000 and then by 0.0001 leaves dropValue divided by the total. For
            // example, dropValue 2 out of a total of 8 gives 0.25.
            result = currentConfig.dropValue * 10000f / valueTotal * 0.0001f;

            return result;
        }
    }

    /// <summary>
    /// 获取掉落的金币
    /// </summary>
    /// <param name="_isTheLast">是否是排序中的最后一个</param>
    /// <param name="_weightValue">当前怪物的金币比例</param>
    /// <returns></returns>
    public AwardData OnGetDropGold(bool _isTheLast, float _weightValue)
    {
        AwardData data = null;
        // Returns null once no gold is left, so callers must handle null.
        if (AwardGold == 0)
            return data;
        if (_isTheLast)
        {
            //最后一个怪物只取剩余金币的全部
            data = new AwardData(GoodsResType.money, AwardGold);
        }
        else
        {
            // The share is taken from AllAwardGold rather than AwardGold. For example, a pool of
            // 1000 with weight 0.25 pays 250, and both AllAwardGold and AwardGold then drop by
            // 250.
            int goldValue = (int)(AllAwardGold * _weightValue);
            //通常会按一定的权重获取
            data = new AwardData(GoodsResType.money, goldValue);
            AllAwardGold -= goldValue;
        }
        //设定剩余金币值
        AwardGold -= (int)data.mCount;
        return data;
    }
    #endregion

    public void ReadIsAutoFight()
    {
        // The value is stored as uid+flag. A flag of 1 turns auto fight on and any other flag
        // turns it off. An entry saved under another uid is deleted, and a value with no plus sign
        // changes nothing.
        string[] str = PlayerPrefs.GetString("RoleAutoBattle").Split('+');
        if (str.Length > 1)
        {
            if (str[0]== UserInfoModel.inst.Uid)
                inst.autoFight = str[1] == "1" ? true : false;
            else
                PlayerPrefs.DeleteKey("RoleAutoBattle");
        }
    }

    public BattleModel()
    {
        AwardDataList = new List<AwardData>();
    }
    public void OnInitData()
    {
        // Resets only the power counters; the reward fields and autoFight keep their values.
        m_allPowerCount = 0;
        for (int i = 0; i < this.m_skillCostPowerCountArray.Length; i++)
        {
            this.m_skillCostPowerCountArray[i] = 0;
        }
        m_currentPowerPercent = 0f;
    }

    public void setBattleRoles(List<RoleData> myRoles, RoleData[][][] enemyRoles, int[][] teamBirthPoint)
    {
        this.MyRoles = myRoles;
        this.EnemyRoles = enemyRoles;
        this.EnemyTeamBirthPoint = teamBirthPoint;

        // Whatever roles are passed in, the list is replaced with a single fixed config entry.
        this.cooperationSkills = new CooperationSkillConfig[] 
		{
			GameConfig.get<CooperationSkillConfig>("1001")
		};
    }
}
