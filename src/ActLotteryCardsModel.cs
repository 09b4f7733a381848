/*
 * Holds the card lottery activity's state: free-draw timers, draw costs, display names, award
 * lists and a start/end time window. The static accessor fetches the model registered by the
 * controller.
 */
using System.Collections.Generic;
//活动 新卡池抽卡

public class ActLotteryCardsModel : BaseModel,IIconTips
{
    public int freeTimeLeft;
    public int freeTimesCD;

    public int costOne;
    public int costTen;

    public string conts;
    public string bgName;

    public BtnType curType;

    public long timeStart;
    public long timeDuration;
    public long timeEnd;


    public string strMainIcon;
    public string strBackground;

    /// <summary>
    /// Fetched from Facade, keyed by ActLotteryCardsController, which is the controller that
    /// registers this model type.
    /// </summary>
    public static ActLotteryCardsModel inst
    {
        get
        {
            return Facade.getModuleModel<ActLotteryCardsController, ActLotteryCardsModel>();
        }
    }

    /// <summary>
    /// Returns true as written; no condition is checked.
    /// </summary>
    public bool CheckOpen()
    {
        bool open = true;

        return open;
    }

    public bool IsSkipLotteryShow
    {
        get
        {
            return m_bIsSkipLotteryShow;
        }
        set
        {
            m_bIsSkipLotteryShow = value;
        }
    }

    public List<AwardData> LotteryAwardList = new List<AwardData>();

    public List<AwardData> LotteryOtherAwardList = new List<AwardData>();

    public int ActivityUID = 0;

    private bool m_bIsSkipLotteryShow = false;

    public bool IsVisible()
    {
        return true;
    }

    public int GetIconShowTips(params object[] args)
    {
        return 0;
    }

    public bool IsInActiveTime
    {
        get { return CheckIsInTime(); }
    }

    /// <summary>
    /// The window is half-open. With timeStart 100 and timeEnd 200, a now of 100 is inside and a
    /// now of 200 is not. timeDuration is not consulted.
    /// </summary>
    public bool CheckIsInTime()
    {
        long now = STime.getNowUnixTime();
        if (now >= timeStart && now < timeEnd)
            return true;
        else
            return false;
    }
}
