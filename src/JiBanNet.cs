/*
 * Sends three kinds of chapter and level requests to the server and turns each reply into model
 * updates or a callback. Each Request method stores a type code and its callback in shared fields
 * before calling Access. Read later switches on that code, so a reply is read according to the
 * most recently issued request, and only the latest callback is kept.
 */
using UnityEngine;

public class JiBanNet : GameNetBase {
    CallBack mCallBack;
    CallBack<object> mCallBackObj;
    /// <summary>
    /// 1 means chapter pass list, 2 means level info and 3 means fight data; 0 and 4 make Read do
    /// nothing beyond the base call.
    /// </summary>
    int type = 0;
    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        var data = msg.getValue("msg");
        switch(type)
        {
            case 1:
                if (data is ErlArray)
                {
                    // The chapter pass info is cleared before it is refilled, so chapters missing
                    // from the reply lose their recorded stars.
                    Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().ClearChaperPassInfo();
                    var moduleData = data as ErlArray;
                    foreach (ErlType head in moduleData.Value)
                    {
                        if (head is ErlArray)
                        {
							ErlArray array = head as ErlArray;
							// Each entry is [chapterId, stars]; a reply [[1,3],[2,1]] records
							// chapter "1" with 3 stars and chapter "2" with 1.
							var chapterId = array.Value[0].getValueString();
                            var chapterStar = Utils.StrToInt(array.Value[1].getValueString());
                            Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().AddChapterPassInfo(chapterId, chapterStar);
                        }
                        else
                        {
                            Log.error("the data type is " + head.GetType().ToString() + " is not erlArray");
                        }
                    }
                    if (mCallBack != null)
                        mCallBack();
                }
                else
                {
                    Log.error("the type is " + (data == null ? "null" : data.GetType().ToString()));
                }
                break;
            case 2:
                if (data != null)
                {
                    // A "chapter_error" reply is dropped without calling back; any other value is
                    // passed on in its string form.
                    if (data.getValueString() != "chapter_error")
                    {
                        if (mCallBackObj != null)
                            mCallBackObj(data.getValueString());
                    }
                }
                break;
            case 3:
                if (data != null)
                {
                    // Only array replies reach the callback, which receives the ErlArray as it is
                    // and must unpack it.
                    if (data is ErlArray)
                    {
                        if (mCallBackObj != null)
                            mCallBackObj(data as ErlArray);
                    }
                }
                break;
            case 4:
                break;
        }
    }

    public void RequestJiBanInitInfo(CallBack onGetJiBanChapterInfo)
    {
        var kv = new ErlKVMessage("/sgame/fetter_duplicate/get_fetter_info");
        type = 1;
        mCallBack = onGetJiBanChapterInfo;
        Access(kv);
    }

    public void RequestJiBanChapterLevelInfo(string chapterId, CallBack<object> onGetJiBanLevelInfo)
    {
        var kv = new ErlKVMessage("/sgame/fetter_duplicate/get_fetter_duplicate_info");
        kv.addValue("chapter", new ErlInt(Utils.StrToInt(chapterId)));
        type = 2;
        mCallBackObj = onGetJiBanLevelInfo;
        Access(kv);
    }

    public void RequestJiBanFightData(string chapterId, string levelId, string heroIds, CallBack<object> onGetJiBanFightData)
    {
        var kv = new ErlKVMessage("/sgame/fetter_duplicate/fight");
        kv.addValue("chapter", new ErlInt(Utils.StrToInt(chapterId)));
        kv.addValue("sid", new ErlInt(Utils.StrToInt(levelId)));
        kv.addValue("array", new ErlString(heroIds));
        type = 3;
        mCallBackObj = onGetJiBanFightData;
        Access(kv);
    }
}
