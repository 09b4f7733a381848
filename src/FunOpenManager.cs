/*
 * Decides whether game features are unlocked, using config rows that set player level, server day,
 * cleared PVE level and finished guide conditions, and drives the UI that follows. The lazily
 * created singleton keeps a level-sorted list of level-gated configs and a pool holding one
 * FunOpenData per function id. Check(string) refills that pooled entry, so flags such as IsShow
 * and IsNew survive between calls until Reset. The CheckFunBy* methods pick the first unlocked
 * feature not yet shown and open or update the unlock popup. CheckFun and the SetBtn overloads
 * grey out, hide or animate the feature's buttons, and a separate OpenConditionsConfig path tests
 * vip and level thresholds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleSystem;

public class FunOpenManager
{
    #region 初始化

    //===============================================================

    private static FunOpenManager _instance;

    /// <summary>
    /// One FunOpenData per function id, added on first lookup and kept until Reset, so it grows by
    /// one entry for each distinct id checked.
    /// </summary>
    private List<FunOpenData> mFunOpenDataListPool;
    /// <summary>
    /// Holds only configs with userLv above zero, sorted ascending by userLv in the constructor;
    /// the by-level and by-id lookups below search only this list.
    /// </summary>
    private List<FunOpenConfig> mUnlockFunOpenConfig;

    private int mPoolMax = 20;
    private int mPoolIndex = 0;

    /// <summary>
    /// Copy of the last LevelData.Pass given to SetLevelData. CheckFunByPveID matches a config only
    /// while this is false, and it starts true, so that method finds nothing until SetLevelData has
    /// stored false.
    /// </summary>
    private bool mIsLevelPass = true;

    /// <summary>
    /// Assigned as the hover tint when SetBtn returns a button to Normal; each channel is a 0–255
    /// value divided by 255.
    /// </summary>
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f);


    public FunOpenManager()
    {
        mFunOpenDataListPool = new List<FunOpenData>();
        mUnlockFunOpenConfig = new List<FunOpenConfig>();
        // The sorted list is filled only here, so it reflects the config table as read when the
        // instance is created; Reset drops the instance so the next GetInstance rebuilds it.
        GetUnlockFunOpenConfigList();
    }


    /// <summary>
    /// Creates the instance on the first call, and again after Reset has cleared it.
    /// </summary>
    public static FunOpenManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new FunOpenManager();
        }

        return _instance;
    }

    private void GetUnlockFunOpenConfigList()
    {
        mUnlockFunOpenConfig.Clear();
        var configs = Config.getConfig<FunOpenConfig>();
        foreach (var config in configs)
        {
            FunOpenConfig c = (FunOpenConfig)config.Value;
            // Zero or negative levels mean the feature is not gated by level, so such rows never
            // enter the sorted list.
            if (c.userLv <= 0)
            {
                continue;
            }

            mUnlockFunOpenConfig.Add(c);
        }

        // OrderBy is stable, so configs sharing a level keep the order in which the config table
        // enumerated them, and that order decides which row the first-match lookups return.
        mUnlockFunOpenConfig =
            mUnlockFunOpenConfig.OrderBy(unFun => unFun.userLv).ToList();
    }

    /// <summary>
    /// Returns the first displayable (hasAppear) config unlocked exactly at userLv, or null. For
    /// example, with rows at levels 5, 10 and 10, userLv 10 yields the earlier of the two level-10
    /// rows.
    /// </summary>
    public FunOpenConfig GetCurrentUnlockFunOpenConfigByUserLv(int userLv)
    {
        FunOpenConfig funOpenConfig = null;
        int mUnlockFunOpenConfigCount = mUnlockFunOpenConfig.Count;
        for (int i = 0; i < mUnlockFunOpenConfigCount; i++)
        {
            FunOpenConfig funOpenConfigSingle = mUnlockFunOpenConfig[i];
            if (funOpenConfigSingle.userLv == userLv && funOpenConfigSingle.hasAppear)
            {
                funOpenConfig = funOpenConfigSingle;
                break;
            }
        }

        return funOpenConfig;
    }

    /// <summary>
    /// Returns the next displayable unlock strictly above userLv; because the list is ascending,
    /// the first hit is the lowest such level. With rows at 5, 12 and 15 and userLv 12, the result
    /// is the level-15 row; it is null when nothing lies above.
    /// </summary>
    public FunOpenConfig GetUnlockFunOpenConfigByUserLv(int userLv)
    {
        FunOpenConfig funOpenConfig = null;
        int mUnlockFunOpenConfigCount = mUnlockFunOpenConfig.Count;
        for (int i = 0; i < mUnlockFunOpenConfigCount; i++)
        {
            FunOpenConfig funOpenConfigSingle = mUnlockFunOpenConfig[i];
            if (funOpenConfigSingle.userLv > userLv && funOpenConfigSingle.hasAppear)
            {
                funOpenConfig = funOpenConfigSingle;
                break;
            }
        }

        return funOpenConfig;
    }

    /// <summary>
    /// Searches only the level-gated list, so an id whose config has userLv of zero or less returns
    /// null even though the config exists.
    /// </summary>
    public FunOpenConfig GetUnlockFunOpenConfigByFunID(string funID)
    {
        FunOpenConfig funOpenConfig = null;
        int mUnlockFunOpenConfigCount = mUnlockFunOpenConfig.Count;
        for (int i = 0; i < mUnlockFunOpenConfigCount; i++)
        {
            FunOpenConfig funOpenConfigSingle = mUnlockFunOpenConfig[i];
            if (funOpenConfigSingle.funID.Equals(funID))
            {
                funOpenConfig = funOpenConfigSingle;
                break;
            }
        }

        return funOpenConfig;
    }

    #endregion

    #region 事件方法

    //======================================================================================

    private void OnGuideFinishEvent(params object[] args)
    {
    }

    /// <summary>
    /// Only Pass is kept from the level data; see mIsLevelPass for how it gates the PVE check.
    /// </summary>
    public void SetLevelData(LevelData levelData)
    {
        mIsLevelPass = levelData.Pass;
    }

    #endregion

    #region 公开的方法

    //==========================================================

    /// <summary>
    /// 根据guideId检测功能是否开启,如果开启返回true
    /// </summary>
    /// <param name="guideID">引导表Id</param>
    public bool CheckFunByGuideID(string guideID, CallBack callBack = null)
    {
        bool ret = false;
        FunOpenData funui = null;
        // Reads the whole config table rather than the sorted list, so guide-only features with no
        // level requirement are found too.
        var array = Config.getConfig<FunOpenConfig>();
        
        foreach (var r in array)
        {
            var funOpenConfig = r.Value as FunOpenConfig;
            if (funOpenConfig.guideID.Length == 0)
            {
                continue;
            }
            
            // guideID is a jagged array, and only the last id of its last group is compared, so a
            // feature is triggered by the final guide step it lists.
            string[] guideIdsArray = funOpenConfig.guideID[funOpenConfig.guideID.Length - 1];
            string guideIdstr = guideIdsArray[guideIdsArray.Length - 1];
            if (guideID.Equals(guideIdstr))
            {
                var isShow = Check(r.Key);
                isShow.OptionID = guideID;
                // The pooled entry keeps IsShow from earlier calls, so a feature whose popup
                // already appeared is skipped and the scan moves on to the next match.
                if (isShow.IsShow)
                {
                    continue;
                }

                funui = isShow;
                funui.State = eFunOpenState.OpenGuide;
                break;
            }
        }
        
        // callBack is only handed on to the popup here; when nothing matches or the feature is
        // still locked, this method returns false without invoking it.
        if (funui != null)
        {
            
            if (funui.Flag)
            {
                if (!funui.IsShow)
                {
                    ret = true;
                    funui.IsShow = true;
                    funui.IsNew = true;
                    // Popup path: dispatch FunOpenShow when no FunOpenView exists, otherwise pass
                    // the data and callback to the existing view's UpdateData.
                    if (funui.FunOpenConfig.hasAppear)
                    {
                        if (Facade.getModuleView<FunOpenController, FunOpenView>() == null)
                        {
                            GlobalEvent.dispatch(eEventName.FunOpenShow, funui, callBack);
                        }
                        else
                        {
                            Facade.getModuleView<FunOpenController, FunOpenView>().UpdateData(funui, callBack);
                        }
                    }
                    else
                    {
                        // The feature is not displayable but is now marked shown, so the recursive
                        // call skips it and looks for the next feature tied to the same guide id.
                        // Each round marks one more entry, which bounds the recursion by the
                        // number of matching configs.
                        ret = CheckFunByGuideID(guideID, callBack);
                    }
                }
                else
                {
                    ret = false;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 根据pveID功能是否开启,如果开启返回true
    /// </summary>
    /// <param name="pveID">主线pveID</param>
    public bool CheckFunByPveID(string pveID, CallBack callBack = null)
    {
        bool ret = false;

        // A PVE level that is not cleared unlocks nothing; the callback still runs so the caller's
        // flow continues.
        if (!LevelModel.inst.CheckLevelPass(pveID))
        {
            if (callBack != null) callBack();
            return ret;
        }
        
        FunOpenData funui = null;
        var array = Config.getConfig<FunOpenConfig>();
        foreach (var r in array)
        {
            // A match needs the id to be equal, the stored mIsLevelPass to be false and the config
            // to be displayable; the first match not yet shown wins.
            if (pveID.Equals(((FunOpenConfig) r.Value).pveID) && mIsLevelPass == false && (r.Value as FunOpenConfig).hasAppear)
            {
                var isShow = Check(r.Key);
                isShow.OptionID = pveID;
                if (isShow.IsShow)
                {
                    continue;
                }

                funui = isShow;
                funui.State = eFunOpenState.OpenPve;
                break;
            }
        }

        // Each branch that opens no popup invokes callBack itself, so the caller's continuation is
        // either run here or handed on to the popup.
        if (funui == null)
        {
            if (callBack != null) callBack();
        }
        else
        {
            if (funui.Flag)
            {
                if (!funui.IsShow)
                {
                    ret = true;
                    funui.IsShow = true;
                    funui.IsNew = true;
                    if (funui.FunOpenConfig.hasAppear)
                    {
                        if (Facade.getModuleView<FunOpenController, FunOpenView>() == null)
                        {
                            GlobalEvent.dispatch(eEventName.FunOpenShow, funui, callBack);
                        }
                        else
                        {
                            Facade.getModuleView<FunOpenController, FunOpenView>().UpdateData(funui, callBack);
                        }
                    }
                    else
                    {
                        ret = CheckFunByPveID(pveID, callBack);
                    }
                }
                else
                {
                    ret = false;
                    if (callBack != null) callBack();
                }
            }
            else
            {
                if (callBack != null) callBack();
            }
        }

            return ret;
    }

    /// <summary>
    /// 根据角色等级检测功能是否开启,如果开启返回true
    /// </summary>
    /// <param name="userLv">角色等级</param>
    public bool CheckFunByUserLv(int oldLv, int userLv, CallBack callBack = null)
    {
        bool ret = false;
        FunOpenData funui = null;
        var array = Config.getConfig<FunOpenConfig>();
        // Walks the level range one step at a time: tempLv is oldLv+1 when the level rose,
        // otherwise userLv itself.
        int tempLv = userLv;
        if (oldLv < userLv)
        {
            tempLv = oldLv + 1;
        }

        foreach (var r in array)
        {
            if (tempLv == ((FunOpenConfig) r.Value).userLv && (r.Value as FunOpenConfig).hasAppear)
            {
                var isShow = Check(r.Key);
                isShow.OptionID = tempLv.ToString();
                if (isShow.IsShow)
                {
                    continue;
                }

                funui = isShow;
                funui.State = eFunOpenState.OpenLv;
                break;
            }
        }

        // Example: oldLv 5 and userLv 8 check level 6. With nothing new there, it recurses with
        // (6, 8) to check 7, then (7, 8) to check 8. When tempLv reaches userLv, the callback runs
        // and false is returned.
        if (funui == null)
        {
            //该级别没有功能开启 需要要判断新级别有没有功能开启
            if (tempLv < userLv)
            {
                ret = CheckFunByUserLv(tempLv, userLv, callBack);
            }
            else
            {
                ret = false;
                if (callBack != null) callBack();
            }
        }
        else
        {
            //记录新老等级
            funui.ToLv = userLv;
            //检测功能是否开启
            if (funui.Flag)
            {
                if (!funui.IsShow)
                {
                    // Only one popup is raised per call: once a feature is shown, higher levels in
                    // the range are not visited, true is returned and the callback goes to the
                    // popup.
                    ret = true;
                    funui.IsShow = true;
                    funui.IsNew = true;
                    if (funui.FunOpenConfig.hasAppear)
                    {
                        if (Facade.getModuleView<FunOpenController, FunOpenView>() == null)
                        {
                            GlobalEvent.dispatch(eEventName.FunOpenShow, funui, callBack);
                        }
                        else
                        {
                            Facade.getModuleView<FunOpenController, FunOpenView>().UpdateData(funui, callBack);
                        }
                    }
                    else
                    {
                        if (tempLv < userLv)
                        {
                            ret = CheckFunByUserLv(tempLv, userLv, callBack);
                        }
                        else
                        {
                            ret = false;
                            if (callBack != null) callBack();
                        }
                    }
                }
                else
                {
                    if (tempLv < userLv)
                    {
                        ret = CheckFunByUserLv(tempLv, userLv, callBack);
                    }
                    else
                    {
                        ret = false;
                        if (callBack != null) callBack();
                    }
                }
            }
            else
            {
                // The feature at this level is still blocked by another condition, such as server
                // day or a PVE clear, so move on to the next level if any remain.
                if (tempLv < userLv)
                {
                    ret = CheckFunByUserLv(tempLv, userLv, callBack);
                }
                else
                {
                    ret = false;
                    if (callBack != null) callBack();
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 获取指定等级区间已开启的所有功能
    /// </summary>
    /// <param name="oldLv">起始等级</param>
    /// <param name="userLv">截至等级</param>
    public System.Collections.Generic.List<FunOpenConfig> GetAllNewOpenFunConfig(int oldLv, int userLv)
    {
        // Collects configs whose userLv falls in the inclusive range oldLv..userLv and whose popup
        // has not been shown; for example, (3, 5) takes levels 3, 4 and 5. Only IsShow is tested,
        // not Flag, so features still blocked by server day, PVE or guide are included.
        var ret = new System.Collections.Generic.List<FunOpenConfig>();
        var array = Config.getConfig<FunOpenConfig>();
        foreach (var r in array)
        {
            if ((r.Value as FunOpenConfig).userLv != 0 && oldLv <= (r.Value as FunOpenConfig).userLv && (r.Value as FunOpenConfig).userLv <= userLv)
            {
                // Check is called here only to read the pooled IsShow flag, but it also refreshes
                // that entry's Flag, ButtonState and State as a side effect.
                var isShow = Check(r.Key);
                if (isShow.IsShow)
                {
                    continue;
                }

                ret.Add(r.Value as FunOpenConfig);
            }
        }
        return ret;
    }

    /// <summary>
    /// 根据功能类型检测功能是否开启
    /// </summary>
    /// <param name="funIDType">eFunOpenType_功能id类型</param>
    /// <param name="obj">需要设置的控制物体</param>
    /// <param name="parent">需要设置的父物体,主要用于grid回调用</param>
    public bool CheckFunOpen(eFunOpenType funIDType, GameObject obj = null, GameObject parent = null)
    {
        // obj and parent are passed through, so this check may also restyle or animate the button.
        bool isOpend = false;
        FunOpenData openData = CheckFun(funIDType, obj, parent);
        
        // Check returns a pooled object, or null for an unknown id, so the result is its Flag.
        isOpend = (null != openData) ? openData.Flag : false;
        return isOpend;
    }

    /// <summary>
    /// 统一判断界面是否开启,条件统一在表中配置
    /// </summary>
    /// <param name="showEnumType">界面枚举</param>
    public bool CheckOpenBy(eEventName showEnumType, bool showTips = true)
    {
        FunOpenData openData = null;
        // Events listed here with a direct return open unconditionally; events not listed at all
        // leave openData null and report closed.
        switch (showEnumType)
        {
            case eEventName.LevelShow:
            case eEventName.LevelDescShow:
            case eEventName.BagItemUIOpen:
            case eEventName.LotteryShow:
            case eEventName.BuyPveShow:
            case eEventName.HeroBgShow:
                return true;
            case eEventName.ArenaViewShow:
                openData = CheckFun(eFunOpenType.Arena, null, null);
                break;
            case eEventName.BossFightViewShow:
                openData = CheckFun(eFunOpenType.BossChallenge, null, null);
                break;
            case eEventName.GuardAthenaIn:
                openData = CheckFun(eFunOpenType.GuardianAthena, null, null);
                break;
            case eEventName.ReChargeShow:
                openData = CheckFun(eFunOpenType.Recharge, null, null);
                break;
            case eEventName.HelperShow:
                openData = CheckFun(eFunOpenType.SmallAssistant, null, null);
                break;
            case eEventName.TaskSystemShow:
                openData = CheckFun(eFunOpenType.Task, null, null);
                break;
            case eEventName.GalaxyBattleShow:
                openData = CheckFun(eFunOpenType.GalaxyBattle, null, null);
                break;
            case eEventName.SociatySystemShow:
            case eEventName.GuildFightViewShow:
                openData = CheckFun(eFunOpenType.Sociaty, null, null);
                break;
            case eEventName.HonourWarShow:
                openData = CheckFun(eFunOpenType.HonourWar, null, null);
                break;
            case eEventName.SharasojyuShow:
                openData = CheckFun(eFunOpenType.Sharasojyu, null, null);
                break;
            case eEventName.ClothTrialShow:
                openData = CheckFun(eFunOpenType.ClothTrial, null, null);
                break;
            case eEventName.FeteGodViewShow:
                openData = CheckFun(eFunOpenType.FeteGod, null, null);
                break;
            case eEventName.ArtifactShow:
                openData = CheckFun(eFunOpenType.Artifact, null, null);
                break;
            case eEventName.ArenaMoreViewShow:
                openData = CheckFun(eFunOpenType.ArenaMore, null, null);
                break;
        }

        // This re-tests only server day and level from the config, not the pooled Flag, so PVE and
        // guide requirements are not applied here. The day test passes when NowDay equals
        // serverDay: serverDay 3 opens on day 3, whereas Check(eFunOpenState...) needs day 4.
        if (openData != null)
        {
            //这个按钮还不可以点
            bool isOpen = STime.NowDay >= openData.FunOpenConfig.serverDay;

            // showTips governs only the tips raised here; CheckFun above may already have
            // dispatched a tip for a locked, non-displayable feature with hidetype 3.
            if (!isOpen)
            {
                if (showTips)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, openData.FunOpenConfig.opendescribe, Vector3.zero);
            }
            else
            {
                // A config with userLv 0 passes this test for any non-negative level.
                isOpen = UserInfoModel.inst.Lv >= openData.FunOpenConfig.userLv;
                if(!isOpen & showTips) 
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, openData.FunOpenConfig.opendescribe, Vector3.zero);
            }
            return isOpen;
        }
        else return false;
    }

    /// <summary>
    /// 统一获取界面是否开启，包含红点等判断
    /// </summary>
    /// <param name="funIDType">功能类型</param>
    public FunOpenData GetFunOpenData(eFunOpenType funIDType, bool isCheck = false, GameObject obj = null , GameObject parent = null)
    {
        // Unless isCheck is true, the button arguments are dropped, so the default call only
        // evaluates and returns the pooled data without touching the UI.
        var fd = CheckFun(funIDType, isCheck? obj : null, isCheck? parent : null);
        
        return fd;
    }

    #endregion

    #region 私有的方法

    /// <param name="funIDType">eFunOpenType_功能id类型</param>
    /// <param name="obj">设置的属性组建(UIButton)  为空则只是检测</param>
    private FunOpenData CheckFun(eFunOpenType funIDType, GameObject obj = null, GameObject parent = null)
    {
        // The enum's integer value, as a string, is the config key, and the same key selects the
        // pooled FunOpenData.
        int funIDKey = (int)funIDType;
        FunOpenData funOpenData = Check(funIDKey.ToString());
        if (funOpenData == null) return null;


        // A locked, non-displayable feature with hidetype 3 shows its tip on every check, even
        // when no button is passed.
        if (!funOpenData.Flag && funOpenData.FunOpenConfig.hidetype == 3 && !funOpenData.FunOpenConfig.hasAppear)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, funOpenData.TipStr, Vector3.zero);
        }
        
        // Locked: style the button according to the config's hidetype, which Check copied into
        // ButtonState, and attach the blocking reason as its click tip.
        if (obj != null && !funOpenData.Flag)
        {
            SetBtn(obj, funOpenData.ButtonState, funOpenData.TipStr);
        }
        else if(obj != null)
        {
            // IsNew is set by the popup paths of the CheckFunBy* methods, so this one-time unlock
            // animation plays on the first button refresh after a popup. Clearing it first keeps
            // later refreshes from replaying it.
            if (funOpenData.IsNew)
            {
                funOpenData.IsNew = false;
                funOpenData.IsAppear = false;
                SetBtn(obj, (eFunOpenButtonState) funOpenData.FunOpenConfig.hidetype, funOpenData.TipStr);

                // Grid case: after 0.5 s the button is revealed with sprite and label hidden, and
                // the grid repositions smoothly around it. 0.1 s later the effect child shows, and
                // 0.5 s after that the sprite and label return and the effect hides, about 1.1 s
                // in all.
                if (parent != null)
                {
                    SetTimeout.add(0.5f, new CallBack(() =>
                    {
                        // Each delayed step re-checks obj, since Unity reports a destroyed object
                        // as null and the button may be gone when the timer fires.
                        if (obj == null || parent == null) return;
                        if (null != obj.GetComponent<UISprite>()) obj.GetComponent<UISprite>().enabled = false;
                        if (obj.transform.Find("Label"))
                            obj.transform.Find("Label").gameObject.SetActive(false);
                        obj.SetActive(true);
                        parent.GetComponent<UIGrid>().animateSmoothly = true;
                        parent.GetComponent<UIGrid>().repositionNow = true;
                        SetTimeout.add(0.1f, new CallBack(() =>
                        {
                            if (obj != null)
                            {
                                if (obj.transform.Find("effect"))
                                    obj.transform.Find("effect").gameObject.SetActive(true);
                                SetTimeout.add(0.5f, new CallBack(() =>
                                {
                                    if (obj != null)
                                    {
                                        if (null != obj.GetComponent<UISprite>())
                                            obj.GetComponent<UISprite>().enabled = true;
                                        if (obj.transform.Find("Label"))
                                            obj.transform.Find("Label").gameObject.SetActive(true);
                                        if (obj.transform.Find("effect"))
                                            obj.transform.Find("effect").gameObject.SetActive(false);
                                    }
                                }));
                            }
                        }));
                    }));
                }
                else
                {
                    // Without a grid, the effect child plays for 1.2 s before the button is set to
                    // Normal; with no effect child, it becomes Normal at once.
                    var effect = obj.transform.Find("effect");
                    if (effect)
                    {
                        effect.gameObject.SetActive(true);
                        SetTimeout.add(1.2f, new CallBack(() =>
                        {
                            if (obj != null)
                            {
                                SetBtn(obj, eFunOpenButtonState.Normal, "");
                                if (obj.transform.Find("effect"))
                                    obj.transform.Find("effect").gameObject.SetActive(false);
                            }
                        }));
                    }
                    else
                    {
                        SetBtn(obj, eFunOpenButtonState.Normal, "");
                    }
                        
                }
                
            }
            else
            {
                // For a feature already announced, IsAppear records that the plain unlocked state
                // was applied.
                funOpenData.IsAppear = true;
                SetBtn(obj, eFunOpenButtonState.Normal, "");
            }
        }
        return funOpenData;
    }

    /// <summary>
    /// 根据FunOpen 表ID 检测功能是否开启
    /// </summary>
    /// <param name="funID">
    /// 功能ID与type对应下表 eFunOpenType
    ///-----------------------------------
    ///功能ID			|type	|功能
    ///-----------------------------------
    ///11	    	    |1	    |行会
    ///12	    	    |2	    |神域异闻录
    ///13	    	    |3	    |九头蛇
    ///14	    	    |4	    |芭芭拉机关牌
    ///15	    	    |22	    |每日任务
    ///16	    	    |21	    |活跃度
    ///17	    	    |20	    |战神阁
    ///18	    	    |17	    |女武神神谕
    ///19	            |	    |无用
    ///20	            |	    |无用
    ///21	    	    |5	    |战斗英雄
    ///22	    	    |6	    |战灵
    ///23	    	    |7	    |战队
    ///24	            |	    |无用
    ///25	            |	    |无用
    ///26	    	    |8	    |竞技场1星
    ///27	    	    |9	    |竞技场2星
    ///28	            |	    |无用
    ///29	            |	    |无用
    ///30	    	    |11	    |迦勒底2星
    ///31	    	    |12	    |迦勒底3星
    ///32	            |	    |无用
    ///33	            |	    |无用
    ///34	    	    |13	    |天才抽选1星
    ///35	    	    |14	    |天才抽选2星
    ///36	            |	    |无用
    ///37	            |	    |无用
    ///38	            |	    |无用
    ///39	            |	    |无用
    ///40	    	    |27	    |魂器
    ///41	    	    |32	    |竞技场
    ///42	    	    |33	    |命运召唤
    ///43	            |34	    |七日活动
    ///44	            |30	    |成长基金
    ///45	    	    |28	    |副本扫荡
    ///46	            |	    |无用
    ///47	            |	    |无用
    ///48	            |	    |无用
    ///49	            |	    |无用
    ///50	            |	    |无用
    ///51	    	    |10	    |天才抽选3星
    ///52			    |23	    |神器
    ///53			    |24	    |帝魂
    ///54			    |25	    |装备突破
    /// </param>
    private FunOpenData Check(string funID)
    {
        // Conditions are tested in the order level, server day, PVE, guide. The first that fails
        // sets State and returns with Flag false, so State names just one blocking reason even if
        // several fail. A zero level, zero day, empty pveID or empty guideID skips that test.
        FunOpenConfig config = Config.get<FunOpenConfig>(funID);
        if(null == config)
        {
            Log.error("not found FunOpenConfig Id", funID);
            return null;
        }
        // The pooled entry is reused, so IsShow, IsNew and IsAppear persist across checks while
        // the fields below are overwritten.
        var funoen = GetFunOpenDataFromPool(funID);
        funoen.Flag = false;
        funoen.ButtonState = (eFunOpenButtonState) config.hidetype;
        // Must be set before any other pool lookup, because GetFunOpenDataFromPool reads
        // FunOpenConfig.funID of every entry, including one just created here.
        funoen.FunOpenConfig = config;

        //等级不满足条件
        if (config.userLv != 0)
        {
            if (!Check(eFunOpenState.OpenLv, config, funoen))
            {
                funoen.State = eFunOpenState.OpenLv;
                return funoen;
            }
        }

        //服务器天数
        if (config.serverDay != 0)
        {
            if (!Check(eFunOpenState.OpenServerDay, config, funoen))
            {
                funoen.State = eFunOpenState.OpenServerDay;
                return funoen;
            }
        }

        //pve不满足条件
        if (!config.pveID.IsNullOrEmpty())
        {
            if (!Check(eFunOpenState.OpenPve, config, funoen))
            {
                funoen.State = eFunOpenState.OpenPve;
                return funoen;
            }
        }
        //引导id
        if (config.guideID != null && config.guideID.Length > 0)
        {
            if (!Check(eFunOpenState.OpenGuide, config, funoen))
            {
                funoen.State = eFunOpenState.OpenGuide;
                return funoen;
            }
        }
        
        // State is not reset on success and keeps whatever an earlier failure or caller stored;
        // the CheckFunBy* methods overwrite it right after.
        funoen.Flag = true;
        funoen.ButtonState = eFunOpenButtonState.Normal;
        return funoen;
    }

    /// <summary>
    /// 从对象池取得对象
    /// </summary>
    private FunOpenData GetFunOpenDataFromPool(string funID)
    {
        // Searches the pool linearly by funID; a miss adds a new empty entry whose config Check
        // fills in immediately after.
        FunOpenData funOpenData = null;
        int poolCount = mFunOpenDataListPool.Count;
        for (int i = 0; i < poolCount; i++)
        {
            FunOpenData funO = mFunOpenDataListPool[i];
            if ((funO.FunOpenConfig).funID == funID)
            {
                funOpenData = funO;
                break;
            }
        }

        if (funOpenData == null)
        {
            funOpenData = new FunOpenData();
            mFunOpenDataListPool.Add(funOpenData);
        }

        return funOpenData;
    }

    /// <summary>
    /// Clears the pool, losing every IsShow and IsNew flag, and drops the singleton so the next
    /// GetInstance rebuilds the sorted list. A caller still holding the old instance keeps using it
    /// with an empty pool.
    /// </summary>
    public void Reset()
    {
        mFunOpenDataListPool.Clear();
        _instance = null;
    }
    /// <summary>
    /// 设置按钮状态
    /// </summary>
    /// <param name="useCollder">是否可点击</param>
    /// <param name="isChangeChilds">是否设置自己的子对象颜色</param>
    public void SetBtn(FUIButton btn, UIButtonColor.State st, bool useCollder, bool isChangeChilds = false)
    {
        if (btn == null)
        {
            Log.l("FunOpenManger Set Button State,btn == null");
            return;
        }

        // The Disabled state uses black as the disabled tint and any other state uses grey. The
        // collider flag is passed inverted, so useCollder true is sent as false.
        var color = st == UIButtonColor.State.Disabled ? Color.black :  Color.grey;
        btn.disabledColor = color;
        //使用setEnabled会有问题
        btn.SetBttonDisableState(st,  !useCollder);
        if (isChangeChilds)
        {
            // Child sprites are tinted to match: black when disabled, white otherwise.
            color = st == UIButtonColor.State.Disabled ? Color.black : Color.white;
            UIBasicSprite[] arrays = btn.GetComponentsInChildren<UIBasicSprite>();
            for (int i = 0; i < arrays.Length; i++)
            {
                arrays[i].color = color;
            }
        }
    }
    /// <summary>
    /// 设置按钮上的tip信息
    /// </summary>
    public void SetBtn(GameObject obj, eFunOpenButtonState buttonState, string tipStr = "")
    {
        // Hide deactivates the whole object; any other state makes it active before its children
        // are restyled.
        if (buttonState == eFunOpenButtonState.Hide)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
        }

        int childCount = obj.transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            Transform tr = obj.transform.GetChild(i);
            // Indicator children with these exact names are left alone, so effects and red-dot
            // markers keep their own visibility.
            if (tr.name == "effect" || tr.name == "redPoint" || tr.name == "red" || tr.name == "point" || tr.name == "other")
            {
                continue;
            }
            // Each other child is first activated, then hidden again for Hide. A state other than
            // Normal, Hide or Disable leaves the child active with its current color.
            tr.gameObject.SetActive(true);
            switch (buttonState)
            {
                case eFunOpenButtonState.Normal:
                    if (tr.GetComponent<UISprite>())
                    {
                        tr.GetComponent<UISprite>().color = Color.white;
                    }
                    if (tr.GetComponent<FUITexture>())
                    {
                        tr.GetComponent<FUITexture>().color = Color.white;
                    }
                    break;
                case eFunOpenButtonState.Hide:
                    tr.gameObject.SetActive(false);
                    break;
                case eFunOpenButtonState.Disable:
                    if (tr.GetComponent<UISprite>())
                    {
                        tr.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                    }
                    if (tr.GetComponent<FUITexture>())
                    {
                        tr.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;
                    }
                    break;
            }
        }

        // The button may sit on the object itself or on a child; without one, only the child
        // styling above applies.
        FUIButton btn = obj.GetComponent<FUIButton>();
        if (btn == null)
        {
            btn = obj.GetComponentInChildren<FUIButton>();
        }

        if (btn == null) return;
        switch (buttonState)
        {
            case eFunOpenButtonState.Normal:
                // Normal re-enables clicks through the collider and clears any locked-tip click
                // handler set earlier by the Disable branch.
                btn.SetBttonDisableState(UIButtonColor.State.Normal);
                btn.hover = hover;
                btn.ResetDefaultColor();
                btn.GetComponent<BoxCollider>().enabled = true;
                if (btn.GetComponent<FUITexture>())
                {
                    btn.GetComponent<FUITexture>().color = Color.white;
                }
                if (btn.GetComponent<UISprite>())
                {
                    btn.GetComponent<UISprite>().color = Color.white;
                }
                btn.OnClickCheckFunOpenCallback = null;
                break;
            case eFunOpenButtonState.Hide:
                break;
            case eFunOpenButtonState.Disable:
                // Toggle components are switched off only when the button is not already disabled,
                // so repeated refreshes do not redo it; the tip handler below is replaced every
                // time.
                if (btn.state != UIButtonColor.State.Disabled)
                {
                    
                    
                    FUIToggleTween tw = btn.GetComponent<FUIToggleTween>();
                    if (null != tw)
                    {
                        tw.enabled = false;
                    }

                    UIToggle tog = btn.GetComponent<UIToggle>();
                    if (null != tog)
                    {
                        tog.enabled = false;
                    }

                    btn.SetBttonDisableState(UIButtonColor.State.Disabled);
                    if (btn.GetComponent<FUITexture>())
                    {
                        btn.GetComponent<FUITexture>().color = DefColor.DISABLE_BTN;
                    }
                    if (btn.GetComponent<UISprite>())
                    {
                        btn.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                    }
                }

                // An empty tip removes the handler; otherwise clicking the disabled button shows
                // the captured tip text.
                if ("" == tipStr)
                    btn.OnClickCheckFunOpenCallback = null;
                else
                {
                    btn.OnClickCheckFunOpenCallback = (GameObject go) =>
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, tipStr, Vector3.zero);
                    };
                }

                break;

        }
    }

    /// <summary>
    /// Tests one condition for Check(string) and returns true when it is met. A userLv of -1 or a
    /// pveID of "-1" marks a feature as never opening; this also sets isOpen false, so TipStr falls
    /// back to the generic not-open text.
    /// </summary>
    private bool Check(eFunOpenState state, FunOpenConfig funOpenConfig, FunOpenData funOpenData)
    {
        bool flag = true;
        if (funOpenConfig.userLv == -1 || funOpenConfig.pveID.Equals("-1")
            || funOpenConfig.guideID.Equals("-1"))
        {
            flag = false;
            funOpenData.isOpen = false;
        }
        else
        {
            funOpenData.isOpen = true;
            switch (state)
            {
                case eFunOpenState.OpenServerDay:
                    // The day must be strictly after serverDay: serverDay 3 is met only from day
                    // 4.
                    if (STime.NowDay <= funOpenConfig.serverDay) //判断天数是否达到,达到就开启
                    {
                        flag = false;
                    }
                    break;
                case eFunOpenState.OpenLv:
                    if (UserInfoModel.inst.Lv < funOpenConfig.userLv)
                    {
                        flag = false;
                    }
                    break;
                case eFunOpenState.OpenPve:
                    flag = LevelModel.inst.CheckLevelPass(funOpenConfig.pveID);
                    break;
                case eFunOpenState.OpenGuide:
                    flag = GuideModel.inst.CheckGuidesComplete(funOpenConfig.guideID); //判断当前引导是否已经激活过,如果激活过就开启
                    break;
            }
        }


        return flag;
    }

    /// <summary>
    /// Returns the raw config for the type, with no condition check.
    /// </summary>
    public FunOpenConfig GetFunCfg(eFunOpenType funIDType)
    {
        return Config.get<FunOpenConfig>(((int) (funIDType)).ToString());
    }

    /// <summary>
    /// 条件抽出来通用部分
    /// 检查功能开始的必要条件是否满足
    /// </summary>
    public bool CheckConditionFunOpenBy(OpenConditionFunType funType)
    {
        // Each row of conditions is one [type, value] test, and the rows are ORed:
        // [["vip","3"],["lv","20"]] opens at vip 3 or at level 20. An empty list returns false.
        OpenConditionsConfig conditionsConfig = GameConfig.get<OpenConditionsConfig>(((int)funType).ToString());
        string[][] conditionArr = conditionsConfig.conditions;
        bool isOpen = false;
        int count = conditionArr.Length;
        for(int i =0;i<count;i++)
        {
            if (CheckConditionEnough(conditionArr[i]))
            {
                isOpen = true;
                break;
            }
        }

        return isOpen;
    }

    /// <summary>
    /// 获取条件功能开启时的弹窗提示
    /// </summary>
    public string GetOpenConditionTips(OpenConditionFunType funType, bool showInView = false)
    {
        OpenConditionsConfig conditionsConfig = GameConfig.get<OpenConditionsConfig>(((int)funType).ToString());
        // showInView picks showTip, otherwise tip.
        return showInView ? conditionsConfig.showTip : conditionsConfig.tip;
    }

    /// <summary>
    /// 判断指定条件是否满足
    /// </summary>
    public bool CheckConditionEnough(string[] strs)
    {
        // strs must hold at least a type and a value. Only "vip" and "lv" are known, and any other
        // type counts as not met. Both tests are inclusive, so ["lv","20"] passes at level 20.
        string limitType = strs[0];
        int limitValue = StringKit.toInt(strs[1]); 
        bool isOpen = false;
        switch (limitType)
        {
            case "vip":
                    isOpen = UserInfoModel.inst.vip >= limitValue;
                break;
            case "lv":
                   isOpen = UserInfoModel.inst.Lv >= limitValue;
                break;
        }
        return isOpen;
    }
    /// <summary>
    /// 设置变灰 可以点击
    /// </summary>
    public void SetButtonState(FUIButton btn, bool isGrey, bool canClick = true, CallBack<GameObject> callBack = null)
    {
        // Only the UIBasicSprite on the button itself is read, and its current color serves as the
        // state marker.
        UIBasicSprite btnImg = btn.GetComponent<UIBasicSprite>();

        if (btnImg == null)
        {
            Log.l("==============>>当前按钮无法设置变灰");
            return;
        }

        if (isGrey)
        {
            // A black sprite is taken as already greyed and a white one as already normal, so
            // repeated calls change nothing; the state is applied with canClick inverted.
            if (btnImg.color != Color.black)
            {
                btn.disabledColor = Color.black;
                btn.SetBttonDisableState(UIButtonColor.State.Disabled, !canClick);
            }
        }
        else
        {
            if (btnImg.color != Color.white)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Normal, !canClick);
            }
        }

        // A null callBack keeps the existing click handler rather than clearing it.
        if (callBack != null)
            btn.OnClickCallback = callBack;
    }
    #endregion
}

/// <summary>
/// Per-function-id state held in the pool. Flag tells whether all conditions passed, and State
/// which condition failed or which trigger announced the feature. IsShow records that its popup
/// already appeared, and IsNew that the unlock animation is still pending.
/// </summary>
public class FunOpenData
{
    private eFunOpenState state = eFunOpenState.Null;
    private string tipStr;

    public FunOpenConfig FunOpenConfig;

    public eFunOpenButtonState ButtonState;
    public bool IsShow = false;
    public bool IsNew = false;
    public bool IsAppear = true;
    /// <summary>
    /// Target level stored by CheckFunByUserLv when it picks this feature.
    /// </summary>
    public int ToLv;
    public bool Flag = false;
    /// <summary>
    /// The guide id, PVE id or level, as text, that triggered the popup.
    /// </summary>
    public string OptionID = "";

    public eFunOpenState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    /// <summary>
    /// Rebuilt on every read from State and the config. For a State not listed, such as Null, the
    /// text from the previous read is returned, which is null before any read.
    /// </summary>
    public string TipStr
    {
        get
        {
            if (isOpen)
            {
                switch (State)
                {
                    case eFunOpenState.OpenServerDay:
                        tipStr = Lang.get("openFunServerDay", this.FunOpenConfig.serverDay.ToString());
                        break;
                    case eFunOpenState.OpenLv:
                        tipStr = Lang.get("openFunLv", this.FunOpenConfig.userLv.ToString());
                        break;
                    case eFunOpenState.OpenPve:
                        // The level config and its chapter must both exist to compose the stage
                        // name with the chapter style text.
                        LevelConfig levelConfig = Config.get<LevelConfig>(this.FunOpenConfig.pveID);
                        ChapterData chapter = LevelModel.inst.GetChapterById(levelConfig.chapterId);
                        tipStr = Lang.get("openFunPve",
                            Lang.get("Level_style_" + chapter.BaseData.style),
                            levelConfig.name);
                        break;
                    case eFunOpenState.OpenGuide:
                        tipStr = Lang.get("openFunNotOpen");
                        break;
                    
                }
            }
            else
            {
                tipStr = Lang.get("openFunNotOpen");
            }

            return tipStr;
        }
    }

    /// <summary>
    /// Set by each condition test in Check and false only for the -1 sentinel, which selects the
    /// generic tip.
    /// </summary>
    public bool isOpen = true;
}
