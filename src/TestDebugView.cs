/*
 * Debug console panel. OnGUI draws a full-width text field and two buttons. Execute CMD runs the
 * public method of this class whose name matches the first typed word, and passes it the second
 * word split at commas as a string array. Start sets Time.timeScale to 0, so the game is frozen
 * while the panel exists, and OnDestroy sets it back to 1. The commands toggle UI, scene and
 * battle objects, flip static flags and saved preferences, add or remove automated battle
 * components on the main object, and write diagnostics to the log.
 */
using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// 调试面板输入指令
/// </summary>
public class TestDebugView : BaseView
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // Freezes game time while the panel is alive; OnDestroy restores it, and hideui sets it
        // back to 1 on its own.
        Time.timeScale = 0f;
    }

    protected override void OnShow()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Time.timeScale = 1f;
    }

    /// <summary>
    /// Text typed into the field. IMGUI returns the edited text each frame, so it must be stored
    /// here between OnGUI calls.
    /// </summary>
    private string mCmd = "";

    protected virtual void OnGUI()
    {
        mCmd = GUILayout.TextField(mCmd, GUILayout.Width(Screen.width), GUILayout.Height(70));

        if (GUILayout.Button("Execute CMD", GUILayout.Width(Screen.width), GUILayout.Height(50)))
        {
            executeCmd();
        }

        if (GUILayout.Button("Close", GUILayout.Width(Screen.width), GUILayout.Height(50)))
        {
            Close();
        }
    }

    private void executeCmd()
    {
        // Example: "loginv 2" splits into ["loginv", "2"]. GetMethod then looks for a public
        // method named exactly "loginv", case-sensitive, which is why the command methods have
        // lowercase names.
        var arr = mCmd.Split(' ');
        var method = GetType().GetMethod(arr[0]);
        if (method == null)
        {
            Log.l("Unknown command : ", arr[0]);
            return;
        }
        // Only the second space-separated word is passed on, split at commas; any further words
        // are ignored, and a bare command gets an empty array. For "loginv 2" the method receives
        // ["2"]. Commands that read args[0] or args[1] throw inside Invoke when given too few
        // values.
        method.Invoke(this, new object[] { arr.Length > 1 ? arr[1].Split(',') : new string[] { } });
    }

    /// <summary>
    /// 隐藏所有UI
    /// </summary>
    /// <param name="args"></param>
    public void hideui(string[] args)
    {
        // Toggles the whole NGUI root and also resumes game time, so the game keeps running while
        // the UI is hidden.
        BaseView.NGUIRoot.gameObject.SetActive(!BaseView.NGUIRoot.gameObject.activeSelf);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Static toggles read from outside this panel; their values persist after the panel is closed.
    /// </summary>
    public static bool isHideBattleEffect = false;
    /// <summary>
    /// 隐藏战斗中的特效
    /// </summary>
    /// <param name="args"></param>
    public void hidebattleeffect(string[] args)
    {
        isHideBattleEffect = !isHideBattleEffect;

        Log.l(isHideBattleEffect);
    }

    public static bool isHideNumberTips = false;
    /// <summary>
    /// 隐藏战斗中的飘字
    /// </summary>
    /// <param name="args"></param>
    public void hidenumbertips(string[] args)
    {
        isHideNumberTips = !isHideNumberTips;

        Log.l(isHideNumberTips);
    }

    /// <summary>
    /// 隐藏战斗场景
    /// </summary>
    /// <param name="args"></param>
    public void hidebattlescene(string[] args)
    {
        var go = SceneManager.s_SceneDic[SceneManager.s_CurrentScene];
        go.SetActive(!go.activeInHierarchy);

        Log.l(go.activeInHierarchy);
    }

    /// <summary>
    /// 隐藏战斗角色
    /// </summary>
    /// <param name="args"></param>
    public void hidebattlerole(string[] args)
    {
        BattleSceneManager.inst.SceneObjectRoot.gameObject.SetActive(!BattleSceneManager.inst.SceneObjectRoot.gameObject.activeSelf);
        Log.l(BattleSceneManager.inst.SceneObjectRoot.gameObject.activeSelf);
    }

    /// <summary>
    /// 隐藏战斗UI
    /// </summary>
    /// <param name="args"></param>
    public void hidebattleui(string[] args)
    {
        var go = Facade.getModuleView<BattleController, BattleView>().gameObject;
        go.SetActive(!go.activeInHierarchy);

        Log.l(go.activeInHierarchy);
    }

    /// <summary>
    /// 选择登陆的资料片
    /// </summary>
    /// <param name="args"></param>
    public void loginv(string[] args)
    {
        // Stores the number from args[0] under "SelectVersion" in PlayerPrefs and then quits, so
        // the stored value is there at the next launch.
        PlayerPrefs.SetInt("SelectVersion", args[0].ToInt());
        Application.Quit();
    }

    /// <summary>
    /// 测试加载特效
    /// </summary>
    /// <param name="args"></param>
    public void testeffect(string[] args)
    {
        // Closes the panel, then loads the effect asset through the cache pool. The callback
        // places one instance of the named child at local (0, 1000, -3).
        Close();

        AssetsCachePool.Load(null, Paths.getEffectPath("Shaka/1Shaka_attack"), (cacheInfo, a) => {
            var tool = (cacheInfo.assetsData.DebugObj as GameObject).GetComponent<InspectorEffectLinkTool>();
            var effect = GameObject.Instantiate(tool.DicGet("Shaka_attack_hit_R").Transf.gameObject);
            effect.transform.localPosition = new Vector3(0, 1000f, -3);
        });
    }

    /// <summary>
    /// 测试加载特效
    /// </summary>
    /// <param name="args"></param>
    public void testeffect1(string[] args)
    {
        Close();

        // Same test as testeffect, but through SceneCacheObject, whose callback receives the
        // InspectorEffectLinkTool component directly.
        SceneCacheObject.get<InspectorEffectLinkTool>(Paths.getEffectPath("Shaka/1Shaka_attack"), (tool) => {
            var effect = GameObject.Instantiate(tool.DicGet("Shaka_attack_hit_R").Transf.gameObject);
            effect.transform.localPosition = new Vector3(0, 1000f, -3);
        });
    }

    /// <summary>
    /// 释放父节点为CacheRoot (或没有父节点)的资源
    /// </summary>
    public void gc(string[] args)
    {
        // Releases cached assets, asks Unity to unload unused assets, frees inactive NGUI draw
        // calls, then forces a managed collection.
        AssetsCachePool.Release(false);
        Resources.UnloadUnusedAssets();
        UIDrawCall.ReleaseInactive();
        GC.Collect();
    }

    public void showupdateresnotice(string[] args)
    {
        GlobalEvent.dispatch(eEventName.UpdateResNoticeShow);
    }

    /// <summary>
    /// 开关新手引导
    /// </summary>
    /// <param name="args"></param>
    public void closeguide(object[] args)
    {
        // Flips between 0 and 1. A missing key counts as 1, so the first use stores 0.
        PlayerPrefs.SetInt("Guide", PlayerPrefs.GetInt("Guide", 1) == 1 ? 0 : 1);
    }

    /// <summary>
    /// 开关剧情
    /// </summary>
    /// <param name="args"></param>
    public void closestory(object[] args)
    {
        // Here a missing key counts as 0, so the first use stores 1.
        PlayerPrefs.SetInt("StoryState", PlayerPrefs.GetInt("StoryState", 0) == 1 ? 0 : 1);
    }

    public void showusedmemory(string[] args)
    {
        Log.l(GameUtils.GetUsedMemory());
    }

    public void assetscachepool(string[] args)
    {

    }

    /// <summary>
    /// 调试堆栈
    /// </summary>
    /// <param name="args"></param>
    public void death(string[] args)
    {
        try
        {
            // Throws and catches at once, so the logged exception carries the current call stack.
            throw new System.Exception("aaa");
        }
        catch (Exception e)
        {
            Log.l("aaaaaaaaaaaaaaaaa : ", e);
        }
    }

    public void testbattle(string[] args)
    {
        // Acts as a toggle: an existing TestGeneralBattle is removed; otherwise one is added, and
        // its Start begins the repeating automated battle.
        if (Main.inst.gameObject.GetComponent<TestGeneralBattle>() != null)
            GameObject.Destroy(Main.inst.gameObject.GetComponent<TestGeneralBattle>());
        else
            Main.inst.gameObject.AddComponent<TestGeneralBattle>();

        Log.clear();
        this.Close();
    }

    public void playrecordbattle(string[] args)
    {
        // Replays from persistentDataPath/F/1.txt. The folder and an empty file are created if
        // missing, so a first run reads an empty string.
        string filePath = Application.persistentDataPath + "/F/";
        if (!System.IO.Directory.Exists(filePath)) System.IO.Directory.CreateDirectory(filePath);
        filePath += "1.txt";
        if (!System.IO.File.Exists(filePath))
        {
            System.IO.File.CreateText(filePath).Dispose();
        }
        Log.l("File Path : ", filePath);
        string str = System.IO.File.ReadAllText(filePath);

        if (Main.inst.gameObject.GetComponent<PlayRecordBattle>() != null)
            GameObject.Destroy(Main.inst.gameObject.GetComponent<PlayRecordBattle>());
        else
        {
            var pr = Main.inst.gameObject.AddComponent<PlayRecordBattle>();
            // The optional first argument goes to Init as an integer and defaults to 1. As with
            // testbattle, a second call removes the component instead.
            pr.Init(str, args.Length > 0 ? args[0].ToInt() : 1);
        }
        Log.clear();
        this.Close();
    }

    public void btnclicklog(string[] args)
    {
        string str = "\n";
        // Logs the recorded button clicks one per line, in the order stored in
        // FUIButton.DebugBtnClickList.
        for (int i = 0; i < FUIButton.DebugBtnClickList.Count; i++)
        {
            str += " - " + FUIButton.DebugBtnClickList[i] + "\n";
        }
        Log.l(str);
    }

    public void allview(string[] args)
    {
        var str = "\n";

        str += "All BaseView : \n";
        foreach (var pair in BaseView.showViewDic)
        {
            str += pair.Key + "\n";
        }

        str += "\nAll UIRoot GameObject : \n";
        // For each direct child of the NGUI root, logs its name, activeInHierarchy, the active
        // property, and the UIPanel alpha, or "null" when it has no panel.
        var uirootCount = BaseView.NGUIRoot.transform.childCount;
        Transform child;
        UIPanel panel;
        for (int i = 0; i < uirootCount; i++)
        {
            child = BaseView.NGUIRoot.transform.GetChild(i);
            panel = child.GetComponent<UIPanel>();
            str += child.name + "| activeInHierarchy : " + child.gameObject.activeInHierarchy + "| active : " + child.gameObject.active + "| Alpha : " + (panel == null ? "null" : panel.alpha + "") + "\n";
        }

        Log.l(str);
    }

    /// <summary>
    /// 发送战斗GM指令
    /// </summary>
    /// <param name="args"></param>
    public void battlegm(string[] args)
    {
        // Sends a GM command to the current battle scene. args[0] is parsed as the eBattleCmdBody
        // name and args[1] is the argument string, so both are required, as in "battlegm
        // Name,Value".
        BattleSceneManager.inst.Scene.ExecuteCmd(new BattleSystem.BattleDef.BattleCmdDataItem()
        {
            CmdHead = BattleSystem.BattleDef.eBattleCmdHead.GMCommand,
            CmdBody = FUtils.EnumParse<BattleSystem.BattleDef.eBattleCmdBody>(args[0]),
            Args = args[1],
        });
    }

    /// <summary>
    /// 战斗日志的开关
    /// </summary>
    /// <param name="args"></param>
    public void battlerecordlog(string[] args)
    {
        // Flips the battle record log flag on the battle scene manager and logs the new value.
        BattleSceneManager.inst.IsBattleRecordLog = !BattleSceneManager.inst.IsBattleRecordLog;
        Log.l("IsWriteRecordBattleLog", BattleSceneManager.inst.IsBattleRecordLog);
    }
}
