/*
 * Fills a character info panel from ActivityData: a name line that may be split over two labels, a
 * row of star icons cloned from a template, and a description. InitNeed must run first, because it
 * caches the child widgets that GmRoleMessageShow writes to. When the name has two parts, the
 * labels under their shared parent are laid out side by side around the parent's center, using
 * their widget widths.
 */
using System;
using UnityEngine;

public class GmRoleMessage : MonoBehaviour
{
    UIGrid mGmStarGrid;
    FUILabel mConstellation;
    FUILabel mRoleName;
    GameObject mStarPre;
    FUILabel mRoleDesc;

    Transform mTransform;

    public void InitNeed()
    {
        mTransform = transform;

        mConstellation = Utils.FindObj<FUILabel>(mTransform, "root/name");
        mRoleName = Utils.FindObj<FUILabel>(mTransform, "root/name2");
        mRoleDesc = Utils.FindObj<FUILabel>(mTransform, "desc");
        mGmStarGrid = Utils.FindObj<UIGrid>(mTransform, "starRoot");
        mStarPre = mTransform.Find("star").gameObject;
    }

    /// <summary>
    /// A null data object leaves the panel untouched. An empty gmRoleId hides the whole panel.
    /// </summary>
    public void GmRoleMessageShow(ActivityData dat)
    {
        if (dat == null) return;

        if (string.IsNullOrEmpty(dat.gmRoleId))
        {
            mTransform.gameObject.SetActive(false);
            return;
        }

        if (string.IsNullOrEmpty(dat.gmRoleName))
        {
            mRoleName.gameObject.SetActive(false);
            mConstellation.gameObject.SetActive(false);
        }
        else
        {
            //国服名字中间带 % 
            string[] nameStrEnd = dat.gmRoleName.Split(new char[] { '%' }, StringSplitOptions.RemoveEmptyEntries);
            // Splitting on '%' drops empty pieces. "A%B" gives A to mConstellation and B to
            // mRoleName, and any pieces past the second are ignored. "%B" or "B%" give one piece,
            // so only the name label shows, moved back to x 0. A name of only '%' gives no pieces
            // and leaves both labels as they were.
            if (nameStrEnd.Length == 1)
            {
                mRoleName.text = nameStrEnd[0];

                var pos = mRoleName.transform.localPosition;
                pos.x = 0;
                mRoleName.transform.localPosition = pos;

                mRoleName.gameObject.SetActive(true);
                mConstellation.gameObject.SetActive(false);
            }
            else if (nameStrEnd.Length > 1)
            {
                mRoleName.text = nameStrEnd[1];
                mConstellation.text = nameStrEnd[0];
                mRoleName.gameObject.SetActive(true);
                mConstellation.gameObject.SetActive(true);
                ByAlignCenter(mRoleName.transform.parent);
                
            }
                
        }

        // The stars are rebuilt on every call: old children are cleared, then gmRoleStar copies of
        // the star template are added and the grid is repositioned.
        if (dat.gmRoleStar > 0)
        {
            Utils.clearChild(mGmStarGrid.transform);
            GameObject go;
            for (int i = 0; i < dat.gmRoleStar; ++i)
            {
                go = NGUITools.AddChild(mGmStarGrid.gameObject, mStarPre);
                go.SetActive(true);
            }
            mGmStarGrid.gameObject.SetActive(true);
            mGmStarGrid.Reposition();
        }
        else
        {
            mGmStarGrid.gameObject.SetActive(false);
        }
        if (string.IsNullOrEmpty(dat.gmRoleDesc))
        {
            mRoleDesc.gameObject.SetActive(false);
        }
        else
        {
            mRoleDesc.text = dat.gmRoleDesc;
            mRoleDesc.gameObject.SetActive(true);
        }

        mTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Lines up each child widget of the parent in one row centered on x 0. Each x is minus half
    /// the total width, plus the widths before it, plus half its own width. With widths 100 and 60,
    /// the total is 160, giving x -30 and 50. The optional flag also resets the parent's own x to
    /// 0.
    /// </summary>
    void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        int count = 0;
        float allWidth = 0;
        UIWidget[] wdgets = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            wdgets[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }

        if (mandatoryCenterDisplay)
        {
            Vector3 plocPos = parentTran.localPosition;
            if (plocPos.x != 0)
            {
                plocPos.x = 0f;
                parentTran.localPosition = plocPos;
            }
        }

        while (count < wdgets.Length)
        {
            allWidth += wdgets[count].width;
            ++count;
        }

        for (int i = 0; i < wdgets.Length; i++)
        {
            Vector3 itemPos = wdgets[i].transform.localPosition;
            float f = GetBeforeWidth(wdgets, i);
            itemPos.x = -allWidth / 2 + GetBeforeWidth(wdgets, i);
            wdgets[i].transform.localPosition = itemPos;
        }
    }

    /// <summary>
    /// Sums the full widths of the entries before index, plus half the width of the entry at index.
    /// Widths are integers, so the half rounds down; a width of 61 counts as 30.
    /// </summary>
    float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float width = 0f;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                width += (arr[i].width / 2);
                break;
            }
            else if (i < index)
            {
                width += arr[i].width;
            }
            else
            {
                break;
            }

        }

        return width;
    }
}
