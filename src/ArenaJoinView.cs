/*
 * Shows the arena entry screen: a featured hero picture with a join button that opens defense team
 * editing. Awake shrinks the view to almost zero scale. InitInfo then waits on an AsyncCombiner
 * handle for the hero icon to load, after which the completion call finishes ArenaMoreView and
 * restores full scale, so nothing shows half loaded.
 */
using UnityEngine;
using Lorbebex;

public class ArenaJoinView : BaseViewWidgets
{
    private Transform L_Transform;
    private FUITexture chouzi_R;
    private FUITexture chouzi_L;
    private FUITexture Name;
    private Transform roleRoot;
    private Transform rederView;
    private FUILabel roleName;
    private FUIButton mBtnTex;
    private FUIButton mBtnJoin;
    private FUITexture mRoleIcon;
    private RenderView renderView;
    private FUITexture m_Tex;
    private FUILabel descInfo;
    private FUILabel RoleDesc;
    GameObject mArenaTipTexture;

    private void Awake()
    {
        base.Awake();
        L_Transform = transform;
        chouzi_L = Utils.FindObj<FUITexture>(L_Transform, "Content/viewContent/Name/chouzi_L");
        chouzi_R = Utils.FindObj<FUITexture>(L_Transform, "Content/viewContent/Name/chouzi_R");
        Name = Utils.FindObj<FUITexture>(L_Transform, "Content/viewContent/Name");
        roleName = Utils.FindObj<FUILabel>(L_Transform, "Content/viewContent/desc/Name");
        mBtnJoin = Utils.FindObj<FUIButton>(L_Transform, "Content/viewContent/BtnJoin");
        mBtnTex = Utils.FindObj<FUIButton>(L_Transform, "Content/model");
        roleRoot = Utils.FindObj<Transform>(L_Transform, "Content/model/roleRoot");
        mRoleIcon = Utils.FindObj<FUITexture>(L_Transform, "Content/model/Icon");
        m_Tex = Utils.FindObj<FUITexture>(L_Transform, "Content/model");
        descInfo = Utils.FindObj<FUILabel>(L_Transform, "Content/viewContent/descTips");
        RoleDesc = Utils.FindObj<FUILabel>(L_Transform, "Content/viewContent/desc/attrDesc");
        mArenaTipTexture = L_Transform.Find("Content/viewContent/bg/bg1").gameObject;
        mArenaTipTexture.gameObject.SetActive(false);
        SetManuallyFinish();
        // Near-zero scale keeps the view invisible until the completion call in InitInfo sets it
        // back to Vector3.one.
        transform.localScale = new Vector3(0.000001f, 0.000001f, 0.000001f);
    }

    public void InitInfo()
    {
        // The combiner has one handle, finished after the icon loads and is resized, so the
        // completion call runs only after that load.
        AsyncCombiner comb = new AsyncCombiner();
        comb.AddCompletionCall(() =>
        {
            Facade.getModuleView<ArenaMoreController, ArenaMoreView>().Finish();//加载完成，关闭Loading界面，打开新界面
            transform.localScale = Vector3.one;
        });
        AsyncCombiner.AsyncHandle mHandle = comb.CreateAsyncHandle();

        // From GetCalculateTime onward, a tap only shows the season-over tip.
        mBtnJoin.OnClickCallback = (go) =>
        {
            if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetCalculateTime())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_CurrentOver"));
                return;
            }
            // The team editor is built under this view's parent for the defense team, and then
            // this view closes.
            ArenaMoreEditTeam edit_view = RootView.GetWidgets<ArenaMoreEditTeam>(ParentView.ViewInfo.TransfDic["ArenaChooseRole"], transform.parent, null);
            edit_view.InitItem(ArenaMoreModel.TeamType.DefenseTeam);
            Close();
        };

        // ArenaMoreView's buttons are hidden while this screen is up.
        ArenaMoreView view = Facade.getModuleView<ArenaMoreController, ArenaMoreView>();
        if (view != null)
            view.SetBtnShow(false);

        // The featured hero id comes from the ArenaMoreOtherCconfig entry "1"; if that entry is
        // missing, RoleSid stays "".
        ArenaMoreOtherCconfig other = GameConfig.get<ArenaMoreOtherCconfig>("1");
        string RoleSid = "";
        if (other != null)
        {
            RoleSid = other.ShowHeroId;
        }

       
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(RoleSid);
        mRoleIcon.load(roleConfig.iconShow, new CallBack(() => {
            mRoleIcon.MakePixelPerfect();
            // Scales the icon to a height of 773 and keeps its aspect ratio; for example 500x1000
            // becomes 386x773, since 500/1000*773 = 386.5 and the cast truncates it.
            float width = 1f * mRoleIcon.width / mRoleIcon.height * 773f;
            mRoleIcon.height = 773;
            mRoleIcon.width = (int)width;
            mHandle.Finish();
        }), true);

        // The name and description are filled in here but stay hidden.
        roleName.gameObject.SetActive(false);
        roleName.text = roleConfig.xzName + "." + roleConfig.name;
        descInfo.text= Lang.get("Arena_DescInfo");
        RoleDesc.gameObject.SetActive(false);
        RoleDesc.text = GameConfig.get<RoleConfig>(RoleSid).descEx;
    }
}
