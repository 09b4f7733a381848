/*
 * Holds one mail: sender, text, state, attachments, and a stored deletion time that DelTime turns
 * into the time remaining.
 */
using System.Collections.Generic;
public class EmailData
{

    public string emailId;                      //邮件序列
    public string emailName;                    //邮件名字

    public string addresser;                    //发件人的名字
    public string sendTime;                     //发件时间
    public string emailWord;                    //邮件正文
    public int emailType;                       //邮件类型
    public int emailState;                      //邮件状态  0未读，1已读，2已领取

    public AwardData firstData;                 //第一件物品信息
    public List<AwardData> readAwards;          //邮件附件信息
    long delTime = 1;
    //-------------------------------

    /// <summary>
    /// 创建一个新的EmailData
    /// </summary>
    /// <param name="emailId">邮件id</param>
    public EmailData(string emailId)
    {
        this.emailId = emailId;
        readAwards = new List<AwardData>();
    }

    public long DelTime 
    { 
        get 
        {
            // A stored 0 reads as 1. Otherwise the result is the stored time minus now: 1000
            // stored, read at 940, gives 60, and the value turns negative once that time has
            // passed.
            if (delTime == 0)
                return 1;
            return delTime - STime.getNowUnixTime();
        }
        set
        {
            delTime = value;
        }
    }
}
