/*
 * Drives the screen for the elimination event. Awake binds labels, buttons and templates from
 * fixed child paths, and Start wires click handlers and fills every display from the shared
 * EliminateModel. Grade awards are laid out as buttons along a progress bar: a claimable grade is
 * requested through EliminateNet, and any other grade opens a preview. A countdown component
 * closes the view once the model's end time passes. Effect objects fly from point widgets to the
 * step counter and then trigger a floating "+N" tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class EliminateView : BaseView
{
    /// <summary>
    /// Assigned in Awake; every Refresh method reads it, so none of them can run before Awake.
    /// </summary>
    public EliminateModel model;
    public Transform mWidgetRoot;
    public FUILabel mCurStep;
    public FUIButton mRankBtn;
    public FUIButton mAwardBtn;
    public UIGrid mGradeGrid;
    public Transform mGradeItem;
    public FUIProgress mProgress;
    public FUILabel mCurGrade;
    public FUILabel mHistoryGrade;
    public FUILabel mCurRank;
    public FUILabel mLeftTime;
    public Transform close;

    /// <summary>
    /// Added to the time label on the first SetSurplusTime call and reused on later calls instead
    /// of adding a second component.
    /// </summary>
    MissYarnRestTime mOver;
    public FUILabel lLeftTime;

    private Transform numTipTran;

    private Transform YaDianNaEffect;

    /// <summary>
    /// Count of effects launched by the last ShowYaDianNaEffect call; the first tween to finish
    /// uses it and resets it to zero, so one tip shows per batch.
    /// </summary>
    private int curCount;

    /// <summary>
    /// Start and the Refresh methods use these lookups, so each path must exist under this
    /// transform.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        model = EliminateModel.inst;

        mWidgetRoot = transform.Find("WidgetsRoot");
        mCurStep = find<FUILabel>(transform, "Content/CountCard/CurStep/Num");
        mRankBtn = find<FUIButton>(transform, "Content/Btns/Rank");
        mAwardBtn = find<FUIButton>(transform, "Content/Btns/Award");
        mGradeGrid = find<UIGrid>(transform, "Content/Grade/Anchor/Grades");
        mGradeItem = transform.Find("Template/GradeItem");
        mProgress = find<FUIProgress>(transform, "Content/Grade/Anchor/Process");
        mCurGrade = find<FUILabel>(transform, "Content/CountCard/CurGrade");
        mHistoryGrade = find<FUILabel>(transform, "Content/CountCard/HisGrade");
        mCurRank = find<FUILabel>(transform, "Content/CountCard/CurRank");
        mLeftTime = find<FUILabel>(transform, "Content/CountCard/LeftStep/Num");
        lLeftTime = find<FUILabel>(transform, "Content/LeftTimePanel/LeftTime");

        numTipTran = transform.Find("Template/Num");

        YaDianNaEffect = transform.Find("Content/CountCard/LeftStep/Num/YaDianNa");
    }

    protected override void Start()
    {
        base.Start();
        Transform comUT = transform.Find("Content/Common/UserTitle");
        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], comUT);
        close = transform.Find("Content/Common/closeBtn");
        // The SyncUiEvent is passed into the close call and only finished afterwards, with
        // TryFinish.
        find<FUIButton>(transform, "Content/Common/closeBtn").OnClickCallback = (go) =>
        {
            var mPStage = new SyncUiEvent();
            CloseAndDispatchFullView(mPStage);
            mPStage.TryFinish();
        };

        find<FUIButton>(transform, "Content/Common/help").OnClickCallback = (go) =>
        {
            var common = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["Help"], transform);
            var dic = Config.getConfig<ElimRuleConfig>();
            common.SetData(dic);
        };

        find<FUIButton>(transform, "Content/CountCard/Add").OnClickCallback = (go) =>
        {
            ShowBuyHintWdiget();
        };

        mRankBtn.OnClickCallback = (gameObject) =>
        {
            ShowRank();
        };

        mAwardBtn.OnClickCallback = (gameObject) =>
        {
            ShowRankAward();
        };
        // Set before RefreshCurGrade, which calls SetProgress through RefreshGradeList, so the
        // first value already shows in percent mode.
        mProgress.curShowModel = FUIProgress.CurShowModel.IsPercent;

        // SetSurplusTime runs last because it may close the view at once if the event has already
        // ended.
        RefreshRank();
        RefreshCurGrade();
        RefreshHisGrade();
        ShowEliminateWidget();
        ShowRightDes();

        SetSurplusTime();
    }

    public void ShowEliminateWidget()
    {
        // The points are pushed into the widget from its ready callback rather than after this
        // call returns.
        GetWidgets<EliminateWidget>("Eliminate/EliminateWidget", view => { view.InitPoints(EliminateModel.inst.points); }, mWidgetRoot, false);
    }

    public void RefreshHaveStep()
    {
        mCurStep.text = EliminateModel.inst.haveStepCount.ToString();
    }

    public void RefreshCurGrade()
    {
        // The model's history grade is raised locally when the current grade beats it; for grade
        // 120 and history 100, history becomes 120 and its label refreshes first.
        if (model.grade > model.historyGrade)
        {
            model.historyGrade = model.grade;
            RefreshHisGrade();
        }
        mCurGrade.text = Lang.get("elim_cur_grade", model.grade.ToString());

        RefreshGradeList();
    }

    public void RefreshRank()
    {
        // A rank of 0 means the player is not ranked, so the localized not-on-rank text replaces
        // the number.
        if (model.rank == 0)
            mCurRank.text = Lang.get("elim_rank", Lang.get("Question_notOnRank"));
        else
            mCurRank.text = Lang.get("elim_rank", model.rank.ToString());
    }

    public void RefreshHisGrade()
    {
        mHistoryGrade.text = Lang.get("elim_his_grade", model.historyGrade.ToString());
    }

    public void RefreshLeftStep()
    {
        mLeftTime.text = model.curStep.ToString();
    }

    public void ShowRank()
    {
        // The rank list arrives asynchronously; the rank view is built in the callback, and the
        // player's rank label is then refreshed from the model.
        GameNetBase.getNet<EliminateNet>().GetRankInfo(list =>
        {
            var rankView = GetWidgets<StolePracticeRankView>(ViewInfo.TransfDic["Rank"], mWidgetRoot);
            rankView.InitView(list);

            RefreshRank();
        });
    }

    public void ShowRankAward()
    {
        GetWidgets<ElimAwardWidget>("Eliminate/ElimAwardWidget", view =>
        {
            view.InitView(EliminateModel.inst.rankAwardsCfg);
                }, mWidgetRoot, false);
    }

    public void SetProgress()
    {
        mProgress.SetValue(model.GetCurProgress());
    }

    public void RefreshGradeList()
    {
        // The bar's maximum is the number of grade configs, and SetProgress fills it from
        // model.GetCurProgress().
        mProgress.SetMaxValue(model.gradeAwardsCfg.Count);

        // Spreads the buttons over 870 units; with 5 configs the interval is 174, placing buttons
        // at x = 174, 348, 522, 696 and 870.
        float xInterval = 870f / model.gradeAwardsCfg.Count;

        SetProgress();

        GameUtils.LoadItems(mGradeGrid.transform, mGradeItem, model.gradeAwardsCfg.Count, (obj, i, isAddNew) =>
        {
            FUIButton gradeBtn = obj.GetComponent<FUIButton>();
            // The item is named by its index so OnClickGrade can map the clicked object back to
            // gradeAwardsCfg.
            obj.name = i.ToString();
            Vector3 pos = obj.transform.localPosition;
            obj.transform.localPosition = new Vector3(xInterval * (i + 1), pos.y);
            find<FUILabel>(obj.transform, "num").text = model.gradeAwardsCfg[i].grade.ToString();
            // Three states: claimable shows the dot and effect, already claimed uses the
            // bag_red_get sprite, and a grade not yet reached stays bag_red without the dot;
            // normalSprite is set too so the button keeps that sprite.
            if (model.CheckGradeIsCanGet(model.gradeAwardsCfg[i].grade)) //可以领取
            {
                obj.transform.Find("point").gameObject.SetActive(true);
                obj.transform.Find("Effect").gameObject.SetActive(true);
                obj.transform.GetComponent<UISprite>().spriteName = "bag_red";
                gradeBtn.normalSprite = "bag_red";
            }
            else
            {
                if (model.haveGetGradeList.Contains(model.gradeAwardsCfg[i].grade))  //已领取
                {
                    obj.transform.Find("point").gameObject.SetActive(false);
                    obj.transform.Find("Effect").gameObject.SetActive(false);
                    obj.transform.GetComponent<UISprite>().spriteName = "bag_red_get";
                    gradeBtn.normalSprite = "bag_red_get";
                }
                else
                {
                    obj.transform.Find("point").gameObject.SetActive(false);
                    obj.transform.Find("Effect").gameObject.SetActive(false);
                    obj.transform.GetComponent<UISprite>().spriteName = "bag_red";
                    gradeBtn.normalSprite = "bag_red";
                }
            }

            // Reassigned on every rebuild, so reused items keep a single handler.
            gradeBtn.OnClickCallback = OnClickGrade;
        });
    }

    public void OnClickGrade(GameObject obj)
    {
        int index = obj.name.ToInt();

        // Only a claimable grade sends a request; the reply shows the awards and rebuilds the
        // buttons, while any other grade opens a read-only preview of its config.
        if (model.CheckGradeIsCanGet(model.gradeAwardsCfg[index].grade))
        {
            GameNetBase.getNet<EliminateNet>().GetGradeAward(model.gradeAwardsCfg[index].grade, list =>
            {
                ShowAward(list);
                RefreshGradeList();
            });
        }
        else
        {
            ShowGradeAward(model.gradeAwardsCfg[index]);
        }
    }

    public void ShowAward(List<AwardData> awards)
    {
        var c = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GAwards"], mWidgetRoot);
        c.ShowAwards(awards);
        // Rebuilds the grade buttons from the model's current state after the awards are shown.
        RefreshGradeList();
    }

    public void ShowBuyHintWdiget()
    {
        // The widget opens only when the model allows buying steps.
        if (model.CheckCanBuyStep(true))
        {
            GetWidgets<ElimBuyDiceWidget>("Eliminate/ElimBuyDiceWidget", (view) =>
            {
                view.InitElimView();
            } , mWidgetRoot, false);
        }
    }

    public void ShowGradeAward(ElimGradeAwardsCfg cfg)
    {
        var common = GetWidgets<KikiPrankAwardView>(ViewInfo.TransfDic["GradeAward"], mWidgetRoot);
        common.InitWidgets(cfg);
    }

    public void ShowRightDes()
    {
        Transform DesCard = transform.Find("Content/DesCard");
        // Cards 1 to 3 take their text from ElimPointConfig entries with keys "6", "7" and "8" in
        // that order.
        DesCard.Find("1/Des").GetComponent<FUILabel>().text = GameConfig.get<ElimPointConfig>("6").des;
        DesCard.Find("2/Des").GetComponent<FUILabel>().text = GameConfig.get<ElimPointConfig>("7").des;
        DesCard.Find("3/Des").GetComponent<FUILabel>().text = GameConfig.get<ElimPointConfig>("8").des;
    }

    void SetSurplusTime()
    {
        // Remaining seconds until the model's end time; with 90 seconds left, 90 is passed to the
        // timer, and zero or less closes the view without creating one.
        double time = (EliminateModel.inst.overTime - STime.getNowDateTime(0)).TotalSeconds;
        if (time <= 0)
        {
            CloseShow();
            return;
        }

        if (mOver == null) mOver = lLeftTime.gameObject.AddComponent<MissYarnRestTime>();
        // SurplusTimeCallBack handles each tick and CloseShow runs when the countdown ends.
        mOver.CheckRest(time,
            SurplusTimeCallBack,
            CloseShow,
            1);
    }

    void CloseShow()
    {
        CloseAndDispatchFullView();
    }

    private void SurplusTimeCallBack(long time)
    {
        // Shows the fixed end timestamp, not the remaining seconds passed in.
        lLeftTime.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(EliminateModel.inst.overTime, "yyyy-MM-dd HH:mm");
    }

    string GetFormat(long v)
    {
        // Pads to at least two digits, so 5 becomes "05".
        return string.Format("{0:D2}", v);
    }

    public void YaDianNaMoveTo(GameObject obj)
    {
        // On arrival, a pending count becomes one tip of YaDianNaPerStep times the count; with 3
        // effects and 2 per step, "+6" shows once. The object hides 0.3 seconds later.
        iTween.MoveTo(obj, iTween.Hash("x", 0f, "y", 0f,"time",0.9f, "easeType", iTween.EaseType.easeInOutExpo, "f_oncomplete", (new CallBack((() =>
        {
            if (curCount!=0)
            {
                ShowNumTip(model.YaDianNaPerStep * curCount);
                curCount = 0;
            }
            
            DelayRun(0.3f, new CallBack(() =>
            {

                obj.SetActive(false);
            }));
        })))));
    }

    /// <summary>
    /// Existing children under the effect root are reused by index, and child 0 is cloned for any
    /// extra; the root therefore needs at least one child.
    /// </summary>
    public void ShowYaDianNaEffect(List<EliminatePointWidget> yaDianNa)
    {
        curCount = yaDianNa.Count;
        for (int i = 0; i < yaDianNa.Count; i++)
        {
            GameObject tmp = null;
            
            if (i < YaDianNaEffect.childCount)
                tmp = YaDianNaEffect.GetChild(i).gameObject;
            if (tmp == null)
            {
                tmp = NGUITools.AddChild(YaDianNaEffect.gameObject, YaDianNaEffect.GetChild(0).gameObject);
                tmp.name = i.ToString();
            }
            // Each effect starts at its source widget's world position before tweening.
            tmp.transform.position = yaDianNa[i].transform.position;
            // Turning it off then on restarts the effect for an object that is already active.
            tmp.SetActive(false);
            tmp.SetActive(true);
            YaDianNaMoveTo(tmp);
        }
    }

    public void ShowNumTip(int num)
    {
        // A fresh copy of the tip template is parented to the step label, rises 40 in y over one
        // second, and is destroyed when the tween completes.
        GameObject tmp = NGUITools.AddChild(mLeftTime.gameObject, numTipTran.gameObject);
        FUILabel label = tmp.transform.Find("Label").GetComponent<FUILabel>();
        label.text = "+" + num;
        iTween.MoveTo(tmp, iTween.Hash("x", 0, "y", 40f, "time", 1f, "easeType", iTween.EaseType.easeInOutCirc, "f_oncomplete", (new CallBack((() =>
       {
           DestroyImmediate(tmp);
       })))));
    }
}
