/*
 * Turns story-script commands into screen events and role animations. PlayWordAnimation and
 * ScreenFadeInEffect only pack their arguments into global events for whatever listens.
 * PlayAnimation drives the role's Animator directly and can spawn an effect through CreateEffect
 * first. It then uses a chain of SetTimeout callbacks to read the clip now playing, re-enable the
 * role view when the clip ends and put the role back into idle. CreateEffect splits its path
 * string into entries and loads each one asynchronously, so the effects appear only after the
 * method has returned.
 */
using System;
using UnityEngine;

//相关动作
public class AnimationAction
{
    public enum ScreenEffectType
    {
        DarkPartSceen = 0,//部分暗部
        ScreenFadeIn = 1,//淡入
    }

    /// <summary>
    /// The integer showType given to PlayWordAnimation is cast straight to these values.
    /// </summary>
    public enum WordShowType
    {
        DarkTypeWriter = 1,//黑屏打字机
        DarkScrollUp = 2,//黑屏往上滚动
    }

    /// <summary>
    /// PlayAnimation parses these member names from strings and passes the name to Animator.Play as
    /// a state name. Each name must therefore match an Animator state name exactly, and the clip
    /// name is built from it as well.
    /// </summary>
    public enum eAnimationName
    {
        skill_0 = 0,
        skill_1 = 1,
        skill_2 = 2,
        skill_3 = 3,
        skill_4 = 4,
        skill_5 = 5,
        idle = 6,
        hurt = 7,
        death = 8,
        hurt3 = 9,
        salute = 10,
    }

    /// <summary>
    /// 在屏幕中央显示文字
    /// </summary>
    public void PlayWordAnimation(string word,int showType,float destoryDelayTime)
    {
        // The cast does no range check, so a value such as 3 is passed on as an undefined
        // WordShowType.
        WordShowType wordShowType = (WordShowType)showType;
        // Listeners receive the display type, then the text, then the delay, in this array order.
        GlobalEvent.dispatch(eEventName.ScreenWordShow,new object[]{wordShowType,word,destoryDelayTime});
    }

    /// <summary>
    /// 在淡入淡出时颜色的改变
    /// </summary>
    /// <param name="effectColor"></param>
    /// <param name="duraTime"></param>
    /// <param name="fadeInTime"></param>
    /// <param name="fadeOutTime"></param>
    public void ScreenFadeInEffect(string effectColor,float duraTime,float fadeInTime, float fadeOutTime)
    {
        // Double-quote characters are removed before StrToColor, so a color written in quotes in
        // the script still parses. The fade-in and fade-out times become the tween start and end
        // times.
        GlobalEvent.dispatch(eEventName.ScreenMaskShow,
            new object[]{new ScreenMaskInfo(){durationTime = duraTime, tweenBeginTime = fadeInTime, tweenEndTime = fadeOutTime,maskColor = Utils.StrToColor(effectColor.Replace("\"",""))}});
    }

    /// <summary>
    /// 角色播放动画
    /// </summary>
    /// <param name="_sid">角色的sid</param>
    /// <param name="_animationName">动画名</param>
    /// <param name="_effect">动画的特效</param>
    public void PlayAnimation(string _sid, string _animationName, string _effect,int _stayAnimation = 0)
    {
        // This flag is cleared before any early return, so the banner stays disabled even when the
        // role is missing.
        GameStoryManager.AllowSkillBanner = false;

        RoleConfig _roleConfig = Config.get<RoleConfig>(_sid);
        Animator _Animator = null;
        BattleRoleView _battleRoleView = StorySceneManager.inst.GetRoleViewByUid (_sid);
        // An unknown sid ends the call silently, with no animation and no effect.
        if (null == _battleRoleView) return;

        // Enum.Parse is case-sensitive and throws ArgumentException for a name outside
        // eAnimationName, after the banner flag has already been cleared. A numeric string such as
        // "7" parses to hurt.
        eAnimationName _name = (eAnimationName)Enum.Parse(typeof(eAnimationName), _animationName);

        if (!_effect.IsNullOrEmpty())
        {
            // The effect is attached to this role by CreateEffect and destroyed after 4 seconds.
            CreateEffect(_sid,_effect,Vector3.zero, 4.0f);
        }

        // Only the first Animator found on the role or its children is driven.
        _Animator = _battleRoleView.GetComponentInChildren<Animator>();
        if (null != _Animator)
        {
            _Animator.Play(_name.ToString());
        }

        String _clipName = "";
        // If no clip matches, this default stands. The role then returns to idle about 1.1 s after
        // Play: 0.1 + (1.0 − 0.1) + 0.1.
        float _length = 1.0f;

        // Unity applies Animator.Play on its next update, so clip info is read 0.1 s later, once
        // the new state is current.
        SetTimeout.add(0.1f,()=>
            {
                if (null == _Animator) return;
                AnimatorClipInfo[] _clips = _Animator.GetCurrentAnimatorClipInfo(0);

                if (null != _clips)
                {
					// The expected clip name is modelResName + "_" + state name, for example
					// "hero_hurt". With no config, _clipName stays empty and no clip matches.
					RoleConfig _storySceneRoleConfig = Config.getConfig("RoleConfig")[_sid] as RoleConfig;
                    for (int i = 0; i < _clips.Length; i++)
                    {
                        if (null != _storySceneRoleConfig) _clipName = _storySceneRoleConfig.modelResName + "_" + _name;
                        if (_clips[i].clip.name.Equals(_clipName))
                        {
                            // With a 2.0 s clip, the next timeout waits 1.9 s, so it fires at the
                            // clip's end, 2.0 s after Play.
                            _length = _clips[i].clip.length;

                            break;
                        }
                    }
                }
                // 0.1 s is subtracted to make up for the delay already spent before the clip was
                // measured.
                SetTimeout.add(_length - 0.1f,()=>
                    {
                        if (null == _battleRoleView) return;

                        // The view and its effect triggering are switched back on only once the
                        // clip has finished.
                        _battleRoleView.enabled = true;
                        _battleRoleView.Effect.IsCanTriggerAction = true;
                        SetTimeout.add(0.1f,()=>
                        {
                            if (null == _Animator)
                            {
                                return;
                            }

                            // Any nonzero _stayAnimation leaves the role in the state it just
                            // played.
                            if (_stayAnimation.Equals(0))
                            {
                                // A death animation never returns to idle, so a dead role stays
                                // down.
                                if(_name.ToString()!="death")
                                {
                                    _Animator.Play("idle");
                                }
                            }

                        }, true, true);//延迟几帧，不然动画无法衔接
                    }, true, true);



            }, true, true);
    }

    /// <summary>
    /// 角色身上生产特效
    /// </summary>
    /// <param name="_roleSid">角色的sid.如果角色的sid为“”，则不会绑定到角色身上</param>
    /// <param name="effectPath">特效的对象。格式如：ui_skill_dadiaoli_2,Chuiben_FanZhuan,1|ui_skill_dadiaoli_3,Chuiben_biao_FanZhuan,1</param>
    /// <param name="destoryDelayTime">销毁的时间.小于0则不销毁</param>
    private void CreateEffect(String _roleSid, string effectPath, Vector3 pos, float destoryDelayTime = 1.0f)
    {
        // An empty string or "0" means no effect.
        if (effectPath.IsNullOrEmpty() || effectPath.Equals("0")) return;

        BattleRoleView _battleRoleView = null;

        if (!string.IsNullOrEmpty(_roleSid))
        {
            _battleRoleView = StorySceneManager.inst.GetRoleViewByUid(_roleSid);
        }

        // An empty or unknown sid is logged and ends the call, so this method never creates an
        // unattached effect.
        if (null == _battleRoleView)
        {
            Log.l("There is not a role with the Sid " + _roleSid);
            return;
        }

        String[] _effArgs = null;

        _effArgs = effectPath.Split('|');

        int _len = _effArgs.Length;

        for (int _i = 0; _i < _len; ++_i)
        {
            // Each entry is split on '&' into asset name, effect key and flag, such as "a&b&1".
            // The callback reads all three parts, so an entry with fewer parts throws an
            // IndexOutOfRangeException there.
            String[] _args = _effArgs[_i].Split('&');
            String _path = "";
            _path = Paths.getEffectPath(_args[0]);
            // Loading is asynchronous. _args and _path are declared inside the loop, so each
            // callback captures its own entry.
            AssetsCachePool.Load(null, _path, delegate (CacheInfoData assets, object[] args)
                {
                    if (assets == null)
                    {
                        Log.error("Can not find the effect named " + _args[1] + " with the path of  " + _path);
                        return;
                    }
                    GameObject _think = (GameObject)(object)assets.assetsData.DebugObj;
                    if (null == _think)
                    {
                        Log.error("Can not find the effect named " + _args[1] + " with the path of  " + _path);
                        return;
                    }
                    GameObject _eff = null;
                    Transform _transform = null;

                    // The loaded object must carry an InspectorEffectLinkTool, which maps effect
                    // keys to child transforms.
                    InspectorDictionaryEx.DicValue _effectData = (_think.GetComponent<InspectorEffectLinkTool>()).DicGet(_args[1], _args[2].Equals("1"));

                    _effectData = (_think.GetComponent<InspectorEffectLinkTool>()).DicGet(_args[1]);

                    if (null != _effectData)
                    {
                        _transform = _effectData.Transf;

                    }
                    else
                    {
                        Debug.LogError("Can not find the effect named " + _args[1] + " with the path of  " + _path);
                    }

                    if (null == _transform) return;


                    // The named child is cloned, so the cached asset itself is left untouched.
                    _eff = GameObject.Instantiate(_transform.gameObject);


                    // The role always exists at this point, so the local zero below overrides pos
                    // and the effect sits at the role's origin.
                    _eff.transform.position = pos;
                    if (null != _battleRoleView)
                    {
                        _eff.transform.parent = _battleRoleView.transform;

                        _eff.transform.localPosition = Vector3.zero;
                    }

                    // A negative delay keeps the effect until something else removes it.
                    if (destoryDelayTime >= 0.0f)
                        GameObject.Destroy(_eff, destoryDelayTime);
                });
        }
    }
}
