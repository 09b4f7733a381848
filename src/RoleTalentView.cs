/*
 * Drives the talent screen for one role. On Start it reads the current role from RoleTalentModel,
 * builds one button per talent tier, greys out locked tiers, picks a default tier and loads the
 * background. Clicking a tier button goes through ButtonOnClickEvent, which moves the highlight
 * and shows the style widget, plus the condition widget for tiers that are not open. Point, skill
 * and downgrade widgets are opened from outside through the public Open methods. The left and
 * right arrows switch HeroRoleModel to the previous or next owned role with talents open, and
 * rebuild everything through InitView. Level-up and downgrade success events refresh the red
 * points and the grey states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleTalentView : BaseView
{
    /// <summary>
    /// Tier button instances made by InitButtonNumber, kept so that a rebuild for another role can
    /// destroy the old ones first.
    /// </summary>
    private List<GameObject> pagList = new List<GameObject>();

    // 结点数据
    private Transform mTrans;
    private GameObject mButtonPre;
    private Transform mPointWidgetPre;
    private Transform mStyleWidgetPre;
    private Transform mConditionWidgetPre;
    private Transform mSkillActiveWidgetPre;
    /// <summary>
    /// Table holding the tier buttons; its parent carries the UIScrollView that default selection
    /// and role switching scroll.
    /// </summary>
    private UITable mToggleOffset;
    // 按钮切换
    private GameObject[] mBtnActives; //状态1按钮集合
    private GameObject[] mBtnNormals; //状态2按钮集合
    private FUIButton[] mLayerBtns; //按钮集合
    private GameObject[] mBtnRedPoint; //按钮小红点集合

    private FUIButton exitBtn;
    private FUITexture mBgTexture;

    private FUIButton RightButtonSprite;
    private FUIButton LeftButtonSprite;
    // 异步合并
    private AsyncCombiner mAsyncCombiner;
    private RoleData mRoleData;
    private RoleTalentModel mModel;
    private TalentTierData mCurrTierData;
    private List<TalentTierData> mDataList;  //该天赋数据集合Key(天赋层id)

    private TalentStyleWidget mStyleWidget;
    private TalentPointWidget mPointWidget;
    private TalentConditionWidget mCondWidget;
    private TalentSkillActiveWidget mSkillActiveWidget;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        Transform pre = mTrans.Find("Content/Prefabs");
        mButtonPre = pre.Find("buttonPrefab").gameObject;
        Transform btnRoot = mTrans.Find("Content/ToggleGroup");
        mToggleOffset = btnRoot.Find("Offset").GetComponent<UITable>();
        exitBtn = mTrans.Find("Content/exitBtn").GetComponent<FUIButton>();
        mBgTexture = mTrans.Find("bg").GetComponent<FUITexture>();
        RightButtonSprite = mTrans.Find("Content/RightButtonSprite").GetComponent<FUIButton>();
        LeftButtonSprite = mTrans.Find("Content/LeftButtonSprite").GetComponent<FUIButton>();
        mPointWidgetPre = ViewInfo.TransfDic["Point"];
        mStyleWidgetPre = ViewInfo.TransfDic["Style"];
        mConditionWidgetPre = ViewInfo.TransfDic["Condition"];
        mSkillActiveWidgetPre = ViewInfo.TransfDic["SkillActive"];
        mModel = RoleTalentModel.inst;
        mAsyncCombiner = new AsyncCombiner();
        // Finish is registered as the combiner's completion call; the only handle created here is
        // the one InitView makes for the background texture.
        mAsyncCombiner.AddCompletionCall(Finish);

        btnRoot.GetComponent<UIScrollView>().enabled = true;
    }

    protected override void Start()
    {
        base.Start();
        exitBtn.OnClickCallback = ExitThisUiEvent;
        RightButtonSprite.OnClickCallback = OnNextClicked;
        LeftButtonSprite.OnClickCallback = OnLastClicked;
        InitView();

        // Level-up and downgrade success both go to the same refresh, which recomputes red points
        // and greyed tiers; OnDestroy removes both listeners with the same handler.
        GlobalEvent.add(eEventName.TalentPointLevelUpSuccess, PointLevelUpRefresh, false);
        GlobalEvent.add(eEventName.TalentPointDowngradeSuccess, PointLevelUpRefresh, false);
    }
    protected override void OnDestroy()
    {
       
        base.OnDestroy();

        GlobalEvent.remove(eEventName.TalentPointLevelUpSuccess, PointLevelUpRefresh);
        GlobalEvent.remove(eEventName.TalentPointDowngradeSuccess, PointLevelUpRefresh);
    }
    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitView()
    {
        // The steps must run in this order: the tier list feeds the buttons, the buttons must
        // exist before grey state and default selection, and red points come last because their
        // position depends on which of a button's two looks the default selection left visible.
        mRoleData = mModel.currentRole;
        //初始化数据
        GetTalentTierData();
        //初始化天赋名按钮
        InitButtonNumber();
        //设置按钮状态
        SetButtonClickState();
        //初始化默认显示
        InitLayerMessageShow();
        //设置红点
        SetButtonRedPoint();

        // The background load holds one async handle. The check on this uses Unity's overloaded
        // null test, so the handle is not finished if the view was destroyed before the texture
        // arrived. The texture path comes from the first tier, so the tier list must not be empty.
        AsyncCombiner.AsyncHandle hander = mAsyncCombiner.CreateAsyncHandle();

        mBgTexture.load(mDataList[0].baseConfig.bgPath, () =>
        {
            if (this)
                hander.Finish();
        }, true);
    }

    /// <summary>
    /// 初始化默认面板 （点击第一个可以激活的天赋按钮）
    /// </summary>
    private void InitLayerMessageShow()
    {
        // The default tier is picked in three passes: the first tier not at max, else the first
        // max tier whose skill is not active, else the last tier. For example, with tiers [max
        // with skill active, not max, not max], the second is picked. The pick calls the button's
        // click callback directly, so it runs through ButtonOnClickEvent, and a tier blocked by
        // SuperstratumLv only shows the tip.
        bool flag = false;
        //1.检查天赋 未满级
        for (int i = 0; i < mDataList.Count; i++)
        {
            if (mDataList[i].IsMax()==false)
            {
                flag = true;
                mBtnNormals[i].GetComponent<FUIButton>().OnClickCallback(mBtnNormals[i]);

                // Scrolls the list by a fixed 170 when the picked button is at index 7 or later.
                if(i >= 7)
                {
                    mToggleOffset.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, 170, 0));
                }
                break;
            }
        }

        //2.检查天赋 满级
        if (flag == false)
        {
            for (int i = 0; i < mDataList.Count; i++)
            {
                if (mDataList[i].IsMax() == true && mDataList[i].isActivieSkill == false)
                {
                    flag = true;
                    mBtnNormals[i].GetComponent<FUIButton>().OnClickCallback(mBtnNormals[i]);

                    if (i >= 7)
                    {
                        mToggleOffset.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, 170, 0));
                    }
                    break;
                }
            }
        }

        //3.检查天赋 没有
        if (flag == false)
        {
            // Fallback when every tier is at max with its skill active: the last tier is selected
            // and the list always scrolls, whatever the tier count.
            mBtnNormals[mDataList.Count - 1].GetComponent<FUIButton>().OnClickCallback(mBtnNormals[mDataList.Count - 1]);
            mToggleOffset.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, 170, 0));
        }
    }
    /// <summary>
    /// 根据父类Sid获得数据
    /// </summary>
    private void GetTalentTierData()
    {
        string roleSid = mRoleData.Sid;
        mDataList = mModel.GetTalentTierBy(roleSid);
    }

    /// <summary>
    /// 天赋层的界面显示
    /// </summary>
    /// <param name="nowData"></param>
    private void TalentTierShow(TalentTierData nowData)
    {
        // Records the shown tier, then hides the point, condition and skill widgets so that only
        // what this tier needs is reopened; the style widget is shared and only updated.
        mCurrTierData = nowData;

        //打开前置条件面板
        CloseAllChildWidgets();
        // The condition widget appears only for tiers the model reports as not open.
        bool stateData = mModel.CheckTalentTierOpen(mRoleData.Sid, nowData);

        if (stateData == false)
        {
            OpenTalentConditionWidget(nowData);
        }

        //打开界面公共部分
        OpenTalentStyleWidget(nowData);

    }
    /// <summary>
    /// 关闭所有子界面
    /// </summary>
    private void CloseAllChildWidgets()
    {
        if (mPointWidget != null) mPointWidget.gameObject.SetActive(false);
        if (mCondWidget != null) mCondWidget.gameObject.SetActive(false);
        if (mSkillActiveWidget != null) mSkillActiveWidget.gameObject.SetActive(false);
    }
    /// <summary>
    /// 初始化按钮 的数字
    /// </summary>
    private void InitButtonNumber()
    {
        string sWord;
        GameObject btnObj;
        int length = mDataList.Count;
        //如果对应层次天赋表和角色层数不对应,手动增加
        if (length != mRoleData.baseData.talentTier.Length)
        {
            // When the model's tier list and the role config's tier count differ, the button count
            // follows the role config and the model is asked to add tiers for that role.
            length = mRoleData.baseData.talentTier.Length;
			mModel.ManualAddRoleTalentTier (mRoleData.Sid, mRoleData.baseData.talentTier);
        }

        //销毁按钮
        int Length = pagList.Count;
        // Buttons from a previous build are destroyed before the new arrays are made, so switching
        // roles does not stack buttons.
        for (int i = 0; i < Length; i++)
        {
            Destroy(pagList[i]);
        }
        pagList.Clear();

        mLayerBtns = new FUIButton[length]; //初始化按钮容器
        mBtnActives = new GameObject[length];
        mBtnNormals = new GameObject[length];
        mBtnRedPoint = new GameObject[length];

        for (int i = 0; i < length; i++)
        {
            // The per-iteration copy is needed because a C# for-loop variable is shared across
            // iterations; capturing i directly would give every button the final value.
            int index = i;
            TalentTierData data = mDataList[i];
            // The label text comes from a Lang key with the one-based tier number converted to a
            // Chinese numeral.
            sWord = Lang.get("Talent_Hint_23", GameUtils.NumConvertChinese(i + 1));
            btnObj = NGUITools.AddChild(mToggleOffset.gameObject, mButtonPre);
            btnObj.SetActive(true);
            pagList.Add(btnObj);
            // Buttons are stacked downward 85 apart starting at -30; for example, the third button
            // (i = 2) sits at y = -200.
            btnObj.transform.localPosition = new Vector3(0, -30 - 85 * i, 0);
            Log.l(btnObj.transform.localPosition);

            mBtnRedPoint[i] = btnObj.transform.Find("red").gameObject;
            // Child 0 is the normal look and child 1 the selected look; only the normal child's
            // FUIButton gets the click handler.
            mBtnNormals[i] = btnObj.transform.GetChild(0).gameObject;
            mBtnActives[i] = btnObj.transform.GetChild(1).gameObject;
            mBtnNormals[i].transform.Find("Label").GetComponent<FUILabel>().text = sWord;
            mBtnActives[i].transform.Find("Label").GetComponent<FUILabel>().text = sWord;


            mLayerBtns[i] = mBtnNormals[i].GetComponent<FUIButton>();
            mLayerBtns[i].OnClickCallback = go =>
            {
                ButtonOnClickEvent(index, data);
            };
        }
    }
    /// <summary>
    /// 设置按钮模型
    /// </summary>
    /// <param name="index"></param>
    private void SetButtonState(int index)
    {
        // Shows the selected look only at index and the normal look everywhere else, so exactly
        // one button reads as selected when index is in range.
        for (int i = 0; i < mBtnActives.Length; i++)
        {
            mBtnActives[i].SetActive(i == index);
            mBtnNormals[i].SetActive(i != index);
        }
    }
    /// <summary>
    /// 设置按钮的点击效果
    /// </summary>
    private void SetButtonClickState()
    {
        bool mev = false;
        // Tier 0 is never greyed; each later tier is greyed when its state list contains
        // SuperstratumLv, the same check that blocks clicks in ButtonOnClickEvent.
        for (int i = 0; i < mLayerBtns.Length; i++)
        {
            if (i == 0) mev = false;
            else mev = mModel.CheckTalentTierState(mRoleData.Sid, mDataList[i]).Contains(TalentTierState.SuperstratumLv);

            SetGrey(mev, mLayerBtns[i]);
        }
    }
    /// <summary>
    /// 变灰
    /// </summary>
    private void SetGrey(bool grey, FUIButton btn)
    {
        // The sprite colour is checked first, so the state is set only when the sprite is not
        // already black for disabled or white for normal.
        UISprite uiSprite = btn.GetComponent<UISprite>();
        if (grey)
        {

            if (uiSprite.color != Color.black)
                btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
        }
        else
        {
            if (uiSprite.color != Color.white)
                btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        }
    }

    /// <summary>
    /// 设置按钮上的红点
    /// </summary>
    private void SetButtonRedPoint()
    {
        bool mev = false;
        for (int i = 0; i < mBtnRedPoint.Length; i++)
        {
            // The red point follows the model's upgrade check. It is then offset to fit whichever
            // look is visible, and it stays where it is when neither look is active.
            mev = mModel.CheckTalentTierUpgrade(mRoleData.Sid, mDataList[i], false);
            mBtnRedPoint[i].SetActive(mev);
            if (mBtnActives[i].activeSelf)
                mBtnRedPoint[i].transform.localPosition = new Vector3(-97, 27, 0); //这个是写死的
            else if (mBtnNormals[i].activeSelf)
                mBtnRedPoint[i].transform.localPosition = new Vector3(-58, 27, 0);//这个是写死的
        }
    }
    /// <summary>
    /// 打开前置条件界面
    /// </summary>
    private void OpenTalentConditionWidget(TalentTierData data)
    {
        // 若UI未打开则打开
        if (mCondWidget==null)
        {
            // Created under this view the first time it is needed and only reactivated afterwards;
            // the point and skill widgets follow the same pattern, while the style widget is never
            // hidden and so is only created.
            mCondWidget = GetWidgets<TalentConditionWidget>(mConditionWidgetPre, mTrans, null);
        }
        else
        {
            mCondWidget.gameObject.SetActive(true);
        }
        // The state list passed in decides which conditions the widget colours as unmet.
        List<TalentTierState> states = mModel.CheckTalentTierState(mRoleData.Sid, data);
        mCondWidget.UpdateCondition(data, states);
    }

    /// <summary>
    /// 打开前置style界面
    /// </summary>
    /// <param name="data"></param>
    private void OpenTalentStyleWidget(TalentTierData data)
    {
        if (mStyleWidget==null)
        {
            mStyleWidget = GetWidgets<TalentStyleWidget>(mStyleWidgetPre, mTrans);
        }

        mStyleWidget.UpdateStyle(data);
    }

    /// <summary>
    /// 打开前置point界面
    /// </summary>
    /// <param name="data"></param>
    public void OpenTalentPointWidget(TalentTierData data, TalentPointData pointData)
    {
        if (mPointWidget==null)
        {
            mPointWidget = GetWidgets<TalentPointWidget>(mPointWidgetPre, mTrans);
        }
        else
        {
            mPointWidget.gameObject.SetActive(true);
        }
        mPointWidget.UpdatePointMessage(data, pointData);

    }

    /// <summary>
    /// 打开前置 技能界面
    /// </summary>
    public void OpenTalentSkillShowWidget(TalentTierData data)
    {
        if (mSkillActiveWidget==null)
        {
            mSkillActiveWidget = GetWidgets<TalentSkillActiveWidget>(mSkillActiveWidgetPre, mTrans);
        }
        else
        {
            mSkillActiveWidget.gameObject.SetActive(true);
        }
        mSkillActiveWidget.OpenTalentSkill(data);
    }
    /// <summary>
    /// 打开降级面板
    /// </summary>

    public void OpenTalentLessView(TalentTierData layer, TalentPointData point) 
    {
        // A new downgrade widget is created on every call instead of being reused; it closes
        // itself from its exit button or after a downgrade leaves the point at level 0.
        var downgradeWideget= GetWidgets<TalentDowngradeWidget>(ViewInfo.TransfDic["less"], mTrans);
        downgradeWideget.InitView(layer, point);
    }


    #region 回调函数
    /// <summary>
    /// 升级回调刷新 
    /// </summary>
    public  void PointLevelUpRefresh(params object[] msg)
    {
        //设置红点
        SetButtonRedPoint();
        //设置按钮状态
        SetButtonClickState();
    }

    /// <summary>
    /// 按钮点击回调
    /// </summary>
    /// <param name="index"></param>
    /// <param name="data"></param>
    private void ButtonOnClickEvent(int index, TalentTierData data)
    {
        // A tier whose state list contains SuperstratumLv only shows the tip and leaves the
        // selection unchanged. Otherwise the selected look moves, red points are repositioned for
        // the new looks and the tier's widgets are shown.
        bool mev = mModel.CheckTalentTierState(mRoleData.Sid, data).Contains(TalentTierState.SuperstratumLv);

        if(mev)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Talent_Hint_6"),Vector3.zero);
        }
        else
        {
            SetButtonState(index); //切换按钮
            SetButtonRedPoint();
            TalentTierShow(data);//打开层界面

        }
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    private void ExitThisUiEvent(GameObject go)
    {
        // The close is routed through a SyncUiEvent, which is asked to try finishing after
        // CloseAndDispatchFullView has received it.
        SyncUiEvent syncUiEvent = new SyncUiEvent();
        CloseAndDispatchFullView(syncUiEvent);
        syncUiEvent.TryFinish();
    }




    /// <summary>
    /// 点击进入下一个界面
    /// </summary>
    private void OnNextClicked(GameObject obj)
    {
        // At the last role the index becomes -1, so the scan starts at 0. The scan moves forward
        // and wraps by setting i to -1 before the loop's increment, looking for a role in the bag
        // whose talents are open. For example, with 4 roles and mIndex 2 it checks 3, 0, 1 and
        // then 2.
        if (HeroRoleModel.inst.mIndex + 1 >= HeroRoleModel.inst.mRoleList.Count)
            HeroRoleModel.inst.mIndex = -1;
        RoleConfig config = null;
        RoleData rdata = null;
        for (int i = HeroRoleModel.inst.mIndex + 1; i < HeroRoleModel.inst.mRoleList.Count; i++)
        {
            config = HeroRoleModel.inst.mRoleList[i];
            if (BagModel.inst.GetRoleDataBySid(config.Sid) != null)
            {
                rdata = BagModel.inst.GetRoleDataBySid(config.Sid);
                bool haveOpen = RoleTalentModel.inst.CheckOpen(false) && RoleTalentModel.inst.CheckRoleOpenTalentTier(rdata.Sid);
                if (haveOpen)
                {
                    // On a match, the shared role state in HeroRoleModel and the talent model's
                    // current role are switched, the button list is reset to a fixed scroll
                    // offset, and InitView rebuilds the screen for the new role.
                    HeroRoleModel.inst.mIndex = i;
                    HeroRoleModel.inst.mRoleData = rdata;
                    HeroRoleModel.inst.m_lastRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
                    HeroRoleModel.inst.m_currentRoleConfig = config;
                    mModel.currentRole = rdata;
                    mToggleOffset.transform.parent.GetComponent<UIScrollView>().ResetPosition();
                    mToggleOffset.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, 50, 0));
                    InitView();
                    return;
                }
            }
            if (i == HeroRoleModel.inst.mRoleList.Count - 1)
            {
                i = -1;
            }
        }
    }
    /// <summary>
    /// 点击进入上一个界面
    /// </summary>
    private void OnLastClicked(GameObject obj)
    {
        // Mirror of OnNextClicked: at index 0 the index becomes Count, so the scan starts at the
        // last role and moves backward. For example, with 4 roles and mIndex 0 it checks 3, 2, 1
        // and then 0.
        if (HeroRoleModel.inst.mIndex - 1 < 0)
            HeroRoleModel.inst.mIndex = HeroRoleModel.inst.mRoleList.Count;
        RoleConfig config = null;
        RoleData rdata = null;
        for (int i = HeroRoleModel.inst.mIndex - 1; i >= 0; i--)
        {
            config = HeroRoleModel.inst.mRoleList[i];
            if (BagModel.inst.GetRoleDataBySid(config.Sid) != null)
            {
                rdata = BagModel.inst.GetRoleDataBySid(config.Sid);
                bool haveOpen = RoleTalentModel.inst.CheckOpen(false) && RoleTalentModel.inst.CheckRoleOpenTalentTier(rdata.Sid);
                if (haveOpen)
                {
                    HeroRoleModel.inst.mIndex = i;
                    HeroRoleModel.inst.mRoleData = rdata;
                    HeroRoleModel.inst.m_lastRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
                    HeroRoleModel.inst.m_currentRoleConfig = config;
                    mModel.currentRole = rdata;
                    mToggleOffset.transform.parent.GetComponent<UIScrollView>().ResetPosition();
                    mToggleOffset.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, 50, 0));
                    InitView();
                    return;
                }
            }
            // Restarts from the last role after index 0. If no role qualifies, this loop never
            // ends.
            if (i == 0)
            {
                i = HeroRoleModel.inst.mRoleList.Count;
            }
        }
    }
    #endregion
}
