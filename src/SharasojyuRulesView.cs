/*
 * Shows the rules screen as one label per row of SharasojyuRulesConfig, stacked in a UITable, and
 * closes it from the close button.
 */
using UnityEngine;
using System.Collections.Generic;


using Lorbebex;
using BattleSystem;


    public class SharasojyuRulesView : BaseViewWidgets
    {
        private FUIButton mCloseBtn;
        private FUILabel mDescTex;

        private UITable m_table;
        private GameObject m_ruleItem;

        protected override void Awake()
        {
            base.Awake();
            mCloseBtn = transform.Find("Content/close").GetComponent<FUIButton>();
            m_table = transform.Find("Content/scroll/table").GetComponent<UITable>();
            m_ruleItem = transform.Find("Content/ruleItem").gameObject;
        }

        protected override void Start()
        {
            base.Start();
            mCloseBtn.OnClickCallback = onCloseClick;
            Init();
        }

        private void onCloseClick(GameObject go)
        {
            // After closing, SharasojyuView's open-panel counter drops by one, so getView must
            // find that view.
            Close();
            var _view = BaseView.getView<SharasojyuView>();
            _view.panelCount--;
        }

        private void Init()
        {
            Dictionary<string,ConfigData> dic = GameConfig.getConfig<SharasojyuRulesConfig>();
            int length = dic.Count + 1;
            // Rows are read by the keys "1" to Count, so the config keys must be consecutive
            // numbers starting at 1; with 3 rows, keys 1, 2 and 3 are read.
            for (int i = 1; i < length; i++)
            {
                GameObject _item = NGUITools.AddChild(m_table.gameObject, m_ruleItem);
                _item.name = i.ToString();
                _item.SetActive(true);

                FUILabel _rule = _item.transform.Find("rule").GetComponent<FUILabel>();
                _rule.text = ((SharasojyuRulesConfig)dic[i.ToString()]).Desc;
            }
            // The table is asked to re-lay out its new children so the rows stack in order.
            m_table.repositionNow = true;
        }

    }
