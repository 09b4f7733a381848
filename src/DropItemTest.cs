/*
 * Plays the hop animation on its own for testing. Awake caches the same widgets as DropItem, and
 * Start plays a one-second clip that moves localPosition.y from 0 up to 100 and back. There is no
 * award, destination, timeout or click handling.
 */
using UnityEngine;

public class DropItemTest : BaseView {
    protected override void Awake() {
        base.Awake();

        m_Transform = transform;
        m_icon = GetComponent<FUITexture>();
        m_count = m_Transform.Find("count").GetComponent<FUILabel>();

        m_Animation = GetComponent<Animation>();
        m_qulityRoot = m_Transform.Find("quality").gameObject;

        m_count.gameObject.SetActive(false);

        m_actionTime = 1;
    }

    void Start()
	{
		// The clip is flagged legacy, like DropItem; it is built the same way otherwise.
		m_clip = new AnimationClip();
		m_clip.legacy = true;
        // Keyframes use absolute values, so the hop runs from the parent's origin; x is never
        // animated.
        m_clip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 100), new Keyframe(1, 0)));
        m_Animation.AddClip(m_clip, "test");
		m_Animation.Play ("test");
	}

    private bool m_clicked = false;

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

    private Transform m_Transform;
}
