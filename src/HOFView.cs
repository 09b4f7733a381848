/*
 * A Unity view that shows a ranking list for one role, chosen by the sid string in HOFModel.inst.
 * The list has a top-three showcase with 3D models, a scrolling list of the remaining entries, and
 * a detail panel for any entry. Awake binds widgets by path and routes a camera into a temporary
 * RenderTexture. Start wires the buttons and requests own-server data, whose callback runs
 * RefreshView. The left/right and server buttons change HOFModel.inst.sid or ownServer and
 * refetch. Every ranking field is read from parallel HOFModel lists indexed by rank, so index i in
 * roleID, fighting, icon, roleName and the rest always describes the same player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorbebex;
using UnityEngine;

public class HOFView : BaseView
{
    private FUIButton helpBtn;                  //帮助
    private FUIButton closeBtn;                 //关闭

    private FUILabel mRanking;                  //排名
    public FUILabel roleName;                  //排名名称
    public FUILabel[] names_3;         //名称
    public FUILabel[] server_3;        //区服
    public FUILabel[] fighting_3;      //战力
    public FUITexture[] head_3;          //头像
    private FUIButton[] look;                   //查看
    private FUIButton[] mLook;                   //查看

    private Transform head;

    private FUILabel mServer;                 //区服显示
    private FUIButton L_server;                   //区服左
    private FUIButton R_server;                   //区服右

    private FUIButton roleDirectory;            //角色名录
    public GameObject arrow;                //角色名录箭头

    private GameObject roleDetails;         //角色名录详情

    private FUIButton cardBtn;                   //角色装备
    private UISprite mNei;
    private UISprite mWai;
    private Transform mStagePlus;
    private FUITexture currRoleIcon;            //当前列表档次
    private FUILabel currRoleName;           //当前列表名称
    private FUILabel currRoleLv;          //当前列表等级
    private FUILabel currRolePower;      //当前战力        
    private FUILabel currPowerNum;          //当前战力数值
    private FUIButton left;                     //模型左右
    private FUIButton right;                    //模型左右
    private UIGrid mGrid;
    private GameObject mProp;                              //显示属性物体
    private GameObject[] stars;
    private Transform chooseRole;

    private FUIScrollView bottom;                       //底部显示玩家
    private GameObject item;
    private FUILabel timeLabel;
    private Transform gModelOne;
    private Transform gModelTwo;
    private Transform gModelThree;
    private Camera gCamera;
    private FUITexture gTexture;

    private FUIButton L_Bottom;
    private FUIButton R_Bottom;

    /// <summary>
    /// Starts at 3 to size the top-three arrays in Awake; LoginThree lowers it to the entry count
    /// when fewer than three, and bottom rows are offset by it, so a bottom node id of 0 maps to
    /// model index 3.
    /// </summary>
    private int count = 3;
    /// <summary>
    /// Default role id: the wrap point when cycling roles, and the value written back to
    /// HOFModel.inst.sid on destroy.
    /// </summary>
    private string sid = "1000";

    /// <summary>
    /// Number of star objects looked up under power/stars, named 0 to 6.
    /// </summary>
    private int maxStar = 7;

    /// <summary>
    /// True shows this server's ranking via HOFNet.Own, false shows all servers via HOFNet.All; it
    /// also picks the source of each server label.
    /// </summary>
    public bool ownServer = true;
    /// <summary>
    /// Parsed in LoginData and read by SetTx, so it must be set before SetTx runs.
    /// </summary>
    private int mProductOrder;
    /// <summary>
    /// Kept so RefreshView can stop a model-loading coroutine that is still running before starting
    /// another.
    /// </summary>
    private Coroutine loadRolesRoutine;

    protected override void Awake()
    {
        base.Awake();
        helpBtn = find<FUIButton>("Content/helpBtn");
        closeBtn = find<FUIButton>("Content/Close");

        mRanking = find<FUILabel>("Content/ranking/Label");
        roleName = find<FUILabel>("Content/roleName/Label");
        roleDirectory = find<FUIButton>("Content/roleDirectory");
        arrow = transform.Find("Content/roleDirectory/Sprite").gameObject;
        L_server = find<FUIButton>("Content/server/L");
        R_server = find<FUIButton>("Content/server/R");
        mServer = find<FUILabel>("Content/server/Label");

        bottom = find<FUIScrollView>("Content/Bottom/Grid");
        left = find<FUIButton>("Content/left");
        right = find<FUIButton>("Content/right");

        names_3 = new FUILabel[count];
        server_3 = new FUILabel[count];
        fighting_3 = new FUILabel[count];
        head_3 = new FUITexture[count];
        mLook = new FUIButton[count];
        // mLook is the whole slot for a top-three entry and look is its button; both open the same
        // detail index, and RefreshView hides the slots until LoginThree fills them.
        look = new FUIButton[count];
        for (int i = 0; i < count; i++)
        {
            fighting_3[i] = find<FUILabel>("Content/Show/roles/" + (i + 1) + "/fighting");
            server_3[i] = find<FUILabel>("Content/Show/roles/" + (i + 1) + "/server");
            names_3[i] = find<FUILabel>("Content/Show/roles/" + (i + 1) + "/name");
            head_3[i] = find<FUITexture>("Content/Show/roles/" + (i + 1) + "/head");
            mLook[i] = find<FUIButton>("Content/Show/roles/" + (i + 1) + "");
            look[i] = find<FUIButton>("Content/Show/roles/" + (i + 1) + "/Btn");
        }
        gModelOne = find<Transform>("Content/Show/models/One");
        gModelTwo = find<Transform>("Content/Show/models/Two");
        gModelThree = find<Transform>("Content/Show/models/Three");
        gCamera = find<Camera>("Content/Show/Camera");
        gTexture = find<FUITexture>("Content/Show/Texture");
        timeLabel = find<FUILabel>("Content/Bottom/time");
        item = transform.Find("Content/Bottom/item").gameObject;
        chooseRole = transform.Find("Content/ChooseRole");
        roleDetails = transform.Find("Content/RoleDetails").gameObject;
        cardBtn = find<FUIButton>("Content/RoleDetails/Btn");
        mNei = find<UISprite>("Content/RoleDetails/icon/Nei");
        mWai = find<UISprite>("Content/RoleDetails/icon/Wai");
        mStagePlus = find<Transform>("Content/RoleDetails/icon/StagePlus");
        currRoleIcon = find<FUITexture>("Content/RoleDetails/icon/Texture");
        currRoleName = find<FUILabel>("Content/RoleDetails/name");
        currRoleLv = find<FUILabel>("Content/RoleDetails/name/Lv");
        currRolePower = find<FUILabel>("Content/RoleDetails/power");
        currPowerNum = find<FUILabel>("Content/RoleDetails/power/num");
        mGrid = find<UIGrid>("Content/RoleDetails/attribute/Grid");
        mProp = transform.Find("Content/RoleDetails/attribute/prop").gameObject;
        L_Bottom = find<FUIButton>("Content/Bottom/L");
        R_Bottom = find<FUIButton>("Content/Bottom/R");
        stars = new GameObject[maxStar];
        for (int i = 0; i < maxStar; i++)
        {
            // Stars are found by their index as the child name, so stars[i] lines up with a star
            // count of i + 1.
            stars[i] = transform.Find("Content/RoleDetails/power/stars/" + i).gameObject;
        }
        head = ViewInfo.TransfDic["UserHead"];
        UIEventListener.Get(roleDetails.transform.Find("mask").gameObject).onClick = (go) =>
        {
            // LoginData only ever turns stars on, so closing the panel through the mask is where
            // they are turned off before the next player is shown.
            foreach (var item in stars)
            {
                item.SetActive(false);
            }
            roleDetails.SetActive(false);
        };
        // The camera renders into a screen-sized temporary texture that gTexture displays, which
        // is how the role models appear in the UI; OnDestroy releases it.
        var rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        rt.filterMode = FilterMode.Point;
        gCamera.targetTexture = rt;
        gTexture.mainTexture = rt;
    }
    protected override void Start()
    {
        base.Start();
        // The view opens in own-server mode, so the server label and tip text match the Own
        // request made by InitData below.
        mServer.text = UserInfoModel.inst.ServerName;
        timeLabel.text = Lang.get("HOF_Tips2");
        helpBtn.OnClickCallback = ClickHelp;
        closeBtn.OnClickCallback = ClickClose;
        L_server.OnClickCallback = ClickServer;
        R_server.OnClickCallback = ClickServer;
        left.OnClickCallback = ClickLeft;
        right.OnClickCallback = ClickRight;

        //预览前3名玩家角色
        mLook[0].OnClickCallback = (a) => { LookRoleDetails(0); };
        look[0].OnClickCallback = (a) => { LookRoleDetails(0); };
        mLook[1].OnClickCallback = (a) => { LookRoleDetails(1); };
        look[1].OnClickCallback = (a) => { LookRoleDetails(1); };
        mLook[2].OnClickCallback = (a) => { LookRoleDetails(2); };
        look[2].OnClickCallback = (a) => { LookRoleDetails(2); };
        //底部玩家左右按钮
        L_Bottom.OnClickCallback = (go) => 
        {
            var scrollview = bottom.GetComponent<UIScrollView>();
            var pos = scrollview.transform.localPosition;
            // This simplifies to 0.5 * nodeWidth - 0.5 * clip width, the right-most scroll
            // position. With nodeWidth 100 and a clip width of 400, max is -150, so a page step
            // left is capped there.
            var max = (bottom.nodeWidth * bottom.offestArr.Length) - ((bottom.nodeWidth * bottom.offestArr.Length) - bottom.nodeWidth * 0.5f - scrollview.panel.finalClipRegion.z * 0.5f) - scrollview.panel.finalClipRegion.z;
            pos.x = Mathf.Min(max, pos.x + scrollview.panel.finalClipRegion.z);
            SpringPanel.Begin(bottom.gameObject, pos, 8);
        }; 
        R_Bottom.OnClickCallback = (go) => 
        {
            var scrollview = bottom.GetComponent<UIScrollView>();
            var pos = scrollview.transform.localPosition;
            // The left-most bound is the total row width minus half a node and half the clip
            // width. With 7 nodes of width 100 and a clip width of 400, max is 450, so pos.x
            // cannot go below -450.
            var max = (bottom.nodeWidth * bottom.offestArr.Length) - bottom.nodeWidth * 0.5f - scrollview.panel.finalClipRegion.z * 0.5f;
            pos.x = Mathf.Max(-max, pos.x - scrollview.panel.finalClipRegion.z);
            SpringPanel.Begin(bottom.gameObject, pos, 8);
        };

        roleDirectory.OnClickCallback = ClickRoleDirectory;

        // The role id is parsed from the model's sid string, so the first fetch uses whatever role
        // is current in HOFModel.
        InitData(ClassStaticEx.ToInt(HOFModel.inst.sid));

        // ClickLeft and ClickRight cycle through m_allRoleConfigList on this same model.
        ChooseRoleModel.inst.OnInitData(null);

    }

    protected override void Update()
    {
        base.Update();
        //保护代码，当打开界面的时候刚好5点整，则关闭界面
        var dt = STime.getNowDateTime(0);
        // The check runs every frame but fires only in all-server mode and only from 05:00:08 to
        // 05:00:10 of the time given by STime.
        if (dt.Hour == 5 && dt.Minute == 0 && dt.Second >= 8 && dt.Second <= 10 && !ownServer)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HOF_Tips3"));
            Close();
            GlobalEvent.dispatch(eEventName.MainUIShow);
        }
    }

    public void InitData(int id)
    {
        // The scroll view handlers are added in the response callback, after the first RefreshView
        // has filled the model lists.
        GameNetBase.getNet<HOFNet>().Own(((arr) =>
        {
            RefreshView();

            bottom.AddEvent(eFUIScrollViewEvent.Init, initFUIScrollView, false, false);
            bottom.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView, false, false);

        }), id);
    }

    private void ClickLeft(GameObject arg0)
    {
        // sid is the wrap point: stepping left from it jumps to the last role in
        // m_allRoleConfigList. Left from the first listed role goes back to sid.
        if (HOFModel.inst.sid == sid)
            HOFModel.inst.sid = ChooseRoleModel.inst.m_allRoleConfigList[((ChooseRoleModel.inst.m_allRoleConfigList).Count - 1)].Sid;
        else
        {
            // Finds the current role's position in the list; at position 0 the step goes back to
            // the sid field, which closes the cycle sid → first → … → last → sid.
            int index = ChooseRoleModel.inst.m_allRoleConfigList.IndexOf(GameConfig.get<RoleConfig>(HOFModel.inst.sid));
            HOFModel.inst.sid = index == 0 ? sid : ChooseRoleModel.inst.m_allRoleConfigList[index - 1].Sid;
        }
        // After the sid changes, the same mode as before is refetched, so the server view is kept
        // across role changes.
        if(!ownServer)
        {
            GameNetBase.getNet<HOFNet>().All(((Array) => 
            {
                RefreshView();
            }), ClassStaticEx.ToInt(HOFModel.inst.sid));
        }
        else
        {
            GameNetBase.getNet<HOFNet>().Own(((Array) =>
                {
                    RefreshView();
                }), ClassStaticEx.ToInt(HOFModel.inst.sid));
        }
    }
    private void ClickRight(GameObject arg0)
    {
        // From the last listed role the step wraps to the sid field. From the sid field itself, if
        // its config is not in the list, IndexOf gives -1 and index + 1 selects the first role.
        if (HOFModel.inst.sid == ChooseRoleModel.inst.m_allRoleConfigList[((ChooseRoleModel.inst.m_allRoleConfigList).Count - 1)].Sid)
            HOFModel.inst.sid = sid;
        else
        {
            int index = ChooseRoleModel.inst.m_allRoleConfigList.IndexOf(GameConfig.get<RoleConfig>(HOFModel.inst.sid));
            HOFModel.inst.sid = ChooseRoleModel.inst.m_allRoleConfigList[index + 1].Sid;
        }
        // Uses the same refetch as ClickLeft: All for all servers, Own otherwise, each ending in
        // RefreshView.
        if(!ownServer)
        {
            GameNetBase.getNet<HOFNet>().All(((Array) =>
            {
                RefreshView();
            }), ClassStaticEx.ToInt(HOFModel.inst.sid));
        }
        else
        {
            GameNetBase.getNet<HOFNet>().Own(((Array) =>
                {
                    RefreshView();
                }), ClassStaticEx.ToInt(HOFModel.inst.sid));
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshView()
    {
        foreach (var item in mLook)
        {
            // All three top slots are hidden first; LoginThree shows only as many as there are
            // entries.
            item.gameObject.SetActive(false);
        }
        LoginThree();
        bottom.cleanAll();
        // LoginThree has just set count to at most the entry count. With 10 entries, count is 3
        // and 7 bottom rows are loaded. With 2 entries, count is 2 and no rows are loaded. With no
        // entries, count keeps its old value and the list stays empty.
        if (HOFModel.inst.roleID.Count >= count)
        {
            bottom.reLoad(HOFModel.inst.fighting.Count - count);
        }

        // The scroll position is reset to a fixed start after each reload, so the paging buttons
        // begin from the same place.
        bottom.transform.localPosition = new Vector2(-428, -104);

        mRanking.text = Lang.get("HOF_noRanking");
        // A linear search for the user's Uid in the ranking; the first match at index i shows rank
        // i + 1, otherwise the no-ranking text stays.
        for (int i = 0; i < HOFModel.inst.roleID.Count; i++)
        {
            if (UserInfoModel.inst.Uid == HOFModel.inst.roleID[i])
            {
                mRanking.text = Lang.get("HOF_ranking", i + 1);
                break;
            }
        }
        // When the config has an xzName, the display name becomes xzName followed by "." and the
        // role name.
        if (string.IsNullOrEmpty(GameConfig.get<RoleConfig>(HOFModel.inst.sid).xzName))
            roleName.text = GameConfig.get<RoleConfig>(HOFModel.inst.sid).name;
        else
            roleName.text = GameConfig.get<RoleConfig>(HOFModel.inst.sid).xzName + "." + GameConfig.get<RoleConfig>(HOFModel.inst.sid).name;
        // A new coroutine is started on every refresh after the previous one is stopped, and each
        // one clears the three model holders before loading.
        if (loadRolesRoutine != null)
            StopCoroutine(loadRolesRoutine);
        // The routine is stored so the next refresh can stop it before it loads models for stale
        // data.
        loadRolesRoutine = StartCoroutine(LoadRolesModel());
    }

    /// <summary>
    /// 顶部模型旁显示前3名
    /// </summary>
    private void LoginThree()
    {
        // With no entries nothing is changed here, so the slots stay hidden from RefreshView.
        if (HOFModel.inst.roleID.Count > 0)
        {
            if (HOFModel.inst.roleID.Count >= 1 && HOFModel.inst.roleID.Count <= 3)
                count = HOFModel.inst.roleID.Count;
            else
                count = 3;
            for (int i = 0; i < count; i++)
            {
                mLook[i].gameObject.SetActive(true);
                fighting_3[i].text = Lang.get("HOF_fighting", HOFModel.inst.fighting[i]);
                head_3[i].load(GameUtils.GetUserIcon(HOFModel.inst.icon[i].ToString()), null, true);
                names_3[i].text = HOFModel.inst.roleName[i];
                if (ownServer)
                    server_3[i].text = UserInfoModel.inst.ServerName;
                else
                    server_3[i].text = HOFModel.inst.allName[i];
            }
        }
    }
    //刷新底部玩家信息
    private void UpdateFUIScrollView(object[] args)
    {
        // args[0] is the node index and args[1] is the reused row object; adding count skips the
        // players already shown at the top.
        var id = (int)args[0];
        var go = (GameObject)args[1];
        LoginInfo(go.transform, id + count);
    }
    //初始化底部玩家信息
    private void initFUIScrollView(object[] args)
    {
        var id = (int)args[0];
        // New rows are cloned from the hidden item template and stored in nodeList so the scroll
        // view can reuse them in later UpdateItem events.
        GameObject go = NGUITools.AddChild(bottom.gameObject, item);
        go.SetActive(true);
        bottom.nodeList[id] = go;
        LoginInfo(go.transform, id + count);
    }

    private void LoginInfo(Transform go, int index)
    {
        // index is a model index, so the shown rank is index + 1; the fourth player has index 3
        // and shows rank 4.
        go.Find("ranking").GetComponent<FUILabel>().text = Lang.get("HOF_ranking", (index + 1).ToString());
        go.Find("fighting").GetComponent<FUILabel>().text = Lang.get("HOF_fighting", HOFModel.inst.fighting[index]);
        if (ownServer)
            go.Find("server").GetComponent<FUILabel>().text = UserInfoModel.inst.ServerName;
        else
            go.Find("server").GetComponent<FUILabel>().text = HOFModel.inst.allName[index];
        go.Find("name").GetComponent<FUILabel>().text = HOFModel.inst.roleName[index];
        go.Find("head").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(HOFModel.inst.icon[index].ToString()), null, true);
        // The click handler is replaced on each call, so a reused row always opens the player it
        // currently shows.
        go.Find("head").GetComponent<FUIButton>().OnClickCallback = ((arr) =>
        {
            LookRoleDetails(index);
        });
    }

    //查看玩家角色详情
    private void LookRoleDetails(int index)
    {
        // The panel is filled before it is shown, and the card button is rebound each time, so it
        // opens the card of the last player viewed.
        LoginData(index);
        roleDetails.SetActive(true);
        cardBtn.OnClickCallback = ((go) =>
        {
            LookCardView(index);
        });
    }

    private void LookCardView(int index)
    {
        var cardView = GetWidgets<HOFCardView>(ViewInfo.DicGet("Card"), transform);
        // The server name passed follows the same ownServer rule as the list labels.
        cardView.InitData(HOFModel.inst.Card[index], HOFModel.inst.sid, HOFModel.inst.roleName[index], ownServer ? UserInfoModel.inst.ServerName : HOFModel.inst.allName[index], HOFModel.inst.icon[index].ToString());
    }

    private void LoginData(int index)
    {        
        // The card button's visibility is left to the function-open check for RoleEquipCard.
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.RoleEquipCard, cardBtn.gameObject);
        // For sid 1028 the icon depends on the player's PF value: 328 takes the head path from
        // RoleSkinModel, any other value takes the config icon.
        if(ClassStaticEx.ToInt(HOFModel.inst.sid) == 1028)
        {
            if(ClassStaticEx.ToInt(HOFModel.inst.PF[index]) == 328)
                currRoleIcon.load(RoleSkinModel.inst.GetRoleHeadPath(GameConfig.get<RoleConfig>(HOFModel.inst.sid)), null, true);
            else
                currRoleIcon.load(GameConfig.get<RoleConfig>(HOFModel.inst.sid).icon, null, true);
        }
        else
            currRoleIcon.load(GameConfig.get<RoleConfig>(HOFModel.inst.sid).icon, null, true);

        // Takes the text before the first '-' in the stage sprite name as an integer; a name such
        // as "4-1" gives 4.
        mProductOrder = ClassStaticEx.ToInt(GameUtils.GetRoleStageSpriteName(HOFModel.inst.stage[index]).Split(new char[] { '-' })[0]);
        SetTx(HOFModel.inst.stage[index]);        
        currRoleName.text = roleName.text;
        currRoleLv.text = Lang.get("HOF_currRoleLv", HOFModel.inst.lv[index]);
        currRolePower.text = Lang.get("HOF_power");
        // Shown power is the role's config Aptitude plus the player's ZZ value, so an Aptitude of
        // 10 and a ZZ of 3 shows 13.
        currPowerNum.text = (ClassStaticEx.ToInt(GameConfig.get<RoleConfig>(HOFModel.inst.sid).Aptitude) + HOFModel.inst.ZZ[index]).ToString();
        if (HOFModel.inst.star[index] > 0)
        {
            // Turns on the first star[index] star objects; the mask handler turns them off again.
            for (int i = 0; i < HOFModel.inst.star[index]; i++)
            {
                stars[i].SetActive(true);
            }
        }

        // The grid is cleared first because rows are added on every open.
        Utils.clearChild(mGrid.transform);
        var cof = Config.get<RoleConfig>(HOFModel.inst.sid);
        // sid is a string, so this key is the sid text followed by the star count; sid "1001" with
        // 2 stars looks up "10012".
        var sta = GameConfig.get<RoleStarConfig>(HOFModel.inst.sid + HOFModel.inst.star[index]);
        // ZZ[index] selects the growth entry in upProp, and the four rows below read MaxHp,
        // Attack, PArmor and MArmor from it.
        var prop1 = GameUtils.getArrPropValue(sta.upProp[HOFModel.inst.ZZ[index]], "MaxHp");
        var hp = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
        hp.name = "HPchengzhang";
        hp.SetActive(true);
        hp.GetComponent<FUILabel>().text = Lang.get("HOF_ScriptLang_1", prop1);

        prop1 = GameUtils.getArrPropValue(sta.upProp[HOFModel.inst.ZZ[index]], "Attack");
        var attack = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
        attack.name = "attackchengzhang";
        attack.SetActive(true);
        attack.GetComponent<FUILabel>().text = Lang.get("HOF_ScriptLang_2", prop1);

        prop1 = GameUtils.getArrPropValue(sta.upProp[HOFModel.inst.ZZ[index]], "PArmor");
        var wu = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
        wu.name = "wulifangyuchengzhang";
        wu.SetActive(true);
        wu.GetComponent<FUILabel>().text = Lang.get("HOF_ScriptLang_3", prop1);

        prop1 = GameUtils.getArrPropValue(sta.upProp[HOFModel.inst.ZZ[index]], "MArmor");
        var nian = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
        nian.name = "nianlifangyuchengzhang";
        nian.SetActive(true);
        nian.GetComponent<FUILabel>().text = Lang.get("HOF_ScriptLang_4", prop1);


        // Each showProp name is paired by position with a model list. Positions 4 and 5 are
        // skipped by the continue below, and any position past 13 still gets a row, with empty
        // text.
        for (int i = 0; i < cof.showProp.Length; i++)
        {
            var name = Lang.get(cof.showProp[i]);
            string prop = "";
            switch (i)
            {
                case 0:
                    prop = name + ":" + HOFModel.inst.SM[index];
                    break;
                case 1:
                    prop = name + ":" + HOFModel.inst.GJ[index];
                    break;
                case 2:
                    prop = name + ":" + HOFModel.inst.WF[index];
                    break;
                case 3:
                    prop = name + ":" + HOFModel.inst.MF[index];
                    break;
                case 6:
                    prop = name + ":" + HOFModel.inst.MZ[index];
                    break;
                case 7:
                    prop = name + ":" + HOFModel.inst.SB[index];
                    break;
                case 8:
                    prop = name + ":" + HOFModel.inst.GD[index];
                    break;
                case 9:
                    prop = name + ":" + HOFModel.inst.PG[index];
                    break;
                case 10:
                    prop = name + ":" + HOFModel.inst.BG[index];
                    break;
                case 11:
                    prop = name + ":" + HOFModel.inst.BGDK[index];
                    break;
                case 12:
                    prop = name + ":" + HOFModel.inst.SMHF[index];
                    break;
                case 13:
                    prop = name + ":" + HOFModel.inst.NLHF[index];
                    break;
            }
            if (i == 4 || i == 5)
                continue;
            var prop2 = NGUITools.AddChild(mGrid.gameObject, mProp.gameObject);
            prop2.name = cof.showProp[i];
            prop2.SetActive(true);
            prop2.GetComponent<FUILabel>().text = prop;
        }
        // Tells the NGUI grid to lay out the rows just added.
        mGrid.repositionNow = true;
    }
    /// <summary>
    /// 玩家详情显示该角色品阶和对应的阶段成长加成
    /// </summary>
    /// <param name="stage"></param>
    private void SetTx(int stage)
    {
        // The inner and outer frame sprites share the number parsed in LoginData, and the outer
        // one adds the "-outside" suffix.
        mNei.spriteName = mProductOrder + "";
        mWai.spriteName = mProductOrder + "-outside";
        GameUtils.SetPieceStageShow(mStagePlus, GameUtils.GetStagePlusByQuality(stage, false), GameUtils.GetStagePlusByQuality(stage, true), false);
    }
    //区服切换
    private void ClickServer(GameObject arg0)
    {
        if (ownServer)
        {
            // The mode flips before the request, so RefreshView in the callback already uses the
            // new mode for its server labels.
            ownServer = !ownServer;
            GameNetBase.getNet<HOFNet>().All(((Array) =>
            {
                RefreshView();
                mServer.text = Lang.get("HOF_allServer");
                timeLabel.text = Lang.get("HOF_Tips1");
            }), ClassStaticEx.ToInt(HOFModel.inst.sid));
        }
        else
        {
            // Back to own-server mode; the labels and tip text are restored after the Own response
            // arrives.
            ownServer = !ownServer;
            GameNetBase.getNet<HOFNet>().Own(((Array) =>
            {
                RefreshView();
                mServer.text = UserInfoModel.inst.ServerName;
                timeLabel.text = Lang.get("HOF_Tips2");
            }), ClassStaticEx.ToInt(HOFModel.inst.sid));
        }
    }

    //角色名录人物
    private void ClickRoleDirectory(GameObject arg0)
    {
        // The arrow is rotated to show the open state, and the role chooser is added under
        // chooseRole.
        arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
        GetWidgets<ChooseRoleView>("ChooseRoleView/ChooseRoleView", null, chooseRole, false);
    }
    //关闭
    private void ClickClose(GameObject arg0)
    {
        // The event is passed to CloseAndDispatchFullView and then finished with TryFinish.
        var e = new SyncUiEvent();
        
        CloseAndDispatchFullView(e);
        e.TryFinish();
    }
    //点击帮助
    private void ClickHelp(GameObject arg0)
    {
        CommonRuleWidget w = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("help"), transform);
        // The help widget is given the whole HOFConfig table.
        Dictionary<string, ConfigData> dic = Config.getConfig<HOFConfig>();
        w.SetData(dic);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the two handlers added in InitData's callback.
        bottom.RemoveEvent(eFUIScrollViewEvent.Init, initFUIScrollView);
        bottom.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
        // The model's sid goes back to the default and isOther to false, so the next opening
        // starts from the default role.
        HOFModel.inst.sid = sid;
        HOFModel.inst.isOther = false;
        // Frees the texture taken with GetTemporary in Awake.
        RenderTexture.ReleaseTemporary(gCamera.targetTexture);
    }


    private IEnumerator LoadRolesModel()
    {
        // The holders are emptied before waiting, so models from a previous list do not remain
        // when a refresh stops this routine early.
        Utils.clearChild(gModelOne);
        Utils.clearChild(gModelTwo);
        Utils.clearChild(gModelThree);
        // In Unity, yielding a non-null value waits one frame, so each model loads on its own
        // frame.
        yield return 1;
        // Only indices 0 to 2 have holders; later entries fall through the switch and only use up
        // a frame.
        for (int i = 0; i < HOFModel.inst.roleID.Count; i++)
        {
            yield return 1;
            switch (i)
            {
                case 0:
                    // For sid 1028 the model comes from the player's PF value rather than from the
                    // role sid.
                    if (ClassStaticEx.ToInt(HOFModel.inst.sid) == 1028)
                        LoadRoleModel(HOFModel.inst.PF[i], gModelOne, true);
                    else
                        LoadRoleModel(HOFModel.inst.sid, gModelOne, true);
                    break;
                case 1:
                    if (ClassStaticEx.ToInt(HOFModel.inst.sid) == 1028)
                        LoadRoleModel(HOFModel.inst.PF[i], gModelTwo, true);
                    else
                        LoadRoleModel(HOFModel.inst.sid, gModelTwo, true);
                    break;
                case 2:
                    if (ClassStaticEx.ToInt(HOFModel.inst.sid) == 1028)
                        LoadRoleModel(HOFModel.inst.PF[i], gModelThree, true);
                    else
                        LoadRoleModel(HOFModel.inst.sid, gModelThree, true);
                    break;
            }
        }
    }

    private void LoadRoleModel(string sid, Transform modelRole, bool isRefresh = false)
    {
        // The third argument is whether the user's Uid string equals the sid passed in.
        var newmodelobj = GameUtils.SetSkinRoleModel(sid,modelRole, UserInfoModel.inst.Uid.Equals(sid));
        if (newmodelobj.LoadedAssets)
        {            
            // The loaded asset is centred inside the object that SetSkinRoleModel returns.
            newmodelobj.LoadedAssets.transform.localPosition = Vector3.zero;            
        }
        var lastmodelobj = newmodelobj.gameObject;
        // The returned object is re-parented under the holder and centred, so it sits in the
        // holder's slot in front of the view camera.
        Utils.setParent(lastmodelobj.transform, modelRole.transform, true);
        lastmodelobj.transform.localPosition = Vector3.zero;
    }

}
