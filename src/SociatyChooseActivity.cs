/*
 * Builds the society activity chooser: one row per SociatyActivityConfig entry, cloned from a
 * hidden template, leaving out feast and trial entries whose feature is not open. Each row gets
 * icons, a red point from CheckRedPoint, texts from SetLabelContent and a click handler. The
 * handler either closes the panel and passes the config's keyName to the callback given to
 * InitItems, or shows a tip when the society level is too low. mCacheDic pairs each config with
 * its row, so the ArmyBossViewRefresh event, added in Start and removed in OnDestroy, can re-run
 * SetLabelContent on every row. Boss rows run a once-a-second countdown coroutine, tracked per
 * label so that a refresh replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SociatyChooseActivity : BaseViewWidgets {
    Transform m_transform;
    Transform temple;
    FUIButton closeBtn;

    UIGrid grid;
    UIScrollView scrollView;
    /// <summary>
    /// Config-to-row map filled by InitItems and walked by RefreshArmyActivity; created in Awake,
    /// so InitItems needs Awake to have run.
    /// </summary>
    Dictionary<SociatyActivityConfig,GameObject> mCacheDic;
    /// <summary>
    /// Running countdown per boss row, keyed by its cd label, so SetLabelContent can stop the old
    /// one before starting another.
    /// </summary>
    Dictionary<FUILabel, Coroutine> mBossCountDowns = new Dictionary<FUILabel, Coroutine>();
    /// <summary>
    /// cd blocks already moved down by the locked armyTrial branch.
    /// </summary>
    HashSet<Transform> mShiftedCd = new HashSet<Transform>();
    /// <summary>
    /// Same callback InitItems received; the boss countdown uses it when it installs a click
    /// handler.
    /// </summary>
    CallBack<string> mCallBack;

    protected override void Awake()
    {
        base.Awake();
        m_transform = transform;
        temple = Utils.FindObj<Transform>(m_transform, "Content/Temple");
        grid = Utils.FindObj<UIGrid>(m_transform, "Content/scrollView/Grid");
        closeBtn = Utils.FindObj<FUIButton>(m_transform, "Content/closeBtn");
        scrollView = Utils.FindObj<UIScrollView>(m_transform, "Content/scrollView");
        mCacheDic = new Dictionary<SociatyActivityConfig, GameObject>();
    }

    protected override void Start()
    {
        base.Start();

        closeBtn.OnClickCallback = (arg0) =>
        {
            Close();
        };
        GlobalEvent.add(eEventName.ArmyBossViewRefresh, RefreshArmyActivity);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.ArmyBossViewRefresh, RefreshArmyActivity);
    }

    void RefreshArmyActivity(params object[] ars) 
    {
        if (mCacheDic != null) 
        {
            foreach (KeyValuePair<SociatyActivityConfig,GameObject> kv in mCacheDic)
            {
                SetLabelContent(kv.Key, kv.Value);
            }
        }
    }

    public void InitItems(CallBack<string> callBack)
    {
        // Clearing first keeps Add at the end of the loop from throwing on a config added by an
        // earlier call.
        mCacheDic.Clear();
        mCallBack = callBack;
        scrollView.ResetPosition();

        // Entries that fail the SociatyActivityConfig cast are ignored.
        Dictionary<string, ConfigData> dict = GameConfig.getConfig("SociatyActivityConfig");
        foreach (ConfigData configData in dict.Values)
        {
            SociatyActivityConfig cfg = configData as SociatyActivityConfig;
            if (cfg != null)
            {
                if (cfg.keyName == "armyFeast" && !FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.armyFeast))
                {
                    continue;
                }
                if (cfg.keyName == "armyTrial" && !FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArmeTrial))
                {
                    continue;
                }

                GameObject icon = NGUITools.AddChild(grid.gameObject, temple.gameObject);
                icon.name = cfg.id;
                var sprite = icon.transform.Find("icon").GetComponent<FUITexture>();
                var title = icon.transform.Find("title").GetComponent<FUITexture>();
                var point = icon.transform.Find("redPoint").GetComponent<UISprite>();
                FUILabel times = find<FUILabel>(icon.transform, "challengeTimes");
                FUILabel value = find<FUILabel>(icon.transform, "challengeTimes/value");
                FUILabel desc = find<FUILabel>(icon.transform, "desc");
                FUILabel cd_desc = find<FUILabel>(icon.transform, "cd/Desc");

                // Texts start empty before SetLabelContent fills them.
                value.setText(string.Empty);
                desc.setText(string.Empty);
                cd_desc.setText(string.Empty);

                CheckRedPoint(cfg.keyName, point);
                // For an unlocked boss row this starts the countdown, whose first tick runs at
                // once inside StartCoroutine and may set a click handler on the icon button. The
                // assignment further down then replaces it, and later ticks may clear it once the
                // end time passes.
                SetLabelContent(cfg, icon);

                sprite.load(cfg.icon, null, true);
                title.load(cfg.name, null, true);
                // These two titles get a fixed size after loading.
                if (cfg.keyName == "armyTrial" || cfg.keyName == "armyFeast")
                {
                    title.width = 172;
                    title.height = 52;
                }
                icon.SetActive(true);
                FUIButton data = sprite.GetComponent<FUIButton>();

                if (cfg.keyName.Equals("armyBoss"))
                {
                    // Locked boss row: counters, countdown and red point are hidden, the icon is
                    // greyed, and a click shows the level requirement text.
                    if (cfg.lv > SociatySystemModel.s_instance.SociatyLv)
                    {
                        times.gameObject.SetActive(false);
                        cd_desc.transform.parent.gameObject.SetActive(false);
                        point.gameObject.SetActive(false);

                        string des = Lang.get("Army_Boss_open_con", cfg.lv.ToString());
                        desc.color = new Color(239 / 255f, 223 / 255f, 158 / 255f);
                        desc.setText(des);

                        data.SetBttonDisableState(UIButtonColor.State.Disabled);
                        sprite.color = DefColor.DISABLE_BTN;

                        data.OnClickCallback = (arg0) =>
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, des);
                        };
                    }
                    else 
                    {
                        data.OnClickCallback = (arg0) =>
                        {
                            Close();
                            callBack(cfg.keyName);
                        };
                    }                    
                }
                else if (cfg.keyName.Equals("armyTrial"))
                {
                    FunOpenData tianTi = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ArmeTrial);
                    // The trial row is locked only when its open flag is unset and the society
                    // level is below cfg.lv; either condition alone leaves it clickable.
                    if (!tianTi.Flag && cfg.lv > SociatySystemModel.s_instance.SociatyLv)
                    {
                        point.gameObject.SetActive(false);
                        data.OnClickCallback = (arg0) =>
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips26"));
                        };
                    }
                    else 
                    {
                        data.OnClickCallback = (arg0) =>
                        {
                            Close();
                            callBack(cfg.keyName);
                        };
                    }                    
                }
                else if (cfg.keyName.Equals("armyFeast"))
                {
                    // A feast row below its level shows the requirement tip instead of opening.
                    if (cfg.lv > SociatySystemModel.s_instance.SociatyLv)
                    {
                        point.gameObject.SetActive(false);
                        data.OnClickCallback = (arg0) =>
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_Boss_open_con", cfg.lv));
                        };
                    }
                    else 
                    {
                        data.OnClickCallback = (arg0) =>
                        {
                            Close();
                            callBack(cfg.keyName);
                        };
                    }                   
                }
                else
                {
                    // Any other key closes the panel and reports its keyName on click, with no
                    // level check.
                    data.OnClickCallback = (arg0) =>
                    {
                        Close();
                        callBack(cfg.keyName);
                    };
                }
                mCacheDic.Add(cfg, icon);
            }
        }
        grid.repositionNow = true;
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Returns false only for armyBoss with no boss ids loaded; every other key, including unknown
    /// ones, is visible.
    /// </summary>
    public bool CheckVisible(SociatyActivityConfig cfg)
    {
        bool isShow = true;
        switch (cfg.keyName)
        {
            case "shaka":
                break;
            case "armyBoss":
                if (ArmyBossModel.inst.bossIdDic == null || ArmyBossModel.inst.bossIdDic.Count == 0)
                    isShow = false;
                break;
        }
        return isShow;
    }

    public void SetLabelContent(SociatyActivityConfig cfg, GameObject go)
    {
        // Each call resets the desc and cd texts, then fills them by keyName; for unknown keys
        // both stay empty.
        FUILabel value = go.transform.Find("challengeTimes/value").GetComponent<FUILabel>();
        FUIButton func_Img = find<FUIButton>(go.transform, "icon");

        FUILabel des = go.transform.Find("desc").GetComponent<FUILabel>();
        des.setText(string.Empty);
        FUILabel cd_desc = go.transform.Find("cd/Desc").GetComponent<FUILabel>();
        cd_desc.setText(string.Empty);
        switch (cfg.keyName)
        {
            case "shaka":
                // Remaining joins are MaxJoinTimes - HadJoinedTimes, e.g. 3 - 1 shows 2; at 0 or
                // below the counter is hidden and a used-up text is shown.
                if (SociatySystemModel.s_instance.HadJoinedTimes - SociatySystemModel.s_instance.MaxJoinTimes < 0)
                {
                    value.transform.parent.gameObject.SetActive(true);
                    value.setText((SociatySystemModel.s_instance.MaxJoinTimes - SociatySystemModel.s_instance.HadJoinedTimes).ToString());
                }
                else
                {
                    value.transform.parent.gameObject.SetActive(false);
                    des.setText(Lang.get("ShakaJoindTimes_notEnough"));
                }
                cd_desc.transform.parent.gameObject.SetActive(false);
                break;
            case "armyBoss":
                // A locked boss row gets nothing here; InitItems sets it up.
                if (cfg.lv <= SociatySystemModel.s_instance.SociatyLv)
                {
                    value.setText(ArmyBossModel.inst.remainCount.ToString());
                    // Each call restarts this row's countdown coroutine, so only one loop
                    // writes to the label.
                    Coroutine running;
                    if (mBossCountDowns.TryGetValue(cd_desc, out running) && running != null)
                        StopCoroutine(running);
                    mBossCountDowns[cd_desc] = StartCoroutine(SetArmyBossCountDown(cd_desc,func_Img));
                }
                break;
            case "armyTrial":
                FunOpenData tianTi = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ArmeTrial);
                // A player below the feature's user level gets the whole row hidden; the row stays
                // in mCacheDic, so each refresh repeats this check.
                if (tianTi.FunOpenConfig.userLv > UserInfoModel.inst.Lv)
                {
                    go.SetActive(false);
                }
                else if (cfg.lv > SociatySystemModel.s_instance.SociatyLv && tianTi.FunOpenConfig.serverDay > STime.NowDay)
                {
                    // Locked only while both the society level and the server day are short; the
                    // description shows the required day and level.
                    func_Img.SetButtonState(UIButtonColor.State.Disabled);
                    des.gameObject.SetActive(true);
                    des.setText(Lang.get("ArmyTrial_LevelTrial_Tips12", tianTi.FunOpenConfig.serverDay, cfg.lv));
                    value.transform.parent.gameObject.SetActive(false);
                    cd_desc.text = Lang.get("ArmyTrial_LevelTrial_Tips2");
                    Transform t = cd_desc.transform.parent;
                    // The first time this branch runs for a row, the countdown block moves 20
                    // units down.
                    if (mShiftedCd.Add(t))
                        t.localPosition = new Vector2(t.localPosition.x, t.localPosition.y - 20);
                }
                else
                {
                    func_Img.SetButtonState(UIButtonColor.State.Normal);
                    des.gameObject.SetActive(true);
                    // Both remaining counts are maximum minus used, one for level trials and one
                    // for boss summons.
                    int time = ArmyTrialModel.Inst.LevelTrialMaxCount - ArmyTrialModel.Inst.LevelTrialCount;
                    int boss = ArmySummonBossModel.Instance.MaxSummonCount - ArmySummonBossModel.Instance.UsedSummonCount;
                    des.setText(Lang.get("ArmyTrial_LevelTrial_Tips28", time, boss));
                    value.transform.parent.gameObject.SetActive(false);
                }
                break;
            case "armyFeast":
                if (cfg.lv > SociatySystemModel.s_instance.SociatyLv)
                {
                    func_Img.SetButtonState(UIButtonColor.State.Disabled);
                    des.gameObject.SetActive(true);
                    des.setText(Lang.get("Army_Boss_open_con", cfg.lv));
                    value.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    func_Img.SetButtonState(UIButtonColor.State.Normal);
                    des.gameObject.SetActive(true);
                    int count = ArmyFeastModel.inst.MaxJoinCount - ArmyFeastModel.inst.JoinCount;
                    // Lucky rolls add the bag counts of the first two feast items, with a missing
                    // item counting as 0, e.g. 2 and none gives 2; FeastDataCfg must hold at least
                    // two entries.
                    ItemData item1 = BagModel.inst.GetItemBySid(ArmyFeastModel.inst.FeastDataCfg[0].rollId);
                    int cnt = item1 == null ? 0 : item1.count;
                    ItemData item2 = BagModel.inst.GetItemBySid(ArmyFeastModel.inst.FeastDataCfg[1].rollId);
                    int cnt1 = item2 == null ? 0 : item2.count;
                    int luckyRoll = cnt + cnt1;
                    des.setText(Lang.get("ArmyFeast_Tips33", count, luckyRoll));
                    value.transform.parent.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// This runs until the object is destroyed or SetLabelContent restarts it, updating once per
    /// second. The end time is read again on each tick, so server updates are picked up.
    /// </summary>
    IEnumerator SetArmyBossCountDown(FUILabel des, FUIButton card)
    {
        DateTime endTime;
        DateTime nowTime;
        while (true)
        {
            endTime = STime.ConvertLongDateTime(ArmyBossModel.inst.endTime);
            nowTime = STime.getNowDateTime(0);
            if (endTime > nowTime)
            {
                // The handler is only set when none is present, so ticks do not replace it every
                // second.
                if (card.OnClickCallback == null)
                {
                    card.OnClickCallback = (arg0) =>
                    {
                        Close();
                        mCallBack("armyBoss");
                    };
                }
                des.setText(Lang.get("Event_end_time") + (STime.TimeFormatConversion(endTime)));
            }
            else
            {
                // Past the end time, clicks do nothing until a later tick reads a newer end time.
                card.OnClickCallback = null;
                des.setText(Lang.get("ArmyBoss_activityEnd"));
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Shows the red point when something is still available and hides it otherwise; names not
    /// handled here leave the point as it was.
    /// </summary>
    public void CheckRedPoint(string neme,UISprite point)
    {
        switch (neme)
        {
            case "shaka":
                // E.g. 1 of 3 joins used shows the point, 3 of 3 hides it.
                if (SociatySystemModel.s_instance.HadJoinedTimes < SociatySystemModel.s_instance.MaxJoinTimes)
                {
                    point.gameObject.SetActive(true);
                }
                else
                {
                    point.gameObject.SetActive(false);
                }
                break;
            case "armyBoss":
                if (ArmyBossModel.inst.GetIconShowTips() > 0)
                {
                    point.gameObject.SetActive(true);
                }
                else
                {
                    point.gameObject.SetActive(false);
                }
                break;
            case "armyTrial":
                if (ArmyTrialModel.Inst.GetIconShowTips() > 0)
                {
                    point.gameObject.SetActive(true);
                }
                else
                {
                    point.gameObject.SetActive(false);
                }
                break;
            case "armyFeast":
                if (ArmyFeastModel.inst.GetIconShowTips() > 0)
                {
                    point.gameObject.SetActive(true);
                }
                else
                {
                    point.gameObject.SetActive(false);
                }
                break;
        }
    }
}
