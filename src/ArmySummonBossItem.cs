/*
 * Shows one summon boss entry in a boss list: its unlock level, icon, consume-item row, kill-award
 * button and status markers, all taken from the ArmySummonBossInfo that ArmySummonBossModel
 * returns for an id. InitSummonBossItem looks the boss up, and RefreshView then builds the row,
 * wires the buttons and calls RefreshBossStatusView. The parent ArmySummonBossView supplies the
 * templates in its ViewInfo.TransfDic and the UI_WidgetRoot under which the detail and kill-award
 * popups are created. The award red point is recomputed when the row is built and again whenever
 * the ArmySummonGetAward event fires, which ArmySummonBossKillAwardItem dispatches after a kill
 * reward is claimed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmySummonBossItem : BaseViewWidgets
{
    public FUILabel UI_BossName;
    [ViewComponentBindAttribute(AbsolutePath = "Content/OpenCondition")]
    public FUILabel UI_OpenCondtion;
    /// <summary>
    /// Bound to the same node as UI_BossDetailBtn, so the player taps the icon itself to open the
    /// boss details.
    /// </summary>
    [ViewComponentBindAttribute(AbsolutePath = "Content/BossIcon")]
    public FUITexture UI_BossIcon;
    [ViewComponentBindAttribute(AbsolutePath = "Content/BossIcon")]
    public FUIButton UI_BossDetailBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/KillAwardBtn")]
    public FUIButton UI_KillAwardBtn;
    [ViewComponentBindAttribute(AbsolutePath = "Content/KillAwardBtn/RedPoint")]
    public GameObject UI_AwardRedPoint;
    /// <summary>
    /// UI_Grid and UI_CommonItemRoot point at the same ScrollView node: consume items are created
    /// under it and then registered with the grid for layout.
    /// </summary>
    [ViewComponentBindAttribute(AbsolutePath = "Content/ScrollRoot/ScrollView")]
    public UIGrid UI_Grid;
    [ViewComponentBindAttribute(AbsolutePath = "Content/ScrollRoot/ScrollView")]
    public Transform UI_CommonItemRoot;

    [ViewComponentBindAttribute(AbsolutePath = "Content/Light")]
    public GameObject UI_Light;
    [ViewComponentBindAttribute(AbsolutePath = "Content/Light1")]
    public GameObject UI_Light1;

    [ViewComponentBindAttribute(AbsolutePath = "Content/FightingDesc")]
    public FUILabel UI_FightingDesc;
    [ViewComponentBindAttribute(AbsolutePath = "Content/RedPoint")]
    public GameObject UI_RedPoint;

    /// <summary>
    /// Set from rootView.UI_WidgetRoot each time the details are requested in OnClickBossInfo.
    /// </summary>
    Transform UI_BossDetailRoot;      // boss详情root
    private GameObject killAwardObj;            // bossitem对应的其他领奖物体
    private GameObject bossDetailGameObj;       // boss详情对应物体

    private ArmySummonBossView rootView;
    ArmySummonBossInfo currentBossInfo;
    /// <summary>
    /// Cleared and refilled from currentBossInfo.consumeList on every RefreshView.
    /// </summary>
    private List<AwardData> consumeList;        //消耗资源

    public override void Init()
    {
        base.Init();
        // consumeList exists only after Init, so Init has to run before InitSummonBossItem reaches
        // RefreshView.
        consumeList = new List<AwardData>();
    }

    protected override void  Awake()
    {
        base.Awake();
        // The listener is registered on Awake, possibly before any boss is assigned, which is why
        // RefreshAwardRed checks currentBossInfo for null.
        GlobalEvent.add(eEventName.ArmySummonGetAward, RefreshAwardRed);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removing the same handler on destroy stops the global event from calling into this
        // widget once it is gone.
        GlobalEvent.remove(eEventName.ArmySummonGetAward, RefreshAwardRed);

    }

    /// <summary>
    /// An empty id or an id the model does not know ends the call early; in the second case
    /// currentBossInfo stays null and rootView keeps its previous value.
    /// </summary>
    public void InitSummonBossItem(string itemID, ArmySummonBossView rootView)
    {
        if (string.IsNullOrEmpty(itemID))
            return;
        currentBossInfo = null;
        currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithID(itemID);
        if (currentBossInfo == null)
        {
            return;
        }
        // rootView must be set before RefreshView, which reads its ViewInfo templates and widget
        // root.
        this.rootView = rootView;
        RefreshView();
    }

  
    /// <summary>
    /// 初始化view
    /// </summary>
    void RefreshView()
    {
        //获取物体转場
        bossDetailGameObj = rootView.ViewInfo.TransfDic["SummonBossInfoView"].gameObject;
        // The detail template taken from the parent's TransfDic is activated here; OnClickBossInfo
        // later hands it to GetWidgets to build the detail popup.
        bossDetailGameObj.SetActive(true);
        killAwardObj = rootView.ViewInfo.TransfDic["KillAwardView"].gameObject;

        // The unlock level is formatted into the ArmyTrial_OpenDesc text; RefreshBossStatusView
        // decides whether the label is shown.
        UI_OpenCondtion.text = Lang.get("ArmyTrial_OpenDesc", currentBossInfo.baseData.conditionLv);
        UI_BossIcon.load(currentBossInfo.baseData.icon, ()=> { });                      // bossicon

        UI_BossDetailBtn.OnClickCallback = OnClickBossInfo;
        //消耗奖励
        consumeList.Clear();

        // The boss's consume entries are copied into the widget's own list, so clearing
        // consumeList on a later refresh leaves the boss info untouched.
        for (int i = 0; i < currentBossInfo.consumeList.Count; i++)
        {
            consumeList.Add(currentBossInfo.consumeList[i]);
        }
        for (int i = 0; i < consumeList.Count; i++)
        {
            CommonItem commonItem = null;
            // Each consume entry gets its own CommonItem, built from the parent's CommonItem
            // template under UI_CommonItemRoot and then added to UI_Grid.
            commonItem = rootView.GetWidgets<CommonItem>(rootView.ViewInfo.TransfDic["CommonItem"], UI_CommonItemRoot);
            // Copied to a local inside the loop so each press handler below shows its own entry
            // rather than reading the shared loop index later.
            AwardData award = consumeList[i];
            ItemUtils.LoadAwardItem(commonItem, consumeList[i],
                new GeneralCommonInfo { C_Scroll = true, C_ShowNum = false, C_Size = 0.6f }, (go, info) =>
                {
                    // Pressing an item shows the shared tips view of ArmyTrialView, which is
                    // created hidden on first use; releasing the item hides the tips again.
                    go.GetComponentInChildren<FUIButton>().onPressCallBack = (item, b) =>
                    {
                        ArmyTrialView _view = BaseView.getView<ArmyTrialView>();
                        if (_view.TipsView == null)
                        {
                            _view.TipsView = _view.GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), _view.transform);
                            _view.TipsView.gameObject.SetActive(false);
                        }
                        if (b)
                        {
                            // The tips view is moved under the item's great-grandparent and offset
                            // from the grandparent's local position by 20 right and 150 up, e.g. a
                            // grandparent at (100, -40) puts the tips at (120, 110, 0).
                            Vector3 localPos = go.transform.parent.parent.localPosition;
                            _view.TipsView.transform.parent = go.transform.parent.parent.parent;
                            _view.TipsView.transform.localPosition = new Vector3(localPos.x + 20, localPos.y + 150, 0);
                            _view.TipsView.gameObject.SetActive(true);
                            _view.TipsView.InitData(award, false);
                        }
                        else
                        {
                            // On release the tips go back under ArmyTrialView at its origin before
                            // being hidden, so the next press starts from a known parent.
                            _view.TipsView.transform.parent = _view.transform;
                            _view.TipsView.transform.localPosition = Vector3.zero;
                            _view.TipsView.gameObject.SetActive(false);
                        }
                    };

                });
            GameObject comItem = commonItem.gameObject;
            comItem.SetActive(true);
            UI_Grid.AddChild(comItem.transform);
           
        }
        //军团召唤boss领奖击杀次数
        UI_KillAwardBtn.OnClickCallback = (go) =>
        {
            // The kill-award popup is built from the KillAwardView template under the parent's
            // widget root and filled with every stage sharing this boss's index.
            ArmySummonBossKillAwardView armysummonBossKill = GetWidgets<ArmySummonBossKillAwardView>(killAwardObj.transform, rootView.UI_WidgetRoot);
            armysummonBossKill.gameObject.SetActive(true);
            armysummonBossKill.InitKillAwardView(currentBossInfo.baseData.index, rootView);
        };
        // Any tips view still shown from an earlier press is hidden when the row is rebuilt.
        var _itemTipView = BaseView.getView<ArmyTrialView>().TipsView;
        if (_itemTipView != null)
        {
            _itemTipView.gameObject.SetActive(false);
        }
        RefreshBossStatusView();
    }

    /// <summary>
    /// Only a Fighting boss is fetched with GetBossInfo; Summon, Defeat, Failure and any other
    /// status use GetBossReviewInfo, and every branch passes requestCallback.
    /// </summary>
    void OnClickBossInfo(GameObject gameObj)
    {
       // Passed to the model call as its callback; it creates the ArmySummonBossInfoView from the
       // detail template under rootView.UI_WidgetRoot and fills it for this boss id.
       CallBack requestCallback = ()=>
        {
            UI_BossDetailRoot = rootView.UI_WidgetRoot;
            var item = GetWidgets<ArmySummonBossInfoView>(bossDetailGameObj.transform, UI_BossDetailRoot);
            item.InitSummonBossInfo(currentBossInfo.id, rootView);
            item.gameObject.SetActive(true);
        };

        switch (currentBossInfo.currentStatus)
        {
            case ArmySummonBossInfo.SummonBossStatus.Summon:
                ArmySummonBossModel.Instance.GetBossReviewInfo(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, requestCallback);
                break;
            case ArmySummonBossInfo.SummonBossStatus.Fighting:     //战斗中
                ArmySummonBossModel.Instance.GetBossInfo(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, requestCallback);
                break;

            case ArmySummonBossInfo.SummonBossStatus.Defeat:       //打败
                ArmySummonBossModel.Instance.GetBossReviewInfo(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, requestCallback);
                break;

            case ArmySummonBossInfo.SummonBossStatus.Failure:      //失败
                ArmySummonBossModel.Instance.GetBossReviewInfo(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, requestCallback);
                break;
            default:
                ArmySummonBossModel.Instance.GetBossReviewInfo(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, requestCallback);
                break;
        }
        
    }

    /// <summary>
    /// 刷新BOSS显示状态
    /// </summary>
    public void RefreshBossStatusView()
    {
        // Both light effects mark the boss whose index matches the model's current boss index.
        if (currentBossInfo.baseData.index == ArmySummonBossModel.Instance.m_CurrentBossIndex)
        {
            UI_Light.SetActive(true);
            UI_Light1.SetActive(true);
        }
        else
        {
            UI_Light.SetActive(false);
            UI_Light1.SetActive(false);
        }

        // A guild level below the boss's unlock level greys the icon and shows the open condition,
        // e.g. conditionLv 5 with SociatyLv 3 greys it, while equal levels do not.
        if (currentBossInfo.baseData.conditionLv > SociatySystemModel.s_instance.SociatyLv)
        {
            UI_BossIcon.SetGray(true);
            UI_OpenCondtion.gameObject.SetActive(true);
        }
        else
        {
            UI_BossIcon.SetGray(false);
            UI_OpenCondtion.gameObject.SetActive(false);
        }

        // The fighting text and the row's own red point appear together only while the boss status
        // is Fighting.
        if (currentBossInfo.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
        {
            UI_FightingDesc.gameObject.SetActive(true);
            UI_RedPoint.SetActive(true);
        }
        else
        {
            UI_FightingDesc.gameObject.SetActive(false);
            UI_RedPoint.SetActive(false);
        }
        //领取奖励红点
        UI_AwardRedPoint.SetActive(false);
        // Entries in m_SummonBossDic that share this index are the stages of one boss; the award
        // point is shown when any of them is in the Free award state.
        foreach (KeyValuePair<string, ArmySummonBossInfo> pair in ArmySummonBossModel.Instance.m_SummonBossDic)
        {
            if (pair.Value.baseData.index == currentBossInfo.baseData.index)
            {

                if (pair.Value.awardState == (int)ArmySummonBossInfo.AwardState.Free)
                {
                    UI_AwardRedPoint.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Handler for ArmySummonGetAward; it repeats the award red point check from
    /// RefreshBossStatusView so the row updates after a claim without a full refresh.
    /// </summary>
    void RefreshAwardRed(object arg)
    {
        // A row that never found its boss info ignores the event.
        if (currentBossInfo == null)
            return;
        UI_AwardRedPoint.SetActive(false);
        foreach (KeyValuePair<string, ArmySummonBossInfo> pair in ArmySummonBossModel.Instance.m_SummonBossDic)
        {
            if (pair.Value.baseData.index == currentBossInfo.baseData.index)
            {

                if (pair.Value.awardState == (int)ArmySummonBossInfo.AwardState.Free)
                {
                    UI_AwardRedPoint.SetActive(true);
                }
            }
        }
    }
}
