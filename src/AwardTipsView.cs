/*
 * Hosts the award tips. Each ShowTips call clones one AwardTipsItem from a hidden template into
 * the animated container and initializes it from positional args. OnShow passes the first show's
 * args. While the view exists, the controller calls ShowTips directly, so several tips can be on
 * screen at once.
 */
using static Def;
using UnityEngine;

public class AwardTipsView : BaseView 
{
    public ViewInfoWidgets UI_ItemTemplate;

	public Transform  UI_ItemContainer;

    public ViewInfoWidgets UI_ItemTemplateForDoubleActivity;

	protected override void Awake()
	{
        base.Awake();
        UI_ItemContainer = ViewInfo.UI_AnimContent.transform;
        UI_ItemTemplate = transform.Find("Info").GetComponent<ViewInfoWidgets>();
        // Both templates stay inactive. Only the clones made in getItem are switched on.
        UI_ItemTemplate.gameObject.SetActive(false);
        UI_ItemTemplateForDoubleActivity = transform.Find("ActivityInfo").GetComponent<ViewInfoWidgets>();
        UI_ItemTemplateForDoubleActivity.gameObject.SetActive(false);
	}

    protected override void OnShow()
    {
        base.OnShow();
        ShowTips(ShowArgs);
    }

        /// <summary>
        /// Chooses the double-activity template when doubleCount is positive and assigns
        /// doubleCount before returning, because AwardTipsItem.Init reads it.
        /// </summary>
        AwardTipsItem getItem(int doubleCount = 0)
        {
            AwardTipsItem item ;
            if (doubleCount > 0)
            {
                item = GetWidgets<AwardTipsItem>(UI_ItemTemplateForDoubleActivity.transform);
                item.doubleCount = doubleCount;
            }
            else
            {
                item = GetWidgets<AwardTipsItem>(UI_ItemTemplate.transform);
            }
            Utils.setParent(item.transform, UI_ItemContainer);
            item.gameObject.SetActive(true);
            return item;
        }

        public void ShowTips(object[] args)
        {
            // An empty args array logs an error and creates no tip.
            if (args.Length < 1)
            {
                Log.error("参数不正确!");
                return;
            }

            // An int first argument marks the double-activity form: (count, type, payload[,
            // label[, position]]). Without it the form is (type, payload[, label[, position]]).
            // For example, (3, item, {"1001","5"}) shows "x 5" with a "3" badge.
            if (args[0].GetType() == typeof(int))
            {
                int doubleCount = (int)args[0];
                if (args.Length - 1 == 2)
                {
                    getItem(doubleCount).Init((Def.GoodsResType)args[1], (object[])args[2], string.Empty, Vector3.zero);
                }
                else if (args.Length - 1 == 3)
                {
                    getItem(doubleCount).Init((Def.GoodsResType)args[1], (object[])args[2], args[3].ToString(), Vector3.zero);
                }
                else if (args.Length - 1 == 4)
                {
                    getItem(doubleCount).Init((Def.GoodsResType)args[1], (object[])args[2], args[3].ToString(), (UnityEngine.Vector3)args[4]);
                }
                // In either form, any argument count outside the three handled lengths creates no
                // tip.
                return;
            }


            if (args.Length == 2)
            {
                getItem().Init((Def.GoodsResType)args[0], (object[])args[1], string.Empty, Vector3.zero);
            }
            else if (args.Length == 3)
            {
                getItem().Init((Def.GoodsResType)args[0], (object[])args[1], args[2].ToString(), Vector3.zero);
            }
            else if (args.Length == 4)
            {
                getItem().Init((Def.GoodsResType)args[0], (object[])args[1], args[2].ToString(), (UnityEngine.Vector3)args[3]);
            }
        }
}
