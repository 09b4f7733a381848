/*
 * Freezes the child "jiguang_up" animator 0.1 s after Start, then after delayTime seconds plays it
 * at six times speed with a summon sound; SetData must run before that first tick.
 */
using UnityEngine;

public class LotteryJGUpView:MonoBehaviour
{
    Animator mAnim;
    float delayTime;
    protected void Awake()
    {
        mAnim = this.transform.Find("jiguang_up").GetComponent<Animator>();
    }

    // Use this for initialization
    protected void Start()
    {
        SetTimeout.add(0.1f, () =>
        {
            mAnim.speed = 0;
            SetTimeout.add(delayTime, () =>
            {
                mAnim.speed = 6;
                Audio.PlaySound("EffectUI/common_summon_light", (int)Def.AudioSoundType.UI);
            });
           
        });
    }
    public void SetData(float value)
    {
        delayTime = value;
    }
}
