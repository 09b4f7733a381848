/*
 * Shows the pass-reward list for the fighter exam and lets the player claim it. Awake finds the
 * child widgets and takes the item template from the FighterExamView's transform dictionary. Start
 * hooks up the claim button, subscribes to the five-o'clock update and builds the view; OnDestroy
 * unsubscribes again. The claim button's look comes from the model's isGetPass and IsPassOver
 * flags. A claim sends a network request, and the reply marks the model, refreshes the button and
 * updates the root view's red point and award display.
 */
using System.Collections.Generic;
using static DefRole;
using UnityEngine;

public class FighterExAwardWidget : BaseViewWidgets
{
    private UITable _table;
    private FUIButton _getBtn;
    private UIScrollView _scrollView;
    private GameObject _getOk;
    private Transform _itemPre;
    /// <summary>
    /// Guards against repeat claim requests. It is set on click and cleared either by the server
    /// reply or by the 2-second delayed reset.
    /// </summary>
    private bool _clickOk                    = false;

    protected override void Awake()
    {
        base.Awake();
        Transform content = base.transform.Find("Content");
        _getBtn = find<FUIButton>(content, "getBtn");
        _scrollView = find<UIScrollView>(content, "ScrollView");
        _table = find<UITable>(_scrollView.transform, "Table");
        _getOk = content.Find("ok").gameObject;
        // The item template belongs to FighterExamView, so that view must already be open when
        // this widget wakes.
        _itemPre =BaseView.getView<FighterExamView>().ViewInfo.TransfDic["item"];
        find<FUIButton>(content, "closeBtn").OnClickCallback = go => Close();
    }

    protected override void Start() 
    {
        base.Start();
        _getBtn.OnClickCallback = OnClickGetAward;
        GlobalEvent.add(eEventName.FightExFiveClockUpdate, onFiveClockUpdate);
        InitView();
    }

    protected override void OnDestroy() 
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.FightExFiveClockUpdate, onFiveClockUpdate);
    }

    void InitView()
    {
        InitBtnState();
        InitGiveAwards();
    }

    void InitBtnState()
    {
        if (FighterExamModel.inst.isGetPass)
        {
            _getOk.SetActive(true);
            _getBtn.gameObject.SetActive(false);
        }
        else
        {
            // The button stays visible in both cases. Only the flag pair passed to FunOpenManager
            // depends on IsPassOver.
            if (FighterExamModel.inst.IsPassOver()) FunOpenManager.GetInstance().SetButtonState(_getBtn, false, true); 
            else FunOpenManager.GetInstance().SetButtonState(_getBtn, true, false);
            _getOk.SetActive(false);
            _getBtn.gameObject.SetActive(true);
        }
    }

    void InitGiveAwards()
    {
        // Old items are cleared first, so a rebuild triggered by the five-o'clock event does not
        // duplicate the list.
        Utils.clearChild(_table.transform);
        CommonItem go;
        List<AwardData> data = FighterExamModel.inst.mapData.GetPassAwards();
        if (data != null)
        {
            GeneralCommonInfo info = new GeneralCommonInfo();
            info.C_IsClick = true;
            info.C_Scroll = true;
            for (int i = 0; i < data.Count; i++)
            {
                go = GetWidgets<CommonItem>(_itemPre, _table.transform);
                ItemUtils.LoadAwardItem(go, data[i], info, null);
            }
            _table.Reposition();
            // Four or fewer items are centred. More are left-aligned so scrolling starts at the
            // first, e.g. 3 items give Center and 5 give Left.
            _scrollView.contentPivot = data.Count <= 4 ? global::
                                                             UIWidget.Pivot.Center : global::UIWidget.Pivot.Left;
            _scrollView.ResetPosition();
        }
    }

    void OnClickGetAward(GameObject go)
    {
        if (_clickOk) return;
        _clickOk                             = true;
        // The delayed reset frees the button even if no reply ever arrives.
        DelayRun(2f, () => { _clickOk        = false; });
        GameNetBase.getNet<FighterExNet>().GetPassAward(args =>
        {
            _clickOk                         = false;
            FighterExamModel.inst.isGetPass  = true;
            InitBtnState();
            // RootView is cast to FighterExamView, so this widget must sit under that view.
            FighterExamView view             = (FighterExamView) RootView;
            view.SetPassAwardRedPoint();
            view.SetAwardsShow(args);
        });
    }

    void onFiveClockUpdate(params object[] args)
    {
        InitView();
    }
}
