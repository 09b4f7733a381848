/*
 * Lists kill rewards per boss in a six-column recycling scroll view and lets the player claim
 * them. GetAlreadyIdList builds the list from the boss configs, keeping as many configs, in
 * iteration order, as bossIdDic has entries. It records each kept id's 1-based position and moves
 * bosses whose kill reward is already claimed to the end. ArmyBossAwardBoxItem rows are bound to
 * list entries and are given this widget. Rewards are shown only after InitView has supplied the
 * award view prefab. After a claim the model is updated, the list is rebuilt and the view
 * refreshed, and the callback is invoked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyBossTreasureBoxAward : BaseViewWidgets
{
    private Transform mCounter;
    private GameObject mGameItemPrefers;
    private FUILabel mKillNumber;

    private FUIButton mClose;
    private FUIScrollView mFuiVES;
    private List<ArmyBossInfoConfig> bossInfoList = new List<ArmyBossInfoConfig>();

    private FUIButton GetAllAward;

    public int currentIndex;

    protected override void Awake()
    {
        base.Awake();

        var widgetTransform = transform;
        mKillNumber = find<FUILabel>(widgetTransform, "Content/desTop");
        mClose = find<FUIButton>(widgetTransform, "Content/btn_close");
        mFuiVES = find<FUIScrollView>(widgetTransform, "Content/sv");
        mGameItemPrefers = find<Transform>(widgetTransform, "Content/Item").gameObject;
        GetAllAward = find<FUIButton>(widgetTransform, "Content/GetAllAward");
        // Six nodes per line, each 137 high; a width of 0 is left unset.
        mFuiVES.lineCount = 6;//line数量
        mFuiVES.nodeHeight = 137; //node高
        mFuiVES.nodeWidth = 0;//不填
        mFuiVES.AddEvent(eFUIScrollViewEvent.Init, DynamicInitItem);
        mFuiVES.AddEvent(eFUIScrollViewEvent.UpdateItem, DynamicUpdateItem);
    }

    protected override void Start()
    {
        base.Start();
        mKillNumber.setText(Lang.get("ArmyBoss_KillBossNum", ArmyBossModel.inst.KillCount.ToString()));
        mClose.OnClickCallback = OnClickClose;
        RefreshList();
        mFuiVES.reLoad(bossInfoList.Count);
        mCounter = RootView.find<Transform>("Content");
    }

    private void GetAlreadyIdList()
    {
        bossInfoList.Clear();
        ArmyBossModel.inst.BossIdToIndexDic.Clear();

        var index = 0;

        foreach (var kv in Config.getConfig<ArmyBossInfoConfig>())
        {
            // Incrementing before the check makes positions start at 1; if bossIdDic has 3
            // entries, the first three configs get 1, 2 and 3, and the loop skips all later ones.
            index++;

            if (index > ArmyBossModel.inst.bossIdDic.Count)
            {
                continue;
            }

            var info = (ArmyBossInfoConfig) kv.Value;
            bossInfoList.Add(info);
            ArmyBossModel.inst.BossIdToIndexDic.Add(info.id, index);
        }

        var alreadyAwardBossList = new List<ArmyBossInfoConfig>();

        foreach (var id in ArmyBossModel.inst.alreadyGetKillAwardDic.Keys)
        {
            // Claimed ids are used as 1-based positions into the list, which is still in config
            // order here: id 2 maps to bossInfoList[1].
            var index2 = id - 1;
            alreadyAwardBossList.Add(bossInfoList[index2]);
        }

        if (alreadyAwardBossList.Count != 0)
        {
            for (var i = 0; i < alreadyAwardBossList.Count; i++)
            {
                // Claimed bosses are removed and appended in key order; with [A,B,C,D] and id 2
                // claimed, the list becomes [A,C,D,B].
                bossInfoList.Remove(alreadyAwardBossList[i]);
            }

            bossInfoList.AddRange(alreadyAwardBossList);
        }
    }

    private void RefreshList()
    {
        GetAlreadyIdList();
        RefreshUi();
    }

    private void DynamicInitItem(params object[] args)
    {
        if (args == null) return;
        var mIndex = (int) args[0];
        // Indices past the list create no row.
        if (mIndex >= bossInfoList.Count) return;
        var go = NGUITools.AddChild(mFuiVES.gameObject, mGameItemPrefers);
        var ccb = go.AddComponent<ArmyBossAwardBoxItem>();
        ccb.SetData(bossInfoList[mIndex], this);
        go.SetActive(true);
        mFuiVES.nodeList[mIndex] = go;
        // The scroll position is reset after every created row.
        mFuiVES.GetComponent<UIScrollView>().ResetPosition();
    }

    private void DynamicUpdateItem(params object[] args)
    {
        if (args == null) return;
        var index = (int) args[0];
        if (index >= bossInfoList.Count || index < 0) return;
        var go = (GameObject) args[1];
        var item = go.GetComponent<ArmyBossAwardBoxItem>();
        item.SetData(bossInfoList[index], this);
    }

    private Transform getAwardViews;
    private CallBack getCallbacks;

    public void InitView(Transform tran, CallBack getBack)
    {
        getAwardViews = tran;
        getCallbacks = getBack;
    }

    public void OnGetAllAwards(GameObject go)
    {
        GameNetBase.getNet<ArmyBossNet>().GetAllAward(0, awardsList =>
        {
            // An empty award list changes nothing: no popup, no model update, no refresh and no
            // callback.
            if (awardsList.Count > 0)
            {
                var getAward = GetWidgets<CommonGetAwardView>(getAwardViews, gameObject.transform);
                getAward.ShowAwards(awardsList);

                // Each boss with hp at or below zero that is not yet in alreadyGetKillAwardDic
                // gets an entry. The value is 1 if its first-kill reward is already recorded;
                // otherwise it gets 0 and its id is added to the first-kill list.
                foreach (var id in ArmyBossModel.inst.bossHpDic.Keys)
                {
                    if (ArmyBossModel.inst.bossHpDic[id] > 0)
                    {
                        continue;
                    }

                    if (ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(id)) continue;
                    if (ArmyBossModel.inst.alreadyGetFirstKillAwardList.Contains(id))
                    {
                        ArmyBossModel.inst.alreadyGetKillAwardDic[id] = 1;
                    }
                    else
                    {
                        ArmyBossModel.inst.alreadyGetKillAwardDic.Add(id, 0);
                        ArmyBossModel.inst.alreadyGetFirstKillAwardList.Add(id);
                    }
                }

                RefreshList();
                mFuiVES.Refresh();

                if (getCallbacks != null) getCallbacks();
            }
        });
    }

    private void OnClickClose(GameObject go)
    {
        // The pending kill target is cleared before closing; GotoKillBoss sets the role click
        // first and then closes through here.
        ArmyBossModel.inst.GoKillId = string.Empty;
        Close();
    }


    public void GotoKillBoss(int index)
    {
        RootView.GetComponent<ArmyBossView>().SetRoleClick(index);
        OnClickClose(null);
    }

    public void GetReward(bool result, bool isFirstKillReward)
    {
        if (!result) return;

        // getAwardViews is only set by InitView; without it nothing is shown and the list is not
        // refreshed.
        if (getAwardViews)
        {
            var allAward = new List<AwardData>();
            var tmpId = "0";

            // Reverse lookup of the boss id whose stored position equals currentIndex; with
            // {"a":1,"b":2} and currentIndex 2 it yields "b", and with no match tmpId stays "0".
            foreach (var kv in ArmyBossModel.inst.BossIdToIndexDic)
            {
                if (kv.Value != currentIndex) continue;
                tmpId = kv.Key;
                break;
            }

            var config = Config.get<ArmyBossInfoConfig>(tmpId);
            // The flag picks which config reward set is shown: first-kill awards or regular kill
            // awards.
            var awardData = isFirstKillReward ? config.firstAwards : config.killAwards;
            for (var i = 0; i < awardData.Length; i++) allAward.Add(Utils.FormatCfgAward(awardData[i]));
            var getAward = GetWidgets<CommonGetAwardView>(getAwardViews, gameObject.transform);
            getAward.ShowAwards(allAward);
            RefreshList();
            mFuiVES.Refresh();
            if (getCallbacks != null) getCallbacks();
        }
    }

    private void RefreshUi()
    {
        var flag = ArmyBossModel.inst.HaveNewAward();


        FunOpenManager.GetInstance().SetButtonState(GetAllAward, !flag);

        // With new awards the button gets state false and collects everything; otherwise it gets
        // state true and a click only shows a tip.
        if (flag)
        {
            FunOpenManager.GetInstance().SetButtonState(GetAllAward, false);
            GetAllAward.OnClickCallback = OnGetAllAwards;
        }
        else
        {
            FunOpenManager.GetInstance().SetButtonState(GetAllAward, true);
            GetAllAward.OnClickCallback = PushTips;
        }
    }


    private void PushTips(GameObject go)
    {
        // The tip is shown at Vector3.zero.
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_Boss_noawardmore"), Vector3.zero);
    }
}
