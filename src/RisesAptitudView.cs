/*
 * Plays the qualification-up result. SetData loads an effect showing the role's image; after a
 * delay it loads a second effect, hides the first, restores the main UI camera and calls
 * ShowProps. ShowProps loads the role icon, refreshes the parent HeroRoleView, fills in the old
 * and new aptitude and adds one attribute row per changed property on a staggered schedule. When
 * the last row is due, the close tip appears and isOver lets a click on the background close the
 * view. The main UI camera and HeroRoleView's buttons are hidden during the sequence and restored
 * in OnDestroy.
 */
using System;
using Lorbebex;
using UnityEngine;

/// <summary>
/// 卡牌升阶界面
/// </summary>
public class RisesAptitudView : BaseViewWidgets
{
    /// <summary>
    /// 角色图标
    /// </summary>
    public FUITexture roleIcon;

    /// <summary>
    /// Grid that receives the attribute rows; it is emptied at the start of
    /// InstantiateRisesStarInfo.
    /// </summary>
    public UIGrid downContentTemp;

    /// <summary>
    /// Hidden template row, cloned once for each property.
    /// </summary>
    public GameObject attribute;

    FUITexture m_backGround;
    
    Transform mTransform;



    /// <summary>
    /// 点击继续
    /// </summary>
    FUIButton m_btnContinu;
    /// <summary>
    /// 变异特效
    /// </summary>
    Transform mEffectTrans;
    /// <summary>
    /// Set only when the last row's delay has passed; until then, clicks on the background are
    /// ignored.
    /// </summary>
    bool isOver=false;


    /// <summary>
    /// 关闭提示
    /// </summary>
    GameObject _Tips;

    /// <summary>
    /// 内容根结点
    /// </summary>
    Transform mContent;
    /// <summary>
    /// 原本等级
    /// </summary>
    FUILabel mLastAptitude;
    /// <summary>
    /// 新等级
    /// </summary>
    FUILabel mNewAptitude;
    /// <summary>
    /// 描述
    /// </summary>
    FUILabel mFightDesc;
    /// <summary>
    /// 基础战力
    /// </summary>
    FUILabel mLastFight;
    /// <summary>
    /// 新战力
    /// </summary>
    FUILabel mNewFight;
    /// <summary>
    /// 增加战力
    /// </summary>
    FUILabel mAddFight;
    /// <summary>
    /// 静态图
    /// </summary>
    FUITexture mEffectTexture;
    /// <summary>
    /// 特效根节点
    /// </summary>
    Transform mEffetRoot;
    /// <summary>
    /// 主角摄像机
    /// </summary>
    Camera mCamera;
    /// <summary>
    /// Set by SetData and read by ShowProps and the row builder, so SetData has to run first.
    /// </summary>
    QualificationsUpData mData;
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mContent=mTransform.Find("Content");
        mEffectTrans = mTransform.Find("Content/Title/winEffect");
        m_backGround = mTransform.Find("Content/BackGround").GetComponent<FUITexture>();
        roleIcon = mTransform.Find("Content/RoleRoot/Role").GetComponent<FUITexture>();
        // The background texture also serves as the continue button.
        m_btnContinu = m_backGround.GetComponent <FUIButton>();
        downContentTemp = mTransform.Find("Content/DownContent/DownContentTemp").GetComponent<UIGrid>();

        attribute = mTransform.Find("Content/DownContent/attribute").gameObject;
        attribute.SetActive(false);

        mFightDesc = mContent.Find("fighting").GetComponent<FUILabel>();//战力战力描述
        mLastAptitude = mContent.Find("aptitude/last").GetComponent<FUILabel>();//资质旧值
        mNewAptitude = mContent.Find("aptitude/new").GetComponent<FUILabel>();
        mLastFight = mContent.Find("fighting/last").GetComponent<FUILabel>();//战斗力旧值
        mNewFight = mContent.Find("fighting/new").GetComponent<FUILabel>();
        mAddFight = mContent.Find("fighting/add").GetComponent<FUILabel>();

        //机型特效
        mEffectTexture = mContent.Find("Effect/roleRoot/heroPic").GetComponent<FUITexture>();
        mEffetRoot = mContent.Find("Effect");

        _Tips = transform.Find("Content/Title/Tips").gameObject;
        _Tips.gameObject.SetActive(false);

        BaseView.getView<HeroRoleView>().OnShowOrHideBtn(false);

        isOver = false;

        // Kept so that OnDestroy can re-enable the camera that SetData disables.
        mCamera = UICamera.mainCamera;
    }

    protected override void OnShow()
    {
        base.OnShow();
        // The click handler is attached on show, and it closes the view only when isOver is true.
        m_btnContinu.OnClickCallback = onClickMask;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mCamera.gameObject.SetActive(true);
        BaseView.getView<HeroRoleView>().OnShowOrHideBtn(true);
    }
    void onClickMask(GameObject arg0)
    {
        if (isOver)
            Close();
    }

    /// <summary>
    /// 外部调用的界面刷新
    /// </summary>
    /// <param name="qualificationsUpInfo"></param>
    public void SetData(QualificationsUpData qualificationsUpInfo)
    {
        this.mData = qualificationsUpInfo;
        // roleInfo is captured by the effect callback, which loads the role's show icon into
        // mEffectTexture.
        RoleConfig roleInfo = GameConfig.get<RoleConfig>(HeroRoleModel.inst.m_currentRoleConfig.Sid);
        
        Loader.getUIEffect("UIqianghua/qianghua", mEffetRoot, (obj) =>
        {
            // The camera is hidden once the first effect has loaded, and re-enabled in the later
            // step or in OnDestroy.
            mCamera.gameObject.SetActive(false);           

            mEffectTexture.load(RoleSkinModel.inst.GetRoleShowIcon(roleInfo), () =>
            {
                RoleSkinModel.inst.SetRoleShowIconOffset(roleInfo, mEffectTexture);
            }, true);


            // After DelayRun(3.50f), the UpStar effect loads under mEffectTrans. Its callback then
            // sets the title texture, hides the first effect and its picture, and shows the camera
            // before calling ShowProps. The background texture is replaced at the same point.
            DelayRun(3.50f, () => //延迟显示升阶后的人物 
            {
                //品阶特效  (一)
                Loader.getUIEffect("RoleUpStage/UpStar", mEffectTrans, g =>
                {

                    DelayRun(()=>
                    {

                        FUITexture mTitle = find<FUITexture>(g.LoadedAssets, "GameObject/wenzi");
                        mTitle.load("QualificationsUp/up", null, true);

                        mEffectTexture.gameObject.SetActive(false);

                        mEffetRoot.gameObject.SetActive(false);

                        mCamera.gameObject.SetActive(true);

                        ShowProps();
                    });
                });

                m_backGround.load("BgTexture/tex_0",null,true);
           
            });


        });

    }
    /// <summary>
    /// 资质提升
    /// </summary>
    void ShowProps()
    {
        RoleConfig roleInfo = GameConfig.get<RoleConfig>(HeroRoleModel.inst.m_currentRoleConfig.Sid);
        // The icon is loaded only when a config exists; the steps after it run either way.
        if (roleInfo != null)
         roleIcon.load(RoleSkinModel.inst.GetRoleShowIcon(roleInfo), ()=> {
             roleIcon.MakePixelPerfect();
             RoleSkinModel.inst.SetRoleShowIconOffset(roleInfo, roleIcon);
         }, true);

        ((HeroRoleView)RootView).QualificationRefresh();//刷新到升阶前的面板
        InstantiateRisesStarInfo();
        mLastAptitude.setText(mData.lastQualifications.ToString());
        mNewAptitude.setText(mData.newQualifications.ToString());
    }

    void InitRoleInfo()
    {
        var roleConfig = GameConfig.get<RoleConfig>(HeroRoleModel.inst.m_currentRoleConfig.Sid);
        ShowRoleEx.Create(roleConfig, null, showRole =>
        {
            showRole.transform.localPosition = Vector3.zero;
        });
    }

    int _currentIndex = 0;
 /*升阶界面下半部分属性数值提升*/
    void InstantiateRisesStarInfo()
    {
        _currentIndex = 0;
        ClearContent(downContentTemp.gameObject);
        // Timing example with 4 properties: rows appear at 0.8, 1.1, 1.4 and 1.7 after the call,
        // and the tip at 0.8 + 0.3 × 4 = 2.0, just after the last row.
        DelayRun(0.80f, () =>
        {
            for (int i = 0; i < mData.propList.Count; i++)
            {
                DelayRun(i * 0.30f, () =>
                {
                    GameObject go = Instantiate(attribute);
                    go.gameObject.SetActive(true);
                    go.transform.parent = downContentTemp.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    // Rows read _currentIndex, not i, so each row takes the next property in the
                    // order the delayed calls fire.
                    InitRisesStarInfo(go, mData.propList[_currentIndex].propName, mData.propList[_currentIndex].lastValue.ToString(), mData.propList[_currentIndex].newValue.ToString(), (mData.propList[_currentIndex].newValue - mData.propList[_currentIndex].lastValue).ToString());
                    _currentIndex++;
                    // Reposition lays out the grid again after each added row.
                    downContentTemp.Reposition();
                });
            }
        });
        DelayRun(0.80f + 0.30f * mData.propList.Count, () =>
        {
            _Tips.SetActive(true);
            isOver = true;
        });

    }

    void InitRisesStarInfo(GameObject info, string attrName, string cAttrNum, string nAttrNum, string addHowMuch)
    {
        // The increase shown is recomputed from the two value strings and formatted to two
        // decimals; for example, 12 and 15.5 give 3.50. It is drawn after the old value in a
        // second colour using NGUI colour tags.
        string add = (Utils.StrToFloat(nAttrNum) - Utils.StrToFloat(cAttrNum)).ToString("f2");
        InitInfoData(info, "currentLabel", attrName + ":");
        InitInfoData(info, "currentLabel/Label", "[D2BF9A]" + cAttrNum + "[-][38C03E] +" + add + "[-]");
        InitInfoData(info, "nextLabel", nAttrNum);
    }

    void InitInfoData(GameObject info, string path, string text)
    {
        Transform _currentLabelObj = info.transform.Find(path);
        FUILabel _currentLabel = _currentLabelObj != null ? _currentLabelObj.GetComponent<FUILabel>() : null;
        // A missing child or FUILabel is logged rather than thrown.
        if (_currentLabelObj != null && _currentLabel != null)
        {
            _currentLabel.text = text;
        }
        else
        {
            Log.l("findCurrentLabel OR currentLabelObj is null!");
        }
    }

    /// <summary>
    /// 清空Content
    /// </summary>
    /// <param name="content"></param>
    public void ClearContent(GameObject content)
    {
        if (content == null) return;
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and every child is visited.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            GameObject Temp = content.transform.GetChild(i).gameObject;
            UnityEngine.Object.Destroy(Temp);
        }
    }

}
