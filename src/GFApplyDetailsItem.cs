/*
 * Fills one row widget from a GfResultData: the name, a localized level prefix followed by the
 * level, the join count, and a sprite picked by honor level.
 */
using UnityEngine;

public class GFApplyDetailsItem : MonoBehaviour
{
    #region Widget
    FUILabel nameLab;
    FUILabel lvLab;
    FUILabel joinLab;
    UISprite honorSpr;
    #endregion

    bool mInit = false;

    public void InitWidgets()
    {
        // Child lookups run only once, and later calls reuse the cached widgets.
        if (mInit)
            return;
        // Widgets are found by child position 0 to 3, so reordering the prefab's children breaks
        // these lookups.
        nameLab = base.transform.GetChild(0).GetComponent<FUILabel>();
        lvLab = base.transform.GetChild(1).GetComponent<FUILabel>();
        joinLab = base.transform.GetChild(2).GetComponent<FUILabel>();
        honorSpr = base.transform.GetChild(3).GetComponent<UISprite>();
        mInit = true;
    }

    public void UpdateMessage(GfResultData data)
    {
        // Initializes on demand, so callers need no separate InitWidgets call.
        InitWidgets();
        nameLab.text = data.guildName;
        lvLab.text = string.Format("{0}{1}", Lang.get("lv"), data.guildLv);
        joinLab.text = data.joinNum.ToString();
        // For example, honorLv 2 selects the sprite named level_2.
        honorSpr.spriteName = string.Format("level_{0}", data.honorLv);
    }
}
