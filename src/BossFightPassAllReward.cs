/*
 * Builds the boss-fight weekly reward screen: a seven-slot boss strip with matching day dots, a
 * progress bar, a tip about the lowest cleared difficulty, and a reward box.
 * BossFightPassAllReward reads its state from BossFightModel.inst. When m_RewardDifficulty is
 * above zero, every part switches to the all-passed layout and the box claims the reward over the
 * network. When it is zero, the box opens a BossFightRewardInfoPanel preview, which fills one
 * BossFightRewardRowView per BossFightPassReward config entry. After a claim, InitData runs again
 * and reuses the seven slots it built the first time.
 */
using System;
using System.Collections.Generic;
using static Def;
using UnityEngine;

public class BossFightPassAllReward : BaseViewWidgets
{
    private FUIButton           closeBtn;
    private UITable             rewardRoot;
    private Transform           mTransform;
    private GameObject          m_dayItem;
    private GameObject          m_bossItem;
    private FUIProgress         m_progress;
    private UIGrid              m_daysGrid;
    private UIGrid              m_bossGrid;
    private GameObject          m_notOverObj;
    private GameObject          m_overObj;
    private FUILabel            m_notOverCount;
    private FUILabel            m_notOverDif1;
    private FUILabel            m_notOverDif2;
    private FUILabel            m_overDif;
    private FUIButton           m_getBoxBtn;
    private FUILabel            m_rewardTips;
    private GameObject          m_effect;
    private GameObject          m_rewardInfoPanel;
    private GameObject          m_rewardView;
    /// <summary>
    /// After InitData this refers to one of the model's own dictionaries, not a copy. It is keyed
    /// by day "1" to "7" with a difficulty value. The initial empty dictionary is replaced on the
    /// first InitData.
    /// </summary>
    private Dictionary<string, int> mData = new Dictionary<string, int>();

    #region new inspector

    private UnityEngine.Transform mCommonRewardView;

    private BossTip mBossTip;

    #endregion

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        closeBtn = Utils.FindObj<FUIButton>(transform, "CloseBtn");
        rewardRoot = Utils.FindObj<UITable>(transform, "Offset/Panel/Grid");
        m_dayItem = mTransform.Find("Tittle/dayItem").gameObject;
        m_bossItem = mTransform.Find("Tittle/bossItem").gameObject;
        m_daysGrid = mTransform.Find("Tittle/daysGrid").GetComponent<UIGrid>();
        m_bossGrid = mTransform.Find("Tittle/bossGrid").GetComponent<UIGrid>();
        m_progress = mTransform.Find("Tittle/progress").GetComponent<FUIProgress>();
        // The maximum is 6 while the strip has 7 days, so the bar counts the gaps between day
        // dots. Day 4 gives SetValue(3), which is half full.
        m_progress.SetMaxValue(6);

        m_notOverObj = mTransform.Find("Tips/notOver").gameObject;
        m_overObj = mTransform.Find("Tips/Over").gameObject;
        m_notOverCount = mTransform.Find("Tips/notOver/count").GetComponent<FUILabel>();
        m_notOverDif1 = mTransform.Find("Tips/notOver/difficult1").GetComponent<FUILabel>();
        m_notOverDif2 = mTransform.Find("Tips/notOver/difficult2").GetComponent<FUILabel>();
        m_overDif = mTransform.Find("Tips/Over/difficult1").GetComponent<FUILabel>();

        m_getBoxBtn = mTransform.Find("Reward/rewardBox").GetComponent<FUIButton>();
        m_rewardTips = mTransform.Find("Reward/rewardTip").GetComponent<FUILabel>();
        m_effect = mTransform.Find("Reward/rewardBox/effect").gameObject;
        // Template that ShowRewardInfo clones each time the box is pressed with no reward pending.
        m_rewardInfoPanel = ViewInfo.DicGet("rewardInfoPanel").gameObject;
        m_rewardView = ViewInfo.DicGet("rewardView").gameObject;
    }

    protected override void Start()
    {
        base.Start();

        mCommonRewardView = RootView.ViewInfo.DicGet("CommonGetAwardView");
        // The tip starts hidden; the boss slots' press handlers show and hide it.
        mBossTip = GetWidgets<BossTip>(ViewInfo.TransfDic["BossTip"], transform);
        mBossTip.Hide();

        InitData();
        // m_RewardDifficulty is read at click time rather than in Start. After a claim resets it
        // to zero, later presses open the preview instead.
        m_getBoxBtn.OnClickCallback = delegate(GameObject _go) {
               CallBack<object> callonbak = delegate(object _object)
                   {
                       List<AwardData> allget = new List<AwardData>();
                       // The reply is read as an ErlArray whose elements are themselves ErlArrays,
                       // one per award, each turned into an AwardData.
                       ErlArray _args = _object as ErlArray;
                       for (int i = 0; i < _args.Value.Length; i++)
                       {
                           AwardData award = new AwardData(_args.Value[i] as ErlArray);
                           allget.Add(award);
                       }
                       var mCommonRewardView = GetWidgets<CommonGetAwardView>(this.mCommonRewardView, transform);

                       mCommonRewardView.ShowAwards(allget);
                       // After the awards are shown, the model's reward state is cleared and
                       // InitData runs again. The screen then redraws in the not-passed layout,
                       // now reading HasFightBossMostDifDic.
                       BossFightModel.inst.BossFightRewardDifDic.Clear();
                       BossFightModel.inst.m_RewardDifficulty = 0;
                       InitData();

                   };

               if (BossFightModel.inst.m_RewardDifficulty > 0)
				   GameNetBase.getNet<BossFightNet>().OnRewardChallenge(callonbak);
               else
               {
                   ShowRewardInfo();
               }

           };
    }

    private void GetBossInfo()
    {
        InitData();
    }
    private void ShowRewardInfo()
    {
        // Each call adds a new panel instance under this view. BossFightRewardInfoPanel's Start
        // fills it, and its mask button closes it.
        GameObject rewardInfoPanel = NGUITools.AddChild(gameObject, m_rewardInfoPanel);
        rewardInfoPanel.AddComponent<BossFightRewardInfoPanel>(); 
    }

    private void InitData()
    {
        // curday is today's slot in the 1 to 7 range used below. Slots before it get green dots,
        // slot curday keeps its icon colour, and the progress bar shows curday - 1.
        int curday = BossFightModel.inst.GetTodayBossLevelId();
        bool passAll = BossFightModel.inst.m_RewardDifficulty > 0;
        if (passAll)
        {
            m_progress.SetValue(6);
            // In the passed state the reward difficulties drive the clear badges; otherwise the
            // best difficulty reached per boss does.
            mData = BossFightModel.inst.BossFightRewardDifDic;
        }
        else
        {
            m_progress.SetValue(curday - 1);
            mData = BossFightModel.inst.HasFightBossMostDifDic;
        }


        for (int i = 1; i < 8; i++)
        {
            GameObject bossitem;
            // From an empty grid the count rises by one per pass and only reaches 7 after the last
            // slot is added. From then on, each call reuses child i - 1 instead of adding.
            if (m_bossGrid.transform.childCount == 7)
            {
                bossitem = m_bossGrid.transform.GetChild(i - 1).gameObject;
            }
            else
                bossitem = NGUITools.AddChild(m_bossGrid.gameObject, m_bossItem);
            bossitem.SetActive(true);
            // The slot name is the day key: the press handler passes it to BossTip.Show, which
            // looks up BossFightConfig by it.
            bossitem.name = i.ToString();
            // Plain assignment replaces the earlier handler on reused slots, so rerunning InitData
            // does not stack handlers. bossitem is declared inside the loop, so each closure sees
            // its own slot.
            UIEventListener.Get(bossitem).onPress = delegate(GameObject go, bool flag)
            {
                if (flag)
                {

                    mBossTip.Show(bossitem.name, bossitem);


                }
                else
                {

                    mBossTip.Hide();
                }
            };

            GameObject dayitem;
            if (m_daysGrid.transform.childCount == 7)
                dayitem = m_daysGrid.transform.GetChild(i - 1).gameObject;
            else
                dayitem = NGUITools.AddChild(m_daysGrid.gameObject, m_dayItem);
            dayitem.SetActive(true);

            var temp = Config.get<BossFightConfig>(i.ToString());
            if (temp == null)
            {
                Log.error("BossFightConfig 没有关卡", i);
                // This leaves the whole method, skipping the later slots, the grid repositioning
                // and both tip updates when a day has no config.
                return;
            }
            RoleConfig tempp = Config.get<RoleConfig>(temp.bossId);
            if (tempp != null)
            {
                FUITexture item = bossitem.transform.Find("Icon").GetComponent<FUITexture>();
                item.load(tempp.icon);

                // Before everything is passed, only today's boss keeps normal colours; every other
                // slot, past or future, is tinted black.
                if (i != curday && !passAll)
                {
                    item.color = Color.black;
                    bossitem.GetComponent<UISprite>().color = Color.black;
                }

                if (mData.ContainsKey(i.ToString()))
                {

                    int clear = mData[i.ToString()];
                    UISprite simg_clear = bossitem.transform.Find("clear").GetComponent<UISprite>();
                    simg_clear.gameObject.SetActive(true);
                    // The badge sprite is chosen by difficulty; for example, a stored 3 shows
                    // "clear_3".
                    simg_clear.spriteName = "clear_" + clear;
                }
                else
                {
                    bossitem.transform.Find("clear").gameObject.SetActive(false);
                }

            }
            else
                Log.error("RoleConfig 没有boss", temp.bossId);

            // Days before today, or every day once passed, get a green dot; otherwise today and
            // later days are red.
            if (i < curday ||
                passAll)
            {
                dayitem.GetComponent<UISprite>().spriteName = "point_green_3";
            }

            else
            {
                dayitem.GetComponent<UISprite>().spriteName = "point_red_3";
            }
            // Day 7 has its own label text; days 1 to 6 format their number through
            // NumConvertChinese.
            if (i == 7)
                dayitem.transform.Find("day").GetComponent<FUILabel>().text = Lang.get("ScriptLang_187");
            else
                dayitem.transform.Find("day").GetComponent<FUILabel>().text = Lang.get("ScriptLang_188_two", GameUtils.NumConvertChinese(i));
        }
        
        // Flags both grids to lay out their children again, since slots may have been added.
        m_bossGrid.repositionNow = true;
        m_daysGrid.repositionNow = true;
        InitTips();
        InitRewardTips();
    }

    private void InitTips()
    {
        if (BossFightModel.inst.m_RewardDifficulty == 0)
        {
            m_notOverObj.SetActive(true);
            m_overObj.SetActive(false);

            // With all seven days recorded, both difficulty labels come from the model's
            // MinDifCount rather than from mData.
            if (mData.Count == 7)
            {
                m_notOverDif1.text = BossFightModel.inst.MinDifCount.ToString();
                m_notOverDif2.text = m_notOverDif1.text;
                m_notOverCount.text = GetNotOverCount(BossFightModel.inst.MinDifCount);
            }
            else if (mData.Count > 0)
            {
                // Because the search starts at 20, the shown minimum is never above 20. For
                // example, values 3 and 5 give 3.
                int m_minDif = 20;
                foreach (int i in mData.Values)
                {
                    if (i < m_minDif) m_minDif = i;
                }
                m_notOverDif1.text = m_minDif.ToString();
                m_notOverDif2.text = m_minDif.ToString();
                m_notOverCount.text = GetNotOverCount(m_minDif);
            }
            else
            {
                // With nothing recorded, difficulty 1 is shown and GetNotOverCount reports all 7
                // days.
                m_notOverDif1.text = "1";
                m_notOverDif2.text = "1";
                m_notOverCount.text = GetNotOverCount(1);
            } 
        }
        else
        {
            m_notOverObj.SetActive(false);
            m_overObj.SetActive(true);
            m_overDif.text = BossFightModel.inst.m_RewardDifficulty.ToString();
        }
    }
    /// <summary>
    /// Counts days still short of difficulty n. When all seven are recorded, it counts those whose
    /// value is below n: values 2,3,3,4,4,5,5 with n = 3 give 1. Otherwise it counts only the
    /// unrecorded days, so two entries give 5 whatever n is.
    /// </summary>
    private string GetNotOverCount(int n)
    {
        int count = 0;
        if (mData.Count == 7)
        {
            foreach (int i in mData.Values)
            {
                if (i < n)
                    count++;
            }
        }
        else
        {
            count = 7 - mData.Count;
        }
        
        return count.ToString();
    }
    private void InitRewardTips()
    {
        if (BossFightModel.inst.m_RewardDifficulty == 0)
            m_rewardTips.text = Lang.get("BossFight_tips4");
        else
            m_rewardTips.text = Lang.get("ScriptLang_189");
    }

    /// <summary>
    /// closeBtn is found in Awake but gets its click handler only here. The close button does
    /// nothing until a caller invokes this after Awake.
    /// </summary>
    public void InitBossFightPassAllLevelRewardView()
    {
        closeBtn.OnClickCallback = go => Close();
    }


}


#region  奖励预览的panel
/// <summary>
/// Preview list of the pass rewards for each difficulty. ShowRewardInfo attaches it at runtime to a
/// freshly cloned panel, and its own Awake and Start then wire it up.
/// </summary>
public class BossFightRewardInfoPanel : BaseViewWidgets
{
    private GameObject          m_rewardRowTran;
    private UIScrollView        m_scrollView;
    private UIGrid              m_grid;
    private FUIButton           m_maskBtn;
    private UIPanel             m_uiPanel;

    protected override void Awake()
    {
        base.Awake();

        // Row template, cloned once per config entry in InitData.
        m_rewardRowTran = ViewInfo.DicGet("rewardRow").gameObject;
        m_scrollView = transform.Find("Content/rewardInfo").GetComponent<UIScrollView>();
        m_uiPanel = transform.Find("Content/rewardInfo").GetComponent<UIPanel>();
        m_grid = transform.Find("Content/rewardInfo/grid").GetComponent<UIGrid>();
        m_maskBtn = transform.Find("mask").GetComponent<FUIButton>();
  
    }
    protected override void Start()
    {
        base.Start();
        m_maskBtn.OnClickCallback = OnCloseClick;

        InitData();
    }

    private void InitData()
    {
        // Rows are numbered from 1 in the config's enumeration order, and that number is the
        // difficulty shown on the row.
        int i = 1;
        foreach (BossFightPassReward temp in Config.getConfig<BossFightPassReward>().Values)
        {
            GameObject row = NGUITools.AddChild(m_grid.gameObject, m_rewardRowTran);
            BossFightRewardRowView s_reward = row.AddComponent<BossFightRewardRowView>();
            // The clone must be active before InitBossFightRewardRow is called. Unity delays Awake
            // on an inactive object until it is activated, and the row's fields are set in Awake.
            s_reward.gameObject.SetActive(true);
            s_reward.InitBossFightRewardRow(i, temp.passReward, m_scrollView);

            i++;
        }
        m_grid.repositionNow = true;

        int maxDif = BossFightModel.inst.GetCurrentBossMaxDif();
        // The clamp limits the shift to three rows; the range check then leaves difficulties below
        // 3 at the default scroll.
        if (maxDif > 6) maxDif = 6;
        if (maxDif > 2 && maxDif < 7)
        {
            // Scrolls so the row for the player's top difficulty is in view. Panel y moves up 100
            // per level above 3 while the clip offset moves down by the same amount, so the clip
            // area stays on the same screen region. For example, maxDif 5 gives y 210 and offset y
            // -245.
            m_uiPanel.transform.localPosition = new Vector3(0, 10 + 100 * (maxDif - 3), 0);
            m_uiPanel.clipOffset = new Vector2(2, -45 - (maxDif - 3) * 100);
        }
    }
    private void OnCloseClick(GameObject go)
    {
        OnClose();
    }


}
#endregion

#region  boss奖励预览 单行信息
/// <summary>
/// One row of the preview: a difficulty label plus reward icons cloned from the row's own
/// RewardItem child.
/// </summary>
public class BossFightRewardRowView : MonoBehaviour
{
    private UITable             rewardRoot;
    private Transform           rewardTemplate;
    private UILabel             diffcutLabel;

    private UIDragScrollView    m_dragScrollView;

    private void Awake()
    {
        rewardRoot = Utils.FindObj<UITable>(this.transform, "grid");
        rewardTemplate = transform.Find("RewardItem");
        diffcutLabel = Utils.FindObj<UILabel>(this.transform, "level/Level");

        // InitBossFightRewardRow hooks this to the shared scroll view, so dragging on a row
        // scrolls the whole list.
        m_dragScrollView = gameObject.GetComponent<UIDragScrollView>();
    }

    /// <summary>
    /// Each entry is read as a [reward type, config id, count] triple. The id is only used for
    /// items; the other types look up their icon by type alone.
    /// </summary>
    private void AddRewardItem(int[][] rewards)
    {
        for (int i = 0; i < rewards.Length; i++)
        {
            Transform newReward = UnityEngine.Object.Instantiate(rewardTemplate);
            if (newReward != null)
            {
                newReward.gameObject.SetActive(true);
                Utils.setParent(newReward, rewardRoot.transform);

                // Types not listed here still leave an active clone of the template showing
                // whatever it holds.
                switch ((GoodsResType)rewards[i][0])
                {
                    case GoodsResType.item:
                        {
                            ItemConfig itemConfig = GameConfig.get<ItemConfig>(rewards[i][1].ToString());
                            newReward.GetComponentInChildren<FUITexture>().load(itemConfig.icon);
                            newReward.Find("Count").GetComponent<UILabel>().text = rewards[i][2].ToString();
                            // Chips and soul stones use the same "piece" overlay with different
                            // sprites; other items leave it as the template has it.
                            if (itemConfig.showType == ItemShowType.Chips)
                            {
                                UISprite piece = newReward.Find("piece").GetComponent<UISprite>();
                                piece.gameObject.SetActive(true);
                                piece.spriteName = "piece";
                            }
                            else if (itemConfig.showType == ItemShowType.SoulStone)
                            {
                                UISprite soulStone = newReward.Find("piece").GetComponent<UISprite>();
                                soulStone.gameObject.SetActive(true);
                                soulStone.spriteName = "linhunshi";
                            }
                            ItemSpriteInfo stage = GameUtils.GetItemStage(itemConfig.id);
                            UISprite simg = newReward.Find("stage").GetComponent<UISprite>();
                            simg.spriteName = stage.stage;
                            simg = newReward.Find("stage/stageBg").GetComponent<UISprite>();
                            simg.spriteName = stage.bg;   
                            // Pressing shows the item tooltip and releasing hides it. itemConfig
                            // is captured per reward, so each icon shows its own item.
                            newReward.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool b)
                            {
                                if (b)
                                    ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResType.item, go, itemConfig.id);
                                else
                                  ToolTipsManager.Instance.HideItemTips();
                            };

                        }
                        break;
                    case GoodsResType.coinArena:
                        {
                            newReward.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(GoodsResType.coinArena));
                            // Here the count goes to the first UILabel found under the clone, not
                            // to the "Count" child used by the item branch.
                            newReward.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            newReward.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool b)
                            {
                                if (b)
                                    ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResType.coinArena, go);
                                else
                                    ToolTipsManager.Instance.HideItemTips();
                            };
                        }
                        break;
                    case GoodsResType.exp:
                        {
                            newReward.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(GoodsResType.exp));
                            newReward.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            newReward.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool b)
                                {
                                    if (b)
                                        ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResType.exp, go);
                                    else
                                        ToolTipsManager.Instance.HideItemTips();
                                };
                        }
                        break;
                    case GoodsResType.money:
                        {
                            newReward.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(GoodsResType.money));
                            newReward.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            newReward.Find("stage").GetComponent<UISprite>().spriteName = "blue_frame";
                            newReward.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool b)
                            {
                                if (b)
                                    ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResType.money, go);
                                else
                                    ToolTipsManager.Instance.HideItemTips();
                            };
                        }
                        break;
                    case GoodsResType.rmb:
                        {
                            newReward.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(GoodsResType.rmb));
                            newReward.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            newReward.Find("stage").GetComponent<UISprite>().spriteName = "blue_frame";
                            newReward.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate(GameObject go, bool b)
                            {
                                if (b)
                                    ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResType.rmb, go);
                                else
                                    ToolTipsManager.Instance.HideItemTips();
                            };
                        }
                        break;
                }
               
            }
        }
        //调整背景碰撞盒
        BoxCollider coll = gameObject.GetComponent<BoxCollider>();
        coll.center = Vector3.zero;
        coll.size = Vector3.zero;
        // 这里会被ScrollView重设
        SetTimeout.add(0.1f, () =>
        {
            // After 0.1 s the collider takes the combined bounds of the row's widgets relative to
            // the row, and the table is laid out again.
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.gameObject.transform);
            coll.size = bounds.size;
            coll.center = bounds.center;

            rewardRoot.repositionNow = true;
        }, true);
    }

    /// <summary>
    /// hard is the 1-based row number from BossFightRewardInfoPanel.InitData, shown as the
    /// difficulty.
    /// </summary>
    public void InitBossFightRewardRow(int hard, int[][] rewards, UIScrollView scrollView)
    {
        diffcutLabel.text = Lang.get("tips_difficulty_two", GameUtils.NumConvertChinese(hard));
        m_dragScrollView.scrollView = scrollView;
        AddRewardItem(rewards);
    }

}
#endregion

/// <summary>
/// 根据某种规则获取的初始值的数据类
/// </summary>
public class BossPosData
{
    public Vector3 pos;
    public Vector3 scale;

    /// <summary>
    /// Vector3 is a struct, so the constructor and UpdateData both store their own copies. Later
    /// changes to the caller's vectors don't reach this object.
    /// </summary>
    public BossPosData(Vector3 pos, Vector3 scale)
    {
        this.pos = new Vector3(pos.x, pos.y, pos.z);
        this.scale = new Vector3(scale.x, scale.y, scale.z);
    }

    public void UpdateData(Vector3 pos, Vector3 scale)
    {
        this.pos = pos;
        this.scale = scale;
    }
}
