/*
 * Runs the loading screen shown between a confirmed challenge and the battle. Init points a role
 * camera at a temporary screen-sized render texture that is shown on a UI texture. ShowLoading
 * stores the fight reply and opponent that OnShow then uses to build both avatars and start the
 * scene load. The scene load plays speech bubbles and a light sweep, sends progress events to the
 * progress bar, and on scene entry closes the other views. OnDestroy removes both scene events and
 * releases the render texture.
 */
using UnityEngine;

public class BuddyBattleLoadingView : BaseViewWidgets
{


    private Camera RoleCamera;
    private FUITexture RoleTex;
    private Transform myPos;
    private Transform otherPos;

    private FUIProgress mLoadingProgress;
    private FUILabel mLoadingLabel;
    /// <summary>
    /// Set by ShowLight and cleared by OpenLight once both halves are full; Update checks it every
    /// frame.
    /// </summary>
    private bool IsOpenLight = false;

    private FUITexture L;
    private FUITexture R;

    private BuddyBattlePlayerInfo battlePlayerInfo;
    private ShowRoleEx myRole;
    private ShowRoleEx otherRole;
    private ErlArray fightData;
    private RenderTexture roleRT;


    public override void Init()
    {
        base.Init();

        RoleCamera = find<Camera>(transform, "Arena3DView/RoleCamera");
        RoleTex = find<FUITexture>(transform, "RoleTex");
        mLoadingProgress = find<FUIProgress>(transform, "FProgress");
        mLoadingLabel = find<FUILabel>(transform, "FProgress/Label");
        myPos = transform.Find("Arena3DView/StandPosRoot/myPos");
        otherPos = transform.Find("Arena3DView/StandPosRoot/otherPos");

        L = find<FUITexture>(RoleTex.transform, "L");
        R = find<FUITexture>(RoleTex.transform, "R");

        // The camera draws into this texture and RoleTex displays it; roleRT keeps a reference so
        // OnDestroy can release it.
        RenderTexture tempRT = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        tempRT.filterMode = FilterMode.Point;
        RoleCamera.targetTexture = tempRT;
        RoleTex.mainTexture = tempRT;
        roleRT = tempRT;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene);
        if (roleRT != null)
        {
            RenderTexture.ReleaseTemporary(roleRT);
            roleRT = null;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (IsOpenLight)
        {
            OpenLight();
        }
    }

    public void ShowLoading(ErlArray data, BuddyBattlePlayerInfo info)
    {
        battlePlayerInfo = info;
        fightData = data;

    }

    protected override void OnShow()
    {
        base.OnShow();
        // The player's own model is built once and reused across shows; the opponent's model is
        // rebuilt on every show.
        if (myRole == null)
            myRole = GameUtils.SetSkinRoleModel(UserInfoModel.inst.Style, myPos, true);
        // An empty iconID falls back to the role config with sid "1000".
        if (string.IsNullOrEmpty(battlePlayerInfo.iconID))
            otherRole = CreatRole("1000", otherPos);
        else
            otherRole = GameUtils.SetSkinRoleModel(battlePlayerInfo.iconID, otherPos, false);
        MoveToFinalPos(fightData);
        Audio.PlaySound("EffectUI/common_arena_light", Def.AudioSoundType.UI.GetHashCode());
    }


    public ShowRoleEx CreatRole(string sid, Transform parent)
    {
        return ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), parent);
    }


    private void MoveToFinalPos(ErlArray fightData)
    {
        ShowWords(myRole, otherRole);
        ShowLight();

        // Handlers are added before EnterScene is called, so they are in place when the load
        // starts raising events.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene, true);
        BattleSceneManager.inst.EnterScene("33000", fightData);
    }

    /// <summary>
    /// args holds a language key, the current value and the maximum, for example a key with 30 of
    /// 100.
    /// </summary>
    private void onInitProgress(object[] args)
    {
        string tip = Lang.get((string)args[0]);
        float val = Utils.ObjToFloat(args[1]);
        float maxval = Utils.ObjToFloat(args[2]);
        mLoadingProgress.SetMaxValue(maxval);
        mLoadingProgress.SetValue(val);
        mLoadingLabel.text = tip;
    }

    private void onEnterScene(object[] args)
    {
        WaitFullViewTime = 0;
        BaseView.closeAllView(typeof(BattleView).Name);
        GlobalEvent.dispatch(eEventName.MainUIClose);
    }



    /** 开光效 **/
    private void ShowLight()
    {
        IsOpenLight = true;
        UISprite lightSprite = find<UISprite>(RoleTex.transform, "bg");
        lightSprite.gameObject.SetActive(true);
        lightSprite.depth = RoleTex.depth - 2;
        L.depth = RoleTex.depth - 1;
        R.depth = RoleTex.depth - 1;
    }
    /// <summary>
    /// Each half fills at three units per second, so going from 0 to full takes about a third of a
    /// second.
    /// </summary>
    private void OpenLight()
    {

        L.fillAmount += Time.deltaTime * 3;
        R.fillAmount += Time.deltaTime * 3;
        if (L.fillAmount >= 1 && R.fillAmount >= 1)
        {
            IsOpenLight = false;
        }
    }

    /** 进入战斗界面开始说话 **/
    private void ShowWords(ShowRoleEx _myRole, ShowRoleEx enemyRole)
    {
        GameObject myRoleObj = ShowSelfWord(_myRole, true);

        if (null != myRoleObj)
        {
            DelayRun((1500f / 1000f), () =>
            {
                myRoleObj.SetActive(false);

                ShowEnemyWord(enemyRole);


            });
        }
        else
        {
            ShowEnemyWord(enemyRole);
        }

    }

    /// <summary>
    /// Shows the enemy role's line, if it has one, and hides it again after 1.5 seconds.
    /// </summary>
    private void ShowEnemyWord(ShowRoleEx enemyRole)
    {
        GameObject enemyRoleObj = ShowSelfWord(enemyRole, false);
        if (enemyRoleObj != null)
        {
            DelayRun((1500f / 1000f), () => { enemyRoleObj.SetActive(false); });
        }
    }
    /// <summary>
    /// 显示角色战斗前说话
    /// </summary>
    /// <returns>返回说话对象，null为没有说话</returns>
    private GameObject ShowSelfWord(ShowRoleEx role, bool isLeft)
    {
        // Returns null when the role has no message; isLeft picks the SayLeft or SayRight bubble.
        GameObject obj = null;
        string msg = MainUIModel.s_instance.GetRoleSayMsg(role.RoleSid);

        if (!string.IsNullOrEmpty(msg))
        {
            GameObject heroRoot = transform.Find("RoleTex/" + (isLeft ? "SayLeft" : "SayRight")).gameObject;
            heroRoot.SetActive(true);
            FUILabel sayLabel = heroRoot.transform.Find("Say").GetComponent<FUILabel>();
            sayLabel.text = msg;

            obj = heroRoot.gameObject;

        }

        return obj;
    }


}
