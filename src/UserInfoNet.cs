/*
 * Sends player-profile requests to the game server and writes their positional replies into
 * UserInfoModel and many other models. Methods that call Access with only a message set the type
 * field and may store a one-shot callback. The Read override then branches on type, parses the
 * reply in a fixed field order, and runs and clears the stored callback. The get_user reply starts
 * a chain: Read parses the leading fields, InitDatas continues at the same index and fires many
 * module requests, and a follow-up feature-data request is parsed slot by slot, depending on which
 * features are open. Other methods register listeners for server-pushed messages or load today's
 * activity data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
public class UserInfoNet : GameNetBase
{
	/// <summary>
	/// Identifies the request whose reply Read should parse. Null, the initial value, makes Read
	/// return right after base.Read. The other members count upward from 1.
	/// </summary>
	private enum UserInfoNetEnum
	{
		Null=0, 
		getUserInfo =1,
		rename,
		changeIcon,
		usePhysicalWater,
		buyPhysicalValue,
		getUserResourceInfo,
		getFunCount
	}
	/// <summary>
	/// One-shot callback run at the end of Read for any non-Null type, then cleared. Request
	/// methods overwrite it, so only the most recently stored callback remains.
	/// </summary>
	private CallBack mCallback = null;
	/// <summary>
	/// Invoked only when a rename reply says the name already exists, and cleared after that call.
	/// </summary>
	private CallBack mChangeErrorCall = null;
	/// <summary>
	/// Kept apart from mCallback so the fun-times branch of Read can run it inside that branch; it
	/// is cleared after one call.
	/// </summary>
	private CallBack mFunCountCallBack = null;
	/// <summary>
	/// Holds one pending request kind at a time. Request methods set it as they send, so Read knows
	/// how to parse the next reply.
	/// </summary>
	private UserInfoNetEnum type=UserInfoNetEnum.Null;
	/// <summary>
	/// Stored when an icon change is sent, because that reply only carries a status string; the
	/// success event passes this id on.
	/// </summary>
	private int userHeadIconId;
    public UserConfig userConfiInfo;
	/// <summary>
	/// 服务端发送的消息，重新加载玩家钻石
	/// </summary>
	public void GlobalNetUpdateRMB()
	{
		// Listens for server-pushed update messages. The rmb and vipexp fields are each optional
		// and handled independently.
		GlobalNet.addEvent("update", (kvMsg, _connect) =>{
			ErlType msgRMB = kvMsg.getValue("rmb");
			if(msgRMB!=null)
			{
                // A present rmb value replaces the stored diamond count and also sets
                // isFirstReCharged to true.
                long rmb = long.Parse(msgRMB.getValueString());
				UserInfoModel.inst.ChangeRmb(rmb);
                ReChargeModel.Inst.isFirstReCharged = true;
			}
            // The wallet balance message is sent on every update push, whether or not it carried
            // rmb; the extra selectMoney message is sent only on the QC_YY platform.
            if (Main.inst.Plantform == ePlantform.QC_YY)
            {
                SDKHandler.inst.SendMsg("selectMoney");
            }
            SDKHandler.inst.SendMsg("checkWalletBalance");
			ErlType vipExpMsg = kvMsg.getValue("vipexp");
			if(vipExpMsg!=null)
			{
				// VIP experience from a push is added to the current value, not assigned. The
				// nested chain below then refreshes month card data, recharge counts and activity
				// data in that order, each step starting inside the previous step's callback.
				int vipExp = int.Parse(vipExpMsg.getValueString());
				Log.l("充值增加vip经验");
				UserInfoModel.inst.AddVipExp(vipExp);
				//刷新月卡模块
				GameNetBase.getNet<MonthCardNet>().GetCard(delegate(BetterList<MonthCardData> data) {
					GameNetBase.getNet<ReChargeNet>().GetReChargeCount(delegate() {
						ActivityModel.inst.RefreshActDataById(Activitys.MonthCard.ToString(),data);
						GameNetBase.getNet<ActivityNet>().InitActivityData(delegate() {
							GlobalEvent.dispatch(eEventName.ReChargeRefresh);
						});
						// Dispatched inside the recharge-count callback, right after
						// InitActivityData is called rather than inside its callback, so this
						// event is not tied to the activity refresh finishing.
						GlobalEvent.dispatch(eEventName.ReChargeSucess);
					});
				});
			}
			// Runs for every update push, including pushes that carry neither rmb nor vipexp.
			UserInfoModel.inst.SkillPointRechargeAndUpLvRefresh();
		},false);
	}
	
	/// <summary>
	/// Has no body, so calling it sends nothing and changes no state.
	/// </summary>
	public void GetServerRolePve(){
	}
	
	//----------刷新角色资源等信息----------
	public void GetUserResourceInfo(CallBack _callBack)
	{
		// Read parses the reply in its getUserResourceInfo branch and then runs and clears the
		// stored callback.
		type = UserInfoNetEnum.getUserResourceInfo;
		ErlKVMessage message=new ErlKVMessage("/sgame/role/get_role_resource");
		Access(message);
		mCallback = _callBack;
	}
	
	/// <summary>
	/// 获取玩家信息 (用于玩家对比)
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void GetUserInfoForCompare(CallBack<ErlKVMessage> callback)
	{
		// Same server route as GetUserResourceInfo, but it leaves type and mCallback untouched and
		// hands the raw reply to the caller.
		ErlKVMessage message = new ErlKVMessage("/sgame/role/get_role_resource");
		Access(message, callback);
	}
	
	/// <summary>
	/// 获取角色信息
	/// </summary>
	public void GetUserInfo(CallBack callback)
	{
		// The reply is parsed in Read's getUserInfo branch, which also starts the hero and
		// feature-data requests that follow login.
		type = UserInfoNetEnum.getUserInfo;
		ErlKVMessage message=new ErlKVMessage("/sgame/role/get_user");
		Access(message);
		mCallback = callback;
	}

	/// <summary>
	/// 获取英雄信息
	/// </summary>
	public void InitHeroInfoData(CallBack<ErlKVMessage> call)
	{
		ErlKVMessage message=new ErlKVMessage("/sgame/hero/get_hero_info");
		// On first login Read calls this before the feature-data request and passes the reply's
		// msg array to BagNet.ReadSingleData.
		Access(message,call);
	}
	
	/// <summary>
	/// 获取副本挑战次数等信息
	/// </summary>
	public void GetFunChallengeCount(CallBack callback = null)
	{
		// The callback goes into mFunCountCallBack rather than mCallback. With the null default,
		// Read only updates the models.
		type = UserInfoNetEnum.getFunCount;
		ErlKVMessage message = new ErlKVMessage("/sgame/role/get_fun_times");
		Access(message);
		mFunCountCallBack = callback;
	}
	
	//----------用户更改昵称----------
	public void  UserInfoRename(string  userName,CallBack changeErrorCall)
	{
		type = UserInfoNetEnum.rename;
		ErlKVMessage message=new ErlKVMessage("/sgame/role/update_name");
		message.addValue("name",new ErlString(userName));
		Access(message);
		mChangeErrorCall = changeErrorCall;
		// Clearing mCallback stops a callback left by an earlier request from running on the
		// rename reply; only mChangeErrorCall can be triggered.
		mCallback = null;
	}
	
	//----------用户更改头像----------
	public void UserInfoChangeUserIcon(int iconId)
	{
		userHeadIconId = iconId;
		type = UserInfoNetEnum.changeIcon;
		ErlKVMessage message=new ErlKVMessage("/sgame/role/update_style");
		// The icon id is sent as a string under the style key.
		message.addValue("style",new ErlString(iconId.ToString()));
		Access(message);
		mCallback = null;
	}

	
	/// <summary>
	/// 使用体力药水(普通体力药水/竞技体力)
	/// </summary>
	/// <param name="sid">物品id</param>
	/// <param name="count">购买个数</param>
	public void UsePhysicalWater(string sid,int count,CallBack onUseScuess){
		// The callback is stored before sending. Read skips it only when the reply is a string
		// equal to prop_not_enough, or null.
		mCallback = onUseScuess;
		type = UserInfoNetEnum.usePhysicalWater;
		ErlKVMessage message=new ErlKVMessage("/sgame/storage/use");
		// The string item id is converted with Utils.StrToInt and sent as an integer together with
		// the count.
		message.addValue("sid",new ErlInt(Utils.StrToInt(sid)));
		message.addValue("num",new ErlInt(count));
		Access(message);
	}
	
	/// <summary>
	/// 购买体力药水
	/// </summary>
	public void BuyPhysicalValue(CallBack onBuyScuessCallBack){
		// Read has no buyPhysicalValue branch, so this reply only triggers the stored callback.
		mCallback = onBuyScuessCallBack;
		type = UserInfoNetEnum.buyPhysicalValue;
		ErlKVMessage message=new ErlKVMessage("/sgame/storage/buy_pve");
		Access(message);
	}
	
	/// <summary>
	/// 获取用户信息
	/// </summary>
	public void InitUserinfoData(CallBack<ErlKVMessage> call)
	{
		ErlKVMessage message = new ErlKVMessage(MsgCmd.UserInfoData);
		// The reply layout follows which features are open. When Maze is open, the request also
		// carries today's maze type, and Read then parses two maze slots.
		if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Maze))
			message.addValue("type",new ErlString(MazeModel.s_instance.GetGetTodayMazeType()));
		Access(message,call);
	}

    /// <summary>
    /// 保存主线布阵信息
    /// </summary>
    /// <param name="roles">战斗角色</param>
    /// <param name="guards">守护英雄</param>
    public void SaveMainBattleRoles(string roles, string guards)
    {
        // Setting type to Null makes Read return after base.Read, so no reply parsing runs for
        // this request.
        type = UserInfoNetEnum.Null;
        ErlKVMessage message = new ErlKVMessage("/sgame/duplicate/set_duplicate_array");
        message.addValue("array", new ErlString(roles));
        message.addValue("altarguardarray", new ErlString(guards));
        Access(message);
        // The local roles string is updated as soon as the request is sent, without waiting for a
        // reply.
        UserInfoModel.inst.LevelMainBattleRoles = roles;
    }

    /// <summary>
    /// 清除多余英雄
    /// </summary>
    public void ClearMainBattleRoles()
    {
        // Also uses Null, so Read does nothing for this reply beyond base.Read.
        type = UserInfoNetEnum.Null;
        ErlKVMessage message = new ErlKVMessage("/sgame/duplicate/delete_duplicate_array");
        Access(message);
    }
	
	/// <summary>
	/// After base.Read, a Null type returns at once. Otherwise the matching branch runs and control
	/// falls through to the shared callback block at the end. A branch that returns early on a
	/// missing or failed reply skips that block, and mCallback stays set.
	/// </summary>
	public override void Read (ErlKVMessage message)
	{
		base.Read (message);
		if (type == UserInfoNetEnum.Null) return;
		//--------------获取角色信息---------------
		if (type== UserInfoNetEnum.getUserInfo)
		{
            // The get_user reply is a flat array read in a fixed order. userIndex advances by one
            // per field, so adding or removing a server field shifts every later read.
            ErlArray UserInfoMsg = (ErlArray)message.getValue("msg");
            if (UserInfoMsg == null) return;
            int userIndex = 0;
            UserInfoModel.inst.Uid = UserInfoMsg.Value[userIndex++].getValueString();
            Log.l("=============================\nuid", UserInfoModel.inst.Uid, "\n===============================");
            UserInfoModel.inst.Nickname = UserInfoMsg.Value[userIndex++].getValueString();
            UserInfoModel.inst.Style = UserInfoMsg.Value[userIndex++].getValueString();
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.exp, Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.money, Utils.StrToLong(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, Utils.StrToLong(UserInfoMsg.Value[userIndex++].getValueString()));
            // VIP experience is zeroed through both OnSetVipExp and VipExp before AddVipExp. The
            // server total is therefore added to zero rather than to a value left from earlier.
            UserInfoModel.inst.OnSetVipExp(0);
            UserInfoModel.inst.VipExp = 0;
            UserInfoModel.inst.AddVipExp(Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()), true);
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.PveLastRTime = Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString());
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.coinArena, Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.starSoul, Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.coinAthena, Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.GalaxyRTPVP,Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.HonourWarCoin,Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.ThreeWorld, Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString()));
            UserInfoModel.inst.UserRenameCount = Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString());
            //用户技能点
            UserInfoModel.inst.SkillPoint = Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString());    
            UserInfoModel.inst.SkillPointLastTime = Utils.StrToInt(UserInfoMsg.Value[userIndex++].getValueString());
            // Level is derived from the exp stored above, and SetInitPveTime reads the pve point
            // and time stored above, so both calls must stay after those fields.
            GetUserLevel(UserInfoModel.inst.Exp);          
            UserInfoModel.inst.SetInitPveTime(UserInfoModel.inst.PveLastRTime, UserInfoModel.inst.PvePoint);
            // Eighteen fields have been read by now (uid through skill point time), so InitDatas
            // starts at index 18 and consumes the rest of the same array.
            InitDatas(UserInfoMsg,userIndex);
            // LoginDayOfWeek is recomputed on every get_user reply, using the offset passed here.
            STime.LoginDayOfWeek = STime.OnGetOffsetDayOfWeek(-18000L);
			// Built as a delegate so the feature-data request can run either at once or after the
			// hero reply on first login.
			CallBack infoCall = delegate {
							InitUserinfoData((ErlKVMessage data) =>
							{
								ErlArray infoMsg = (ErlArray)data.getValue("msg");
								// A null msg only logs an error; none of the model updates or
								// events below run in that case.
								if (infoMsg == null)
								{
										Log.error("服务器错误："+MsgCmd.UserInfoData);
								}else
								{
										// The feature reply is positional too. Each block reads
										// its slot when the feature is open and otherwise just
										// advances index, so later slots stay aligned. For
										// example, with Arena closed, index moves from 2 to 3
										// without reading slot 2.
										int index=0;
										GameNetBase.getNet<NoticeNet>().GetNoticeInfo(infoMsg.Value[index++] as ErlArray);
										//邮件
										EmailModel.inst.redIndex=(infoMsg.Value[index++].getValueString()).ToInt();
										GlobalEvent.dispatch(eEventName.EmailRefresh);
										//竞技场数据
										if( FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))									
												GameNetBase.getNet<ArenaNet>().PraseArenaInfo(infoMsg.Value[index++]);
										else 
												index++;
										//子夜之神数据
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sharasojyu))
												GameNetBase.getNet<SharasojyuNet>().InitProductionInfo(infoMsg.Value[index++] as ErlArray);
										else
												index++;
										//公会数据
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty))
										{
												// Guild data takes three consecutive slots: member
												// info, guild info and guild skills. The closed
												// branch skips the same three slots.
												GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(infoMsg.Value[index++] as ErlArray);//军团玩家信息	
												GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(infoMsg.Value[index++] as ErlArray);//军团信息
												GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(infoMsg.Value[index++] as ErlArray); //军团技能
												CallBack bossCall=delegate() {
													if(ArmyBossModel.inst.isFirstInfo){
														ArmyBossModel.inst.isFirstInfo=false;
														Facade.getModule<ArmyBossController>().GetBossInfo(null,true);
													}
												};
												// Shaka info is requested only when the player has a
												// guild name. Its callback asks for boss info once,
												// guarded by isFirstInfo.
												if(!SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
													 GameNetBase.getNet<SociatySystemNet>().GetShakaInfo( bossCall);
												//军团试炼
												GameNetBase.getNet<ArmyTrialNet>().LevelGetInfo(null);
												//军团BOSS
												GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(true, null);
												//军团战宴
												if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.armyFeast))
												{
													// The other feast roles are requested only after
													// GetInfo's callback runs.
													GameNetBase.getNet<ArmyFeastNet>().GetInfo(delegate {
														GameNetBase.getNet<ArmyFeastNet>().GetOtherRole(null);
													});
													GameNetBase.getNet<ArmyFeastNet>().GetAwardInfo(null);
												}
										}else
										{
												index++;
												index++;
												index++;
										}
										//追逐迷宫数据
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Maze))
										{
												// Maze uses two slots: today's maze, then a list of
												// per-type maze arrays, each passed to GetTypeMaze.
												// An empty or non-array second slot is ignored.
												GameNetBase.getNet<MazeNet>().GetTodayMaze(infoMsg.Value[index++] as ErlArray);
												ErlArray tempMaze = infoMsg.Value[index++] as ErlArray;
												if (tempMaze != null && tempMaze.Value.Length != 0)
												{
														for (int i = 0; i < tempMaze.Value.Length; i++)
														{
																GameNetBase.getNet<MazeNet>().GetTypeMaze(tempMaze.Value[i] as ErlArray);
														}
												}
										}else
										{
												index++;
												index++;
										}
										//英雄殿
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FeteGod))
												GameNetBase.getNet<FeteGodNet>().ParseFeteGodData(infoMsg.Value[index++] as ErlArray);
										else
												index++;

										//银河战场 
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyBattle))
										{
												// A non-array slot is still consumed, and
												// GalaxyBattleOpen keeps its previous value.
												ErlType tempT = infoMsg.Value[index++];
												if (tempT is ErlArray)
												{
														GalaxyBattleModel.inst.GalaxyBattleOpen = true;
														GameNetBase.getNet<GalaxyBattleNet>().InitGalaxyInfoData(tempT as ErlArray);
												}
										}
										else
												index++;
										//勇者神器
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Artifact))
										{
												ErlArray tempA = infoMsg.Value[index++] as ErlArray;
												if(tempA != null)
												{
														GameNetBase.getNet<ArtifactNet>().ReadArtifactInfos(tempA);
												}
										}
										else
										{
												index++;
										}

										//聊天语音标识
										if(infoMsg.Value[index] is ErlString)
										{
												// The voice server slot is consumed either way, and
												// it is applied only when it arrives as a string.
												string voiceServer = ((infoMsg.Value[index] as ErlString)).getValueString();
												ChatModel.CHAT_AUDIO_SERVER = voiceServer;
												index++;
										}
										else
										{
												index++;
										}
										//女神战争 
										if (HeroRoleModel.inst.CheckAdamWar())
										{
												// Unlike its neighbours, this slot is gated by
												// HeroRoleModel.CheckAdamWar rather than
												// FunOpenManager.
												ErlArray tempArray = infoMsg.Value[index++] as ErlArray;
												if (tempArray != null)
												{
														GameNetBase.getNet<AdamWarNet>().ReadAdamWarInfo(tempArray);
												}
										}
										else
										{
												index++;
										}

										//天境之战
										if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyRTPVP))
										{
												ErlType tempT = infoMsg.Value[index++];
												if(tempT is ErlArray)
												{
														GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen = true;
														GameNetBase.getNet<GalaxyRTPVPNet>().ReadInfo(tempT as ErlArray);
												}else
												{
														Log.l(tempT.getValueString());
												}
										}else
										{
												index++;
										}
										//称号
										ErlType titleT = infoMsg.Value[index++];
										if (titleT is ErlArray)
										{
												GameNetBase.getNet<TitleNet>().ReadInitInfo(titleT as ErlArray);
										}

										//荣誉战数据
										HonourWarModel.inst.IsOpenFun = (infoMsg.Value[index++].getValueString().Equals("1")? true:false);
										if (HonourWarModel.inst.IsOpenFun)
										{
												GameNetBase.getNet<HonourWarNet>().GetInitInfo(delegate(System.Object o)
												{
														GlobalEvent.dispatch(eEventName.HonourWarSetTimeOut);
												});
										}
										ErlType tempBack = infoMsg.Value[index++];
										// The literal string null marks the regression activity as
										// closed. An array loads its data, and any other value
										// changes nothing.
										if (tempBack.getValueString().Equals("null"))
										{
												RegressionModel.inst.ActOpenOrNot = false;
										}
										else if (tempBack is ErlArray)
										{
												GameNetBase.getNet<RegressionNet>().ReadRegressionData(tempBack as ErlArray);
										}
										//众神试炼
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GodTrial))
										{
												ErlType godTrialT = infoMsg.Value[index++];
												if (godTrialT is ErlArray)
												{
														GameNetBase.getNet<GodTrialNet>().ReadInitInfo(godTrialT as ErlArray);
												}
												else
												{
														Log.error(godTrialT.getValueString());
												}
										}
										else
										{
												index++;
										}
										//斗士考核
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FighterExam))
										{
												ErlType fighterT = infoMsg.Value[index++];
												if (fighterT is ErlArray)
												{
														GameNetBase.getNet<FighterExNet>().GetInfo(fighterT as ErlArray);
												}
												else
												{
														Log.error(fighterT.getValueString());
												}
										}
										else
										{
												index++;
										}
										//刻印
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.CoatOfArms))
										{
												ErlType coatT = infoMsg.Value[index++];
												if (coatT is ErlArray)
														GameNetBase.getNet<CoatOfArmsNet>().ParseCoatInfo((ErlArray) coatT);
												else
														Log.error("刻印类型错误");
										}
										else
										{
												index++;
										}

										//重生之战
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ServerWar))
										{
												ErlType war = infoMsg.Value[index++];
												if (war is ErlArray)
														GameNetBase.getNet<ServerWarNet>().ReadInfo(war as ErlArray);
										}
										else
										{
												index++;
										}

										//冥界
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HadesInvasion))
										{
												ErlType hades = infoMsg.Value[index++];
												// Hades data is read only while IsHadesOpen is
												// false. The flag is set in ReadInfo's callback, so
												// later replies consume the slot without reading it.
												if (hades is ErlArray&&!HadesInvasionModel.Inst.IsHadesOpen)
														GameNetBase.getNet<HadesInvasionNet>().ReadInfo(hades as ErlArray, () => {
															HadesInvasionModel.Inst.IsHadesOpen = true;
														});
										}
										else
										{
												index++;
										}

										//确定征战
										if (infoMsg.Value.Length > index)
										{
												GameNetBase.getNet<GuildDefinitelyNet>().GetStateInfo(infoMsg.Value[index++]);
										}
										//战队战数据
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.TeamServerWar))
										{
												ErlType team = infoMsg.Value[index++];
												if (team is ErlArray)
														GameNetBase.getNet<TeamServerWarNet>().ParseUserInfoNet(team as ErlArray);
										}
										else
										{
												index++;
										}

										//公会战
										ErlArray GfInfo = infoMsg.Value[index++] as ErlArray;
										GuildFightModel.inst.IsShowRedPoint = GfInfo.Value[0].getValueString().ToInt();
										int state = GfInfo.Value[1].getValueString().ToInt();
										if (GuildFightModel.inst.applyData == null)
												GuildFightModel.inst.applyData = new GfApplyData();
										// State codes 0, 1 and 2 map to named states. Any other
										// code is cast straight to GFStateType, so code 3 becomes
										// (GFStateType)3.
										if (state == 0)
												GuildFightModel.inst.applyData.state = GFStateType.none;
										else if (state == 1)
												GuildFightModel.inst.applyData.state = GFStateType.apply;
										else if (state == 2)
												GuildFightModel.inst.applyData.state = GFStateType.makeWar;
										else
												GuildFightModel.inst.applyData.state = (GFStateType) GfInfo.Value[1].getValueString().ToInt();
										GuildFightModel.inst.applyData.ErollBeginTime = GfInfo.Value[2].getValueString().ToLong();
										//--神像数据--
										if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GodsAltar))
										{
												ErlType altarT = infoMsg.Value[index++];
												if (altarT is ErlArray)
														GameNetBase.getNet<GodsAltarNet>().ReadAltarInfo(altarT as ErlArray, () =>
														{
																GodsAltarModel.inst.UpdateGodsFightData(false);
														});
												else
														Log.error(altarT.getValueString());
										}
										else
												index++;

										// Both init events fire only after every slot above has
										// been parsed. The requests after them are sent one after
										// another without waiting for replies.
										GlobalEvent.dispatch(eEventName.BagInitComplete);
										GlobalEvent.dispatch(eEventName.UserInfoInitComplete);
										//成就系统
										GameNetBase.getNet<AchievementNet>().OnGetAchieveDada();
										//上阵信息
										if(ThreeWorldModel.inst.Open(false))
											GameNetBase.getNet<ThreeWorldNet>().GetInfo(null);
										//镶嵌符文卡牌
										GameNetBase.getNet<RoleEquipCardNet>().GetAllCard(null);
										GameNetBase.getNet<RoleEquipCardNet>().GetRoleCard(null);
										GameNetBase.getNet<RoleEquipCardNet>().CardLotteryInfo(null);
										//Boss斗技,神将试炼，神谕塔三个玩法
										if (SaintStewardModel.Inst.IsOpen())
										{
												// The boss fight, cloth trial, production and guard
												// requests are sent only when SaintStewardModel
												// reports the feature open.
												GoldPointingModel.s_instance.OnInitData();

												GameNetBase.getNet<BossFightNet>().RequestBossFightInitInfo((leftTimes, fightBossList) =>{
														BossFightModel.inst.HasFightBossList.Clear();
														BossFightModel.inst.HasFightBossList = (List<string>)fightBossList;
														// Left times arrive as an object and are converted
														// with Utils.ObjToInt; the boss list replaces the
														// stored one.
														BossFightModel.inst.LeftChallegeTimes = Utils.ObjToInt(leftTimes);
												});

												GameNetBase.getNet<ClothTrialNet>().OnGetChallengeInfo();

												GameNetBase.getNet<SharasojyuNet>().OnGetProductionInfo();

												GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo();
										}
                                        GameNetBase.getNet<CrystalBattleNet>().GetBattleInfo(null);
								}
							
							});
					};
			// On first login, hero data goes to BagNet before the feature request. Otherwise the
			// feature request is sent at once.
			if (UserInfoModel.inst.isFirstLogin)
			{
				InitHeroInfoData((ErlKVMessage heros) =>
				{
					GameNetBase.getNet<BagNet>().ReadSingleData((ErlArray)heros.getValue("msg"));
					infoCall();					
				});
			}else
				{
					infoCall();
		}
		}
		//--------------用户更改昵称--------------
		else if (type == UserInfoNetEnum.rename)
		{
			// The rename reply is a status string mapped to success or failure events. Known
			// failures carry a key such as UserName_Exist, and unknown strings are passed on
			// unchanged.
			string msg = message.getValue("msg").getValueString();
			if (msg == null) return;
			if (msg == "ok")
			{
				GlobalEvent.dispatch(eEventName.UserInfoChangeNameSuc);
			}
			else if (msg == "name_length_err")
			{
				GlobalEvent.dispatch(eEventName.UserInfoChangeNameDef,"UserName_LengthErr");
			}
			else if (msg == "exist" || msg == "role_name_exist")
			{
				// Only the name-exists case calls the caller's error callback, then clears it so a
				// later reply cannot call it again.
				mChangeErrorCall();
				mChangeErrorCall = null;
				GlobalEvent.dispatch(eEventName.UserInfoChangeNameDef,"UserName_Exist");
			}
			else if (msg == "name_error")
			{
				GlobalEvent.dispatch(eEventName.UserInfoChangeNameDef,"UserName_NanmeErr");
			}
			else if(msg.Equals("have_mask_word"))
			{
				// A name containing a masked word shows a small tip at Vector3.zero instead of the
				// rename failure event.
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("changeUserNameMaskWord"),Vector3.zero);
			}
			else
			{
				GlobalEvent.dispatch(eEventName.UserInfoChangeNameDef,msg);
			}
		}
		//--------------用户更改头像--------------
		else if (type == UserInfoNetEnum.changeIcon)
		{
			string msg = message.getValue("msg").getValueString();
			if (msg == null) return;
			if (msg == "ok")
			{
				// The id stored at request time goes out with the success event. Status strings
				// other than ok and style_error dispatch nothing.
				GlobalEvent.dispatch(eEventName.UserInfoChangeIconSuc,userHeadIconId);
			}
			else if (msg == "style_error")
			{
				GlobalEvent.dispatch(eEventName.UserInfoChangeIconDef);
			}
		}

		//----------使用体力药水(普通体力药水/竞技体力)----------
		else if (type == UserInfoNetEnum.usePhysicalWater)
		{
			// The reply is either a status string or an array of pve points and last refresh time.
			ErlType type = message.getValue("msg");
			if(type is ErlString)
			{
				string msg = message.getValue("msg").getValueString();
				if (msg == null) return;
				if (msg == "prop_not_enough")
				{
					// Returning here skips the shared callback block, so the caller's success
					// callback stays stored instead of running.
					return;
				}
			}else if(type is ErlArray){
				ErlArray msgRoles=(ErlArray)message.getValue("msg");
				// At least two elements are needed. Points and time are stored, then an async
				// change event and a sync refresh event are dispatched.
				if (msgRoles != null && msgRoles.Value.Length>1)
				{
					int pvePoint=Utils.StrToInt(msgRoles.Value[0].getValueString());
					long lastRTime=Utils.StrToLong(msgRoles.Value[1].getValueString());
					UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, pvePoint);
					UserInfoModel.inst.SetInitPveTime(lastRTime, pvePoint);
					GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
					GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
				}
				
			}
		}
		//----------刷新角色------
		else if (type == UserInfoNetEnum.getUserResourceInfo)
		{
			// The resource reply order differs from get_user: exp, vip exp, money, rmb, pve
			// points, pve time, arena coin, athena coin, star soul, guild coin, then style, eleven
			// fields in all.
			ErlArray backMsg =(ErlArray)message.getValue("msg");
            int index = 0;
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.exp, Utils.StrToInt(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.OnSetVipExp(0);
            UserInfoModel.inst.AddVipExp(Utils.StrToInt(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.money, Utils.StrToLong(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.rmb, Utils.StrToLong(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, Utils.StrToInt(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.PveLastRTime = Utils.StrToInt(backMsg.Value[index++].getValueString());
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.coinArena, Utils.StrToInt(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.coinAthena, Utils.StrToInt(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.starSoul, Utils.StrToInt(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.coinSociaty, Utils.StrToInt(backMsg.Value[index++].getValueString()));
            UserInfoModel.inst.Style = backMsg.Value[index++].getValueString();


		}else if (type==UserInfoNetEnum.getFunCount)
		{
			ErlArray msg = (ErlArray) message.getValue("msg");

			// The reply needs at least four slots. Slot 0 is an array of reset count and flag,
			// where flag 1 calls SetGuardOver(false) and any other value calls SetGuardOver(true).
			// Slots 1 to 3 are counts, and an optional slot 4 sets the ThreeWorld play count.
			if (msg.Value.Length >= 4)
			{
				ErlArray invadeArray = (ErlArray)msg.Value[0];
				GuardAthenaModel.inst.ResetGuardNum = Utils.StrToInt(invadeArray.Value[0].getValueString());
				int isOverInt = Utils.StrToInt(invadeArray.Value[1].getValueString());
				if (isOverInt==1)
				{
					GuardAthenaModel.inst.SetGuardOver(false);
				}else{
					GuardAthenaModel.inst.SetGuardOver(true);
				}
				BossFightModel.inst.LeftChallegeTimes = Utils.StrToInt(msg.Value[1].getValueString());
				ClothTrialModel.s_instance.m_remainTrialCount = Utils.StrToInt(msg.Value[2].getValueString());
				TrialModel.s_instance.mMazeResetCount = Utils.StrToInt(msg.Value[3].getValueString());
				if (msg.Value.Length > 4)
					ThreeWorldModel.inst.playCount = (msg.Value[4].getValueString()).ToInt();
			}
			// Runs even when the reply was too short to parse, then is cleared.
			if (mFunCountCallBack != null)
			{
				mFunCountCallBack();
				mFunCountCallBack = null;
			}
		}
		// Runs once per handled reply and is then cleared, so a stored callback never runs twice.
		if (mCallback != null)
		{
			mCallback();
			mCallback = null;
		}
	}
	
	public void GetUserLevel(long exp)
	{
		// Level is looked up from the UserConfig table by exp, then the level-dependent user info
		// is refreshed.
		UserInfoModel.inst.Lv = GameUtils.expToLv(GameConfig.getConfig<UserConfig>(),exp);
		UserInfoModel.inst.GetUserInfoByLv();
	}

	/// <summary>
	/// 为每个模型单独初始化
	/// </summary>
	/// <param name="msg"></param>
	private void InitDatas(ErlArray msg,int index)
	{
#region 玩家第一次登陆加入新英雄
		//背包数据发生变化，一定要加载英雄之后加载玩家的卡牌
		if (UserInfoModel.inst.isFirstLogin)
		    GameNetBase.getNet<BagNet>().InitData(msg.Value[index++] as ErlList);
		else
			index++;
#endregion
		//章节，卡牌，背包，部落关卡重置次数
		GameNetBase.getNet<SceneNet>().InitData(msg.Value[index++] as ErlArray, delegate(System.Collections.Generic.Dictionary<string, ChapterData> chapters,int day){
			LevelModel.inst.FlushChapters(chapters);
		});
		//新手任务与主线任务合并
		GameNetBase.getNet<TaskSystemNet>().InitData(msg.Value[index++] as ErlArray);
		
		//聊天数据
		GameNetBase.getNet<ChatNet>().InitData(msg.Value[index++] as ErlList);
		//剧情数据
		GameNetBase.getNet<GameStoryNet>().InitData(msg.Value[index++] as ErlArray);
		//章节奖励
		GameNetBase.getNet<SceneNet>().InitAwards(msg.Value[index++] as ErlArray);
		//抽卡数据
		GameNetBase.getNet<LotteryNet>().InitData(msg.Value[index++] as ErlArray);
		//签到
		GameNetBase.getNet<SignInNet>().InitData(msg.Value[index++] as ErlArray);
		//充值
		GameNetBase.getNet<ReChargeNet>().InitReChargeCount(msg.Value[index++] as ErlArray);
		//初始化回复栏体力次数
		GameNetBase.getNet<BuyPveNet>().InitData(msg.Value[index++] as ErlArray, delegate(Dictionary<string, int> msgArr) {
			// BuyPve data is applied only when the dictionary is non-empty, and it must then
			// contain the totalNum and buyNum keys.
			if (msgArr.Count > 0)
			{
				BuyPveModel.inst.totalNum = msgArr["totalNum"];
				BuyPveModel.inst.buyNum = msgArr["buyNum"];
			}
		});
		// 初始化指引数据
		GameNetBase.getNet<GuideNet>().InitData(msg.Value[index++] as ErlArray, delegate(List<string> list){
			GuideModel.inst.UpdateCache(list);
		});
		
		// 初始化子夜之神累计数量
		SharasojyuModel.s_instance.GarrisonNum = Utils.StrToInt(msg.Value[index++].getValueString());
		
		//新手活动初始化
		GameNetBase.getNet<TaskSystemNet>().OnAnalyseActive(msg.Value[index++] as ErlArray);
		//守护雅典娜，重置信息
		if(msg.Value.Length>index)
		{
			// This slot is optional. It is read only if present and applied only when it has at
			// least six elements, with slot 0 holding reset count and flag as in the fun-times
			// reply.
			ErlArray key=msg.Value[index++] as ErlArray;

			if (key.Value.Length > 5)
			{
				ErlArray invadeArray = (ErlArray)key.Value[0];
				GuardAthenaModel.inst.ResetGuardNum = Utils.StrToInt(invadeArray.Value[0].getValueString());
				int isOverInt = Utils.StrToInt(invadeArray.Value[1].getValueString());
				if (isOverInt==1)
				{
					GuardAthenaModel.inst.SetGuardOver(false);
				}else{
					GuardAthenaModel.inst.SetGuardOver(true);
				}

				BossFightModel.inst.LeftChallegeTimes = Utils.StrToInt(key.Value[1].getValueString());
				ClothTrialModel.s_instance.m_remainTrialCount = Utils.StrToInt(key.Value[2].getValueString());
				ArenaModel.Inst.isCanReward = Utils.StrToInt(key.Value[3].getValueString());
				BuddySystemModel.s_instance.isCanShowRedPoint = Utils.StrToInt(key.Value[4].getValueString());
				//军团登录红点
				SociatySystemModel.s_instance.IsHaveRedPoint = Utils.StrToInt(key.Value[5].getValueString());
				
			}
		}
		
		//GM命令，关闭功能
		FunOpenModel.inst.InitGMFun(msg.Value[index++] as ErlArray);
		//第一次登录时间，用在活动页
		UserInfoModel.inst.FirstLoginTime = Utils.StrToLong(msg.Value[index++].getValueString());
        //银河币数据
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.GalaxyCoin, Utils.StrToLong(msg.Value[index++].getValueString()));

			// This slot is either a scalar holding the battle roles or an array of roles and a
			// comma-separated guard list. For example, guards "a,b" become the list ["a","b"].
			// index advances once after either case.
			if(msg.Value[index] is ErlString || msg.Value[index] is ErlInt)
				UserInfoModel.inst.LevelMainBattleRoles = msg.Value[index].getValueString();
			else
			{
				ErlArray battle = msg.Value[index] as ErlArray;
				UserInfoModel.inst.LevelMainBattleRoles = battle.Value[0].getValueString();
				LevelModel.inst.GuardFighterRoles = new List<string>(battle.Value[1].getValueString().Split(','));
			}
		    index++;
		

        // Three more currency totals follow in this fixed order and end the positional part of the
        // array.
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.TeamServerWar, Utils.StrToLong(msg.Value[index++].getValueString()));
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.Relic, Utils.StrToLong(msg.Value[index++].getValueString()));
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.Summit, Utils.StrToLong(msg.Value[index++].getValueString()));
		//七日登陆
		SevenDayLoginModel.inst.Init();
		//限时特惠
		GameNetBase.getNet<DiscountSevenDayNet>().GetInfo();
		//活动功能模块数据
        GameNetBase.getNet<ActivityNet>().InitActivityData(delegate(){
	        // Runs once activity data is ready. Pandora box info is requested only when
	        // CheckHavePandoraBox returns something other than -1 and the feature is open, and
	        // that returned value is passed on.
	        ActivityModel.inst.RefreshActivityDataGet(false);
			GlobalEvent.dispatch(eEventName.ActivityDataInited);
			//检查潘多拉宝盒是否有权限
			if(PandoraBoxModel.inst.CheckHavePandoraBox() != -1 && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PandoraBox))
					GameNetBase.getNet<PandoraBoxNet>().GetInfo(PandoraBoxModel.inst.CheckHavePandoraBox());
        });

		//福缘红包
		InitBlessingInfo();
		//基金数据
		InitFoundationInfo();
		//月卡初始化数据
		InitMonthCardInfo();
		// Facebook binding activity
		GameNetBase.getNet<FaceBookNet>().GetFaceBookInfo();

		//七日活动数据
		GameNetBase.getNet<ActivitySevenDayNet>().GetSevenDayData();
		//异界副本
		GameNetBase.getNet<ActDuplicateNet>().GetAllInfo();
		// These requests are also sent back to back without waiting for replies.
		GameNetBase.getNet<ActivitySevenDayNet>().GetInfo();
		ClimbTowerNet.Inst.GetInfo();
		RelicNet.Inst.GetInfo();
		SummitPVPNet.Inst.GetInfo();
		//开服庆典
		GameNetBase.getNet<PlayerCallNet>().Info();
        
        //时空战场
        GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo();
		// 自动返还的东西
    	GameNetBase.getNet<RetrieveResourceNet>().getinfo();
		//命运道标/活动跳转
		GameNetBase.getNet<FetterRoadNet>().GetInfo(null,true);
        // The jump store query is sent only on Android or in the Windows editor, with no callback.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
		{

			GetJumpStoreViewMasg(null);
		}
	}
	
	public void InitBlessingInfo()
	{
		// Builds today's blessing list from config and publishes it. It then asks the server for
		// the state of each entry that CompareDateBlessingData accepts, and republishes the same
		// list on each reply.
		BetterList<BlessingData> toDayBlsessList = new BetterList<BlessingData>();
		Dictionary<string,ConfigData> blessListConfig = GameConfig.getConfig("BlessingConfig");
		// A weekday of 0 is mapped to 7 before it is compared with each config's day list.
		int myWeekDay = STime.OnGetDayOfWeek() == 0 ? 7 : STime.OnGetDayOfWeek();
		foreach (var data in blessListConfig) {
			if(((BlessingConfig)data.Value).day.Contains(myWeekDay))
			{
				toDayBlsessList.Add(new BlessingData((BlessingConfig)data.Value));
			}
		}
		ActivityModel.inst.RefreshActDataById(Activitys.Blessing.ToString(),toDayBlsessList);
		for (int i=0;i<toDayBlsessList.size;i++) {
			if (ActivityModel.inst.CompareDateBlessingData(toDayBlsessList[i].baseData)) {
				// Copying into a local gives each reply callback its own entry to update.
				var blessing = toDayBlsessList[i];
				GameNetBase.getNet<BlessingNet>().getActivePveInfo(blessing.baseData.id,delegate(ErlKVMessage msg){
					if (msg.Cmd.Equals("r_ok"))
					{
						var backMsg =msg.getValue("msg");
						// stage is true only when the reply string is 1.
						blessing.stage = (backMsg.getValueString().Equals("1"));
						ActivityModel.inst.RefreshActDataById(Activitys.Blessing.ToString(),toDayBlsessList);
					}
				});
			}
		}
	}

	public void InitFoundationInfo()
	{
		// Fetched only when the foundation activity exists; the reply replaces that activity's
		// data.
		if(ActivityModel.inst.CheckActHave(Activitys.Fondation)){
			GameNetBase.getNet<FoundationNet>().GetGrowth(delegate (FoundationData data) {
				ActivityModel.inst.RefreshActDataById(Activitys.Fondation.ToString(),data);
			});
		}
	}

	public void InitMonthCardInfo()
	{
		// Fetched only when the month card activity exists; the card list replaces that activity's
		// data.
		if(ActivityModel.inst.CheckActHave(Activitys.MonthCard)){
			GameNetBase.getNet<MonthCardNet>().GetCard(delegate(BetterList<MonthCardData> data) {
				ActivityModel.inst.RefreshActDataById(Activitys.MonthCard.ToString(),data);
			});
		}
	}
	/// <summary>
	/// 获取界面跳转信息
	/// </summary>
	public void GetJumpStoreViewMasg(CallBack<object> call)
	{
		ErlKVMessage message = new ErlKVMessage("/sgame/role/get_ld_card_bool");
		Log.warning("界面跳转获取信息");
		Access(message,delegate(ErlKVMessage kvmsg){
			// Only r_ok replies whose msg is a byte are used. A value of 0 sets ishave to true,
			// and the same boolean is passed to the optional callback.
			if (kvmsg.Cmd == "r_ok")
			{

				ErlType msg = kvmsg.getValue("msg");
				if (msg is ErlByte)
				{
					ErlByte backMsg = (ErlByte)msg;
					UserInfoModel.inst.ishave = backMsg.getValueString().Equals("0");
					Log.warning("界面跳转获取信息",backMsg.getValueString());
					if(call!=null)
					call.Invoke(backMsg.getValueString().Equals("0"));
				}
			}
		});
	}
	#region 本期暂时关闭的功能
	public void GMFunClose()
	{
		// Registers a listener for a server-pushed list of closed features, which
		// FunOpenModel.Resolve applies.
		GlobalNet.addEvent("send_gm_close",delegate(ErlKVMessage kvMsg, Connect _connect) {
			ErlArray msg = (ErlArray)kvMsg.getValue("msg");
			FunOpenModel.inst.Resolve(msg);
		},false);
	}
	#endregion
}
