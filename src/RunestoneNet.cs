/*
 * Sends a lucky-draw request and turns the reply into two award lists for the caller.
 */
using System.Collections.Generic;

public class RunestoneNet : GameNetBase
{
    public void SummonAward(int id, int countType, CallBack<List<AwardData>, List<AwardData>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/lucky_draw/execute");
        kvmsg.addValue("id", new ErlInt(id));
        kvmsg.addValue("choose", new ErlInt(countType));
        // The callback only runs when the reply is r_ok and carries an array. For the overflow
        // message, only a small tip is shown and call is never invoked.
        Access(kvmsg, delegate(ErlKVMessage kvmsg1)
        {
            if (kvmsg1.Cmd == "r_ok")
            {
                ErlType erltype = kvmsg1.getValue("msg");
                if (erltype.getValueString() == "rune_stone_num_max")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Combined_Summon_Overflowed"));
                }
                else if (erltype is ErlArray)
                {
                    List<AwardData> normalList = new List<AwardData>();
                    List<AwardData> goodList = new List<AwardData>();
                    ErlArray array = erltype as ErlArray;
                    // Element 0 of the reply array holds the normal awards, and element 1 holds
                    // the good awards. Each entry is an array that AddAwardData parses.
                    ErlArray normlArray = (array.Value[0] as ErlArray);
                    for (int i = 0; i < normlArray.Value.Length; i++)
                    {
                        ErlArray data = (normlArray.Value[i] as ErlArray);
                        AwardData ad = new AwardData(data);
                        normalList.Add(ad);
                    }

                    ErlArray goodArray = (array.Value[1] as ErlArray);
                    for (int i = 0; i < goodArray.Value.Length; i++)
                    {
						AwardData ad = new AwardData(goodArray.Value[i] as ErlArray);
                        goodList.Add(ad);
                    }
                    
                    if (call != null)
                    {
                        call(normalList,goodList);
                    }
                }
            }
        });

    }
}
