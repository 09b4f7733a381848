/*
 * Shows the player's profile panel: head, nickname, server, VIP, team level and experience, hero
 * limit, id and guild name. Awake looks up every widget by hierarchy path, Start wires the buttons
 * and listeners, and InitUserInfoData fills the labels from UserInfoModel and other models.
 * InitUserInfoData reads fields that only Awake sets, so it needs the view to have awoken first.
 * Most buttons hand off to other views, child widgets or SDK messages. The rename window reports
 * back through UserInfoNameRefresh, which only updates the name label here.
 */
using UnityEngine;

public class UserInfoView : BaseView
{
    FUIButton closeBtn;

    Transform head;                         //头像
    FUIButton changeIconBtn;                //更换头像
    FUILabel userName;                      //名字
    FUIButton changeNameBtn;                //更换名字
    FUILabel userLevel;                     //等级
    FUIButton m_cancellation;//账户注销
    FUILabel mTeamLevelFull; //团队等级满级
    FUILabel userExpLabel;                  //玩家经验标签
    FUIProgress userExpProgress;            //玩家经验进度条
    FUILabel mUserExp; //玩家经验
    FUILabel upperLimit;                     //等级上线
    FUILabel unionName;                      //联盟名称
    FUIButton cdkey;                      //cdkey
    FUIButton gameSettings;                  //游戏设置
    Transform Vip;                             //vip
    FUILabel m_UserId;
    private UILabel mFullLevel;
   private FUILabel mServerName;
    private FUILabel mServerTime;
    private FUIButton  UI_Share;
    private FUIButton mTitleBtn;//称号
    private GameObject mTitlePoint;
    private FUIButton mAccountBtn;//账号中心
    private FUIButton mServiceBtn;//客服中心
    private FUIButton mCopyBtn;//复制
    private CommonUserHead mUserHead;
    protected override void Awake()
    {
        base.Awake();

        closeBtn                        = find<FUIButton>("Content/WindowBackground/Close");
 
        head                            = find<Transform>("Content/Head");
        changeIconBtn                   = find<FUIButton>("Content/ChangeHeadBtn");
        userName                        = find<FUILabel>("Content/Name");
        changeNameBtn                   = find<FUIButton>("Content/ChangeName/ChangeName");
        mCopyBtn = find<FUIButton>("Content/Copy/Copy");

     Vip = find<Transform>("Content/Vip");
        M_mask = find<Transform>("Mask").gameObject;
        userLevel                       = find<FUILabel>("Content/Up/TeamLevel");
        mTeamLevelFull = find<FUILabel>("Content/Up/TeamLevelFull");

        userExpLabel                    = find<FUILabel>("Content/Up/TeamExp");
        userExpProgress                 = find<FUIProgress>("Content/Up/TeamExp/ExpProgress");
        // Text inside the progress bar that shows the current/max experience.
        mUserExp = userExpProgress.transform.Find("Label").GetComponent<FUILabel>();
        find<FUILabel>(transform, "Content/Up/LevelLimit").setText(Lang.get("HeroLvLimit"));
        upperLimit = find<FUILabel>("Content/Up/LevelLimit/val");
        m_UserId = find<FUILabel>("Content/Up/Id/val");
        unionName                       = find<FUILabel>("Content/Down/UnionName/val");
        cdkey         = find<FUIButton>("Content/CDKEY");
        gameSettings                    = find<FUIButton>("Content/GameSettings");
        // The settings button is hidden from the start, though Start still wires its handler.
        gameSettings.gameObject.SetActive(false);
        mFullLevel = find<UILabel>("Content/Up/TeamExp/FuLllevel");
        m_cancellation = find<FUIButton>("Content/Cancellation");
        UI_Share = find<FUIButton>("Content/Share");
        UI_Share.gameObject.SetActive(true);
        mAccountBtn = transform.Find("Content/account/ChangeName").GetComponent<FUIButton>();
        mServiceBtn = transform.Find("Content/customer/ChangeName").GetComponent<FUIButton>();
        mTitleBtn = transform.Find("Content/titleBtn").GetComponent<FUIButton>();
        mTitlePoint = mTitleBtn.transform.Find("point").gameObject;
        mServerName = find<FUILabel>(transform, "Content/ServerName");
        mServerTime = find<FUILabel>(transform, "Content/ServerTime");

    }

    protected override void Start()
    {
        base.Start();

        UIEventListener.Get(closeBtn.gameObject).onClick    = OnClickClose;

        changeIconBtn.OnClickCallback                       = OnClickChangeUserIcon;
        changeNameBtn.OnClickCallback                       = OnClickChangeName;
        cdkey.OnClickCallback                               = OnClickCdKey;
        m_cancellation.OnClickCallback = OnClickCancellation;
        gameSettings.OnClickCallback = OnClickGameSettings;
        UI_Share.OnClickCallback = onClickShare;
        mCopyBtn.OnClickCallback = onClickCopy;
        mAccountBtn.OnClickCallback = OnAccountClick;
        mServiceBtn.OnClickCallback = OnServiceClick;
        mTitleBtn.OnClickCallback = OnTitleClick;
        // This listener is removed again in OnDestroy; the title listener is registered through
        // AddEventListenerTarget instead.
        GlobalEvent.add(eEventName.UserInfoNameRefresh, OnRefreshName);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TitleChange, OnTitleChange);
        // Passes the title button to FunOpenManager for the AchieveMent check, then sets its red
        // point.
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent, mTitleBtn.gameObject);
        SeTitleRedPoint();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserInfoNameRefresh, OnRefreshName);
    }
    public void InitUserInfoData()
    {
        // The head widget is created once and reused; each call redraws it with the current level
        // and title.
        if (null == mUserHead)
            mUserHead = GetWidgets<CommonUserHead>(ViewInfo.TransfDic["UserHead"], head);
        mUserHead.ShowUserHead(new UserInfo(UserInfoModel.inst.Lv) { C_showExp = true, C_title = TitleModel.inst.CurTitle }, null);
        MainUIView mainView = getView<MainUIView>();
        // The coroutine runs on this component, so Unity stops it if this view is destroyed.
        if (mainView != null)
            StartCoroutine(mainView.ClientsMassagesShow());

        userName.text = UserInfoModel.inst.Nickname;
        mServerName.text = UserInfoModel.inst.ServerName;
        mServerTime.text = STime.TimeFormatConversion(STime.getNowDateTime(), "yyyy-MM-dd HH:mm");
        Vip.Find("Label").GetComponent<FUILabel>().text = UserInfoModel.inst.vip.ToString();
        userLevel.text                                      = Lang.get("teamLevel") + UserInfoModel.inst.Lv;
        userExpLabel.text                                   = Lang.get("teamExp");
        // At level 1 or below, the bar shows total experience against GetExpByLv(Lv). Higher
        // levels show only the progress inside the current level, treating GetExpByLv as
        // cumulative thresholds. Example: GetExpByLv(4) = 1000, GetExpByLv(3) = 600 and Exp = 750
        // at level 4 give 150/400.
        if (UserInfoModel.inst.Lv - 1 <= 0)
        {
            userExpProgress.gameObject.SetActive(true);
            mFullLevel.gameObject.SetActive(false);
            mTeamLevelFull.gameObject.SetActive(false);
            userExpProgress.SetMaxValue(UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv));
            userExpProgress.SetValue(UserInfoModel.inst.Exp);
            mUserExp.setText(userExpProgress.Value + "/" + userExpProgress.MaxValue);
        }
        else
        {         
            float maxLvExp = UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv) - UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv - 1);
            float curLvExp = UserInfoModel.inst.Exp - UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv - 1);
            // mTeamLevelFull is hidden in both branches; only mFullLevel marks a full level.
            mTeamLevelFull.gameObject.SetActive(false);
            // Experience at or above the level's span replaces the bar with the full-level label.
            if (curLvExp >= maxLvExp)
            {
                mFullLevel.gameObject.SetActive(true);
                userExpProgress.gameObject.SetActive(false);
            }
            else
            {
                userExpProgress.gameObject.SetActive(true);
                mFullLevel.gameObject.SetActive(false);
                userExpProgress.SetMaxValue(maxLvExp);
                userExpProgress.SetValue(curLvExp);
                mUserExp.setText(curLvExp + "/" + maxLvExp);
            }
            // At MaxLevel the full-level label is shown whatever the experience.
            if (UserInfoModel.inst.Lv == UserInfoModel.inst.MaxLevel)
            {
                mFullLevel.gameObject.SetActive(true);
                userExpProgress.gameObject.SetActive(false);
            }
        }
        upperLimit.text = UserInfoModel.inst.roleUpperLimit.ToString();//领主战最大可上阵英雄数量
        m_UserId.text = UserInfoModel.inst.Uid;//玩家ID
        // A null or empty guild name shows the not-joined text.
        unionName.text = string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) ?
            Lang.get("notJoinSociaty") : SociatySystemModel.s_instance.m_sociatyName;
    }
    /// <summary>
    /// In the editor the id goes to the system clipboard through Unity's TextEditor. On devices the
    /// copy is left to the SDK's setClipboard message. The tip is shown either way, without
    /// checking whether the copy worked.
    /// </summary>
    void onClickCopy(GameObject go) 
    {
        if (UnityEngine.Application.isEditor)
        {
            TextEditor te = new TextEditor();
            te.content = new GUIContent(m_UserId.text);
            te.OnFocus();
            te.Copy();
        }
        else
        {
            SDKHandler.inst.SendMsg("setClipboard", new object[] { m_UserId.text });
        }       
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_547"));
    }

    void OnAccountClick(GameObject go) 
    {
        SDKHandler.inst.SendMsg("ykShowAccAndCustomer");
    }
    void OnServiceClick(GameObject go)
    {
        SDKHandler.inst.SendMsg("enterSocial");
    }
    void OnTitleClick(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.TitleViewShow);
    }
    /// <summary>
    /// Opens the share widget under the main view with an empty load callback; without a main view
    /// nothing happens.
    /// </summary>
    void onClickShare(GameObject go)
    {
           MainUIView mainView = getView<MainUIView>();
        if (mainView != null)
        {
            mainView.GetWidgets<LineupShareWidgets>("FaceBookShare/LineupShareWidgets", new CallBack<LineupShareWidgets>(nul =>
            {
            }), mainView.transform, false);
        }       

    }
    private void OnClickCdKey(GameObject arg0)
    {
	    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notSupport"), Vector3.zero);
    }
    /// <summary>
    /// Opens the rename window and calls InitUserNameWin with isGuide false, so its cancel button
    /// is shown and a first rename uses the BtnModel_1 row.
    /// </summary>
    private void OnClickChangeName(GameObject arg0) 
    {
        GetWidgets<UserInfoNameWinWidgets>("ViewWidgets/UserInfoNameWin", (UserInfoNameWinWidgets view) =>
        {
            view.InitUserNameWin();
        }, transform, false);
    }

    private void OnClickChangeUserIcon(GameObject arg0)
    {
        UserInfoHeadIconWidgets headIconWidget = GetWidgets<UserInfoHeadIconWidgets>(ViewInfo.TransfDic["UserHeadIcon"], transform);
    }

    /// <summary>
    /// After closing, asks listeners to refresh base data.
    /// </summary>
    private void OnClickClose(GameObject arg0)
    {
        Close();
        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
    }

    private void OnClickGameSettings(GameObject arg0)
    {
        GlobalEvent.dispatch(eEventName.GameSetShow);
    }

    /// <summary>
    /// Re-reads only the nickname; the other labels keep the values set by InitUserInfoData.
    /// </summary>
    private void OnRefreshName(params object[] args)
    {
        userName.text = UserInfoModel.inst.Nickname;
    }

    /// <summary>
    /// Asks for confirmation first. Only button index 1 sends the SDK's loginout message; any other
    /// index does nothing here.
    /// </summary>
    private void OnClickCancellation(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            title = "",
            content = Lang.get("ScriptLang_548"),
            maxDepth = true,
            btns = Lang.get("cancelOrSureSpace"),
            tag = "MessageBox",
            zPos = -500,
            callback = (int type, object[] args) =>
            {
                if (type == 1)
                {
                    //账户注销SDK功能
                    SDKHandler.inst.SendMsg("loginout");
                }
            }
        });
    }

    /// <summary>
    /// Shows the account and customer-service entries, which are the buttons' parents, only on
    /// Android and hides them on every other platform.
    /// </summary>
    private void SetAccountBtnShow()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mAccountBtn.transform.parent.gameObject.SetActive(true);
            mServiceBtn.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            mAccountBtn.transform.parent.gameObject.SetActive(false);
            mServiceBtn.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the head with the new title only if the head has been built, and refreshes the title
    /// red point in every case.
    /// </summary>
    void OnTitleChange(params object[] args)
    {
        if(mUserHead!=null)
        {
            mUserHead.ShowUserHead(new UserInfo(UserInfoModel.inst.Lv) { C_showExp = true, C_title = TitleModel.inst.CurTitle }, null);
        }
        SeTitleRedPoint();
    }
    /// <summary>
    /// The red point mirrors TitleModel.IsRedPoint at the moment of the call; it is refreshed in
    /// Start and on each TitleChange.
    /// </summary>
    void SeTitleRedPoint()
    {
        bool isTrue= TitleModel.inst.IsRedPoint();
        mTitlePoint.SetActive(isTrue);
    }
}
