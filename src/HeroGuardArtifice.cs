/*
 * Shows the current role's guard outfit, four artifice slots and a list with one description row
 * per slot. SetData stores the skill data and runs InitData, which loads the outfit and picks the
 * background from the role's bg icon and the guard stage. InitData then opens or locks each slot
 * by comparing the stage with the per-slot thresholds in mCon.artificeToOpenStage, and rebuilds
 * the descriptions. Clicking an open slot shows a HeroGuardArtificeDetail panel, which is loaded
 * once and then reused; clicking a locked slot shows a tip. RefreshArtifice redraws one slot and
 * the description list, and the GuardActived event replays the activation effect.
 */
using System;
using UnityEngine;

public class HeroGuardArtifice : BaseViewWidgets
{
    private Transform mContent;

    //衣服部分
    private FUITexture mStoleCloth;
    private FUITexture mBg;
    private GameObject mClothBgBuleRE;
    private GameObject mClothBgYellowRE;

    //奇物部分
    private FUIButton[] mArtificeBtn;
    private UIGrid mGrid;
    private GameObject mDescItem;
    private GameObject mActivedEffect;

    private HeroGuardModel mModel;
    private HeroGuardSkillData mData;
    private HeroGuardArtificeOtherConfig mCon;

    private HeroGuardArtificeDetail mHeroGuardArtificeDetail;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");

        //衣服背景部分
        mBg = mContent.Find("bg").GetComponent<FUITexture>();
        mClothBgBuleRE = mBg.transform.Find("Effect").gameObject;
        mClothBgYellowRE = mBg.transform.Find("Effect2").gameObject;
        mStoleCloth = mContent.Find("cloth").GetComponent<FUITexture>();

        //奇物部分
        mArtificeBtn = new FUIButton[4];
        Transform root = mContent.Find("artificeRoot");
        for (int i = 0; i < mArtificeBtn.Length; i++)
            mArtificeBtn[i] = root.GetChild(i).GetComponent<FUIButton>();
        mGrid = mContent.Find("artificeScroll/grid").GetComponent<UIGrid>();
        mDescItem = mContent.Find("descItem").gameObject;
        mActivedEffect = mContent.Find("activedEffect").gameObject;
        mModel = HeroGuardModel.Inst;

        // The listener is registered in Awake, so the effect can replay as soon as the widget
        // exists.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GuardActived, OnGuardActived);
    }

    protected override void Start()
    {
        base.Start();
        // Slot positions passed here are 1-based and match the keys of mData.artifice.
        for (int i = 0; i < mArtificeBtn.Length;i++ )
            InitBtnClick(mArtificeBtn[i], i + 1);
    }

    private void InitData()
    {
        //衣服
        StoleConfig storle = GameConfig.get<StoleConfig>(HeroRoleModel.inst.m_currentRoleConfig.Sid);
        if (storle != null)
            mStoleCloth.load(storle.icon);
        // Both background effects are switched off first, so that at most one of them is turned
        // back on below.
        mClothBgBuleRE.SetActive(false);
        mClothBgYellowRE.SetActive(false);

        // A role whose bg icon is exactly "BgTexture/tex_1" gets the blue set and any other role
        // gets the yellow set; stage 0 or below loads the still image, and a higher stage loads
        // the "_run" image and turns on the matching effect.
        if (HeroRoleModel.inst.mRoleData.baseData.bgIcon.Equals("BgTexture/tex_1"))
        {
            if (mData.stage <= 0)
                mBg.load("HeroGuard/bg/blue");
            else
            {
                mBg.load("HeroGuard/bg/blue_run");
                mClothBgBuleRE.SetActive(true);
            }
        }
        else
        {
            if (mData.stage <= 0)
                mBg.load("HeroGuard/bg/yellow");
            else
            {
                mBg.load("HeroGuard/bg/yellow_run");
                mClothBgYellowRE.SetActive(true);
            }
        }


        //奇物
        mCon = GameConfig.get<HeroGuardArtificeOtherConfig>("1");

        for (int i = 0; i < mCon.artificeToOpenStage.Length; i++)
        {
            // A slot opens once the stage reaches its threshold; with thresholds {1, 3, 5, 7} and
            // stage 3, slots 1 and 2 are open and slots 3 and 4 stay locked.
            if (mData.stage >= mCon.artificeToOpenStage[i])
            {
                InitArtificeItem(i + 1, true);
            }
            else
            {
                InitArtificeItem(i + 1, false);
            }
        }
        // The outfit is tinted black until the guard has at least stage 1.
        if (mData.stage <= 0)
            mStoleCloth.color = Color.black;
        else
            mStoleCloth.color = Color.white;

        InitArtificeDesc();
    }

    private void InitArtificeItem(int pos,bool isOpen)
    {
        Transform btnTran = mArtificeBtn[pos - 1].transform;

        GameObject notEquip = btnTran.Find("artificeItem/notEquip").gameObject;
        GameObject lockGO = btnTran.Find("artificeItem/lock").gameObject;
        FUITexture bg = btnTran.Find("artificeItem").GetComponent<FUITexture>();
        FUITexture itemIcon = btnTran.Find("artificeItem/icon").GetComponent<FUITexture>();
        GameObject effect = btnTran.Find("effect").gameObject;

        effect.SetActive(false);
        
        // A locked slot clears its icon and label, hides the not-equipped marker, and shows the
        // default background tinted black.
        lockGO.SetActive(!isOpen);
        if (!isOpen)
        {
            itemIcon.mainTexture = null;
            btnTran.Find("desc").GetComponent<FUILabel>().text = "";
            notEquip.SetActive(false);
            bg.load("HeroGuard/bg/1");

            bg.GetComponent<FUITexture>().color = new Color(0, 0, 0, 1);
        }
        else
        {
            btnTran.Find("desc").GetComponent<FUILabel>().text = "";
            GameObject itemBg = btnTran.Find("artificeItem").gameObject;
            bg.color = Color.white;
            // If the slot is equipped, the model loads the quality background and the icon from
            // the artifice id; otherwise the slot gets the default background, an empty icon and
            // the not-equipped marker.
            if (mData.artifice.ContainsKey(pos))
            {
                notEquip.SetActive(false);
                mModel.SetArtificeItemIcon(itemBg.transform, mData.artifice[pos]);
            }
            else
            {
                bg.load("HeroGuard/bg/1");
                notEquip.SetActive(true);
                itemIcon.mainTexture = null;
            }
        }
    }

    private void InitArtificeDesc()
    {
        if (mCon == null)
            mCon = GameConfig.get<HeroGuardArtificeOtherConfig>("1");


        // Rows already in the grid are reused and new ones are cloned only past the current count,
        // so calling this again does not add duplicate rows.
        int count = mGrid.transform.childCount;
        for (int i = 0; i < mCon.artificeToOpenStage.Length; i++)
        {
            GameObject item;

            if (i < count)
                item = mGrid.transform.GetChild(i).gameObject;
            else
                item = NGUITools.AddChild(mGrid.gameObject, mDescItem);

            item.GetComponent<FUILabel>().text = Lang.get("HeroGuard_Artifice1", (i + 1));
            item.SetActive(true);

            // Each row text is chosen in three ways: the equipped artifice's config desc, the
            // "HeroGuard_NotEquip" text when the slot is open but empty, or the
            // "Store_SociatyUnLock" text while the stage is below the threshold.
            if (mData.stage >= mCon.artificeToOpenStage[i])
            {
                if (mData.artifice.ContainsKey(i + 1))
                {
                    HeroGuardArtificeConfig con = GameConfig.get<HeroGuardArtificeConfig>(mData.artifice[i + 1]);
                    item.transform.GetChild(0).GetComponent<FUILabel>().text = con.desc;
                }
                else
                    item.transform.GetChild(0).GetComponent<FUILabel>().text = Lang.get("HeroGuard_NotEquip");
            }
            else
                item.transform.GetChild(0).GetComponent<FUILabel>().text = Lang.get("Store_SociatyUnLock");
        }
        mGrid.Reposition();
    }

    private void InitBtnClick(FUIButton btn,int pos)
    {
        // The lambda captures the pos parameter of this call, so each button keeps its own slot
        // number instead of sharing a loop variable.
        btn.OnClickCallback = (GameObject go) =>
            {
                OnArtificeClick(btn, pos);
            };
    }

    public void SetData(HeroGuardSkillData data,bool isChange = false)
    {
        mData = data;
        InitData();
        // With isChange set, an open detail panel is closed after the view has been redrawn for
        // the new data.
        if (isChange && mHeroGuardArtificeDetail != null)
            mHeroGuardArtificeDetail.Close();
    }

    /// <summary>
    /// 刷新奇物
    /// </summary>
    /// <param name="pos"></param>
    public void RefreshArtifice(int pos)
    {
        // The slot is always drawn as open here, so callers should pass only a slot whose
        // threshold the stage already meets.
        InitArtificeItem(pos, true);
        InitArtificeDesc();
    }

    private void OnArtificeClick(FUIButton btn, int pos)
    {
        // This uses the same threshold test as InitData, so a locked slot only shows a tip naming
        // the stage it needs.
        if (mData.stage < mCon.artificeToOpenStage[pos - 1])
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("HeroGuard_ArtificeTips", GameUtils.GetStageDescAddValueForGuard(mCon.artificeToOpenStage[pos - 1])) });
        }
        else
        {
            // The UI is locked until the detail panel is fetched or refreshed (its SetData releases it).
            BaseView.LockUI(this + " -> OnArtificeClick");
            // The first click loads the detail widget and calls SetData in the load callback;
            // later clicks reuse the cached panel.
            if (mHeroGuardArtificeDetail == null)
                GetWidgets<HeroGuardArtificeDetail>("HeroGuardView/HeroGuardArtificeDetail", delegate(HeroGuardArtificeDetail view)
                {
                    mHeroGuardArtificeDetail = view;
                    mHeroGuardArtificeDetail.SetData(this, mData, pos, HeroRoleModel.inst.mRoleData.baseData);
                }, transform);
            else
                mHeroGuardArtificeDetail.SetData(this, mData, pos, HeroRoleModel.inst.mRoleData.baseData);
        }
    }

    private void OnGuardActived(params object[] args)
    {
        // Turning the object off and then on re-enables it even if it was already active, so its
        // enable-time playback starts again on every activation event.
        mActivedEffect.SetActive(false);
        mActivedEffect.SetActive(true);
    }
}
