/*
 * Shows a two-tab bounty panel: one tab lists bounty entries, the other lists battle reports that
 * carry a bounty, and both are drawn into one shared grid. Each tab click or panel activation
 * marks the tab selected, sets m_type, then dispatches a request event with a callback, and
 * Refresh rebuilds the grid only when that callback is invoked. Unity runs Awake, then OnEnable,
 * then Start, so OnEnable selects the reward-list tab before Start records m_initPosX from the
 * still-unselected release tab. Tab visuals are swapped by SetBtnState, which remembers the
 * current tab in m_lastSelect.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfferARewardPanelView : BaseView 
{
    #region 组件变量
    public FUIButton m_ReturnButton;                // 关闭按钮
    public FUIButton m_rewardListButton;
    public FUIButton m_releaseRewardButton;
    public FUILabel m_tittleLabel;
    public FUILabel m_content;
    public GameObject m_itemGrid;                    // 网格对象
    public GameObject m_rewardListItemPrefab;        // 悬赏条目预设
    public GameObject m_releaseRewardItemPrefab;     // 待领取条目预设
    public UIPanel m_UIPanel;
    #endregion
    #region 私有变量
    private List<FUIButton> m_fuctionButtonList = new List<FUIButton>();
    private int m_type = 0;                    // 0悬赏榜，1战斗报告列表
    /// <summary>
    /// Set by Refresh to the source list's full length; in the report tab this includes reports
    /// that were filtered out.
    /// </summary>
    private int m_itemCount;
    /// <summary>
    /// Unselected x position shared by both tabs; a selected tab is moved to x = 521 instead.
    /// </summary>
    private float m_initPosX;
    #endregion

    #region 私有变量
    private Transform m_Transform;
    /// <summary>
    /// Binds every UI reference by child path, so renaming a child object in the prefab breaks this
    /// lookup.
    /// </summary>
    void Awake()
    {
        base.Awake();
        m_Transform = transform;
        m_ReturnButton = m_Transform.Find("ReturnButton").GetComponent<FUIButton>();
        m_rewardListButton = m_Transform.Find("area/rewardListButton").GetComponent<FUIButton>();
        m_releaseRewardButton = m_Transform.Find("area/releaseRewardButton").GetComponent<FUIButton>();
        m_tittleLabel = m_Transform.Find("area/tittle/tittleLabel").GetComponent<FUILabel>();
        m_content = m_Transform.Find("area/content").GetComponent<FUILabel>();
        m_itemGrid = m_Transform.Find("area/scrollPanel/itemGrid").gameObject;
        m_rewardListItemPrefab = m_Transform.Find("rewardListItemPrefab").gameObject;
        // The item prefabs stay hidden and are only cloned by Refresh; each clone is activated on
        // its own.
        m_rewardListItemPrefab.SetActive(false);
        m_releaseRewardItemPrefab = m_Transform.Find("releaseRewardItemPrefab").gameObject;
        m_releaseRewardItemPrefab.SetActive(false);
        M_mask = m_Transform.Find("Mask").gameObject;
        m_UIPanel = m_Transform.Find("area/scrollPanel").GetComponent<UIPanel>();
    }

    void Start() 
    {
        // Clears the fight entrance before announcing the close; the close itself is left to
        // whoever handles the event.
        m_ReturnButton.OnClickCallback = delegate(GameObject _go)
        {
            SharasojyuModel.s_instance.entrance = SharasojyuFightEntrance.NONE;
            GlobalEvent.dispatch(eEventName.Sharasojyu_OfferARewardPanelClose);
        };
        m_rewardListButton.OnClickCallback = delegate(GameObject _go)
        {
            //切换页面时重置列表中心点
            SetBtnState(_go);
            m_type = 0;
            CallBack action = delegate()
            {
                Refresh();
            };
            GlobalEvent.dispatch(eEventName.Sharasojyu_GetReleaseMsg, action);
        };
        m_releaseRewardButton.OnClickCallback = delegate(GameObject _go)
        {
            SetBtnState(_go);
            m_type = 1;
            CallBack action = delegate()
            {
                Refresh();
            };
            GlobalEvent.dispatch(eEventName.Sharasojyu_GetFightMsg, 1, action);
        };
        // Read here, after OnEnable has already selected the reward-list tab, so this is the
        // release tab's unmoved position.
        m_initPosX = m_releaseRewardButton.transform.localPosition.x;
        m_fuctionButtonList.Add(m_rewardListButton);
        m_fuctionButtonList.Add(m_releaseRewardButton);
        
    }

    void OnEnable() 
    {
        // Runs on every activation, so reopening the panel always returns to the reward-list tab
        // and refetches its data.
        tweenShow();
        //悬赏通知数归零;
        SharasojyuModel.s_instance.m_newOfferARewardNoticeState = 0;
        GlobalEvent.dispatch(eEventName.Sharasojyu_RefreshNotice);
        //悬赏标识归零
        SharasojyuModel.s_instance.m_getTargetType = SharasojyuGetTargetType.GETREPORTLIST;
        SetBtnState(m_rewardListButton.gameObject);
        m_type = 0;
        // Refresh is deferred until the handler of Sharasojyu_GetReleaseMsg invokes this callback.
        CallBack callback = delegate()
        {
            Refresh();
        };
        GlobalEvent.dispatch(eEventName.Sharasojyu_GetReleaseMsg, callback);
    }
    #endregion
    #region 关闭
    /// <summary>
    /// Shows the main panel first, then deactivates this one only after the close tween finishes.
    /// </summary>
    public void OnClose() 
    {
        GlobalEvent.dispatch(eEventName.Sharasojyu_mainPanelShow);
        CallBack callback = delegate()
        {
            this.gameObject.SetActive(false);
        };
        tweenClose(callback);

    }
    #endregion

    // 刷新
    private void Refresh() 
    {
        // Object.Destroy is deferred to the end of the frame, so the child count does not shrink
        // during this loop.
        for (int i = 0; i < m_itemGrid.transform.childCount; i++)
        {
            GameObject tempGo = m_itemGrid.transform.GetChild(i).gameObject;
            GameObject.Destroy(tempGo);
        }
        if (m_type == 0)
        {
            //悬赏榜
            m_content.setText(Lang.get("ScriptLang_435")+ SharasojyuModel.s_instance.m_remainAccepteRewardCount + "/" + SharasojyuModel.s_instance.AllAccepteRewardCount);
            List<RewardInfo> rewardList = SharasojyuModel.s_instance.m_rewardListInfo;
            for (int i = 0; i < rewardList.Count; i++)
            {
                GameObject tempGo = NGUITools.AddChild(m_itemGrid, m_rewardListItemPrefab);
                tempGo.SetActive(true);
                RewardListItem rewardListItem;
                // Each clone gets a fresh RewardListItem component, which fills itself from the
                // matching RewardInfo.
                rewardListItem = tempGo.AddComponent<RewardListItem>();
                rewardListItem.OnRefresh(rewardList[i]);
            }
            m_itemCount = rewardList.Count;
        }
        else if (1 == m_type)
        {
            m_content.setText(Lang.get("ScriptLang_436") + SharasojyuModel.s_instance.m_remainReleaseRewardCount + "/" + SharasojyuModel.s_instance.AllReleaseRewardCount);
            //战斗报告
            List<SharasojyuModel.BattleReportPlayerInfo> reportList = SharasojyuModel.s_instance.m_battleFieldReportList;
            for (int i = 0; i < reportList.Count; i++)
            {
                // Only reports whose m_isReward is nonzero get a row; the others are skipped.
                if (reportList[i].m_isReward != 0)
                {
                    GameObject tempGo = NGUITools.AddChild(m_itemGrid, m_releaseRewardItemPrefab);
                    tempGo.SetActive(true);
                    ReleaseRewardItem releaseRewardItem;
                    releaseRewardItem = tempGo.AddComponent<ReleaseRewardItem>();
                    releaseRewardItem.OnRefresh(reportList[i]);
                }
            }
            m_itemCount = reportList.Count;
        }
        // Re-enables the grid component after the new rows have been added.
        m_itemGrid.GetComponent<UIGrid>().enabled = true;
        
    }
    /// <summary>
    /// Its nested object fields start as new instances, so they are not null before being filled.
    /// </summary>
    public class RewardInfo
    {
        public string m_uid;
        public string m_offerPlayerName;    // 发起者昵称
        public string m_offerPlayerUID;     // 挑战者UID
        public SharasojyuModel.PlayerInfo m_playerInfo = new SharasojyuModel.PlayerInfo();                         // 待挑战的玩家信息
        public int m_rewardType;           // 悬赏类型（0-战币 1-钻石 2-声望 3-军团贡献 4-元宝）
        public int m_rewardCount;          // 悬赏额度
        public int m_starCount;            // 挑战评价
        public SharasojyuModel.FightInfo m_fightInfo = new SharasojyuModel.FightInfo();                            // 战报信息
    }
    //战斗报告列表
    public class ReleaseRewardInfo
    {
        public string m_uid;
        public SharasojyuModel.PlayerInfo m_playerInfo = new SharasojyuModel.PlayerInfo();                         // 待挑战的玩家信息
        public SharasojyuModel.FightInfo m_fightInfo = new SharasojyuModel.FightInfo();                            // 战报信息
    }
    #region 按钮状态
    GameObject m_lastSelect;
    /// <summary>
    /// Spring is disabled first so it cannot pull the panel away from the zeroed position; clearing
    /// both position and clip offset scrolls the list back to its start.
    /// </summary>
    void ResetScrollView()
    {
        (m_UIPanel.transform).GetComponent<UIScrollView>().DisableSpring();
        m_UIPanel.transform.localPosition = Vector3.zero;
        m_UIPanel.clipOffset = Vector2.zero;
    }
    /// <summary>
    /// Null or a click on the already selected tab returns early, so the scroll view is not reset;
    /// the click handlers still set m_type and refetch.
    /// </summary>
    void SetBtnState(GameObject obj)
    {
        // 操作为空
        if (obj == null) return;
        // 如果操作重复
        if (obj == m_lastSelect) return;
        ResetScrollView();
        Vector3 pos = obj.transform.localPosition;
        // The selected tab is shifted to x = 521, and its selected label and red sprite are shown.
        obj.transform.localPosition = new Vector3(+521, pos.y, pos.z);
        obj.transform.Find("LabelNormal").gameObject.SetActive(false);
        obj.transform.Find("LabelSelect").gameObject.SetActive(true);
        obj.GetComponent<UISprite>().spriteName = "tab_red";
        obj.GetComponent<FUIButton>().normalSprite = "tab_red";

        // Null only on the first call, from OnEnable, when no tab has been selected yet.
        if (m_lastSelect != null)
        {
            Vector3 oldPos = m_lastSelect.transform.localPosition;
            // The previous tab goes back to m_initPosX with its normal label and blue sprite.
            m_lastSelect.transform.localPosition = new Vector3(m_initPosX, oldPos.y, oldPos.z);
            m_lastSelect.transform.Find("LabelNormal").gameObject.SetActive(true);
            m_lastSelect.transform.Find("LabelSelect").gameObject.SetActive(false);
            m_lastSelect.GetComponent<UISprite>().spriteName = "tab_blue";
            m_lastSelect.GetComponent<FUIButton>().normalSprite = "tab_blue";
        }
        m_lastSelect = obj;
    }
    #endregion
}
