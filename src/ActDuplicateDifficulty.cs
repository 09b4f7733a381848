/*
 * Shows the difficulty panel of one activity dungeon and takes the player from picking a
 * difficulty to starting the fight. InitWindow fills the header and builds one list row per
 * difficulty, naming each row so OnItemClick can recover its difficulty. OpenChooseRoleView gates
 * the choice on level, remaining count, PVE points, activity time and required roles, then opens a
 * role chooser whose buttons SetChooseRoleView wires. The attack button joins the non-helper roles
 * into a comma list and hands it to ActDuplicateController.Fight, and CheckCloseFuBenActivity runs
 * again on the way so that an expired activity closes the panel.
 */
using UnityEngine;
using System;
using System.Text;

public class ActDuplicateDifficulty : BaseViewWidgets
{
    
    private Transform mTram;
    public FUIButton btnClose;
    public UIScrollView sv;
    public Transform preItem;
    public GameObject preProp;
    public FUITexture mRoleIcon;
    public FUILabel mTime;
    public FUILabel mRemainCount;
    public FUILabel mDes;
    public FUITexture mBg;
    public FUILabel mFbName;
    
    private Transform coinRoot;

    private ActDuplicateData baseData;

    private ActDuplicateLevel chooseLevel;

    /// <summary>
    /// Snapshot of baseData.EndTime taken in InitWindow; SetTimeLab counts down to it.
    /// </summary>
    private DateTime endTime;
    
    protected override void Awake()
    {
        base.Awake();
        mTram = transform;
        btnClose = this.find<FUIButton>(mTram,"Content/btnClose");
        mRoleIcon = this.find<FUITexture>(mTram,"Content/left/role");
        this.find<FUITexture>(mTram,"Content/left/bg").load("HandBookView/blue");
        mFbName = this.find<FUILabel>(mTram,"Content/left/name");
        mRoleIcon.Set_LoadedAutoPixel = true;
        mDes = this.find<FUILabel>(mTram,"Content/left/des/val");
        
        sv = this.find<UIScrollView>(mTram,"Content/right/sv");
        mTime = this.find<FUILabel>(mTram,"Content/right/time/lab");
        mRemainCount = this.find<FUILabel>(mTram,"Content/right/count");
        preItem = this.find<Transform>(mTram,"Content/right/item");
        
        mBg = this.find<FUITexture>(mTram,"Mask");
        mBg.load("BgTexture/actDuplicateBg");
        
        coinRoot = this.find<Transform>(mTram,"Content/coinRoot");
        
        // Template that is cloned for each award icon in InitList.
        preProp = ViewInfo.TransfDic["CommonItem"].gameObject;

        var userTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTittle"], coinRoot);
    }
    
    protected override void Start()
    {
        base.Start();
        btnClose.OnClickCallback = OnClickClose;
    }
    
    public void InitWindow(ActDuplicateData _data)
    {
        baseData = _data;
        // EndTime is read once here, so the countdown target does not move if the day's window
        // changes while the panel is open.
        endTime = baseData.EndTime;
        
        SetTimeLab(STime.getNowDateTime());
        
        // A negative maxCount hides the remaining-count label and recenters the time label in its
        // place; the count check in OpenChooseRoleView also applies only when maxCount is
        // positive.
        if(baseData.maxCount < 0)
        {
            mRemainCount.alpha = 0;
            mTime.transform.parent.localPosition = new Vector3(114, 254,0);
            mTime.pivot = UIWidget.Pivot.Center;
        }
        else
            mRemainCount.setText(Lang.get("act_FB_remainCount_two",(baseData.maxCount - baseData.UsedCount).ToString()));
        
        mDes.setText(baseData.bigDescribe);
        
        // The icon is shifted down only in the load callback, after the texture has loaded.
        mRoleIcon.load(baseData.ShowRolePath,()=>{
            mRoleIcon.transform.localPosition += new Vector3(0,-53);
        });
        mFbName.setText(_data.name);
        
        InitList();
    }
    
    public void SetTimeLab(DateTime now)
    {
        // When endTime is not ahead of now, the label keeps its last text. More than one hour
        // shows days and hours, so 26 hours gives 1 and 2. One hour or less shows hours and
        // minutes, so 50 minutes gives 0 and 50.
        if( endTime > now )
        {
            TimeSpan span = endTime - now;
            if(span.TotalHours > 1)
                mTime.setText(Lang.get("act_FB_remainTime1",span.Days.ToString(),span.Hours.ToString()));
            else
                mTime.setText(Lang.get("act_FB_remainTime2",span.Hours.ToString(),span.Minutes.ToString()));
        }
    }
    
    private void InitList()
    {
        float top = 193;
        float gap = 149;
        // Rows are read from levelDic by key i+1, so the keys must be exactly 1 to Count, as
        // RefreshDiffInfo builds them.
        for(int i = 0;i < baseData.levelDic.Count; i++)
        {
            int difficulty = i + 1;
            
            ActDuplicateLevel level = baseData.levelDic[i+1];
            
            var item = NGUITools.AddChild(sv.gameObject,preItem.gameObject);
            item.SetActive(true);
            // Rows stack downward from y 193 in steps of 149; the third row (i = 2) sits at 193 -
            // 298 = -105.
            item.transform.localPosition = new Vector3( 0,top - i* gap,0);
            // The name starts with the difficulty, and OnItemClick reads it back from the part
            // before the first underscore.
            item.name = difficulty + "_" + level.levelConditionId;
            
            var mark = find<Transform>(item,"mark");
            // Indexing completeCountDic assumes the constructor created a key for each difficulty.
            if(baseData.completeCountDic[difficulty] > 0)
            {
                mark.GetComponent<UISprite>().spriteName = ActDuplicateModel.STATE_CLEAR;
                find<FUILabel>(mark,"lab").setText(Lang.get("act_FB_lab_"+ActDuplicateModel.STATE_CLEAR));
            }
            else
                mark.gameObject.SetActive(false);
            
            find<FUILabel>(item,"difficulty").setText(Lang.get("act_FB_difficulty")+ GameUtils.NumConvertChinese(difficulty));
            var suggestLab = find<FUILabel>(item,"suggestLv");
            // Below the open level, the row shows that level in red. Otherwise it shows the
            // suggested level, in red if the player is still below it and in green if not.
            if(UserInfoModel.inst.Lv < level.openLv)
            {
                suggestLab.setText(Lang.get("act_FB_openLv",level.openLv.ToString()));
                suggestLab.color = Color.red;
            }
            else
            {
                suggestLab.setText(Lang.get("act_FB_suggestLv",level.suggestLv.ToString()));
                suggestLab.color = UserInfoModel.inst.Lv < level.suggestLv? Color.red:Color.green;
            }
            find<FUILabel>(item,"labConsume/val").setText("x" + level.LevelCfg.strength);
            // Backgrounds cycle through four textures; row i = 5 uses bg_2.
            item.GetComponent<FUITexture>().load("ActDuplicate/bg_" + ((i%4)+1));
            
            item.GetComponent<FUIButton>().OnClickCallback = OnItemClick;
            
            var root = find<UIScrollView>(item,"root");
            
            bool isFirst = baseData.CheckFirstWin(difficulty);
            
            MyList<AwardData> award = baseData.GetAward(difficulty);
            for(int j = 0;j < award.size;j++)
            {
                                
                var temp = NGUITools.AddChild(root.gameObject,preProp);
                // Award icons run from x -117 in steps of 74, so the third icon (j = 2) sits at
                // 31.
                temp.transform.localPosition = new Vector3(-117 + 74 * j,0,0);
                UIWidget widget = temp.GetComponent<UIWidget>();
                widget.height = widget.width = 2;
                
                InitstanceObj(temp,award[j],0.7f,isFirst);
            }
        }
    }
    
    private void OnItemClick(GameObject _obj)
    {
        // A row named with 3, an underscore and then the condition id yields difficulty 3.
        string[] arr = _obj.name.Split('_');
        int diff = arr[0].StrToInt();
        
        OpenChooseRoleView(diff);
    }
    
    public void OpenChooseRoleView(int diff)
    {
        // Non-positive difficulties are ignored.
        if(diff <= 0) return;
        
        chooseLevel = baseData.levelDic[diff];
        
        //Check Level.
        if(UserInfoModel.inst.Lv < chooseLevel.openLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("act_FB_openLvLack"));
            return;
        }
        
        //Check RemainCount
        if( baseData.maxCount > 0 && baseData.maxCount <= baseData.UsedCount)
        {
            // Reached only when maxCount is positive and fully used; for example, maxCount 3 with
            // UsedCount 3 blocks the fight.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("act_FB_remainCountLack"));
            return;
        }

        // With too few PVE points, the purchase info is fetched. If any comes back, the sold-out
        // view opens when buyNum has reached totalNum and the purchase view opens otherwise;
        // either way the choice stops here.
        if(UserInfoModel.inst.PvePoint < chooseLevel.LevelCfg.strength){
            GameNetBase.getNet<BuyPveNet>().GetBuyPve(msg=>{
                if(msg.Count > 0){
                    BuyPveModel.inst.totalNum = msg ["totalNum"];
                    BuyPveModel.inst.buyNum = msg ["buyNum"];
                    if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum) {
                        GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                    }else{
                        GlobalEvent.dispatch(eEventName.BuyPveShow);
                    }
                }
            });
            return;
        }

        // An activity outside its time window shows a tip and closes this panel instead of opening
        // the chooser.
        if(CheckCloseFuBenActivity(true))
        {
            OnClickClose(null);
            return;
        }

        ActDuplicateModel.inst.currDifficulty = diff;

        ChooseRoleWigets mChooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleWigets"], transform);
        
        LevelConditionConfig conditionCfg = chooseLevel.LevelConditionCfg;
        LevelConfig levelCfg = chooseLevel.LevelCfg;
        
        string[] _helperSidArr = conditionCfg.aliveSids;//辅助
        string[] _needSidArr = conditionCfg.needSids;//必须
        
        int size = _needSidArr != null ? _needSidArr.Length : 0;
        // Each required role must be owned; the first missing one is named in a tip and the choice
        // is aborted.
        for(int i = 0; i < size; i++)
        {
            RoleData roleData = BagModel.inst.GetRoleDataBySid(_needSidArr[i]);
            
            if(roleData == null)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_NeedRoleIsNull",GameConfig.get<RoleConfig>(_needSidArr[i]).name));
                return;
            }
        }
        
        // The team size is mustNum when it is positive, else maxNum when that is positive, else 5;
        // for example, mustNum 0 and maxNum 3 give 3.
        int mustNum = conditionCfg.mustNum > 0 ? conditionCfg.mustNum : conditionCfg.maxNum <= 0? 5 : conditionCfg.maxNum;
            
        mChooseRole.transform.Find("Mask").GetComponent<FUITexture>().load(levelCfg.modelResBg);
        
        MyList<string> _helperSidList = new MyList<string>();
        
        // Helpers come first, then required roles, and both go to the chooser as joined roles.
        // Only the helpers are also kept in _helperSidList, so they can be left out of the team
        // string sent to Fight.
        var _joinSidList = new MyList<string>();
        if(_helperSidArr != null)
        {
            for(int i = 0; i < _helperSidArr.Length; i++)
            {
                _helperSidList.Add(_helperSidArr[i]);
                _joinSidList.Add(_helperSidArr[i]);
            }
        }
        if(_needSidArr != null)
        {
            for(int i = 0; i < _needSidArr.Length; i++)
            {
                _joinSidList.Add(_needSidArr[i]);
            }
        }
        
        // Clicking a locked role only shows a tip.
        mChooseRole.lockClickCallback = (RoleData r)=>{
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_ChooseRoleError"));
        };
        // The callback receives the chooser's transform so its back and attack buttons can be
        // wired.
        mChooseRole.InitNecessaryData(Def.SrcType.ACT_FB, _joinSidList.ToArray(), mustNum,(Transform _tran)=>{
            SetChooseRoleView(_tran,_helperSidList);
        });
    }
    
    private bool CheckCloseFuBenActivity(bool showTips)
    {
        // An absolute-time activity closes when now is at or past endAbsoluteTime, or at or
        // outside today's BeginTime–EndTime window. Any other activity closes when DayIsRight
        // rejects today. showTips controls only the tip, not the result.
        DateTime now = STime.getNowDateTime();
        
        if(baseData.isAbsoluteTime)
        {
            DateTime end = STime.ConvertLongDateTime(baseData.endAbsoluteTime);
            if(now >= end || (now <= baseData.BeginTime || now >= baseData.EndTime))
            {
                if(showTips)GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ActivityFuben_Hint_01"), Vector3.zero);
                return true;
            }
        }
        else
        {
            if(! ActDuplicateModel.inst.DayIsRight(now,baseData))
            {
                if(showTips)GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ActivityFuben_Hint_01"), Vector3.zero);
                return true;
            }
        }
        return false;
    }
    
    private void SetChooseRoleView(Transform trans, MyList<string> _helperSidList)
        
    {
        var chooseRole = trans.GetComponent<ChooseRoleWigets>();
        
        // Back also closes this panel, without a tip, when the activity has ended, and it always
        // closes the chooser.
        trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (GameObject go)=>
        {
            bool closeFuben = CheckCloseFuBenActivity(false);
            if( closeFuben )
            {
                OnClickClose(null);
            }
            chooseRole.CloseWiget(true);
        };
        
        trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (GameObject arg0)=>{
            // When the activity has ended, the tip is the only effect and the chooser stays open.
            bool closeFuben = CheckCloseFuBenActivity(true);
            if( closeFuben ) { }
            else
            {                    
                var data = chooseRole.GetChooseRole();
                Log.l("1");
                // An empty choice asks the player to pick heroes.
                if(data.Count > 0)
                {
                    if(chooseRole.CheckChooseRoleCondition(true))
                    {
                        Log.l("2");
                        // A complete choice starts the fight at once. Otherwise a confirm box
                        // warns that some heroes are not in the team, and type 1 goes ahead with
                        // the same team string.
                        if(chooseRole.CheckChooseOver())
                        {
                            Log.l("3");
                            // For example, chosen sids A, H and B, with H a helper, give "A,B,"
                            // and then "A,B".
                            StringBuilder sb = new StringBuilder();
                            
                            foreach (var item in chooseRole.GetChooseRole())
                            {
                                //去掉辅助
                                if (_helperSidList.Contains(item.Value.baseData.Sid))
                                    continue;
                                sb.Append(item.Value.baseData.Sid).Append(",");
                            }
                            
                            // This removes the trailing comma. If every chosen role is a helper,
                            // sb is empty and the team string is left empty.
                            string needStr = sb.Length > 0 ? sb.ToString().Substring(0, sb.Length - 1) : string.Empty;
                            
                            Facade.getModule<ActDuplicateController>().Fight(needStr,chooseLevel.actid,chooseLevel.difficulty,chooseLevel.LevelCfg.id,result=>{

                            });
                        }
                        else
                        {
                            Log.l("kjkjkkj");
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                                btns = Lang.get("cancelOrSureSpace"),
                                content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                                title = "",
                                callback = (int type, object[] args)=>{
                                    if(type == 1)
                                    {
                                        StringBuilder sb = new StringBuilder();
                                        
                                        foreach (var item in chooseRole.GetChooseRole())
                                        {
                                            //去掉辅助
                                            if (_helperSidList.Contains(item.Value.baseData.Sid))
                                                continue;
                                            sb.Append(item.Value.baseData.Sid).Append(",");
                                        }
                                        
                                        string needStr = sb.Length > 0 ? sb.ToString().Substring(0, sb.Length - 1) : string.Empty;
                                        
                                        // Builds the team string exactly as the direct attack path
                                        // does, so the two must stay in step.
                                        Facade.getModule<ActDuplicateController>().Fight(needStr,chooseLevel.actid,chooseLevel.difficulty,chooseLevel.LevelCfg.id,result=>{
                                            
                                        });
                                    }
                                }
                            });
                        }
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHeros"), Vector3.zero);
                }
            }
        };
    }
    
    private void InitstanceObj (GameObject temp,AwardData award,float size, bool isFirst)
    {
        // A CommonItem is added to each cloned icon and loaded with the award; isFirst sets its
        // first-pass flag.
        var c = temp.AddComponent<CommonItem>();
        
        ItemUtils.LoadAwardItem (c, award,
                                 new GeneralCommonInfo() {
            C_IsClick = true,
            C_Size = size,
            C_Scroll = true,
            C_ShowTips = true,
            I_FirstPass = isFirst,
        });
    }
    
    private void OnClickClose(GameObject o)
    {
        this.Close();
    }
}
