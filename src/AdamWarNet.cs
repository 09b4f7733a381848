/*
 * Sends a hero upgrade request for a role and item, and runs the stored callback only when the
 * server answers "r_ok". ReadAdamWarInfo is a separate parser. It takes an array of [roleSid, list
 * of pairs] entries and rebuilds each known role's adamWarList from the pairs. It then asks the
 * hero model to recompute that role's properties. Roles that the bag model cannot find are
 * skipped.
 */
using UnityEngine;

public class AdamWarNet : GameNetBase {
    private CallBack mCallBack;

    public void LevelUp(string roleSid, string itemSid, CallBack call)
    {
        mCallBack = call;

        ErlKVMessage kv = new ErlKVMessage("/sgame/hero/adam_war");
        kv.addValue("sid", new ErlInt(Utils.StrToInt(roleSid)));
        kv.addValue("adam_id", new ErlInt(Utils.StrToInt(itemSid)));

        Access(kv, LeveUpCallBack);
    }

    private void LeveUpCallBack(ErlKVMessage _msg)
    {
        // Any reply other than "r_ok" does not run the callback and leaves it stored.
        if (_msg.Cmd.Equals("r_ok"))
        {
            OnceRunCallBack();
        }
    }

    //-----------------------------数据处理--------------------------------

    //读取信息
    public void ReadAdamWarInfo(ErlArray root)
    {
        string roleSid;
        RoleData data;
        ErlArray infoArr;
        ErlArray giftArr;
        AdamWarData adamInfo;

        for (int a = 0; a < root.Value.Length; a++)
        {
            infoArr = root.Value[a] as ErlArray;
            roleSid = infoArr.Value[0].getValueString();
            data = BagModel.inst.GetRoleDataBySid(roleSid);
            if (data != null)
            {
                if (data.adamWarList == null) data.adamWarList = new System.Collections.Generic.List<AdamWarData>();
                else data.adamWarList.Clear();

                // infoArr is reused here. From now on it holds the role's list of pairs, not the
                // outer entry.
                infoArr = infoArr.Value[1] as ErlArray;
                for (int i = 0; i < infoArr.Value.Length; i++)
                {
                    giftArr = infoArr.Value[i] as ErlArray;
                    // Each pair's two elements are read as text and converted to ints.
                    adamInfo = new AdamWarData(Utils.StrToInt(giftArr.Value[0].getValueString()), Utils.StrToInt(giftArr.Value[1].getValueString()));
                    data.adamWarList.Add(adamInfo);
                }

                // 更新属性
                HeroRoleModel.inst.UpdateAdamWarProp(data);
            }
        }
    }

    //只调用一次的callback(实物升级指引需要)
    private void OnceRunCallBack()
    {
        // The callback is cleared before it runs, so a repeated r_ok reply cannot fire it twice.
        if (mCallBack != null)
        {
            CallBack cb = mCallBack;
            mCallBack = null;
            cb();
        }
    }
}
