/*
 * Sends a hero reborn request and applies the server's reply to the local hero and card models.
 * Read handles only "r_ok" replies. An array reply is the hero's reset data, which InitRoleData
 * applies before the callback runs. The string "force_card_num_max" shows a tip. InitRoleData
 * branches on ReBornModel's current reborn type and role id, not on the type passed to OnReborn,
 * so those model fields must describe the same reborn when the reply arrives.
 */
using System;
using System.Collections.Generic;
using static Def;


public class RebornNet : GameNetBase
{
    private CallBack mCallBack;
    /// <summary>
    /// 英雄重生
    /// </summary>
    /// <param name="sid">精灵ID</param>
    /// <param name="_type">重生分类</param>
    public void OnReborn(string sid, RebornType _type, bool isperfect, CallBack callback)
    {
        this.mCallBack = callback;

        ErlKVMessage msg = new ErlKVMessage("/sgame/reborn/hero_reborn");
        string type = GetRebornType(_type);
        // The server takes 2 for a perfect reborn and 1 for a normal one.
        int reborntype = isperfect ? 2 : 1;
        msg.addValue("sid", new ErlString(sid));
        // The reborn kind goes as a string from GetRebornType. Any RebornType it does not map is
        // sent as an empty string.
        msg.addValue("reborn", new ErlString(type));
        msg.addValue("type", new ErlInt(reborntype));
        Access(msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        // Any reply other than "r_ok" returns here, so neither the role update nor the callback
        // happens.
        if (msg.Cmd != "r_ok") return;
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            InitRoleData(et as ErlArray);
			// The callback runs only after an array reply has been applied. A string reply never
			// triggers it.
			if(mCallBack != null) mCallBack();
        }

        if (et is ErlString)
        {
            string tips = et.getValueString();
            // Only this reply string shows a tip. Other strings are ignored without notice.
            if (tips.Equals("force_card_num_max"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
            }
        }
    }

    private string GetRebornType(RebornType _type)
    {
        string str = "";
        switch (_type)
        {
            case RebornType.stage:
                str = "quality";
                break;
            case RebornType.skill:
                str = "skill";
                break;
            case RebornType.cloth:
                str = "cloth_part";
                break;
            case RebornType.micro:
                str = "universe";
                break;
            case RebornType.roleLv:
                str = "level";
                break;
			case RebornType.linking:
				str = "impression";
				break;
        }
        return str;
    }

    /// <summary>
    /// Applies the reborn result array. Index 0 is the sid, 6 the equipped skills, 8 the star
    /// stages, 3 and 4 the equip values, and 11 is optional stole data. The card reset at the top
    /// runs before the bag check, so it happens even when the hero is not found.
    /// </summary>
    private void InitRoleData(ErlArray arr)
    {
        RebornType False_Flag = ReBornModel.inst.mCurRebornType;
        // For level and stage reborns, each card on the current role goes back to the card
        // inventory via AddCard. The role's slots are then replaced with five empty ones, and its
        // card property dictionary is reset.
        if (False_Flag == RebornType.roleLv || False_Flag == RebornType.stage)
        {
            if (RoleEquipCardModel.Inst.RoleCardDic.ContainsKey(ReBornModel.inst.mCurRoleId) && RoleEquipCardModel.Inst.RoleCardDic[ReBornModel.inst.mCurRoleId].Length > 0)
            {
                foreach (RoleEquipCard.CardData cardData in RoleEquipCardModel.Inst.RoleCardDic[ReBornModel.inst.mCurRoleId])
                {
                    if (cardData != null)
                        RoleEquipCardModel.Inst.AddCard(cardData);
                }
                RoleEquipCardModel.Inst.RoleCardDic[ReBornModel.inst.mCurRoleId] = new RoleEquipCard.CardData[5];
            }

            if (RoleEquipCardModel.Inst.CardPropDic.ContainsKey(ReBornModel.inst.mCurRoleId))
            {
                RoleEquipCardModel.Inst.CardPropDic[ReBornModel.inst.mCurRoleId] = new Dictionary<string, double>();
            }
        }

        ErlArray aArr = arr;
        string sid = aArr.Value[0].getValueString();
        int stars = Utils.StrToInt(aArr.Value[1].getValueString());
        // A sid not in the bag ends here, before RebornReset, so the reborn model state is left as
        // it was.
        if (BagModel.inst.ContainNeedHero(sid) == false) return;
        ReBornModel.inst.RebornReset();

        List<string> skiidlist = new List<string>();
        List<int> skillindexlist = new List<int>();
        // Each skill entry is either empty and skipped, a list of [id, index] pairs, or a single
        // [id, index] pair. The single-pair form is skipped when the id is "0".
        ErlArray erleqpskills = aArr.Value[6] as ErlArray;
        for (int i = 0; i < erleqpskills.Value.Length; i++)
        {
            ErlArray m_EquipSkAr = erleqpskills.Value[i] as ErlArray;
            if (m_EquipSkAr.Value.Length == 0)
            {
                continue;
            }
            else if (m_EquipSkAr.Value[0] is ErlArray)
            {
                for (int j = 0; j < m_EquipSkAr.Value.Length; j++)
                {
                    ErlArray erlarr = (erleqpskills.Value[i] as ErlArray).Value[j] as ErlArray;
                    skiidlist.Add(erlarr.Value[0].getValueString());
                    skillindexlist.Add(Utils.StrToInt(erlarr.Value[1].getValueString()));
                }
            }
            else
            {
                string id = m_EquipSkAr.Value[0].getValueString();
                if (id != "0")
                {
                    skiidlist.Add(m_EquipSkAr.Value[0].getValueString());
                    skillindexlist.Add(Utils.StrToInt(m_EquipSkAr.Value[1].getValueString()));
                }
            }
        }

        // Eight slots are filled by position. Each entry is [value, 1-based slot], so slot 1 goes
        // to index 0. A slot outside 1 to 8 throws, and slots the reply does not mention stay
        // null.
        string[] star_stages = new string[8];
        ErlArray erleqstars = aArr.Value[8] as ErlArray;
        for (int i = 0; i < erleqstars.Value.Length; i++)
        {
            ErlArray m_EStagArr = erleqstars.Value[i] as ErlArray;
            star_stages[Utils.StrToInt(m_EStagArr.Value[1].getValueString()) - 1] = m_EStagArr.Value[0].getValueString();
        }

        RoleData roleData = BagModel.inst.GetRoleDataBySid(sid);
        if (roleData == null)
            return;
        // Skill and equip data is written back only for stage and skill reborns. The other types
        // change only their own field or subsystem below.
        if (ReBornModel.inst.mCurRebornType == RebornType.stage || ReBornModel.inst.mCurRebornType == RebornType.skill)
        {
            roleData.SetSkillData(skiidlist.ToArray(), skillindexlist.ToArray());
            roleData.SetRoleEquip(star_stages, Utils.StrToInt(aArr.Value[3].getValueString()), Utils.StrToInt(aArr.Value[4].getValueString()));
            if (ReBornModel.inst.CheckUserIcon())
            {
                GlobalEvent.dispatch(eEventName.UserInfoChangeIcon, "1000");
            }
        }
        if (ReBornModel.inst.mCurRebornType == RebornType.roleLv)
        {
            roleData.Exp = 0;
        }
		if(ReBornModel.inst.mCurRebornType == RebornType.linking)
		{
			roleData.LikingData.Exp = 0;
			HeroLikingModel.Inst.UpdateLikingProp(roleData);
		}
        if (ReBornModel.inst.mCurRebornType == RebornType.micro)
        {
            // For a microcosm reborn, the whole reply array goes to MicrocosmNet, which gets an
            // empty callback.
            getNet<MicrocosmNet>().ResolveRoleMic(sid, aArr, true, delegate()
                {
                });
        }
        if (ReBornModel.inst.mCurRebornType == RebornType.cloth)
        {
            // Stole data is read only when the array has at least 12 elements and index 11 is an
            // array. Otherwise StoleNet receives null.
            if (aArr.Value.Length >= 12 && aArr.Value[11] is ErlArray)
            {
                ErlArray stolesDatas = aArr.Value[11] as ErlArray;
                getNet<StoleNet>().PraseRoleStoleData(sid, stolesDatas);
            }
            else
            {
                getNet<StoleNet>().PraseRoleStoleData(sid, null);
            }
        }
        // The role is looked up again and all its properties are recalculated after the per-type
        // changes above.
        RoleData data = BagModel.inst.GetRoleDataBySid(sid);
        if (data != null)
            data.OnUpdateProp(ePropType.All);
    }
}
