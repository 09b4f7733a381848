/*
 * Fills one row of the activity dungeon list from an ActDuplicateData: name, short description,
 * background and icon from its level config, remaining count and a state mark. InitItem stores the
 * begin and end times once. RefreshTime, given the current time, compares against those stored
 * values to show an opening countdown, an ended message or the remaining time.
 */
using UnityEngine;
using System;

public class ActDuplicateItem : BaseViewWidgets
{
    private Transform mTran;
    
    public FUILabel mName;
    
    public FUILabel mDes;
    
    public FUILabel mCount;
    
    public FUILabel mTime;
    
    public FUITexture mBg;
    public FUITexture mIcon;
    
    private Transform mMark;
    
    public ActDuplicateData data;
    
    public DateTime mBeginTime;
    public DateTime mEndTime;
    
    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        mName = Utils.FindObj<FUILabel>(mTran,"name");
        mDes = Utils.FindObj<FUILabel>(mTran,"des");
        mCount = Utils.FindObj<FUILabel>(mTran,"count");
        mMark = Utils.FindObj<Transform>(mTran,"mark");
        mTime = Utils.FindObj<FUILabel>(mTran,"time/lab");
        mIcon = Utils.FindObj<FUITexture>(mTran,"icon");
        mBg = mTran.GetComponent<FUITexture>();
    }
    
    public void InitItem(ActDuplicateData _data)
    {
        data = _data;
        
        mBeginTime = data.BeginTime;
        mEndTime = data.EndTime;
        
        mName.setText(data.name);
        mDes.setText(data.smallDescribe);
        
        // The row's GameObject is named after the activity sid.
        mTran.name = data.sid;
        
        mBg.load(data.LevelConfig.bg);
        mIcon.load(data.LevelConfig.smallImg);
        
        //Set Remain Count
        int remainCount = data.maxCount - data.UsedCount;
        // A negative remainder, for example maxCount -1 with nothing used, blanks the count.
        if(remainCount < 0)
            mCount.setText(string.Empty);
        else
            mCount.setText(Lang.get("act_FB_remainCount_two",remainCount.ToString()));
        string state = _data.State;
        // An empty State means a partial clear, and the mark is hidden.
        if(state.IsNullOrEmpty())mMark.gameObject.SetActive(false);
        else
        {
            mMark.gameObject.SetActive(true);
            SetMark(mMark,state);
        }
    }
    
    public void RefreshTime(DateTime now)
    {
        if(now < mBeginTime)
        {
            TimeSpan span = mBeginTime - now;
            // More than one hour before opening shows days and hours, otherwise hours and minutes;
            // the remaining-time branch below splits the same way.
            if(span.TotalHours > 1)
                mTime.setText(Lang.get("act_FB_openCountdown1",span.Days.ToString(),span.Hours.ToString()));
            else
                mTime.setText(Lang.get("act_FB_openCountdown2",span.Hours.ToString(),span.Minutes.ToString()));
        }
        else if(now > mEndTime)
        {
            // Because EndTime falls back to today's midnight once all of today's windows are over,
            // such an item shows this ended text.
            mTime.setText(Lang.get("act_FB_actTimeEnd"));
        }
        else
        {
            TimeSpan span = mEndTime - now;
            if(span.TotalHours > 1)
                mTime.setText(Lang.get("act_FB_remainTime1",span.Days.ToString(),span.Hours.ToString()));
            else
                mTime.setText(Lang.get("act_FB_remainTime2",span.Hours.ToString(),span.Minutes.ToString()));
        }
    }
    
    private void SetMark(Transform _tran,string _state)
    {
        var sp = _tran.GetComponent<UISprite>();
        var lab = _tran.Find("lab").GetComponent<FUILabel>();
        // The state string serves as both the sprite name and the suffix of the label's text key;
        // only hot, clear and new get an outline color.
        sp.spriteName = _state;
        lab.setText(Lang.get("act_FB_lab_"+_state));
        if(_state.Equals("hot"))
        {
            lab.effectColor = new Color(0.2f,0.003921569f,0.003921569f);
        }
        else if(_state.Equals("clear"))
        {
            lab.effectColor = new Color(0.2f,0.003921569f,0.003921569f);
        }
        else if(_state.Equals("new"))
        {
            lab.effectColor = new Color(0.02745098f,0.2f,0.003921569f);
        }
    }
}
