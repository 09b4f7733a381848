/*
 * Turns server Erlang term arrays for the Saintia activity family (schedule, lottery, titles,
 * sign-in, voting) into state on the SaintiaActivityModel and SaintiaLotteryModel singletons. It
 * also sends the lottery, check-in and vote requests. Apart from ReadInfo, which reads slot 8
 * directly, the readers share one layout: element 0 holds activity configuration, whose slot 8
 * carries the activity-specific payload, and element 1 holds the player's progress. Most readers
 * store the ActivityData on the model, and DrawLottery later reads its id, so GetLottery must run
 * first. Every request acts only on "r_ok" replies, and an error string in "msg" becomes a
 * localized tip.
 */
using System;
using System.Collections.Generic;

public class SaintiaActivityNet : GameNetBase
{
	/// <summary>
	/// Cached singletons; every reader and request handler writes into these same instances, so
	/// views reading the models see the latest reply.
	/// </summary>
	SaintiaActivityModel model = SaintiaActivityModel.Inst;
	SaintiaLotteryModel lotteryModel = SaintiaLotteryModel.Inst;
	/// <summary>
	/// 读取胜利之日活动基本数据
	/// </summary>
	/// <param name="array">Array.</param>
	public void ReadInfo(ErlArray array, ActivityData data)
	{
		// A null argument leaves the model untouched, including m_ActivityData.
		if (array == null || data == null) {
			return;
		}
		model.m_ActivityData = data;
		string url = array.Value [4].getValueString ();
		ErlArray subArr = array.Value [8] as ErlArray;
		// Each entry is [activityId, times, configId]. Only config ids already present in
		// m_AllActivityData are updated, so that dictionary must be filled before this runs;
		// unknown ids are logged and skipped.
		for (int i = 0; i < subArr.Value.Length; i++) {
			ErlArray values = subArr.Value [i] as ErlArray;
			int activityId = values.Value [0].getValueString ().ToInt ();
			ErlArray times = values.Value [1] as ErlArray;
			string id = values.Value [2].getValueString ();
			SaintiaActivityData sData = null;
			if (model.m_AllActivityData.TryGetValue (id, out sData)) {
				// The times tuple is ordered start, operation, get, end, which is why index 3 goes
				// to endTime and index 1 to operationTime.
				sData.startTime = times.Value [0].getValueString ().ToLong ();
				sData.endTime = times.Value [3].getValueString ().ToLong ();
				sData.operationTime = times.Value [1].getValueString ().ToLong ();
				sData.getTime = times.Value [2].getValueString ().ToLong ();
				sData.activityID = activityId;
			} else {
				Log.error (string.Format ("Can`t find activity id in SaintiaActivityModel.m_AllActivityData with {0}", id));
			}
		}
	}

	#region 抽奖
	/// <summary>
	/// 读取抽奖基本信息
	/// </summary>
	/// <param name="array">Array.</param>
	public void GetLottery(ErlArray array, ActivityData data)
	{
		if (array == null || data == null) {
			return;
		}
		lotteryModel.m_ActivityData = data;
		ErlArray lineOne = array.Value [0] as ErlArray;
		// Slot 8 is [freeCount, maxTimes, [[oneAward, tenAward]], [scorePerDraw, maxScore],
		// rewards, specialIds], read in that order below.
		ErlArray onlyOne = lineOne.Value [8] as ErlArray;
		//活动基本
		int freeCount = onlyOne.Value [0].getValueString ().ToInt ();
		int maxRemianTimes = onlyOne.Value [1].getValueString ().ToInt ();
		ErlArray singleArr = onlyOne.Value [2] as ErlArray;
		ErlArray singleArrValue = singleArr.Value [0] as ErlArray;
		lotteryModel.m_BuyOneAward = singleArrValue.Value [0].getValueString ().ToInt ();
		lotteryModel.m_BuyTenAward = singleArrValue.Value [1].getValueString ().ToInt ();
		ErlArray scoreArr = onlyOne.Value [3] as ErlArray;
		lotteryModel.m_EachAddScore = scoreArr.Value [0].getValueString ().ToInt ();
		lotteryModel.m_MaxLotteryScore = scoreArr.Value [1].getValueString ().ToInt ();
		//初始化奖励
		if (lotteryModel.m_LotteryRewardData == null)
			lotteryModel.m_LotteryRewardData = new Dictionary<int, AwardData> ();
		// Clearing before refilling makes a repeated read replace the previous reward table rather
		// than add to it.
		lotteryModel.m_LotteryRewardData.Clear ();
		ErlArray sixSrcArray = onlyOne.Value [4] as ErlArray;
		ErlArray rewardInfoArr = onlyOne.Value [5] as ErlArray;
		if (lotteryModel.m_LotterySpeList == null)
			lotteryModel.m_LotterySpeList = new List<int> ();
		lotteryModel.m_LotterySpeList.Clear ();
		// The special ids are collected first so each reward built below can be flagged as special
		// while it is created.
		List<int> tempInfoList = new List<int> ();
		for (int k = 0; k < rewardInfoArr.Value.Length; k++) {
			int idx = rewardInfoArr.Value [k].getValueString ().ToInt ();
			tempInfoList.Add (idx);
			lotteryModel.m_LotterySpeList.Add (idx);
		}
		// Each reward entry is [rewardId, awardTerm]; the id becomes the dictionary key.
		for (int i = 0; i < sixSrcArray.Value.Length; i++) {
			ErlArray rewardArr = sixSrcArray.Value [i] as ErlArray;
			int getId = rewardArr.Value [0].getValueString ().ToInt ();
			ErlArray awardArr = rewardArr.Value [1] as ErlArray;
			AwardData tempData = new AwardData (awardArr);
			if (tempInfoList.Contains (getId))
				tempData.mIsSpecial = true;
			lotteryModel.m_LotteryRewardData.Add (getId, tempData);
		}
		//玩家抽奖信息
		ErlArray playerArr = array.Value [1] as ErlArray;
		int usedCount = playerArr.Value [0].getValueString ().ToInt ();
		// The model stores counts that remain rather than counts used. For example, 3 configured
		// free draws with 1 used gives m_CurFreeCount 2; the remaining total is derived the same
		// way from maxRemianTimes.
		lotteryModel.m_CurFreeCount = freeCount - usedCount;
		int yetCount = playerArr.Value [1].getValueString ().ToInt ();
		lotteryModel.m_CurRemianCount = maxRemianTimes - yetCount;
		lotteryModel.m_CurLotteryScore = playerArr.Value [2].getValueString ().ToInt ();
	}

	/// <summary>
	/// 抽奖
	/// </summary>
	public void DrawLottery(int times,CallBack<List<int>> callBack)
	{
		ErlKVMessage kv = new ErlKVMessage ("/sgame/active_port/super_draw");
		// The id comes from the ActivityData stored by GetLottery, so the lottery info must be
		// read before drawing.
		kv.addValue ("active_sid", new ErlInt (lotteryModel.m_ActivityData.id));
		kv.addValue ("times",new ErlInt(times));
		Access (kv, delegate(ErlKVMessage kvmsg) {
			// Replies other than "r_ok" are dropped without calling back.
			if (kvmsg.Cmd=="r_ok") {
				ErlType msg = kvmsg.getValue("msg");
				// A string message is an error code turned into a localized tip; the callback does
				// not run in that case.
				if(msg is ErlString){
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("SaintiaActivity_Lottery_NetRequest_"+msg.getValueString()));
				}else{
					// On success, msg is a list of ids, converted to ints in server order and
					// handed to the callback.
					List<int> id = new List<int>();
					ErlArray arr = msg as ErlArray;
					for(int i =0;i<arr.Value.Length;i++){
						id.Add(arr.Value[i].getValueString().ToInt());
					}
					if(callBack!=null)
						callBack(id);
				}
			}
		});
	}
	#endregion
	#region 称号
	/// <summary>
	/// 读取称号信息
	/// </summary>
	/// <param name="array">Array.</param>
	public void ReadTitleInfo(ErlArray array, ActivityData data)
	{
		if (array == null || data == null) {
			return;
		}
		ErlArray infoList = (ErlArray)array.Value[0];
		ErlArray oneList = (ErlArray)infoList.Value[8];
		//局部成就
		ErlArray partList = (ErlArray)oneList.Value[0];
		// Both id lists below land in the same nowTitleList, which is cleared only here. The
		// result is the merged set of both kinds, kept sorted.
		model.nowTitleList.Clear();
		for (int i = 0; i < partList.Value.Length; i++) {
			setTitleList(partList.Value[i].getValueString(), model.nowTitleList);
		}
		//永久成就
		ErlArray stayList = (ErlArray)oneList.Value[1];
		for (int i = 0; i < stayList.Value.Length; i++) {
			setTitleList(stayList.Value[i].getValueString(), model.nowTitleList);
		}
	}

	/// <summary>
	/// Ids with no AchievementConfig are skipped. Each accepted entry takes its current state from
	/// AchievementModel, and the list is re-sorted after every insertion, so it stays ordered while
	/// the reads go on.
	/// </summary>
	void setTitleList(string id, List<AchieveSmallData> list){
		AchieveSmallData temp = new AchieveSmallData();
		AchievementConfig con = GameConfig.get<AchievementConfig>(id);
		if(con == null)return;
		temp.id = con.id;
		temp.con = con;
		temp.state = AchievementModel.inst.GetOneAchieveState(con);
		list.Add(temp);
		//排序
		list.Sort(AchieveSmallSort);
	}
	
	/// <summary>
	/// Sorts state 1 first, then state 0, then any other state, each group by ascending numeric id.
	/// For example, (id "5", state 2), ("9", 1), ("3", 0) and ("4", 1) sort as 4, 9, 3, 5. Equal
	/// ids compare as 0.
	/// </summary>
	int AchieveSmallSort(AchieveSmallData d1,AchieveSmallData d2){
		if (d1.id == d2.id) {
			return 0;
		}
		if( d1.state == 1 && d2.state != 1){
			return -1;
		}else if( d2.state == 1 && d1.state != 1){
			return 1;
		}else if(d1.state == 1 && d2.state == 1){
			if(d1.id.ToInt() < d2.id.ToInt()){
				return -1;
			}else{
				return 1;
			}
		}else if(d1.state == 0 && d2.state != 0){
			return -1;
		}else if(d2.state == 0 && d1.state != 0){
			return 1;
		}else{
			if(d1.id.ToInt() < d2.id.ToInt()){
				return -1;
			}else{
				return 1;
			}
		}
	}
	#endregion
	#region 签到
	/// <summary>
	/// 读取登陆仅限信息
	/// </summary>
	/// <param name="actArr">Array.</param>
	public void GetLoginInfo(ErlArray actArr,ActivityData actData)
	{
		if (actArr == null || actData == null) {
			return;
		}
		model.m_LoginActivityData = actData;
		// Each day entry in slot 8 is [dayId, awards]; only the first award of each day is kept in
		// giveList.
		ErlArray lineOne = actArr.Value[0] as ErlArray;
		ErlArray oneAry = lineOne.Value[8] as ErlArray;
		if(model.m_LoginDataList == null){
			model.m_LoginDataList = new List<LoginActivityData>();
		}else{
			model.m_LoginDataList.Clear();
		}
		for(int i=0; i<oneAry.Value.Length; i++){
			ErlArray logOneArr = oneAry.Value[i] as ErlArray;
			LoginActivityData temp = new LoginActivityData();
			int dayID = logOneArr.Value[0].getValueString().ToInt();
			temp.id = dayID;		
			ErlArray awdArr = logOneArr.Value[1] as ErlArray;
			ErlArray oneAwd = awdArr.Value[0] as ErlArray;
			AwardData tempAwdData = new AwardData(oneAwd);
			temp.giveList.Add(tempAwdData);
			
			model.m_LoginDataList.Add(temp);
		}
		// The second element holds the last check-in time and the id last checked in.
		ErlArray lineTwo = actArr.Value[1] as ErlArray;
		model.m_LoginLastTime = lineTwo.Value[0].getValueString().ToLong();
		model.m_LoginLastId = lineTwo.Value[1].getValueString().ToInt();
	}
	
	/// <summary>
	/// 请求签到
	/// </summary>
	/// <param name="actId">Act identifier.</param>
	/// <param name="awardId">Award identifier.</param>
	public void SendLoginMessage(int actId,int awardId, CallBack<List<AwardData>> call = null){
		// The award list is filled inside the reply handler and passed on only when msg is a list
		// of award terms.
		List<AwardData> tempAward = new List<AwardData>();
		ErlKVMessage kv = new ErlKVMessage ("/sgame/active_port/checkin");
		kv.addValue("active_sid",new ErlInt(actId));
		kv.addValue("sid",new ErlInt(awardId));
		Access(kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd=="r_ok"){
				ErlType msg = kvmsg.getValue("msg");
				if(msg is ErlString){
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("SaintiaActivity_Login_"+msg.getValueString()));
				}else{
					ErlArray msgArr = msg as ErlArray;
					for(int m =0;m<msgArr.Value.Length;m++){
						ErlArray award = msgArr.Value[m] as ErlArray;
						AwardData ad = new AwardData(award);
						tempAward.Add(ad);
					}
					if(call != null){
						call(tempAward);
					}
				}
			}
		});
	}
	#endregion

	#region 投票活动

	public void GetVoteInfo(ErlArray actArr,ActivityData actData)
	{
		if (actArr == null || actData == null) {
			return;
		}
		model.m_VoteActivityData = actData;
		ErlArray lineOne = actArr.Value[0] as ErlArray;
		ErlArray oneAry = lineOne.Value[8] as ErlArray;

		//获得活动标题数据
		ErlArray titleAry = oneAry.Value[0] as ErlArray;
		// Element 0 of the title tuple is the question and every later element is an option.
		model.m_VoteQuestion = titleAry.Value[0].getValueString();
		if(model.m_VoteOptions == null){
			model.m_VoteOptions = new List<string>();
		}else{
			model.m_VoteOptions.Clear();
		}
		//获得候选栏名称数据
		for(int i = 0; i < titleAry.Value.Length - 1; i++){
			if(titleAry.Value[i + 1] != null ){
				model.m_VoteOptions.Add(titleAry.Value[i + 1].getValueString());
			}
		}

		//获得投票时间奖励查看
		ErlArray timeAwardAry = oneAry.Value[1] as ErlArray;
		if(model.m_VoteTimeAward == null){
			model.m_VoteTimeAward = new List<VoteTimeAwardData>();
		}else{
			model.m_VoteTimeAward.Clear();
		}
		// Each time-award entry is [sid, voteTimes, awards], with every award term converted into
		// AwardData.
		for(int i = 0; i < timeAwardAry.Value.Length; i++){
			VoteTimeAwardData tempAwardData = new VoteTimeAwardData();
			tempAwardData.awardList = new List<AwardData>();

			ErlArray tempAward = timeAwardAry.Value[i] as ErlArray;
			tempAwardData.sid = tempAward.Value[0].getValueString().ToInt();
			tempAwardData.times = tempAward.Value[1].getValueString().ToInt();

			ErlArray allAward = tempAward.Value[2] as ErlArray;
			for(int j = 0; j < allAward.Value.Length; j++){
				ErlArray needAward = allAward.Value[j] as ErlArray;
				AwardData giveAwardData = new AwardData(needAward);
				tempAwardData.awardList.Add(giveAwardData);
			}
			model.m_VoteTimeAward.Add(tempAwardData);
		}

		//获得排名奖励查看
		ErlArray rankAwardAry = oneAry.Value[2] as ErlArray;
		if(model.m_VoteRankAward == null){
			model.m_VoteRankAward = new List<VoteRankAwardData>();
		}else{
			model.m_VoteRankAward.Clear();
		}
		// Each rank-award entry is [minRank, maxRank, awards].
		for(int i = 0; i < rankAwardAry.Value.Length; i++){
			ErlArray tempRank = rankAwardAry.Value[i] as ErlArray;
			VoteRankAwardData tempRankAward = new VoteRankAwardData();
			tempRankAward.awardList = new List<AwardData>();

			tempRankAward.minRank = tempRank.Value[0].getValueString().ToInt();
			tempRankAward.maxRank = tempRank.Value[1].getValueString().ToInt();

			ErlArray allAward = tempRank.Value[2] as ErlArray;
			for(int j = 0; j < allAward.Value.Length; j++){
				ErlArray needAward = allAward.Value[j] as ErlArray;
				AwardData giveAwardData = new AwardData(needAward);
				tempRankAward.awardList.Add(giveAwardData);
			}
			model.m_VoteRankAward.Add(tempRankAward);
		}


		//获得活动描述信息
		model.m_VoteDesc = oneAry.Value[3].getValueString();
		//获得镇活动滚动消息
		model.m_VoteRollId = oneAry.Value[4].getValueString();

		//获得当前领取的投票次数id
		ErlArray nowSidAry = actArr.Value[1] as ErlArray;
		if(model.m_VoteAwardId == null){
			model.m_VoteAwardId = new List<int>();
		}else{
			model.m_VoteAwardId.Clear();
		}
		ErlArray allSidAry = nowSidAry.Value[0] as ErlArray;
		for(int i = 0; i < allSidAry.Value.Length; i++){
			model.m_VoteAwardId.Add(allSidAry.Value[i].getValueString().ToInt());
		}
		//获得自身已投票次数
		model.m_VoteTimes = nowSidAry.Value[1].getValueString().ToInt();
		//获得每日剩余可投票次数
		model.m_VoteFreeNum = nowSidAry.Value[2].getValueString().ToInt();
	}

	/// <summary>
	/// 获得排行信息
	/// </summary>
	public void GetVoteRankInfo(int actId, CallBack call = null){
		ErlKVMessage kv = new ErlKVMessage ("/sgame/active_port/active_hero_guess_get_rank");
		kv.addValue("active_sid",new ErlInt(actId));
		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd =="r_ok"){
				ErlType msg = kvmsg.getValue("msg");
				if(msg is ErlString){
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("SaintiaActivity_Vote_"+msg.getValueString()));
				}else{
					ErlArray msgArr = msg as ErlArray;
					// msg[0] is the player's rank and msg[1] holds rows of [id, name, icon, level,
					// vip, votes]. The list is rebuilt in full before the callback.
					model.m_VoteMyRank = msgArr.Value[0].getValueString().ToInt();

					if(model.m_VoteRankList == null){
						model.m_VoteRankList = new List<VoteRankData>();
					}else{
						model.m_VoteRankList.Clear();
					}
					ErlArray rankArr = msgArr.Value[1] as ErlArray;
					for(int i = 0; i < rankArr.Value.Length; i++){
						ErlArray tempInfo = rankArr.Value[i] as ErlArray;

						VoteRankData tempRankData = new VoteRankData();
						tempRankData.id = tempInfo.Value[0].getValueString();
						tempRankData.name = tempInfo.Value[1].getValueString();
						tempRankData.icon = tempInfo.Value[2].getValueString();
						tempRankData.lv = tempInfo.Value[3].getValueString().ToInt();
						tempRankData.vip = tempInfo.Value[4].getValueString().ToInt();
						tempRankData.times = tempInfo.Value[5].getValueString().ToInt();

						model.m_VoteRankList.Add(tempRankData);
					}
					if(call != null){
						call();
					}
				}
			}
		});
	}

	/// <summary>
	/// 领取投票时间奖励
	/// </summary>
	public void GetVoteTimeAward(int actId, int awardId, CallBack call = null){
		ErlKVMessage kv = new ErlKVMessage ("/sgame/active_port/active_hero_guess_award");
		kv.addValue("active_sid",new ErlInt(actId));
		kv.addValue("award_sid", new ErlInt(awardId));
		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd =="r_ok"){
				ErlType msg = kvmsg.getValue("msg");
				// Success is signalled by the literal "ok"; any other string becomes the tip key
				// suffix and the callback is skipped.
				if(msg.getValueString()!="ok"){
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("SaintiaActivity_Vote_"+msg.getValueString()));
				}else{
					if(call != null){
						call();
					}
				}
			}
		});
	}

	/// <summary>
	/// 进行投票
	/// </summary>
	public void GiveVote(int actId, int times, CallBack call = null){
		ErlKVMessage kv = new ErlKVMessage ("/sgame/active_port/active_hero_guess_vote");
		kv.addValue("active_sid",new ErlInt(actId));
		kv.addValue("times", new ErlInt(times));
		Access (kv, delegate(ErlKVMessage kvmsg) {
			if(kvmsg.Cmd =="r_ok"){
				ErlType msg = kvmsg.getValue("msg");
				// Follows the same "ok"/error convention; this handler does not change m_VoteTimes
				// or m_VoteFreeNum.
				if(msg.getValueString()!="ok"){
					GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("SaintiaActivity_Vote_"+msg.getValueString()));
				}else{
					if(call != null){
						call();
					}
				}
			}
		});
	}

	#endregion
}
