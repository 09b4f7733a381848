using System.Collections.Generic;

namespace RoleEquipCard {
	/// <summary>
	/// Card data.
	/// </summary>
	public class CardData
	{
		/// <summary>
		/// 卡牌唯一ID
		/// </summary>
		public string Uid;
		/// <summary>
		/// 卡牌配置ID
		/// </summary>
		public string Sid;
		/// <summary>
		/// 卡牌配置
		/// </summary>
		public RoleEquipCardItemCfg DB;
		/// <summary>
		/// 星级
		/// </summary>
		public int Star;
		/// <summary>
		/// 经验[主要为生成等级]
		/// </summary>
		public int Exp;
		/// <summary>
		/// The state. if true= have use..
		/// </summary>
		public bool State;
		/// <summary>
		///等级
		/// </summary>
		public int Lv = 1;
		/// <summary>
		///战斗力
		/// </summary>
		int fightValue;
		/// <summary>
		/// Initializes a new instance of the <see cref="RoleEquipCard.CardData"/> class.
		/// </summary>
		/// <param name="sid">Sid.</param>
		/// <param name="uid">Uid.</param>
		/// <param name="exp">Exp.</param>
		/// <param name="star">Star.</param>
		public CardData(string sid, string uid, int exp, int star)
		{
            Sid = sid;
            Uid = uid;
            DB = GameConfig.get<RoleEquipCardItemCfg>(sid);
            // A negative star means fall back to the configured star.
            if (star < 0)
                Star = DB.Star;
            else
                Star = star;
            Exp = exp;
            SetLv();
        }

        /// <summary>
        /// Lv is the number of thresholds in the CardLv list reached, plus one. With thresholds
        /// 100, 300: Exp 250 gives Lv 2, Exp 300 gives Lv 3.
        /// </summary>
        public void SetLv()
        {
            // Lv is only raised here, never reset, so a drop in Exp keeps the old level.
            int cut = 0;
            int[] configs = Config.get<RoleEquipCardCfg>("CardLv").Nums;
            for (int i = 0; i < configs.Length; i++)
            {
                cut = configs[i];
                if (Exp >= cut)//说明经验比当前区间高，低于的话就是之前区间的值
                {
                    Lv = i + 2; //i=0 对应升级到 2级 【如果出现这里超过上限的情况，那么数值错了】
                }
                else return;
            }
        }
		/// <summary>
		/// 战斗力计算
		/// </summary>
		/// <value>The fight value.</value>
		public int FightValue{
			get{
                // Recomputed on every read. Star is used as a one-based index into per-star
                // arrays, so it must run from 1 up to the array length.
                fightValue = DB.FightValue[Star - 1];
                foreach (KeyValuePair<string,string[]> keyValue in DB.PropsUp)
                {
                    // Each property adds its per-star value times level times that property's
                    // fighting weight, cut down to an int.
                    fightValue += (int)(keyValue.Value[Star - 1].ToFloat()*Lv*GameConfig.get<RoleDataFighting>(keyValue.Key).v);
                }
                return fightValue;
			}
		}
		/// <summary>
		/// 最大星级
		/// </summary>
		/// <value>The max star.</value>
		public int MaxStar{
			get{
				// One star needs no condition, so each condition entry adds one more star; with 4
				// entries the max is 5.
				return DB.StarUpCondition.Length +1;
			}
		}
		/// <summary>
		/// 升星条件
		/// </summary>
		/// <value>The star up condition.</value>
		public int[] StarUpCondition{
			get{
                // At max star there is no further condition, so null is returned.
                if(Star < MaxStar)
                return DB.StarUpCondition[Star-1];
                else return null;
			}
		}
		/// <summary>
		/// 卡牌的技能描述
		/// </summary>
		/// <value>The skill desc.</value>
		public string SkillDesc{
			get{
                return DB.SkillDesc[Star-1];
			}
		}
	}
}
