/*
 * Holds the elimination activity state: its schedule, reward configs, step purchases, remaining
 * steps, grade and the 5x5 board. Views reach it through inst and use its helpers to price step
 * purchases, turn board coordinates into local positions, serialize point lists, and set the red
 * dot from remaining steps and unclaimed grade rewards. The grade reward helpers walk
 * gradeAwardsCfg in order and stop at the first threshold not reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class EliminateModel : BaseModel
{
    public const int ROW_NUM = 5;
    public const int LINE_NUM = 5;
    /// <summary>
    /// Cell spacing in local units, so coordinate (2, 3) maps to position (202, 303).
    /// </summary>
    public const int ROW_INTERVAL = 101;
    public const int LINE_INTERVAL = 101;

    public int actSid;
    public DateTime startTime;
    public DateTime overTime;
    public ActivityData activityData;
    public List<ElimRankAwardsCfg> rankAwardsCfg;
    public List<ElimGradeAwardsCfg> gradeAwardsCfg;
    /// <summary>
    /// Price of each successive purchase, indexed by haveBuyTime; its length is the maximum number
    /// of purchases.
    /// </summary>
    public List<int> buySpend;

    public int buyGetStep;
    public int YaDianNaPerStep;
    public int haveBuyTime;

    public int curStep;
    public int haveStepCount;

    public int grade;
    public ElimPoint[][] points;
    public List<int> haveGetGradeList;

    public int rank;

    public int historyGrade;

    public static EliminateModel inst
    {
        get { return Facade.getModuleModel<EliminateController, EliminateModel>(); }
    }

    public bool IsOpen
    {
        get
        {
            DateTime dateTime = STime.getNowDateTime(0);
            // Open while start <= now < over, so the over time itself counts as closed.
            if (startTime <= dateTime && dateTime < overTime) return true;
            else return false;
        }
    }

    public string GetSpriteNameByType(int type)
    {
        ElimPointConfig t = GameConfig.get<ElimPointConfig>(type + "");
        return t != null ? t.spriteName : null;
    }

    public Vector3 GetPosByCoord(float a, float b)
    {
        int A = (int)a;
        int B = (int)b;
        // Coordinates are truncated toward zero before scaling, so (1.7, 2) gives (101, 202, 0).
        return new Vector3(A * ROW_INTERVAL, B * LINE_INTERVAL);
    }

    public bool CheckCanBuyStep(bool isTips = true)
    {
        if (haveBuyTime < buySpend.Count)
        {
            return true;
        }
        else
        {
            if (isTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("elim_buy_max_time"));
            return false;
        }
    }

    public bool CheckRed()
    {
        if (CheckCanMove(false) || CheckHaveGradeCanGet()) { return true; }
        else return false;
    }

    public bool CheckCanMove(bool isTips = true)
    {
        if (curStep > 0) return true;
        else
        {
            if (isTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("elim_time_not_enough"));
            return false;
        }      
    }

    public int GetBuySpend()
    {
        // Passing true means an exhausted price list also shows the max-purchase tip.
        if (CheckCanBuyStep(true))
        {
            return buySpend[haveBuyTime];
        }
        else
            return 0;       
    }

    public int GetBuySpend(int num)
    {
        int have = haveBuyTime + num;
        // The pack must fit in the remaining prices. With 5 prices and 3 bought, num 2 sums the
        // prices at index 3 and 4, while num 5 returns 0.
        if (have <= buySpend.Count)
        {
            int spend = 0;
            for (int i = 0; i < num; i++)
            {
                spend += buySpend[haveBuyTime + i];
            }
            return spend;
        }
        else
            return 0;
    }

    public Vector3 GetSpeed(Vector2 originCoord, Vector2 destinationCoord)
    {
        Vector3 origin = GetPosByCoord(originCoord.x, originCoord.y);
        Vector3 destination = GetPosByCoord(destinationCoord.x, destinationCoord.y);
        Vector3 v3 = destination - origin;
        // The result is three times the position offset, so a one-cell move along x gives (303, 0,
        // 0).
        return v3 * 3;
    }

    public bool CheckCoord(float a, float b)
    {
        int A = (int)a;
        int B = (int)b;
        // x is checked against LINE_NUM and y against ROW_NUM; both are 5, so valid cells are 0 to
        // 4 on each axis.
        if (A > -1 && A < LINE_NUM && B > -1 && B < ROW_NUM) return true;
        else
        {
            Log.error("坐标转换错误");
            return false;
        }
    }

    public string GetPointsStr(List<ElimPoint> points)
    {
        StringBuilder s = new StringBuilder();
        for (int i = 0; i < points.Count; i++)
        {
            // Each point becomes x+y+type and points are joined by |. Two points give
            // "1+2+3|4+0+6", and an empty list gives an empty string.
            s.Append(points[i].x + "+" + points[i].y + "+" + points[i].type);
            if (i != points.Count - 1)
            {
                s.Append("|");
            }
        }
        return s.ToString();
    }

    public string GetPointsStr(List<EliminatePointWidget> points)
    {
        StringBuilder s = new StringBuilder();
        for (int i = 0; i < points.Count; i++)
        {
            s.Append(points[i].elimPoint.x + "+" + points[i].elimPoint.y + "+" + points[i].elimPoint.type);
            if (i != points.Count - 1)
            {
                s.Append("|");
            }
        }
        return s.ToString();
    }

    public bool CheckGradeIsCanGet(int Grade)
    {
        // A grade is claimable when the current grade reaches it and it is not in the claimed
        // list.
        if (grade >= Grade && !haveGetGradeList.Contains(Grade))
        {
            return true;
        }
        else return false;
    }

    public int GetCurProgress()
    {
        int cur = 0;
        for (int i = 0; i < gradeAwardsCfg.Count; i++)
        {
            // Counts reached thresholds from the start and stops at the first one not reached;
            // thresholds 10, 20 and 30 with grade 25 give 2.
            if (grade >= gradeAwardsCfg[i].grade)
                cur++;
            else
                break;
        }
        return cur;
    }

    public bool CheckHaveGradeCanGet()
    {
        bool have = false;
        for (int i = 0; i < gradeAwardsCfg.Count; i++)
        {
            if (CheckGradeIsCanGet(gradeAwardsCfg[i].grade))
            {
                have = true;
                break;
            }
        }
        return have;
    }

    /// <summary>
    /// Gives the same count as GetCurProgress, which is the index just past the last reached
    /// threshold.
    /// </summary>
    public int GetLastGradeAwardIndex()
    {
        int lastIndex = 0;
        for (int i = 0; i < gradeAwardsCfg.Count; i++)
        {
            if (grade >= gradeAwardsCfg[i].grade)
            {
                lastIndex = i + 1;
            }
            else
            {
                break;
            }
        }
        return lastIndex;
    }
}
