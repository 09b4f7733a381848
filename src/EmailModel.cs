/*
 * Keeps the player's mails keyed by emailId, reached through the static inst, with emailState 0
 * for new, 1 for opened and 2 for collected. The mail view calls Sort and then GetCheckEmail to
 * prune and list what to show. ReadEmail and GetEmail advance a mail's state and set CurrentEmail,
 * while GetIconShowTips and the two Have checks drive the badge and the one-tap collect button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EmailModel : BaseModel,IIconTips {
    public enum EamilReadFlag { NotRead = 0, NotGet = 1, HadRead = 2 }

    public static EmailModel inst{
		get{
			return Facade.getModuleModel<EmailControler, EmailModel>();
		}
	}
    public int redIndex;

    public bool once = true;

    public Dictionary<string, EmailData> emailDic;
    public EmailData CurrentEmail;

    public EmailModel()
    {
        emailDic = new Dictionary<string, EmailData>();
    }

    public void AddEmailData(EmailData emailData)
    {
        if (emailDic == null)
        {
            Log.error("emailDic is null!");
            emailDic = new Dictionary<string, EmailData>();
        }
        // A repeated emailId is ignored, so the first data added for it stays.
        if (!emailDic.ContainsKey(emailData.emailId))
        {
            emailDic.Add(emailData.emailId, emailData);
        }
    }

    public void ReadEmail(string id)
    {
        // Only state 0 moves to 1, so opening a collected mail leaves it at 2.
        if (emailDic.ContainsKey(id)&&emailDic[id].emailState==0)
        {
            emailDic[id].emailState = 1;
        }
        // An id not in the dictionary makes the indexer throw KeyNotFoundException.
        CurrentEmail = emailDic[id];
    }

    public EmailData GetEmail(string id)
    {
        if (emailDic.ContainsKey(id))
        {
            emailDic[id].emailState = 2;
        }
        CurrentEmail = emailDic[id];
        return emailDic[id];
    }

    public EmailData[] GetCheckEmail(bool checkOld = true)
    {
        // An empty store gives null, not an empty array.
        if (emailDic.Count <= 0) 
            return null;
        // Values are copied first because removing entries while enumerating the dictionary would
        // throw.
        EmailData[] datas = new EmailData[emailDic.Count];
        emailDic.Values.CopyTo(datas, 0);
        for (int i = 0; i < datas.Length; i++)
        {
            // Mails with DelTime 0 or less are dropped whatever their type or state.
            if (datas[i].DelTime <= 0)
            {
                emailDic.Remove(datas[i].emailId);
            }
            else if (datas[i].emailType == 1&&checkOld)
            {
                // With checkOld, type 1 mails are dropped once collected, or once opened if they
                // carry no firstData.
                if (datas[i].emailState==2)
                {
                    emailDic.Remove(datas[i].emailId);
                }
                else if (datas[i].emailState == 1 && datas[i].firstData == null)
                {
                    emailDic.Remove(datas[i].emailId);
                }
            }
        }
        // The returned array is rebuilt from what remains; e.g. three mails with one at DelTime 0
        // return two.
        datas = new EmailData[emailDic.Count];
        emailDic.Values.CopyTo(datas, 0);
        return datas;
    }

    public int GetIconShowTips(params object[] args)
    {
        int num = 0;
        // While once is true the stored redIndex is returned without scanning; otherwise the
        // result is 1 at the first new mail, or opened mail with readAwards or firstData, else 0.
        if (once)
        {
            return redIndex;
        }
        EmailData[] emailDatas = new EmailData[emailDic.Count];
        emailDic.Values.CopyTo(emailDatas, 0);
        for (int i = 0; i < emailDatas.Length; i++)
        {
            if ((emailDatas[i].emailState == 0) ||
                (emailDatas[i].emailState == 1 && emailDatas[i].readAwards != null && emailDatas[i].readAwards.Count > 0) ||
                (emailDatas[i].emailState == 1 && emailDatas[i].firstData != null))
            {
                num++;
                return num;
            }
        }
        return num;
    }

    public void Sort()
    {
        // Rebuilds the dictionary by inserting mails in ascending emailState, new ones first;
        // OrderBy is stable, so equal states keep their previous order.
        emailDic=emailDic.OrderBy(o => o.Value.emailState).ToDictionary(r=>r.Key,r=>r.Value);
    }

    public bool IsVisible()
    {
        return true;
    }

    public bool HaveAwardsToOneGet()
    {
        bool have = false;
        foreach (var item in emailDic.Values)
        {
            // Type 2 mails are left out here; HaveGMAwardsToGet checks those.
            if (item.emailState != 2 && item.firstData != null && item.emailType != 2)
            {
                have = true;
                break;
            }
        }
        return have;
    }

    public bool HaveGMAwardsToGet()
    {
        bool have = false;
        foreach (var item in emailDic.Values)
        {
            if (item.emailType == 2 && item.firstData != null && item.emailState != 2 )
            {
                have = true;
                break;
            }
        }
        return have;
    }
}
