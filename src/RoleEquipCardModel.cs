/*
 * Holds card equip state: the owned card list, each role's card slots keyed by role sid, and a
 * cache of summed card props per role. The query methods read RoleCardDic directly and count only
 * non-null slots. They index per-star tables with Star - 1, so Star starts at 1. UpdateCardAddProp
 * must run for a role before GetCardAddFixProp returns anything for it. The free-draw countdown
 * and the free count together decide CheckFreeLottery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 统计卡牌的个数 和 每个卡牌的统计
/// </summary>
public class RoleEquipCardModel : BaseModel, IIconTips
{
	/// <summary>
	/// Card slots per role sid; a null entry is an empty slot.
	/// </summary>
	public  Dictionary<string, RoleEquipCard.CardData[]> RoleCardDic;
	public  List<RoleEquipCard.CardData> CardList = new List<RoleEquipCard.CardData>();
	/// <summary>
	/// Maps each role sid to prop name and total value, rebuilt by UpdateCardAddProp.
	/// </summary>
	public Dictionary<string, Dictionary<string, double>> CardPropDic = new Dictionary<string, Dictionary<string, double>>();
	public int SoltIndex;
	public string roleSid;
	public RoleEquipCard.CardData showCard;	
	public 	float m_FreeCountDown = 0f;      //免费次数倒计时
	public int m_DiamondFreeCount = 0; // 钻石抽卡免费次数
	public Type DefaultView;
	public Type SourceView;
	public int m_LotteryID;         //抽卡类型，免费or单抽腰or十连抽
	static RoleEquipCardModel inst;
	/// <summary>
	/// Fetched lazily from the controller's model. Dispose resets it, so the next access fetches it
	/// again.
	/// </summary>
	public static RoleEquipCardModel Inst
	{
		get
		{
			if (inst == null)
				inst =Facade.getModuleModel<RoleEquipCardController,RoleEquipCardModel> ();
			return inst;
		}
	}

	public  bool isopen()
	{
		return FunOpenModel.inst.CheckGMFun(GMFunEnum.force_card);
	}



	// 合成卡牌前 检查
	public bool CheckCardCanCompare(string sid)
	{
		// True only when every sid listed in the target's Composes is among the owned cards. A set
		// is used, so owning one copy satisfies a sid that is listed twice.
		HashSet<string> set = new HashSet<string>(CardList.ConvertAll(a => a.Sid));
		RoleEquipCardItemCfg cfg = Config.get<RoleEquipCardItemCfg>(sid);
		for (int i = 0; i < cfg.Composes.Length; i++)
		{
			if (!set.Contains(cfg.Composes[i]))
				return false;
		}
		return true;
	}

	#region sampleData

	public void AddCard(RoleEquipCard.CardData data)
	{
		CardList.Add(data);
	}

	public void RemoveCard(RoleEquipCard.CardData data)
	{
		CardList.Remove(data);
	}

	/// <summary>
	/// Sums the prop's value at each card's star over the role's filled slots. A role with no entry
	/// gives 0.
	/// </summary>
	public float GetProp(RoleData role, string prop)
	{
		if (!RoleCardDic.ContainsKey(role.Sid))
			return 0;
		float value = 0;
		RoleEquipCard.CardData[] cards = RoleCardDic[role.Sid];
		int len = cards.Length;
		for (int i = 0; i < len; i++)
		{
			RoleEquipCard.CardData card = cards[i];
			if (card != null)
				value += card.DB.PropsUp[prop][card.Star - 1].ToFloat();
		}
		return value;
	}

	public int GetIconShowTips (params object[] args)
	{
		// Returns 1 whenever IsVisible is true, else 0.
		return IsVisible () ? 1 : 0;
	}

	public bool IsVisible ()
	{   
        return true;
	}


	public override void Dispose ()
	{
		inst = null;
		base.Dispose ();
	}

	public double GetCardAddFixProp(string sid, string propName)
	{
		if (!CardPropDic.ContainsKey(sid))
			return 0.0;

		if (CardPropDic.ContainsKey(sid) && CardPropDic[sid].ContainsKey(propName))
		{
			return CardPropDic[sid][propName];
		}
		return 0;
	}
		
	/// <summary>
	/// Rebuilds the role's cache entry. Each prop's value is the star's table value times the card
	/// level, summed over the first five slots. For example, cards giving 40 at Lv 3 and 50 at Lv 1
	/// total 170. A role absent from RoleCardDic keeps an empty entry.
	/// </summary>
	public void UpdateCardAddProp(string sid)
	{
        if (string.IsNullOrEmpty (sid))
            return;

        if (CardPropDic.ContainsKey (sid))
            CardPropDic [sid].Clear ();
        else
            CardPropDic.Add (sid, new Dictionary<string, double> ());

        if (RoleCardDic.ContainsKey (sid)) {
            Dictionary<string, double> dicProp = new Dictionary<string, double> ();
            for (int i = 0; i < 5; i++) {
                var card = RoleCardDic [sid] [i];
                if (card != null) {
                    foreach (KeyValuePair<string, string[]> kv in card.DB.PropsUp) {
                        double value = kv.Value [card.Star - 1].ToInt () * card.Lv;
                        if (!dicProp.ContainsKey(kv.Key))
                            dicProp.Add(kv.Key, value);
                        else
                            dicProp[kv.Key] += value;


                    }
                }

            }
            CardPropDic[sid] = dicProp;
        }
    }

	/// <summary>
	/// Sums each filled slot's fight value for its star. A missing dictionary or role gives 0.
	/// </summary>
	public int GetSkillFight(string sid)
	{
		int fightValue = 0;
        if (RoleCardDic!=null&&RoleCardDic.ContainsKey(sid)&&RoleCardDic[sid].Length > 0)
		{
			for (int i = 0; i < RoleCardDic[sid].Length; i++)
			{
				if(RoleCardDic[sid][i] != null)
					fightValue += RoleCardDic[sid][i].DB.FightValue[RoleCardDic[sid][i].Star - 1];
			}
		}
		return fightValue;
	}

	public void RefreshFreeCount(int cdTime)
	{
		m_FreeCountDown = (cdTime);
	}

	public bool CheckFreeLottery()
	{
		// A free draw needs the countdown finished and at least one free count left.
		if (m_FreeCountDown <= 0 && m_DiamondFreeCount > 0)
			return true;
		return false;
	}

	public bool CheckCardaIsEquip(string sid, RoleEquipCard.CardData card)
	{
		if (string.IsNullOrEmpty(sid) || card == null)
			return false;

        if (RoleCardDic.ContainsKey (sid) && RoleCardDic [sid].Length > 0) {
            for (int i = 0; i < RoleCardDic [sid].Length; i++) {
                // Matches by reference, so an equal but separate CardData does not count.
                if (RoleCardDic [sid] [i] != null && RoleCardDic [sid] [i] == card) {
                    return true;
                }
            }
        }
        return false;
	}

	#endregion

}
