/*
 * Shows the system gift panel and lets the player claim a gift by shaking the device.
 * AdjustSystemGiftShow asks the model for a state, a target time and a gift config, then switches
 * the visible parts. States 0 and 1 also start a countdown to that time. When the countdown ends,
 * the state is checked again. In state 1, Update watches the accelerometer and, on a sharp rise,
 * sends a claim request and opens the gift display on success.
 */
using UnityEngine;
using System;

public class YGSystemGiftWidget : BaseViewWidgets
{
    private YearGiftModel model;
    private MissYarnRestTime mOver;

    public FUILabel lLeftTime;
    public UISprite tNext;
    public UISprite tCur;
    public DateTime mDateTime;
    public int state;
    public FUITexture sGift;
    public Transform tKaiQiangEffect;
    private GameObject mText;
    public FUILabel lExplain;
    public FUILabel lHint;

    private GameObject mTipsObj;
    private FUIButton mGiftBtn;
    public YGSystemRedGiftCfgData sysGifgCfgData;

    /// <summary>
    /// old_v keeps the previous frame's acceleration magnitude so Update can compute the rise d_v.
    /// </summary>
    private float old_v = 0;
    private float new_v = 0;
    private float max_v = 0;
    private float min_v = 0;
    private float d_v = 0;
    private bool mIsPlayAudio = false;
    private bool mIsRequesting = false;

    protected override void Awake()
    {
        base.Awake();

        lLeftTime = find<FUILabel>(transform, "TimeLeft");
        tNext = find<UISprite>(transform, "TimeLeft/Bg1");
        tCur = find<UISprite>(transform, "TimeLeft/Bg2");
        mText = transform.Find("BG").gameObject;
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
        model = YearGiftModel.inst;
        // An explain string equal to "none" hides the explanation box; any other value is shown as
        // its text.
        if (YearGiftModel.inst.explain.Equals("none"))
        {
            mText.SetActive(false);
        }
        else
        {
            mText.SetActive(true);
            lExplain.text =YearGiftModel.inst.explain;
        }

        if (YearGiftModel.inst.explain.Equals("none"))
        {
            (lHint.transform.parent).gameObject.SetActive(false);
        }
        else
        {
            (lHint.transform.parent).gameObject.SetActive(true);
            lHint.text = YearGiftModel.inst.hint;
        }
        AdjustSystemGiftShow();
    }
    protected override void Update()
    {
        base.Update();
        // Shake detection runs only in state 1 and while the parent YearGiftView reports
        // isNotGetGift.
        if (state == 1&& (ParentView as YearGiftView).isNotGetGift)
        {
            float x = Input.acceleration.x;
            float y = Input.acceleration.y;
            float z = Input.acceleration.z;

            float G = Mathf.Sqrt(x * x + y * y + z * z);  //计算三个轴向受到的加速度矢量和  
            //取值  
            new_v = G;
            // Only a rise of more than 2 between consecutive frames counts, e.g. a magnitude going
            // from 1.0 to 3.5 gives d_v 2.5 and triggers, while a steady hold keeps d_v near 0.
            d_v = new_v - old_v;
            old_v = new_v;
            //Shake!
            if (d_v > 2)
            {
                // The shake sound is throttled to at most once per second; the claim request below
                // goes out only while no earlier one waits for its reply.
                if(!mIsPlayAudio)
                {
                    Log.l("播放摇动音效");
                    Audio.PlaySound("EffectUI/common_shake", Def.AudioSoundType.UI.GetHashCode());
                    mIsPlayAudio = true;
                    DelayRun(1.0f, () => {
                        mIsPlayAudio = false;
                    });
                }
                if (!mIsRequesting)
                {
                    mIsRequesting = true;
                    // The first callback opens the gift display with the returned count, blessing
                    // and awards; the second clears mIsRequesting so a later shake can request
                    // again.
                    GameNetBase.getNet<YearGiftNet>().GetSystemyGift(sysGifgCfgData.id, (num, bless, awards) =>
                    {
                        Log.l("播放摇到红包音效");
                        Audio.PlaySound("EffectUI/common_get_goods",Def.AudioSoundType.UI.GetHashCode());
                        (ParentView as YearGiftView).ShowShowGift(GiftType.SystemGift, num, bless, awards);
                    }, () => mIsRequesting = false);
                }
            }
        }
    }

    //init show type
    public void AdjustSystemGiftShow()
    {
        // The model fills mDateTime and sysGifgCfgData by ref and returns the state; values other
        // than 0, 1 and 2 leave the display unchanged.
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
                // State 2 hides the countdown label entirely and starts no timer.
                lLeftTime.gameObject.SetActive(false);
                sGift.gameObject.SetActive(true);
                tKaiQiangEffect.gameObject.SetActive(false);
                break;
        }
    }

    private void SetSurplusTime(DateTime moment)
    {
        // Seconds from now until the target moment; a moment that is not in the future logs an
        // error and starts no countdown.
        double v = (moment - STime.getNowDateTime(0)).TotalSeconds;
        if (v <= 0)
        {
            Log.error("定时设置错误，不能设置已过去的时间");
        }
        else
        {
            //计算剩下时间
            if (mOver == null)
                mOver = lLeftTime.gameObject.AddComponent<MissYarnRestTime>();
            // The MissYarnRestTime component is added to the label only once and reused. Each tick
            // passes the remaining seconds to SurplusTimeCallBack; at the end the state is
            // recomputed, and if the model then reports state 2 the parent view is rebuilt.
            mOver.CheckRest(v, SurplusTimeCallBack, () =>
            {
                AdjustSystemGiftShow();
                if (YearGiftModel.inst.CheckSystemGiftTimeState() == 2)
                    (ParentView as YearGiftView).InitView();//显示了最后一个计时时 初始化界面
            }, 1);
        }
    }

    private void SurplusTimeCallBack(long time)
    {
        // Splits seconds into hours, minutes and seconds, e.g. 3725 gives 01, 02, 05; hours are
        // not wrapped, so 90000 gives 25.
        lLeftTime.text = Lang.get("YG_time", new object[] { GetFormat(time / 60 / 60), GetFormat(time / 60 % 60), GetFormat(time % 60) });
    }
    private string GetFormat(long v)
    {
        // D2 pads to at least two digits; larger values keep all their digits.
        return string.Format("{0:D2}", v);
    }
}
