/*
 * Shows the challenge stages for the current hero's next qualification rank and starts a battle
 * from one of them. Start takes the hero from HeroRoleModel.inst, then InitChallengeInfo looks up
 * the stage ids for the current AddQualifications rank and clones one template item per stage.
 * Each item is drawn as passed, locked or open, based on AddQualificationsProgress, the model's
 * condition check and the stage's predecessor. Its click handler repeats those checks before
 * sending Fight to the server. The fight reply resets the game-over data, queues the hero screens
 * to close behind the loading screen, and dispatches a scene load for the stage.
 */
using UnityEngine;

public class QualificationsUpChallengesWidget : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;
    private FUILabel mTips;
    private UIGrid mGrid;
    private GameObject mConditionItem;
    private Transform mMask;
    private FUIButton BackButtonSprite;

    /// <summary>
    /// Both fields are set in Start, so the item builders and click handlers need Start to have
    /// run; mRoleData keeps the object read there even if the model later swaps in a new one.
    /// </summary>
    HeroRoleModel mModel;
    RoleData mRoleData;

    protected override void Awake()
    {
        base.Awake();

        mContent = transform.Find("Content");

        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
        // The template item stays in place; InitOneItem clones it into the grid and activates each
        // clone.
        mConditionItem = mContent.Find("conditionItem").gameObject;
        mMask = transform.Find("Mask");
        BackButtonSprite = mContent.Find("BackButtonSprite").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();

        mModel = HeroRoleModel.inst;
        mRoleData = mModel.mRoleData;

        UIEventListener.Get(mMask.gameObject).onClick = OnMaskClick;
        BackButtonSprite.OnClickCallback = OnCloseClick;

        InitStaticLabel();
        InitChallengeInfo();
    }

    void InitStaticLabel()
    {
        mTittle.setText(Lang.get("QualificationsUp_challengeTittle"));
        mTips.setText(Lang.get("QualificationsUp_tips4"));
    }

    //挑战信息
    void InitChallengeInfo()
    {
        // Configs are keyed by the hero's Sid; with no config the grid stays empty.
        QualificationsUpHeroConfig config = GameConfig.get<QualificationsUpHeroConfig>(mRoleData.Sid);
        if (config == null)
            return;

        // levelId holds one row of stage ids per qualification rank, picked by AddQualifications,
        // e.g. rank index 2 reads levelId[2]; stage ids with no level config get no item.
        for(int i=0;i<config.levelId[mRoleData.AddQualifications].Length; i++)
        {
            QualificationsUpLevelConfig con = GameConfig.get<QualificationsUpLevelConfig>(config.levelId[mRoleData.AddQualifications][i]);
            if (con == null)
                continue;

            InitOneItem(con,i);
        }

        // Called once after all items are added, so the grid lays them out in a single pass.
        mGrid.Reposition();
    }

    void InitOneItem(QualificationsUpLevelConfig con,int index)
    {
        GameObject item = NGUITools.AddChild(mGrid.gameObject, mConditionItem);
        item.SetActive(true);
        FUILabel name = item.transform.Find("tittle").GetComponent<FUILabel>();
        name.setText(con.name);
        FUITexture pic = item.GetComponent<FUITexture>();
        pic.load(con.icon, null, true);
        GameObject hadPass = item.transform.Find("hadPass").gameObject;
        
        // The passed badge shows only when this stage id is already in the hero's progress
        // dictionary.
        if (mRoleData.AddQualificationsProgress.ContainsKey(con.levelId))
            hadPass.gameObject.SetActive(true);
        else
            hadPass.gameObject.SetActive(false);
        UITable tabel = item.transform.Find("table").GetComponent<UITable>();

        GameObject condition = item.transform.Find("condition").gameObject;
        FUIButton challengeBtn = item.transform.Find("challengeBtn").GetComponent<FUIButton>();
        FUIButton btn = item.GetComponent<FUIButton>();

        challengeBtn.gameObject.SetActive(false);

        //点击事件
        CallBack call = delegate
        {
            //是否已经挑战过
            if (mRoleData.AddQualificationsProgress.ContainsKey(con.levelId))
                return;

            // The click repeats the drawing checks in order: a passed stage is ignored silently,
            // unmet conditions show tip 6, an unpassed predecessor (lastId) shows tip 5, and
            // nothing is sent until all of them pass.
            bool ismin = mModel.CheckItemOver(con);
            if (!ismin)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("QualificationsUp_tips6"));
                return;
            }

            if (!string.IsNullOrEmpty(con.lastId) && !mRoleData.AddQualificationsProgress.ContainsKey(con.lastId))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("QualificationsUp_tips5"));
                return;
            }

            // While the new-challenge animation is pending the flag stays true (it is cleared at
            // the end of that animation), so clicks in that window are dropped.
            if (mModel.IsNewQualificationChallenge)
                return;
                        
           
            // Sid and levelId are string ids converted to ints for the request; the reply object
            // is passed on as the battle data.
            GameNetBase.getNet<QualificationsUpNet>().Fight(mRoleData.Sid.ToInt(), con.levelId.ToInt(), (obj) =>
            {
                // Reuses the shared game-over record but sets Result back to 0, so a previous
                // battle's result does not carry into this one.
                if (GameOverModel.inst.m_overData == null)
                    GameOverModel.inst.m_overData = new GameOverData();
                else
                    GameOverModel.inst.m_overData.Result = 0;
                //触发场景切换loading界面事件兵发送 背景 和 战斗数据给战斗    
                SceneLoadingModel.inst.OnSetLoadingCallBack(() =>
                {
                    // 关闭主角界面                         
                    GlobalEvent.dispatch(eEventName.RollingTipsClose);
                    // The close callback is registered before the scene load is dispatched below,
                    // so it is already in place when loading starts.
                    GlobalEvent.dispatch(eEventName.HeroRoleClose);
                });

                // The LevelConfig is looked up by the same levelId as the stage config.
                SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(con.levelId), obj as ErlArray);
            });
        };


        // ishide decides whether condition rows are built. In the new-challenge case it is set
        // only inside delayed callbacks, so at build time it is still false; the rows are built
        // and hidden later with the table.
        bool ishide = false;
        if (!mRoleData.AddQualificationsProgress.ContainsKey(con.levelId))
        {
            // A stage is locked when its conditions are not met or its predecessor is not passed;
            // locked items get a black tint with the mask hidden.
            if (!mModel.CheckItemOver(con) || (!string.IsNullOrEmpty(con.lastId) && !mRoleData.AddQualificationsProgress.ContainsKey(con.lastId)))
            {
                item.transform.Find("mask").gameObject.SetActive(false);
                pic.color = Color.black;
                name.color = Color.gray;
                name.applyGradient = false;
                btn.defaultColor = Color.black;
                btn.hover = Color.black;
                btn.pressed = Color.black;
            }
            else
            {
                //开启新挑战
                if (mModel.IsNewQualificationChallenge)
                {
                    // New challenge: the item starts grey, the effect appears after 0.4 s, and
                    // after 1.5 s more (1.9 s in all) colors return to normal, the flag is cleared
                    // and the condition table is hidden.
                    SetChallengePic(pic,name,btn,true);
                    DelayRun(0.4f, () =>
                    {
                        item.transform.Find("effect").gameObject.SetActive(true);
                         DelayRun(1.5f, () =>
                         {
                              SetChallengePic(pic, name, btn, false);
                                mModel.IsNewQualificationChallenge = false;
                                ishide = true;
                                tabel.gameObject.SetActive(false);
                         });
                    });
                }
                else
                {
                    ishide = true;
                    tabel.gameObject.SetActive(false);
                }
            }
            
        }
        else
        {
            // A passed stage shows the mask and gets no condition rows.
            item.transform.Find("mask").gameObject.SetActive(true);
            ishide = true;
        }

        if(!ishide)
        {
            // condition and conditionValue are parallel arrays; row i pairs type condition[i] with
            // values conditionValue[i].
            for (int i = 0; i < con.condition.Length; i++)
            {
                GameObject bgItem = NGUITools.AddChild(tabel.gameObject, condition);
                bgItem.SetActive(true);
                FUILabel conditionLabel = bgItem.GetComponent<FUILabel>();
                SetConditionLabel(con.condition[i], conditionLabel, con.conditionValue[i]);
            }

            tabel.Reposition();
        }
       

        // Because the challenge button was just deactivated, activeInHierarchy is false below and
        // the click handler goes on the whole item's button.
        challengeBtn.gameObject.SetActive(false);
        challengeBtn.OnClickCallback =  delegate(GameObject go1)
         {
                call();
            };
        if(!challengeBtn.gameObject.activeInHierarchy)
        {
            btn.OnClickCallback = delegate(GameObject go)
             {
                  call();
             };
        }
    }

    /// <summary>
    /// Grey uses the same black/gray values as a locked item; white restores the normal look,
    /// including the name's gradient.
    /// </summary>
    void SetChallengePic(FUITexture pic, FUILabel name, FUIButton btn, bool isgrey)
    {
        if (isgrey)
        { 
             pic.color = Color.black;
                name.color = Color.gray;
                name.applyGradient = false;
                btn.defaultColor = Color.black;
                btn.hover = Color.black;
                btn.pressed = Color.black;
        }
        else
        {
            pic.color = Color.white;
                name.color = Color.white;
                name.applyGradient = true;
                btn.defaultColor = Color.white;
                btn.hover = Color.white;
                btn.pressed = Color.white;
        }
    }

    void SetConditionLabel(QualificationConditionType etype, FUILabel label, int[] condition)
    {
        string str = "";
        switch (etype)
        {
            case QualificationConditionType.HeroLv:
                // Most types read their value from condition[0]; Micro also reads condition[2]. A
                // type not listed leaves the text empty but still colored.
                str = Lang.get("Awakening_Effect_roleLevel", condition[0]);
                break;
            case QualificationConditionType.Stage:
                str = Lang.get("Talent_Hint_2", GameUtils.GetStageDescAddValue(condition[0], false));
                break;
            case QualificationConditionType.Star:
                str = Lang.get("Awakening_Effect_roleStarLevel", condition[0]);
                break;
            case QualificationConditionType.Micro:
                str = Lang.get("QualificationsUp_micro", condition[2], condition[0]);
                break;
            case QualificationConditionType.StoleLv:
                str = Lang.get("QualificationsUp_stoleLv", condition[0]);
                break;
            case QualificationConditionType.StoleStar:
                str = Lang.get("QualificationsUp_stoleStar",condition[0]);
                break;
        }

        // The same condition check picks both the sprite and the NGUI color tag wrapped around the
        // text, so the icon and the text always agree.
        bool ismin = mModel.CheckOneConditionOver(etype, condition);
        if(ismin)
        {
            label.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "green";
            str = "[34E978]" + str + "[-]";
        }
        else
        {
            str = "[ED3838]" + str + "[-]";
            label.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "red";
        }

        label.setText(str);
    }

    void OnCloseClick(GameObject go)
    {
        Close();
    }


     /// <summary>
     /// Mask clicks do nothing, so within this widget only the back button calls Close.
     /// </summary>
     void OnMaskClick(GameObject go)
    {
    }
}
