/*
 * Relays each trigger entry to onArcheryTrigger, passing the other collider's GameObject.
 */
using UnityEngine;

public delegate void ArcheryTrigger(GameObject gameObj);

public class ArcheryCollider : MonoBehaviour
{
    public event ArcheryTrigger onArcheryTrigger;
    void OnTriggerEnter(Collider other)
    {
        onArcheryTrigger(other.gameObject);
    }
}
