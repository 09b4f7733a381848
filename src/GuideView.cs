/*
 * Runs the guide flow. ShowGuide fires a guide's start events, updates the main component's box
 * state, creates a GuideInstanceView, parents it above the target view or this one, loads the
 * guide and listens for the instance closing. OnFinish then either records completion, fires
 * finish events and reports to GuideNet, or hands the stage to BackStageGuide. Guides tied to a
 * network command are reported from OnReceiveMsg instead, once a matching message arrives. Global
 * handlers registered in Awake also open the hero-reward and rename widgets, end the battle and
 * toggle the mask.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GuideView : BaseView {
    private Transform g_viewContainer;
    private Transform g_mask;
    private Transform g_instancePrefab;

    /// <summary>
    /// Call counter for CheckGuideOver, reset to 0 each time it reaches 1800.
    /// </summary>
    float count = 0;

    protected override void Awake () {
        base.Awake ();

        CloseAllViewButMe = true;

        g_viewContainer = transform.Find ("ViewContainer");
        g_mask = transform.Find ("Mask");
        g_instancePrefab = ViewInfo.TransfDic["instance"];

        GlobalEvent.add(eEventName.GuideForGetHero, OpenGetHeroView, true);
        GlobalEvent.add(eEventName.GuideForShowChangeNameView, OpenChangeNameView, true);
        GlobalEvent.add(eEventName.GuideForShowGameOverView, ShowGameOver, true);
        GlobalEvent.add(eEventName.GuideForEnableMask,EnableMaskHandler, false);
        // Every received network message reaches OnReceiveMsg, which filters for the current
        // guide's command.
        AddEventListenerTarget (GlobalEvent.inst, eYKNetEvent.ReceiveMsg, OnReceiveMsg, false);
    }
    
    protected override void Start () {
        base.Start ();

        // Gives this view's cached UI asset the maximum cache time.
        AssetsCachePool.GetFromCache (Paths.getUIPath (GetType ().Name)).CacheTime = float.MaxValue;
    }

    void EnableMaskHandler(params object[] args)
    {
        // args[0] must print as "True" or "False", in any case, because bool.Parse throws on
        // anything else. With no args the mask is left as it is.
        if(args.Length > 0)
        {
            g_mask.gameObject.SetActive(bool.Parse(args[0].ToString()));
        }
    }

    void ShowGameOver(params object[] args){
        SDKHandler.inst.SendBIStep(eBIStep.StepArmousSuccess,null);
        BattleSceneManager.inst.DispatchEvent(eBattleSceneManagerEvent.GameOver,1);
    }

    void OpenGetHeroView(params object[] args){
        CommonHeroShowAnim cmp = GetWidgets<CommonHeroShowAnim>(ViewInfo.TransfDic["RoleSummonUp"],g_viewContainer);
        cmp.gameObject.SetActive(true);
        // Shows hero "1000". When the show callback runs, it records the BI step and then, after 1
        // second, exits the battle scene and dispatches MainUIShow asynchronously.
        cmp.SetHeroInfo("1000",false,()=>{
            SDKHandler.inst.SendBIStep(eBIStep.StepUnitSuccess,null);
            Log.l("获得了星矢!");
            DelayRun(1.0f,()=>{
                BattleSceneManager.inst.ExitScene(false);
                GlobalEvent.dispatchAsync(eEventName.MainUIShow);
            });
        },0);
    }

    void OpenChangeNameView(params object[] args){
        // The rename window opens after 2 seconds inside the view container, initialised with
        // true.
        DelayRun(2.0f,()=>{
            SDKHandler.inst.SendBIStep(eBIStep.StepName,null);
            GetWidgets<UserInfoNameWinWidgets>("ViewWidgets/UserInfoNameWin",(view)=>
            {
                view.InitUserNameWin(true);
            },g_viewContainer);
        });
    }
    
    public void ShowGuide(GuideStageData stage, GuideData guide) {

        // Start events fire 0.3 s later through ExecuteEvents, not at once.
        if (guide.startEvents.Length > 0)
            ExecuteEvents (guide.startEvents, guide.startArgs);

        // Either branch sets BoxState first and skips the view call if the main component view
        // isn't loaded.
        if (GuideModel.inst.CheckOpenBox ()) {
            MainCompentModel.inst.BoxState = true;
            MainCompentView view = Facade.getModuleView<MainCompentController, MainCompentView>();
            if(view)
                view.OnShowOrHideElement(true);
            
        }else{
            MainCompentModel.inst.BoxState = false;
            MainCompentView view = Facade.getModuleView<MainCompentController, MainCompentView>();
            if(view)
                view.SetBox();
        }

        var instance = GetWidgets<GuideInstanceView> (g_instancePrefab);
        // A constrained guide always sits on this view. Otherwise it attaches to the named view
        // type if that type resolves and an instance is found, and falls back to this view. In
        // every case the panel depth is one above the highest depth under its new root, so the
        // guide draws on top.
        if (!guide.constraint) {
            if (string.IsNullOrEmpty (guide.view) || GameUtils.getType (guide.view) == null) {
                Utils.setParent (instance.transform, transform, true);
                instance.GetComponent<UIPanel> ().depth = GetMaxDepth (gameObject) + 1;
                if (!string.IsNullOrEmpty (guide.viewContentPath)) {
                    // The reparent happens after the depth was computed from the root.
                    instance.transform.parent = transform.Find (guide.viewContentPath);
                }
            } else {
                // The result is cast to BaseView, so guide.view must name a BaseView subclass.
                var view = FindObjectOfType (GameUtils.getType (guide.view));
                if (view != null) {
                    Utils.setParent (instance.transform, ((BaseView)view).gameObject.transform, true);
                    instance.GetComponent<UIPanel> ().depth = GetMaxDepth (((BaseView)view).gameObject) + 1;
                    if (!string.IsNullOrEmpty (guide.viewContentPath)) {
                        instance.transform.parent = ((BaseView)view).gameObject.transform.Find (guide.viewContentPath);
                    }
                } else {
                    Utils.setParent (instance.transform, transform, true);
                    instance.GetComponent<UIPanel> ().depth = GetMaxDepth (gameObject) + 1;
                }
            }
        } else {
            Utils.setParent (instance.transform, transform, true);
            instance.GetComponent<UIPanel> ().depth = GetMaxDepth (gameObject) + 1;
        }

        instance.LoadGuide (stage, guide);
        // This listener is added on every ShowGuide call. OnFinish expects [finish flag, stage,
        // guide].
        GlobalEvent.add(eGuideEvent.GuideInstanceClose, OnFinish, false);

    }

    void OnReceiveMsg(params object[] args){
        // Uses the model's last finished guide, not the current one. When the incoming message's
        // sendMsgCmd equals that guide's funCmd, it reports the stage id (only if
        // CheckGuideStageFinish holds) and/or the BI record. Nothing is sent when both are empty.
        GuideData curGuideData = GuideModel.inst.CurOverGuideData;
        GuideStageData curStageData = GuideModel.inst.CurOverStageData;
        if(curGuideData != null 
        && !string.IsNullOrEmpty(curGuideData.baseData.funCmd)){
            ErlKVMessage kv = (ErlKVMessage)args[0];
            string msgCmd = kv.getValue("sendMsgCmd").getValueString();
            if(!string.IsNullOrEmpty(curGuideData.baseData.funCmd)
            && msgCmd.Equals(curGuideData.baseData.funCmd)){
                string stageName = string.Empty;
                if (GuideModel.inst.CheckGuideStageFinish (curStageData.stageId)) {
                    stageName = curStageData.stageId;
                }
                
                if(!string.IsNullOrEmpty(stageName) || !string.IsNullOrEmpty(curGuideData.baseData.biRecord)){
                    GameNetBase.getNet<GuideNet>().Finish(stageName,curGuideData.baseData.biRecord);
                }
            }
        }
    }

    void OnFinish(params object[] args){
        // An empty call is ignored. Otherwise args must be [finish, stage, guide].
        if (args.Length == 0)
            return;
        bool finish = bool.Parse (args [0].ToString ());
        var stage = (GuideStageData)args [1];
        var guide = (GuideData)args [2];
        GuideModel.inst.RemoveTriggerCache (stage.stageId, guide.id);
        // On success the guide is marked finished, its finish events are queued, the mask follows
        // addMask and the current guide is cleared. The current stage is cleared too if
        // CheckGuideStageFinish reports it finished.
        if (finish) {
            GuideModel.inst.FinishGuide (stage.stageId, guide.id);
            ExecuteEvents (guide.finishEvents, guide.endArgs);
            g_mask.gameObject.SetActive (guide.addMask);
            GuideModel.inst.CurGuideData = null;

            if (GuideModel.inst.CheckGuideStageFinish(stage.stageId))
                GuideModel.inst.CurStageData = null;

            // Guides without funCmd report here at once; guides with one wait for OnReceiveMsg.
            if(string.IsNullOrEmpty(guide.baseData.funCmd)){
                string stageName = string.Empty;
                if (GuideModel.inst.CheckGuideStageFinish (stage.stageId)) {
                    GuideModel.inst.CurStageData = null;
                    stageName = stage.stageId;
                }
                if(!string.IsNullOrEmpty(stageName) || !string.IsNullOrEmpty(guide.baseData.biRecord)){
                    GameNetBase.getNet<GuideNet>().Finish(stageName,guide.baseData.biRecord);
                }
            }
            Log.warning ("~~~~~~~~GuideFinish " + stage.stageId + guide.id);
            // The payload is the stage id and guide id joined as a string.
            GlobalEvent.dispatch (eGuideEvent.GuideFinish, stage.stageId + guide.id);

        } else {
            // On failure the stage goes to BackStageGuide and both current stage and guide are
            // cleared.
            GuideModel.inst.BackStageGuide (stage.stageId);
            GuideModel.inst.CurStageData = null;
            GuideModel.inst.CurGuideData = null;
        }
    }

    void ExecuteEvents (string[] evens, string[] args) {
        // Dispatch waits 0.3 s. Each name must match an eEventName member, because Enum.Parse
        // throws otherwise. The first blank entry returns at once, skipping every later event.
        // Each event gets the same args array, or none when args is null.
        SetTimeout.add (0.3f, () => {
            int eventsLength = evens.Length;
            for (int index = 0; index < eventsLength; index++) {
                if (string.IsNullOrEmpty (evens [index].Trim ()))
                    return;
                eEventName eventId = (eEventName)Enum.Parse (typeof (eEventName), evens [index]);
                if (args != null) {
                    GlobalEvent.dispatch (eventId, args);
                } else {
                    GlobalEvent.dispatch (eventId);
                }
            }
        }, true, true);

    }

    private int GetMaxDepth (GameObject root) {
        // Only active child panels are counted, the default for GetComponentsInChildren. With
        // none, max stays 0, so the guide gets depth 1.
        var panel = root.GetComponentsInChildren<UIPanel> ();
        int max = 0;
        for (int i = 0; i < panel.Length; i++) {
            if (panel [i].depth > max) {
                max = panel [i].depth;
            }
        }
        //特效的渲染引擎不是 UI panel，depth 会小于最外层
        //但是为了确保引导在最上层，引导的层级设为最高是没问题的
        if (max > 51000) {
            // With the cap, a guide placed by ShowGuide gets a depth of at most 51001.
            max = 51000;
        }
        return max;
    }

    protected override void Update () {
        base.Update ();
    }

    /// <summary>
    /// Each call adds one tick, and the check runs only on every 1800th call (60 × 30), which is 30
    /// seconds when called once per frame at 60 fps. When both stage groups below are passed and no
    /// stage is current, it stores Guide = 0 in PlayerPrefs and closes this view.
    /// </summary>
    void CheckGuideOver()
    {
        count++;
        if(count < 60 * 30)
        {
            return;
        }
        count = 0;
        bool passHarvest = false;
        bool passMain = false;
        // passHarvest needs "3100" plus at least one of the other five ids.
        if(GuideModel.inst.PassGuideStage.Contains("3100") && 
            (GuideModel.inst.PassGuideStage.Contains("3000") ||
            GuideModel.inst.PassGuideStage.Contains("4000") ||
            GuideModel.inst.PassGuideStage.Contains("5000") ||
            GuideModel.inst.PassGuideStage.Contains("6000") ||
            GuideModel.inst.PassGuideStage.Contains("7000")))
        {
            passHarvest = true;
        }
        // Either "2400" or "2410" will do; every other listed id is required.
        if(GuideModel.inst.PassGuideStage.Contains("1000") && 
            GuideModel.inst.PassGuideStage.Contains("2110") && 
            (GuideModel.inst.PassGuideStage.Contains("2400") || GuideModel.inst.PassGuideStage.Contains("2410")) &&
            GuideModel.inst.PassGuideStage.Contains("1110") && 
            GuideModel.inst.PassGuideStage.Contains("1120") && 
            GuideModel.inst.PassGuideStage.Contains("1900") && 
            GuideModel.inst.PassGuideStage.Contains("1300") && 
            GuideModel.inst.PassGuideStage.Contains("1310") &&
            GuideModel.inst.PassGuideStage.Contains("1200") && 
            GuideModel.inst.PassGuideStage.Contains("1600") && 
            GuideModel.inst.PassGuideStage.Contains("1700") && 
            GuideModel.inst.PassGuideStage.Contains("1710") && 
            GuideModel.inst.PassGuideStage.Contains("2200") && 
            GuideModel.inst.PassGuideStage.Contains("2500") &&
            GuideModel.inst.PassGuideStage.Contains("2600") && 
            GuideModel.inst.PassGuideStage.Contains("2610") && 
            GuideModel.inst.PassGuideStage.Contains("2620") &&
            GuideModel.inst.PassGuideStage.Contains("2630"))
        {
            passMain = true;
        }
        if(passHarvest && passMain && GuideModel.inst.CurStageData == null)
        {
            PlayerPrefs.SetInt("Guide", 0);
            Close();
        }
    }

    void CloseGuide()
    {
        // Removes the GuideController module from the facade.
        Facade.removeModule<GuideController>();
    }
}
