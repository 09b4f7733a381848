/*
 * Drives the mail requests through one shared reply handler. Each list, take or read request sets
 * msgType and mCallBack, and the overridden Read uses msgType to pick how the reply is parsed.
 * Type 0 rebuilds EmailModel's mail list, type 1 handles an attachment take, and type 2 fills one
 * mail's body and attachments. Both fields hold only the latest request, so a reply is handled
 * with whatever type and callback were set last. OnReciveNewEamil registers a push listener that
 * reloads the list, and OneEmailNetGetAward passes its own callback to Access.
 */
using UnityEngine;
using Lorbebex;
using System.Collections.Generic;

/// <summary>
/// 邮件net
/// </summary>
public class EmailNet : GameNetBase {  
    /// <summary>
    /// 0 is list, 1 is take attachment, 2 is read; this selects the branch in Read.
    /// </summary>
    public int msgType;
    private CallBack mCallBack;
    /// <summary>
    /// 获取邮件列表
    /// </summary>
    /// <param name="callBack"></param>
    public void EmailNetInit(CallBack callBack) {

        EmailModel.inst.once = false;
        msgType = 0;
        ErlKVMessage kvm = new ErlKVMessage("/sgame/mail/get_mails");
        Access(kvm);
        mCallBack = callBack;
    }

    /// <summary>
    /// 领取邮件附件
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="call"></param>
    public void EmailNetGetAward(string uid, CallBack call) {
        msgType = 1;
        ErlKVMessage kvm = new ErlKVMessage("/sgame/mail/take");
        kvm.addValue("uid", new ErlString(uid));
        Access(kvm);

        mCallBack = call;
    }

    /// <summary>
    /// 读取邮件信息
    /// </summary>
    /// <param name="uid"></param>
    public void EmailNetReadEmail(string uid, CallBack callBack) {
        msgType = 2;
        ErlKVMessage kvm = new ErlKVMessage("/sgame/mail/read");
        kvm.addValue("uid", new ErlString(uid));
        Access(kvm);

        mCallBack = callBack;
    }

    /// <summary>
    /// Runs the base handling first. An r_err command shows a generic server-error tip and skips
    /// parsing; otherwise work happens only when the message has a key and value and its key
    /// contains msg.
    /// </summary>
    public override void Read(ErlKVMessage msg) {
        base.Read(msg);
        if (msg.Cmd.Equals("r_err")) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
        }
        else if (msg.Key != null && msg.Value != null) {
            if (msg.Key.Contains("msg")) {
                switch (msgType) {
                    case 0:
                        ReadEmailInfo((ErlArray)msg.getValue("msg"));
                        if (mCallBack != null)
                            mCallBack();
                        break;
                    case 1:
                        string success = msg.getValue("msg").getValueString();

                        // not_exsit means the mail has expired, so a tip is shown and EmailRefresh
                        // is raised. not_take and not_mail end silently, and any other reply
                        // counts as success and calls back.
                        if (success == "not_exsit")
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Email_hasOverTime"));
                            GlobalEvent.dispatch(eEventName.EmailRefresh);
                        }
                        else if (success != "not_take" && success != "not_mail")
                            mCallBack();
                        
                        break;
                    case 2:
                        // For reads, the callback is invoked inside getReadEmailState rather than
                        // here.
                        getReadEmailState((ErlArray)msg.getValue("msg"));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 读取邮件状态
    /// </summary>
    void getReadEmailState(ErlArray emailArray) {


        // Slot 0 is a status string. A 1 carries {uid, body, attachments} in slot 1 and a 0
        // carries a failure text; any other status does nothing and does not call back.
        switch (emailArray.Value[0].getValueString())
        {
            //info
            case "1":
                ErlArray arry1 = (ErlArray)emailArray.Value[1];
                string uid = arry1.Value[0].getValueString();
                string emailInfo = arry1.Value[1].getValueString();

                // Assumes the mail is already in emailDic from the last list load, since it is
                // looked up by uid.
                EmailModel.inst.emailDic[uid].emailWord = emailInfo;

                ErlArray arry2 = arry1.Value[2] as ErlArray;

                // When there are no attachments, the mail's readAwards is left as it was.
                if (arry2 == null || arry2.Value.Length == 0)
                {
                    Log.l("邮件无附件");

                }
                else
                {
                    List<AwardData> newAwards = new List<AwardData>();

                    for (int i = 0; i < arry2.Value.Length; i++)
                    {
                        ErlArray itemArry = arry2.Value[i] as ErlArray;
                        newAwards.Add(new AwardData(itemArry));
                    }

                    EmailModel.inst.emailDic[uid].readAwards = newAwards;

                }

                if (mCallBack != null)
                mCallBack();

                Log.l("read email suc.");
                break;
            //get
            case "0":
                string reStr = emailArray.Value[1].getValueString();
                Log.l("read email def.", reStr);
                if (mCallBack != null)
                    mCallBack();
                break;
        }
    }

    /// <summary>
    /// erl=>获取邮件内容
    /// </summary>
    /// <param name="emailArray"></param>
    public void ReadEmailInfo(ErlArray emailArray) {
        // Replaces the whole list: the dictionary is emptied, then each entry is read by fixed
        // slot (0 uid, 1 sender, 2 type, 3 send time, 4 delete time, 5 title, 7 state) and added
        // through AddEmailData.
        if (EmailModel.inst.emailDic.Count > 0) {
            EmailModel.inst.emailDic.Clear();
        }

        for (int i = 0; i < emailArray.Value.Length; i++) {

            ErlList emailData = (ErlList)emailArray.Value[i];

            EmailData emailRecord = new EmailData(emailData.Value[0].getValueString());
            emailRecord.addresser = emailData.Value[1].getValueString();
            emailRecord.emailType = Utils.StrToInt(emailData.Value[2].getValueString());
            emailRecord.sendTime = getTime(emailData.Value[3].getValueString());
            emailRecord.DelTime = Utils.StrToInt(emailData.Value[4].getValueString());
            emailRecord.emailName = emailData.Value[5].getValueString();
            emailRecord.emailState = Utils.StrToInt(emailData.Value[7].getValueString());

            // Only the first attachment in slot 6 is kept, as firstData; an empty attachment array
            // leaves firstData unset.
            ErlArray awardsArray = emailData.Value[6] as ErlArray;
            if (awardsArray.Value.Length != 0) {
                awardsArray = awardsArray.Value[0] as ErlArray;
                emailRecord.firstData = new AwardData(awardsArray);
            }

            EmailModel.inst.AddEmailData(emailRecord);
        }
    }

    /// <summary>
    /// 时间戳转时间
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private string getTime(string time) {
        // Turns a Unix-seconds string into a day-only yyyy-MM-dd label.
        return Utils.UnixTimeToDateTime(Utils.StrToInt(time)).ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// 收发新邮件
    /// </summary>
    public void OnReciveNewEamil() {
        Log.warning("添加邮件监听");
        // A push is acted on only when its msg is ok. The full list is then reloaded, and EmailNew
        // is raised once that load calls back.
        GlobalNet.addEvent("mail", (ErlKVMessage msg, Connect _connect) =>
        {
            string message = msg.getValue("msg").getValueString();
            if (message.Equals("ok"))
            {
                EmailNetInit(() =>
                {  
                    GlobalEvent.dispatch(eEventName.EmailNew);
                });
            }

        }, false);
    }

    public void OneEmailNetGetAward(CallBack<ErlKVMessage> call) {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/mail/take_all");
        Access(kvm, call);
    }
}
