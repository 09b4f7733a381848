/*
 * Floats short text tips. Each tip is a clone of the "Temp" child placed under "Content", animated
 * with NGUI position, scale and alpha tweens, and destroyed from a tween callback. ShowTips
 * chooses an overload by argument count, and Start calls it once with the view's show arguments.
 * Plain and outlined single tips are kept in list, and each new one pushes the older ones up
 * through AddLabel. A List<string> message is shown one string at a time, each starting once the
 * previous one has faded in.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 各种Tips显示面板
/// </summary>
public class TextTipsView : BaseView
{
    private Transform trans;                        // 本体
    private Transform TemplateLabel;                // 文字模板
    private Transform UIContainer;                  // 文字父本体
    List<GameObject> list = new List<GameObject>(); //放label的地方
    /// <summary>
    /// offset is added to the caller's y for single tips. lineHight is shared by the move tween and
    /// by AddLabel, and each show method rewrites it before use: 40 plain, 15 outlined, 77 for a
    /// string list.
    /// </summary>
    private float offset = 80;                      //偏移值
    private float lineHight = 40;                   //上移高度

    protected override void Awake()
    {
        base.Awake();
        trans = this.transform;
        TemplateLabel = trans.Find("Temp");
        UIContainer = trans.Find("Content");
    }

    protected override void Start()
    {
        base.Start();
        ShowTips(ShowArgs);
    }

    public void ShowTips(object[] args)
    {
        // args[0] is the message. One argument uses position zero; two add a Vector3 position;
        // four add outline distance and a 0-255 RGB color; five add a font size. Any other count
        // shows nothing.
        var arg0 = args[0];
        Vector3 pos = Vector3.zero;
        if (args.Length == 1)
        {
            ShowTip(arg0, pos);
        }
        else if (args.Length == 2)
        {
            pos = (Vector3)args[1];
            ShowTip(arg0, pos);
        }
        else if (args.Length == 4)
        {
            pos = (Vector3)args[1];
            Vector2 effectVec = (Vector2)args[2];
            Vector3 effectColorRgb = (Vector3)args[3];
            ShowTip(arg0, pos, effectVec, effectColorRgb);
        }
        else if (args.Length == 5)
        {
            pos = (Vector3)args[1];
            Vector2 effectVec = (Vector2)args[2];
            Vector3 effectColorRgb = (Vector3)args[3];
            int fontSize = (int)args[4];
            ShowTip(arg0, pos, effectVec, effectColorRgb, fontSize);
        }
    }

    /// <summary>
    /// 显示str tips
    /// </summary>
    /// <param name="msg"></param>
    public void ShowTip(object msg, Vector3 pos)
    {
        var go = NGUITools.AddChild(UIContainer.gameObject, TemplateLabel.gameObject);
        go.SetActive(true);

        // Plain tips must receive a string. They use font size 30 and start at half alpha;
        // AddLabel raises them to 1 once a newer tip arrives.
        go.GetComponent<UILabel>().text = (string)msg;
        go.GetComponent<UILabel>().alpha = 0.5f;
        go.GetComponent<UILabel>().fontSize = 30;

        lineHight = 40;

        // Example: pos (0, 0, 0) starts the label at y 80. The move tween lifts it to y 120 in 0.5
        // s, overshooting to 1.1 of the way at 80% of the time.
        pos.y += offset;
        go.transform.localPosition = pos;

        TweenPosition moveTween = go.AddComponent<TweenPosition>();
        moveTween.duration = 0.5f;
        moveTween.from = go.transform.localPosition;
        moveTween.to = go.transform.localPosition + new Vector3(0f, lineHight, 0f);
        moveTween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0f),
                                                  new Keyframe(0.8f, 1.1f),
                                                  new Keyframe(1f, 1.0f));

        TweenAlpha alphaTween = go.AddComponent<TweenAlpha>();
        // The fade starts after a 1.3 s delay and lasts 0.5 s. Its finish removes the label from
        // list before destroying it, so AddLabel never moves a destroyed object.
        alphaTween.delay = 1.3f;
        alphaTween.duration = 0.5f;
        alphaTween.from = 1f;
        alphaTween.to = 0f;
        alphaTween.SetOnFinished(() =>
        {
            list.Remove(go);
            GameObject.Destroy(go);
        });

        TweenScale scaleTween = go.AddComponent<TweenScale>();
        scaleTween.duration = 0.5f;
        // Grows from zero to full size over 0.5 s, overshooting to 1.2 at 80% of the time.
        scaleTween.from = Vector3.zero;
        scaleTween.to = Vector3.one;
        scaleTween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0f),
                                               new Keyframe(0.8f, 1.2f),
                                               new Keyframe(1f, 1.0f));
        AddLabel(go);
    }

    public void ShowTip(object msg, Vector3 pos, Vector2 effectVec, Vector3 effectColorRgb, int fontSize = 20)
    {
        // Any message that is not a string is cast to List<string>; other types throw.
        if (msg is string)
        {
            ShowTipString((string)msg, pos, effectVec, effectColorRgb, fontSize);
        }
        else
        {
            ShowTipStringArr((List<string>)msg, pos, effectVec, effectColorRgb, fontSize);
        }
    }

    void ShowTipString(string msg, Vector3 pos, Vector2 effectVec, Vector3 effectColorRgb, int fontSize)
    {
        var go = NGUITools.AddChild(UIContainer.gameObject, TemplateLabel.gameObject);
        go.SetActive(true);
        var label = go.GetComponent<FUILabel>();
        label.fontSize = fontSize;
        label.text = msg;
        label.effectStyle = UILabel.Effect.Outline8;
        label.effectDistance = effectVec;
        // Color channels arrive as 0-255 and are scaled to 0-1; for example, (255, 128, 0) becomes
        // (1, about 0.5, 0).
        label.effectColor = new Color(effectColorRgb.x / 255, effectColorRgb.y / 255, effectColorRgb.z / 255);
        label.alpha = 0.5f;

        // A smaller rise than plain tips, and AddLabel below uses this 15 for its spacing too.
        lineHight = 15;

        pos.y += offset;
        go.transform.localPosition = pos;

        TweenPosition moveTween = go.AddComponent<TweenPosition>();
        moveTween.duration = 0.5f;
        moveTween.from = go.transform.localPosition;
        moveTween.to = go.transform.localPosition + new Vector3(0f, lineHight, 0f);
        moveTween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0f),
                                                  new Keyframe(0.8f, 1.1f),
                                                  new Keyframe(1f, 1.0f));

        TweenAlpha alphaTween = go.AddComponent<TweenAlpha>();
        alphaTween.delay = 1.3f;
        alphaTween.duration = 0.5f;
        alphaTween.from = 1f;
        alphaTween.to = 0f;
        alphaTween.SetOnFinished(() =>
        {
            list.Remove(go);
            GameObject.Destroy(go);
        });

        TweenScale scaleTween = go.AddComponent<TweenScale>();
        scaleTween.duration = 0.5f;
        scaleTween.from = Vector3.zero;
        scaleTween.to = Vector3.one;
        scaleTween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0f),
                                               new Keyframe(0.8f, 1.2f),
                                               new Keyframe(1f, 1.0f));
        AddLabel(go);
    }

    private void AddLabel(GameObject g)
    {
        // Before g is added, every stacked label gets a new move tween upward from its current y
        // by (count - i + 1) * lineHight, so older labels move farther. Example with two stacked
        // labels and lineHight 40: the first rises 120 and the second 80. They are also set to
        // full alpha.
        for (int i = 0; i < list.Count; ++i)
        {
            GameObject obj = list[i];
            TweenPosition.Begin(obj, 0.5f, new Vector3(obj.transform.localPosition.x, (list.Count - i + 1) * lineHight + obj.transform.localPosition.y));
            obj.GetComponent<UILabel>().alpha = 1f;
        }
        list.Add(g);
    }

    public void ShowTipStringArr(List<string> msg, Vector3 pos, Vector2 effectVec, Vector3 effectColorRgb, int fontSize)
    {
        ShowTipStr(msg, pos, effectVec, effectColorRgb, fontSize);
    }

    private void ShowTipStr(List<string> msg, Vector3 pos, Vector2 effectVec, Vector3 effectColorRgb, int fontSize)
    {
        var go = NGUITools.AddChild(UIContainer.gameObject, TemplateLabel.gameObject);
        go.SetActive(true);
        var label = go.GetComponent<FUILabel>();
        label.fontSize = fontSize;
        // Shows only the first string. The list must hold at least one entry, and since it is the
        // caller's own list, it is emptied as the chain proceeds.
        label.text = msg[0];
        label.effectStyle = UILabel.Effect.Outline8;
        label.effectDistance = effectVec;
        label.effectColor = new Color(effectColorRgb.x / 255, effectColorRgb.y / 255, effectColorRgb.z / 255);
        label.alpha = 0.3f;

        // These labels are never added to list, so AddLabel does not push them. They start at pos
        // with no offset, rise 77 over 0.9 s, and are destroyed when the move finishes.
        lineHight = 77;

        go.transform.localPosition = pos;

        TweenPosition moveTween = go.AddComponent<TweenPosition>();
        moveTween.duration = 0.9f;
        moveTween.from = go.transform.localPosition;
        moveTween.to = go.transform.localPosition + new Vector3(0f, lineHight, 0f);
        moveTween.SetOnFinished(() =>
        {
            GameObject.Destroy(go);
        });

        TweenAlpha t_alpha = go.AddComponent<TweenAlpha>();
        t_alpha.duration = 0.3f;
        t_alpha.from = 0;
        t_alpha.to = 1f;
        // When the 0.3 s fade-in ends, the same tween is reset to fade out over 0.3 s, and its
        // finish callback is replaced with an empty one so this handler does not run again. The
        // first string is then removed, and the next one, if any, starts at the same position
        // while this label keeps rising and fading.
        t_alpha.SetOnFinished(() => {
            t_alpha.duration = 0.3f;
            t_alpha.from = 1f;
            t_alpha.to = 0;
            t_alpha.ResetToBeginning();
            t_alpha.enabled = true;
            t_alpha.SetOnFinished(() => {
            });
            msg.RemoveAt(0);
            if (msg.Count > 0)
            {
                ShowTipStr(msg, pos, effectVec, effectColorRgb, fontSize);
            }
        });
    }
}
