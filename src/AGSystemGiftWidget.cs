/*
 * Runs the timed system gift: a countdown, followed by a shake-to-grab phase. Start shows the
 * explain and hint text unless the model's explain is "none", then calls AdjustSystemGiftShow.
 * That method asks the model for a state, a target time and a config, and sets the visible parts
 * for state 0, 1 or 2. The countdown re-runs AdjustSystemGiftShow when it ends, so states advance
 * on their own. In state 1, Update watches the accelerometer and, on a sharp jump, plays a sound
 * and requests the gift with the config's id.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using BattleSystem;

public class AGSystemGiftWidget : BaseViewWidgets
{
    #region UI
    
    public FUILabel lLeftTime;
    public UISprite tNext;
    public UISprite tCur;
    private AnniversaryGiftModel model;
    private MissYarnRestTime mOver;

    public DateTime mDateTime;
    /// <summary>
    /// 0 shows the gift and a countdown on the tNext sprite, 1 is the shake phase with a countdown
    /// on tCur, and 2 hides the timer. Update reacts only to 1.
    /// </summary>
    public int state = 0;

    public FUITexture sGift;
    public Transform tKaiQiangEffect;

    GameObject mText;
	
	public FUILabel lExplain;
    public FUILabel lHint;
    GameObject mTipsObj;
    FUIButton mGiftBtn;

    #endregion
    #region MyRegion

    protected override void Awake()
    {
        base.Awake();
        
        lLeftTime = find<FUILabel>(transform, "TimeLeft");
        tNext = find<UISprite>(transform, "TimeLeft/Bg1");
        tCur = find<UISprite>(transform, "TimeLeft/Bg2");
        mText = transform.Find("MessageBox").gameObject;
		lExplain = find<FUILabel>(transform, "MessageBox/ScrollView/ContentItem");
        lHint = find<FUILabel>(transform, "Tips/Label");
        mTipsObj = transform.Find("Tips").gameObject;
        tKaiQiangEffect = transform.Find("Effect/KaiQiang");
        sGift = find<FUITexture>(transform, "Gift");
        mGiftBtn = find<FUIButton>(transform, "GiftBtn");
        mGiftBtn.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        model = AnniversaryGiftModel.inst;
        if (AnniversaryGiftModel.inst.explain.Equals("none"))
        {
            mText.SetActive(false);
        }
        else
        {
            mText.SetActive(true);
            lExplain.text = AnniversaryGiftModel.inst.explain;
        }
        // The tips block is also keyed on explain, not on hint, so the hint shows only when
        // explain is not "none".
        if (AnniversaryGiftModel.inst.explain.Equals("none"))
        {
            lHint.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lHint.transform.parent.gameObject.SetActive(true);
            lHint.text = AnniversaryGiftModel.inst.hint;
        }
        AdjustSystemGiftShow();
    }

    #endregion

    /// <summary>
    /// 震动监测
    /// </summary>
    private bool mIsPlayAudio = false;
    private bool mIsRequesting = false;
    private float old_v = 0;
    private float max_v = 0;
    private float min_v = 0;
    private float d_v = 0;
	protected override void Update()
    {
		base.Update();
        // 摇动监测	
        if (state == 1 && (ParentView as AnniversaryGiftView).isNotGetGift)
        {

            float tempX = Input.acceleration.x;
            float tempY = Input.acceleration.y;
            float tempZ = Input.acceleration.z;
            // The magnitude of the acceleration vector. Only a rise between frames counts: going
            // from 1.0 to 3.5 gives d_v of 2.5, which passes the threshold of 2.
            float tempV = Mathf.Sqrt(tempX * tempX + tempY * tempY + tempZ * tempZ);
            new_v = tempV;
            d_v = new_v - old_v;
            old_v = new_v;
            if (d_v > 2f)
            {
                // The shake sound plays at most once per second. The request below goes out only
                // while no earlier one waits for its reply.
                if (!mIsPlayAudio)
                {
                    Log.l("播放摇动音效");
                    Audio.PlaySound("EffectUI/common_shake", Def.AudioSoundType.UI.GetHashCode());
                    mIsPlayAudio = true;
                    DelayRun(1f, () =>
                    {
                        mIsPlayAudio = false;
                    });
                }
                if (!mIsRequesting)
                {
                    mIsRequesting = true;
                    // The second callback clears mIsRequesting so later shakes can request again.
                    // The first one shows the gift through the parent view.
                    GameNetBase.getNet<AnniversaryGiftNet>().GetSystemyGift(sysGifgCfgData.id, (num,bless,awards)=>
                    {
                        Log.l("播放摇到红包音效");
                        Audio.PlaySound("EffectUI/common_get_goods", Def.AudioSoundType.UI.GetHashCode());
                        (ParentView as AnniversaryGiftView).ShowShowGift(GiftType.SystemGift,num,bless,awards);
                    }, () => mIsRequesting = false);
                }

            }

        }
	}

    /// <summary>
    /// Holds the magnitude from the current frame. Update copies it into old_v for the next frame's
    /// difference.
    /// </summary>
    private float new_v = 0f;
    public YGSystemRedGiftCfgData sysGifgCfgData;
    public void AdjustSystemGiftShow()
    {
        // Fills mDateTime and sysGifgCfgData by ref along with the returned state. Update later
        // uses the config's id for its request.
        state = model.CheckIsSystemGiftTime(ref mDateTime, ref sysGifgCfgData);
        switch (state)
        {
            case 0:
                sGift.gameObject.SetActive(true);
                tKaiQiangEffect.gameObject.SetActive(false);
                mTipsObj.SetActive(false);
                tNext.gameObject.SetActive(true);
                tCur.gameObject.SetActive(false);
                SetSurplusTime(mDateTime);
                break;
            case 1:
                sGift.gameObject.SetActive(false);
                tKaiQiangEffect.gameObject.SetActive(true);
                mTipsObj.SetActive(true);

                tNext.gameObject.SetActive(false);
                tCur.gameObject.SetActive(true);
                SetSurplusTime(mDateTime);
                break;
            case 2:

                sGift.gameObject.SetActive(true);
                tKaiQiangEffect.gameObject.SetActive(false);
                mTipsObj.SetActive(false);

                tNext.gameObject.SetActive(false);
                tCur.gameObject.SetActive(false);
                lLeftTime.gameObject.SetActive(false);
                sGift.gameObject.SetActive(true);
                tKaiQiangEffect.gameObject.SetActive(false);
                break;
        }
    }


    private void SetSurplusTime(DateTime moment)
    {
        // Seconds from now until the target moment. A moment at or before now logs an error and
        // starts no timer.
        var time = (moment - STime.getNowDateTime()).TotalSeconds;
        if (time <= 0)
        {
            Log.error("定时设置错误，不能设置已过去的时间");
            return;
        }
        // The countdown component is added once and reused by every later state change.
        if( mOver == null) mOver = lLeftTime.gameObject.AddComponent<MissYarnRestTime>();
        // The end callback re-reads the state, which moves the view from countdown to shake phase
        // or beyond.
        mOver.CheckRest(time, SurplusTimeCallBack, () =>
        {
            AdjustSystemGiftShow();
        }, 1);

    }

    /// <summary>
    /// Hours are not wrapped at 24: 90000 seconds gives 25:00:00.
    /// </summary>
    private void SurplusTimeCallBack(long time)
    {
        // Formats the time as hours:minutes:seconds with two digits each. For example, 3725
        // seconds gives 01:02:05.
        lLeftTime.text = Lang.get("YG_time", GetFormat(time / 60 / 60), GetFormat(time / 60 % 60), GetFormat(time % 60));
    }

    /// <summary>
    /// D2 pads to at least two digits and keeps any extra, so 5 becomes 05 and 123 stays 123.
    /// </summary>
    private string GetFormat(long v)
    {
        return string.Format("{0:D2}", v);
    }
}
