/*
 * Scrolls one notice across a clipped strip and then retires it. Init places the notice just past
 * the right edge and tweens it left at a fixed speed. Stay waits 4 s, then Over runs the first
 * callback and fades the notice out. Over2 runs the second callback 6 s later and disposes the
 * notice.
 */
using UnityEngine;

/// <summary>
/// 滚动通知条目
/// </summary>
public class RollingTip : BaseViewWidgets
{
    public FUILabel messege; 
    public int type;
    public string sID;
    int ViewWidth;
    
    int StrWidth;
    CallBack  callback;
    CallBack Acallback;
    Vector3 target; 

    protected override void Awake()
    {
        base.Awake();
        messege = transform.GetComponent<FUILabel>();
    }
    protected override void OnShow()
    {
        base.OnShow();
    }

    public void Init(string _str ,Color _color ,int _ViewWidth  ,Vector3 _targetpos ,CallBack _back2, CallBack _back)
    {
        messege.text = _str;
        ViewWidth = _ViewWidth;
        StrWidth = messege.width;
        target = _targetpos;
        callback = _back;
        Acallback = _back2;
        // Starts half of the label width plus half of the view width to the right of the target.
        // With a 300-wide label in an 800-wide view, it starts at x = 550.
        transform.localPosition = target + new Vector3(((float)StrWidth + ViewWidth) * 0.5f, 0, 0);
   
        iTween.MoveTo(gameObject,
            iTween.Hash("isLocal", true,
               "position", TweenTargetPos(_ViewWidth),
               "speed", 150,
               "easetype", iTween.EaseType.linear,
               "f_oncomplete", new CallBack(Stay)));
    }

 
    void Stay()
    {
        SetTimeout.add(4f,new CallBack(Over) , true, true);
    }
   
    void Over()
    {
        // Unity's overloaded equality reports a destroyed object as null, so timers that fire
        // after destruction do nothing.
        if (this == null)
            return;
        Acallback();
        TweenAlpha.Begin(this.gameObject, 1f, 0f);
        SetTimeout.add(6f, new CallBack(Over2), true, true); 
    }

   
    void Over2()
    {
        if (this  == null)
            return;
        callback();
        Dispose(); 
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Cancels both pending steps so neither callback runs after the notice closes.
        SetTimeout.remove(new CallBack(Over2));
        SetTimeout.remove(new CallBack(Over));
    }

     
    Vector3 TweenTargetPos(float limitWidth)
    {
        Vector3 pos = Vector3.zero;
        float everyRowWidth = messege.localSize.x ;

        // A label that fits stops left-aligned: with limit 800 and width 300, x = -250. A wider
        // label stops right-aligned: with width 1200, x = -200, so its right edge sits at 400.
        if (everyRowWidth <= limitWidth)
            pos.x = -limitWidth / 2 + everyRowWidth / 2;
        else
            pos.x = limitWidth / 2 - everyRowWidth / 2;
        return pos;
    }
}
