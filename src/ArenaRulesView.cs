/*
 * Shows the arena rules panel: the player's rank, best rank, reward bracket and the daily reward
 * table. Awake resolves child widgets by path, and Start fills in the player's name, level and
 * experience bar. InitArenaRulesView must then be called to wire up closing, fill the rank labels
 * and build both reward lists from ArenaRankRewardConfig. Each reward entry is an array holding a
 * GoodsResType, an item id and a count; only the item, coinArena and rmb types are drawn. Closing
 * shows the ArenaUIView again when it can be found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaRulesView : BaseViewWidgets
{
    private UILabel myRankLabel;
    private UILabel myRankOtherLabel;
    private UILabel myRankTeam;
    private Transform myReward;
    private UILabel myHighestRankLabel;
    private Transform contentRoot;
    private UIGrid rewardGrid;
    private FUIButton closeBtn;
    private UILabel myRewardDes;
    private Transform NoReward;
    private UILabel mNotOnRank;
    private UISprite mArenaRuleCoin;
    private UILabel m_rank;
    private UILabel m_highestRank;
    private FUILabel m_name;
    private FUILabel m_lv;
    private UISprite m_lv_exp;
    private UISprite m_gridBg;
    Transform mItemTemp;
    protected override void Awake()
    {
        base.Awake();
        contentRoot = Utils.FindObj<Transform>(transform, "ContentPanel/Root");
        myReward = Utils.FindObj<Transform>(transform, "ContentPanel/Root/myRewardDes/award");
        myRankLabel = Utils.FindObj<UILabel>(contentRoot, "myRank");
        myRankOtherLabel = Utils.FindObj<UILabel>(contentRoot, "myRank/Label");
        myRankTeam = Utils.FindObj<UILabel>(contentRoot, "myRank/team");
        myHighestRankLabel = Utils.FindObj<UILabel>(contentRoot, "myHighestRank");
        rewardGrid = Utils.FindObj<UIGrid>(contentRoot, "RankRewardRules/RewardContent");
        closeBtn = Utils.FindObj<FUIButton>(transform, "close");
        myRewardDes = Utils.FindObj<UILabel>(transform, "ContentPanel/Root/myRewardDes");
        NoReward = Utils.FindObj<Transform>(transform, "ContentPanel/Root/myRewardDes/noReward");
        mNotOnRank = Utils.FindObj<UILabel>(transform, "ContentPanel/Root/NotOnRank");
        mArenaRuleCoin = Utils.FindObj<UISprite>(myReward, "gold");
        m_highestRank = Utils.FindObj<UILabel>(transform, "ContentPanel/Root/myHighestRank/rank");
        m_rank= Utils.FindObj<UILabel>(transform, "ContentPanel/Root/myRank/rank");

        m_name = Utils.FindObj<FUILabel>(transform, "Name");
        m_lv = Utils.FindObj<FUILabel>(transform, "Name/lv");
        m_lv_exp = Utils.FindObj<UISprite>(transform, "Name/lv/lvbg/exp");


        m_gridBg = Utils.FindObj<UISprite>(transform, "ContentPanel/Root/RankRewardRules/bg");
        // Template for the CommonItem widgets in the daily reward table.
        mItemTemp = ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();
              mArenaRuleCoin.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinArena);

              m_name.text = UserInfoModel.inst.Nickname;
              m_lv.text = UserInfoModel.inst.Lv.ToString();
              float _levelMaxExp = 0f;
              float _levelExp = 0f;
              // Above level 1, the fill is the experience gained past GetExpByLv(Lv - 1) divided
              // by the gap up to GetExpByLv(Lv). For example, at level 3 with GetExpByLv(3)=300,
              // GetExpByLv(2)=100 and Exp=150, the fill is 50/200 = 0.25. At level 1 the raw
              // values are used.
              if (UserInfoModel.inst.Lv - 1 > 0)
              {
                  _levelMaxExp = UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv) - UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv - 1);
                  _levelExp = UserInfoModel.inst.Exp - UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv - 1);
              }
              else
              {
                  _levelMaxExp = UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv);
                  _levelExp = UserInfoModel.inst.Exp;
              }
              m_lv_exp.fillAmount = _levelExp / _levelMaxExp;

    }
    /// <summary>
    /// Starts in the no-reward state and switches to the reward display only if some config's
    /// inclusive lowRank..HighRank range contains currentRank. The loop stops at the first match in
    /// dictionary enumeration order. An empty config set leaves the no-reward state showing.
    /// </summary>
    void CreateMyReward()
    {

        Dictionary<string, ConfigData> ArenaConfigDic = GameConfig.getConfig<ArenaRankRewardConfig>();
        myRewardDes.enabled = false;
        myReward.gameObject.SetActive(false);
        NoReward.gameObject.SetActive(true);
        if (ArenaConfigDic.Count <= 0)
        {
            return;
        }
        foreach (KeyValuePair<string, ConfigData> pair in ArenaConfigDic)
        {
            ArenaRankRewardConfig config = pair.Value as ArenaRankRewardConfig;
            if (ArenaModel.Inst.currentRank >= config.lowRank && ArenaModel.Inst.currentRank <= config.HighRank)
            {
                myRewardDes.enabled = true;
                myReward.gameObject.SetActive(true);
                NoReward.gameObject.SetActive(false);
                UILabel gold = Utils.FindObj<UILabel>(myReward, "gold/val");
                UILabel rmb = Utils.FindObj<UILabel>(myReward, "rmb/val");
                UITable awaedGrid = Utils.FindObj<UITable>(myReward, "awards");

                // Item rewards are cloned from the Temp/item_small node through AddChild, which
                // schedules a table reposition for each clone.
                GameObject finalAwaedItem = Utils.FindObj<Transform>(transform, "Temp/item_small").gameObject;
                for (int i = 0; i < config.rewardContent.Length; i++)
                {
                    switch ((Def.GoodsResType)config.rewardContent[i][0])
                    {
                        case Def.GoodsResType.item:
                            GameObject temp = AddChild(awaedGrid, finalAwaedItem);
                            FUITexture tf = temp.GetComponent<FUITexture>();
                            ItemConfig itemConfig = Config.get<ItemConfig>(config.rewardContent[i][1].ToString());
                            tf.load(itemConfig.icon);
                            UILabel num = Utils.FindObj<UILabel>(temp.transform, "num");
                            var itemStage = GameUtils.GetItemStage(itemConfig.id);
                            temp.transform.Find("stage").GetComponent<UISprite>().spriteName = itemStage.stage;
                            temp.transform.Find("stage/stagebg").GetComponent<UISprite>().spriteName = itemStage.bg;
                             // A count of zero or less leaves the item count blank, whereas the
                             // coin and rmb labels fall back to "0".
                             if (config.rewardContent[i][2] > 0)
                            {
                                num.text = config.rewardContent[i][2].ToString();
                            }
                            else
                            {
                                num.text = "";
                            }
                            break;
                        case Def.GoodsResType.coinArena:
                            if (config.rewardContent[i][2] > 0)
                            {
                                gold.text = config.rewardContent[i][2].ToString();
                            }
                            else
                            {
                                gold.text = "0";
                            }
                            break;
                        case Def.GoodsResType.rmb:
                            if (config.rewardContent[i][2] > 0)
                            {
                                rmb.text = config.rewardContent[i][2].ToString();
                            }
                            else
                            {
                                rmb.text = "0";
                            }
                            break;

                    }

                    
                }


                break;
            }
        }

    }
    /// <summary>
    /// Builds one row per rank id from 1 to 10 and stops at the first id with no config, so only
    /// ids contiguous from 1 are shown.
    /// </summary>
    void CreateEveryDayReward()
    {
        for (int RankId = 1; RankId <= 10; RankId++)
        {
            ArenaRankRewardConfig ArenaConfig = Config.get<ArenaRankRewardConfig>(RankId.ToString());
            if (ArenaConfig == null)
            {
                break;
            }
            GameObject item = NGUITools.AddChild(rewardGrid.gameObject, ViewInfo.TransfDic["ArenaRulesRewardItem"].gameObject);
            item.name = RankId.ToString();
            FUILabel Rank = Utils.FindObj<FUILabel>(item.transform, "Rank");
            UISprite medal = Utils.FindObj<UISprite>(item.transform, "Rank/medal");
            Rank.text = RankId.ToString();
            // Ranks 1 to 3 get gold, silver and bronze medals; later ranks hide the medal.
            if (RankId == 1)
                medal.spriteName = "medal_gold";
            else if (RankId == 2)
                medal.spriteName = "medal_silver";
            else if (RankId == 3)
                medal.spriteName = "medal_bronze";
            else
                medal.gameObject.SetActive(false);
            medal.MakePixelPerfect();
            UILabel gold = Utils.FindObj<UILabel>(item.transform, "coinArena/val");
            UILabel rmb = Utils.FindObj<UILabel>(item.transform, "rmb/val");
            // The rmb icon is loaded from a fixed path, not from the config.
            Utils.FindObj<FUITexture>(item.transform, "rmb").load("ItemIcon/4");
            UITable awaedGrid = Utils.FindObj<UITable>(item.transform, "awards");
            for (int i = 0; i < ArenaConfig.rewardContent.Length; i++)
            {
                switch ((Def.GoodsResType)ArenaConfig.rewardContent[i][0])
                {
                    case Def.GoodsResType.item:
                        // Items here are CommonItem widgets built from mItemTemp, unlike
                        // CreateMyReward, which clones a plain template.
                        var awaedItem = this.GetWidgets<CommonItem>(mItemTemp, awaedGrid.transform);
                        int itemCount = 0;
                        if (ArenaConfig.rewardContent[i][2] > 0)
                        {
                            itemCount = ArenaConfig.rewardContent[i][2];
                        }
                        ItemConfig itemConfig = Config.get<ItemConfig>(ArenaConfig.rewardContent[i][1].ToString());
                        awaedItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig, itemCount) { C_Size = 0.8f ,C_IsClick=true});
                        break;
                    case Def.GoodsResType.coinArena:
                        if (ArenaConfig.rewardContent[i][2] > 0)
                        {
                            gold.text = ArenaConfig.rewardContent[i][2].ToString();
                        }
                        else
                        {
                            gold.text = "0";
                        }
                        break;
                    case Def.GoodsResType.rmb:
                        if (ArenaConfig.rewardContent[i][2] > 0)
                        {
                            rmb.text = ArenaConfig.rewardContent[i][2].ToString();
                        }
                        else
                        {
                            rmb.text = "0";
                        }
                        break;

                }

            }
        }

        rewardGrid.repositionNow = true;
        // Sizes the background for ten rows whatever number was built. cellHeight is cast to int
        // before multiplying, so 80.6 gives 80 * 10 + 30 = 830.
        m_gridBg.height = (int)rewardGrid.cellHeight * 10 + 30;
    }
    /// <summary>
    /// Serves as both the button callback and CloseCallBack, so both close paths show the arena
    /// main UI again when its view is found.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        ArenaUIView _target = Facade.getModuleView<ArenaController, ArenaUIView>();
        if (_target != null)
            _target.ShowHideUI(true);
        Close();
    }
    public void InitArenaRulesView()
    {
        closeBtn.OnClickCallback = OnCloseClick;
        CloseCallBack = OnCloseClick;
        // Ranks of 10000 or more count as not on the list: the caption is hidden and the rank
        // label shows the not-listed text instead.
        if (SetRank(ArenaModel.Inst.currentRank, m_rank))
        {
            myRankLabel.text = Lang.get("ArenaRuleMyRank");
        }
        else
        {
            myRankLabel.gameObject.SetActive(false);
            m_rank.text = Lang.get("ArenaNotOnList_1");
        }

        if (!SetRank(ArenaModel.Inst.TheBestRank, m_highestRank))
        {
            m_highestRank.text = Lang.get("ArenaNotOnList_2");
        }
        myRankOtherLabel.text = Lang.get("ArenaRuleMyRankLabel");
        myRankTeam.text = ArenaModel.Inst.GetTeamByRank(ArenaModel.Inst.currentRank);
        myHighestRankLabel.text = Lang.get("ArenaRuleHighestRank");
        CreateMyReward();
        CreateEveryDayReward();
        // After 0.3 seconds the content bounds are computed and logged; nothing here uses them for
        // layout.
        SetTimeout.@add(0.3f, () => 
              {
                  var b = NGUIMath.CalculateRelativeWidgetBounds(contentRoot);
                  Log.l(contentRoot.name, b.size, b.center);
              }, true, true);
    }
    /// <summary>
    /// Writes rank into label and returns true, or returns false without touching label when rank
    /// is 10000 or more.
    /// </summary>
    bool SetRank(int rank,UILabel label)
    {
        if (rank >= 10000)
            return false;
         label.text = rank.ToString();
         return true;
    }
    /// <summary>
    /// Each added child starts its own UpdatePosition coroutine, so adding several items sends
    /// several delayed reposition requests to the same table.
    /// </summary>
    GameObject AddChild(UITable t, GameObject child)
    {
        GameObject temp = NGUITools.AddChild(t.gameObject, child);
        StartCoroutine(UpdatePosition(t));

        return temp;
    }

    IEnumerator UpdatePosition(UITable t)
    {
        // Flags the table for reposition 0.1 seconds after the child was added.
        yield return new WaitForSeconds(0.1f);
        t.repositionNow = true;
    }
}
