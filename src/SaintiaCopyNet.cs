/*
 * Moves server data into SaintiaCopyModel. ReadInfo parses the activity payload into the level
 * records, then rebuilds the copy summaries. OnFight sends a fight request and routes the reply
 * through ParseOnFight, which passes an array result to the caller's callback or shows a tip for a
 * string result.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaintiaCopyNet : GameNetBase
{
    /// <summary>
    /// Set when this object is constructed, so it refers to the model instance that existed then.
    /// </summary>
    private SaintiaCopyModel model = SaintiaCopyModel.Inst;

    /// <summary>
    /// Only one callback is held at a time; each OnFight reply sets its own caller here before
    /// parsing.
    /// </summary>
    private CallBack<ErlArray> callBack;

    /// <summary>
    /// Reads activityArr.Value[1] as [background path, title path, copy entries, icon flag]. Each
    /// copy entry gives id at 0, count at 1 and level rewards at 3; each reward entry gives
    /// levelid, consume index, fristAward list, outAward list and played flag.
    /// </summary>
    public void ReadInfo(ErlArray activityArr, ActivityData actData)
    {
        if (activityArr == null) return;
        if (actData == null) return;

        model.ActData = actData;
        model.EndTime = model.ActData.startTime + model.ActData.operationTime;

        ErlArray msg = (ErlArray)activityArr.Value[1];

        model.BGPatch = msg.Value[0].getValueString();
        model.TitlePatch = msg.Value[1].getValueString();

        ErlArray arr = (ErlArray)msg.Value[2];

        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray item = (ErlArray)arr.Value[i];
            
            // Every level record of the matching copy takes the copy's count, so all levels of one
            // copy share it.
            for (int j = 0; j < model.SaintiaCopyDatalevelList.Count; j++)
            {
                if (item.Value[0].getValueString() == model.SaintiaCopyDatalevelList[j].id)
                {
                    model.SaintiaCopyDatalevelList[j].count = item.Value[1].getValueString().ToInt();

                    ErlArray rewardArr = (ErlArray)item.Value[3];

                    for (int k = 0; k < rewardArr.Value.Length; k++)
                    {
                        ErlArray tempItem = (ErlArray)rewardArr.Value[k];
                        // Only the reward entry whose levelid equals this record's levelid is
                        // applied to it.
                        if (model.SaintiaCopyDatalevelList[j].levelid == tempItem.Value[0].getValueString())
                        {
                            // Writes into the config object held by the record, which is the
                            // object returned from Config.getConfig.
                            model.SaintiaCopyDatalevelList[j].config.levelConsumeIndex = tempItem.Value[1].getValueString();
                            ErlArray fristArr = (ErlArray)tempItem.Value[2];

                            List<AwardData> fristAward = new List<AwardData>();

                            for (int n = 0; n < fristArr.Value.Length; n++)
                            {
                                AwardData data = new AwardData((ErlArray)fristArr.Value[n]);
                                fristAward.Add(data);
                            }

                            model.SaintiaCopyDatalevelList[j].fristAward = fristAward;

                            ErlArray outArr = (ErlArray)tempItem.Value[3];

                            List<AwardData> outAward = new List<AwardData>();

                            for (int m = 0; m < outArr.Value.Length; m++)
                            {
                                AwardData data = new AwardData((ErlArray)outArr.Value[m]);
                                outAward.Add(data);
                            }
                            model.SaintiaCopyDatalevelList[j].outAward = outAward;

                            model.SaintiaCopyDatalevelList[j].isPlayer = tempItem.Value[4].getValueString();
                            if (model.SaintiaCopyDatalevelList[j].levelid == "0")
                            {
                                ErlArray num = (ErlArray)item.Value[2];
                            }
                        }

                    }
                }
            }
        }

        // Summaries are rebuilt only after all level records are updated, so they pick up the new
        // counts.
        model.showIcon = msg.Value[3].getValueString().ToInt();
        model.getCopyData();
    }

    /// <summary>
    /// Sends activity id, copy sid, level and array string; call runs only if the reply's msg is an
    /// array.
    /// </summary>
    public void OnFight(int activeid, int sid, int lv, string array, CallBack<ErlArray> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_fb_fight");
        kv.addValue("active_sid", new ErlInt(activeid));
        kv.addValue("sid", new ErlInt(sid));
        kv.addValue("lv", new ErlInt(lv));

        kv.addValue("array", new ErlString(array));

        // The callback is stored just before parsing so ParseOnFight can reach it.
        Access(kv, (reply) => { callBack = call; ParseOnFight(reply); });
    }

    /// <summary>
    /// An ErlArray msg goes to the stored callback; an ErlString msg is looked up in Lang and shown
    /// as a small tip; any other value is ignored.
    /// </summary>
    public void ParseOnFight(ErlKVMessage value)
    {
        if (value.getValue("msg") is ErlArray)
        {
            callBack.Invoke((ErlArray)value.getValue("msg"));
        }
        else if (value.getValue("msg") is ErlString)
        {
            ErlType t = value.getValue("msg");
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get(t.getValueString()));
        }

        // This is cleared after every reply; the next reply sets its own caller before parsing.
        callBack = null;
    }
}
