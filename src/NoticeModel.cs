using System.Collections.Generic;
using UnityEngine;

public class NoticeModel : BaseModel, IIconTips
{
    public static NoticeModel inst { get { return Facade.getModuleModel<NoticeController, NoticeModel>(); } }

    private bool m_login = true;
    /// <summary>
    /// Returns true only on the first call for this model instance, so the seven-day reward is
    /// offered after closing the notice screen at most once per session.
    /// </summary>
    public bool OnCanShowSevendayLoginWhenClose()
    {
        if (m_login)
        {
            m_login = false;
            return true;
        }
        else
            return false;
    }

    public bool m_GameFailHelper = false;


    #region 红点

    public List<NoticeData> NTList = new List<NoticeData>();
    public List<NoticeData> ATList = new List<NoticeData>();

    public List<NoticeData> allNotice = new List<NoticeData>();

    #region IIconTips 成员

    /// <summary>
    /// Badge count for the notice icon: unread news plus unread activity notices.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        var ret = NewGameNoticeNumber();
        return ret;
    }

    #endregion IIconTips 成员

    public bool IsVisible()
    {
        return false;
    }

    int NewGameNoticeNumber()
    {
        int noticeIndex = NewNoticeNumber();
        int activityIndex = NewActivityNumber();
        return noticeIndex + activityIndex;
    }
    #endregion

    #region 检查是否播放过、已线下保存 提示信息过

    /// <summary>
    /// 添加已查看状态的记录，并且存储到PlayerPrefs 中 
    /// </summary>
    /// <returns>true成功插入新记录,反之false </returns>
    public bool AddNoticeOkList(NoticeData dat)
    {
        LoadNoticeOkList();
        bool havContainer = false;
        for (int i = 0; i < mOkList.Count; i++)
            if (mOkList[i].type == dat.type && mOkList[i].noticeID == dat.noticeID) { havContainer = true; break; }

        if (!havContainer)
        {
            mOkList.Add(new NoticeData(dat.noticeID) { type = dat.type });
            SaveOkList();
        }

        return !havContainer;
    }

    public void LoadNoticeOkList()
    {
        if (mOkList == null)
        {
            mOkList = new List<NoticeData>();
            LoadOkList();
        }
    }

    public List<NoticeData> mOkList = null;
    /// <summary>
    /// 是否针对type中的 noticeID已查看
    /// </summary>
    public bool CheckOkBy(NoticeData dat)
    {
        LoadNoticeOkList();
        if (mOkList != null && mOkList.Count > 0)
        {
            for (int i = 0; i < mOkList.Count; i++)
            {
                if (mOkList[i].type == dat.type && mOkList[i].noticeID == dat.noticeID)
                    return true;
            }
        }

        return false;
    }

    public int NewNoticeNumber()
    {
        return GetNewNotice(NTList, 0);
    }

    public int NewActivityNumber()
    {
        return GetNewNotice(ATList, 1);
    }

    /// <summary>
    /// Unread count is the list size minus the read records of the same type; with 30 NT notices
    /// and 28 type-0 records the result is 2. When nothing has been read yet, it returns 1 no
    /// matter how many notices exist.
    /// </summary>
    int GetNewNotice(List<NoticeData> list, int type)
    {
        if (list.Count == 0) return 0;
        LoadNoticeOkList();
        // An empty read list would otherwise yield the full list size; this caps the badge at 1 in
        // that case.
        if (mOkList.Count == 0 && list.Count > 0) return 1;
        int oldIndex = OkNumberBy(type);
        int ret = list.Count - oldIndex;
        return ret;
    }

    #endregion

    #region 红点记录存储操作
    #region 存储操作

    /// <summary>
    /// The key is suffixed with the user id so each account on the device keeps its own read list.
    /// Records are stored as "#id,type" pairs, e.g. "#12,0#15,1".
    /// </summary>
    void SaveOkList( string key = "CheckNotice")
    {
        string save = "";
        key = key + UserInfoModel.inst.Uid;
        for (int i = 0; i < mOkList.Count; i++)
        {
            save += string.Format("#{0},{1}", mOkList[i].noticeID, mOkList[i].type);
        }

        // The key is deleted before writing so the string is always replaced whole.
        if (PlayerPrefs.HasKey(key))
            PlayerPrefs.DeleteKey(key);
        PlayerPrefs.SetString(key, save);
        if (PlayerPrefs.HasKey(key))
            Log.l("============================>>存储成功");
    }

    /// <summary>
    /// Rebuilds the read list from PlayerPrefs and then prunes it. Each entry must hold an id and a
    /// type, since nt[1] is read without a length check.
    /// </summary>
    void LoadOkList(string key = "CheckNotice")
    {
        mOkList.Clear();
        key += UserInfoModel.inst.Uid;
        string read = "";
        if (PlayerPrefs.HasKey(key))
            read = PlayerPrefs.GetString(key);
        if (string.IsNullOrEmpty(read))
            return;
        string[] nts = read.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < nts.Length; i++)
        {
            string[] nt = nts[i].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            mOkList.Add(new NoticeData(nt[0]) { type = System.Convert.ToInt32(nt[1]) });
        }

        // Pruning compares against allNotice, so allNotice must be filled before the first load or
        // every record is dropped.
        DeleteOldBy();
    }


    /// <summary>
    /// Removes read records whose notice is no longer in allNotice, then saves, keeping the stored
    /// string and the unread arithmetic to current notices only. The index advances only when
    /// nothing is removed, because Remove shifts later items down.
    /// </summary>
    void DeleteOldBy()
    {
        if (mOkList != null && mOkList.Count != 0)
        {
            bool delete = false;
            int i = 0;
            while (i < mOkList.Count)
            {
                delete = DeleteOldBy(allNotice, mOkList[i]);
                if (delete)
                    mOkList.Remove(mOkList[i]);
                else
                    i++;
            }
        }
        SaveOkList();
    }

    /// <summary>
    /// Returns true when dat matches no entry of datList by both type and id.
    /// </summary>
    bool DeleteOldBy(List<NoticeData> datList, NoticeData dat)
    {
        bool delete = true;
        for (int i = 0; i < datList.Count; i++)
        {
            if (dat.type == datList[i].type && dat.noticeID == datList[i].noticeID)
            {
                delete = false;
                break;
            }
        }
        return delete;
    }

    int OkNumberBy(int type)
    {
        if (mOkList == null) return 0;
        int ret = 0;
        for (int i = 0; i < mOkList.Count; i++)
            if (mOkList[i].type == type)
                ret++;
        return ret;
    }
    #endregion

    #endregion



}
