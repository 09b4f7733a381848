/*
 * Shows a Summit skill's current level and effect, plus the next level's effect and upgrade cost,
 * from its SummitSkillCfg and the level in SkillLvDic. The upgrade button sends SkillUp, records
 * the new level and redraws by calling SetData again. Closing the view raises a ViewClose event.
 */
using UnityEngine;


public class SummitSkillUpView : BaseViewWidgets
{

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnShow()
    {
        base.OnShow();

        find<FUIButton>("Close").OnClickCallbackSimple = Close;
    }

    protected override void OnDestroy()
    {
        // Raised before base teardown so listeners learn the view has closed.
        DispatchEvent(eEventName.ViewClose);
        base.OnDestroy();
    }

    public void SetData(string id)
    {
        int lv;
        var db = Config.get<SummitSkillCfg>(id);
        // A skill missing from SkillLvDic is treated as level 1.
        if (!SummitPVPNetModel.Inst.SkillLvDic.TryGetValue(db.id, out lv))
            lv = 1;

        find<FUITexture>("SkillIcon").load(db.Icon);
        find<FUILabel>("Name").text = db.Name + "  Lv" + lv;
        // The effect scales linearly with level and is rounded to 5 decimals. For example, a
        // PropValue of 0.02 at level 3 gives 0.06.
        find<FUILabel>("Prop").text = string.Format(db.PropLabel,FMath.Round(db.PropValue*lv,5));

        if (lv < db.MaxLv)
        {
            find<FUILabel>("NextLv").text = Lang.get("Summit_NextLv", lv + 1);
            find<FUILabel>("NextLvProp").text = string.Format(db.PropLabel, FMath.Round(db.PropValue * (lv + 1),5));
            // Cost row lv-1 is used while the table has at least lv rows, otherwise the last row.
            // Index 0 of a row is the resource type and index 2 is the amount.
            var consume = db.LvUpConsume.Length >= lv  ? db.LvUpConsume[lv - 1] : db.LvUpConsume[db.LvUpConsume.Length - 1];
            find<UISprite>("NextLvConsumeType/Sprite").spriteName = GameUtils.GetIconNameByGoodsResType((Def.GoodsResType)consume[0]);
            find<UISprite>("NextLvConsumeType/Sprite").MakePixelPerfect();
            find<FUILabel>("NextLvConsumeValue").text = consume[2].ToString();

            find<FUIButton>("Btn").OnClickCallback = go =>
            {
                // After a successful SkillUp the captured lv is incremented and stored, and
                // SetData redraws the view and rebinds this button for the next level.
                SummitPVPNet.Inst.SkillUp(db.id, ()=> { SummitPVPNetModel.Inst.SkillLvDic[db.id] = ++lv;SetData(id);});
            };
        }
        else
        {
            // At MaxLv the next-level text repeats the current effect, the cost is hidden and the
            // button is disabled.
            find<FUILabel>("NextLv").text = Lang.get("skillUpgradeMax");
            find<FUILabel>("NextLvProp").text = find<FUILabel>("Prop").text;
            find<FUILabel>("NextLvConsumeValue").text = "";
            find("NextLvConsumeType").SetActive(false);
            find<FUIButton>("Btn").isEnabled = false;
        }
    }

}
