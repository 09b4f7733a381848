/*
 * Requests an activity's ranking from the server and turns the reply into rank entries. GetRank
 * stores a single callback that Read runs once and then clears. ReadRankInfo rebuilds the rank
 * list held in the activity data's object and picks out the current player's own entry.
 */
using System;
using Lorbebex;


public class ActRankNet : GameNetBase {

	/// <summary>
	/// Holds only the latest GetRank callback, so a second request made before a reply replaces the
	/// first callback.
	/// </summary>
	CallBack<ErlKVMessage> call;



	//请求获得排行数据
	public void GetRank(int actID, CallBack<ErlKVMessage> callBack=null) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_rank");

		msg.addValue("active_sid", new ErlInt(actID));
		Access(msg);
	}

	public override void Read(ErlKVMessage msg) {
		if (call != null) {
			call(msg);
			call=null;
		}
	}

	public ActivityData ReadRankInfo(ErlArray m_Ary, ActivityData data) {
		ActRankDataInfo m_Data = data.obj as ActRankDataInfo;
		m_Data.ActRankDatas.Clear ();
		// Until the player's uid is found below, the player has no rank (10000000).
		if (m_Data.MyRankData != null) m_Data.MyRankData.rank = 10000000;
		for (int i = 0; i < m_Ary.Value.Length; i++) {
			ActRankData actRankdata= new ActRankData();
			ErlArray m_Round = (ErlArray)m_Ary.Value [i];
			actRankdata.userUid=m_Round.Value [0].getValueString();
			actRankdata.name=m_Round.Value [1].getValueString();
			actRankdata.points=Utils.StrToLong(m_Round.Value[2].getValueString());
			// Rank is the 1-based position in the server array, so the entry at index 0 gets rank
			// 1.
			actRankdata.rank = i+1;
			// If the player's uid appears in the list, MyRankData becomes that new entry.
			if(actRankdata.userUid.Equals(UserInfoModel.inst.Uid)){
				m_Data.MyRankData=actRankdata;
			}
			m_Data.ActRankDatas.Add(actRankdata);
		}
		return data;
	}
	
}
