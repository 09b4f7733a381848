/*
 * Caches its own transform and the Animator on its child "root" when the component starts.
 */
using UnityEngine;


public class MainUIRoleAction : MonoBehaviour {

    public string m_sid;
    private Animator m_Animator;
    private Transform m_Transform;

    void Start() {
        m_Transform = this.transform;
        m_Animator = m_Transform.Find("root").GetComponent<Animator>();
    }

    void Update() {

    }
}
