/*
 * Drives the settings panel: four sound switches, two notification switches and a toggle for the
 * currency-consume tip. Awake looks up widgets by hierarchy path. Start fills label text and calls
 * InitGameSetInfo to paint each switch from saved data, and OnShow binds the click handlers. Each
 * sound switch keeps a cached volume where 0 means off. A click flips the channel between 0 and
 * 0.5, saves the value under the key shared with GameSetController, and writes an empty string
 * under the user id. Notification clicks delegate to GameSetModel and then repaint from its state.
 */
using UnityEngine;

public class GameSetView : BaseView
{
    #region  UI组件
    private FUILabel m_SoundTitle;
    private FUILabel m_BgMusicLab;
    private FUIButton m_BgMusicBtn;
    private FUILabel m_FightMusicLab;
    private FUIButton m_FightMusicBtn;
    private FUILabel m_ViewSoundLab;
    private FUIButton m_ViewSoundBtn;
    private FUILabel m_FightSoundLab;
    private FUIButton m_FightSoundBtn;

    private FUILabel m_PutTitle;
    private FUILabel m_LunchOrDinnerLab;
    private FUIButton m_LunchOrDinnerBtn;
    private FUILabel m_PowerRecoverLab;
    private FUIButton m_PowerRecoverBtn;
    private FUILabel m_StoreRefreshLab;
    private FUIButton m_StoreRefreshBtn;
    private FUILabel m_ActivityOpenLab;
    private FUIButton m_ActivityOpenBtn;

    private FUIButton UI_TipsRmbConsume;
    #endregion

    #region 变量属性

    /// <summary>
    /// 关闭音乐音效
    /// </summary>
    private const float m_AUDIO_CLOSE = 0;
    UnityEngine.GameObject m_Mask;
    #region 原声音效参数
    /// <summary>
    /// The click handlers compare these cached values against 0, not the live Audio volume, to
    /// decide which way to toggle, so InitGameSetInfo must set them.
    /// </summary>
    float m_bgMusicVol;
    float m_fightMusicVol;
    float m_viewSoundVol;
    float m_fightSoundVol;
    #endregion
    #endregion

    #region 基类方法
    protected override void Awake()
    {
        base.Awake();
        // Paths are relative to this view's transform. Each label is the Name child of its
        // button's object.
        m_Mask = Utils.FindObj<Transform>(transform, "Mask").gameObject;

        m_SoundTitle = Utils.FindObj<FUILabel>(transform, "Content/SoundSet/Title");
        m_BgMusicLab = Utils.FindObj<FUILabel>(transform, "Content/SoundSet/Grid/BgMusic/Name");
        m_BgMusicBtn = Utils.FindObj<FUIButton>(transform, "Content/SoundSet/Grid/BgMusic");
        m_FightMusicLab = Utils.FindObj<FUILabel>(transform, "Content/SoundSet/Grid/FightMusic/Name");
        m_FightMusicBtn = Utils.FindObj<FUIButton>(transform, "Content/SoundSet/Grid/FightMusic");
        m_ViewSoundLab = Utils.FindObj<FUILabel>(transform, "Content/SoundSet/Grid/ViewSound/Name");
        m_ViewSoundBtn = Utils.FindObj<FUIButton>(transform, "Content/SoundSet/Grid/ViewSound");
        m_FightSoundLab = Utils.FindObj<FUILabel>(transform, "Content/SoundSet/Grid/FightSound/Name");
        m_FightSoundBtn = Utils.FindObj<FUIButton>(transform, "Content/SoundSet/Grid/FightSound");

        m_PutTitle = Utils.FindObj<FUILabel>(transform, "Content/PutSet/Title");
        m_LunchOrDinnerLab = Utils.FindObj<FUILabel>(transform, "Content/PutSet/Grid/LunchOrDinner/Name");
        m_LunchOrDinnerBtn = Utils.FindObj<FUIButton>(transform, "Content/PutSet/Grid/LunchOrDinner");
        m_PowerRecoverLab = Utils.FindObj<FUILabel>(transform, "Content/PutSet/Grid/PowerRecover/Name");
        m_PowerRecoverBtn = Utils.FindObj<FUIButton>(transform, "Content/PutSet/Grid/PowerRecover");
        m_StoreRefreshLab = Utils.FindObj<FUILabel>(transform, "Content/PutSet/Grid/StoreRefresh/Name");
        m_StoreRefreshBtn = Utils.FindObj<FUIButton>(transform, "Content/PutSet/Grid/StoreRefresh");
        m_ActivityOpenLab = Utils.FindObj<FUILabel>(transform, "Content/PutSet/Grid/ActivityOpen/Name");
        m_ActivityOpenBtn = Utils.FindObj<FUIButton>(transform, "Content/PutSet/Grid/ActivityOpen");

        // Looked up with find rather than Utils.FindObj, from the Tips group under Content.
        UI_TipsRmbConsume=this.find<FUIButton>("Content/Tips/Grid/RmbConsume");

    }

    protected override void Start()
    {
        base.Start();

        // Labels are filled in Start because Awake has already located them; text comes from Lang
        // by key.
        m_SoundTitle.text = Lang.get("soundSet");
        m_BgMusicLab.text = Lang.get("bgMusic");
        m_FightMusicLab.text = Lang.get("fightMusic");
        m_ViewSoundLab.text = Lang.get("viewSound");
        m_FightSoundLab.text = Lang.get("fightSound");

        m_PutTitle.text = Lang.get("putSet");
        m_LunchOrDinnerLab.text = Lang.get("lunchOrwDinner");
        m_PowerRecoverLab.text = Lang.get("powerRecover");
        m_StoreRefreshLab.text = Lang.get("storeRefresh");
        m_ActivityOpenLab.text = Lang.get("activityOpen");
        // Switch states are painted from the saved data as it stands when Start runs.
        InitGameSetInfo();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Callbacks are assigned rather than added, so showing the view again replaces them
        // instead of stacking handlers.
        m_BgMusicBtn.OnClickCallback = OnClickBgMusic;
        m_FightMusicBtn.OnClickCallback = OnClickFightMusic;
        m_ViewSoundBtn.OnClickCallback = OnClickViewSound;
        m_FightSoundBtn.OnClickCallback = OnClickFightSound;
        m_LunchOrDinnerBtn.OnClickCallback = OnClickLOD;
        m_PowerRecoverBtn.OnClickCallback = OnClickPowerRecover;
        m_StoreRefreshBtn.OnClickCallback = OnClickStoreRefresh;
        m_ActivityOpenBtn.OnClickCallback =OnClickActivityOpen;
        UI_TipsRmbConsume.OnClickCallback=this.onClickRmbConsumeTips;
    }
    #endregion

    #region 功能函数

    /// <summary>
    /// 初始化游戏音频、通知设置
    /// </summary>
    private void InitGameSetInfo()
    {
        // The click handlers write an empty string under the user id, and its presence selects the
        // saved-settings path. Otherwise SetDefalutInfo shows every sound switch on at 0.5.
        if (PlayerPrefs.HasKey(UserInfoModel.inst.Uid))
        {
            InitBgMusic();
            InitFightMusic();
            InitViewSound();
            InitFightSound();
            InitLunchOrDinner();
            InitPowerRecover();
        }
        else
        {
            SetDefalutInfo();
        }

        // The tip switch is painted from the model on both paths.
        if(GameSetModel.inst.IsTipsRmbConsume)
        {
            ChangeStateOpen(UI_TipsRmbConsume);
        }else
        {
            ChangeStateClose(UI_TipsRmbConsume);
        }
    }

    private void InitBgMusic()
    {
        string key = GameSetController.m_BgMusic_Key;
        if (PlayerPrefs.HasKey(key))
        {
            // A stored "0" paints the switch off and caches 0. Any other value paints it on and
            // caches the live volume from Audio.
            float m_Volume = Utils.StrToFloat(PlayerPrefs.GetString(key));
            if (m_Volume == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_BgMusicBtn);
                m_bgMusicVol = m_AUDIO_CLOSE;
            }
            else
            {
                ChangeStateOpen(m_BgMusicBtn);
                m_bgMusicVol = Audio.getMusicVolume();
            }
        }
        else//获取原始值
        {
            // Without a saved key, the cache comes from the live channel 0 volume.
            // GameSetController set that volume to 0.5 at start-up when the key was missing.
            m_bgMusicVol = Audio.getMusicVolume(0);
            if (m_bgMusicVol == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_BgMusicBtn);
            }
            else
            {
                ChangeStateOpen(m_BgMusicBtn);
            }
        }
    }

    private void InitFightMusic()
    {
        // Same logic as InitBgMusic, for music index 1.
        string key = GameSetController.m_FightMusic_Key;
        if (PlayerPrefs.HasKey(key))
        {
            float m_Volume = Utils.StrToFloat(PlayerPrefs.GetString(key));
            if (m_Volume == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_FightMusicBtn);
                m_fightMusicVol = m_AUDIO_CLOSE;
            }
            else
            {
                ChangeStateOpen(m_FightMusicBtn);
                m_fightMusicVol = Audio.getMusicVolume(1);
            }
        }
        else//获取原始值
        {
            m_fightMusicVol = Audio.getMusicVolume(1);
            if (m_fightMusicVol == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_FightMusicBtn);
            }
            else
            {
                ChangeStateOpen(m_FightMusicBtn);
            }
        }
    }

    private void InitViewSound()
    {
        // Same logic, for sound index 0.
        string key = GameSetController.m_ViewSound_Key;
        if (PlayerPrefs.HasKey(key))
        {
            float m_Volume = Utils.StrToFloat(PlayerPrefs.GetString(key));
            if (m_Volume == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_ViewSoundBtn);
                m_viewSoundVol = m_AUDIO_CLOSE;
            }
            else
            {
                ChangeStateOpen(m_ViewSoundBtn);
                m_viewSoundVol = Audio.getSoundVolume();
            }
        }
        else
        {
            m_viewSoundVol = Audio.getSoundVolume(0);
            if (m_viewSoundVol == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_ViewSoundBtn);
            }
            else
            {
                ChangeStateOpen(m_ViewSoundBtn);
            }
        }
    }

    private void InitFightSound()
    {
        // Same logic, for sound index 1.
        string key = GameSetController.m_FightSound_Key;
        if (PlayerPrefs.HasKey(key))
        {
            float m_Volume = Utils.StrToFloat(PlayerPrefs.GetString(key));
            if (m_Volume == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_FightSoundBtn);
                m_fightSoundVol = m_AUDIO_CLOSE;
            }
            else
            {
                ChangeStateOpen(m_FightSoundBtn);
                m_fightSoundVol = Audio.getSoundVolume(1);
            }
        }
        else//获取原始值
        {
            m_fightSoundVol = Audio.getSoundVolume(1);
            if (m_fightSoundVol == m_AUDIO_CLOSE)
            {
                ChangeStateClose(m_FightSoundBtn);
            }
            else
            {
                ChangeStateOpen(m_FightSoundBtn);
            }
        }
    }

    /// <summary>
    /// 初始化午餐晚餐推送是否开启
    /// </summary>
    private void InitLunchOrDinner()
    {
        // 2 is the model's on value; IsLunchOrDinner mirrors the painted state.
        if (GameSetModel.inst.pveState == 2)
        {
            ChangeStateOpen(m_LunchOrDinnerBtn);
            IsLunchOrDinner = true;
        }
        else
        {
            ChangeStateClose(m_LunchOrDinnerBtn);
            IsLunchOrDinner = false;
        }
    }

    private void InitPowerRecover()
    {
        // Same rule, applied to powerState.
        if(GameSetModel.inst.powerState==2)
        {
            ChangeStateOpen(m_PowerRecoverBtn);
            IsPowerRecover = true;
        }else
        {
            ChangeStateClose(m_PowerRecoverBtn);
            IsPowerRecover = false;
        }
    }

    /// <summary>
    /// 设置默认属性
    /// </summary>
    private void SetDefalutInfo()
    {
        // Matches GameSetController, which falls back to 0.5 for any missing key; notification
        // switches still follow the model.
        ChangeStateOpen(m_BgMusicBtn);
        ChangeStateOpen(m_FightMusicBtn);
        ChangeStateOpen(m_ViewSoundBtn);
        ChangeStateOpen(m_FightSoundBtn);

        InitLunchOrDinner();
        InitPowerRecover();

        m_bgMusicVol = 0.5f;
        m_fightMusicVol = 0.5f;
        m_viewSoundVol = 0.5f;
        m_fightSoundVol = 0.5f;
    }

    public override void Close()
    {
        base.Close();
    }
    #endregion

    #region 点击事件

    private void OnClickActivityOpen(UnityEngine.GameObject arg0)
    {
    }

    private void OnClickStoreRefresh(UnityEngine.GameObject arg0)
    {
    }

    void onClickRmbConsumeTips(GameObject go)
    {
        // The model stores the flipped value, and the switch is then painted from the model so the
        // two agree.
        GameSetModel.inst.SetTipsRmbConsume(!GameSetModel.inst.IsTipsRmbConsume);

        if (GameSetModel.inst.IsTipsRmbConsume)
        {
            ChangeStateOpen(UI_TipsRmbConsume);
        }
        else
        {
            ChangeStateClose(UI_TipsRmbConsume);
        }
    }

    private void OnClickPowerRecover(UnityEngine.GameObject arg0)
    {
        // The flag and sprite flip here, but after SetPowerNotifi, InitPowerRecover repaints both
        // from the model, so the final state follows powerState.
        if (IsPowerRecover)
        {
            IsPowerRecover = false;
            ChangeStateOpen(m_PowerRecoverBtn);
        }
        else
        {
            IsPowerRecover = true;
            ChangeStateClose(m_PowerRecoverBtn);
        }

        GameSetModel.inst.SetPowerNotifi();

        InitPowerRecover();
    }

    /// <summary>
    /// 午餐或晚餐
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickLOD(UnityEngine.GameObject arg0)
    {
        // Same pattern: the model toggles pveState and reschedules, then InitLunchOrDinner
        // repaints the switch and flag from it.
        if (IsLunchOrDinner)
        {
            IsLunchOrDinner = false;
            ChangeStateOpen(m_LunchOrDinnerBtn);
        }
        else
        {
            IsLunchOrDinner = true;
            ChangeStateClose(m_LunchOrDinnerBtn);
        }

        GameSetModel.inst.SetPveNotifi();

        InitLunchOrDinner();
    }

    /// <summary>
    /// 战斗音效开启与关闭
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickFightSound(UnityEngine.GameObject arg0)
    {
        // A cached 0 means off, so turning on sets sound index 1 to 0.5, re-reads the cache from
        // Audio and saves "0.5". Otherwise the channel is muted and "0" is saved. In both cases
        // the empty string under the user id tells InitGameSetInfo that saved settings exist.
        if (m_fightSoundVol == 0)
        {
            Audio.setSoundVolume(0.5f, 1);
            ChangeStateOpen(m_FightSoundBtn);
            m_fightSoundVol = Audio.getSoundVolume(1);
            PlayerPrefs.SetString(GameSetController.m_FightSound_Key, 0.5f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
        else
        {
            Audio.setSoundVolume(0, 1);
            ChangeStateClose(m_FightSoundBtn);
            m_fightSoundVol = Audio.getSoundVolume(1);
            PlayerPrefs.SetString(GameSetController.m_FightSound_Key, 0f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
    }

    /// <summary>
    /// 界面音效开启与关闭
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickViewSound(UnityEngine.GameObject arg0)
    {
        // Same toggle, for sound index 0, saved under the interface sound key.
        if (m_viewSoundVol == 0)
        {
            Audio.setSoundVolume(0.5f, 0);
            ChangeStateOpen(m_ViewSoundBtn);
            m_viewSoundVol = Audio.getSoundVolume(0);

            PlayerPrefs.SetString(GameSetController.m_ViewSound_Key, 0.5f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
        else
        {
            Audio.setSoundVolume(0, 0);
            ChangeStateClose(m_ViewSoundBtn);
            m_viewSoundVol = Audio.getSoundVolume(0);

            PlayerPrefs.SetString(GameSetController.m_ViewSound_Key, 0f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
    }

    /// <summary>
    /// 战斗音乐开启与关闭
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickFightMusic(UnityEngine.GameObject arg0)
    {
        // Same toggle, for music index 1, saved under the fight music key.
        if (m_fightMusicVol == 0)
        {
            Audio.setMusicVolume(0.5f, 1);
            ChangeStateOpen(m_FightMusicBtn);
            m_fightMusicVol = Audio.getMusicVolume(1);

            PlayerPrefs.SetString(GameSetController.m_FightMusic_Key, 0.5f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
        else
        {
            Audio.setMusicVolume(0, 1);
            ChangeStateClose(m_FightMusicBtn);
            m_fightMusicVol = Audio.getMusicVolume(1);

            PlayerPrefs.SetString(GameSetController.m_FightMusic_Key, 0f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
    }

    /// <summary>
    /// 开启或关闭背景音乐
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickBgMusic(UnityEngine.GameObject arg0)
    {
        // Same toggle, for music index 0, which GameSetController restores from the background
        // music key.
        if (m_bgMusicVol == 0)
        {
            Audio.setMusicVolume(0.5f, 0);
            ChangeStateOpen(m_BgMusicBtn);
            m_bgMusicVol = Audio.getMusicVolume(0);

            PlayerPrefs.SetString(GameSetController.m_BgMusic_Key, 0.5f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
        else
        {
            Audio.setMusicVolume(0, 0);
            ChangeStateClose(m_BgMusicBtn);
            m_bgMusicVol = Audio.getMusicVolume(0);

            PlayerPrefs.SetString(GameSetController.m_BgMusic_Key, 0f.ToString());
            PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        }
    }

    private void ChangeStateOpen(FUIButton b)
    {
        // Sets the displayed sprite and the button's normalSprite together, so both name fun_open.
        b.GetComponent<UISprite>().spriteName = "fun_open";
        b.normalSprite = "fun_open";
    }

    private void ChangeStateClose(FUIButton b)
    {
        // Same pairing as ChangeStateOpen, with fun_close.
        b.GetComponent<UISprite>().spriteName = "fun_close";
        b.normalSprite = "fun_close";
    }

    #endregion

    #region 本地通知数据

    /// <summary>
    /// These flags mirror the painted notification switches; InitLunchOrDinner and InitPowerRecover
    /// reset them from the model.
    /// </summary>
    bool IsPowerRecover = false;
    bool IsLunchOrDinner = false;
    private void SetNotification()
    {

    }
    #endregion
}
