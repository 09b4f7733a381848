/*
 * Init waits 2 seconds, resets BattleSceneManager's PauseCount to zero, runs the optional
 * callback, then closes the view if it still exists.
 */
using UnityEngine;

public class GameOverOnTimeView : BaseViewWidgets {
    private Animator m_Animator;
    private ParticleSystem m_ParticleSystem;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnDestroy() {
    }

    protected override void OnShow() {
        base.OnShow();
    }

    public void Init(CallBack callBack) {
        SetTimeout.add(2f, () =>
        {
            BattleSceneManager.inst.PauseCount = 0;
            if (callBack != null)
                callBack();
            if (null != this)
                Close();
        });
    }
}
