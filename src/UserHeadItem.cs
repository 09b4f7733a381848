/// <summary>
/// One selectable head icon in the icon picker list. SetData stores the icon config and checks
/// whether the player may use it. It greys the texture when the icon has a stage requirement and
/// the player may not use it. Clicking a locked icon shows a tip that explains why it is locked.
/// Clicking a usable one dispatches UserInfoChangeIcon with its id, which the user info controller
/// turns into a change request.
/// </summary>
public class UserHeadItem : BaseViewWidgets
{
    public FUITexture mTex;

    bool mCanUse;
    IconConfig	mData;

    public override void Init()
    {
        base.Init();
        mTex = ViewInfo.DicGet("Icon").GetComponent<FUITexture>();
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(gameObject).onClick = onClickSaintHead;
    }
    
    public void SetData(IconConfig icon)
    {
        mData = icon;

        mCanUse = RoleSkinModel.inst.CheckCanUseHead(mData);

        mTex.load(mData.icon, null,true );
        // Icons with stage 0 are never greyed, whatever CheckCanUseHead returns.
        mTex.SetGray(mData.stage > 0 && !mCanUse);
    }

    void onClickSaintHead(UnityEngine.GameObject go)
    {
        // The lock reason is checked in this order: the role is not owned, then its skin is not
        // active, and otherwise the stage is too low.
        if (mData.stage > 0 && !mCanUse)
        {
            
            if(!BagModel.inst.RoleDataSidDic.ContainsKey(mData.roleId))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_UserHeadOwner"));
            }else if(!string.IsNullOrEmpty(mData.skinSid)&&(!RoleSkinModel.inst.CheckSkinActiveBy(mData.skinSid)))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("roleSkin_activeNotActive"));
            }else{
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_UserHeadStage"));
            }
            
        }else
			GlobalEvent.dispatch(eEventName.UserInfoChangeIcon, mData.id.ToString());
    }
}
