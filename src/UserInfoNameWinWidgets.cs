/*
 * Runs the rename window: it proposes random names from three word lists, filters typed text,
 * checks and prices a request, and sends it as a global event. changeCancel and changeSure are
 * found only in InitUserNameWin, which turns on one of three button rows from UserRenameCount;
 * OnShow and the close callback then use those two buttons. A confirmed name goes
 * OnClickSureChangeName → onSendRename → UserInfoChangeName, and the answer comes back through
 * UserInfoChangeNameSucceed or OnChangeNameDef. alreadyShowName is shared by the random-name paths
 * and is cleared on cancel and on each send.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

 
public class UserInfoNameWinWidgets : BaseViewWidgets
{
    /// <summary>
    /// Names the generator has already put in the input this session; OnClickAutoNameBtn skips
    /// them.
    /// </summary>
    private List<string> alreadyShowName = new List<string>();
    public UIInput changeNameInput;
    public UILabel newNameLabel;
    public FUIButton newNameBtn;
    public FUILabel newNameTitle;
    public GameObject changeNameMask;
    public FUIButton changeCancel;
    public FUILabel changeCancelLabel;
    public FUIButton changeSure;
    public FUILabel changeSureLabel;

    /// <summary>
    /// Config ids 0, 1 and 2 give the first, last and middle word lists. Generated names are first
    /// + middle + last, cut to 18 characters.
    /// </summary>
    private WordConfig newFristName = GameConfig.get<WordConfig>(0.ToString());
    private WordConfig newLastName = GameConfig.get<WordConfig>(1.ToString());
    private WordConfig newMiddleName = GameConfig.get<WordConfig>(2.ToString());

    private System.Random rd = new System.Random();
    private string fristName = null;
    private string lastName = null;
    private string middleName = null;
    /// <summary>
    /// Set by onSendRename just before sending. UserInfoChangeNameSucceed stores this value as the
    /// nickname, not the input text.
    /// </summary>
    private string newName = null;
    private int m_model = 2;

    private GameObject m_model_0=null;
    private GameObject m_model_1 = null;
    private GameObject m_model_2 = null;
    protected override void Awake()
    {
        base.Awake();

        changeNameInput = Utils.FindObj<UIInput>(transform, "Input");
        newNameLabel = Utils.FindObj<UILabel>(transform, "Input/Label");
        newNameBtn = Utils.FindObj<FUIButton>(transform, "AutoNameBtn");
        newNameTitle = Utils.FindObj<FUILabel>(transform, "title");
        changeNameMask = Utils.FindObj<Transform>(transform, "Mask").gameObject;

        m_model_0 = transform.Find("BtnModel_0").gameObject;
        m_model_0.SetActive(false);
        m_model_1 = transform.Find("BtnModel_1").gameObject;
        m_model_1.SetActive(false);
        m_model_2 = transform.Find("BtnModel_2").gameObject;
        m_model_2.SetActive(false);

        // Closing from outside runs the cancel path while the cancel button is visible, so the
        // name history is cleared. In guide mode the button is hidden and nothing extra happens.
        CloseCallBack = (GameObject go) =>
        {
            if (changeCancel != null)
            {
                if (changeCancel.gameObject.activeInHierarchy)
                {
                    OnClickCancelChangeName(changeCancel.gameObject);
                }
            }
        };
    }

    protected override void Start()
    {
        base.Start();
        // Korean, VN and THAI cap input at 8 characters, all other languages at 16.
        if (Main.inst.LangType == Lang.EType.Korean || Main.inst.LangType == Lang.EType.VN || Main.inst.LangType == Lang.EType.THAI)
            changeNameInput.characterLimit = 8;
        else
            changeNameInput.characterLimit = 16;
        EventDelegate.Add(changeNameInput.onChange, this.OnInputChange);
    }
    /// <summary>
    /// Every edit replaces masked words with an empty string, so they vanish as they are typed.
    /// </summary>
    private void OnInputChange()
    {
        changeNameInput.value = GameUtils.ReplaceMaskWord(changeNameInput.value, "");
    }
    protected override void OnShow()
    {
        base.OnShow();

        newNameBtn.OnClickCallback = OnClickAutoNameBtn;
        changeCancel.OnClickCallback = OnClickCancelChangeName;
        changeSure.OnClickCallback = OnClickSureChangeName;

        GlobalEvent.add(eEventName.UserInfoChangeNameSuc, UserInfoChangeNameSucceed);
        GlobalEvent.add(eEventName.UserInfoChangeNameDef, OnChangeNameDef);
        GlobalEvent.add(eEventName.RefreshDataAndView, RefreshHandler);
    }

    /// <summary>
    /// Removes the handlers added in Start and OnShow and lets the main view show its background
    /// again, undoing what Update does.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDelegate.Remove(changeNameInput.onChange, this.OnInputChange);
        GlobalEvent.remove(eEventName.UserInfoChangeNameSuc, UserInfoChangeNameSucceed);
        GlobalEvent.remove(eEventName.UserInfoChangeNameDef, OnChangeNameDef);
        GlobalEvent.remove(eEventName.RefreshDataAndView, RefreshHandler);

        MainUIView mainView = Facade.getModuleView<MainUIController, MainUIView>();
        if (mainView != null)
        {
            mainView.setBeijingShow(true);
        }
    }

    /// <summary>
    /// Each frame keeps the main view's background hidden while this window exists; the base Update
    /// is not called.
    /// </summary>
    protected override void Update()
    {
        MainUIView mainView = Facade.getModuleView<MainUIController, MainUIView>();
        if (mainView != null)
        {
            mainView.setBeijingShow(false);
        }
    }
    /// <summary>
    /// A full data refresh closes the window and fires the same refresh events as a successful
    /// rename.
    /// </summary>
    public void RefreshHandler(params object[] args)
    {
        Close();
        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
        GlobalEvent.dispatch(eEventName.UserInfoNameRefresh);
    }

    /// <summary>
    /// Row choice: UserRenameCount 0 uses BtnModel_0 in guide mode and BtnModel_1 otherwise, 1 uses
    /// BtnModel_1, and any other value uses BtnModel_2 with the rmb icon, which matches the paid
    /// renames in OnClickSureChangeName. Example: count 3 → BtnModel_2.
    /// </summary>
    public void InitUserNameWin(bool isGuide = false)
    {
        m_model = UserInfoModel.inst.UserRenameCount;
        if (m_model == 0)
        {
            if (!isGuide)
            {
                changeCancel = Utils.FindObj<FUIButton>(transform, "BtnModel_1/Cancel");
                changeSure = Utils.FindObj<FUIButton>(transform, "BtnModel_1/Sure");
                m_model_1.SetActive(true);
            }
            else
            {
                changeCancel = Utils.FindObj<FUIButton>(transform,"BtnModel_0/Cancel");
                changeSure = Utils.FindObj<FUIButton>(transform, "BtnModel_0/Sure");
                m_model_0.SetActive(true);
            }
        }
        else if (1 == m_model)
        {
            changeCancel = Utils.FindObj<FUIButton>(transform, "BtnModel_1/Cancel");
            changeSure = Utils.FindObj<FUIButton>(transform, "BtnModel_1/Sure");
            m_model_1.SetActive(true);
        }
        else
        {
            changeCancel = Utils.FindObj<FUIButton>(transform, "BtnModel_2/Cancel");
            changeSure = Utils.FindObj<FUIButton>(transform, "BtnModel_2/Sure");
            m_model_2.SetActive(true);
            find<FUITexture>(m_model_2.transform, "icon").load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb), null, true);
            
        }

        changeCancelLabel = changeCancel.transform.Find("Label").GetComponent<FUILabel>();
        changeSureLabel = changeSure.transform.Find("Label").GetComponent<FUILabel>();

        // Guide mode leaves only the confirm button.
        if (isGuide)
        {
            changeCancel.gameObject.SetActive(false);
        }


        newNameTitle.text = Lang.get("inputNewName");
        changeSureLabel.text = Lang.get("sure");
        changeCancelLabel.text = Lang.get("cancel");


        // A name is proposed only when the input is empty. It is recorded so the generator will
        // not offer it again.
        if (string.IsNullOrEmpty(changeNameInput.value))
        {
            fristName = newFristName.name[rd.Next(0, newFristName.name.Length)];
            lastName = newLastName.name[rd.Next(0, newLastName.name.Length)];
            middleName = newMiddleName.name[rd.Next(0, newMiddleName.name.Length)];
            newName = fristName + middleName + lastName;
            if (newName.Length > 18)
                newName = newName.Substring(0, 18);
            changeNameInput.value = newName;
            alreadyShowName.Add(newName);
        }
    }

    /// <summary>
    /// Makes at most first-count × last-count passes. A pass draws a new name while the history is
    /// empty or newName is already in it. The first pass that finds newName unlisted shows it,
    /// records it and ends both loops. If every draw repeats, the input is left unchanged.
    /// </summary>
    private void OnClickAutoNameBtn(GameObject arg0)
    {
        bool isLoop = false;
        // Example: 5 first and 4 last words clear the history after 20 shown names; middle words
        // do not enter this limit.
        if (alreadyShowName.Count >= newFristName.name.Length * newLastName.name.Length)
        {
            alreadyShowName.Clear();
        }
        for (int i = 0; i < newFristName.name.Length; i++)
        {
            for (int j = 0; j < newLastName.name.Length; j++)
            {
                if (!(alreadyShowName.Count != 0 && !alreadyShowName.Contains(newName)) || newName == null)
                {
                    fristName = newFristName.name[rd.Next(0, newFristName.name.Length)];
                    lastName = newLastName.name[rd.Next(0, newLastName.name.Length)];
                    middleName = newMiddleName.name[rd.Next(0, newMiddleName.name.Length)];
                    newName = fristName + middleName + lastName;
                    if (newName.Length > 18)
                        newName = newName.Substring(0, 18);

                    // With an empty history the draw is recorded at once, so the next pass counts
                    // it as a repeat and draws again.
                    if (alreadyShowName.Count == 0)
                        alreadyShowName.Add(newName);

                    isLoop = true;
                }
                else
                {
                    Debug.LogError("1::" + newName);
                    changeNameInput.value = newName;
                    alreadyShowName.Add(newName);
                    isLoop = false;
                    break;
                }
            }
            if (!isLoop)
                break;
        }
    }

    private void OnClickCancelChangeName(GameObject arg0)
    {
        alreadyShowName.Clear();

        Close();
    }

    /// <summary>
    /// Checks run in order: a space is refused, masked words are stripped, and an empty result is
    /// refused. Renames while UserRenameCount is 0 or 1 go straight to onSendRename. Later ones
    /// cost 100 rmb and go through a message box whose confirm button calls onSendRename.
    /// </summary>
    private void OnClickSureChangeName(GameObject arg0)
    {
        Log.warning(changeNameInput.value);
        if (changeNameInput.value.Contains(" "))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserNameMaskWord"), Vector3.zero);
            return;
        }
        changeNameInput.value = GameUtils.ReplaceMaskWord(changeNameInput.value, "");
        if (string.IsNullOrEmpty(changeNameInput.value))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("nameNotNull"), Vector3.zero);
        }
        else
        {
            if (UserInfoModel.inst.UserRenameCount > 1)
            {
                //派发消息确认RMB不足 
                if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb) < 100)
                {
                    // Not enough rmb: button 0 closes the box and any other button opens recharge;
                    // no rename is sent.
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("RMBNotEnoughToHandle"),
                        btns = Lang.get("cancelOrRecharge"),
                        callback = (int types2, object[] args2) =>
                        {
                            if (types2 == 0)
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                            else
                            {
                                 GlobalEvent.dispatch(eEventName.ReChargeShow);
                            }
                        }
                    });
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrSure"),
                        content = Lang.get("tips_changeName"),
                        conditionIconType = Def.GoodsResType.rmb,
                        conditionLabel = Lang.get("cost"),
                        conditionNum = "x" + 100,
                        maxDepth = true,
                        callback = onSendRename,

                    });
                }

            }

            else
                onSendRename(1,null);

        }
    }
 /// <summary>
 /// type 0 is the cancel button. The name is checked against deny word configs 0 and 1 (only 0 when
 /// 1 is missing, none when 0 is missing), then against the current nickname, where AutoName
 /// appends a random character. Only a name passing every check is stored in newName and sent, with
 /// AutoName as the callback.
 /// </summary>
 private void onSendRename(int type, object args)
    {
        if (type == 0)
            return;
        alreadyShowName.Clear();
        DenyWordConfig cfg1 = GameConfig.get<DenyWordConfig>("0");
        DenyWordConfig cfg2 = GameConfig.get<DenyWordConfig>("1");
        if (cfg1 != null && cfg2 != null)
        {

            if (cfg1.HasDenyWord(changeNameInput.value) || cfg2.HasDenyWord(changeNameInput.value))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserNameMaskWord"), Vector3.zero);
                return;
            }
        }
        else if (cfg1 != null)
        {
            if (cfg1.HasDenyWord(changeNameInput.value))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserNameMaskWord"), Vector3.zero);
                return;
            }
        }

        if (changeNameInput.value.Equals(UserInfoModel.inst.Nickname))
        {
            AutoName();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserNameExist"), Vector3.zero);
            return;
        }
        newName = changeNameInput.value;
        GlobalEvent.dispatch(eEventName.UserInfoChangeName, changeNameInput.value, new CallBack(AutoName));
        
    }
    /// <summary>
    /// Keeps at most 7 characters and appends one random one. Example: "Dragonslayer" becomes
    /// "Dragons" plus one character, 8 in total; "Ann" becomes 4 characters.
    /// </summary>
    private void AutoName()
    {
        if (changeNameInput.value.Length < 7)
        {
            changeNameInput.value += GetRanStr();
        }
        else
        {
            changeNameInput.value = changeNameInput.value.Substring(0, 7) + GetRanStr();
        }
    }

    /// <summary>
    /// rand.Next(36) gives an index from 0 to 35, so the character always comes from the digits and
    /// lowercase letters at the front of the string.
    /// </summary>
    public string GetRanStr()
    {
        System.Random rand = new System.Random();
        string code = "0123456789abcdefghigklmnopqrstuvwxyzABCDEFGHIGKLMNOPQRSTUVWXYZ";
        return code.Substring(rand.Next(36), 1);
    }

    private void OnClickChangeNameMask(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// The 100 rmb charge is tested before UserRenameCount is incremented, matching the price check
    /// in OnClickSureChangeName: count 2 pays, while count 1 is free and becomes 2. The SDK then
    /// gets the new role details before the window closes and the refresh events fire.
    /// </summary>
    public void UserInfoChangeNameSucceed(params object[] args)
    {
        SDKHandler.inst.SendBIStep(eBIStep.PersonalName, null);
        if (UserInfoModel.inst.UserRenameCount > 1)
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, 100);
        UserInfoModel.inst.UserRenameCount++;
        UserInfoModel.inst.Nickname = newName;
        SDKHandler.inst.SendSDKUserInfo();
        SDKHandler.inst.SendMsg("createRole", new object[]{ UserInfoModel.inst.Uid,UserInfoModel.inst.Nickname,UserInfoModel.inst.ServerSid,UserInfoModel.inst.ServerName,STime.getNowUnixTime().ToString()});
        Close();
        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
        GlobalEvent.dispatch(eEventName.UserInfoNameRefresh);
    }

    /// <summary>
    /// UserName_Exist and UserName_NanmeErr show the same tip; an unknown code is shown as the raw
    /// args[0] text.
    /// </summary>
    private void OnChangeNameDef(params object[] args)
    {
        switch ((string)args[0])
        {
            case "UserName_Exist":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserNameExist"), Vector3.zero);
                break;
            case "UserName_NanmeErr":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserNameExist"), Vector3.zero);
                break;
            case "UserName_LengthErr":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("changeUserNameLengthErr"), Vector3.zero);
                break;
            default:
                GlobalEvent.dispatch(eEventName.SmallTipsShow,args[0] , Vector3.zero);
                break;
        }
    }
}
