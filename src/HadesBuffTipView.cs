/*
 * Popup describing a Hades boss buff. Awake looks up the name, description and property labels,
 * and Start makes both the OK button and the background mask close the popup. LoadBuff fills the
 * labels either from live buff data, including its property-change text, or from a buff config
 * alone.
 */
using UnityEngine;

public class HadesBuffTipView : BaseViewWidgets
{
    public const string PREFAB_PATH = "HadesInvasionView/HadesBuffTipView";
    Transform mContent;
    FUILabel mName;
    FUILabel mDesc;
    FUILabel mProp;
    FUIButton  mOK;
    GameObject mMask;
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mMask = transform.Find("Mask").gameObject;
        mName = this.find<FUILabel>(mContent, "Name/lab");
        mDesc = this.find<FUILabel>(mContent, "Desc");
        mProp = this.find<FUILabel>(mContent, "Prop");
        mOK = this.find<FUIButton>(mContent, "OK");
    }
    protected override void Start()
    {
        base.Start();
        mOK.OnClickCallback = (GameObject arg0) =>
        {
            Close();
        };
        UIEventListener.Get(mMask).onClick = (GameObject go) =>
        {
            Close();
        };
    }

    public void LoadBuff(HadesBossBuffData buff)
    {
        mName.setText(buff.baseData.name);
        mDesc.setText(buff.baseData.desc);
        mProp.setText(buff.PropChangeStr);
    }
    /// <summary>
    /// Config-only overload: with no live data, the property line shows the fixed
    /// HadesInvasion_buff_prop_none text.
    /// </summary>
    public void LoadBuff(HadesInvasionBossBuffConfig buffCfg)
    {
        mName.setText(buffCfg.name);
        mDesc.setText(buffCfg.desc);
        mProp.setText(Lang.get("HadesInvasion_buff_prop_none"));
    }
}
