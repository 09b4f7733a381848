/*
 * Requests the activity instance list and starts fights, and Read turns each reply into
 * ActDuplicateModel data. Both requests call Access without a handler and record the pending
 * request in myType, so Read picks its branch from the most recent request after base.Read; both
 * also share one callback field. The list reply pairs an entry image with a list of activity
 * tuples. Each tuple is read by fixed position into an ActDuplicateData that holds names, counts,
 * opening times, time cycles and per-difficulty progress. The fight reply is either an error
 * string, shown as a tip, or data passed to the callback.
 */
using System;
using UnityEngine;

public class ActDuplicateNet : GameNetBase
{
    private CallBack<object> callback;

    /// <summary>
    /// Tags the request that awaits a reply; Read switches on it.
    /// </summary>
    private enum MyType
    {
        getAllInfo,
        fight,
    }

    private MyType myType;

    public void GetAllInfo(CallBack<object> _call = null)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/fb_active/all");
        callback = _call;
        myType = MyType.getAllInfo;
        Access(kv);
    }

    public void Fight(string chooseRole, string actId, int diff, CallBack<object> _call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/fb_active/fight");
        kv.addValue("array", new ErlString(chooseRole));
        kv.addValue("sid", new ErlInt(Utils.StrToInt(actId)));
        kv.addValue("lv", new ErlInt(diff));
        callback = _call;
        myType = MyType.fight;
        Access(kv);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);

        ErlType ret = msg.getValue("msg");
        switch (myType)
        {
            case MyType.getAllInfo:
                {
                    // Stays false when element 1 is not a list, so the callback then reports
                    // failure and the model keeps its earlier activities.
                    bool getInfoSuccess = false;
                    ErlArray arr = ret as ErlArray;
                    
                    // The entry image is stored even when the activity list is missing.
                    ActDuplicateModel.inst.entryImg = arr.Value[0].getValueString();                     
                    
                    if (arr.Value[1] as ErlList != null)
                    {
                        ActDuplicateModel.inst.Clear();
                        ErlList lst = arr.Value[1] as ErlList;
                        for (int i = 0; i < lst.Value.Length; i++)
                        {
                            ErlArray e = lst.Value[i] as ErlArray;
                            // The constructor takes element 6. Elements 0 to 5 and 7 fill fields,
                            // element 8 holds key options, 9 holds timing and 10 holds progress.
                            var actDupData =new ActDuplicateData(e.Value[6].getValueString());
                            

                            actDupData.sid = e.Value[0].getValueString();
                            actDupData.name = e.Value[1].getValueString();
                            actDupData.bigDescribe = e.Value[2].getValueString();
                            actDupData.smallDescribe = e.Value[3].getValueString();
                            actDupData.state = e.Value[4].getValueString();
                            actDupData.showRoleId = e.Value[5].getValueString();
                            actDupData.RefreshDiffInfo();
                            actDupData.awardLibId = e.Value[7].getValueString();
                            
                            //是否消耗活动次数显示
                            ErlList erlKeyList = e.Value[8] as ErlList;
                            if (erlKeyList != null)
                            {
                                for (int j = 0; j < erlKeyList.Value.Length; j++)
                                {
                                    ErlArray k = erlKeyList.Value[j] as ErlArray;
                                    // maxCount is set only by an option of the form ["times",
                                    // "own", n]; other options leave it unchanged.
                                    if (k.Value[0].getValueString().Equals("times"))
                                    {
                                        
                                        if (k.Value[1].getValueString().Equals("own"))
                                            actDupData.maxCount = Utils.StrToInt(k.Value[2].getValueString());
                                    }
                                }
                            }
                            
                            //活动时间相关数据
                            var timeArr = e.Value[9] as ErlArray;
                            
                            //是否绝对时间
                            actDupData.isAbsoluteTime = timeArr.Value[0].getValueString().Equals("1");

                            //活动提前多久显示
                            actDupData.advanceTime = Utils.StrToInt(timeArr.Value[1].getValueString());

                            //开启时间相关
                            if (actDupData.isAbsoluteTime)
                            {
                                // Absolute timing is a [begin, end] pair of numbers.
                                var absolueArr = timeArr.Value[2] as ErlArray;
                                
                                actDupData.beginAbsoluteTime = Utils.StrToInt(absolueArr.Value[0].getValueString());
                                actDupData.endAbsoluteTime = Utils.StrToInt(absolueArr.Value[1].getValueString());
                            }
                            else
                            {
                                var absolueArr = timeArr.Value[2] as ErlArray;
                                actDupData.openDayArr = new int[absolueArr.Value.Length];
                                
                                for (int j = 0; j < absolueArr.Value.Length; j++)
                                {
                                    // Day numbers are kept as given except 7, which is stored as
                                    // 0, so the stored values run 0 to 6.
                                    actDupData.openDayArr[j] = Utils.StrToInt(absolueArr.Value[j].getValueString());
                                    if (actDupData.openDayArr[j] == 7)
                                        actDupData.openDayArr[j] = 0;
                                }
                            }
                            //开启内时间周期数据

                            var cycleArr = timeArr.Value[3] as ErlList;
                            // One two-element row per cycle entry, so [[10,12],[18,20]] yields two
                            // rows.
                            actDupData.timeCycle = new int[cycleArr.Value.Length][];
                            
                            for (int j = 0; j < cycleArr.Value.Length; j++)
                            {
                                var cur1 = cycleArr.Value[j] as ErlArray;
                                actDupData.timeCycle[j] = new int[2];
                                actDupData.timeCycle[j][0] = Utils.StrToInt(cur1.Value[0].getValueString());                                
                                actDupData.timeCycle[j][1] = Utils.StrToInt(cur1.Value[1].getValueString());
                            }
                            actDupData.showTimeLimit = timeArr.Value[4].getValueString().ToLong();  

                            //活动状态数据

                            var activeDataArr = e.Value[10] as ErlArray;
                            // Counts are read only when element 0 is a list. Each [difficulty,
                            // count] pair writes the dictionary through its indexer, so a repeated
                            // difficulty keeps the last count.
                            if (activeDataArr.Value[0] is ErlList)
                            {
                                var erlList = activeDataArr.Value[0] as ErlList;

                                for (int j = 0; j < erlList.Value.Length; j++)
                                {
                                    var erlArr = erlList.Value[j] as ErlArray;
                                    int diffIndex = erlArr.Value[0].getValueString().ToInt();
                                    int diffCount = erlArr.Value[1].getValueString().ToInt();

                                    actDupData.completeCountDic[diffIndex] = diffCount;                                   
                                }
                            }
                            
                            var unlockArr = activeDataArr.Value[1] as ErlArray;

                            for (int j = 0; j < unlockArr.Value.Length; j++)
                            {
                                // Every listed difficulty is appended, including duplicates.
                                actDupData.completeDiffList.Add(unlockArr.Value[j].getValueString().ToInt());
                            }                                                            

                            ActDuplicateModel.inst.AddAct(actDupData);
                        }
                        getInfoSuccess = true;
                    }
                    // The callback receives a boxed bool here, while the fight branch passes an
                    // ErlArray.
                    if (callback != null) callback(getInfoSuccess);
                } break;
            case MyType.fight:
                {
                    string str = ret.getValueString();
                    // The three error strings each show a tip and skip the callback. Any other
                    // reply reaches the callback as ErlArray, which is null when the reply is not
                    // an array.
                    if (str.Equals("not_open"))
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notOpen"));
                    else
                    if (str.Equals("hero_limit"))
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "hero_limit");
                    else
                    if (str.Equals("times_limit"))
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughChallengeCount"));
                    else
                    if (callback != null) callback(ret as ErlArray);
                } break;
        }
    }
}
