/*
 * Builds the revenge screen that lays out an attacker's item production points, one item per slot
 * under Content/productionPosition. SetData stores the attacker's name and level, takes the
 * model's revenge list and calls InitProductions. That method creates a SharasojyuRevengeItem for
 * each distinct sid in the list, then fills the remaining slots for points 1 to 10 with items
 * built from an info that holds only a sid. A static flag is set in Awake and cleared in
 * OnDestroy. Closing restores panels of the main Sharasojyu view according to the model's fight
 * type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Lorbebex;

    //复仇界面（所有的道具生产点）
    public class SharasojyuRevengeView : BaseViewWidgets
    {
        public static bool SharasojyuRevengeViewShow = false;
        //UI
        private Transform mTransform;
        //道具生产点父节点
        private Transform m_productionRoot;
        //生产点数组
        private Transform[] m_productionPos; 

        private GameObject m_productionItem;
        //提示
        private FUILabel m_tittle;
        //查看玩家驻防阵为的界面
        private GameObject m_checkBattleView;
        //关闭
        private FUIButton m_closeBtn;

        private List<RevengePanelView.RevengePanelInfo> m_productionInfoList;
        //已经有相关道具的集合
        private Dictionary<string, int> m_canGetProductionDic;

        private string m_attackerName;
        private int m_attackerLv;
       

        protected override void Awake()
        {
            base.Awake();
            mTransform = transform;

            m_productionRoot = mTransform.Find("Content/productionPosition");
            int childCount = m_productionRoot.childCount;
            // Slots are indexed by child order, so slot i-1 hosts production point sid i.
            m_productionPos = new Transform[childCount];
            for (int i = 0; i < childCount; i++)
            {
                m_productionPos[i] = m_productionRoot.GetChild(i);
            }
            m_productionItem = mTransform.Find("Content/productionItemPrefab").gameObject;
            m_tittle = mTransform.Find("Content/tittle").GetComponent<FUILabel>();
            // The check-panel prefab comes from the ViewInfo registry and is handed to each item,
            // which spawns it on click.
            m_checkBattleView = (ViewInfo.DicGet("CheckBattleArrayPanel")).gameObject;
            m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();

            SharasojyuRevengeViewShow = true;
        }

        protected override void Start()
        {
            base.Start();
            m_closeBtn.OnClickCallback = OnCloseClick;
        }

        public void SetData(string name, int lv)
        {
            m_attackerLv = lv;
            m_attackerName = name;
            m_productionInfoList = SharasojyuModel.s_instance.m_RevengePanelList;
            InitProductions();
        }

        /// <summary>
        /// 初始化生产地
        /// </summary>
        private void InitProductions()
        {
            // The attacker's name is drawn in colour EBC324, followed by the localized suffix.
            m_tittle.text = "[EBC324]" + m_attackerName + Lang.get("ScriptLang_449");

            int _revengeCount = m_productionInfoList.Count;
            m_canGetProductionDic = new Dictionary<string, int>();

            for (int i = 0; i < _revengeCount; i++)
            {
                string _sid = m_productionInfoList[i].m_ProductionPointInfo.m_sid;
                // Only the first entry for each sid gets an item and later duplicates are skipped;
                // the dictionary's keys are used, while its values stay 0.
                if (!m_canGetProductionDic.ContainsKey(_sid))
                {
                    m_canGetProductionDic.Add(_sid, 0);
                    // Sid "3" goes to slot 2, while "-1" gives -2 and is clamped to slot 0, the
                    // same slot as sid "1".
                    int index = Utils.StrToInt(_sid) - 1;
                    if (index < 0) index = 0;
                    GameObject _item = NGUITools.AddChild(m_productionPos[index].gameObject, m_productionItem);
                    _item.SetActive(true);
                    SharasojyuRevengeItem script = _item.AddComponent<SharasojyuRevengeItem>();
                    script.SetData(m_productionInfoList[i], m_attackerLv,m_checkBattleView);
                }
            }

            var _configValues = GameConfig.getConfig<SharasojyuConfig>().Values;
            // The config values are copied to an array so rows can be read by position, and point
            // i reads position i-1.
            SharasojyuConfig[] isShowArray = new SharasojyuConfig[_configValues.Count];
            _configValues.CopyTo(isShowArray, 0);
            //根据策划配表结构 未解锁的道具点隐藏
            for (int i = 1; i < 11; i++)
            {//-1代表解锁条件未满足
                // Slot 1 is skipped when a locked "-1" point was already placed there by the loop
                // above.
                if (m_canGetProductionDic.ContainsKey("-1") && i == 1)
                {
                    continue;
                }
                // Points that already received an item from the revenge list are not duplicated.
                if (m_canGetProductionDic.ContainsKey(i.ToString()))
                    continue;
                GameObject _item = NGUITools.AddChild(m_productionPos[i - 1].gameObject, m_productionItem);
                _item.SetActive(true);
                SharasojyuRevengeItem script = _item.AddComponent<SharasojyuRevengeItem>();
                // An isShow of 1 hides the placeholder again right after it is activated, but it
                // still gets its data.
                if (isShowArray[i-1].isShow == 1)
                    _item.SetActive(false);
                // Only the sid is filled in, and the item uses the matching config row and the
                // attacker level to decide its look.
                RevengePanelView.RevengePanelInfo _info = new RevengePanelView.RevengePanelInfo();
                _info.m_ProductionPointInfo.m_sid = i.ToString();
                script.SetData(_info, m_attackerLv,m_checkBattleView);
            }
        }

        private void OnCloseClick(GameObject go)
        {
            var _sharabiew = Facade.getModuleView<SharasojyuController, SharasojyuView>();
            // If the main view is missing, this screen stays open and an error is logged.
            if (_sharabiew != null)
            {
                OnClose();
                // A revenge-loot fight reopens the battlefield report in state 1, and a
                // reward-loot fight reopens the reward panel; in every case the title is shown and
                // the main panel UI is hidden.
                if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRevengeLootFight)
                {
                    _sharabiew.m_BattlefieldReportPanelView.SetInitState(1);
                    _sharabiew.m_BattlefieldReportPanel.SetActive(true);
                }
                else if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRewardLootFight)
                {
                    _sharabiew.m_OfferARewardPanel.SetActive(true);
                }
                _sharabiew.m_tittleView.SetActive(true);
                _sharabiew.SetMainPanelUIShow(false);
            }
            else
            {
                Log.error("SharasojyuView is null");
            }
            
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SharasojyuRevengeViewShow = false;
        }
    }
