/*
 * Shows the Current hero's skins from RoleSkinModel as a list, with a head preview, the chosen
 * skin's description and one commit button that either switches to an owned skin or opens the
 * unlock widget. Awake finds widgets and templates, Start wires the buttons and builds the view.
 * curChooseSkin, an index into mData.skinConfigs, drives the head, description and button label. A
 * skin switch is sent to the server, and the model's skin in use changes only in its reply.
 */
using UnityEngine;
using System;
using static Def;

public class RoleSkinView : BaseView
{
    private RoleSkinModel mModel;
    private Transform mSkinPre;
    private FUIButton mLeftBtn;
    private FUIButton mRightBtn;
    private UITable mTable;
    private UIScrollView mScrollRect;

    private RoleSkinData mData;
    private FUIButton mCommitBtn;
    private int curChooseSkin;
    private Transform mHeroItem;
    private Transform mHeroItemRoot;
    private FUILabel mHeroIntroduce;//英雄简介
    public int CurChooseSkin
    {
        get { return curChooseSkin; }
        set
        {
            // Out-of-range indexes are ignored, leaving both the choice and the button unchanged.
            if (value >= 0 && value < mData.skinConfigs.Count)
            {
                curChooseSkin = value;
                SetBtnState();
            }
        }
    }
    protected override void Awake()
    {
        base.Awake();
        mModel = RoleSkinModel.inst;
        Transform tMain = this.transform.Find("Content");
        mScrollRect = this.find<UIScrollView>(tMain, "ScrollRect");
        mTable = this.find<UITable>(mScrollRect.transform, "Table");
        mLeftBtn = this.find<FUIButton>(tMain, "btns/leftBtn");
        mRightBtn = this.find<FUIButton>(tMain, "btns/rightBtn");
        // Templates from TransfDic are cloned by GetWidgets rather than shown directly.
        mSkinPre = this.ViewInfo.TransfDic["skin"];
        this.find<FUIButton>(tMain, "btns/exitBtn").OnClickCallback = OnClickClose;
        mCommitBtn = this.find<FUIButton>(tMain, "Introduce/CommitBtn");
        mHeroItem = this.ViewInfo.TransfDic["heroItem"];
        mHeroItemRoot = tMain.Find("Introduce/HeroHead");
        mHeroIntroduce = this.find<FUILabel>(tMain, "Introduce/Text");
    }
    protected override void Start()
    {
        base.Start();
        mLeftBtn.OnClickCallback = OnClickLeft;
        mRightBtn.OnClickCallback = OnClickRight;
        mCommitBtn.OnClickCallback = OnClickActive;
        this.InitView();
    }

    private void InitView()
    {
        // RoleSkinModel.Current must be set before the view opens, since every method here reads
        // mData.
        mData = mModel.Current;
        SetSomeBtnActive();
        InitAllSkinMessage();
        RefreshHeroHead();
    }
    public void RefreshHeroHead()
    {
        // The first call builds the head from the template using the skin in use; later calls
        // reuse that child and show the chosen skin.
        if (mHeroItemRoot.childCount > 0)
        {
            CommonUserHead item = mHeroItemRoot.GetChild(0).GetComponent<CommonUserHead>();
            item.ShowUserHead(new UserInfo(mData.skinConfigs[curChooseSkin].id)
            {
                 C_icon = GameUtils.GetUserIcon(mData.skinConfigs[curChooseSkin].id),
                 C_lv = 0
            });
        }
        else
        {
            CommonUserHead item = this.GetWidgets<CommonUserHead>(mHeroItem, mHeroItemRoot);
            item.ShowUserHead(new UserInfo(mData.currentSkinSid)
            {
                 C_icon = GameUtils.GetUserIcon(mData.currentSkinSid),
                 C_lv = 0
            });
        }
        RefreshHeroIntroduce();
    }

    public void RefreshHeroIntroduce()
    {
        mHeroIntroduce.text = mData.skinConfigs[curChooseSkin].des;
    }
    private void SetSomeBtnActive()
    {
        // The arrows are shown only when more than three skins exist.
        if (mData.skinConfigs.Count > 3)
        {
            this.mLeftBtn.gameObject.SetActive(true);
            this.mRightBtn.gameObject.SetActive(true);
        }
        else
        {
            this.mLeftBtn.gameObject.SetActive(false);
            this.mRightBtn.gameObject.SetActive(false);
        }
    }
    private void InitAllSkinMessage()
    {
        Utils.clearChild(this.mTable.transform);
        // Writes the field, not the property, so SetBtnState is called explicitly below; if no
        // skin matches, the previous index, initially 0, stays.
        for (int i = 0; i < mData.skinConfigs.Count; i++)
        {
            if (mData.currentSkinSid == mData.skinConfigs[i].id)
                curChooseSkin = i;
        }
        for (int j = 0; j < mData.skinConfigs.Count; j++)
        {
            RoleSkinMessageWidget widget = this.GetWidgets<RoleSkinMessageWidget>(mSkinPre, mTable.transform);
            widget.UpdateView(j, mData.skinConfigs[j]);
        }
        this.SetBtnState();
        this.mTable.Reposition();
        this.mScrollRect.ResetPosition();
    }

    public void OpenActiveWidgets(RoleSkinConfig cfg)
    {
        RoleSkinActiveWidget widget = this.GetWidgets<RoleSkinActiveWidget>(ViewInfo.TransfDic["active"], this.transform);
        widget.UpdateView(cfg);
        // After a successful unlock the head and button are refreshed so the skin shows as owned.
        widget.AddEvent(eEventName.Success, args =>
        {
            RefreshHeroHead();
            SetBtnState();
        }, true, false);
    }
    #region button call
    private void OnClickLeft(GameObject go)
    {

    }
    private void OnClickRight(GameObject go)
    {

    }
    private void OnClickClose(GameObject go)
    {
        this.Close();
    }
    public void OnClickActive(GameObject go)
    {
        RoleSkinConfig config = this.mData.skinConfigs[curChooseSkin];
        // An owned skin already in use does nothing, an owned one not in use is sent to the
        // server, and an unowned one opens the unlock widget.
        if (mModel.ActiveSkinBy(config.id))
        {
            if (!mModel.IsUseSkinBy(config.id))
            {
                GameNetBase.getNet<RoleSkinNet>().UseSkin(config.roleSid, config.id, delegate
                {
                    // Runs only after the server replies: the skin in use changes, listeners
                    // receive the hero sid, and all props of the hero's RoleData are updated.
                    mModel.Current.currentSkinSid = config.id;
                    GlobalEvent.dispatch(eEventName.RoleChangeSkinMessage, mData.roleSid);
                    RefreshHeroHead();
                    RoleData roleData = BagModel.inst.GetRoleDataBySid(config.roleSid);
                    roleData.OnUpdateProp(Def.ePropType.All);
                    SetBtnState();
                });
            }
        }
        else
        {
            this.OpenActiveWidgets(config);
        }
    }
    #endregion

    #region 点击按钮的显示修改
    public void SetBtnState()
    {
        RoleSkinConfig roleSkin = mData.skinConfigs[curChooseSkin];
        FUILabel tLab = mCommitBtn.transform.Find("Label").GetComponent<FUILabel>();
        // A skin with active 0 is not open yet, so its button is greyed whether or not it is
        // owned.
        if (roleSkin.active.Equals(0))
        {
            //皮肤未开启
            GameUtils.SetBtnGary(mCommitBtn, false, true);
            tLab.text = Lang.get("roleSkin_notOpen");
            return;
        }
        //1解锁状态
        if (mModel.ActiveSkinBy(roleSkin.id))
        {
            if (mModel.IsUseSkinBy(roleSkin.id))
            {
                //2正在使用
                tLab.text = Lang.get("roleSkin_use2");
                //3使用按钮置灰
                GameUtils.SetBtnGary(mCommitBtn, false, true);
            }
            else
            {
                //5==没在使用
                tLab.text = Lang.get("roleSkin_use");
                GameUtils.SetBtnGary(mCommitBtn, false, false);
            }

        }
        else
        {
            //解锁按钮可用
            tLab.text = Lang.get("VipChange_Hint04");
            GameUtils.SetBtnGary(mCommitBtn, false, false);
        }
    }
    #endregion
}
