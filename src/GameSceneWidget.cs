/*
 * Builds a list of selectable main-scene backgrounds from MainSceneConfig, with one GameSceneItem
 * per entry sorted by numeric id. The selection lives in
 * MainUIModel.s_instance.mainBackGroundValue and is broadcast with MainUiBackGroundChange. Each
 * item listens for that event and shows its select marker when its id matches. The widget
 * dispatches the event once after building so the markers reflect the stored value at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameSceneItem : BaseViewWidgets
{
    FUIButton mOkBtn;
    FUITexture mIconTex;
    FUILabel UI_Name;
    GameObject mSelectObj;
    MainSceneConfig mConfig;
    FUILabel iconname;
    protected override void Awake()
    {
        base.Awake();
        var root = this.transform;
        mOkBtn = this.find<FUIButton>(root, "icon");
        UI_Name = this.find<FUILabel>(root, "picture/cname");
        mIconTex = this.find<FUITexture>(root, "icon");
        mSelectObj = root.Find("select").gameObject;
        GlobalEvent.add(eEventName.MainUiBackGroundChange, ChangeSelectState);
    }

    protected override void Start()
    {
        base.Start();
        mOkBtn.OnClickCallback = OnClickSelectMainBG;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.MainUiBackGroundChange, ChangeSelectState);
    }

    public void UpdateView(MainSceneConfig cfg)
    {
        this.mConfig = cfg;
        this.UI_Name.text = this.mConfig.str;
        this.mIconTex.load(mConfig.icon);
    }

    void ChangeSelectState(params object[] args)
    {
        if (mConfig != null)
        {
            // Each item decides its own marker by comparing its id with the stored value; an item
            // without a config always hides it.
            bool isSel = mConfig.id.Equals(MainUIModel.s_instance.mainBackGroundValue);
            mSelectObj.SetActive(isSel);
        }
        else
            mSelectObj.SetActive(false);
    }

    void OnClickSelectMainBG(GameObject go)
    {
        // Clicking the background that is already selected does nothing and sends no event.
        if (mConfig != null && !MainUIModel.s_instance.mainBackGroundValue.Equals(mConfig.id))
        {
            MainUIModel.s_instance.mainBackGroundValue = mConfig.id;
            GlobalEvent.dispatch(eEventName.MainUiBackGroundChange);
        }
    }
}


public class GameSceneWidget : BaseViewWidgets
{
    UITable mTable;
    Transform mScenePre;

    protected override void Awake()
    {
        base.Awake();
        Transform root = base.transform.Find("Content");
        mTable = this.find<UITable>(root, "Scroll View/Table");
        mScenePre = root.Find("Prefab/scene");
    }

    protected override void Start()
    {
        base.Start();
        this.InitView();
    }

    public override void Close()
    {
        base.Close();
    }

    void InitView()
    {
        this.InstantiateScene();
    }

    void InstantiateScene()
    {
        // Existing children are removed first so a rebuild does not add duplicates.
        this.mTable.transform.clearChild();
        GameSceneItem item;
        Dictionary<string, ConfigData> cfgs = Config.getConfig<MainSceneConfig>();
        // Sorted by id parsed as an integer, so for example 10 comes after 9 rather than after 1.
        var ordered = from child in cfgs orderby child.Value.Get("id").ToInt() select child;
        foreach (var child in ordered)
        {
            item = GetWidgets<GameSceneItem>(this.mScenePre, this.mTable.transform, null);
            item.UpdateView(child.Value as MainSceneConfig);
        }
        this.mTable.Reposition();
        GlobalEvent.dispatch(eEventName.MainUiBackGroundChange);
    }

    /// <summary>
    /// Selects the background like an item click, but without the already-selected check, so it
    /// dispatches the event even when the value does not change.
    /// </summary>
    void LoadSceneMessage(MainSceneConfig cfg, Transform root)
    {
        root.GetComponent<FUITexture>().load(cfg.icon);
        root.GetComponent<FUIButton>().OnClickCallback = (GameObject g) =>
        {
            MainUIModel.s_instance.mainBackGroundValue = cfg.id;
            GlobalEvent.dispatch(eEventName.MainUiBackGroundChange);
        };
    }
}
