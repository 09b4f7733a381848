/*
 * Sends cloth-trial requests and parses every reply in a single Read override, not in per-request
 * callbacks. Each On method records the in-flight request in m_type and then calls Access. Read
 * switches on that field, so a reply is parsed as whichever request type was started last.
 * GetChallengeInfo and BuyTimes share m_callBack, while Fight uses its own callback, which
 * receives the raw reply. Challenge info is written into the ClothTrialModel.s_instance singleton,
 * and errors are shown through GlobalEvent dispatches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class ClothTrialNet : GameNetBase
{
    /// <summary>
    /// Tags the request whose reply Read should expect; end is not used in this class.
    /// </summary>
    private enum MessageType
    {
        GetChallengeInfo,
        Fight,
        Result,
        BuyTimes,
        end
    }
    /// <summary>
    /// Set before each Access call and read by Read.
    /// </summary>
    private MessageType m_type;

    /// <summary>
    /// Holds the latest no-argument callback from either GetChallengeInfo or BuyTimes; a newer
    /// request replaces it.
    /// </summary>
    private CallBack m_callBack;
    private CallBack<object> m_callBackWithFightData;

    public ClothTrialNet()
        :base()
    {
        // Creates a new ReconnectAutoAccessList for this instance that holds only the fight path.
        ReconnectAutoAccessList = new HashSet<string>();
        ReconnectAutoAccessList.Add("/sgame/cloth_challenge/fight");
    }

    public void OnGetChallengeInfo(CallBack _callBack = null)
    {
        m_type = MessageType.GetChallengeInfo;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cloth_challenge/get_challenge_info");
        Access(msg);
        m_callBack = _callBack;
    }

    /// <summary>
    /// Scene and difficulty are sent as integers; the hero and guard lists go as preformatted
    /// strings under "array" and "altarguardarray".
    /// </summary>
    public void OnFight(int _sid, int _difficulty, string _heroIds, string guardRoles, CallBack<object> _callBack)
    {
        m_type = MessageType.Fight;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cloth_challenge/fight");
        msg.addValue("sceneId", new ErlInt(_sid));
        msg.addValue("difficulty", new ErlInt(_difficulty));
        msg.addValue("array", new ErlString(_heroIds));
        msg.addValue("altarguardarray", new ErlString(guardRoles));
        Access(msg);
        m_callBackWithFightData = _callBack;
    }

    public void OnBuyTimes(CallBack callBack)
    {
        m_type = MessageType.BuyTimes;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cloth_challenge/buy_times");
        Access(msg);
        m_callBack = callBack;
    }

    public override void Read(ErlKVMessage _msg)
    {
        // Base handling runs first, before any type-specific parsing.
        base.Read(_msg);

        switch (m_type)
        {
            case MessageType.GetChallengeInfo:
                ErlArray msgarrayGetChallengeInfo = (ErlArray)_msg.getValue("msg");
                // Reply layout is [used, total, usedBuys, totalBuys, passes]. Remaining counts are
                // totals minus used: a total of 5 with 2 used gives 3 remaining.
                int usedTimes = Utils.StrToInt(msgarrayGetChallengeInfo.Value[0].getValueString());
                ClothTrialModel.s_instance.m_allTrialCount = Utils.StrToInt(msgarrayGetChallengeInfo.Value[1].getValueString());
                ClothTrialModel.s_instance.m_remainTrialCount = ClothTrialModel.s_instance.m_allTrialCount - usedTimes;
                int usedBuyTimes = Utils.StrToInt(msgarrayGetChallengeInfo.Value[2].getValueString());
                ClothTrialModel.s_instance.m_allTrialBuyCount = Utils.StrToInt(msgarrayGetChallengeInfo.Value[3].getValueString());
                ClothTrialModel.s_instance.m_remainTrialBuyCount = ClothTrialModel.s_instance.m_allTrialBuyCount - usedBuyTimes;

                // Rebuilt from scratch on each reply, so chapters the server no longer reports do
                // not linger.
                ClothTrialModel.s_instance.CurrtenPass.Clear();
                ErlArray passArray = (ErlArray)msgarrayGetChallengeInfo.Value[4];
                for (int i = 0; i < passArray.Value.Length; i++)
                {
                    // Each pass entry is [chapterId, difficulty]; null entries are skipped.
                    ErlArray chapterHardValue = (ErlArray)passArray.Value[i];
                    if (chapterHardValue != null)
                    {
                        // A chapter with no existing record key is ignored completely, including
                        // for CurrtenPass.
                        if (ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic.ContainsKey(chapterHardValue.Value[0].getValueString()))
                        {
                            // The record stores difficulty + 1 and never goes down. With a record
                            // of 3, a server value of 2 writes 3 again, while a value of 1 leaves
                            // the record unchanged.
                            if (Utils.StrToInt(chapterHardValue.Value[1].getValueString()) + 1 >= ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic[chapterHardValue.Value[0].getValueString()])
                            {
                                ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic[chapterHardValue.Value[0].getValueString()] = Utils.StrToInt(chapterHardValue.Value[1].getValueString()) + 1;
                            }
                            string currentPass = chapterHardValue.Value[0].getValueString();
                            int passState = Utils.StrToInt(chapterHardValue.Value[1].getValueString());
                            ClothTrialModel.s_instance.CurrtenPass.Add(currentPass, passState);
                        }
                    }
                }

                if (m_callBack != null)
                {
                    m_callBack();
                }
                break;
            case MessageType.Fight:
                ErlType errMsgFight = _msg.getValue("msg");
                // A string reply means the fight was refused. Any other type is fight data and
                // goes to the callback unparsed.
                if (errMsgFight is ErlString)
                {
                    // This refusal shows a brief tip with no message box; any other refusal string
                    // is shown as-is in a box.
                    if (errMsgFight.getValueString() == "condition_limit")
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_700"), Vector3.zero);
                        return;
                    }
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() { btns =  Lang.get("sure") , content = errMsgFight.getValueString() , title = Lang.get("ScriptLang_698") });
                }
                else
                {
                    if (m_callBackWithFightData != null)
                    {
                        m_callBackWithFightData(errMsgFight);
                    }
                }
                break;
            case MessageType.BuyTimes:
                ErlType msgResult = _msg.getValue("msg");
                // The reply is a status string. Codes other than the three handled below give no
                // feedback and run no callback.
                string code = msgResult.getValueString();
                if (code.Equals("ok"))
                {
                    if (m_callBack != null)
                    {
                        m_callBack();
                    }
                }
                else if (code.Equals("rmb_not_enough"))
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrRecharge"),
                        content = Lang.get("storeNotEnoughRMB3"),
                        callback = (type, arg) =>
                        {
                            // Button type 1 is the recharge choice. When recharge is locked, only
                            // a tip is shown and the trial UI stays open.
                            if (type == 1)
                            {
                                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                    return;
                                }
                                // Closes the trial UI and shows the main UI before opening
                                // recharge.
                                GlobalEvent.dispatch(eEventName.ClothTrialClose);
                                GlobalEvent.dispatch(eEventName.MainUIShow);
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }
                        },
                    });
                }
                else if (code.Equals("times_error"))
                {
                    // Shows a fixed localized message with a single confirm button.
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns =  Lang.get("sure"),
                        content = Lang.get("ScriptLang_689"),
                        title = Lang.get("ScriptLang_698")
                    });
                }
                break;
        }
    }
}
