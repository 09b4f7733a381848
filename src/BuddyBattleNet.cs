/*
 * Fetches a friend's PVP defence data and starts a fight against that friend. GetInfo and GetFight
 * each store their callback and set the type field before Access. Read uses type to route the
 * reply, so only the latest request kind is decoded. Info replies are written into the
 * BuddyBattlePlayerInfo passed to GetInfo, and that same object is returned to the callback. The
 * defending guard list goes into BuddySystemModel.
 */
using UnityEngine;

public class BuddyBattleNet : GameNetBase {

    public int Index
    {
        get { return index; }
    }
    /// <summary>
    /// Starts at 0, and no method of this class changes it, so GetFight sends 0 as the index.
    /// </summary>
    int index = 0;

    CallBack<ErlArray> fightCallBack;
    CallBack<BuddyBattlePlayerInfo> mCallBack;  
    BuddyBattleNetNetType type;  
    BuddyBattlePlayerInfo playerInfo;

    public void GetInfo(BuddyBattlePlayerInfo _playerInfo, string uid, CallBack<BuddyBattlePlayerInfo> call = null)
    {
        playerInfo = _playerInfo;
        mCallBack = call;
		type = BuddyBattleNetNetType.getInfo;   
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/get_friend_pvp");
        msg.addValue("uid", new ErlString(uid));
        Access(msg);
    }

    public void GetFight(string uid, string heros, string guardRoles, CallBack<ErlArray> _fightCallBack)
    {
        fightCallBack = _fightCallBack;      
        type = BuddyBattleNetNetType.fight;     
        ErlKVMessage msg = new ErlKVMessage("/sgame/relations/fight");
        msg.addValue("uid", new ErlString(uid));
        msg.addValue("array", new ErlString(heros));
        msg.addValue("index", new ErlInt(index));
        msg.addValue("altarguardarray", new ErlString(guardRoles));
        Access(msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        switch (type)
        {
            case BuddyBattleNetNetType.getInfo: ParseGetInfo(msg); break;
            case BuddyBattleNetNetType.fight:
                ErlArray arr = msg.getValue("msg") as ErlArray;
                // The fight result is the first element of msg. A reply that is not an array
                // yields no result.
                ErlArray result = arr != null ? arr.Value[0] as ErlArray : null;
                // isBuddyBattle is set before the callback, so the callback already sees the flag.
                // A missing result or a missing callback skips both steps.
                if (result != null && fightCallBack != null)
                {
                    BuddySystemModel .s_instance .isBuddyBattle=true;
                    fightCallBack(result);
                }
                break;
        }
	}

	/// <summary>
	/// Reply layout: [0] is the banner ([0] roles, [1] defence fight value, [2] guard entries), [1]
	/// the remaining fight count, [2] the cooldown time and [3] vip. A reply that is not an array
	/// leaves playerInfo untouched, but the callback still runs.
	/// </summary>
	private void ParseGetInfo(ErlKVMessage msg)
    {
        ErlArray arr = msg.getValue("msg") as ErlArray;
        if (arr != null)
        {
        	ErlArray fighterBanner = arr.Value[0] as ErlArray;

            playerInfo.defFightValue = StringKit.toInt(fighterBanner.Value[1].getValueString());

            ErlArray hireFighterRoles = fighterBanner.Value[0] as ErlArray;
            // The heroes list is cleared before refilling, so heroes from an earlier reply do not
            // remain.
            playerInfo.heros.Clear();
            var skinModel = RoleSkinModel.inst;
            for (int i = 0; i < hireFighterRoles.Value.Length; i++)
            {
                // This local index, not the class field, steps through the role fields.
                int index = 0;
                ErlArray rolesArr = hireFighterRoles.Value[i] as ErlArray;
                // Role fields arrive in the order sid, star (exp), level, stage (starLv), sp. sp is read but
                // unused.
                string rSid = skinModel.DataAnalysisBy(rolesArr.Value[index++].getValueString());
                int exp = StringKit.toInt(rolesArr.Value[index++].getValueString());
                int lv = StringKit.toInt(rolesArr.Value[index++].getValueString());
                int starLv = StringKit.toInt(rolesArr.Value[index++].getValueString());
                int sp = StringKit.toInt(rolesArr.Value[index++].getValueString());

                // The RoleData starts with defaults plus exp and star data, and DataAnalysisBy
                // then fills it by ref from the first role field. DisplayLv is set afterwards, so
                // the parsed level is the value that stays.
                RoleData temp = new RoleData(rSid, 0, exp,
                    starLv, 0, new string[] { }, new int[] { },
                    new string[] { }, 0, -1, true, false);
                skinModel.DataAnalysisBy(rolesArr.Value.Length != 0 ? rolesArr.Value[0].getValueString() : "",
                                         ref temp);
                temp.DisplayLv = lv;

                playerInfo.heros.Add(temp);
            }

            ErlArray guardGods = fighterBanner.Value[2] as ErlArray;
            // Both branches clear the guard list, so an empty array leaves it empty.
            if (guardGods.Value.Length == 0)
            {
                BuddySystemModel.s_instance .DefineceGuardFighterRoles.Clear();
            }
            else
            {
                BuddySystemModel.s_instance.DefineceGuardFighterRoles.Clear();

                for (int i = 0; i < guardGods.Value.Length; i++)
                {
                    ErlArray rolesArr = guardGods.Value[i] as ErlArray;

                    if (rolesArr.Value.Length == 0)
                    {
                        continue; // 如果数组长度为0就continue
                    }
                    string rId = rolesArr.Value[0].getValueString();
                    // Entries with no id or with id "0" are skipped, as are the empty entries
                    // above. Each kept id is stored as the HeroSid that DataAnalysisBy produces.
                    if (string.IsNullOrEmpty(rId) || rId.Equals("0"))
                    {
                        continue; // 如果该字段为空就continue
                    }

                    GfHeroData temp = new GfHeroData();
                    skinModel.DataAnalysisBy(rId, ref temp);
                    BuddySystemModel.s_instance.DefineceGuardFighterRoles.Add(temp.HeroSid);
                }
            }

            playerInfo.leftBattleCount = StringKit.toInt(arr.Value[1].getValueString());
            playerInfo.cdTime = StringKit.toLong(arr.Value[2].getValueString());
            playerInfo.vip = StringKit.toInt(arr.Value[3].getValueString());
        }

        if (mCallBack != null) mCallBack(playerInfo);
    }
}
