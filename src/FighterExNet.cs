/*
 * Keeps the fighter trial state in FighterExamModel in step with the server. GetInfo loads the
 * daily snapshot and raises FightExFiveClock. Each other method posts one request and routes the
 * reply to a private handler that checks for r_ok and the expected payload shape, updates the
 * model where needed, and then calls the caller's callback. Any other reply is dropped without a
 * callback.
 */
using System.Collections.Generic;
using Lorbebex;

public class FighterExNet : GameNetBase
{
    public void GetInfo(ErlArray root)
    {
        FighterExamModel inst = FighterExamModel.inst;
        System.DateTime now = STime.getNowDateTime();
        // Picks today's map by weekday, with Monday as 1 and Sunday as 7, and a day that starts at
        // 05:00. A Monday at 03:00 gives 1, drops to 0 and wraps to 7; a Sunday at 12:00 gives 0,
        // mapped to 7.
        int number = (int)now.DayOfWeek;
        if (number == 0)
            number = 7;

        if (now.Hour >= 0 && now.Hour < 5)
            --number;

        if (number == 0)
            number = 7;

        // The map is rebuilt before the level lookup below, so GetCurrentLevel reads from the new
        // map.
        inst.mapData = null;
        inst.mapData = new FeMapData(number.ToString());

        // The root slots are: 0 play count, 1 passed levels, 2 and 3 the current level's fail and
        // refresh counts, 4 best passed count and 5 the pass flag.
        inst.playCount = root.Value[0].getValueString().ToByte();
        inst.passLevelCount = root.Value[1].getValueString().ToInt();

        // Called after mapData and passLevelCount are both set.
        FeLevelData currentLevel = inst.GetCurrentLevel();
        currentLevel.failCount = root.Value[2].getValueString().ToByte();
        currentLevel.refreshCount = root.Value[3].getValueString().ToByte();

        inst.maxPassLevelCount = root.Value[4].getValueString().ToInt();
        // Only values above 1 count as true, so 1 reads as false.
        inst.isGetPass = root.Value[5].getValueString().ToInt() > 1;

        GlobalEvent.dispatch(eEventName.FightExFiveClock);
    }

    public void GetMyRoleMsg(CallBack callBack)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/fighter_trial_port/get_character");
        Access(kvm, (ErlKVMessage kvm1) => { GetRoleCallBack(kvm1, callBack); });
    }
    private void GetRoleCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            FighterExamModel inst = FighterExamModel.inst;
            // Both lists are cleared on any r_ok reply before the payload type is checked, so a
            // non-array reply leaves them empty with no callback.
            inst.fighters.Clear();
            inst.serverFighters.Clear();
            ErlType obj = msg.getValue("msg");
            if (obj is ErlArray)
            {
                ErlArray array = (ErlArray)obj;
                ErlArray fightArray = (ErlArray)array.Value[0];
                for (int i = 0; i < fightArray.Value.Length; i++)
                {
                    inst.fighters.Add(fightArray.Value[i].getValueString());
                }
                fightArray = (ErlArray)array.Value[1];
                for (int i = 0; i < fightArray.Value.Length; i++)
                {
                    inst.serverFighters.Add(fightArray.Value[i].getValueString());
                }
                // Runs only after both lists are filled.
                inst.CloseSeverFighters();
                if (callBack != null)
                    callBack();
            }
        }
    }
    
    public void TellErlSelectRole(string sid, string downSid, CallBack callBack)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/fighter_trial_port/select_character");
        // replace_id is sent only when downSid is not null or empty.
        kvm.addValue("choose_id", new ErlInt(sid.ToInt()));
        if (!string.IsNullOrEmpty(downSid))
            kvm.addValue("replace_id", new ErlInt(downSid.ToInt()));
        Access(kvm, (ErlKVMessage kvm1) => { SelectRoleCallBack(kvm1, callBack); });
    }
    private void SelectRoleCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType type = msg.getValue("msg");
            // The callback runs only for the exact string ok.
            if (type.getValueString().Equals("ok"))
            {
                if (callBack != null)
                    callBack();                
            }
        }
    }

    
    public void RefreshRole(CallBack callBack)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/fighter_trial_port/refresh_character");
        Access(kvm, (ErlKVMessage kvm1) => { RefreshRoleCallBack(kvm1, callBack); });
    }
    private void RefreshRoleCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType obj = msg.getValue("msg");
            if (obj is ErlArray)
            {
                FighterExamModel inst = FighterExamModel.inst;
                // Only the server-offered list is replaced; the player's own fighters stay as they
                // were.
                inst.serverFighters.Clear();
                ErlArray array=(ErlArray)obj;
                for (int i = 0; i < array.Value.Length; i++)
                {
                    inst.serverFighters.Add(array.Value[i].getValueString());
                }
                if (callBack != null)
                    callBack();                
            }
        }
    }

    /// <summary>
    /// 发起战斗
    /// </summary>
    /// <param name="callBack"></param>
    public void GotoFight(CallBack<ErlArray> callBack)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/fighter_trial_port/fight");
        Access(kvm, (ErlKVMessage kvm1) => { GotoFightCallBack(kvm1, callBack); });
    }
    private void GotoFightCallBack(ErlKVMessage msg, CallBack<ErlArray> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType obj = msg.getValue("msg");
            if (obj is ErlArray)
            {
                // Passes the raw battle array to the caller without parsing it.
                if (callBack != null)
                    callBack((ErlArray)obj);
            }
        }
    }

    /// <summary>
    /// 领取通关奖励
    /// </summary>
    /// <param name="callBack"></param>
    public void GetPassAward(CallBack<List<AwardData>> callBack)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/fighter_trial_port/get_final_award");
        Access(kvm, (ErlKVMessage kvm1) => { GetPassAwardCallBack(kvm1, callBack); });
    }
    private void GetPassAwardCallBack(ErlKVMessage msg, CallBack<List<AwardData>> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType obj = msg.getValue("msg");
            if (obj is ErlArray)
            {
                // Each entry becomes one AwardData, in server order.
                List<AwardData> datas = new List<AwardData>();
                ErlArray array = (ErlArray)obj;
                for (int i = 0; i < array.Value.Length; i++)
                {
                    datas.Add(new AwardData(array.Value[i] as ErlArray));
                }

                if (callBack != null)
                    callBack(datas);
            }
        }
    }

    /// <summary>
    /// 扫荡进度里的次数
    /// </summary>
    /// <param name="callBack"></param>
    public void SweepSomeLevel(CallBack<List<AwardData>> callBack)
    {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/fighter_trial_port/sweep");
        Access(kvm, (ErlKVMessage kvm1) => { SweepSomeLevelCallBack(kvm1, callBack); });
    }
    /// <summary>
    /// Parses the reply the same way as the pass award: one AwardData per array entry, then the
    /// callback if given.
    /// </summary>
    private void SweepSomeLevelCallBack(ErlKVMessage msg, CallBack<List<AwardData>> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {

            ErlType obj = msg.getValue("msg");
            if (obj is ErlArray)
            {
                ErlArray array = (ErlArray)obj;
                List<AwardData> datas = new List<AwardData>();

                for (int i = 0; i < array.Value.Length; i++)
                {
                    datas.Add(new AwardData(array.Value[i] as ErlArray));
                }

                    if (callBack != null)
                        callBack(datas);                
                
            }
        }
    }
}
