/*
 * Theme entry with a time window and a hero dictionary. Its config loads lazily by id on the first
 * BaseData read, and IsOpen tests the current server time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MoodsThemeInfo
{
    public string id;

    public DateTime startTime;

    public DateTime endTime;

    public Dictionary<string, int> HerosDic;

    AnniversaryMoodsKingConfig baseData;

    public AnniversaryMoodsKingConfig BaseData
    {
        get {
            if (baseData == null)
            {
                // An empty id logs an error and returns null, and the load is tried again on the
                // next read.
                if (id.IsNullOrEmpty())
                    Log.error("err");
                else
                    this.baseData = GameConfig.get<AnniversaryMoodsKingConfig>(this.id);
            }
            return baseData;
        }
    
    }

    public bool IsOpen
    {
        get
        {
            DateTime nowTime = STime.getNowDateTime();
            // Both bounds are exclusive, so the theme is closed at exactly startTime or endTime.
            if (nowTime > this.startTime && nowTime < this.endTime)
                return true;
            return false;
        }
    }
   
}
