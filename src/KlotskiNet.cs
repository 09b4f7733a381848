/*
 * Handles a sliding-block puzzle activity: it parses the activity info and the rank reward tiers,
 * sends move, win-check, instant-win and rank requests, and writes the results into
 * KlotskiModel.inst. Move, win-check and instant-win all post to the same klotski route and differ
 * only by the type string. Each request stores its callback in a field and passes a private parser
 * to Access. The parsers need an "r_ok" command and rebuild the model's map through SetMapInfo
 * when a new board arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class KlotskiNet : GameNetBase {

	public void ReadInfo(ErlArray arr)
	{
		var m = KlotskiModel.inst;
		// Only the second element carries the state. Its first two fields are skipped, then fields
		// are read in order: steps at 2, map id at 3, blocks at 4, level at 5, total steps at 6,
		// claimed award map ids at 7 and the all-pass flag at 8.
		arr = arr.Value[1] as ErlArray;
		int index = 0;
		index ++;
		index ++;
		m.CurSteps = arr.Value[index ++].getValueString().ToInt();
		string mapid = arr.Value[index ++].getValueString();
		var itemInfo = arr.Value[index ++] as ErlArray;
		var itemList = new List<KlotskiItemData>();
		// Each block is [id, [x, y]]; the whole list is built before InitMap receives it together
		// with the map id.
		for (int i = 0; i < itemInfo.Value.Length; i ++) {
			var row = itemInfo.Value[i] as ErlArray;

			KlotskiItemData data = new KlotskiItemData();
			data.id = row.Value[0].getValueString();
			var pos = row.Value[1] as ErlArray;
			data.xPos = pos.Value[0].getValueString().ToInt();
			data.yPos = pos.Value[1].getValueString().ToInt();

			itemList.Add(data);
		}
		m.InitMap(mapid, itemList);
		m.CurLevel = arr.Value[index ++].getValueString().ToInt();
		m.CurAllSteps = arr.Value[index ++].getValueString().ToInt();

		var getAwardArr = arr.Value[index ++] as ErlArray;
		m.HadGetAwardId.Clear ();
		for (int i = 0; i < getAwardArr.Value.Length; i ++) 
		{
			string mapID = getAwardArr.Value[i].getValueString();
			// Duplicate ids are stored once, so HadGetAwardId works as a set of claimed map ids.
			if (!m.HadGetAwardId.ContainsKey(mapID))
				m.HadGetAwardId.Add(mapID, 1);
		}
		// Any value other than "0" counts as all levels passed.
		m.IsAllPass = (arr.Value[index ++].getValueString().Equals("0") ? false : true);
	}

	public void ReadArdwadInfo(ErlArray arr)
	{
		KlotskiModel m = KlotskiModel.inst;
		m.m_KlotsRnak.Clear();
		arr = arr.Value[0] as ErlArray;
		// Rank reward tiers sit at index 8 of the first element. Each tier is [max, mix, awards],
		// with the first number going to max and the second to mix.
		ErlArray arrRank = arr.Value[8]as ErlArray;
		for(int i=0;i<arrRank.Value.Length;i++)
		{

			KlotsRnak kls = new KlotsRnak();
			ErlArray a = arrRank.Value[i] as ErlArray;
			kls.mix = a.Value[1].getValueString().ToInt();
			kls.max = a.Value[0].getValueString().ToInt();
			ErlArray b = a.Value[2] as ErlArray;
			for(int v= 0;v<b.Value.Length;v++)
			{
				AwardData awd = new AwardData(b.Value[v] as ErlArray);
				kls.rankAwards.Add(awd);
			}
			m.m_KlotsRnak.Add(kls);
		}

	}
	CallBack<string> mMoveCall;
	CallBack<string> mWinCall;
	CallBack mOneKeyWinCall;
	CallBack Rankback;
	public void OnKlotskiMove(string mapid, KlotskiCtrlType type, string sid, int[] pos, CallBack<string> call)
	{
		mMoveCall = call;
		ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/klotski");
		kv.addValue("active_sid", new ErlInt(KlotskiModel.inst.ActivityData.id));
		kv.addValue("map_id", new ErlInt(mapid.ToInt()));
		kv.addValue("type", new ErlString(type.ToString()));
		kv.addValue("sid", new ErlInt(sid.ToInt()));
		// The position is sent as "x,y", so {3, 1} becomes "3,1".
		kv.addValue("move_info", new ErlString(pos[0] + "," + pos[1]));
		Access(kv, new CallBack<ErlKVMessage>(ParseMove));
	}

	public void OnKlotskiWin(string mapid, KlotskiCtrlType type, string sid, int[] pos, CallBack<string> call)
	{
		mWinCall = call;
		ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/klotski");
		kv.addValue("active_sid", new ErlInt(KlotskiModel.inst.ActivityData.id));
		kv.addValue("map_id", new ErlInt(mapid.ToInt()));
		kv.addValue("type", new ErlString(type.ToString()));
		kv.addValue("sid", new ErlInt(sid.ToInt()));
		kv.addValue("move_info", new ErlString(pos[0] + "," + pos[1]));
		Access(kv, new CallBack<ErlKVMessage>(ParseWin));
	}

	public void OnKlotskiOneKeyWin(string mapid, CallBack call)
	{
		mOneKeyWinCall = call;
		ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/klotski");
		kv.addValue("active_sid", new ErlInt(KlotskiModel.inst.ActivityData.id));
		kv.addValue("map_id", new ErlInt(mapid.ToInt()));
		// Sends no sid or move_info, only the map id and the buy_win type.
		kv.addValue("type", new ErlString(KlotskiCtrlType.buy_win.ToString()));
		Access(kv, new CallBack<ErlKVMessage>(ParseOneKeyWin));
	}

	public void OnKlotskiRank(CallBack call)
	{
		Rankback = call;
		ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/get_rank");
		kv.addValue("active_sid", new ErlInt(KlotskiModel.inst.ActivityData.id));
		Access(kv, new CallBack<ErlKVMessage>(SetRank));
	}

	private void ParseMove(ErlKVMessage msg)
	{
		if (!msg.Cmd.Equals("r_ok"))
			return;
		var ret = msg.getValue("msg");
		if (ret is ErlString) {
			string val = ret.getValueString();
			// Only "newday", "ok" and "game_over" reach the move callback; other strings and array
			// replies are ignored.
			if (val == "newday" || val == "ok" || val == "game_over") {
				if (mMoveCall != null)
					mMoveCall(val);
			}
		}

	}

	private void ParseWin(ErlKVMessage msg)
	{
		if (!msg.Cmd.Equals("r_ok"))
			return;
		var ret = msg.getValue("msg");
		if (ret is ErlString) {
			string val = ret.getValueString();
			if (val == "ok") {
				if (mMoveCall != null)
					mMoveCall(val);
			}
		} else  //检查赢 里面的数组类型不一样
		if (ret is ErlArray) {
			var infos = ret as ErlArray;
			var m = KlotskiModel.inst;
			int index = 0;
			string result = infos.Value[index ++].getValueString();
			// Any array reply resets the current step count to zero before the result is handled.
			m.CurSteps = 0;
			
			// "all_win" marks the whole activity passed and stores the awards. "win" advances the
			// level, stores the awards and loads the next map from the following two fields.
			// "klotski_warning" takes the level from the server and reloads the current map's
			// blocks. The result string then goes to the win callback, for any result.
			if (result.Equals("all_win")) {
				m.IsAllPass = true;
				var awards = infos.Value[index ++] as ErlArray;
				SetAwardInfo(awards);
			} else if (result.Equals("win")) {
				m.CurLevel ++;
				var awards = infos.Value[index ++] as ErlArray;
				SetAwardInfo(awards);
				
				string mapid = infos.Value[index ++].getValueString();
				var itemInfo = infos.Value[index ++] as ErlArray;
				SetMapInfo(mapid, itemInfo);
			} else if (result.Equals("klotski_warning")) {
				m.CurLevel = infos.Value[index ++].getValueString().ToInt();
				var cid = m.CurMapData.id; 
				var itemInfo = infos.Value[index ++] as ErlArray;
				SetMapInfo(cid, itemInfo);
			}
			if (mWinCall != null)
				mWinCall(result);
			return;
		}

    }
	//设置奖励信息
	private void SetAwardInfo(ErlArray awards) 
	{
		KlotskiModel m = KlotskiModel.inst;
		// The award list is replaced rather than appended to, so it holds just the latest reply's
		// awards.
		m.FightAwardList.Clear();
		for (int i = 0; i < awards.Value.Length; i ++) {
			AwardData data = new AwardData(awards.Value[i] as ErlArray);
            m.FightAwardList.Add(data);
		}
    }

    private void SetRankAwardInfo(ErlArray awards)
    {
        KlotskiModel m = KlotskiModel.inst;
    }
	private void SetMapInfo(string mapid, ErlArray itemInfo)
	{
		KlotskiModel m = KlotskiModel.inst;
		var itemList = new List<KlotskiItemData>();
		for (int i = 0; i < itemInfo.Value.Length; i ++) {
			var row = itemInfo.Value[i] as ErlArray;
			
			KlotskiItemData data = new KlotskiItemData();
			data.id = row.Value[0].getValueString();
			var pos = row.Value[1] as ErlArray;
			data.xPos = pos.Value[0].getValueString().ToInt();
			data.yPos = pos.Value[1].getValueString().ToInt();				
			itemList.Add(data);
		}
		m.InitMap(mapid, itemList);
	}
	private void ParseOneKeyWin(ErlKVMessage msg)
	{
		if (!msg.Cmd.Equals("r_ok"))
			return;
		var ret = msg.getValue("msg");
		if (ret is ErlString) {
			string val = ret.getValueString();
			if (val == "ok") {
				if (mMoveCall != null)
					mMoveCall(val);
			}
		} else //检查胜利
		if (ret is ErlArray) {
			var infos = ret as ErlArray;
			var m = KlotskiModel.inst;
			int index = 0;
			// Same result handling as ParseWin but without the warning case; the no-argument
			// callback fires for any array reply.
			string result = infos.Value[index ++].getValueString();
			m.CurSteps = 0;
			
			if (result.Equals("all_win")) {
				m.IsAllPass = true;
				var awards = infos.Value[index ++] as ErlArray;
				SetAwardInfo(awards);
			} else if (result.Equals("win")) {
				m.CurLevel ++;
				var awards = infos.Value[index ++] as ErlArray;
				SetAwardInfo(awards);
				
				string mapid = infos.Value[index ++].getValueString();
				var itemInfo = infos.Value[index ++] as ErlArray;
				SetMapInfo(mapid, itemInfo);
			}
			
			if (mOneKeyWinCall != null)
				mOneKeyWinCall();
			return;
        }
	
	}

	private void SetRank(ErlKVMessage msg)
	{
		if (!msg.Cmd.Equals("r_ok"))
			return;
		var ret = msg.getValue("msg");	
		KlotskiModel model = KlotskiModel.inst;
		model._KlotskiRankInfo.Clear ();

		// Rank data is read from the message's second element as [own grade, own rank, entries].
		// Each entry is [uid, name, icon, level, vip, count], and its rank is its 1-based
		// position, so the third entry gets rank 3.
		ErlArray arr = msg.Value[1]as ErlArray;
		model.Ugrade  = arr.Value[0].getValueString().ToInt();
		model.Urank = arr.Value[1].getValueString().ToInt();
		ErlArray RankInfo = arr.Value[2]as ErlArray;
		for (int i=0; i<RankInfo.Value.Length; i++)
		{
						ErlArray uicketRank = RankInfo.Value[i] as ErlArray;
						KlotskiRankInfo InKlotskiRankInfo = new KlotskiRankInfo ();

						InKlotskiRankInfo.rank = (i+1);
						InKlotskiRankInfo.Uid = uicketRank.Value[0].getValueString();
						InKlotskiRankInfo.name = uicketRank.Value[1].getValueString();
						InKlotskiRankInfo.icon = uicketRank.Value[2].getValueString ();
						InKlotskiRankInfo.lv = StringKit.toInt (uicketRank.Value[3].getValueString ());
						InKlotskiRankInfo.vip = StringKit.toInt (uicketRank.Value[4].getValueString ());
						InKlotskiRankInfo.count = StringKit.toInt (uicketRank.Value[5].getValueString ());
						model._KlotskiRankInfo.Add(InKlotskiRankInfo);
		}
		if (Rankback != null) {
			Rankback();
				}

	}
}
