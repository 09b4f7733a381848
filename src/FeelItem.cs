/*
 * Draws one region icon with its level, star markers, stage badge and selection frame, and holds
 * the stage helpers that other widgets share. Awake caches the child nodes once. Either Load
 * overload can then run again and again on the same widget, and each one first hides stale star
 * and stage children. Both overloads set the GameObject's name to the region id, which
 * FeelRegionView uses to find items in its grid. Stages fall into five bands (0–3, 4–7, 8–12,
 * 13–18 and 19 up), and each static helper sorts a stage by those same bands.
 */
using UnityEngine;

public class FeelItem : BaseViewWidgets
{
    FUITexture mTexture;
    FUIButton mIconClick;
    FUILabel mLv;

    UISprite mStage;
    Transform mStar;
    GameObject mSelect;

    protected override void Awake()
    {
        base.Awake();
        mStar = transform.Find("Star");
        mSelect = transform.Find("select").gameObject;

        // The texture and the button both come from the same "icon" node, so the clickable object
        // and the image are one object.
        mTexture = this.find<FUITexture>(transform, "icon");
        mIconClick = this.find<FUIButton>(transform, "icon");
        
        mStage = find<UISprite>(transform, "FeelStage");
        
        mLv = find<FUILabel>(transform, "lv");
        mLv.setText("");
        
        mSelect.SetActive(false);
    }

    public void Load(FeelItemInfo info){
        GameUtils.HideChild(mStar);
        GameUtils.HideChild(mStage.transform);

        // The id becomes the object name so that Transform.Find can locate this item by id later.
        name = info.cfg.id;
        // An empty lv leaves the label as it was, which is blank after Awake.
        if (!string.IsNullOrEmpty(info.lv))
            mLv.setText("Lv." + info.lv);
        mTexture.load("FeelRegionIcon/" + info.cfg.index);
        if (info.size > 0)
            transform.localScale = new Vector3(info.size, info.size);
        if (info.star > 0)
        {
            var t = mStar.Find(info.star.ToString());
            if (t)
            {
                // The star node is activated either way; openStarAnim only decides whether its
                // Animator runs.
                var a = t.GetComponent<Animator>();
                t.gameObject.SetActive(true);
                a.enabled = info.openStarAnim;
            }
        }
        if (!info.hideStage)
        {
            mStage.gameObject.SetActive(true);

            mStage.spriteName = GetFeelStageSp(info.stage);
            // Example: stage 10 gives sprite "stage_2" and an add value of 10 − 8 = 2. The child
            // named "2" is then shown, and each of its sprites becomes "stage_2_point". An add
            // value of 0 shows no points.
            var v = GetFeelStageAddVal(info.stage);
            if (v > 0)
            {
                var t = mStage.transform.Find(v.ToString());
                if (t)
                {
                    t.gameObject.SetActive(true);
                    for (int i = 0; i < t.childCount; i++)
                    {
                        UISprite tt = t.GetChild(i).GetComponent<UISprite>();
                        tt.spriteName = mStage.spriteName + "_point";
                        tt.MakePixelPerfect();
                    }
                }
            }
        }
        else
        {
            mStage.gameObject.SetActive(false);
        }
    }

    public void Load(RoleData role, FeelRegionData info, bool select, float size = 0, CallBack<FeelRegionData, FeelItem> mItemOnClick = null)
    {
        GameUtils.HideChild(mStage.transform);
        GameUtils.HideChild(mStar);

        name = info.baseData.id;
        mSelect.SetActive(select);
        mTexture.load("FeelRegionIcon/" + info.baseData.index);
        if (size > 0)
            transform.localScale = new Vector3(size, size);
        // This overload shows the badge only for a positive stage; the FeelItemInfo overload
        // decides by its hideStage flag instead.
        if (info.stage > 0)
        {
            mStage.gameObject.SetActive(true);

            mStage.spriteName = GetFeelStageSp(info.stage);
            var v = GetFeelStageAddVal(info.stage);
            if (v > 0)
            {
                var t = mStage.transform.Find(v.ToString());
                if (t)
                {
                    t.gameObject.SetActive(true);
                    for (int i = 0; i < t.childCount; i++)
                    {
                        UISprite tt = t.GetChild(i).GetComponent<UISprite>();
                        tt.spriteName = mStage.spriteName + "_point";
                    }
                }
            }
        }
        else
        {
            mStage.gameObject.SetActive(false);
        }

        // An enabled region restores the button and shows the star child for outburstLv. When no
        // click handler is passed, the button keeps whatever callback it already had.
        if (info.Enable)
        {
            mIconClick.SetBttonDisableState(UIButtonColor.State.Normal, false);
            if (info.outburstLv > 0)
            {
                var t = mStar.Find(info.outburstLv.ToString());
                if (t)
                    t.gameObject.SetActive(true);
            }

            if (mItemOnClick != null)
            {
                mIconClick.OnClickCallback = go => mItemOnClick(info, this);
            }
        }
        else
        {
            mIconClick.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            mTexture.color = DefColor.DISABLE_BTN;
            // Looks for the first condition nebula not yet lit for this role. If all are lit, the
            // name stays empty in the tip.
            string xNebulaName = string.Empty;
            for (var i = 0; i < info.baseData.conditions.Length; i++)
            {
                NebulaData nebula = MicrocosmModel.inst.GetNebulaDataById(info.baseData.conditions[i], role.Sid);
                if (!nebula.Illume)
                {
                    xNebulaName = nebula.Name;
                    break;
                }
            }

            // The role and nebula names are captured here, so a later click shows the values from
            // this load.
            string xRoleName = role.baseData.xzName;
            mIconClick.OnClickCallback = (go) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MicroUniverse1", xRoleName, xNebulaName));
            };
        }
    }

    public void HideSelect()
    {
        mSelect.SetActive(false);
    }

    public void ShowSelect(){
        mSelect.SetActive(true);
    }

    /// <summary>
    /// Maps a stage to a name from "stage_0" to "stage_4" by band. A negative stage matches no band
    /// and returns just "stage_".
    /// </summary>
    public static string GetFeelStageSp(int stage)
    {
        var spName = "stage_";
        if (stage >= 0 && stage <= 3)
            spName += "0";
        else if (stage >= 4 && stage <= 7)
            spName += "1";
        else if (stage >= 8 && stage <= 12)
            spName += "2";
        else if (stage >= 13 && stage <= 18)
            spName += "3";
        else if (stage >= 19)
            spName += "4";
        return spName;
    }

    /// <summary>
    /// Returns the offset within the stage's band: 6 gives 6 − 4 = 2, and 19 gives 0. Stages 0 and
    /// below give 0, and above 19 the value keeps growing.
    /// </summary>
    public static int GetFeelStageAddVal(int stage)
    {
        var add = 0;
        if (stage >= 1 && stage <= 3)
            add = stage - 1;
        else if (stage >= 4 && stage <= 7)
            add = stage - 4;
        else if (stage >= 8 && stage <= 12)
            add = stage - 8;
        else if (stage >= 13 && stage <= 18)
            add = stage - 13;
        else if (stage >= 19)
            add = stage - 19;
        return add;
    }

    /// <summary>
    /// Builds the stage's display text: the band's localized colour name, plus "+offset" when the
    /// offset is positive, wrapped in NGUI [RRGGBB]...[-] colour markup. tint only matters for
    /// stages up to 3. For example, stage 9 yields the "Color_blue" text plus "+1" in the third
    /// band's colour.
    /// </summary>
    public static string GetFeelStageAddValue2Color(int stage, bool tint = true)
    {
        string result = string.Empty;
        if (stage <= 0)
        {
            if (tint)
            {
                result = Lang.get("ScriptLang_410");
            }
            else
            {
                result = Lang.get("ScriptLang_411");
            }
            
        }
        else if (stage >= 1 && stage <= 3)
        {
            result = (stage - 1) > 0 ? getStageStrName(stage) + "+" + (stage - 1) : getStageStrName(stage);
            if (tint)
            {
                result = "[633B18]" + result + "[-]";
            }
            else
            {
                result = "[FFFFFF]" + result + "[-]";
            }
        }
        else if (stage >= 4 && stage <= 7)
        {
            // Each colour is built from 0–255 components divided by 255, then turned into the hex
            // string that the markup tag needs.
            string color = GameUtils.ColorToString(new Color(64f / 255f, 218f / 255f, 71f / 255f, 1f));
            result = (stage - 4) > 0 ? "[" + color + "]" + getStageStrName(stage) + "+" + (stage - 4) + "[-]" : "[" + color + "]" + getStageStrName(stage) + "[-]";
        }
        else if (stage >= 8 && stage <= 12)
        {
            string color = GameUtils.ColorToString(new Color(95f / 255f, 186f / 255f, 232f / 255f, 1f));
            result = (stage - 8) > 0 ? "[" + color + "]" + getStageStrName(stage) + "+" + (stage - 8) + "[-]" : "[" + color + "]" + getStageStrName(stage) + "[-]";
        }
        else if (stage >= 13 && stage <= 18)
        {
            string color = GameUtils.ColorToString(new Color(182f / 255f, 78f / 255f, 223f / 255f, 1f));
            result = (stage - 13) > 0 ? "[" + color + "]" + getStageStrName(stage) + "+" + (stage - 13) + "[-]" : "[" + color + "]" + getStageStrName(stage) + "[-]";
        }
        else if (stage >= 19)
        {
            string color = GameUtils.ColorToString(new Color(255/255f,170/255f,43/255f, 1f));
            result = (stage - 19) > 0 ? "[" + color + "]" + getStageStrName(stage) + "+" + (stage - 19) + "[-]" : "[" + color + "]" + getStageStrName(stage) + "[-]";
        }
        return result;
    }

    /// <summary>
    /// Returns the localized band name. Stage 0 and below get an empty string, but
    /// GetFeelStageAddValue2Color never asks for those because it handles them first.
    /// </summary>
    public static string getStageStrName(int stage){
        string sName = "";
        if (stage >= 1 && stage <= 3)
        {
            sName = Lang.get("Color_white");
        }
        else if (stage >= 4 && stage <= 7)
        {
            sName = Lang.get("Color_green");//"绿";
        }
        else if (stage >= 8 && stage <= 12)
        {
            sName = Lang.get("Color_blue");//"蓝";
        }
        else if (stage >= 13 && stage <= 18)
        {
            sName = Lang.get("Color_purple");//"紫";
        }
        else if (stage >= 19)
        {
            sName = Lang.get("Color_orange");//"橙";
        }
        return sName;
    }
}
