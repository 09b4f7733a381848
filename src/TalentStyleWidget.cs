/*
 * Draws one talent tier's frame. The ShowRoot child that matches the tier's point count is shown
 * with its style texture, point widgets and the tier skill icon, and every other frame is hidden.
 * The skill icon carries a lock, red point, light effect and activation effect. Their nodes are
 * cached when the icon is drawn and updated again when the level-up or downgrade events fire.
 * Clicking a skill that is not active opens the activation widget through RoleTalentView. Pressing
 * an active skill shows its description as a tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 职业天赋框架显示
/// </summary>
public class TalentStyleWidget : BaseViewWidgets
{
    #region 成员变量
    /// <summary>
    ///  UI表现层根节点
    /// </summary>
    Transform mTrans;
    Transform mPointPre;
    Transform mSkillPre;
    Transform mEffect;
    Transform mLightEffect;
    Transform mShowRoot;
    GameObject mTipsObj;
    /// <summary>
    /// 小红点
    /// </summary>
    GameObject mSkillRedPoint;
    /// <summary>
    /// 尚未激活遮罩
    /// </summary>
    GameObject mSkillLock;
    FUILabel mTips;
    /// <summary>
    /// 职业背景图
    /// </summary>
    FUITexture mBgTex;
    /// <summary>
    /// 天赋技能背景图
    /// </summary>
    FUITexture mBgSkillTex;
    /// <summary>
    /// 微缩图
    /// </summary>
    FUITexture mMicrocosmTex;
    /// <summary>
    /// 当前显示页
    /// </summary>
    Transform mCurrent;

    RoleTalentModel mModel;
    TalentTierData mTierData;
    /// <summary>
    /// 天赋界面
    /// </summary>
    RoleTalentView mParentView;

    #endregion
    #region 操作函数

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Awake()
    {
        // Nodes are found by fixed paths under Content. skillPrefab and pointPrefab are templates
        // cloned into each frame.
        base.Awake();
        mTrans = transform;
        Transform content = mTrans.Find("Content");
        mShowRoot = content.Find("ShowRoot");
        mSkillPre = content.Find("skillPrefab");
        mPointPre = content.Find("pointPrefab");
        mTipsObj = content.Find("Tips").gameObject;
        mTips = mTipsObj.transform.GetChild(0).GetComponent<FUILabel>();
        mMicrocosmTex = content.Find("MicrocosmRoot/Texture").GetComponent<FUITexture>();
        mModel = RoleTalentModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        // Both listeners are removed again in OnDestroy.
        GlobalEvent.add(eEventName.TalentPointLevelUpSuccess, PointLevelUpRefresh);
        GlobalEvent.add(eEventName.TalentPointDowngradeSuccess, onDowngradeSuccess);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.TalentPointLevelUpSuccess, PointLevelUpRefresh);
        GlobalEvent.remove(eEventName.TalentPointDowngradeSuccess, onDowngradeSuccess);
    }

    /// <summary>
    /// 更新显示
    /// </summary>
    /// <param name="data"></param>
    public void UpdateStyle(TalentTierData data)
    {
        mTierData = data;
        FrameStyleController();

        // The microcosm texture follows the model's current role, not the tier data.
        mMicrocosmTex.load(GameUtils.GetRoleMicrocosmIcon(mModel.currentRole.Sid));
    }

    /// <summary>
    /// 显示状态控制
    /// </summary>
    void FrameStyleController()
    {
        Transform tempTra;
        // bgd
        int index = mTierData.baseConfig.talentPoints.Length - 2;
        // Frames are indexed by point count minus 2, so 3 talent points show child 1 and 2 points
        // show child 0. When the index matches no child, every frame stays hidden.
        for (int i = 0; i < mShowRoot.childCount; i++)
        {
            tempTra = mShowRoot.GetChild(i);
            if (i == index)
            {
                mCurrent = tempTra;
                tempTra.gameObject.SetActive(true);
                tempTra.GetComponent<FUITexture>().load("RoleTalent/frame_" + mTierData.baseConfig.style);

                // 技能和技能图标显示
                UpdatePointSkillShow(tempTra.Find("skill"), mTierData);
                // 专精显示
                Transform temp;
                // The first childCount-1 children each hold one point widget, paired in order with
                // talentPointList. A widget is cloned from pointPrefab the first time and reused
                // after that.
                TalentPointItemWidget[] items = new TalentPointItemWidget[tempTra.childCount - 1];
                for (int j = 0; j < tempTra.childCount - 1; j++)
                {
                    temp = tempTra.GetChild(j);
                    if (temp.childCount == 0)
                    {
                        items[j] = GetWidgets<TalentPointItemWidget>(mPointPre, temp);
                    }
                    else
                    {
                        items[j] = temp.GetChild(0).GetComponent<TalentPointItemWidget>();
                    }
                    items[j].gameObject.SetActive(true);
                    items[j].UpdatePointItem(mTierData.talentPointList[j], mTierData);
                }
                InitSelectPointItem(items);
            }
            else
            {
                tempTra.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 打开界面时默认选中的天赋分支
    /// </summary>
    /// <param name="temps"></param>
    void InitSelectPointItem(TalentPointItemWidget[] temps)
    {
        // All points are deselected first. If the tier is open, a fully maxed tier selects the
        // first point; otherwise the first point that is not max is selected. A tier that is not
        // open leaves none selected.
        string sid = mModel.currentRole.Sid;
        for (int i = 0; i < temps.Length; i++)
        {
            temps[i].SelectPoint(false);
        }

        if (mModel.CheckTalentTierOpen(sid, mTierData))
        {
            if (mTierData.IsMax())
            {
                temps[0].SelectPoint(true);
            }
            else
            {
                for (int i = 0; i < temps.Length; i++)
                {
                    if (!mTierData.talentPointList[i].isMax)
                    {
                        temps[i].SelectPoint(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 技能显示
    /// </summary>
    /// <param name="skillParent"></param>
    /// <param name="data"></param>
    void UpdatePointSkillShow(Transform skillParent, TalentTierData data)
    {
        GameObject obj;
        // The skill icon is cloned from mSkillPre once and reused after that. Its Effect,
        // lightEffect, lock and red nodes are cached in fields, so SetSkillLockState, PlayEffect
        // and onDowngradeSuccess act on the current frame's icon.
        if (skillParent.childCount == 0)
        {
            obj = NGUITools.AddChild(skillParent.gameObject, mSkillPre.gameObject);
            obj.gameObject.SetActive(true);
        }
        else
        {
            obj = skillParent.GetChild(0).gameObject;
        }
        mEffect = obj.transform.Find("Effect");
        mLightEffect = obj.transform.Find("lightEffect");
        mSkillLock = obj.transform.Find("lock").gameObject;
        mSkillRedPoint = obj.transform.Find("red").gameObject;
        mSkillLock.transform.localRotation = Quaternion.Euler(0, 0, 0);
        SetSkillLockState();
        obj.GetComponent<FUITexture>().load(data.skillConfig.icon);
        FUIButton btn = obj.GetComponent<FUIButton>();
        btn.OnClickCallback = SkillOnClickEvent;
        btn.onPressCallBack = PassOnClickEvent;

        skillParent.GetComponent<FUITexture>().load("RoleTalent/skill_" + data.baseConfig.style);
    }

    void PointLevelUpRefresh(params object[] msg)
    {
        // Only the tier whose newSkillId matches the event argument plays the activation effect
        // and turns off its light. Every tier refreshes its lock state.
        if (msg != null && msg.Length != 0 && msg[0] is string)
        {
            string skillId = msg[0] as string;
            if (skillId.Equals(mTierData.baseConfig.newSkillId))
            {
                PlayEffect();
                LightEffectActive(false);
            }
        }
        SetSkillLockState();
    }

    /// <summary>
    /// 显示技能解锁状态
    /// </summary>
    void SetSkillLockState()
    {
        // show is true only when CheckTalentSkillOpen returns true, which makes open false. The
        // skill must also not be active yet, and the upgrade check without the universal stone
        // must include Normal. The red point, light effect and lock rotation tween all follow
        // show. The lock is hidden once the skill is active, and a stopped tween snaps back to
        // zero rotation.
        bool open =  !mModel.CheckTalentSkillOpen(mTierData);
        if (mSkillLock != null) mSkillLock.SetActive(!mTierData.isActivieSkill);
        bool show=false;
        if (!open && !mTierData.isActivieSkill)
        {
            List<TalentTierState> stateList = mModel.CheckTalentSkillUpgrade(mTierData, false);
            if (stateList.Contains(TalentTierState.Normal))
                show = true;
        }

        if (mSkillRedPoint != null) mSkillRedPoint.SetActive(show);
        LightEffectActive(show);
        mSkillLock.GetComponent<TweenRotation>().enabled = show;
        if (!show) mSkillLock.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    void LightEffectActive(bool active)
    {
        if (mLightEffect != null) mLightEffect.gameObject.SetActive(active);
    }

    /// <summary>
    /// 激活天赋特效表现
    /// </summary>
    void PlayEffect()
    {
        if (mEffect != null)
        {
            // Stopping coroutines first keeps an earlier CloseEffect from hiding a replay too
            // soon. Toggling the node off and on restarts the effect, which is hidden again after
            // 1 second.
            StopAllCoroutines();
            if (mEffect.gameObject.activeSelf)
                mEffect.gameObject.SetActive(false);
            mEffect.gameObject.SetActive(true);
            StartCoroutine(CloseEffect(1f));
        }
    }

    /// <summary>
    /// 关闭特效
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator CloseEffect(float time)
    {
        yield return new WaitForSeconds(time);
        if (mEffect != null)
            mEffect.gameObject.SetActive(false);
    }

    #region 显示提示相关....

    void PassOnClickEvent(GameObject go, bool pass)
    {
        // Only for an active skill, the tip appears while pressed and hides on release.
        if (mTierData.isActivieSkill)
        {
            if (pass)
            {
                mTips.text = string.Format("[37C528]{0}[-]", mTierData.skillConfig.desc);
            }
            mTipsObj.SetActive(pass);
        }
    }

    /// <summary>
    /// 激活点击相关
    /// </summary>
    /// <param name="go"></param>
    void SkillOnClickEvent(GameObject go)
    {
        // Active skills have nothing left to activate, so clicks are ignored. The parent view is
        // looked up on the first click and kept after that.
        if (mTierData.isActivieSkill) return;
        if (mParentView == null)
            mParentView = BaseView.getView<RoleTalentView>();

        mParentView.OpenTalentSkillShowWidget(mTierData);
    }

    /// <summary>
    /// 降级
    /// </summary>
    /// <param name="args"></param>
    void onDowngradeSuccess(params object[] args)
    {
        // Resets the icon to locked, with no red point, no light and a lock that does not spin. It
        // relies on the nodes cached by UpdatePointSkillShow.
        LightEffectActive(false);
        mSkillRedPoint.SetActive(false);
        mSkillLock.GetComponent<TweenRotation>().enabled = false;
        mSkillLock.transform.localRotation = Quaternion.Euler(0, 0, 0);
        mSkillLock.SetActive(true);
    }

    #endregion
    #endregion
}
