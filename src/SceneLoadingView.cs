/*
 * Loading screen shown while entering or leaving a battle scene. It stays transparent until the
 * login-loading texture event arrives. On that event it reveals itself and, unless the event is
 * for login, picks a path from its show arguments: no arguments or ExitScene run the exit
 * animation, CacheProg waits for scene entry, and any other first argument goes to enterPve. Scene
 * progress events drive the bar. The view closes on scene entry, at the end of the exit animation,
 * or after a full-screen view appears, and OnDestroy resets the model's DelayClose flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Def;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadingView : BaseView
{
    private UIPanel mPanel;
    public FUILabel UI_Label;
    public FUIProgress UI_Prog;
    public FUITexture UI_Texture;
    public UIPanel UI_Panel;
    private LoadingHeroShow mHeroInfo;
    /// <summary>
    /// Set by ExitBattleScene; when true on an ExitScene show, SetProcess closes the view itself
    /// instead of handing the close to MainUIController.s_CallBack.
    /// </summary>
    private bool m_isExitFromGuardAthena = false;
    private GameObject m_LoadingEffect;
    private Transform mTransform;
    /// <summary>
    /// Running bar value animated by SetProcess; OnFullViewShow sets it to 100 to end that loop
    /// early.
    /// </summary>
    private double mTempVal;
    protected override void Awake()
    {
        base.Awake();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.LoginLoadingTextureLoaded, onLoginLoadingTextureLoaded);

        mTransform = transform;
        mPanel = transform.GetComponent<UIPanel>();
        UI_Label = ViewInfo.DicGet("Label").GetComponent<FUILabel>();
        UI_Prog = ViewInfo.DicGet("Prog").GetComponent<FUIProgress>();
        UI_Prog.gameObject.SetActive(false);
        UI_Texture = Utils.FindObj<FUITexture>(transform, "Content/Texture");
        UI_Panel = transform.GetComponent<UIPanel>();
        m_LoadingEffect = mTransform.Find("Content/Progress/FProgress/Loading").gameObject;
        m_LoadingEffect.SetActive(true);
        var tmp = mTransform.Find("Content/LoadingHeroInfo").gameObject;
        tmp.SetActive(true);
        // The panel is made transparent once the hero widget loads and stays so until
        // onLoginLoadingTextureLoaded turns AlphaVisible back on.
        GetWidgets<LoadingHeroShow>("HeroShow/LoadingHeroInfo", (heroshow) => {
            mHeroInfo = heroshow;
            mHeroInfo.SetInfo(sceneLodingType.typeLoding, mPanel.depth + 1);
            UIPanel panel = base.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = false;
        }, tmp.transform, false);
        // Pairs with the Finish calls made later from onLoginLoadingTextureLoaded, after the show
        // arguments have been acted on.
        SetManuallyFinish();
    }
    private void onLoginLoadingTextureLoaded(params object[] args)
    {
        // With an async combiner active, the reveal waits for its completion; otherwise the panel
        // becomes visible at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = base.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = base.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        // A typeLogin texture event only reveals the panel; no scene work and no Finish follow.
        if (args != null && args.Length != 0)
        {
            sceneLodingType type = (sceneLodingType)(args[0]);
            if (type == sceneLodingType.typeLogin)
                return;
        }
        DelayRun(()=> {
            UI_Prog.gameObject.SetActive(true);
            BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
            if (ShowArgs.Length == 0)
            {

                // ExitBattleScene runs this callback immediately, so the scene is left and Finish
                // called before the progress animation starts.
                ExitBattleScene(()=> {
                    BattleSceneManager.inst.ExitScene(true);
                    Finish();
                });
            }
            else if(ShowArgs.Length >= 1 && ShowArgs[0] is eSceneLoadingType)
            {
                eSceneLoadingType type = (eSceneLoadingType)ShowArgs[0];
                switch (type)
                {
                    case eSceneLoadingType.CacheProg:
                        // An optional second bool shows or hides the hero info panel.
                        if (ShowArgs.Length == 2 && ShowArgs[1] is bool)
                        {
                            bool isShow = (bool)ShowArgs[1];
                            mHeroInfo.gameObject.SetActive(isShow);
                        }
                        showCacheProg();
                        break;
                    case eSceneLoadingType.ExitScene:
                        if (ShowArgs.Length >= 1)
                        {
                            CallBack tempCallBack = null;
                            // Only the exact two-argument form carries an exit callback; any other
                            // length leaves it null.
                            if (ShowArgs.Length == 2)
                                tempCallBack = (CallBack)ShowArgs[1];
                            ExitBattleScene(tempCallBack);
                        }
                        break;
                    default: break;
                }
                Finish();
            }
            else
            {
                if (ShowArgs != null)
                {
                    enterPve();
                }
                Finish();
            }
        });
    }

    private void ExitBattleScene(CallBack exitCall)
    {
        UI_Prog.SetMaxValue(100);
        UI_Prog.SetValue(0);
        // True when DelayClose is set or the level type is GuardAthena, BOSSFIGHT or ClimbTower;
        // the negated pair reduces to "type is GuardAthena or BOSSFIGHT".
        if (SceneLoadingModel.inst.DelayClose || (BattleSceneManager.inst.LevelDB != null &&
            (!(BattleSceneManager.inst.LevelDB.type != eSceneType.GuardAthena && BattleSceneManager.inst.LevelDB.type != eSceneType.BOSSFIGHT) || BattleSceneManager.inst.LevelDB.type == eSceneType.ClimbTower)))
        {
            m_isExitFromGuardAthena = true;
        }
        if (exitCall != null)
        {
            exitCall();
        }
        // Animates the bar toward 100 after 0.1 s; meanwhile ViewAwake and ViewShow from a
        // full-screen view can set it to 100 and trigger the close.
        StartCoroutine(SetProcess(0.1f, 100));
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewAwake, OnFullViewAwake);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewShow, OnFullViewShow);
    }

    private IEnumerator SetProcess(float time, float val)
    {
        // Decided once at start; for ExitScene without the flag, closing is left to
        // MainUIController.s_CallBack rather than this coroutine.
        bool _isExitScene = ShowArgs.Length > 0 && ShowArgs[0] is eSceneLoadingType && (eSceneLoadingType)(ShowArgs[0]) == eSceneLoadingType.ExitScene;
        if (_isExitScene)
        {
            // 在战斗中点退出会走这里
            if (!m_isExitFromGuardAthena)
            {
                MainUIController.s_CallBack = () =>
                {
                    Close();
                };
            }
        }
        yield return new WaitForSeconds(time);
        mTempVal = UI_Prog.Value;
        // Adds 1.5 per frame: from 0, 66 steps reach 99, so the loop ends after 67 frames at
        // 100.5.
        while (mTempVal < val)
        {
            yield return 1;
            mTempVal += 1.5;
            UI_Prog.SetValue(mTempVal);
        }
        // Closes here for non-exit loads, and for exits flagged in ExitBattleScene.
        if (_isExitScene)
        {
            if (m_isExitFromGuardAthena)
            {
                Close();
            }
        }
        else
        {
            Close();
        }
        // A pending exit from PauseView forces a close and clears that flag whichever branch ran
        // above.
        if (PauseView.ExitFrom)
        {
            Close();
            PauseView.ExitFrom = false;
        }
            
    }

    private void OnFullViewAwake(object[] args)
    {
        var view = (BaseView)args[0];
        // Only full-screen views count; the bar jumps to 100 when one wakes.
        if (view.ViewInfo.ViewType == eViewType.FullView)
        {
            UI_Prog.SetValue(100);
        }
    }

    private void OnFullViewShow(object[] args)
    {
        var view = (BaseView)args[0];
        if (view.ViewInfo.ViewType == eViewType.FullView)
        {
            UI_Prog.SetValue(100);
            // Setting mTempVal to 100 stops the SetProcess loop before the 0.1 s delayed close; a
            // StoryRePlayView instead closes after 0.3 s.
            if (SceneLoadingModel.inst.DelayClose)
            {
                mTempVal = 100;
                DelayRun(0.1f, Close);
            }
            else if (view is StoryRePlayView)
            {
                DelayRun(0.3f, Close);
            }
            else
            {
                // 确保在主界面打开之后关闭
                MainUIController.s_CallBack = () =>
                {
                    Close();
                };
            }
        }
    }

    private void showCacheProg()
    {
        // The close happens in onEnterScene once BattleSceneManager raises EnterScene.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene, true);
    }

    private void enterPve()
    {
        // db is null when the first argument is not a LevelConfig; with fewer than two arguments
        // nothing is then started.
        LevelConfig db = ShowArgs[0] as LevelConfig;
        //绑定事件
        if (ShowArgs.Length < 2)
        {
            if (db != null && (db.type == eSceneType.GuardAthena || db.type == eSceneType.ClimbTower))
            {
                // Max and value of 2 fill the bar; onInitProgress leaves a bar with max 2
                // untouched for GuardAthena or when no level is set.
                UI_Prog.SetMaxValue(2f);
                UI_Prog.SetValue(2f);
                BattleSceneManager.inst.EnterScene(db.id);
                AddEventListenerTarget(GlobalEvent.inst, eEventName.GuardAthenaInitComplete, onEnterScene, true);
            }
            else if (db != null && db.type == eSceneType.OceanColumns)
            {
                UI_Prog.SetMaxValue(2f);
                UI_Prog.SetValue(2f);
                BattleSceneManager.inst.EnterScene(db.id);
                // OceanColumns closes on OceanColumnsRoleOver rather than GuardAthenaInitComplete.
                AddEventListenerTarget(GlobalEvent.inst, eEventName.OceanColumnsRoleOver, onEnterScene, true);
            }
        }
        else
        {
            // A third argument, whatever its value, hides the hero info panel.
            if (ShowArgs.Length == 3)
            {
                mHeroInfo.gameObject.SetActive(false);
            }
            // The second argument is cast to an ErlArray whose first element is the battle data
            // passed to EnterScene.
            ErlArray battleData = ShowArgs[1] as ErlArray;
            ErlArray first = (ErlArray)battleData.Value[0];
            BattleSceneManager.inst.EnterScene(null, first);
            // For PVE, a second element of the same array, if present, is kept as the battle award
            // array.
            if (db != null && db.type == eSceneType.PVE)
            {
                ErlArray heroArr = ShowArgs[1] as ErlArray;
                if (heroArr.Value.Length > 1)
                {
                    BattleModel.inst.AwardErlArray = heroArr.Value[1] as ErlArray;
                }
            }
            BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene, true);
        }
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Resets DelayClose so it affects one loading screen only, and removes the progress
        // listener added when the view was revealed.
        SceneLoadingModel.inst.DelayClose = false;
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
    }

    private void onInitProgress(object[] args)
    {
        // Arguments are a language key, the current step and the total step count.
        string lang = Lang.get((string)args[0]);
        float current = Utils.ObjToFloat(args[1]);
        float total = Utils.ObjToFloat(args[2]);
        UI_Label.text = lang;

        // Other level types always follow progress; with GuardAthena or no level, a bar already
        // filled to max 2 by enterPve stays full.
        if (BattleSceneManager.inst.LevelDB != null && BattleSceneManager.inst.LevelDB.type != eSceneType.GuardAthena )
        {
            UI_Prog.SetMaxValue(total);

            UI_Prog.SetValue(current);
        }
        else
        {
            if (UI_Prog.MaxValue != 2)
            {
                UI_Prog.SetMaxValue(total);
                UI_Prog.SetValue(current);
            }
        }
    }

    private void onEnterScene(object[] args)
    {
        // Guide levels send a BI step before the close.
        if (BattleSceneManager.inst.LevelDB != null && BattleSceneManager.inst.LevelDB.type == eSceneType.GUIDE)
        {
            SDKHandler.inst.SendBIStep((eBIStep)BIGuideStep._3rdEditBibleVerse, null);
        }
        Close();
    }
}
