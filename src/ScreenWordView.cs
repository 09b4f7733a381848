/*
 * Shows a line of text in one of two styles picked by the show arguments: a scroll panel whose
 * label slides upward, or a typewriter label. Awake caches the two labels and the panel. Open
 * reads the style, the text and a duration from ShowArgs, and a positive duration schedules the
 * view to close.
 */
using UnityEngine;

public class ScreenWordView : BaseView
{
    private FUILabel wordContent;

    private FUILabel scrollWord;

    private UIPanel scrollPanel;

    protected override void Awake()
    {
        base.Awake();
        wordContent = transform.Find("typeWord").GetComponent<FUILabel>();
        scrollPanel = transform.Find("Scroll View").GetComponent<UIPanel>();
        scrollWord = scrollPanel.GetComponentInChildren<FUILabel>();
    }


    public void Open()
    {
        // ShowArgs must hold, in this order, the WordShowType, the string and a boxed float. A
        // boxed int or double at index 2 would fail the cast.
        AnimationAction.WordShowType type = (AnimationAction.WordShowType)ShowArgs[0];
        string content = (string)ShowArgs[1];
        float time = (float)ShowArgs[2];
        switch (type)
        {
            case AnimationAction.WordShowType.DarkScrollUp:
                wordContent.gameObject.SetActive(false);
                scrollPanel.gameObject.SetActive(true);
                scrollWord.setText(content);

                // The tween starts after 0.3 seconds and moves the label in local space to height
                // 400 over 8 seconds.
                SetTimeout.add(0.3f, new CallBack(()
                   =>
                {
                    TweenPosition.Begin(scrollWord.gameObject, 8, new Vector3(0, 400, 0), false);
                }), true);

                break;
            case AnimationAction.WordShowType.DarkTypeWriter:
                scrollPanel.gameObject.SetActive(false);
                wordContent.gameObject.SetActive(true);
                TypewriterEffect typeWriter = wordContent.GetComponent<TypewriterEffect>();
                // French and Russian text types at 80 characters per second; other languages keep
                // the component's own rate.
                if (Main.inst.LangType == Lang.EType.FR|| Main.inst.LangType== Lang.EType.Russia)
                {
                    typeWriter.charsPerSecond = 80;
                }
                wordContent.setText(content);
                break;
        }

        // A time of zero or less leaves the view open until something else closes it.
        if (time > 0)
        {
            SetTimeout.add(time,
                new CallBack(() =>
                {
                    close<ScreenWordView>();
                }), true);
        }

    }

}
