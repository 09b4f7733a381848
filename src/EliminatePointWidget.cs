/*
 * Drives one cell on the elimination board: the sprite for its point type, the selection and
 * special-type highlights, and the disappear and YaDianNa effects. curShowEffect records which
 * highlights should be on (0 for selection, 6 to 8 for the special types). That lets CloseEffect
 * hide them for a while and RevertEffect switch the recorded ones back on. InitView can be called
 * again to show a new point on the same widget.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Timers;

public class EliminatePointWidget : BaseViewWidgets
{
    private EliminateModel model;
    public ElimPoint elimPoint;

    private UISprite pointIcon;
    private Transform ChooseEffect;
    private Transform ChooseEffect6;
    private Transform ChooseEffect7;
    private Transform ChooseEffect8;
    private Transform DisappearEffect;
    private Transform YaDianNaEffect;
    
    /// <summary>
    /// Starts at (-1, -1), outside the valid 0 to 4 board range.
    /// </summary>
    public Vector2 destination = new Vector2(-1, -1);

    private List<int> curShowEffect;

    protected override void Awake()
    {
        base.Awake();
        model = EliminateModel.inst;
        pointIcon = transform.Find("Sprite").GetComponent<UISprite>();
        ChooseEffect = transform.Find("Effect/Choose");
        ChooseEffect6 = transform.Find("Effect/Choose6");
        ChooseEffect7 = transform.Find("Effect/Choose7");
        ChooseEffect8 = transform.Find("Effect/Choose8");
        DisappearEffect = transform.Find("Effect/Disappear");
        YaDianNaEffect = transform.Find("Effect/YaDianNa");
        curShowEffect = new List<int>();
    }

    public void InitView(ElimPoint p, CallBack<GameObject> clickCall, CallBack<GameObject,bool> dragOverCall)
    {
        elimPoint = p;
        string spriteName = model.GetSpriteNameByType(elimPoint.type);
        pointIcon.spriteName = spriteName;
        // Special highlights from an earlier point are cleared on screen and in curShowEffect
        // before the new type's one is added, so a reused widget keeps no stale 6 to 8 entry;
        // selection entry 0 is kept.
        ChooseEffect6.gameObject.SetActive(false);
        ChooseEffect7.gameObject.SetActive(false);
        ChooseEffect8.gameObject.SetActive(false);
        curShowEffect.RemoveAll(e => e >= 6 && e <= 8);
        switch (elimPoint.type)
        {
            case 6:
                ChooseEffect6.gameObject.SetActive(true);
                curShowEffect.Add(elimPoint.type);
                break;
            case 7:
                ChooseEffect7.gameObject.SetActive(true);
                curShowEffect.Add(elimPoint.type);
                break;
            case 8:
                ChooseEffect8.gameObject.SetActive(true);
                curShowEffect.Add(elimPoint.type);
                break;
        }

        // Each handler is set on the sprite's listener only when supplied, so a null callback
        // leaves any earlier handler in place.
        if (clickCall != null)
        {
            UIEventListener.Get(pointIcon.gameObject).onClick = delegate (GameObject go)
            {
                clickCall(go);
            };
        }

        if (dragOverCall != null)
        {
            UIEventListener.Get(pointIcon.gameObject).onPress = delegate (GameObject go, bool press)
            {
                dragOverCall(go, press);
            };
        }
    }

    public void SetActive(bool isActive)
    {
        ChooseEffect.gameObject.SetActive(isActive);

        // Entry 0 is added or removed at most once, so repeated calls never duplicate it.
        if (isActive) { if (!curShowEffect.Contains(0)) curShowEffect.Add(0); }
        else { if (curShowEffect.Contains(0)) curShowEffect.Remove(0); }
    }

    public void ShowDisappearEffect()
    {
        // Hiding the sprite makes the cell look removed while the disappear effect plays.
        pointIcon.enabled = false;
        DisappearEffect.gameObject.SetActive(true);
    }

    public void ShowYaDianNaEffect()
    {
        YaDianNaEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only hides the highlights. curShowEffect is left unchanged so RevertEffect can restore them,
    /// and the disappear and YaDianNa effects are not touched.
    /// </summary>
    public void CloseEffect()
    {
        ChooseEffect.gameObject.SetActive(false);
        ChooseEffect6.gameObject.SetActive(false);
        ChooseEffect7.gameObject.SetActive(false);
        ChooseEffect8.gameObject.SetActive(false);
    }

    public void RevertEffect()
    {
        for (int i = 0; i < curShowEffect.Count; i++)
        {
            switch (curShowEffect[i])
            {
                case 0:
                    ChooseEffect.gameObject.SetActive(true);
                    break;
                case 6:
                    ChooseEffect6.gameObject.SetActive(true);
                    break;
                case 7:
                    ChooseEffect7.gameObject.SetActive(true);
                    break;
                case 8:
                    ChooseEffect8.gameObject.SetActive(true);
                    break;
            }
        }
    }
}
