/*
 * Shows the child named "effect" only while the item sits inside the visible strip of a scrolled
 * panel. The item and panel local x values are summed each frame. Example: item 400 plus panel 50
 * gives 450, above 429, so the effect hides. Before SetData provides the panel, nothing changes.
 */
using UnityEngine;

public class FirstChargeEffect : MonoBehaviour
{
    private Transform mTransform;
    private Transform mPanel;
    private GameObject mEffect;

    private void Awake()
    {
        mTransform = transform;
        mEffect = mTransform.Find("effect").gameObject;
     }

    private void Start()
    {

    }

    public void SetData(Transform panel)
    {
        mPanel = panel;
    }
    

    private void Update()
    {
        CheckEffectActive();
    }

    private void CheckEffectActive()
    {
        if (mPanel == null)
            return;
        if (mTransform.localPosition.x + mPanel.localPosition.x > 429 || mTransform.localPosition.x + mPanel.localPosition.x < 45)
        {
            if(mEffect.activeInHierarchy)
                mEffect.SetActive(false);
        }
        else
        {
            if(!mEffect.activeInHierarchy)
                mEffect.SetActive(true);
        }
    }
}
