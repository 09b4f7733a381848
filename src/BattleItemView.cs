/*
 * Shows a battle item as an unlit textured quad that follows its data position until picked up,
 * then flies to a screen slot and disposes itself. Create places it at the loot target's role view
 * and sets Data, and Start, which runs later, relies on Data for the icon texture. It hides while
 * a super skill plays and unhooks those scene events on destroy.
 */
using System.Collections;
using BattleSystem;
using UnityEngine;

public class BattleItemView : SceneObject
{
	public BattleItemData Data;
	private Material material;
	private bool pickedUp;

	protected override void Start()
	{
		base.Start();

		MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
		mr.receiveShadows = false;
		mr.castShadows = false;
		// A per-instance material, so setting the texture does not touch other quads; OnDestroy
		// destroys it.
		material = new Material(Shader.Find("Unlit/Transparent Colored"));
		mr.sharedMaterial = material;
		AssetsCachePool.LoadCanUnloadAsset(this.gameObject, Paths.getTexPath(Data.DB.icon),
			(cacheInfo, args) =>
			{
				mr.sharedMaterial.mainTexture = cacheInfo.assetsData.DebugObj as Texture;
			});

		if(BattleSceneManager.inst.Scene != null)
		{
			BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.SuperSkillBegin, onSuperSkillBegin);
			BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.SuperSkillEnd, onSuperSkillEnd);
		}
	}

	protected override void Update()
	{
		base.Update();

		if(!pickedUp)
			transform.localPosition = new Vector3(Data.Pos.x, Data.Pos.y, transform.localPosition.z);
	}

	protected override void OnDestroy()
	{
		if(BattleSceneManager.inst.Scene != null)
		{
			BattleSceneManager.inst.Scene.RemoveEvent(BattleDef.eEvent.SuperSkillBegin, onSuperSkillBegin);
			BattleSceneManager.inst.Scene.RemoveEvent(BattleDef.eEvent.SuperSkillEnd, onSuperSkillEnd);
		}
		if(material != null)
			Destroy(material);
		base.OnDestroy();
	}

	private void onSuperSkillBegin(object[] args)
	{
		this.gameObject.SetActive(false);
	}

	private void onSuperSkillEnd(object[] args)
	{
		this.gameObject.SetActive(true);
	}

	public void Pickup(BattleRoleView roleView)
	{
		// Without configured target positions there is nowhere to tween, so the item disappears at
		// once.
		if(BattleItemSceneManager.PickupTweenToPos == null)
		{
			Dispose();
			return;
		}
		pickedUp = true;
		if(BattleUtils.HexState(Data.DB.type, 1u, false))        //道具是临时加成
		{
			// Index 0 is the slot for the other item kind, so bag slots are shifted by one:
			// BagIndex 0 reads entry 1. The stored screen point is turned into world space through
			// the main camera.
			Vector3 bagPos = BattleItemSceneManager.PickupTweenToPos[Data.BagIndex + 1];
			bagPos = BattleSceneManager.inst.MainCamera.GetComponent<Camera>().ScreenToWorldPoint(bagPos);
			Hashtable hashtable = iTween.Hash("time", 0.5f, "position", bagPos,
				"f_oncomplete", new CallBack(() => { Dispose(); }));
			iTween.MoveTo(this.gameObject, hashtable);
		}
		else
		{
			//增益道具		
			Vector3 otherPickupPos = BattleItemSceneManager.PickupTweenToPos[0];

			otherPickupPos = BattleSceneManager.inst.MainCamera.GetComponent<Camera>().ScreenToWorldPoint(otherPickupPos);
			Hashtable hashtable = iTween.Hash("time", 0.5f, "position", otherPickupPos,
				"f_oncomplete", new CallBack(() => { Dispose(); }));
			iTween.MoveTo(this.gameObject, hashtable);
		}

	}

	public static BattleItemView Create(BattleItemData data)
	{
		BattleRoleView rv = BattleSceneManager.inst.GetRoleViewByUid(data.LootTarget.Uid);
		GameObject go = BattleSceneManager.inst.AddSceneObject(GameObject.CreatePrimitive(PrimitiveType.Quad), typeof(BattleItemView), false).gameObject;
		go.name = "[BattleItem]" + data.Uid;
		BattleItemView biv = go.GetComponent<BattleItemView>();
		// Starts at the loot target's x and y with z at 0, since the two-argument Vector3 leaves z
		// zero; Update later moves it to Data.Pos.
		biv.transform.localPosition = new Vector3(rv.transform.localPosition.x, rv.transform.localPosition.y);
		biv.transform.localScale = new Vector3(0.45f, 0.45f);
		biv.Data = data;

		return biv;
	}
}
