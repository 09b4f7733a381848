/*
 * Sorts award entries so that hero awards come before every other award type. Any two heroes, or
 * any two non-heroes, compare as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeLimitCustomComparer : IComparer
{
    public int Compare(object x, object y)
    {
        AwardData xx = x as AwardData;
        AwardData yy = y as AwardData;
        if (xx.mAwardType == AwardType.hero) return yy.mAwardType == AwardType.hero ? 0 : -1;
        else if (yy.mAwardType == AwardType.hero) return 1;
        return 0;
    }
}
