/*
 * Shows one buff's icon and name, greyed while the buff is inactive, with a countdown that greys
 * it once the buff's overTime passes. Pressing and releasing the icon pass the press state and the
 * buff data to the callback given in UpdateView, so the caller can show or hide a tip. A
 * ServerWarBuffChange event that carries this buff's sid redraws the item. The listener added in
 * Start is removed in OnDestroy.
 */
using System;
using UnityEngine;

public class ServerWarBuffItem : BaseViewWidgets {
  private FUIButton mBtn;
  private FUITexture mTex;
  private FUILabel mNameLab;

  private ServerWarBuffData mData;
  private MissYarnRestTime mRestTime;

  private CallBack<bool, ServerWarBuffData> mShowTipsCallBack;


  protected override void Awake() {
    base.Awake();
    Transform tran = transform;
    mBtn = this.find<FUIButton>(tran, "msg");
    mTex = this.find<FUITexture>(tran, "msg");
    mNameLab = this.find<FUILabel>(tran, "Label");
  }

  protected override void Start() {
    base.Start();
    mBtn.onPressCallBack = OnPressShowTipsCallBack;
    GlobalEvent.add(eEventName.ServerWarBuffChange, onBuffChangeMessage);
  }

  protected override void OnDestroy() {
    base.OnDestroy();
    GlobalEvent.remove(eEventName.ServerWarBuffChange, onBuffChangeMessage);
  }

  public void UpdateView(ServerWarBuffData buff, CallBack<bool, ServerWarBuffData> callBack) {
    mData = buff;
    mShowTipsCallBack = callBack;
    mTex.load(mData.baseData.icon);
    mNameLab.text = buff.baseData.name;
    ShowBtnGreyState();
    ShowBuffTimeState();
  }

  //按钮灰态
  void ShowBtnGreyState() {
    // Active buffs pass false to SetButtonState and inactive ones pass true.
    if (mData.isActive) {
      FunOpenManager.GetInstance().SetButtonState(mBtn, false);
    }
    else {
      FunOpenManager.GetInstance().SetButtonState(mBtn, true);
    }
  }

  /// <summary>
  /// A buff found expired on refresh is marked inactive here and redrawn grey at once.
  /// </summary>
  void ShowBuffTimeState() {
    if (mRestTime == null)
      mRestTime = gameObject.AddComponent<MissYarnRestTime>();
    if (mData.isActive) {
      var nowTime = STime.getNowDateTime();
      if (nowTime > mData.overTime) {
        mData.isActive = false;
        mRestTime.enabled = false;
        ShowBtnGreyState();
      }
      else {
        mRestTime.enabled = true;
        var time = (float)(mData.overTime - nowTime).TotalSeconds;
        // No tick callback is given, so no time text is drawn; only the expiry matters here.
        mRestTime.CheckRest(time, null,
            delegate {
              mData.isActive = false;
              ShowBtnGreyState();
            });
      }
    }
  }

  /// <summary>
  /// Called for both press and release, and the bool tells which one it is.
  /// </summary>
  void OnPressShowTipsCallBack(GameObject go, bool press) {
    if (mShowTipsCallBack != null) {
      mShowTipsCallBack(press, mData);
    }
  }

  void onBuffChangeMessage(params object[] args) {
    if (args != null && args.Length > 0) {
      var sid = (string)args[0];
      if (sid.Equals(mData.sid)) {
        ShowBtnGreyState();
        ShowBuffTimeState();
      }
    }
  }
}
