/*
 * Share panel with a Facebook button. Awake resolves the background, mask and button, Start hides
 * the mask after a delay, and InitShare decides what the button does.
 */
using UnityEngine;
using BattleSystem;
public class ShareWigets : BaseViewWidgets
{
    private FUIButton _facebook;
    private FUITexture _bg;
    private GameObject _mask;
    protected override void Awake()
    {
        base.Awake();
        _bg = base.transform.Find("Content/bg").GetComponent<FUITexture>();
        _bg.load("HeroImg/yellow_border");
        _mask = base.transform.Find("Content/mask").gameObject;
        _facebook = base.transform.Find("Content/Share/facebook").GetComponent<FUIButton>();
    }
    UIWidget _shareBg = null;
    protected override void Start()
    {
        base.Start();
        // The mask stays visible for the first 2.5 seconds after Start.
        DelayRun(2.5f, () =>
        {
            _mask.SetActive(false);
        });
    }
    /// <summary>
    /// RoleFirstGet opens LotteryShareWidgets under the parent, hiding this panel until that view
    /// raises ViewDestroy. Any other style dispatches ShareShow with the style, id and star.
    /// </summary>
    public void InitShare(string id, int star, eShareStyle shareStyle)
    {
        if (shareStyle == eShareStyle.RoleFirstGet)
        {
            _facebook.OnClickCallback = (GameObject arg0) =>
            {
                GetWidgets<LotteryShareWidgets>("FaceBookShare/LotteryShareWidgets", (LotteryShareWidgets w) =>
                {
                    gameObject.SetActive(false);
                    w.SetGetRoleInfo(star, GameConfig.get<RoleConfig>(id));
                    w.AddEvent(eEventName.ViewDestroy, (args) =>
                    {
                        gameObject.SetActive(true);
                    });
                }, transform.parent);
            };
        }
        else
        {
            _facebook.OnClickCallback = (GameObject arg0) =>
            {
                GlobalEvent.dispatch(eEventName.ShareShow, shareStyle, id, star);
            };
        }
    }
}
