/*
 * Links networked PVP battles to the server. The constructor subscribes to pushed battle-start and
 * frame-sync events. JoinBattle sends a queue or test request, and ExecuteCmd, BattleStart and
 * BattleExit send messages during a match. Start data sets the local camp and triggers scene
 * loading, while each sync frame is decoded into BattleCmdDataItem records for the PVP manager.
 */
using static BattleSystem.BattleDef;

public class BattlePVPNet : GameNetBase
{
	public BattlePVPNet()
	{
		GlobalNet.addEvent("pvp_net_msg_fight", new CallBack<ErlKVMessage, Connect>(onReceiveBattleStart));
        GlobalNet.addEvent("pvp_net_cmd", new CallBack<ErlKVMessage, Connect>(onReceiveFrameSync));
	}

    private void onReceiveBattleStart(ErlKVMessage pack, Connect _connect)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxClose);
		ErlArray arr = pack.getValue("msg") as ErlArray;
		
		// The first element is a player uid: the local player gets camp 0 when it matches,
		// otherwise camp 1. The second element is forwarded to the scene loader.
		BattleSceneManager.inst.PVPNetMng.MineCamp = arr.Value[0].getValueString() == UserInfoModel.inst.Uid ? 0 : 1;
		
        BaseView.closeAllView();
		SceneLoadingController.dispatch(eEventName.SceneLoading, null, arr.Value[1]);	
    }

    private void onReceiveFrameSync(ErlKVMessage pack, Connect _connect)
    {
        int frame = pack.getValue("frame").getValueString().ToInt();
        ErlArray arr = pack.getValue("actions") as ErlArray;
        BattleCmdDataItem[] dataItmes = new BattleCmdDataItem[arr.Value.Length];
        for (int i = 0; i < arr.Value.Length; i++)
        {
            // Example: "u7~2~5~x" gives RoleUid u7, head 2, body 5 and Args x. Args takes only the
            // fourth piece.
            string[] str = arr.Value[i].getValueString().Split('~');
            dataItmes[i] = new BattleCmdDataItem() { 
                RoleUid = str[0], 
                CmdHead = (eBattleCmdHead)str[1].ToInt(), 
                CmdBody = (eBattleCmdBody)str[2].ToInt(), 
                Args = str[3] 
            };
        }
        BattleSceneManager.inst.PVPNetMng.SyncFrame(frame, dataItmes);
    }

    public void JoinBattle(string str)
	{
		// A trailing "!" selects the test route, which sends the string without it. Its reply
		// starts the battle at once through onReceiveBattleStart with no connection.
		if (str.Substring(str.Length - 1) == "!")
		{
			ErlKVMessage msg = new ErlKVMessage("/sgame/pvp_net/test_fight");
			
			msg.addValue("array", new ErlString(str.Substring(0, str.Length - 1)));
				
            Access(msg, new CallBack<ErlKVMessage>(onReceiveTestJoinBattle));
		}
		else
		{
        	ErlKVMessage msg = new ErlKVMessage("/sgame/pvp_net/join_queue");

        	msg.addValue("array", new ErlString(str));

            Access(msg, new CallBack<ErlKVMessage>(onReceiveJoinBattle));
		}
    }

    private void onReceiveTestJoinBattle(ErlKVMessage pack)
    {
        onReceiveBattleStart(pack, null);
    }

    private void onReceiveJoinBattle(ErlKVMessage pack)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo(){btns = null, content = Lang.get("ScriptLang_690")});
    }

    public void BattleStart()
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/pvp_net/ready");

        Access(msg);
    }

    public void ExecuteCmd(string roleUid, eBattleCmdHead head, eBattleCmdBody body, string args)
    {
        var msg = new ErlKVMessage("/sgame/pvp_net/fight_cmd");
        // Builds the same uid~head~body~args string that onReceiveFrameSync splits, with head and
        // body sent as their integer values.
        msg.addValue("actions", new ErlString(roleUid + "~" + ((int)head).ToString() + "~" + ((int)body).ToString() + "~" + args));
        Access(msg);
    }

    public void BattleExit()
    {
        var msg = new ErlKVMessage("/sgame/pvp_net/over");
        Access(msg);
    }

}
