/*
 * Draws one talent point slot in a tier and keeps it in step with upgrades, downgrades and
 * selection. UpdatePointItem binds the point and tier data, asks the model whether the point is
 * open, caches the next level's config, sets the lock and level hints, and loads textures by the
 * tier's style. A click opens the parent view's detail widget and broadcasts UpdateState, so every
 * slot sets its highlight from whether the broadcast point equals its own. On a level-up or
 * downgrade event, the changed slot redraws, and when its point becomes maxed it broadcasts
 * SelectOnClick for another point; the slot whose sid matches then opens itself. Subscriptions
 * made in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class TalentPointItemWidget : BaseViewWidgets
{
    /// <summary>
    /// Private keys for GlobalEvent; only instances of this class register for them, so the
    /// broadcasts stay among the point slots.
    /// </summary>
    enum StateType
    {
        UpdateState,
        SelectOnClick,
    }

    #region 成员变量
    private Transform mTrans;
    private Transform mEffect;
    private GameObject mLock;
    private GameObject mSelect;
    private FUILabel mLv;
    private FUILabel mOpenLv;
    private UISprite mIcon;
    private FUIButton mBtn;
    private FUITexture mSelectTex;
    private FUITexture mBgTexture;
    /// <summary>
    /// Cached result of CheckTalentPointOpen; it chooses between the grey locked look and the level
    /// hints, and SelectPoint only highlights when it is true.
    /// </summary>
    private bool mOpen=false;
    /// <summary>
    /// Config of the next level, or null once the point is maxed; SetPointHintShow reads needLv
    /// only on the non-max path.
    /// </summary>
    private RoleTalentPointConfig mConfig;
    private TalentPointData mPointData;
    private TalentTierData mTierData;
    private RoleTalentView mParentView;
    private RoleTalentModel mModel;
    #endregion  
    #region 初始化
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mBtn = mTrans.GetComponent<FUIButton>();
        mBgTexture = mTrans.GetComponent<FUITexture>();
        mLv = mTrans.Find("Lv").GetComponent<FUILabel>();
        mIcon = mTrans.Find("Icon").GetComponent<UISprite>();
        mOpenLv = mTrans.Find("OpenLv").GetComponent<FUILabel>();
        mSelectTex = mTrans.Find("Select").GetComponent<FUITexture>();
        mLock = mTrans.Find("Lock").gameObject;
        mSelect = mTrans.Find("Select").gameObject;
        mEffect = mTrans.Find("Effect");
        mModel = RoleTalentModel.inst;
        mBtn.OnClickCallback = OpenPointShowWidgets;
    }

    protected override void Start()
    {
        base.Start();
        GlobalEvent.add(StateType.UpdateState, SelectStateUpdate, false);
        GlobalEvent.add(StateType.SelectOnClick, OpenPointShowEvent, false);
        GlobalEvent.add(eEventName.TalentPointLevelUpSuccess, PointLevelUpRefresh, false);
        GlobalEvent.add(eEventName.TalentPointDowngradeSuccess, PointLevelDownRefresh, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(StateType.UpdateState, SelectStateUpdate);
        GlobalEvent.remove(StateType.SelectOnClick, OpenPointShowEvent);
        GlobalEvent.remove(eEventName.TalentPointLevelUpSuccess, PointLevelUpRefresh);
        GlobalEvent.remove(eEventName.TalentPointDowngradeSuccess, PointLevelDownRefresh);
    }

    /// <summary>
    /// The order matters: the labels are hidden first, and mOpen and mConfig are both filled before
    /// SetPointHintShow reads them. The textures come from the tier's style, so style 2 loads
    /// "RoleTalent/bg_2" and "RoleTalent/select_2".
    /// </summary>
    public void UpdatePointItem(TalentPointData data, TalentTierData tData)
    {
        mTierData = tData;
        mPointData = data;
        CloseAllHint();
        CheckOpenPointOpen();
        GetTalentPointConfig();
        SetPointHintShow();
        mBgTexture.load(string.Format("RoleTalent/bg_{0}", mTierData.baseConfig.style), null, true);
        mSelectTex.load(string.Format("RoleTalent/select_{0}", mTierData.baseConfig.style), null, true);
    }

    private void CloseAllHint()
    {
        mLock.SetActive(false);
        mLv.gameObject.SetActive(false);
        mOpenLv.gameObject.SetActive(false);
    }

    private void GetTalentPointConfig()
    {
        // For example, at lv 3 and not maxed, this reads the level 4 config, which holds the role
        // level needed for the next upgrade.
        if (!mPointData.isMax)
        {
            int lv = mPointData.lv;
            mConfig = mPointData.GetPointConfig(lv + 1);
        }
        else
        {
            mConfig = null;
        }
    }

    private void CheckOpenPointOpen()
    {
        mOpen = mModel.CheckTalentPointOpen(mModel.currentRole.Sid, mPointData,mTierData);
    }

    /// <summary>
    /// There are three outcomes. A maxed point shows the max text. An open point shows "lv/MaxLv"
    /// if the role level meets the next config's needLv, and otherwise shows the required level. A
    /// closed point is greyed and shows the lock.
    /// </summary>
    private void SetPointHintShow()
    {
        if (mPointData.isMax)
        {
            SetGrey(false);
            SetText(mOpenLv, Lang.get("hasMaxLv"));
        }
        else
        {
            if (mOpen)
            {
                SetGrey(false);
                mLock.SetActive(false);

                if (mModel.currentRole.Lv>=mConfig.needLv)
                SetText(mLv, Lang.get("Talent_Hint_7", mPointData.lv.ToString(), mPointData.MaxLv.ToString()));
                else SetText(mOpenLv, Lang.get("Talent_Hint_8", mConfig.needLv.ToString()));
            }
            else
            {
                SetGrey(true);
                mLock.SetActive(true);
            }
        }
    }

    private void SetGrey(bool grey)
    {
        if (grey)
        {
            // The grey branch skips re-disabling when the background texture is already black. The
            // ungrey branch always restores the white icon and the normal button.
            if (mBgTexture.color != Color.black)
            {
                mBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                mIcon.color = Color.black;
            }
        }
        else
        {
            mIcon.color = Color.white;
            mBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }
    }

    private void SetText(FUILabel lab, string str)
    {
        // The label is activated here because CloseAllHint hid every hint before each redraw.
        lab.text = str;
        lab.gameObject.SetActive(true);
    }
    #endregion

    #region 事件
    /// <summary>
    /// Handles the SelectOnClick broadcast. Only the slot whose point sid matches reacts, and it
    /// goes through the same path as a real click.
    /// </summary>
    private void OpenPointShowEvent(params object[] args)
    {
        if (args[0] is TalentPointData)
        {
            TalentPointData temp = (TalentPointData)args[0];
            if (temp.sid.Equals(mPointData.sid))
            {
                OpenPointShowWidgets(null);
            }
        }
    }

    private void OpenPointShowWidgets(GameObject go)
    {
        // The detail widget opens first, then UpdateState moves the highlight on all slots, this
        // one included.
        OpenTalentPointWidget(mPointData);
        GlobalEvent.dispatch(StateType.UpdateState, mPointData);
    }

    private void OpenTalentPointWidget(TalentPointData data)
    {
        // The parent view is looked up once and then reused.
        if (mParentView == null) mParentView = BaseView.getView<RoleTalentView>();
        mParentView.OpenTalentPointWidget(mTierData,data);
    }

    /// <summary>
    /// Showing only happens when the point is open and also opens the detail widget; hiding always
    /// clears the highlight.
    /// </summary>
    public void SelectPoint(bool show)
    {
        if (show)
        {
            if (mOpen)
            {
                mSelect.SetActive(true);

                OpenTalentPointWidget(mPointData);
            }
        }
        else
        {
            mSelect.SetActive(false);
        }
    }

    private void PlayEffect()
    {
        // Stopping coroutines cancels a pending CloseEffect, so a second upgrade restarts the
        // one-second timer. Deactivating the effect first makes the activation below start it
        // again.
        StopAllCoroutines();
        if (mEffect.gameObject.activeSelf)mEffect.gameObject.SetActive(false);
        mEffect.gameObject.SetActive(true);

        StartCoroutine(CloseEffect(1.0f));
    }

    IEnumerator CloseEffect(float time)
    {
        yield return new WaitForSeconds(time);
        mEffect.gameObject.SetActive(false);
    }
    #endregion

    #region 高亮状态监听
    private void SelectStateUpdate(params object[] args)
    {
        // This compares the whole data object with Equals, while the other handlers compare sid.
        if (args == null || args.Length <= 0) return;
        if (!(args[0] is TalentPointData)) return;
        TalentPointData data = args[0] as TalentPointData;
        if (data.Equals(mPointData)) mSelect.SetActive(true);
        else mSelect.SetActive(false);
    }
    #endregion

    #region 升级回调监听
    private void PointLevelUpRefresh(params object[] msg)
    {
        if (msg == null || msg.Length <= 0) return;
        if (!(msg[0] is TalentPointData)) return;
        TalentPointData data = msg[0] as TalentPointData;
        // Every slot refreshes its next-level config on any level-up, before the sid check.
        GetTalentPointConfig();
        if (data.sid.Equals(mPointData.sid))
        {
            PlayEffect();
            CloseAllHint();
            SetPointHintShow();
            OpenNewPointClick();
        }
        else if (data.index == mPointData.index - 1 && data.isMax)
        {
            // The point before this one, by index, has just reached max, which can open this
            // point, so the open state is checked again before redrawing.
            CheckOpenPointOpen();
            CloseAllHint();
            SetPointHintShow();
        }
    }

    /// <summary>
    /// Unlike level-up, every slot re-checks its open state here, and no effect plays.
    /// </summary>
    private void PointLevelDownRefresh(params object[] msg)
    {
        if (msg == null || msg.Length <= 0) return;
        if (!(msg[0] is TalentPointData)) return;
        TalentPointData data = msg[0] as TalentPointData;
        GetTalentPointConfig();
        CheckOpenPointOpen();
        if (data.sid.Equals(mPointData.sid))
        {
            CloseAllHint();
            SetPointHintShow();
            OpenNewPointClick();
        }
        else if (data.index == mPointData.index - 1 && data.isMax)
        {
            CloseAllHint();
            SetPointHintShow();
        }
    }

    /// <summary>
    /// Runs only after this point is maxed. If the list entry at position mPointData.index exists
    /// and is not maxed, that entry is broadcast; otherwise the first entry is. For example, index
    /// 1 in a list of 3 checks entry 1.
    /// </summary>
    private void OpenNewPointClick()
    {
        if (mPointData.isMax)
        {
            if (mPointData.index < mTierData.talentPointList.Count&& !mTierData.talentPointList[mPointData.index].isMax)
                GlobalEvent.dispatch(StateType.SelectOnClick, mTierData.talentPointList[mPointData.index]); 
            else GlobalEvent.dispatch(StateType.SelectOnClick, mTierData.talentPointList[0]);
        }
    }
    #endregion
}
