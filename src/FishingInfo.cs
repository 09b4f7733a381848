/*
 * Plain data holders for the fishing activity: one leaderboard entry, the outcome of one cast and
 * one fishing log record. FishingNet fills the first two from server replies.
 */
using UnityEngine;
using System;


public class FishingRankInfo
{
    public int mRank;
    public String mUID;
    public String mName;
    public int mLv;
    public String mIcon;
    public int mPoint;
    public String mServer;
    public int vip;
    public float mMaxFishWeight;
    public int mMaxFishType;
    public float mGetFishCount;
}


public class FishFinishInfo
{
    public int mFishtype;
    public String mFishName;
    public float mFishWeight;
    public String mFishIcon;
    //鱼的状态 0:钓鱼成功  断鱼：1  逃跑：2
    public int state;
}

//钓鱼记录信息
public class FishLogInfo
{
    public  int type;
    public  int weight;
    public  long time;
}
