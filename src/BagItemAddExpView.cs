/*
 * Lets the player feed an exp-potion item to the roles in the bag. InitAddExpView lists one
 * BagRoleUseItem per role, and RoleUseExpLiquid records per-role usage capped by the item's count.
 * Nothing reaches the server until Close, which joins all usage into one upgrade request. On
 * success, Close removes the items and adds exp locally. Both the mask and the close button send a
 * grade-up and then close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BagItemAddExpView : BaseViewWidgets
{
    public GameObject mask;
    private UITable tableRoot;
    FUIButton BtnClose;
    private ItemData itemData;
    /// <summary>
    /// Potions assigned per role base Sid. Together with useCount, this keeps the total at or below
    /// itemData.count.
    /// </summary>
    private Dictionary<string, int> useExpLiquidCount;
    /// <summary>
    /// Running total of potions assigned to all roles.
    /// </summary>
    private int useCount;
    private UIScrollView m_Scroll;
    private GameObject m_BagRoleUserItemPrefab;

    protected override void Awake()
    {
        base.Awake();
        mask = transform.Find("Mask").gameObject;
        BtnClose = Utils.FindObj<FUIButton>(transform, "Bg/BtnClose");

        tableRoot = Utils.FindObj<UITable>(transform, "Bg/RoleRoot/Root/Table");
        useExpLiquidCount = new Dictionary<string, int>();
        m_Scroll = Utils.FindObj<UIScrollView>(transform, "Bg/RoleRoot/Root");

        m_BagRoleUserItemPrefab = transform.Find("BagRoleUserItem").gameObject;
        m_BagRoleUserItemPrefab.SetActive(false);
    }
    public int GetRoleExpLiquid(string roleId)
    {
        if (!useExpLiquidCount.ContainsKey(roleId))
            return 0;
        return useExpLiquidCount[roleId];
    }

    void CreateRoleDatas(RoleData roleData)
    {
        BagRoleUseItem item = GetWidgets<BagRoleUseItem>(transform.Find("BagRoleUserItem"), tableRoot.transform);
        item.gameObject.SetActive(true);
        item.InitRoleData(roleData, itemData);
    }

    public bool RoleUseExpLiquid(RoleData roleDataTemp, int expLiquidCount)
    {
        // Once every potion is assigned, a tip is shown and nothing is recorded.
        if (useCount >= itemData.count)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughExDrug"), Vector3.zero);
            return false;
        }
        // Clamps the request to what remains. With count 10 and 8 already used, asking for 5
        // assigns 2 and brings useCount to 10.
        if (useCount + expLiquidCount > itemData.count)
            expLiquidCount = itemData.count - useCount;
        useCount += expLiquidCount;
        if (useExpLiquidCount.ContainsKey(roleDataTemp.baseData.Sid))
            useExpLiquidCount[roleDataTemp.baseData.Sid] += expLiquidCount;
        else
            useExpLiquidCount[roleDataTemp.baseData.Sid] = expLiquidCount;
        // Caches the role's pending exp as its total potions times the per-potion value in
        // propValue[0][0].
        currentRoleExpCount[roleDataTemp.Sid] = useExpLiquidCount[roleDataTemp.baseData.Sid] * Utils.StrToInt(GameConfig.get<ItemConfig>(itemData.sid).propValue[0][0]);
        return true;
    }



    Dictionary<string, int> currentRoleExpCount = new Dictionary<string, int>();

    /// <summary>
    /// The role must already have received potions through RoleUseExpLiquid; otherwise the
    /// dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public int GetRoleCurrentExp(RoleData roleDataTemp)
    {
        return currentRoleExpCount[roleDataTemp.Sid];
    }

    public void InitAddExpView(ItemData itemData)
    {
        this.itemData = itemData;
        Utils.clearChild(tableRoot.transform);
        foreach (RoleData _role in BagModel.inst.GetAllRoleDataInBag())
        {
            CreateRoleDatas(_role);
        }
        tableRoot.repositionNow = true;

        // The scroll position is reset one frame later, after the table has had a chance to
        // reposition.
        StartCoroutine(WaitForNextOfFrame());

        UIEventListener.Get(mask).onClick = (GameObject _go) =>
        {
            HeroRoleModel.inst.SendGradeUp(null);
            Close();
        };

        BtnClose.OnClickCallback = delegate(GameObject Go)
        {
            HeroRoleModel.inst.SendGradeUp(null);
            Close();
        };
    }

    IEnumerator WaitForNextOfFrame()
    {
        // Yielding a plain value makes the coroutine resume on the next frame.
        yield return 1;
        m_Scroll.ResetPosition();
    }

    public override void Close()
    {
		// Builds "sid,count" pairs joined by '|', so {a:3, b:2} becomes "a,3|b,2". Concatenating
		// onto the initial null treats it as an empty string.
		string requestData=null;
		bool isFirstData=true;
		foreach(string roleId in useExpLiquidCount.Keys){
			if(isFirstData==false){
				requestData+="|"+roleId+","+useExpLiquidCount[roleId];
			}else{
				requestData+=roleId+","+useExpLiquidCount[roleId];
			}
			isFirstData=false;
		}
		// When no potion was assigned, no request is sent, but base.OnClose still runs.
		if(string.IsNullOrEmpty(requestData)==false){
			GameNetBase.getNet<RoleInfoNet>().UserInfoRoleUpgrade(delegate() {
				foreach (string roleId in useExpLiquidCount.Keys) {
					// Runs only in the success callback: each role's potions are removed from the
					// bag.
					BagModel.inst.RemoveItem(itemData.baseData.id, useExpLiquidCount[roleId]);
					Log.l("itemData.baseData.propValue[0][0]:", itemData.baseData.propValue[0][0],"count:", useExpLiquidCount[roleId]);

					// Exp gain is the per-potion value times that role's count, so 500 with 3
					// potions adds 1500.
					int _addExp = Utils.StrToInt(itemData.baseData.propValue[0][0]) * useExpLiquidCount[roleId];

					Log.l("role Sid:", roleId, " add exp:", _addExp);
					// The gained amount is added to Exp after the server accepts
					// the request.
					BagModel.inst.GetRoleDataBySid(roleId).Exp += _addExp;
					BagModel.inst.GetRoleDataBySid(roleId).OnUpdateProp(Def.ePropType.All);
				}

				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_useExDrugSuccess"), Vector3.zero);
			},itemData.baseData.id,0,null,requestData);
		}


        base.OnClose();
    }
}
