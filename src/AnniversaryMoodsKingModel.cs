/*
 * Holds state for the anniversary vote activity: the activity window, rank and grade award
 * configs, theme info, the vote item id and the grades already claimed. inst returns the model
 * registered for AnniversaryMoodsKingController.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnniversaryMoodsKingModel :BaseModel
{
    public int actSid;
    public System.DateTime startTime;
    public System.DateTime endTime;
    public ActivityData activityData;
    public List<ElimRankAwardsCfg> rankAwardsCfg;
    public List<ElimGradeAwardsCfg> gradeAwardsCfg;
    public Dictionary<string, MoodsThemeInfo> themeInfos;
    public string voteItemId;
    public int totalVoteNum;
    public List<int> hadGetGradeList;

    public static AnniversaryMoodsKingModel inst
    {
        get
        {
            return Facade.getModuleModel<AnniversaryMoodsKingController,AnniversaryMoodsKingModel>();
        }
    }

    public bool IsOpen
    {
        get
        {
            var now = STime.getNowDateTime();
            // Both bounds are strict, so the activity counts as closed at exactly startTime or
            // endTime.
            if (now > startTime && now < endTime)
                return true;
            return false;
            
        }
    }

    //检查奖励是否领取
    public bool CheckAwardIsGeted(int grade)
    {
        return hadGetGradeList.Contains(grade);
    }

    //红点检查
    public bool CheckRed()
    {
        // The red point shows when the bag holds at least one vote item; a missing item counts as
        // none.
        ItemData data = BagModel.inst.GetItemBySid(voteItemId);
        if(data != null && data.count > 0)
        {
            return true;
        }
        return false;
    }
}
