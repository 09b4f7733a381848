/*
 * Draws one level marker on the tower progress bar. Awake looks up the marker's child parts by
 * path. InitData then numbers the marker from one and styles it against the model's current level
 * index.
 */
using UnityEngine;

public class ClimbTowerProgressPoint : BaseViewWidgets
{
	public GameObject UI_Head;
	public FUITexture UI_HeadIcon;
	public GameObject UI_Arrow;
	public FUILabel UI_Label;
	public UISprite UI_Point;

	protected override void Awake ()
	{
		base.Awake ();
		UI_Head = find ("HeadIcon");
		UI_Arrow = find ("Arrow");
		UI_HeadIcon = find<FUITexture> ("HeadIcon/Texture");
		UI_Label = find<FUILabel> ("Label");
		UI_Point = find<UISprite>("Point");
	}

	protected override void Start ()
	{
		base.Start ();
	}

	public void InitData(int index, string levelId)
	{
		int curIndex = ClimbTowerModel.Inst.CurLevelIndex;
		var levelCfg = GameConfig.get<LevelConfig>(levelId);
		UI_Label.text = (index + 1).ToString();
		// With a current index of 2, marker 2 shows the arrow and markers 0 to 2 are green.
		// Markers 3 and later are red and show the head of their level's first listed enemy.
		UI_Arrow.SetActive(curIndex == index);
		UI_Head.SetActive(index > curIndex);
		UI_Point.spriteName = curIndex >= index ? "point_green_3" : "point_red_3";
		if (UI_Head.activeSelf)
			UI_HeadIcon.load(GameConfig.get<RoleConfig>(levelCfg.showEnemys[0]).icon);
	}
}
