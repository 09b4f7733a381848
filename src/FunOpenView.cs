/*
 * Popup announcing a newly opened feature. Start takes a FunOpenData and a CallBack from ShowArgs,
 * fills the icon, name and text through UpdateData, and pushes the celebration effect behind its
 * panel. Closing, by the mask click or the close callback, first asks FunOpenManager for another
 * unlock step. If one exists, the popup stays open for it. Otherwise it announces the opened
 * feature and either closes itself or runs the configured close events.
 */
using System;
using Lorbebex;
using System.Linq;
using UnityEngine;
public class FunOpenView : BaseView
{
    private CallBack mCallBack;
    UISprite mIcon;
    FUILabel mName;
    FUITexture mTexture;
    FUILabel mInfo;
    UISprite mMask;

    FunOpenData mFunOpenData;

    private UIPanel mFunOverEffectPanel;
    private GameObject mFunOverEffect;

    protected override void Awake()
    {
        base.Awake();

    string path = "Content/OpenFun/Content/";

    this.mIcon = Utils.FindObj<UISprite>(this.transform, path + "Icon");
    this.mName = Utils.FindObj<FUILabel>(this.transform, path + "Icon/Name");
    this.mTexture = this.find<FUITexture>( this.transform, path + "Texture");
    this.mInfo = Utils.FindObj<FUILabel>(this.transform, path + "Info");
    this.mMask = Utils.FindObj<UISprite>(this.transform, "Mask");

    this.mFunOverEffectPanel = transform.Find("Content/Gongxihuode/Gongxihuode/GameObject").GetComponent<UIPanel>();
    this.mFunOverEffect = transform.Find("Content/Gongxihuode/Gongxihuode").gameObject;

        // Routes the base view's close callback to OnCloseWin, so that close path also runs the
        // unlock checks.
        CloseCallBack = new CallBack<GameObject>(this.OnCloseWin);
    }
    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(this.mMask.gameObject).onClick = this.OnCloseWin;


    // The FunOpenData is read from index 0; a value at index 1 that is not a CallBack leaves
    // mCallBack null through the as cast.
    this.mFunOpenData = this.ShowArgs[0] as FunOpenData;
    this.mCallBack = this.ShowArgs[1] as CallBack;

    this.UpdateData();

        //功能开启特效
        SetEffectRenderQuaue(mFunOverEffect);
    }
    protected override void OnShow()
    {
        base.OnShow();
    }
    protected override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// Null arguments keep the current data and callback, which is how Start calls it after setting
    /// both fields.
    /// </summary>
    public void UpdateData(FunOpenData funOpenData = null, CallBack callBack = null)
    {
    if (funOpenData != null)
      this.mFunOpenData = funOpenData;
    if (callBack != null)
      this.mCallBack = callBack;


    #region  图片
    string iconName = mFunOpenData.FunOpenConfig.icons;
    if (!string.IsNullOrEmpty(iconName))
    {

      //如果能从FullIcon找到图集
      if (this.mIcon.atlas != null && this.mIcon.atlas.GetSprite(iconName) != null)
      {
        this.mIcon.spriteName = iconName;
        this.mIcon.gameObject.SetActive(true);
        this.mTexture.gameObject.SetActive(false);
        mIcon.MakePixelPerfect();
      }
      else
      {
        mTexture.load(iconName, null, true);
        this.mTexture.gameObject.SetActive(true);
        this.mIcon.gameObject.SetActive(false);
      }

      if (!string.IsNullOrEmpty(mFunOpenData.FunOpenConfig.name))
      {

        this.mName.text = mFunOpenData.FunOpenConfig.name;
        this.mName.gameObject.SetActive(true);
      }
      else
      {

        this.mName.gameObject.SetActive(false);
      }
    }
    else
    {
      // Without an icon name the name label is hidden too, even when a name is configured.
      this.mName.gameObject.SetActive(false);
      this.mIcon.gameObject.SetActive(false);
      this.mTexture.gameObject.SetActive(false);
    }
    #endregion

    //文本
    this.mInfo.text = this.mFunOpenData.FunOpenConfig.appearInfo;
    }


    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <param name="go"></param>
    private void OnCloseWin(GameObject go)
    {

    // When the close events lead back to the main UI and no guide is running, the callback is
    // dropped, so the next unlock step is checked without one.
    if (this.IsReturnMainUiView() && (!GuideModel.inst.IsGuiding || !GuideModel.RUN_GUIDE))
      this.mCallBack = null;

    // realBol true means the manager found another step, handed it to this popup (UpdateData) with
    // the callback; the popup then stays open to show it.
    bool realBol = false;
        // Each state asks the manager for a follow-up step by its own key; any other state leaves
        // realBol false.
        switch (mFunOpenData.State)
        {
            case eFunOpenState.OpenLv:
        realBol = FunOpenManager.GetInstance().CheckFunByUserLv(mFunOpenData.OptionID.ToInt(), mFunOpenData.ToLv, this.mCallBack);
                break;
            case eFunOpenState.OpenPve:
        realBol = FunOpenManager.GetInstance().CheckFunByPveID(mFunOpenData.OptionID, this.mCallBack);
                break;
            case eFunOpenState.OpenGuide:
        realBol = FunOpenManager.GetInstance()
                    .CheckFunByGuideID(this.mFunOpenData.OptionID, this.mCallBack);
                break;
        }

    if (!realBol)
    {
      // Reached only when no follow-up step exists; announces the opened feature's funID.
      GlobalEvent.dispatch(eEventName.FunOpenOpen, this.mFunOpenData.FunOpenConfig.funID);

      if (!GuideModel.inst.IsGuiding || !GuideModel.RUN_GUIDE)
      {
        // Outside an active guide, closeAllView clears the open views before the close events run.
        if (this.mFunOpenData.FunOpenConfig.closeAllView)
        {
          GlobalEvent.dispatch(eEventName.TaskSystemClose);
          BaseView.closeAllView();
        }

        if (this.mFunOpenData.FunOpenConfig.closeEvents != null && this.mFunOpenData.FunOpenConfig.closeEvents.Length > 0)
        {
          // When close events are configured, this method dispatches them and does not call Close
          // itself.
          ExecuteEvents(mFunOpenData.FunOpenConfig.closeEvents, null);
        }
        else
        {
          this.Close();
        }
      }
      else
      {
        // During a guide the config's view-closing options are skipped and only this popup closes.
        Close();
      }
    }
   }

    private bool IsReturnMainUiView()
    {
        bool b = false;

        if (this.mFunOpenData.FunOpenConfig.closeEvents != null && this.mFunOpenData.FunOpenConfig.closeEvents.Length > 0)
        {
            // Looks for the exact event name "MainUIShow" in the configured list.
            b = this.mFunOpenData.FunOpenConfig.closeEvents.Contains("MainUIShow");
        }
        return b;
    }
    /// <summary>
    /// 执行事件
    /// </summary>
    /// <param name="evens"></param>
    private void ExecuteEvents(string[] evens, string[] args)
    {
        for (int i = 0; i < evens.Length; i++)
        {
      // A blank entry ends the loop, so names after it are not dispatched.
      if (string.IsNullOrEmpty(evens[i].Trim())) return;
      // Names must match eEventName members exactly, case included; an unknown name makes
      // Enum.Parse throw.
      eEventName evenName = (eEventName)Enum.Parse(typeof(eEventName), evens[i]);

      if (args != null)
      {
        GlobalEvent.dispatch(evenName);
      }
      else
      {
        GlobalEvent.dispatch(evenName);
      }
    }
    }


    private void SetEffectRenderQuaue(GameObject obj)
    {

    // Each renderer under the effect gets a queue 100 below the panel's start, e.g. 3000 becomes
    // 2900, so it draws behind that panel's widgets.
    int startingRenderQueue = mFunOverEffectPanel.startingRenderQueue;

    Renderer[] tempArr = obj.GetComponentsInChildren<Renderer>();

    for (int i = 0; i < tempArr.Length; i++)
    {
      tempArr[i].material.renderQueue = startingRenderQueue - 100;
    }
  }
}
