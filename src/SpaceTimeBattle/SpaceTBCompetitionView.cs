/*
 * Drives the schedule screen of a timed tournament: a curved strip of dates along the top, and
 * below it either a betting list with countdowns or the match results for one day and round.
 * OnShow reads the shared SpaceTimeBattleModel singleton, builds the date strip with SetDateObjs
 * and fills the list with SetMatchView. The model's match state chooses between a schedule mode
 * (EliminationShow, RiseShow or MissSignUp) and a review mode in which days and rounds can be
 * browsed. Day, round and date-item clicks first ask SpaceTimeBattleNet to refresh the model for a
 * day key and round, and only in its callback move the strip and call SetMatchView again.
 * UpdateTime ticks once a second to update countdowns and request fresh data when one runs out.
 * The strip index currentCenterNum is zero-based while day and round keys into MatchTimeList start
 * at 1, which is why most lookups add one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

namespace SpaceTimeBattle
{
    /// <summary>
    /// Existing children of the date container, the table and each team grid are reused in order,
    /// and extra ones are cloned from templates. Each redraw first deactivates the old children, so
    /// leftovers from a longer earlier list stay hidden rather than being removed.
    /// </summary>
    public class SpaceTBCompetitionView : BaseViewWidgets
    {
        /// <summary>
        /// Shown only in review mode; clicking it calls AddDate to step one day forward.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/Container/")]
        public FUIButton UI_BtnNextDay;
        /// <summary>
        /// Shown only in review mode; clicking it calls ReduceDate to step one day back.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/Container/")]
        public FUIButton UI_LastNextDay;
        /// <summary>
        /// Parent of the date items; its children are taken by index as dateObjList entries before
        /// any new item is cloned from UI_DataItem.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/Container/")]
        public Transform UI_DataContainer;
        /// <summary>
        /// Template cloned into UI_DataContainer when the schedule has more days than the container
        /// already holds; it must contain a LabelDate label, which is looked up by path.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_DataItem;
        /// <summary>
        /// Row template for played or upcoming matches, cloned by SetMatchView and filled by
        /// SetMatchItem.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_MatchItem;
        /// <summary>
        /// Row template for betting entries, cloned by ShowBettingList and filled by SetMatchItem2.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_MatchItem1;
        /// <summary>
        /// Round caption, shown only in review mode with the current round number.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public FUILabel UI_RoundsLab;
        /// <summary>
        /// Holds the countdown text that UpdateTime rewrites each second, or the next match time
        /// that SetMatchView writes in review mode.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/ScrollView/Table/TimeContainer/")]
        public FUILabel UI_TimeNotice;
        [ViewComponentBind(ParentPath = "Content/ScrollView/Table/TimeContainer/")]
        public FUILabel UI_tips;
        [ViewComponentBind(ParentPath = "Content/ScrollView/Table/TimeContainer/")]
        public FUILabel UI_label1;
        [ViewComponentBind(ParentPath = "Content/ScrollView/Table/TimeContainer/")]
        public FUILabel UI_Label2;
        [ViewComponentBind(ParentPath = "Content/")]
        public UIScrollView UI_ScrollView;
        /// <summary>
        /// Child 0 is the countdown header that SetMatchView and UpdateTime toggle and check; list
        /// rows start at child index 1.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/ScrollView/")]
        public UITable UI_Table;
        /// <summary>
        /// Template for one hero icon in a player's team grid, cloned by SetPlayerItem when the
        /// grid runs out of children.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_RoleItem;
        /// <summary>
        /// Review-mode buttons that step the shown round down (ReduceRounds) and up (AddRounds).
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_LeftBtn;
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_RightBtn;
        /// <summary>
        /// Turned on when the strip is built in schedule mode and when a date change starts; the
        /// tween callbacks in ReduceDate, AddDate and OneByOne turn it off again.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/")]
        public GameObject UI_Mask;

        /// <summary>
        /// Zero-based position in dateObjList of the date in the centre slot; the matching day key
        /// in MatchTimeList is this value plus one, so index 0 reads day 1.
        /// </summary>
        public int currentCenterNum = 0; // 当前中心时间下标值

        /// <summary>
        /// Date items currently in use, in calendar order; their list index is the strip index that
        /// ChangeDatesPos and SetDateColor work with.
        /// </summary>
        private List<GameObject> dateObjList = new List<GameObject>();

        /// <summary>
        /// Easing used only for the rotation tween started in OnUpdateRotation; the position tween
        /// in ChangeDatesPos is always linear.
        /// </summary>
        public iTween.EaseType ITweenType = iTween.EaseType.easeOutCirc;

        /// <summary>
        /// Countdown label of a match row starting within five minutes, set by SetMatchItem and
        /// cleared at the top of each SetMatchView; UpdateTime writes to it only while it is
        /// non-null. If several rows qualify, the last one set is the one updated.
        /// </summary>
        private FUILabel fightCdLab;

        /// <summary>
        /// 结束计时
        /// </summary>
        private int overTimeCount;

        /// <summary>
        /// Shared singleton assigned in OnShow; every other method reads it, so they all depend on
        /// OnShow having run.
        /// </summary>
        private SpaceTimeBattleModel model;

        /// <summary>
        /// Local positions of the seven strip slots, an arc symmetric about x = 0 whose lowest
        /// point, slot 3, is the centre; index i pairs with mRotationArr[i].
        /// </summary>
        private List<Vector3> mPosArr = new List<Vector3>(){
            new Vector3(-525, 92, 0), new Vector3(-370, 18, 0), new Vector3(-200, -25.5f, 0),
            new Vector3(0, -41, 0), new Vector3(200, -25.5f, 0) , new Vector3(370, 18, 0) , new Vector3(525, 92, 0)
        };
        /// <summary>
        /// Z tilt for each slot, from -30 degrees at slot 0 through 0 at the centre to 30 at slot
        /// 6, so items lean along the arc.
        /// </summary>
        private List<Vector3> mRotationArr = new List<Vector3>(){
            new Vector3(0, 0, -30), new Vector3(0, 0, -19), new Vector3(0, 0, -9.5f),
            new Vector3(0, 0, 0), new Vector3(0, 0, 9.5f), new Vector3(0, 0, 19), new Vector3(0, 0, 30),
        };

        /// <summary>
        /// Binds the model, asks it to recompute its date data only during Preliminary or during
        /// SignUp in the Prepare state, then sets up listeners, the date strip and the list.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            this.model = SpaceTimeBattleModel.Inst;
            this.overTimeCount = STime.getRemainingTime(this.model.EndTime); ;
            if (this.model.CurrentType == eSpaceTimeBattleType.Preliminary ||
                (this.model.CurrentType == eSpaceTimeBattleType.SignUp &&
                this.model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.Prepare))
                this.model.CountDateTime();
            // SetDateObjs must come before SetMatchView: it sets currentCenterNum, which
            // SetMatchView passes to IsCurrentRound and which later round and day requests use as
            // the day key.
            this.AddListener();
            this.SetDateObjs();
            this.SetMatchView();
        }

        /// <summary>
        /// Builds the date strip and picks the centre date. In schedule mode it lists every
        /// calendar day from the model's start to the computed end day; in review mode it lists one
        /// item per MatchTimeList day and makes each clickable. In both cases the item whose day of
        /// month equals the target day becomes currentCenterNum, and the strip is laid out without
        /// animation.
        /// </summary>
        private void SetDateObjs()
        {
            // x is the number of reusable date items already in the container; all are hidden
            // first so only those reassigned below reappear.
            var x = this.UI_DataContainer.childCount;
            for (var i = 0; i < x; i++)
            {
                this.UI_DataContainer.GetChild(i).gameObject.SetActive(false);
            }
            dateObjList.Clear();
            // Only the day of month is kept, so matches against it ignore month and year.
            int now = STime.getNowDateTime().Day;

            #region 显示比赛日期
            // True when the state is EliminationShow, RiseShow or MissSignUp; SetMatchView tests
            // the same condition, so both methods agree on which mode is shown.
            if (!(this.model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow
                && this.model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.RiseShow) ||
                 this.model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp)
            {
                this.UI_BtnNextDay.gameObject.SetActive(false);
                this.UI_LastNextDay.gameObject.SetActive(false);

                DateTime current = STime.ConvertLongDateTime(this.model.StartingTime);
                DateTime endDt;
                if (this.model.CurrentType == eSpaceTimeBattleType.Knockout)
                {
                    // 淘汰赛
                    // 根据公式计算淘汰赛结束时间
                    var knockContest = Config.get<SpaceTBProcessCfg>("2");
                    // The knockout length comes from config entry 2 as endtime - begintime and is
                    // added to the model's start, so the end is one full knockout span after the
                    // start.
                    long dayTotalKOTime = knockContest.endtime - knockContest.begintime;
                    endDt = STime.ConvertLongDateTime(this.model.StartingTime + dayTotalKOTime);
                    // An end at exactly 00:00 has one minute taken off so the strip gains no extra
                    // day; an end at 00:00 on the 6th becomes 23:59 on the 5th and the strip stops
                    // at the 5th.
                    if (endDt.Hour==0&&endDt.Minute==0)
                    {
                        endDt = STime.ConvertLongDateTime(this.model.StartingTime + dayTotalKOTime-60);
                    }
                    
                }
                else
                {
                    // 预选赛
                    endDt = STime.ConvertLongDateTime(this.model.EndTime);
                    // Same midnight rule for the preliminary end, taken from the model's EndTime.
                    if (endDt.Hour == 0 && endDt.Minute == 0)
                    {
                        endDt = STime.ConvertLongDateTime(this.model.EndTime - 60);
                    }
                }

                // Starting one day early with index at -1 means the first pass lands on
                // StartingTime with index 0.
                var thisTime = this.model.StartingTime - 86400L;
                var index = -1;
                DateTime date = current;
                // 计算比赛时间
                while (true)
                {
                    thisTime += 86400L;
                    date = STime.ConvertLongDateTime(thisTime);
                    index++;
                    // If today is within the range the centre goes to today's item; otherwise
                    // currentCenterNum keeps its previous value.
                    if (date.Day == now)
                        this.currentCenterNum = index;
                    // Reuse an existing child while index is below x, else clone a new item from
                    // UI_DataItem.
                    if (index < x)
                    {
                        // 日期列表够用，直接赋值
                        this.dateObjList.Add(this.UI_DataContainer.GetChild(index).gameObject);
                        this.dateObjList[index].SetActive(true);
                        var date2 = this.dateObjList[index].transform.Find("LabelDate").GetComponent<FUILabel>();
                        date2.text =Lang.get("dateMonthDay",date.Month, date.Day);
                    }
                    else
                    {
                        // 日期列表不够使用，添加新的
                        var temp = NGUITools.AddChild(this.UI_DataContainer.gameObject, this.UI_DataItem);
                        this.dateObjList.Add(temp);
                        temp.SetActive(true);
                        var date2 = temp.transform.Find("LabelDate").GetComponent<FUILabel>();
                        date2.text = Lang.get("dateMonthDay",date.Month, date.Day);
                    }

                    //循环截至时间 同一天
                    if (date.Day == endDt.Day)
                    {
                        // The loop ends only on a day-of-month match with endDt; for a start on
                        // the 3rd and an end on the 5th it adds items for the 3rd, 4th and 5th and
                        // stops with index 2.
                        break;
                    }
                }
                
                // The mask stays on in schedule mode; nothing in this branch turns it off.
                this.UI_Mask.SetActive(true);
            }
            else
            {
                // 预选赛结束，可以查看对应时间
                this.UI_BtnNextDay.gameObject.SetActive(true);
                this.UI_LastNextDay.gameObject.SetActive(true);

                // max is the number of match days; day keys run from 1 to max.
                var max = this.model.MatchTimeList.Count;
                // VideoDay holds the strip index saved by SetMatchItem before a replay; returning
                // from it recentres on that day using the date of CurrentRound, then resets the
                // marker to -1 so it is used once.
                if (this.model.VideoDay != -1)
                {
                    var round = this.model.MatchTimeList[this.model.VideoDay + 1][this.model.CurrentRound];
                    now = round.date.Day;
                    this.model.VideoDay = -1;
                }
                else if (this.model.IsOut)
                {
                    // 被淘汰自动跳转到最后一场比赛
                    now = STime.ConvertLongDateTime(this.model.OutTime).Day;
                }

                for (var i = 0; i < max; i++)
                {
                    // Each day's date is read from its round 1 entry; when no day matches the
                    // target, currentCenterNum keeps its old value.
                    var date = this.model.MatchTimeList[i + 1][1].date;
                    if (date.Day == now)
                        this.currentCenterNum = i;
                    if (i < x)
                    {
                        // 够用，直接赋值
                        this.dateObjList.Add(this.UI_DataContainer.GetChild(i).gameObject);
                        // Each item's click handler is bound to its own index i, so a click can
                        // jump straight to that day.
                        this.SetDateBtn(this.dateObjList[i].transform, i);
                        this.dateObjList[i].SetActive(true);
                        var date2 = this.dateObjList[i].transform.Find("LabelDate").GetComponent<FUILabel>();
                        date2.text = Lang.get("dateMonthDay", date.Month, date.Day);
                    }
                    else
                    {
                        // 不够使用，添加新的
                        var temp = NGUITools.AddChild(this.UI_DataContainer.gameObject, this.UI_DataItem);
                        this.SetDateBtn(temp.transform, i);
                        this.dateObjList.Add(temp);
                        temp.SetActive(true);
                        var date2 = temp.transform.Find("LabelDate").GetComponent<FUILabel>();
                        date2.text = Lang.get("dateMonthDay", date.Month, date.Day);
                    }
                }
            }
            
            #endregion
            // Colouring and layout run in both modes with the final centre index; ChangeDatesPos
            // is called without a tween, so the strip snaps into place.
            this.SetDateColor(this.currentCenterNum);//设置当日显示颜色
            this.ChangeDatesPos(this.currentCenterNum);
        }

        /// <summary>
        /// Wires the four buttons and subscribes ChangMatchType to the type-change event; OnDisable
        /// removes that subscription, keeping each show and disable balanced.
        /// </summary>
        private void AddListener()
        {
            this.UI_BtnNextDay.OnClickCallback = this.AddDate;
            this.UI_LastNextDay.OnClickCallback = this.ReduceDate;

            this.UI_LeftBtn.OnClickCallback = this.ReduceRounds;
            this.UI_RightBtn.OnClickCallback = this.AddRounds;

            GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, this.ChangMatchType, false);
        }

        /// <summary>
        /// 增加比赛轮次
        /// </summary>
        /// <param name="arg0"></param>
        private void AddRounds(GameObject arg0)
        {
            // Moves to the next round of the centre day after three checks in order. The first
            // refuses when CurrentRound + 1 exceeds the day's round count: for a day with 4
            // rounds, round 4 can be reached from round 3 but nothing lies beyond round 4.
            if (this.model.CurrentRound + 1 > this.model.MatchTimeList[this.currentCenterNum+1].Count)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_OverTips3"));
                return;
            }
            else if (this.model.IsOut && this.model.OutTime<this.model.MatchTimeList[this.currentCenterNum + 1][this.model.CurrentRound+1].begintime)
            {
                // An eliminated player cannot open a round that begins after their OutTime.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_OverTips4"));
                return;
            }
            else if ( STime.getNowUnixTime() <=
                     this.model.MatchTimeList[this.currentCenterNum + 1][this.model.CurrentRound].endtime )
            {
                
                // The current round's endtime must already be in the past before the next round
                // can be viewed; while it is still running, the same tip as in the last-round case
                // is shown.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_OverTips3"));
                return;
            }

            // The day key is currentCenterNum + 1; SetMatchView redraws once the model holds the
            // new round's data.
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData(this.currentCenterNum + 1, this.model.CurrentRound + 1,
                this.SetMatchView);
        }

        /// <summary>
        /// Steps back one round; round 1 is the lowest, so from round 1 nothing happens, and no
        /// time or elimination check is made.
        /// </summary>
        private void ReduceRounds(GameObject arg0)
        {
            var round = this.model.CurrentRound - 1;
            if (round < 1)
                return;
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData(this.currentCenterNum + 1, round, this.SetMatchView);
        }

        /// <summary>
        /// Called once a second through InvokeRepeating. It does nothing for an eliminated player;
        /// otherwise it updates the next-event countdown while CountMatch is set and the live fight
        /// countdown while CountFight is set, and requests new data when either reaches zero.
        /// </summary>
        private void UpdateTime()
        {
            if (!this.model.IsOut)
            {
                //  统计下一场比赛倒计时
                if (this.model.CountMatch)
                {
                    // In schedule mode, SetMatchView sets NextMatchTime to the betting start or
                    // the betting end.
                    var nex = STime.getRemainingTime(this.model.NextMatchTime);
                    this.UI_TimeNotice.text = Utils.SecondFormat(nex, "h:m:s");
                    if (nex <= 0)
                    {
                        // When the countdown ends, Knockout and Finals reload the whole tournament
                        // info; other types except SignUp refresh day key 0, round 1, but only
                        // while the countdown header is visible.
                        if (this.model.CurrentType == eSpaceTimeBattleType.Knockout ||
                            this.model.CurrentType == eSpaceTimeBattleType.Finals)
                            GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo(this.SetMatchView);
                        else if (this.model.CurrentType != eSpaceTimeBattleType.SignUp &&
                                 this.UI_Table.transform.GetChild(0).gameObject.activeSelf)
                            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData(0, 1, this.SetMatchView);
                    }
                }
                
                //不管是否显示，只要倒数到了就应该请求战斗信息刷新战斗结果
                if (this.model.CountFight)
                {
                    var nexFight = STime.getRemainingTime(this.model.CurrentFightTime, int.MinValue);
                    // fightCdLab exists only while a listed match starts within five minutes; when
                    // that countdown runs out, day key 0, round 1 is refreshed so the finished
                    // fight's result can be shown.
                    if (this.fightCdLab != null)
                    {
                        this.fightCdLab.setText(Utils.SecondFormat(nexFight, "m:s"));
                        if (nexFight <= 0)
                        {
                            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData(0, 1, this.SetMatchView);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Steps the strip back one day, with no request made from index 0. The previous day's key
        /// equals currentCenterNum itself: from index 2 (day key 3) it loads day key 2, round 1.
        /// </summary>
        private void ReduceDate(GameObject arg0)
        {
            if (this.currentCenterNum <= 0)
                return;
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData(this.currentCenterNum, 1, () =>
            {
                // The index and the strip move only inside the callback, after the model holds the
                // new day's data.
                this.currentCenterNum--;
                this.UI_Mask.SetActive(true);
                this.ChangeDatesPos(this.currentCenterNum, true);
                // Half a second matches the 0.5 s tween in ChangeDatesPos, so the centre colour
                // changes when the move ends; the if (this) check skips the work if the view was
                // destroyed in the meantime.
                SetTimeout.add(.5f, () =>
                {
                    if (this)
                    {
                        this.SetDateColor(this.currentCenterNum);
                        this.UI_Mask.SetActive(false);
                    }
                });
                this.SetMatchView();
            });
        }

        /// <summary>
        /// Steps the strip forward one day. It refuses on the last day, during SignUp, for an
        /// eliminated player whose OutTime is on or before the end of the centre day's last round,
        /// and while that last round has not yet ended.
        /// </summary>
        private void AddDate(GameObject arg0)
        {
            if (this.currentCenterNum >= this.model.MatchTimeList.Count - 1
                || this.model.CurrentType == eSpaceTimeBattleType.SignUp)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_OverTips3"));
                return;
            }
            else
            {
                // end is the endtime of the centre day's last round: the round key used is the
                // day's round count, the highest key.
                var end = this.model.MatchTimeList[this.currentCenterNum + 1][this.model.MatchTimeList[this.currentCenterNum + 1].Count].endtime;
                if (this.model.IsOut && this.model.OutTime <= end)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_OverTips4"));
                    return;
                }
                else if (end >= STime.getNowUnixTime())
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Regression_FunOpenTimeErr"));
                    return;
                }
            }
             
            // currentCenterNum + 2 is the day key of the next strip index; from index 1 (day key
            // 2) it loads day key 3.
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData(this.currentCenterNum + 2, 1, () =>
            {
                this.currentCenterNum++;
                this.UI_Mask.SetActive(true);
                this.ChangeDatesPos(this.currentCenterNum, true);
                SetTimeout.add(.5f, () =>
                {
                    if (this)
                    {
                        this.SetDateColor(this.currentCenterNum);
                        this.UI_Mask.SetActive(false);
                    }
                });
                this.SetMatchView();
            });
        }

        #region 按钮转换日期
        /// <summary>
        /// Binds a date item's click to ClickDatesPos with its strip index; num is a parameter, so
        /// each closure keeps its own value.
        /// </summary>
        private void SetDateBtn(Transform trans, int num)
        {
            trans.GetComponent<FUIButton>().OnClickCallback = (obj) =>
            {
                this.ClickDatesPos(num);
            };
        }
        
        //点击日期
        private void ClickDatesPos(int num)
        {
            // Jumps to any review-mode date; clicking the centre date does nothing.
            if (num == this.currentCenterNum)
                return;

            // For an eliminated player, a day whose first round starts after OutTime is refused.
            if (this.model.IsOut && this.model.OutTime < this.model.MatchTimeList[num + 1][1].begintime)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_OverTips4"));
                return;
            }

            if (num != 0)
            {
                // For any day but the first, the previous day (day key num, strip index num - 1)
                // must have finished its last round; the first day has no predecessor to check.
                var end = this.model.MatchTimeList[num][this.model.MatchTimeList[num].Count].endtime;
                if (end >= STime.getNowUnixTime())
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Regression_FunOpenTimeErr"));
                    return;
                }
            }
            
            // currentCenterNum is set to the target right after the animation starts, so it
            // already holds the destination while OneByOne is still stepping through the items in
            // between.
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData(num + 1, 1, () =>
            {
                this.UI_Mask.SetActive(true);
                this.OneByOne(this.currentCenterNum, num);
                this.currentCenterNum = num;
                this.SetMatchView();
            });
        }

        //逐个移动，实现动画效果
        private void OneByOne(int centerNum, int num)
        {
            // Moves the centre one slot at a time toward num. Each step is a 0.5 s tween whose
            // completion recolours the new centre, hides the mask and recurses; from centre 1 to 4
            // it steps through 2, 3 and 4, about 1.5 s in all, and ni == 0 ends the recursion.
            var ni = centerNum - num;
            if (ni == 0)
                return;
            if (ni <= 0)
            {
                centerNum = centerNum + 1;
            }
            else
            {
                centerNum = centerNum - 1;
            }
            // The callback fires only if some item reaches slot 3, which happens when centerNum is
            // a valid index into dateObjList.
            this.ChangeDatesPos(centerNum, true, () =>
            {
                this.SetDateColor(centerNum);
                this.UI_Mask.SetActive(false);
                OneByOne(centerNum, num);
            });
        }

        /// <summary>
        /// Places every date item by its offset from the centre, slot = 3 - currentNum + i. Items
        /// that would fall outside slots 0 to 6 are snapped to the end slot without a tween, so
        /// they pile up at the edges; when isTween is set, only items landing inside the arc are
        /// tweened.
        /// </summary>
        private void ChangeDatesPos(int currentNum, bool isTween = false, CallBack callBack = null)
        {
            
            for (var i = 0; i < this.dateObjList.Count; i++)
            {
                // With currentNum 5: item 5 goes to slot 3, item 2 to slot 0 and item 8 to slot 6,
                // while item 1 (slot -1) is clamped to slot 0 and item 9 (slot 7) to slot 6.
                int slot = 3 - currentNum + i;
                if (slot < 0)
                {
                    this.dateObjList[i].transform.localPosition = this.mPosArr[0];
                    this.dateObjList[i].transform.localEulerAngles = this.mRotationArr[0];
                }
                else if (slot > 6)
                {
                    this.dateObjList[i].transform.localPosition = this.mPosArr[6];
                    this.dateObjList[i].transform.localEulerAngles = this.mRotationArr[6];
                }
                else
                {
                    if (!isTween)
                    {
                        this.dateObjList[i].transform.localPosition = this.mPosArr[slot];
                        this.dateObjList[i].transform.localEulerAngles = this.mRotationArr[slot];
                    }
                    else
                    {
                        // Passed to OnUpdateRotation when the move starts, so the rotation tween
                        // targets the same item and slot.
                        Hashtable rotationArgs = new Hashtable {
                            {
                                "btn",
                                this.dateObjList[i]
                            },
                            {
                                "rotation",
                                this.mRotationArr[slot]
                            }
                        };
                        // iTween calls the onstart method by name on onstarttarget, which is this
                        // view, so OnUpdateRotation must keep its name and its single Hashtable
                        // parameter.
                        Hashtable moveArgs = new Hashtable {
                            {
                                "easetype",
                                iTween.EaseType.linear
                            },
                            {
                                "time",
                                0.5f
                            },
                            {
                                "position",
                                this.mPosArr[slot]
                            },
                            {
                                "onstart",
                                "OnUpdateRotation"
                            },
                            {
                                "onstartparams",
                                rotationArgs
                            },
                            {
                                "onstarttarget",
                                this.gameObject
                            }
                        };
                        // Only the item entering the centre carries the completion callback, so it
                        // runs once per call rather than once per item.
                        if (slot == 3 && callBack != null)  moveArgs.Add("f_oncomplete", callBack);
                        iTween.MoveTo(this.dateObjList[i], moveArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the rotation half of a date move on the item named in param, with the same 0.5 s
        /// duration as the move but eased by ITweenType.
        /// </summary>
        private void OnUpdateRotation(Hashtable param)
        {
            GameObject go = (GameObject)param["btn"];
            Vector3 rotation = (Vector3)param["rotation"];
            Hashtable rotateArgs = new Hashtable
            {
                {
                    "rotation",
                    rotation
                },
                {
                    "time",
                    0.5f
                },
                {
                    "easetype",
                    this.ITweenType
                }
            };
            iTween.RotateTo(go, rotateArgs);
        }

        private void OnMoveOver()
        {
        }
        #endregion
        //颜色
        private void SetDateColor(int centerNum)
        {
            // The centre item gets a gold gradient with a dark brown outline and all others plain
            // white with black; colours are written as 0-255 channel values divided by 255.
            for (var i = 0; i < this.dateObjList.Count; i++)
            {
                if (i == centerNum)
                {
                    var date = this.dateObjList[i].transform.Find("LabelDate").GetComponent<FUILabel>();
                    date.gradientTop = new Color(255 / 255f, 253 / 255f, 188 / 255f);
                    date.gradientBottom = new Color(255 / 255f, 199 / 255f, 110 / 255f);
                    date.effectColor = new Color(79 / 255f, 39 / 255f, 4 / 255f);
                }
                else
                {
                    var date = this.dateObjList[i].transform.Find("LabelDate").GetComponent<FUILabel>();
                    date.gradientTop = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                    date.gradientBottom = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                    date.effectColor = new Color(0, 0, 0, 255 / 255f);
                }
            }
        }

        /// <summary>
        /// 设置界面显示
        /// </summary>
        private void SetMatchView()
        {
            // Redraws the list under the strip from the model. fightCdLab is cleared so UpdateTime
            // stops writing to a row that may now be hidden or reused, and every table child is
            // hidden so that only the needed ones are turned back on.
            this.fightCdLab = null;
            for (var i = 0; i < this.UI_Table.transform.childCount; i++)
            {
                this.UI_Table.transform.GetChild(i).gameObject.SetActive(false);
            }

            // Schedule mode, the same condition as in SetDateObjs, split into three phases by
            // comparing the current time with BettingStartTime and BettingEndTime.
            if (!(this.model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow
                && this.model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.RiseShow) ||
                 this.model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp)
            {
                var now = STime.getNowUnixTime();
                this.UI_RoundsLab.gameObject.SetActive(false);
                this.UI_label1.text = Lang.get("SpaceTimeBattle_Competition10");
                this.UI_LeftBtn.gameObject.SetActive(false);
                this.UI_RightBtn.gameObject.SetActive(false);

                // Before betting opens, only the countdown header is shown, counting down to
                // BettingStartTime.
                if (now < this.model.BettingStartTime)
                {
                    // 距离投注开始时间
                    this.UI_Table.pivot = UIWidget.Pivot.Bottom;
                    this.UI_ScrollView.contentPivot = UIWidget.Pivot.Top;
                    this.UI_Table.transform.GetChild(0).gameObject.SetActive(true);
                    this.model.NextMatchTime = this.model.BettingStartTime;

                    this.UI_tips.text = Lang.get("SpaceTimeBattle_Competition12");
                    this.UI_tips.transform.localPosition = new Vector3(0, 85, 0);
                    this.UI_Label2.text = Lang.get("ScriptLang_338");
                    this.model.CountMatch = true;
                    // IsInvoking guards against stacking a second repeating UpdateTime when the
                    // view is redrawn.
                    if (!this.IsInvoking("UpdateTime"))
                        this.InvokeRepeating("UpdateTime", 0f, 1f);
                }
                else if (now < this.model.BettingEndTime)
                {
                    // 当前处于投注状态
                    this.UI_Table.pivot = UIWidget.Pivot.Bottom;
                    this.UI_ScrollView.contentPivot = UIWidget.Pivot.Top;
                    // While betting is open, the countdown targets BettingEndTime and the betting
                    // rows are listed.
                    this.model.NextMatchTime = this.model.BettingEndTime;
                    this.UI_tips.text = string.Empty;
                    this.UI_Label2.text = Lang.get("SpaceTimeBattle_Competition11");
                    this.model.CountMatch = true;
                    this.UI_Table.transform.GetChild(0).gameObject.SetActive(true);
                    // ShowBettingList sets its own pivots, overriding the two set just above.
                    this.ShowBettingList();
                    if (!this.IsInvoking("UpdateTime"))
                        this.InvokeRepeating("UpdateTime", 0f, 1f);
                }
                else
                {
                    // 投注结束
                    this.UI_Table.transform.GetChild(0).gameObject.SetActive(false);
                    this.ShowBettingList();
                    this.model.CountMatch = false;
                    this.UI_TimeNotice.text = string.Empty;
                }

                // Reposition and ResetPosition run after the rows are toggled, so the table layout
                // and the scroll offset fit the new content.
                this.UI_Table.Reposition();
                this.UI_ScrollView.ResetPosition();
            }
            else
            {
                // 预选赛结束，可以查看对应时间
                this.UI_LeftBtn.gameObject.SetActive(true);
                this.UI_RightBtn.gameObject.SetActive(true);
                // Review mode: the countdown header shows only for a player who is still in, while
                // CountMatch is set and IsCurrentRound is true for the centre day.
                if ((this.model.IsOut || !this.model.CountMatch) ||
                    !this.model.IsCurrentRound(this.currentCenterNum))
                    this.UI_Table.transform.GetChild(0).gameObject.SetActive(false);
                else
                    this.UI_Table.transform.GetChild(0).gameObject.SetActive(true);

                // The round number is converted by the model's NumToChineseNum before it goes into
                // the caption.
                var rund = this.model.NumToChineseNum(this.model.CurrentRound);
                this.UI_RoundsLab.gameObject.SetActive(true);
                this.UI_RoundsLab.text = Lang.get("SpaceTimeBattle_Rounds", rund);
                this.UI_tips.text = Lang.get("SpaceTimeBattle_Competition1");
                this.UI_tips.transform.localPosition = new Vector3(0, -30, 0);
                this.UI_label1.text = Lang.get("SpaceTimeBattle_Competition2");
                this.UI_Label2.text = Lang.get("SpaceTimeBattle_Competition5");


                // With no rows, or with one row and no header, the table is anchored at its bottom
                // and the scroll content at its top; with more content the anchors are reversed.
                if (this.model.DayMatchDataList.Count == 0)
                {
                    this.UI_Table.pivot = UIWidget.Pivot.Bottom;
                    this.UI_ScrollView.contentPivot = UIWidget.Pivot.Top;
                }
                else
                {
                    if (this.model.DayMatchDataList.Count == 1 && !this.UI_Table.transform.GetChild(0).gameObject.activeSelf)
                    {
                        this.UI_Table.pivot = UIWidget.Pivot.Bottom;
                        this.UI_ScrollView.contentPivot = UIWidget.Pivot.Top;
                    }
                    else
                    {
                        this.UI_ScrollView.contentPivot = UIWidget.Pivot.Bottom;
                        this.UI_Table.pivot = UIWidget.Pivot.Top;
                    }

                    var childCount = this.UI_Table.transform.childCount;
                    for (var i = 0; i < this.model.DayMatchDataList.Count; i++)
                    {
                        // Child 0 is the header, so row i uses child i + 1 while one exists; with
                        // 3 children and 4 matches, rows 0 and 1 reuse children 1 and 2, and rows
                        // 2 and 3 are cloned from UI_MatchItem.
                        if (i < childCount - 1)
                        {
                            var m = this.UI_Table.transform.GetChild(i + 1);
                            m.gameObject.SetActive(true);
                            this.SetMatchItem(m, this.model.DayMatchDataList[i]);
                        }
                        else
                        {
                            var temp = NGUITools.AddChild(this.UI_Table.gameObject, this.UI_MatchItem);
                            temp.SetActive(true);
                            this.SetMatchItem(temp.transform, this.model.DayMatchDataList[i]);
                        }
                    }
                }

                // In review mode the countdown text comes from the model's GetNextMatchTime, and
                // UpdateTime is always kept running.
                this.UI_TimeNotice.text = this.model.GetNextMatchTime();
                if (!this.IsInvoking("UpdateTime"))
                    this.InvokeRepeating("UpdateTime", 0f, 1f);

                this.UI_Table.Reposition();
                this.UI_ScrollView.ResetPosition();
            }
        }

        /// <summary>
        /// 投注界面
        /// </summary>
        /// <param name="go"></param>
        /// <param name="singleMatchData"></param>
        private void SetMatchItem2(Transform go, SpaceTBBetting singleMatchData)
        {
            // Fills one betting row. A score of 0 for both sides counts as not yet fought: the
            // scores and the replay button are hidden and both players are drawn without a result
            // badge.
            var playerItemL = go.Find("PlayerItemL");
            var playerItemR = go.Find("PlayerItemR");
            FUILabel attackScoreLab = go.Find("LabelState").GetComponent<FUILabel>();
            FUILabel defendScoreLab = attackScoreLab.transform.Find("Label").GetComponent<FUILabel>();
            var video = go.Find("Video").GetComponent<FUIButton>();

            if (singleMatchData.AttackData.score == 0 && singleMatchData.DefensiveData.score == 0)
            {
                attackScoreLab.text = string.Empty;
                defendScoreLab.text = string.Empty;
                video.gameObject.SetActive(false);
                this.SetPlayerItem2(playerItemL, singleMatchData.AttackData, false, true);
                this.SetPlayerItem2(playerItemR, singleMatchData.DefensiveData, false, true);
                return;
            }

            // A tie goes to the defender, since the attacker wins only with a strictly higher
            // score.
            var victory = singleMatchData.AttackData.score > singleMatchData.DefensiveData.score;
            attackScoreLab.text = singleMatchData.AttackData.score.ToString();
            defendScoreLab.text = singleMatchData.DefensiveData.score.ToString();
            if (victory)
            {
                attackScoreLab.gradientTop = new Color(255 / 255f, 240 / 255f, 203 / 255f);
                attackScoreLab.gradientBottom = new Color(255 / 255f, 168 / 255f, 0 / 255f);
                defendScoreLab.gradientTop = new Color(255 / 255f, 150 / 255f, 150 / 255f);
                defendScoreLab.gradientBottom = new Color(200 / 255f, 5 / 255f, 0 / 255f);
            }
            else
            {
                defendScoreLab.gradientTop = new Color(255 / 255f, 240 / 255f, 203 / 255f);
                defendScoreLab.gradientBottom = new Color(255 / 255f, 168 / 255f, 0 / 255f);
                attackScoreLab.gradientTop = new Color(255 / 255f, 150 / 255f, 150 / 255f);
                attackScoreLab.gradientBottom = new Color(200 / 255f, 5 / 255f, 0 / 255f);
            }
            attackScoreLab.fontSize = 48;
            defendScoreLab.fontSize = 48;
            video.gameObject.SetActive(true);
            // Replay click: a zero VideoId means there is no recording, and a recording whose
            // FightVersion differs from the local BattleSystemConfig version is refused.
            video.OnClickCallback = (obj) =>
            {
                if (singleMatchData.VideoId == 0)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Competition8"));
                    return;
                }
                else if (!BattleSystemConfig.GetBattleVersion().Equals(singleMatchData.FightVersion))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                    return;
                }

                GameNetBase.getNet<SpaceTimeBattleNet>().GetVideo(singleMatchData.VideoId, msg =>
                {
                    // In a betting replay the attacker is always stored as CurrentEnemy, and
                    // WinNum takes the attacker's score.
                    this.model.CurrentEnemy = singleMatchData.AttackData;
                    // GameOverCamp is 1 when the attacker won; IsChangeDirection flips it to 1 -
                    // value, so 1 becomes 0 and 0 becomes 1.
                    var gameOverCamp = victory ? 1 : 0;
                    TeamFightLoadingModel.inst.CurrentBattleInfo = model.GetRecordRole(singleMatchData);
                    TeamFightLoadingModel.inst.CurrentBattleInfo.FightType = Def.eLoadTeamFightType.SpaceTimeBattleF;
                    if (SpaceTimeBattleModel.Inst.IsChangeDirection)
                        gameOverCamp = 1 - gameOverCamp;

                    this.model.WinNum = singleMatchData.AttackData.score;

                    BattleBackModel.inst.GameOverCamp = gameOverCamp;
                    // The replay scene type here is SpaceTimeBattle2, while match replays in
                    // SetMatchItem use SpaceTimeBattle.
                    var battleEvent = new SyncUiEvent(new BattleLogInfo()
                    {
                        logId = singleMatchData.VideoId.ToString(),
                        type = Def.eSceneType.SpaceTimeBattle2,
                        logMsg = msg,
                    });
                    // 战斗结束时候关闭界面
                    battleEvent.Combiner.AddCompletionCall(() =>
                    {
                        // The completion call closes the tournament screens once the replay ends.
                        GlobalEvent.dispatch(eEventName.SpaceTimeBattleClose);
                    });

                    GlobalEvent.dispatch(eEventName.BattleBackShow, battleEvent);
                    battleEvent.TryFinish();
                });
            };

            this.SetPlayerItem2(playerItemL, singleMatchData.AttackData, victory);
            this.SetPlayerItem2(playerItemR, singleMatchData.DefensiveData, !victory);
        }

        /// <summary>
        /// 比赛界面
        /// </summary>
        /// <param name="go"></param>
        /// <param name="singleMatchData"></param>
        private void SetMatchItem(Transform go, SingleMatchData singleMatchData)
        {
            // Fills one match row. cd is the number of seconds until MatchTime; when 0 < cd <= 300
            // the row shows a countdown instead of a result, and otherwise the scores and the
            // replay button are shown. A cd of 120 takes the countdown path, while 0, a negative
            // value or 400 take the score path.
            var playerItemL = go.Find("PlayerItemL");
            var playerItemR = go.Find("PlayerItemR");
            FUILabel attackScoreLab = go.Find("LabelState").GetComponent<FUILabel>();
            FUILabel defendScoreLab = attackScoreLab.transform.Find("Label").GetComponent<FUILabel>();
            FUILabel colonLab = attackScoreLab.transform.Find("maohao").GetComponent<FUILabel>();
            FUILabel countDown = go.Find("LabelCountdown").GetComponent<FUILabel>();
            var video = go.Find("Video").GetComponent<FUIButton>();
            int cd = STime.getRemainingTime(singleMatchData.MatchTime, int.MinValue); // 距离战斗开始时间
            var victory = singleMatchData.AttackData.score > singleMatchData.DefensiveData.score;
            bool dontShowResult = false;

            if (cd <= 300 && cd > 0)
            {
                // 五分钟之内，不显示对战结果
                dontShowResult = true;
                // 不显示胜利分数
                this.fightCdLab = countDown; // 加倒计时
                // This row's countdown label becomes fightCdLab, so UpdateTime can tick it and
                // refresh the data when it reaches zero.
                attackScoreLab.text = Lang.get("SpaceTimeBattle_Competition3");
                attackScoreLab.fontSize = 32;
                this.fightCdLab.text = Utils.SecondFormat(cd, "h:m:s");
                video.gameObject.SetActive(false);
                colonLab.gameObject.SetActive(false);
                defendScoreLab.gameObject.SetActive(false);
            }
            else
            {
                // 战斗结束，显示比分
                colonLab.gameObject.SetActive(true);
                // Both score labels and the colon are re-enabled, since a reused row may have had
                // them hidden by the countdown path.
                defendScoreLab.gameObject.SetActive(true);
                attackScoreLab.text = singleMatchData.AttackData.score.ToString();
                defendScoreLab.text = singleMatchData.DefensiveData.score.ToString();
                attackScoreLab.color = Color.white;
                // As in SetMatchItem2, a tie is shown as a win for the defender.
                if (victory)
                {
                    attackScoreLab.gradientTop = new Color(255 / 255f, 240 / 255f, 203 / 255f);
                    attackScoreLab.gradientBottom = new Color(255 / 255f, 168 / 255f, 0 / 255f);
                    defendScoreLab.gradientTop = new Color(255 / 255f, 150 / 255f, 150 / 255f);
                    defendScoreLab.gradientBottom = new Color(200 / 255f, 5 / 255f, 0 / 255f);
                }
                else
                {
                    defendScoreLab.gradientTop = new Color(255 / 255f, 240 / 255f, 203 / 255f);
                    defendScoreLab.gradientBottom = new Color(255 / 255f, 168 / 255f, 0 / 255f);
                    attackScoreLab.gradientTop = new Color(255 / 255f, 150 / 255f, 150 / 255f);
                    attackScoreLab.gradientBottom = new Color(200 / 255f, 5 / 255f, 0 / 255f);
                }
                attackScoreLab.fontSize = 48;
                defendScoreLab.fontSize = 48;
                countDown.text = string.Empty;
                video.gameObject.SetActive(true);
                video.OnClickCallback = (obj) =>
                {
                    if (singleMatchData.VideoId == 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Competition8"));
                        return;
                    }
                    else if (!BattleSystemConfig.GetBattleVersion().Equals(singleMatchData.FightVersion))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                        return;
                    }

                    GameNetBase.getNet<SpaceTimeBattleNet>().GetVideo(singleMatchData.VideoId, msg =>
                    {
                        bool gameOverCamp;
                        // The user's side is found by comparing the attacker's strId with the
                        // user's Uid; when they differ, the defender is treated as the user's
                        // side. The other side is stored as CurrentEnemy, and GameOverCamp becomes
                        // 1 when the user's side won.
                        if (singleMatchData.AttackData.strId == UserInfoModel.inst.Uid)
                        {
                            // 根据用户id判断攻守双方，防止服务器依此给双方发送字段结构不同
                            this.model.CurrentEnemy = singleMatchData.DefensiveData;
                            gameOverCamp = victory;
                        }
                        else
                        {
                            this.model.CurrentEnemy = singleMatchData.AttackData;
                            gameOverCamp = !victory;
                        }
                        BattleBackModel.inst.GameOverCamp = gameOverCamp ? 1 : 0;
                        // Saving the strip index lets SetDateObjs recentre on this day and round
                        // when the view is shown again after the replay.
                        this.model.VideoDay = currentCenterNum;

                        var battleEvent = new SyncUiEvent(new BattleLogInfo()
                        {
                            logId = singleMatchData.VideoId.ToString(),
                            type = Def.eSceneType.SpaceTimeBattle,
                            logMsg = msg,
                        });
                        // 战斗结束时候关闭界面
                        battleEvent.Combiner.AddCompletionCall(() =>
                        {
                            GlobalEvent.dispatch(eEventName.SpaceTimeBattleClose);
                        });

                        GlobalEvent.dispatch(eEventName.BattleBackShow, battleEvent);
                        battleEvent.TryFinish();
                    });
                };
            }

            // Both players are always drawn, and dontShowResult hides the win or loss badge during
            // the countdown window.
            this.SetPlayerItem(playerItemL, singleMatchData.AttackData, victory, dontShowResult);
            this.SetPlayerItem(playerItemR, singleMatchData.DefensiveData, !victory, dontShowResult);
        }

        /// <summary>
        /// 设置投注界面数据
        /// </summary>
        /// <param name="go"></param>
        /// <param name="data"></param>
        /// <param name="victory"></param>
        /// <param name="notopen"></param>
        private void SetPlayerItem2(Transform go, PlayerData data, bool victory, bool notopen = false)
        {
            // Sets one player's block in a betting row: server, name, head icon and a level label
            // taken directly from playerEx. When notopen is set, the result badge is hidden.
            FUILabel serverLab = go.Find("ServerLab").GetComponent<FUILabel>();
            FUILabel playerName = go.Find("PlayerName").GetComponent<FUILabel>();
            FUILabel VF = go.Find("VorF/LabelVF").GetComponent<FUILabel>();
            var VFS = go.Find("VorF").GetComponent<UISprite>();
            var head = go.Find("Head").GetComponent<FUITexture>();
            var lv = go.Find("Head/Level").GetComponent<FUILabel>();

            serverLab.text = data.serverName;
            playerName.text = data.playerName;
            GameUtils.SetIcon(RoleSkinModel.inst.GetStyleWithSkinSid(data.playerHead), head);
            lv.text = data.playerEx.ToString();

            if (!notopen)
            {
                VFS.gameObject.SetActive(true);
                if (victory)
                {
                    // Winner text uses the win count FightNum - FailNum: exactly 1 gives the
                    // single-win text, exactly 10 gives the Competition13 text with the count, and
                    // anything else gives the generic count text; 12 fights with 3 losses shows 9.
                    var victoryNum = data.FightNum - data.FailNum;
                    if (victoryNum == 1)
                        VF.text = Lang.get("galaxyRTPVP_error_battle_win");
                    else if (victoryNum == 10)
                        VF.text = Lang.get("SpaceTimeBattle_Competition13", victoryNum);
                    else
                        VF.text = Lang.get("Summit_DanMinWin", victoryNum);
                }
                else
                {
                    // Loser text: 0 or 1 loss gives the single-loss text, 2 to 9 losses give the
                    // loss-count text, and 10 or more give the Competition7 text.
                    var lostNum = data.FailNum;
                    if (lostNum <= 1)
                        VF.text = Lang.get("galaxyRTPVP_error_battle_fail");
                    else if (lostNum < 10)
                        VF.text = Lang.get("SpaceTimeBattle_Competition6", data.FailNum);
                    else
                    {
                        VF.text = Lang.get("SpaceTimeBattle_Competition7");
                    }
                }

                VF.effectColor = victory ? new Color(123 / 255f, 8 / 255f, 10 / 255f) : new Color(33 / 255f, 33 / 255f, 33 / 255f);
                VFS.spriteName = victory ? "victory" : "fail";
            }
            else
            {
                VFS.gameObject.SetActive(false);
            }

            //点击头像查询布阵
            head.GetComponent<FUIButton>().OnClickCallback = (obj) =>
            {
                // Clicking the head opens a ChallengeMaster widget with the player's data, the
                // badge text as it reads at click time, and the win flag.
                var view = GetWidgets<ChallengeMaster>(RootView.ViewInfo.DicGet("ChallengeMaster"), transform);
                view.SetData(data, VF.text, victory);
            };
        }

        /// <summary>
        /// 对战界面数据
        /// </summary>
        /// <param name="go"></param>
        /// <param name="data"></param>
        /// <param name="victory"></param>
        /// <param name="dontShowResult"></param>
        private void SetPlayerItem(Transform go, PlayerData data, bool victory, bool dontShowResult)
        {
            // Fills one player's side of a match row: names, result badge and team icons. Unlike
            // SetPlayerItem2, the badge thresholds come from the model rather than from fixed
            // numbers.
            FUILabel serverLab = go.Find("ServerLab").GetComponent<FUILabel>();
            FUILabel playerName = go.Find("PlayerName").GetComponent<FUILabel>();
            FUILabel label = go.Find("VorF/LabelVF").GetComponent<FUILabel>();
            var vorfS = go.Find("VorF").GetComponent<UISprite>();
            Transform grid = go.Find("ScrollView/Grid");

            serverLab.text = data.serverName;
            playerName.text = data.playerName;

            if (!dontShowResult)
            {
                vorfS.gameObject.SetActive(true);
                if (victory)
                {
                    // Win text: exactly 1 win gives the single-win text; in Knockout, a win count
                    // equal to PromotionLine gives the Competition13 text; otherwise the win count
                    // is shown.
                    var victoryNum = data.FightNum - data.FailNum;
                    if (victoryNum == 1)
                        label.text = Lang.get("galaxyRTPVP_error_battle_win");
                    else if (this.model.CurrentType == eSpaceTimeBattleType.Knockout && victoryNum==this.model.PromotionLine)
                        label.text = Lang.get("SpaceTimeBattle_Competition13");
                    else
                        label.text = Lang.get("Summit_DanMinWin", victoryNum);
                }
                else
                {
                    // Loss text: exactly 1 loss gives the single-loss text; in Knockout or
                    // Preliminary, a loss count equal to OutLine gives the Competition7 text; any
                    // other count uses the loss-count text.
                    var lostNum = data.FailNum;
                    if (lostNum == 1)
                        label.text = Lang.get("galaxyRTPVP_error_battle_fail");
                    else if ((this.model.CurrentType == eSpaceTimeBattleType.Knockout || this.model.CurrentType == eSpaceTimeBattleType.Preliminary) && lostNum==this.model.OutLine)
                    {
                        label.text = Lang.get("SpaceTimeBattle_Competition7");
                    }
                    else
                        label.text = Lang.get("SpaceTimeBattle_Competition6", data.FailNum);
                }

                label.effectColor = victory ? new Color(123 / 255f, 8 / 255f, 10 / 255f) : new Color(33 / 255f, 33 / 255f, 33 / 255f);
                vorfS.spriteName = victory ? "victory" : "fail";
            }
            else
            {
                vorfS.gameObject.SetActive(false);
            }

            // All grid icons are hidden, then AttackTeams is flattened into them in order.
            // iconIndex runs across teams, so teams of 3 and 2 heroes fill icons 0 to 4, and icons
            // beyond the existing children are cloned from UI_RoleItem.
            var childNum = grid.childCount;
            var iconIndex = -1;
            for (var i = 0; i < childNum; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            for (var i = 0; i < data.AttackTeams.Count; i++)
            {
                for (var j = 0; j < data.AttackTeams[i].Count; j++)
                {
                    iconIndex++;
                    if (iconIndex < childNum)
                    {
                        var t = grid.GetChild(iconIndex);
                        this.LoadRoleIcon(t, data.AttackTeams[i][j]);
                    }
                    else
                    {
                        var temp = NGUITools.AddChild(grid.gameObject, this.UI_RoleItem);
                        this.LoadRoleIcon(temp.transform, data.AttackTeams[i][j]);
                    }
                }
            }

            // After the icon count changes, the grid is laid out again and its parent scroll view
            // is reset.
            grid.GetComponent<UIGrid>().Reposition();
            grid.GetComponentInParent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// 角色信息设置
        /// </summary>
        /// <param name="go"></param>
        /// <param name="rd"></param>
        private void LoadRoleIcon(Transform go, HeroData rd)
        {
            // Fills one hero icon: skin picture, one star per rd.star, level from heroEx, stage
            // marker, and the position and corner sprites from the hero's RoleConfig.
            go.gameObject.SetActive(true);
            var role = Config.get<RoleConfig>(rd.strId);
            var headIcon = go.Find("hero");
            var img = headIcon.GetComponent<FUITexture>();
            GameUtils.SetIcon(RoleSkinModel.inst.GetStyleWithSkinSid(rd.skilID), img);
            var star = headIcon.Find("starPrefab").gameObject;
            var starGrid = headIcon.Find("starBack/starGrid").GetComponent<UIGrid>();

            // The star grid is emptied before stars are added, so a reused icon keeps no stars
            // from a previous hero; an rd.star of 0 or less leaves it empty.
            Utils.clearChild(starGrid.transform);
            for (var i = 0; i < rd.star; i++)
            {
                var temp = NGUITools.AddChild(starGrid.gameObject, star);
                temp.SetActive(true);
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localScale = Vector3.one;
            }
            // repositionNow asks the UIGrid to lay out the new stars on its next update rather
            // than immediately.
            starGrid.repositionNow = true;
            // The level is derived from the hero's experience through the RoleExpConfig table.
            int lv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), rd.heroEx);
            var lvLabel = headIcon.Find("lv").GetComponent<UILabel>();
            lvLabel.text = lv.ToString();

            var stagePlus = headIcon.Find("StagePlus");
            GameUtils.SetPieceStageShow(stagePlus, GameUtils.GetStagePlusByQuality(rd.stage), GameUtils.GetStagePlusByQuality(rd.stage, true), false);

            var back = go.Find("attack").GetComponent<UISprite>();
            var sp2 = go.Find("zw").GetComponent<UISprite>();

            sp2.spriteName = GameUtils.GetRolePosSpriteName(role.RolePosType);
            back.spriteName = role.Corner;
        }

        /// <summary>
        /// Handles the type-change event. In Preliminary, Knockout and Finals only the list is
        /// redrawn; the date strip is not rebuilt.
        /// </summary>
        private void ChangMatchType(object[] args)
        {
            if (this.model.CurrentType == eSpaceTimeBattleType.Preliminary ||
                this.model.CurrentType == eSpaceTimeBattleType.Knockout ||
                this.model.CurrentType == eSpaceTimeBattleType.Finals)
                this.SetMatchView();
            else
            {
                // For other types, once the match is over or the type is PreliminaryOver, the
                // parent's current child view is closed, then the parent's ChangMatchType and
                // AutoChildView are called in that order; in any other case nothing happens.
                if (this.model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver ||
                    this.model.CurrentType == eSpaceTimeBattleType.PreliminaryOver)
                {
                    var view = this.RootView as SpaceTimeBattleView;
                    view.CurChildView.Close();
                    view.ChangMatchType(null);
                    view.AutoChildView();
                }
            }
        }

        /// <summary>
        /// 设置投注界面
        /// </summary>
        private void ShowBettingList()
        {
            // Lists the model's betting entries below the header, anchoring the scroll content at
            // its bottom and the table at its top. Old rows were already hidden by SetMatchView,
            // and entries beyond the existing children are cloned from UI_MatchItem1.
            this.UI_ScrollView.contentPivot = UIWidget.Pivot.Bottom;
            this.UI_Table.pivot = UIWidget.Pivot.Top;
            var childCount = this.UI_Table.transform.childCount;
            for (var i = 0; i < this.model.BettingLsit.Count; i++)
            {
                // Child 0 is the header, so entry i reuses child i + 1.
                if (i < childCount - 1)
                {
                    var m = this.UI_Table.transform.GetChild(i + 1);
                    m.gameObject.SetActive(true);
                    this.SetMatchItem2(m, this.model.BettingLsit[i]);
                }
                else
                {
                    var temp = NGUITools.AddChild(this.UI_Table.gameObject, this.UI_MatchItem1);
                    temp.SetActive(true);
                    this.SetMatchItem2(temp.transform, this.model.BettingLsit[i]);
                }
            }
        }

        /// <summary>
        /// Removes the type-change subscription added by AddListener, so a disabled view no longer
        /// reacts to the event.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, this.ChangMatchType);
        }


    } //class_end
} //namespace_end
