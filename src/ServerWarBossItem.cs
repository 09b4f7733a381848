/*
 * Shows one boss as a 3D model that its own camera renders into a render texture, with a countdown
 * label and a clickable button. UpdateView stores the boss data. ShowTimeMessage then picks the
 * countdown phase by comparing the current time with the model's bossStart and bossOver. ShowBoss
 * sizes the texture, camera and collider from the boss config and loads the role model
 * asynchronously. A ServerWarBossChange event that carries this boss's id redraws the button state
 * and the countdown.
 */
using System;
using UnityEngine;
using BattleSystem;

public class ServerWarBossItem : BaseViewWidgets {
  private FUIButton mBtn;
  private FUILabel mTimeLabel;
  private FUITexture mBossTexture;
  private Transform mHeroRoot;
  private Camera mBossCamera;
  private BoxCollider mBoxCollider;
  private RenderTexture mRenderTexture;
  private ServerWarModel mModel;
  private ServerWarBossData mData;
  private MissYarnRestTime mRestTime;
  private int mIndex = 0;
  private AsyncCombiner.AsyncHandle mHandle;

  protected override void Awake() {
    base.Awake();
    mModel = ServerWarModel.inst;
    var tran = transform;
    mTimeLabel = this.find<FUILabel>(tran, "Label");
    mBossTexture = GetComponent<FUITexture>();
    mBoxCollider = mBossTexture.GetComponent<BoxCollider>();
    mBossCamera = this.find<Camera>(tran, "Camera");
    mHeroRoot = mBossCamera.transform.Find("role");
    mBtn = GetComponent<FUIButton>();
    mBtn.OnClickCallback = OnClickBossMessage;

    GlobalEvent.add(eEventName.ServerWarBossChange, onBossChangeMessage);
  }

  protected override void OnDestroy() {
    base.OnDestroy();
    ReleaseRenderTexture();
    GlobalEvent.remove(eEventName.ServerWarBossChange, onBossChangeMessage);
  }

  /// <summary>
  /// An index below zero keeps the current mIndex. The optional handle is finished only after the
  /// role model has loaded.
  /// </summary>
  public void UpdateView(ServerWarBossData boss, int index = -1, AsyncCombiner.AsyncHandle handle = null) {
    mData = boss;
    mHandle = handle;
    if (index >= 0) mIndex = index;
    ShowTimeMessage();
    ShowBoss();
  }

  void ShowBoss() {
    mBossTexture.width = mData.baseData.size[0];
    mBossTexture.height = mData.baseData.size[1];
    mBoxCollider.size = new Vector3(mData.baseData.size[0], mData.baseData.size[1], 0);
    mBossCamera.orthographicSize = mData.baseData.camSize;
    mHeroRoot.transform.localPosition =
        new Vector3(mData.baseData.offset[0], mData.baseData.offset[1], mData.baseData.offset[2]);
    // The temporary texture is reused across calls and replaced only when the size changes. Each
    // new texture is set on both the widget and the camera.
    if (mRenderTexture == null) {
      mRenderTexture = RenderTexture.GetTemporary(mBossTexture.width, mBossTexture.height, 0x2);
      mBossTexture.mainTexture = mRenderTexture;
      mBossCamera.targetTexture = mRenderTexture;
    } else {
      if (mRenderTexture.width != mBossTexture.width || mRenderTexture.height != mBossTexture.height) {
        ReleaseRenderTexture();
        mRenderTexture = RenderTexture.GetTemporary(mBossTexture.width, mBossTexture.height, 0x2);
        mBossTexture.mainTexture = mRenderTexture;
        mBossCamera.targetTexture = mRenderTexture;
      }
    }
    // Each index moves its camera another 8000 along x, so index 0 sits at 1000 and index 2 at
    // 17000, keeping the items' cameras and models apart.
    mBossCamera.transform.localPosition = new Vector3(1000 + 8000 * mIndex, 0, 0);
    // Removes the previously loaded model before the new role is created under the same root.
    if (mHeroRoot.childCount > 0)
      Destroy(mHeroRoot.GetChild(0).gameObject);
    ShowRoleEx.CreateBy(GameConfig.get<RoleConfig>(mData.baseData.roleSid),
        mHeroRoot,
        delegate (ShowRoleEx cs) {
          // The load finishes asynchronously, so this skips the work if the item was destroyed in
          // the meantime.
          if (this) {
            cs.LoadedAssets.transform.localPosition = Vector3.zero;
            ShowBossLifeState();
            if (mHandle != null)
              mHandle.Finish();
          }
        });
  }

  void ReleaseRenderTexture() {
    if (mRenderTexture != null) {
      RenderTexture.ReleaseTemporary(mRenderTexture);
      mRenderTexture = null;
    }
  }

  void ShowBossLifeState() {
    FunOpenManager.GetInstance().SetButtonState(mBtn, mData.hpPermillage <= 0, true);
  }

  /// <summary>
  /// Before bossStart it counts down to the start and then calls itself again to enter the next
  /// phase. During the fight it counts down to bossOver, and the label shows only if the boss is
  /// dead. After bossOver the label is hidden.
  /// </summary>
  void ShowTimeMessage() {
    var time = STime.getNowDateTime();
    if (mModel.bossStart > time) {
      mData.time = (long)(mModel.bossStart - time).TotalSeconds;
      ShowRestTime(ShowTime, ShowTimeMessage);
    }
    else if (time < mModel.bossOver) {
      mData.time = (long)(mModel.bossOver - time).TotalSeconds;
      CallBack<long> showCallBack = null;
      if (mData.hpPermillage <= 0) {
        showCallBack = ShowTime;
      }
      ShowRestTime(showCallBack,
          delegate {
            // isUpdateBoss lives on the shared model, so when several items' countdowns end, only
            // the first one dispatches the center-info request.
            if (!mModel.isUpdateBoss) {
              mModel.isUpdateBoss = true;
              GlobalEvent.dispatch(eEventName.ServerWarGetCenterInfo);
            }
          });
    }
    else {
      mData.time = 0;
      mTimeLabel.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// A null tick callback hides the label, while the countdown still runs for its completion
  /// callback. The timer component is added once and reused.
  /// </summary>
  void ShowRestTime(CallBack<long> showCallBack, CallBack callBack) {
    if (mData.time > 0) {
      if (mRestTime == null)
        mRestTime = mTimeLabel.gameObject.AddComponent<MissYarnRestTime>();
      mRestTime.CheckRest(mData.time, showCallBack, callBack);
      mTimeLabel.gameObject.SetActive(showCallBack != null);
    }
    else {
      mTimeLabel.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Hours wrap at 24: 3725 seconds shows 01:02:05, and 90000 shows 01:00:00.
  /// </summary>
  void ShowTime(long time) {
    mTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
        (time / 3600) % 24,
        (time / 60) % 60,
        time % 60);
  }

  /// <summary>
  /// Outside the fight window, or for a dead boss, only a tip is shown. Otherwise the city's
  /// neighbor list must pass CheckIsCanAttackBoss, and the detail widget opens once the city info
  /// reply arrives.
  /// </summary>
  void OnClickBossMessage(GameObject go) {
    var time = STime.getNowDateTime();
    if (mModel.bossStart <= time && time < mModel.bossOver) {
      if (mData.hpPermillage <= 0) {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_43"), Vector3.zero);
      }
      else {
        var config = GameConfig.get<ServerWarBossCityConfig>(mData.cityId);
        if (!mModel.CheckIsCanAttackBoss(config.neighbor)) {
          GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_hadGuardTip3"), Vector3.zero);
          return;
        }
        if (RootView is ServerWarView) {
          GameNetBase.getNet<ServerWarNet>().GetCityInfo(mData.cityId,
              delegate {
                var view = RootView as ServerWarView;
                view.ShowBossMessageWidget(mData);
              });
        }
      }
    }
    else {
      GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_20"), Vector3.zero);
    }
  }

  /// <summary>
  /// args[0] is read as a boss id, and changes to other bosses are ignored.
  /// </summary>
  void onBossChangeMessage(params object[] args) {
    if (args != null && args.Length > 0) {
      var sid = (string)args[0];
      if (mData.id.Equals(sid)) {
        ShowBossLifeState();
        ShowTimeMessage();
      }
    }
  }
}
