/*
 * Shows the details of one war-map city in a popup: its title, owning side, defender count, icon,
 * point output rate, the players stationed there, and an action button. The button's label,
 * countdown tip and cost line depend on whether the city belongs to the local player. UpdateView
 * must run after Awake has looked up the widgets, and it caches the city's user list, which the
 * scroll view's Init and UpdateItem callbacks index into to fill rows. Start wires the buttons and
 * subscribes to team-change and occupy events, which close the popup when they name the shown
 * city; OnDestroy removes those subscriptions. Clicking the action button checks the armistice and
 * cooldown conditions again before opening the team selection widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerWarCityMsgWidget : BaseViewWidgets
{
    #region labels
    /// <summary>
    /// Shows either the armistice notice or a cooldown countdown, and is hidden when the action is
    /// available.
    /// </summary>
    private FUILabel mTipLab;
    //守方人数
    private FUILabel mHasLab;
    //属于哪支队伍
    private FUILabel mTeamLab;
    //城池属于什么阵营
    private FUILabel mForceLab;
    //标题
    private FUILabel mTitleLab;
    //占领时间
    private FUILabel mIntegralLab;
    //城池出兵消耗次数
    private FUILabel mCostLab;
    #endregion
    #region Texture
    //城池头像           
    private FUITexture mCityIcon;
    #endregion

    /// <summary>
    /// Icon under the cost label, set to the attack sprite when the attack cost line is shown.
    /// </summary>
    private UISprite mCostSpr;

    //选人item
    private GameObject mPlayerItem;
    //玩家容器
    private FUIScrollView mScroll;
    //btns
    private FUIButton mAttackBtn;
    /// <summary>
    /// Text switches between the main-city, guard and attack wording in ShowBtnMessageChange.
    /// </summary>
    private FUILabel mAttackLabel;
    private FUIButton mCloseBtn;
    private FUIButton mHelpBtn;

    private ServerWarModel mModel;
    private ServerWarCityData mCityData;
    /// <summary>
    /// This is the city's own user list, not a copy, so its Count bounds every row index the scroll
    /// callbacks accept.
    /// </summary>
    private List<ServerWarUser> mCityUsers;

    protected override void Awake()
    {
        base.Awake();
        // All later lookups are paths relative to this node, so renaming a child in the prefab
        // breaks the matching lookup.
        Transform content = transform.Find("Content");

        //labels
        mTitleLab = find<FUILabel>(content, "title/Label");
        mHasLab = find<FUILabel>(content, "LabelGroup/hasLab");
        mForceLab = find<FUILabel>(content, "LabelGroup/forceLab");
        mIntegralLab = find<FUILabel>(content, "LabelGroup/integralLab");
        mTeamLab = find<FUILabel>(content, "taemLab");

        //texture
        mCityIcon = content.Find("city/Tex").GetComponent<FUITexture>();

        //items
        mPlayerItem = content.Find("item").gameObject;
        mScroll = content.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();

        //btns
        mAttackBtn = content.Find("attackBtn").GetComponent<FUIButton>();
        mAttackLabel = content.Find("attackBtn/Label").GetComponent<FUILabel>();
        mCloseBtn = content.Find("closeBtn").GetComponent<FUIButton>();
        mHelpBtn = content.Find("helpBtn").GetComponent<FUIButton>();


        mTipLab = content.Find("tips").GetComponent<FUILabel>();
        mCostLab = find<FUILabel>(content, "cost");
        // Must come after mCostLab is assigned, because the icon is searched under the cost
        // label's transform.
        mCostSpr = find<UISprite>(mCostLab.transform, "icon");
        mModel = ServerWarModel.inst;
    }

    protected override void Start()
    {
        base.Start();

        mAttackBtn.OnClickCallback = OnClickAttack;
        mHelpBtn.OnClickCallback = OnHelpClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
        // Init builds a new row for an index, and UpdateItem refills an existing row that the
        // scroll passes back for reuse.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, onInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateItem);

        // Each global subscription here is paired with a removal in OnDestroy, so any new event
        // added here needs a matching removal there.
        GlobalEvent.add(eEventName.ServerWarCityTeamChange, onCityTeamChange);
        GlobalEvent.add(eEventName.ServerWarCityOccupy, onCityOccupy);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.ServerWarCityTeamChange, onCityTeamChange);
        GlobalEvent.remove(eEventName.ServerWarCityOccupy, onCityOccupy);
    }

    //当前选择的城池
    public void UpdateView(ServerWarCityData city)
    {
        mCityData = city;
        mCityUsers = mCityData.users;
        mTitleLab.text = mCityData.City.name;
        ShowBelongToForce();
        ShowGuardUserCount();
        ShowCityMessageIcon();
        ShowBtnMessageChange();
        ShowIntegralOutputSpeed();
        // Runs last so the scroll reloads only after mCityUsers points at the new city's list.
        ShowCityHaveUserMessage();
    }

    //积分产出速度
    private void ShowIntegralOutputSpeed()
    {
        // Integer division truncates, so a time of 150 gives 2 and a time of 59 gives 0.
        int minute = mCityData.City.time / 60;
        mIntegralLab.text = Lang.get("serverWar_tips_16", mCityData.City.output.ToString(), minute.ToString());
    }

    //显示城池属于哪个阵营
    private void ShowBelongToForce()
    {
        // A null, empty or "0" type counts as unowned and uses the neutral text; any other type
        // builds a key, so type "2" reads "serverWar_type_2".
        if (string.IsNullOrEmpty(mCityData.type) || mCityData.type == "0")
            mForceLab.text = Lang.get("serverWar_tips_18", Lang.get("GuildFight_cityDetailTips1"));
            
        else
            mForceLab.text = Lang.get("serverWar_tips_18", Lang.get("serverWar_type_" + mCityData.type));
    }

    //守城人数
    private void ShowGuardUserCount()
    {
        mHasLab.text = Lang.get("serverWar_tips_17", mCityData.users.Count.ToString());
    }

    //城池icon
    private void ShowCityMessageIcon()
    {
        // The load completes asynchronously, and the `this` check skips resizing when the widget
        // was destroyed before the texture arrived, because a destroyed Unity object compares as
        // false.
        mCityIcon.load(mCityData.City.icon, () =>
        {
            if (this)
            {
                mCityIcon.MakePixelPerfect();
                float height = 193;
                // MakePixelPerfect first applies the texture's native size, so the aspect ratio
                // comes from the image: a 300x200 image gives 193 * 1.5 = 289.5, stored as width
                // 289 and height 193.
                float width = (height) * (mCityIcon.width / (float)mCityIcon.height);
                mCityIcon.width = (int)width;
                mCityIcon.height = (int)height;
            }
        });
    }

    //重绘按钮文字
    private void ShowBtnMessageChange()
    {
        // Rebuilds the label, tip, cost line and button state from scratch on every call,
        // including the call the countdown makes when it ends.
        bool isMyCity = mModel.CheckIsMyCity(mCityData);
        if (isMyCity)
        {
            if (mModel.IsMainCity(mCityData))
                mAttackLabel.setText(Lang.get("GuildFight_tips31"));
            else
                mAttackLabel.setText(Lang.get("GuildFight_cityDetailGuardLabel"));
        }
        else
        {
            mAttackLabel.setText(Lang.get("GuildFight_cityDetailAttack"));
        }


        // Removes any earlier countdown before a new one may be added, so repeated refreshes do
        // not leave several timers writing to the same tip.
        MissYarnRestTime time = mTipLab.gameObject.GetComponent<MissYarnRestTime>();
        if (time)
            Destroy(time);
        mTipLab.gameObject.SetActive(false);
        if (mModel.IsArmisticeTime())
        {
            mCostLab.gameObject.SetActive(false);
            mTipLab.gameObject.SetActive(true);
            mTipLab.text = Lang.get("GuildFight_cityDetailNotFight");
            // The button gets the same true state as in the cooldown branches; false is passed
            // only in the two branches where the action is available.
            FunOpenManager.GetInstance().SetButtonState(mAttackBtn, true);
            return;
        }

        // guardCd and attackCd are compared against this value as absolute Unix timestamps, not as
        // durations.
        long now = STime.getNowUnixTime();
        if (isMyCity)
        {
            mCostLab.gameObject.SetActive(false);
            if (mCityData.guardCd > now)
            {
                mTipLab.gameObject.SetActive(true);
                time = mTipLab.gameObject.AddComponent<MissYarnRestTime>();
                // With guardCd at now + 90, the countdown starts at 90 seconds.
                // ShowBtnMessageChange is handed over as the last callback, so the method runs
                // again and rebuilds the state.
                time.CheckRest(mCityData.guardCd - now, (t) =>
                {
                    mTipLab.text = Lang.get("GuildFight_teamGuardTip2", Utils.SecondFormatTohhmmss(t, "h:m:s"));
                }, ShowBtnMessageChange);
                FunOpenManager.GetInstance().SetButtonState(mAttackBtn, true);
            }
            else
            {
                FunOpenManager.GetInstance().SetButtonState(mAttackBtn, false);
            }

        }
        else
        {
            if (mCityData.attackCd > now)
            {
                mCostLab.gameObject.SetActive(false);
                mTipLab.gameObject.SetActive(true);
                time = mTipLab.gameObject.AddComponent<MissYarnRestTime>();
                time.CheckRest(mCityData.attackCd - now, (t) =>
                {
                    mTipLab.text = Lang.get("GuildFight_teamGuardTip1", Utils.SecondFormatTohhmmss(t, "h:m:s"));
                }, ShowBtnMessageChange);
                FunOpenManager.GetInstance().SetButtonState(mAttackBtn, true);
            }
            else
            {
                mCostSpr.spriteName = "attack";
                mTipLab.gameObject.SetActive(false);
                mCostLab.gameObject.SetActive(true);
                // One attack is always the stated cost, which matches the click handler's block on
                // a count of zero or less.
                int need = 1;
                int have = mModel.GetAttackCount();
                mCostLab.setText(Lang.get("GuildFight_tips32", need.ToString(), have.ToString()));

                FunOpenManager.GetInstance().SetButtonState(mAttackBtn, false);
            }
        }
    }

    //城池内玩家

    private void ShowCityHaveUserMessage()
    {
        // Clears the old rows before reloading; an empty user list gives zero rows.
        mScroll.cleanAll();
        mScroll.reLoad(mCityUsers.Count);
    }

    //item节点

    private GameObject InitOneItem(ServerWarUser data, GameObject obj)
    {
        // A null obj means a fresh row cloned from the template under the scroll; otherwise a
        // recycled row is overwritten field by field.
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mPlayerItem);
            
        obj.SetActive(true);
        Transform trans = obj.transform;
        FUITexture icon = find<FUITexture>(trans, "iconBg/icon");
        // The second argument tells whether this row is the local user.
        GameUtils.SetSkinIconTex(data.iconStr, UserInfoModel.inst.Uid.Equals(data.uid), icon);
        find<FUILabel>(trans, "server").text = data.serverStr;
        find<FUILabel>(trans, "name").text = data.nameStr;
        find<FUILabel>(trans, "lvBg/lv").text = data.level.ToString();
        find<FUILabel>(trans, "fight").text = Lang.get("GuildFight_cityDetailPlayerFight") + data.fightValue.ToString();
        FUIButton btn = trans.GetComponent<FUIButton>();
        // The click handler is rebound on every fill, so a recycled row opens the user it now
        // shows and not the one it showed before.
        btn.OnClickCallback = (go) => OnClickUserMegShow(data);

        // Rows with an empty or "npc" uid store their heroes as the model's enemy list; if several
        // such rows are filled, the last one filled wins.
        if (string.IsNullOrEmpty(data.uid) || data.uid.Equals("npc"))
            mModel.FightEnemyHerosList = data.heroDatas;

        return obj;
    }

    //点击攻击按钮
    private void OnClickAttack(GameObject go)
    {
        // Checks run in a fixed order, and a team whose heroes are all dead skips every later
        // check and goes straight to team selection.
        if (mModel.IsArmisticeTime())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_21"), Vector3.zero);
            return;
        }

        if (mModel.MyTeamAllHeroDead())
        {
            (RootView as ServerWarView).ShowSelectTeamWidget(mCityData, RootView.transform);
            return;
        }

        if (mModel.CheckIsMyCity(mCityData))
        {
            long now = STime.getNowUnixTime();
            // An active cooldown returns silently, since the countdown tip is already showing.
            if (mCityData.guardCd > now)
            {
                return;
            }

            // A non-empty message means guarding is refused, and the message itself is shown as
            // the tip.
            string mess = mModel.CheckMyCanGuard(mCityData);
            if (!string.IsNullOrEmpty(mess))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, mess);
                return;
            }
        }
        else
        {
            long now = STime.getNowUnixTime();
            if (mCityData.attackCd > now)
            {
                return;
            }

            if (!mModel.CheckMyCanAttackTo(mCityData))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_48"));
                return;
            }

            // Matches the cost line: with zero or fewer attacks left, the attack is refused with a
            // tip.
            if (mModel.GetAttackCount() <= 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips33"));
                return;
            }
        }

        (RootView as ServerWarView).ShowSelectTeamWidget(mCityData, RootView.transform);
    }

    private void OnHelpClick(GameObject go)
    {
        // The help widget is found through the view's "help" entry and filled with the team rule
        // config.
        CommonRuleWidget widget = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("help"), RootView.transform);
        widget.SetData(Config.getConfig<SeverWarTeamRuleConfig>());
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
        // Dispatched after closing so that the map city markers, which listen for this event,
        // redraw their flags, marks and guard icons.
        GlobalEvent.dispatch(eEventName.ServerWarUpdateAllCityTeamMsg);
    }

    //查看玩家信息
    void OnClickUserMegShow(ServerWarUser user)
    {

        // Real players have their team fetched from the server first, and heroDatas is overwritten
        // before display; empty or "npc" users are shown with the heroes already on them.
        if (!string.IsNullOrEmpty(user.uid) && !user.uid.Equals("npc"))
        {
            GameNetBase.getNet<ServerWarNet>().GetTeamInfo(user.uid, user.teamId, (list) =>
            {
                user.heroDatas = list;
                (RootView as ServerWarView).ShowUserMessage(user);
            });
            return;
        }

        (RootView as ServerWarView).ShowUserMessage(user);
    }


    private void onInitItem(params object[] args)
    {
        int index = (int)args[0];
        // Out-of-range indices are logged and ignored instead of throwing.
        if (index >= mCityUsers.Count)
        {
            Log.error("item错误");
            return;
        }
        ServerWarUser item_data = mCityUsers[index];
        GameObject item_obj = InitOneItem(item_data, null);
        // Stores the new row at its index so the scroll can later pass it back to onUpdateItem for
        // reuse.
        mScroll.nodeList[index] = item_obj;
    }

    private void onUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mCityUsers.Count)
        {
            Log.error("item错误");
            return;
        }
        ServerWarUser item_data = mCityUsers[index];
        // The second argument is the row object being recycled for this index.
        GameObject item_obj = args[1] as GameObject;
        InitOneItem(item_data, item_obj);
    }

    /// <summary>
    /// Set once a close is under way so that later occupy events neither close again nor stack
    /// message boxes; this class never clears it.
    /// </summary>
    bool mIsClosing = false;

    private void onCityOccupy(params object[] args)
    {
        if (args == null || args.Length == 0)
            return;
        string cityId = args[0] as string;
        string uid = args[1] as string;
        if (mIsClosing)
            return;
        if (mCityData.id.Equals(cityId))
        {
            // A third argument of "occupy" closes at once. Otherwise, outside a fight, a message
            // box closes the popup on confirm. During a fight nothing happens and the flag stays
            // false, so a later event can still act.
            if(args.Length > 2 && (string)args[2] == "occupy")
            {
                mIsClosing = true;
                Close();
            }
            else if(!mModel.IsInFight)
            {
                mIsClosing = true;
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    btns = Lang.get("sure"),
                    content = Lang.get("serverWar_ocupyTips1"),
                    callback = ((_type, param) =>
                    {
                        Close();
                    })
                });
            }
        }
    }

    private void onCityTeamChange(params object[] args)
    {
        if (args == null || args.Length == 0)
            return;
        string cityId = (string)args[0];
        if (mCityData.id.Equals(cityId))
        {
            // Any team change in the shown city closes the popup without asking.
            Close();
        }
    }

}
