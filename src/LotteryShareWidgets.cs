/*
 * Shows a screenshot of the hero-get screen for sharing. Init hides the panel, pauses the
 * CommonHeroShowAnim two parents up and captures the screen. setScreen rescales the capture into
 * the UI texture and shows the panel, and OnDestroy re-enables the animation. SetGetRoleInfo must
 * run before sharing, since the share message reads the star and the role name.
 */
using UnityEngine;

public class LotteryShareWidgets : ShareWidgets
{
    private const float OFFSET_RATIO = 0.15f;
    private FUITexture UI_Tex;
    CommonHeroShowAnim mCommonHeroShowAnim;
    private int _star;
    private RoleConfig roleConfig;

    public override void Init()
    {
        base.Init();
        UI_Tex = find<FUITexture>("Content/Texture");
        GetComponent<UIPanel>().AlphaVisible = false;
        mCommonHeroShowAnim = (ParentView as BaseViewWidgets).ParentView as CommonHeroShowAnim;
        if(mCommonHeroShowAnim != null)
            mCommonHeroShowAnim.enabled = false;

        // A strip of 15% of the height is left out: on a 1000-pixel-high screen the capture starts
        // at y 150 and is 850 high.
        float oy = Screen.height * OFFSET_RATIO; 
        StartCoroutine(Utils.CutScreen(new Rect(0, oy, Screen.width, Screen.height - oy), setScreen));
    }

    public void SetGetRoleInfo(int star, RoleConfig config)
    {
        _star = star;
        roleConfig = config;
    }

    protected override void OnDestroy()
    {
        DispatchEvent(eEventName.ViewDestroy);
        base.OnDestroy();
        if(mCommonHeroShowAnim != null)
            mCommonHeroShowAnim.enabled = true;
    }
	

    private void setScreen(Texture2D tex)
    {
        TextureScale.Bilinear(tex, UI_Tex.width, UI_Tex.height);
        UI_Tex.mainTexture = tex;
        GetComponent<UIPanel>().AlphaVisible = true;
    }

    protected override void onClickShare(GameObject go)
    {
        base.onClickShare(go);
        Save((Texture2D)UI_Tex.mainTexture, 0, Lang.get("share_msg_Title"),
            Lang.get("share_msg_GetNewHero", UserInfoModel.inst.Nickname, UserInfoModel.inst.Uid, UserInfoModel.inst.ServerName,_star.ToString(),roleConfig.name));
    }
}
