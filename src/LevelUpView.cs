/*
 * Builds the level-up popup. ShowArgs[0] is the old level, ShowArgs[1] the new level, and an
 * optional ShowArgs[2] is a callback. Five rows are made by configuring the hidden template's
 * labels for each index and then cloning it, so each clone keeps the template's state at that
 * moment. A panel then shows either a function unlocked at the current level or, failing that, the
 * config returned by GetUnlockFunOpenConfigByUserLv. Closing through the mask, the close button or
 * the confirm button runs the FunOpenManager unlock check and then sets OldLv to Lv.
 */
using UnityEngine;

using System;

public class LevelUpView : BaseView 
{
    public GameObject mask;
    public FUIButton closeBtn;
    public GameObject template;
    public UIGrid sortObj;
    public UISprite bg;
    public FUILabel currentNum;
    public UISprite arrow;
    public FUILabel nextNum;
    public FUILabel attrName;
    public GameObject temp;
    public GameObject attrInfoObj;
    public FUILabel Info;

    private const int SHOWCOUNT = 5;
	private FUIButton m_Btn;

    private GameObject mFun;
    private FUILabel mFunLevelUpLabel;
    private UISprite mFunIcon;
    private FUILabel mFunName;
    private FUILabel mFunInfo;
    private FUITexture mTexture;

    protected override void Awake ()
    {
        base.Awake ();
        mask = FindObj<Transform>("Mask").gameObject;
        closeBtn = FindObj<FUIButton>("Content/WindowBackground/Close");
        sortObj = FindObj<UIGrid>("Content/SortObj");
        template = FindObj<Transform>("Content/Template").gameObject;
        bg = FindObj<UISprite> ("Content/Template/bg");
        currentNum = FindObj<FUILabel> ("Content/Template/AttrUp/AttrInfo/CurrentNum");
        nextNum = FindObj<FUILabel>("Content/Template/AttrUp/AttrInfo/NextNum");
        arrow = FindObj<UISprite> ("Content/Template/AttrUp/Arrow");
        // The row name label sits on the template root itself.
        attrName = FindObj<FUILabel> ("Content/Template");
        attrInfoObj = FindObj<Transform> ("Content/Template/AttrUp").gameObject;
        Info = FindObj<FUILabel>("Content/Template/Info");
		m_Btn = Utils.FindObj<FUIButton>(transform, "Content/Btn");

        mFun = transform.Find("Content/OpenFun").gameObject;
        mFunLevelUpLabel = Utils.FindObj<FUILabel>(mFun.transform, "Title/Label");
        mFunIcon = Utils.FindObj<UISprite>(mFun.transform, "Content/Icon");
        mFunName = Utils.FindObj<FUILabel>(mFun.transform, "Content/Name");
        mFunInfo = Utils.FindObj<FUILabel>(mFun.transform, "Content/Info");
        mTexture = find<FUITexture>(mFun.transform,"Content/Texture");
    }

    /// <summary>
    /// Returns null for a missing path instead of throwing, so a missing node shows up later as a
    /// null field.
    /// </summary>
    private T FindObj<T> (string path) where T : Component
    {
        Transform temp = transform.Find(path);

        if (temp != null)
        {
            return temp.GetComponent<T>();
        }

        return null;
    }

    protected override void OnShow ()
    {
        base.OnShow ();
        UIEventListener.Get (mask).onClick = OnCloseWin;
        closeBtn.OnClickCallback = OnCloseWin;
        m_Btn.OnClickCallback = OnCloseWin;
        InitLevelUpData ();
    }

    private void OnCloseWin (GameObject go)
    {
        // Checks unlocks across the OldLv to Lv range first. OldLv is then synced so the same
        // range is not checked again.
        var returnValue = FunOpenManager.GetInstance ().CheckFunByUserLv (UserInfoModel.inst.OldLv, UserInfoModel.inst.Lv, mCallBack);
        UserInfoModel.inst.OldLv = UserInfoModel.inst.Lv;
        Close ();
    }

    private void InitLevelUpData ()
    {
        m_Btn.GetComponentInChildren<FUILabel> ().text=Lang.get ("sure");
        for (int index = 0; index < SHOWCOUNT; index ++)
        {
            // Even rows get the mask background, which alternates the row shading.
            if(index%2==0)
                bg.spriteName = "mask";
            else
                bg.spriteName = "";
            // The row is configured on the template before Instantiate, because the clone copies
            // whatever the template shows at that moment.
            InitAttrInfo (index);
            temp = GameObject.Instantiate (template);
            temp.SetActive (true);
            temp.transform.parent = sortObj.transform;
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            temp.name = index.ToString ();
        }

        // The callback is read after the rows are built and is passed on when the window closes.
        if (ShowArgs.Length > 2)
            mCallBack = (CallBack)ShowArgs [2];

        sortObj.Reposition ();
        UpLevelAddPve ();
        GlobalEvent.dispatch (eEventName.UserBaseDataRefresh);

        var funConfig = FunOpenManager.GetInstance().GetCurrentUnlockFunOpenConfigByUserLv(UserInfoModel.inst.Lv);
        if (funConfig == null)
        {
            mFun.SetActive(false);
        }else
        {
            mFun.SetActive(true);
            mFunLevelUpLabel.text = Lang.get("openNewFunction");
            SetIcon(funConfig.icons);
            mFunName.text = funConfig.name;
            mFunInfo.text = funConfig.appearInfo;
            // A function unlocked at this level takes precedence, and the early return skips the
            // second lookup.
            return; 
        }

        var config = FunOpenManager.GetInstance().GetUnlockFunOpenConfigByUserLv(UserInfoModel.inst.Lv);
        if (config == null)
        {
            mFun.SetActive(false);
        }else
        {
            mFun.SetActive(true);
            // This label also shows the config's own userLv.
            mFunLevelUpLabel.text = Lang.get("openFunLevelUp", config.userLv.ToString());
            SetIcon(config.icons);
            mFunName.text = config.name;
            mFunInfo.text = config.appearInfo;
        }
    }

    private void SetIcon(string iconPath)
    {
        // Paths under FunOpen/ load as a texture, and any other value is used as an atlas sprite
        // name. Exactly one of the two is visible.
        if (iconPath.StartsWith("FunOpen/"))
        {
            mFunIcon.gameObject.SetActive(false);
            mTexture.gameObject.SetActive(true);
            mTexture.load(iconPath, null, true); 
        }else
        {
            mFunIcon.gameObject.SetActive(true);
            mFunIcon.spriteName = iconPath;
            mTexture.gameObject.SetActive(false);
        }
    }

    private void UpLevelAddPve ()
    {
    }

    private void InitAttrInfo (int i)
    {
        // The template's state carries over from the previous index, so each case restores the
        // parts it needs.
        currentNum.gameObject.SetActive (true);
        nextNum.transform.parent.transform.parent.transform.Find ("Arrow").gameObject.SetActive (true);
        nextNum.transform .localPosition = new Vector3(120, 0, 0);
        switch (i)
        {
            case 0:
                attrName.text = Lang.get ("teamLv");

                if (UserInfoModel.inst.Lv >= UserInfoModel.inst.MaxLevel)
                {
                    attrInfoObj.SetActive (false);
                    Info.gameObject.SetActive (true);
                    Info.text = Lang.get ("isMaxLevel");
                }
                else
                {
                   
                    currentNum.text =ShowArgs [0].ToString ();
                    nextNum.text =ShowArgs [1].ToString ();
                    // Writes the new level into the model. Case 0 therefore also updates Lv as a
                    // side effect, not only the display.
                    UserInfoModel.inst.Lv =int.Parse ( ShowArgs [1].ToString ());
                }
                break;
            case 1:
                if(!attrInfoObj.activeSelf)
                    attrInfoObj.SetActive (true);
                if (Info.gameObject.activeSelf)
                    Info.gameObject.SetActive (false);
                attrName.text = Lang.get ("currentEnergy");
                currentNum.gameObject.SetActive (false);
                // This row shows only the gain, so the current value and arrow are hidden and the
                // value label is centred.
                nextNum.transform.localPosition = Vector3.zero;
                nextNum.transform.parent.transform.parent.transform.Find ("Arrow").gameObject.SetActive (false);
                nextNum.text = Lang.get("Artifact_AddProp") + GetUpAddPve ()+Lang.get ("ScriptLang_336");
                break;
            case 2:
                if(!attrInfoObj.activeSelf)
                    attrInfoObj.SetActive (true);
                if (Info.gameObject.activeSelf)
                    Info.gameObject.SetActive (false);
                attrName.text = Lang.get ("EnergyUpperLimit");
                currentNum.gameObject.SetActive (true);
                // userConfig entries 0 and 1 serve as the before and after values for the energy
                // cap.
                currentNum.text =UserInfoModel.inst. userConfig[0].pvePointMax.ToString ();
                nextNum.text =UserInfoModel.inst. userConfig[1].pvePointMax.ToString ();
                break;
            case 3:
                if(!attrInfoObj.activeSelf)
                    attrInfoObj.SetActive (true);
                if (Info.gameObject.activeSelf)
                    Info.gameObject.SetActive (false);
                attrName.text = Lang.get ("fighterLevelUpeerLimit");
                currentNum.text = UserInfoModel.inst.userConfig [0].upperLimit.ToString ();
                nextNum.text =UserInfoModel.inst. userConfig[1].upperLimit.ToString ();
                // The new role upper limit is stored in the model, not only displayed.
                UserInfoModel.inst.roleUpperLimit = UserInfoModel.inst.userConfig [1].upperLimit;
                break;
            case 4:
                if(attrInfoObj.activeSelf)
                    attrInfoObj.SetActive (false);
                if(!Info.gameObject.activeSelf)
                    Info.gameObject.SetActive (true);
                // The last row is left blank.
                attrName.text = "";
                Info.text = "";
                break;
        }
    }

    private int GetUpAddPve ()
    {
        int addPve = 0;
        int startLv = int.Parse (ShowArgs [0].ToString ());
        int endLv = int.Parse (ShowArgs[1].ToString ());
        // Sums pvePointAdd for each level from the old level up to the new level minus one. From 5
        // to 7 that reads configs "5" and "6". If the new level is not higher, the result is 0.
        for (int i = startLv; i < endLv; i++)
        {
            addPve += GameConfig.get<UserConfig> (i.ToString ()).pvePointAdd;
        }

        return addPve;
    }
    private CallBack mCallBack = null;
}
