/*
 * Holds one board cell's path order and running trueIndex, fetches the model event for that
 * trueIndex, and shows an icon for it on the cell's UI texture. The controller sets index and
 * trueIndex while building and recycling segments, and every trueIndex write or map-update
 * broadcast reloads the event. Presses and releases forwarded by the controller show and hide the
 * event's tip through a global event.
 */
using UnityEngine;

public class YarnMapItem : MonoBehaviour {
    [SerializeField]
    private int mIndex;
    /// <summary> 个数 </summary>
    private FUILabel mCount;
    [SerializeField]
    private int mTrueIndex;
    private Vector3 mVec;
    private MissYarnModel mModel;

    public FUITexture iconTexture;
    public GameObject curshKey;
    private MYEventData mEventData;
    public YarnMapController.CacheMap Parent;

    /// <summary> 显示用的索引 </summary>
    public int index {
        get {
            return mIndex;
        }
        set {
            // Only the last two digits are kept, e.g. 205 becomes 5; CacheMap.Sort orders cells by
            // this.
            mIndex = value % 100;
        }
    }
    /// <summary> 实际加载的个数 </summary>
    public int trueIndex {
        get {
            return mTrueIndex;
        }
        set {
            // Setting it renames the object and reloads the event for the new number, so recycled
            // segments pick up the events of their new position.
            transform.name = value.ToString();
            this.mTrueIndex = value;
            UpdateMapMessage();
        }
    }

    void Awake() {
        mModel = MissYarnModel.inst;
        // Subscribes to the map update broadcast; OnDestroy removes it so destroyed cells are no
        // longer called.
        GlobalEvent.add(eEventName.MissYarmMapUpdate, UpdateMapMessage);
    }
    public void OnDestroy() {
        GlobalEvent.remove(eEventName.MissYarmMapUpdate, UpdateMapMessage);
    }

    public void SetTexture() {
        // The count label is hidden first and only shown again for item awards.
        mCount = iconTexture.transform.Find("count").GetComponent<FUILabel>();
        mCount.gameObject.SetActive(false);
        if(mEventData != null) { 
            // Events at or below MaxMoveCount get no icon; only later ones show.
            if (mEventData.index > mModel.MaxMoveCount) {
                //显示
                if (mEventData.type == MYEventData.EventType.None) {
                    iconTexture.gameObject.SetActive(false);
                } else {
                    curshKey.SetActive(false);
                    if (mEventData.type != MYEventData.EventType.FixAward) {
                        iconTexture.load(mEventData.baseConfig.icon);
                    } else {
                        // Fixed awards show only their first award: hero icon, item icon with an x
                        // count, or a goods-type icon.
                        AwardData award = mEventData.GetAwards()[0];
                        if (award.mAwardType == AwardType.hero) {
                            iconTexture.load(award.m_heroModelInfo.baseData.icon);
                        } else if (award.mAwardType == AwardType.prop) {
                            iconTexture.load(award.mItemData.baseData.icon);

                            curshKey.SetActive(false);
                            mCount.gameObject.SetActive(true);
                            mCount.text = "x" + award.mItemData.count;
                        } else {
                            iconTexture.load(GameUtils.GetIconPathByGoodsResType(award.mGoodsType));
                        }
                    }
                    iconTexture.gameObject.SetActive(true);
                }
            } else {
                iconTexture.gameObject.SetActive(false);
            }
        } else {
            iconTexture.gameObject.SetActive(false);
        }
    }

    public MYEventData.EventType GetType() {
        if (mEventData == null) return MYEventData.EventType.None;
        else return mEventData.type ;
    }

    public void CloseAndRemoveEvent() {
        // Dropping the event makes a later UpdateMapMessage see a different value and reload the
        // model's event, showing it again if the model still holds one.
        mEventData = null;
        iconTexture.gameObject.SetActive(false);
    }
    public void UpdateMapMessage(params object[] args) {
        MYEventData data = mModel.GetEvent(trueIndex);
        // Reloads only when the looked-up event changes, so repeated broadcasts do not reload
        // textures; args are ignored.
        if(mEventData != data) {
            mEventData = data;
            SetTexture();
        }
    }

    public void OnMouseDownThisOne() {
        // Presses over NGUI widgets show no tip.
        if (IsMouseOverUI) {
            return;
        }
        if ( mEventData != null && mEventData.type != MYEventData.EventType.None)
            GlobalEvent.dispatch(eEventName.MissYarnTipsShow,true, mEventData.baseConfig);
    }

    private bool IsMouseOverUI {
        get {
            return UICamera.Raycast(Input.mousePosition);
        }
    }

    public void OnMouseUpThisOne() {
        
        // Release does not check the UI, so it hides the tip for any event cell.
        if (mEventData != null && mEventData.type != MYEventData.EventType.None)
            GlobalEvent.dispatch(eEventName.MissYarnTipsShow, false, mEventData.baseConfig);
    }
}
