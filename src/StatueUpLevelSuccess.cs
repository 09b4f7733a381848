/*
 * Shows a popup after a statue part upgrade, with the part's stats in two StatuePartItem views.
 * Show stores the part and the parent widget, fills both views and activates the popup. The yes
 * button only deactivates the popup, so the same instance is reused.
 */
using UnityEngine;

/// <summary>
/// 神像提升品质成功后显示
/// </summary>
public class StatueUpLevelSuccess : MonoBehaviour
{
    private FUIButton sYes;
    private Transform sLeft,sRight,sTitle;
    private Transform sTransform;
    private StatuePartItem mStatuePart1, mStatuePart2;
    private StatueAttributeWidget mParentView;
    FeteStatuePartData mNow;
    // Use this for initialization
    void Awake()
    {
        sTransform = transform;
        sYes = Utils.FindObj<FUIButton>(sTransform, "yes");
        sLeft = sTransform.Find("Left");
        sRight = sTransform.Find("Right");
        sTitle = sTransform.Find("EffectTitle");
    }

    void Start()
    {
        // Hiding is all the yes button does; the next Show call refills the views and reactivates
        // the popup.
        sYes.OnClickCallback = (GameObject go) => { gameObject.SetActive(false); };
    }

    public void Show(FeteStatuePartData data,StatueAttributeWidget root)
    {
        mNow = data;
        mParentView = root;
        StatueMessageShow();
        gameObject.SetActive(true);
        sTitle.gameObject.SetActive(true);
    }

    //显示提升前后的属性
    private void StatueMessageShow()
    {
        // Each item is created on first use with the same two color strings and then reused.
        if (mStatuePart1 == null)
        {
            mStatuePart1 = sLeft.gameObject.AddComponent<StatuePartItem>();
            mStatuePart1.ColorStr1 = "f7efdb";
            mStatuePart1.ColorStr2 = "67f04e";
        }
        if (mStatuePart2 == null)
        {
            mStatuePart2 = sRight.gameObject.AddComponent<StatuePartItem>();
            mStatuePart2.ColorStr1 = "f7efdb";
            mStatuePart2.ColorStr2 = "67f04e";
        }
        // Builds a copy of the part at Quality - 1 and looks up its quality data by appending that
        // number to the Sid. Both views receive this data and differ only in the third argument.
        FeteStatuePartData oldData = new FeteStatuePartData(mNow.Sid, mNow.Quality - 1, true);
        oldData.BasePartQualityData = oldData.GetQualityBaseData(oldData.Sid+oldData.Quality);
        mStatuePart2.InitStatuePart(oldData, mParentView, false, false);
        mStatuePart1.InitStatuePart(oldData, mParentView, true, false);
    }
}
