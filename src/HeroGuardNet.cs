/*
 * Sends hero guard requests (add experience, stage up, equip an artifice) and parses per-hero
 * guard skill state into HeroGuardModel.Inst. Each request's reply goes to a Parse method that
 * calls back only when msg is the string "ok"; any other reply is dropped with no callback.
 * ParseInitData works on its own: it takes a sid and its server array and creates or updates that
 * skill's entry.
 */
using System;
using System.Collections.Generic;

public class HeroGuardNet : GameNetBase
{
    /// <summary>
    /// 法阵升阶/加经验
    /// </summary>
    /// <param name="heroId">要升阶/加经验的英雄ID</param>
    /// <param name="award">如果是加经验，那么传加经验的圣器；如果是升阶，传Null</param>
    /// <param name="call"></param>
    public void AddExp(int heroId, List<AwardData> award, CallBack call)
    {
        ErlKVMessage kv = new ErlKVMessage(NetCmd.HEROGUARD_ADDEXP);
        kv.addValue("heroid", new ErlInt(heroId));
        // Items are joined as sid,count pairs separated by commas, with no trailing comma, so
        // (101, 5) and (102, 3) give "101,5,102,3". A null or empty list sends an empty string.
        string str = "";
        for(int i = 0; award != null && i < award.Count; i++)
        {
            if(i == award.Count - 1)
                str += award[i].mItemData.sid + "," + award[i].mCount;
            else
                str += award[i].mItemData.sid + "," + award[i].mCount + ",";
        }
        kv.addValue("goods", new ErlString(str));
        Access(kv, (ErlKVMessage gmsg) => ParseAddExp(gmsg, call));
    }

    /// <summary>
    /// 法阵升阶
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="call"></param>
    public void StageUp(int heroId, CallBack call)
    {
        ErlKVMessage kv = new ErlKVMessage(NetCmd.HEROGUARD_UP_STAGE);
        kv.addValue("heroid", new ErlInt(heroId));
        Access(kv, (ErlKVMessage gmsg) => ParseStageUp(gmsg, call));
    }

    /// <summary>
    /// 装备符咒
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="index">从左到右第几个格子，范围:1-3</param>
    /// <param name="artificeId"></param>
    /// <param name="call"></param>
    public void EquipArtifice(int heroId, int index, int artificeId, CallBack call)
    {
        ErlKVMessage kv = new ErlKVMessage(NetCmd.HEROGUARD_EQUIP_ARTIFICE);
        kv.addValue("heroid", new ErlInt(heroId));
        kv.addValue("index", new ErlInt(index));
        kv.addValue("goodsid", new ErlInt(artificeId));
        Access(kv, (ErlKVMessage gmsg) => ParseEquipArtifice(gmsg, call));
    }

    private void ParseAddExp(ErlKVMessage msg, CallBack call)
    {
        var resp = msg.getValue("msg");
        if(resp is ErlString)
        {
            if(resp.getValueString().Equals("ok"))
            {
                if(call != null)
                    call();
            }
        }
    }

    private void ParseStageUp(ErlKVMessage msg, CallBack call)
    {
        var resp = msg.getValue("msg");
        if(resp is ErlString)
        {
            if(resp.getValueString().Equals("ok"))
            {
                if(call != null)
                    call();
            }
        }
    }

    private void ParseEquipArtifice(ErlKVMessage msg, CallBack call)
    {
        var resp = msg.getValue("msg");
        if(resp is ErlString)
        {
            if(resp.getValueString().Equals("ok"))
            {
                if(call != null)
                    call();
            }
        }
    }

    public void ParseInitData(string sid, ErlArray arr)
    {
        // Empty data, or a sid with no HeroGuardSkillConfig, leaves the model unchanged.
        if(arr.Value.Length == 0) return;
        if(!GameConfig.contains<HeroGuardSkillConfig>(sid)) return;
        int i = 0;

        HeroGuardSkillData skData;
        if(HeroGuardModel.Inst.HeroGuardSkillDic.ContainsKey(sid))
            skData = HeroGuardModel.Inst.HeroGuardSkillDic[sid];
        else
        {
            skData = new HeroGuardSkillData();
            HeroGuardModel.Inst.HeroGuardSkillDic[sid] = skData;
        }

        // The array layout is [exp, stage, artifices], and a stage above 0 marks the skill as
        // active.
        skData.exp = arr.Value[i++].getValueString().ToInt();
        skData.stage = arr.Value[i++].getValueString().ToInt();
        skData.isActived = skData.stage > 0;
        var artifices = arr.Value[i++] as ErlArray;
        // The artifice slots are rebuilt from the reply, keyed by slot number, with the item id
        // string as the value.
        skData.artifice.Clear();
        for(int j = 0; j < artifices.Value.Length; j++)
        {
            var artifice = artifices.Value[j] as ErlArray;
            skData.artifice.Add(artifice.Value[0].getValueString().ToInt(), artifice.Value[1].getValueString());
        }

        HeroGuardSkillConfig tbSkData = GameConfig.get<HeroGuardSkillConfig>(sid);      
        // The entry is already stored at this point, so without a config row its exp, stage and
        // artifices are updated but lv is not.
        if(tbSkData == null) return;

        var max = tbSkData.StageToLv[skData.stage];
        var lv = HeroGuardModel.Inst.GetLvByExp(skData.exp);
        // The level is the experience level capped by the stage's maximum; for example, an
        // experience level of 12 with a stage cap of 10 gives 10.
        skData.lv = lv <= max ? lv : max;
    }
}
