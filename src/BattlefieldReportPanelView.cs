/*
 * Shows a scrollable list of battle reports under two tabs: raids this player made and raids this
 * player suffered. Enabling the panel, or clicking the other tab, dispatches a fetch event with
 * the current tab state and a callback, and the callback rebuilds the grid from the shared model
 * list. SetBtnState highlights the chosen tab and restores the previous one, while m_state and
 * m_lastSelect carry the tab choice between calls. SetInitState can be called before enabling to
 * pick the starting tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlefieldReportPanelView : BaseView
{
	public GameObject m_BattlefieldReportPanelItemGrid ;
	public UIScrollView m_UIScrollView;
	public FUIButton m_close ;
    public GameObject m_reportItemPrefab ;
	public GameObject m_mask;
	/// <summary>
	/// Row count from the last rebuild, taken from the size of the model list.
	/// </summary>
	private int m_itemCount ;
	private Transform m_Transform;
	public FUIButton m_lootRecordButton;
	public FUIButton m_lootRecordedButton;
	private List<GameObject> itemList = new List<GameObject> ();
	public List<FUIButton> m_functionButtonList = new List<FUIButton>();

	private int m_state = 0;//0是抢夺战报 1是被掠战报
	/// <summary>
	/// Tab currently drawn as selected; SetBtnState uses it to skip repeat calls and to restore the
	/// previous tab.
	/// </summary>
	private GameObject m_lastSelect;
	/// <summary>
	/// Local x of the loot-record tab at Awake; whichever tab is deselected is moved back to this
	/// x.
	/// </summary>
	private float m_initPosX;

	protected override void Awake ()
    {
        base.Awake();
        m_Transform = transform ;
		m_close = m_Transform.Find ("backGround/close").GetComponent<FUIButton>();
        m_BattlefieldReportPanelItemGrid = m_Transform.Find("scrollPanel/BattlefieldReportPanelItemGrid").gameObject ;
		m_UIScrollView = m_Transform.Find ("scrollPanel").GetComponent<UIScrollView> ();
        m_reportItemPrefab = m_Transform.Find("reportItemPrefab").gameObject ;
        // The template stays hidden; only its clones in the grid are activated.
        m_reportItemPrefab.SetActive (false);

		m_mask = m_Transform.Find ("Mask").gameObject;
		m_lootRecordButton = m_Transform.Find ("LootRecordButton").GetComponent<FUIButton> ();
		m_lootRecordedButton = m_Transform.Find ("LootRecordedButton").GetComponent<FUIButton> ();
		m_initPosX = m_lootRecordButton.transform.localPosition.x;
	}
	void Start(){
		//便签按钮
		//战报默认是抢夺战报
		m_close.OnClickCallback = delegate (GameObject _go) {
			GlobalEvent.dispatch(eEventName.Sharasojyu_BattlefieldReportPanelClose);
			GlobalEvent.dispatch(eEventName.Sharasojyu_mainPanelShow);
		};
		m_lootRecordButton.OnClickCallback = delegate (GameObject _go) {
			// Clicking the tab that is already active does nothing, so no duplicate fetch is sent.
			if(m_state!=0){
				m_state = 0;//0 是抢夺战报
				CallBack callback = delegate() {
					initItem();
				};
				GlobalEvent.dispatch(eEventName.Sharasojyu_GetFightMsg,m_state,callback);
				SetBtnState(_go);
			}
		};
		m_lootRecordedButton.OnClickCallback = delegate (GameObject _go) {
			if(m_state!=1){
				m_state = 1;// 被掠夺战报
				CallBack callback = delegate() {
					initItem();
				};
				GlobalEvent.dispatch(eEventName.Sharasojyu_GetFightMsg,m_state,callback);
				SetBtnState(_go);
			}
		};
		m_functionButtonList.Add (m_lootRecordButton);
		m_functionButtonList.Add (m_lootRecordedButton);
		// If OnEnable already selected this tab, m_lastSelect matches and this call returns at
		// once.
		SetBtnState (m_state == 0 ? m_lootRecordButton.gameObject : m_lootRecordedButton.gameObject);
	}

	protected override void OnEnable ()
    {
        base.OnEnable();
        tweenShow(null);
		SharasojyuModel.s_instance.m_getTargetType = 1;
		SharasojyuModel.s_instance.m_newBattleFieldReportNoticeState = 0;
		//刷新按钮上的战报信息
		GlobalEvent.dispatch(eEventName.Sharasojyu_RefreshNotice);
        // Old rows are removed right away, so stale reports are not shown while the fetch is
        // pending.
        Utils.clearChild(m_BattlefieldReportPanelItemGrid.transform);
		CallBack callback = delegate() {
			initItem();
		};
		if(m_state == 0){
			//0 :抢夺战报  1，被抢夺战报
			SetBtnState(m_lootRecordButton.gameObject);
		}else{
			SetBtnState(m_lootRecordedButton.gameObject);
		}
		GlobalEvent.dispatch(eEventName.Sharasojyu_GetFightMsg,m_state,callback);
    }
	public void SetInitState(int _state){
		//0 :抢夺战报  1，被抢夺战报
		m_state = _state;
	}
	private void initItem()
    {
        // Each rebuild destroys the previous rows, then creates one clone per model entry in list
        // order; an empty list leaves the grid empty.
        Utils.clearChild(m_BattlefieldReportPanelItemGrid.transform);
        itemList.Clear();

		List<SharasojyuModel.BattleReportPlayerInfo> arr = SharasojyuModel.s_instance.m_battleFieldReportList ;
		m_itemCount = arr.Count;
        for (int i = 0; i < m_itemCount; ++i)
        {
            GameObject go = NGUITools.AddChild(m_BattlefieldReportPanelItemGrid, m_reportItemPrefab);
            go.SetActive(true);
            ReportItem item = go.AddComponent<ReportItem>();
            item.OnRefresh(arr[i], m_state);
            itemList.Add(go);
        }
        // The grid component is enabled after the rows are added so it can arrange them.
        m_BattlefieldReportPanelItemGrid.GetComponent<UIGrid>().enabled = true;
    }
    public void OnClose()
    {
        gameObject.SetActive(false);
    }

	private void SetBtnState(GameObject obj){
		if (obj == null)
			return;
		// Returning here also skips the scroll reset, so reselecting the current tab keeps the
		// list position.
		if (obj == m_lastSelect)
			return;
		ResetScrollView ();
		Vector3 tmp = obj.transform.localPosition;
		// The selected tab is shifted to x 518 and gets its select label and red sprite; the
		// previous tab gets the normal label and blue sprite.
		obj.transform.localPosition = new Vector3 (518, tmp.y, tmp.z);
		obj.transform.Find ("LabelNormal").gameObject.SetActive (false);
		obj.transform.Find ("LabelSelect").gameObject.SetActive (true);
		obj.GetComponent<UISprite>().spriteName = "tab_red";
		obj.GetComponent<FUIButton> ().normalSprite = "tab_red";
		if (m_lastSelect != null) {
			Vector3 tmp2 = m_lastSelect.transform.localPosition;
			m_lastSelect.transform.localPosition = new Vector3 (m_initPosX, tmp2.y, tmp2.z);
			m_lastSelect.transform.Find ("LabelNormal").gameObject.SetActive (true);
			m_lastSelect.transform.Find ("LabelSelect").gameObject.SetActive (false);
			m_lastSelect.GetComponent<UISprite> ().spriteName = "tab_blue";
			m_lastSelect.GetComponent<FUIButton> ().normalSprite = "tab_blue";
		}
		m_lastSelect = obj;
	}
	private void ResetScrollView(){
		//重置滚动
		m_UIScrollView.DisableSpring ();
		// The spring is stopped first so it cannot pull the view away; the position and clip
		// offset are then zeroed together to return the content to its start.
		m_UIScrollView.gameObject.transform.localPosition = Vector3.zero;
		m_UIScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
	}
}
