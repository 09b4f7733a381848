/*
 * Adds nothing to BaseViewWidgets; this view type defines no members.
 */
using UnityEngine;
public class LimitorceTipView : BaseViewWidgets
{
}
