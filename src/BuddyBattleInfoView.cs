/*
 * Shows another player's profile as a popup (name, union, VIP badge, defensive power and hero
 * line-up) together with a challenge button. InitInfoView fills the view from a
 * BuddyBattlePlayerInfo after Awake has resolved every child widget, and the show type picks one
 * of three button layouts and sets which battle button is used. The battle button's look follows
 * the arena unlock, the opponent's level, the remaining count and a cooldown that UpdateCD
 * refreshes through SetTimeout until it ends or the view is destroyed. Confirming a chosen team in
 * the role-choose widget records the matchup in ArenaModel, sends the fight request and opens the
 * loading view when the reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuddyBattleInfoView : BaseViewWidgets
{
    private Transform parent;
    /// <summary>
    /// Source for the profile fields, the button state and the fight request; its leftBattleCount
    /// is decremented locally after each fight reply.
    /// </summary>
    private BuddyBattlePlayerInfo battlePlayerInfo;
    /// <summary>
    /// Used only by the black-list layout; when null the black button keeps its prefab look and
    /// confirming the black-list prompt sends nothing.
    /// </summary>
    private ChatBaseData chatBaseData;
    /// <summary>
    /// Supplies the UID for opening a private chat; when null, clicking leave-message does nothing.
    /// </summary>
    private BuddyInfoFromServer m_playerInfo;
    private Transform mTrans;
    private FUILabel m_Name;
    private FUILabel m_Union;
    private FUILabel m_UnionValue;
    private FUILabel m_DefensivePower;
    private FUILabel m_DefensivePowerValue;
    private GameObject m_RolePrefab;
    private UIGrid m_RoleGrid;
    private FUILabel m_AddBtnLab;
    private GameObject mVipObj;
    private FUILabel mVipCount;
    private Transform Head;
    private Transform userHead;
    private FUIButton maskBtn;
    private FUIButton noLeaveMsgBattleBtn;
    private FUIButton leaveMsgBattleBtn;
    private FUIButton leaveMsgBtn;
    private GameObject leaveMsgObj;
    private GameObject noLeaveMsgObj;
    private GameObject blackObj;
    private FUIButton blackBtn;
    private FUIButton blackBattleBtn;
    private GameObject mGuardheroItem;

    /// <summary>
    /// Set by InitInfoView to one of the three battle buttons; SetBattleBtnState and UpdateCD work
    /// only through this pair, so they must not run before InitInfoView has assigned it.
    /// </summary>
    private FUIButton battleBtn;
    private FUILabel battleLabel;
    private ChooseRoleWigets chooseRole;
    /// <summary>
    /// Null until the first confirmed attack; it is filled right before GetBattleRoleInfo reads it.
    /// </summary>
    private Dictionary<string, RoleData> mMyChooseRolesDic;
    /// <summary>
    /// Relies on the fields found in Awake. The show type is also stored on the BuddySystemModel
    /// singleton, and the button state is evaluated last because it needs both battlePlayerInfo and
    /// the chosen battleBtn.
    /// </summary>
    public void InitInfoView(BuddyBattlePlayerInfo playerInfo, BuddyBattleShowType showType, Transform _parent, int depth =0, ChatBaseData _chatBaseData = null,BuddyInfoFromServer infoFromSer = null)
    {
        BuddySystemModel.s_instance.buddyBattleShowType = showType;
        parent = _parent;
        battlePlayerInfo = playerInfo;
        m_playerInfo = infoFromSer;
        chatBaseData = _chatBaseData;
        // A depth of 0 keeps the panel depth from the prefab.
        if (depth != 0)
            GetComponent<UIPanel>().depth = depth;

        string url = GameUtils.GetUserIcon(playerInfo.iconID);
        GetWidgets<CommonUserHead>(userHead, Head).ShowUserHead(new UserInfo(url) { C_lv = playerInfo.lv});
        m_Name.text = playerInfo.name;
        // An empty union name shows the localized placeholder text instead of a blank label.
        if (playerInfo.unionName == "")
            m_UnionValue.text = Lang.get("statue_null");
        else
            m_UnionValue.text = playerInfo.unionName;


        // With vip 0 the badge is hidden, though its count label is still written.
        mVipObj.SetActive(playerInfo.vip > 0);
        mVipCount.text = playerInfo.vip.ToString();

        m_DefensivePowerValue.text = playerInfo.defFightValue.ToString();

        // Each hero gets its own clone of the Role template, placed under the grid at 0.75 scale
        // and filled by LoadRoleIcon.
        for(int i=0;i<playerInfo.heros.Count;i++)
        {
            GameObject go = GameObject.Instantiate<GameObject>(m_RolePrefab);
            go.transform.parent = m_RoleGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one*0.75f;

            LoadRoleIcon(go.transform, playerInfo.heros[i]);
        }
        // Guard heroes are added only in the onlyBattle layout, and they go after the player's
        // heroes so that the single Reposition below lays out both sets together.
        if (showType == BuddyBattleShowType.onlyBattle)
            InitGuardHero();
        m_RoleGrid.Reposition();

        // Each of the three layouts turns on its own container and hides the other two.
        leaveMsgObj.SetActive(showType == BuddyBattleShowType.leaveMsg);
        noLeaveMsgObj.SetActive(showType == BuddyBattleShowType.onlyBattle);
        blackObj.SetActive(showType == BuddyBattleShowType.black);
        //按钮状态
        if (showType == BuddyBattleShowType.black)
        {
            // Only the black layout shows the black-list button, so only it needs that button's
            // state.
            SetBlackBtnState();
            battleBtn = blackBattleBtn;
            battleLabel = blackBattleBtn.transform.Find("Label").GetComponent<FUILabel>();
        }
        else if (showType == BuddyBattleShowType.leaveMsg)
        {
            battleBtn = leaveMsgBattleBtn;
            battleLabel = leaveMsgBattleBtn.transform.Find("Label").GetComponent<FUILabel>();
        }
        else
        {
            battleBtn = noLeaveMsgBattleBtn;
            battleLabel = noLeaveMsgBattleBtn.transform.Find("Label").GetComponent<FUILabel>();
        }
        SetBattleBtnState();
    }

    /// <summary>
    /// Resolves every widget by path from the prefab root; a path that does not match the hierarchy
    /// leaves a null that fails on first use. The head template comes from ViewInfo.TransfDic
    /// rather than from a child.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Head = Utils.FindObj<Transform>(mTrans, "Content/UserInfo/Head");
        m_Name = Utils.FindObj<FUILabel>(mTrans, "Content/UserInfo/Name");
        m_Union = Utils.FindObj<FUILabel>(mTrans, "Content/UserInfo/Union");
        m_UnionValue = Utils.FindObj<FUILabel>(mTrans, "Content/UserInfo/Union/Value");
        m_DefensivePower = Utils.FindObj<FUILabel>(mTrans, "Content/UserInfo/DefensivePower");
        m_DefensivePowerValue = Utils.FindObj<FUILabel>(mTrans, "Content/UserInfo/DefensivePower/Value");

        mVipObj = mTrans.Find("Content/UserInfo/vip").gameObject;
        mVipCount = mTrans.Find("Content/UserInfo/vip/count").GetComponent<FUILabel>();

        m_RoleGrid = Utils.FindObj<UIGrid>(mTrans, "Content/Team/scroll/Grid");
        m_AddBtnLab = Utils.FindObj<FUILabel>(mTrans, "Content/Btn/Label");
        // Template that InitInfoView clones once per hero.
        m_RolePrefab = mTrans.Find("Content/Role").gameObject;

        userHead = ViewInfo.TransfDic["UserHead"];
        maskBtn = mTrans.Find("Mask").GetComponent<FUIButton>();
        maskBtn.OnClickCallback = ClickMaskBtn;

        leaveMsgObj = mTrans.Find("Content/leaveMsg").gameObject;
        // The container and the battle button for the onlyBattle layout are the same object, so
        // toggling the container shows or hides the button itself.
        noLeaveMsgObj = mTrans.Find("Content/battleBtn").gameObject;
        noLeaveMsgBattleBtn = mTrans.Find("Content/battleBtn").GetComponent<FUIButton>();
        leaveMsgBattleBtn = mTrans.Find("Content/leaveMsg/battleBtn").GetComponent<FUIButton>();
        leaveMsgBtn = mTrans.Find("Content/leaveMsg/leaveMsgBtn").GetComponent<FUIButton>();
        // The battle buttons of all three layouts share ClickBattleBtn.
        noLeaveMsgBattleBtn.OnClickCallback = leaveMsgBattleBtn.OnClickCallback = (GameObject obj) => { ClickBattleBtn(obj); };
        leaveMsgBtn.OnClickCallback = (GameObject obj) => { ClickLeaveMsg(obj); };

        blackObj = mTrans.Find("Content/black").gameObject;
        blackBtn = mTrans.Find("Content/black/blackBtn").GetComponent<FUIButton>();
        blackBattleBtn = mTrans.Find("Content/black/battleBtn").GetComponent<FUIButton>();
        blackBattleBtn.OnClickCallback = (GameObject obj) => { ClickBattleBtn(obj); };
        blackBtn.OnClickCallback = (GameObject obj) => { ClickBlackPlayer(obj); };

        // Template that InitGuardHero clones once per guard hero.
        mGuardheroItem = mTrans.Find("Content/GuardRole").gameObject;
    }

    private void ClickMaskBtn(GameObject obj)
    {
        Close();
    }
    /// <summary>
    /// Checks run in a fixed order and the first failure shows its own small tip: the arena must be
    /// unlocked, then the opponent's level must reach the config's userLv, then at least one
    /// challenge must remain. For example, with userLv 20 and an opponent at level 15, the second
    /// tip is shown. Cooldown is not checked here, because SetBattleBtnState turns off the button's
    /// collider while a cooldown runs.
    /// </summary>
    private void ClickBattleBtn(GameObject obj)
    {
        // The FunOpenConfig under key 6 supplies the userLv threshold that is used both in the tip
        // text and in the level comparison.
        FunOpenConfig arenaOpenConfig = GameConfig.get<FunOpenConfig>(6.ToString());
        bool isFunOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena);
        //不满足条件直接飘小提示
        if (!isFunOpen)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_funOpenTips2", arenaOpenConfig.userLv.ToString()), Vector3.zero);
        }else if(battlePlayerInfo.lv < arenaOpenConfig.userLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_funOpenTips3"), Vector3.zero);
        }
        else if (battlePlayerInfo.leftBattleCount <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_funOpenTips4"), Vector3.zero);
        }
        else
        {
            ShowBattleRoleChooseView();
            
        }
    }
    /// <summary>
    /// The async handle is taken from the event's combiner before the request and is finished
    /// inside the request callback, after ChatShow is dispatched. TryFinish is called on the event
    /// right after the request is issued.
    /// </summary>
    private void ClickLeaveMsg(GameObject obj)
    {
        if (m_playerInfo == null) return;
        SyncUiEvent syncUiEvent = new SyncUiEvent(new object[] {ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE});
        AsyncCombiner.AsyncHandle handle = syncUiEvent.Combiner.CreateAsyncHandle();

        ChatModel.inst.ReqGetChatUserInfo(new CallBack(() =>
        {
            GlobalEvent.dispatch(eEventName.ChatShow, syncUiEvent);
            handle.Finish();
        }), m_playerInfo.m_UID);
        syncUiEvent.TryFinish();
    }
    /// <summary>
    /// Opens a confirm box. Button value 0 closes it. Any other value, when chatBaseData is set,
    /// asks the server to black-list the player. On success the player is marked as blacked and
    /// added to the local black list, a tip is shown and the button switches to its blacked look.
    /// </summary>
    private void ClickBlackPlayer(GameObject obj)
    {

        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
        {
            title = Lang.get("chatBlack1"),
            btns = Lang.get("cancelOrSureSpace"),
            callback = (int types, object[] args1) =>
            {
            if (types == 0)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    return;
                }
                else
                {
                    // Without chatBaseData no request is sent, even after the player confirms.
                    if (chatBaseData!=null) ChatModel.inst.ReqChatAddToBlack(new CallBack(() =>
                    {
                        chatBaseData.isBlack = true;
                        ChatModel.inst.blackList.Add(chatBaseData.user);
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_AddBlackSuc"), Vector3.zero);
                        SetBlackBtnState();
                    }), chatBaseData.user.Uid);
                }
            }
        });

    }
    /// <summary>
    /// Does nothing when chatBaseData is null. A blacked player gets a black tint on the sprite and
    /// on all four button color states, no label outline, a disabled collider and the "black" text.
    /// Otherwise the button gets white in every state, an outline and an enabled collider. Setting
    /// every tint state keeps hover and press from changing the color.
    /// </summary>
    private void SetBlackBtnState()
    {
        if(chatBaseData != null)
        {
            string blackTip = "";
            blackBtn.GetComponent<BoxCollider>().enabled = chatBaseData.isBlack ? false : true;
            FUILabel lab = blackBtn.transform.GetComponentInChildren<FUILabel>();
            if(chatBaseData.isBlack)
            {
                blackBtn.GetComponent<UISprite>().color = Color.black;
                lab.effectStyle = UILabel.Effect.None;
                blackBtn.defaultColor = Color.black;
                blackBtn.pressed = Color.black;
                blackBtn.hover = Color.black;
                blackBtn.disabledColor = Color.black;
                blackTip = Lang.get("buddySystem_black");
            }
            else
            {
                blackBtn.GetComponent<UISprite>().color = Color.white;
                lab.effectStyle = UILabel.Effect.Outline;
                blackBtn.defaultColor = Color.white;
                blackBtn.pressed = Color.white;
                blackBtn.hover = Color.white;
                blackBtn.disabledColor = Color.white;
                blackTip = Lang.get("buddySystem_blackPlayer");
            }
            lab.text = blackTip;
        }

    }

    /// <summary>
    /// Chooses one of three looks. Locked (arena closed or opponent below userLv): black tint, the
    /// required-level tip and the count label, with the collider left as it was. Cooldown (cdTime
    /// still ahead and at least one challenge left): collider off, black tint and a countdown
    /// started by StartCD. Ready: collider on, white tint, outline and the count label. For
    /// example, cdTime = now + 90 with 2 left gives the cooldown look with "1:30". A future cdTime
    /// with 0 left gives the ready look, and a click then shows the no-challenges tip.
    /// </summary>
    private void SetBattleBtnState()
    {
        //竞技场开启
        bool isFunOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena);
        FUILabel tipLab = battleBtn.transform.Find("tips").GetComponent<FUILabel>();
        FUILabel battleLab = battleBtn.transform.Find("Label").GetComponent<FUILabel>();
        FunOpenConfig arenaOpenConfig = GameConfig.get<FunOpenConfig>(6.ToString());
        if (!isFunOpen || battlePlayerInfo.lv < arenaOpenConfig.userLv)
        {
            battleBtn.GetComponent<UISprite>().color = Color.black;
            battleBtn.defaultColor = Color.black;
            battleBtn.pressed = Color.black;
            battleBtn.hover = Color.black;
            battleBtn.disabledColor = Color.black;
            battleLab.effectStyle = UILabel.Effect.None;
            tipLab.text = Lang.get("buddySystem_funOpenTips", arenaOpenConfig.userLv.ToString());
            battleLab.text = Lang.get("buddySystem_battle", battlePlayerInfo.leftBattleCount.ToString());
        }else
        {
            long nowTime = STime.getNowUnixTime();
            if(battlePlayerInfo.cdTime - nowTime > 0  && battlePlayerInfo.leftBattleCount > 0)
            {
                battleBtn.GetComponent<BoxCollider>().enabled = false;
                battleBtn.GetComponent<UISprite>().color = Color.black;
                battleBtn.defaultColor = Color.black;
                battleBtn.pressed = Color.black;
                battleBtn.hover = Color.black;
                battleBtn.disabledColor =Color.black;
                battleLab.effectStyle = UILabel.Effect.None;
                StartCD();
            }
            else
            {
                battleBtn.GetComponent<BoxCollider>().enabled = true;
                battleLab.text = Lang.get("buddySystem_battle", battlePlayerInfo.leftBattleCount.ToString());
                battleBtn.GetComponent<UISprite>().color = Color.white;
                battleBtn.defaultColor = Color.white;
                battleBtn.pressed = Color.white;
                battleBtn.hover = Color.white;
                battleBtn.disabledColor = Color.white;
                battleLab.effectStyle = UILabel.Effect.Outline;
            }
        }
        // The tip label is shown only when the arena is closed and the opponent's level already
        // reaches the threshold.
        tipLab.gameObject.SetActive(!isFunOpen && battlePlayerInfo.lv >= arenaOpenConfig.userLv);
    }
    //开始记CD
    private void StartCD()
    {
        // Running UpdateCD once right away fills the label before the first timer tick, and the
        // contains check keeps repeated calls from registering it twice.
        UpdateCD();
        if (!SetTimeout.contains(UpdateCD))
            SetTimeout.add(1, UpdateCD, false, true);
    }
    /// <summary>
    /// Remaining time is cdTime minus the current Unix time. While it is positive the label shows
    /// it as minutes and seconds. Once it reaches zero, SetBattleBtnState picks the ready or locked
    /// look and the timer is unregistered, so the countdown stops by itself.
    /// </summary>
    private void UpdateCD()
    {
        long nowTime = STime.getNowUnixTime();
        if (battlePlayerInfo.cdTime - nowTime > 0)
        {
            battleLabel.text = TransformTimeMS((int)(battlePlayerInfo.cdTime - nowTime));
        }
        else
        {
            SetBattleBtnState();
            if (SetTimeout.contains(UpdateCD))
                SetTimeout.remove(UpdateCD, false);
        }
    }
    /// <summary>
    /// Splits whole seconds without zero padding, so 125 becomes "2:5" and 3600 becomes "60:0".
    /// </summary>
    private string TransformTimeMS(int time)
    {
        int minute = time / 60;
        int second = time % 60;
        return minute + ":" + second;
    }
    protected override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// Opens the choose-role widget under the stored parent and wires its back, title and attack
    /// controls in the setup callback. Attack shows a tip if no hero is chosen. It fights at once
    /// when CheckChooseOver passes, and otherwise only after the confirm box returns 1. Both paths
    /// record the matchup in ArenaModel, send the chosen Sids and the guard list, and on reply
    /// decrement the local count, open the loading view and close the chooser.
    /// </summary>
    private void ShowBattleRoleChooseView()
    {
        chooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleView"], parent);
        chooseRole.InitData(Def.SrcType.PVP_ATTACK, (trans) => {
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (GameObject go) => { chooseRole.CloseWiget(); };
            FUILabel lab = trans.Find("Content/tittle/Label").GetComponent<FUILabel>();
            // Wraps the existing title in NGUI color markup, where [CDC298] starts the color and
            // [-] ends it.
            lab.text = "[CDC298]" + lab.text + "[-]";
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = arg0 =>
            {
                // Requiring at least one chosen role also guarantees the built Sid string is not
                // empty when its trailing comma is cut.
                if (chooseRole.GetChooseRole().Count > 0)
                {
                    

                    if (chooseRole.CheckChooseOver())
                    {
                        //发送pk协议
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        // Stored here because GetBattleRoleInfo reads the chosen roles from this
                        // field.
                        mMyChooseRolesDic = chooseRole.GetChooseRole();
                        foreach (KeyValuePair<string, RoleData> onePiece in chooseRole.GetChooseRole())
                        {
                            sb.Append(onePiece.Value.baseData.Sid).Append(",");
                        }
                        //界面关完了再发消息
                        GlobalEvent.dispatch(eEventName.MainUIClose);
                        // Drops the trailing comma: Sids 101 and 205 build "101,205," and send
                        // "101,205".
                        string sids = sb.ToString().Substring(0, sb.Length - 1);
                        //填充记录信息
                        ArenaModel.Inst.currentFightOppoentName = battlePlayerInfo.name;
                        ArenaModel.Inst.currentFightOppoentStyle = battlePlayerInfo.iconID;
                        ArenaModel.Inst.m_currentFightOpponetLevel = battlePlayerInfo.lv;
                        ArenaModel.Inst.currentFightRole = GetBattleRoleInfo();
                        GameNetBase.getNet<BuddyBattleNet>().GetFight(battlePlayerInfo.uid, sids,GameUtils.ListToStr(chooseRole.GuardFighterRoles, ",", "0", 3), arr =>
                        {
                            // Updates the local copy so that later checks see one fewer challenge.
                            battlePlayerInfo.leftBattleCount--;
                            ShowFinalDialog(arr);
                            chooseRole.Close();
                        });
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                        {
                            btns = Lang.get("cancelOrSureSpace"),
                           
                            content = Lang.get("buddySystem_noArrayLeft"),
                            title = "",
                            callback = (int type, object[] args) =>
                            {
                                // Only button value 1 sends the fight; any other value sends
                                // nothing.
                                if (type == 1)
                                {
                                    //发送pk协议
                                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                    mMyChooseRolesDic = chooseRole.GetChooseRole();
                                    foreach (KeyValuePair<string, RoleData> onePiece in chooseRole.GetChooseRole())
                                    {
                                        sb.Append(onePiece.Value.baseData.Sid).Append(",");
                                    }
                                    //界面关完了再发消息
                                    GlobalEvent.dispatch(eEventName.MainUIClose);
                                    string sids = sb.ToString().Substring(0, sb.Length - 1);
                                    //填充记录信息
                                    ArenaModel.Inst.currentFightOppoentName = battlePlayerInfo.name;
                                    ArenaModel.Inst.currentFightOppoentStyle = battlePlayerInfo.iconID;
                                    ArenaModel.Inst.m_currentFightOpponetLevel = battlePlayerInfo.lv;
                                    ArenaModel.Inst.currentFightRole = GetBattleRoleInfo();
                                    GameNetBase.getNet<BuddyBattleNet>().GetFight(battlePlayerInfo.uid, sids, GameUtils.ListToStr(chooseRole.GuardFighterRoles, ",", "0", 3), arr =>
                                    {
                                        battlePlayerInfo.leftBattleCount--;
                                        ShowFinalDialog(arr);
                                        chooseRole.Close();
                                    });
                                }
                            }
                        });
                       
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
                }
            };
        }, Def.eSceneType.PVE);
    }

    /// <summary>
    /// Creates the loading view from its registered template under this view and hands it the fight
    /// reply and the opponent info.
    /// </summary>
    private void ShowFinalDialog(ErlArray arr)
    {
        Transform loadingTrans = ViewInfo.TransfDic["Loading"];

        BuddyBattleLoadingView loadingView = GetWidgets<BuddyBattleLoadingView>(loadingTrans,transform);
        loadingView.ShowLoading(arr, battlePlayerInfo);
    }
    /// <summary>
    /// Fills one cloned role item: position sprite, skin icon, star row, level, stage sprite,
    /// stage-plus marks and corner sprite. The star grid is cleared first so that stars never add
    /// up when an item is filled again.
    /// </summary>
    private void LoadRoleIcon(Transform r, RoleData rd)
    {
        r.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(rd.baseData);
        Transform hero = r.Find("hero");
        FUITexture icon = hero.GetComponent<FUITexture>();

        GameUtils.SetSkinIconTex(rd, icon);

        GameObject starPrefab = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = hero.Find("starBack/starGrid").GetComponent<UIGrid>();
        Utils.clearChild(starGrid.transform);

        // One star clone per Star point at 0.55 scale; a Star of 0 leaves the row empty.
        for (int i = 0; i < rd.Star; i++)
        {
            GameObject starobj = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            starobj.SetActive(true);
            starobj.transform.localPosition = Vector3.zero;
            starobj.transform.localScale = Vector3.one * 0.55f;
        }
        starGrid.repositionNow = true;
        hero.Find("lv").GetComponent<UILabel>().text = rd.DisplayLv.ToString();
        hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(rd);

        GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(rd.Stage), GameUtils.GetStagePlusByQuality(rd.Stage, true), false);

        UISprite attack = r.Find("attack").GetComponent<UISprite>();
        attack.spriteName = rd.baseData.Corner;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregistering stops the cooldown timer from calling UpdateCD on a destroyed view.
        if (SetTimeout.contains(UpdateCD))
            SetTimeout.remove(UpdateCD, false);
    }
    /// <summary>
    /// Builds the record used for the fight: the opponent's side comes from battlePlayerInfo.heros
    /// using DisplayLv, and the player's side from mMyChooseRolesDic using Lv. It needs
    /// mMyChooseRolesDic to be set, which both attack paths do just before calling it.
    /// </summary>
    private ArenaOpponentInfo GetBattleRoleInfo()
    {
        ArenaOpponentInfo info = new ArenaOpponentInfo();
        List<ArenaOpponentRoleInfo> opponentInfos = new List<ArenaOpponentRoleInfo>();
        List<ArenaOpponentRoleInfo> myInfos = new List<ArenaOpponentRoleInfo>();
        //对手阵容
        for(int i=0;i<battlePlayerInfo.heros.Count;i++)
        {
            ArenaOpponentRoleInfo roleInfo = new ArenaOpponentRoleInfo();
            roleInfo.level = battlePlayerInfo.heros[i].DisplayLv.ToString();
            roleInfo.roleSid = battlePlayerInfo.heros[i].Sid;
            roleInfo.stage = battlePlayerInfo.heros[i].Stage;
            roleInfo.star = battlePlayerInfo.heros[i].Star;
            opponentInfos.Add(roleInfo);
        }
        info.oppoentRoleInfos = opponentInfos;
        //我的阵容
        foreach(RoleData rd in mMyChooseRolesDic.Values)
        {
            ArenaOpponentRoleInfo roleInfo = new ArenaOpponentRoleInfo();
            roleInfo.level = rd.Lv.ToString();
            roleInfo.roleSid = rd.Sid;
            roleInfo.stage = rd.Stage;
            roleInfo.star = rd.Star;
            myInfos.Add(roleInfo);
        }
        info.myRoleInfos = myInfos;

        return info;
    }

    /// <summary>
    /// Reads the guard list from the BuddySystemModel singleton, not from battlePlayerInfo. A null
    /// list adds nothing. Each id is looked up in RoleConfig, its icon is loaded into a clone of
    /// the GuardRole template, and the clone is placed in the role grid at 0.7 scale.
    /// </summary>
    private void InitGuardHero()
    {
        List<string> guardIds = BuddySystemModel.s_instance.DefineceGuardFighterRoles;
        if (guardIds == null)
            return;
        for(int i=0;i<guardIds.Count;i++)
        {
            RoleConfig rc = GameConfig.get<RoleConfig>(guardIds[i]);
            GameObject go = NGUITools.AddChild(m_RoleGrid.gameObject, mGuardheroItem);
            go.SetActive(true);
            go.transform.localScale = Vector3.one* 0.7f;
            go.transform.Find("hero").GetComponent<FUITexture>().load(rc.icon);
        }
    }
}
