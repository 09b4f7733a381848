/*
 * Holds main-screen state: battery values, red-point flags, fixed positions for a character,
 * per-role speech entries and the saved background choice. s_instance reaches the controller's
 * model through Facade. GetRoleSayMsg picks speech text from config by player level and time of
 * day. IsInKeepingTime tests whether server time is before a deadline counted from the start of a
 * given day, and mainBackGroundValue keeps the background choice in PlayerPrefs per player Uid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//主界面模型
public class MainUIModel : BaseModel {
    
    //电池
    public float currentBattery;
    public float maxBattery;

    public MainCompentView m_MainCompent;

    public bool emailPointShow = false;

    public bool noticeShow = false;

    /// <summary>
    /// 现boss的原始位置
    /// </summary>
    private Vector3 m_oldDohkoOutPosition = new Vector3(-10, -0.88f, 0f);
    private Vector3 m_oldDohkoInPosition = new Vector3(-4.27f, -0.88f, 0f);
    private Vector3 m_oldDohkoInRunPosition = new Vector3(-1.6f, -0.88f, 0f);
    /// <summary>
    /// Looked up through Facade on every access rather than cached.
    /// </summary>
    public static MainUIModel s_instance {
        get {
            return Facade.getModuleModel<MainUIController, MainUIModel>();
        }
    }
    public bool IsCanCheckPriChatFirst = true;
    //app商店二次打开状态    true=第二次打开
    public bool SecendOpenState = true;
     
    //角色说话内容组
    public Dictionary<string, ShowRoleEx> m_roleDic = new Dictionary<string, ShowRoleEx>();

    public Vector3 OldDohkoInitPos = new Vector3(-0.09830332f, 0.03686035f, -0.01160294f);

    /// <summary>
    /// Rebuilds _dic in place so it holds only the entries whose keys appear in _keyArray. Example:
    /// _dic {a,b,c} with _keyArray [c,a,x] leaves {c,a}; x is skipped because _dic lacks it, and a
    /// repeated key is added once. An empty _dic stays empty.
    /// </summary>
    public void OnReserve<T>(string[] _keyArray, Dictionary<string, T> _dic) {
        Dictionary<string, T> dic1 = new Dictionary<string, T>();
        foreach (string key1 in _dic.Keys) {
            foreach (string key2 in _keyArray) {
                if (_dic.ContainsKey(key2)) {
                    // Every listed key present in _dic is kept, including one equal to key1.
                    if (_dic.ContainsKey(key1)) {
                        if (!dic1.ContainsKey(key2)) {
                            dic1.Add(key2, _dic[key2]);
                        }
                    }
                }
            }
        }
        // The entries are collected in dic1 first because _dic cannot be modified while its keys
        // are being enumerated.
        _dic.Clear();
        foreach (string key in dic1.Keys) {
            _dic.Add(key, dic1[key]);
        }
    }

    public void BackControl(bool _flag) {
    }

    public Vector3 OldDohkoOutPosition {
        get { return m_oldDohkoOutPosition; } }
    public Vector3 OldDohkoInPosition {
        get { return m_oldDohkoInPosition; } }
    public Vector3 OldDohkoInRunPosition {
        get { return m_oldDohkoInRunPosition; } }

    //获取角色说话内容
    public string GetRoleSayMsg(string sid){
        RoleSayConfig roleSayConf = GameConfig.get<RoleSayConfig>(sid);
        // An empty langLib logs an error and returns an empty string.
        if (roleSayConf.langLib.Length==0) {
            Log.error("角色未配置说话内容");
            return string.Empty;
        }
        string msg = string.Empty;
        for (int i = 0; i < roleSayConf.langLib.Length; i++) {
            RoleLangConfig roleLangConf = GameConfig.get<RoleLangConfig>(roleSayConf.langLib[i]);
            if (roleLangConf.lv.Length>0) {
                // lv is an inclusive range such as "10~20", which matches player levels 10 through
                // 20.
                string[] lvArr = roleLangConf.lv.Split('~');
                if (UserInfoModel.inst.Lv >= Utils.StrToInt(lvArr[0])
                    && UserInfoModel.inst.Lv <= Utils.StrToInt(lvArr[1])) {
                        if (roleLangConf.time.Length > 0) {
                            for (int j = 0; j < roleLangConf.time.Length; j++) {
                                DateTime now = FUtils.UnifyNow;
                                string[] timeArr = roleLangConf.time[j].Split('~');
                                // Each time entry is a "begin~end" pair of times of day. Both
                                // parts are joined to today's date and parsed, and both ends are
                                // inclusive.
                                string beginStr = now.ToString("yyyy-MM-dd") + " " + timeArr[0];
                                string endStr = now.ToString("yyyy-MM-dd") + " " + timeArr[1];
                                DateTime beginTime = DateTime.Parse(beginStr);
                                DateTime endTime = DateTime.Parse(endStr);
                                if (now >= beginTime && now <= endTime) {
                                    // Random.Range with int bounds excludes the upper bound, so
                                    // the pick is always a valid item index. Later matches
                                    // overwrite earlier ones, so the last match wins, and no match
                                    // leaves an empty string.
                                    int index = UnityEngine.Random.Range(0, roleLangConf.items.Length);
                                    RoleLangItemConfig roleLangItemConfig = GameConfig.get<RoleLangItemConfig>(roleLangConf.items[index]);
                                    msg = roleLangItemConfig.msg;
                                }
                            }
                        }
                }
            }
        }
        return msg;
    }

    public bool IsInKeepingTime(long beginTime, long endTime) {
        bool isInTime = false;
        DateTime beginDt = Utils.UnixTimeToDateTime(beginTime);
        // Example: a beginTime at 10:00:00 gives 36000, and an endTime of 86400 makes newEndTime
        // midnight at the end of that day. The result is true while server time is at or before
        // it.
        long beginTimeSeconds = beginDt.Hour * 60 * 60 + beginDt.Minute * 60 + beginDt.Second;
        long newEndTime = beginTime + endTime - beginTimeSeconds;
        long sTime = STime.getNowUnixTime();
        if (sTime <= newEndTime) {
            isInTime = true;
        }
        return isInTime;
    }

    private string mBgValue = string.Empty;
    public string mainBackGroundValue
    {
        get
        {
            // Read lazily: the first access loads the per-Uid value, or stores the default "1" if
            // none is saved.
            if (string.IsNullOrEmpty(mBgValue))
            {
                string s = string.Format("{0}_{1}", "MainUiBG", UserInfoModel.inst.Uid);
                if (PlayerPrefs.HasKey(s))
                {
                    mBgValue = PlayerPrefs.GetString(s);
                }
                else
                {
                    mBgValue = "1";
                    PlayerPrefs.SetString(s, mBgValue);
                }
            }
            return mBgValue;
        }
        set
        {
            mBgValue = value;
            PlayerPrefs.SetString(string.Format("{0}_{1}", "MainUiBG", UserInfoModel.inst.Uid), mBgValue);
        }
    }
}
