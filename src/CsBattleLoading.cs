/*
 * Loading screen whose progress bar follows CsSetProgress events and which closes itself on
 * CsLoadMapOver; Awake subscribes to both and OnDestroy unsubscribes.
 */
using UnityEngine;

public class CsBattleLoading : BaseViewWidgets
{
    
    [ViewComponentBind(ParentPath="Content/")] 
    public FUIProgress UI_FProgress;
    
    [ViewComponentBind(ParentPath="Content/")] 
    public FUILabel UI_Label;
    
    [ViewComponentBind(ParentPath="Content/")] 
    public Transform UI_Widgets;


    protected override void Awake()
    {
        base.Awake();
        GlobalEvent.add(eEventName.CsSetProgress,SetProgress);
        GlobalEvent.add(eEventName.CsLoadMapOver,LoadMapOver);
        // Each progress change tweens over 0.5 seconds, and the tween is set not to ignore time
        // scale.
        UI_FProgress.TweenTime = 0.5f;
        UI_FProgress.TweenIgnoreTimeScale = false;
        
    }

    private void LoadMapOver(params object[] param)
    {
        Close();
    }
	 public void SetProgress(params object[] args)
	 {
        // args[0] is converted with Utils.ObjToFloat, so the event may carry any boxed value that
        // helper accepts.
        float progress = Utils.ObjToFloat(args[0]);
        UI_FProgress.SetValue(progress);

    }

    protected override void OnDestroy()
    {
        GlobalEvent.remove(eEventName.CsSetProgress, SetProgress);
        GlobalEvent.remove(eEventName.CsLoadMapOver, LoadMapOver);
        base.OnDestroy();
    }
}
