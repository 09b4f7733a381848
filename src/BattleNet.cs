/*
 * Sends battle-entry and battle-result requests to the game server and turns the replies into
 * GameOverData for the calling screen. Most request methods store the caller's callback in a
 * mode-specific field and call Access without a handler, so the reply arrives in the overridden
 * Read; Read tests each field in a fixed order, parses the "msg" value in that mode's layout,
 * invokes the callback and usually clears the field. Other modes pass a reply handler straight to
 * Access. Requests share global state: the auto-fight flag from BattleModel.inst, the winning camp
 * and the battle-log md5 from BattleSceneManager.inst. Many resolvers also push returned energy
 * into UserInfoModel.inst.
 */
using System.Collections.Generic;
using System.IO;
using BattleSystem;

public class BattleNet : GameNetBase
{
	/// <summary>
	/// Set by both EnterScene and GalaxyFight. Read hands it the raw reply array, after applying
	/// energy values when the array has more than three elements, and then clears it.
	/// </summary>
	private CallBack<ErlArray> EnterCallback;
	/// <summary>
	/// Shared by GameOver and ClimbTowerGameOver, so both replies are parsed by
	/// ResolveGameOverData. A second call before the reply arrives replaces the first callback.
	/// </summary>
	private CallBack<GameOverData> OverCallback;
	/// <summary>
	/// Each of these fields holds at most one pending callback for its mode. Storing a new one
	/// discards the old one without invoking it.
	/// </summary>
	private CallBack<GameOverData> ArenaMoreCallback;
	private CallBack<GameOverData> ArenaCallback;
	private CallBack<GameOverData> BossCallback;
	private CallBack<GameOverData> ClothCallback;
	private CallBack<GameOverData> AthenaCallback;
	private CallBack<GameOverData> JiBanCallback;
	private CallBack<GameOverData> MazeCallback;
	private CallBack<GameOverData> SharasojyuSnatchCallback;
	private CallBack<GameOverData> SharasojyuRevengeCallback;
	private CallBack<GameOverData> SharasojyuRewardCallback;
	/// <summary>
	/// Assigned by both ArmyBossGameOver and ArmyTrialLevelGameOver, so both modes share
	/// ResolveArmgBossGameOverData.
	/// </summary>
	private CallBack<GameOverData> ArmyBossCallback;
	private CallBack<GameOverData> BuddyBattleCallBack;
	private CallBack<GameOverData> ArtifactCallBack;
	private CallBack<GameOverData> ActFbCallback;
	/// <summary>
	/// Read uses this field only when the reply's msg is an array. It copies the callback to a
	/// local and clears the field before parsing.
	/// </summary>
	private CallBack<GameOverData> MissYarnCallBack;
	/// <summary>
	/// Consumed by TwOverCallBack, the handler passed to Access. Read never touches this field.
	/// </summary>
	private CallBack<GameOverData> ThreeWorldCallBack;
    /// <summary>
    /// Read passes this field to ResolveHadesInvasionGameOverData and clears it afterwards, even
    /// when the reply is an error code.
    /// </summary>
    private CallBack<GameOverData> HadesInvasionCallback;
	/// <summary>
	/// Invoked by ParseQualificationInfo, the handler given to Access. It is not among the fields
	/// Read clears.
	/// </summary>
	private CallBack<GameOverData> QualificationsCallBack;

	/// <summary>
	/// 收全量战报文件并计算MD5.
	/// </summary>
	/// <returns>The battle record md5.</returns>
	private string getBattleRecordMd5()
	{
        // Returns the string "0" when battle record logging is off, so the md5 field is never
        // empty. This is the same logic as the static GetBattleRecordMd5 further down.
        if (!BattleSceneManager.inst.IsBattleRecordLog) return "0";

        string logContent = "";
        // Hashes the entire debug log text, so any difference in what gets written to the log
        // changes the md5. File.ReadAllText throws if the log file does not exist, and that
        // exception propagates out of whichever result method called this.
        logContent = File.ReadAllText(BattleSceneManager.inst.GetBattleDebugLogFileName());
        string md5 = FUtils.GetMD5(logContent);
        return md5;
    }

    public BattleNet()
	{
		// Puts only the dungeon-fight and fight-result keys into the base class's
		// ReconnectAutoAccessList. The three-world, PVP and galaxy routes built from literal paths
		// are not in the set.
		ReconnectAutoAccessList = new HashSet<string>()
		{
			GameNetKey.SGAME_DUPLICATE_FIGHT,
			GameNetKey.SGAME_FIGHT_RESULT,
		};
	}

	//进入副本
	public void EnterScene(string sid, string battleTeam, string guardRoles, CallBack<ErlArray> callback)
	{
		// The callback must be stored before Access, because Read picks it up from this field when
		// the reply arrives.
		EnterCallback = callback;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_DUPLICATE_FIGHT);
		// The team goes to the server as a single preformatted string under "array". sid is
		// converted with ToInt. Guard roles are sent the same way under "altarguardarray".
		kMsg.addValue("array", new ErlString(battleTeam));
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("altarguardarray",new ErlString(guardRoles));
		// No handler is passed, so the reply is routed through Read's EnterCallback branch.
		Access(kMsg);
	}

	public void GameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
	{
		// The common fight-result payload used by most modes has these parts: the auto-fight flag
		// as 1 or 0, the recorded command bytes, the winning camp (GameOverCamp as a string), a
		// battle_version, and the log md5.
		OverCallback = callback;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        // This mode sends battle_version as the integer 109. The modes built with GetBattleVersion
        // send it as a string instead.
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

	/// <summary>
	/// The payload is identical to GameOver's, but the reply goes to ArtifactCallBack. Read's
	/// branch for that field also accepts a scalar "0" or "1" result.
	/// </summary>
	public void ArtifactGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
	{
		ArtifactCallBack = callback;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}
	
	/// <summary>
	/// Keeps no callback field. The handler closure captures callback and invokes it only when
	/// GameOverCommonHandler accepts the reply and its Cmd is "r_ok", so on other replies the
	/// caller never hears back. This payload has no battle_version.
	/// </summary>
	public void GodTiralGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
	{
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg,delegate(ErlKVMessage kvMsg) 
		{
			if (GameOverHandler.GameOverCommonHandler(kvMsg))
			{
				if (kvMsg.Cmd.Equals("r_ok"))
				{
					callback((ResolveGodTiralGameOverData(kvMsg)));
				}
			}
		});
	}


	/// <summary>
	/// Expects msg as [result, rewards]. For example, ["1", [...]] gives Result 1 with rewards
	/// built from element [1]. An empty array returns a GameOverData that has none of its fields
	/// set here.
	/// </summary>
	private GameOverData ResolveGodTiralGameOverData(ErlKVMessage message)
	{
		ErlArray arr = (ErlArray)message.getValue("msg");
		if (arr.Value.Length < 1)
		{
			return new GameOverData();
		}
		// as yields null when element [1] is not an array, and that null is handed to the
		// GameOverData constructor.
		ErlArray nRewards = arr.Value[1] as ErlArray;
		GameOverData overData = new GameOverData(nRewards);
		overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
		return overData;
	}

	/// <summary>
	/// The reply is handled in Read's MissYarn branch, which also reads msg[2] into Integral.
	/// </summary>
	public void MissYarnGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
	{
		MissYarnCallBack = callback;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlString(GetBattleVersion()));
        kMsg.addValue("md5", new ErlString(GetBattleRecordMd5()));
		Access(kMsg);
	}
	
	/// <summary>
	/// The reply is parsed by ResolveActFbGameOverData, which also updates the player's energy when
	/// the reply carries it.
	/// </summary>
	public void ActFbGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
	{
		ActFbCallback = callback;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

	/// <summary>
	/// Sends bosssid and difficulty instead of sid. The reply goes to ResolveBossGameOverData,
	/// which can invoke the callback with null on "loss".
	/// </summary>
	public void BossFightGameOver(int bosssid, int difficulty, ErlByteArray fightCmd, CallBack<GameOverData> onGetBossFightResult)
	{
        BossCallback = onGetBossFightResult;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("bosssid", new ErlInt(bosssid));
        kMsg.addValue("difficulty", new ErlInt(difficulty));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}


	/// <summary>
	/// callBack defaults to null. If it is null, Read skips the arena-more branch and the reply is
	/// not parsed for this mode.
	/// </summary>
	public void ArenaMoreGameOver(ErlByteArray fightCmd, CallBack<GameOverData> callBack = null)
	{
		ArenaMoreCallback = callBack;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

    /// <summary>
    /// Sends a request with no payload on the three-world return route. TwOverCallBack handles the
    /// reply.
    /// </summary>
    public void ThreeWorldGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
    {
		ThreeWorldCallBack = callback;
        var kMsg = new ErlKVMessage("/sgame/single_cross_choice_fight/fight_return");
		Access(kMsg, TwOverCallBack);
    }

    /// <summary>
    /// Acts only when GameOverCommonHandler accepts the reply and Cmd is "r_ok". In try-play mode
    /// it returns the locally held GameOverController.m_overData and ignores the reply body.
    /// </summary>
    private void TwOverCallBack(ErlKVMessage msg)
    {
        if (GameOverHandler.GameOverCommonHandler(msg))
        {
            if (msg.Cmd.Equals("r_ok"))
            {
				var threeWorldModel = ThreeWorldModel.inst;
				if (threeWorldModel.isTryPlay )
				{
					ThreeWorldCallBack(GameOverController.m_overData);
				} else {
					// Expects msg as [result, rewards, integral, playCount]. A non-empty array is
					// read up to index 3.
					int nRes = 0;
					var result = (ErlArray)msg.getValue("msg");
					if (result.Value.Length !=0)
					{
						var overData = new GameOverData(result.Value[1]);
						overData.Result = nRes = result.Value[0].getValueString().ToInt();
						overData.Integral = result.Value[2].getValueString().ToInt();
						// fightCount and playCount are incremented locally, and winCount too on a
						// win. playCount is then overwritten with the server's value from [3], so
						// the server's count is the one kept.
						threeWorldModel.fightCount++;
						threeWorldModel.playCount++;
					if (nRes == BattleResultDef.WIN)
						threeWorldModel.winCount++;
					threeWorldModel.playCount = result.Value[3].getValueString().ToInt();
					// changeCount is the integral gained or lost in this fight. For example, with
					// integralCount 100 and a reply integral of 130, changeCount becomes 30 and
					// integralCount becomes 130.
					threeWorldModel.changeCount = overData.Integral - threeWorldModel.integralCount;
					threeWorldModel.integralCount = overData.Integral;
					ThreeWorldCallBack(overData);
					} else {
						// When the reply array is empty, the result is only logged and
						// ThreeWorldCallBack is not invoked.
						Log.l("三界对决 没有结算数据");
					}
				}
            }
        }
    }

	/// <summary>
	/// The callback is captured in the lambda rather than stored in a field, so concurrent exam
	/// fights each keep their own callback.
	/// </summary>
	public void FighterExamGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
    {
        var kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlString(GetBattleVersion()));
        kMsg.addValue("md5", new ErlString(GetBattleRecordMd5()));
		Access(kMsg, kvl => { FighterExGameOverCallBack(kvl, callback); });
    }

    /// <summary>
    /// Checks only for Cmd "r_ok", not GameOverCommonHandler. The local named ThreeWorldModel holds
    /// FighterExamModel.inst. Non-array replies invoke nothing.
    /// </summary>
    private void FighterExGameOverCallBack(ErlKVMessage msg, CallBack<GameOverData> callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType resukt = msg.getValue("msg");
            if (resukt is ErlArray)
            {
                var result = resukt as ErlArray;
				var ThreeWorldModel = FighterExamModel.inst;
                var overData = new GameOverData(result.Value[1] as ErlArray);
                overData.Result = result.Value[0].getValueString().ToInt();
                // On a win for a known level, the pass count is raised by one. While the mode is
                // not fully passed, isMoveEffect is set; once it is fully passed, a play count is
                // used instead.
                if (overData.Result == BattleResultDef.WIN )
                {
                    var levelData = ThreeWorldModel.GetLevelWithID(FighterExamModel.inst.currentLevelSid);
                    if (levelData != null)
                    {
                        ThreeWorldModel.GameOverChnagePassCount(ThreeWorldModel.passLevelCount + 1);
                        if (!ThreeWorldModel.IsPassOver()) //玩法未满
                            ThreeWorldModel.isMoveEffect = true;
                        else //玩法已过，需要使用挑战次数
                            ThreeWorldModel.UsePlayCount();
                    }
                }
                else
                {
                    //失败
                    var levelData = ThreeWorldModel.GetLevelWithID(FighterExamModel.inst.currentLevelSid);
                    // On a loss, the level's failCount is raised. When GetSurplusFailCount reaches
                    // zero or below, a play count is consumed.
                    if (levelData != null)
                    {
                        levelData.failCount++;
                        if ((levelData.GetSurplusFailCount() <= 0)) //门票次数为0
                            ThreeWorldModel.UsePlayCount();
                    }
                }
                // The callback runs after the model updates, so the result screen sees the new
                // counts. A null callback is skipped.
                if (callback != null) callback(overData);
            }
           
        }
    }


	/// <summary>
	/// Static twin of getBattleRecordMd5, so code outside an instance can compute the same hash. It
	/// returns "0" when logging is off.
	/// </summary>
	public static string GetBattleRecordMd5()
	{
		if (!BattleSceneManager.inst.IsBattleRecordLog) return "0";

		string logContent = "";
		logContent = File.ReadAllText(BattleSceneManager.inst.GetBattleDebugLogFileName());
		string md5 = FUtils.GetMD5(logContent);
		return md5;
	}

	/// <summary>
	/// Modes that send battle_version as a string get it from here, through BattleSystemConfig.
	/// </summary>
	public static string GetBattleVersion()
	{
		return BattleSystemConfig.GetBattleVersion();
	}

	/// <summary>
	/// msg is expected as [result, rewards, integral, dayFightNum]. An empty array yields
	/// callback(null). When isCheckError is set, it also shows a message box whose button tears
	/// down the battle UI.
	/// </summary>
	public void GalaxyRTPVPGameOver (bool isCheckError, CallBack<GameOverData> callback)
	{
		var kMsg = new ErlKVMessage("/sgame/single_cross_pvp/fight_return");
		Access(kMsg, delegate(ErlKVMessage kvMsg) {
			if (GameOverHandler.GameOverCommonHandler (kvMsg)) {
				if (kvMsg.Cmd.Equals ("r_ok")) {
					var arrData = (ErlArray)kvMsg.getValue ("msg");
					if (arrData.Value.Length != 0) {
						GameOverData data = new GameOverData (arrData.Value [1]);
						data.Result = (arrData.Value [0].getValueString ().ToInt ());
						data.Integral = (arrData.Value [2].getValueString ().ToInt ());
						// The model's daily fight count and integral are updated before callback
						// runs, so the callback reads current values.
						GalaxyRTPVPModel.Inst.SetDayFightNum ((arrData.Value [3].getValueString ().ToInt ()));
						GalaxyRTPVPModel.Inst.SetIntegral (data.Integral);
						callback (data);
					} else {
						callback (null);
						if (isCheckError) {
							GlobalEvent.dispatch (eEventName.MessageBoxShow, new MessageBoxInfo {
								btns = Lang.get ("sure"),
								content = Lang.get ("ScriptLang_24"),
								maxDepth = true,
								zPos = -500,
								tag = "MessageBox",
								callback = (int type, object[] param) => {
									// Closes all views, resets the main UI's pending event, clears
									// view history, then exits the battle scene. History is
									// cleared before ExitScene runs.
									BaseView.closeAllView ();
									MainUIController.onShowedDispatchEvent = eEventName.NULL;
									BaseView.History.Clear ();
									BattleSceneManager.inst.ExitScene (true);
								}
							});
						}
					}
				}
			}
		});
	}
	
	/// <summary>
	/// Sends no sid. The reply is a scalar result read by ResolveBuddyBattle.
	/// </summary>
	public void BuddyBattleGameOver(ErlByteArray fightCmd, CallBack<GameOverData> callBack = null)
	{
		BuddyBattleCallBack = callBack;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

	/// <summary>
	/// Shares EnterCallback with EnterScene. The reply therefore goes through the same Read branch,
	/// including the energy update for arrays longer than three elements.
	/// </summary>
	public void GalaxyFight (CallBack<ErlArray> callback)
	{
		EnterCallback = callback;
		ErlKVMessage kMsg = new ErlKVMessage ("/sgame/astrogeddon/fight");
		Access (kMsg);
	}

	/// <summary>
	/// The opponent's name, icon and level are sent along with the fight record.
	/// </summary>
	public void ArenaGameOver(string oppoentName, string oppoentIcon, int level, ErlByteArray fightCmd, CallBack<GameOverData> onGetFightResult)
	{
        ArenaCallback = onGetFightResult;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("name", new ErlString(oppoentName));
        kMsg.addValue("style", new ErlString(oppoentIcon));
        kMsg.addValue("level", new ErlInt(level));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

    /// <summary>
    /// sid is already an int here and is sent unconverted. The reply is read by
    /// ResolveClothGameOverData as [result, rewards].
    /// </summary>
    public void ClothGameOver(int sid, int difficulty,ErlByteArray fightCmd, CallBack<GameOverData> callBack)
    {
        ClothCallback = callBack;
        ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("sid", new ErlInt(sid));
        kMsg.addValue("difficulty", new ErlInt(difficulty));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
        Access(kMsg);
    }

	/// <summary>
	/// The reply is parsed by ResolveAthenaGameOverData, which also advances the bounty state in
	/// GuardAthenaModel.
	/// </summary>
	public void GuardAthenaGameOver(CallBack<GameOverData> callback, ErlByteArray fightCmd,string sid)
	{
		AthenaCallback = callback;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

    /// <summary>
    /// Both ids are converted with Utils.StrToInt. The level id is sent under the "sid" key and the
    /// chapter under "chapter".
    /// </summary>
    public void JiBanGameOver(string chapterId, string levelId, ErlByteArray fightCmd, CallBack<GameOverData> onGetJiBanFightResult)
    {
        JiBanCallback = onGetJiBanFightResult;
        ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("chapter", new ErlInt(Utils.StrToInt(chapterId)));
        kMsg.addValue("sid", new ErlInt(Utils.StrToInt(levelId)));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));   
        Access(kMsg);
    }

    /// <summary>
    /// Expects [result, rewards, star, energy, recoverTime, firstPassFlag]. Energy is applied only
    /// when there are at least five elements. First pass means [5] equals "0": a 6-element reply
    /// with [5] "0" sets mIsFirstPass true.
    /// </summary>
    private GameOverData ResolveActFbGameOverData(ErlKVMessage message)
	{
		ErlArray arr = (ErlArray)message.getValue("msg");		
		
		if (arr.Value.Length < 1)
		{
			return new GameOverData();
		}

		ErlArray nRewards = arr.Value[1] as ErlArray;
		GameOverData overData = new GameOverData(nRewards);
		overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
		overData.mLevelStar = Utils.StrToInt(arr.Value[2].getValueString());

		if (arr.Value.Length > 4)
		{
			int energy = Utils.StrToInt(arr.Value[3].getValueString());
			long recoverTime = Utils.StrToLong(arr.Value[4].getValueString());

			if (arr.Value.Length > 5)
				overData.mIsFirstPass = arr.Value[5].getValueString().Equals("0");

			// Energy and its recovery time are stored before the events fire. UserPVEPointChange
			// is dispatched asynchronously and UserBaseDataRefresh synchronously.
			UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, energy);
			UserInfoModel.inst.SetInitPveTime(recoverTime, energy);

			GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
			GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
		}
		
		return overData;
	}

	/// <summary>
	/// The only fight-result request here without auto_fight or sid. The reply is parsed by
	/// MazeGameOverData as [result, rewards].
	/// </summary>
	public void MazeGameOver(ErlByteArray fightCmd, CallBack<GameOverData> callBack = null)
	{
		MazeCallback = callBack;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

    /// <summary>
    /// The target's uid, style, name and level describe the opponent whose resource is being taken.
    /// </summary>
    public void SharasojyuSnatchGameOver(ErlByteArray fightCmd, int resourceid, string targetuid, string style, string name, int level, CallBack<GameOverData> callBack)
	{
		SharasojyuSnatchCallback = callBack;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("battle_version", new ErlInt(109));
		kMsg.addValue("resourceid", new ErlInt(resourceid));
		kMsg.addValue("targetuid", new ErlString(targetuid));
		kMsg.addValue("style", new ErlString(style));
		kMsg.addValue("name", new ErlString(name));
		kMsg.addValue("level", new ErlInt(level));
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}

    /// <summary>
    /// fight_log_id identifies which logged fight is being avenged. The reply is parsed in the same
    /// way as a snatch reply.
    /// </summary>
    public void SharasojyuRevengeGameOver(ErlByteArray fightCmd, int resourceid, string uid, string logId, CallBack<GameOverData> callBack)
    {
        SharasojyuRevengeCallback = callBack;
        ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("resourceid", new ErlInt(resourceid));
        kMsg.addValue("targetuid", new ErlString(uid));
        kMsg.addValue("fight_log_id", new ErlString(logId));
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
        Access(kMsg);
    }
	/// <summary>
	/// The int sid parameter is sent under the "resourceid" key.
	/// </summary>
	public void SharasojyuRewardGameOver(ErlByteArray fightCmd, int sid, string tragetuid, string rewardoleuid, string rewarduid, CallBack<GameOverData> callBack)
    {
        SharasojyuRewardCallback = callBack;
        ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("resourceid", new ErlInt(sid));
        kMsg.addValue("targetuid", new ErlString(tragetuid));
        kMsg.addValue("rewardroleuid", new ErlString(rewardoleuid));
        kMsg.addValue("rewarduid", new ErlString(rewarduid));
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
        Access(kMsg);
    }
	
	public void ArmyBossGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
	{
		ArmyBossCallback = callback;
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlInt(109));
        kMsg.addValue("md5", new ErlString(getBattleRecordMd5()));
		Access(kMsg);
	}
	/// <summary>
	/// Assigns ArmyBossCallback as well, so a pending army-boss callback is replaced, and the reply
	/// is parsed as [result, rewards, star, totalAttack].
	/// </summary>
	public void ArmyTrialLevelGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
    {
        ArmyBossCallback = callback;
        ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("sid", new ErlInt(sid.ToInt()));
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlString(GetBattleVersion()));
        kMsg.addValue("md5", new ErlString(GetBattleRecordMd5()));
        Access(kMsg);
    }

	/// <summary>
	/// The callback is captured in the handler closure rather than stored in a field.
	/// </summary>
	public void FetterRoadGameOver (CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
	{
		ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
		kMsg.addValue("sid", new ErlInt(sid.ToInt()));
		kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlString(GetBattleVersion()));
        kMsg.addValue("md5", new ErlString(GetBattleRecordMd5()));
		Access(kMsg,delegate(ErlKVMessage kvl) {
			FetterRoadGameOverCallBack (kvl, callback);
		});
	}

	/// <summary>
	/// Requires Cmd "r_ok" first and then GameOverCommonHandler, and returns silently if either
	/// fails.
	/// </summary>
	private void FetterRoadGameOverCallBack (ErlKVMessage msg,CallBack<GameOverData> callback)
	{
		if (msg.Cmd.Equals("r_ok"))
		{
			if (!GameOverHandler.GameOverCommonHandler (msg)) {return;}
			ErlType resukt = msg.getValue("msg");
			if (resukt is ErlArray)
			{
				var result = resukt as ErlArray;
				var overData = new GameOverData ();
				overData.Result = result.Value [0].getValueString ().ToInt ();
				// On a win, a string in [1] means the server rejected the practice role: a tip is
				// shown and no awards are added. Otherwise each reward entry becomes an AwardData,
				// [2] is the star count and [3] is the pass time.
				if (overData.Result == BattleResultDef.WIN){
					if (result.Value [1] is ErlString)
						GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("FetterRoad_practice_role_error"));
					else {
						var rewards = result.Value [1] as ErlArray;
						for(int i=0;i<rewards.Value.Length;++i){
							overData.Awards.Add (new AwardData ((ErlArray)rewards.Value [i]));
						}
						overData.mLevelStar = result.Value [2].getValueString ().ToInt ();
						overData.mPassTime = result.Value [3].getValueString ().ToFloat ();
					}
				}
                else
                {
					// A loss increments FetterRoadModel.Inst.FightNum. The callback is invoked for
					// wins and losses alike.
					FetterRoadModel.Inst.FightNum++;
                }
                if(callback!=null)callback(overData);
			}
		}
	}

	/// <summary>
	/// base.Read runs first. If GameOverCommonHandler rejects the message, the listed callback
	/// fields are cleared without being invoked and the view-show flag is reset. MissYarnCallBack,
	/// ThreeWorldCallBack and QualificationsCallBack are not among them.
	/// </summary>
	public override void Read(ErlKVMessage message)
	{
		base.Read(message);
		bool isCommonHandler = GameOverHandler.GameOverCommonHandler(message);
		if (!isCommonHandler)
		{
			EnterCallback = null;
			OverCallback = null;
			ArenaMoreCallback = null;
			ArenaCallback = null;
			BossCallback = null;
			ClothCallback = null;
			AthenaCallback = null;
			JiBanCallback = null;
			MazeCallback = null;
			SharasojyuSnatchCallback = null;
			SharasojyuRevengeCallback = null;
			SharasojyuRewardCallback = null;
			ArmyBossCallback = null;
			BuddyBattleCallBack = null;
			ArtifactCallBack = null;
			ActFbCallback = null;
            HadesInvasionCallback = null;
            GameOverModel.inst.CallViewShow = false;
            return;
		}
		// Every non-null field below receives the same message, so if two modes were pending at
		// once, both would try to parse one reply.
		if (EnterCallback != null)
		{
			if (message.getValue("msg") is ErlArray)
			{
				var arr = message.getValue("msg") as ErlArray;
				int nLen = arr.Value.Length;
				// Energy and recovery time are taken from the last two elements. For a 5-element
				// array these are [3] and [4]. The callback is invoked whenever msg is an array,
				// and the field is cleared either way.
				if (nLen > 3)
				{
					int energy = Utils.StrToInt(arr.Value[nLen - 2].getValueString());
					long recoverTime = Utils.StrToLong(arr.Value[nLen - 1].getValueString());

					UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, energy);
					UserInfoModel.inst.SetInitPveTime(recoverTime, energy);

					GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
					GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
				}

				EnterCallback(message.getValue("msg") as ErlArray);
				}
			EnterCallback = null;
		}
		if (OverCallback != null)
		{
			Log.l("BattleNet : ", message);
			if(message.getValue("msg") is ErlArray)
			{
				// If parsing or the callback throws, the field is cleared before rethrowing, so
				// the failed handler is not invoked again.
				try
				{
					OverCallback(ResolveGameOverData(message));
				}
				catch (System.Exception e)
				{
					OverCallback = null;
					Log.error(e);
					throw e;
				}
			}
			else
			{
				// A scalar reply of "loss" or "no_normal" is reported as callback(null). Any other
				// string clears the field without invoking it.
				ErlString isEnd = (ErlString)message.getValue("msg");
				if (isEnd != null && (isEnd.Value.Equals("loss") || isEnd.Value.Equals("no_normal")))
				{
					OverCallback(null);
				}
			}
			OverCallback = null;
		}
		if (ArenaMoreCallback != null)
		{
			ResolveArenaMoreGameOverData(message);
		}

		if (BuddyBattleCallBack != null)
			ResolveBuddyBattle(message);

		// Invoked with whatever ResolveArmgBossGameOverData returns and then cleared. There is no
		// check on the reply's type.
		if (ArmyBossCallback != null)
		{
			ArmyBossCallback(ResolveArmgBossGameOverData(message));
			ArmyBossCallback = null;
		}

        if (HadesInvasionCallback != null)
        {
            ResolveHadesInvasionGameOverData(message,HadesInvasionCallback);
            HadesInvasionCallback = null;
        }

		if (ArenaCallback != null)
		{
			ArenaCallback(ResolveArenaGameOverData(message));
			ArenaCallback = null;
		}
		// These resolvers invoke and clear their own callback fields, so Read does not clear them
		// here.
		if (BossCallback != null)
		{
			ResolveBossGameOverData(message);
		}
		if (ClothCallback != null)
		{
			ResolveClothGameOverData(message);
		}
		if (AthenaCallback != null)
		{
			AthenaCallback(ResolveAthenaGameOverData(message));
			AthenaCallback = null;
		}
		if (JiBanCallback != null)
		{
			JibanGameOverData(message);
		}
		if (MazeCallback != null)
		{
			MazeCallback(MazeGameOverData(message));
			MazeCallback = null;
		}
		if (SharasojyuSnatchCallback != null)
		{
			SharasojyuSnatchGameOverData(message);
		}
		if (SharasojyuRevengeCallback != null)
		{
			SharasojyuRevengeGameOverData(message);
		}
		if (SharasojyuRewardCallback != null)
		{
			SharasojyuRewardGameOverData(message);
		}
		// As with OverCallback, the field is cleared on failure before the exception is rethrown.
		if (ActFbCallback != null)
		{
			try
			{
			ActFbCallback(ResolveActFbGameOverData(message));
			ActFbCallback = null;
			}
			catch (System.Exception e)
			{
				ActFbCallback = null;
				Log.error(e);
				throw e;
			}
		}
		// The field is copied and cleared before parsing, so even a throwing parse leaves no
		// pending MissYarn callback.
		if (MissYarnCallBack != null && message.getValue("msg") is ErlArray)
		{
			CallBack<GameOverData> missYarn = MissYarnCallBack;
			MissYarnCallBack = null;
			GameOverData missYarnData = ResolveGameOverData(message);
			// [2] the tiles a lost fight moves back, read as the other modes read their integral from [2].
			missYarnData.Integral = Utils.StrToInt(((ErlArray)message.getValue("msg")).Value[2].getValueString());
			missYarn(missYarnData);
		}
		if (ArtifactCallBack != null)
		{
			Log.l("BattleNet : ", message);
			if(message.getValue("msg") is ErlArray)
			{
				try
				{
					ArtifactCallBack(ResolveGameOverData(message));
				}
				catch (System.Exception e)
				{
					ArtifactCallBack = null;
					Log.error(e);
					throw e;
				}
			}
			else
			{
				// A scalar "0" or "1" is turned into a GameOverData whose Result is that number.
				// "loss" or "no_normal" yields callback(null).
				ErlType isEnd = message.getValue("msg");
				if(isEnd.getValueString().Equals("0") || isEnd.getValueString().Equals("1"))
				{
					GameOverData data = new GameOverData();
					data.Result = StringKit.toInt(isEnd.getValueString());
					ArtifactCallBack(data);
				}
				else
				{
					ErlString isEnd2 = (ErlString)message.getValue("msg");
					if (isEnd2 != null && (isEnd2.Value.Equals("loss") || isEnd2.Value.Equals("no_normal")))
					{
						ArtifactCallBack(null);
					}
				}
			}
			ArtifactCallBack = null;
		}

		// isCommonHandler is always true at this point, because the false case returned earlier.
		// The event fires for every fight-result reply, whichever branch handled it.
		if (isCommonHandler && ((ErlString)message.getValue("sendMsgCmd")).getValueString().Equals(GameNetKey.SGAME_FIGHT_RESULT))
		{
			GlobalEvent.dispatch(eEventName.GetGameOverDataSuccess);
		}
	}

	/// <summary>
	/// Layout: [0] result, [1] rewards, [2] either extra awards (array) or stars (scalar), [3]
	/// mystery-shop flag, [4] energy and [5] recover time. For example, ["1", rewards, "3", "0",
	/// "50", "120"] gives Result 1, 3 stars, no shop, and 50 energy applied.
	/// </summary>
	private GameOverData ResolveGameOverData(ErlKVMessage message)
	{
		ErlArray arr = (ErlArray)message.getValue("msg");
		if (arr.Value.Length < 1)
		{
			return new GameOverData();
		}

		ErlArray nRewards = arr.Value[1] as ErlArray;
		GameOverData overData = new GameOverData(nRewards);
	    overData.Result = Utils.StrToInt(arr.Value[0].getValueString());

		if (arr.Value.Length > 2)
		{
			if (arr.Value[2] is ErlArray)
			{
				overData.PushAdditionAward(arr.Value[2] as ErlArray);
			}
			else
				overData.mLevelStar = Utils.StrToInt(arr.Value[2].getValueString());

		}

		if (arr.Value.Length > 3)
			GameStoreModel.inst.SMShopIsTrigger = overData.m_mystoryShopShow = Utils.StrToInt(arr.Value[3].getValueString()) != 0;

		// Energy is applied only when there are at least six elements, because both [4] and [5]
		// are needed.
		if (arr.Value.Length > 5)
		{
			int energy = Utils.StrToInt(arr.Value[4].getValueString());
			long recoverTime = Utils.StrToLong(arr.Value[5].getValueString());

			UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, energy);
			UserInfoModel.inst.SetInitPveTime(recoverTime, energy);
			
			GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
			GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
		}

		return overData;
	}

	/// <summary>
	/// Expects [result, rewards, integral]. The callback is cleared even when msg is not an array
	/// and nothing is invoked.
	/// </summary>
	private void ResolveArenaMoreGameOverData(ErlKVMessage msg)
	{
		if (msg.getValue("msg") is ErlArray)
		{
			var result = msg.getValue("msg") as ErlArray;
			var nRewards = result.Value[1] as ErlArray;
			var overData = new GameOverData(nRewards);
			overData.Result = Utils.StrToInt(result.Value[0].getValueString());
            overData.Integral = Utils.StrToInt(result.Value[2].getValueString());
			ArenaMoreCallback(overData);
		}
		ArenaMoreCallback = null;
	}

	/// <summary>
	/// Buddy battle replies are a single scalar result with no rewards. This callback field is
	/// cleared after use, so later replies do not reach it.
	/// </summary>
	private void ResolveBuddyBattle(ErlKVMessage msg)
	{
		ErlType result = msg.getValue("msg");
		var overData = new GameOverData();
		overData.Result = Utils.StrToInt(result.getValueString());
		BuddyBattleCallBack(overData);
		BuddyBattleCallBack = null;
	}

	/// <summary>
	/// msg[0] is a rank array whose [0] is a list holding the integral at [1], and msg[2] is the
	/// result. For [[[x, "1500"]], y, "1"], Integral is 1500 and Result is 1.
	/// </summary>
	private GameOverData ResolveArenaGameOverData(ErlKVMessage msg)
	{
        ErlArray result = msg.getValue("msg") as ErlArray;
		ErlArray rank = result.Value[0] as ErlArray;
		ErlArray list = rank.Value[0] as ErlArray;
	    GameOverData overData = new GameOverData
	    {
	        Integral = Utils.StrToInt(list.Value[1].getValueString()),
	        Result = Utils.StrToInt(result.Value[2].getValueString())
	    };

		return overData;
	}

	/// <summary>
	/// "loss" invokes BossCallback with null. A "no_normal" reply neither invokes nor clears it.
	/// Any other reply is parsed only when it is an array.
	/// </summary>
	private void ResolveBossGameOverData(ErlKVMessage msg)
	{
		ErlType result = msg.getValue("msg");
		if (result.getValueString() == "loss")
		{
			if (BossCallback != null)
			{
				BossCallback(null);
				BossCallback = null;
			}
		}
		else if ("no_normal" != result.getValueString())
		{
			if (result is ErlArray)
			{
				ErlArray arr = result as ErlArray;
				GameOverData overData = new GameOverData();
				// Each array element of msg is scanned for tagged entries such as ["hero_exp", id,
				// exp], ["role_exp", value], ["role_money", value] or ["prop", sid, count].
				// Non-array entries are skipped.
				for (int i = 0; i < arr.Value.Length; i++)
				{
					if (arr.Value[i] is ErlArray)
					{
						ErlArray arr2 = arr.Value[i] as ErlArray;
						for (int j = 0; j < arr2.Value.Length; j++)
						{
							ErlArray arr3 = arr2.Value[j] as ErlArray;
							if (arr3 != null)
							{
								if (arr3.Value[0].getValueString() == "hero_exp")
								{
									HeroExpInfo info = new HeroExpInfo();
									info.id = arr3.Value[1].getValueString();
									info.exp = Utils.StrToInt(arr3.Value[2].getValueString());
									info.roleData = BagModel.inst.GetRoleDataBySid(info.id);
									overData.Heros.Add(info);
								}
								else if (arr3.Value[0].getValueString().Equals("role_exp"))
								{
									overData.Role.exp = arr3.Value[1].getValueString();
									overData.Awards.Add(new AwardData(arr3));
								}
								else if(arr3.Value[0].getValueString().Equals("role_money"))
								{
									overData.Role.money = arr3.Value[1].getValueString();
								}
								else if (arr3.Value[0].getValueString().Equals("prop"))
								{
									overData.Awards.Add(new AwardData(arr3));
									string sid = arr3.Value[1].getValueString();
									// int.Parse throws on a non-numeric count, unlike the
									// Utils.StrToInt used elsewhere.
									int count = int.Parse(arr3.Value[2].getValueString());
									// Prop counts are summed per sid. Two entries for sid "101"
									// with counts 2 and 3 give one ItemData with count 5 but two
									// AwardData entries.
									if (overData.ItemDic.ContainsKey(sid))
									{
										overData.ItemDic[sid].count += count;
									}
									else
									{
										ItemData idata = new ItemData(sid);
										idata.count = count;
										overData.ItemDic.Add(sid, idata);
									}
								}
							}
						}
					}
				}

                // IsFirstPass is true only when the array has more than four elements and [4]
                // parses as 0.
                if (arr.Value.Length > 4)
                {
                    if (Utils.StrToInt(arr.Value[4].getValueString()) == 0)
                        BossFightModel.inst.IsFirstPass = true;
                    else
                        BossFightModel.inst.IsFirstPass = false;
                }
                else
                    BossFightModel.inst.IsFirstPass = false;
					
				int energy = 0;
				long recoverTime = 0L;

				// The energy position depends on length: a 7-element array uses [5] and [6], and
				// any other length uses [4] and [5].
				if (arr.Value.Length == 7)
				{
					energy = Utils.StrToInt(arr.Value[5].getValueString());
					recoverTime = Utils.StrToLong(arr.Value[6].getValueString());
				}
				else
				{
					energy = Utils.StrToInt(arr.Value[4].getValueString());
					recoverTime = Utils.StrToLong(arr.Value[5].getValueString());
				}

				UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, energy);
				UserInfoModel.inst.SetInitPveTime(recoverTime, energy);
				
				GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
				GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
					
				// Result is taken from the local battle's GameOverCamp, not from the reply.
				overData.Result = BattleSceneManager.inst.GameOverCamp;

				if (BossCallback != null)
				{
					BossCallback(overData);
					BossCallback = null;
				}
			}
		}
	}

    private void ResolveClothGameOverData(ErlKVMessage msg)
    {
        var arr = (ErlArray)msg.getValue("msg");

        ErlArray rewards = arr.Value[1] as ErlArray;
        GameOverData overData = new GameOverData(rewards);
        overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
        ClothCallback(overData);
        ClothCallback = null;
    }

	/// <summary>
	/// On a win, msg[1] holds [normal rewards, bounty box] and msg[2] the award star. On a loss the
	/// data is empty, the star stays 0 and roles are refreshed.
	/// </summary>
	private GameOverData ResolveAthenaGameOverData(ErlKVMessage value)
	{
		GameOverData overData = null;
		var result = value.getValue("msg") as ErlArray;
		var isWin = Utils.StrToInt(result.Value[0].getValueString());
		var awardStar = 0;
		if (isWin == BattleResultDef.WIN)
		{
			var rewards = result.Value[1] as ErlArray;
			awardStar = Utils.StrToInt(result.Value[2].getValueString());
            GuardAthenaModel.inst.SetAwardStar(awardStar);

			var bountyReward = rewards.Value[1] as ErlArray;
			if (bountyReward != null && bountyReward.Value.Length != 0)
			{
				var awardData = new List<AwardData>();
				for (int i = 0; i < bountyReward.Value.Length; i++)
				{
					awardData.Add(new AwardData((ErlArray)bountyReward.Value[i]));
				}
				GuardAthenaModel.inst.SetCurrentBountBossBox(awardData);
			}

            overData = new GameOverData(rewards.Value[0]);
            // The bounty state advances before CurrentBount is compared with 20, so that check
            // sees the updated value.
            GuardAthenaModel.inst.SetCurrentBountState();
            if (GuardAthenaModel.inst.CurrentBount == 20)
            {
                GuardAthenaModel.inst.GuardAthenaGameOver();
            }
		}
		else
		{
			overData = new GameOverData();
            GuardAthenaModel.inst.OnGameFailRefreshRoles();
		}

		overData.Result = isWin;
		overData.mLevelStar = awardStar;
		return overData;
	}

    /// <summary>
    /// A null msg returns with JiBanCallback still set. A "loss" reply invokes it with null. A
    /// non-array reply clears it without invoking it.
    /// </summary>
    private void JibanGameOverData(ErlKVMessage msg)
    {
        ErlType resukt = msg.getValue("msg");
        if (resukt == null) return;

        if (resukt.getValueString() == "loss")
        {
            JiBanCallback(null);
            JiBanCallback = null;
        }
        else
        {

            ErlArray dropResult = resukt as ErlArray;
            if (dropResult == null)
            {
                JiBanCallback = null;
                return;
            }
            var overData = new GameOverData();
            //奖励
            ErlArray warResult = dropResult.Value[0] as ErlArray;
            overData.Result = Utils.StrToInt(warResult.Value[0].getValueString());
            if (warResult.Value[1] is ErlArray)
            {
                ErlArray arrItem = warResult.Value[1] as ErlArray;
                var arrItem2 = arrItem.Value[0] as ErlArray;
                if (arrItem2 != null)
                {
                    string sid = arrItem2.Value[1].getValueString();
                    int count = Utils.StrToInt(arrItem2.Value[2].getValueString());
                    ItemData temp = new ItemData(sid);
                    temp.count = count;
                    overData.ItemDic.Add(sid, temp);
                    overData.Awards.Add(new AwardData(arrItem2));
                }
            }

            //下阵信息
            if (dropResult.Value[1] != null)
            {
                ErlArray value = dropResult.Value[1] as ErlArray;
                if (value != null && value.Value.Length != 0)
                {
                    // The second part of the reply reports the skill activation. A first element
                    // of "ok" sets activateSkillIsScuess.
                    string result = value.Value[0].getValueString();
                    if (result == "ok")
                    {
                        overData.activateSkillIsScuess = true;
                    }

                }
            }

            if (JiBanCallback != null)
            {
                JiBanCallback(overData);
                JiBanCallback = null;
            }
        }
    }

	/// <summary>
	/// Same [result, rewards] layout as the god-trial reply. An empty array returns a GameOverData
	/// with nothing set here.
	/// </summary>
	private GameOverData MazeGameOverData(ErlKVMessage msg)
	{
		ErlArray arr = (ErlArray)msg.getValue("msg");
		
		GameOverData overData = null;
		
		if (arr.Value.Length < 1)
		{
			overData = new GameOverData();
		}
		else
		{
			ErlArray nRewards = arr.Value[1] as ErlArray;
			overData = new GameOverData(nRewards);
			overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
		}
		
		return overData;
	}

	private void SharasojyuSnatchGameOverData(ErlKVMessage msg)
	{
		// A scalar reply is ignored and SharasojyuSnatchCallback stays set. For an array, [0]
		// "loss" gives callback(null); otherwise [result, rewards] is built. The field is cleared
		// afterwards.
		if (msg.getValue("msg") is ErlString)
		{ //ret,err	
		}
		else
		{
			var arr = (ErlArray)msg.getValue("msg");
            if (SharasojyuSnatchCallback != null)
            {
                if (arr.Value[0].getValueString().Equals("loss")) SharasojyuSnatchCallback(null);
                else
                {
                    ErlArray rewards = arr.Value[1] as ErlArray;
                    GameOverData overData = new GameOverData(rewards);
                    overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
                    SharasojyuSnatchCallback(overData);
                }
            }
			SharasojyuSnatchCallback = null;
		}
	}

    private void SharasojyuRevengeGameOverData(ErlKVMessage msg)
    {
        // Same rules as the snatch reply: scalars are ignored, "loss" yields null, arrays are
        // [result, rewards], and the field is cleared after an array reply.
        if (msg.getValue("msg") is ErlString)
        { //ret,err	
        }
        else
        {
            var arr = (ErlArray)msg.getValue("msg");
            if (SharasojyuRevengeCallback != null)
            {
                if (arr.Value[0].getValueString().Equals("loss")) SharasojyuRevengeCallback(null);
                else
                {
                    ErlArray rewards = arr.Value[1] as ErlArray;
                    GameOverData overData = new GameOverData(rewards);
                    overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
                    SharasojyuRevengeCallback(overData);
                }
            }
            SharasojyuRevengeCallback = null;
        }
    }

	private void SharasojyuRewardGameOverData(ErlKVMessage msg)
    {
        // Same rules as the snatch reply, applied to SharasojyuRewardCallback.
        if (msg.getValue("msg") is ErlString)
        {
        }
        else
        {
            var arr = (ErlArray)msg.getValue("msg");
            if (SharasojyuRewardCallback != null)
            {
                if (arr.Value[0].getValueString().Equals("loss")) SharasojyuRewardCallback(null);
                else
                {
                    ErlArray rewards = arr.Value[1] as ErlArray;
                    GameOverData overData = new GameOverData(rewards);
                    overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
                    SharasojyuRewardCallback(overData);
                }
            }
            SharasojyuRewardCallback = null;
        }
    } 

	/// <summary>
	/// Expects [result, rewards, star, totalAttack]. TotalAttack is parsed as a long. An empty
	/// array returns a GameOverData with nothing set here.
	/// </summary>
	private GameOverData ResolveArmgBossGameOverData(ErlKVMessage message)
	{
		ErlArray arr = (ErlArray)message.getValue("msg");
		if (arr.Value.Length < 1)
			return new GameOverData();
		
		ErlArray nRewards = arr.Value[1] as ErlArray;
		GameOverData overData = new GameOverData(nRewards);
		overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
		overData.mLevelStar = Utils.StrToInt(arr.Value[2].getValueString());
		overData.TotalAttack = Utils.StrToLong(arr.Value[3].getValueString());
		
		return overData;
	}

    /// <summary>
    /// The reply goes to ResolveHadesInvasionGameOverData through Read, and the field is cleared
    /// whatever the reply was.
    /// </summary>
    public void HadesInvasionGameOver(CallBack<GameOverData> callback,string sid, ErlByteArray fightCmd)
    {
        HadesInvasionCallback = callback ;
        ErlKVMessage kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("sid", new ErlInt(sid.ToInt()));
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlString(GetBattleVersion()));
        kMsg.addValue("md5", new ErlString(GetBattleRecordMd5()));
        Access(kMsg);
    }

    /// <summary>
    /// Here the order is [result, totalAttack, rewards], with rewards at [2] rather than [1]. A
    /// scalar reply is treated as a feedback code: it is looked up in FeedBackCmdConfig and shown
    /// as a tip, and call is not invoked.
    /// </summary>
    private void ResolveHadesInvasionGameOverData(ErlKVMessage message,CallBack<GameOverData> call)
    {
        var tem = message.getValue("msg");
        if (tem is ErlArray)
        {
            var arr = tem as ErlArray;
            ErlArray nRewards = arr.Value[2] as ErlArray;
            var overData = new GameOverData(nRewards);
            overData.Result = Utils.StrToInt(arr.Value[0].getValueString());
            overData.TotalAttack  = Utils.StrToLong(arr.Value[1].getValueString());
            GameOverData gd = overData;
            call.Invoke(gd);
        }
        else
        {
            string code = tem.getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, GameConfig.get<FeedBackCmdConfig>(code));
        }

    }

	/// <summary>
	/// Shares OverCallback, so the reply is parsed by ResolveGameOverData in Read, with no sid
	/// sent.
	/// </summary>
	public void ClimbTowerGameOver(CallBack<GameOverData> callback, ErlByteArray fightCmd)
	{
		OverCallback = callback;

		var kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
	    kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
		kMsg.addValue("fight_cmd", fightCmd);
		kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlString(GetBattleVersion()));
        kMsg.addValue("md5", new ErlString(GetBattleRecordMd5()));
		Access(kMsg);
	}

    /// <summary>
    /// Also stored in QualificationsCallBack, which ParseQualificationInfo, the handler passed to
    /// Access, invokes.
    /// </summary>
    public void QualificationsGameOver(CallBack<GameOverData> callback, string sid, ErlByteArray fightCmd)
    {
        QualificationsCallBack = callback;

        var kMsg = new ErlKVMessage(GameNetKey.SGAME_FIGHT_RESULT);
        kMsg.addValue("sid", new ErlInt(sid.ToInt()));
        kMsg.addValue("auto_fight", new ErlInt(BattleModel.inst.m_UsedAutoFight ? 1 : 0));
        kMsg.addValue("fight_cmd", fightCmd);
        kMsg.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        kMsg.addValue("battle_version", new ErlString(GetBattleVersion()));
        kMsg.addValue("md5", new ErlString(GetBattleRecordMd5()));
        Access(kMsg, ParseQualificationInfo);
    }

    /// <summary>
    /// There is no Cmd or GameOverCommonHandler check here. With one element only Result is set;
    /// with two or more, rewards come from [1].
    /// </summary>
    private void ParseQualificationInfo(ErlKVMessage msg)
    {
        var arrData = (ErlArray)msg.getValue("msg");
        GameOverData data = new GameOverData();
        if (arrData.Value.Length > 1)
        {
            ErlArray rewards = arrData.Value[1] as ErlArray;
            data = new GameOverData(rewards);
        }
        data.Result = Utils.StrToInt(arrData.Value[0].getValueString());
        if (QualificationsCallBack != null)
            QualificationsCallBack(data);
    }
}
