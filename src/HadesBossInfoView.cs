/*
 * Floating info card for a Hades invasion boss, showing its name, an HP bar and recommended role
 * heads over the boss's point in the scene. Init fades the panel in from alpha 0 and subscribes to
 * the hades_invasion_harm network event, and OnDestroy removes that subscription. LoadInfo must
 * run after Init and before harm messages arrive, because the handler compares each message's row
 * and column with the stored bossInfo. Each matching message lowers both the bar and bossInfo.hp
 * and spawns a short-lived damage number.
 */
using UnityEngine;

public class HadesBossInfoView : BaseViewWidgets
{
    UIPanel mPanel;
    Transform mInfo;
    FUILabel mName;
    FUIProgress mProgress;
    FUILabel mHpPercent;
    Transform mRoles;
    FUILabel mProp;
    UITable mTable;
    Transform mHit;
    bool mIsUpdateInfo = false;

    Camera mCamera;
    Transform mPoint;

    HadesBossInfo bossInfo;
    Transform mHeadPre;
    public override void Init()
    {
        base.Init();
        mPanel = GetComponent<UIPanel>();
        mPanel.alpha = 0;
        mInfo = transform.Find("Info");
        mRoles = transform.Find("Roles");
        mName = this.find<FUILabel>(mInfo, "name");
        mProgress = this.find<FUIProgress>(mInfo, "Hp");
        mHpPercent = this.find<FUILabel>(mInfo, "Hp/Label");
        mProp = this.find<FUILabel>(mRoles, "Prop");
        mTable = this.find<UITable>(mRoles, "Scroll/Table");
        // Head template taken from the parent view's transform dictionary; LoadInfo clones it once
        // for each recommended role.
        mHeadPre = ParentView.ViewInfo.TransfDic["Head"];

        // The panel starts at alpha 0, and this tween fades it to full opacity over 0.5 seconds,
        // once.
        TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.5f, 1);
        ta.style = UITweener.Style.Once;

        mHit = transform.Find("hit");
        GlobalNet.addEvent("hades_invasion_harm", OnReceiveHarmMessage);
    }

    private void OnReceiveHarmMessage(ErlKVMessage msg, Connect connect)
    {
        // The payload is an array: element 0 is a [row, col] pair, element 1 is the harm and
        // element 2 is a name. Each value is parsed from its string form.
        ErlArray em = (ErlArray)msg.getValue("msg");
        ErlArray pos = (ErlArray)em.Value[0];
        int row = pos.Value[0].getValueString().ToInt();
        int col = pos.Value[1].getValueString().ToInt();
        long harm = em.Value[1].getValueString().ToLong();
        string name = em.Value[2].getValueString();
        // Only harm aimed at this card's boss, matched by row and position, updates the card;
        // messages for other bosses are ignored.
        if (bossInfo.row == (LevelRowIndex)row && bossInfo.pos == col)
        {
            ChangePercent(harm);
            ShowHit(harm);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalNet.removeEvent("hades_invasion_harm", OnReceiveHarmMessage);
    }

    public void LoadInfo(Camera sceneCamera, Transform point, HadesBossInfo boss)
    {
        bossInfo = boss;
        mCamera = sceneCamera;
        mPoint = point;
        mName.setText(boss.baseData.name);
        mProgress.SetMaxValue(boss.maxHp);
        mProgress.SetValue(GameUtils.GetFourDecimals(bossInfo.hp));
        // A boss at or below zero HP shows the Tip object in place of the percentage label.
        if (boss.hp <= 0d)
        {
            transform.Find("Info/Hp/Tip").gameObject.SetActive(true);
            mHpPercent.gameObject.SetActive(false);
        }
        mProp.setText(Lang.get("HadesInvasion_recommend_role", boss.GetAddProp("[FFE373]")));
        if (boss.baseData.recommendRoles != null && boss.baseData.recommendRoles.Length > 0)
        {
            // The roles block is placed at y = 190 for a boss in row Five and at y = -190 for any
            // other row.
            mRoles.localPosition = new Vector3(0, boss.row == LevelRowIndex.Five ? 190 : -190);
            for (int i = 0; i < boss.baseData.recommendRoles.Length; i++)
            {
                var item = GetWidgets<CommonUserHead>(mHeadPre, mTable.transform);
                RoleConfig roleConfig = GameConfig.get<RoleConfig>(boss.baseData.recommendRoles[i]);
                item.ShowUserHead(new UserInfo(roleConfig.icon) { C_Size = 0.6f, C_Scroll = true});
            }
            mTable.repositionNow = true;
        }
        else
        {
            // With no recommended roles, the whole roles block is hidden.
            mRoles.gameObject.SetActive(false);
        }
        // Turns on position tracking in Update.
        mIsUpdateInfo = true;
    }

    /// <summary>
    /// Counts the frames of position tracking. Update places the card for only the first 10 frames
    /// after LoadInfo, so later movement of the camera or the boss is not followed.
    /// </summary>
    int mUpdateCount = 0;
    protected override void Update()
    {
        base.Update();
        if (mIsUpdateInfo && mUpdateCount < 10)
        {
            UpdatePos();
            mUpdateCount++;
        }
    }
    void UpdatePos()
    {
        // Projects the boss point to screen space with the scene camera, then back into world
        // space with the UI camera. Setting z to 0 keeps the card on the UI plane.
        Vector3 worldPos = mCamera.WorldToScreenPoint(mPoint.position);
        worldPos = UICamera.currentCamera.ScreenToWorldPoint(worldPos);//将屏幕位置转化为UI近裁剪平面对应世界坐标
        worldPos.z = 0;
        transform.position = worldPos;
    }

    private void ShowHit(double harm)
    {
        // Clones the hidden hit template under the HP bar's label and starts its fade and move
        // tweens. The clone is destroyed after 1 second. The text is "-" followed by the harm, so
        // a harm of 1500 shows "-1500".
        GameObject go = NGUITools.AddChild(mProgress.transform.Find("Label").gameObject, mHit.gameObject);
        go.SetActive(true);
        UILabel lbHit = go.GetComponent<FUILabel>();
        lbHit.text = "-" + harm;
        go.GetComponent<TweenAlpha>().enabled = true;
        go.GetComponent<TweenPosition>().enabled = true;
        DelayRun(1f, () =>
        {
            GameObject.DestroyImmediate(go);
        });
    }
    void ChangePercent(double harm)
    {
        // The bar tweens to the reduced HP over 1 second. bossInfo.hp is then lowered so later
        // messages subtract from it; for example, hp 10000 and harm 1500 move the bar to 8500 and
        // set hp to 8500.
        mProgress.TweenTime = 1;
        Log.l((bossInfo.hp - harm) / bossInfo.maxHp);
        mProgress.SetValue(bossInfo.hp - harm);
        Log.l("boss hp:" + bossInfo.hp);
        bossInfo.hp -= harm;
        Log.l("harm:" + harm);
        Log.l("boss hp:" + bossInfo.hp);
    }
}
