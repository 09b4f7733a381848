/*
 * Shows one production point on the revenge screen and lets the player open a battle-array check
 * when that point can be looted. Awake caches the child nodes first; SetData later stores the
 * info, level and check-panel prefab and then calls Init. Init picks a config row, decides whether
 * the point is locked, then sets the icon, lock badge, frame sprite and one of three states:
 * locked, nothing left to loot, or lootable with a click handler. A click fills the model's loot
 * list from the current opponent and spawns the check panel three levels above this item.
 */
using System;

using UnityEngine;

using Lorbebex;

    public class SharasojyuRevengeItem : MonoBehaviour
    {
        private Transform mTransform;
        private UISprite m_stageCircle;
        private FUITexture m_itemTexture;
        private GameObject m_mask;
        private FUILabel m_tipLabel;
        private GameObject m_arrow;
        private GameObject m_lock;
        private GameObject m_effect;
        private FUIButton m_selfBtn;
        private GameObject m_checkBattleView;

        private RevengePanelView.RevengePanelInfo m_productionInfo;
        private int m_lv;

        /// <summary>
        /// Child nodes are found by fixed names and the button comes from this same object, so the
        /// prefab must contain every one of them before SetData runs.
        /// </summary>
        void Awake()
        {
            mTransform = transform;
            m_stageCircle = mTransform.Find("circle").GetComponent<UISprite>();
            m_itemTexture = mTransform.Find("itemTextrue").GetComponent<FUITexture>();
            m_mask = mTransform.Find("mask").gameObject;
            m_tipLabel = mTransform.Find("tipLabel").GetComponent<FUILabel>();
            m_arrow = mTransform.Find("arrow").gameObject;
            m_lock = mTransform.Find("lock").gameObject;
            m_effect = mTransform.Find("effect").gameObject;
            m_selfBtn = GetComponent<FUIButton>();
        }

        /// <summary>
        /// 初始化 设置道具效果
        /// </summary>
        public void SetData(RevengePanelView.RevengePanelInfo _info,int lv,GameObject _checkBattlePanel)
        {
            m_productionInfo = _info;
            m_lv = lv;
            m_checkBattleView = _checkBattlePanel;
            Init();
        }

        private void Init()
        {//-1代表解锁条件未满足
            string sid = "";
            // A sid of "-1" has no config row of its own, so row "1" is read only to get an icon
            // and a Level, and the point is still treated as locked below.
            if (m_productionInfo.m_ProductionPointInfo.m_sid == "-1") sid = "1";
            else sid = m_productionInfo.m_ProductionPointInfo.m_sid;

            SharasojyuConfig _Config = GameConfig.get<SharasojyuConfig>(sid);
            // Locked when the unlock condition is not met or the level passed to SetData is below
            // the point's configured Level, e.g. level 12 against Level 15 is locked.
            bool isLock = m_productionInfo.m_ProductionPointInfo.m_sid == "-1" || m_lv < _Config.Level;

            m_itemTexture.load(_Config.icon, null, true);
            if (isLock)
                m_lock.gameObject.SetActive(true);
            else m_lock.gameObject.SetActive(false);
            

            //显示边框色
            if (isLock)
                m_stageCircle.spriteName = GetFrameBg("lock");
            else
            {
                // GetFrameBg also handles "nebula" on its own, so both branches give frame_white
                // for that id.
                if (_Config.itemId.Equals("nebula"))
                    m_stageCircle.spriteName = GetFrameBg("nebula");
                else
                m_stageCircle.spriteName = GetFrameBg(_Config.itemId);
            }

            if (isLock)
            {
                m_mask.SetActive(false);
                m_effect.SetActive(false);
                m_arrow.SetActive(false);
                m_tipLabel.text = Lang.get("Store_SociatyUnLock");
                // Locked items are tinted black and get no click handler in this branch.
                m_itemTexture.color = Color.black;
            }
            else
            {
                // A count of zero covers the item with the mask; any other count, including a
                // negative one, takes the lootable branch below.
                if (m_productionInfo.m_canLootCount == 0)
                {
                    m_mask.SetActive(true);
                    m_effect.SetActive(false);
                    m_arrow.SetActive(false);
                    m_tipLabel.text = Lang.get("ScriptLang_447");
                }
                else
                {
                    m_mask.SetActive(false);
                    m_effect.SetActive(true);
                    m_arrow.SetActive(true);
                    m_tipLabel.text = Lang.get("ScriptLang_448");
                    // The click handler is set only here, so locked and empty points never assign
                    // one in Init.
                    m_selfBtn.OnClickCallback = OnSelfBtnClick;
                }
            }
        }
        //复仇他被自己掠夺过的道具
        private void OnSelfBtnClick(GameObject go)
        {
            // The model's loot list is refilled before the check panel is created.
            InitLootData();
            // The panel is parented three levels above this item, so the item must sit at that
            // depth in the hierarchy.
            GameObject _mainPanelGo = transform.parent.parent.parent.gameObject;
            GameObject _CheckBattleArrayPanel = NGUITools.AddChild(_mainPanelGo, m_checkBattleView);

            CheckBattleArrayPanelView _CheckPanel = _CheckBattleArrayPanel.AddComponent<CheckBattleArrayPanelView>();
            _CheckPanel.SetData(m_productionInfo,true,m_lv);
        }

        //边框颜色
        private string GetFrameBg(string name)
        {
            if (name == "nebula")
            {
                return "frame_white";
            }
            else if (name == "lock")
                return "frame_grey";
            ItemConfig config = GameConfig.get<ItemConfig>(name);  

            if (config == null)
                return "frame_white";

            // Quality maps as 1 white, 2 green, 3 blue, 4 purple and 5 yellow; a missing item
            // config or any other quality falls back to frame_white.
            switch (config.quality)
            {
                case 1: 
                    return "frame_white";
                case 2: 
                    return "frame_green";
                case 3: 
                    return "frame_blue";
                case 4: 
                    return "frame_purple";
                case 5: 
                    return "frame_yellow";
            }
            return "frame_white";
        }

        #region 请求数据
        //复仇
        private void InitLootData()
        {
            //掠夺者数据
            SharasojyuModel.s_instance.m_LootInfoFromServerList.Clear();
            // The list was cleared above, so after this call it holds just this one entry, copied
            // from the current opponent's icon, level and name.
            SharasojyuModel.LootInfoFromServer _LootInfo = new SharasojyuModel.LootInfoFromServer();
        
            _LootInfo.m_playerIcon = SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerIcon;
            _LootInfo.m_playerLevel = SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerLevel;
            _LootInfo.m_playerName = SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerName;

            SharasojyuModel.s_instance.m_LootInfoFromServerList.Add(_LootInfo);
        }
        #endregion
       
    }
