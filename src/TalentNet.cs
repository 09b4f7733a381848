/*
 * Sends hero talent requests (point level-up, skill activation, downgrade) and parses a role's
 * talent data into RoleTalentModel. Level-up and activation keep their callbacks in fields read by
 * their private handlers. Downgrade captures its callback in a lambda, so overlapping downgrades
 * keep their own callbacks. Each handler fires only when the reply is "r_ok" with msg "ok".
 */
using System;
using System.Collections.Generic;

public class TalentNet : GameNetBase
{
    public void TalentPointLevelUp(string roleSid, int layer, string pointSid, CallBack callback)
    {
        this.levelupCall = callback;

        ErlKVMessage msg = new ErlKVMessage("/sgame/hero_talent_port/up_talent");
        msg.addValue("herosid", new ErlInt(Utils.StrToInt(roleSid)));
        msg.addValue("num", new ErlInt(layer));
        msg.addValue("talentsid", new ErlInt(Utils.StrToInt(pointSid)));
        Access(msg, this.TalentPointLevelUpCallBack);
    }

    public void ActiveTalentSkill(string roleSid, int layer, CallBack callback)
    {
        this.activeCallBack = callback;

        ErlKVMessage msg = new ErlKVMessage("/sgame/hero_talent_port/talent_skill_activate");
        msg.addValue("herosid", new ErlInt(Utils.StrToInt(roleSid)));
        msg.addValue("num", new ErlInt(layer));
        Access(msg, this.TalentPointActiveCallBack);
    }

    public void ReadRoleTalent(string roleSid, ErlArray root)
    {
        int layerCount = 0;
        int number = 0;
        string name = "";
        ErlList array;
        List<TalentTierData> arr = new List<TalentTierData>();
        // root holds the layer count, the current layer's flag, a list of point sid and value
        // pairs, and an array of tier sid and flag pairs.
        layerCount = root.Value[0].getValueString().ToInt();
        for (int i = 0; i < layerCount; i++)
        {
            name = (i + 1).ToString();
            // Only the final iteration does any work, so the tiers are built once when layerCount
            // is at least 1. A count of 0 or less hands the model an empty list.
            if (i == (layerCount - 1))
            {
                number = root.Value[1].getValueString().toInt();
                // The current tier is named after layerCount; for example, 3 gives "3", and a flag
                // of 1 gives true.
                TalentTierData ttd = new TalentTierData(name, roleSid, (number == 1));
                array = root.Value[2] as ErlList;
                for (int j = 0; j < array.Value.Length; j++)
                {
                    ErlArray ir = array.Value[j] as ErlArray;
                    name = ir.Value[0].getValueString();
                    number = ir.Value[1].getValueString().toInt();
                    ttd.SetTalentPoint(name, number);
                }

                ErlArray flag = root.Value[3] as ErlArray;
                for (int j = 0; j < flag.Value.Length; j++)
                {
                    ErlArray j1 = flag.Value[j] as ErlArray;
                    string k1 = j1.Value[0].getValueString();
                    number = j1.Value[1].getValueString().toInt();
                    // The other tiers from root[3] use a different constructor that takes the flag
                    // first.
                    TalentTierData source = new TalentTierData((number == 1), k1, roleSid);
                    arr.Add(source);
                }
                arr.Add(ttd);


            }
        }
        // Sorting by numeric sid places "10" after "9" rather than after "1".
        arr.Sort(delegate(TalentTierData x, TalentTierData y)
            {
                return x.sid.ToInt().CompareTo(y.sid.ToInt());
            });
        RoleTalentModel.inst.AddTalentTierWithNet(roleSid, arr);
    }

    private void TalentPointLevelUpCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // A non-string msg, and any string other than "ok", leaves the callback uncalled.
            if ((msg.getValue("msg") is ErlString))
            {
                ErlString content = msg.getValue("msg") as ErlString;

                if (content.Value.Equals("ok"))
                {
                    if (this.levelupCall != null)
                        this.levelupCall();
                }

            }
        }
    }

    private void TalentPointActiveCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        { 
            if ((msg.getValue("msg") is ErlString))
            {
                ErlString content = msg.getValue("msg") as ErlString;

                if (content.Value.Equals("ok"))
                {
                    if (this.activeCallBack != null)
                        this.activeCallBack();
                }
            }
        }
    }


    public void TalentDowngradeLevel(string roleSid, string pointSid, int layer, int count, CallBack callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero_talent_port/down_talent");
        msg.addValue("herosid", new ErlInt(Utils.StrToInt(roleSid)));
        msg.addValue("num", new ErlInt(layer));
        msg.addValue("times", new ErlInt(count));
        msg.addValue("talentsid", new ErlInt(Utils.StrToInt(pointSid)));

        this.Access(msg, kvl => DowngradeLevelCallBack(kvl, callback));
    }

    private void DowngradeLevelCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType content = msg.getValue("msg");

            // getValueString is compared here, so the check does not depend on msg being an
            // ErlString.
            if (content.getValueString().Equals("ok"))
            {
                if (callBack != null) callBack();
            }
        }

    }


    private CallBack levelupCall;

    private CallBack activeCallBack;
}
