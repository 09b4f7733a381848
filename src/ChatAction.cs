/*
 * Shows story dialogue either as a speech bubble over a role or as a line in the dialogue UI
 * panel, and plays the line's voice clip. ShowStoryView only opens or closes the dialogue UI
 * through global events. m_sayAudio keeps the AudioSource of the last voice line, so the next line
 * with audio stops it before starting its own. The field is set only when Audio.PlaySound calls
 * back, so it can lag behind the most recent request.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 游戏剧情中的对话相关动作
/// </summary>
public class ChatAction
{
    public enum ChatShowType
    {
        ShowOnRole = 1,//在该角色的头上显示文字
        ShowOnUI = 2,//在界面上显示文字
    }

    /// <summary>
    /// This stays null until the first voice line's callback arrives.
    /// </summary>
    private AudioSource m_sayAudio;
    public AudioSource SayAudio { get { return m_sayAudio; } }

    /// <summary>
    /// 显示剧情头像
    /// </summary>
    /// <param name="_show">0、隐藏；1、显示</param>
    public void ShowStoryView(int _show)
    {
        // Values other than 0 and 1 do nothing.
        if (_show == 0)
        {
            GlobalEvent.dispatch(eEventName.StoryChatClose);
        }
        else if (1 == _show)
        {
            GlobalEvent.dispatch(eEventName.StoryChatShow);
        }
    }

    /// <summary>
    /// 显示对话
    /// </summary>
    /// <param name="chatContent">文字内容</param>
    /// <param name="showType">文字显示的情景</param>
    /// <param name="roleId">表示哪个角色</param>
    /// <param name="wordAudioPath">语音的路径</param>
    /// <param name="delayTimeLen">持续的时间</param>
    /// <param name="showPos">文字对话框显示的位置</param>
    public void ShowChat(string chatContent, int showType, string roleId, string wordAudioPath, float delayTimeLen,int showPos)
    {
        // A showType other than 1 or 2 shows no text and plays no audio.
        switch ((ChatShowType)showType)
        {
            case ChatShowType.ShowOnRole:
                if (!string.IsNullOrEmpty(chatContent))
                {
                    BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId);
                    if (roleView != null)
                    {
                        RoleTitleItem titleItem = Facade.getModule<RoleTitleController>().Get(roleView);
                        if (null != titleItem)
                        {
                            titleItem.Say(chatContent, delayTimeLen);
                            // The bubble object is registered with the story manager along with
                            // its display time.
                            GameStoryManager.s_instance.OnAddGameStoryObjectInfo(titleItem.gameObject,delayTimeLen,false);
                        }
                    }
                    else
                    {
                        // When the speaker is not found, the bubble goes over the first role in
                        // the player's own camp instead.
                        if (StorySceneManager.inst.RolesDic[(int)CampPosType.SELF_POS].Count > 0)
                        {
                            BattleRoleView roleview = StorySceneManager.inst.RolesDic[(int)CampPosType.SELF_POS].Values.First();
                            if (roleview != null)
                            {
                                RoleTitleItem titleItem = Facade.getModule<RoleTitleController>().Get(roleview);
                                if (null != titleItem)
                                {
                                    titleItem.Say(chatContent, delayTimeLen);
                                    GameStoryManager.s_instance.OnAddGameStoryObjectInfo(titleItem.gameObject,delayTimeLen,false);
                                }
                            }
                            else
                            {
                                Log.error("the first role in our camp is null , please check it.");
                            }
                        }

                    }
                }
                // Audio does not depend on the text, so a voice line plays even when chatContent
                // is empty.
                if (!string.IsNullOrEmpty(wordAudioPath))
                {
                    if (null != m_sayAudio)
                    {
                        // The previous voice line is stopped so two lines don't overlap. If its
                        // callback has not arrived yet, the older source stays unstopped.
                        m_sayAudio.Stop();
                    }
                    CallBack<AudioSource> p_callBack = (
                        (AudioSource _audio) =>
                        {
                            m_sayAudio = _audio;
                        }
                    );
                    Audio.PlaySound(wordAudioPath,0,p_callBack);
                }
                break;
            case ChatShowType.ShowOnUI:
                if (!string.IsNullOrEmpty(chatContent))
                {
                    // When the role is missing, no panel is shown, but the audio below still
                    // plays.
                    BattleRoleView roleView = StorySceneManager.inst.GetRoleViewByUid(roleId, -1, false);
                    if (roleView != null)
                    {
                        // showPos is cast to StoryChatPosition without a range check. The sid
                        // comes from the role's data, not from roleId.
                        GlobalEvent.dispatch(eEventName.StoryChatShow, 
                            new StoryChatContent(){ChatPosition = (StoryChatPosition)showPos,ChatContent = chatContent,HideDelayTime = delayTimeLen,m_roleSid = roleView.BattleRole.Data.Sid});
                    }
                }
                if (!string.IsNullOrEmpty(wordAudioPath))
                {
                    if (null != m_sayAudio)
                    {
                        m_sayAudio.Stop();
                    }
                    CallBack<AudioSource> p_callBack = (
                        (AudioSource _audio) =>
                        {
                            m_sayAudio = _audio;
                        }
                    );
                    Audio.PlaySound(wordAudioPath,0,p_callBack);
                }
                break;
        }
    }

}
