/*
 * Fills the name, tips and description labels of a tips panel. The labels are looked up once, on
 * the first SetText call. The config overload passes the config's name, tips and desc through.
 */
using UnityEngine;

public class MissYarnTipsWidget : MonoBehaviour
{
    private FUILabel mName;
    private FUILabel mTips;
    private FUILabel mDesc;

    private bool mInit = false;

    private void Get()
    {
        // Guard for the lazy lookup: children are found only once. mTips binds to "desc2" and
        // mDesc to "desc1".
        if (mInit) return;
        mName = transform.Find("title").GetComponent<FUILabel>();
        mTips = transform.Find("desc2").GetComponent<FUILabel>();
        mDesc = transform.Find("desc1").GetComponent<FUILabel>();
        mInit = true;
    }

    public void SetText(string _name, string _tips, string _desc)
    {
        Get();
        mName.text = _name;
        mTips.text = _tips;
        mDesc.text = _desc;
    }

    public void SetText(MissYarnEventConfig cfg)
    {
        SetText(cfg.name, cfg.tips, cfg.desc);
    }
}
