/*
 * Edits a guild's recruitment settings (the auto-auditing switch, the minimum level an applicant
 * needs and the recruitment text) and sends a separate world-recruit broadcast that has a
 * cooldown. Awake finds the widgets, and Start wires the click handlers and then runs Init, which
 * copies the current values from SociatySystemModel into m_switchValue, m_lv and the input. The
 * switch and level buttons change only these local fields. Nothing reaches the model until
 * OnChangeBtnClick dispatches the change event and its callback receives "ok". The world-recruit
 * label counts down once a second through InvokeRepeating of CDTimeTick until the cooldown end
 * time stored in the model has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SociatyRecruitInfo : BaseViewWidgets
{
    Transform mTransform;
    FUIButton m_switchBtn;
    UISprite m_switchSpr;
    FUIButton m_addBtn;
    FUIButton m_reduceBtn;
    FUILabel m_needLevel;
    UIInput m_inputAdvertisement;
    FUILabel m_inputCount;
    FUIButton m_changeBtn;
    FUIButton m_closeBtn;
    UISprite m_autoSpr;
    GameObject m_autoTips;
    FUIButton mWorldRecruitBtn;
    FUILabel mWorldRecruitLabel;
    const string m_switchSprOpenName = "fun_open";
    const string m_switchSprCloseName = "fun_close";
    /// <summary>
    /// Local switch state. When saved, true becomes state 2 and false becomes state 0, matching how
    /// Init reads the model.
    /// </summary>
    bool m_switchValue = false;
    /// <summary>
    /// Number of SociatyGradeConfig entries, used as the upper bound for m_lv.
    /// </summary>
    int m_maxLv;
    /// <summary>
    /// Filled in Init in the order the config dictionary enumerates. It is indexed as m_lv - 1, so
    /// m_lv is 1-based.
    /// </summary>
    List<SociatyGradeConfig> m_lvList;
    /// <summary>
    /// Stays 0 until the model has a limit level or add is pressed. After that, add and reduce keep
    /// it within 1..m_maxLv.
    /// </summary>
    int m_lv = 0;
    
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_switchBtn = mTransform.Find("Content/auditing/autoAuditing/switchBtn").GetComponent<FUIButton>();
        m_switchSpr = m_switchBtn.GetComponent<UISprite>();
        m_addBtn = mTransform.Find("Content/auditing/needLevel/add").GetComponent<FUIButton>();
        m_reduceBtn = mTransform.Find("Content/auditing/needLevel/release").GetComponent<FUIButton>();
        m_needLevel = mTransform.Find("Content/auditing/needLevel/level").GetComponent<FUILabel>();
        m_inputAdvertisement = mTransform.Find("Content/Recruit/input").GetComponent<UIInput>();
        m_inputCount = mTransform.Find("Content/Recruit/inputCount/count").GetComponent<FUILabel>();
        m_changeBtn = mTransform.Find("Content/changeBtn").GetComponent<FUIButton>();
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        m_autoTips = mTransform.Find("Content/auditing/tips").gameObject;
        m_autoSpr = mTransform.Find("Content/auditing/autoAuditing/switchBtn").GetComponent<UISprite>();
        mWorldRecruitBtn = mTransform.Find("Content/worldRecruit").GetComponent<FUIButton>();
        mWorldRecruitLabel = mTransform.Find("Content/worldRecruit/label").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        m_closeBtn.OnClickCallback = go => { OnClose(); };
        m_switchBtn.OnClickCallback = OnSwitchBtnClick;
        m_addBtn.OnClickCallback = OnAddBtnClick;
        m_reduceBtn.OnClickCallback = OnReduceBtnClick;
        m_changeBtn.OnClickCallback = OnChangeBtnClick;
        mWorldRecruitBtn.OnClickCallback = OnWorldRecruitClick;
        // Lets the input's label interpret NGUI markup in its text.
        m_inputAdvertisement.label.supportEncoding = true;
        Init();
        // Registered after Init and removed in OnDestroy, so the filter runs on every edit of the
        // advertisement field while the panel exists.
        EventDelegate.Add(m_inputAdvertisement.onChange, OnInputChange);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDelegate.Remove(m_inputAdvertisement.onChange, OnInputChange);
    }

    void OnInputChange()
    {
        // UIInput.current is the input firing the event. Masked words are replaced with an empty
        // string, so they disappear as the player types.
        UIInput.current.value = GameUtils.ReplaceMaskWord(UIInput.current.value, "");
    }

    void CDTimeTick()
    {
        long nowTime = STime.getNowUnixTime();
        // Both values are Unix seconds. For example, a cooldown end of 1000 and a current time of
        // 940 leave 60 seconds to format as "m:s".
        long leftTime = SociatySystemModel.s_instance.mWorldRecruitCDTime - nowTime;

        mWorldRecruitLabel.text = Utils.SecondFormat(leftTime, "m:s");
        // At zero or below, the label reverts to its normal text and the repeating tick is
        // stopped.
        if (leftTime <= 0)
        {
            mWorldRecruitLabel.text = Lang.get("Army_worldRecruitLabel");

            if (this.IsInvoking("CDTimeTick"))
            {
                this.CancelInvoke("CDTimeTick");
            }
        }
    }

    void initLabel()
    {
        long nowTime = STime.getNowUnixTime();
        // The countdown starts only while the cooldown is still in the future. Cancelling first
        // keeps a second call, such as the one from the world-recruit callback, from stacking two
        // repeating ticks.
        if (SociatySystemModel.s_instance.mWorldRecruitCDTime > nowTime)
        {
            if (this.IsInvoking("CDTimeTick"))
            {
                this.CancelInvoke("CDTimeTick");
            }
            // The first tick runs immediately (delay 0), then every second.
            this.InvokeRepeating("CDTimeTick", 0, 1);
        }
        else
        {
            mWorldRecruitLabel.text = Lang.get("Army_worldRecruitLabel");
        }
    }

    void Init()
    {
        initLabel();
        // The list is created lazily inside the loop, so it stays null when the config has no
        // entries.
        m_maxLv = GameConfig.getCount<SociatyGradeConfig>();
        var Dic = GameConfig.getConfig("SociatyGradeConfig");
        foreach (var pair in Dic)
        {
            if (null == m_lvList)
                m_lvList = new List<SociatyGradeConfig>();
            m_lvList.Add(pair.Value as SociatyGradeConfig);
        }
        m_switchValue = false;
        if (SociatySystemModel.s_instance.m_sociatyLimitLevel > 0)
        {
            // The model's limit level is a 1-based index into the list. A limit of 3 shows
            // m_lvList[2].lv, the config's level value rather than the index.
            m_needLevel.text = m_lvList[SociatySystemModel.s_instance.m_sociatyLimitLevel - 1].lv.ToString();
            m_lv = SociatySystemModel.s_instance.m_sociatyLimitLevel;
        }
        // The placeholder shows the current recruitment text followed by a localized suffix.
        m_inputAdvertisement.defaultText = SociatySystemModel.s_instance.m_sociatyRecruitment + Lang.get("ScriptLang_471");
        // Any state other than 0 or 2 keeps m_switchValue false and leaves the sprites as the
        // prefab set them.
        if (SociatySystemModel.s_instance.m_sociatyState == 0)
        {
            m_switchValue = false;
            m_autoSpr.spriteName = m_switchSprCloseName;
            m_switchBtn.normalSprite = m_switchSprCloseName;
            m_autoTips.SetActive(false);
        }
        else if (SociatySystemModel.s_instance.m_sociatyState == 2)
        {
            m_switchValue = true;
            m_autoSpr.spriteName = m_switchSprOpenName;
            m_switchBtn.normalSprite = m_switchSprOpenName;
            m_autoTips.SetActive(true);
        }
    }

    protected override void Update()
    {
        base.Update();
        // The remaining count of 25 characters is recomputed every frame. With 7 characters typed
        // it shows "18/25".
        m_inputCount.text = (25 - m_inputAdvertisement.value.Length) + "/25";
    }
    // UI事件
    void OnSwitchBtnClick(GameObject go)
    {
        // Setting normalSprite as well as spriteName keeps the switch image after the button
        // leaves its hover or pressed state.
        m_switchValue = !m_switchValue;
        m_autoSpr.spriteName = m_switchValue ? m_switchSprOpenName : m_switchSprCloseName;
        m_switchBtn.normalSprite = m_switchValue ? m_switchSprOpenName : m_switchSprCloseName;
        m_autoTips.SetActive(m_switchValue);

    }

    void OnAddBtnClick(GameObject go)
    {
        // From the initial 0, the first press gives 1.
        if (m_maxLv > m_lv)
        {
            m_lv++;
            m_needLevel.text = m_lvList[m_lv - 1].lv.ToString();
        }
    }

    void OnReduceBtnClick(GameObject go)
    {
        // Stops at 1, so once a level is chosen it cannot return to 0.
        if (m_lv > 1)
        {
            m_lv--;
            m_needLevel.text = m_lvList[m_lv - 1].lv.ToString();
        }
    }

    void OnChangeBtnClick(GameObject go)
    {
        int _type = m_switchValue ? 2 : 0;
        string _sociatyRecruitment = m_inputAdvertisement.value;
        // An empty input means the current text from the model is sent again unchanged.
        if (_sociatyRecruitment.Equals(""))
        {
            _sociatyRecruitment = SociatySystemModel.s_instance.m_sociatyRecruitment;
        }
        // A local deny-word check runs before anything is sent. On a hit it shows a tip and keeps
        // the panel open.
        if (GameUtils.HasDenyWord(_sociatyRecruitment))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_484"));
            return;
        }
        // "ok" copies the state, level and text into the model and then closes. "operate_err"
        // shows an error and closes. "have_mask_word" returns before OnClose, so the player can
        // edit the text. Any other result just closes.
        CallBack<string> changeCallBack = delegate (string args)
        {
            string argStr = args;
            switch (argStr)
            {
                case "ok":
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_485"));
                    SociatySystemModel.s_instance.m_sociatyState = _type;
                    SociatySystemModel.s_instance.m_sociatyLimitLevel = m_lv;
                    // The model is given the same text that was sent to the server.
                    SociatySystemModel.s_instance.m_sociatyRecruitment = _sociatyRecruitment;
                    break;
                case "operate_err":
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_486"));
                    break;
                case "have_mask_word":
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_484"));
                    return;
            }
            OnClose();
        };
        // The request carries the guild ID, the 0/2 state, the level index and the text, along
        // with the callback.
        GlobalEvent.dispatch(eEventName.SociatySystemChangeRecruitInfo, SociatySystemModel.s_instance.m_sociatyID, _type, m_lv, _sociatyRecruitment, changeCallBack);

    }

    void OnWorldRecruitClick(GameObject go)
    {
        long nowTime = STime.getNowUnixTime();
        // The broadcast is refused, each time with its own tip, when the cooldown is running, when
        // the member list is full, or when pending applications have reached the configured
        // maximum.
        if (SociatySystemModel.s_instance.mWorldRecruitCDTime > nowTime)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_worldRecruitTip1"));
            return;
        }
        if (SociatySystemModel.s_instance.m_MemberList.Count >= SociatySystemModel.s_instance.MemberCountMax)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_worldRecruitTip2"));
            return;
        }
        SociatyBaseConfig _item = GameConfig.get<SociatyBaseConfig>("1");
        // If config row "1" is missing, the application-count check is skipped.
        if (_item != null)
        {
            if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Count >= _item.applyMaxCount)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_worldRecruitTip3"));
                return;
            }
        }
        CallBack worldRecruitCallBack = delegate ()
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_worldRecruitTip4"));
            // Restarts the label from whatever cooldown end time the model holds at this point.
            initLabel();
        };
        GameNetBase.getNet<SociatySystemNet>().OnWorldRecruit(worldRecruitCallBack);
    }
}
