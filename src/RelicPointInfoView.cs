/*
 * Detail panel for one relic point. InitData stores the point (null keeps the current one) and
 * switches between owner mode and visitor mode. Owner mode shows the explore button and the
 * left/right switch between the two team points; visitor mode shows the loot button and loot
 * count. It then fills in the capture user's info, win rates, work awards and defending roles. The
 * panel refreshes itself with InitData(null) on RelicExploreUpdate and whenever an explore view it
 * opened is destroyed. The main button either runs the explore sequence or opens guard info.
 */
using UnityEngine;

public class RelicPointInfoView : BaseViewWidgets
{
    public FUIButton UI_Close;
    public FUIButton UI_Right;
    public FUIButton UI_Left;
    public FUILabel UI_Title;
    public FUITexture UI_PointTex;
    public Transform UI_WorkAward;
    public FUILabel UI_ExploreCount;
    public FUILabel UI_UserInfoName;
    public FUITexture UI_UserIcon;
    public FUILabel UI_UserLv;
    public FUILabel UI_UserServer;
    public FUILabel UI_UserFightValue;
    public FUILabel UI_AttackWinRate;
    public FUILabel UI_GuardWinRate;
    public FUIButton UI_Btn;
    public Transform UI_RolesRoot;
    public FUILabel UI_RolesLabel;
    public FUIButton UI_LootAddBtn;
    public FUILabel UI_LootCount;
    public InspectorPlayUIEffect UI_FindingEffect;

    /// <summary>
    /// The point being shown. InitData(null) relies on it already being set.
    /// </summary>
    public RelicPointData Data;

    protected override void Awake ()
    {
        base.Awake ();
        UI_Close = find<FUIButton> ("Content/Close");
        UI_Title = find<FUILabel> ("Content/Title");
        UI_PointTex = find<FUITexture> ("Content/Point/Texture");
        UI_PointTex.Set_LoadedAutoPixel = true;
        UI_WorkAward = find<Transform> ("Content/Point/WorkAwards");
        UI_ExploreCount = find<FUILabel> ("Content/Point/ExploreCount");
        UI_UserIcon = find<FUITexture> ("Content/UserInfo/Icon/icon");
        UI_UserInfoName = find<FUILabel> ("Content/UserInfo/Name");
        UI_UserServer = find<FUILabel> ("Content/UserInfo/Server");
        UI_UserLv = find<FUILabel> ("Content/UserInfo/Icon/lv");
        UI_UserFightValue = find<FUILabel> ("Content/UserInfo/FightValue");
        UI_AttackWinRate = find<FUILabel> ("Content/UserInfo/Attack");
        UI_GuardWinRate = find<FUILabel> ("Content/UserInfo/Guard");
        UI_Btn = find<FUIButton> ("Content/UserInfo/Btn");
        UI_RolesRoot = find<Transform> ("Content/Roles/Root");
        UI_RolesLabel = find<FUILabel> ("Content/Roles/Label");
        UI_LootAddBtn = find<FUIButton> ("LootAdd");
        UI_LootCount = find<FUILabel> ("LootAdd/LootCount");
        UI_Right = find<FUIButton> ("Content/R");
        UI_Left = find<FUIButton> ("Content/L");
        UI_FindingEffect = find<InspectorPlayUIEffect> ("Content/Finding");

        // Registered in Awake, so the refresh listener is in place before any show.
        AddEventListenerTarget (GlobalEvent.inst, eEventName.RelicExploreUpdate, OnResetData);
    }

    private void OnResetData (object[] args)
    {
        InitData (null);
    }

    protected override void OnShow ()
    {
        base.OnShow ();
        UI_Close.OnClickCallbackSimple = Close;

        UI_Btn.OnClickCallback = OnClickBtn;

        UI_Right.OnClickCallback = OnClickLeftRight;
        UI_Left.OnClickCallback = OnClickLeftRight;
    }

    protected override void OnDestroy ()
    {
        DispatchEvent (eEventName.ViewDestroy);
        base.OnDestroy ();
    }

    public void InitData (RelicPointData data)
    {
        if (data != null)
            Data = data;

        if (Data.CaptureUserId == UserInfoModel.inst.Uid) {
            UI_LootAddBtn.gameObject.SetActive (false);
            UI_Btn.UI_Label.text = Lang.get ("Relic_Explore");
        } else {
            ViewInfo.UI_AnimContent.transform.localPosition = new Vector3 (0, 20, 0);
            UI_LootAddBtn.gameObject.SetActive (true);
            // The button is enabled only while CurLootCount is above zero, and the label shows
            // RemainingLootCount.
            UI_LootAddBtn.isEnabled = RelicModel.Inst.CurLootCount > 0;
            // The click goes to the handler of the RelicRoomView currently shown under the root
            // view.
            UI_LootAddBtn.OnClickCallback = ((RelicRoomView)RootView.GetShowedWidgets (typeof(RelicRoomView).Name, false)).OnClickLootAdd;
            UI_LootCount.text = Lang.get ("Relic_LootCount", RelicModel.Inst.RemainingLootCount);
            UI_Btn.UI_Label.text = Lang.get ("Relic_Loot");
            UI_Right.gameObject.SetActive (false);
            UI_Left.gameObject.SetActive (false);
        }



        UI_Title.text = Data.Name;
        UI_UserInfoName.text = Data.CaptureUserName;
        UI_UserServer.text = Data.CaptureUserServer;
        UI_UserFightValue.text = Data.FightValue.ToString ();
        UI_UserLv.text = Data.CaptureUserLv.ToString ();
        UI_AttackWinRate.text = Lang.get ("Relic_AttackWinReta", Data.AttackWinRate, Data.AttackWinCount);
        UI_GuardWinRate.text = Lang.get ("Relic_GuardWinReta", Data.GuardWinRate, Data.GuardWinCount);
        UI_UserIcon.load (GameUtils.GetUserIcon (Data.CaptureUserStyle));
        UI_PointTex.load (Data.DB.tex);
        UI_ExploreCount.text = Lang.get ("Relic_ExploreCount", RelicModel.Inst.RemainingExploreCount);
        // InitData runs repeatedly (on switching, events and explore close), so both child lists
        // are cleared before they are rebuilt to avoid stacking items.
        GameUtils.TransfClearChilds (UI_WorkAward);
        GetWidgets<RelicWorkAwardView> (RootView.ViewInfo.DicGet ("WorkAward"), UI_WorkAward).InitData (Data);

        GameUtils.TransfClearChilds (UI_RolesRoot);
        for (int i = 0; i < Data.Roles.Count; i++) {
            var role = Data.Roles [i];
            CommonHeroTeamItem item = GetWidgets<CommonHeroTeamItem> (ViewInfo.DicGet ("Hero"), UI_RolesRoot);
            item.transform.localScale = new Vector3 (0.85f, 0.85f, 1);
            item.HideBg (true);
            item.InitData (role, -1);
        }
        UI_RolesRoot.GetComponent<UIGrid>().repositionNow = true;
    }

    private void OnClickBtn (GameObject go)
    {
        // The callback fills rid, and the explore view opens once both the effect's delay has
        // passed and the server reply has come back.
        string rid = null;
        // Whichever finishes last opens the view. If the reply comes first, replied is true and
        // the delayed block opens the view directly. If the delay ends first, openExplore is
        // stored and the reply callback calls it.
        bool replied = false;
        System.Action openExplore = null;
        LockUI (true, "", 2);
        if (Data.CaptureUserId == UserInfoModel.inst.Uid) {
            // A clone of the hidden effect template is played, so each click gets its own
            // instance.
            var view = Instantiate (UI_FindingEffect);
            view.transform.SetParent (UI_FindingEffect.transform.parent, false);
            view.gameObject.SetActive (true);

            LockUI (true, "relic,explore lock", view.DestoryTime);
            // The same slot rule as the explore view uses: 0 if team slot 0 holds this point,
            // otherwise 1.
            int index = RelicModel.Inst.TeamData [0].Id == Data.Id ? 0 : 1;
            RelicNet.Inst.GetExploreInfo (index, (count, id) => {
                rid = id;
                replied = true;
                RelicModel.Inst.CurExploreCount += count;  
                if (openExplore != null)
                    openExplore ();
            }, () => {
                // The second callback refreshes the center server info and lets RelicView choose
                // its child view again.
                RelicNet.Inst.GetCenterServerInfo (() => {
                    ((RelicView)RootView).AutoChildView ();
                });
            });

            DelayRun (view.DestoryTime, () => {
                LockUI (false, "relic,explore unlock");
                openExplore = () => GetWidgets<RelicExploreView> ("Relic/Explore", (view2) => {
                    LockUI (false);
                    view2.PointData = Data;
                    view2.InitData (rid);
                    // RelicExploreView dispatches ViewDestroy from OnDestroy, which triggers a
                    // refresh of this panel.
                    AddEventListenerTarget (view2, eEventName.ViewDestroy, (e) => {
                        InitData (null);
                    }, true, false);
                }, transform);
                if (replied)
                    openExplore ();
            });
            
        } else {
            // On a point the player doesn't hold, the guard info view opens for it instead.
            GetWidgets<RelicGuardInfoView> ("Relic/GuardInfo", (view2) => {
                LockUI (false);
                view2.PointData = Data;
            }, transform);
        }
    }

    private void OnClickLeftRight (GameObject go)
    {
        // Switching needs both team slots to have config. It flips to the other slot: showing slot
        // 0 moves to slot 1, and anything else moves to slot 0.
        if (RelicModel.Inst.TeamData [0].DB == null || RelicModel.Inst.TeamData [1].DB == null)
            return;
        int index = Data.Id == RelicModel.Inst.TeamData [0].Id ? 1 : 0;
        InitData (RelicModel.Inst.TeamData [index]);
    }
}
