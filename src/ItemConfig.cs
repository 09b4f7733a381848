/*
 * Item definition row. GetOrginInfo passes the origin arrays and the item id to GameUtils to get
 * the list of ways to obtain the item. SetStroeGetWay builds one store entry for such a list, and
 * ChangeId replaces id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemConfig : GameConfigData, IVariableCfg
{
    public string id;
    public string roleId;
    public string name;
    public ItemType type;
    public ItemChildType childType;
    public ItemShowType showType;
    public int maxOverlap;
    public int SortWeight;
    public int quality; //武器的品阶
    public int limitLv; //佩戴限制等级（武器）
    public string desc;
    public string descOther;
    public string icon;
    public int[] price;
    public string[] composite;
    public int[] originType;
    public string[] origin;
    public string[][] propValue;
    public int exp;
    public int needCoin;
    public float dropValue;
    public int[][] levelRegion;

    public List<GetWayInfo> GetOrginInfo()
    {
        return GameUtils.GetOrginInfo(originType, origin, this.id);
    }

    /// <summary>
    /// The entry's callback acts only when passed true. An open entry dispatches StoreNormalShow
    /// with a SyncUiEvent for storeType; an unopened one shows a small tip made of the bracketed
    /// title plus localized text.
    /// </summary>
    private void SetStroeGetWay(List<GetWayInfo> getWayInfo, bool isOpen, string title, StoreType storeType, string originIcon)
    {
        GetWayInfo _info = new GetWayInfo();
        _info.getWayIcon = originIcon;
        _info.getWayTitle = "";
        _info.getWayWord = title;
        _info.isOpen = isOpen;
        _info.getWayClickCallBack = (b) =>
        {
            if (b)
            {
                if (isOpen)
                {
                    SyncUiEvent headerEvent = new SyncUiEvent(storeType);

                    // The completion call is attached before dispatch, and TryFinish runs only
                    // after dispatch returns; on completion it calls BaseView.closeAllView with
                    // "GameStoreView".
                    headerEvent.Combiner.AddCompletionCall(() =>
                    {
                        BaseView.closeAllView("GameStoreView");
                    });

                    GlobalEvent.dispatch(eEventName.StoreNormalShow, headerEvent);
                    headerEvent.TryFinish();
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "[" + title + "]" + Lang.get("ScriptLang_630"), Vector3.zero);
                }
            }
        };
        getWayInfo.Add(_info);
    }

	public void ChangeId(string sid)
	{
		id = sid;
	}
}
