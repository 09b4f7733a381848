/*
 * Sign-up screen for the space-time battle. On show it sets the sign-up button and time text from
 * the model's match state and wires the buttons. The process and vote buttons open one shared
 * description panel. It switches between a process grid built from SpaceTBProcessCfg and a rule
 * table built from SpaceTBHapplyDialExplainCfg; existing rows are reused and templates are cloned
 * for the extra ones. In the forecast state a coroutine waits for the start time, fetches fresh
 * info and applies the state again. A global type-change event, added on show and removed on
 * disable, shows a tip and closes the full view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace SpaceTimeBattle
{

    public class SignUpView : BaseViewWidgets
    {
        #region argument
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUILabel UI_Time;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUIButton UI_GameHelp;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUIButton UI_FailHelp;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUIButton UI_Reward;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUIButton UI_Vote;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public FUIButton UI_SiginUp;
        [ViewComponentBindAttribute(ParentPath = "Content/")]
        public GameObject UI_Description;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/")]
        public FUIButton UI_CloseBtn;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/")]
        public GameObject UI_Process;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/")]
        public GameObject UI_HappyBattle;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/")]
        public GameObject UI_LabelItem;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/Process/")]
        public UIGrid UI_Grid;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/")]
        public FUITexture UI_Title;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/")]
        public GameObject UI_HappyRuleItem;
        [ViewComponentBindAttribute(ParentPath = "Content/Description/HappyBattle/")]
        public UITable UI_Table;
        #endregion
        #region override function
        protected override void OnShow()
        {
            base.OnShow();
            // The state is shown first; in the forecast state this also starts the refresh
            // coroutine.
            MatctStateShow();
            AddListener();
        }
        #endregion

        #region private function
        private void AddListener()
        {
            // Button callbacks are assigned, so repeated shows replace them; the global listener
            // added below is removed again in OnDisable.
            UI_GameHelp.OnClickCallback = OnClickGameHelp;
            UI_FailHelp.OnClickCallback = OnClickFailHelp;
            UI_Reward.OnClickCallback = OnClickReward;
            UI_Vote.OnClickCallback = OnClickVote;
            UI_SiginUp.OnClickCallback = OnClickSignUp;
            UI_CloseBtn.OnClickCallback = OnClickClose;
            GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, NotSignButOver, false);
        }
        /// <summary>
        /// 流程
        /// </summary>
        /// <param name="go"></param>
        void OnClickGameHelp(GameObject go)
        {
            // The process panel and the vote panel share UI_Description, so each button turns on
            // its own part and turns off the other.
            UI_Description.SetActive(true);
            UI_Process.SetActive(true);
            UI_HappyBattle.SetActive(false);
            UI_Title.load("SpaceTimeBattleView/Lab_Process");
            SetProcessData();
        }
        /// <summary>
        /// 显示规则提示界面
        /// </summary>
        /// <param name="go"></param>
        void OnClickFailHelp(GameObject go)
        {
            // Fills the common rule widget with the fail-rule config.
            CommonRuleWidget comRule = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), transform);
            comRule.SetData(Config.getConfig<SpaceTBFailRuleCfg>());
        }
        /// <summary>
        /// 奖励
        /// </summary>
        /// <param name="go"></param>
        void OnClickReward(GameObject go)
        {
            // Opens the rank reward widget under this view.
            SpaceTBRankRaward spacetr = GetWidgets<SpaceTBRankRaward>(ViewInfo.DicGet("SpaceTBRankRaward"), transform);
        }
        /// <summary>
        /// 点击兑换界面描述信息
        /// </summary>
        /// <param name="go"></param>
        void OnClickVote(GameObject go)
        {
            UI_Description.SetActive(true);
            UI_Process.SetActive(false);
            UI_HappyBattle.SetActive(true);
            UI_Title.load("SpaceTimeBattleView/HappyVote");
            SetData();
        }
        /// <summary>
        /// Every table row is hidden first. Then the rows are reused in the order the config values
        /// are enumerated, and UI_HappyRuleItem is cloned for extra entries. For example, 3 rows
        /// and 5 entries reuse 3 rows and clone 2. Rows beyond the entry count stay hidden.
        /// </summary>
        public void SetData()
        {
            Dictionary<string, ConfigData> explainCfg = Config.getConfig<SpaceTBHapplyDialExplainCfg>();
            int childCount = UI_Table.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                UI_Table.transform.GetChild(i).gameObject.SetActive(false);
            }
            int index = 0;
            foreach (var item in explainCfg.Values)
            {
                // Each entry supplies its text through the "desc" field.
                string des = item.Get("desc");
                if (index < childCount)
                {
                    Transform label = UI_Table.transform.GetChild(index);
                    label.gameObject.SetActive(true);
                    label.Find("Label").GetComponent<FUILabel>().setText(des);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(UI_Table.gameObject, UI_HappyRuleItem);
                    go.SetActive(true);
                    go.transform.Find("Label").GetComponent<FUILabel>().setText(des);
                }
                index++;
            }
            // The table is laid out again and the scroll view is reset, so the list starts at the
            // top after the contents change.
            UI_Table.Reposition();
            UI_Table.transform.GetComponentInParent<UIScrollView>().ResetPosition();

        }
        /// <summary>
        /// 报名
        /// </summary>
        /// <param name="go"></param>
        void OnClickSignUp(GameObject go)
        {
            SpaceTBSelelctRoleView selectGO = RootView.GetWidgets<SpaceTBSelelctRoleView>(RootView.ViewInfo.DicGet("SpaceTBSelelctRoleView"), transform);
        }
        void OnClickClose(GameObject arg0)
        {
            UI_Description.SetActive(false);
        }
        /// <summary>
        /// 设置流程界面数据
        /// </summary>
        private void SetProcessData()
        {
            // Entries are fetched by the keys "1" up to Count, so the config keys must run on from
            // "1" with no gaps.
            Dictionary<string, ConfigData> processList = Config.getConfig<SpaceTBProcessCfg>();
            for (int i = 0; i < processList.Count; i++)
            {
                // Row i reuses an existing grid child when there is one and clones the
                // UI_LabelItem template otherwise.
                if (i >= UI_Grid.transform.childCount)
                {
                    GameObject go = NGUITools.AddChild(UI_Grid.gameObject, UI_LabelItem);
                    go.SetActive(true);
                    SpaceTBProcessCfg cfg = processList[(i + 1).ToString()] as SpaceTBProcessCfg;
                    SetRuleLabelItem(go.transform, cfg);
                }
                else
                {
                    SpaceTBProcessCfg cfg = processList[(i + 1).ToString()] as SpaceTBProcessCfg;
                    UI_Grid.GetChild(i).gameObject.SetActive(true);
                    SetRuleLabelItem(UI_Grid.GetChild(i), cfg);
                }
            }
            // Hides rows left over from a longer list; for example 6 children and 4 entries hide
            // children 4 and 5.
            for (int i = processList.Count; i < UI_Grid.transform.childCount; i++)
            {
                UI_Grid.GetChild(i).gameObject.SetActive(false);
            }
            UI_Grid.Reposition();
        }
        private void SetRuleLabelItem(Transform go, SpaceTBProcessCfg cfg)
        {
            // During sign-up the phase offsets count from EndTime, otherwise from StartingTime.
            long starting = SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.SignUp ? SpaceTimeBattleModel.Inst.EndTime : SpaceTimeBattleModel.Inst.StartingTime;
            // The config begin and end offsets are added to the base time; for example base 1000
            // and begintime 86400 give 87400.
            long timeStart = starting + cfg.begintime;
            long timeEnd = starting + cfg.endtime;
            DateTime start = STime.ConvertLongDateTime(timeStart);
            DateTime end = STime.ConvertLongDateTime(timeEnd);

            go.Find("title").GetComponent<FUILabel>().text = cfg.stage;
            // Only month and day of the start and end are shown.
            go.Find("time").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Time3", start.Month, start.Day, end.Month, end.Day);
            go.Find("Des").GetComponent<FUILabel>().text = cfg.planning;
        }

        public void SetSignUpBtn(bool isEnable)
        {
            UI_SiginUp.isEnabled = isEnable;
        }

        private void MatctStateShow()
        {
            // Only these three states are handled; any other state leaves the button and time text
            // as they are.
            switch (SpaceTimeBattleModel.Inst.CurrentMatchState)
            {
                case SpaceTimeBattleModel.eSpaceTBMatchState.Forecast:
                    SetSignUpBtn(false);
                    // Forecast: sign-up is still closed, so the button is disabled and the start
                    // time is shown with the minute padded to two digits, for example 5 as "05".
                    DateTime start = Utils.UnixTimeToDateTime(SpaceTimeBattleModel.Inst.StartingTime);
                    UI_Time.text = Lang.get("SpaceTimeBattle_SiginUpTime", start.Month, start.Day, start.Hour, string.Format("{0:D2}", start.Minute));
                    // Waits for the start time so the view can switch to the sign-up state without
                    // being reopened.
                    StartCoroutine(RefreshSignUp(SpaceTimeBattleModel.Inst.StartingTime, false));
                    break;
                case SpaceTimeBattleModel.eSpaceTBMatchState.SignUp:
                    SetSignUpBtn(true);
                    // SignUp: the button is enabled and the sign-up end time is shown.
                    DateTime end = Utils.UnixTimeToDateTime(SpaceTimeBattleModel.Inst.EndTime);
                    UI_Time.text = Lang.get("SpaceTimeBattle_SiginUpTime2", end.Month, end.Day, end.Hour, string.Format("{0:D2}", end.Minute));
                    break;
                case SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp:
                    // MissSignUp: the button is disabled and a fixed hint text is shown.
                    SetSignUpBtn(false);
                    UI_Time.text = Lang.get("GuildFight_Apply_Hint21");
                    break;
            }
        }

        IEnumerator RefreshSignUp(long time, bool canClose)
        {
            // Two seconds are added to the remaining time as a margin. If the time has already
            // passed by 2 seconds or more, nothing is scheduled; for example, a remaining time of
            // -3 gives -1.
            int second = STime.getRemainingTime(time) + 2;
            if (second > 0)
            {
                yield return new WaitForSeconds(second);
                // After the wait, fresh battle info is requested, and the state display is rebuilt
                // only in the callback, once the new state has arrived.
                GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo(
                    () =>
                    {
                        MatctStateShow();
                    });
            }
        }
        /// <summary>
        /// 没有报名 但是报名时间结束 服务器就给了阶段消息
        /// 然后关闭界面
        /// </summary>
        /// <param name="args"></param>
        private void NotSignButOver(params object[] args)
        {
            // Shows a small tip, then closes this view and the full view.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_SiginUpTips"));
            RootView.CloseAndDispatchFullView();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            // Pairs with the add in AddListener, so a hidden view no longer reacts to the
            // type-change event.
            GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, NotSignButOver);
        }
        #endregion
    }
}
