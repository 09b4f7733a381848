/*
 * Popup that names an owned hero and its current liking stage, shows the stage artwork, and closes
 * on OK.
 */
using UnityEngine;

public class HeroLikingHeadView : BaseViewWidgets
{
    private Transform mTrans;
    private FUIButton mBtnOK;
    private FUILabel mName;
    private FUILabel mDes;
    private FUITexture mHeroIcon;

    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;

        string contentPath = "Content" + "/";

        mBtnOK = Utils.FindObj<FUIButton>(mTrans, contentPath + "BtnOK");
        mName = Utils.FindObj<FUILabel>(mTrans, contentPath + "Name");
        mDes = Utils.FindObj<FUILabel>(mTrans, contentPath + "Des");
        mHeroIcon = Utils.FindObj<FUITexture>(mTrans, contentPath + "HeroItem");
    }

    protected override void Start()
    {
        base.Start();
        mBtnOK.OnClickCallback = OnBtnOKClick;
    }

    public void OnRefresh(string roleSid)
    {
        // roleSid must belong to an owned hero, because data is used with no null check.
        RoleData data = BagModel.inst.GetRoleDataBySid(roleSid);

        mDes.text = Lang.get("Liking_AddRoleLikingToUpperToUnLock", data.baseData.name, HeroLikingModel.Inst.GetLikingGroupNameByRoleSid(roleSid));
        // The stage config's icon is a format string, and the hero Sid fills its first placeholder
        // to give the texture path.
        string path = string.Format(data.LikingData.BaseLikingStageConfig.icon, data.Sid);
        Debug.Log("liking icon: " + path);
        mHeroIcon.load(path);
    }

    private void OnBtnOKClick(GameObject obj)
    {
        Close();
    }
}
