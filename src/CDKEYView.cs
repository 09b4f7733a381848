/*
 * Gift-code page: the player enters a code, the trimmed code is sent through CDKEYNet, and on
 * success the returned awards are shown in a CommonGetAwardView created under this view. Load sets
 * the activity's hero icon and makes it pixel-perfect again one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CDKEYView : BaseViewWidgets
{
#region 成员变量

    private UIInput     code;
    private FUIButton   get;
    private FUITexture  bg;
    private FUITexture  Title;
    private FUITexture  heroIcon;

#endregion
    

#region 框架函数

    protected override void Awake()
    {
        base.Awake();
        
        code     = Utils.FindObj<UIInput>(transform, "Input");
        get      = Utils.FindObj<FUIButton>(transform, "get");
        bg       = Utils.FindObj<FUITexture>(transform, "bg");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/icon");
        Title    = Utils.FindObj<FUITexture>(transform, "Title");

        bg.load("BgTexture/tex_0");
        Title.load("Activity/title/cdkey", () =>
        {
            if (Title == null) return;
            Title.MakePixelPerfect();
        });
    }

    protected override void Start()
    {
        base.Start();
        get.OnClickCallback = (go) =>
        {
            // An empty field, or one holding only spaces, is rejected before sending.
            if (string.IsNullOrEmpty(code.value) || code.value.Trim().Length == 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_giftCodeIn"));
                return;
            }
                
            // 请求CDKEY
            GameNetBase.getNet<CDKEYNet>().getGiftCode(code.value.Trim(),
                (Msg) =>
                {
                    // The reply can arrive after the view is destroyed, in which case nothing is
                    // shown.
                    if (null == this) return;
                    if (Msg.Cmd.Equals("r_ok"))
                    {
                        if (Msg.getValue("msg") is ErlArray)
                        {
                            // Each element of the reply array is itself an ErlArray and becomes
                            // one AwardData. An r_ok reply that is not an array shows nothing.
                            ErlArray list               = (ErlArray) Msg.getValue("msg");
                            List<AwardData> awards      = new List<AwardData>();
                            for (int i = 0; i < list.Value.Length; i++)
                            {
                                ErlArray award          = (ErlArray) list.Value[i];
                                awards.Add(new AwardData(award));
                            }

                            // The award popup template comes from the parent view's transform
                            // dictionary.
                            CommonGetAwardView view     = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                            view.ShowAwards(awards);
                        }
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
                    }
                });
        };
    }

#endregion

    public void Load(ActivityData act)
    {
        heroIcon.load(act.GetRoleIcon(), () =>
        {
            if (this == null) return;
            act.MakeHroIconPerfect(heroIcon);
        }); 

        StartCoroutine(Next());
    }

    private IEnumerator Next()
    {
        // Waits one frame, then calls MakePixelPerfect on heroIcon.
        yield return null;
        if (this)
            heroIcon.MakePixelPerfect();
    }
}
