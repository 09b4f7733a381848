/*
 * Shows a carousel of summon bosses laid out on five fixed x slots 450 apart, with the current
 * boss centred and scaled up. Init builds the boss list and items through InitView, wires the
 * buttons, and subscribes to swipes and global events. Those events re-fetch army info over the
 * network and rebuild everything through InitView. Swipes and the arrow buttons step currentIndex
 * (1-based, wrapping) and call ChangeItemPos, which tweens four items and uses a temporary clone
 * when wrapping puts one boss in two slots. isMoving, itemNum and itemClone link ChangeItemPos to
 * OnMoveOver, which finishes a move once all four tweens report back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmySummonBossView : BaseViewWidgets
{
    public override void Init()
    {
        base.Init();

        // The title bar is built from the template that ViewInfo names, under this view's
        // user-info root, and shows three currency types.
        var commonUserTittle = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("CommonUserTittle"), this.UI_UserInfoRoot, null);
        commonUserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.coinSociaty);

        // Both lists must exist before InitView runs, because it clears bossInfoList and walks
        // UI_BossList.
        bossInfoList = new List<ArmySummonBossInfo>();
        UI_BossList = new List<GameObject>();
        
        InitView();
        InitBtn();

        // This handler and the three GlobalEvent handlers below are removed in OnDestroy.
        GesturesSwipe.onLRSlip += GesturesSwipe_onLRSlip;

        GlobalEvent.add(eEventName.ArmyOnSummonBoss, OnSummonBoss);
        GlobalEvent.add(eEventName.ArmyRefreshRootView, RefreshRootView);
        GlobalEvent.add(eEventName.ArmyBossStatusChange, RefreshBossStatus);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, RefreshTimes, false, false);
        // The arrow buttons fake a swipe with velocity 90, just above the 80 the swipe handler
        // needs. The left arrow sends a Right swipe, which steps back to the previous boss.
        UI_LeftSlipBtn.OnClickCallback = (go) => {
            GesturesSwipe_onLRSlip(null, SlipDirection.Right, 90);
        };

        UI_RightSlipBtn.OnClickCallback = (go) => {
            GesturesSwipe_onLRSlip(null, SlipDirection.Left, 90);
        };

        // The buff and rank widgets use templates from the ArmyTrialView's ViewInfo but are
        // parented under this view's UI_WidgetRoot, so swipes here are ignored while either is
        // open.
        UI_FightAddBtn.OnClickCallback = (go) => {
            ArmyTrialView view = BaseView.getView<ArmyTrialView>();
            var addWidget = view.ViewInfo.DicGet("ArmyTrialBuffView");
            view.GetWidgets<ArmyTrialBuffView>(addWidget, this.UI_WidgetRoot, null);
        };

        UI_SumRankBtn.OnClickCallback = (go) => {
            ArmyTrialView view = BaseView.getView<ArmyTrialView>();
            var rankWidget = view.ViewInfo.DicGet("ArmyTrialSumRankView");
            // The rank widget is built only after the rank list comes back from the network.
            GameNetBase.getNet<ArmyTrialNet>().SumRank(list => {
                view.GetWidgets<ArmyTrialSumRankView>(rankWidget, UI_WidgetRoot, null).InitData(list);
            });
        };
    }

    /// <summary>
    /// Half a second: the wait before ChangeItemPos runs its delayCallBack.
    /// </summary>
    private const float MOVEDELAY = 0.5f;
    private const int BOSSINTERVAL = 450;
    /// <summary>
    /// Scale given to the centred boss; the others are set back to 1.
    /// </summary>
    private Vector3 ScaleSize = new Vector3(1.2f, 1.2f, 1.0f);

    [ViewComponentBind(AbsolutePath = "LockUI")]
    public GameObject UI_LockUI;
    [ViewComponentBind(AbsolutePath = "Content/BossName")]
    public FUILabel UI_BossName;
    [ViewComponentBind(AbsolutePath = "Content/BossName")]
    public FUILabel UI_BossDesc;
    [ViewComponentBind(AbsolutePath = "Content/Close")]
    public FUIButton UI_CloseBtn;
    [ViewComponentBind(AbsolutePath = "Content/LeftBtn")]
    public FUIButton UI_LeftSlipBtn;
    [ViewComponentBind(AbsolutePath = "Content/RightBtn")]
    public FUIButton UI_RightSlipBtn;
    [ViewComponentBind(AbsolutePath = "Content/SummonBtn")]
    public FUIButton UI_SummonBtn;
    [ViewComponentBind(AbsolutePath = "Content/FightBtn")]
    public FUIButton UI_FightBtn;
    [ViewComponentBind(AbsolutePath = "Content/SumRank")]
    public FUIButton UI_SumRankBtn;
    [ViewComponentBind(AbsolutePath = "Content/FightAdd")]
    public FUIButton UI_FightAddBtn;
    [ViewComponentBind(AbsolutePath = "Content/UserInfoRoot")]
    public Transform UI_UserInfoRoot;
    [ViewComponentBind(AbsolutePath = "Content/SurplusTimeDesc")]
    public FUILabel UI_SurplusNumber;
    [ViewComponentBind(AbsolutePath = "Content/BossRoot")]
    public Transform UI_BossRoot;
    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform UI_WidgetRoot;

    /// <summary>
    /// Boss item objects in bossInfoList order, so list index k shows bossInfoList[k] and matches
    /// currentIndex k+1.
    /// </summary>
    public List<GameObject> UI_BossList;

    private GameObject bossItemObj;
    private GameObject bossSummonObj;
    private GameObject bossDetailGameObj;

    private ArmySummonBossInfo currentBossInfo;

    private List<ArmySummonBossInfo> bossInfoList;

    /// <summary>
    /// 1-based position of the centred boss. It is saved to the model's m_CurrentBossIndex on each
    /// move and wraps between 1 and UI_BossList.Count.
    /// </summary>
    private int currentIndex;

    private bool isMoving = false; // 滑动时不响应滑动操作

    /// <summary>
    /// Five carousel slots 450 apart. Slot 2 is the centre, and slots 0 and 4 are where clones
    /// start. A move fills four of them.
    /// </summary>
    private List<Vector3> mPosArr = new List<Vector3>()
    {
        new Vector3(-900,0,0),
        new Vector3(-450,0,0),
        new Vector3(0,0,0),
        new Vector3(450,0,0),
        new Vector3(900,0,0),
    };

    /// <summary>
    /// Temporary copy made when the wrapped window holds one boss twice; indexClone is its list
    /// index. OnMoveOver moves the real item to the clone's spot and destroys the copy.
    /// </summary>
    private GameObject itemClone;
    private int indexClone;
    /// <summary>
    /// Count of finished move tweens for the current ChangeItemPos. It is reset there and read by
    /// OnMoveOver.
    /// </summary>
    private int itemNum;

    public void InitView()
    {
        // Rebuilds bossInfoList in index order. For each index from 1 to the number of stage-1
        // bosses, the first summon-dictionary entry with the same stage and index is added. An
        // index with no entry adds nothing, so the list can come out shorter.
        bossInfoList.Clear();
        currentIndex = ArmySummonBossModel.Instance.m_CurrentBossIndex;
        for (int i = 1; i <= ArmySummonBossModel.Instance.GetBossIndexWithStage(1).Count; i++)
        {
            currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithIndex(i);
            foreach (var item in ArmySummonBossModel.Instance.m_SummonBossDic)
            {
                if (item.Value != null)
                {
                    if (item.Value.baseData.stage == currentBossInfo.baseData.stage &&
                        item.Value.baseData.index == currentBossInfo.baseData.index)
                    {
                        bossInfoList.Add(item.Value);
                        break;
                    }
                }
            }
        }
        // The loop overwrote currentBossInfo, so it is read again for the saved index.
        currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithIndex(currentIndex);

        UI_SurplusNumber.text = Lang.get("ArmyTrial_LevelTrial_Tips15", ArmySummonBossModel.Instance.SurplusSummonCount);
        UI_BossName.text = currentBossInfo.baseData.name;

        UI_SummonBtn.gameObject.SetActive(true);
        UI_FightBtn.gameObject.SetActive(false);
        // The Summon button shows by default. Fight replaces it when any entry with the current
        // boss's index is in the Fighting state; the swipe handler repeats this check.
        foreach (var item in ArmySummonBossModel.Instance.m_SummonBossDic)
        {
            if (item.Value.baseData.index == currentBossInfo.baseData.index &&
                item.Value.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
            {
                UI_SummonBtn.gameObject.SetActive(false);
                UI_FightBtn.gameObject.SetActive(true);
            }
        }

        // Refreshes the items built before this rebuild; InitBossItem then destroys and recreates
        // them all.
        for (int i = 0; i < UI_BossList.Count; i++)
        { 
            var bossItem = UI_BossList[i].GetComponent<ArmySummonBossItem>();
            if (bossItem != null)
            {
                bossItem.RefreshBossStatusView();
            }
        }
        InitBossItem();
    }

    void OnSummonBoss(params object[] args)
    {
        // This passes false, while RefreshRootView and DelayRefresh pass true. Both of the first
        // two handlers reload the hurt rank before rebuilding.
        GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(false, () => {
            ArmySummonBossModel.Instance.GetHurtRank(() => {
                InitView();
            });
        });
    }

    void RefreshRootView(params object[] args)
    {
        GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(true, () => {
            ArmySummonBossModel.Instance.GetHurtRank(() => {
                InitView();
            });
        });
    }

    void RefreshTimes(params object[] args)
    {
        // Waits 30 seconds after the TimeToFiveClock event before re-fetching.
        StartCoroutine(DelayRefresh(30));
    }

    void RefreshBossStatus(params object[] args)
    {
        StartCoroutine(DelayRefresh(1));
    }

    /// <summary>
    /// Unlike the two handlers above, this skips the hurt-rank reload and rebuilds straight after
    /// GetArmyInfo returns.
    /// </summary>
    IEnumerator DelayRefresh(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameNetBase.getNet<ArmySummonBossNet>().GetArmyInfo(true, () => {
            InitView();
        });
    }

    protected override void OnDestroy()
    {
        GesturesSwipe.onLRSlip -= GesturesSwipe_onLRSlip;
        GlobalEvent.remove(eEventName.ArmyOnSummonBoss, OnSummonBoss);
        GlobalEvent.remove(eEventName.ArmyRefreshRootView, RefreshRootView);
        GlobalEvent.remove(eEventName.ArmyBossStatusChange, RefreshBossStatus);

        base.OnDestroy();
    }

    /// <summary>
    /// 创建Boss滚动界面
    /// </summary>
    void InitBossItem()
    {
        // Both templates come from ViewInfo.TransfDic. bossSummonObj is reused later by the Summon
        // button.
        bossItemObj = ViewInfo.TransfDic["SummonBossItem"].gameObject;
        bossItemObj.SetActive(true);
        bossSummonObj = ViewInfo.TransfDic["SummonBossSummonView"].gameObject;
        bossSummonObj.SetActive(true);

        UI_BossList.Clear();
        // Unity's Destroy takes effect at the end of the frame, so childCount and the child
        // indices stay stable through this loop.
        for (int i = 0; i < UI_BossRoot.childCount; i++)
        {
            Destroy(UI_BossRoot.GetChild(i).gameObject);
        }
        for (int i = 0; i < bossInfoList.Count; i++)
        {
            var bossBaseItem = GetWidgets<ArmySummonBossItem>(bossItemObj.transform, UI_BossRoot, null);
            bossBaseItem.gameObject.SetActive(true);
            bossBaseItem.name = string.Format("Boss_{0}", i);
            bossBaseItem.InitSummonBossItem(bossInfoList[i].id, this);
            GameObject bossInfo = bossBaseItem.gameObject;
            // New items start at x 1350, past the outermost slot, so any item the placement below
            // skips stays out of view.
            bossInfo.transform.localPosition = new Vector3(1350, 0, 0);
            UI_BossList.Add(bossInfo);
        }
        // Without a tween, only the three items around the centre are placed, and the UI is
        // unlocked at once.
        ChangeItemPos(currentIndex, false, false);
    }

    void InitBtn()
    {
        UI_CloseBtn.OnClickCallback = (Go) =>
        {
            Close();
            DispatchEvent(eCommonEvent.Close,false);
        };

        UI_SummonBtn.OnClickCallback = (go) => {
            // The summon widget opens only after the consumption data returns. It reads
            // currentBossInfo at that moment, not at click time.
            GameNetBase.getNet<ArmySummonBossNet>().GetConsumeProp(() => {
                var widget = GetWidgets<ArmySummonBossSummonView>(bossSummonObj.transform, UI_WidgetRoot, null);
                widget.gameObject.SetActive(true);
                widget.InitBossSummonView(currentBossInfo.baseData.index, this);
            });
        };

        UI_FightBtn.OnClickCallback = (go) => {
            bossDetailGameObj = ViewInfo.TransfDic["SummonBossInfoView"].gameObject;
            // Boss details are loaded into the model, keyed by id, index and stage, before the
            // info widget is built.
            ArmySummonBossModel.Instance.GetBossInfo(currentBossInfo.id, currentBossInfo.baseData.index, currentBossInfo.baseData.stage, () => {
                var fightWidget = GetWidgets<ArmySummonBossInfoView>(bossDetailGameObj.transform, UI_WidgetRoot, null);
                fightWidget.InitSummonBossInfo(currentBossInfo.id, this);
                fightWidget.gameObject.SetActive(true);
            });
        };
        // InitView has already set these in Init; this sets them again from the saved index.
        currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithIndex(currentIndex);
        UI_BossName.text = currentBossInfo.baseData.name;
    }

    private void GesturesSwipe_onLRSlip(GameObject target, SlipDirection direction, float velocity)
    {
        // Each guard below ends the swipe without moving: no bosses, a widget open under
        // UI_WidgetRoot, a move in progress, speed under 80, or the recharge or gold-pointing view
        // on screen.
        if (bossInfoList == null || bossInfoList.Count <= 0)
        {
            return;
        }

        if (UI_WidgetRoot.transform.childCount > 0)
        {
            return;
        }

        if (isMoving)
        {
            return;
        }

        if (velocity < 80)
        {
            return;
        }

        var reChargeView = Facade.getModuleView<ReChargeController, ReChargeView>();
        if (reChargeView != null && reChargeView.gameObject.activeSelf)
        {
            return;
        }
        var goldPointingView = Facade.getModuleView<GoldPointingController, GoldPointingView>();
        if (goldPointingView != null && goldPointingView.gameObject.activeSelf)
        {
            return;
        }

        switch (direction)
        {
            case SlipDirection.Left:
                // A Left swipe goes to the next boss; with 5 bosses, index 5 becomes 1.
                currentIndex += 1;
                if (currentIndex > UI_BossList.Count)
                    currentIndex = 1;
                ChangeItemPos(currentIndex, true, true);
                break;
            case SlipDirection.Right:
                // A Right swipe goes back; index 1 becomes UI_BossList.Count.
                currentIndex -= 1;
                if (currentIndex < 1)
                    currentIndex = UI_BossList.Count;
                ChangeItemPos(currentIndex, false, true);
                break;
            case SlipDirection.Up:
                break;
            case SlipDirection.Down:
                break;
            default:
                break;
        }
        // Name and button state follow the new centre boss, using the same Fighting check as
        // InitView.
        currentBossInfo = ArmySummonBossModel.Instance.GetBossInfoWithIndex(currentIndex);
        UI_BossName.text = currentBossInfo.baseData.name;
        UI_SummonBtn.gameObject.SetActive(true);
        UI_FightBtn.gameObject.SetActive(false);
        foreach (var item in ArmySummonBossModel.Instance.m_SummonBossDic)
        {
            if (item.Value.baseData.index == currentBossInfo.baseData.index &&
                item.Value.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
            {
                UI_SummonBtn.gameObject.SetActive(false);
                UI_FightBtn.gameObject.SetActive(true);
            }
        }
    }

    private void ChangeItemPos(int currentIndex, bool left, bool isTween = true, CallBack delayCallBack = null)
    {
        // isMoving blocks swipes until OnMoveOver clears it after four tweens; a call without a
        // tween leaves it false.
        isMoving = isTween;

        // The lock is released in OnMoveOver after a tween, or as soon as the first item is placed
        // without one.
        BaseView.LockUI(this, true, "this view name", 2f);
        ArmySummonBossModel.Instance.m_CurrentBossIndex = currentIndex;
        // 0-based list index of the centre item.
        int currnetStep = currentIndex - 1;
        Vector3 vetorScale = new Vector3();
        StartCoroutine(DelayUnlockUI());

        itemNum = 0;
        // j becomes the slot for each i. When left is false, i runs from step-1 to step+2 into
        // slots 1 to 4; when left is true, it runs from step-2 to step+1 into slots 0 to 3. Either
        // way, step lands in slot 2 and four items are visited.
        int j = 0;//用于计算要显示的小人的索引
        int z = currnetStep - 1;
        int t = currnetStep + 2;
        if (left)
        {
            j = -1;
            z = currnetStep - 2;
            t = currnetStep + 1;
        }
        //用于计算有几个小人的索引到了下标
        Dictionary<int, int> dicData = new Dictionary<int, int>();
        // Wraps each window index into the list and marks any index met twice with 3 instead of 1.
        // With 3 bosses, step 0 and left false, i from -1 to 2 gives 2, 0, 1, 2, so index 2 gets
        // 3.
        for (int i = z; i <= t; i++)
        {
            int? index = i;
            if (i < 0) index += UI_BossList.Count;
            if (i > UI_BossList.Count - 1) index -= UI_BossList.Count;
            if (dicData.ContainsKey(index.Value)) dicData[index.Value] = 3; else dicData.Add(index.Value, 1);
        }
        for (int i = z; i <= t; i++)
        {
            j++;
            // Without a tween, only step-1, step and step+1 are placed, and the outer fourth
            // position is skipped.
            if (!isTween && i == currnetStep - 2) continue;
            if (!isTween && i == currnetStep + 2) continue;
            int? index = i;
            vetorScale = (i == currnetStep) ? ScaleSize : new Vector3(1, 1, 1);

            if (i < 0) index += UI_BossList.Count;//当小于0时需要加上总人数
            if (i > UI_BossList.Count - 1) index -= UI_BossList.Count;//当大于最大索引时需要减去总人数
            GameObject go;
            // A duplicated index gets one real item and one clone. When left is true, the first
            // visit (3 to 2) takes the real item and the second (2 to 1) a clone starting at slot
            // 4. Otherwise, the first visit makes a clone starting at slot 0 and the second takes
            // the real item. In the example above, index 2's clone slides from -900 to -450 while
            // the real item goes to 900.
            if (dicData[index.Value] > 1 & isTween)
            {
                if (left)
                {
                    dicData[index.Value] -= 1;
                    if (dicData[index.Value] == 1)
                    {
                        var bossItem = GetWidgets<ArmySummonBossItem>(bossItemObj.transform, UI_BossRoot, null);
                        bossItem.gameObject.SetActive(true);
                        bossItem.name = string.Format("Boss_{0}_Clone", index.Value);
                        bossItem.InitSummonBossItem(bossInfoList[index.Value].id, this);
                        go = bossItem.gameObject;
                        go.transform.localPosition = mPosArr[4];
                        itemClone = go;
                        indexClone = index.Value;
                    }
                    else
                    {
                        go = UI_BossList[index.Value];
                    }
                }
                else
                {
                    dicData[index.Value] -= 1;
                    if (dicData[index.Value] == 2)
                    {
                        var bossItem = GetWidgets<ArmySummonBossItem>(bossItemObj.transform, UI_BossRoot, null);
                        bossItem.gameObject.SetActive(true);
                        bossItem.name = string.Format("Boss_{0}_Clone", index.Value);
                        bossItem.InitSummonBossItem(bossInfoList[index.Value].id, this);
                        go = bossItem.gameObject;
                        go.transform.localPosition = mPosArr[0];
                        itemClone = go;
                        indexClone = index.Value;
                    }
                    else
                    {
                        go = UI_BossList[index.Value];
                    }
                }
                
            }
            else
            {
                go = UI_BossList[index.Value];
            }
            Vector3 pos = mPosArr[j];

            if (!isTween)
            {
                // Placement is instant here, so nothing later calls OnMoveOver for this pass.
                go.transform.localPosition = pos;
                go.transform.localScale = vetorScale;
                BaseView.LockUI(this, false, "this view name", 2f);
            }
            else
            {
                Hashtable tableBefor = new Hashtable();

                tableBefor.Add("bossItem", go);
                tableBefor.Add("scale", vetorScale);

                Hashtable table = new Hashtable();

                table.Add("easetype", iTween.EaseType.linear);
                table.Add("time", 0.5f);
                table.Add("position", pos);
                // onstart calls OnUpdateBossItemScale on this view's GameObject with tableBefor,
                // so each item's scale tween begins together with its move.
                table.Add("onstart", "OnUpdateBossItemScale");
                table.Add("onstartparams", tableBefor);
                table.Add("onstarttarget", gameObject);
                // OnMoveOver is passed as the completion callback, so it fires once for each of
                // the four tweened items.
                table.Add("f_oncomplete", (CallBack)OnMoveOver);
                iTween.MoveTo(go, table);
            }
            var bossItemC = go.GetComponent<ArmySummonBossItem>();
            if (bossItemC != null)
            {
                bossItemC.RefreshBossStatusView();
            }
        }

        if (delayCallBack != null)
        {
            SetTimeout.add(MOVEDELAY, () => {
                // Unity makes `this` false once the view is destroyed, so the callback is dropped
                // if the view closed during the delay.
                if (this)
                {
                    delayCallBack();
                }
            });
        }
    }

    void OnUpdateBossItemScale(Hashtable param)
    {
        GameObject go = (GameObject)param["bossItem"];
        Vector3 scale = (Vector3)param["scale"];
        Hashtable table = new Hashtable();
        // Uses the same 0.5-second linear timing as the move, so scale and position finish
        // together.
        table.Add("scale", scale);
        table.Add("time", 0.5f);
        table.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo(go, table);
    }

    void OnMoveOver()
    {
        itemNum += 1;
        // Four matches the number of tweens ChangeItemPos starts in a tweened move.
        if (itemNum >= 4)
        {
            if (itemClone != null)
            {
                // The real item, tweened to the far slot, jumps to where the clone ended, leaving
                // one object per boss. In the example, index 2 jumps from 900 to -450.
                UI_BossList[indexClone].transform.localPosition = itemClone.transform.localPosition;
                Destroy(itemClone);
                itemClone = null;
            }
            isMoving = false;
            BaseView.LockUI(this, false, "this view name", 2f);
        }
    }

    IEnumerator DelayUnlockUI()
    {
        yield return new WaitForSeconds(MOVEDELAY + 0.1f);
    }

    void SetRedPoint()
    {

    }
}
