/*
 * Applies saved volume settings to the four audio channels as soon as the controller is
 * constructed, and rebuilds scheduled notifications when the InitData event fires. Each getter
 * reads a float stored as a string under its key constant and passes it to Audio. Index 0 is used
 * for background music and interface sound, and index 1 for fight music and fight sound. A missing
 * key yields 0.5. GameSetView writes the same keys, so these constants are the contract between
 * the two.
 */
using UnityEngine;

public class GameSetController : BaseController
{
    /// <summary>
    /// Audio is applied here in the constructor, so saved volumes take effect before the settings
    /// view is ever opened. SetModel runs first so that onInit can later reach the model through
    /// GameSetModel.inst.
    /// </summary>
    public GameSetController() : base(typeof(GameSetView), eEventName.GameSetShow, eEventName.GameSetClose)
    {
        SetModel<GameSetModel>();
        GlobalEvent.add(eEventName.InitData, onInit, true);
        InitAudio();
    }

    /// <summary>
    /// 背景音乐开启状态key
    /// </summary>
    public const string m_BgMusic_Key = "m_BgMusic_State";

    /// <summary>
    /// 战斗音乐开启状态key
    /// </summary>
    public const string m_FightMusic_Key = "m_FightMusic_State";

    /// <summary>
    /// 界面音效音乐开启状态key
    /// </summary>
    public const string m_ViewSound_Key = "m_ViewMusic_State";

    /// <summary>
    /// 战斗音效音乐开启状态key
    /// </summary>
    public const string m_FightSound_Key = "m_FightSound_State";

    /// <summary>
    /// The four getters are independent, so their order does not matter; each channel ends with
    /// either its saved value or 0.5.
    /// </summary>
    private void InitAudio(params object[] args)
    {
        //初始化背景音乐，获取当前背景音乐开启信息
        //第一次默认开启，第二次获取历史记录
        GetBgMusicSet();

        //初始化战斗音乐，获取当前战斗音乐开启信息
        GetFightMusicSet();

        //初始化界面音效，获取当前界面音效开启信息
        GetViewSoundSet();

        //初始化战斗音效，获取当前战斗音效开启信息
        GetFightSoundSet();
    }

    private void SetDefalut()
    {
        Audio.setMusicVolume(0.5f);
        Audio.setMusicVolume(0.5f, 1);
        Audio.setSoundVolume(0.5f);
        Audio.setSoundVolume(0.5f, 1);
    }

    /// <summary>
    /// Rebuilds the whole notification schedule from the model's current pveState and powerState.
    /// </summary>
    void onInit(object[] args)
    {
        GameSetModel.inst.SetAllNotifi();
    }

    private void GetBgMusicSet()
    {
        string key = m_BgMusic_Key;
        if (PlayerPrefs.HasKey(key))
        {
            // Both branches pass the parsed value on. A stored "0" mutes music channel 0, a stored
            // "0.5" sets it to 0.5, and a missing key also gives 0.5.
            if (Utils.StrToFloat(PlayerPrefs.GetString(key)) == 0)
            {
                Audio.setMusicVolume(0, 0);
            }
            else
            {
                Audio.setMusicVolume(Utils.StrToFloat(PlayerPrefs.GetString(key)), 0);
            }
        }
        else
        {
            Audio.setMusicVolume(0.5f, 0);
        }
    }

    /// <summary>
    /// Same pattern as GetBgMusicSet, for music index 1, the channel the view toggles as fight
    /// music.
    /// </summary>
    private void GetFightMusicSet()
    {
        string key = m_FightMusic_Key;
        if (PlayerPrefs.HasKey(key))
        {
            if (Utils.StrToFloat(PlayerPrefs.GetString(key)) == 0)
            {
                Audio.setMusicVolume(0, 1);
            }
            else
            {
                Audio.setMusicVolume(Utils.StrToFloat(PlayerPrefs.GetString(key)), 1);
            }
        }
        else
        {
            Audio.setMusicVolume(0.5f, 1);
        }
    }

    /// <summary>
    /// Sound-effect counterpart for index 0, read from the interface sound key.
    /// </summary>
    private void GetViewSoundSet()
    {
        string key = m_ViewSound_Key;
        if (PlayerPrefs.HasKey(key))
        {
            if (Utils.StrToFloat(PlayerPrefs.GetString(key)) == 0)
            {
                Audio.setSoundVolume(0, 0);
            }
            else
            {
                Audio.setSoundVolume(Utils.StrToFloat(PlayerPrefs.GetString(key)), 0);
            }
        }
        else
        {
            Audio.setSoundVolume(0.5f, 0);
        }
    }

    /// <summary>
    /// Sound-effect counterpart for index 1, read from the fight sound key.
    /// </summary>
    private void GetFightSoundSet()
    {
        string key = m_FightSound_Key;
        if (PlayerPrefs.HasKey(key))
        {
            if (Utils.StrToFloat(PlayerPrefs.GetString(key)) == 0)
            {
                Audio.setSoundVolume(0, 1);
            }
            else
            {
                Audio.setSoundVolume(Utils.StrToFloat(PlayerPrefs.GetString(key)), 1);
            }
        }
        else
        {
            Audio.setSoundVolume(0.5f, 1);
        }
    }
}
