/*
 * Runs a multiple-choice quiz for the question event stored in the model's triggerAward. Start
 * names each option button after its index, loads the role image and calls InitView, which starts
 * the countdown to the model's overTime and shows the tallies and the question. A choice locks the
 * options, grades locally, waits one second and sends the 1-based answer. After the reply, any
 * awards are shown first, and then SetQuestion either shows the question again or, once every
 * question is answered, closes the quiz. mClose blocks the close button while an answer is
 * pending.
 */
using UnityEngine;
using System.Collections.Generic;
public class YarnQuestionWidget:BaseViewWidgets{

    private Transform mTrans;
    FUILabel mTime;
    FUILabel mQuestion;
    FUILabel mRightCount;
    FUILabel mErrorCount;
    FUILabel mHelpLab1;
    FUILabel mHelpLab2;
    FUILabel mSliderLab;
    FUILabel mAnswerLab;
    UISprite mRight;
    UISprite mFault;

    GameObject mRightRoot;
    GameObject mFaultRoot;

    FUIButton mCloseBtn;
    FUITexture mRoleTex;
    

    MYQuesData mData;
    MYEventData mEvent;
    MissYarnModel mModel;
    MissYarnRestTime mRestTime;
    
    /// <summary>
    /// mOptionList and mSelectList are parallel, filled in child order under "selections", so index
    /// i in one matches index i in the other.
    /// </summary>
    List<FUILabel> mOptionList=new List<FUILabel>();
    List<FUIButton> mSelectList=new List<FUIButton>();

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform trans = transform.Find("Content");
        mTime = find<FUILabel>(trans,"time/Label");
        mCloseBtn = find<FUIButton>(trans, "closeBtn");
        mRoleTex = find<FUITexture>(trans, "roleTex");

        trans = trans.Find("Root");
        mQuestion=find<FUILabel>(trans,"questionPanel/question");
        mRightCount = find<FUILabel>(trans, "answerInfo/right/value");
        mErrorCount = find<FUILabel>(trans, "answerInfo/fault/value");
        mSliderLab = find<FUILabel>(trans, "round/value");
        mHelpLab1 = find<FUILabel>(trans, "help/1/Label");
        mHelpLab2 = find<FUILabel>(trans, "help/2/Label");
        mRightRoot = trans.Find("result/right").gameObject;
        mFaultRoot = trans.Find("result/fault").gameObject;
        mRight = find<UISprite>(mRightRoot.transform, "resultSprite");
        mFault = find<UISprite>(mFaultRoot.transform, "resultSprite");
        mAnswerLab = find<FUILabel>(mFaultRoot.transform, "answer");

        trans = trans.Find("questionPanel/selections");
        Transform child;
        for (int i = 0; i < trans.childCount; i++)
        {
            child = trans.GetChild(i);
            mSelectList.Add(child.GetComponent<FUIButton>());
            mOptionList.Add(child.Find("des").GetComponent<FUILabel>());
        }
        mModel = MissYarnModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnClockClose;
        for (int i = 0; i < mSelectList.Count; i++)
        {
            // Each button's name is replaced by its index, which OnClickSelectOption reads back as
            // the chosen option.
            mSelectList[i].name = i.ToString();
            mSelectList[i].OnClickCallback = OnClickSelectOption;
        }
        mRoleTex.load("Common/athena", null, true);
        InitView();
    }

    void InitView()
    {
        mEvent = mModel.triggerAward;
        mData = mEvent.question;
        SetTime();
        SetQuestion();
        mErrorCount.text = mEvent.errorQuesCount.ToString();
        mRightCount.text = mEvent.correctQuesCount.ToString();
        mHelpLab1.text = Lang.get("MissYarn_Hint_13", mEvent.allQuesCount.ToString());
        mHelpLab2.text = Lang.get("MissYarn_Hint_14",mEvent.keyValue[0].ToString(),mEvent.keyValue[1].ToString());
    }

    void SetTime()
    {
        if(mRestTime == null)
            mRestTime=mTime.gameObject.AddComponent<MissYarnRestTime>();
        // Remaining seconds until the model's overTime, measured against STime's current time.
        float time = (float) (mModel.overTime - STime.getNowDateTime(0)).TotalSeconds;
        mRestTime.CheckRest(time, SetTimeCallBack, null, 1);
    }

    void SetTimeCallBack(long time)
    {
        // Splits the seconds into days, hours, minutes and seconds; 90061 gives days 1, hours 1,
        // minutes 1 and seconds 1, shown as "01".
        mTime.text = Lang.get("tips_FestivalResidueTime", GetFormat(time / 3600 / 24), GetFormat(time / 3600 % 24),
            GetFormat(time / 60 % 60), GetFormat(time % 60));
    }
    
    string GetFormat(long v)
    {
        // D2 pads to at least two digits, so 5 becomes "05".
        return string.Format("{0:D2}", v);
    }

    

    

    void SetQuestion()
    {
        // Unlocks the options for the next answer and hides the previous result and the flags.
        mClick = false;
        mFaultRoot.SetActive(false);
        mRightRoot.SetActive(false);
        for (int i = 0; i < mSelectList.Count; i++)
        {
            mSelectList[i].transform.Find("flag").gameObject.SetActive(false);
        }
        int maxCount = mEvent.allQuesCount;
        // When the right and wrong counts add up to the total, the quiz ends: the bad-luck widget
        // opens only if keyValue[1] is positive, and lastTriggerType is reset before closing.
        if (maxCount == (mEvent.errorQuesCount + mEvent.correctQuesCount))
        {
            if (mEvent.keyValue[1] > 0)
            {
                ((MissYarnView) RootView).OpenYarnBadLuckWidget();
            }
            mModel.lastTriggerType = MYEventData.EventType.None;
            Close();
        }
        else if (mData != null)
        {
            mQuestion.text = mData.question;
            int max = mData.answerList.Count;
            // Buttons beyond the question's answer count are hidden; with 3 answers and 4 buttons,
            // the fourth is hidden.
            for (int i = 0; i < mSelectList.Count; i++)
            {
                if (i < max)
                {
                    mOptionList[i].text = mData.answerList[i];
                    mSelectList[i].gameObject.SetActive(true);
                }
                else
                {
                    mSelectList[i].gameObject.SetActive(false);
                }
            }
        }

        // Progress is shown as answered over total, such as 3 and 5.
        mSliderLab.text = Lang.get("AdamWar_Tips_1", (mEvent.correctQuesCount+mEvent.errorQuesCount).ToString(), mEvent.allQuesCount.ToString());
    }


    void CkeckResule(int index)
    {
        string str = GetABCD(index);
        // trueIndex is compared with the zero-based button index, and the matching count and
        // result panel are updated on the client before the request.
        if (index == mData.trueIndex)
        {
            mEvent.correctQuesCount += 1;
            mRight.spriteName = str;
            mRightCount.text = mEvent.correctQuesCount.ToString();
            mRightRoot.SetActive(true);
        }
        else
        {
            mEvent.errorQuesCount += 1;
            mFault.spriteName = str;
            mAnswerLab.text = GetABCD(mData.trueIndex);
            mErrorCount.text = mEvent.errorQuesCount.ToString();
            mFaultRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Indexes 0 to 2 map to A to C; any other value, including 3, gives D.
    /// </summary>
    string GetABCD(int index)
    {
        if (index == 0)
            return "A";
        else if (index == 1)
            return "B";
        else if (index == 2)
            return "C";
        else
            return "D";
    }
    
    void OpenAdward()
    {
        
    }

    
    
    
    void OnClockClose(GameObject go)
    {
        if(mClose)
            return;
        // Closing with the button records Questions as the last trigger type.
        mModel.lastTriggerType = MYEventData.EventType.Questions;
        Close();
    }
    
    bool mClick=false;
    bool mClose = false;

    void OnClickSelectOption(GameObject go)
    {
        if (mClick)
            return;
        mClick = true;
        GameObject flag = go.transform.Find("flag").gameObject;
        flag.SetActive(true);
        if (mData != null)
        {
            // Stays set until the reply and any award popup have been handled, so the close button
            // is ignored in the meantime.
            mClose = true;
            int index = go.name.ToInt();
            CkeckResule(index);
            DelayRun(1, delegate
            {
                // The server receives the answer 1-based, so option 0 (A) is sent as 1.
                int i = index + 1;
                GameNetBase.getNet<MissYarnNet>().Question(mModel.baseActData.id, i, delegate 
                {
                    // Awards are read from the event after the reply; if there are any, the next
                    // question waits until the award popup's callback.
                    List<AwardData> list = mEvent.GetAwards();
                    if (list != null && list.Count > 0)
                    {
                        YarnTipsAwardWidget widget = GetWidgets<YarnTipsAwardWidget>(ViewInfo.TransfDic["award"],mTrans.parent);
                        widget.UpdateView(Lang.get("MissYarn_Hint_41"), list, delegate {
                            SetQuestion();
                            mClose = false;
                        });
                    }
                    else
                    {
                        SetQuestion();
                        mClose = false;
                    }
                });
            });
        }
    }

}
