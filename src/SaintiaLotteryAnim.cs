/*
 * Animates a 16-slot lottery wheel: it tweens an integer from a start slot to a target that goes
 * round the wheel a set number of whole circles before landing, and each update lights the
 * Selected child of one slot. StartLottery works out the target and hands off to Move, which
 * either jumps straight to the end or runs iTween ValueTo. Both paths end in OnComplete, which
 * waits 0.4 seconds, clears the lights and runs the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SaintiaLotteryAnim : MonoBehaviour
{
    private const int MAXPOINT = 16;

    public List<Transform> points;

    private int start = 1;
    private GameObject iTweenObj;
    private CallBack call;

    void Awake()
    {
        points = new List<Transform>();
        // Slots are found by the names Item_1 to Item_16, so list index i holds slot i + 1.
        for (int i = 1; i <= MAXPOINT; i++)
        {
            points.Add(transform.Find(string.Format("Item_{0}", i.ToString())));
        }
    }

    // Use this for initialization
    void Start()
    {
        iTweenObj = transform.Find("iTween").gameObject;
    }

    public void StartLottery(float delay, int circle, int id, int start = 0, CallBack overBack = null, bool skipAnim = false)
    {
        this.start = start;

        call = overBack;
        Debug.Log("奖励ID：" + id);
        // Example: id 5 with circle 3 gives target 53, which OnUpdateTween wraps to slot 5 after
        // three full turns.
        int target = id + MAXPOINT * circle;
        Move(delay, target, skipAnim);
    }

    /// <summary>
    /// 跳过动画
    /// </summary>
    public void SkipAnim()
    {
        DisableAllLight();
        var itween = iTweenObj.GetComponent<iTween>();
        if (itween == null)
            return;
        iTween.Stop(iTweenObj);
    }

    void Move(float delay, int to, bool skip)
    {
        if (skip)
        {
            // Lights the landing slot as the tween's last step would.
            OnUpdateTween(to);
            // The callback runs once, after WaitCall, as for an animated spin.
            OnComplete();
            return;
        }
        Hashtable param = new Hashtable();
        param.Add("from", start);
        param.Add("to", to);
        param.Add("time", delay);
        param.Add("onupdate", "OnUpdateTween");
        param.Add("f_oncomplete", new CallBack(OnComplete));
        param.Add("onupdatetarget", this.gameObject);
        param.Add("easeType", iTween.EaseType.easeOutQuad);
        iTween.ValueTo(iTweenObj, param);
    }


    void OnUpdateTween(int value)
    {
        int idx = value;
        // Values from 1 to 16 are already valid slot numbers; 0 and larger ones wrap, a multiple
        // of 16 (0 too) giving slot 16.
        if (idx > MAXPOINT || idx < 1)
        {
            // Example: 53 % 16 = 5 lights Item_5, and 32 lights Item_16.
            idx = idx % MAXPOINT == 0 ? MAXPOINT : idx % MAXPOINT;
        }
        DisableAllLight();
        transform.Find(string.Format("Item_{0}", idx) + "/Selected").gameObject.SetActive(true);
    }

    void OnComplete()
    {
        StartCoroutine(WaitCall());
    }

    IEnumerator WaitCall()
    {
        yield return new WaitForSeconds(0.4f);
        DisableAllLight();
        // this != null uses Unity's destroyed-object check, so the callback is skipped if the
        // component was destroyed during the wait.
        if (this != null && call != null)
        {
            call();
        }
    }

    void DisableAllLight()
    {
        for (int i = 0; i < points.Count; i++)
        {
            points[i].Find("Selected").gameObject.SetActive(false);
        }
    }
}
