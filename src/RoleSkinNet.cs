/*
 * Builds per-hero skin data from a server array and sends skin unlock and use requests. Both
 * requests share one path and differ only in the type value, 1 or 2.
 */
using UnityEngine;

public class RoleSkinNet : GameNetBase
{
    /// <summary>
    /// 英雄皮肤初始化
    /// </summary>

    public void GetRoleSkin(string roleSid, ErlArray root)
    {
        RoleSkinModel instance = RoleSkinModel.inst;
        RoleSkinData skinData = new RoleSkinData(roleSid);
        // Each entry is [skinSid, flag] and every sid is added. A flag of 1 marks the current
        // skin, with the last flagged entry winning. An empty array still adds a skin record with
        // no skins.
        if (root.Value.Length != 0)
        {
            ErlArray tempArr;
            for (int i = 0; i < root.Value.Length; i++)
            {
                tempArr = root.Value[i] as ErlArray;
                skinData.AddToSkin(tempArr.Value[0].getValueString());
                if (tempArr.Value[1].getValueString().Equals("1"))
                    skinData.currentSkinSid = tempArr.Value[0].getValueString();
            }
        }
        instance.AddToSkins(skinData);
    }


    public void ActiveSkin(string roleSid,string skinSid,CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/hero_skin");
        msg.addValue("type", new ErlInt(1));
        msg.addValue("sid", new ErlInt(roleSid.ToInt()));
        msg.addValue("skin_sid", new ErlInt(skinSid.ToInt()));
        this.Access(msg, (kvl) => ActiveSucessCallBack(kvl, callBack));
    }


    private void ActiveSucessCallBack(ErlKVMessage msg,CallBack callBack)
    {
        // The callback runs only for an r_ok reply whose msg is ok; every other reply is dropped
        // silently.
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType result = msg.getValue("msg");
            if (result.getValueString().Equals("ok"))
            {
                if (callBack != null)
                    callBack();
            }
        }
    }

    public void UseSkin(string roleSid,string skinSid,CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/hero/hero_skin");
        msg.addValue("type", new ErlInt(2));
        msg.addValue("sid", new ErlInt(roleSid.ToInt()));
        msg.addValue("skin_sid", new ErlInt(skinSid.ToInt()));
        this.Access(msg, (kvl) => UseSkinCallBack(kvl, callBack));
    }

    private void UseSkinCallBack(ErlKVMessage msg,CallBack callBack)
    {
        // Same rule as ActiveSucessCallBack: the callback runs only on r_ok with msg ok.
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType result = msg.getValue("msg");
            if (result.getValueString().Equals("ok"))
            {
                if (callBack != null)
                    callBack();
            }
        }
    }
}
