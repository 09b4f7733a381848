/*
 * Shows the detail page for the role currently held in HeroRoleModel.inst.mRoleData. Init resolves
 * the widgets and subscribes to skin changes, and OnDestroy removes that subscription. UpdateData
 * reads the role and builds the growth rows and stat rows. For a non-null role it then calls
 * SetTitle for the name and experience and SetTx for the frame, stars and head.
 */
using UnityEngine;
using System;

public class RoleInfoDetail : BaseViewWidgets
{
    private GameObject mRwjs;
    private FUILabel mJs;
    private GameObject mSxcz;
    private UIGrid mGrid;
    private FUILabel mProp;
    private GameObject mStarProfeb;
    private UIGrid mStarGrid;

    private GameObject mTx;
    private UISprite mNei;
    private UISprite mWai;
    private FUITexture mTex;

    private Transform mStagePlus;

    private GameObject mTitle;
    private FUILabel mName;
    private FUILabel mJy;
    private FUIButton mBtnTj;

    private FUIButton UI_Share;
    private FUILabel mAptitudeLab;
    /// <summary>
    /// Set in UpdateData and used by SetTx to name the two frame sprites.
    /// </summary>
    private int mProductOrder = 0;

    private RoleData mRoleData;
    public override void Init()
    {
        base.Init();
        mRwjs = transform.Find("Content/Rwjs").gameObject;
        mJs = Utils.FindObj<FUILabel>(mRwjs.transform, "Js");

        mSxcz = transform.Find("Content/Sxcz").gameObject;
        mGrid = Utils.FindObj<UIGrid>(mSxcz.transform, "Sx/Scroll/Grid");
        mProp = Utils.FindObj<FUILabel>(mSxcz.transform, "Sx/Prop");

        mAptitudeLab = Utils.FindObj<FUILabel>(transform, "Content/Hint/AptitudeLab");


        mTx = transform.Find("Content/Tx").gameObject;
        mNei = Utils.FindObj<UISprite>(mTx.transform, "Nei");
        mWai = Utils.FindObj<UISprite>(mTx.transform, "Wai");
        mTex = Utils.FindObj<FUITexture>(mTx.transform, "Texture");

        mStagePlus = mTx.transform.Find("StagePlus");

        mTitle = transform.Find("Content/Title").gameObject;
        mName = Utils.FindObj<FUILabel>(mTitle.transform, "Name");
        mJy = Utils.FindObj<FUILabel>(mTitle.transform, "Jy");
        mBtnTj = Utils.FindObj<FUIButton>(mTitle.transform, "BtnTj");
        UI_Share = transform.Find("Content/Share").GetComponent<FUIButton>();
        mStarGrid = mTx.transform.Find("StarContet").GetComponent<UIGrid>();
        mStarProfeb = transform.Find("Content/starItem").gameObject;
        find<FUILabel>(mRwjs,"Label").setText(Lang.get("HeroInfoDes"),new string[]{});

        GlobalEvent.add(eEventName.RoleChangeSkinMessage, onRoleChangeSkinMessage);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.RoleChangeSkinMessage, onRoleChangeSkinMessage);
    }

    protected override void Start()
    {
        base.Start();
        mBtnTj.OnClickCallback = OnTjClick;
        UI_Share.OnClickCallback = onClickShare;
    }

    /// <summary>
    /// Opens the handbook on its hero tab at this role's sid.
    /// </summary>
    private void OnTjClick(GameObject obj)
    {
        HandBookModel.s_instance.CurrentType = eHandBookType.Hero;
        GlobalEvent.dispatch(eEventName.HandBookShow, 0, mRoleData.Sid);
    }
    /// <summary>
    /// With product order 3, the sprite names become "3" and "3-outside". The head texture is
    /// loaded through the skin handler, so the normal path and the skin-change path share the same
    /// code.
    /// </summary>
    private void SetTx()
    {
        mNei.spriteName = mProductOrder + "";
        mWai.spriteName = mProductOrder + "-outside";
        GameUtils.SetPieceStageShow(mStagePlus, ClassStaticEx.ToInt(GameUtils.GetRoleStageBgSpriteName(mRoleData.Sid)), GameUtils.GetRoleStagePlusByRoleSid(mRoleData.Sid), false);
        onRoleChangeSkinMessage();
        InitStars(mRoleData.Star);
    }

    /// <summary>
    /// 初始化星星系统
    /// </summary>
    private void InitStars(int star)
    {

        int count = mStarGrid.transform.childCount;

        for (int i = 0; i < star; i++)
        {
            GameObject star_item;
            if (i < count)
                star_item = mStarGrid.transform.GetChild(i).gameObject;
            else
                star_item = NGUITools.AddChild(mStarGrid.gameObject, mStarProfeb);
            star_item.SetActive(true);
        }
        for (int i = star; i < count; i++)
            mStarGrid.transform.GetChild(i).gameObject.SetActive(false);
        mStarGrid.Reposition();
    }

    private void onClickShare(GameObject go)
    {
        // The share widget is parented under the root view, and it receives the role once it has
        // loaded.
        GetWidgets<RoleShareWidgets>("FaceBookShare/RoleShareWidgets",
            (cs) =>
            {
                cs.InitView(mRoleData);
            },
        this.RootView.transform);
    }

    /// <summary>
    /// When RoleMaxLv is not above the level, it shows fixed text instead of experience. Otherwise
    /// it shows progress within the current level.
    /// </summary>
    private void SetTitle()
    {
        mName.text = mRoleData.GetName(true, true);
        GameUtils.SetFUILabelPropByStage(mRoleData.Stage, mName, false);
        if (!(HeroRoleModel.inst.RoleMaxLv > mRoleData.Lv))
        {
            mJy.text = Lang.get("ScriptLang_314");
        }
        else
        {
            float allexp;
            float x;

            if (mRoleData.Lv <= 1)
            {
                allexp = mRoleData.GetLvNeedExp(mRoleData.Lv) * 1.0f;
                x = mRoleData.Exp * 1.0f;
            }
            else
            {
                // Exp is a running total, so the level's start threshold is subtracted. For
                // example, with Lv 3, need(3) = 300, need(2) = 120 and Exp = 200, the label shows
                // 80/180.
                allexp = mRoleData.GetLvNeedExp(mRoleData.Lv) - mRoleData.GetLvNeedExp(mRoleData.Lv - 1);
                x = mRoleData.Exp - mRoleData.GetLvNeedExp(mRoleData.Lv - 1);

                if (mRoleData.Lv == mRoleData.MaxLv)
                {

                    // At MaxLv, the shown progress is capped at the level's span.
                    if (x >= allexp)
                    {
                        x = allexp;
                    }
                }
            }

            mJy.text = Lang.get("teamExp") + x + "/" + allexp;
        }

    }

    public void UpdateData()
    {
        mRoleData = HeroRoleModel.inst.mRoleData;
        // The product order is the part of the stage sprite name before the first '-'; it picks
        // both frame sprites in SetTx. A null role data reads as the default "1-1".
        mProductOrder = ClassStaticEx.ToInt(GameUtils.GetRoleStageSpriteName(mRoleData).Split('-')[0]);
        if (mRoleData != null)
        {
            mJs.text = mRoleData.baseData.descEx;

            Utils.clearChild(mGrid.transform);
            RoleConfig roleConf = Config.get<RoleConfig>(mRoleData.baseData.Sid);
            RoleStarConfig roleStarConf = GameConfig.get<RoleStarConfig>(mRoleData.Sid + "" + mRoleData.Star);

            // The star config key joins the sid and the star count as text, so sid "101" at star 5
            // gives "1015". The row picked is indexed by AddQualifications.
            string wuGjz = GameUtils.getArrPropValue(roleStarConf.upProp[mRoleData.AddQualifications], "MaxHp");
            GameObject go = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
            go.name = "HPchengzhang";
            go.SetActive(true);
            go.GetComponent<FUILabel>().text = "[A52626]" + Lang.get("ScriptLang_315") + "：" + wuGjz + "[-]";

            wuGjz = GameUtils.getArrPropValue(roleStarConf.upProp[mRoleData.AddQualifications], "Attack");
            GameObject go2 = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
            go2.name = "attackchengzhang";
            go2.SetActive(true);
            go2.GetComponent<FUILabel>().text = "[A52626]" + Lang.get("ScriptLang_316") + "：" + wuGjz + "[-]";

            wuGjz = GameUtils.getArrPropValue(roleStarConf.upProp[mRoleData.AddQualifications], "PArmor");
            GameObject go3 = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
            go3.name = "wulifangyuchengzhang";
            go3.SetActive(true);
            go3.GetComponent<FUILabel>().text = "[A52626]" + Lang.get("ScriptLang_317") + "：" + wuGjz + "[-]";

            wuGjz = GameUtils.getArrPropValue(roleStarConf.upProp[mRoleData.AddQualifications], "MArmor");
            GameObject go4 = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
            go4.name = "nianlifangyuchengzhang";
            go4.SetActive(true);
            go4.GetComponent<FUILabel>().text = "[A52626]" + Lang.get("ScriptLang_318") + "：" + wuGjz + "[-]";

            // Aptitude shown is the base aptitude plus the added qualifications.
            mAptitudeLab.text = (mRoleData.baseData.Aptitude.ToInt() + mRoleData.AddQualifications).ToString();

            for (int i = 0; i < roleConf.showProp.Length; i++)
            {
                string prop = Lang.get(roleConf.showProp[i]);

                long val = mRoleData.GetRealyValueByPropName(roleConf.showProp[i]);


                // Props whose value is below 1 get no row.
                if (val < 1) continue;

                // Sums the bonus that each non-null equipped item gives to this prop.
                float eqiupval = 0;
                if (mRoleData.equips != null)
                    for (int j = 0; j < mRoleData.equips.Length; j++)
                    {
                        if (mRoleData.equips[j] == null) continue;

                        ItemConfig iconf = Config.get<ItemConfig>(mRoleData.equips[j]);
                        string value = GameUtils.getArrPropValue(iconf.propValue, roleConf.showProp[i]);
                        eqiupval += Utils.StrToInt(value);
                    }
                string text = "";
                // The base part is shown first, then the equipment bonus in green. For example, a
                // value of 500 with 120 from equipment shows 380 +120.
                if (eqiupval > 0)
                {
                    double val2 = val;
                    val2 -= eqiupval;
                    text = "[5F330D]" + prop + "：" + val2 + "[-]";
                    text += "[" + GameUtils.ColorToString(new Color(0.37254903f, 0.75686276f, 0.33333334f)) + "]+" + eqiupval + "[-]";
                }
                else
                {
                    text = "[5F330D]" + prop + "：" + val + "[-]";
                }
                GameObject prefab = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
                prefab.name = roleConf.showProp[i];
                prefab.SetActive(true);
                prefab.GetComponent<FUILabel>().text = text;
            }

            // The grid lays out its new rows on its next update, not immediately.
            mGrid.repositionNow = true;
        }
        else
        {
            mJs.text = "";
            Utils.clearChild(mGrid.transform);
        }
        if (mRoleData != null)
        {
            SetTitle();
            SetTx();
        }
    }

    private void onRoleChangeSkinMessage(params object[] args)
    {
        // The skin event can arrive before any role is loaded, so it is ignored until UpdateData
        // sets mRoleData.
        if (mRoleData == null) return;
        mTex.load(RoleSkinModel.inst.GetRoleHeadPath(mRoleData.baseData));
    }
}
