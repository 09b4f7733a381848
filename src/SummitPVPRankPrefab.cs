/*
 * One row of the summit rank list. Awake caches the child components by path. SetData stores a
 * SummitPVPRankData and fills the row with name, level, icon, wins, server, win ratio and the dan
 * matching the win count. Ranks 1 to 3 show a gold, silver or bronze medal with the number on it,
 * scaled to a fixed height. Other ranks show a plain rank label instead.
 */
using UnityEngine;
/// <summary>
/// 排行信息
/// </summary>
public class SummitPVPRankPrefab : BaseViewWidgets
{
    /// <summary>
    /// 窗体transform
    /// </summary>
    private Transform mTrans;
    /// <summary>
    /// 排行奖牌
    /// </summary>
    private UISprite mMedal;
    /// <summary>
    /// 排行
    /// </summary>
    private FUILabel mMedalRank;
    private FUILabel mRank;
    /// <summary>
    /// 角色icon
    /// </summary>
    private FUITexture mRoleIcon;
    /// <summary>
    /// 角色等级
    /// </summary>
    private FUILabel mRoleLv;
    /// <summary>
    /// 角色名称
    /// </summary>
    private FUILabel mRoleName;
    /// <summary>
    /// 胜利次数
    /// </summary>
    private FUILabel mWinCount;
    /// <summary>
    /// 服务器名
    /// </summary>
    private FUILabel ServerName;
    /// <summary>
    /// 胜率
    /// </summary>
    private FUILabel WinRatio;
    /// <summary>
    /// 段位
    /// </summary>
    private FUITexture DanSprite;
    /// <summary>
    /// 小段位
    /// </summary>
    private UISprite LittleDanSprite;
    /// <summary>
    /// 段位名
    /// </summary>
    private FUILabel DanNameLabel;
    /// <summary>
    /// 数据源
    /// </summary>
    private SummitPVPRankData mData;

    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;
        mMedal = mTrans.Find("medal").GetComponent<UISprite>();
        mMedalRank = mTrans.Find("medal/rank").GetComponent<FUILabel>();
        mRank = mTrans.Find("rank").GetComponent<FUILabel>();
        mRoleIcon = mTrans.Find("iconBg/icon").GetComponent<FUITexture>();
        mRoleLv = mTrans.Find("iconBg/lv").GetComponent<FUILabel>();
        mRoleName = mTrans.Find("name").GetComponent<FUILabel>();
        mWinCount = mTrans.Find("winCount").GetComponent<FUILabel>();
        ServerName = mTrans.Find("ServerName").GetComponent<FUILabel>();
        WinRatio = mTrans.Find("WinRatio").GetComponent<FUILabel>();
        DanSprite = find<FUITexture>("DanSprite");
        LittleDanSprite = find<UISprite>("LittleDanSprite");
        DanNameLabel = mTrans.Find("DanNameLabel").GetComponent<FUILabel>();
    }


    private void InitItem()
    {
        // 名字
        mRoleName.setText(mData.name);
        mRoleLv.setText(mData.lv.ToString());
        mRoleIcon.load(GameUtils.GetUserIcon(mData.iconId));
        mWinCount.text = Lang.get("galaxtRankWinNum", mData.winCount.ToString());
        ServerName.text = mData.serverName;
        // Win ratio is wins divided by total battles, printed as a percentage with two decimals.
        // For example, 7 of 20 gives 35.00%.
        var t = (float)mData.winCount / mData.allCount;
        WinRatio.text = Lang.get("Summit_WinRatio", (t * 100).ToString("F2") + "%");
        // The dan comes from the row's own win count, using the same table walk as the player's
        // dan.
        var danCfg = SummitPVPNetModel.Inst.GetWinToDan(mData.winCount);
        DanSprite.load(danCfg.Icon);
        LittleDanSprite.spriteName = danCfg.littleIcon;
        GameUtils.SetSummitDanNameLab(DanNameLabel, danCfg);

        // Both are hidden first because rows are refilled for other ranks. Exactly one of them is
        // turned on below.
        mRank.gameObject.SetActive(false);
        mMedal.gameObject.SetActive(false);
        if (mData.rank == 1)
        {
            mMedal.spriteName = "medal_gold";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else if (mData.rank == 2)
        {
            mMedal.spriteName = "medal_silver";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else if (mData.rank == 3)
        {
            mMedal.spriteName = "medal_bronze";
            mMedal.gameObject.SetActive(true);
            mMedalRank.setText(mData.rank.ToString());
        }
        else
        {
            mRank.gameObject.SetActive(true);
            mRank.setText(mData.rank.ToString());
        }
        // Scaling runs only when a medal was turned on and the row is active in the hierarchy.
        if (mMedal.gameObject.activeInHierarchy)
            SetMedal(mMedal);
    }

    /// <summary>   
    /// 设置排行前三的图标大小  
    /// Flag控件长度设置为73，然后按比例设置宽度和高度  
    /// </summary>  
    /// <param name="medal">Medal.</param>  
    private void SetMedal(UISprite medal)
    {
        // Starts from the sprite's native size and scales it to height 73 while keeping its aspect
        // ratio. For example, 80x100 becomes 58x73 (58.4 truncated).
        medal.MakePixelPerfect();
        var temp = 1.0f * medal.width / medal.height * 73;
        medal.height = 73;
        medal.width = (int)temp;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="data">对应排名数据</param>
    public void SetData(SummitPVPRankData data)
    {
        // Each call rebuilds the whole row, which lets the scroll view refill one instance with
        // different entries.
        mData = data;
        InitItem();
    }

}
