/*
 * Shows a guide speech bubble from a GuideSayConfig row. Init names the view after the row id and
 * picks a panel from the type. A coroutine then loads the portrait and background, waits 0.2
 * seconds, and positions and fills the message with its typing speed before showing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideSayView : BaseViewWidgets
{
    public void Init(GuideSayConfig cfg)
    {
        transform.name = "GuideSayView_" + cfg.id;
        Transform trans = null;
        switch (cfg.type)
        {
            case 1:
                trans = transform.Find("Center/L");
                break;
            case 2:
                trans = transform.Find("Center/R");
                break;
            case 3:
                trans = transform.Find("Down/L");
                break;
            case 4:
                trans = transform.Find("Down/L");
                break;
        }

        // Types outside 1 to 4 leave trans null, so nothing is shown.
        if (trans)
        {
            StartCoroutine(WaitSay(trans, cfg));
        }
    }
    private System.Collections.IEnumerator WaitSay(Transform trans, GuideSayConfig cfg)
    {
        find<FUITexture>(trans, "icon").load("Guide/guide_athena", null);
        find<FUITexture>(trans, "msg/bg").load("Guide/say_bg", null);

        yield return new WaitForSeconds(0.2f);
        Transform msg = trans.Find("msg");
        msg.localPosition = cfg.pos;
        msg.GetComponent<FUILabel>().setText(cfg.msg);
        TypewriterEffect te = msg.GetComponent<TypewriterEffect>();
        te.charsPerSecond = cfg.speed;
        trans.gameObject.SetActive(true);
        // Disabling the collider and destroying the FUIButton makes the message bubble no longer
        // respond to clicks.
        msg.GetComponent<BoxCollider>().enabled = false;
        FUIButton say = msg.GetComponent<FUIButton>();
        UnityEngine.Object.Destroy(say);
    }
}
