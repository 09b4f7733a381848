/*
 * Floating tip label. Each Init overload places the tip, sets its text, moves it 70 units up with
 * iTween and fades the label toward alpha 0.5 with TweenAlpha. When the move completes, Dispose
 * runs and clears the owning view's mLastStr. The overloads differ only in timing, font size and
 * colour.
 */
using UnityEngine;


/// <summary>
/// 小提示控件
/// </summary>
public class SmallTipsItem : BaseViewWidgets
{
    public FUILabel UI_Label;
    public UISprite bg;
    private SmallTipsView mSmallTipsView;

    protected override void Awake()
    {
        base.Awake();
        UI_Label = transform.Find("Label").GetComponent<FUILabel>();
        bg = this.transform.GetComponent<UISprite>();
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public void Init(SmallTipsView smallTipsView,string str, Vector3 pos, float duration = 2f)
    {
        this.mSmallTipsView = smallTipsView;
        transform.localPosition = pos;
        UI_Label.text = str;

        // The move target is 70 units above the start position.
        pos.y += 70;
        // A duration under 2 gives a linear move and fade over that duration; otherwise the move
        // takes a fixed 1.5 seconds with easeOutBack while the fade uses the full duration. For
        // example, 1 gives a 1s move and a 1s fade, and 3 gives a 1.5s move and a 3s fade.
        if (duration < 2f)
        {
            iTween.MoveTo(this.gameObject,
                            iTween.Hash("time", duration, "position", pos, "easeType", iTween.EaseType.linear, "f_oncomplete", new CallBack(Dispose)));

            TweenAlpha.Begin(UI_Label.gameObject, duration, 0.5f);
        }
        else
        {
            iTween.MoveTo(this.gameObject,
                            iTween.Hash("time", 1.5f, "position", pos, "easeType", iTween.EaseType.easeOutBack, "f_oncomplete", new CallBack(Dispose)));
            TweenAlpha.Begin(UI_Label.gameObject, duration, 0.5f);
        }
    }

    /// <summary>
    /// Sets the font size and uses a fixed 1.5s move and a 2s fade.
    /// </summary>
    public void Init(SmallTipsView smallTipsView,string str, Vector3 pos, int size)
    {
        this.mSmallTipsView = smallTipsView;
        transform.localPosition = pos;
        UI_Label.text = str;
        UI_Label.fontSize = size;

        pos.y += 70;
        iTween.MoveTo(this.gameObject,
                        iTween.Hash("time", 1.5f, "position", pos, "easeType", iTween.EaseType.easeOutBack, "f_oncomplete", new CallBack(Dispose)));
        TweenAlpha.Begin(UI_Label.gameObject, 2f, 0.5f);
    }

    /// <summary>
    /// Same as the size overload, with the label colour set as well.
    /// </summary>
    public void Init(SmallTipsView smallTipsView, string str, Vector3 pos, int size, Color color)
    {
        this.mSmallTipsView = smallTipsView;
        transform.localPosition = pos;
        UI_Label.text = str;
        UI_Label.fontSize = size;
        UI_Label.color = color;

        pos.y += 70;
        iTween.MoveTo(this.gameObject,
                        iTween.Hash("time", 1.5f, "position", pos, "easeType", iTween.EaseType.easeOutBack, "f_oncomplete", new CallBack(Dispose)));
        TweenAlpha.Begin(UI_Label.gameObject, 2f, 0.5f);
    }

    public override void Dispose()
    {
        base.Dispose();
        // mSmallTipsView is set only by Init, so Dispose needs one of the Init overloads to have
        // run first.
        mSmallTipsView.mLastStr = "";
    }
}
