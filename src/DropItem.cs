/*
 * Runs a dropped reward icon in battle. It hops up and back at its spawn point, then flies to a
 * destination and updates BattleView's counters. Init builds a legacy animation clip at runtime
 * for the hop, loads the icon for the award type and schedules move through SetTimeout. A click or
 * the scene's AddNewStatus event can trigger move earlier. m_callBack holds the one pending
 * timeout: BoutDone cancels and runs it, and move swaps it for the final update-and-destroy step.
 * move does its work only once, guarded by m_clicked.
 */
using BattleSystem;
using UnityEngine;

public class DropItem : BaseView {
    protected override void Awake() {
        base.Awake();

        m_Transform = transform;
        m_icon = GetComponent<FUITexture>();
        m_count = m_Transform.Find("count").GetComponent<FUILabel>();

        m_Animation = GetComponent<Animation>();
        m_qulityRoot = m_Transform.Find("quality").gameObject;

        m_count.gameObject.SetActive(false);

        m_actionTime = 0.8f;

        // Subscribed here and removed in OnDestroy, which first checks Scene for null because the
        // scene may already be gone at teardown.
        BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.AddNewStatus, BoutDone);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        m_callBack = null;
        if (BattleSceneManager.inst.Scene != null)
            BattleSceneManager.inst.Scene.RemoveEvent(BattleDef.eEvent.AddNewStatus, BoutDone);
    }

    /// <summary>
    /// Removing the timeout before invoking it means the callback runs now and not again when its
    /// timer fires. If move has already run, this runs the final update-and-destroy step early.
    /// </summary>
    private void BoutDone(params object[] pars) {
        if (null != m_callBack) {
            SetTimeout.remove(m_callBack);
            m_callBack();
        }
    }

    public void Init(Vector3 _destination, AwardData _AwardData, BattleView _battleView, Vector3 _birthLocalPosition) {

        // Without a FUITexture, Init returns before any timeout or click handler is set up.
        if (null == m_icon) return;

        m_destination = _destination;
        m_AwardData = _AwardData;
        m_battleView = _battleView;
        m_birthPostion = _birthLocalPosition;

        // The hop starts 50 units above the given spawn position.
        m_birthPostion.y += 50;

        // After the hop, the rotation tween is stopped and rotation reset, so the item lands
        // upright. The null check uses Unity's overloaded equality, which is true once the object
        // is destroyed.
        SetTimeout.add(m_actionTime, () => {
            if (null == this) return;
            GetComponent<TweenRotation>().enabled = false;
            m_Transform.localRotation = Quaternion.Euler(0, 0, 0);
        });
        //生成动画剪辑
        m_clip = new AnimationClip();
        m_clip.legacy = true;
        m_clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, m_birthPostion.x), new Keyframe(m_actionTime, m_birthPostion.x)));
        // x stays constant while y rises and falls. A spawn y of 0 gives 50 at the start, 150 at
        // 0.4 s and 50 at 0.8 s.
        m_clip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, m_birthPostion.y), new Keyframe(m_actionTime / 2, m_birthPostion.y + 100), new Keyframe(m_actionTime, m_birthPostion.y)));
        m_Animation.AddClip(m_clip, "test");
        m_Animation.Play("test");

        string path = "";
        // Any other award type gets no icon and no scheduled move; only a click or AddNewStatus
        // moves it.
        switch (_AwardData.mAwardType) {
            case AwardType.role_money:
                path = GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money);
                m_icon.load(path, () => {
                    if (null != m_icon) {
                        m_icon.MakePixelPerfect();
                        m_icon.transform.localScale = Vector3.one * 0.5f;
                    }
                });
                m_callBack = () => {
                    if (null != this)
                        move();
                };
                // Gold flies off as soon as the hop ends.
                SetTimeout.add(m_actionTime, m_callBack);
                break;
            case AwardType.prop:
                // A prop always shows item "5005"'s icon; if that config is missing, the early
                // return also skips the click handler.
                ItemConfig itemConfig = GameConfig.get<ItemConfig>("5005");
                if (itemConfig == null) return;
                path = itemConfig.icon;
                m_icon.load(path, () => {
                    if (null != m_icon) {
                        m_icon.MakePixelPerfect();
                        m_icon.transform.localScale = Vector3.one * 0.55f;
                    }
                });
                m_count.enabled = true;
                m_count.gameObject.SetActive(true);
                m_count.fontSize = 32;
                m_count.transform.localPosition = new Vector3(0, -42, 0);
                m_count.setText("x1");
                m_callBack = () => {
                    move();
                };
                // A prop waits 5 s unless it is clicked or AddNewStatus fires first.
                SetTimeout.add(5f, m_callBack);
                break;
        }

        UIEventListener.Get(gameObject).onClick = (_go) => {
            move();
        };
    }

    private void SetQuality(int _quality) {
        m_qulityRoot.SetActive(true);
        string name = "bai";
        // Qualities 2 to 6 map to their own effect names; everything else, including 1, uses
        // "bai".
        switch (_quality) {
            case 2:
                name = "Lv";
                break;
            case 3:
                name = "wupifaguang_lan";
                break;
            case 4:
                name = "wupifaguang_zi";
                break;
            case 5:
                name = "wupifaguang_cheng";
                break;
            case 6:
                name = "wupifaguang_hong";
                break;
            default:
                name = "bai";
                break;
        }
        // The effect loads asynchronously. It is attached only if the view, its object and the
        // asset all still exist when the load completes.
        AssetsCachePool.Load(this.gameObject, Paths.getUIEffect("wupifaguang/" + name), (CacheInfoData info, object[] args) => {
            if (this == null || gameObject == null || info == null)
                return;
            if (info.assetsData.DebugObj == null) return;
            GameObject dropObj = info.assetsData.DebugObj as GameObject;
            GameObject newDropObj = NGUITools.AddChild(m_qulityRoot, dropObj);
            newDropObj.SetActive(true);
        });

    }

    private void move() {
        if (null == this) return;
        // The quality effect is hidden before the flight.
        m_qulityRoot.SetActive(false);
        if (!m_clicked) {
            m_clicked = true;
            // The tween and the follow-up timeout both last 0.5 s, so the counters update and the
            // object is destroyed as the flight ends.
            TweenPosition.Begin(gameObject, 0.5f, m_destination).style = UITweener.Style.Once;

            m_callBack = () => {
                if (null == this) {
                    return;
                }
                if (null != m_battleView) {
                    if (m_AwardData.mAwardType == AwardType.prop) {
                        // A prop adds one to the count. Gold adds m_gold to the total, and its
                        // label is animated only while BattleView is active in the hierarchy.
                        BattleModel.inst.AlreadyGetPropCount++;
                        string num = BattleModel.inst.AlreadyGetPropCount.ToString();
                        m_battleView.m_boxCount.setText(num);
                    }
                    else if (m_AwardData.mAwardType == AwardType.role_money) {
                        BattleModel.inst.AlreadyGetGoldCount += m_AwardData.m_gold;
                        int num = BattleModel.inst.AlreadyGetGoldCount;
                        if (m_battleView.gameObject.activeInHierarchy) {
                            TweenLabelNumber.Begin(m_battleView.m_goldCount.gameObject, 1f, num);
                        }
                    }
                }
                if (null != this)
                    Object.Destroy(gameObject);
            };
            SetTimeout.add(0.5f, m_callBack);
        }

    }

    private Vector3 m_destination;
    private FUITexture m_icon;
    private BattleView m_battleView;
    private AwardData m_AwardData;
    private FUILabel m_label;
    private FUILabel m_count;
    private GameObject m_qulityRoot;
    private Vector3 m_birthPostion;

    private float m_actionTime;

    private Animation m_Animation;
    private AnimationClip m_clip;

    private bool m_clicked = false;
    private CallBack m_callBack = null;

    private Transform m_Transform;
}
