/*
 * Checks a battle-end reply and returns true only when the battle result can go on. A command
 * other than "r_ok", or a failure string, opens a message box whose button clears view history and
 * the pending main UI event and then leaves the battle scene; timeouts go through OnTimeOut
 * instead. In PVE scenes with level ids 30000 to 30012, a failure instead offers to re-enter the
 * same level with the role sids saved in PlayerPrefs. This happens through ReFightByGuideLevel or
 * through the version-error box.
 */
using System;

using UnityEngine;

public static class GameOverHandler
{
    public static bool GameOverCommonHandler(ErlKVMessage kvMsg)
    {
        // Stays true for "ok", for a message that is not a string and for "pve_not_enough", which
        // only logs; every other outcome sets it to false.
        bool ret = true;

        /**
         * rok 解析错误,约定弹出提示框,并退出战斗场景
         * */
        if (!kvMsg.Cmd.Equals("r_ok"))
        {
			  // The command name is appended to the message text.
			  GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{
				btns = Lang.get("sure"), 
				 content = Lang.get("ScriptLang_24")+kvMsg.Cmd, 
				 maxDepth=true,
				 zPos = -500,
				 tag="MessageBox",
				 callback = delegate(int type, object[] param) { 
					MainUIController.onShowedDispatchEvent = eEventName.NULL;
					BaseView.History.Clear();
                    BattleSceneManager.inst.ExitScene(true);
				}
			});
            return false;
        }

        ErlString e_msg = kvMsg.getValue("msg") as ErlString;
        // A message that is not a string counts as success, and no box is shown.
        if (e_msg == null){
            return true;
        }
        string str = e_msg.getValueString();

        /**
         * 战斗时超时等,约定弹出提示框,并退出战斗场景
         * */
        if (str.Equals("time_err"))
        {	
			OnTimeOut();
			 ret = false;
        }
        else if (str.Equals("not_army"))
        {
            ret = false;
			GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{
				 btns = Lang.get("sure"), 
				 content = Lang.get("Army_Boss_not_army"), 
				 maxDepth=true,
				 zPos = -500,
				 tag="MessageBox",
				 callback = delegate(int _type, object[] param) { 	
					MainUIController.onShowedDispatchEvent = eEventName.NULL;
					BaseView.History.Clear();
                    BattleSceneManager.inst.ExitScene(true);
				}
			});
        }
        /**
         * 战斗时体力不足,可能是开了cheat
         * */
        else if (str.Equals("pve_not_enough"))
        {
            Log.error("警告： 体力不足 （可能是开了变速齿轮，前台体力已恢复，后台真实体力未恢复。）");
        }
        /**
         * 战报数据发生未知错误
         * */
        else if (str == "RecordError")
        {
			GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{
				 btns = Lang.get("sure"), 
				content = Lang.get("ScriptLang_681"), 
				 maxDepth=true,
				 zPos = -500,
				 tag="MessageBox",
				 callback = delegate(int _type, object[] param) { 	
					MainUIController.onShowedDispatchEvent = eEventName.NULL;
					BaseView.History.Clear();
                    BattleSceneManager.inst.ExitScene(true);
				}
			 });
            ret = false;
        }
        /**
         * 战斗玩家客户端版本过低
         * */
        else if (!str.Equals("ok"))
        {
            ret = false;
            // id is 0 when no level is loaded, which falls outside the 30000 to 30012 range.
            int id = BattleSceneManager.inst.LevelDB == null ? 0 : BattleSceneManager.inst.LevelDB.id.ToInt ();
            /**
             * 版本过低，没办法继续战斗
             * */
            if (str.Equals("VersionError"))
            {
				GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{
					btns = Lang.get("cancelOrSure"), 
					 content = Lang.get("ScriptLang_679"), 
					 maxDepth=true,
					 zPos = -500,
					 tag="MessageBox",
					 callback = delegate(int type, object[] param) { 	
						// Button type 1 quits the application; any other choice leaves or
						// re-enters the battle.
						if(type == 1){
							global::UnityEngine.Application.Quit();
						}else{
							 // Re-entry calls ExitScene(false), then asks BattleNet for the same
							 // level with the saved roles and "0,0,0". The callback set on
							 // SceneLoadingModel dispatches close events for the title, level and
							 // main UI.
							 if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVE
                                && id >= 30000 && id <= 30012)
				            {	
				                MainUIController.onShowedDispatchEvent = eEventName.NULL;
								BaseView.History.Clear();
				                BattleSceneManager.inst.ExitScene(false);
				                GameNetBase.getNet<BattleNet>().EnterScene(id.ToString(),
				                                                       PlayerPrefs.GetString(UserInfoModel.inst.Uid + "_battleRolesSids_" + Def.eSceneType.PVE),
				                                                       "0,0,0", delegate(ErlArray erlList)
				                {
				                    SceneLoadingModel.inst.OnSetLoadingCallBack( new CallBack(() => {
				                                                        GlobalEvent.dispatch(eEventName.UserTitleClose);
				                                                        GlobalEvent.dispatch(eEventName.LevelClose);
				                                                        GlobalEvent.dispatch(eEventName.MainUIClose);
				                                                    }));

				                    SceneLoadingController.dispatch(eEventName.SceneLoading,
				                                                    GameConfig.get<LevelConfig>(id.ToString()), 
				                                                    erlList);
				                });
				            }
				            else
				            {
				                MainUIController.onShowedDispatchEvent = eEventName.NULL;
								BaseView.History.Clear();
				                BattleSceneManager.inst.ExitScene(true);
				            }	
						}
					}
				});
            }
            else
            {
            	// The range is inclusive, so 30005 offers a retry and 30013 gets the plain error
            	// box.
            	if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVE
                    && id >= 30000 && id <= 30012)
	            {	
	                ReFightByGuideLevel(str, id.ToString());
	            }
	            else
	            {
					// The raw failure string is appended to the message text.
					GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{
						 btns = Lang.get("sure"), 
						 content = Lang.get("ScriptLang_680")+ str, 
						 maxDepth=true,
						 zPos = -500,
						 tag="MessageBox",
						 callback = delegate(int _type, object[] param) { 	
							MainUIController.onShowedDispatchEvent = eEventName.NULL;
							BaseView.History.Clear();
                            BattleSceneManager.inst.ExitScene(true);
						}
					});
	            }
            }
        }
        return ret;
    }

    static void OnTimeOut()
    {
		GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{
			btns = Lang.get("sure"), 
			content = Lang.get("ScriptLang_682"),
			 title = Lang.get("ScriptLang_683"),
			 maxDepth=true,
			 zPos = -500,
			 tag="MessageBox",
			 callback = delegate(int type, object[] arg) { 
				// Log battles call ExitScene(false) and others ExitScene(true); the battle log
				// info is cleared in both cases.
				if (!BattleBackModel.inst.IsLogBattle)
	            {
                    BattleSceneManager.inst.ExitScene(true);
	            }
	            else
	            {
	                BattleSceneManager.inst.ExitScene(false);
	            }
	            BattleSceneManager.inst.ClearBattleLogInfo();
	            
	            if (null != GameStoryManager.s_instance.m_gameSceneManager)
	            {
	                GameStoryManager.s_instance.m_gameSceneManager.ExitSoryScene(true);
	            }
				// Unlike the other boxes, this one sets ArenaMoreViewShow rather than NULL as
				// MainUIController's event.
				MainUIController.onShowedDispatchEvent = eEventName.ArenaMoreViewShow;
				MainUIController.onDispatchEventNoShowMainUI = true;
	            GlobalEvent.dispatch(eEventName.BattleUIClose);			
			}
	});
    }

    /// <summary>
    /// Runs the same re-entry flow as the version-error box, reached for other failure strings in
    /// the listed level range.
    /// </summary>
    static void ReFightByGuideLevel(String error, string levelId)
    {
        String content = Lang.get("ScriptLang_680")+ error;
        String btns = Lang.get("ScriptLang_684");
		GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{
			btns = btns, 
			content = content,
			maxDepth=true,
			zPos = -500,
			tag="MessageBox",
			callback = delegate(int _type, object[] param) { 
				MainUIController.onShowedDispatchEvent = eEventName.NULL;
				BaseView.History.Clear();
            BattleSceneManager.inst.ExitScene(false);
            // Roles come from PlayerPrefs, under the user's Uid plus "_battleRolesSids_" and the
            // PVE scene type.
            GameNetBase.getNet<BattleNet>().EnterScene(levelId,
                                                       PlayerPrefs.GetString(UserInfoModel.inst.Uid + "_battleRolesSids_" + Def.eSceneType.PVE),
                                                       "0,0,0", delegate(ErlArray erlList)
            {
                	SceneLoadingModel.inst.OnSetLoadingCallBack( new CallBack(() => {
					                                    GlobalEvent.dispatch(eEventName.UserTitleClose);
					                                    GlobalEvent.dispatch(eEventName.LevelClose);
					                                    GlobalEvent.dispatch(eEventName.MainUIClose);
                                                     })); 

                	SceneLoadingController.dispatch(eEventName.SceneLoading,
                                                    GameConfig.get<LevelConfig>(levelId), 
                                                    erlList);
            });
			}
		});
    }
}
