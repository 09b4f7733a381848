/*
 * Fills a hero detail card for sharing. Awake caches the controls, the skill item template from
 * ViewInfo and the capture rectangle. InitView then writes level, stage, aptitude and skill
 * description, and builds the textures, star row, skill icons and attribute rows from the given
 * RoleData. Each builder clears its container before adding clones, so InitView can run again on
 * the same card. Sharing captures the rectangle and sends it with the hero's name, stars, stage
 * and level.
 */
using UnityEngine;

public class RoleShareWidgets : ShareWidgets
{
    private Transform mTrans;
    private Transform mStarPre;
    private Transform mLabelPre;
    /// <summary>
    /// Template for skill icons, taken from the view's shared transform table rather than from this
    /// widget's hierarchy.
    /// </summary>
    private Transform mCommonItem;

    private FUITexture mBgTex;
    private FUITexture mMicTex;
    private FUITexture mRoleTex;
    private FUITexture mQuanTex;

    private UITable mStarTable;
    private UIGrid mSkillGrid;
    private UIGrid mPorpGrild;
    private FUILabel mName;
    private FUILabel mStage;
    private FUILabel mLevel;
    private FUILabel mQuality;
    private FUILabel mDesc;


    private Rect mRect;//裁切范围
    /// <summary>
    /// Hero passed to InitView; every builder and the share message read it.
    /// </summary>
    private RoleData mData;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform content = mTrans.Find("Content");
        Transform tran = content.Find("BgPanel");
        mBgTex = find<FUITexture>(tran,"BgTex");
        mMicTex = find<FUITexture>(tran, "universeTex");
        mRoleTex = find<FUITexture>(tran, "RoleTex");
        mQuanTex = find<FUITexture>(tran, "keyTex");
        mName = find<FUILabel>(tran, "NameLabel");
        tran = content.Find("RoleInfo/infos/skill");
        mDesc = find<FUILabel>(tran, "des");
        mSkillGrid = find<UIGrid>(tran, "skillUIGrid/Grid");
        tran = content.Find("RoleInfo/infos/other");
        mStarTable = find<UITable>(tran, "Star/Table");
        mStage = find<FUILabel>(tran, "Stage/Label");
        mLevel = find<FUILabel>(tran, "Lv/Label");
        mQuality = find<FUILabel>(tran, "Quality/Label");
        mStarPre = tran.Find("Star/pre");
        tran = content.Find("RoleInfo/infos/prop");
        mLabelPre = tran.Find("tmp");
        mPorpGrild = find<UIGrid>(tran, "propGrid/Grid");
        mCommonItem = ViewInfo.TransfDic["Item"];


        // Computed in Awake, so the markers' positions at that moment fix the capture area.
        RectInit();

    }


    public void InitView(RoleData data)
    {
        mData = data;
        mLevel.text = mData.Lv.ToString();
        mStage.text = mData.Stage.ToString();
        mQuality.text = mData.baseData.Aptitude;
        mDesc.text = Lang.get("heroSkillDescTittle") + mData.baseData.descEx;
        SetTexture();
        SetStarShow();
        SetSkillShow();
        SetAttributeShow();
    }

    void SetTexture()
    {
        mBgTex.load(mData.baseData.bgIcon);
        mQuanTex.load(mData.baseData.decorationIcon);
        mRoleTex.load(mData.baseData.iconShow, () =>
        {
            // Resizing is skipped if the widget was destroyed before the texture arrived, using
            // Unity's destroyed-object bool check.
            if (this) mRoleTex.MakePixelPerfect();
        });

        mMicTex.load(string.Format("MicrocosmIcon/{0}", mData.Sid), () =>
        {
            if (this) mMicTex.MakePixelPerfect();
        });
    }

    void SetStarShow()
    {
        Utils.clearChild(mStarTable.transform);
        GameObject go;
        // One cloned star per point of Star: Star 3 gives three stars, and Star 0 leaves the table
        // empty.
        for (int i = 0; i < mData.Star;i ++ )
        {
            go = NGUITools.AddChild(mStarTable.gameObject, mStarPre.gameObject);
            go.SetActive(true);
        }
        mStarTable.Reposition();
    }

    void SetSkillShow()
    {
        Utils.clearChild(mSkillGrid.transform);
        int index = 0;
        // The skill row index comes from the owned copy of this hero in the bag, whose
        // AddQualifications picks the row; index 0 is used when the hero is not owned.
        RoleData rd = BagModel.inst.GetRoleDataBySid( mData.Sid );
        if (rd!=null)index = rd.AddQualifications;
        for (int i = 0; i < mData.baseData.skills[index].Length; i++)
        {
            SkillConfig skillcfg = Config.get<SkillConfig>(mData.baseData.skills[index][i]);
            // AtkSkill entries get no icon; every other skill in the row becomes one CommonItem
            // named by its id.
            if (skillcfg.useType == eSkillUseType.AtkSkill)
                continue;
            CommonItem commonItem = GetWidgets<CommonItem>(mCommonItem, mSkillGrid.transform);
            commonItem.name = skillcfg.id;
            commonItem.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo()
            {
                S_SkillCfg = skillcfg,
                C_IsClick = true,
                C_Size = 0.7f,
                S_ShowLabel = false,
                C_Scroll = true,
                S_Aawken = rd != null && HeroRoleModel.inst.RoleCanShowAwakenOrNot( rd.Sid )
            }, (go) =>
            {
                FUIButton but = commonItem.transform.GetComponentInChildren<FUIButton>();
                if (null != but)
                    but.onPressCallBack = (_go, _flag) =>
                    {
                        if (null == skillcfg)
                            Log.error("error: 没有这个技能");
                        else
                        {
                            // Pressing shows the skill tooltip and releasing hides it; the clicked
                            // hero is set before the tooltip opens.
                            if (_flag)
                            {
                                // This reads rd.baseData when the hero is owned, else the shown
                                // hero's own config.
                                HandBookModel.s_instance.m_currentClickedHero = rd != null ? rd.baseData : mData.baseData;
                                ToolTipsManager.Instance.ShowSkillTips(_go, skillcfg);
                            }
                            else
                                ToolTipsManager.Instance.HideSkillTips();
                        }
                    };

            });

        }
        mSkillGrid.Reposition();
        // After layout, the enclosing scroll view, if any, is reset to its start so the row does
        // not keep the previous scroll offset.
        var scroll = mSkillGrid.GetComponentInParent<UIScrollView>();
        if (null != scroll)
            scroll.ResetPosition();
    }

    private void SetAttributeShow()
    {
        RoleConfig role_cfg = mData.baseData;
        Utils.clearChild(mPorpGrild.transform);
        // The key is the hero Sid joined with its originalStar; upProp is indexed by
        // mData.AddQualifications.
        RoleStarConfig star_propCfg = GameConfig.get<RoleStarConfig>(role_cfg.Sid + role_cfg.originalStar);
        // Four growth rows are always added in this order: MaxHp, Attack, PArmor and MArmor, each
        // with its localized label before the value.
        string porpValue = GameUtils.getArrPropValue(star_propCfg.upProp[mData.AddQualifications], "MaxHp");
        GameObject porp_obj= NGUITools.AddChild(mPorpGrild.gameObject, mLabelPre.gameObject);
        porp_obj.SetActive(true);
        porp_obj.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroHPGrowUp") + porpValue + "[-]";

        porpValue = GameUtils.getArrPropValue(star_propCfg.upProp[mData.AddQualifications], "Attack");
        GameObject porp_obj2 = NGUITools.AddChild(mPorpGrild.gameObject, mLabelPre.gameObject);
        porp_obj2.SetActive(true);
        porp_obj2.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroAttkGrowUp") + porpValue + "[-]";

        porpValue = GameUtils.getArrPropValue(star_propCfg.upProp[mData.AddQualifications], "PArmor");
        GameObject porp_obj3 = NGUITools.AddChild(mPorpGrild.gameObject, mLabelPre.gameObject);
        porp_obj3.SetActive(true);
        porp_obj3.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroPhysicalDefGrowUp") + porpValue + "[-]";

        porpValue = GameUtils.getArrPropValue(star_propCfg.upProp[mData.AddQualifications], "MArmor");
        GameObject porp_obj4 = NGUITools.AddChild(mPorpGrild.gameObject, mLabelPre.gameObject);
        porp_obj4.SetActive(true);
        porp_obj4.GetComponent<FUILabel>().text = "[FFBD1F]" + Lang.get("heroNianLiGrowUp") + porpValue + "[-]";

        for (int i = 0; i < role_cfg.showProp.Length;i ++ )
        {
            string key = Lang.get(role_cfg.showProp[i]);
            long value = mData.GetRealyValueByPropName(role_cfg.showProp[i]);
            // Shown properties with a value of zero or less get no row; the rest show the
            // localized name, a full-width colon and the value.
            if (value<=0)continue;
            porpValue = key + "：" + value;
            GameObject porpObj = NGUITools.AddChild(mPorpGrild.gameObject, mLabelPre.gameObject);
            porpObj.SetActive(true);
            porpObj.GetComponent<FUILabel>().text = porpValue;
        }
        // Sets the flag instead of calling Reposition, so NGUI lays out the grid on its next
        // update.
        mPorpGrild.repositionNow = true;
    }

    void RectInit()
    {
        Camera cameraUI = find<Camera>(Main.inst.UI_NGUIRoot.transform, "Camera");
        Vector3 posLeftDown = mTrans.Find("Content/BgPanel/LeftDown").position;
        Vector3 posRightTop = mTrans.Find("Content/BgPanel/RightTop").position;
        posLeftDown = cameraUI.WorldToScreenPoint(posLeftDown);
        posRightTop = cameraUI.WorldToScreenPoint(posRightTop);
        mRect = new Rect(posLeftDown.x, posLeftDown.y, posRightTop.x - posLeftDown.x, posRightTop.y - posLeftDown.y);
    }

    protected override void onClickShare(GameObject go)
    {
        base.onClickShare(go);
        StartCoroutine(Utils.CutScreen(mRect, (tex2d)=>
        {
            Save(tex2d, 0, Lang.get("share_msg_Title"),
                Lang.get("share_msg_HeroInfo", UserInfoModel.inst.Nickname, UserInfoModel.inst.Uid, UserInfoModel.inst.ServerName, mData.baseData.name, mData.Star.ToString(), GameUtils.getStageStr( mData.Stage), mData.Lv.ToString()) );
        }));
    }
}
