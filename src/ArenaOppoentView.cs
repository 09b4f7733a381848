/*
 * Shows one arena opponent in a popup with head, name, rank, liking, fight value and a scrolling
 * row of role cards, and offers a challenge or a sweep against them. Awake caches the widgets, and
 * InitOppoentView fills them and wires the buttons. It also resolves the parent ArenaUIView, which
 * the button handlers and Update then query for the wait time and challenge checks. The sweep path
 * runs OnClickSd, then either ShowHint, which swaps Content for the Hint panel, or goes straight
 * to OnConfirmClick, which sends the sweep request and closes this view on the reply. Closing
 * through the close button, mask or cancel sets ArenaModel.Inst.roleClick back to true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using BattleSystem;

public class ArenaOppoentView : BaseViewWidgets
{
    private UILabel name;
    private UILabel rank;
    private UILabel mLikingNum;
    private UILabel fight;
    private UILabel tipVal;
    private FUIButton challengeBtn;
    /// <summary>
    /// Captured in Awake so InitOppoentView can put the challenge button back after a type 0
    /// opening moved it.
    /// </summary>
    private Vector3 challengeBtnDefaultPos;
    /// <summary>
    /// The sweep button's active state as authored, restored on each InitOppoentView before type 0
    /// may hide it.
    /// </summary>
    private bool sdBtnDefaultActive;
    private GameObject oppoentRolesRoot;
    private FUIButton closeBtn;
    private float waitTimeForNextChallenge;
    private ArenaUIView parentUIView;
    private ChooseRoleWigets chooseRole;
    /// <summary>
    /// Template for the head widget, taken from ViewInfo.TransfDic; userHead is the slot under
    /// Content that the widget is created in.
    /// </summary>
    private Transform Head;
    private Transform userHead;
    private GameObject mRolePrefab;
    private GameObject GuardRole;
    private Transform tip;
    private Transform Content;
    private Transform Hint;
    private GameObject RightJTSprite;
    private ArenaOpponentInfo mPlayer;
    /// <summary>
    /// Filled by OnClickSd and read by ShowHint and OnConfirmClick and the sweep request, so those
    /// must run after OnClickSd.
    /// </summary>
    private int[] costAndCount;
    private FUIButton mSdBtn;
    /// <summary>
    /// The opponent's index in the list; the sweep request receives it as curIndex + 1.
    /// </summary>
    private int curIndex;
    private FUILabel mWord;
    private FUILabel mCostNum;
    private FUIButton mConfirmBtn;
    private FUIButton mCancelBtn;
    private UIScrollView ScrollView;

    //跳过状态按钮
    private FUIButton mSkipState;
    /// <summary>
    /// Check mark inside the skip button; its active state is the only record of whether the player
    /// ticked it.
    /// </summary>
    private UISprite mDraw;


    protected override void Awake()
    {
        base.Awake();
        this.closeBtn = Utils.FindObj<FUIButton>(this.transform, "BgBack");
        this.Content = this.transform.Find("Content");  
        // Content starts visible and Hint hidden; ShowHint later swaps the two.
        this.Content.gameObject.SetActive(true);
        this.name = Utils.FindObj<UILabel>(this.Content, "Name");
        this.rank = Utils.FindObj<UILabel>(this.Content, "Rank/RankValue");
        this.mLikingNum = Utils.FindObj<UILabel>(this.Content, "LikingNum");
        this.fight = Utils.FindObj<UILabel>(this.Content, "Fight/FightValue");
        this.challengeBtn = Utils.FindObj<FUIButton>(this.Content, "BtnChallenge");
        this.challengeBtnDefaultPos = this.challengeBtn.transform.localPosition;
        this.oppoentRolesRoot = this.transform.Find("Content/ScrollView/RoleRoot").gameObject;
        this.ScrollView = this.transform.Find("Content/ScrollView").GetComponent<UIScrollView>();
        this.tip = transform.Find("Content/tip");
        this.RightJTSprite = find(this.Content, "RightJTSprite");
        this.tipVal = this.find<FUILabel>(this.Content, "tip/val");
        this.mSdBtn = this.find<FUIButton>(this.Content, "BtnSD");
        this.sdBtnDefaultActive = this.mSdBtn.gameObject.activeSelf;
		this.Hint = transform.Find("Hint");
        this.Hint.gameObject.SetActive(false);
        this.mWord = this.find<FUILabel>(this.Hint, "word");
        this.mCostNum = this.find<FUILabel>(this.Hint, "Cost/Label");
        this.mConfirmBtn = this.find<FUIButton>(this.Hint, "BtnConfirm");
        this.mCancelBtn = this.find<FUIButton>(this.Hint, "BtnCancel");
        this.mSkipState = this.find<FUIButton>(this.Hint, "SkipState");
        this.mDraw = this.find<UISprite>(mSkipState.transform, "check");
        this.userHead = this.transform.Find("Content/Head");
        this.Head = ViewInfo.TransfDic["UserHead"];
        // The Role and GuardRole children are templates that ShowOppoentRoleTitle clones for
        // regular and guard cards.
        this.mRolePrefab = this.transform.Find("Role").gameObject;
        this.GuardRole = this.transform.Find("GuardRole").gameObject;
        
    }

    /// <summary>
    /// Must run after Awake; type 0 hides the sweep button and moves the close and challenge
    /// buttons, while any other type keeps the defaults.
    /// </summary>
    public void InitOppoentView(ArenaOpponentInfo oppoentInfo, int index, int type)
    {
        this.curIndex = index;
        this.mPlayer = oppoentInfo;
        // The skin lookup is told whether the opponent is the current user by comparing uids.
        string iconPath = RoleSkinModel.inst.GetSkinIconPathBy(oppoentInfo.style,UserInfoModel.inst.Uid.Equals(oppoentInfo.opponentId));
        var userHead = GetWidgets<CommonUserHead>(Head, this.userHead, null);
        userHead.ShowUserHead (new UserInfo (iconPath) {
            C_lv = Utils.StrToInt (oppoentInfo.level)
        }, null);

        this.name.text = oppoentInfo.name;
        this.rank.text = oppoentInfo.rank;
        this.mLikingNum.text = Lang.get("Liking_AllRolesCofficientNum", oppoentInfo.likingNum);
        this.fight.text = oppoentInfo.fight;
        // parentUIView is resolved here rather than in Awake, so Update and every handler depend
        // on this method having run first.
        parentUIView = this.ParentView.GetComponent<ArenaUIView>();
        ShowOppoentRoleTitle(oppoentInfo.oppoentRoleInfos, oppoentInfo.shRoleInfos);
        // Stores the opponent level on the model; int.Parse throws FormatException if level is not
        // a whole number.
        ArenaModel.Inst.m_currentFightOpponetLevel = int.Parse(oppoentInfo.level);
        closeBtn.OnClickCallback = CloseWindow;
        this.find<FUIButton>(this.transform, "Mask").OnClickCallback = CloseWindow;
        this.mSdBtn.OnClickCallback = OnClickSd;

        // Three gates in order: the parent's check, which shows its own hint on failure; a running
        // wait, which offers a reset instead of a fight; then the remaining challenge count.
        this.challengeBtn.OnClickCallback = delegate (GameObject Go)
        {
            if (parentUIView.CheckCanChallengeAndHint())
            {
                int waitTimeForNextChallege = parentUIView.GetNextChallegeWaitTime();
                if (waitTimeForNextChallege > 0)
                {
                    parentUIView.ComfirmResetWaitChallengeTime();
                }
                else
                {
                    if (parentUIView.GetIsCanChallege())
                    {
                    // roleClick is cleared before the role choice opens; CloseWindow is where it
                    // is set back to true.
                    ArenaModel.Inst.roleClick = false;
                        parentUIView.ShowBattleRoleChooseView(oppoentInfo);
                        Close();
                    }
                    else
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_noChallengeCount"), Vector3.zero);
                }
            }
        };

        // Resets to the default layout first, since the view may be reused after being opened
        // with type 0.
        this.closeBtn.transform.localPosition = new Vector3(385, 193, 0);
        this.challengeBtn.transform.localPosition = this.challengeBtnDefaultPos;
        this.mSdBtn.gameObject.SetActive(this.sdBtnDefaultActive);
        if (type == 0)
        {
            // Type 0 shifts the close button from x 385 to 436 and puts the challenge button at
            // world x 0, keeping its y and z.
            this.closeBtn.transform.localPosition = new Vector3(436, 193, 0);
			this.challengeBtn.transform.position = new Vector3(0,this.challengeBtn.transform.position.y,this.challengeBtn.transform.position.z);
            this.mSdBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sweep entry point. costAndCount index 0 is the currency cost and index 1 the remaining count.
    /// </summary>
    public void OnClickSd(GameObject arg0)
    {
        // A sweep takes the challenges left; while a wait runs it costs the wait's reset, as they hold at the press.
        this.costAndCount = new int[] { parentUIView.GetNextChallegeWaitTime() > 0 ? GameConfig.get<ArenaCostConfig>(Def.ArenaResetChallengeTimeCostId).GetCostByBuyTimes(0) : 0, ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes };
        // With no challenges left the parent view shows its hint and no sweep is attempted.
        if (costAndCount[1] == 0)
        {
            parentUIView.ShowHint();
        }
        else
        {
            // The confirmation panel is skipped when the stored uid matches the current user,
            // meaning they ticked skip before, or when the cost is 0.
            if (!PlayerPrefs.GetString("ArenaSDHaveHint").Equals(UserInfoModel.inst.Uid) && costAndCount[0] > 0)
            {
                ShowHint();
            }
            else
            {
                // OnConfirmClick ignores its argument, so null is passed.
                OnConfirmClick(null);
            }

        }

    }

    private void ShowHint()
    {
        this.Content.gameObject.SetActive(false);
        this.Hint.gameObject.SetActive(true);
        // The panel text is the help field of open-condition config entry "7".
        OpenConditionsConfig gConfig = GameConfig.get<OpenConditionsConfig>("7");
        mWord.text = gConfig.help;
        mCostNum.text = costAndCount[0].ToString();
        mConfirmBtn.OnClickCallback = OnConfirmClick;
        mCancelBtn.OnClickCallback = CloseWindow;
        // The toggle only flips the check mark; the preference is written on confirm.
        mSkipState.OnClickCallback = (GameObject go) =>
        {
            mDraw.gameObject.SetActive(!mDraw.gameObject.activeSelf);
        };
        // The check mark starts cleared each time the panel opens.
        mDraw.gameObject.SetActive(false);
    }
    private void OnConfirmClick(GameObject arg0)
    {
        if (mDraw.gameObject.activeSelf)
        {
            // Storing the uid makes OnClickSd skip this panel for this account from now on.
            PlayerPrefs.SetString("ArenaSDHaveHint", UserInfoModel.inst.Uid);
            PlayerPrefs.Save();
        }
        // The balance is checked against the cost in index 0; a cost of 0 always passes.
        if (UserInfoModel.inst.RMB >= costAndCount[0])
        {

			
            // On reply the sweep result widget is built under the parent view and shows the count
            // from index 1; dismissing it reloads the arena scene.
            GameNetBase.getNet<ArenaNet>().ArenaSweep(curIndex + 1, this.costAndCount, delegate ()
            {
                ArenaSweepOverWidget ArenaSweep = GetWidgets<ArenaSweepOverWidget>(ViewInfo.TransfDic["SweepOver"], parentUIView.transform, null);
                ArenaSweep.InitShow(costAndCount[1], delegate (GameObject obj)
                {
                    parentUIView.InitArenaScene();
                });
                // Close sits inside the reply callback, so this popup stays open until the server
                // answers.
                Close();
            });
			
        }
        else
        {
            // With too little currency only a tip is shown and the panel stays open.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_rmb_not_enough"));
        }

    }
    /// <summary>
    /// Shared by the close button, mask and cancel button; it re-enables roleClick, which the
    /// challenge path clears.
    /// </summary>
    private void CloseWindow(GameObject arg0)
    {
    ArenaModel.Inst.roleClick = true;
        Close();
    }

    /// <summary>
    /// Formats the wait as mm:ss with both parts zero-padded, e.g. 125 seconds gives min 2 and sec
    /// 5, so "02:05"; minutes are not capped, so 3700 gives "61:40". Returns null with no wait.
    /// </summary>
    private string GetWaitTimeForNextChallenge()
    {
        if (parentUIView.GetNextChallegeWaitTime() <= 0) return null;
        int sec = parentUIView.GetNextChallegeWaitTime() % 60;
        int min = parentUIView.GetNextChallegeWaitTime() / 60;
        string hh = "";
        if (min < 10)
        {
            hh += "0" + min + ":";
        }
        else
        {
            hh += min + ":";
        }

        hh += string.Format("{0:D2}", sec);
        return hh;
    }

    /// <summary>
    /// Runs every frame and reads parentUIView, so it relies on InitOppoentView having set it.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        int waitTime = parentUIView.GetNextChallegeWaitTime();
        if (Content.gameObject.activeSelf)
        {
            if (waitTime > 0)
            {
                // While a wait runs the tip counts down with Utils.SecondFormatTohhmmss and an
                // "m:s" pattern.
                tipVal.text = Utils.SecondFormatTohhmmss(waitTime, "m:s");
            }
            else
            {
                // When the wait reaches zero the tip is hidden and the button text reset once; the
                // activeSelf check stops this repeating each frame.
                if (tip.gameObject.activeSelf)
                {
                    tip.gameObject.SetActive(false);
                    challengeBtn.GetComponentInChildren<UILabel>().text = Lang.get("arean_challenge");
                }
            }
        }
    }

    /// <summary>
    /// Places regular roles and then guard roles in one row 118 units apart at scale 0.7; the
    /// shared index runs across both lists, so with 4 regular roles the first guard lands at x 472.
    /// </summary>
    private void ShowOppoentRoleTitle(List<ArenaOpponentRoleInfo> oppoentRoleInfos, List<ArenaOpponentRoleInfo> shRoleInfos)
    {
        // Clears cards from an earlier call, since the view can be initialised again.
        Utils.clearChild(oppoentRolesRoot.transform);
        int index = 0;
        Vector2 offset = new Vector2(118f, 130f);
        if (oppoentRoleInfos != null)
            foreach (ArenaOpponentRoleInfo info in oppoentRoleInfos)
            {              
                GameObject role = NGUITools.AddChild(oppoentRolesRoot.gameObject, mRolePrefab);
                role.SetActive(true);
                role.transform.localScale = Vector3.one * 0.7f;
                role.transform.localPosition = new Vector3(index++*offset.x, 0, 0);
                LoadRoleIcon(role.transform, info);
                
            }
        if (shRoleInfos != null)
            foreach (ArenaOpponentRoleInfo info in shRoleInfos)
            {
                // Null guard entries are skipped without taking a slot.
                if (info != null)
                {
                    GameObject role = NGUITools.AddChild(oppoentRolesRoot.gameObject, GuardRole);
                    role.SetActive(true);
                    role.transform.localScale = Vector3.one * 0.7f;
                    role.transform.localPosition = new Vector3(index++ * offset.x, 0, 0);
                    LoadSHRoleIcon(role.transform, info);
                }
            }
        this.ScrollView.ResetPosition();
        // The right arrow shows only with seven or more cards.
        if(index > 6){
            RightJTSprite.SetActive(true);
        }else{
            RightJTSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Fills a regular card from role config (position and corner sprites) and opponent data (skin,
    /// stars, level, stage).
    /// </summary>
    private void LoadRoleIcon(Transform r, ArenaOpponentRoleInfo info)
    {
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(info.roleSid);
        r.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(roleCfg);
        Transform heroIcon = r.Find("hero");
        FUITexture icon = heroIcon.GetComponent<FUITexture>();
        GameUtils.SetSkinIconTex(info, icon);
        GameObject starPrefab = heroIcon.Find("starPrefab").gameObject;
        UIGrid starGrid = heroIcon.Find("starBack/starGrid").GetComponent<UIGrid>();
        Utils.clearChild(starGrid.transform);
        // One star per info.star; above five stars the grid cell width drops to 10.
        for (int i = 0; i < info.star; ++i)
        {
            GameObject star = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            star.SetActive(true);
            star.transform.localPosition = Vector3.zero;
            star.transform.localScale = Vector3.one * 0.55f;
        }
        if (info.star > 5) starGrid.cellWidth = 10;
        starGrid.repositionNow = true;
        heroIcon.Find("lv").GetComponent<UILabel>().text = info.level.ToString();
        heroIcon.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage3SpriteName(info.stage);
        GameUtils.SetPieceStageShow(heroIcon.Find("StagePlus"), GameUtils.GetStagePlusByQuality(info.stage, false), GameUtils.GetStagePlusByQuality(info.stage, true), false);
        UISprite costSp = r.Find("attack").GetComponent<UISprite>();
        costSp.spriteName = roleCfg.Corner;
    }

    /// <summary>
    /// Guard cards get only the skin icon and stage sprite, with no stars, level or position
    /// sprite.
    /// </summary>
    private void LoadSHRoleIcon(Transform r, ArenaOpponentRoleInfo info)
    {
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(info.roleSid);
        Transform heroIcon = r.Find("hero");
        FUITexture icon = heroIcon.GetComponent<FUITexture>();
        GameUtils.SetSkinIconTex(info, icon);
        heroIcon.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage3SpriteName(info.stage);
    }
}
