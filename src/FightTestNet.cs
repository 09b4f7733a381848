/// <summary>
/// Sends a test fight with the auto-fight flag and both side lists, adding "_" and cmdType to the
/// path when cmdType is above 0 (2 gives "/sgame/fight/test_fight_2"); the callback gets "msg" only
/// when it is an array.
/// </summary>
public class FightTestNet : GameNetBase {
    public void OnPlay(string sids,string enemy,int cmdType, CallBack<object> callBack) {
        string cmd = "/sgame/fight/test_fight";
        if(cmdType>0) {
            cmd = cmd+"_"+cmdType;
        }
        ErlKVMessage _msg = new ErlKVMessage(cmd);
        _msg.addValue("auto_fight",new ErlInt(BattleModel.inst.m_UsedAutoFight == true ? 1 : 0));
        _msg.addValue("array",new ErlString(sids));
        _msg.addValue("target_array",new ErlString(enemy));
        Access(_msg,new CallBack<ErlKVMessage>((kvMsg) => {
            object _msg1 = kvMsg.getValue("msg");
            if(_msg1 is ErlArray) {
                if(callBack != null) {
                    callBack(_msg1);
                }
            }
        }));
    }
}
