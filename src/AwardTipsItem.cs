/*
 * Builds one floating award tip. Init places the tip and sets its label, and when doubleCount is
 * positive it shows a one- or two-digit multiplier badge. It then fills a CommonItem icon from the
 * reward type and args, tweens the tip upward and fades the label. Because Init reads doubleCount,
 * the caller must set it before calling Init. The tween's completion callback is Dispose, so each
 * tip removes itself when its movement ends.
 */
using static Def;

public class AwardTipsItem : BaseViewWidgets
{

    public FUILabel UI_Label;
    public FUILabel UI_Val;
    public UnityEngine.Transform UI_Item;
    private UISprite doubleObj_one;
    private UnityEngine.GameObject doubleObj_two;
    private UISprite doubleTwo_one;
    private UISprite doubleTwo_two;
    /// <summary>
    /// Multiplier for the double-activity badge. At zero, the badge children are never looked up,
    /// so templates without a doubleActivity node still work.
    /// </summary>
    public int doubleCount = 0;

    protected override void Awake()
    {
        base.Awake();
        
        UI_Label = transform.Find("Label").GetComponent<FUILabel>();
        UI_Val = transform.Find("val").GetComponent<FUILabel>();
        UI_Item = transform.Find("item");
    }

    public void Init(GoodsResType type, object[] args, string label, UnityEngine.Vector3 pos)
    {

        transform.localPosition = pos;

        UI_Label.text = string.IsNullOrEmpty(label) ? GetLabelByType(type) : label;

        if (doubleCount > 0)
        {
            doubleObj_one = transform.Find("doubleActivity/one").GetComponent<UISprite>();
            doubleObj_two = transform.Find("doubleActivity/two").gameObject;
            doubleTwo_one = transform.Find("doubleActivity/two/one").GetComponent<UISprite>();
            doubleTwo_two = transform.Find("doubleActivity/two/two").GetComponent<UISprite>();

            // A value below 10 uses the single sprite, so 7 gives sprite "7". Otherwise the value
            // is split into tens and ones: 12 gives sprites "1" and "2" under the two-sprite node.
            if (doubleCount / 10 == 0)
            {
                doubleObj_one.spriteName = doubleCount.ToString();
                doubleObj_one.gameObject.SetActive(true);
                doubleObj_two.SetActive(false);
            }
            else
            {
                doubleTwo_one.spriteName = (doubleCount / 10).ToString();
                doubleTwo_two.spriteName = (doubleCount % 10).ToString();
                doubleObj_one.gameObject.SetActive(false);
                doubleObj_two.SetActive(true);
            }
        }

        // The icon widget is cloned from the view's shared "Item" template into this tip's item
        // slot.
        var item = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["Item"], UI_Item);

        // For items and roles, args[0] is a config id and args[1] a count shown as "x N". Every
        // other type reads args[0] as the amount and shows it without the "x " prefix.
        if (Def.GoodsResType.item == type)
        {
            var id = args[0].ToString();
            var count = Utils.StrToInt(args[1].ToString());
            var config = GameConfig.get<ItemConfig>(id);
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(config) { C_Size = 0.6f });
            UI_Val.text = "x " + count.ToString();
            
        }
        else if (Def.GoodsResType.role == type)
        {

            var id = args[0].ToString();
            var count = Utils.StrToInt(args[1].ToString());
            var config = GameConfig.get<RoleConfig>(id);
            item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(config) { C_Size = 0.6f });
            UI_Val.text = "x " + count.ToString();
        }
        else
        {
            var count = Utils.StrToInt(args[0].ToString());
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, 0) { C_Size = 0.6f });
            UI_Val.text = count.ToString();
        }
        // The target is 70 units above the start position. The move takes 1.5 seconds with an
        // overshoot ease, and Dispose is passed as the completion callback under the
        // "f_oncomplete" key.
        pos.y += 70;
        iTween.MoveTo(gameObject, iTween.Hash("time", 1.5f, "position", pos, "easeType", iTween.EaseType.easeOutBack, "f_oncomplete", new CallBack(this.Dispose)));
        // Fades the label toward alpha 0.5 over 2 seconds while the tip rises.
        TweenAlpha.Begin(UI_Label.gameObject, 2, 0.5f);
    }

    /// <summary>
    /// Supplies the default label when the caller passes none. Types with no case here, role among
    /// them, return an empty string.
    /// </summary>
    string GetLabelByType(Def.GoodsResType type)
    {
        string text = string.Empty;
        switch (type)
        {
            case Def.GoodsResType.item:
                text = Lang.get("ScriptLang_156");
                break;
            case Def.GoodsResType.money:
                text = Lang.get("AwardTipsView_tips1");
                break;
            case Def.GoodsResType.rmb:
                text = Lang.get("ScriptLang_157");
                break;
            case Def.GoodsResType.exp:
                text = Lang.get("ScriptLang_158");
                break;
            case Def.GoodsResType.pvePoint:
                text = Lang.get("ScriptLang_159");
                break;
             case Def.GoodsResType.coinArena:
                text = Lang.get("ScriptLang_160");
                break;
            case Def.GoodsResType.coinAthena:
                text = Lang.get("ScriptLang_161");
                break;
        }
        return text;
    }
}
