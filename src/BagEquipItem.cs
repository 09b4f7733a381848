/*
 * Runs one slot in the bag list. InitBagEquip stores the slot's item and its owning BagItemView,
 * and for a non-null item it shows the selection marker, subscribes to bag updates and wires the
 * button. A click moves the highlight tracked in bagView.currentChooseItem to this slot, records
 * the item's sid in BagModel and dispatches BagItemInfoUIOpen. A bag update for an item with the
 * same base id refreshes the count label.
 */
using UnityEngine;

public class BagEquipItem  : MonoBehaviour
{

    public UILabel count = null;

    private ItemData itemData = null;
    BagItemView bagView = null;
    public ItemData Data{ get { return itemData; } }

    private Transform Trans;

 	private void Awake()
    {
        Trans = transform;
        count = GetComponentInChildren<UILabel>();
        
    }

    private void OnDestroy()
    {
        // Unsubscribes so a destroyed slot no longer receives global events.
        GlobalEvent.remove(eEventName.BagUpdateItem, OnItemUpdateInBag);
        GlobalEvent.remove(eEventName.BagItemInfoUIOpen, OnItemUpdateInBag);
    }

    private void OnItemUpdateInBag(params object[] obj)
    {
        ItemData _item = obj[0] as ItemData;

        // Matches on baseData.id rather than sid, so any update carrying that base id rewrites
        // this slot's count.
        if (_item != null && _item.baseData.id == itemData.baseData.id)
        {
            if (count != null){ 
                count.text = _item.count.ToString()  ;
            }
            else
            {
                Log.l("cout label is null...");
            }
        }
    }

    public void InitBagEquip(ItemData itemInfo, BagItemView bagItemView)
    {
        itemData = itemInfo;
        bagView = bagItemView;

        if (itemInfo != null)
        {
            transform.Find("choose").gameObject.SetActive(true); 
			GlobalEvent.add(eEventName.BagUpdateItem, OnItemUpdateInBag);
            FUIButton button = gameObject.GetComponentInChildren<FUIButton>();
            button.OnClickCallback = OnBtnClick;
        }

    }

    private void OnBtnClick(GameObject go)
    {
        // The previously selected slot's marker is hidden with alpha 0 before this slot takes over
        // the selection and shows its own marker.
        if (null != bagView.currentChooseItem)
        {
            (bagView.currentChooseItem.Find("choose").GetComponent<UISprite>()).alpha = 0;
            bagView.currentChooseItem = Trans;
        }
        BagModel.inst.CurrentItemID = itemData.sid;

        bagView.currentChooseItem = Trans;

        (bagView.currentChooseItem.Find("choose").GetComponent<UISprite>()).alpha = 255; 

		GlobalEvent.dispatch(eEventName.BagItemInfoUIOpen, itemData);
    }

    /// <summary>
    /// With isClickDetail, this moves the highlight and dispatches the event with the flag
    /// appended, but leaves BagModel's current id unchanged. Without it, it behaves exactly like a
    /// button click.
    /// </summary>
    public void CLickItem(bool isClickDetail)
    {
        if(isClickDetail){
            if(null != bagView.currentChooseItem)
            {
                (bagView.currentChooseItem.Find("choose").GetComponent<UISprite>()).alpha = 0;
                bagView.currentChooseItem = Trans;
            }
            bagView.currentChooseItem = Trans;
            (bagView.currentChooseItem.Find("choose").GetComponent<UISprite>()).alpha = 255; 
            GlobalEvent.dispatch(eEventName.BagItemInfoUIOpen, itemData, isClickDetail);
        }else{
            this.OnBtnClick(null);
        }
    }
}
