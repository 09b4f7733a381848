/*
 * Shows a boss's detail panel: name, background, role image, HP bar, buff description and a
 * countdown to the fight's end, with close and attack buttons. UpdateView fills every part from
 * the boss data, and the panel closes itself with a tip when the fight window is not open or runs
 * out. Start begins a polling loop. Each round requests center info, re-reads the boss by its
 * stored id, redraws the HP, closes the panel if the boss is dead and schedules the next round.
 * Attack builds a boss city record and hands it to the root view's team selection.
 */
using UnityEngine;

public class ServerWarBossMsgWidget : BaseViewWidgets {
  private Transform mTran;
  private FUITexture rolePic;//标识
  private FUITexture mBgTexture;
  private CommonUserTittle userTitle; //资源信息
  private FUIButton btnClose; //关闭
  private FUIProgress hpValue;//血条
  private FUILabel labPercent;
  private FUILabel labFeature;//描述
  private FUILabel labRoleName;
  private FUILabel hpValLabel;
  private FUILabel timeLabel;
  private FUIButton btnAttack; //攻击boss按钮
  private FUILabel awardTitle;


  //战斗数据
  private string bossSid;

  ServerWarModel mModel;
  ServerWarBossData mData;
  MissYarnRestTime mRestTime;

  protected override void Awake() {
    base.Awake();
    mModel = ServerWarModel.inst;
    mTran = transform;
    rolePic = this.find<FUITexture>(mTran, "Content/rolePic");
    mBgTexture = this.find<FUITexture>(mTran, "Content/Texture");
    btnClose = this.find<FUIButton>(mTran, "Content/btns/quit");
    btnAttack = this.find<FUIButton>(mTran, "Content/btns/next");
    hpValue = this.find<FUIProgress>(mTran, "Content/foot/hp/progress");
    hpValLabel = this.find<FUILabel>(hpValue.transform, "value");
    labFeature = this.find<FUILabel>(mTran, "Content/foot/feature/val");
    labPercent = this.find<FUILabel>(mTran, "Content/foot/hp/percent");
    labRoleName = this.find<FUILabel>(mTran, "Content/foot/roleName");
    awardTitle = this.find<FUILabel>(mTran, "Content/foot/awardRoot/title");
    timeLabel = this.find<FUILabel>(mTran, "Content/foot/awardRoot/time");
    // The header shows three resource types, placed at fixed x offsets.
    userTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mTran.Find("Content/res"));
    userTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
    userTitle.OnSetItemPosition(new Vector3(-309.6f, 0, 0),
                                new Vector3(-35.2f, 0, 0),
                                new Vector3(240, 0, 0));
  }

  // Use this for initialization
  protected override void Start() {
    base.Start();
    btnClose.OnClickCallback = OnClickClose;
    btnAttack.OnClickCallback = OnClickAttack;

    BossHpBeginRestTime();//boss倒计时
  }

  public void UpdateView(ServerWarBossData boss) {
    mData = boss;
    bossSid = mData.id;
    labRoleName.text = mData.baseData.name;
    awardTitle.text = Lang.get("serverWar_tips_49");

    mBgTexture.load(mData.baseData.bgPath);
    ShowBossTexture();
    ShowBossRestTime();
    ShowBossHpProgress();
    ShowBuffDescMessage();
  }

  /// <summary>
  /// The role image loads only when its role config exists; otherwise the previous image stays.
  /// </summary>
  void ShowBossTexture() {
    if (GameConfig.contains<RoleConfig>(mData.baseData.roleSid)) {
      RoleConfig roleCf = GameConfig.get<RoleConfig>(mData.baseData.roleSid);
      rolePic.Set_LoadedAutoPixel = true;
      rolePic.load(roleCf.iconShow);
    }
  }

  /// <summary>
  /// Max HP is fixed at 1000, so the bar shows the per-mille value directly: hpPermillage 456 gives
  /// 456 of 1000 and the text 45.6%.
  /// </summary>
  void ShowBossHpProgress() {
    mData.maxHp = 1000;
    mData.currentHp = (long)(mData.maxHp * mData.hpPermillage / 1000.0f);
    hpValue.SetMaxValue(mData.maxHp);
    hpValue.SetValue(mData.currentHp);
    float p = mData.hpPermillage / 10.0f;
    labPercent.text = string.Format("{0}%", System.Math.Round(p, 2));
  }

  void ShowBuffDescMessage() {
    if (GameConfig.contains<ServerWarBuffConfig>(mData.buffId)) {
      ServerWarBuffConfig buffCf = GameConfig.get<ServerWarBuffConfig>(mData.buffId);
      labFeature.setText(buffCf.desc); //buff的描述
    }
  }

  /// <summary>
  /// Inside the fight window the label counts down to bossOver, and when the countdown ends a tip
  /// is shown and the panel closes. Outside the window the same tip and close happen at once. The
  /// timer component is added once and reused.
  /// </summary>
  void ShowBossRestTime() {
    if (mRestTime == null)
      mRestTime = timeLabel.gameObject.AddComponent<MissYarnRestTime>();
    var time = STime.getNowDateTime();
    if (mModel.bossStart <= time && time < mModel.bossOver) {
      float endTime = (float)(mModel.bossOver - time).TotalSeconds;
      mRestTime.CheckRest(endTime, t => { timeLabel.text = StrFormoat(t); },
          delegate {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_50"), Vector3.zero);
            OnClickClose(null);
          });
    }
    else {
      GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_50"), Vector3.zero);
      OnClickClose(null);
    }
  }

  string StrFormoat(long time) {
    return string.Format("{0:D2}:{1:D2}:{2:D2}",
        (time / 3600) % 24,
        (time / 60) % 60,
        time % 60);
  }

  //==========================按钮回调
  void OnClickClose(GameObject go) {
    Close();
  }

  /// <summary>
  /// Applies the same window, HP and neighbor checks as the boss item's click. The record marks a
  /// boss fight on the boss's city and holds one user that stands for the boss, using the boss's
  /// name and role icon with the current user's level.
  /// </summary>
  void OnClickAttack(GameObject obj) {
    var time = STime.getNowDateTime();
    if (mModel.bossStart <= time && time < mModel.bossOver) {
      if (mData.hpPermillage <= 0) {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_43"), Vector3.zero);
        return;
      }
      var config = GameConfig.get<ServerWarBossCityConfig>(mData.cityId);
      if (!mModel.CheckIsCanAttackBoss(config.neighbor)) {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_hadGuardTip3"), Vector3.zero);
        return;
      }

      Log.l("来啊互相伤害");
      ServerWarCityData sData = new ServerWarCityData();
      sData.id = mData.cityId;
      sData.type = "0";
      sData.IsBoss = true;
      sData.bossSid = mData.id;
      sData.users = new System.Collections.Generic.List<ServerWarUser>();
      ServerWarUser proNuser = new ServerWarUser();
      proNuser.nameStr = mData.baseData.name;
      proNuser.level = UserInfoModel.inst.Lv;
      proNuser.iconStr = GameConfig.get<RoleConfig>(mData.baseData.roleSid).icon;
      sData.users.Add(proNuser);

      if (RootView is ServerWarView) {
        var view = RootView as ServerWarView;
        view.ShowSelectTeamWidget(sData, transform);
      }
      return;
    }

    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_20"), Vector3.zero);
  }

  /// <summary>
  /// Each finished poll calls this again, so the loop goes on only while the panel still exists
  /// when the reply arrives.
  /// </summary>
  void BossHpBeginRestTime() {
    DelayRun(30, () => onUpdateBossHp());
  }

  void onUpdateBossHp(params object[] args) {
    GameNetBase.getNet<ServerWarNet>().GetCenterInfo(() => {
      // The reply can arrive after the panel was closed, and this check stops the loop in that
      // case.
      if (this) {
        var view = RootView as ServerWarView;
        if (view != null)
          view.UpdateView();

        mData = mModel.GetBossBy(bossSid);
        ShowBossHpProgress();
        if (mData.hpPermillage <= 0) {
          // A dead boss closes the panel with a tip, and the next poll is still scheduled below.
          GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_43"));
          OnClickClose(null);
        }
        BossHpBeginRestTime();
      }
    });
    // Raises the center-info event right after sending the request, without waiting for the reply.
    GlobalEvent.dispatch(eEventName.ServerWarGetCenterInfo);
  }
}
