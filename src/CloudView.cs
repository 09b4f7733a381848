/*
 * Plays the cloud transition cover. On show it runs the "close" clip and listens for a release
 * signal: a full-screen view being shown, or CloudOpen, depending on the CloudFunType argument.
 * The "open" clip plays only once both the close clip has finished and the signal has arrived, in
 * either order, tracked by IsClosed and IsReceived. Finishing "open" closes the view. When time
 * scale is zero, clips are stepped by real time in a coroutine.
 */
using System.Collections;
using UnityEngine;

public class CloudView : BaseView
{
    const string OPEN_ANIM="open";
    const string CLOSE_ANIM = "close";
    /// <summary>
    /// 动画组件
    /// </summary>
    private Animation cAnim;

    /// <summary>
    /// 是否关闭
    /// </summary>
    private bool IsClosed = false;

    /// <summary>
    /// 收到信号
    /// </summary>
    private bool IsReceived = false;

    protected override void Awake()
    {
        base.Awake();
        this.cAnim = this.GetComponent<Animation>();
    }

    protected override void OnShow()
    {
        base.OnShow();

        // ShowArgs[0] must be a CloudFunType. LevelView and Other both wait for CloudOpen.
        CloudFunType _type = (CloudFunType)ShowArgs[0];

        PlayAnim(CLOSE_ANIM);
        if (_type == CloudFunType.SceneManager)
        {
            AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewShow, OnFullViewShow);
        }
        else if (_type == CloudFunType.LevelView)
        {
            AddEventListenerTarget(GlobalEvent.inst, eEventName.CloudOpen, OnCloudOpen);
        }
        else if (_type == CloudFunType.Other)
        {
            AddEventListenerTarget(GlobalEvent.inst, eEventName.CloudOpen, OnCloudOpen);
        }

    }

    /// <summary>
    /// 全屏界面打开
    /// </summary>
    /// <param name="args"></param>
    private void OnFullViewShow(object[] args)
    {
        // Only views of type FullView count as the signal; other views being shown are ignored.
        BaseView _view = (BaseView)args[0];
        if (_view.ViewInfo.ViewType == eViewType.FullView)
        {
            IsReceived = true;
            if (IsClosed)
            {
                PlayAnim(OPEN_ANIM);
            }
        }
    }

    /// <summary>
    /// 祥云打开
    /// </summary>
    /// <param name="args"></param>
    private void OnCloudOpen(object[] args)
    {
        IsReceived = true;
        if (IsClosed) PlayAnim(OPEN_ANIM);
    }

    /// <summary>
    /// 动画完成
    /// </summary>
    /// <param name="anim"></param>
    public void OnCloudOver(string anim)
    {
        // Public entry for clip completion, also used as the coroutine's callback. After "close"
        // it reports completion asynchronously and opens at once if the signal already came;
        // otherwise the listener opens it later.
        if (anim.Equals(CLOSE_ANIM))
        {
            GlobalEvent.dispatchAsync(eEventName.CloudCloseComplete);
            IsClosed = true;
            if (IsReceived) PlayAnim(OPEN_ANIM);
        }
        else if (anim.Equals(OPEN_ANIM))
        {
            Close();
        }
    }

    

    private void PlayAnim(string anim)
    {
        // At zero time scale the Animation would not advance on its own, so the clip is sampled
        // manually by real time.
        if(Time.timeScale<=0f)
            StartCoroutine(Play(cAnim, anim,false,OnCloudOver));
        else
            cAnim.Play(anim);
    }

    /// <summary>
    /// 播放
    /// </summary>
    /// <param name="animation"></param>
    /// <param name="clipName"></param>
    /// <param name="useTimeScale"></param>
    IEnumerator Play(Animation animation, string clipName, bool useTimeScale,CallBack<string> onComplete)
    {
        if (!useTimeScale)
        {
            var _currState = animation[clipName];
            bool isPlaying = true;
            float _progressTime = 0F;
            float _timeAtLastFrame = 0F;
            float _timeAtCurrentFrame = 0F;
            float deltaTime = 0F;

            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();

                if (_progressTime >= _currState.length)
                {
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        _progressTime = 0.0f;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            yield return null;
            if (onComplete != null)
            {
                onComplete(clipName);
            }
        }
        else
        {
            animation.Play(clipName);
        }
    }
}
