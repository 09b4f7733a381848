/*
 * Sends guard-mode requests and loads the mode's state from the info reply into
 * GuardAthenaModel.inst. Most requests store their callback in one of three fields, and Read uses
 * the reply's sendMsgCmd to pick which field to fire. get_guard_info and clear use getInfoCallBack
 * after GetAthenaInfo has parsed the state. skip_gift uses mCallBack, and every other request
 * handled in Read uses gCallBack. OpenBox, BuyAbility, OpenBoxs and SetSweepState instead give a
 * handler to Access. GetAthenaInfo reads a positional array whose first element chooses between an
 * in-progress layout and a finished layout.
 */
using UnityEngine;

public class GuardAthenaNet : GameNetBase
{
    /// <summary>
    /// Callback for skip_gift; it is fired and cleared on an ok reply.
    /// </summary>
    private CallBack mCallBack;
    /// <summary>
    /// Callback shared by get_guard_info and clear. On an ok array reply it runs only after
    /// GetAthenaInfo has updated the model.
    /// </summary>
    private CallBack getInfoCallBack;
    /// <summary>
    /// Callback for record, sweep, fight and skip_box. It receives the whole reply message, and a
    /// new request of this group replaces any pending one.
    /// </summary>
    private CallBack<ErlKVMessage> gCallBack;

    System.Collections.Generic.List<string> randomNames;

    public GuardAthenaNet()
    {
        ReconnectAutoAccessList = new System.Collections.Generic.HashSet<string>()
        {
            "/sgame/guard/fight",
            "/sgame/guard/get_guard_info",
            "/sgame/guard/get_guard_record" 
        };//重连后需要重新跑的协议
    }

    public void OnReconnect(params object[] args)
    {
        // Only the skip_gift and generic callbacks are dropped. getInfoCallBack stays set, so a
        // later info reply still fires it.
        mCallBack = null;
        gCallBack = null;
    }

    /**
     * 获取阵营战信息
     */
    public void GetGuardInfo(CallBack callBack = null, int diff = 0)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/get_guard_info");
        // diff is sent as the quality value and defaults to 0.
        msg.addValue("quality", new ErlInt(diff));
        Access(msg);
        getInfoCallBack = callBack;
    }

    /**
     * 获取阵营战记录
     */
    public void GetGuardRcord(CallBack<ErlKVMessage> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/get_guard_record");
        Access(msg);
        gCallBack = callBack;
    }

    /**
     * 扫荡
     */
    public void SweepDown(CallBack<ErlKVMessage> callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/sweep");
        Access(msg);
        gCallBack = callback;
    }

    /**
     * 攻打boss
     */
    public void Fight(string battleTeam, CallBack<ErlKVMessage> callback)
    {
        // Here the callback is set before Access, while GetGuardInfo and GetGuardRcord set it
        // after. In every case the field is set once the method returns.
        gCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/fight");
        msg.addValue("array", new ErlString(battleTeam));
        Access(msg);
    }

    /**
     * 打开宝箱
     */
    public void OpenBox(int index, CallBack<ErlKVMessage> callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/box");
        msg.addValue("index", new ErlInt(index));
        // The caller's handler goes straight to Access instead of into a callback field.
        Access(msg, callback);
    }

    /**
     * 购买属性
     */
    public void BuyAbility(int sid, string herosid, CallBack<ErlKVMessage> callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/buy_ability");
        msg.addValue("sid", new ErlInt(sid));
        msg.addValue("herosid", new ErlString(herosid));
        Access(msg, callback);
    }

    /**
     * 清除试练数据
     */
    public void Clear(CallBack callback)
    {
        // clear shares getInfoCallBack with get_guard_info. Its ok reply is therefore parsed by
        // GetAthenaInfo as full state data.
        getInfoCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/clear");
        Access(msg);
    }

    /*
     * 跳过宝箱
     */
    public void SkipBox(int id, CallBack<ErlKVMessage> callback)
    {
        gCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/skip_box");
        msg.addValue("index", new ErlInt(id));
        Access(msg);
    }

    public void SkipGifts(CallBack callback)
    {
        mCallBack = callback;
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/skip_gift");
        Access(msg);
    }

    /// <summary>
    /// Kept apart from the other callback fields and never cleared. ParseSetSweepState fires it
    /// only on an ok reply whose msg is the string "ok".
    /// </summary>
    private CallBack mSetSweepStateCall;
    public void SetSweepState(CallBack call)
    {
        mSetSweepStateCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/set_sweep_state");
        Access(msg, ParseSetSweepState);
    }

    /**
    * 全部宝箱
    */
    public void OpenBoxs(int num, CallBack<ErlKVMessage> callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guard/open_boxs");
        msg.addValue("num", new ErlInt(num));
        Access(msg, callback);
    }

    public override void Read(ErlKVMessage value)
    {
        // A reply fires only the callback of the request it answers (sendMsgCmd names that
        // request): info and clear the info callback, skip_gift the simple one, the rest the
        // generic one.
        string cmd = value.getValue("sendMsgCmd").getValueString();
        bool isInfo = cmd == "/sgame/guard/get_guard_info" || cmd == "/sgame/guard/clear";
        bool isGift = cmd == "/sgame/guard/skip_gift";
        if (value.Cmd.Equals("r_ok"))
        {
            if (getInfoCallBack != null && isInfo)
            {
                ErlArray erlArray = value.getValue("msg") as ErlArray;
                // A non-array ok reply returns early and leaves the info callback pending for a
                // later reply.
                if (erlArray == null)
                    return;
                GetAthenaInfo(erlArray);
                getInfoCallBack();
                getInfoCallBack = null;
            }
            // The generic callback gets the whole message without any parsing here and is cleared
            // after one use.
            if (gCallBack != null && !isInfo && !isGift)
            {
                gCallBack(value);
                gCallBack = null;
            }
            if (mCallBack != null && isGift)
            {
                mCallBack();
                mCallBack = null;
            }
        }
        else
        {
            // On failure the info callback runs if it is the one answered; the answered
            // request's callback is then cleared.
            if(getInfoCallBack!=null && isInfo)
                getInfoCallBack();
            if (isInfo) getInfoCallBack = null;
            else if (isGift) mCallBack = null;
            else gCallBack = null;
        }
    }

    /// <summary>
    /// The star award and per-stage data are reset before parsing. Element 0 equal to "1" selects
    /// the fight layout, which needs at least 12 elements; any other value selects the finished
    /// layout of count and boxes.
    /// </summary>
    void GetAthenaInfo(ErlArray arr)
    {
        GuardAthenaModel.inst.SetAwardStar(0);
        GuardAthenaModel.inst.GetInfoResetAthenaBountData();
        string state = arr.Value[0].getValueString();
        if (state.Equals("1"))
        {
            //fight
            var roleSkinModel = RoleSkinModel.inst;
            GuardAthenaModel.inst.GetInfoResetAthenaBountData();
            GuardAthenaModel.inst.SetGuardOver(false);
            var cfgId = arr.Value[1].getValueString();
            var cfgth = Utils.StrToInt(arr.Value[2].getValueString());
            var cfgBoxId = arr.Value[3].getValueString();
            var useArray = arr.Value[4] as ErlArray;
            var enemyArray = arr.Value[5] as ErlArray;
            var bointArray = arr.Value[6] as ErlArray;
            var boxArray = arr.Value[7] as ErlArray;
            var me = Utils.StrToInt(arr.Value[8].getValueString());
            var skillArray = arr.Value[9] as ErlArray;
            var fighting = Utils.StrToInt(arr.Value[10].getValueString());
            var moneyCost = Utils.StrToInt(arr.Value[11].getValueString());
            GuardAthenaModel.inst.ResetGuardNum = moneyCost;
            GuardAthenaModel.inst.GiftStageCfg = Utils.StrToInt(cfgId); 
            GuardAthenaModel.inst.CurrentBount = cfgth;
            GuardAthenaModel.inst.TotalStar = me;
            // An empty team list refreshes roles with null, the same call the finished layout
            // makes.
            if (useArray.Value.Length == 0)
            {
                GuardAthenaModel.inst.RefreshGuardAthenaRoles(null);
            }
            else
            {
                System.Collections.Generic.Dictionary<string, RoleData> dic = new System.Collections.Generic.Dictionary<string, RoleData>();
                for (int i = 0; i < useArray.Value.Length; i++)
                {
                    ErlArray rArr = useArray.Value[i] as ErlArray;
                    // The config sid is derived from the raw id by DataAnalysisBy, and the ref
                    // overload below copies that id's skin data into the new RoleData.
                    string sid = roleSkinModel.DataAnalysisBy(rArr.Value[0].getValueString());
                    // Team health arrives in ten-thousandths of maximum. For example, 2500 with
                    // maxHp 8000 gives 0.25, so Hp is ceil(0.25 × 8000) = 2000.
                    float value = Utils.StrToFloat(rArr.Value[1].getValueString()) / 10000f;
                    long maxHp = Utils.StrToLong(rArr.Value[2].getValueString());
                    int level = Utils.StrToInt(rArr.Value[3].getValueString());

                    // Entries whose derived sid is "1000001" never enter the dictionary.
                    if (sid.Equals("1000001"))
                    {
                        continue;//容器
                    }

                    RoleData data = new RoleData(GameConfig.get<RoleConfig>(sid), false, false);
                    roleSkinModel.DataAnalysisBy(rArr.Value[0].getValueString(), ref data);
                    data.MaxHp = maxHp;
                    data.Hp = (long)System.Math.Ceiling(value * maxHp);
                    data.Xp = level;

                    // Dictionary.Add throws on a repeated key, so the reply must not list the same
                    // derived sid twice.
                    dic.Add(sid, data);
                }
                GuardAthenaModel.inst.RefreshGuardAthenaRoles(dic);
            }
            //neemy

            var type = enemyArray.Value[0].getValueString();
            var enemyData = new GuardAthenaEnemyData();
            var user = new UserData();
            user.Fighting = fighting;
            // For npc enemies the name is random, and icon and level come from
            // AthenaNPCTeamConfig. Any other type is read as a player tuple of uid, nickname,
            // style and level. Fighting comes from element 10 in both cases.
            if (type.Equals("npc"))
            {
                var npcSid = enemyArray.Value[1].getValueString();
                var cfg = GameConfig.get<AthenaNPCTeamConfig>(npcSid);
                user.Nickname = GameUtils.GetRandomRoleName();
                user.Style = cfg.icon;
                user.Lv = cfg.lv;
            }
            else
            {
                var erlArray = enemyArray.Value[1] as ErlArray;
                string uid = erlArray.Value[0].getValueString();
                string nickName = erlArray.Value[1].getValueString();
                string style = erlArray.Value[2].getValueString();
                int lv = Utils.StrToInt(erlArray.Value[3].getValueString());

                user.Uid = uid;
                user.Nickname = nickName;
                user.Style = GameUtils.GetUserIcon(style);
                user.Lv = lv;
            }
            enemyData.User = user;

            var mEnemyArray = new System.Collections.Generic.List<RoleData>();
            for (int i = 0; i < bointArray.Value.Length; i++)
            {
                ErlArray bArr = bointArray.Value[i] as ErlArray;
                string sid = bArr.Value[0].getValueString();

                int hpRatio = Utils.StrToInt(bArr.Value[1].getValueString());
                int mHp = Utils.StrToInt(bArr.Value[2].getValueString());
                int level = Utils.StrToInt(bArr.Value[3].getValueString());

                // The ratio times maximum is computed in long before dividing, so large values do
                // not overflow int. For example, 500 × 6000 / 1000 gives Hp 3000.
                RoleData data = new RoleData(GameConfig.get<RoleConfig>(sid), false, true);
                data.MaxHp = mHp;
                // Health ratio arrives in thousandths of the maximum.
                data.Hp = hpRatio * (long)mHp / 1000;
                data.Xp = level;
                mEnemyArray.Add(data);
            }
            enemyData.EnemyList = mEnemyArray;

            GuardAthenaModel.inst.SetBountEnemyInfo(cfgth, enemyData);

            // Box slots are 1-based, so reply element i becomes slot i+1. Non-array elements are
            // skipped but still use up their slot number, so later boxes keep their positions.
            for (int i = 0; i < boxArray.Value.Length; i++)
            {
                if (boxArray.Value[i] is ErlArray)
                {
                    ErlArray bArr = boxArray.Value[i] as ErlArray;
                    int index = i + 1;

                    AthenaBoxInfo info = new AthenaBoxInfo();
                    info.Id = bArr.Value[0].getValueString();
                    info.MaxNum = Utils.StrToInt(bArr.Value[1].getValueString());
                    info.Num = Utils.StrToInt(bArr.Value[2].getValueString());
                    // For example, MaxNum 5 and Num 2 give OpenedNum 3.
                    info.OpenedNum = info.MaxNum - info.Num;
                    info.Skip = bArr.Value[3].getValueString().Equals("1");
                    GuardAthenaModel.inst.SetBountAthenaBoxInfo(index, info);
                }
            }

            for (int i = 0; i < skillArray.Value.Length; i++)
            {
                ErlArray sArr = skillArray.Value[i] as ErlArray;
                string sid = sArr.Value[0].getValueString();
                int lv = Utils.StrToInt(sArr.Value[1].getValueString());
                int consume = Utils.StrToInt(sArr.Value[2].getValueString());
                // Skills whose sid is absent from SkillConfig are dropped without notice.
                if(GameConfig.contains<SkillConfig>(sid))
                {
                    AthenaSkillData sInfo = new AthenaSkillData(sid, lv, consume);
                    GuardAthenaModel.inst.AddSkill(sInfo);
                }
                
            }

            // Elements 12 and 13 are optional. When they are absent, LastGuardWave and SweepState
            // keep their earlier values.
            if (arr.Value.Length > 12)
                GuardAthenaModel.inst.LastGuardWave = Utils.StrToInt(arr.Value[12].getValueString());

            if (arr.Value.Length > 13)
                GuardAthenaModel.inst.SweepState = Utils.StrToInt(arr.Value[13].getValueString());
        }
        else
        {
            // Finished layout: element 1 is a count stored in ResetGuardNum, the field that
            // element 11 fills in the fight layout, and element 2 is the box list.
            var count = Utils.StrToInt(arr.Value[1].getValueString());
            //completed

            ErlArray boxArray = arr.Value[2] as ErlArray;
            for (int i = 0; i < boxArray.Value.Length; i++)
            {
                if (boxArray.Value[i] is ErlArray)
                {
                    ErlArray bArr = boxArray.Value[i] as ErlArray;
                    int index = i + 1;

                    AthenaBoxInfo info = new AthenaBoxInfo();
                    info.Id = bArr.Value[0].getValueString();
                    info.MaxNum = Utils.StrToInt(bArr.Value[1].getValueString());
                    info.Num = Utils.StrToInt(bArr.Value[2].getValueString());
                    info.OpenedNum = info.MaxNum - info.Num;
                    info.Skip = bArr.Value[3].getValueString().Equals("1");
                    GuardAthenaModel.inst.SetBountAthenaBoxInfo(index, info);
                }
            }
            
            GuardAthenaModel.inst.ResetGuardNum = count;
            GuardAthenaModel.inst.GuardAthenaGameOver();
            GuardAthenaModel.inst.RefreshGuardAthenaRoles(null);
        }
        // Runs after either layout, so stage states are refreshed from whatever the model now
        // holds.
        GuardAthenaModel.inst.RefreshAllBountState();
    }

    private void ParseSetSweepState(ErlKVMessage msg)
    {
        // Non-ok replies, array replies and strings other than "ok" all return without firing the
        // stored call.
        if (msg.Cmd != "r_ok")
            return;

        ErlType erlType = msg.getValue("msg");
        if (erlType is ErlString)
        {
            string str = erlType.getValueString();
            if (str.Equals("ok"))
            {
                if (mSetSweepStateCall != null)
                    mSetSweepStateCall();
            }
        }
    }
}
