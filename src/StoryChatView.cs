/*
 * Runs the story dialogue overlay: a portrait that slides in from the left or right, a text box
 * with a typewriter effect and a name plate, and top and bottom movie bars. SayChat is the entry
 * point. It stores the line as the current content, picks a side, loads the portrait, animates it
 * in, hides the other side and schedules AutoHide. The last role sid kept for each side decides
 * whether a portrait snaps into place or slides in again. Taps call NextStep, which fires
 * GameStoryManager's pending callback at once. The skip button stops the story, and camera skills
 * used in battle hide the whole overlay.
 */
using UnityEngine;
///聊天框
public class StoryChatView : BaseView
{
    /// <summary>
    /// leftRoot and rightRoot are the transforms that slide; the rootScale children hold the
    /// "image" texture that SayChat loads the portrait into.
    /// </summary>
    private Transform leftRoot;
    private Transform rightRoot;
    private Transform m_leftRootScale;
    private Transform m_rightRootScale;
    private Transform topRoot;
    private Transform bottomRoot;
    private FUIButton m_skipButton;
    private UILabel leftSayContent;
    private UILabel rightSayContent;
    private GameObject m_textContent;
    private FUILabel m_textField;
    private FUILabel m_roleName;
    private GameObject m_tap1;
    private StoryChatContent m_lastStoryChatContent;
    private StoryChatContent m_currentStoryChatContent;
    private GameObject m_tap;
    private GameObject m_tap2;
    /// <summary>
    /// X distance that puts the right portrait off screen; the left side uses the mirrored literal
    /// -1000.
    /// </summary>
    private const float DistanceOffset = 1000f;
    private Transform m_Transform;

    /// <summary>
    /// Sid of the role last shown on each side; while it matches the incoming role the portrait
    /// snaps into place instead of sliding, and "" forces a slide.
    /// </summary>
    private string m_lastLeftSid = "";
    private string m_lastRightSid = "";

    /// <summary>
    /// 直接显示或者消失左右聊天公示
    /// </summary>
    private bool leftShow =false;
    private bool rightShow = false;
    //标示是否需要销毁该界面
    private bool isNeedDestory=false;

    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        // The skip button lives inside textContent, so it is only visible while the text box is
        // active.
        m_skipButton = m_Transform.Find("textContent/skip").GetComponent<FUIButton>();
        leftRoot = m_Transform.Find("LeftContainer/Root");
        m_leftRootScale = m_Transform.Find("LeftContainer/Root/rootScale");
        leftSayContent = leftRoot.GetComponentInChildren<UILabel>();
        rightRoot = transform.Find("RightContainer/Root");
        m_rightRootScale = m_Transform.Find("RightContainer/Root/rootScale");
        rightSayContent = rightRoot.GetComponentInChildren<UILabel>();
        m_textContent = m_Transform.Find("textContent").gameObject;
        m_textContent.SetActive(false);
        m_textField = transform.Find("textContent/Container/textField").GetComponent<FUILabel>();
        m_textField.gameObject.SetActive(true);
        m_textField.text = "";

        m_roleName = transform.Find("textContent/Mask/nameBack/name").GetComponent<FUILabel>();

        topRoot = Utils.FindObj<Transform>(transform, "TopContainer/TopSprite");
        bottomRoot = Utils.FindObj<Transform>(transform, "BottomContainer/BottomSprite");
        M_mask = m_Transform.Find("Mask").gameObject;
        M_mask.SetActive(false);
        m_tap = m_Transform.Find("textContent/tap").gameObject;
        m_tap1 = transform.Find("textContent/tap1").gameObject;
        m_tap2 = m_Transform.Find("tap2").gameObject;
        m_tap.SetActive(true);
        // All three tap areas do the same thing, so a tap on the text box, its inner area or the
        // outer area advances the story.
        UIEventListener.Get(m_tap).onClick = (GameObject _go) =>
        {
            NextStep();
        };
        UIEventListener.Get(m_tap1).onClick = (GameObject _go) =>
        {
            NextStep();
        };
        UIEventListener.Get(m_tap2).onClick = (GameObject _go) =>
        {
            NextStep();
        };
        m_skipButton.OnClickCallback = (GameObject _go) =>
        {
            GameStoryManager.s_instance.OnStopGameStory();
            // The callback clears itself, so repeated clicks request the story stop only once.
            m_skipButton.OnClickCallback = null;
        };
    }

    private void NextStep()
    {
        // Acts only while GameStoryManager has a pending delayed callback and the current story
        // item is a chat line; otherwise taps are ignored.
        if (GameStoryManager.s_instance.m_delayCallBack != null && GameStoryManager.s_instance.m_storyItem.StoryItemType == GameStoryItemType.StoryChat)
        {
            HideSayChatImage(StoryChatPosition.LeftChat);
            HideSayChatImage(StoryChatPosition.RightChat);
            m_textContent.SetActive(false);

            // The callback is copied first because the next line removes it from SetTimeout by
            // reference; re-adding it with a zero delay makes it fire right away instead of after
            // the line's delay.
            CallBack _t = GameStoryManager.s_instance.m_delayCallBack;
            SetTimeout.remove(GameStoryManager.s_instance.m_delayCallBack);
            SetTimeout.add(0, _t, true);

            GlobalEvent.dispatch(eEventName.StoryFastForward);
        }
    }

    void Start()
    {
        base.Start();
        //加载技能后容易影响到文字特效的播放时间，所以把监听移到这里来
        if (BattleSceneManager.inst.Scene != null)
        {
            AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleSystem.BattleDef.eEvent.UseSkill, onUseSkill);
        }
    }

    private void onUseSkill(params object[] args)
    {
        // args[0] must be a BattleEventArgs whose OtherArgs[0] is the BattleSkillData used.
        var arg = args[0] as BattleSystem.BattleEventArgs;
        BattleSystem.BattleRole Owner = arg.Role;
        BattleSystem.BattleSkillData skill = (BattleSystem.BattleSkillData)arg.OtherArgs[0];
        if (skill.DB.useType == BattleSystem.eBattleSkillUseType.CameraSkill)
        {
            HideSayChatImage(StoryChatPosition.LeftChat);
            HideSayChatImage(StoryChatPosition.RightChat);
            m_textContent.SetActive(false);

            // The roots are deactivated as well as tweened away; ShowSayChatImage reactivates the
            // side it shows on the next line.
            leftRoot.gameObject.SetActive(false);
            rightRoot.gameObject.SetActive(false);
        }
    }

    public void SetNeedDestory(bool isNeedClose)
    {
        Debug.LogError("set  isNeedDestory::" + isNeedDestory);
        this.isNeedDestory = isNeedClose;
    }


    private void ShowSayChatImage()
    {
        // SayChat sets at most one of leftShow and rightShow, so the early return in the left
        // branch never skips a right-side show.
        if (leftShow)
        {
            leftRoot.gameObject.SetActive(true);
            // Same role on the same side as last time: snap to the resting position. A new role
            // starts at x -1000 and tweens to zero over 0.5 s.
            if (m_currentStoryChatContent.m_roleSid.Equals(m_lastLeftSid))
            {
                leftRoot.localPosition = Vector3.zero;
                return;
            }
            else
            {
                leftRoot.localPosition = new Vector3(-1000, 0, 0);
                iTween.MoveTo(leftRoot.gameObject, iTween.Hash("islocal", true, "position", Vector3.zero, "time", 0.5f));
            }
        }
        if (rightShow)
        {
            rightRoot.gameObject.SetActive(true);
            if (m_currentStoryChatContent.m_roleSid.Equals(m_lastRightSid))
            {
                rightRoot.localPosition = Vector3.zero;
            }
            else
            {
                rightRoot.localPosition = new Vector3(DistanceOffset, 0, 0);
                iTween.MoveTo(rightRoot.gameObject, iTween.Hash("islocal", true, "position", Vector3.zero, "time", 0.5f));
            }
        }
    }

    public void HideSayChatImage(StoryChatPosition chatPos)
    {
        // Needs a current line because the sid check below reads it; before the first SayChat this
        // does nothing.
        if (m_currentStoryChatContent == null)
            return;
        switch (chatPos)
        {
            case StoryChatPosition.LeftChat:
                // The remembered sid is cleared only when the current role is the one last shown
                // here. That role slides in again next time; the slide-out tween runs either way.
                if (m_currentStoryChatContent.m_roleSid.Equals(m_lastLeftSid))
                {
                    m_lastLeftSid = "";
                }
                Vector3 _hidePostion = new Vector3(-1000, 0, 0);
                iTween.MoveTo(leftRoot.gameObject, iTween.Hash("islocal", true, "position", _hidePostion, "time", 0.5f));
                break;

            case StoryChatPosition.RightChat:
                if (m_currentStoryChatContent.m_roleSid.Equals(m_lastRightSid))
                {
                    m_lastRightSid = "";
                }
                Vector3 _hidePostion2 = new Vector3(DistanceOffset, 0, 0);
                iTween.MoveTo(rightRoot.gameObject, iTween.Hash("islocal", true, "position", _hidePostion2, "time", 0.5f));
                break;
            case StoryChatPosition.None:
                break;
        }
    }

    /// <summary>
    /// 显示或者隐藏上下矩形栏
    /// </summary>
    /// <param name="isShowMovieBar"></param>
    public void ShowOrHideMovieBar(bool isShowMovieBar)
    {
        // Both bars move to zero when shown, and to y +220 (top) and -220 (bottom) when hidden,
        // over 0.3 s.
        if (isShowMovieBar)
        {
            iTween.MoveTo(topRoot.gameObject, iTween.Hash("islocal", true, "position", Vector3.zero, "time", 0.3f));
            iTween.MoveTo(bottomRoot.gameObject, iTween.Hash("islocal", true, "position", Vector3.zero, "time", 0.3f));

        }
        else
        {
            iTween.MoveTo(topRoot.gameObject, iTween.Hash("islocal", true, "position", new Vector3(0, 220, 0), "time", 0.3f));
            iTween.MoveTo(bottomRoot.gameObject, iTween.Hash("islocal", true, "position", new Vector3(0, -220, 0), "time", 0.3f));

        }
    }

    private void OnFinishMove()
    {
        // Only logs when the destroy flag is set; nothing is closed or destroyed here.
        if (isNeedDestory)
        {
            Debug.LogError("is need destory::" + isNeedDestory);
        }
    }

    public void SayChat(StoryChatContent chatContent)
    {
        // The role name shown is xzName joined directly with name from the StoryRoleConfig entry
        // for the line's sid.
        StoryRoleConfig _config = Config.getConfig("StoryRoleConfig")[chatContent.m_roleSid] as StoryRoleConfig;
        m_roleName.setText(_config.xzName + _config.name);

        var _namePanel = m_roleName.transform.parent;

        // Stored before anything else because ShowSayChatImage and HideSayChatImage compare
        // against this content's sid.
        m_currentStoryChatContent = chatContent;

        // A None position only hides the text box: portraits keep their state, the sids are not
        // updated and no AutoHide is scheduled.
        if (chatContent.ChatPosition == StoryChatPosition.None)
        {
            m_textContent.SetActive(false);
        }
        else
        {
            leftShow = false;
            rightShow = false;
            m_textContent.SetActive(true);

            m_textField.setText(chatContent.ChatContent);
            var _change = m_textField.GetComponent<TypewriterEffect>();
            // Traditional and simplified Chinese type at 100 characters per second; other
            // languages keep the speed already set on the component. ResetToBeginning restarts the
            // typing for the new text.
            if(Main.inst.LangType == Lang.EType.TW || Main.inst.LangType==Lang.EType.zh)
                _change.charsPerSecond = 100;
            _change.ResetToBeginning();
            Transform _rootObject = null;

            if (chatContent.ChatPosition == StoryChatPosition.LeftChat)
            {
                leftShow = true;
                _rootObject = m_leftRootScale;
                m_textField.transform.localPosition = new Vector3(100, 0, 0);

                // The name plate is mirrored by the sign of its x: for example x 150 becomes -150
                // on the left and stays 150 on the right.
                Vector3 _pos = _namePanel.localPosition;
                float x = Mathf.Abs(_pos.x);
                _pos.x = -x;
                _namePanel.localPosition = _pos;
            }
            else if (chatContent.ChatPosition == StoryChatPosition.RightChat)
            {
                rightShow = true;
                _rootObject = m_rightRootScale;
                m_textField.transform.localPosition = new Vector3(-100, 0, 0);

                Vector3 _pos = _namePanel.localPosition;
                float x = Mathf.Abs(_pos.x);
                _pos.x = x;
                _namePanel.localPosition = _pos;
            }

            if (null == _rootObject)
            {
                Debug.Log("_rootObject is null, and the direction is " + chatContent.ChatPosition);
            }
            FUITexture _texture = _rootObject.transform.Find("image").GetComponent<FUITexture>();
            // The portrait loads asynchronously from icon + "_Show"; sizing happens in the
            // callback once the texture exists.
            _texture.load(_config.icon +"_Show", () =>
            {
                _texture.MakePixelPerfect();
                _config.OnMakeTransformPerfect(_texture, _config.icon + "_Show");
            } );
            ShowSayChatImage();

            // The other side is hidden after this side is shown, and then this side's sid is
            // recorded. The order matters: ShowSayChatImage must compare against the previous sid
            // before it is overwritten.
            if (chatContent.ChatPosition == StoryChatPosition.LeftChat)
            {
                HideSayChatImage(StoryChatPosition.RightChat);
                m_lastLeftSid = chatContent.m_roleSid;
            }
            else if (chatContent.ChatPosition == StoryChatPosition.RightChat)
            {
                HideSayChatImage(StoryChatPosition.LeftChat);
                m_lastRightSid = chatContent.m_roleSid;
            }


            m_lastStoryChatContent = chatContent;
            // Any pending AutoHide from an earlier line is cancelled, so only the newest line's
            // HideDelayTime (in seconds) counts.
            if (IsInvoking("AutoHide"))
            {
                CancelInvoke("AutoHide");
            }

            Invoke("AutoHide", chatContent.HideDelayTime);
        }
    }

    void AutoHide()
    {
        // Unity's overloaded == makes this true once the view has been destroyed, so a late Invoke
        // does nothing.
        if (null == this)
            return;
        // Hides the side of the last positioned line and empties the text so a reopened box starts
        // blank.
        HideSayChatImage(m_lastStoryChatContent.ChatPosition);
        m_textField.setText("");
        m_textContent.SetActive(false);
    }

    public void ShowMask(bool _flag)
    {
        // Toggles the Mask object that Awake finds and starts hidden.
        M_mask.SetActive(_flag);
    }
}
