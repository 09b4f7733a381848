/*
 * Fills one row of the upgrade result. The row either compares star counts by cloning a star
 * template into two grids, or shows a stat's name with its old and new values formatted by key.
 * Both star grids are emptied first so that a reused row does not pile up stars.
 */
using UnityEngine;

public class ClothUpSucessPropItem : BaseViewWidgets
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	public void InitData(string key, int value1, int value2, bool isStar = false)
	{
		Utils.clearChild(base.transform.Find("StarGrid1").transform);
		Utils.clearChild(base.transform.Find("StarGrid2").transform);
		if (isStar)
		{
			base.transform.Find("Label1").GetComponent<FUILabel>().text = Lang.get("starLv");
			int i = 0;
			// The old count is one below the current one, e.g. a piece now at 4 stars draws 3 on
			// the left and 4 on the right.
			int oldStar = ClothUpSucessModel.inst.StolePiece.star - 1;
			int newStar = ClothUpSucessModel.inst.StolePiece.star;
			for (; i < oldStar; i++)
			{
				GameObject star = NGUITools.AddChild(base.transform.Find("StarGrid1").gameObject, Utils.FindObj<Transform>(base.transform, "StarTemp").gameObject);
				star.SetActive(true);
			}
			base.transform.Find("StarGrid1").GetComponent<UIGrid>().repositionNow = true;
			i = 0;
			for (; i < newStar; i++)
			{
				GameObject star = NGUITools.AddChild(base.transform.Find("StarGrid2").gameObject, Utils.FindObj<Transform>(base.transform, "StarTemp").gameObject);
				star.SetActive(true);
			}
			base.transform.Find("StarGrid2").GetComponent<UIGrid>().repositionNow = true;
		}
		else
		{
			// LvLimit values show as "Lv." levels, Quality values as stage text in white, and any
			// other stat as "+" amounts; the first two end their name with a full-width colon.
			if (key.Equals("LvLimit"))
			{
				base.transform.Find("Label1").GetComponent<FUILabel>().text = Lang.get(key) + "：";
				base.transform.Find("Label1V").GetComponent<FUILabel>().text = "Lv." + value1;
				base.transform.Find("Label2").GetComponent<FUILabel>().text = "Lv." + value2;
			}
			else if (key.Equals("Quality"))
			{
				base.transform.Find("Label1").GetComponent<FUILabel>().text = Lang.get(key) + "：";
				base.transform.Find("Label1V").GetComponent<FUILabel>().text = GameUtils.GetStageDescAddValueForCloth(value1, "");
				base.transform.Find("Label2").GetComponent<FUILabel>().text = GameUtils.GetStageDescAddValueForCloth(value2, "");
				base.transform.Find("Label1V").GetComponent<FUILabel>().color = new Color(1f, 1f, 1f);
				base.transform.Find("Label2").GetComponent<FUILabel>().color = new Color(1f, 1f, 1f);
			}
			else
			{
				base.transform.Find("Label1").GetComponent<FUILabel>().text = Lang.get(key) + ":";
				base.transform.Find("Label1V").GetComponent<FUILabel>().text = "+" + value1;
				base.transform.Find("Label2").GetComponent<FUILabel>().text = "+" + value2;
			}
		}
	}
}
