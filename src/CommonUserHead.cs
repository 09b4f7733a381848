/*
 * Shows a user head widget with name, icon, level, experience bar, optional title and a fighting
 * value. Awake looks up the child nodes and hides the fighting and wait-add parts; Start
 * subscribes four global user-info events whose handlers refresh the local player's name, level,
 * experience and icon from UserInfoModel, and OnDestroy removes the same four. ShowUserHead lays
 * the widget out from a UserInfo, loads the icon, optionally adds input components and returns the
 * icon texture to the caller.
 */
using UnityEngine;

public class CommonUserHead : BaseViewWidgets
{

    FUILabel U_name;
    FUITexture U_icon;
    FUILabel U_lv;
    UISprite U_exp;

    GameObject m_fighting;
    FUITexture uTitleBg;
    UISprite uTitleBg1;
    FUILabel uTitle;

    GameObject mIconBg;
    UISprite uWaitAdd;

    protected override void Awake()
    {
        base.Awake();
        U_name = Utils.FindObj<FUILabel>(transform, "name");
        U_icon = Utils.FindObj<FUITexture>(transform, "icon");
        U_lv = Utils.FindObj<FUILabel>(transform, "lv");
        U_exp = Utils.FindObj<UISprite>(transform, "lv/exp");
        uWaitAdd = find<UISprite>(transform, "waitAdd");
        m_fighting = transform.Find("fighting").gameObject;
        uTitleBg = transform.Find("titleBg").GetComponent<FUITexture>();
        uTitleBg1 = transform.Find("titleBg/bg").GetComponent<UISprite>();
        uTitle = transform.Find("titleBg/title").GetComponent<FUILabel>();
        mIconBg = transform.Find("bg").gameObject;

        m_fighting.SetActive(false);
        uWaitAdd.gameObject.SetActive(false);
        uTitleBg.Set_LoadedAutoPixel = true;
    }

    protected override void Start()
    {
        base.Start();
        GlobalEvent.add(eEventName.UserInfoLvChange, OnLvChange, false);
        GlobalEvent.add(eEventName.UserInfoExpChange, OnExpChange, false);
        GlobalEvent.add(eEventName.UserInfoIconRefresh, RefreshHeadIcon, false);
        GlobalEvent.add(eEventName.UserInfoNameRefresh, OnRefreshName, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserInfoLvChange, OnLvChange);
        GlobalEvent.remove(eEventName.UserInfoExpChange, OnExpChange);
        GlobalEvent.remove(eEventName.UserInfoIconRefresh, RefreshHeadIcon);
        GlobalEvent.remove(eEventName.UserInfoNameRefresh, OnRefreshName);
    }

    public void OnShowFighting(bool _show, int _fighting = 0)
    {
        // The fighting label is only rewritten when shown; hiding it keeps its old text.
        m_fighting.SetActive(_show);

        if (_show)
        {
            FUILabel fighting = m_fighting.GetComponent<FUILabel>();

            fighting.setText(_fighting.ToString());
        }
    }

    void OnRefreshName(params object[] args)
    {
        U_name.text = UserInfoModel.inst.Nickname;
    }

    public void OnLvChange(params object[] args)
    {
        // Level and experience updates are skipped while their objects are hidden, e.g. after
        // ShowUserHead got a C_lv of 0.
        if (U_lv.gameObject.activeSelf) U_lv.setText(UserInfoModel.inst.Lv.ToString());
    }

    public void OnExpChange(params object[] args)
    {
        if (U_exp.gameObject.activeSelf) U_exp.fillAmount = GameUtils.GetExpPercent();
    }

    public void RefreshHeadIcon(params object[] args)
    {
        // An empty icon string from the player's style leaves the current icon unchanged.
        string headIconStr = GameUtils.GetUserIcon(UserInfoModel.inst.Style);
        if (!string.IsNullOrEmpty(headIconStr))
        {
            U_icon.load(headIconStr, null);
        }
    }

    public FUITexture ShowUserHead(UserInfo userInfo, CallBack<GameObject> clickCall = null, AsyncCombiner.AsyncHandle handle = null)
    {
        // Title 0 means no title: the plain background shows and the level label takes one fixed
        // position; any other title hides that background, shows the title background and moves
        // the level label to a second fixed position.
        if (userInfo.C_title == 0)
        {
            mIconBg.SetActive(true);
            uTitleBg.gameObject.SetActive(false);
            U_lv.transform.localPosition = new Vector3(44f, -34.4f, 0);
        }
        else
        {
            mIconBg.SetActive(false);
            uTitleBg.gameObject.SetActive(true);
            U_lv.transform.localPosition = new Vector3(58.06f, -10.6f, 0);
        }

        //U_name的显示
        if (!string.IsNullOrEmpty(userInfo.C_name))
        {
            U_name.setText(userInfo.C_name);
        }
        else
        {
            U_name.gameObject.SetActive(false);
        }

        // In every branch below the handle is finished exactly once, so whatever waits on it is
        // released; the wait-add state skips icon loading entirely.
        if (userInfo.IsShowWaitAdd)
        {
            uWaitAdd.gameObject.SetActive(true);
            if (handle != null) handle.Finish();
        }
        else
        {
            uWaitAdd.gameObject.SetActive(false);
            //U_icon的显示
            string headIcon = userInfo.C_icon;
            if (!string.IsNullOrEmpty(headIcon))
            {

                // handle.Finish runs only once an icon load completes. If neither icon string is
                // set, it is called at once.
                U_icon.load(headIcon,new CallBack(() => 
                {
                    if (handle != null) handle.Finish();
                }));
            }
            else
            {
                //如果没有指定头像地址 那么从个人信息获取头像地址
                headIcon = GameUtils.GetUserIcon(UserInfoModel.inst.Style);
                if (!string.IsNullOrEmpty(headIcon))
                {
                    U_icon.load(headIcon,new CallBack(() => {
                        if (handle != null) handle.Finish();
                    }));
                }
                else if (handle != null) handle.Finish();
            }
        }


        //U_lv
        U_lv.gameObject.SetActive(userInfo.C_lv > 0);
        // A level of 0 or less hides the label and, since exp sits under lv, the experience bar
        // with it; a non-zero C_LvPos overrides the fixed position chosen above.
        if (userInfo.C_lv > 0)
        {
            if (userInfo.C_LvPos != Vector3.zero)
            {
                U_lv.transform.localPosition = userInfo.C_LvPos;
            }
            U_lv.setText(userInfo.C_lv.ToString());
            U_exp.gameObject.SetActive(userInfo.C_showExp);
            if (userInfo.C_showExp)
            {
                U_exp.fillAmount = GameUtils.GetExpPercent();
            }
        }

        // A level at or above the number of UserConfig entries hides the experience bar, e.g. with
        // 50 entries it is hidden from level 50.
        if (userInfo.C_lv >= GameConfig.getCount<UserConfig>())
        {
            U_exp.gameObject.SetActive(false);
        }

        // Scrolling needs a collider sized to the icon plus UIDragScrollView; a clickable icon
        // reuses that collider or adds its own, then gets an FUIButton.
        if (userInfo.C_Scroll)
        {
            var collider = U_icon.gameObject.AddComponent<BoxCollider>();
            collider.size = U_icon.localSize;
            U_icon.gameObject.AddComponent<UIDragScrollView>();
        }

        if (userInfo.C_IsClick)
        {
            if (!userInfo.C_Scroll)
            {
                var collider = U_icon.gameObject.AddComponent<BoxCollider>();
                collider.size = U_icon.localSize;
            }
            U_icon.gameObject.AddComponent<FUIButton>();
        }

        // Only a positive C_Size scales the whole widget uniformly; 0 keeps the current scale.
        if (userInfo.C_Size > 0)
        {
            transform.localScale = new Vector3(userInfo.C_Size, userInfo.C_Size, userInfo.C_Size);
        }

        // Any existing button callback is cleared first so the head does not keep an earlier click
        // handler; a null clickCall leaves it unset.
        if (U_icon.GetComponent<FUIButton>())
        {
            U_icon.GetComponent<FUIButton>().OnClickCallback = null;
            if (clickCall != null)
                U_icon.GetComponent<FUIButton>().OnClickCallback = clickCall;
        }

        SetTitle(userInfo.C_title);

        return U_icon;
    }

    void SetTitle(int title)
    {
        // Title 0 leaves the title visuals untouched; ShowUserHead has already hidden them for
        // that case.
        if (title == 0) return;

        TitleConfig config = GameConfig.get<TitleConfig>(title.ToString());

        // The config's color names both the texture under Achievement/ and the sprite, e.g. color
        // red gives Achievement/red and sprite red1.
        uTitleBg.load("Achievement/" + config.color);
        uTitleBg1.spriteName = config.color + "1";
        uTitle.setText(config.name);

        GameUtils.SetTitleName(config.color,uTitle);
    }
}
