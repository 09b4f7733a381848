/*
 * Keeps one view per battle item uid, creating it when the scene raises AddItem and handing it to
 * the picker's role view on PickupItem. InitBattleScene must run before events arrive, and
 * DisposeBattleScene disposes every stored view and empties the dictionary.
 */
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

public class BattleItemSceneManager
{
	public Dictionary<string, BattleItemView> ItemViewDic = new Dictionary<string, BattleItemView>();

	public static Vector3[] PickupTweenToPos;

	public void InitBattleScene(BattleScene scene)
	{
		scene.AddEvent(BattleDef.eEvent.AddItem, onItemAdd);
		scene.AddEvent(BattleDef.eEvent.PickupItem, onItemPickup);
	}

	public void DisposeBattleScene(BattleScene scene)
	{
		foreach(BattleItemView view in ItemViewDic.Values)
		{
			if(view != null)
				view.Dispose();
		}
		ItemViewDic.Clear();
	}

	private void onItemAdd(object[] args)
	{
		BattleItemData itemData = (BattleItemData)args[0];
		// A repeated AddItem for the same uid is ignored, so the first view stays.
		if(!ItemViewDic.ContainsKey(itemData.Uid))
			ItemViewDic.Add(itemData.Uid, BattleItemView.Create(itemData));
	}

	private void onItemPickup(object[] args)
	{
		BattleItemData itemData = (BattleItemData)args[0];
		BattleRole picker = args[1] as BattleRole;
		BattleItemView view = null;
		if(ItemViewDic.TryGetValue(itemData.Uid, out view))
		{
			if(view != null)
			{
				// Removed before Pickup so a second PickupItem for the uid finds nothing; Pickup
				// then disposes the view itself, at once or after its tween.
				ItemViewDic.Remove(itemData.Uid);
				view.Pickup(BattleSceneManager.inst.GetRoleViewByUid(picker.Data.Uid));
			}
		}
	}
}
