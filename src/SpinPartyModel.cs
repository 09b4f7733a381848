/*
 * Holds the client state of the spin party activity, which SpinPartyNet.ReadInfo fills, and
 * answers whether the activity is open and whether a red marker shows. The plain data classes
 * below describe board rewards, step purchases, skill rewards and shop rows.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpinPartyModel:BaseModel
{
    public ActivityData ActData;

    public List<BoardAwardData> ShowAward;

    public List<int> GettedIndex;

    public List<BuyStepsData> BuyData;

    public BoardAwardData ChooseOne;

    public int Steps;

    public int FreeResetNum;

    public int MaxResetNum;

    public int OpenLv;

    public string AwardDesc;

    public static SpinPartyModel inst
    {
        get { return Facade.getModuleModel<SpinPartyController, SpinPartyModel>(); }
    }

    public bool IsOpen
    {
        get
        {
            if (ActData == null) return false;
            if (OpenLv > UserInfoModel.inst.Lv) return false;
            long nowTime = STime.getNowUnixTime();
            // Open means ActData exists, the level gate passes and the end time, start plus
            // operationTime, is still after now; e.g. start 1000 with operation 500 stays open
            // until now reaches 1500.
            if (ActData.startTime + ActData.operationTime > nowTime)
                return true;
            else
                return false;
        }
    }

    public bool CheckRed()
    {
        // A red marker shows whenever any steps remain.
        if (Steps > 0)
            return true;
        else
            return false;
    }
}

public class BoardAwardData
{
    public bool isGetted;
    public int boardIndex;
    public string awardId;
    public AwardData propAward;
    public AwardData scoreAward;
    public BoardSkillData skillAward;
}

public class BuyStepsData
{
    public int id;
    public int sonsume;
    public int count;
}
public class BoardSkillData
{
    public string id;
    public int count;
    public int bei;
}

public class ShopData
{
    public string id;
    public BoardAwardData award;
    public int maxCount;
    public int buyCount;
}
