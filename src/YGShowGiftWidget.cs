/*
 * Plays the opening of a received gift and then hands its count, blessing and awards to the parent
 * YearGiftView. System gifts show a shake effect and wait for a tap on the gift button. Army and
 * buddy gifts hide the hint and open at once. GetAwards locks the UI and plays the open effect and
 * sound, then passes the data on 1.5 seconds later and closes.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 系统红包和士气 救命恩人红包
/// </summary>
public class YGShowGiftWidget : BaseViewWidgets
{
    public FUIButton bGift;
    public Transform bOpenEffect;
    public Transform bShakeEffect;

    public GiftType ShowType;
    public FUITexture tGift;
    public FUILabel lHint;

    public int num;
    public string bless;
    public List<AwardData> awards;
    protected override void Awake()
    {
        base.Awake();

        bGift = find<FUIButton>(transform, "GiftBtn");
        bOpenEffect = transform.Find("GiftOpen");
        bShakeEffect = transform.Find("KaiQiang");
        tGift = find<FUITexture>(transform, "Gift");
        lHint = find<FUILabel>(transform, "Hint");
    }
    protected override void Start()
    {
        base.Start();
    }
    //该Widget的数据 类型 奖励给谁的 奖励惯量 奖励的东西  
    public void InitData(GiftType type, int num,string bless, List<AwardData> awards)
    {
        ShowType = type;
        this.num = num;
        this.bless = bless;
        this.awards = awards;
        // The last argument of ShowCommonAwardWidget is true for every type except SystemGift.
        switch (ShowType)
        {
            case GiftType.SystemGift:
                bShakeEffect.gameObject.SetActive(true);
                bGift.OnClickCallback = GetAwards;
                break;
            case GiftType.ArmyGift:
                lHint.gameObject.SetActive(false);
                GetAwards(null);
                break;
            case GiftType.BuddyGift:
                lHint.gameObject.SetActive(false);
                GetAwards(null);
                break;
        }
    }
    //根据不同类型 展开红包动画
    public void GetAwards(GameObject args)
    {
        LockUI(gameObject, true,"YGShowGiftWidget click",2);
        bOpenEffect.gameObject.SetActive(true);
        bShakeEffect.gameObject.SetActive(false);
        Log.l("打开红包音效");
        Audio.PlaySound("EffectUI/common_get_box",Def.AudioSoundType.UI.GetHashCode());
        // The UI stays locked until this delayed step runs, after which the widget forwards its
        // stored data and closes.
        DelayRun(1.5f, () =>
        {
            LockUI(gameObject, false);
            (ParentView as YearGiftView).ShowCommonAwardWidget(num,bless,awards,ShowType != GiftType.SystemGift);
            Close();
        });

    }
}
