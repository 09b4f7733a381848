/*
 * Fetches the sacrifice state and writes it into FeteGodModel. RequestFeteGodInfo keeps the
 * callback and sends the request. When the reply is an array, Read hands it to ParseFeteGodData,
 * which walks each temple entry through ParseTempleData and then has the model refresh its prop
 * info. Only after that does Read run the callback. Values are written into temple and statue
 * objects the model already holds, and ids the model does not know are logged and skipped rather
 * than created.
 */
using UnityEngine;


public class FeteGodNet : GameNetBase
{
    private CallBack mCallBack;

    public void RequestFeteGodInfo(CallBack call)
    {
        mCallBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/sacrifice/get_sacrifice_info");
        this.Access(msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        ErlType msgType = msg.getValue("msg");
        if (msgType is ErlArray)
        {
            ParseFeteGodData(msgType as ErlArray);
            if (mCallBack != null) mCallBack();
        }
    }

    public void ParseFeteGodData(ErlArray data)
    {
        if (data != null && data.Value.Length > 0)
        {
            for (int i = 0; i < data.Value.Length; i++)
            {
                ParseTempleData(data.Value[i] as ErlArray);
            }
        }

        // Runs even when the array is null or empty, so the model's prop info is refreshed after
        // every parse.
        FeteGodModel.inst.UpdatePropInfo();
    }

    public void ParseTempleData(ErlArray data)
    {
        if (data != null && data.Value.Length > 0)
        {
            string templeId = data.Value[0].getValueString();
            FeteTempleData templeData = FeteGodModel.inst.GetTempleData(templeId);
            // The expected layout is [templeId, [statue, ...]]. An unknown temple id ends parsing
            // of this temple only, and ParseFeteGodData moves on to the next one.
            if (templeData == null)
            {
                Log.error("前端没有后端发的这个圣殿Id");
                return;
            }

            ErlArray statuesArr = data.Value[1] as ErlArray;
            if (statuesArr != null)
            {
                for (int i = 0; i < statuesArr.Value.Length; i++)
                {
                    ErlArray statueArr = statuesArr.Value[i] as ErlArray;
                    if (statueArr != null && statueArr.Value.Length > 0)
                    {
                        string statueId = statueArr.Value[0].getValueString();
                        FeteStatueData statueData = templeData.GetStatueData(statueId);
                        if (statueData == null)
                        {
                            Log.error("前端中圣殿" + templeId + "中不存在雕像" + statueId);
                            continue;
                        }

                        // Each statue entry is [statueId, [part, ...], optional [pendant, ...]],
                        // and each part or pendant is [id, count].
                        ErlArray partsArr = statueArr.Value[1] as ErlArray;
                        if (partsArr != null && partsArr.Value.Length > 0)
                        {
                            for (int j = 0; j < partsArr.Value.Length; j++)
                            {
                                ErlArray partArr = partsArr.Value[j] as ErlArray;
                                if (partArr != null && partArr.Value.Length > 0)
                                {
                                    string partid = partArr.Value[0].getValueString();
                                    // The count string goes through Utils.StrToInt before it is
                                    // stored with SetPartData.
                                    int itemCount = Utils.StrToInt(partArr.Value[1].getValueString());
                                    statueData.SetPartData(partid, itemCount, true);
                                }
                            }
                        }

                        // The pendant list is optional. A statue entry with only two elements
                        // updates its parts and leaves its pendants untouched.
                        if (statueArr.Value.Length > 2)
                        {
                            ErlArray pendantsArr = statueArr.Value[2] as ErlArray;
                            if (pendantsArr != null && pendantsArr.Value.Length > 0)
                            {
                                for (int j = 0; j < pendantsArr.Value.Length; j++)
                                {
                                    ErlArray pendantArr = pendantsArr.Value[j] as ErlArray;
                                    if (pendantArr != null && pendantArr.Value.Length > 0)
                                    {
                                        string pendantid = pendantArr.Value[0].getValueString();
                                        int pendantCount = Utils.StrToInt(pendantArr.Value[1].getValueString());
                                        statueData.SetPendantData(pendantid, pendantCount, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
